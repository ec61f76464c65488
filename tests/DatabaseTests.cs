/*
 * Runs the library database through the OleDb classes the program uses, checking both the rows and
 * the .NET type of each value. Each test opens a path in a new directory, so Open builds the
 * database from schema.sql. The tests then send the program's Jet SQL (ORDER BY ID = 1, SUM, TOP
 * n, DELETE * FROM) and compare the results with what Jet would give. One test strips an open
 * database back to an older shape and checks that cDBMaintenance upgrades it without losing rows.
 * Another closes, compacts and reopens the file. DbType and ConnectionState come from System.Data
 * through the sysdata alias.
 */
extern alias sysdata;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using sysdata::System.Data;
using System.IO;
using Xunit;

namespace PRINODOR.Tests
{
    /// <summary>The library database: made from schema.sql, opened, queried, upgraded and compacted as the program does.</summary>
    public class DatabaseTests
    {
        // opened the way frmMain.OpenCon does
        static OleDbConnection Open(string path)
        {
            // The file does not exist yet in a new directory, so Open creates it from schema.sql
            // and each test starts from a fresh database.
            OleDbConnection con = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source='" + path + "';");
            con.Open();
            return con;
        }

        /// <summary>
        /// nameValue alternates names and values: Cmd(con, sql, "A", 1, "B", 2) adds A=1 and B=2.
        /// An odd count throws IndexOutOfRangeException when it reads the missing last value.
        /// </summary>
        static OleDbCommand Cmd(OleDbConnection con, string sql, params object[] nameValue)
        {
            OleDbCommand cmd = new OleDbCommand(sql, con);
            for (int i = 0; i < nameValue.Length; i += 2)
                cmd.Parameters.Add(new OleDbParameter((string)nameValue[i], nameValue[i + 1]));
            return cmd;
        }

        static string NewDbPath() { return Path.Combine(TestAudio.NewTempDir(), "Library.mdb"); }

        [Fact]
        public void NewDatabaseOpensWithBuiltInPlaylistsFirst()
        {
            OleDbConnection con = Open(NewDbPath());
            Assert.False(cDBMaintenance.NeedsUpgrade(ref con));

            // cFileSystem.AddPlaylist, then GetPlaylists: Jet sorts ID = 1 and ID = 2 first
            Cmd(con, "INSERT INTO TAB_PLAYLISTS VALUES (3,@PlaylistName)", "PlaylistName", "Aaa").ExecuteNonQuery();
            // The rewrite gives ORDER BY (ID = 1) DESC, (ID = 2) DESC, PlaylistName. Row 1 sorts
            // by (1,0), row 2 by (0,1) and row 3 by (0,0), so the order is 1, 2, 3 whatever the
            // names are.
            OleDbDataReader reader = Cmd(con, "SELECT ID,PlaylistName, 0 as Cnt,0 as Siz FROM TAB_PLAYLISTS ORDER BY ID = 1 ,ID = 2 , PlaylistName").ExecuteReader();
            List<int> ids = new List<int>();
            while (reader.Read()) ids.Add((int)reader["ID"]);
            Assert.Equal(new[] { 1, 2, 3 }, ids);
            con.Close();
        }

        [Fact]
        public void JetFormsAndResultTypesOfTheLibrarySql()
        {
            OleDbConnection con = Open(NewDbPath());
            Cmd(con, "INSERT INTO TAB_FOLDERS VALUES(1,@FolderPath,0,0,@FolderName)", "FolderPath", "/m/a", "FolderName", "a").ExecuteNonQuery();
            foreach (string f in new[] { "x.mp3", "y.mp3" })
                Cmd(con, "INSERT INTO TAB_FILES (FolderID, FileName, attArtist, attDataSize, attDuration) VALUES (1, @FileName, @attArtist, @attDataSize, 90000.0)",
                    "FileName", f, "attArtist", null, "attDataSize", 3000000L).ExecuteNonQuery();
            Cmd(con, "INSERT INTO TAB_PLAYLIST_DATA VALUES (1, @refID,@refFolderPath,@refFileID,@SortID)", "refID", 1, "refFolderPath", "/m/a", "refFileID", "y.mp3", "SortID", 1).ExecuteNonQuery();

            // MAX and COUNT come from SQLite as long and are narrowed to Int32. A boxed long 1
            // would not equal the int 1 under Assert.Equal.
            Assert.Equal(1, Cmd(con, "SELECT MAX(ID) FROM TAB_FOLDERS").ExecuteScalar());
            Assert.Equal(2, Cmd(con, "SELECT COUNT(FileName) from TAB_FILES WHERE FolderID = 1").ExecuteScalar());
            // The name sum(FolderSize) matches the SUM pattern, so a Decimal 0m shows that the
            // schema declares FolderSize as MONEY.
            Assert.Equal(0m, Cmd(con, "SELECT sum(FolderSize) from TAB_FOLDERS WHERE ID = 1").ExecuteScalar());
            // The pattern drops the TAB_FILES. prefix. attDataSize is not MONEY, so the sum over
            // the one matching row is Double 3000000.0.
            Assert.Equal(3000000.0, Cmd(con, "SELECT SUM(TAB_FILES.attDataSize) FROM TAB_FILES WHERE TAB_FILES.FILENAME = @FileName AND TAB_FILES.FolderID = @FolderID", "FileName", "x.mp3", "FolderID", 1).ExecuteScalar());
            // This becomes SELECT FileName ... ORDER BY FileName DESC LIMIT 1, so y.mp3 comes
            // before x.mp3.
            Assert.Equal("y.mp3", Cmd(con, "SELECT TOP 1 FileName from TAB_FILES INNER JOIN TAB_FOLDERS ON TAB_FOLDERS.ID = TAB_FILES.FOLDERID WHERE FolderPath = @FolderPath ORDER BY FileName DESC", "FolderPath", "/m/a").ExecuteScalar());
            // The trailing semicolon is trimmed before LIMIT 1 is appended. No rows exist for
            // refID 2, so ExecuteScalar gives null.
            Assert.Null(Cmd(con, "SELECT TOP 1 ID FROM QUY_PLAYLIST_DATA WHERE refID = 2 ORDER BY SortID ASC;").ExecuteScalar());

            OleDbDataReader reader = Cmd(con, "SELECT TAB_FILES.FILENAME,TAB_FOLDERS.FolderPath,TAB_FOLDERS.ID,attArtist FROM TAB_FILES INNER JOIN TAB_FOLDERS ON TAB_FOLDERS.ID = TAB_FILES.FolderID").ExecuteReader();
            Assert.True(reader.Read());
            // Names are matched ignoring case, so FileName finds the column selected as
            // TAB_FILES.FILENAME.
            Assert.Equal("x.mp3", reader["FileName"]);
            Assert.Equal(DBNull.Value, reader["attArtist"]);

            // GetPlaylists over the saved query QUY_PLAYLIST_DATA
            reader = Cmd(con, "SELECT *,(Select Count(refID) from QUY_PLAYLIST_DATA where refID = TAB_PLAYLISTS.ID) as Cnt,(select (sum(attDuration)/1000) from QUY_PLAYLIST_DATA where refID = TAB_PLAYLISTS.ID) as Siz FROM TAB_PLAYLISTS ORDER BY ID = 1 ,ID = 2 , PlaylistName").ExecuteReader();
            Assert.True(reader.Read());
            Assert.Equal(1, reader["Cnt"]);
            Assert.Equal(90.0, reader["Siz"]);

            // DELETE * FROM is rewritten to DELETE FROM. The count returned is the two files
            // inserted above.
            Assert.Equal(2, Cmd(con, "DELETE * FROM TAB_FILES").ExecuteNonQuery());
            con.Close();
        }

        [Fact]
        public void OlderDatabaseIsUpgradedKeepingItsData()
        {
            string path = NewDbPath();
            OleDbConnection con = Open(path);
            Cmd(con, "INSERT INTO TAB_FILES (FolderID, FileName) VALUES (1, 'old.mp3')").ExecuteNonQuery();
            // Drops a column, the saved view and built-in playlist 2, and sets user_version to 0,
            // so that NeedsUpgrade reports true below.
            foreach (string sql in new[] { "ALTER TABLE TAB_FILES DROP COLUMN attTrackNumber", "DROP VIEW QUY_PLAYLIST_DATA", "DELETE FROM TAB_PLAYLISTS WHERE ID = 2", "PRAGMA user_version = 0" })
                Cmd(con, sql).ExecuteNonQuery();
            Assert.True(cDBMaintenance.NeedsUpgrade(ref con));

            // The checks that follow show the old row kept, playlist 2 back (two playlists) and
            // the view back but empty.
            Assert.Null(cDBMaintenance.UpgradeDatabase(ref con));
            Assert.False(cDBMaintenance.NeedsUpgrade(ref con));
            Assert.Equal("old.mp3", Cmd(con, "SELECT FileName FROM TAB_FILES").ExecuteScalar());
            Assert.Equal(2, Cmd(con, "SELECT Count(ID) FROM TAB_PLAYLISTS").ExecuteScalar());
            Assert.Equal(0, Cmd(con, "SELECT Count(ID) FROM QUY_PLAYLIST_DATA").ExecuteScalar());

            // the columns are back in the order of cFileSystem's positional INSERT
            OleDbCommand cmd = Cmd(con, "INSERT INTO TAB_FILES Values(@FolderID,@FileName,@attArtist,@attAuthor,@attTitle,@attDescription,@attYear,@attGenre,@attAbout,@attWidth,@attHeight,@attIsVideo,@attIsStreaming,@attDataSize,@attDuration,@attIsLocal,@attFileType,@attMode,@attBitRate,@attFrequency,@attFormattedDuration,@attLayer,@attAlbum,@attTrackNumber,@dateModified)");
            // 25 values, one for each placeholder. attDataSize is the long 10L given DbType Int32,
            // and the reads below check the re-added attTrackNumber and dateModified.
            object[] values = { 1, "new.mp3", "", "", "", "", 2001, "", "", 0, 0, false, false, 10L, 1000.0, true, "", "", "", "", "", "", "", 7, new DateTime(2020, 1, 2, 3, 4, 5) };
            string[] names = { "FolderID", "FileName", "attArtist", "attAuthor", "attTitle", "attDescription", "attYear", "attGenre", "attAbout", "attWidth", "attHeight", "attIsVideo", "attIsStreaming", "attDataSize", "attDuration", "attIsLocal", "attFileType", "attMode", "attBitRate", "attFrequency", "attFormattedDuration", "attLayer", "attAlbum", "attTrackNumber", "dateModified" };
            for (int i = 0; i < names.Length; i++)
            {
                OleDbParameter p = cmd.Parameters.Add(new OleDbParameter(names[i], values[i]));
                if (names[i] == "attDataSize") p.DbType = DbType.Int32; // a long value, as cFileSystem gives it
            }
            cmd.ExecuteNonQuery();
            OleDbDataReader reader = Cmd(con, "SELECT * FROM TAB_FILES WHERE FileName = 'new.mp3'").ExecuteReader();
            Assert.True(reader.Read());
            Assert.Equal(7, reader["attTrackNumber"]);
            Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), reader["dateModified"]);
            con.Close();
        }

        [Fact]
        public void CompactionKeepsTheDataAndTheDatabaseReopens()
        {
            string path = NewDbPath(), temp = Path.Combine(Path.GetDirectoryName(path), "Library_cTmp.mdb");
            OleDbConnection con = Open(path);
            Cmd(con, "INSERT INTO TAB_PLAYLISTS VALUES (3,@PlaylistName)", "PlaylistName", "Mine").ExecuteNonQuery();
            // frmMain.CompactDatabase: CloseCon, compact, OpenCon
            con.Close();
            con.Dispose();

            // CompactAccessDB runs VACUUM INTO temp, copies temp over path and deletes temp, so
            // temp must be gone afterwards.
            Assert.True(cJRONativeLateBind.CompactAccessDB(path, temp));
            Assert.False(File.Exists(temp));
            // VACUUM INTO fails for a directory that does not exist. The error is caught and false
            // is returned before the copy, so the database stays as it was.
            Assert.False(cJRONativeLateBind.CompactAccessDB(path, "/nonexistent/dir/Library_cTmp.mdb"));

            con = Open(path);
            // Reopening after compaction must give an open, current database that still holds the
            // playlist added before.
            Assert.Equal(ConnectionState.Open, con.State);
            Assert.False(cDBMaintenance.NeedsUpgrade(ref con));
            Assert.Equal("Mine", Cmd(con, "SELECT PlaylistName FROM TAB_PLAYLISTS WHERE ID = 3").ExecuteScalar());
            con.Close();
            Assert.Equal(ConnectionState.Closed, con.State);
        }
    }
}
