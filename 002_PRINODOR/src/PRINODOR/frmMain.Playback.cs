/*
 * Plays audio files through two FMOD slots, where each slot is an entry in the sound and channel
 * arrays and _PrimaryChannelIndex picks the current one, so an outgoing track can keep playing and
 * fade while the next one starts. LoadFile streams a file into the primary slot and fills the text
 * displays and tray text. Play then starts or resumes that slot and either hands the other slot to
 * the fade-out timer or releases it. Pause, Stop, IsPlaying and the length and position queries
 * all read the primary slot, so they must run after any slot swap. Visualization code draws
 * spectrum and VU meters into the window, a 16-pixel tray icon or an LCD frame, saving and
 * restoring FMODDisplay.AutoRedraw around borrowed drawing. The remaining handlers toggle menu
 * options, pass file lists to an external player and open or close the LCD that tmrG15draw
 * redraws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FMOD;
using vbAccelerator.Components.HotKey;

namespace PRINODOR
{
    public partial class frmMain : HotKeyForm
    {
        #region Playback

        /// <summary>
        /// Opens the file into the slot that becomes primary. While a track plays and the
        /// cross-fader fades out, the new track takes the other slot and the old one keeps playing
        /// until Play fades it; otherwise the old track is released first.
        /// </summary>
        private bool LoadFile(string path)
        {
            if (IsPlaying() && !IsPaused() &&
                (_FadeMode == cFMODDisplayWaveForm.enCrossFade.FadeOut ||
                _FadeMode == cFMODDisplayWaveForm.enCrossFade.FadeOutIn))
            {
                // The incoming track takes the idle slot only while the current one is audible and
                // a fade-out mode is set, so Play can fade the old slot rather than cut it.
                _PrimaryChannelIndex = _PrimaryChannelIndex == 0 ? 1 : 0;
            }
            // After a swap, this releases whatever still sits in the newly chosen slot, such as a
            // track from an earlier change that is still fading, and cuts it off.
            ReleaseSlot(_PrimaryChannelIndex);

            FMOD.Sound s = null;
            // The primary slot is already empty at this point, so a failed open leaves no sound
            // loaded and the next Play falls back to the last file or the file picker.
            if (system == null ||
                system.createStream(path, FMOD.MODE.DEFAULT, ref s) != RESULT.OK ||
                s == null)
            {
                return false;
            }
            sound[_PrimaryChannelIndex] = s;

            // The old waveform and end-silence value are reset before loading, so no figure from
            // the previous track reaches the new one's position bar.
            ClearWaveForm();
            _TrackEndSilence = 0;
            LoadWaveForm(!autoGenerateWaveformToolStripMenuItem.Checked);

            cFileSystem fs = new cFileSystem(true);
            FI_PlugIn.cAttributes att = fs.GetFileAttributes(path);
            string title = System.IO.Path.GetFileName(path);
            string artist = "";
            string album = "";
            if (att != null)
            {
                // The title falls back to the file name when the tag has no title, while a missing
                // artist or album only becomes empty text.
                if (!string.IsNullOrEmpty(att.Title)) title = att.Title;
                if (att.Artist != null) artist = att.Artist;
                if (att.Album != null) album = att.Album;
            }
            lcd1.DisplayText = title.ToUpper();
            lcd2.DisplayText = artist.ToUpper();
            lcd3.DisplayText = album.ToUpper();

            // With title "Song" and artist "Band", info becomes "Song - Band"; with no artist it
            // is just "Song".
            string info = title + (artist.Length > 0 ? " - " + artist : "");
            // NotifyIcon text is limited to 63 characters.
            SysTray.Text = info.Length > 63 ? info.Substring(0, 63) : info;
            // The popup shows only when both conditions hold; otherwise only the tray text
            // changes.
            if (WindowState == FormWindowState.Minimized && mnuShowPopupWhenMinimized.Checked)
            {
                ShowTrayTrackInfo(info);
            }

            DrawPosBar();
            return true;
        }

        /// <summary>
        /// Stops and releases the channel and sound in one slot.
        /// </summary>
        private void ReleaseSlot(int Idx)
        {
            // Each half is checked for null on its own, so a slot holding a stream that was never
            // played still has its sound released.
            if (channel[Idx] != null)
            {
                channel[Idx].stop();
                channel[Idx] = null;
            }
            if (sound[Idx] != null)
            {
                sound[Idx].release();
                sound[Idx] = null;
            }
        }

        private void Play()
        {
            Play(false, false);
        }

        /// <summary>
        /// Starts the loaded track. StartPaused leaves it paused at its start; Restart plays a
        /// running track again from the beginning (Repeat mode).
        /// </summary>
        private void Play(bool StartPaused, bool Restart)
        {
            int p = _PrimaryChannelIndex;
            int other = p == 0 ? 1 : 0;

            // When nothing is loaded, Play tries the last used file before asking the user for
            // one. If both fail, it stops here without touching timers or buttons.
            if (sound[p] == null)
            {
                if (Settings.LastFilePath.Length == 0 || !LoadFile(Settings.LastFilePath))
                {
                    HandleFileSelect(true);
                    return;
                }
                // LoadFile may have moved the primary slot, so both indices are read again before
                // use.
                p = _PrimaryChannelIndex;
                other = p == 0 ? 1 : 0;
            }

            // running stays false when there is no channel or the isPlaying call fails, which
            // sends control into the fresh-start branch.
            bool running = false;
            if (channel[p] != null)
                channel[p].isPlaying(ref running);

            if (running && !Restart)
            {
                // Already started: only a paused track is resumed.
                if (!StartPaused)
                    channel[p].setPaused(false);
            }
            else
            {
                // A fresh start stops any channel still in the primary slot so two channels never
                // play the same sound at once.
                if (channel[p] != null)
                {
                    channel[p].stop();
                    channel[p] = null;
                }
                // The channel is created paused so volume and fade state are set before anything
                // is heard; the unpause comes at the end of this branch.
                system.playSound(CHANNELINDEX.FREE, sound[p], true, ref channel[p]);

                if (_FadeMode == cFMODDisplayWaveForm.enCrossFade.FadeIn ||
                    _FadeMode == cFMODDisplayWaveForm.enCrossFade.FadeOutIn)
                {
                    // In fade-in modes the channel starts at volume 0 and tmrAutoFadeIn raises it;
                    // otherwise the stored volume is applied at once.
                    channel[p].setVolume(0);
                    tmrAutoFadeIn.Enabled = true;
                }
                else
                {
                    SetVolume(Settings.Volume, false);
                }

                // The previous track sits in the other slot. A fade-out mode leaves it to
                // tmrAutoFadeOut, and any other mode stops and frees it right away.
                if (channel[other] != null)
                {
                    if (_FadeMode == cFMODDisplayWaveForm.enCrossFade.FadeOut ||
                        _FadeMode == cFMODDisplayWaveForm.enCrossFade.FadeOutIn)
                    {
                        tmrAutoFadeOut.Enabled = true;
                    }
                    else
                    {
                        ReleaseSlot(other);
                    }
                }

                if (!StartPaused)
                    channel[p].setPaused(false);
            }

            tmrFMOD.Enabled = true;
            // The button shows "4" while the track is held paused and ";" while it plays, the same
            // pair Pause and Stop use.
            pauseButton.Text = StartPaused ? "4" : ";";
            UpdateChannelVis();
            SetFileIcons();
            if (Settings.PartyMode)
                UpdatePartyTimes();
        }

        /// <summary>
        /// Toggles pause on both slots, so a running cross-fade waits with the music.
        /// </summary>
        private void Pause()
        {
            // Only the primary's state is read and its inverse goes to both slots. If the primary
            // is running and the other is paused, both end up paused.
            bool paused = IsPaused();
            for (int i = 0; i < channel.Length; i++)
            {
                if (channel[i] != null)
                    channel[i].setPaused(!paused);
            }
            pauseButton.Text = paused ? ";" : "4";
        }

        /// <summary>
        /// Resumes a track started paused (Play(true, false)).
        /// </summary>
        private void Pause(int Unused)
        {
            // Unlike Pause(), this never toggles, so calling it while already playing changes
            // nothing but the button text.
            for (int i = 0; i < channel.Length; i++)
            {
                if (channel[i] != null)
                    channel[i].setPaused(false);
            }
            pauseButton.Text = ";";
        }

        /// <summary>
        /// Stops both slots. The primary's stopped channel stays (its calls answer an error code)
        /// and its sound stays loaded, so Play starts it again.
        /// </summary>
        private void Stop()
        {
            // The fade timers are switched off first so neither acts on the slot released just
            // below.
            tmrAutoFadeIn.Enabled = false;
            tmrAutoFadeOut.Enabled = false;

            int other = _PrimaryChannelIndex == 0 ? 1 : 0;
            ReleaseSlot(other);
            // The primary channel is stopped but not nulled, so Play's isPlaying check on it
            // answers not running and a fresh start follows.
            if (channel[_PrimaryChannelIndex] != null)
                channel[_PrimaryChannelIndex].stop();

            SetSpectrumTimer(false);
            FMODDisplay.ClearSpectrum(ref picSpectrum);
            FMODDisplay.ClearVu(ref picVuL, ref picVuR, false);
            pauseButton.Text = "4";
            DrawPosBar();
            UpdateChannelVis();
        }

        /// <summary>
        /// True while the primary channel is started, paused or not.
        /// </summary>
        private bool IsPlaying()
        {
            bool playing = false;
            if (channel[_PrimaryChannelIndex] != null)
                channel[_PrimaryChannelIndex].isPlaying(ref playing);
            return playing;
        }

        /// <summary>
        /// False when no channel exists, so Pause() on an empty slot pauses every existing channel.
        /// </summary>
        private bool IsPaused()
        {
            bool paused = false;
            if (channel[_PrimaryChannelIndex] != null)
                channel[_PrimaryChannelIndex].getPaused(ref paused);
            return paused;
        }

        /// <summary>
        /// Plays the first track of the current folder or playlist.
        /// </summary>
        private void PlayFirstTrack()
        {
            cFileSystem fs = new cFileSystem();

            // Folder mode needs a stored folder ID and a first track, and playlist mode needs at
            // least one file. In either mode a missing piece returns before FindPlaying runs.
            if (!Settings.PlayingFromPlaylist)
            {
                if (Settings.LastFolderID.Length == 0) return;
                string first = fs.GetSystemFolderFirstTrack(Settings.LastFolderID, m_FileListSort, false, Con);
                if (string.IsNullOrEmpty(first)) return;
                HandleFileSelect(Settings.LastFolderID, first, false, -1, false);
            }
            else
            {
                List<cFile> files = new cFolder().GetDBPlaylistFiles(Settings.LastPlaylistID, m_PlaylistSort, Con);
                if (files == null || files.Count == 0) return;
                // The playlist entry ID comes from a separate lookup, not from files[0], so the
                // two are expected to refer to the same first row.
                HandleFileSelect(files[0].FolderPath, files[0].FileName, false,
                    fs.GetPlaylistFirstID(Settings.LastPlaylistID, Con), false);
            }
            FindPlaying();
        }

        private TimeSpan GetSongLength()
        {
            return TimeSpan.FromMilliseconds(GetSongLength_Precise());
        }

        private TimeSpan GetSongPos()
        {
            return TimeSpan.FromMilliseconds(GetSongPos_Precise());
        }

        /// <summary>
        /// Length of the primary track in ms; 0 when none is loaded.
        /// </summary>
        private uint GetSongLength_Precise()
        {
            uint len = 0;
            if (sound[_PrimaryChannelIndex] != null)
                sound[_PrimaryChannelIndex].getLength(ref len, TIMEUNIT.MS);
            return len;
        }

        /// <summary>
        /// Play position of the primary track in ms: 0 when stopped, the length once it has
        /// played to its end.
        /// </summary>
        private uint GetSongPos_Precise()
        {
            FMOD.Channel c = channel[_PrimaryChannelIndex];
            bool playing = false;
            // A channel that reports an error, such as one left stopped by Stop, counts as
            // position 0.
            if (c == null || c.isPlaying(ref playing) != RESULT.OK) return 0;
            if (!playing) return GetSongLength_Precise();

            uint pos = 0;
            c.getPosition(ref pos, TIMEUNIT.MS);
            return pos;
        }

        #endregion

        #region Visualization

        /// <summary>
        /// Draws the spectrum and VU meters of what plays now.
        /// </summary>
        private void UpdateSpectrum()
        {
            // Nothing is drawn before the FMOD system exists; each meter is then drawn only if its
            // own setting is on.
            if (system == null) return;

            if (Settings.EnableSpectrum)
                FMODDisplay.DrawVisualization(system, picSpectrum, Visualization, true, GetVolume());
            if (Settings.EnableVuMeters)
                FMODDisplay.DrawVUMeters(ref system, ref picVuL, ref picVuR, false, false, false, GetVolume());
        }

        /// <summary>
        /// While minimized the tray icon shows VU meters or the scope, as chosen.
        /// </summary>
        private void UpdateSpectrumTray()
        {
            if (system == null) return;

            try
            {
                // The 16x16 bitmap becomes the tray icon: VU meters go as two 8-pixel halves, left
                // then right, and the scope fills the whole square.
                Bitmap bmp = new Bitmap(16, 16);
                Graphics G = Graphics.FromImage(bmp);
                switch (Settings.TrayVisType)
                {
                    case cSettings.TrayVisTypes.tvVUMeters:
                        FMODDisplay.DrawVUMeters(ref system, ref picVU_MiniL, ref picVU_MiniR, false, true, true, GetVolume());
                        if (picVU_MiniL.Image != null) G.DrawImage(picVU_MiniL.Image, 0, 0, 8, 16);
                        if (picVU_MiniR.Image != null) G.DrawImage(picVU_MiniR.Image, 8, 0, 8, 16);
                        break;
                    case cSettings.TrayVisTypes.tvScope:
                        // AutoRedraw is forced on for this draw so picLCD.Image is filled, then
                        // restored so the main display keeps its own setting.
                        bool redraw = FMODDisplay.AutoRedraw;
                        FMODDisplay.AutoRedraw = true;
                        FMODDisplay.DrawVisualization(system, picLCD, cFMODDisplay.VisType.Oscilliscope, false, GetVolume());
                        FMODDisplay.AutoRedraw = redraw;
                        if (picLCD.Image != null) G.DrawImage(picLCD.Image, 0, 0, 16, 16);
                        break;
                    default:
                        // Any other tray mode frees the bitmap and puts back the form's icon.
                        G.Dispose();
                        bmp.Dispose();
                        SysTray.Icon = this.Icon;
                        return;
                }
                G.Dispose();
                // The previous tray icon is disposed only after the new one is set, and never when
                // it is the form's own icon, which stays in use.
                Icon old = SysTray.Icon;
                SysTray.Icon = Icon.FromHandle(bmp.GetHicon());
                bmp.Dispose();
                if (old != null && old != this.Icon) old.Dispose();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Seconds of near silence at the end of the track, from the waveform peaks: the trailing
        /// blocks under 1/20 of the loudest peak.
        /// </summary>
        private double CalculateSilence(cWaveFormData d)
        {
            // Missing data or a zero peak gives 0 seconds, which also keeps the division below
            // away from a zero length.
            if (d == null || d.peakdata == null || d.peakdata.Length == 0 || d.globalpeak <= 0)
                return 0;

            // Worked example: globalpeak 1000 gives limit 50, and with 400 blocks whose last 8 are
            // at or below 50, a 200 s track yields 200 * 8 / 400 = 4 s. A block equal to the limit
            // counts as silent, and integer division makes any globalpeak below 20 give limit 0.
            int limit = d.globalpeak / 20;
            int blocks = 0;
            for (int i = d.peakdata.Length - 1; i >= 0; i--)
            {
                if (d.peakdata[i] > limit) break;
                blocks++;
            }
            return GetSongLength().TotalSeconds * blocks / d.peakdata.Length;
        }

        void BW_DoWork(object sender, DoWorkEventArgs e)
        {
            // This runs on the BackgroundWorker's thread, and e.Argument must be a bool or the
            // cast throws.
            GenerateWaveForm((bool)e.Argument);
        }

        void BW_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The position bar is redrawn once the waveform is done so the new data shows.
            DrawPosBar();
        }

        #endregion

        #region Handlers

        private void cmdFind_Click(object sender, EventArgs e)
        {
            FindTrack();
        }

        private void cmdPlaying_Click(object sender, EventArgs e)
        {
            FindPlaying();
        }

        private void StatusBarStripA_Click(object sender, EventArgs e)
        {
            // The click only raises the stop flag; the scan ends the next time it checks
            // m_StopScan.
            if (m_IsScanning)
                m_StopScan = true;
        }

        private void mnuShowToolTips_Click(object sender, EventArgs e)
        {
            mnuShowToolTips.Checked = !mnuShowToolTips.Checked;
            tipInfo.Active = mnuShowToolTips.Checked;
        }

        private void estimateFilesBeforeScanningToolStripMenuItem_Click(object sender, EventArgs e)
        {
            estimateFilesBeforeScanningToolStripMenuItem.Checked = !estimateFilesBeforeScanningToolStripMenuItem.Checked;
        }

        private void mnuFadeFromSilense_Click(object sender, EventArgs e)
        {
            // The waveform is checked and the position bar redrawn so the toggled option shows at
            // once.
            mnuFadeFromSilense.Checked = !mnuFadeFromSilense.Checked;
            CheckAndUpdateWaveForm();
            DrawPosBar();
        }

        private void mnu_LCD_MV_Click(object sender, EventArgs e)
        {
            SetG15Type(0);
        }

        private void mnu_LCD_TI_Click(object sender, EventArgs e)
        {
            SetG15Type(1);
        }

        private void mnu_LCD_BL_Click(object sender, EventArgs e)
        {
            SetG15Type(2);
        }

        private void mnu_LCD_OFF_Click(object sender, EventArgs e)
        {
            // Type 3 is outside the 0 to 2 range DrawLCD handles, so it draws nothing even before
            // the device is closed.
            G15_LCD_TYPE = 3;
            VisG15Type();
            CloseLCD();
        }

        /// <summary>
        /// Types 0, 1 and 2 match the DrawLCD modes; the device is opened if needed and the redraw
        /// timer starts.
        /// </summary>
        private void SetG15Type(int Type)
        {
            G15_LCD_TYPE = Type;
            VisG15Type();
            OpenLCD();
        }

        private void mnuLCD_TopMost_Click(object sender, EventArgs e)
        {
            mnuLCD_TopMost.Checked = !mnuLCD_TopMost.Checked;
        }

        private void mnuLCD_SCROLL_VERTICAL_Click(object sender, EventArgs e)
        {
            SetLCDScroll(mnuLCD_SCROLL_VERTICAL);
        }

        private void mnuLCD_SCROLL_HORISONTAL_Click(object sender, EventArgs e)
        {
            SetLCDScroll(mnuLCD_SCROLL_HORISONTAL);
        }

        private void mnuLCD_SCROLL_OFF_Click(object sender, EventArgs e)
        {
            SetLCDScroll(mnuLCD_SCROLL_OFF);
        }

        private void SetLCDScroll(ToolStripMenuItem Item)
        {
            // Exactly one of the three scroll items ends up checked, the one passed in.
            mnuLCD_SCROLL_VERTICAL.Checked = Item == mnuLCD_SCROLL_VERTICAL;
            mnuLCD_SCROLL_HORISONTAL.Checked = Item == mnuLCD_SCROLL_HORISONTAL;
            mnuLCD_SCROLL_OFF.Checked = Item == mnuLCD_SCROLL_OFF;
        }

        private void mnuLCD_SCROLL_TEXTS_Click(object sender, EventArgs e)
        {
            mnuLCD_SCROLL_TEXTS.Checked = !mnuLCD_SCROLL_TEXTS.Checked;
        }

        private void writeToCDRomToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The playlist ID comes from the selected item's Tag, which must hold an int, and
            // files are read in SortID order.
            if (lstPlayLists.SelectedItems.Count != 1) return;
            List<cFile> files = new cFolder().GetDBPlaylistFiles((int)lstPlayLists.SelectedItems[0].Tag, "SortID", Con);
            if (files == null || files.Count == 0) return;

            string args = "";
            foreach (cFile f in files)
            {
                // Each path is quoted and followed by a space, giving one argument string such as
                // "a.mp3" "b.mp3" with a trailing space.
                args += "\"" + System.IO.Path.Combine(f.FolderPath, f.FileName) + "\" ";
            }
            OpenWithMediaPlayer(args);
        }

        private void openWithMediaPlayerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (lstSystemFolders.SelectedItems.Count == 1)
                OpenWithMediaPlayer("\"" + lstSystemFolders.SelectedItems[0].SubItems[3].Text + "\"");
        }

        private void openWithMediaPlayerToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            string args = "";
            for (int i = 0; i < lstFiles.SelectedItems.Count; i++)
            {
                // Each selected file's path is read from SubItems[12]; an empty selection launches
                // nothing.
                args += "\"" + lstFiles.SelectedItems[i].SubItems[12].Text + "\" ";
            }
            if (args.Length > 0)
                OpenWithMediaPlayer(args);
        }

        private void OpenWithMediaPlayer(string Arguments)
        {
            try
            {
                // Any failure to start the process is shown to the user as its message.
                System.Diagnostics.Process.Start("wmplayer.exe", Arguments);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #endregion

        #region Keyboard LCD

        private void OpenLCD()
        {
            // The device is created once and kept. A failed Open drops it and returns without
            // starting tmrG15draw.
            if (LCD == null)
            {
                LCD = new lgLCDNETWrapper.LcdDevice();
                if (!LCD.Open("Universal JukeBox"))
                {
                    LCD = null;
                    return;
                }
            }
            tmrG15draw.Enabled = true;
        }

        private void CloseLCD()
        {
            // The timer stops before the device closes, so no redraw can reach a closed LCD.
            tmrG15draw.Enabled = false;
            if (LCD != null)
            {
                LCD.Close();
                LCD = null;
            }
        }

        // Scroll offsets of the LCD frame: the track-change flip and the long-text scroll.
        private int _LcdFlip = 0;
        private int _LcdTextScroll = 0;
        /// <summary>
        /// Holds the last title seen in lcd1; a change in that text restarts the flip and text
        /// scroll.
        /// </summary>
        private string _LcdLastTrack = "";

        /// <summary>
        /// Draws a frame for the keyboard LCD: 0 the visualization, 1 the track info, 2 both.
        /// </summary>
        private void DrawLCD()
        {
            if (LCD == null) return;
            // Any type outside 0 to 2, including 3 from the off item, leaves the LCD untouched.
            if (G15_LCD_TYPE < 0 || G15_LCD_TYPE > 2) return;

            int W = lgLCDNETWrapper.LcdDevice.Width, H = lgLCDNETWrapper.LcdDevice.Height;
            Bitmap frame = new Bitmap(W, H);
            Graphics G = Graphics.FromImage(frame);
            G.Clear(Color.White);

            if (G15_LCD_TYPE == 0 || G15_LCD_TYPE == 2)
            {
                // The visualization layer is drawn only while the primary channel plays, so a
                // stopped track leaves this layer white.
                if (system != null && IsPlaying())
                {
                    picLCD.Size = new Size(W, H);
                    // picLCD is hidden: the frame is needed as its Image, not painted on screen.
                    bool redraw = FMODDisplay.AutoRedraw;
                    FMODDisplay.AutoRedraw = true;
                    FMODDisplay.DrawVisualization(system, picLCD, Visualization, false, GetVolume());
                    FMODDisplay.AutoRedraw = redraw;
                    if (picLCD.Image != null)
                        G.DrawImage(picLCD.Image, 0, 0, W, H);
                }
            }

            if (G15_LCD_TYPE == 1 || G15_LCD_TYPE == 2)
            {
                // A new track slides in from the side (or top) given by LCD_ANIM_OFFSET_*_DIR.
                string track = lcd1.DisplayText;
                if (track != _LcdLastTrack)
                {
                    _LcdLastTrack = track;
                    _LcdTextScroll = 0;
                    // With scrolling off the flip offset stays 0 and new text appears in place.
                    if (!mnuLCD_SCROLL_OFF.Checked)
                        _LcdFlip = mnuLCD_SCROLL_VERTICAL.Checked ? H : W;
                }
                int dx = 0, dy = 0;
                if (_LcdFlip > 0)
                {
                    if (mnuLCD_SCROLL_VERTICAL.Checked)
                        dy = LCD_ANIM_OFFSET_Y_DIR == 1 ? -_LcdFlip : _LcdFlip;
                    else
                        dx = LCD_ANIM_OFFSET_X_DIR == 1 ? -_LcdFlip : _LcdFlip;
                    // The offset shrinks by 8 pixels per frame. If W were 160, a horizontal flip
                    // would take 20 frames to settle, moving left when the direction flag is 1 and
                    // right otherwise.
                    _LcdFlip = Math.Max(0, _LcdFlip - 8);
                }

                Font fnt = new Font("Tahoma", 7F);
                string[] lines = new string[] { lcd1.DisplayText, lcd2.DisplayText, lcd3.DisplayText, lcd4.DisplayText, lcd5.DisplayText };
                for (int i = 0; i < lines.Length; i++)
                {
                    float x = dx;
                    SizeF s = G.MeasureString(lines[i], fnt);
                    if (mnuLCD_SCROLL_TEXTS.Checked && s.Width > W && i < 3)
                        x -= _LcdTextScroll % (int)(s.Width - W + 20);
                    // The five lines share the height equally, each starting at i * H / 5 plus the
                    // vertical flip offset.
                    G.DrawString(lines[i], fnt, Brushes.Black, x, dy + i * (H / 5f));
                }
                fnt.Dispose();
                // The counter grows by 2 per frame with no bound; the modulo above keeps the shift
                // within one cycle.
                _LcdTextScroll += 2;
            }
            G.Dispose();

            // When the LCD top-most item is checked, the frame is sent at alert priority,
            // otherwise at normal priority.
            LCD.ShowBitmap(frame, mnuLCD_TopMost.Checked ?
                lgLCDNETWrapper.LcdDevice.PriorityAlert : lgLCDNETWrapper.LcdDevice.PriorityNormal);
            frame.Dispose();
        }

        #endregion
    }
}
