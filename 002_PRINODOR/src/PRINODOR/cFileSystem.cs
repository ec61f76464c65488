/*
 * Stores a scanned media library in an OLE DB database and answers queries on it: folder and file
 * listings, text filters, random track picks and playlist edits. A scan walks folders on disk,
 * doing subfolders before the folder's own files. It asks the handler list for each matching
 * file's metadata. It then writes the folder and its files through AddDBFolder, which keeps the
 * folder row's file count and size in step. Callers can watch or stop a scan or count through
 * three events; their StopScan flag sets a shared cancel field that only ScanPath clears.
 * RemoveNonExistingFilesFromDB later prunes rows whose files, folders or scan roots are gone or
 * disabled, and the database methods all work on a connection passed in by the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Reflection;

using FI_PlugIn;


namespace PRINODOR
{
	/// <summary>
	/// One instance holds the handler list and the cancel flag, so a count and a scan run on the
	/// same instance share that flag.
	/// </summary>
	public class cFileSystem
	{
		/// <summary>
		/// Handlers are tried in list order by GetFileAttributes, and the first whose
		/// HandledExtensions holds a file's lowercase extension supplies its attributes. The list
		/// is empty after the default constructor, so then every file gets only the fallback
		/// attributes.
		/// </summary>
		List<iAttributeHandler> Plugins;
		/// <summary>
		/// Set when any event handler returns StopScan true, and checked by CountFoldersAndFiles
		/// and ScanFolder at each step. Only ScanPath sets it back to false, so a cancelled count
		/// stays cancelled until the next scan starts.
		/// </summary>
		private bool m_CancelScan;

		/// <summary>
		/// Raised once per folder by ScanFolder, after its subfolders are scanned and before its
		/// files are read; StopScan true cancels the whole scan.
		/// </summary>
		public event NewFolderHandler NewFolder;
		/// <summary>
		/// Raised for each matching file before its attributes are read; StopScan true ends the
		/// scan, and the files gathered so far for that folder are not written.
		/// </summary>
		public event NewFileHandler NewFile;
		/// <summary>
		/// Raised by CountFoldersAndFiles once per subfolder visited and once per file whose
		/// extension matches, before the differential check; StopScan true cancels the count.
		/// </summary>
		public event CountFilesFileFound FileFoundToCount;

		/// <summary>
		/// smComplete reads every matching file. smFoldersDifferential skips folders already in
		/// TAB_FOLDERS, though their subfolders are still visited. smFilesDifferential skips files
		/// whose stored modified date is within 2 seconds of the file on disk.
		/// </summary>
		public enum ScanModes {smComplete, smFoldersDifferential, smFilesDifferential}

		/// <summary>
		/// GetFileAttributes appends one entry per file whose attributes could not be read; nothing
		/// in this class clears the list.
		/// </summary>
		public List<cFileError> FileErrors = new List<cFileError>();

		/// <summary>
		/// StopScan is passed by ref so a handler can end the scan; it starts false in each
		/// folder's call.
		/// </summary>
		public delegate void NewFolderHandler(string FolderPath, ref bool StopScan);
		public delegate void NewFileHandler(string FilePath, string FileName, long FileSize, ref bool StopScan);
		public delegate void CountFilesFileFound(ref bool StopScan);

		/// <summary>
		/// Starts with no handlers, so GetFileAttributes fills in only file type, size and name.
		/// </summary>
		public cFileSystem()
		{
			Plugins = new List<iAttributeHandler>();
		}

		/// <summary>
		/// With LoadPlugins, handlers come from a plugins folder beside the executing assembly,
		/// with the built-in handler last; without it the list is empty.
		/// </summary>
		public cFileSystem(bool LoadPlugins)
		{
			if (LoadPlugins)
			{
				// The folder is found from the assembly's own location, not from the current
				// directory.
				FileInfo fi = new FileInfo(Assembly.GetExecutingAssembly().Location);
				string StartUpPath = fi.DirectoryName;

				Plugins = Load_iA_Plugins(System.IO.Path.Combine(StartUpPath, "plugins"));
			}
			else
				Plugins = new List<iAttributeHandler>();
		}

		/// <summary>
		/// Returns the handler list itself, so changes made to it affect later attribute reads.
		/// </summary>
		public List<iAttributeHandler> Get_iA_Plugins
		{
			get
			{
				return Plugins;
			}
		}

		/// <summary>
		/// Builds a handler list from every *.upa assembly in PluginPath and then appends the
		/// built-in cAttributeHandler, so loaded plugins are asked first. A missing folder gives a
		/// list holding just the built-in handler.
		/// </summary>
		public List<iAttributeHandler> Load_iA_Plugins(string PluginPath)
		{
			int ErrorCount = 0;
			List<iAttributeHandler> ret = new List<iAttributeHandler>();

			if (Directory.Exists(PluginPath))
			{
				DirectoryInfo di = new DirectoryInfo(PluginPath);

				FileInfo[] fileList = di.GetFiles("*.upa");

				foreach (FileInfo f in fileList)
				{
					try
					{
						// The assembly must hold a type whose full name is exactly
						// cAttributeHandler, with no namespace, that implements iAttributeHandler.
						// If GetType finds none it returns null, CreateInstance then throws, and
						// the file is logged as a failed load.
						Assembly assembly = Assembly.LoadFile(f.FullName);
						Type type = assembly.GetType("cAttributeHandler");
						iAttributeHandler handler = (iAttributeHandler)Activator.CreateInstance(type);

						ret.Add(handler);
					}
					catch (Exception ex)
					{
						StreamWriter sw = null;

						// Each failure is appended to errors.log in the plugin folder. If writing
						// the log fails, the error is shown, but loading goes on with the
						// remaining files.
						ErrorCount++;

						try
						{
							sw = new StreamWriter(Path.Combine(PluginPath, "errors.log"), true);
							sw.WriteLine(DateTime.Now.ToString("dd-MM-yyyy hh:mm:ss") + " - Error loading plugin:");
							sw.WriteLine(f.FullName);
							sw.WriteLine("Error:" + ex.Message);
							sw.WriteLine("");
							sw.Close();
						}
						catch (Exception ex2)
						{
							cErrorHandler.ShowError(ex2, "Write error log for load_plugin_error");
						}
						finally
						{
							if (sw != null)
							{
								sw.Close();
							}
						}
					}
				}

				// One warning covers all failures and is shown only after every file has been
				// tried.
				if (ErrorCount > 0)
				{
					MessageBox.Show("One or more 'upa' plugins could not be loaded. See the error.log file, located in the folder '" + PluginPath + "'", "Error loading plugins", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}


			// Added last so that a loaded plugin handling the same extension takes precedence.
			cAttributeHandler builtInHandler = new cAttributeHandler();
			ret.Add(builtInHandler);

			//Done adding plugins
			if (ret.Count > 0)
			{
				return ret;
			}
			else
				return null;
		}

		/// <summary>
		/// Appends a parenthesised text filter to Where and adds its values to Parameters. Words
		/// from ExplicitWords and from the comma-separated Filter are sorted the same way: a
		/// leading + makes a word required, a leading - excludes it, and any other word is
		/// optional. Example: with Where empty, ExplicitWords [-live] and Filter rock,+2000, the
		/// result is WHERE ((rock group) AND (2000 group) AND NOT (live group)), with FilterA_0 =
		/// rock, FilterB_0 = 2000 and FilterC_0 = live.
		/// </summary>
		public void GetTrackFilterWhereClause(List<string> ExplicitWords, string Filter, ref string Where, ref List<OleDbParameter> Parameters)
		{
			string[] Fields = null;

			if (Filter.Length > 0)
			{
				// Pieces are not trimmed, so in "rock, +x" the second piece starts with a space
				// and is kept as a plain word.
				Fields = Filter.Split(',');
			}

			string Qry = "";

			List<string> PlusWords = new List<string>();
			List<string> MinusWords = new List<string>();
			List<string> PlainWords = new List<string>();

			// Empty entries are skipped, and the sign character is removed before the word is
			// stored.
			for (int i = 0; i < ExplicitWords.Count; i++)
			{
				if (ExplicitWords[i].Length > 0)
				{
					if (ExplicitWords[i].Substring(0, 1) == "+")
					{
						PlusWords.Add(ExplicitWords[i].Remove(0, 1));
					}
					else if (ExplicitWords[i].Substring(0, 1) == "-")
					{
						MinusWords.Add(ExplicitWords[i].Remove(0, 1));
					}
					else
						PlainWords.Add(ExplicitWords[i]);
				}
			}



			try
			{
				// An empty Where starts the clause. Otherwise the filter is joined to the existing
				// conditions with AND, which is how GetRandomTracksSQL adds it after its genre or
				// year tests.
				if (Where.Length == 0)
					Where = " WHERE (";
				else
					Where = Where + " AND (";

				OleDbParameter param;

				if (Fields != null)
				{
					for (int q = 0; q < Fields.Length; q++)
					{
						// An empty piece, as from a doubled comma, is skipped.
						if (Fields[q].Length == 0) continue;

						if (Fields[q].Substring(0, 1) == "+")
						{
							PlusWords.Add(Fields[q].Remove(0, 1));
						}
						else if (Fields[q].Substring(0, 1) == "-")
						{
							MinusWords.Add(Fields[q].Remove(0, 1));
						}
						else
							PlainWords.Add(Fields[q]);
					}
				}

				// Optional words are joined by OR, so a row needs to match at least one of them in
				// any of the eight columns.
				if (PlainWords.Count > 0)
				{
					Qry += "(";
					for (int i = 0; i < PlainWords.Count; i++)
					{
						// Values get no % wildcards here, so each like test matches a whole column
						// value unless the word carries its own wildcard.
						Qry += @"(
					FolderPath like @FilterA_" + i + @" or					
					FileName like @FilterA_" + i + @" or 
					attArtist like @FilterA_" + i + @" or 					
					attTitle like @FilterA_" + i + @" or 
					attDescription like @FilterA_" + i + @" or 
					attFormattedDuration like @FilterA_" + i + @" or 
					attAlbum like @FilterA_" + i + @" or
					attGenre like @FilterA_" + i + @")";
						if (i < (PlainWords.Count - 1)) Qry += " OR ";

						param = new OleDbParameter();
						param.DbType = DbType.String;
						// Each group uses its own prefix (A, B or C) plus the word's index, so
						// parameter names stay distinct across the three groups.
						param.ParameterName = "FilterA_" + i;
						param.Value = PlainWords[i];
						Parameters.Add(param);
					}
					Qry += ")";
				}

				// Required words are joined by AND, so each must match some column. The group is
				// joined to the optional group with AND when that group exists.
				if (PlusWords.Count > 0)
				{
					if (Qry.Length > 0)
					{
						Qry += " AND (";
					}
					else
						Qry += " (";

					for (int i = 0; i < PlusWords.Count; i++)
					{
						Qry += @"(
					FolderPath like @FilterB_" + i + @" or					
					FileName like @FilterB_" + i + @" or 
					attArtist like @FilterB_" + i + @" or 
					attTitle like @FilterB_" + i + @" or 
					attDescription like @FilterB_" + i + @" or 
					attFormattedDuration like @FilterB_" + i + @" or 
					attAlbum like @FilterB_" + i + @" or
					attGenre like @FilterB_" + i + @")";
						if (i < (PlusWords.Count - 1)) Qry += " AND ";

						param = new OleDbParameter();
						param.DbType = DbType.String;
						param.ParameterName = "FilterB_" + i;
						param.Value = PlusWords[i];
						Parameters.Add(param);

					}

					Qry += ")";
				}

				// Excluded words are joined by OR inside one NOT, so a row matching any one of
				// them is dropped.
				if (MinusWords.Count > 0)
				{
					if (Qry.Length > 0)
					{
						Qry += " AND NOT (";
					}
					else Qry += " NOT (";

					for (int i = 0; i < MinusWords.Count; i++)
					{
						Qry += @"(
					FolderPath like @FilterC_" + i + @" or					
					FileName like @FilterC_" + i + @" or 
					attArtist like @FilterC_" + i + @" or 
					attTitle like @FilterC_" + i + @" or 
					attDescription like @FilterC_" + i + @" or 
					attFormattedDuration like @FilterC_" + i + @" or 
					attAlbum like @FilterC_" + i + @" or
					attGenre like @FilterC_" + i + @")";
						if (i < (MinusWords.Count - 1)) Qry += " OR ";

						param = new OleDbParameter();
						param.DbType = DbType.String;
						param.ParameterName = "FilterC_" + i;
						param.Value = MinusWords[i];
						Parameters.Add(param);
					}

					Qry += ")";
				}

				Where = Where + Qry + ")";
			}
			catch
			{

			}
		}

		/// <summary>
		/// Returns full file rows, joined to their folder path, that match a comma-separated
		/// filter. It uses the same +, - and plain word rules as GetTrackFilterWhereClause, with
		/// parameters numbered from 1 across all groups. Example with UseWildCard: "rock, +live,
		/// -demo" gives Filter_1 = %rock%, Filter_2 = %live%, Filter_3 = %demo% and the clause
		/// (rock) AND (live) AND NOT (demo). The method returns null after showing the error when
		/// the query or a column read fails.
		/// </summary>
		public List<cFile> GetDBFilesWithFilter(string Filter, string OrderBy, bool UseWildCard, OleDbConnection Con)
		{
			List<cFile> ret = new List<cFile>();
			OleDbParameter param;
			OleDbDataReader reader = null;
			List<OleDbParameter> ParamList = new List<OleDbParameter>();


			string[] Words = Filter.Split(',');
			ArrayList PlusWords = new ArrayList();
			ArrayList MinusWords = new ArrayList();
			ArrayList PlainWords = new ArrayList();
			OleDbCommand cmd;
			string sFilter_ALL;
			string sFilter_ADD;
			string sFilter_REMOVE;
			string sFilterBuilder;



			for (int z = 0; z < Words.Length; z++)
			{
				// Only leading spaces are removed here, so the sign test sees the first real
				// character; trailing spaces are trimmed later, when each value is set.
				Words[z] = Words[z].TrimStart();
			}

			for (int q = 0; q < Words.Length; q++)
			{
				// A piece with no text after trimming, as from a doubled or trailing comma, is
				// skipped.
				if (Words[q].Length == 0) continue;

				if (Words[q].Substring(0, 1) == "+")
				{
					PlusWords.Add(Words[q].Substring(1, (Words[q].Length - 1)));
				}
				else if (Words[q].Substring(0, 1) == "-")
				{
					MinusWords.Add(Words[q].Substring(1, (Words[q].Length - 1)));
				}
				else
					PlainWords.Add(Words[q]);
			}

			sFilter_ALL = "";
			sFilter_ADD = "";
			sFilter_REMOVE = "";
			sFilterBuilder = "";
			int FilterCount = 0;


			try
			{

				if (PlainWords.Count > 0)
				{
					sFilter_ALL += "(";
					for (int z = 0; z < PlainWords.Count; z++)
					{
						FilterCount++;
						sFilter_ALL += (z > 0 ? " OR " : "") + @"(
					FolderPath like @Filter_" + FilterCount + @" or					
					FileName like @Filter_" + FilterCount + @" or 
					attArtist like @Filter_" + FilterCount + @" or 
					attTitle like @Filter_" + FilterCount + @" or 
					attDescription like @Filter_" + FilterCount + @" or 
					attFormattedDuration like @Filter_" + FilterCount + @" or 
					attAlbum like @Filter_" + FilterCount + @" or
					attGenre like @Filter_" + FilterCount + @")";
						param = new OleDbParameter();
						param.DbType = DbType.String;
						param.ParameterName = "Filter_" + FilterCount;

						//If we are not searching text, dont use wildcards
						if (UseWildCard == false)
						{
							param.Value = PlainWords[z].ToString().TrimStart().TrimEnd();
						}
						else
							param.Value = "%" + PlainWords[z].ToString().TrimStart().TrimEnd() + "%";

						ParamList.Add(param);

					}
					sFilter_ALL += ")";
				}

				if (PlusWords.Count > 0)
				{
					sFilter_ADD += "(";
					for (int z = 0; z < PlusWords.Count; z++)
					{
						FilterCount++;
						sFilter_ADD += (z > 0 ? " AND " : "") + @"(
					FolderPath like @Filter_" + FilterCount + @" or					
					FileName like @Filter_" + FilterCount + @" or 
					attArtist like @Filter_" + FilterCount + @" or 
					attTitle like @Filter_" + FilterCount + @" or 
					attDescription like @Filter_" + FilterCount + @" or 
					attFormattedDuration like @Filter_" + FilterCount + @" or 
					attAlbum like @Filter_" + FilterCount + @" or
					attGenre like @Filter_" + FilterCount + @")";
						param = new OleDbParameter();
						param.DbType = DbType.String;
						param.ParameterName = "Filter_" + FilterCount;

						//If we are not searching text, dont use wildcards
						if (UseWildCard == false)
						{
							param.Value = PlusWords[z].ToString().TrimStart().TrimEnd();
						}
						else
							param.Value = "%" + PlusWords[z].ToString().TrimStart().TrimEnd() + "%";

						ParamList.Add(param);

					}
					sFilter_ADD += ")";
				}

				if (MinusWords.Count > 0)
				{
					sFilter_REMOVE += "(";
					for (int z = 0; z < MinusWords.Count; z++)
					{
						FilterCount++;
						sFilter_REMOVE += (z > 0 ? " OR " : "") + @"(
					FolderPath like @Filter_" + FilterCount + @" or					
					FileName like @Filter_" + FilterCount + @" or 
					attArtist like @Filter_" + FilterCount + @" or 
					attTitle like @Filter_" + FilterCount + @" or 
					attDescription like @Filter_" + FilterCount + @" or 
					attFormattedDuration like @Filter_" + FilterCount + @" or 
					attAlbum like @Filter_" + FilterCount + @" or
					attGenre like @Filter_" + FilterCount + @")";
						param = new OleDbParameter();
						param.DbType = DbType.String;
						param.ParameterName = "Filter_" + FilterCount;

						//If we are not searching text, dont use wildcards
						if (UseWildCard == false)
						{
							param.Value = MinusWords[z].ToString().TrimStart().TrimEnd();
						}
						else
							param.Value = "%" + MinusWords[z].ToString().TrimStart().TrimEnd() + "%";

						ParamList.Add(param);

					}
					sFilter_REMOVE += ")";
				}


				if (PlainWords.Count > 0)
				{
					sFilterBuilder = sFilter_ALL;
				}

				if (PlusWords.Count > 0)
				{
					if (PlainWords.Count > 0)
					{
						sFilterBuilder += " AND " + sFilter_ADD;
					}
					else sFilterBuilder += sFilter_ADD;
				}

				// If only "-" words are given, the clause is just NOT, so it keeps the rows that
				// match none of them.
				if (MinusWords.Count > 0)
				{
					if (PlusWords.Count > 0 || PlainWords.Count > 0)
					{
						sFilterBuilder += " AND NOT " + sFilter_REMOVE;
					}
					else sFilterBuilder += "NOT " + sFilter_REMOVE;
				}

				// A filter with no words matches no track.
				if (sFilterBuilder.Length == 0)
				{
					return ret;
				}



				// OrderBy is inserted into the statement as given; an empty OrderBy sorts by
				// FileName.
				cmd = new OleDbCommand(@"
				SELECT
					TAB_FILES.*,TAB_FOLDERS.FolderPath
				FROM
					TAB_FILES
				INNER JOIN TAB_FOLDERS
					ON TAB_FOLDERS.ID = TAB_FILES.FolderID
				WHERE " + sFilterBuilder + @"
				" +  (OrderBy.Length >0 ? "Order By " + OrderBy : "Order By FileName"), Con);

				for (int q = 0; q < ParamList.Count; q++)
				{
					cmd.Parameters.Add(ParamList[q]);
				}

				reader = cmd.ExecuteReader();
				while (reader.Read())
				{
					cFile f = new cFile();

					// Columns read by a direct cast (FolderPath, FileName, dateModified and the
					// numeric and flag columns) throw on NULL, and then the whole call returns
					// null. Text columns read through ToString become empty strings for NULL.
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

					ret.Add(f);
				}

				return ret;
			}
			catch (Exception ex)
			{
				cErrorHandler.ShowError(ex, "cFileSystem");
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

		/// <summary>
		/// Lists every stored folder. An empty OrderBy sorts by FolderName, and SortDesc picks
		/// DESC, otherwise ASC. Returns an empty list for an empty table and null on error.
		/// </summary>
		public List<cFolder> GetDBFolders(string OrderBy, bool SortDesc, OleDbConnection Con)
		{
			List<cFolder> ret = new List<cFolder>();



			string SortQry = "";
			OleDbCommand cmd;
			OleDbDataReader reader = null;

			try
			{
				if (OrderBy.Length > 0)
				{
					SortQry = " ORDER BY " + OrderBy + (SortDesc ? " DESC" : " ASC");
				}
				else
					SortQry = " ORDER BY FolderName" +  (SortDesc ? " DESC" : " ASC");


				cmd = new OleDbCommand("SELECT * FROM TAB_FOLDERS" + SortQry, Con);
				reader = cmd.ExecuteReader();
				while (reader.Read())
				{
					// Values go to the cFolder constructor in this order: path, ID, size, file
					// count, name.
					ret.Add(new cFolder((string)reader["FolderPath"], (int)reader["ID"], (decimal)reader["FolderSize"], (int)reader["NumberOfFiles"],  (string)reader["FolderName"]));
				}
				return ret;
			}
			catch (Exception ex)
			{
				cErrorHandler.ShowError(ex, "cFileSystem");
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



		/// <summary>
		/// Lists the folders that have a genre in GenresFilter, found through QUY_FOLDER_GENRES.
		/// Unlike the overload without genres, this one returns null when nothing matches as well
		/// as on error.
		/// </summary>
		public List<cFolder> GetDBFolders(string OrderBy, bool SortDesc, string[] GenresFilter, OleDbConnection Con)
		{
			List<cFolder> ret = new List<cFolder>();

			string SortQry = "";
			OleDbCommand cmd;
			OleDbDataReader reader = null;
			string Qry = "";
			string GenreMatch = "";

			try
			{
				if (OrderBy.Length > 0)
				{
					SortQry = " ORDER BY " + OrderBy + (SortDesc ? " DESC" : " ASC");
				}
				else 
					SortQry = " ORDER BY FolderName" + (SortDesc ? " DESC" : " ASC");

				// Builds one placeholder per genre, so three genres give
				// @Genre_0,@Genre_1,@Genre_2; a null genre is later sent as an empty string.
				for (int i = 0; i < GenresFilter.Length; i++)
				{
					GenreMatch += "@Genre_" + i + (i < (GenresFilter.Length - 1) ? "," : "");
				}

				Qry = @"SELECT TAB_FOLDERS.* FROM TAB_FOLDERS
						INNER JOIN QUY_FOLDER_GENRES ON QUY_FOLDER_GENRES.ID = TAB_FOLDERS.ID
						WHERE QUY_FOLDER_GENRES.attGenre IN (" + GenreMatch + @")" + SortQry;
				cmd = new OleDbCommand(Qry, Con);
				for (int i = 0; i < GenresFilter.Length; i++)
				{
					cmd.Parameters.AddWithValue("Genre_" + i, GenresFilter[i] ?? "");
				}
				reader = cmd.ExecuteReader();
				while (reader.Read())
				{
					ret.Add(new cFolder((string)reader["FolderPath"], (int)reader["ID"], (decimal)reader["FolderSize"], (int)reader["NumberOfFiles"], (string)reader["FolderName"]));
				}

				if (ret.Count == 0) return null;

				return ret;
			}
			catch (Exception ex)
			{
				cErrorHandler.ShowError(ex, "cFileSystem");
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

	

		/// <summary>
		/// Picks one random track, optionally limited to GenresFilter, leaving out any file whose
		/// name or folder path is like an ExcludeWords entry. It avoids returning ExcludeFilePath
		/// when another choice exists. File receives the folder path, the name and the folder ID in
		/// its ID field; when no row qualifies the method returns false and sets File to null.
		/// </summary>
		public bool GetRandomTrack(string[] GenresFilter, string ExcludeFilePath, ref cFile File, string[] ExcludeWords, OleDbConnection Con)
		{
			string Qry = "";
			string genres = "";
			string NoFiles = "";
			string NoFolders = "";
			OleDbDataReader reader = null;
			OleDbCommand cmd;
			List<cFile> Files = new List<cFile>();
			int FileIndex = -1;
			Random rnd = new Random();
			string ExcludeStr = "";



			// Each exclude word adds a test to two groups that are joined by AND, so a row is kept
			// only when its file name and its folder path are unlike every word. The values get no
			// wildcards, so a word excludes only a whole name or path unless it holds its own
			// wildcard.
			if (ExcludeWords != null)
			{
				for (int e = 0; e < ExcludeWords.Length; e++)
				{
					NoFiles += "filename not like @NoFile_" + e + (e < (ExcludeWords.Length-1) ? " AND " : "");
					NoFolders += "FolderPath not like @NoFolder_" + e + (e < (ExcludeWords.Length-1) ? " AND " : "");
				}
			}

			// With genres the WHERE already exists, so exclusions are appended with AND; without
			// genres the exclusions open their own WHERE below.
			if (GenresFilter != null)
			{
				for (int i = 0; i < GenresFilter.Length; i++)
				{
					genres += "@Genre_" + i + (i < (GenresFilter.Length-1) ? "," : "");
				}


				Qry = @"SELECT FolderID,FileName,TAB_FOLDERS.FolderPath from TAB_FILES
					LEFT OUTER JOIN TAB_FOLDERS ON TAB_FOLDERS.ID = TAB_FILES.FolderID
					WHERE attGenre in (" + genres + ")";

				if (NoFiles.Length > 0)
					Qry += " AND (" + NoFiles + ")";

				if (NoFolders.Length > 0)
					Qry += " AND (" + NoFolders + ")";



			}
			else
			{
				Qry = @"SELECT FolderID,FileName,TAB_FOLDERS.FolderPath from TAB_FILES
					LEFT OUTER JOIN TAB_FOLDERS ON TAB_FOLDERS.ID = TAB_FILES.FolderID";

				if (NoFiles.Length > 0)
				{
					ExcludeStr = " WHERE (" + NoFiles + ")";
				}

				if (NoFolders.Length > 0)
				{
					if (ExcludeStr.Length == 0)
					{
						ExcludeStr = " WHERE ";
					}
					else
						ExcludeStr += " AND ";

					ExcludeStr += "(" + NoFolders + ")";
				}

				Qry += ExcludeStr;
			}



			cmd = new OleDbCommand(Qry, Con);

			// Parameters are added in the order their placeholders appear in the query: genres,
			// then file exclusions, then folder exclusions.
			if (GenresFilter != null)
			{
				for (int i = 0; i < GenresFilter.Length; i++)
					cmd.Parameters.AddWithValue("Genre_" + i, GenresFilter[i] ?? "");
			}

			if (ExcludeWords != null)
			{
				for (int e = 0; e < ExcludeWords.Length; e++)
					cmd.Parameters.AddWithValue("NoFile_" + e, ExcludeWords[e] ?? "");
				for (int e = 0; e < ExcludeWords.Length; e++)
					cmd.Parameters.AddWithValue("NoFolder_" + e, ExcludeWords[e] ?? "");
			}

			// The reader is closed in finally even when a row's cast throws.
			reader = cmd.ExecuteReader();
			try
			{
				while (reader.Read())
				{
					cFile f = new cFile();
					f.FileName = (string)reader["FileName"];
					f.FolderPath = (string)reader["FolderPath"];
					f.ID = (int)reader["FolderID"];

					Files.Add(f);

				}
			}
			finally
			{
				reader.Close();
			}


			if (Files.Count == 0)
			{
				File = null;
				return false;
			}

			// With two or more rows, the draw repeats until the chosen path differs from
			// ExcludeFilePath, compared without regard to case. A single row is returned even if
			// it is the excluded file.
			if (Files.Count > 1)
			{
				do
				{
					FileIndex = rnd.Next(Files.Count);

				} while (Path.Combine(Files[FileIndex].FolderPath, Files[FileIndex].FileName).ToLower() == ExcludeFilePath.ToLower());

				File = Files[FileIndex];
			}
			else
			{
				File = Files[0];
			}

			return true;
		}

		/// <summary>
		/// Counts the tracks a station would draw from, using the count form of the SQL that
		/// GetRandomTracks runs; any query error gives 0.
		/// </summary>
		public int GetRandomTracksCount(cRadioStation RadioStation, OleDbConnection Con)
		{
			string Qry = "";
			OleDbCommand cmd;
			List<OleDbParameter> Parameters = new List<OleDbParameter>();
			int ret = 0;

			Qry = GetRandomTracksSQL(RadioStation, true, ref Parameters);

			cmd = new OleDbCommand(Qry, Con);
			foreach (OleDbParameter p in Parameters)
			{
				cmd.Parameters.Add(p);
			}
			

			try
			{
				ret = (int)cmd.ExecuteScalar();
			}
			catch
			{
				//Ignore errors
			}

			return ret;
		}

		/// <summary>
		/// Returns every track that matches the station's genres, years and search words, in random
		/// order. Rows whose join found no folder (FolderPath NULL) are left out. Exceptions from
		/// the query reach the caller.
		/// </summary>
		public List<cFile> GetRandomTracks(cRadioStation RadioStation, OleDbConnection Con)
		{
			string Qry = "";
			List<OleDbParameter> Parameters = new List<OleDbParameter>();
			Qry = GetRandomTracksSQL(RadioStation, false, ref Parameters);

			OleDbDataReader reader = null;
			OleDbCommand cmd;
			List<cFile> Files = new List<cFile>();
			List<cFile> ReturnFiles = new List<cFile>();
			Random rnd = new Random();




			cmd = new OleDbCommand(Qry, Con);
			foreach (OleDbParameter p in Parameters)
			{
				cmd.Parameters.Add(p);
			}
			reader = cmd.ExecuteReader();
			while (reader.Read())
			{
				if (reader["FolderPath"] != null)
					if (reader["FolderPath"] != System.DBNull.Value)
					{
						cFile f = new cFile();
						f.FileName = (string)reader["FileName"];
						f.FolderPath = (string)reader["FolderPath"];
						f.ID = (int)reader["FolderID"];
						
						Files.Add(f);
					}

			}
			reader.Close();

			// Shuffles by moving a randomly chosen remaining entry to the result until none are
			// left, so with three files the first pick has three choices, then two, then one.
			while (Files.Count > 0)
			{
				int next = rnd.Next(Files.Count);
				ReturnFiles.Add(Files[next]);
				Files.RemoveAt(next);
			}


			return ReturnFiles;
		}


		/// <summary>
		/// Builds the SELECT for a station, or its COUNT form when CountOnly, and fills Parameters
		/// in placeholder order; a null station selects all files. With genres the query gets WHERE
		/// attGenre IN (...), and the years and search filter follow with AND. Without genres, the
		/// years and filter form their own WHERE, if they are present.
		/// </summary>
		private string GetRandomTracksSQL(cRadioStation RadioStation, bool CountOnly, ref List<OleDbParameter> Parameters)
		{
			string Qry = "";
			string genres = "";
			string years = "";
			string WhereClause = "";


			if (RadioStation != null)
			{

				//Build years
				if (RadioStation.Years.Count > 0)
				{
					// Years go into the SQL as literal values, not parameters. A trailing % stands
					// for a decade and %% for a century: 199% expands to 1990,...,1999 and 19%% to
					// 1900,...,1999, because t is formatted with one zero digit per % sign.
					for (int y = 0; y < RadioStation.Years.Count; y++)
					{
						if (RadioStation.Years[y].IndexOf('%') > -1)
						{
							int Jump = 0;
							string indicator = "";
							string indicator_find = "";

							if (RadioStation.Years[y].IndexOf("%%") > -1)
							{
								Jump = 100;
								indicator = "%%";
								indicator_find = "00";
							}
							else
							{
								Jump = 10;
								indicator = "%";
								indicator_find = "0";
							}

							// n is the text before the first % sign; anything after the signs is
							// dropped.
							string n = RadioStation.Years[y].Substring(0, RadioStation.Years[y].IndexOf(indicator));
							string tmp = "";

							for (int t = 0; t < Jump; t++)
							{
								tmp += n + t.ToString(indicator_find) + (t < (Jump - 1) ? "," : "");
							}

							years += tmp + (y < (RadioStation.Years.Count - 1) ? "," : "");
							
						}
						else
						{
							years += RadioStation.Years[y] + (y < (RadioStation.Years.Count - 1) ? "," : "");
						}
					}
				}


				//Build genres
				if (RadioStation.Genres.Count > 0)
				{
					for (int i = 0; i < RadioStation.Genres.Count; i++)
					{
						genres += "@Genre_" + i + (i < (RadioStation.Genres.Count - 1) ? "," : "");
						Parameters.Add(new OleDbParameter("Genre_" + i, Convert.ToString(RadioStation.Genres[i]) ?? ""));
					}

					// The count form returns a single number, which GetRandomTracksCount reads
					// with ExecuteScalar.
					if (CountOnly)
					{
						Qry = @"SELECT Count(FileName) from TAB_FILES
					LEFT OUTER JOIN TAB_FOLDERS ON TAB_FOLDERS.ID = TAB_FILES.FolderID
					WHERE attGenre in (" + genres + ")";
					}
					else
					{
						Qry = @"SELECT FolderID,FileName,TAB_FOLDERS.FolderPath from TAB_FILES
					LEFT OUTER JOIN TAB_FOLDERS ON TAB_FOLDERS.ID = TAB_FILES.FolderID
					WHERE attGenre in (" + genres + ")";
					}

					if (years.Length > 0)
						Qry += " AND attYear in (" + years + ")";

					//Check where if we should use the search criteria
					if (RadioStation.SearchCriteria.Length > 0)
					{
						// In this branch the filter is added only when SearchCriteria is not
						// empty. The branch without genres also adds it when only NoWords are set.
						GetTrackFilterWhereClause(RadioStation.NoWords, RadioStation.SearchCriteria, ref Qry, ref Parameters);
					}
				}
				else
				{
					if (CountOnly)
					{
						Qry = @"SELECT Count(FileName) from TAB_FILES
					LEFT OUTER JOIN TAB_FOLDERS ON TAB_FOLDERS.ID = TAB_FILES.FolderID";
					}
					else
					{
						Qry = @"SELECT FolderID,FileName,TAB_FOLDERS.FolderPath from TAB_FILES
					LEFT OUTER JOIN TAB_FOLDERS ON TAB_FOLDERS.ID = TAB_FILES.FolderID";
					}

					if (years.Length > 0)
					{
						if (WhereClause.Length == 0)
							WhereClause = " WHERE ";
						else
							WhereClause += " AND ";

						WhereClause += "attYear in (" + years + ")";
					}

					//Check where if we should use the search criteria
					if (RadioStation.SearchCriteria.Length > 0  || RadioStation.NoWords.Count > 0)
					{
						// WhereClause may already hold the year test, in which case the filter is
						// joined to it with AND.
						GetTrackFilterWhereClause(RadioStation.NoWords, RadioStation.SearchCriteria, ref WhereClause, ref Parameters);
					}

					Qry += WhereClause;
				}
			}
			else
			{
				// Without a station, the count form reads TAB_FILES alone, while the row form
				// still joins folders to get the path.
				if (CountOnly)
				{
					Qry = @"SELECT Count(FileName) from TAB_FILES";
				}
				else
				{
					Qry = @"SELECT FolderID,FileName,TAB_FOLDERS.FolderPath from TAB_FILES
					LEFT OUTER JOIN TAB_FOLDERS ON TAB_FOLDERS.ID = TAB_FILES.FolderID";
				}
			}

			return Qry;
		}

		/// <summary>
		/// Looks up the folder ID by exact path and loads the folder through the ID overload. When
		/// no row matches, ExecuteScalar gives null and Convert.ToInt32 turns it into 0, so the
		/// result is the folder with ID 0 or a default cFolder, not null; null comes only from an
		/// error.
		/// </summary>
		public cFolder GetDBFolder(string Path, OleDbConnection Con)
		{
			OleDbCommand cmd;
			OleDbParameter param;
			int fID = 0;

			try
			{
				cmd = new OleDbCommand("SELECT ID FROM TAB_FOLDERS WHERE FolderPath = @FolderPath", Con);
				param = new OleDbParameter();
				param.DbType = DbType.String;
				param.ParameterName = "FolderPath";
				param.Value = Path;
				cmd.Parameters.Add(param);


				fID = Convert.ToInt32(cmd.ExecuteScalar());
				return GetDBFolder(fID, Con);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Returns a cFolder with path, ID, size and file count but no name. It returns a default
		/// cFolder when no row matches and null on error.
		/// </summary>
		public cFolder GetDBFolder(int ID, OleDbConnection Con)
		{
			cFolder ret = new cFolder();
			OleDbCommand cmd;
			OleDbDataReader reader = null;

			try
			{
				cmd = new OleDbCommand("SELECT * FROM TAB_FOLDERS WHERE ID = " + ID, Con);
				reader = cmd.ExecuteReader();
				if (reader.Read())
				{
					ret.FolderPath = (string)reader["FolderPath"];
					ret.ID = (int)reader["ID"];
					ret.Size = (decimal)reader["FolderSize"];
					ret.NumberOfFiles = (int)reader["NumberOfFiles"];
				}
				return ret;
			}
			catch
			{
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


		/// <summary>
		/// Loads one playlist with its entry count and the sum of its entries' attDuration divided
		/// by 1000. Returns an empty cPlaylist when the ID is not found or on error.
		/// </summary>
		public cPlaylist GetPlaylist(int PlaylistID, OleDbConnection Con)
		{
			cPlaylist ret;
			OleDbDataReader reader = null;


			try
			{
				OleDbCommand cmd = new OleDbCommand("SELECT *,(Select Count(refID) from QUY_PLAYLIST_DATA where refID = TAB_PLAYLISTS.ID) as Cnt,(select (sum(attDuration)/1000) as Siz from QUY_PLAYLIST_DATA where refID = TAB_PLAYLISTS.ID) as Siz FROM TAB_PLAYLISTS WHERE ID = " + PlaylistID, Con);
				reader = cmd.ExecuteReader();

				ret = new cPlaylist();
				if (reader.Read())
				{
					double Siz = 0;
					// Siz is read only when the playlist has entries, because SUM over no rows is
					// NULL and would not cast to double.
					if ((int)reader["Cnt"] > 0)
					{
						Siz = (double)reader["Siz"];
					}
					else
						Siz = 0;

					ret = new cPlaylist((int)reader["ID"], (string)reader["PlaylistName"], (int)reader["Cnt"], Siz);
				}
				reader.Close();

				// Clearing the reference keeps the finally block from closing the reader a second
				// time.
				reader = null;

				return ret;
			}
			catch (Exception ex)
			{
				cErrorHandler.ShowError(ex, "cFileSystem");
				return new cPlaylist();
			}
			finally
			{
				if (reader != null)
				{
					reader.Close();
				}
			}
		}

		/// <summary>
		/// Counts the playlist's entries whose ID is not in PlayedIDs. The played IDs are held as
		/// strings and joined into the IN list as they are, so 3, 7 and 9 give IN (3,7,9). Returns
		/// 0 on error.
		/// </summary>
		public int GetPlaylistFilesLeft(int PlaylistID, ArrayList PlayedIDs, OleDbConnection Con)
		{
			try
			{
				string Ids = "";
				for (int i = 0; i < PlayedIDs.Count; i++)
				{
					Ids += (string)PlayedIDs[i] + (i < (PlayedIDs.Count - 1) ? "," : "");
				}

				OleDbCommand cmd = new OleDbCommand("SELECT COUNT(ID) FROM TAB_PLAYLIST_DATA WHERE refID = " + PlaylistID + " AND NOT ID IN (" + Ids + ");", Con);
				return (int)cmd.ExecuteScalar();
			}
			catch (Exception ex)
			{
				cErrorHandler.ShowError(ex, "cFileSystem");
				return 0;
			}
		}

		/// <summary>
		/// Counts the files in the folder whose names are not in PlayedIDs, which here hold file
		/// names. The names and the path go into the SQL as quoted text with each ' doubled, so
		/// Rock'n.mp3 becomes 'Rock''n.mp3'.
		/// </summary>
		public int GetSystemFolderFilesLeft(string FolderPath, ArrayList PlayedIDs, OleDbConnection Con)
		{
			try
			{
				
				string Ids = "";
				for (int i = 0; i < PlayedIDs.Count; i++)
				{
					Ids += "'" + ((string)PlayedIDs[i]).Replace("'", "''") + "'" + (i < (PlayedIDs.Count - 1) ? "," : "");
				}

				OleDbCommand cmd = new OleDbCommand("SELECT COUNT(TAB_FILES.FileName) FROM TAB_FILES INNER JOIN TAB_FOLDERS ON TAB_FOLDERS.ID = TAB_FILES.FOLDERID WHERE TAB_FOLDERS.FOLDERPATH = '" + FolderPath.Replace("'", "''") + "' AND NOT TAB_FILES.FileName IN (" + Ids + ");", Con);
				return (int)cmd.ExecuteScalar();
			}
			catch (Exception ex)
			{
				cErrorHandler.ShowError(ex, "cFileSystem");
				return 0;
			}
		}
		
		/// <summary>
		/// Returns the entry with the lowest SortID, read from QUY_PLAYLIST_DATA. When there is
		/// none, the null result fails the cast, and 0 is returned after the error is shown.
		/// </summary>
		public int GetPlaylistFirstID(int PlaylistID, OleDbConnection Con)
		{
			try
			{
				OleDbCommand cmd = new OleDbCommand("SELECT TOP 1 ID FROM QUY_PLAYLIST_DATA WHERE refID = " + PlaylistID + " ORDER BY SortID ASC;", Con);
				return (int)cmd.ExecuteScalar();
			}
			catch (Exception ex)
			{
				cErrorHandler.ShowError(ex, "cFileSystem");
				return 0;
			}
		}
		
		/// <summary>
		/// Returns the entry with the highest SortID, read from TAB_PLAYLIST_DATA; gives -1 when
		/// there is none or on error, with no message.
		/// </summary>
		public int GetPlaylistLastID(int PlaylistID, OleDbConnection Con)
		{
			try
			{
				OleDbCommand cmd = new OleDbCommand("SELECT TOP 1 ID FROM TAB_PLAYLIST_DATA WHERE refID = " + PlaylistID + " ORDER BY SortID DESC;", Con);
				return (int)cmd.ExecuteScalar();
			}
			catch
			{
				return -1;
			}
		}

		/// <summary>
		/// Returns the first file name in the folder under the given sort. OrderBy may list several
		/// columns, and each comma gets the direction inserted: "attArtist,attTitle" ascending
		/// becomes ORDER BY attArtist  ASC,attTitle  ASC. Returns null for a folder with no files;
		/// database errors reach the caller.
		/// </summary>
		public string GetSystemFolderFirstTrack(string FolderPath, string OrderBy, bool SortDesc, OleDbConnection Con)
		{
			string SortQry = "";
			string dir = !SortDesc ? " ASC" : "DESC";

			if (OrderBy.Length > 0)
			{
				SortQry = " ORDER BY " + OrderBy.Replace(",", " " + dir + ",") + " " + dir;
			}
			else 
				SortQry = " ORDER BY FileName " + dir;

			OleDbCommand cmd = new OleDbCommand("SELECT TOP 1 FileName from TAB_FILES INNER JOIN TAB_FOLDERS ON TAB_FOLDERS.ID = TAB_FILES.FOLDERID WHERE FolderPath = @FolderPath" + SortQry, Con);
			OleDbParameter param = new OleDbParameter();
			param.ParameterName = "FolderPath";
			param.DbType = DbType.String;
			param.Value = FolderPath;
			cmd.Parameters.Add(param);
			string ret = (string)cmd.ExecuteScalar();
			return ret;
		}

		/// <summary>
		/// Lowest playlist ID, or 0 when there are no playlists or on error.
		/// </summary>
		public int GetPlaylistFirstPlaylistID (OleDbConnection Con)
		{
			try
			{
				OleDbCommand cmd = new OleDbCommand("SELECT TOP 1 ID FROM TAB_PLAYLISTS ORDER BY ID ASC;", Con);
				return (int)cmd.ExecuteScalar();
			}
			catch
			{
				return 0;
			}
		}
		
		/// <summary>
		/// Highest playlist ID, or 0 when there are no playlists or on error.
		/// </summary>
		public int GetPlaylistLastPlaylistID(OleDbConnection Con)
		{
			try
			{
				OleDbCommand cmd = new OleDbCommand("SELECT TOP 1 ID FROM TAB_PLAYLISTS ORDER BY ID DESC;", Con);
				return (int)cmd.ExecuteScalar();
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// First folder path under the sort; null when the table is empty and an empty string on
		/// error.
		/// </summary>
		public string GetSystemFolderFirstFolder(string OrderBy, bool SortDesc, OleDbConnection Con)
		{
			try
			{
				string SortQry = "";
				if (OrderBy.Length > 0)
				{
					SortQry = " ORDER BY " + OrderBy + (SortDesc ? " DESC" : " ASC");
				}
				else
					SortQry = " ORDER BY FolderName" + (SortDesc ? " DESC" : " ASC");


				OleDbCommand cmd = new OleDbCommand("SELECT TOP 1 FolderPath from TAB_FOLDERS " + SortQry, Con);
				string ret = (string)cmd.ExecuteScalar();
				return ret;
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// Uses the reverse of the direction GetSystemFolderFirstFolder uses, so TOP 1 yields the
		/// last folder of the same order.
		/// </summary>
		public string GetSystemFolderLastFolder(string OrderBy, bool SortDesc, OleDbConnection Con)
		{
			try
			{
				string SortQry = "";
				if (OrderBy.Length > 0)
				{
					SortQry = " ORDER BY " + OrderBy + (SortDesc ? " ASC" : " DESC");
				}
				else
					SortQry = " ORDER BY FolderName" + (SortDesc ? " ASC" : " DESC");


				OleDbCommand cmd = new OleDbCommand("SELECT TOP 1 FolderPath from TAB_FOLDERS " + SortQry, Con);
				string ret = (string)cmd.ExecuteScalar();
				return ret;
			}
			catch
			{
				return "";
			}
		}


		/// <summary>
		/// Gets the last file under the sort by reversing the direction: SortDesc false puts DESC
		/// on every column, so TOP 1 takes the final row of the ascending order.
		/// </summary>
		public string GetSystemFolderLastTrack(string FolderPath, string OrderBy, bool SortDesc, OleDbConnection Con)
		{
			string SortQry = "";
			string dir = SortDesc ? " ASC" : "DESC";

			if (OrderBy.Length > 0)
			{
				SortQry = " ORDER BY " + OrderBy.Replace(",", " " + dir + ",") + " " + dir;
			}
			else 
				SortQry = " ORDER BY FileName" + (SortDesc ? " ASC" : " DESC");

			OleDbCommand cmd = new OleDbCommand("SELECT TOP 1 FileName from TAB_FILES INNER JOIN TAB_FOLDERS ON TAB_FOLDERS.ID = TAB_FILES.FOLDERID WHERE FolderPath = @FolderPath" + SortQry, Con);
			OleDbParameter param = new OleDbParameter();
			param.ParameterName = "FolderPath";
			param.DbType = DbType.String;
			param.Value = FolderPath;
			cmd.Parameters.Add(param);
			string ret = (string)cmd.ExecuteScalar();
			return ret;
		}

		/// <summary>
		/// Returns true only when a row matching both the playlist ID and the entry ID was deleted.
		/// </summary>
		public bool RemovePlaylistTrack(int PlaylistID, int PlaylistTrackID, OleDbConnection Con)
		{
			try
			{
				OleDbCommand cmd = new OleDbCommand("DELETE FROM TAB_PLAYLIST_DATA WHERE refID = " + PlaylistID + " AND ID = " + PlaylistTrackID, Con);
				int i = cmd.ExecuteNonQuery();

				if (i > 0)
					return true;
				else
					return false;
			}
			catch (Exception ex)
			{
				cErrorHandler.ShowError(ex, "cFileSystem");
				return false;
			}
		}

		/// <summary>
		/// Deletes the entries before the playlist row. The two statements run separately, so if
		/// the second one fails the playlist is left without entries and the method returns false.
		/// </summary>
		public bool RemovePlaylist(int PlaylistID, OleDbConnection Con)
		{
			try
			{
				OleDbCommand cmd = new OleDbCommand("DELETE FROM TAB_PLAYLIST_DATA WHERE refID = " + PlaylistID, Con);
				cmd.ExecuteNonQuery();
				cmd = new OleDbCommand("DELETE FROM TAB_PLAYLISTS WHERE ID = " + PlaylistID, Con);
				cmd.ExecuteNonQuery();
				return true;
			}
			catch (Exception ex)
			{
				cErrorHandler.ShowError(ex, "cFileSystem");
				return false;
			}
		}

		public List<cPlaylist> GetPlaylists(OleDbConnection Con)
		{
			return GetPlaylists(Con, false);
		}

		/// <summary>
		/// Fast skips the count and duration subqueries and reports 0 for both. Both forms sort
		/// first by the expressions ID = 1 and ID = 2, then by PlaylistName, which places those two
		/// playlists apart from the rest.
		/// </summary>
		public List<cPlaylist> GetPlaylists(OleDbConnection Con, bool Fast)
		{
			List<cPlaylist> ret = new List<cPlaylist>();

			OleDbCommand cmd;
			OleDbDataReader reader = null;

			try
			{
				if (Fast)
				{
					cmd = new OleDbCommand("SELECT ID,PlaylistName, 0 as Cnt,0 as Siz FROM TAB_PLAYLISTS ORDER BY ID = 1 ,ID = 2 , PlaylistName", Con);
				}
				else
				{
					cmd = new OleDbCommand("SELECT *,(Select Count(refID) from QUY_PLAYLIST_DATA where refID = TAB_PLAYLISTS.ID) as Cnt,(select (sum(attDuration)/1000) from QUY_PLAYLIST_DATA where refID = TAB_PLAYLISTS.ID) as Siz FROM TAB_PLAYLISTS ORDER BY ID = 1 ,ID = 2 , PlaylistName", Con);
				}
				reader = cmd.ExecuteReader();

				while (reader.Read())
				{
					double Siz = 0;
					// Same NULL guard on Siz as in GetPlaylist.
					if ((int)reader["Cnt"] > 0)
					{
						Siz = (double)reader["Siz"];
					}
					else
						Siz = 0;

					ret.Add(new cPlaylist((int)reader["ID"], (string)reader["PlaylistName"], (int)reader["Cnt"], Siz));
				}

				return ret;
			}
			catch (Exception ex)
			{
				cErrorHandler.ShowError(ex, "cFileSystem");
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

		public int AddPlaylist(string PlaylistName, OleDbConnection Con)
		{
			return AddPlaylist(PlaylistName, false, Con);
		}

		/// <summary>
		/// Inserts a playlist with an ID one above the current maximum and returns that ID, or -1
		/// on error. On an empty table MAX gives NULL, the cast throws, and the ID starts at 1.
		/// </summary>
		public int AddPlaylist(string PlaylistName, bool AutoRenameConflict, OleDbConnection Con)
		{
			OleDbParameter param;
			OleDbCommand cmd;
			int ret;


			try
			{
				cmd = new OleDbCommand("SELECT MAX(ID) FROM TAB_PLAYLISTS", Con);
				object o1 = cmd.ExecuteScalar();
				ret = (int)o1 + 1;
			}
			catch
			{
				ret = 1;
			}


			// Tries the name, then name (1), name (2) and so on, until no playlist has it: with
			// Mix and Mix (1) taken, the loop ends on Mix (2). Without this flag the name is used
			// unchanged.
			if (AutoRenameConflict)
			{
				object o2 = null;
				int i = 0;
				string TestName = "";

				// The i == 0 test forces the first pass, since o2 starts as null.
				while (o2 != null || i == 0)
				{
					cmd = new OleDbCommand("SELECT PlaylistName from TAB_PLAYLISTS Where PlayListName = @PlaylistName", Con);
					param = new OleDbParameter();
					param.DbType = DbType.String;
					param.ParameterName = "PlaylistName";
					if (i > 0)
					{
						TestName = PlaylistName + " (" + i + ")";
					}
					else
						TestName = PlaylistName;

					param.Value = TestName;
					cmd.Parameters.Add(param);
					o2 = cmd.ExecuteScalar();
					i++;
				}

				PlaylistName = TestName;
			}

			try
			{

				// The VALUES list is positional: the ID, then the name.
				cmd = new OleDbCommand("INSERT INTO TAB_PLAYLISTS VALUES (" + ret + ",@PlaylistName)", Con);
				param = new OleDbParameter();
				param.DbType = DbType.String;
				param.ParameterName = "PlaylistName";
				param.Value = PlaylistName;
				cmd.Parameters.Add(param);

				cmd.ExecuteNonQuery();

				return ret;
			}
			catch (Exception ex)
			{
				cErrorHandler.ShowError(ex, "cFileSystem");
				return -1;
			}
		}

		/// <summary>
		/// Writes the sort position of one entry; errors are not caught here.
		/// </summary>
		public void SetPlaylistTrackSortID(int PlaylistTrackID, int SortID, OleDbConnection Con)
		{
			OleDbCommand cmd = new OleDbCommand("UPDATE TAB_PLAYLIST_DATA SET SortID = " + SortID + " WHERE ID = " + PlaylistTrackID, Con);
			cmd.ExecuteNonQuery();
		}
		
		/// <summary>
		/// Returns true when any row has exactly this path; a query error counts as not found.
		/// </summary>
		public bool FolderExistsInDatabase(string Path, OleDbConnection Con)
		{
			OleDbCommand cmd;
			OleDbParameter param;

			cmd = new OleDbCommand("SELECT ID FROM TAB_FOLDERS WHERE FOLDERPATH = @FolderPath", Con);
			param = new OleDbParameter();
			param.DbType = DbType.String;
			param.ParameterName = "FolderPath";
			param.Value = Path;
			cmd.Parameters.Add(param);

			try
			{
				object o1 = cmd.ExecuteScalar();
				if ((o1 != null) && (o1 != System.DBNull.Value))
				{
					return true;
				}
				else
					return false;


			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Finds a file by name within a folder path and, when found, passes back its stored
		/// dateModified. The date is left unchanged when nothing is found, and errors count as not
		/// found.
		/// </summary>
		public bool FileExistsInDB(string FileName, string FolderPath, OleDbConnection Con, ref DateTime FileModifiedDate)
		{
			OleDbParameter param;
			OleDbCommand cmd = new OleDbCommand("SELECT TAB_FILES.FileName,TAB_FILES.dateModified FROM TAB_FILES INNER JOIN TAB_FOLDERS ON TAB_FOLDERS.ID = TAB_FILES.FolderID WHERE TAB_FILES.FILENAME = @FileName AND TAB_FOLDERS.FOLDERPATH = @FolderPath", Con);
			OleDbDataReader reader = null;

			param = new OleDbParameter();
			param.DbType = DbType.String;
			param.ParameterName = "FileName";
			param.Value = FileName;
			cmd.Parameters.Add(param);

			param = new OleDbParameter();
			param.DbType = DbType.String;
			param.ParameterName = "FolderPath";
			param.Value = FolderPath;
			cmd.Parameters.Add(param);

			try
			{
				reader = cmd.ExecuteReader();
				if (reader.Read())
				{
					FileModifiedDate = (DateTime)reader["dateModified"];
					return true;
				}
				else
					return false;
			}
			catch (Exception)
			{
				return false;
			}
			finally
			{
				if (reader != null)
				{
					reader.Close();
				}
			}
		}

		/// <summary>
		/// Matches by name and stored size across all folders, so a file moved to another folder
		/// still counts as present.
		/// </summary>
		public bool FileExistsInDB(string FileName, int FileLength, OleDbConnection Con)
		{
			OleDbParameter param;
			OleDbCommand cmd = new OleDbCommand("SELECT TAB_FILES.FileName FROM TAB_FILES WHERE TAB_FILES.FILENAME = @FileName AND TAB_FILES.attDataSize = @DataSize", Con);

			param = new OleDbParameter();
			param.DbType = DbType.String;
			param.ParameterName = "FileName";
			param.Value = FileName;
			cmd.Parameters.Add(param);

			param = new OleDbParameter();
			param.DbType = DbType.Int32;
			param.ParameterName = "DataSize";
			param.Value = FileLength;
			cmd.Parameters.Add(param);

			try
			{
				object o1 = cmd.ExecuteScalar();
				if (o1 == null)
					return false;
				else
					return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Returns the full path of the first row with this name and size, or an empty string when
		/// none matches or on error.
		/// </summary>
		public string GetDBFile(string FileName, int FileLength, OleDbConnection Con)
		{
			OleDbParameter param;
			OleDbDataReader reader = null;
			OleDbCommand cmd = new OleDbCommand("SELECT TAB_FILES.FileName,TAB_FOLDERS.FolderPath FROM TAB_FILES INNER JOIN TAB_FOLDERS ON TAB_FOLDERS.ID = TAB_FILES.FolderID WHERE TAB_FILES.FILENAME = @FileName AND TAB_FILES.attDataSize = @DataSize", Con);

			param = new OleDbParameter();
			param.DbType = DbType.String;
			param.ParameterName = "FileName";
			param.Value = FileName;
			cmd.Parameters.Add(param);

			param = new OleDbParameter();
			param.DbType = DbType.Int32;
			param.ParameterName = "DataSize";
			param.Value = FileLength;
			cmd.Parameters.Add(param);

			try
			{

				reader = cmd.ExecuteReader();
				if (reader.Read())
				{
					string ret = Path.Combine(reader["FolderPath"].ToString(), reader["FileName"].ToString());
					return ret;
				}
				else
					return "";
			}
			catch (Exception)
			{
				return "";
			}
			finally
			{
				if (reader != null)
				{
					reader.Close();
				}
			}
		}

		

		/// <summary>
		/// Counts the playlist's entries with the same folder path and file ID; errors reach the
		/// caller.
		/// </summary>
		public bool TrackExistsInPlayList(int PlayListID, string FileID, string FolderPath, OleDbConnection Con)
		{
			OleDbParameter param;
			OleDbCommand cmd = new OleDbCommand("SELECT Count(ID) FROM TAB_PLAYLIST_DATA WHERE refID = @refID AND refFolderPath = @refFolderPath AND refFileID = @refFileID", Con);
			param = new OleDbParameter();
			param.DbType = DbType.Int32;
			param.ParameterName = "refID";
			param.Value = PlayListID;
			cmd.Parameters.Add(param);

			param = new OleDbParameter();
			param.DbType = DbType.String;
			param.ParameterName = "refFolderPath";
			param.Value = FolderPath;
			cmd.Parameters.Add(param);

			param = new OleDbParameter();
			param.DbType = DbType.String;
			param.ParameterName = "refFileID";
			param.Value = FileID;
			cmd.Parameters.Add(param);

			int o1 = (int)cmd.ExecuteScalar();
			if (o1 > 0)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Same test as TrackExistsInPlayList, but the playlist ID is written into the SQL and
		/// errors give false.
		/// </summary>
		public bool PlaylistTrackExist(int PlayListID, string FileID, string FolderPath, int SortIndex, OleDbConnection Con)
		{
			OleDbCommand cmd;
			OleDbParameter param;
			int ID = 0;

			try
			{
				cmd = new OleDbCommand("SELECT count(ID) FROM TAB_PLAYLIST_DATA where refID = " + PlayListID + " AND refFolderPath = @refFolderPath AND refFileID = @refFileID", Con);
				param = new OleDbParameter();
				param.ParameterName = "refFolderPath";
				param.DbType = DbType.String;
				param.Value = FolderPath;
				cmd.Parameters.Add(param);

				param = new OleDbParameter();
				param.ParameterName = "refFileID";
				param.DbType = DbType.String;
				param.Value = FileID;
				cmd.Parameters.Add(param);

				object o1 = cmd.ExecuteScalar();
				ID = (int)o1;

				if (ID > 0)
					return true;
				else
					return false;

			}
			catch
			{
				ID = 0;
				return false;
			}
		}

		/// <summary>
		/// Inserts one entry with an ID one above the table's maximum, or 1 for an empty table. A
		/// negative SortIndex appends: existing SortIDs 0, 1 and 4 give 5, and an empty playlist
		/// gives 0. Errors are shown and not reported to the caller.
		/// </summary>
		public void AddTrackToPlayList(int PlayListID, string FileID, string FolderPath, int SortIndex, OleDbConnection Con)
		{
			OleDbParameter param;
			OleDbCommand cmd;
			int ID = 0;


			try
			{
				cmd = new OleDbCommand("SELECT MAX(ID) FROM TAB_PLAYLIST_DATA", Con);
				object o1 = cmd.ExecuteScalar();
				ID = (int)o1 + 1;

			}
			catch
			{
				ID = 1;
			}

			try
			{

				if (SortIndex < 0)
				{
					try
					{
						cmd = new OleDbCommand("SELECT top 1 SortID from TAB_PLAYLIST_DATA WHERE refID = " + PlayListID + " ORDER BY SortID DESC", Con);
						SortIndex = (int)cmd.ExecuteScalar();
						SortIndex++;
					}
					catch
					{
						SortIndex = 0;
					}
				}

				// The VALUES order is positional: ID, playlist ID, folder path, file ID, sort
				// position.
				cmd = new OleDbCommand("INSERT INTO TAB_PLAYLIST_DATA VALUES (" + ID + ", @refID,@refFolderPath,@refFileID,@SortID)", Con);
				param = new OleDbParameter();
				param.DbType = DbType.Int32;
				param.ParameterName = "refID";
				param.Value = PlayListID;
				cmd.Parameters.Add(param);

				param = new OleDbParameter();
				param.DbType = DbType.String;
				param.ParameterName = "refFolderPath";
				param.Value = FolderPath;
				cmd.Parameters.Add(param);

				param = new OleDbParameter();
				param.DbType = DbType.String;
				param.ParameterName = "refFileID";
				param.Value = FileID;
				cmd.Parameters.Add(param);

				param = new OleDbParameter();
				param.DbType = DbType.Int32;
				param.ParameterName = "SortID";
				param.Value = SortIndex;
				cmd.Parameters.Add(param);



				cmd.ExecuteNonQuery();
			}
			catch (Exception ex)
			{
				cErrorHandler.ShowError(ex, "cFileSystem");
			}
		}

		/// <summary>
		/// Deletes every playlist and its entries except playlists 1 and 2.
		/// </summary>
		public bool ClearPlaylists(OleDbConnection Con)
		{
			try
			{
				OleDbCommand cmd = new OleDbCommand("DELETE * FROM TAB_PLAYLIST_DATA WHERE refID > 2", Con);
				cmd.ExecuteNonQuery();
				cmd = new OleDbCommand("DELETE * FROM TAB_PLAYLISTS WHERE ID > 2", Con);
				cmd.ExecuteNonQuery();

				return true;
			}
			catch (Exception ex)
			{
				cErrorHandler.ShowError(ex, "cFileSystem");
				return false;
			}
		}

		/// <summary>
		/// Empties the folder and file tables; with ClearPlaylistData it also removes every
		/// playlist other than 1 and 2, together with its entries.
		/// </summary>
		public bool ClearDB(OleDbConnection Con, bool ClearPlaylistData)
		{
			try
			{
				OleDbCommand cmd = new OleDbCommand("DELETE FROM TAB_FOLDERS", Con);
				cmd.ExecuteNonQuery();
				cmd = new OleDbCommand("DELETE * FROM TAB_FILES", Con);
				cmd.ExecuteNonQuery();

				if (ClearPlaylistData)
				{
					cmd = new OleDbCommand("DELETE * FROM TAB_PLAYLIST_DATA WHERE refID > 2", Con);
					cmd.ExecuteNonQuery();
					cmd = new OleDbCommand("DELETE * FROM TAB_PLAYLISTS WHERE ID > 2", Con);
					cmd.ExecuteNonQuery();
				}

				return true;
			}
			catch (Exception ex)
			{
				cErrorHandler.ShowError(ex, "cFileSystem");
				return false;
			}
		}

		/// <summary>
		/// This adds or updates one folder and all its scanned files. For an existing folder, the
		/// stored file count and size are loaded first and then increased for each new file; an
		/// updated file replaces its stored size.
		/// </summary>
		public bool AddDBFolder(List<cFile> Files, string FolderPath, OleDbConnection Con)
		{
			string FolderName = string.Empty;

			int ID = -1;
			OleDbCommand cmd;
			OleDbParameter param;
			decimal FolderSize = 0;
			int NumberOfFiles = 0;

			try
			{
				// ExecuteScalar returns null when the path is not stored, which leaves ID at -1 so
				// the folder is created below; an error before the ID is read has the same effect.
				cmd = new OleDbCommand("SELECT ID FROM TAB_FOLDERS WHERE FOLDERPATH = @FolderPath", Con);
				param = new OleDbParameter();
				param.DbType = DbType.String;
				param.ParameterName = "FolderPath";
				param.Value = FolderPath;
				cmd.Parameters.Add(param);

				object o1 = cmd.ExecuteScalar();
				if (o1 != null) 
				{
					ID = (int)o1;
					// The count comes from TAB_FILES and the size from the folder row, so the size
					// starts from the value last written.
					cmd = new OleDbCommand("SELECT COUNT(FileName) from TAB_FILES WHERE FolderID = " + ID, Con);
					object o2 = cmd.ExecuteScalar();
					if (o2 != null)
					{
						NumberOfFiles = (int)o2;
					}

					cmd = new OleDbCommand("SELECT sum(FolderSize) from TAB_FOLDERS WHERE ID = " + ID, Con);
					object o3 = cmd.ExecuteScalar();
					if (o3 != null)
					{
						FolderSize = (decimal)o3;
					}

				}
			}
			catch (Exception)
			{
				//ignore error
			}



			try
			{
				if (ID < 0)
				{
					try
					{
						// Same MAX plus 1 rule as for playlists; NULL from an empty table gives 1.
						cmd = new OleDbCommand("SELECT MAX(ID) FROM TAB_FOLDERS", Con);
						object o1 = cmd.ExecuteScalar();
						if ((o1 != null) && (o1 != System.DBNull.Value))
						{
							ID = (int)o1 + 1;
						}
						else
							ID = 1;

					}
					catch
					{
						ID = 1;
					}

					//Add folder
					cmd = new OleDbCommand("INSERT INTO TAB_FOLDERS VALUES(" + ID + ",@FolderPath,0,0,@FolderName)", Con);
					param = new OleDbParameter();
					param.DbType = DbType.String;
					param.ParameterName = "FolderPath";
					param.Value = FolderPath;
					cmd.Parameters.Add(param);

					param = new OleDbParameter();
					param.DbType = DbType.String;
					param.ParameterName = "FolderName";
					// Path.GetFileName returns an empty string for a root such as C:\, so in that
					// case the whole path becomes the name.
					string FN = Path.GetFileName(FolderPath);
					if (FN.Length == 0)
						FN = FolderPath;
					param.Value = FN;
					cmd.Parameters.Add(param);

					cmd.ExecuteNonQuery();
				}

				bool TestUpdateSQL = false;

				// Example of the running totals: stored 3 files and 300 bytes; a file stored at
				// 100 bytes now has 120. The totals first rise to 4 and 420, then drop to 3 and
				// 320 when the existing row is found.
				foreach (cFile UJFile in Files)
				{
					FolderSize += UJFile.Attributes.DataSize;
					NumberOfFiles++;

					cmd = new OleDbCommand("SELECT attDataSize from TAB_FILES WHERE Filename = @Fn AND FolderID = @FID", Con);
					param = new OleDbParameter();
					param.DbType = DbType.String;
					param.ParameterName = "Fn";
					param.Value = UJFile.FileName;
					cmd.Parameters.Add(param);

					param = new OleDbParameter();
					param.DbType = DbType.Int32;
					param.ParameterName = "FID";
					param.Value = ID;
					cmd.Parameters.Add(param);

					try
					{
						// An existing row for this name in this folder is updated, and its stored
						// size and count come off the totals again. Otherwise a new row is inserted.
						object UpdateFile = cmd.ExecuteScalar();
						if (UpdateFile == null)
						{
							TestUpdateSQL = false;
						}
						else
						{
							TestUpdateSQL = true;
							FolderSize -= Convert.ToDecimal(UpdateFile);
							NumberOfFiles--;
						}
					}
					catch
					{
						TestUpdateSQL = false;
					}


					if (TestUpdateSQL == true)
					{
						cmd = new OleDbCommand(@"UPDATE TAB_FILES SET 
                        FolderID = @FolderID,
                        FileName = @FileName,
                        attArtist = @attArtist,
                        attAuthor = @attAuthor,
                        attTitle = @attTitle,
                        attDescription = @attDescription,
                        attYear = @attYear,
                        attGenre = @attGenre,
                        attAbout = @attAbout,
                        attWidth = @attWidth,
                        attHeight = @attHeight,
                        attIsVideo = @attIsVideo,
                        attIsStreaming = @attIsStreaming,
                        attDataSize = @attDataSize,
                        attDuration = @attDuration,
                        attIsLocal = @attIsLocal,
                        attFileType = @attFileType,
                        attMode = @attMode,
                        attBitRate = @attBitRate,
                        attFrequency = @attFrequency,
                        attFormattedDuration = @attFormattedDuration,
                        attLayer = @attLayer,
                        attAlbum = @attAlbum,
                        attTrackNumber = @attTrackNumber,
                        dateModified = @dateModified
                        WHERE FolderID = @FolderID AND FileName = @FileName
                        ", Con);
					}
					else
					{
						cmd = new OleDbCommand(@"INSERT INTO TAB_FILES
                        Values(
                        @FolderID,
                        @FileName,
                        @attArtist,
                        @attAuthor,
                        @attTitle,
                        @attDescription,
                        @attYear,
                        @attGenre,
                        @attAbout,
                        @attWidth,
                        @attHeight,
                        @attIsVideo,
                        @attIsStreaming,
                        @attDataSize,
                        @attDuration,
                        @attIsLocal,
                        @attFileType,
                        @attMode,
                        @attBitRate,
                        @attFrequency,
                        @attFormattedDuration,
                        @attLayer,
                        @attAlbum,
                        @attTrackNumber,
                        @dateModified
                        )", Con);
					}

					param = new OleDbParameter();
					param.DbType = DbType.Int32;
					param.ParameterName = "FolderID";
					param.Value = ID;
					cmd.Parameters.Add(param);

					param = new OleDbParameter();
					param.DbType = DbType.String;
					param.ParameterName = "FileName";
					param.Value = UJFile.FileName;
					cmd.Parameters.Add(param);

					param = new OleDbParameter();
					param.DbType = DbType.String;
					param.ParameterName = "attArtist";
					param.Value = UJFile.Attributes.Artist;
					cmd.Parameters.Add(param);

					param = new OleDbParameter();
					param.DbType = DbType.String;
					param.ParameterName = "attAuthor";
					param.Value = UJFile.Attributes.Author;
					cmd.Parameters.Add(param);

					param = new OleDbParameter();
					param.DbType = DbType.String;
					param.ParameterName = "attTitle";
					param.Value = UJFile.Attributes.Title;
					cmd.Parameters.Add(param);

					param = new OleDbParameter();
					param.DbType = DbType.String;
					param.ParameterName = "attDescription";
					param.Value = UJFile.Attributes.Description;
					cmd.Parameters.Add(param);

					param = new OleDbParameter();
					param.DbType = DbType.Int32;
					param.ParameterName = "attYear";
					param.Value = UJFile.Attributes.Year;
					cmd.Parameters.Add(param);

					param = new OleDbParameter();
					param.DbType = DbType.String;
					param.ParameterName = "attGenre";
					param.Value = UJFile.Attributes.Genre;
					cmd.Parameters.Add(param);

					param = new OleDbParameter();
					param.DbType = DbType.String;
					param.ParameterName = "attAbout";
					param.Value = UJFile.Attributes.About;
					cmd.Parameters.Add(param);

					param = new OleDbParameter();
					param.DbType = DbType.Int32;
					param.ParameterName = "attWidth";
					param.Value = UJFile.Attributes.Width;
					cmd.Parameters.Add(param);

					param = new OleDbParameter();
					param.DbType = DbType.Int32;
					param.ParameterName = "attHeight";
					param.Value = UJFile.Attributes.Height;
					cmd.Parameters.Add(param);


					param = new OleDbParameter();
					param.DbType = DbType.Boolean;
					param.ParameterName = "attIsVideo";
					param.Value = UJFile.Attributes.IsVideo;
					cmd.Parameters.Add(param);

					param = new OleDbParameter();
					param.DbType = DbType.Boolean;
					param.ParameterName = "attIsStreaming";
					param.Value = UJFile.Attributes.IsStreaming;
					cmd.Parameters.Add(param);


					param = new OleDbParameter();
					param.DbType = DbType.Int32;
					param.ParameterName = "attDataSize";
					param.Value = UJFile.Attributes.DataSize;
					cmd.Parameters.Add(param);

					param = new OleDbParameter();
					param.DbType = DbType.Double;
					param.ParameterName = "attDuration";
					param.Value = UJFile.Attributes.Duration;
					cmd.Parameters.Add(param);

					param = new OleDbParameter();
					param.DbType = DbType.Boolean;
					param.ParameterName = "attIsLocal";
					param.Value = UJFile.Attributes.IsLocal;
					cmd.Parameters.Add(param);

					param = new OleDbParameter();
					param.DbType = DbType.String;
					param.ParameterName = "attFileType";
					param.Value = UJFile.Attributes.FileType;
					cmd.Parameters.Add(param);

					param = new OleDbParameter();
					param.DbType = DbType.String;
					param.ParameterName = "attMode";
					param.Value = UJFile.Attributes.Mode;
					cmd.Parameters.Add(param);

					param = new OleDbParameter();
					param.DbType = DbType.String;
					param.ParameterName = "attBitRate";
					param.Value = UJFile.Attributes.BitRate;
					cmd.Parameters.Add(param);

					param = new OleDbParameter();
					param.DbType = DbType.String;
					param.ParameterName = "attFrequency";
					param.Value = UJFile.Attributes.Frequency;
					cmd.Parameters.Add(param);

					param = new OleDbParameter();
					param.DbType = DbType.String;
					param.ParameterName = "attFormattedDuration";
					param.Value = UJFile.Attributes.FormattedDuration;
					cmd.Parameters.Add(param);

					param = new OleDbParameter();
					param.DbType = DbType.String;
					param.ParameterName = "attLayer";
					param.Value = UJFile.Attributes.Layer;
					cmd.Parameters.Add(param);

					param = new OleDbParameter();
					param.DbType = DbType.String;
					param.ParameterName = "attAlbum";
					param.Value = UJFile.Attributes.Album;
					cmd.Parameters.Add(param);

					param = new OleDbParameter();
					param.DbType = DbType.Int32;
					param.ParameterName = "attTrackNumber";
					param.Value = UJFile.Attributes.TrackNumber;
					cmd.Parameters.Add(param);

					param = new OleDbParameter();
					param.DbType = DbType.DateTime;
					param.ParameterName = "dateModified";
					// Milliseconds are dropped, so stored dates are whole seconds; the 2-second
					// window used when comparing dates during a scan covers the difference.
					param.Value = new DateTime(UJFile.Modified.Year, UJFile.Modified.Month, UJFile.Modified.Day, UJFile.Modified.Hour, UJFile.Modified.Minute, UJFile.Modified.Second);
					cmd.Parameters.Add(param);


					cmd.ExecuteNonQuery();


					// The folder row is rewritten after each file, so files written before a
					// failure leave matching totals behind.
					cmd = new OleDbCommand(@"UPDATE TAB_FOLDERS SET FolderSize = " + FolderSize + ",NumberOfFiles = " + NumberOfFiles + " WHERE ID = " + ID, Con);
					cmd.ExecuteNonQuery();
				}

				// Errors return false after the message, and files already written stay in the
				// database.
				return true;
			}
			catch (Exception ex)
			{
				cErrorHandler.ShowError(ex, "cFileSystem");
				return false;
			}
		}

		/// <summary>
		/// Counts what a scan of Path would read, using the same pattern and differential rules,
		/// without writing anything. Subfolders are counted first and added in, and Folders counts
		/// only folders that contribute at least one file. Returns null for a folder that cannot be
		/// read or is missing.
		/// </summary>
		public cFilesAndFolders CountFoldersAndFiles(string Path, string FilePattern, bool Recursive, ScanModes ScanMode, OleDbConnection Con)
		{
			cFilesAndFolders ret;
			bool StopScan = false;


			try
			{
				int FilesCounted = 0;

				ret = new cFilesAndFolders();

				DirectoryInfo Dir = new DirectoryInfo(Path);
				DirectoryInfo[] subDirs = Dir.GetDirectories();

				if (Recursive)
				{
					foreach (DirectoryInfo subDir in subDirs)
					{
						if (FileFoundToCount != null)
						{
							FileFoundToCount(ref StopScan);
						}

						if (StopScan)
						{
							m_CancelScan = true;
						}

						if (m_CancelScan)
						{
							return ret;
						}

						// Each child call catches its own errors and returns null, which is
						// skipped here, so one bad subfolder does not stop the count.
						cFilesAndFolders f = CountFoldersAndFiles(subDir.FullName, FilePattern, Recursive, ScanMode, Con);

						if (f != null)
						{
							ret.Folders += f.Folders;
							ret.Files += f.Files;
							ret.TotalBytes += f.TotalBytes;
						}
					}
				}

				// In folder-differential mode a stored folder adds nothing of its own, but its
				// subfolders have already been counted above.
				if (ScanMode == ScanModes.smFoldersDifferential)
				{
					if (FolderExistsInDatabase(Dir.FullName, Con))
					{
						return ret;
					}
				}

				// FilePattern is a ;-separated list such as *.mp3;*.wav. Removing * leaves .mp3
				// and .wav, which are compared with the lowercased extension, so patterns must be
				// lowercase to match.
				string[] FPList = FilePattern.Split(';');
				FileInfo[] FileList = Dir.GetFiles();



				foreach (FileInfo fi in FileList)
				{
					foreach (string p in FPList)
					{
						if (fi.Extension.ToLower() == p.Replace("*", ""))
						{
							if (FileFoundToCount != null)
							{
								FileFoundToCount(ref StopScan);
							}

							if (StopScan)
							{
								m_CancelScan = true;
							}

							if (m_CancelScan)
							{
								return ret;
							}

							if (ScanMode == ScanModes.smFilesDifferential)
							{
								DateTime dt = new DateTime();
								if (FileExistsInDB(fi.Name, Dir.FullName, Con, ref dt))
								{
									// A stored date within 2 seconds of LastWriteTime counts as
									// unchanged, and the file is not counted.
									if (Math.Abs((dt - fi.LastWriteTime).TotalSeconds) < 2)
									{
										//File is the same, no need to process more
										continue;
									}
								}
							}

							FilesCounted++;

							ret.Files += 1;
							ret.TotalBytes += fi.Length;
						}
					}
				}

				// Example: a folder with two matching files and one subfolder holding three gives
				// Files 5 and Folders 2.
				if (FilesCounted > 0) ret.Folders += 1;

				return ret;
			}
			catch (System.UnauthorizedAccessException)
			{
				return null;
			}
			catch (DirectoryNotFoundException)
			{
				return null;
			}
			catch (Exception ex)
			{
				cErrorHandler.ShowError(ex, "cFileSystem");
				return null;
			}
		}


		/// <summary>
		/// Starts a scan: clears the cancel flag, then scans Path. The result reflects only the top
		/// folder.
		/// </summary>
		public bool ScanPath(string Path, string FilePattern, bool Recursive, OleDbConnection Con, ScanModes ScanMode)
		{
			try
			{
				m_CancelScan = false;
				return ScanFolder(Path, FilePattern, Recursive, Con, ScanMode);
			}
			catch (Exception ex)
			{
				cErrorHandler.ShowError(ex, "cFileSystem");
				return false;
			}
		}

		/// <summary>
		/// Scans subfolders first, then reads this folder's matching files and writes them with one
		/// AddDBFolder call. Returns false when the folder is skipped as already stored, cannot be
		/// read, or fails. Returns true otherwise, including after a cancel, and the results of
		/// subfolder calls are not used.
		/// </summary>
		private bool ScanFolder(string Path, string FilePattern, bool Recursive, OleDbConnection Con, ScanModes ScanMode)
		{
			int FilesRead = 0;
			bool StopScan = false;

			// Once cancelled, every remaining recursive call returns at once.
			if (m_CancelScan) return true;

			try
			{
				DirectoryInfo Dir = new DirectoryInfo(Path);

				DirectoryInfo[] subDirs = Dir.GetDirectories();
				if (Recursive)
				{
					foreach (DirectoryInfo subDir in subDirs)
					{
						ScanFolder(subDir.FullName, FilePattern, Recursive, Con, ScanMode);
					}
				}

				if (ScanMode == ScanModes.smFoldersDifferential)
				{
					// Stored folders are not read again in this mode, though their subfolders have
					// already been scanned.
					if (FolderExistsInDatabase(Dir.FullName, Con))
					{
						return false;
					}
				}

				string[] FPList = FilePattern.Split(';');

				//Check if we should cancel folder
				if (NewFolder != null)
				{
					// Raised only for folders that passed the differential check.
					NewFolder(Dir.FullName, ref StopScan);
					if (StopScan)
					{
						m_CancelScan = true;
						return true;
					}
				}

				List<cFile> AddFolderFiles = new List<cFile>();

				//Read files
				FileInfo[] FileList = Dir.GetFiles();




				foreach (FileInfo fi in FileList)
				{
					//Diff search, check if file exists and date is not changed
					foreach (string p in FPList)
					{
						if (fi.Extension.ToLower() == p.Replace("*", ""))
						{
							if (ScanMode == ScanModes.smFilesDifferential)
							{
								DateTime dt = new DateTime();
								if (FileExistsInDB(fi.Name, Dir.FullName, Con, ref dt))
								{
									// Same 2-second rule as in CountFoldersAndFiles: an unchanged
									// file is neither reported nor read again.
									if (Math.Abs((dt - fi.LastWriteTime).TotalSeconds) < 2)
									{
										//File is the same, no need to process more
										continue;
									}
								}
							}


							//if now smComplete or the file does not exist or the file is changed, then we (re)add the file
							if (fi.Extension.ToLower() == ".cda" && Dir.FullName.Length > 3)
							{
								//ignore cd data files
							}
							else
							{
								// A .cda file gets here only in a drive root, whose full name,
								// such as D:\, is three characters long; anywhere else it is
								// skipped before this event.
								if (NewFile != null)
								{
									NewFile(fi.FullName, fi.Name, fi.Length, ref StopScan);
									if (StopScan)
									{
										m_CancelScan = true;
										return true;
									}
								}

								cFile UJFile = new cFile();
								UJFile.FileName = fi.Name;
								UJFile.Modified = fi.LastWriteTime;
								// A null result means reading the attributes failed and the error
								// went into FileErrors, so the file is left out of the folder.
								UJFile.Attributes = GetFileAttributes(fi.FullName);
								
								if (UJFile.Attributes != null)
								{
									FilesRead++;
									AddFolderFiles.Add(UJFile);
								}
							}
						}
					}
				}

				// A folder with no readable matching files is not written and gets no TAB_FOLDERS
				// row.
				if (FilesRead > 0)
				{
					AddDBFolder(AddFolderFiles, Dir.FullName, Con);
				}

				return true;
			}
			catch (UnauthorizedAccessException)
			{
				return false;
			}
			catch (DirectoryNotFoundException)
			{
				return false;
			}
			catch (Exception ex)
			{
				cErrorHandler.ShowError(ex, "cFileSystem");
				return false;
			}
		}





		/// <summary>
		/// Counts of the file and folder rows marked for removal.
		/// </summary>
		public struct RemoveInformation
		{
			public int Files;
			public int Folders;
		}

		public RemoveInformation RemoveNonExistingFilesFromDB(ArrayList ScanPaths, ArrayList ScanPathsEnabled, OleDbConnection Con)
		{
			return RemoveNonExistingFilesFromDB(ScanPaths, ScanPathsEnabled, "", Con);
		}

		/// <summary>
		/// Removes rows for files and folders that no longer exist, or whose scan root is disabled
		/// or not listed. ScanPaths and ScanPathsEnabled are parallel lists. A non-empty FolderPath
		/// limits files to that exact folder and folders to paths containing it. Exceptions reach
		/// the caller.
		/// </summary>
		public RemoveInformation RemoveNonExistingFilesFromDB(ArrayList ScanPaths, ArrayList ScanPathsEnabled, string FolderPath, OleDbConnection Con)
		{
			List<cFile> MarkedFiles = new List<cFile>();
			List<cFolder> MarkedFolders = new List<cFolder>();
			OleDbDataReader reader;
			OleDbParameter param;
			OleDbCommand cmd;
			bool RemoveFile = false;
			int Pos = -1;

			if (FolderPath == null) FolderPath = "";

			//Find all songs not longer existing
			if (FolderPath.Length > 0)
			{
				cmd = new OleDbCommand(@"SELECT TAB_FILES.FILENAME,TAB_FOLDERS.FolderPath,TAB_FOLDERS.ID FROM TAB_FILES INNER JOIN TAB_FOLDERS ON TAB_FOLDERS.ID = TAB_FILES.FolderID WHERE TAB_FOLDERS.FolderPath = @FP", Con);
				param = new OleDbParameter();
				param.DbType = DbType.String;
				param.ParameterName = "FP";
				param.Value = FolderPath;
				cmd.Parameters.Add(param);
			}
			else
				cmd = new OleDbCommand(@"SELECT TAB_FILES.FILENAME,TAB_FOLDERS.FolderPath,TAB_FOLDERS.ID FROM TAB_FILES INNER JOIN TAB_FOLDERS ON TAB_FOLDERS.ID = TAB_FILES.FolderID", Con);


			reader = cmd.ExecuteReader();
			while (reader.Read())
			{
				Pos = -1;

				// The first scan root found anywhere in the folder path, ignoring case, decides:
				// root D:\Music matches d:\music\rock. No match, or a disabled root, marks the row
				// for removal without checking the disk.
				for (int p = 0; p < ScanPaths.Count; p++)
				{
					if (((string)reader["FolderPath"]).ToLower().IndexOf(((string)ScanPaths[p]).ToLower()) > -1)
					{
						Pos = p;
						break;
					}
				}

				if (Pos > -1)
					RemoveFile = !((bool)ScanPathsEnabled[Pos]);
				else
					RemoveFile = true;


				if (RemoveFile == false)
				{
					//If the file is enabled, then test if its still present
					RemoveFile = !(File.Exists(Path.Combine((string)reader["FolderPath"], (string)reader["FileName"])));
				}

				if (RemoveFile)
				{
					cFile f = new cFile();
					f.FileName = (string)reader["FileName"];
					f.FolderPath = (string)reader["FolderPath"];
					f.ID = (int)reader["ID"];

					MarkedFiles.Add(f);
				}
			}
			reader.Close();

			if (FolderPath.Length > 0)
			{
				// LIKE with % on both sides also takes in the subfolders of FolderPath.
				cmd = new OleDbCommand(@"SELECT TAB_FOLDERS.FOLDERPATH,TAB_FOLDERS.ID FROM TAB_FOLDERS WHERE FolderPath like @FP", Con);
				param = new OleDbParameter();
				param.DbType = DbType.String;
				param.ParameterName = "FP";
				param.Value = "%" + FolderPath + "%";
				cmd.Parameters.Add(param);
			}
			else
				cmd = new OleDbCommand("SELECT TAB_FOLDERS.FOLDERPATH,TAB_FOLDERS.ID FROM TAB_FOLDERS", Con);

			reader = cmd.ExecuteReader();


			while (reader.Read())
			{
				Pos = -1;
				for (int p = 0; p < ScanPaths.Count; p++)
				{
					// As in the file pass above, this comparison ignores case.
					if (((string)reader["FolderPath"]).ToLower().IndexOf(((string)ScanPaths[p]).ToLower()) > -1)
					{
						Pos = p;
						break;
					}
				}

				if (Pos > -1)
					RemoveFile = !((bool)ScanPathsEnabled[Pos]);
				else
					RemoveFile = true;

				if (RemoveFile == false)
				{
					//If the folder is enabled, then test if its still present
					RemoveFile = !(Directory.Exists((string)reader["FolderPath"]));
				}

				if (RemoveFile)
				{
					cFolder f = new cFolder();
					f.FolderPath = ((string)reader["FolderPath"]);
					f.ID = (int)reader["ID"];
					MarkedFolders.Add(f);
				}
			}
			reader.Close();


			// Folders are deleted first, so for files in those folders the later total updates
			// find no row.
			if (MarkedFolders.Count > 0)
			{
				for (int i = 0; i < MarkedFolders.Count; i++)
				{
					cmd = new OleDbCommand(@"DELETE FROM TAB_FOLDERS WHERE FOLDERPATH = @FolderPath", Con);
					param = new OleDbParameter();
					param.DbType = DbType.String;
					param.ParameterName = "FolderPath";
					param.Value = MarkedFolders[i].FolderPath;
					cmd.Parameters.Add(param);
					cmd.ExecuteNonQuery();
				}
			}


			if (MarkedFiles.Count > 0)
			{
				for (int f = 0; f < MarkedFiles.Count; f++)
				{
					int FileCount = 0;
					int FolderFileSize = 0;
					// Count and size are taken for the name and folder ID before the delete, so
					// the folder totals drop by exactly what is removed.
					cmd = new OleDbCommand(@"SELECT COUNT(TAB_FILES.FILENAME) FROM TAB_FILES WHERE TAB_FILES.FILENAME = @FileName AND TAB_FILES.FolderID = @FolderID", Con);
					param = new OleDbParameter();
					param.DbType = DbType.String;
					param.ParameterName = "FileName";
					param.Value = MarkedFiles[f].FileName;
					cmd.Parameters.Add(param);

					param = new OleDbParameter();
					param.DbType = DbType.Int32;
					param.ParameterName = "FolderID";
					param.Value = MarkedFiles[f].ID;
					cmd.Parameters.Add(param);

					FileCount = (int)cmd.ExecuteScalar();

					cmd = new OleDbCommand(@"SELECT SUM(TAB_FILES.attDataSize) FROM TAB_FILES WHERE TAB_FILES.FILENAME = @FileName AND TAB_FILES.FolderID = @FolderID", Con);
					param = new OleDbParameter();
					param.DbType = DbType.String;
					param.ParameterName = "FileName";
					param.Value = MarkedFiles[f].FileName;
					cmd.Parameters.Add(param);

					param = new OleDbParameter();
					param.DbType = DbType.Int32;
					param.ParameterName = "FolderID";
					param.Value = MarkedFiles[f].ID;
					cmd.Parameters.Add(param);

					// SUM comes back as a double here and is truncated to int.
					FolderFileSize = (int)(double)cmd.ExecuteScalar();

					cmd = new OleDbCommand(@"UPDATE TAB_FOLDERS SET NumberOfFiles = (NumberOfFiles - " + FileCount + "), FolderSize = (FolderSize - " + FolderFileSize + ") WHERE ID = " + MarkedFiles[f].ID, Con);
					cmd.ExecuteNonQuery();

					cmd = new OleDbCommand(@"DELETE FROM TAB_FILES WHERE TAB_FILES.FILENAME = @FileName AND TAB_FILES.FolderID = @FolderID", Con);
					param = new OleDbParameter();
					param.DbType = DbType.String;
					param.ParameterName = "FileName";
					param.Value = MarkedFiles[f].FileName;
					cmd.Parameters.Add(param);

					param = new OleDbParameter();
					param.DbType = DbType.Int32;
					param.ParameterName = "FolderID";
					param.Value = MarkedFiles[f].ID;
					cmd.Parameters.Add(param);

					cmd.ExecuteNonQuery();
				}
			}


			//Find and remove dangling folder id's
			cmd = new OleDbCommand(@"SELECT TAB_FOLDERS.ID FROM TAB_FILES RIGHT JOIN TAB_FOLDERS ON TAB_FILES.FolderID = TAB_FOLDERS.ID GROUP BY TAB_FOLDERS.ID HAVING (((Count(TAB_FILES.FileName))=0))", Con);
			// The RIGHT JOIN keeps folders that have no files, and HAVING Count = 0 keeps only
			// those, so folders emptied above or earlier are deleted.
			reader = cmd.ExecuteReader();
			System.Collections.ArrayList EmptyFolderIDs = new System.Collections.ArrayList();
			string IDQry = "";

			while (reader.Read())
			{
				EmptyFolderIDs.Add((int)reader["ID"]);
			}
			reader.Close();

			if (EmptyFolderIDs.Count > 0)
			{
				for (int i = 0; i < EmptyFolderIDs.Count; i++)
				{
					IDQry += EmptyFolderIDs[i].ToString() + (i < (EmptyFolderIDs.Count - 1) ? "," : "");
				}
				cmd = new OleDbCommand(@"DELETE FROM TAB_FOLDERS WHERE ID IN (" + IDQry + ")", Con);
				cmd.ExecuteNonQuery();
			}

			// The counts cover only the marked rows, not the empty folders removed in the last
			// step.
			RemoveInformation Ret = new RemoveInformation();
			Ret.Files = MarkedFiles.Count;
			Ret.Folders = MarkedFolders.Count;
			return Ret;
		}



		//----------------------------------------------------------------------------
		public FI_PlugIn.cAttributes GetFileAttributes(string FilePath)
		{
			// The first handler that lists the lowercase extension reads the file. Otherwise only
			// type, size and name are filled in, with the name as Title. Any exception is added to
			// FileErrors and gives null, which ScanFolder treats as unreadable.
			FileInfo FI = new FileInfo(FilePath);
			try
			{
				if (Plugins != null)
				{
					for (int i = 0; i < Plugins.Count; i++)
					{
						if (Plugins[i].HandledExtensions.Contains(FI.Extension.ToLower()))
						{
							return Plugins[i].GetAttributes(FilePath);
						}
					}
				}
			
				cAttributes att = new cAttributes();
				att.FileType = FI.Extension;
				att.DataSize = FI.Length;
				att.Title = FI.Name;
				return att;
			}
			catch (Exception ex)
			{
				FileErrors.Add(new cFileError(FilePath, ex.Message));
				return null;
			}
		}

		/// <summary>
		/// Formats a byte count with the largest unit, up to TB, that keeps the value at 1 or more.
		/// The unit is the integer part of log base 1024 of Size, so 1536 gives 1 and 5,000,000
		/// gives 2.
		/// </summary>
		public string ConvBytes(long Size)
		{
			double tmpVal = 0;

			try
			{
				long Unit =(long)(Math.Log((double)Size) / Math.Log(1024));

				// Sizes of 1024^5 and above fall outside 0 to 4 and give - -.
				if ((Unit <= 4L) && (Unit >= 0L))
				{
					switch (((int)Unit))
					{
						// Below 1024 bytes, the count is shown in bytes.
						case 0:
							return Size.ToString("#,0") + " bytes";
						case 1:
							// This case divides as long integers, so 1536 bytes shows as 1 KB. The
							// larger units divide as double and #,0 rounds, so 5,000,000 bytes
							// shows as 5 MB.
							tmpVal = Size / 1024L;
							return tmpVal.ToString("#,0") + " KB";
						case 2:
							tmpVal = (((Size / 1024.0) / 1024.0));
							return tmpVal.ToString("#,0") + " MB";
						case 3:
							tmpVal = (((Size / 1024.0) / 1024.0) / 1024.0);
							return tmpVal.ToString("#,0") + " GB";

						case 4:
							tmpVal = ((((Size / 1024.0) / 1024.0) / 1024.0) / 1024.0);
							return tmpVal.ToString("#,0") + " TB";
					}
				}

				return "- -";
			}
			catch (Exception ex)
			{
				cErrorHandler.ShowError(ex, "cFileSystem");
				return "";
			}
		}
	}
}
