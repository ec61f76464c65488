/*
 * Handles random track picking, the play-mode display, the database connection, library scans and
 * list loading for the main form. All of it shares the form's OLE DB connection Con, opened by
 * OpenCon, and the Settings object. Random picking keeps a history of played entries for one
 * folder or playlist at a time. Radio mode instead draws from a separate pool without replacement.
 * A scan empties the three list views, counts and rescans the paths through cFileSystem, and then
 * reloads playlists and folders in its finally block. List rows carry their identity in Tag: a
 * folder path for folders, an int ID for playlists, and a semicolon-joined string for files, which
 * FindPlaying and FindFile split to match the playing track.
 */
#region Using Directives

using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using Microsoft.Win32;
using Microsoft.VisualBasic;
using PRINODOR.lgLCD;

// Import vbAccelerator components
using vbAccelerator.Components.HotKey;

#endregion

namespace PRINODOR {
    public partial class frmMain : vbAccelerator.Components.HotKey.HotKeyForm {
        #region Internal Functions
        /// <summary>
        /// Picks a random, not yet played track from the current folder or playlist and starts it.
        /// Returns false when there is no current list, the list is missing or empty, or every
        /// track has been played. m_Random_PlayedTracks holds file names in folder mode and
        /// playlist file IDs as strings in playlist mode, and is tied to one list ID at a time.
        /// </summary>
        private bool RandomTrack() {
            cFileSystem Fs = new cFileSystem();
            cFolder SelFolder;
            List<cFile> AllFilesInList;
            if (!Settings.PlayingFromPlaylist) {
                if (Settings.LastFolderID.Length == 0) return false;

                // Switching to a different folder starts a fresh history, so tracks played in
                // another list never block picks here.
                if (m_Random_PlayedTracksSystemListID != Settings.LastFolderID) {
                    this.m_Random_PlayedTracks = new ArrayList();
                    this.m_Random_PlayedTracksSystemListID = Settings.LastFolderID;
                } else {
                    // An empty history means nothing has been excluded yet, so the files-left
                    // query is skipped. The current track counts as played, because the pick loop
                    // rejects it too.
                    if (m_Random_PlayedTracks.Count > 0) {
                        if (m_Random_PlayedTracks.IndexOf(Settings.LastFileID) == -1) m_Random_PlayedTracks.Add(Settings.LastFileID);
                        // A zero count means the whole folder has been played under this history,
                        // so false is returned before the pick loop below. For example, with 4
                        // files and all 4 names in the history the count is 0.
                        if (Fs.GetSystemFolderFilesLeft(Settings.LastFolderID, this.m_Random_PlayedTracks, this.Con) == 0) {
                            return false;
                        }
                    } 
                }

                // Folder files are loaded with the same m_FileListSort that LoadFiles uses, so the
                // candidates match what the file view lists.
                SelFolder = Fs.GetDBFolder(Settings.LastFolderID, this.Con);
                if (SelFolder == null) return false;
                AllFilesInList = SelFolder.GetDBFiles(m_FileListSort, false, this.Con);
                if (AllFilesInList == null) return false;
                if (AllFilesInList.Count == 0) return false;

            } else { // PlayList
                if (Settings.LastPlaylistID < 0) return false;

                // Same per-list reset as in folder mode, keyed on the playlist ID instead of the
                // folder path.
                if (m_Random_PlayedTracksPlayListID != Settings.LastPlaylistID) {
                    this.m_Random_PlayedTracks = new ArrayList();
                    this.m_Random_PlayedTracksPlayListID = Settings.LastPlaylistID;
                } else {
                    if (m_Random_PlayedTracks.Count > 0) {
                        if (m_Random_PlayedTracks.IndexOf(Settings.LastPlaylistFileID.ToString()) == -1) m_Random_PlayedTracks.Add(Settings.LastPlaylistFileID.ToString());
                        // Playlist counterpart of the folder check: zero remaining entries ends
                        // random play for this list with false.
                        if (Fs.GetPlaylistFilesLeft(Settings.LastPlaylistID, this.m_Random_PlayedTracks, this.Con) == 0) {
                            return false;
                        }
                    } 
                }

                // A blank cFolder only serves to call GetDBPlaylistFiles; its ID is not used in
                // playlist mode.
                SelFolder = new cFolder();
                AllFilesInList = SelFolder.GetDBPlaylistFiles(Settings.LastPlaylistID, m_PlaylistSort, Con);
                if (AllFilesInList == null) return false;
                // An empty playlist would make Next(0) return 0 and the indexer throw, so it is
                // rejected here, as an empty folder is above.
                if (AllFilesInList.Count == 0) return false;
                if (Settings.LastPlaylistID == 0) MessageBox.Show("Fatal error, we need to investigate this!");
            }
            cFile NewFile;

            // Rejection sampling: random indexes are drawn until one is neither the current track
            // nor in the history. With a single file the loop condition is false at once, so that
            // file is returned even if it was just played. With more files the loop relies on the
            // files-left check above having found at least one remaining entry.
            if (Settings.PlayingFromPlaylist) {

                do {
                    NewFile = AllFilesInList[_RandomObj.Next(AllFilesInList.Count)];
                } while ((AllFilesInList.Count > 1 && (NewFile.ID == Settings.LastPlaylistFileID || m_Random_PlayedTracks.IndexOf(NewFile.ID.ToString()) > -1)) == true);
            } else {

                // Folder mode compares by file name rather than ID, matching how LastFileID and
                // the history store folder tracks.
                do {
                    NewFile = AllFilesInList[_RandomObj.Next(AllFilesInList.Count)];
                } while ((AllFilesInList.Count > 1 && (NewFile.FileName == Settings.LastFileID || m_Random_PlayedTracks.IndexOf(NewFile.FileName) > -1)) == true);
            }
            
            // The chosen file is started first; recording it in the history and syncing the view
            // follow below.
            this.HandleFileSelect(NewFile.FolderPath, NewFile.FileName, false, NewFile.ID, true);
            
            if (Settings.PlayingFromPlaylist) {
                // Recording the pick makes later calls skip it; for example, after picking ID 42
                // the history gains "42".
                this.m_Random_PlayedTracks.Add(NewFile.ID.ToString());
                // The view is re-synced to the playing row only when it shows this same playlist,
                // or when the always-track menu option is ticked; otherwise the current browsing
                // is left as it is.
                if ((int)lstFiles.Tag == Settings.LastPlaylistID || mnuAlwaysTrackPlaying.Checked == true) {
                    FindPlaying();
                }
            } else {
                this.m_Random_PlayedTracks.Add(NewFile.FileName);                
                // Folder mode compares the view's Tag with the folder's ID, which is the value
                // LoadFiles stores for folders.
                if ((int)lstFiles.Tag == SelFolder.ID || mnuAlwaysTrackPlaying.Checked == true) {
                    FindPlaying();
                }
            }
            return true;
        }
        /// <summary>
        /// Picks the next track for radio-style random play. Outside playlist mode it draws from a
        /// pool of matching tracks without replacement. In playlist mode it calls RandomList and
        /// then RandomTrack.
        /// </summary>
        private void RandomListRandomTrack() {
            if (!Settings.PlayingFromPlaylist) {
                // Current mode, !RadioListMode, !IsPlayList
                if (this._RandomRadioTracks == null) {
                    cFileSystem Fs = new cFileSystem();
                    if (Settings.RadioStationIndex != -1) {
                        this._RandomRadioTracks = Fs.GetRandomTracks(this._RadioStations[Settings.RadioStationIndex], this.Con);
                    } else {
                        this._RandomRadioTracks = Fs.GetRandomTracks(null, this.Con);
                    }
                }
                // An empty pool selects nothing, and because it stays non-null this method does
                // not fetch it again.
                if (this._RandomRadioTracks.Count > 0) {

                    // Removing the drawn entry means no track repeats until the pool is spent; for
                    // example, a pool of 50 reports 49 left after the first draw.
                    int NewRandom = _RandomObj.Next(this._RandomRadioTracks.Count);
                    cFile NewFile = this._RandomRadioTracks[NewRandom];
                    this._RandomRadioTracks.RemoveAt(NewRandom);
                    StatusBarStripA.Text = this._RandomRadioTracks.Count.ToString() + " matching tracks left in Push-Pop stack. (Radio-list)";

                    // An exhausted pool is dropped, so the next call fetches a new one.
                    if (this._RandomRadioTracks.Count == 0) this._RandomRadioTracks = null;
                    if (NewFile != null) {
                        // LastFolderID is set before the file is started, so FindPlaying below
                        // searches the new track's folder; -1 is passed in place of the file ID.
                        Settings.LastFolderID = NewFile.FolderPath;
                        this.HandleFileSelect(NewFile.FolderPath, NewFile.FileName, false, -1, true);
                        if ((int)lstFiles.Tag == NewFile.ID || mnuAlwaysTrackPlaying.Checked == true) {
                            FindPlaying();
                        }
                    }
                }
            } else {
                RandomList();
                RandomTrack();
            }
        }

        /// <summary>
        /// Updates the two mode buttons, the LCD line and the radio picture to match Settings.
        /// Party mode wins over everything else. A negative RadioStationIndex means the normal
        /// end-of-track and end-of-list modes apply, and any other index means a radio station is
        /// active.
        /// </summary>
        private void ShowPlayMode() {
            if (Settings.PartyMode) {
                this.cmdTrackMode.Text = "Next";
                this.cmdListMode.Text = "Clear";
                
                // Party mode returns early, so button images, their Enabled state and picRadio
                // keep whatever the last call set.
                this.lcd4.DisplayText = "Party-Mode";

                return;
            } else if (Settings.RadioStationIndex < 0) {

                switch (Settings.TrackMode) {
                    case cSettings.TrackModes.NextTrack:
                        this.cmdTrackMode.Text = "Next";
                        this.cmdTrackMode.Image = Properties.Resources.pmNext;
                        break;
                    case cSettings.TrackModes.RandomTrack:
                        this.cmdTrackMode.Text = "Random";
                        this.cmdTrackMode.Image = Properties.Resources.pmRandom;
                        break;
                    case cSettings.TrackModes.RandomTrackRandomList:
                        this.cmdTrackMode.Text = "Random (Auto)";
                        this.cmdTrackMode.Image = Properties.Resources.pmRandom;
                        break;
                    case cSettings.TrackModes.Repeat:
                        this.cmdTrackMode.Text = "Repeat";
                        this.cmdTrackMode.Image = Properties.Resources.pmRepeat;
                        break;
                    case cSettings.TrackModes.Stop:
                        this.cmdTrackMode.Text = "Stop";
                        this.cmdTrackMode.Image = Properties.Resources.pmStop;
                        break;
                    default:
                        this.cmdTrackMode.Text = "Unknown Enum";
                        this.cmdTrackMode.Image = null;
                        break;
                }

                // In automatic random mode the list mode is implied, so the stored ListMode is
                // ignored and the list button shows the same label and image as the track button.
                if (Settings.TrackMode != cSettings.TrackModes.RandomTrackRandomList) {
                    switch (Settings.ListMode) {
                        case cSettings.ListModes.NextList:
                            this.cmdListMode.Text = "Next";
                            this.cmdListMode.Image = Properties.Resources.pmNext;
                            break;
                        case cSettings.ListModes.RandomList:
                            this.cmdListMode.Text = "Random";
                            this.cmdListMode.Image = Properties.Resources.pmRandom;
                            break;
                        case cSettings.ListModes.RepeatList:
                            this.cmdListMode.Text = "Repeat";
                            this.cmdListMode.Image = Properties.Resources.pmRepeat;
                            break;
                        case cSettings.ListModes.Stop:
                            this.cmdListMode.Text = "Stop";
                            this.cmdListMode.Image = Properties.Resources.pmStop;
                            break;
                        default:
                            this.cmdListMode.Text = "Unknown Enum";
                            break;
                    }
                } else {
                    this.cmdListMode.Text = "Random (Auto)";
                    this.cmdListMode.Image = Properties.Resources.pmRandom;
                }

                this.cmdTrackMode.Enabled = true;
                this.cmdListMode.Enabled = true;

                // The LCD line joins both button labels, for example "EOT-EOL:Random, Next".
                lcd4.DisplayText = "EOT-EOL:" + this.cmdTrackMode.Text + ", " + this.cmdListMode.Text;

                if (Settings.TrackMode == cSettings.TrackModes.RandomTrackRandomList) {
                    this.picRadio.Image = Properties.Resources.radio_recycle;
                } else {
                    this.picRadio.Image = Properties.Resources.radio_logo;
                }

            } else {
                // Both buttons are disabled while a station is active, so the modes cannot be
                // changed from them.
                this.cmdTrackMode.Text = "EOT:Radio (Auto)";
                this.cmdTrackMode.Image = Properties.Resources.pmRadio;

                this.cmdListMode.Text = "EOL:Radio (Auto)";
                this.cmdListMode.Image = Properties.Resources.pmRadio;

                this.cmdTrackMode.Enabled = false;
                this.cmdListMode.Enabled = false;

                // RadioStationIndex is used directly as an index into _RadioStations, so it must
                // be in range here. The text is upper-cased, for example "RADIO:JAZZ (120
                // TRACKS)".
                this.lcd4.DisplayText = ("RADIO:" + this._RadioStations[Settings.RadioStationIndex].StationName + " (" + this._RadioStations[Settings.RadioStationIndex].NumberOfTracks.ToString() + " tracks)").ToUpper();
            }
        }

        #endregion
        #region Public Functions
        /// <summary>
        /// Turns the spectrum timer on or off, writing Enabled only when the value changes; either
        /// way the end state equals enabled.
        /// </summary>
        public void SetSpectrumTimer(bool enabled) {
            if (enabled == true) {
                if (tmrSpectrum.Enabled == false) tmrSpectrum.Enabled = enabled;
            } else {
                if (tmrSpectrum.Enabled == true) tmrSpectrum.Enabled = enabled;
            }
        }
        #endregion
        #region Database

        // ***************************************************************
        //
        // OpenCon
        // ***************************************************************

        private bool OpenCon() {

            // Opens Con on the database file and checks its schema version; returns true only when
            // the connection is open and current. Declining the upgrade, or a failed upgrade,
            // closes the connection and returns false. Any exception while opening or upgrading is
            // shown and gives false. The path is wrapped in single quotes, so a path with spaces
            // stays one value.
            string ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source='" + cFileTools.DatabasePath + "';";
            try {
                this.Con = new System.Data.OleDb.OleDbConnection(ConnectionString);
                this.Con.Open();

                // Con is passed by ref, so cDBMaintenance may replace the connection object it
                // refers to.
                if (cDBMaintenance.NeedsUpgrade(ref this.Con)) {
                    // Only a Yes answer upgrades; Button1, Yes, is the default.
                    if (MessageBox.Show("This database needs to be upgraded to version " + cDBMaintenance.DB_VERSION.ToString() + ".\n\nYou should always make a backup of the database, before trying to upgrade it.\n\nDo you want to upgrade the datbase now?", "Upgrade database?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes) {
                        // UpgradeDatabase signals success with null and failure with the error
                        // text that is shown below.
                        string err = cDBMaintenance.UpgradeDatabase(ref this.Con);
                        if (err == null) {
                            MessageBox.Show("The Database was successfully upgraded to version " + cDBMaintenance.DB_VERSION.ToString() + ".", "Database Upgrade", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return true;
                        } else {
                            MessageBox.Show("Error upgrading database!\n\n" + err + "\n\nPlease check that you have permissions to access the file.", "Upgrade Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);

                            this.Con.Close();
                            return false;
                        }
                    } else {
                        this.Con.Close();
                        return false;
                    }
                } else {
                    return true;
                }

            } catch (System.Exception e) {
                MessageBox.Show("Unable to open connection to '" + cFileTools.DatabasePath + "'" + Environment.NewLine + e.Message, "Error opening database", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
        /// <summary>
        /// Closes and disposes Con when it is open. Also returns true when there is no connection
        /// or it is already closed, and false only when Close or Dispose throws. The field is not
        /// cleared, so Con still refers to the disposed object afterwards.
        /// </summary>
        private bool CloseCon() {
            if (this.Con != null) {
                if (this.Con.State != ConnectionState.Closed) {
                    try {
                        this.Con.Close();
                        this.Con.Dispose();
                        GC.Collect();
                        return true;
                    } catch {
                        return false;
                    }
                } else {
                    return true;
                }
            } else {
                return true;
            }
        }
        #endregion
        #region Folder scans
        /// <summary>
        /// A null path list means all enabled configured paths, scanned recursively, with playlists
        /// kept unless ClearPlaylists is set.
        /// </summary>
        private void ScanFolders(cFileSystem.ScanModes SM) {
            ScanFolders(SM, null, true, false);
        }

        private void ScanFolders(cFileSystem.ScanModes SM, bool ClearPlaylists) {
            ScanFolders(SM, null, true, ClearPlaylists);
        }

        /// <summary>
        /// Runs a full or incremental scan in five steps: an optional file count for the progress
        /// bar, database clearing or pruning, the scan, an error dialog, and a reload of the views
        /// in finally. Explicit Paths are scanned with the given Recursive flag. UseFolderList
        /// records whether Paths was null before it is filled in, because the pruning step depends
        /// on it. m_IsScanning stays true until the finally block.
        /// </summary>
        private void ScanFolders(cFileSystem.ScanModes SM, ArrayList Paths, bool Recursive, bool ClearPlaylists) {
            
            // Setup main scan
            bool UseFolderList = (Paths == null);
            this.Cursor = Cursors.WaitCursor;

            cFileSystem.RemoveInformation removeInformation = default(cFileSystem.RemoveInformation);
            
            cFileSystem fs;
            cFilesAndFolders Ff = null, RetFF = new cFilesAndFolders();
            
            
            // Clear complete control to avoid event handling in LoadFiles and elsewhere
            this.lstSystemFolders.Items.Clear();
            this.lstFiles.Items.Clear();
            this.lstPlayLists.Items.Clear();

            try {
                m_IsScanning = true;
                m_StopScan = false;
                m_FilesProgress = 0;

                StatusBarStripA.Text = "Estimating files to scan...";
                Application.DoEvents();

                fs = new cFileSystem(true); // When counting, don't check for visibility
                // The count callback keeps the UI responsive and hands m_StopScan back to the
                // scanner during counting.
                fs.FileFoundToCount += new cFileSystem.CountFilesFileFound(this.FS_FileFoundToCount);

                if (Paths == null) {
                    ArrayList EnabledPaths = new ArrayList();
                    // ScanPathsEnabled is read by the same index as ScanPaths, so the two lists
                    // must stay the same length and order.
                    for (int i = 0; i < Settings.ScanPathsEnabled.Count; i++) {
                        if ((bool)Settings.ScanPathsEnabled[i] == true) {
                            EnabledPaths.Add(Settings.ScanPaths[i]);
                        }
                    }
                    Paths = GetUniqueScanArray(EnabledPaths);
                }

                // Counting is optional; without it m_TotalFiles and the progress bar are not set,
                // and the final status reports only the scanned count.
                if (estimateFilesBeforeScanningToolStripMenuItem.Checked) {
                    for (int i = 0; i < Paths.Count; i++) {
                        Ff = fs.CountFoldersAndFiles((string)Paths[i], ScanExt, Recursive, SM, this.Con);
                        if (Ff != null) {
                            // Totals are summed across paths; a null result for a path adds
                            // nothing.
                            RetFF.Files += Ff.Files;
                            RetFF.Folders += Ff.Folders;
                            RetFF.TotalBytes += Ff.TotalBytes;
                        }
                    }

                    this.m_TotalFiles = RetFF.Files;
                    this.StatusProgress.Maximum = this.m_TotalFiles;
                    this.StatusProgress.Minimum = 0;
                    this.StatusProgress.Value = 0;
                    this.StatusProgress.Visible = true;
                    Application.DoEvents();
                } else {
                    StatusBarStripA.Text = "Scanning for files...";
                }

                // File and folder handlers are attached only after counting, so the count pass
                // never reaches FS_NewFolder or FS_NewFile.
                fs.NewFolder += new cFileSystem.NewFolderHandler(this.FS_NewFolder);
                fs.NewFile += new cFileSystem.NewFileHandler(this.FS_NewFile);

                // A complete scan wipes the database first, including playlists when asked. An
                // incremental scan keeps existing rows and prunes through
                // RemoveNonExistingFilesFromDB.
                if (SM == cFileSystem.ScanModes.smComplete) {
                    fs.ClearDB(this.Con, ClearPlaylists);
                } else { // Incremental
                    if (ClearPlaylists) fs.ClearPlaylists(this.Con);

                    StatusBarStripA.Text = "Removing non-existing files from database...";
                    Application.DoEvents();

                    // With explicit paths, each path gets its own removal pass and the counts are
                    // summed. Otherwise one pass covers all configured paths.
                    if (!UseFolderList) {
                        for (int i = 0; i < Paths.Count; i++) {
                            cFileSystem.RemoveInformation pathRemoved = fs.RemoveNonExistingFilesFromDB(Settings.ScanPaths, Settings.ScanPathsEnabled, (string)Paths[i], this.Con);
                            removeInformation.Files += pathRemoved.Files;
                            removeInformation.Folders += pathRemoved.Folders;
                        }
                    } else {
                        removeInformation = fs.RemoveNonExistingFilesFromDB(Settings.ScanPaths, Settings.ScanPathsEnabled, null, this.Con);
                    }
                }

                // StartTime marks the start of the scan itself, so the speed shown later excludes
                // counting and pruning time.
                StartTime = DateTime.Now;
                
                // FileErrors is emptied so the dialog lists only problems from this scan pass.
                fs.FileErrors.Clear();

                StatusBarStripA.Text = "Scanning for changes...";
                Application.DoEvents();
                if (Paths != null) {
                    for (int i = 0; i < Paths.Count; i++) {
                       // A path found in the configured list is scanned only when its enabled flag
                       // is set. A path not in the list, such as one passed in directly, is
                       // scanned regardless.
                       int scanPathIndex = Settings.ScanPaths.IndexOf(Paths[i]);
                       if (scanPathIndex > -1) {
                            if ((bool)Settings.ScanPathsEnabled[scanPathIndex] == true) {
                                fs.ScanPath((string)Paths[i], ScanExt, Recursive, this.Con, SM);
                            }
                        } else {
                            fs.ScanPath((string)Paths[i], ScanExt, Recursive, this.Con, SM);
                        }

                    }
                }

                // Each collected error becomes a row of path and problem in a modal dialog, which
                // is disposed once closed.
                if (fs.FileErrors.Count > 0) {
                    frmFileErrors F = new frmFileErrors();
                    for (int i = 0; i < fs.FileErrors.Count; i++) {
                        ListViewItem li = new ListViewItem(fs.FileErrors[i].FilePath);
                        li.SubItems.Add(fs.FileErrors[i].FileProblem);
                        F.lstErrors.Items.Add(li);

                    }
                    F.ShowDialog(this);
                    F.Dispose();
                }

                this.StatusProgress.Visible = false;

                if (estimateFilesBeforeScanningToolStripMenuItem.Checked) {
                    string scanSpeed;
                    TimeSpan tSpan = DateTime.Now - StartTime;
                    double scanSpeedD;
                    // Speed is files scanned per second of scan time; for example, 1200 files in
                    // 60 seconds gives "20.00 f/s".
                    scanSpeedD = m_FilesProgress / tSpan.TotalSeconds;
                    scanSpeed = scanSpeedD.ToString("0.00") + " f/s";
                    // The plural "s" is added only for counts above 1, so 0 and 1 both read
                    // "file".
                    StatusBarStripA.Text = RetFF.Files.ToString() + " file" + (RetFF.Files > 1 ? "s" : "") + "  in " + RetFF.Folders.ToString() + " folder" + (RetFF.Folders > 1 ? "s" : "") + " (" + fs.ConvBytes(RetFF.TotalBytes) + " - " + scanSpeed + ") Successfully added.";
                } else {
                    StatusBarStripA.Text = "Scanning complete. " + m_FilesProgress.ToString() + " file(s) scanned.";
                }


            } catch (System.Exception x) {
                // Any exception during the scan is shown as a plain message, and the finally block
                // still restores the views.
                MessageBox.Show(x.Message);
            } finally {
                // Reset full control, and reload folders
                m_LastFolderID = "";

                // The list views were emptied at the start, so playlists and folders are reloaded
                // here whether or not the scan succeeded.
                StatusBarStripA.Text = "Reloading folders....";
                Application.DoEvents();
                this.LoadPlaylists();
                this.LoadSystemFolders();

                this.Cursor = Cursors.Default;

                this.m_IsScanning = false;
                
                // This status replaces the one set above and adds the removal counts;
                // removeInformation stays zero for complete scans.
                if (estimateFilesBeforeScanningToolStripMenuItem.Checked) {
                    StatusBarStripA.Text = RetFF.Files.ToString() + " file" + (RetFF.Files > 1 ? "s" : "") + " in " + RetFF.Folders.ToString() + " folder" + (RetFF.Folders > 1 ? "s" : "") + " added. And (" + removeInformation.Files.ToString() + " file" + (removeInformation.Files > 1 ? "s" : "") + " and " + removeInformation.Folders.ToString() + " folder" + (removeInformation.Folders > 1 ? "s" : "") + " removed.)";
                } else {
                    StatusBarStripA.Text = "Scanning complete. " + m_FilesProgress.ToString() + " file(s) scanned.";
                }
            }
        }
        /// <summary>
        /// Count callback: copies the form's stop request into the scanner's ref flag and pumps
        /// pending messages, so a stop click can register mid-count.
        /// </summary>
        private void FS_FileFoundToCount(ref bool StopScan) {
            StopScan = this.m_StopScan;
            Application.DoEvents();
            return;
        }
        #endregion

        #region Load system folders, Playlists and Files

        /// <summary>
        /// Full reload of the playlist view.
        /// </summary>
        public void LoadPlaylists() {
            LoadPlaylists(-1);
        }

        /// <summary>
        /// With an ID of 0 or more, updates only that playlist's count and play time in place. It
        /// then reloads the playlist's files when that row is the single selection, or in party
        /// mode when exactly one row is not selected. With -1, clears and refills the whole view
        /// from the database.
        /// </summary>
        public void LoadPlaylists(int OnlyUpdateCountFor_ID) {
            cFileSystem Fs = new cFileSystem();
            List<cPlaylist> L;
            ListViewItem li;
            cPlaylist Changed;

            if (OnlyUpdateCountFor_ID > -1) {
                // Just update the PlayList Count to the view, to avoid full reload
                Changed = Fs.GetPlaylist(OnlyUpdateCountFor_ID, this.Con);
                for (int i = 0; i < this.lstPlayLists.Items.Count; i++) {
                    if ((int)lstPlayLists.Items[i].Tag == OnlyUpdateCountFor_ID) {
                        lstPlayLists.Items[i].SubItems[1].Text = Changed.FilesCount.ToString();
                        lstPlayLists.Items[i].SubItems[2].Text = Changed.PlayTimeText;
                        if (lstPlayLists.SelectedItems.Count == 1) {
                            // Both Tags are object-typed, so == compares references and is true
                            // when the selected row is this same row.
                            if (lstPlayLists.SelectedItems[0].Tag == lstPlayLists.Items[i].Tag) {
                                this.LoadSelectedPlaylist((int)lstPlayLists.Items[i].Tag);
                            }
                        } else if (Settings.PartyMode) {
                            this.LoadSelectedPlaylist((int)lstPlayLists.Items[i].Tag);
                        }
                        break;
                    }
                }
            } else {
                L = Fs.GetPlaylists(this.Con);
                this.lstPlayLists.Items.Clear();
                foreach (cPlaylist PL in L) {
                    // Each row uses image 2, and Tag holds the int PlaylistID that FindPlaying and
                    // the in-place update compare with.
                    li = lstPlayLists.Items.Add(PL.PlaylistName, 2);
                    li.SubItems.Add(PL.FilesCount.ToString());
                    li.SubItems.Add(PL.PlayTimeText);
                    li.Tag = PL.PlaylistID;
                }

            }
        }

        /// <summary>
        /// Refills the folder view from all database folders between BeginUpdate and EndUpdate, so
        /// the control redraws once.
        /// </summary>
        private void LoadSystemFolders() {
            this.lstSystemFolders.BeginUpdate();
            this.lstSystemFolders.Items.Clear();

            cFileSystem fs = new cFileSystem();
            List<cFolder> L = fs.GetDBFolders("", false, this.Con);
            ListViewItem li;

            foreach (cFolder F in L) {
                li = new ListViewItem(F.FolderName);
                li.SubItems.Add(F.NumberOfFiles.ToString());
                li.SubItems.Add(F.FolderSizeFormatted);
                li.SubItems.Add(F.FolderPath);
                // A 3-character path is a drive root such as "C:\", so DriveInfo picks the image
                // by drive type: 4 for CD-ROM, 5 removable, 6 fixed, 7 network, and 1 for anything
                // else and for ordinary folders.
                if (F.FolderPath.Length == 3) {
                    DriveInfo Drive = new DriveInfo(F.FolderPath);
                    switch (Drive.DriveType) {
                        case DriveType.CDRom:
                            li.ImageIndex = 4;
                            break;
                        case DriveType.Fixed:
                            li.ImageIndex = 6;
                            break;
                        case DriveType.Network:
                            li.ImageIndex = 7;
                            break;
                        case DriveType.Removable:
                            li.ImageIndex = 5;
                            break;
                        default:
                            li.ImageIndex = 1;
                            break;
                    }
                } else {
                    li.ImageIndex = 1;
                }

                // Tag holds the full folder path, the key that FindPlaying and FindFile compare
                // with folder IDs.
                li.Tag = F.FolderPath;
                this.lstSystemFolders.Items.Add(li);
            }
            this.lstSystemFolders.EndUpdate();
        }
        /// <summary>
        /// Selects and scrolls to the playing track's list row and file row; returns true only when
        /// both are found. File rows are matched by splitting their Tag
        /// "folder;file;id;playlistID": field 1, the file name, in folder mode and field 2, the
        /// playlist file ID, in playlist mode.
        /// </summary>
        private bool FindPlaying() {
            int Found = 0;

            // Find current item in either the system list or play list
            if (!Settings.PlayingFromPlaylist) {
                // Select this in the system list view
                for (int i = 0; i < lstSystemFolders.Items.Count; i++) {
                    if ((string)lstSystemFolders.Items[i].Tag == Settings.LastFolderID) {
                        // Clearing the file selection before selecting the folder row keeps a file
                        // from the previous listing from staying selected.
                        lstFiles.SelectedItems.Clear();
                        lstSystemFolders.Items[i].Selected = true;
                        lstSystemFolders.Items[i].EnsureVisible();

                        Found++;
                        break;
                    }
                }

                // Select the correct file
                for (int i = 0; i < lstFiles.Items.Count; i++) {
                    if (Settings.LastFileID == ((string)lstFiles.Items[i].Tag).Split(new char[] { ';' })[1]) {
                        lstFiles.SelectedItems.Clear();
                        lstFiles.Items[i].Selected = true;
                        lstFiles.Items[i].EnsureVisible();

                        Found++;
                        break;
                    }
                }
                // Found gains one per loop that hits, so 2 means both the folder row and the file
                // row were found.
                return (Found == 2);
            } else {
                // Select the playlist
                for (int i = 0; i < lstPlayLists.Items.Count; i++) {
                    if ((int)lstPlayLists.Items[i].Tag == Settings.LastPlaylistID) {
                        lstPlayLists.Items[i].Selected = true;
                        lstPlayLists.Items[i].EnsureVisible();

                        Found++;
                        break;
                    }
                }

                // Select the file
                for (int i = 0; i < this.lstFiles.Items.Count; i++) {
                    // Folder rows store "-1" in field 2, so a folder listing never matches a
                    // playlist file ID of 0 or more.
                    if (Settings.LastPlaylistFileID == Convert.ToInt32(((string)this.lstFiles.Items[i].Tag).Split(new char[] { ';' })[2])) {
                        lstFiles.SelectedItems.Clear();
                        lstFiles.Items[i].Selected = true;
                        lstFiles.Items[i].EnsureVisible();

                        Found++;
                        break;
                    }
                }
                return (Found == 2);
            }
        }
        /// <summary>
        /// Same folder-then-file selection as the folder branch of FindPlaying, but for a given
        /// folder path and file name; true only when both rows are found.
        /// </summary>
        public bool FindFile(string FileID, string FolderID) {
            int Found = 0;

            // Select the folder file resides in
            for (int i = 0; i < lstSystemFolders.Items.Count; i++) {
                if ((string)lstSystemFolders.Items[i].Tag == FolderID) {
                    lstFiles.SelectedItems.Clear();
                    lstSystemFolders.Items[i].Selected = true;
                    lstSystemFolders.Items[i].EnsureVisible();

                    Found++;
                    break;
                }
            }

            // Select the correct file
            for (int i = 0; i < lstFiles.Items.Count; i++) {
                if (((string)lstFiles.Items[i].Tag).Split(new char[] { ';' })[1] == FileID) {
                    lstFiles.SelectedItems.Clear();
                    lstFiles.Items[i].Selected = true;
                    lstFiles.Items[i].EnsureVisible();

                    Found++;
                    break;
                }
            }
            return (Found == 2);
        }
        /// <summary>
        /// Fills the file view from a folder path, or from FolderID parsed as a playlist number
        /// when isPlayList is set. Playlist 2 in party mode also fills the party list. lstFiles.Tag
        /// becomes the int playlist ID or folder ID that RandomTrack compares with, and dropping is
        /// allowed only for playlists.
        /// </summary>
        private void LoadFiles(string FolderID, bool isPlayList) {
            int PlayListID = 0;
            this.lstFiles.Items.Clear();
            this.lstFiles.Groups.Clear();
            this.lstPartyMode.Items.Clear();

            cFileSystem Fs = new cFileSystem();
            cFolder SelectedFolder;
            List<cFile> SelectedFiles;
            
            if (isPlayList) {
                PlayListID = Convert.ToInt32(FolderID);
                // An empty cFolder only serves to call GetDBPlaylistFiles.
                SelectedFolder = new cFolder("", 0, 0, 0, ""); 
                SelectedFiles = SelectedFolder.GetDBPlaylistFiles(Convert.ToInt32(FolderID), this.m_PlaylistSort, this.Con);
                this.lstFiles.Tag = Convert.ToInt32(FolderID);
                this.lstFiles.AllowDrop = true;
            } else {
                // Starts as an empty list, so an unknown folder shows no rows; lstFiles.Tag then
                // keeps its previous value.
                SelectedFiles = new List<cFile>();
                SelectedFolder = Fs.GetDBFolder(FolderID, this.Con);
                if (SelectedFolder != null) {
                    SelectedFiles = SelectedFolder.GetDBFiles(this.m_FileListSort, false, Con);
                    this.lstFiles.Tag = SelectedFolder.ID;
                }
                this.lstFiles.AllowDrop = false;
            }

            // A null result leaves the view empty and skips the party-time and icon updates below.
            if (SelectedFiles == null) return;
            int i = 0;

            ListViewItem li;
            foreach (cFile F in SelectedFiles) {
                // i is the 1-based row number shown with four digits; for example, the 7th file is
                // "0007".
                i++;
                // Playlist 2 in party mode also feeds lstPartyMode, with the row number first and
                // two empty columns at the end.
                if (PlayListID == 2 && Settings.PartyMode) {
                    li = new ListViewItem(i.ToString("0000"));
                    li.SubItems.Add(F.Attributes.Title);
                    li.SubItems.Add(F.Attributes.Album);
                    li.SubItems.Add(F.Attributes.Artist);
                    li.SubItems.Add(F.Attributes.Genre);
                    li.SubItems.Add(F.Attributes.FormattedDuration);
                    li.SubItems.Add("");
                    li.SubItems.Add("");
                    li.ImageIndex = 0;
                    li.Tag = F.FolderPath + ";" + F.FileName + ";" + (isPlayList ? F.ID.ToString() : "-1") + ";" + (isPlayList ? PlayListID.ToString() : "-1");
                    lstPartyMode.Items.Add(li);
                }

                li = new ListViewItem(F.Attributes.Title);
                li.SubItems.Add(i.ToString("0000"));
                // TrackNumber is shown with two digits; for example, 3 becomes "03".
                li.SubItems.Add(F.Attributes.TrackNumber.ToString("00"));
                li.SubItems.Add(F.Attributes.Album);
                li.SubItems.Add(F.Attributes.Artist);
                li.SubItems.Add(F.Attributes.Genre);
                li.SubItems.Add(F.Attributes.FormattedDuration);
                li.SubItems.Add(Fs.ConvBytes(F.Attributes.DataSize));
                // Below this not allot of values..
                li.SubItems.Add(F.Attributes.Mode);
                li.SubItems.Add(F.Attributes.Layer);
                li.SubItems.Add(F.Attributes.BitRate);
                li.SubItems.Add(F.Attributes.Frequency);
                li.SubItems.Add(Path.Combine(F.FolderPath, F.FileName));
                li.ImageIndex = 0;
                // Tag format: for example "C:\Music;a.mp3;42;7" for entry 42 in playlist 7, or
                // "C:\Music;a.mp3;-1;-1" for a folder file. FindPlaying and FindFile read fields 1
                // and 2.
                li.Tag = F.FolderPath + ";" + F.FileName + ";" + (isPlayList ? F.ID.ToString() : "-1") + ";" + (isPlayList ? PlayListID.ToString() : "-1");
                lstFiles.Items.Add(li);
            }
            // Party times are refreshed only in party mode, after all rows exist.
            if (Settings.PartyMode) UpdatePartyTimes();
            SetFileIcons();
        }
        #endregion
    }
}
