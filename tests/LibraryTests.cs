/*
 * Builds a small music library on disk and in a Jet database, then checks cFileSystem's queries
 * against it. Each test gets its own instance. The constructor writes four tagged MP3s and one WAV
 * into a fresh folder and scans them fully into a new database, and Dispose closes the connection.
 * The tests cover rescans and removal, the comma-separated filter syntax, playlist changes, radio
 * station selection by genre, year and words, and plug-in loading. Wherever result order is not
 * part of the check, file names are compared sorted through Names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using Xunit;

namespace PRINODOR.Tests
{
    /// <summary>The music library through cFileSystem, on a database made from schema.sql.</summary>
    public class LibraryTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder and database
        /// and no test sees another's files.
        /// </summary>
        readonly string root = TestAudio.NewTempDir();
        readonly OleDbConnection con;
        readonly cFileSystem fs = new cFileSystem(true);
        /// <summary>
        /// Semicolon-separated wildcard list handed to each ScanPath call.
        /// </summary>
        const string Ext = "*.mp3;*.wav";

        public LibraryTests()
        {
            // The database lives in a temp folder apart from root, so Directory.GetFiles(root) in
            // the size checks counts only the five audio files.
            con = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source='" + Path.Combine(TestAudio.NewTempDir(), "Library.mdb") + "';");
            con.Open();
            // The tags are chosen for the later queries: three Rock tracks, two of them from the
            // 1990s (a1 1995, e 1990), one Jazz track, and a1 and a2 sharing the artist Bob and
            // the word Song.
            MakeMp3("a1.mp3", "Alpha Song", "Bob", "Rock", 1995);
            MakeMp3("a2.mp3", "Beta Song", "Bob", "Rock", 2001);
            MakeMp3("e.mp3", "Echo", "Eve", "Rock", 1990);
            MakeMp3("j.mp3", "Juliet", "Dan", "Jazz", 1998);
            // An untagged WAV; the scan test expects its title to fall back to the file name.
            TestAudio.MakeWav(Path.Combine(root, "c.wav"), 8000, (0.2, 440, 0.5));
            // Asserting ScanPath's success flag here makes every test fail at construction if the
            // first scan fails, instead of running on a half-filled library.
            Assert.True(fs.ScanPath(root, Ext, true, con, cFileSystem.ScanModes.smComplete));
        }

        public void Dispose() { con.Close(); }

        string MakeMp3(string name, string title, string artist, string genre, uint year)
        {
            // The album is built from the genre: genre "Rock" gives album "Album Rock", which the
            // scan test checks.
            return TestAudio.MakeMp3(Path.Combine(root, name), title, artist, "Album " + genre, genre, year);
        }

        /// <summary>
        /// Sorting makes the comparisons independent of the order in which the query returns rows.
        /// </summary>
        List<string> Names(IEnumerable<cFile> files) { return files.Select(f => f.FileName).OrderBy(n => n).ToList(); }

        [Fact]
        public void ScanFillsTheLibraryAndRescanFollowsTheDisk()
        {
            cFolder folder = fs.GetDBFolder(root, con);
            List<cFile> files = folder.GetDBFiles("", false, con);
            // Here order matters: GetDBFiles must return rows sorted by file name, with c.wav
            // between a2 and e.
            Assert.Equal(new[] { "a1.mp3", "a2.mp3", "c.wav", "e.mp3", "j.mp3" }, files.Select(f => f.FileName));
            Assert.Equal(5, folder.NumberOfFiles);
            // The stored folder size must equal the summed byte lengths of the files actually on
            // disk.
            Assert.Equal(Directory.GetFiles(root).Sum(p => new FileInfo(p).Length), (long)folder.Size);
            cFile a1 = files[0];
            Assert.Equal(new object[] { "Alpha Song", "Bob", "Rock", 1995, "Album Rock", "MP3", root },
                new object[] { a1.Attributes.Title, a1.Attributes.Artist, a1.Attributes.Genre, a1.Attributes.Year, a1.Attributes.Album, a1.Attributes.FileType, a1.FolderPath });
            Assert.InRange(a1.Attributes.Duration, 900, 1200);
            // files[2] is c.wav: an untagged file takes its file name as title and its extension,
            // dot included, as FileType, where the MP3 has "MP3".
            Assert.Equal(new object[] { "c.wav", ".wav" }, new object[] { files[2].Attributes.Title, files[2].Attributes.FileType });

            File.Delete(Path.Combine(root, "a2.mp3"));
            MakeMp3("n.mp3", "November", "Nina", "Pop", 2005);
            // Removal runs before the differential scan: the stale a2.mp3 row goes first, then
            // smFilesDifferential adds n.mp3. Each ArrayList holds one entry per scan path, the
            // path and its flag at the same index.
            fs.RemoveNonExistingFilesFromDB(new ArrayList { root }, new ArrayList { true }, con);
            Assert.True(fs.ScanPath(root, Ext, true, con, cFileSystem.ScanModes.smFilesDifferential));

            folder = fs.GetDBFolder(root, con);
            Assert.Equal(new[] { "a1.mp3", "c.wav", "e.mp3", "j.mp3", "n.mp3" }, Names(folder.GetDBFiles("", false, con)));
            Assert.Equal(5, folder.NumberOfFiles);
            Assert.Equal(Directory.GetFiles(root).Sum(p => new FileInfo(p).Length), (long)folder.Size);

            // a complete rescan updates the stored files: the folder totals stay those of the disk
            Assert.True(fs.ScanPath(root, Ext, true, con, cFileSystem.ScanModes.smComplete));
            // folder still holds the totals read before this scan, so the count and size must come
            // out unchanged rather than doubled by adding the five files again.
            Assert.Equal(new object[] { 5, folder.Size }, new object[] { fs.GetDBFolder(root, con).NumberOfFiles, fs.GetDBFolder(root, con).Size });
            // a scan path written in other letter case keeps the folder with its files
            Assert.Equal(0, fs.RemoveNonExistingFilesFromDB(new ArrayList { root.ToUpper() }, new ArrayList { true }, con).Folders);
            Assert.Equal(5, fs.GetDBFolder(root, con).NumberOfFiles);
        }

        [Fact]
        public void FilterSearchKeepsPlainAddsAndDropsMinusWords()
        {
            // Plain words are alternatives: "song" matches the two Song titles, and "alpha,
            // juliet" matches one track each.
            Assert.Equal(new[] { "a1.mp3", "a2.mp3" }, Names(fs.GetDBFilesWithFilter("song", "", true, con)));
            Assert.Equal(new[] { "a1.mp3", "j.mp3" }, Names(fs.GetDBFilesWithFilter("alpha, juliet", "", true, con)));
            // Words with + must all match: only a2 has both Bob and Beta.
            Assert.Equal(new[] { "a2.mp3" }, Names(fs.GetDBFilesWithFilter("+bob, +beta", "", true, con)));
            // A minus word removes its matches: of the Rock tracks, a2 (Beta Song) is dropped.
            Assert.Equal(new[] { "a1.mp3", "e.mp3" }, Names(fs.GetDBFilesWithFilter("rock, -beta", "", true, con)));
            // With only a minus word, the whole library except its matches comes back, the WAV
            // included.
            Assert.Equal(new[] { "a1.mp3", "c.wav", "e.mp3", "j.mp3" }, Names(fs.GetDBFilesWithFilter("-beta", "", true, con)));
            // Empty items from doubled or trailing commas are ignored.
            Assert.Equal(new[] { "a1.mp3", "j.mp3" }, Names(fs.GetDBFilesWithFilter("alpha,, juliet,", "", true, con)));
            // An empty filter returns nothing rather than everything.
            Assert.Empty(fs.GetDBFilesWithFilter("", "", true, con));
        }

        [Fact]
        public void PlaylistsAddRenameTracksRemoveAndClear()
        {
            // A name that already exists gets a " (n)" suffix; the two default playlists, IDs 1
            // and 2, come before any added ones.
            int mix = fs.AddPlaylist("Mix", true, con);
            int mix1 = fs.AddPlaylist("Mix", true, con);
            Assert.Equal(new[] { 1, 2, mix, mix1 }, fs.GetPlaylists(con).Select(p => p.PlaylistID));
            Assert.Equal("Mix (1)", fs.GetPlaylist(mix1, con).PlaylistName);

            fs.AddTrackToPlayList(mix, "e.mp3", root, -1, con);
            fs.AddTrackToPlayList(mix, "a1.mp3", root, -1, con);
            fs.AddTrackToPlayList(1, "j.mp3", root, -1, con);
            Assert.True(fs.PlaylistTrackExist(mix, "a1.mp3", root, 0, con));
            Assert.False(fs.PlaylistTrackExist(mix1, "a1.mp3", root, 0, con));
            Assert.Equal(2, fs.GetPlaylist(mix, con).FilesCount);

            // Sorted by SortID, the tracks come back in insertion order: e before a1.
            List<cFile> tracks = new cFolder().GetDBPlaylistFiles(mix, "SortID", con);
            Assert.Equal(new[] { "e.mp3", "a1.mp3" }, tracks.Select(f => f.FileName));
            Assert.True(fs.RemovePlaylistTrack(mix, tracks[1].ID, con));
            // A second removal of the same row returns false, so the result tells whether a row
            // was actually deleted.
            Assert.False(fs.RemovePlaylistTrack(mix, tracks[1].ID, con));
            Assert.False(fs.PlaylistTrackExist(mix, "a1.mp3", root, 0, con));

            Assert.True(fs.RemovePlaylist(mix1, con));
            Assert.Equal(new[] { 1, 2, mix }, fs.GetPlaylists(con).Select(p => p.PlaylistID));
            // Clearing removes only the added playlists: 1 and 2 stay, j.mp3 keeps its row in
            // playlist 1, and mix's tracks are gone.
            Assert.True(fs.ClearPlaylists(con));
            Assert.Equal(new[] { 1, 2 }, fs.GetPlaylists(con).Select(p => p.PlaylistID));
            Assert.Equal(new[] { "j.mp3" }, Names(new cFolder().GetDBPlaylistFiles(1, "", con)));
            Assert.Empty(new cFolder().GetDBPlaylistFiles(mix, "", con));
        }

        [Fact]
        public void RadioPicksOnlyTracksOfItsGenresAndYears()
        {
            cRadioStation station = new cRadioStation();
            station.Genres.Add("Rock");
            // Years are LIKE patterns: "199%" matches 1990 to 1999, so a2 (2001) is left out of
            // the three Rock tracks.
            station.Years.Add("199%");
            Assert.Equal(new[] { "a1.mp3", "e.mp3" }, Names(fs.GetRandomTracks(station, con)));
            // The count query must agree with the rows GetRandomTracks returns.
            Assert.Equal(2, fs.GetRandomTracksCount(station, con));

            station = new cRadioStation();
            // SearchCriteria is a comma list of LIKE patterns that act as alternatives; the empty
            // item from the double comma is ignored.
            station.SearchCriteria = "%Bob%,,%Eve%";
            Assert.Equal(new[] { "a1.mp3", "a2.mp3", "e.mp3" }, Names(fs.GetRandomTracks(station, con)));
            Assert.Equal(3, fs.GetRandomTracksCount(station, con));
        }

        [Fact]
        public void PluginsFolderWithABadFileLogsItAndLoadsTheRest()
        {
            string dir = TestAudio.NewTempDir();
            // A text file with the plug-in extension, so loading it as an assembly fails.
            File.WriteAllText(Path.Combine(dir, "bad.upa"), "not an assembly");
            List<FI_PlugIn.iAttributeHandler> plugins;
            using (System.Windows.Forms.Timer t = new System.Windows.Forms.Timer())
            {
                // closes the warning box as soon as it shows
                t.Interval = 50;
                // OpenForms is copied to a list first, because closing a form changes the
                // collection while it is being enumerated.
                t.Tick += delegate { foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().ToList()) f.Close(); };
                t.Start();
                plugins = fs.Load_iA_Plugins(dir);
            }
            // Only the built-in cAttributeHandler comes back; the bad file adds nothing.
            Assert.Equal(new[] { typeof(cAttributeHandler) }, plugins.Select(p => p.GetType()));
            // The failure goes to errors.log inside the plug-in folder, naming the file.
            Assert.Contains("bad.upa", File.ReadAllText(Path.Combine(dir, "errors.log")));
        }

        [Fact]
        public void RadioExcludedWordsKeepTheirTracksOut()
        {
            List<cRadioStation> radio = new List<cRadioStation> { new cRadioStation() };
            radio[0].StationName = "No Rock";
            // Radio Mode > Edit Radio Stations..., as frmMain.EditRadioStations shows it
            frmRadioSchemes F = new frmRadioSchemes();
            F.RadioStations = radio;
            F.Shown += delegate
            {
                ((System.Windows.Forms.ListBox)F.Controls.Find("lstStations", true)[0]).SelectedIndex = 0;
                // A word typed without a sign is stored with a leading "-", and an explicit "+" is
                // kept.
                F.Controls.Find("txtNoWords", true)[0].Text = "%rock%, +%jazz%";
                ((System.Windows.Forms.Button)F.Controls.Find("cmdOK", true)[0]).PerformClick();
            };
            F.ShowDialog();
            F.Dispose();

            cRadioStation station = radio[0];
            Assert.Equal(new[] { "-%rock%", "+%jazz%" }, station.NoWords);
            // -%rock% drops the Rock tracks and the required +%jazz% drops everything else, the
            // WAV included, so only the Jazz track is left.
            Assert.Equal(new[] { "j.mp3" }, Names(fs.GetRandomTracks(station, con)));
            Assert.Equal(1, fs.GetRandomTracksCount(station, con));
        }
    }
}
