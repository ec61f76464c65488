/*
 * Handles the main window's settings persistence, scan progress reporting, and the handlers that
 * choose lists, tracks and playback positions. LoadSettings reads the stored settings and pushes
 * them into the display control, window, list columns and menus. SaveSettings runs when the form
 * closes and writes the same values back under the same custom-property keys and defaults. Picking
 * a folder or playlist loads its files, and double-click or Enter on a file goes through
 * HandleFileSelect to HandleFilePick, which records the choice in Settings, restarts the
 * random-play history on manual picks, then loads and plays the file. The scan callbacks report
 * progress and pass m_StopScan back to the scanner; a click on the progress bar sets that flag.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using System.Drawing;
using System.IO;
using System.Management;
using System.Windows.Forms;
using FI_PlugIn;
using PRINODOR.Controls;
using vbAccelerator.Components.HotKey;

namespace PRINODOR
{
    public partial class frmMain : HotKeyForm
    {
        #region Private Members
        private void FS_NewFile(string FilePath, string FileName, long FileSize, ref bool StopScan)
        {
            // The stop request travels back through the ref parameter. StatusProgress_Click sets
            // m_StopScan, so the next file or folder callback hands true to the caller.
            StopScan = m_StopScan;

            // Elapsed is measured from StartTime. With no files counted yet, the files-per-second
            // figure divides zero by the elapsed seconds.
            TimeSpan Elapsed = (DateTime.Now - StartTime);
            // Files per second: 300 files in 60 s gives "5.00".
            double FilesPerSecond = m_FilesProgress / Elapsed.TotalSeconds;
            string FilesPerSecondText = FilesPerSecond.ToString("0.00");
            string TimeToGo;
            if (this.estimateFilesBeforeScanningToolStripMenuItem.Checked)
            {
                // The remaining time is the average seconds per file so far times the files left,
                // truncated to whole seconds. For example, 60 s for 300 of 1200 files gives 0.2 ×
                // 900 = 180 s. That shows as 00h, 03m, 00s, with the finish clock time 3 minutes
                // from now.
                // Before the first file is counted there is no average yet, so nothing is left to show.
                TimeSpan EOS = new TimeSpan(0, 0, m_FilesProgress == 0 ? 0 : (int)((Elapsed.TotalSeconds / m_FilesProgress) * (m_TotalFiles - m_FilesProgress)));
                // The finish clock time is now plus the estimate, followed by the remaining hours,
                // minutes and seconds of the TimeSpan, each padded to two digits.
                TimeToGo = ((DateTime.Now).AddSeconds(EOS.TotalSeconds)).ToLongTimeString() + " - " + EOS.Hours.ToString("00") + "h, " + EOS.Minutes.ToString("00") + "m, " + EOS.Seconds.ToString("00") + "s";

                // The text is built before the counter is incremented, so it shows the files done
                // before this one. Percent is 100 / total × progress, so 300 of 1200 shows 25.00
                // %.
                this.StatusBarStripA.Text = "PGS[" + m_FilesProgress.ToString() + "/" + m_TotalFiles.ToString() + " (" + ((100d / m_TotalFiles) * m_FilesProgress).ToString("0.00") + " %)] FS[" + FilesPerSecondText + "] EOS[" + TimeToGo + "] " + FilePath;

                // Any exception from setting the progress value is swallowed. Because the
                // increment comes first inside the try, the count still advances even if the bar
                // rejects the new value.
                try
                {
                    m_FilesProgress++;
                    this.StatusProgress.Value = m_FilesProgress;
                }
                catch
                {
                }
            }
            else
            {

                // Without a pre-counted total there is no ETA or percentage. The counter is bumped
                // first, and the text shows the running count plus the elapsed time since
                // StartTime.
                m_FilesProgress++;

                this.StatusBarStripA.Text = "(" + m_FilesProgress.ToString() + " files found) FS[" + FilesPerSecondText + "] " + Elapsed.Hours.ToString("00") + "h, " + Elapsed.Minutes.ToString("00") + "m, " + Elapsed.Seconds.ToString("00") + "s. " + FilePath;
            }
            // Processes pending window messages on this thread. This lets the status text repaint
            // and lets a click on the progress bar reach StatusProgress_Click while the scan is
            // still running.
            System.Windows.Forms.Application.DoEvents();
        }

        private void FS_NewFolder(string FolderPath, ref bool StopScan)
        {
            // Folders only poll the stop flag and report no progress.
            StopScan = m_StopScan;
        }

        private void frmMain_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            // Teardown order: the FMOD timer is stopped first so FMOD_TICK stops firing. Clearing
            // AppIsRunning then ends the Draw loop before the connection is closed and settings
            // are written.
            tmrFMOD.Enabled = false;

            AppIsRunning = false;
            this.CloseCon();
            this.SaveSettings();
        }

        private void SaveSettings()
        {
            // These six display properties are read back into FMODDisplay by LoadSettings under
            // the matching Settings fields.
            Settings.m_FMOD_SpectrumSeparation = FMODDisplay.SpectrumSeparation;
            Settings.m_FMOD_SPECTRUMSIZE = FMODDisplay.SpectrumSize;
            Settings.m_FMOD_WAVEDATASIZE = FMODDisplay.WaveSize;
            Settings.m_FMOD_UseExternalVU = FMODDisplay.UseExternalVU;
            Settings.m_FMOD_DrawPeak = FMODDisplay.DrawPeak;
            Settings.m_FMOD_DrawGrid = FMODDisplay.DrawGrid;

            // Width and height are stored only from the Normal state, so a maximized or minimized
            // window keeps the last normal size. The state itself is saved separately below.
            if (this.WindowState == FormWindowState.Normal)
            {
                Settings.WindowHeight = this.Height;
                Settings.WindowWidth = this.Width;
            }

            // The random-play history is stored as-is. LoadSettings restores it and ties it to the
            // last playlist or folder depending on PlayingFromPlaylist.
            Settings.RandomPlayedTracks = m_Random_PlayedTracks;

            Settings.WindowState = (int)this.WindowState;

            #region Columns
            // The width lists are cleared and refilled in column order. LoadSettings applies them
            // back by position, so index i always means the i-th column of that list.
            Settings.SystemFolderColumnWidths.Clear();
            Settings.FileColumnWidths.Clear();
            Settings.PlaylistColumnWidths.Clear();
            Settings.PartylistColumnWidths.Clear();


            for (int i = 0; i < this.lstSystemFolders.Columns.Count; i++)
            {
                Settings.SystemFolderColumnWidths.Add(this.lstSystemFolders.Columns[i].Width);
            }

            for (int i = 0; i < this.lstFiles.Columns.Count; i++)
            {
                Settings.FileColumnWidths.Add(this.lstFiles.Columns[i].Width);
            }

            for (int i = 0; i < this.lstPlayLists.Columns.Count; i++)
            {
                Settings.PlaylistColumnWidths.Add(this.lstPlayLists.Columns[i].Width);
            }

            for (int i = 0; i < this.lstPartyMode.Columns.Count; i++)
            {
                Settings.PartylistColumnWidths.Add(this.lstPartyMode.Columns[i].Width);
            }
            #endregion

            Settings.SplitterHDistance = this.SplitH.SplitterDistance;
            Settings.SplitterVDistance = this.SplitV.SplitterDistance;

            // The song position is stored in milliseconds. DefineScanFoldersAndScan later seeks
            // with FMOD.TIMEUNIT.MS, so the units match.
            Settings.LastPosition = GetSongPos().TotalMilliseconds;
            Settings.VisualizationMode = (int)this.Visualization;

            // Each key here is read in LoadSettings with the same name and default string. The
            // enums are stored as their integer values in text, for example a mode with value 2 is
            // stored as "2".
            Settings.CustomProperties["CrossFader", true, ((int)_FadeMode).ToString()].Value = ((int)_FadeMode).ToString();
            Settings.CustomProperties["CrossFaderSpeed", true, ((int)_FadeSpeed).ToString()].Value = ((int)_FadeSpeed).ToString();
            Settings.CustomProperties["ShowPopupWhenMinimized", true, true.ToString()].Value = mnuShowPopupWhenMinimized.Checked.ToString();
            Settings.CustomProperties["MinimizeWarning", true, true.ToString()].Value = ShowMinimizeWarning.ToString();
            Settings.CustomProperties["OldSearchString", true, ""].Value = this.OldSearchString;

            // The LCD type is stored as an integer string. VisG15Type maps 0, 1 and 2 to their
            // menu items, and any other number to the OFF item.
            Settings.CustomProperties["G15_LCD", true, "1"].Value = this.G15_LCD_TYPE.ToString();
            Settings.CustomProperties["G15_LCD_SCROLL_VERTICAL", true, true.ToString()].Value = this.mnuLCD_SCROLL_VERTICAL.Checked.ToString();
            Settings.CustomProperties["G15_LCD_SCROLL_HORISONTAL", true, false.ToString()].Value = this.mnuLCD_SCROLL_HORISONTAL.Checked.ToString();
            Settings.CustomProperties["G15_LCD_SCROLL_OFF", true, false.ToString()].Value = this.mnuLCD_SCROLL_OFF.Checked.ToString();
            Settings.CustomProperties["G15_LCD_SCROLL_TEXTS", true, false.ToString()].Value = this.mnuLCD_SCROLL_TEXTS.Checked.ToString();
            Settings.CustomProperties["G15_LCD_TOPMOST", true, true.ToString()].Value = this.mnuLCD_TopMost.Checked.ToString();

            Settings.CustomProperties["ESTIMATE_FILES_BEFORE_SCANNING", true, false.ToString()].Value = estimateFilesBeforeScanningToolStripMenuItem.Checked.ToString();

            // VU METER
            Settings.CustomProperties["VuMeter_VuPeakDelay", true, "1000"].Value = FMODDisplay.VuPeakDelay.ToString();
            // These values are written with ToString and read back with float.Parse and
            // bool.Parse. Both use the current culture, so the text round-trips on the same
            // culture.
            Settings.CustomProperties["VuMeter_VuPeakFBSpeed", true, "15"].Value = FMODDisplay.VuPeakFBSpeed.ToString();
            Settings.CustomProperties["VuMeter_VuDrawSpeed", true, "15"].Value = FMODDisplay.VuDrawSpeed.ToString();
            Settings.CustomProperties["VuMeter_VuCompressor", true, true.ToString()].Value = FMODDisplay.VuCompressor.ToString();

            Settings.CustomProperties["CrossFader_FadeFromSilense", true, true.ToString()].Value = this.mnuFadeFromSilense.Checked.ToString();

            Settings.CustomProperties["ShowToolTips", true, true.ToString()].Value = mnuShowToolTips.Checked.ToString();





            // SAVE
            Settings.SaveSettings(cFileTools.SettingsPath);
            // Settings, radio stations and color schemes are saved to three separate paths taken
            // from cFileTools.
            cRadioHelper.SaveRadioStations(_RadioStations, cFileTools.RadioStationsPath);
            cColorSchemeHelper.SaveColorSchemes(ColorSchemes, cFileTools.ColorSchemesPath);
        }

        private void LoadSettings()
        {
            // Must run first: every later read in this method comes from the settings just loaded
            // from this path.
            Settings.LoadSettings(cFileTools.SettingsPath);

            ShowMinimizeWarning = Convert.ToBoolean(Settings.CustomProperties["MinimizeWarning", true, true.ToString()].Value);

            #region Apply Settings
            FMODDisplay.AutoRedraw = Settings.m_FMOD_AutoRedraw;
            FMODDisplay.SmoothingMode = (System.Drawing.Drawing2D.SmoothingMode)Settings.m_FMOD_SmoothingMode;
            FMODDisplay.SpectrumSeparation = Settings.m_FMOD_SpectrumSeparation;
            FMODDisplay.SpectrumSize = Settings.m_FMOD_SPECTRUMSIZE;
            FMODDisplay.WaveSize = Settings.m_FMOD_WAVEDATASIZE;
            FMODDisplay.UseExternalVU = Settings.m_FMOD_UseExternalVU;
            FMODDisplay.DrawPeak = Settings.m_FMOD_DrawPeak;
            FMODDisplay.DrawGrid = Settings.m_FMOD_DrawGrid;

            // A missing key falls back to the default string given here. That default is then
            // parsed, for example "1000" for the peak delay.
            FMODDisplay.VuPeakDelay = float.Parse(Settings.CustomProperties["VuMeter_VuPeakDelay", true, "1000"].Value);
            FMODDisplay.VuPeakFBSpeed = float.Parse(Settings.CustomProperties["VuMeter_VuPeakFBSpeed", true, "15"].Value);
            FMODDisplay.VuDrawSpeed = float.Parse(Settings.CustomProperties["VuMeter_VuDrawSpeed", true, "15"].Value);
            FMODDisplay.VuCompressor = bool.Parse(Settings.CustomProperties["VuMeter_VuCompressor", true, true.ToString()].Value);
            this.mnuFadeFromSilense.Checked = bool.Parse(Settings.CustomProperties["CrossFader_FadeFromSilense", true, true.ToString()].Value);
            #endregion

            #region Load ColorSchemes
            // Color schemes are loaded before the window is sized and before the lists are
            // touched.
            LoadColorSchemes();
            #endregion

            // A width above zero means a size was saved earlier. Otherwise the window gets 80% of
            // the primary working area.
            if (Settings.WindowWidth > 0)
            {
                Size = new Size(Settings.WindowWidth, Settings.WindowHeight);
                WindowState = (FormWindowState)Settings.WindowState;
            }
            else
            {
                // Integer division runs before the multiply. A 1920-pixel-wide area gives 1920 /
                // 100 = 19, then 19 × 80 = 1520, not 1536.
                Size = new Size(Screen.PrimaryScreen.WorkingArea.Width / 100 * 80, Screen.PrimaryScreen.WorkingArea.Height / 100 * 80);
            }

            // The window is centred on the primary working area whether or not a size was
            // restored. With 1920 and 1520 wide, Left = 960 − 760 = 200.
            this.Left = Screen.PrimaryScreen.WorkingArea.Width / 2 - this.Width / 2;
            this.Top = Screen.PrimaryScreen.WorkingArea.Height / 2 - this.Height / 2;

            // The played-tracks history belongs to exactly one source. For a playlist the folder
            // ID is blanked; for a folder the playlist ID is set to -1.
            if (Settings.PlayingFromPlaylist)
            {
                m_Random_PlayedTracks = Settings.RandomPlayedTracks;
                m_Random_PlayedTracksPlayListID = Settings.LastPlaylistID;
                m_Random_PlayedTracksSystemListID = "";
            }
            else
            {
                m_Random_PlayedTracks = Settings.RandomPlayedTracks;
                m_Random_PlayedTracksPlayListID = -1;
                m_Random_PlayedTracksSystemListID = Settings.LastFolderID;
            }


            #region LISTS
            // Widths are matched to columns by position, in the same order SaveSettings wrote
            // them.
            for (int i = 0; i < (Settings.SystemFolderColumnWidths.Count); i++)
            {
                this.lstSystemFolders.Columns[i].Width = (int)Settings.SystemFolderColumnWidths[i];
            }

            for (int i = 0; i < (Settings.FileColumnWidths.Count); i++)
            {
                this.lstFiles.Columns[i].Width = (int)Settings.FileColumnWidths[i];
            }

            for (int i = 0; i < (Settings.PlaylistColumnWidths.Count); i++)
            {
                this.lstPlayLists.Columns[i].Width = (int)Settings.PlaylistColumnWidths[i];
            }

            for (int i = 0; i < (Settings.PartylistColumnWidths.Count); i++)
            {
                this.lstPartyMode.Columns[i].Width = (int)Settings.PartylistColumnWidths[i];
            }
            #endregion

            // The stored integer is cast straight back to VisType, the same value SaveSettings
            // wrote with an int cast.
            this.Visualization = (cFMODDisplay.VisType)Settings.VisualizationMode;

            UpdateVolumeBar();

            menuOptionsMinimizeToTray.Checked = Settings.MinimizeToTray;
            menuOptionsAllowOneInstanceOnly.Checked = Settings.AllowOneInstanceOnly;

            this.mnuAlwaysTrackPlaying.Checked = Convert.ToBoolean(Settings.CustomProperties["AlwaysTrackPlaying", true, true.ToString()].Value);

            // Hotkeys are registered after the settings they may depend on have been applied to
            // the menus.
            RegisterHotkeys();

            #region Load RadioStations & Scan Window state
            _RadioStations = cRadioHelper.LoadRadioStations(cFileTools.RadioStationsPath);
            // With no stations loaded, the index is forced to -1. The pick and select handlers
            // test for an index above -1 to decide whether the radio must be turned off.
            if (_RadioStations.Count == 0)
            {
                Settings.RadioStationIndex = -1;
            }

            mnuShowPopupWhenMinimized.Checked = Convert.ToBoolean(Settings.CustomProperties["ShowPopupWhenMinimized", true, true.ToString()].Value);
            #endregion


            // The default string is the field's current value, so a missing key leaves the
            // crossfade mode and speed unchanged.
            _FadeMode = (cFMODDisplayWaveForm.enCrossFade)Convert.ToInt32(Settings.CustomProperties["CrossFader", true, ((int)_FadeMode).ToString()].Value);
            _FadeSpeed = (cFMODDisplayWaveForm.enCrossFadeSpeed)Convert.ToInt32(Settings.CustomProperties["CrossFaderSpeed", true, ((int)_FadeSpeed).ToString()].Value);

            OldSearchString = Settings.CustomProperties["OldSearchString", true, ""].Value;

            this.enableVuMetersToolStripMenuItem.Checked = Settings.EnableVuMeters;
            this.enableSpectrumToolStripMenuItem.Checked = Settings.EnableSpectrum;
            this.showWavePressureVisualizationToolStripMenuItem.Checked = bool.Parse(Settings.CustomProperties["showWavePressure", true, true.ToString()].Value);
            this.autoSaveWaveformsToolStripMenuItem.Checked = bool.Parse(Settings.CustomProperties["AutoSaveWaveforms", true, true.ToString()].Value);
            this.autoGenerateWaveformToolStripMenuItem.Checked = bool.Parse(Settings.CustomProperties["AutoGenerateWaveform", true, true.ToString()].Value);


            // Int32.Parse fails on non-numeric text. The default "1" applies only when the key is
            // absent.
            G15_LCD_TYPE = Int32.Parse(Settings.CustomProperties["G15_LCD", true, "1"].Value);
            this.mnuLCD_SCROLL_VERTICAL.Checked = bool.Parse(Settings.CustomProperties["G15_LCD_SCROLL_VERTICAL", true, true.ToString()].Value);
            this.mnuLCD_SCROLL_HORISONTAL.Checked = bool.Parse(Settings.CustomProperties["G15_LCD_SCROLL_HORISONTAL", true, false.ToString()].Value);
            this.mnuLCD_SCROLL_OFF.Checked = bool.Parse(Settings.CustomProperties["G15_LCD_SCROLL_OFF", true, false.ToString()].Value);
            this.mnuLCD_SCROLL_TEXTS.Checked = bool.Parse(Settings.CustomProperties["G15_LCD_SCROLL_TEXTS", true, false.ToString()].Value);
            this.mnuLCD_TopMost.Checked = bool.Parse(Settings.CustomProperties["G15_LCD_TOPMOST", true, true.ToString()].Value);

            this.estimateFilesBeforeScanningToolStripMenuItem.Checked = bool.Parse(Settings.CustomProperties["ESTIMATE_FILES_BEFORE_SCANNING", true, false.ToString()].Value);

            this.mnuShowToolTips.Checked = bool.Parse(Settings.CustomProperties["ShowToolTips", true, true.ToString()].Value);
            // The tooltip component follows the menu check, so a stored false disables every
            // tooltip from startup.
            this.tipInfo.Active = this.mnuShowToolTips.Checked;

            // Runs last, after G15_LCD_TYPE has been read, so the LCD menu checks match the loaded
            // value.
            VisG15Type();


        }

        private void VisG15Type()
        {
            // All four items are unchecked first, so exactly one ends up checked after the switch.
            this.mnu_LCD_MV.Checked = false;
            this.mnu_LCD_TI.Checked = false;
            this.mnu_LCD_BL.Checked = false;
            this.mnu_LCD_OFF.Checked = false;

            switch (G15_LCD_TYPE)
            {
                case 0:
                    this.mnu_LCD_MV.Checked = true;
                    break;
                case 1:
                    this.mnu_LCD_TI.Checked = true;
                    break;
                case 2:
                    this.mnu_LCD_BL.Checked = true;
                    break;
                // Any value other than 0, 1 or 2, for example 5 or -1, checks the OFF item.
                default:
                    this.mnu_LCD_OFF.Checked = true;
                    break;
            }
        }

        private void StatusProgress_Click(object sender, EventArgs e)
        {
            // Only raises the flag. The scan stops when the next FS_NewFile or FS_NewFolder call
            // passes it back to the scanner.
            m_StopScan = true;
        }

        private void lstSystemFolders_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Acts only on a single selection. A selection-clearing event, with Count 0, does
            // nothing.
            if (this.lstSystemFolders.SelectedItems.Count == 1)
            {
                // Resetting to -1 and clearing the playlist selection keeps only one list
                // selected. It also means reselecting the same playlist later no longer matches
                // m_LastPlaylistID, so the playlist reloads.
                m_LastPlaylistID = -1;
                this.lstPlayLists.SelectedItems.Clear();

                LoadSelectedFolder();
            }
        }

        private void LoadSelectedPlaylist()
        {
            // -1 means no explicit ID, so the loaded list comes from the current selection.
            LoadSelectedPlaylist(-1);
        }

        private void LoadSelectedPlaylist(int ExplicitID)
        {
            // An explicit ID always reloads, even if it equals m_LastPlaylistID, and leaves
            // m_LastPlaylistID unchanged. DefineScanFoldersAndScan relies on this to refresh the
            // list after a scan.
            if (ExplicitID > -1)
            {
                LoadFiles(ExplicitID.ToString(), true);
                return;
            }

            // A playlist's Tag holds its int ID. The files reload only when the selection differs
            // from the last loaded playlist, so clicking the same playlist again does nothing.
            if (this.lstPlayLists.SelectedItems.Count == 1 &&
                m_LastPlaylistID != (int)this.lstPlayLists.SelectedItems[0].Tag)
            {
                m_LastPlaylistID = (int)this.lstPlayLists.SelectedItems[0].Tag;
                LoadFiles(m_LastPlaylistID.ToString(), true);
            }
        }

        private void LoadSelectedFolder()
        {
            // An empty string means no explicit folder, so the selected item decides.
            LoadSelectedFolder("");
        }

        private void LoadSelectedFolder(string ExplicitFolder)
        {
            // As with playlists, an explicit folder always reloads without updating
            // m_LastFolderID.
            if (ExplicitFolder.Length > 0)
            {
                LoadFiles(ExplicitFolder, false);
                return;
            }

            // A folder's Tag holds its ID string. The second LoadFiles argument, false, is the one
            // passed for folders, while playlists pass true.
            if (this.lstSystemFolders.SelectedItems.Count == 1 &&
                m_LastFolderID != (string)this.lstSystemFolders.SelectedItems[0].Tag)
            {
                m_LastFolderID = (string)this.lstSystemFolders.SelectedItems[0].Tag;
                LoadFiles(m_LastFolderID, false);
            }
        }


        private void lstFiles_DoubleClick(object sender, EventArgs e)
        {
            HandleFileSelect(true);
        }

        public void HandleFileSelect(bool ChangePlayType)
        {
            // Empty folder and file IDs make the overload below take the track from lstFiles. -1
            // means no playlist entry.
            HandleFileSelect("", "", ChangePlayType, -1, false);
        }

        public void HandleFileSelect(string FolderID, string FileID, bool ChangePlayType, int PlaylistFileID, bool FromRandom)
        {
            if (ChangePlayType)
            {
                // The play source follows whether a playlist is selected at the moment of the
                // pick. Any running radio is turned off because a file is about to play.
                Settings.PlayingFromPlaylist = (this.lstPlayLists.SelectedItems.Count > 0);

                if (Settings.PlayingFromPlaylist)
                {
                    Settings.LastPlaylistID = (int)this.lstPlayLists.SelectedItems[0].Tag;
                }

                if (Settings.RadioStationIndex > -1)
                {
                    TurnRadioOFF();
                }
            }

            // Both IDs must be non-empty to play a file directly. Otherwise the file comes from
            // the list.
            if (FolderID.Length != 0 && FileID.Length != 0)
            {
                HandleFilePick(FileID, FolderID, PlaylistFileID, true, FromRandom);
            }
            else
            {
                // In party mode the first row of lstFiles is played regardless of what is
                // selected.
                if (Settings.PartyMode)
                {
                    if (this.lstFiles.Items.Count > 0)
                    {
                        // Row tags hold "folder;file;playlistFileID", for example
                        // "C:\Music;a.mp3;7". The folder is passed to HandleFilePick as its second
                        // argument and the file as its first.
                        string[] StringParts = ((string)this.lstFiles.Items[0].Tag).Split(';');

                        HandleFilePick(StringParts[1], StringParts[0], System.Convert.ToInt32(StringParts[2]), true, FromRandom);
                    }
                }
                else
                {
                    if (this.lstFiles.SelectedItems.Count == 1)
                    {
                        string[] StringParts = ((string)this.lstFiles.SelectedItems[0].Tag).Split(';');
                        HandleFilePick(StringParts[1], StringParts[0], System.Convert.ToInt32(StringParts[2]), true, FromRandom);
                    }
                    else
                    {
                        // Reached when zero rows or more than one row are selected outside party
                        // mode.
                        MessageBox.Show("Please select a file to play");
                    }
                }
            }
        }

        public void HandleFilePick(string FileID, string FolderID, int PlaylistFileID, bool StartPlay, bool FromRandom)
        {
            if (Settings.PlayingFromPlaylist)
            {
                // The playlist entry ID is recorded only when playing from a playlist, so folder
                // playback leaves the last playlist entry as it was.
                Settings.LastPlaylistFileID = PlaylistFileID;
            }

            m_LastFileID = FileID;

            // Path.Combine joins the folder and file names, for example "C:\Music" and "a.mp3"
            // become "C:\Music\a.mp3". LoadFile later uses this combined path.
            Settings.LastFilePath = System.IO.Path.Combine(FolderID, FileID);
            Settings.LastFolderID = FolderID;
            Settings.LastFileID = FileID;

            // A manual pick in random mode restarts the played-tracks history with just this
            // track. Picks made by the random logic itself pass FromRandom and keep their history.
            if (!FromRandom && Settings.TrackMode == cSettings.TrackModes.RandomTrack)
            {
                if (!Settings.PlayingFromPlaylist)
                {
                    // The reset nulls the history and blanks both list IDs. The code below
                    // rebuilds the list and keys it by folder path, storing the file name.
                    ResetRandomToCurrentFolder(false);
                    m_Random_PlayedTracks = new ArrayList();
                    m_Random_PlayedTracksSystemListID = Settings.LastFolderID;
                    m_Random_PlayedTracks.Add(FileID);
                }
                else
                {
                    // This reset also sets Settings.LastFolderID and LastFileID to "", overwriting
                    // the values assigned just above. Settings.LastFilePath keeps the combined
                    // path. The new history stores the playlist entry ID as a string.
                    ResetRandomToCurrentPlaylist(false);
                    m_Random_PlayedTracks = new ArrayList();
                    m_Random_PlayedTracksPlayListID = Settings.LastPlaylistID;
                    m_Random_PlayedTracks.Add(PlaylistFileID.ToString());
                }

                SetFileIcons();
            }

            // Playback starts only if StartPlay is set and the file loaded successfully.
            bool Success = LoadFile(Settings.LastFilePath);

            if (StartPlay)
            {
                if (Success)
                {
                    Play();
                }
            }
        }

        private void tmrSpectrum_Tick(object sender, EventArgs e)
        {
            // While minimized, the tray display is updated instead of the form's spectrum.
            if (this.WindowState == FormWindowState.Minimized)
            {
                UpdateSpectrumTray();
            }
            else
            {
                UpdateSpectrum();
            }
        }


        private void stopButton_Click(object sender, EventArgs e)
        {
            Stop();
        }

        private void pauseButton_Click(object sender, EventArgs e)
        {
            // Toggles playback: when IsPlaying is true the track pauses; otherwise Play is called.
            if (IsPlaying())
            {
                Pause();
            }
            else
            {
                Play();
            }
        }

        private void Draw()
        {
            // This loop runs until FormClosed clears AppIsRunning, so it must run off the UI
            // thread.
            while (AppIsRunning)
            {
                UpdateSpectrum();
            }
        }

        private void tmrFMOD_Tick(object sender, EventArgs e)
        {
            FMOD_TICK();
        }

        private void lstFiles_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Holding Enter sends repeated KeyDown events. The flag lets only the first one
                // act until KeyUp clears it. lstSystemFolders uses the same flag.
                if (!m_EnterIsDown)
                {
                    m_EnterIsDown = true;
                    HandleFileSelect(true);
                }
            }
        }

        private void lstFiles_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                m_EnterIsDown = false;
            }
        }

        private void ResetRandomToCurrentFolder(bool FromListPick)
        {
            // Precondition: FromListPick reads SelectedItems[0], so exactly one folder must be
            // selected. HandleSystemFolderPick checks this before calling.
            Settings.PlayingFromPlaylist = false;

            if (FromListPick)
            {
                Settings.LastFolderID = (string)this.lstSystemFolders.SelectedItems[0].Tag;
            }

            // The history list is cleared and then dropped. Callers that need a history, such as
            // HandleFilePick, build a new ArrayList afterwards.
            if (m_Random_PlayedTracks != null)
            {
                m_Random_PlayedTracks.Clear();
            }
            m_Random_PlayedTracks = null;

            m_Random_PlayedTracksPlayListID = -1;
            m_Random_PlayedTracksSystemListID = "";

        }

        private void ResetRandomToCurrentPlaylist(bool FromListPick)
        {
            Settings.PlayingFromPlaylist = true;
            // Switching to a playlist blanks the folder and file IDs. With FromListPick, the
            // selected playlist's int Tag becomes the last playlist ID.
            Settings.LastFolderID = "";

            if (m_Random_PlayedTracks != null)
            {
                m_Random_PlayedTracks.Clear();
            }
            m_Random_PlayedTracks = null;

            m_Random_PlayedTracksPlayListID = -1;
            m_Random_PlayedTracksSystemListID = "";

            Settings.LastFileID = "";

            if (FromListPick)
            {
                Settings.LastPlaylistID = (int)this.lstPlayLists.SelectedItems[0].Tag;
            }
        }

        private void HandleSystemFolderPick()
        {
            // Needs exactly one selected folder and a non-empty file list. Otherwise there is
            // nothing to start.
            if (this.lstSystemFolders.SelectedItems.Count == 1 &&
               this.lstFiles.Items.Count > 0)
            {

                if (Settings.RadioStationIndex > -1)
                {
                    TurnRadioOFF();
                }


                // Passing true records the selected folder as the last folder before the
                // track-mode dispatch.
                ResetRandomToCurrentFolder(true);

                // Each track mode picks how playback begins. RandomTrackRandomList falls back to
                // EndOfList when RandomTrack returns false, while Repeat and Stop both call
                // PlayNextTrack.
                switch (Settings.TrackMode)
                {
                    case cSettings.TrackModes.NextTrack:
                        PlayFirstTrack();
                        break;
                    case cSettings.TrackModes.RandomTrack:
                        EndOfTrack(false, false);
                        break;
                    case cSettings.TrackModes.RandomTrackRandomList:
                        if (!RandomTrack())
                        {
                            EndOfList();
                        }
                        break;
                    case cSettings.TrackModes.Repeat:
                        PlayNextTrack();
                        break;
                    case cSettings.TrackModes.Stop:
                        PlayNextTrack();
                        break;
                    default:
                        break;
                }
            }
        }

        private void HandlePlaylistPick()
        {
            if (this.lstPlayLists.SelectedItems.Count == 1 &&
                this.lstFiles.Items.Count > 0)
            {
                // The playlist entry is reset to -1 before dispatch, so the mode handlers run with
                // no entry recorded for the new list.
                Settings.LastPlaylistFileID = -1;

                if (Settings.RadioStationIndex > -1)
                {
                    TurnRadioOFF();
                }

                ResetRandomToCurrentPlaylist(true);

                switch (Settings.TrackMode)
                {
                    // Unlike the folder pick, NextTrack here goes through EndOfTrack rather than
                    // PlayFirstTrack.
                    case cSettings.TrackModes.NextTrack:
                        EndOfTrack(false, false);
                        break;
                    case cSettings.TrackModes.RandomTrack:
                        EndOfTrack(false, false);
                        break;
                    case cSettings.TrackModes.RandomTrackRandomList:
                        if (!RandomTrack())
                        {
                            EndOfList();
                        }
                        break;
                    case cSettings.TrackModes.Repeat:
                        PlayNextTrack();
                        break;
                    case cSettings.TrackModes.Stop:
                        PlayNextTrack();
                        break;
                    default:
                        break;
                }
            }
        }

        private void lstSystemFolders_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (!m_EnterIsDown)
                {
                    m_EnterIsDown = true;

                    // Enter on the folder list starts playback from that folder, guarded by the
                    // same repeat flag as the file list.
                    HandleSystemFolderPick();
                }
            }
        }

        private void lstSystemFolders_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                m_EnterIsDown = false;
            }
        }

        private void SwitchVisualization()
        {
            // The VisType values are stepped through in order. Past the last one,
            // SpectrumLinearGradient, it wraps back to Spectrum.
            if (this.Visualization < cFMODDisplay.VisType.SpectrumLinearGradient)
            {
                this.Visualization = (cFMODDisplay.VisType)((int)this.Visualization + 1);
            }
            else
            {
                this.Visualization = cFMODDisplay.VisType.Spectrum;
            }
        }

        private void PosPanel_MouseDown(object sender, MouseEventArgs e)
        {
            // In party mode seeking is allowed only in master mode. The same guard appears in
            // MouseUp and MouseMove.
            if (Settings.PartyMode && !Settings.MasterMode)
            {
                return;
            }

            if (e.Button == MouseButtons.Left)
            {
                m_IsPositioning = true;
            }
        }

        private void PosPanel_MouseUp(object sender, MouseEventArgs e)
        {
            if (Settings.PartyMode && !Settings.MasterMode)
            {
                return;
            }

            if (e.Button == MouseButtons.Left)
            {
                if (m_IsPositioning)
                {
                    // The mouse can be released outside the panel, so X is clamped to 0..Width
                    // before it is turned into a position.
                    m_IsPositioning = false;
                    int xCoord = e.X;
                    if (e.X > PosPanel.Width)
                    {
                        xCoord = PosPanel.Width;
                    }
                    if (e.X < 0)
                    {
                        xCoord = 0;
                    }

                    // Example: on a 400-pixel panel, a release at x = 450 becomes 400 and passes
                    // 401, while a release at x = -20 becomes 0 and passes 1.
                    SetPosFromPosBar(xCoord + 1);
                    DrawPosBar();
                }
            }
        }

        private void SetPosBarCursor(bool positioning, int x)
        {
        }

        private void PosPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (Settings.PartyMode && !Settings.MasterMode)
            {
                return;
            }

            if (e.Button == MouseButtons.Left)
            {
                int xCoord = e.X;
                // While dragging, the bar is only redrawn at the clamped X. The song position
                // changes on MouseUp.
                if (m_IsPositioning)
                {
                    if (e.X > PosPanel.Width)
                    {
                        xCoord = PosPanel.Width;
                    }
                    if (e.X < 0)
                    {
                        xCoord = 0;
                    }
                    DrawPosBar(xCoord);
                }
            }
        }


        private void cmdPrev_Click(object sender, EventArgs e)
        {
            PlayPreviousTrack();
        }

        private void cmdNext_Click(object sender, EventArgs e)
        {
            EndOfTrack(false, true);
        }
        #endregion

        private void frmMain_Resize(object sender, EventArgs e)
        {
            // Records when the resize happened and redraws the bar with -1, a value that no
            // clamped mouse coordinate in PosPanel_MouseMove produces.
            lastResize = System.DateTime.Now;
            DrawPosBar(-1);
        }

        private int EnabledScanPaths()
        {
            int Count = 0;

            // ScanPathsEnabled is read by the same index as ScanPaths. Flags true, false, true
            // give 2.
            for (int i = 0; i < Settings.ScanPaths.Count; i++)
            {
                if ((bool)Settings.ScanPathsEnabled[i])
                    Count++;
            }

            return Count;
        }

        private void DefineScanFoldersAndScan()
        {
            cFileSystem.ScanModes ScanMode;
            bool ClearPlaylists = false;

            frmScanMethod frmSM = new frmScanMethod();
            frmSM.ShowDialog(this);

            // Any result other than OK, such as closing the dialog, leaves everything untouched.
            if (frmSM.DialogResult == DialogResult.OK)
            {
                ScanMode = frmSM.ScanMode;
                ClearPlaylists = frmSM.ClearPlaylists;
                // The playing and paused state are captured before Stop changes them, so the track
                // can be resumed after the scan.
                bool WasPlaying = this.IsPlaying();
                bool WasPaused = this.IsPaused();

                this.Stop();

                #region "Hide"
                // While the scan runs, FS_NewFile pumps messages with DoEvents. Disabling the
                // panel buttons and top-level menu items stops the user starting other actions
                // during the scan.
                foreach (Control c in this.cmdPanel.Controls)
                {
                    if (c is Button)
                    {
                        c.Enabled = false;
                    }
                }

                foreach (ToolStripMenuItem m in this.MainMenu.Items)
                {
                    m.Enabled = false;
                }
                #endregion

                this.ScanFolders(ScanMode, ClearPlaylists);

                #region "Unhide"
                // Everything is re-enabled after ScanFolders returns, whether or not the scan was
                // stopped through the progress bar.
                foreach (Control c in this.cmdPanel.Controls)
                {
                    if (c is Button)
                    {
                        c.Enabled = true;
                    }
                }

                foreach (ToolStripMenuItem m in this.MainMenu.Items)
                {
                    m.Enabled = true;
                }
                #endregion

                this.StartUpdateRadioStationTrackCount(true);
                ShowPlayMode();

                // The explicit overloads always reload, so the list that was playing is re-read
                // even though its ID has not changed.
                if (Settings.PlayingFromPlaylist)
                {
                    LoadSelectedPlaylist(Settings.LastPlaylistID);
                }
                else
                {
                    LoadSelectedFolder(Settings.LastFolderID);
                }

                // The track is restored only when FindPlaying succeeds, a last file path exists
                // and playback was running before the scan.
                if (FindPlaying())
                {
                    if (Settings.LastFilePath.Length != 0)
                    {
                        if (WasPlaying)
                        {
                            bool Success = this.LoadFile(Settings.LastFilePath);
                            if (Success)
                            {
                                this.Play(true, false);
                                // LastPosition is a double in milliseconds. The uint cast drops
                                // any fraction before seeking the primary channel.
                                this.channel[_PrimaryChannelIndex].setPosition((uint)Settings.LastPosition, FMOD.TIMEUNIT.MS);
                                if (WasPlaying && !WasPaused)
                                {
                                    this.Pause(0);
                                }
                            }
                        }
                    }
                    // File icons are refreshed whenever FindPlaying succeeds, even if no track was
                    // reloaded.
                    this.SetFileIcons();
                }
            }
        }

        private void mnuExit_Click(object sender, EventArgs e)
        {
            // Closing raises FormClosed, which saves the settings.
            this.Close();
        }

        private void menuPlugins_Click(object sender, EventArgs e)
        {
            frmPlugins f = new frmPlugins();
            f.Show(this);
        }



        private void FindTrack()
        {
            frmFindTrack f = new frmFindTrack();
            // The find window shares this form's connection object and opens modeless, owned by
            // this form.
            f.Con = this.Con;
            f.Show(this);
        }



        private void frmMain_KeyDown(object sender, KeyEventArgs e)
        {
            // SuppressKeyPress keeps each handled key from reaching the focused control. F3
            // repeats the last search using OldSearchString, which is persisted in settings.
            if (e.KeyCode == Keys.F4)
            {
                e.SuppressKeyPress = true;
                this.FindTrack();
            }
            else if (e.KeyCode == Keys.F3)
            {
                e.SuppressKeyPress = true;
                this.Find(this.OldSearchString);
            }
            else if (e.KeyCode == Keys.F && e.Modifiers == Keys.Control)
            {
                e.SuppressKeyPress = true;
                this.Find("");
            }
            else if (e.KeyCode == Keys.F1)
            {
                e.SuppressKeyPress = true;
                this.FindPlaying();
            }
        }
    }
}
