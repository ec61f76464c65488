using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;

namespace PRINODOR
{
    /// <summary>
    /// A folder in the library (TAB_FOLDERS). Size is in bytes. It also reads the tracks of a
    /// folder or of a playlist back from the database.
    /// </summary>
    public class cFolder
    {
        public string FolderPath;
        public int ID;
        public decimal Size;
        public int NumberOfFiles;
        public string FolderName;

        public cFolder()
        {
        }

        public cFolder(string FolderPath, int ID, decimal Size, int NumberOfFiles, string FolderName)
        {
            this.FolderPath = FolderPath;
            this.ID = ID;
            this.Size = Size;
            this.NumberOfFiles = NumberOfFiles;
            this.FolderName = FolderName;
        }

        public string FolderSizeFormatted
        {
            get { return new cFileSystem().ConvBytes((long)Size); }
        }

        /// <summary>
        /// The folder's tracks, ID = folder ID. The sort direction is applied to every column of
        /// OrderBy (default FileName), as GetSystemFolderFirstTrack/LastTrack order them. Null on
        /// error.
        /// </summary>
        public List<cFile> GetDBFiles(string OrderBy, bool SortDesc, OleDbConnection Con)
        {
            string dir = !SortDesc ? " ASC" : "DESC";
            string SortQry;

            if (OrderBy.Length > 0)
                SortQry = " ORDER BY " + OrderBy.Replace(",", " " + dir + ",") + " " + dir;
            else
                SortQry = " ORDER BY FileName " + dir;

            return ReadFiles("SELECT TAB_FILES.*,TAB_FOLDERS.FolderPath FROM TAB_FILES INNER JOIN TAB_FOLDERS ON TAB_FOLDERS.ID = TAB_FILES.FolderID WHERE TAB_FILES.FolderID = @FolderID" + SortQry, "FolderID", ID, "FolderID", Con);
        }

        /// <summary>
        /// The tracks of a playlist, ID = playlist row ID, ordered by OrderBy (default SortID).
        /// Null on error.
        /// </summary>
        public List<cFile> GetDBPlaylistFiles(int PlaylistID, string OrderBy, OleDbConnection Con)
        {
            return ReadFiles("SELECT * FROM QUY_PLAYLIST_DATA WHERE refID = @refID ORDER BY " + (OrderBy.Length > 0 ? OrderBy : "SortID"), "refID", PlaylistID, "ID", Con);
        }

        /// <summary>
        /// Runs a query with one Int32 parameter and reads its rows as files; ID comes from
        /// IDColumn. Null on error.
        /// </summary>
        private static List<cFile> ReadFiles(string Sql, string ParamName, int ParamValue, string IDColumn, OleDbConnection Con)
        {
            List<cFile> ret = new List<cFile>();
            OleDbDataReader reader = null;

            try
            {
                OleDbCommand cmd = new OleDbCommand(Sql, Con);
                OleDbParameter param = new OleDbParameter();
                param.DbType = DbType.Int32;
                param.ParameterName = ParamName;
                param.Value = ParamValue;
                cmd.Parameters.Add(param);

                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    cFile f = ReadFile(reader);
                    f.ID = (int)reader[IDColumn];
                    ret.Add(f);
                }
                return ret;
            }
            catch (Exception ex)
            {
                cErrorHandler.ShowError(ex, "cFolder");
                return null;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }

        private static cFile ReadFile(OleDbDataReader reader)
        {
            cFile f = new cFile();

            f.FolderPath = (string)reader["FolderPath"];
            f.FileName = (string)reader["FileName"];
            f.Modified = (DateTime)reader["dateModified"];
            f.Attributes.About = reader["attAbout"].ToString();
            f.Attributes.Album = reader["attAlbum"].ToString();
            f.Attributes.Artist = reader["attArtist"].ToString();
            f.Attributes.Author = reader["attAuthor"].ToString();
            f.Attributes.BitRate = reader["attBitRate"].ToString();
            f.Attributes.DataSize = (int)reader["attDataSize"];
            f.Attributes.Description = reader["attDescription"].ToString();
            f.Attributes.Duration = (double)reader["attDuration"];
            f.Attributes.FileType = reader["attFileType"].ToString();
            f.Attributes.FormattedDuration = reader["attFormattedDuration"].ToString();
            f.Attributes.Frequency = reader["attFrequency"].ToString();
            f.Attributes.Genre = reader["attGenre"].ToString();
            f.Attributes.Height = (int)reader["attHeight"];
            f.Attributes.IsLocal = (bool)reader["attIsLocal"];
            f.Attributes.IsStreaming = (bool)reader["attIsStreaming"];
            f.Attributes.IsVideo = (bool)reader["attIsVideo"];
            f.Attributes.Layer = reader["attLayer"].ToString();
            f.Attributes.Mode = reader["attMode"].ToString();
            f.Attributes.Title = reader["attTitle"].ToString();
            f.Attributes.Width = (int)reader["attWidth"];
            f.Attributes.Year = (int)reader["attYear"];
            f.Attributes.TrackNumber = (int)reader["attTrackNumber"];

            return f;
        }
    }
}
