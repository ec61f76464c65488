// Stand-in for JRO (Jet and Replication Objects, late bound) compaction of the Jet database
// (outside code, Windows-only): compacts the SQLite library file beside the OleDb stand-in.
using System;
using System.IO;
using Mono.Data.Sqlite;

namespace PRINODOR
{
    public static class cJRONativeLateBind
    {
        /// <summary>
        /// Compacts sourcePath into tempPath, puts the result in place of sourcePath and deletes
        /// tempPath. Returns false on any error.
        /// </summary>
        public static bool CompactAccessDB(string sourcePath, string tempPath)
        {
            try
            {
                using (SqliteConnection con = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = sourcePath, FailIfMissing = true }.ConnectionString))
                {
                    con.Open();
                    using (SqliteCommand cmd = new SqliteCommand("VACUUM INTO @Temp", con))
                    {
                        cmd.Parameters.Add(new SqliteParameter("Temp", tempPath));
                        cmd.ExecuteNonQuery();
                    }
                }
                File.Copy(tempPath, sourcePath, true);
                File.Delete(tempPath);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
