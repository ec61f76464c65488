/*
 * Handles the main form's radio-station menu, seek-bar waveform, color-scheme choice, two-channel
 * cross fader and party-mode layout. Stations live in _RadioStations and are picked through menu
 * items whose Tag holds a station index or one of the sentinels -2 and -1;
 * Settings.RadioStationIndex keeps the current station, and -1 means the radio is off. The
 * waveform object sits in _WaveForm and is drawn into _WaveFormImage, which LoadWaveForm and
 * ClearWaveForm dispose and the size and fade-mode handlers redraw. Two FMOD channel and sound
 * slots cross-fade: one timer raises the primary slot while a second lowers the other slot and
 * then releases it, with the step size taken from GetFadeTime. Party mode saves the form and panel
 * layout before going full screen and puts it back when it is turned off.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Data.Common;
using FMOD;
using GDSImageUtilities;
using GraphicLCD;
using HW.Controls;
using UJ.Helpers;
using lgLCDNETWrapper;
using ujConfig;
using vbAccelerator.Components.HotKey;

namespace PRINODOR
{
    public partial class frmMain : HotKeyForm
    {
// ==============================================================================================
// MENU EVENT PROCEDURES
// ==============================================================================================

        private void EditRadioStations()
        {
            frmRadioSchemes F = new frmRadioSchemes();

            // The list is created on first use so the dialog edits the same list instance the form
            // keeps; changes made in the dialog show up in _RadioStations directly.
            if (_RadioStations == null)
            {
                _RadioStations = new List<cRadioStation>();
            }

            F.RadioStations = _RadioStations;
            // Only on OK are the track counts refreshed, silently on a worker thread, and
            // StartRadio(false) refreshes the logo and play mode for the current station without
            // starting playback.
            if (F.ShowDialog(this) == DialogResult.OK) 
            {
                StartUpdateRadioStationTrackCount(true);

                StartRadio(false);
            }

            // The dialog is disposed whether or not it returned OK.
            F.Dispose();
        }

        private void UpdateRadioStationTrackCountInBackground()
        {
            // A new worker is created and subscribed on every call, and the field is replaced each
            // time; the worker runs DoWork once and is not reused.
            RadioStationBackgroundUpdater = new System.ComponentModel.BackgroundWorker();
            RadioStationBackgroundUpdater.DoWork += new System.ComponentModel.DoWorkEventHandler(RadioStationBackgroundUpdater_DoWork);
            RadioStationBackgroundUpdater.RunWorkerAsync();
        }

        void RadioStationBackgroundUpdater_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // DoWork runs off the UI thread, so it only writes NumberOfTracks and touches no
            // control; a null list means there is nothing to count.
            if (_RadioStations == null)
            {
                return;
            }

            try
            {
                cFileSystem FS = new cFileSystem();

                // Any exception ends the loop and is swallowed, so stations after the failing one
                // keep their previous NumberOfTracks.
                for (int i = 0; i < _RadioStations.Count; i++)
                {
                    _RadioStations[i].NumberOfTracks = FS.GetRandomTracksCount(_RadioStations[i], Con);
                }
            
            }
            catch (Exception)
            {
            }

        }

        private void StartUpdateRadioStationTrackCount(bool SilentMode)
        {
            // True counts in the background with no window; false shows the progress window and
            // blocks until every station is counted.
            if (SilentMode)
            {
                UpdateRadioStationTrackCountInBackground();
            }
            else
            {
                UpdateRadioStationTrackCount();
            }
        }

        private void UpdateRadioStationTrackCount()
        {
            frmRadioCount F = null;

            if (_RadioStations == null)
            {
                return;
            }

            try
            {
                cFileSystem FS = new cFileSystem();

                // The progress window is shown modeless and Application.DoEvents keeps it painted,
                // because the counting loop runs on the UI thread.
                F = new frmRadioCount();
                // Maximum equals the station count and Value is set to i + 1, so the bar is full
                // while the last station is counted; with 3 stations it reads 1, 2, 3.
                F.progressBar1.Maximum = _RadioStations.Count;
                F.Show(this);
                Application.DoEvents();

                for (int i = 0; i < _RadioStations.Count; i++)
                {
                    // Stations without a logo show the default radio picture instead.
                    if (_RadioStations[i].StationLogo == null)
                    {
                        F.picRadio.Image = Properties.Resources.radio_radio2;
                    }
                    else
                    {
                        F.picRadio.Image = _RadioStations[i].StationLogo;
                    }

                    F.lbTitle.Text = _RadioStations[i].StationName;

                    F.progressBar1.Value = i + 1;

                    Application.DoEvents();

                    _RadioStations[i].NumberOfTracks = FS.GetRandomTracksCount(_RadioStations[i], Con);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // The finally block closes and disposes the window even when counting fails, so it
                // never stays open; F is null only when an exception came before it was created.
                if (F != null)
                {
                    F.Close();
                    F.Dispose();
                }
            }
        }

        private void RadioClick(object sender, MouseEventArgs e)
        {
            // The Tag was set in mnuRadio_DropDownOpening: -2 opens the editor, -1 turns the radio
            // off, and any other value is an index into _RadioStations.
            int Index = (int)((ToolStripItem)sender).Tag;

            if (Index == -2)
            {
                EditRadioStations();
                return;
            }

            if (Index == -1)
            {
                TurnRadioOFF();
                return;
            }

            // Choosing a station leaves playlist playback before the station index is stored and
            // playback starts.
            Settings.PlayingFromPlaylist = false;

            Settings.RadioStationIndex = Index;
            StartRadio(true);
        }

        private void TurnRadioOFF()
        {
            // -1 is the "radio off" value that StartRadio and the Radio Off menu item test
            // against, and clearing _RandomRadioTracks drops the track pick kept for the old
            // station.
            Settings.RadioStationIndex = -1;
            _RandomRadioTracks = null;
            ShowPlayMode();
        }

        private void StartRadio(bool StartPlay)
        {
            try
            {
                // Only an index of 0 or more counts as a selected station; with -1 nothing is
                // shown and nothing plays.
                if (Settings.RadioStationIndex > -1)
                {
                    // The previous station's random track list is dropped so the next pick comes
                    // from the new station.
                    _RandomRadioTracks = null;

                    if (_RadioStations[Settings.RadioStationIndex].StationLogo != null)
                    {
                        picRadio.Image = _RadioStations[Settings.RadioStationIndex].StationLogo;
                    }
                    else
                    {
                        picRadio.Image = Properties.Resources.radio_radio2;
                    }
                    
                    ShowPlayMode();
                    Application.DoEvents();
                    
                    // With StartPlay false only the logo and play mode are refreshed, which is how
                    // EditRadioStations updates the display after editing.
                    if (StartPlay)
                    {
                        RandomListRandomTrack();
                    }
                }
            }
            catch (Exception)
            {
                // An index that no longer fits the list, or a null list, throws when indexed, and
                // the radio is then switched off rather than left pointing at a bad station.
                Settings.RadioStationIndex = -1;
            }
        }

        private void mnuRadio_DropDownOpening(object sender, EventArgs e)
        {
            // The menu is rebuilt from scratch every time it opens, so names and track counts
            // always reflect the current list.
            mnuRadio.DropDownItems.Clear();

            ToolStripItem TI;
            int i;

            // The fixed items carry the sentinel Tags that RadioClick checks: -2 for the editor
            // and -1 for turning the radio off.
            TI = mnuRadio.DropDownItems.Add("Edit Radio Stations...");
            TI.Tag = -2;
            TI.Image = Properties.Resources.edit_radio.ToBitmap();
            TI.MouseUp += new MouseEventHandler(RadioClick);

            // A "-" text makes the drop-down create a separator item.
            TI = mnuRadio.DropDownItems.Add("-");

            TI = mnuRadio.DropDownItems.Add("Radio Off");
            TI.Tag = -1;
            TI.Image = Properties.Resources.turn_off;
            // Radio Off is greyed out when no station is playing.
            TI.Enabled = Settings.RadioStationIndex > -1;
            TI.MouseUp += new MouseEventHandler(RadioClick);

            TI = mnuRadio.DropDownItems.Add("-");

            if (_RadioStations != null)
            {
                for (i = 0; i < _RadioStations.Count; i++)
                {
                    // A single "&" in a menu caption is taken as a mnemonic marker, so it is
                    // doubled to show literally; "Rock & Roll" becomes "Rock && Roll" and displays
                    // as typed.
                    TI = mnuRadio.DropDownItems.Add(_RadioStations[i].StationName.Replace("&", "&&") + " [" + _RadioStations[i].NumberOfTracks.ToString() +  " tracks]");

                    if (_RadioStations[i].StationLogo != null)
                    {
                        // Logos are scaled to a 16 by 16 menu icon and given a one-pixel dark
                        // border; the rectangle uses Width - 1 and Height - 1 so its right and
                        // bottom edges fall inside the bitmap.
                        Resizer img = new Resizer(_RadioStations[i].StationLogo);
                        TI.Image = img.GetBitmap(16, 16, true, System.Drawing.Drawing2D.SmoothingMode.None, System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear, System.Drawing.Drawing2D.CompositingQuality.HighSpeed, System.Drawing.Imaging.ImageFormat.Bmp, 100);
                        Graphics G = Graphics.FromImage(TI.Image);
                        G.DrawRectangle(SystemPens.ControlDarkDark, 0, 0, TI.Image.Width - 1, TI.Image.Height - 1);
                        G.Dispose();
                    }
                    else
                    {
                        Resizer img = new Resizer(Properties.Resources.radio_radio2);
                        TI.Image = img.GetBitmap(16, 16, true, System.Drawing.Drawing2D.SmoothingMode.None, System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear, System.Drawing.Drawing2D.CompositingQuality.HighSpeed, System.Drawing.Imaging.ImageFormat.Bmp, 100);
                    }
                    // The Tag is the station's list position, so RadioClick can index
                    // _RadioStations with it directly.
                    TI.Tag = i;
                    // MouseUp is used instead of Click, so RadioClick receives MouseEventArgs.
                    TI.MouseUp += new MouseEventHandler(RadioClick);
                }
            }
        }

        private void exportRadioStationsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmRadioImportExport F = new frmRadioImportExport();

            F.Text = "Export Radio Stations";
            F.cmdOK.Text = "Export";

            // The dialog is handed the live list; after OK, Checked[i] tells whether
            // F.RadioStations[i] is selected, index for index.
            F.RadioStations = _RadioStations;
            F.ShowDialog(this);

            if (F.DialogResult == DialogResult.OK)
            {
                List<cRadioStation> selectedStations = new List<cRadioStation>();

                // Selected stations are gathered before the save dialog opens, so only checked
                // ones get written.
                for (int i = 0; i < F.Checked.Length; i++)
                {
                    if (F.Checked[i]) selectedStations.Add(F.RadioStations[i]);
                }

                saveFileDialog1.OverwritePrompt = true;
                saveFileDialog1.Filter = "Radio Stations|*.ujr";
                saveFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

                DialogResult res = saveFileDialog1.ShowDialog();
                // Cancelling the save dialog disposes the selection dialog before returning.
                if (res != DialogResult.OK)
                {
                    F.Dispose();
                    return;
                }

                // The file is written only after the user confirms a file name in the save dialog.
                cRadioHelper.SaveRadioStations(selectedStations, saveFileDialog1.FileName);
            }
            F.Dispose();
        }

        private void importRadioStationsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FileDialog fd = new OpenFileDialog();
            fd.Filter = "Radio Stations|*.ujr";
            fd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            // Nothing is loaded and no dialog is created unless a file was chosen.
            DialogResult res = fd.ShowDialog();
            if (res != DialogResult.OK)
            {
                return;
            }
            
            frmRadioImportExport F = new frmRadioImportExport();

            F.Text = "Import Radio Stations";
            F.cmdOK.Text = "Import";

            // The loaded stations are shown in the selection dialog; only checked ones are added
            // to _RadioStations.
            F.RadioStations = cRadioHelper.LoadRadioStations(fd.FileName);
            F.ShowDialog(this);

            if (F.DialogResult == DialogResult.OK)
            {
                for (int i = 0; i < F.Checked.Length; i++)
                {
                    // EqualsCount is reset for each imported station and counts existing stations
                    // whose name matches without regard to case.
                    int EqualsCount = 0;

                    if (F.Checked[i])
                    {
                        for (int x = 0; x < _RadioStations.Count; x++)
                        {
                            if (_RadioStations[x].StationName.ToLower() == F.RadioStations[i].StationName.ToLower())
                            {
                                EqualsCount++;
                            }
                        }

                        // A name clash gets the count appended; importing "JAZZ" when "Jazz"
                        // already exists gives "JAZZ (1)".
                        if (EqualsCount > 0)
                        {
                            F.RadioStations[i].StationName += " (" + EqualsCount.ToString() + ")";
                        }

                        // Stations added here are already in _RadioStations when later imported
                        // names are compared.
                        _RadioStations.Add(F.RadioStations[i]);
                    }
                }
            }

            F.Dispose();
        }

// ==============================================================================================
// WAVEFORM
// ==============================================================================================

        private void PosPanel_SizeChanged(object sender, EventArgs e)
        {
            // The redraw is skipped while BW is busy, so resizing does not redraw while the worker
            // runs.
            if (!BW.IsBusy) CheckAndUpdateWaveForm();
        }

        private void CheckAndUpdateWaveForm()
        {
            try
            {
                // Nothing is drawn while the form is minimized or before a waveform exists.
                if (this.WindowState != FormWindowState.Minimized && _WaveForm != null)
                {
                    // A placeholder bitmap is made when the image is null so that old is never
                    // null when it is compared and disposed below.
                    if (_WaveFormImage == null)
                    {
                        _WaveFormImage = new Bitmap(PosPanel.Width, PosPanel.Height);
                    }

                    // The wait cursor shows during the redraw; the catch block also puts the
                    // default cursor back so a failed redraw does not leave it set.
                    this.Cursor = Cursors.WaitCursor;

                    // Redraw hands back the waveform's own buffer, so the replaced image is
                    // disposed only when it is a different bitmap.
                    Bitmap old = _WaveFormImage;
                    _WaveFormImage = _WaveForm.Redraw(ColorSchemes[Settings.ColorSchemeIndex].SeekBarWaveFormA, ColorSchemes[Settings.ColorSchemeIndex].SeekBarWaveFormB, PosPanel.Width, PosPanel.Height, ColorSchemes[Settings.ColorSchemeIndex].SeekBarBackgroundColor, showWavePressureVisualizationToolStripMenuItem.Checked);
                    if (old != _WaveFormImage) old.Dispose();
                    this.Cursor = Cursors.Default;
                }
            }
            catch (Exception)
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// When Only_UWF is true, nothing is computed from audio. With auto-save on, a saved
        /// waveform file is loaded, and if none exists _WaveForm ends as null.
        /// </summary>
        private void GenerateWaveForm(bool Only_UWF)
        {
            try
            {
                // A new waveform object is made and subscribed each time, so progress reports come
                // from this run only.
                _WaveForm = new cFMODDisplayWaveForm();

                _WaveForm.ReadingAudioData += new cFMODDisplayWaveForm.ReadingAudioDataHandler(_WaveForm_ReadingAudioData);

                Bitmap img;

                // A Bitmap cannot be built with zero width, so a panel narrower than one pixel
                // falls back to a 10-pixel-wide image of the same height.
                if (PosPanelSize.Width < 1)
                {
                    img = new System.Drawing.Bitmap(10, PosPanelSize.Height);
                }
                else
                {
                    img = new System.Drawing.Bitmap(PosPanelSize.Width, PosPanelSize.Height);
                }

                if (autoSaveWaveformsToolStripMenuItem.Checked)
                {
                    // With auto-save on, a saved waveform for the current file is tried first and
                    // only redrawn at the panel size, which avoids reading the audio again.
                    if (_WaveForm.LoadWaveForm(Settings.LastFilePath, Settings.WaveFormQuality))
                    {
                        if (_WaveForm != null)
                        {
                            img = _WaveForm.Redraw(ColorSchemes[Settings.ColorSchemeIndex].SeekBarWaveFormA, ColorSchemes[Settings.ColorSchemeIndex].SeekBarWaveFormB, img.Width, img.Height, ColorSchemes[Settings.ColorSchemeIndex].SeekBarBackgroundColor, showWavePressureVisualizationToolStripMenuItem.Checked);
                        }
                    }
                    else
                    {
                        // No saved waveform: it is computed from the audio unless Only_UWF is set,
                        // and a null image means computing failed, so the waveform is dropped.
                        if (!Only_UWF)
                        {
                            img = _WaveForm.DisplayWaveForm(img.Width, img.Height, Settings.LastFilePath, ColorSchemes[Settings.ColorSchemeIndex].SeekBarBackgroundColor, ColorSchemes[Settings.ColorSchemeIndex].SeekBarWaveFormA, ColorSchemes[Settings.ColorSchemeIndex].SeekBarWaveFormB, showWavePressureVisualizationToolStripMenuItem.Checked, Settings.WaveFormQuality, WF_PCT_CALLBACK);
                            if (img == null)
                            {
                                _WaveForm = null;
                            }
                        }
                        else
                        {
                            _WaveForm = null;
                            img = null;
                        }

                        // A freshly computed waveform is saved next to the file, so the next load
                        // of this track can take the saved path.
                        if (img != null && autoSaveWaveformsToolStripMenuItem.Checked)
                        {
                            _WaveForm.SaveWaveForm(Settings.LastFilePath, true);
                        }
                    }
                }
                else
                {
                    // With auto-save off and Only_UWF set, no audio is read; _WaveForm stays set
                    // and the blank bitmap made above becomes the image.
                    if (!Only_UWF)
                    {
                        img = _WaveForm.DisplayWaveForm(img.Width, img.Height, Settings.LastFilePath, ColorSchemes[Settings.ColorSchemeIndex].SeekBarBackgroundColor, ColorSchemes[Settings.ColorSchemeIndex].SeekBarWaveFormA, ColorSchemes[Settings.ColorSchemeIndex].SeekBarWaveFormB, showWavePressureVisualizationToolStripMenuItem.Checked, Settings.WaveFormQuality, WF_PCT_CALLBACK);
                    }
                }

                // Trailing silence and the image are only updated when a waveform exists.
                // Otherwise the previous _TrackEndSilence stays in place.
                if (_WaveForm != null)
                {
                    _TrackEndSilence = CalculateSilence(_WaveForm._WFData);
                    _WaveFormImage = img;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Progress arrives as a percentage while audio is read, and a bar is drawn in place of the
        /// waveform until the real image is ready.
        /// </summary>
        void _WaveForm_ReadingAudioData(int Progress)
        {
            try
            {
                Bitmap temp = new Bitmap(PosPanel.Width, PosPanel.Height);
                Graphics G = Graphics.FromImage(temp);
                G.Clear(ColorSchemes[Settings.ColorSchemeIndex].SeekBarBackgroundColor);
                // The bar length is the panel width scaled by Progress; a width of 400 at 25 gives
                // (400 / 100) × 25 = 100 pixels.
                int w = Convert.ToInt32((temp.Width / 100D) * Progress);
                // The bar uses the second waveform color at alpha 180, 5 pixels thick, drawn 8
                // pixels above the bottom edge.
                Pen P = new Pen(Color.FromArgb(180, ColorSchemes[Settings.ColorSchemeIndex].SeekBarWaveFormB), 5F);
                G.DrawLine(P, 0, temp.Height - 8, w, temp.Height - 8);
                P.Dispose();
                G.Dispose();
                _WaveFormImage = temp;
            }
            catch (Exception)
            {
                // If drawing fails, the image is cleared so no partial progress bar stays on show.
                _WaveFormImage = null;
            }
        }

        private void generateWaveFormToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LoadWaveForm(false);
        }

        private void LoadWaveForm(bool Only_UWF)
        {
            try
            {
                DateTime t1 = System.DateTime.Now;

                // A running worker is asked to cancel, and messages are pumped while waiting so
                // its completion can be handled on the UI thread.
                if (BW.IsBusy)
                {
                    BW.CancelAsync();
                    while (BW.IsBusy)
                    {
                        // After 5 seconds the wait gives up; if the worker is still busy,
                        // RunWorkerAsync throws and the catch below swallows it, so no new run
                        // starts.
                        if ((System.DateTime.Now - t1).TotalSeconds > 5)
                        {
                            break;
                        }
                        Application.DoEvents();
                    }
                }

                // The old waveform is disposed before the worker starts again, and the field is
                // cleared so nothing keeps using the disposed object.
                if (_WaveForm != null)
                {
                    _WaveForm.Dispose();
                    _WaveForm = null;
                }

                if (_WaveFormImage != null)
                {
                    _WaveFormImage.Dispose();
                    _WaveFormImage = null;
                }

                // Only_UWF is passed as the worker's argument.
                BW.RunWorkerAsync(Only_UWF);
            }
            catch (Exception)
            {
            }
        }

        private void clearToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ClearWaveForm();
        }

        private void ClearWaveForm()
        {
            // Both objects are disposed before the fields are cleared, so a later redraw finds
            // null and skips drawing.
            if (_WaveForm != null)
            {
                _WaveForm.Dispose();
            }
            if (_WaveFormImage != null)
            {
                _WaveFormImage.Dispose();
            }

            _WaveForm = null;
            _WaveFormImage = null;
        }

// ==============================================================================================
// Color Schemes
// ==============================================================================================

        private void ColorSchemeMenuItem_Click(object sender, EventArgs e)
        {
            // The Tag was set to the scheme's list position in mnuOptions_DropDownOpening.
            Settings.ColorSchemeIndex = (int)((ToolStripItem)sender).Tag;
            LoadColorScheme(ColorSchemes[Settings.ColorSchemeIndex]);
        }

        private void mnuOptions_DropDownOpening(object sender, EventArgs e)
        {
            // The scheme submenu is rebuilt on every opening, so it matches ColorSchemes and
            // checks the current index.
            mnuChooseColorScheme.DropDownItems.Clear();
            ToolStripMenuItem TI;

            // The reset entry and separator always come first; scheme entries follow in list
            // order.
            TI = (ToolStripMenuItem)mnuChooseColorScheme.DropDownItems.Add("Reset Color Schemes...");
            TI.Click += new EventHandler(ResetColorSchemesMenuItem_Click);
            mnuChooseColorScheme.DropDownItems.Add("-");

            for (int i = 0; i < ColorSchemes.Count; i++)
            {
                TI = (ToolStripMenuItem)mnuChooseColorScheme.DropDownItems.Add(ColorSchemes[i].SchemeName);
                if (i == Settings.ColorSchemeIndex)
                {
                    TI.Checked = true;
                }
                TI.Tag = i;
                TI.Click += new EventHandler(ColorSchemeMenuItem_Click);
            }
        }

        private void ResetColorSchemesMenuItem_Click(object sender, EventArgs e)
        {
            // Anything other than Yes leaves the schemes as they are.
            if (MessageBox.Show("Load default color-schemes?", "Load default?", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
            {
                return;
            }

            // The schemes are reloaded from ColorSchemesPathOrg and the first one is applied,
            // which replaces the current list.
            ColorSchemes = cColorSchemeHelper.LoadColorSchemes(cFileTools.ColorSchemesPathOrg, null);

            Settings.ColorSchemeIndex = 0;
            LoadColorScheme(ColorSchemes[Settings.ColorSchemeIndex]);
        }

// ==============================================================================================
// CROSS FADER
// ==============================================================================================

        private void tmrAutoFadeIn_Tick(object sender, EventArgs e)
        {
            float v = 0;
            bool playing = false;
            bool pause = false;
            // The step is the fraction of full volume per tick: ticks per second times fade
            // seconds gives the tick count; with a 50 ms interval and Normal speed (4 s), 1000 /
            // 50 × 4 = 80 ticks and a step of 1 / 80 = 0.0125.
            float Fade_Speed = (1F / (1000F / ((float)tmrAutoFadeIn.Interval) * ((float)GetFadeTime(false))));

            // Fade-in always works on the primary channel slot.
            int Idx = _PrimaryChannelIndex;

            // With no channel or sound in the slot there is nothing to fade, so the timer stops
            // itself.
            if (channel[Idx] == null || sound[Idx] == null)
            {
                tmrAutoFadeIn.Enabled = false;
                return;
            }

            channel[Idx].getPaused(ref pause);

            // A paused channel returns without changing the volume and keeps the timer running, so
            // the fade continues after unpause.
            if (pause) return;

            channel[Idx].isPlaying(ref playing);
            channel[Idx].getVolume(ref v);

            // The volume rises by one step per tick until it reaches Settings.Volume or the
            // channel stops; one step may pass the target, as 0.99 + 0.0125 with a target of 1
            // shows.
            if (v < Settings.Volume && playing != false)
            {
                v += Fade_Speed;
                channel[Idx].setVolume(v);
            }
            else
            {
                tmrAutoFadeIn.Enabled = false;
            }

            UpdateChannelVis();
        }

        private void tmrAutoFadeOut_Tick(object sender, EventArgs e)
        {
            float v = 0;
            bool playing = false;
            bool pause = false;
            // The step is worked out from tmrAutoFadeIn's interval, the same formula as the
            // fade-in tick, so both fades move at the same rate.
            float Fade_Speed = (1F / (1000F / ((float)tmrAutoFadeIn.Interval) * ((float)GetFadeTime(false))));

            // Fade-out works on whichever of slots 0 and 1 is not primary.
            int Idx = _PrimaryChannelIndex == 0 ? 1 : 0;

            if (channel[Idx] == null || sound[Idx] == null)
            {
                tmrAutoFadeOut.Enabled = false;
                return;
            }

            channel[Idx].getPaused(ref pause);

            if (pause) return;

            channel[Idx].isPlaying(ref playing);
            channel[Idx].getVolume(ref v);

            // Each tick lowers the volume by one step while it is above 0 and the channel plays.
            if (v > 0 && playing != false)
            {
                v -= Fade_Speed;
                channel[Idx].setVolume(v);
            }
            else
            {
                // Once silent or stopped, the channel is stopped and the sound released, and both
                // slots are set to null so the fade-in timer and UpdateChannelVis see an empty
                // slot.
                if (sound[Idx] != null)
                {
                    if (channel[Idx] != null)
                    {
                        channel[Idx].stop();
                        channel[Idx] = null;
                    }
                    sound[Idx].release();
                    sound[Idx] = null;
                }
                tmrAutoFadeOut.Enabled = false;
            }

            UpdateChannelVis();
        }

        private void mnuFadeOut_Click(object sender, EventArgs e)
        {
            // Each fade-mode handler only stores the mode and redraws the seek bar; the menu
            // checks are refreshed when the menu opens.
            _FadeMode = cFMODDisplayWaveForm.enCrossFade.FadeOut;
            CheckAndUpdateWaveForm();
        }

        private void mnuFadeIn_Click(object sender, EventArgs e)
        {
            _FadeMode = cFMODDisplayWaveForm.enCrossFade.FadeIn;
            CheckAndUpdateWaveForm();
        }

        private void mnuFadeOutIn_Click(object sender, EventArgs e)
        {
            _FadeMode = cFMODDisplayWaveForm.enCrossFade.FadeOutIn;
            CheckAndUpdateWaveForm();
        }

        private void mnuFadeDisabled_Click(object sender, EventArgs e)
        {
            _FadeMode = cFMODDisplayWaveForm.enCrossFade.Disabled;
            CheckAndUpdateWaveForm();
        }

        private void SetCrossFaderMenu()
        {
            // Exactly one of the four items is checked for each known mode; any other value leaves
            // the checks as they were.
            switch (_FadeMode)
            {
                case cFMODDisplayWaveForm.enCrossFade.Disabled:
                    mnuFadeDisabled.Checked = true;
                    mnuFadeIn.Checked = false;
                    mnuFadeOut.Checked = false;
                    mnuFadeOutIn.Checked = false;
                    break;
                case cFMODDisplayWaveForm.enCrossFade.FadeIn:
                    mnuFadeDisabled.Checked = false;
                    mnuFadeIn.Checked = true;
                    mnuFadeOut.Checked = false;
                    mnuFadeOutIn.Checked = false;
                    break;
                case cFMODDisplayWaveForm.enCrossFade.FadeOut:
                    mnuFadeDisabled.Checked = false;
                    mnuFadeIn.Checked = false;
                    mnuFadeOut.Checked = true;
                    mnuFadeOutIn.Checked = false;
                    break;
                case cFMODDisplayWaveForm.enCrossFade.FadeOutIn:
                    mnuFadeDisabled.Checked = false;
                    mnuFadeIn.Checked = false;
                    mnuFadeOut.Checked = false;
                    mnuFadeOutIn.Checked = true;
                    break;
            }

        }

        private void SetCrossFaderSpeedMenu()
        {
            switch (_FadeSpeed)
            {
                case cFMODDisplayWaveForm.enCrossFadeSpeed.Fast:
                    mnuFadeSpeedFast.Checked = true;
                    mnuFadeSpeedNormal.Checked = false;
                    mnuFadeSpeedSlow.Checked = false;
                    break;
                case cFMODDisplayWaveForm.enCrossFadeSpeed.Normal:
                    mnuFadeSpeedFast.Checked = false;
                    mnuFadeSpeedNormal.Checked = true;
                    mnuFadeSpeedSlow.Checked = false;
                    break;
                case cFMODDisplayWaveForm.enCrossFadeSpeed.Slow:
                    mnuFadeSpeedFast.Checked = false;
                    mnuFadeSpeedNormal.Checked = false;
                    mnuFadeSpeedSlow.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// Draws a level meter for each channel slot: slot 0 goes to picChannelA and every other
        /// slot to picChannelB.
        /// </summary>
        private void UpdateChannelVis()
        {
            Bitmap img;
            float v = 0;
            bool p = false;
            Graphics G;
            // The pens are made once per call from the current scheme and disposed after both
            // meters are drawn.
            Pen DotAct = new Pen(ColorSchemes[Settings.ColorSchemeIndex].VolumeActiveDotColor);
            Pen DotInact = new Pen(ColorSchemes[Settings.ColorSchemeIndex].VolumeInActiveDotColor);
            Pen Border = new Pen(ColorSchemes[Settings.ColorSchemeIndex].VolumeBorderColor);
            Image old;

            for (int i = 0; i < channel.Length; i++)
            {
                if (i == 0)
                {
                    img = new Bitmap(picChannelA.Width, picChannelA.Height);
                }
                else
                {
                    img = new Bitmap(picChannelB.Width, picChannelB.Height);
                }
                G = Graphics.FromImage(img);
                G.Clear(ColorSchemes[Settings.ColorSchemeIndex].VolumeBackground);

                // An empty slot shows only the background and border.
                if (channel[i] != null && sound[i] != null)
                {
                    channel[i].isPlaying(ref p);
                    channel[i].getVolume(ref v);
                    // Volume is taken as a 0 to 1 fraction of the meter height; height 40 at
                    // volume 0.5 lights 20 pixels.
                    int litHeight = ((int)(img.Height / 1F * v));

                    // Lines are drawn every second row from the bottom up; with height 40 and 20
                    // lit, y = 40 down to 22 are active (10 lines) and y = 20 down to 2 inactive.
                    for (int y = img.Height; y > 0; y-=2)
                    {
                        if (img.Height - y >= litHeight)
                        {
                            G.DrawLine(DotInact, 0, y, img.Width, y);
                        }
                        else
                        {
                            G.DrawLine(DotAct, 0, y, img.Width, y);
                        }
                    }
                }

                // The border is drawn last so it stays on top of the level lines.
                G.DrawRectangle(Border, 0, 0, img.Width-1, img.Height-1);
                G.Dispose();

                if (i == 0)
                {
                    old = picChannelA.Image;
                    picChannelA.Image = img;
                }
                else
                {
                    old = picChannelB.Image;
                    picChannelB.Image = img;
                }
                // The replaced image is disposed only after the new one is assigned, so the
                // picture box never holds a disposed bitmap.
                if (old != null) old.Dispose();
            }
            DotAct.Dispose();
            DotInact.Dispose();
            Border.Dispose();
        }

        private void cmdNext_MouseUp(object sender, MouseEventArgs e)
        {
            // A right-click skips to the next track with cross fading turned off for that one
            // skip, and the chosen mode is put back afterwards; other buttons do nothing here.
            cFMODDisplayWaveForm.enCrossFade TempFadeMode = _FadeMode;

            if (e.Button == MouseButtons.Right)
            {
                _FadeMode = cFMODDisplayWaveForm.enCrossFade.Disabled;
                EndOfTrack(false, true);
                _FadeMode = TempFadeMode;
            }
        }

        private void cmdPrev_MouseUp(object sender, MouseEventArgs e)
        {
            // As with Next, a right-click steps back without cross fading and then restores the
            // mode.
            cFMODDisplayWaveForm.enCrossFade TempFadeMode = _FadeMode;

            if (e.Button == MouseButtons.Right)
            {
                _FadeMode = cFMODDisplayWaveForm.enCrossFade.Disabled;
                PlayPreviousTrack();
                _FadeMode = TempFadeMode;
            }
        }

        private void mnuCrossFader_DropDownOpening(object sender, EventArgs e)
        {
            // The checks are set when each menu opens rather than when the value changes.
            SetCrossFaderMenu();
        }

        private void mnuFadeSpeed_DropDownOpening(object sender, EventArgs e)
        {
            SetCrossFaderSpeedMenu();
        }

        private void mnuFadeSpeedFast_Click(object sender, EventArgs e)
        {
            // Each speed handler only stores the speed; GetFadeTime reads it the next time a fade
            // is timed.
            _FadeSpeed = cFMODDisplayWaveForm.enCrossFadeSpeed.Fast;
        }

        private void mnuFadeSpeedNormal_Click(object sender, EventArgs e)
        {
            _FadeSpeed = cFMODDisplayWaveForm.enCrossFadeSpeed.Normal;
        }

        private void mnuFadeSpeedSlow_Click(object sender, EventArgs e)
        {
            _FadeSpeed = cFMODDisplayWaveForm.enCrossFadeSpeed.Slow;
        }

        /// <summary>
        /// Returns the fade length in whole seconds: Fast 2, Slow 6, and 4 for Normal or any other
        /// value.
        /// </summary>
        private int GetFadeTime(bool IncludeSilenceCalculation)
        {
            int Time = 0;

            switch (_FadeSpeed)
            {
                case cFMODDisplayWaveForm.enCrossFadeSpeed.Fast:
                    Time = 2;
                    break;
                case cFMODDisplayWaveForm.enCrossFadeSpeed.Slow:
                    Time = 6;
                    break;
                default:
                    Time = 4;
                    break;
            }

            // When asked and the fade-from-silence option is on, trailing silence is added,
            // rounded up; 1.3 s of silence at Normal gives 4 + 2 = 6.
            if (IncludeSilenceCalculation && mnuFadeFromSilense.Checked)
            {
                Time += (int)(Math.Ceiling(_TrackEndSilence));
            }

            return Time;
        }

        private void SetPartymodeStyle()
        {
            SetPartymodeStyle(false);
        }
        private void SetPartymodeStyle(bool AppInitial)
        {
            // Every layout change below happens between this LockWindowUpd call on the form's
            // handle and the call with IntPtr.Zero at the end.
            Win32Native.LockWindowUpd(this.Handle);
            Application.DoEvents();

            // Party mode forces playlist playback from the playlist with ID 2 and selects its list
            // entry.
            if (Settings.PartyMode)
            {
                BackColor = Color.DarkGray;
                SplitV.Visible = false;
                Settings.PlayingFromPlaylist = true;
                Settings.LastPlaylistID = 2;
                lstPlayLists.SelectedItems.Clear();

                for (int i = 0; i < lstPlayLists.Items.Count; i++)
                {
                    if ((int)lstPlayLists.Items[i].Tag == 2)
                    {
                        lstPlayLists.Items[i].Selected = true;
                        lstPlayLists.Items[i].EnsureVisible();
                        break;
                    }
                }

                // The party list is filled from playlist "2" when it is empty and files are
                // listed.
                if (lstPartyMode.Items.Count == 0 && lstFiles.Items.Count != 0)
                {
                    LoadFiles("2", true);
                }

                // The first party entry starts playing unless this is the start-up call; its Tag
                // holds three ';'-separated parts, so "a;b;7" becomes HandleFilePick("b", "a", 7,
                // false, true).
                if (lstPartyMode.Items.Count > 0 && !AppInitial)
                {
                    string[] tagParts = ((string)lstPartyMode.Items[0].Tag).Split(';');
                    HandleFilePick(tagParts[1], tagParts[0], Convert.ToInt32(tagParts[2]), false, true);
                }

                lstPartyMode.Visible = true;
                tmrPartyMode.Enabled = true;

                // The panel and form geometry is saved before anything moves, because the
                // non-party branch restores these fields; turning party mode off without having
                // turned it on first restores whatever they hold.
                _dispPanelLocation = dispPanel.Location;
                _dispPanelSize = dispPanel.Size;
                _cmdPanelLocation = cmdPanel.Location;
                _cmdPanelSize = cmdPanel.Size;
                // Panels get a 50-pixel margin; at a client width of 1280 both panels become 1180
                // wide, and the party list sits 6 pixels below dispPanel and reaches to 50 pixels
                // above the bottom.
                dispPanel.Location = new Point(50, 50);
                dispPanel.Width = ClientRectangle.Width - 100;
                cmdPanel.Width = ClientRectangle.Width - 100;
                lstPartyMode.Location = new Point(50, dispPanel.Top + dispPanel.Height + 6);
                lstPartyMode.Size = new Size(cmdPanel.Width, ClientRectangle.Height - lstPartyMode.Top - 50);
                lstPartyMode.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

                _oldSize = this.Size;
                _OldLocation = this.Location;
                // The form goes borderless and fills the primary screen's working area, with the
                // logo strip across the top and the status bar hidden.
                FormBorderStyle = FormBorderStyle.None;
                ControlBox = false;
                Location = new Point(0, 0);
                Size = new Size(Screen.PrimaryScreen.WorkingArea.Width, Screen.PrimaryScreen.WorkingArea.Height);
                picLogo.Location = new Point(0, 0);
                picLogo.Size = new System.Drawing.Size(Size.Width, picLogo.Height);
                picLogo.Visible = true;
                StatusBar.Visible = false;
            }
            else
            {
                // Leaving party mode also ends master mode, so the seek and Next buttons below
                // come back enabled.
                Settings.MasterMode = false;
                
                tmrPartyMode.Enabled = false;
                lstPartyMode.Anchor = AnchorStyles.None;
                lstPartyMode.Visible = false;
                SplitV.Visible = true;
                lstPartyMode.Items.Clear();
                FormBorderStyle = FormBorderStyle.Sizable;
                ControlBox = true;
                Size = _oldSize;
                Location = _OldLocation;
                TopMost = false;
                dispPanel.Location = _dispPanelLocation;
                dispPanel.Size = _dispPanelSize;
                cmdPanel.Location = _cmdPanelLocation;
                cmdPanel.Size = _cmdPanelSize;
                StatusBar.Visible = true;
                BackColor = System.Drawing.SystemColors.Control;
                picLogo.Visible = false;
            }
            // List mode, track mode and Previous are disabled only in party mode; the seek buttons
            // and Next are disabled in party or master mode.
            cmdListMode.Enabled = !Settings.PartyMode;
            cmdTrackMode.Enabled = !Settings.PartyMode;
            cmdSeekForward.Enabled = !(Settings.PartyMode || Settings.MasterMode);
            cmdSeekBackward.Enabled = !(Settings.PartyMode || Settings.MasterMode);
            cmdNext.Enabled = !(Settings.PartyMode || Settings.MasterMode);
            cmdPrev.Enabled = !Settings.PartyMode;
            MainMenu.Visible = !Settings.PartyMode;
            ShowPlayMode();
            Application.DoEvents();
            Win32Native.LockWindowUpd(IntPtr.Zero);
        }
    }
}
