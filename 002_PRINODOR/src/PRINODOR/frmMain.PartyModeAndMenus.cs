/*
 * Handles frmMain's party-mode queue timing and its password and master-mode toggles, folder
 * drag-and-drop and rescans, and the export and import of playlists in the binary .ujl layout. It
 * also serves the hotkey and visualization menu items, shell property windows, and the polling of
 * LCD soft buttons. Drops, rescans and imports all end in DragDropScan, which runs a differential
 * folder scan with the command buttons and menus disabled and then reloads the current view.
 * Settings is shared throughout: scan folders, party and master mode, hotkeys and waveform flags
 * are read and written here. The LCD code keeps press state in the LCD_BUTTON_* fields across
 * timer ticks, so it can tell short presses, holds and two-button combinations apart.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using vbAccelerator.Components.HotKey;
using System.Collections;
namespace PRINODOR
{
    public partial class frmMain : HotKeyForm
    {
        /// <summary>
        /// Fills the party queue's start-time column (6) and countdown column (7). Row 0 is the
        /// playing track; only its remaining time seeds the chain. Each later row starts when the
        /// row before ends, minus the fade time in the two fade-out-in modes. Example: length 3:00,
        /// position 1:00 and a 5 s fade give row 1 a start of now+1:55; if row 1 lasts 4:00, row 2
        /// starts at now+5:50.
        /// </summary>
        private void UpdatePartyTimes()
        {
            string[] lengthParts;
            DateTime startTime = System.DateTime.Now;

            lstPartyMode.BeginUpdate();
            for (int i = 0; i < lstPartyMode.Items.Count; i++)
            {
                if (i > 0)
                {
                    // Column 5 must hold H:M:S. Any other number of parts, such as a bare M:S,
                    // counts as zero length, and a part that is not a number makes Convert.ToInt32
                    // throw.
                    lengthParts = lstPartyMode.Items[i].SubItems[5].Text.Split(':');
                    // A file type no tag plug-in reads (e.g. WAV) has no duration text; it counts as 0.
                    TimeSpan songLength = lengthParts.Length == 3 ? new TimeSpan(Convert.ToInt32(lengthParts[0]), Convert.ToInt32(lengthParts[1]), Convert.ToInt32(lengthParts[2])) : TimeSpan.Zero;

                    lstPartyMode.Items[i].SubItems[6].Text = startTime.ToString("HH:mm:ss");

                    // Only hours, minutes and seconds are shown, so a wait of a day or more loses
                    // its day count.
                    TimeSpan timeToStart = startTime - System.DateTime.Now;
                    lstPartyMode.Items[i].SubItems[7].Text = timeToStart.Hours.ToString("00") + ":" + timeToStart.Minutes.ToString("00") + ":" + timeToStart.Seconds.ToString("00");

                    startTime = startTime.Add(songLength);
                    if ((this._FadeMode == cFMODDisplayWaveForm.enCrossFade.SilenceFadeOutIn) || this._FadeMode == cFMODDisplayWaveForm.enCrossFade.FadeOutIn)
                    {
                        // GetFadeTime(true) is taken as whole seconds, so each following track is
                        // scheduled to start that much before the previous one ends.
                        startTime = startTime.Subtract(new TimeSpan(0, 0, GetFadeTime(true)));
                    }
                }
                else
                {
                    lengthParts = lstPartyMode.Items[i].SubItems[5].Text.Split(':');
                    TimeSpan len = GetSongLength();
                    TimeSpan pos = GetSongPos();

                    // Remaining time of the playing track. Every queued start is counted from this
                    // point.
                    startTime = System.DateTime.Now.Add(len - pos);
                    if ((this._FadeMode == cFMODDisplayWaveForm.enCrossFade.SilenceFadeOutIn) || this._FadeMode == cFMODDisplayWaveForm.enCrossFade.FadeOutIn)
                    {
                        startTime = startTime.Subtract(new TimeSpan(0, 0, GetFadeTime(true)));
                    }
                    // The cell is written only when it changes, rather than on every tick.
                    if (lstPartyMode.Items[i].SubItems[6].Text != "Playing")
                    {
                        lstPartyMode.Items[i].SubItems[6].Text = "Playing";
                    }
                }
            }
            lstPartyMode.EndUpdate();
        }

        private void tmrPartyMode_Tick(object sender, EventArgs e)
        {
            // Recomputing on every tick keeps the countdowns moving with the clock.
            UpdatePartyTimes();
        }

        private void mnuChangePassword_Click(object sender, EventArgs e)
        {
            frmPassword f = new frmPassword();
            f.ShowDialog(this);
            f.Dispose(); f = null;
        }

        private void cmdPartyMode_Click(object sender, EventArgs e)
        {
            this.TopMost = false;
            bool toggle = false;
            // With no password set, party mode toggles at once. Otherwise only an OK from the
            // password dialog lets the toggle through.
            if (Settings.Password.Length > 0)
            {
                frmAskPassword frmAP = new frmAskPassword();
                frmAP.PasswordToAsk = Settings.Password;
                frmAP.ShowDialog(this);
                toggle = (frmAP.DialogResult == DialogResult.OK);
                frmAP.Dispose();
                if (!toggle)
                {
                    return;
                }
            }
            Settings.PartyMode = !Settings.PartyMode;
            // Applies the new party-mode state to the form after the flag has flipped.
            SetPartymodeStyle();
        }

        private void cmdPartyMode_MouseUp(object sender, MouseEventArgs e)
        {
            if (!Settings.PartyMode) //do not allow actions if no partymode active!
            {
                return;
            }
            // A right click in party mode asks for the same password under a master-mode title. On
            // success MasterMode flips, and the Next and both seek buttons are enabled or disabled
            // to match the new value.
            if (e.Button == MouseButtons.Right)
            {
                frmAskPassword frmAP = new frmAskPassword();
                frmAP.PasswordToAsk = Settings.Password;
                frmAP.Text = "Master Mode - Key:";
                bool result = (frmAP.ShowDialog(this) == DialogResult.OK);
                frmAP.Dispose();
                if (result)
                {
                    //switch masterMode
                    Settings.MasterMode = !Settings.MasterMode;
                    if (Settings.MasterMode)
                    {
                        this.cmdNext.Enabled = true;
                        this.cmdSeekBackward.Enabled = true;
                        this.cmdSeekForward.Enabled = true;
                    }
                    else
                    {
                        this.cmdNext.Enabled = false;
                        this.cmdSeekBackward.Enabled = false;
                        this.cmdSeekForward.Enabled = false;
                    }
                }
            }
        }

        private void lstSystemFolders_DragEnter(System.Object sender, System.Windows.Forms.DragEventArgs e)
        {
            string[] folder = new string[] { };

            if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
            {
                folder = (string[])e.Data.GetData(DataFormats.FileDrop);
            }

            // Only a drop of exactly one path is accepted. Several paths, or data that is not a
            // file drop, get the no-drop effect.
            if (folder.Length == 1)
            {
                e.Effect = DragDropEffects.All;
            }
            else
                e.Effect = DragDropEffects.None;
        }

        private void lstSystemFolders_DragDrop(object sender, DragEventArgs e)
        {
            string Dir = "";
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
            ArrayList paths = new ArrayList();

            foreach (string path in files)
            {
                var fileInfo = new System.IO.FileInfo(path);

                // A dropped file stands for the folder that holds it; any other path, such as a
                // folder, is used as given. For example, a file inside folder D causes D to be
                // scanned.
                if (fileInfo.Exists)
                { Dir = fileInfo.DirectoryName; }
                else { Dir = fileInfo.FullName; }

                // paths collects the distinct folders for this scan only, while Settings.ScanPaths
                // keeps them for later scans. ArrayList.IndexOf compares strings case-sensitively.
                if (paths.IndexOf(Dir) < 0)
                {
                    paths.Add(Dir);
                }

                if (Settings.ScanPaths.IndexOf(Dir) < 0) //do not add existing path agian, don't want doubles.
                {
                    Settings.ScanPaths.Add(Dir);
                    Settings.ScanPathsEnabled.Add(true);
                }
                else
                {
                    // A folder that is already listed but unchecked is enabled again.
                    Settings.ScanPathsEnabled[Settings.ScanPaths.IndexOf(Dir)] = true;
                }
            }

            // Dropped folders are scanned recursively.
            DragDropScan(paths, true);
        }

        /// <summary>
        /// Runs a synchronous differential scan of Paths while the buttons in cmdPanel and the
        /// top-level menu items are disabled, then enables them again. Afterwards it refreshes the
        /// radio station track counts and the play mode. It then reloads the last playlist or the
        /// last folder, depending on PlayingFromPlaylist, and finally calls FindPlaying.
        /// </summary>
        private void DragDropScan(ArrayList Paths, Boolean Recursive)
        {
            foreach (Control ctl in this.cmdPanel.Controls)//disable buttons during scan
            {
                if (ctl is Button)
                {
                    ctl.Enabled = false;
                }
            }
            foreach (ToolStripMenuItem itm in this.MainMenu.Items)
            {
                itm.Enabled = false;
            }
            ScanFolders(cFileSystem.ScanModes.smFilesDifferential, Paths, Recursive, false);

            foreach (Control ctl in this.cmdPanel.Controls) //re-enable buttons after the scan
            {
                if (ctl is Button)
                {
                    ctl.Enabled = true;
                }
            }            
            foreach (ToolStripMenuItem itm in this.MainMenu.Items)
            {
                itm.Enabled = true;
            }
            StartUpdateRadioStationTrackCount(true);
            ShowPlayMode();
            if (Settings.PlayingFromPlaylist)
            {
                LoadSelectedPlaylist(Settings.LastPlaylistID);
            }
            else
            {
                LoadSelectedFolder(Settings.LastFolderID);
            }
            FindPlaying();
        }

        /// <summary>
        /// Exports the selected playlist; it needs exactly one selected row. Yes copies the
        /// playlist's files into a chosen folder and writes filelist.ujl there. No writes only a
        /// .ujl at a chosen path, naming each file with its database size. Cancel, or cancelling
        /// either file dialog, does nothing.
        /// </summary>
        private void GenerateImportFileForSelectedPlaylist()
        {
            if (lstPlayLists.SelectedItems.Count != 1)
            {
                return;
            }

            cFileSystem fs;
            ArrayList sFiles;
            cPlaylist selPlayList;
            int curfile = 0; //for progress
            int plId = -1;
            string destFile = "";
            int fileSize = 0;
            DialogResult dlgRes;
            string saveFile = "";
            bool outFolder = false;

            dlgRes = MessageBox.Show("Export files as well?", "Export Playlist Files?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            if (dlgRes == DialogResult.Cancel)
            {
                return;
            }
            else if (dlgRes == DialogResult.Yes)
            { outFolder = true; }

            if (outFolder)
            {
                FolderBrowserDialog f = new FolderBrowserDialog();
                f.SelectedPath = LastExportFolder;
                dlgRes = f.ShowDialog();
                if (dlgRes == DialogResult.OK)
                {
                    LastExportFolder = f.SelectedPath;
                }
                else { return; }
            }
            else
            {
                SaveFileDialog saveFD = new SaveFileDialog();
                saveFD.OverwritePrompt = true;
                saveFD.CheckPathExists = true;
                saveFD.Filter = "UJ Playlist (*.ujl)|*.ujl";
                saveFD.InitialDirectory = LastExportFolder;
                dlgRes = saveFD.ShowDialog();
                if (dlgRes == DialogResult.OK)
                {
                    saveFile = saveFD.FileName;
                }
                else { return; }
            }


            if (outFolder)
            {
                // Only the folder's top-level files are listed and, after confirmation, deleted;
                // subfolders are left alone. Any failure while listing or deleting ends the export
                // before anything is copied.
                var exportDir = new System.IO.DirectoryInfo(LastExportFolder);
                try
                {
                    var outFiles = exportDir.GetFiles();
                    if (outFiles.Length > 0)
                    {
                        if (MessageBox.Show("The selected folder '" + exportDir.FullName + "' is not empty!\n\nExisting files will be overwritten!\n\nContinue?", "Overwrite?", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                        { return; }
                        else
                        {
                            foreach (System.IO.FileInfo fi in outFiles)
                            {
                                fi.Delete();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            sFiles = new ArrayList();
            fs = new cFileSystem(false);
            Cursor = Cursors.WaitCursor;
            Application.DoEvents();

            // The selected row's Tag is the playlist id. Files come back in SortID order, which is
            // the order written to the .ujl.
            plId = (int)lstPlayLists.SelectedItems[0].Tag;

            cFolder folder = new cFolder("", 0, 0, 0, "");

            List<cFile> files = folder.GetDBPlaylistFiles(plId, "SortID", Con);
            frmCopyFile f2;
            if (outFolder)
            {
                f2 = new frmCopyFile();
                f2.lbCaption.Text = "Copying files...";
                f2.lbCurProgress.Text = "...";
                f2.lbOverallProgress.Text = "...";
                f2.Show(this);
                foreach (cFile f in files)
                {
                    curfile += 1;
                    f2.lbOverallProgress.Text = curfile.ToString() + " / " + files.Count.ToString();
                    f2.ProgressBar2(curfile, files.Count);
                    Application.DoEvents();
                    // The check is by file name. A name already recorded is added again without a
                    // second copy, so two tracks with the same name share one exported file.
                    if (sFiles.IndexOf(f.FileName) < 0)
                    {
                        // CopyFileTo returns the written path through destFile, and that file name
                        // is what gets recorded. A false return or an abort stops the loop, which
                        // leaves the remaining tracks out.
                        if (!CopyFileTo(System.IO.Path.Combine(f.FolderPath, f.FileName), LastExportFolder, m_FileCopy_BufferSize, ref f2, true, ref destFile))
                            break;

                        if (f2.Aborted)
                        {
                            break;
                        }
                        sFiles.Add(System.IO.Path.GetFileName(destFile));
                    }
                    else
                        sFiles.Add(f.FileName);
                }
                f2.Close();
                f2.Dispose();
                f2 = null;
            }

            System.IO.Stream oStream = null;
            System.IO.BinaryWriter oBWriter = null;

            try
            {
                selPlayList = fs.GetPlaylist((int)lstPlayLists.SelectedItems[0].Tag, Con);
                if (outFolder)
                {
                    oStream = System.IO.File.Open(System.IO.Path.Combine(LastExportFolder, "filelist.ujl"), System.IO.FileMode.Create);
                    oBWriter = new System.IO.BinaryWriter(oStream);
                    // Layout: the playlist name with square brackets removed, an Int32 count, then
                    // for each track a name string and an Int32 size. Strings use BinaryWriter's
                    // length-prefixed form. ImportPlaylist reads these fields back in the same
                    // order, so the two must change together.
                    oBWriter.Write(selPlayList.PlaylistName.Replace("[", "").Replace("]", ""));
                    // The count is of the names actually recorded, so an export that stopped early
                    // still writes a count that matches its entries.
                    oBWriter.Write(sFiles.Count);
                    for (int i = 0; i < sFiles.Count; i++)
                    {
                        oBWriter.Write(sFiles[i].ToString());
                        // In folder mode each size is read from the exported file on disk. In
                        // file-only mode it comes from the database's DataSize instead.
                        fileSize = (int)new System.IO.FileInfo(System.IO.Path.Combine(LastExportFolder, (string)sFiles[i])).Length;
                        oBWriter.Write(fileSize);
                    }
                }
                else
                {
                    oStream = System.IO.File.Open(saveFile, System.IO.FileMode.Create);
                    oBWriter = new System.IO.BinaryWriter(oStream);
                    oBWriter.Write(selPlayList.PlaylistName.Replace("[", "").Replace("]", ""));
                    oBWriter.Write(files.Count);
                    for (int i = 0; i < files.Count; i++)
                    {
                        oBWriter.Write(files[i].FileName);
                        oBWriter.Write((int)files[i].Attributes.DataSize);
                    }
                }
                
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // This return skips the cursor reset at the end, so the reset is done here. The
                // finally block still closes the writer and the stream.
                Cursor = Cursors.Default;
                return;
            }
            finally
            {
                if (oBWriter!=null)
                {
                    oBWriter.Close();
                }
                if (oStream != null)
                {
                    oStream.Close();
                }
            }
            // A copy that was aborted or stopped leaves files out of sFiles: no success is shown.
            if (!outFolder || sFiles.Count == files.Count)
            {
                MessageBox.Show("Playlist successfully exported.", "Export successfully", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            Cursor = Cursors.Default;
        }

        private void mnuPlaylistGenerateImportFile_Click(object sender, EventArgs e)
        {
            GenerateImportFileForSelectedPlaylist();
        }

        /// <summary>
        /// Reads a .ujl file and builds a new playlist from it. Each listed track is expected in
        /// the same folder as the .ujl file. Tracks whose name and size are already in the database
        /// can be remapped to those entries. Otherwise the folder is scanned, without subfolders,
        /// before AddTracksToNewPlaylist runs.
        /// </summary>
        private void ImportPlaylist()
        {
            System.IO.Stream oStream = null;
            System.IO.BinaryReader oBReader = null;
            ArrayList files, Exists, sizes;
            string plName = "";
            int nofiles = 0;
            string fName = "";
            int fSize = 0;
            DialogResult dlgRes;
            OpenFileDialog openFD = new OpenFileDialog();
            openFD.InitialDirectory = LastImportFolder;
            openFD.CheckPathExists = true;
            openFD.Filter = "UJ Playlist (*.ujl)|*.ujl";
            dlgRes = openFD.ShowDialog();
            if (dlgRes != DialogResult.OK)
            {
                return;
            }

            // This folder becomes the base path of every entry and is also the folder scanned when
            // no remap happens.
            LastImportFolder = System.IO.Path.GetDirectoryName(openFD.FileName);

            files = new System.Collections.ArrayList();
            Exists = new System.Collections.ArrayList();
            sizes = new System.Collections.ArrayList();

            try
            {
                oStream = System.IO.File.Open(openFD.FileName, System.IO.FileMode.Open);
                oBReader = new System.IO.BinaryReader(oStream);
                // Fields are read in the order GenerateImportFileForSelectedPlaylist writes them.
                // A short or malformed file throws, which shows the message and ends the import
                // with nothing added. A negative count reads no entries.
                plName = oBReader.ReadString();
                nofiles = oBReader.ReadInt32();
                for (int i = 0; i < nofiles; i++)
                {
                    fName = oBReader.ReadString();
                    files.Add(System.IO.Path.Combine(LastImportFolder, fName));
                    fSize = oBReader.ReadInt32();
                    sizes.Add(fSize);
                    Exists.Add(false);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                if (oBReader != null)
                {
                    oBReader.Close();
                }
                if (oStream != null)
                {
                    oStream.Close();
                }
            }


            cFileSystem fs = new cFileSystem();
                        for (int i = 0; i < files.Count; i++)
            {
                // The lookup uses the bare file name plus the size, so a file with the same name
                // but a different size does not match.
                if (fs.FileExistsInDB(System.IO.Path.GetFileName((string)files[i]), (int)sizes[i], Con))
                {
                    Exists[i] = true;
                }
            }
            bool isRemap = false;
            int existCount = 0;
            for (int i = 0; i < Exists.Count; i++)
            {
                if ((bool)Exists[i])
                {
                    isRemap = true;
                    existCount += 1;
                }
            }

            if (isRemap)
            {
                // Declining the remap falls through to the folder scan below.
                if (MessageBox.Show(existCount.ToString() + " of " + nofiles.ToString() + " files was fond in your database. Do you want to remap these tracks to the existing files for this playlist? If not, files may not be shown in the playlist.", "Remap files in playlist?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    isRemap = false;
                }
            }

            if (isRemap)
            {
                for (int i = 0; i < files.Count; i++)
                {
                    if ((bool)Exists[i])
                    {
                        // A remapped entry's path is replaced by the string GetDBFile returns, so
                        // the list passed on can mix those strings with full paths. If that string
                        // is empty: Yes stops remapping and scans the folder (entries already
                        // replaced stay replaced), No keeps this entry's path and goes on, and
                        // Cancel ends the import.
                        string fId = fs.GetDBFile(System.IO.Path.GetFileName((string)files[i]), (int)sizes[i], Con);
                        if (fId.Length == 0)
                        {
                            dlgRes = MessageBox.Show("An error has occoured in the remapping - Do you want to import the folder and map to it instead?", "Error in re-map", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                            if (dlgRes == DialogResult.Yes)
                            {
                                isRemap = false;
                                break;
                            }
                            else if (dlgRes == DialogResult.Cancel)
                            {
                                return;
                            }
                        }
                        else
                        {
                            files[i] = fId;
                        }
                    }
                }
            }

            if (!isRemap)
            {
                ArrayList paths = new ArrayList();

                paths.Add(LastImportFolder);

                // Only the import folder itself is scanned, not its subfolders.
                DragDropScan(paths, false);
            }
            AddTracksToNewPlaylist(plName, files, true);

            MessageBox.Show("Playlist '" + plName + "' successfully imported.", "Import Playlist", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void importPlaylistToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ImportPlaylist();
        }

        private void frmMain_Paint(object sender, PaintEventArgs e)
        {
            if (Settings.PartyMode)
            {
            }
        }

        private void editHotkeysToolStripMenuItem_Click(object sender, EventArgs e)
        {

            frmHotkeyDefine frmHD = null;
            try
            {
                frmHD = new frmHotkeyDefine();
                // Registered hotkeys are cleared before the dialog opens. RegisterHotkeys runs
                // after it whether the dialog was confirmed or cancelled.
                HotKeys.Clear();
                frmHD.ShowDialog(this);
                this.RegisterHotkeys();
            }
            catch (Exception ex)
            {
                cErrorHandler.ShowError(ex, "UJ.frmMain::defineHotkeysToolStripMenuItem_Click()");
            }
            finally
            {
                frmHD.Dispose();
            }
        }

        private void SysTray_BalloonTipClicked(object sender, System.EventArgs e)
        {
            this.RestoreFromTray();
        }
        private void ShowTrayTrackInfo(string TrackInfo)
        {
            SysTray.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            SysTray.BalloonTipTitle = "Universal JukeBox Now Playing:";
            SysTray.BalloonTipText = TrackInfo;
            // Removing the handler before adding it keeps exactly one attached, however often this
            // runs. Removing a handler that is not attached does nothing.
            SysTray.BalloonTipClicked -= new System.EventHandler(SysTray_BalloonTipClicked);
            SysTray.BalloonTipClicked += new System.EventHandler(SysTray_BalloonTipClicked);
            // The timeout is given in milliseconds.
            SysTray.ShowBalloonTip(1000);
        }

        private void ShowLotusWaveformDone()
        {
            try
            {
                // When called from another thread it re-invokes itself on the UI thread and
                // returns. Any exception is swallowed.
                if (this.PosPanel.InvokeRequired)
                {
                    MethodInvoker mi = delegate() { ShowLotusWaveformDone(); };
                    this.Invoke(mi);
                    return;
                }
                else
                {
                    System.Drawing.Point sp = this.PosPanel.PointToScreen(new System.Drawing.Point(this.PosPanel.Width / 2, this.PosPanel.Height / 2));
                }
            }
            catch (Exception)
            {
            }
        }

        private void mnuShowPopupWhenMinimized_Click(object sender, EventArgs e)
        {
            mnuShowPopupWhenMinimized.Checked = !mnuShowPopupWhenMinimized.Checked;
        }

        private void rescanThisFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.lstSystemFolders.SelectedItems.Count == 1)
                {
                    // Column 3 of the folder list holds the folder path. The rescan does not
                    // descend into subfolders.
                    string tmpDir = this.lstSystemFolders.SelectedItems[0].SubItems[3].Text;
                    ArrayList paths = new ArrayList();
                    paths.Add(tmpDir);

                    DragDropScan(paths, false);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Lays out from right to left, starting at picChannelA, with 6-pixel gaps. The order is:
        /// spectrum, then the right and left VU meters 1 pixel apart, then ex_vuPanel and
        /// radioPanel. Finally it stretches the five LCD labels to end 6 pixels before ex_vuPanel.
        /// Example: picChannelA at 600, a spectrum 100 wide and VU meters 20 wide put the spectrum
        /// at 494, the right VU at 468, the left VU at 447 and the panels' right edge at 441.
        /// </summary>
        private void AdjustVuAndSpectrumPositions()
        {
            this.picSpectrum.Visible = Settings.EnableSpectrum;
            this.picVuL.Visible = Settings.EnableVuMeters;
            this.picVuR.Visible = Settings.EnableVuMeters;
            int posDiv = 6; //horz space between items
            int curPosX = this.picChannelA.Left - posDiv;
            if (Settings.EnableSpectrum)
            {
                this.picSpectrum.Left = curPosX - this.picSpectrum.Width;
                curPosX = this.picSpectrum.Left - posDiv;
            }

            if (Settings.EnableVuMeters)
            {
                this.picVuR.Left = curPosX - this.picVuR.Width;
                this.picVuL.Left = this.picVuR.Left - this.picVuL.Width - 1;
                curPosX = this.picVuL.Left - posDiv;
            }
            this.ex_vuPanel.Left = curPosX - this.ex_vuPanel.Width;
            this.radioPanel.Left = curPosX - this.radioPanel.Width;
            this.lcd1.Width = this.ex_vuPanel.Left - posDiv - this.lcd1.Left;
            this.lcd2.Width = this.ex_vuPanel.Left - posDiv - this.lcd2.Left;
            this.lcd3.Width = this.ex_vuPanel.Left - posDiv - this.lcd3.Left;
            this.lcd4.Width = this.ex_vuPanel.Left - posDiv - this.lcd4.Left;
            this.lcd5.Width = this.ex_vuPanel.Left - posDiv - this.lcd5.Left;
        }

        private void enableSpectrumToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.enableSpectrumToolStripMenuItem.Checked = !this.enableSpectrumToolStripMenuItem.Checked;
            Settings.EnableSpectrum = this.enableSpectrumToolStripMenuItem.Checked;
            AdjustVuAndSpectrumPositions();
        }

        private void enableVuMetersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.enableVuMetersToolStripMenuItem.Checked = !this.enableVuMetersToolStripMenuItem.Checked;
            Settings.EnableVuMeters = this.enableVuMetersToolStripMenuItem.Checked;
            AdjustVuAndSpectrumPositions();
        }

        private void showWavePressureVisualizationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.showWavePressureVisualizationToolStripMenuItem.Checked = !this.showWavePressureVisualizationToolStripMenuItem.Checked;
            // The flag is stored as the text "True" or "False", then the waveform display is
            // checked again.
            Settings.CustomProperties["showWavePressure", true, true.ToString()].Value = this.showWavePressureVisualizationToolStripMenuItem.Checked.ToString();
            CheckAndUpdateWaveForm();
        }

        private void autoSaveWaveformsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.autoSaveWaveformsToolStripMenuItem.Checked = !this.autoSaveWaveformsToolStripMenuItem.Checked;
            Settings.CustomProperties["AutoSaveWaveforms", true, true.ToString()].Value = this.autoSaveWaveformsToolStripMenuItem.Checked.ToString();
            // Turning saving on writes the current track's waveform at once, provided a waveform
            // image is loaded.
            if ((this.autoSaveWaveformsToolStripMenuItem.Checked) && (_WaveFormImage != null))
            {
                this._WaveForm.SaveWaveForm(Settings.LastFilePath, false);
            }
        }

        private void autoGenerateWaveformToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.autoGenerateWaveformToolStripMenuItem.Checked = !this.autoGenerateWaveformToolStripMenuItem.Checked;
            Settings.CustomProperties["AutoGenerateWaveform", true, true.ToString()].Value = this.autoGenerateWaveformToolStripMenuItem.Checked.ToString();
            if (this.autoGenerateWaveformToolStripMenuItem.Checked)
            {
                LoadWaveForm(false);
            }
            else
            {
                this._TrackEndSilence = 0;
            }
        }

        private void forceReGenerateWaveFormToolStripMenuItem_Click(object sender, EventArgs e)
        {
            cWaveFormTools w = new cWaveFormTools();
            string fileMsg = "";
            // The displayed waveform is cleared only after the UWF file for the current track has
            // been removed. On failure, fileMsg carries the detail that is shown.
            if (!w.RemoveUWF(Settings.LastFilePath, ref fileMsg))
            {
                MessageBox.Show("Unable to remove UWF file.\n\n" + fileMsg, "Error!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            ClearWaveForm();
        }

        private void mnuWaveFormQuality_Click(object sender, EventArgs e)
        {
            frmWaveFormQuality f = new frmWaveFormQuality();
            f.wfQ.Value = (Decimal)Settings.WaveFormQuality;
            bool reScan = false;

            f.ShowDialog();

            if (f.DialogResult == DialogResult.OK)
            {
                // The dialog holds a decimal. The waveform is reloaded only when the converted
                // value differs from the stored quality.
                reScan = !(Settings.WaveFormQuality == (double)f.wfQ.Value);
                Settings.WaveFormQuality = (double)f.wfQ.Value;

                if (reScan)
                {
                    LoadWaveForm(false);
                }
            }
        }

        private void generateWaveformsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (lstPlayLists.SelectedItems.Count != 1)
            {
                return;
            }

            // The selected playlist's files, in SortID order, go to the generator dialog along
            // with Settings by reference and the current color scheme. An empty list stops here
            // with a warning.
            int plId = (int)lstPlayLists.SelectedItems[0].Tag;
            cFolder folder = new cFolder("", 0, 0, 0, "");
            List<cFile> files = folder.GetDBPlaylistFiles(plId, "SortID", Con);
            if (files.Count == 0)
            {
                MessageBox.Show("No files in list!", "No files", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            frmWaveformGenerator f = new frmWaveformGenerator(files, ref this.Settings, ColorSchemes[Settings.ColorSchemeIndex]);
            f.ShowDialog();
        }

        private void propertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                for (int i = 0; i < lstFiles.SelectedItems.Count; i++)
                {
                    // Column 12 of the file list holds the full path. One properties window opens
                    // for each selected row.
                    ShowFileProperties(lstFiles.SelectedItems[i].SubItems[12].Text);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void ShowFileProperties(string FilePath)
        {
            // The shell's "properties" verb needs the INVOKEIDLIST mask. cbSize must be set to the
            // structure's size before ShellExecuteEx reads the structure.
            XtractPro.Files.SHELLEXECUTEINFO info = new XtractPro.Files.SHELLEXECUTEINFO();
            info.cbSize = System.Runtime.InteropServices.Marshal.SizeOf(info);
            info.lpVerb = "properties";
            info.fMask = (int)XtractPro.Files.SEE_MASK.INVOKEIDLIST;
            info.nShow = (int)XtractPro.Files.SW.SHOWNORMAL;
            info.lpFile = FilePath;
            XtractPro.Files.Win32.ShellExecuteEx(info);
        }

        private void propertiesToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.lstSystemFolders.SelectedItems.Count == 1)
                {
                    ShowFileProperties(this.lstSystemFolders.SelectedItems[0].SubItems[3].Text);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void mnuSystemCopyToFolderOpen_Click(object sender, EventArgs e)
        {
            this.OpenFileInExplorer(Settings.CopyToFolder, true);
        }

        private void mnuCopyToFolderOpen_Click(object sender, EventArgs e)
        {
            this.OpenFileInExplorer(Settings.CopyToFolder, true);
        }

        private void tmrlbVolumeRemove_Tick(object sender, EventArgs e)
        {
            // Acts as a one-shot timer: it disables itself and hides the volume label.
            tmrlbVolumeRemove.Enabled = false;
            lbVolumeInfo.Visible = false;
        }
        /// <summary>
        /// Runs on release after a hold action has fired. Whichever button it was, both seek timers
        /// stop.
        /// </summary>
        private void LCD_BUTTON_UP_DELAY(int bit)
        {
            tmrSeekBackward.Enabled = false;
            tmrSeekForward.Enabled = false;
        }
        /// <summary>
        /// Runs once when a button has been held for LCD_BUTTON_DOWN_DELAY_SEC. MIDDLE starts
        /// seeking forward and ALLTOP seeking backward; both continue until release. LEFT adds the
        /// playing track to the default playlist, and other masks do nothing.
        /// </summary>
        private void LCD_BUTTON_DOWN_DELAY(int bit)
        {
            switch (bit)
            {
                case 8:    // MIDDLE
                    {
                        // activate seek_forward
                        tmrSeekForward.Enabled = true;
                        break;
                    }
                case 4:    // ALLTOP
                    {
                        tmrSeekBackward.Enabled = true;
                        break;
                    }
                case 1:    // LEFT
                    {
                        AddPlayingTrackToDefaultPlaylist();
                        break;
                    }
            }
        }
        private void LCD_BUTTON_DOWN(int bit)
        {
        }
        /// <summary>
        /// Short-press actions, run on release when no hold action fired. Values are bit masks, so
        /// 12 is MIDDLE+ALLTOP and 3 is LEFT+RIGHT. Single presses redraw the LCD right away.
        /// </summary>
        private void LCD_BUTTON_UP(int bit)
        {
            switch (bit)
            {
                case 1:    // LEFT
                    {
                        // Stop
                        this.stopButton_Click(null, null);
                        DrawLCD();
                        break;
                    }
                case 2:    // RIGHT
                    {
                        // PAUSE/PLAY
                        this.pauseButton_Click(null, null);
                        DrawLCD();
                        break;
                    }
                case 4:    // ALLTOP
                    {
                        // BACK
                        this.cmdPrev_Click(null, null);
                        DrawLCD();
                        break;
                    }
                case 8:    // MIDDLE
                    {
                        // FORWARD
                        this.cmdNext_Click(null, null);
                        DrawLCD();
                        break;
                    }
                case 12:   // MIDDLE + ALLTOP
                    {
                        NextList();
                        PlayNextTrack();
                        break;
                    }
                case 3:    // LEFT + RIGHT
                    {
                        PreviousList();
                        PlayNextTrack();
                        break;
                    }
                case 5:  // ALLTOP + LEFT
                case 6:  // ALLTOP + RIGHT
                case 7:  // ALLTOP + MIDDLE + RIGHT
                    {
                        break;
                    }
            }
        }
        /// <summary>
        /// Redraws the LCD, then polls the soft-button mask on each tick. It turns changes in the
        /// mask into press, hold and release events, using the LCD_BUTTON_* fields to carry state
        /// between ticks.
        /// </summary>
        private void tmrG15draw_Tick(object sender, System.EventArgs e)
        {
            if (LCD != null)
            {
                this.DrawLCD();

                int bit = LCD.GetSoftButtons();
                // After a combination, any tick with a button still down returns here, so partial
                // releases are ignored until every button is up. Example: MIDDLE and ALLTOP give
                // 12 and set IsDOUBLE. Releasing ALLTOP first gives 8, which returns. The full
                // release gives 0, which clears IsDOUBLE and fires LCD_BUTTON_UP(12).
                if (bit != 0 & LCD_BUTTON_IsDOUBLE)
                {
                    return;
                }
                switch (bit)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 4:
                    case 8:
                        {
                            LCD_BUTTON_IsDOUBLE = false;
                            break;
                        }
                    default:
                        {
                            LCD_BUTTON_IsDOUBLE = true;
                            break;
                        }
                }
                if (bit != 0)
                {
                    // A press is recorded only when the mask changes, so holding a button does not
                    // repeat LCD_BUTTON_DOWN or restart the hold timer.
                    if (LCD_BUTTON_LAST != bit)
                    {
                        LCD_BUTTON_LAST = bit;
                        LCD_BUTTON_IsDOWN = true;
                        LCD_BUTTON_DOWN_TIMER = System.DateTime.Now;
                        LCD_BUTTON_DOWN(bit);
                    }
                }
                else if (LCD_BUTTON_LAST != 0)
                {
                    int BUTTON = LCD_BUTTON_LAST;
                    LCD_BUTTON_LAST = 0;
                    LCD_BUTTON_DOWN_TIMER = System.DateTime.Now;
                    LCD_BUTTON_IsDOWN = false;
                    // If a hold action already ran for this press, release goes to the delay
                    // handler instead. A long press therefore never also fires the short-press
                    // action.
                    if (LCD_BUTTON_DOWN_IN_DELAY)
                    {
                        LCD_BUTTON_DOWN_IN_DELAY = false;
                        LCD_BUTTON_UP_DELAY(BUTTON);
                    }
                    else
                    {
                        LCD_BUTTON_UP(BUTTON);
                    }
                }
                if ((LCD_BUTTON_IsDOWN))
                {
                    // The hold action fires at most once per press, because IN_DELAY stays set
                    // until release. For example, holding MIDDLE past the delay starts the forward
                    // seek timer once, and releasing it stops the timer.
                    if ((System.DateTime.Now - LCD_BUTTON_DOWN_TIMER).TotalSeconds >= LCD_BUTTON_DOWN_DELAY_SEC & !LCD_BUTTON_DOWN_IN_DELAY)
                    {
                        LCD_BUTTON_DOWN_IN_DELAY = true;
                        LCD_BUTTON_DOWN_DELAY(bit);
                    }
                }
            }
        }
    }
}
