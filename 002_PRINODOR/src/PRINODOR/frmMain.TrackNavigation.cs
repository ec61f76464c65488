/*
 * Moves playback through the tracks and lists of the player and draws the seek bar for the current
 * track. On each timer tick, FMOD_TICK redraws the seek bar and detects either the end of the
 * track or the start of its fade-out window. It then calls EndOfTrack, which picks the next step
 * from Settings.TrackMode. At the end of a list, EndOfList switches Settings to another folder or
 * playlist according to Settings.ListMode and calls EndOfTrack again with FromEOL set. The state
 * these methods share lives in Settings: whether playback is from a playlist, the current folder
 * or playlist ID, and the current track's key, with the channel and sound arrays read through
 * _PrimaryChannelIndex.
 */
using System;
using System.Management;
using System.Data.OleDb;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO.Compression;
using System.Windows.Forms;
using TagLib;
using FMOD;
using Glass;
using LCDDotMatrix;
using vbAccelerator.Components.HotKey;
using PRINODOR.Globals;
using vbAccelerator.Components.DeviceManagement;

namespace PRINODOR
{
    public partial class frmMain : HotKeyForm
    {
        #region operations
        /// <summary>
        /// play next track
        /// </summary>
        private void PlayNextTrack()
        {
            // Finds the track after the current one in the playing folder or playlist and starts
            // it. It wraps to the first track when the current one is the last or cannot be found.
            // In folder mode tracks are matched by FileName against Settings.LastFileID; in
            // playlist mode they are matched by entry ID against Settings.LastPlaylistFileID.
            // Example with tracks A, B, C: a current B plays C, and a current C, or a key found in
            // none of them, plays A.
            cFileSystem fs = new cFileSystem();
            cFolder SelectedFolder;
            System.Collections.Generic.List<cFile> files;
            bool found;
            bool Done = false;
            int firstid = -1;

            if (!Settings.PlayingFromPlaylist)
            {
                if (Settings.LastFolderID.Length == 0) return;
                SelectedFolder = fs.GetDBFolder(Settings.LastFolderID, Con);
                if (SelectedFolder == null) return;
                files = SelectedFolder.GetDBFiles(m_FileListSort, false, Con);
                if (files == null) return;
                if (files.Count == 0) return;
            }
            else
            {
                // IDs below 1 mean no playlist is being played, so there is nothing to advance.
                if (Settings.LastPlaylistID < 1) return;
                SelectedFolder = new cFolder();
                // Entries come sorted by m_PlaylistSort, so which track counts as next depends on
                // that sort.
                files = SelectedFolder.GetDBPlaylistFiles(
                    Settings.LastPlaylistID, m_PlaylistSort, Con);
                if (files == null) return;
                if (files.Count == 0) return;
                if (Settings.LastPlaylistID == 0)
                {
                    MessageBox.Show("Fatal error, we need to investigate this!");
                }
                // firstid is passed along when playback wraps to the first track, giving
                // HandleFileSelect that entry's ID; in folder mode it stays -1.
                firstid = fs.GetPlaylistFirstID(Settings.LastPlaylistID, Con);
            }

            // found is set on the current track's iteration, and the following iteration plays
            // that file and breaks, so the loop starts at most one track.
            found = false;
            foreach (cFile file in files)
            {
                if (found == true)
                {
                    Done = true;
                    HandleFileSelect(file.FolderPath, file.FileName, false, file.ID, false);
                    if (Settings.PlayingFromPlaylist)
                    {
                        // The list view scrolls to the playing track only when lstFiles shows the
                        // list being played (its Tag holds that list's ID) or the always-track
                        // menu option is checked.
                        if ((int)lstFiles.Tag == Settings.LastPlaylistID ||
                            mnuAlwaysTrackPlaying.Checked)
                        {
                            FindPlaying();
                        }
                    }
                    else
                    {
                        if ((int)lstFiles.Tag == SelectedFolder.ID ||
                            mnuAlwaysTrackPlaying.Checked)
                        {
                            FindPlaying();
                        }
                    }
                    break;
                }
                else
                {
                    if (Settings.PlayingFromPlaylist)
                    {
                        if (file.ID == Settings.LastPlaylistFileID)
                        {
                            found = true;
                        }
                    }
                    else
                    {
                        if (file.FileName == Settings.LastFileID)
                        {
                            found = true;
                        }
                    }
                }
            }
            // Done stays false when the current track was last (found was set but no iteration
            // followed) or was never found; both cases start the first track. After NextList
            // changes Settings.LastFolderID, the old key is not in the new folder, and this is how
            // a list switch starts at its first track.
            if (Done == false)
            {
                // files holds at least one item here, since empty or null lists returned above.
                HandleFileSelect(files[0].FolderPath, files[0].FileName, false, firstid, false);
                if (Settings.PlayingFromPlaylist)
                {
                    if ((int)lstFiles.Tag == Settings.LastPlaylistID ||
                        mnuAlwaysTrackPlaying.Checked)
                    {
                        FindPlaying();
                    }
                }
                else
                {
                    if ((int)lstFiles.Tag == SelectedFolder.ID ||
                        mnuAlwaysTrackPlaying.Checked)
                    {
                        FindPlaying();
                    }
                }
            }
        }

        /// <summary>
        /// Starts the track before the current one, wrapping to the last track when the current one
        /// is first or cannot be found. Example with A, B, C: a current B plays A. A current A hits
        /// continue, the walk goes on, prevFile ends at C, done stays false, and C is played.
        /// </summary>
        private void PlayPreviousTrack()
        {
            // Both LCD animation directions are set to 1 here, while EndOfTrack sets them to 0.
            LCD_ANIM_OFFSET_X_DIR = 1;
            LCD_ANIM_OFFSET_Y_DIR = 1;

            cFileSystem fs = new cFileSystem();
            cFolder SelectedFolder;
            System.Collections.Generic.List<cFile> files;
            bool done = false;
            int lastid = -1;

            // Only folder playback needs a LastFolderID; playlist playback goes by the playlist.
            if (!Settings.PlayingFromPlaylist && Settings.LastFolderID.Length == 0) return;

            if (!Settings.PlayingFromPlaylist)
            {
                SelectedFolder = fs.GetDBFolder(Settings.LastFolderID, Con);
                if (SelectedFolder == null) return;

                //get the folder's files
                files = SelectedFolder.GetDBFiles(m_FileListSort, false, Con);
                if (files == null) return;
                if (files.Count == 0) return;
            }
            else
            {
                SelectedFolder = new cFolder();
                files = SelectedFolder.GetDBPlaylistFiles(
                    Settings.LastPlaylistID, m_PlaylistSort, Con);
                // lastid is the entry ID of the playlist's last track, passed along when playback
                // wraps to it; for folders it stays -1.
                lastid = fs.GetPlaylistLastID(Settings.LastPlaylistID, Con);
                if (files == null) return;
                if (files.Count == 0) return;
            }

            // prevFile starts as a placeholder and is replaced by every non-matching file, so at
            // the match it holds the file just before the current one. The null test on its
            // FileName (playlist) or FolderPath (folder) tells the placeholder apart from a real
            // file.
            cFile prevFile = new cFile();
            done = false;
            foreach (cFile file in files)
            {
                if (Settings.PlayingFromPlaylist)
                {
                    if (file.ID == Settings.LastPlaylistFileID)
                    {
                        if (prevFile.FileName != null)
                        {
                            done = true;
                            HandleFileSelect(
                                prevFile.FolderPath,
                                prevFile.FileName, false, 
                                prevFile.ID, false);

                            if ((int)lstFiles.Tag == Settings.LastPlaylistID ||
                                mnuAlwaysTrackPlaying.Checked)
                            {
                                FindPlaying();
                            }
                            break;
                        }
                        // A match at the first position has no predecessor. continue leaves
                        // prevFile untouched and the loop carries on, so prevFile ends as the last
                        // file and the wrap below plays it.
                        continue;
                    }
                    prevFile = file;
                }
                else
                {
                    if (file.FileName == Settings.LastFileID)
                    {
                        if (prevFile.FolderPath != null)
                        {
                            done = true;
                            // Folder tracks are passed -1 as their ID, as in PlayNextTrack.
                            HandleFileSelect(
                                prevFile.FolderPath,
                                prevFile.FileName, false, -1, false);

                            if ((int)lstFiles.Tag == SelectedFolder.ID ||
                                mnuAlwaysTrackPlaying.Checked)
                            {
                                FindPlaying();
                            }
                            break;
                        }
                        continue;
                    }
                    prevFile = file;
                }
            }

            // Reached when the current track was first or missing; the last element of the list is
            // played.
            if (done == false)
            {
                HandleFileSelect(
                    files[files.Count -1].FolderPath,
                    files[files.Count -1].FileName, false, lastid, false);
                if (Settings.PlayingFromPlaylist)
                {
                    if ((int)lstFiles.Tag == Settings.LastPlaylistID ||
                        mnuAlwaysTrackPlaying.Checked)
                    {
                        FindPlaying();
                    }
                }
                else
                {
                    // In folder mode this wrap scrolls to the playing track without checking which
                    // list lstFiles shows.
                    FindPlaying();
                }
            }
        }
        #endregion operations

        #region play time

        #region main functionality...

        /// <summary>
        /// Redraws the seek bar for the playback position; -1 tells the overload that no mouse
        /// position is given.
        /// </summary>
        private void DrawPosBar()
        {
            DrawPosBar(-1);
        }

    /// <summary>
    /// Renders the seek bar into a new bitmap, swaps it into PosPanel, then writes "elapsed
    /// &lt;&gt; length" to lcd5. With Pos above -1, the bar and the time show the point at pixel
    /// Pos, the spot a click there would seek to, instead of the playback position. The bitmap is
    /// skipped while the form is minimized, but the LCD text is still updated.
    /// </summary>
    private void DrawPosBar(int Pos)
        {
            string PosString = "";
            TimeSpan ts = GetSongPos();
            TimeSpan len = GetSongLength();
            TimeSpan SelElapsed = new TimeSpan();

            if (this.WindowState != FormWindowState.Minimized)
            {
                // The whole frame is drawn into this buffer and assigned to PosPanel only once it
                // is complete.
                Bitmap buffer = new Bitmap(this.PosPanel.Width, this.PosPanel.Height);

                Rectangle r = new Rectangle();
                Rectangle OutRect = new Rectangle();
                Rectangle rClient = new Rectangle(0, 0, this.PosPanel.Width, this.PosPanel.Height);
                Pen SeekLinePen = new Pen(ColorSchemes[Settings.ColorSchemeIndex].SeekLine);

                double elapsed;

                //draw graphics in buffer bitmap
                Graphics G = Graphics.FromImage(buffer);

                // The waveform image is used only once BW has finished; while BW is busy the plain
                // background is drawn, and the old image is handled in the elapsed branch below.
                if ((_WaveForm != null) &&
                    (_WaveFormImage != null) &&
                    (BW.IsBusy == false))
                {
                    try
                    {
                        G.DrawImage(_WaveFormImage, rClient);
                        //draw cross fade overlay
                        DrawFadeTriangles(G, buffer.Size, len, true,
                            ColorSchemes[Settings.ColorSchemeIndex].SeekBarBackgroundColor,
                            true, false);
                        // The fade overlay is drawn twice over the same shape: first filled with
                        // the background colour to blank the fade corners, then hatched in the
                        // border colour.
                        DrawFadeTriangles(G, buffer.Size, len, true,
                            ColorSchemes[Settings.ColorSchemeIndex].SeekBarBorderColor,
                            true, true);
                    }
                    catch
                    {
                        // A failed draw drops the image, so later frames fall back to the plain
                        // background.
                        _WaveFormImage = null;
                    }
                }
                else
                {
                    r.X = 0;
                    r.Y = 0;
                    r.Width = this.PosPanel.Width;
                    r.Height = this.PosPanel.Height;
                    G.Clear(ColorSchemes[Settings.ColorSchemeIndex].SeekBarBackgroundColor);
                    //draw cross fade overlay
                    DrawFadeTriangles(G, buffer.Size, len, true,
                        ColorSchemes[Settings.ColorSchemeIndex].SeekBarBackgroundColor, true, false);
                    DrawFadeTriangles(G, buffer.Size, len, true,
                        ColorSchemes[Settings.ColorSchemeIndex].SeekBarBorderColor, true, true);
                }

                // With no mouse position and a playback position of 0, neither the elapsed bar nor
                // the seek line is drawn.
                if ((Pos > -1) || (ts.TotalMilliseconds > 0))
                {
                    //draw actual elapsed time
                    r.X = 0;
                    r.Y = 0;

                    if (Pos > -1)
                    {
                        r.Width = Pos;
                        // Pixel to time: with a 400 px panel, a 200000 ms track and Pos 100, each
                        // pixel is 500 ms, so elapsed is 50000 ms, shown as 00:00:50.
                        elapsed = (len.TotalMilliseconds / this.PosPanel.Width) * Pos;
                        SelElapsed = new TimeSpan(0, 0, 0, 0, (int)elapsed);
                    }
                    else
                    {
                        // Time to pixel: with the same panel and track and 50000 ms played, the
                        // width is 400 / 200000 * 50000 = 100 px.
                        r.Width = (int)((this.PosPanel.Width / len.TotalMilliseconds) *
                            ts.TotalMilliseconds);
                    }

                    r.Height = this.PosPanel.Height;
                    if ((_WaveForm != null) && (BW.IsBusy == false))
                    {
                        // Alpha 180 keeps the waveform visible under the elapsed area.
                        Color FadeBlendedColored = Color.FromArgb(180,
                            ColorSchemes[Settings.ColorSchemeIndex].SeekBarElapsedColor);
                        using (SolidBrush ElapsedBrush = new SolidBrush(FadeBlendedColored))
                            G.FillRectangle(ElapsedBrush, r);
                    }
                    else if (BW.IsBusy)
                    {
                        try
                        {
                            // While BW is busy, the previous waveform image, if one exists, is
                            // drawn unscaled and clipped behind the progress message; the empty
                            // catch absorbs failures from drawing it.
                            if (_WaveForm != null) //draw previous wave
                            {
                                //image can turn to null anytime
                                if (_WaveFormImage != null)
                                {
                                    G.DrawImageUnscaledAndClipped(_WaveFormImage, rClient);
                                }
                            }
                        }
                        catch { }

                        Color FadeBlendedColored = Color.FromArgb(180,
                            ColorSchemes[Settings.ColorSchemeIndex].SeekBarElapsedColor);
                        Font fnt = new Font(
                            this.Font.FontFamily,
                            16,
                            FontStyle.Bold);

                        string MessageText = "Reading & analyzing wave data...";

                        SizeF textSize = G.MeasureString(MessageText, fnt);
                        // Centres the message in the panel from its measured size.
                        PointF TextPoint = new PointF(
                            (this.PosPanel.Width / 2f) - (textSize.Width / 2f),
                            (this.PosPanel.Height / 2) - (textSize.Height / 2f));

                        //draw text & elapsed box
                        G.DrawString(MessageText, fnt, Brushes.White, TextPoint);
                        fnt.Dispose();
                        using (SolidBrush ElapsedBrush = new SolidBrush(FadeBlendedColored))
                            G.FillRectangle(ElapsedBrush, r);
                    }
                    else
                    {
                        // Without a waveform the elapsed area is filled opaque.
                        using (SolidBrush ElapsedBrush = new SolidBrush(
                            ColorSchemes[Settings.ColorSchemeIndex].SeekBarElapsedColor))
                            G.FillRectangle(ElapsedBrush, r);
                    }

                    //seek line
                    G.DrawLine(SeekLinePen, r.Right - 1, r.Top, r.Right - 1, r.Bottom);

                }

                //draw border
                OutRect.X = 0;
                OutRect.Y = 0;
                // Width and height are reduced by one because DrawRectangle's outline covers one
                // pixel more than the rectangle's size, which would push the right and bottom
                // edges off the bitmap.
                OutRect.Width = PosPanel.Width - 1;
                OutRect.Height = PosPanel.Height - 1;
                using (Pen BorderPen = new Pen(
                    ColorSchemes[Settings.ColorSchemeIndex].SeekBarBorderColor))
                    G.DrawRectangle(BorderPen, OutRect);

                // The Graphics and pen are released before the bitmap is handed to PosPanel.
                G.Dispose();
                SeekLinePen.Dispose();

                // PosPanel.Image is only set here, so the previous frame can be freed.
                Image OldImage = PosPanel.Image;
                PosPanel.Image = buffer;
                if (OldImage != null) OldImage.Dispose();
            }

            if (Pos > -1)
            {
                // Each part is padded to two digits, giving for example 00:00:50 <> 00:03:20 for
                // the 50000 ms point of a 200000 ms track.
                PosString = SelElapsed.Hours.ToString("00") + ":" +
                    SelElapsed.Minutes.ToString("00") + ":" +
                    SelElapsed.Seconds.ToString("00");
                PosString = PosString + " <> " +
                    len.Hours.ToString("00") + ":" +
                    len.Minutes.ToString("00") + ":" +
                    len.Seconds.ToString("00");
            }
            else
            {
                PosString = ts.Hours.ToString("00") + ":" +
                    ts.Minutes.ToString("00") + ":" +
                    ts.Seconds.ToString("00");
                PosString = PosString + " <> " +
                    len.Hours.ToString("00") + ":" +
                    len.Minutes.ToString("00") + ":" +
                    len.Seconds.ToString("00");
            }

            lcd5.DisplayText = PosString.ToUpper();
                
        }

        /// <summary>
        /// draws cross fade OVERLAY on seek bar
        /// </summary>
        private void DrawFadeTriangles(Graphics G, Size PicSize, TimeSpan SongLength,
            bool ClearTriangles,
            Color color, bool Smooth, bool UseHatchBrush)
        {
            // Draws the crossfade regions at the start and end of the seek bar, scaling seconds to
            // pixels by PicSize.Width / SongLength.TotalSeconds. Tracks under one second draw
            // nothing, which also keeps that ratio from dividing by zero. The smoothing mode is
            // restored and the brush disposed before the method returns.
            if (SongLength.TotalSeconds < 1) return;
            SmoothingMode OldMode = G.SmoothingMode;
            if (Smooth) G.SmoothingMode = SmoothingMode.AntiAlias;

            float fadeWW = 20.0F;
            // SongOutWW is the pixel width of the difference between the two fade times and is
            // used only for the tip of the end shape. Example: 400 px and a 200 s track give 2
            // px/s, so GetFadeTime(true) of 5 and GetFadeTime(false) of 3 give 4 px.
            float SongOutWW = (((float)PicSize.Width / (float)SongLength.TotalSeconds)
                * (GetFadeTime(true) - GetFadeTime(false)));

            Point[] Points = new Point[4];

            Brush bgbrush;
            if (UseHatchBrush)
                bgbrush = new HatchBrush(HatchStyle.NarrowVertical, color);
            else
                bgbrush = new SolidBrush(color);

            // The start shape is sized by GetFadeTime(false): at 2 px/s, a 3 s fade gives a fadeWW
            // of 6, rounded up by Math.Ceiling.
            if ((_FadeMode == cFMODDisplayWaveForm.enCrossFade.FadeIn) ||
                (_FadeMode == cFMODDisplayWaveForm.enCrossFade.FadeOutIn))
            {
                if (SongLength.TotalSeconds > 0)
                    fadeWW = ((float)PicSize.Width / (float)SongLength.TotalSeconds) *
                        GetFadeTime(false);

                // With ClearTriangles, the six points trace the top-left and bottom-left corner
                // triangles lying outside a wedge that runs from the left midpoint to (fadeWW,
                // top) and (fadeWW, bottom); otherwise the wedge itself is filled. Every caller in
                // this file passes true.
                if (ClearTriangles)
                {
                    Points = new Point[6];
                    Points[0].X = 0;
                    Points[0].Y = 0;

                    Points[1].X = (int)Math.Ceiling(fadeWW);
                    Points[1].Y = 0;

                    Points[2].X = 0;
                    Points[2].Y = (PicSize.Height / 2);

                    Points[3].X = (int)Math.Ceiling(fadeWW);
                    Points[3].Y = PicSize.Height;

                    Points[4].X = 0;
                    Points[4].Y = PicSize.Height;

                    Points[5].X = 0;
                    Points[5].Y = 0;
                }
                else
                {
                    Points = new Point[4];
                    Points[0].X = 0;
                    Points[0].Y = (PicSize.Height / 2);

                    Points[1].X = (int)Math.Ceiling(fadeWW);
                    Points[1].Y = 0;

                    Points[2].X = (int)Math.Ceiling(fadeWW);
                    Points[2].Y = PicSize.Height;

                    Points[3].X = 0;
                    Points[3].Y = (PicSize.Height / 2);
                }

                G.FillPolygon(bgbrush, Points);
            }


            // The end shape is sized by GetFadeTime(true) and mirrored at the right edge;
            // FadeOutIn draws both shapes.
            if ((_FadeMode == cFMODDisplayWaveForm.enCrossFade.FadeOut) ||
                (_FadeMode == cFMODDisplayWaveForm.enCrossFade.FadeOutIn))
            {
                if (SongLength.TotalSeconds > 0)
                    fadeWW = ((float)PicSize.Width / (float)SongLength.TotalSeconds) *
                        GetFadeTime(true);

                if (ClearTriangles)
                {
                    Points = new Point[6];
                    Points[0].X = PicSize.Width;
                    Points[0].Y = 0;

                    Points[1].X = (int)Math.Ceiling((float)PicSize.Width - fadeWW);
                    Points[1].Y = 0;

                    // The tip sits SongOutWW from the right edge rather than fadeWW. With fade
                    // times of 5 s and 3 s at 2 px/s, the corners start 10 px in while the tip is
                    // 4 px in.
                    Points[2].X = PicSize.Width - (int)Math.Ceiling(SongOutWW);
                    Points[2].Y = (PicSize.Height / 2);

                    Points[3].X = (int)Math.Ceiling((float)PicSize.Width - fadeWW);
                    Points[3].Y = PicSize.Height;

                    Points[4].X = PicSize.Width;
                    Points[4].Y = PicSize.Height;

                    Points[5].X = PicSize.Width;
                    Points[5].Y = 0;
                }
                else
                {
                    Points = new Point[4];

                    Points[0].X = (int)Math.Ceiling((float)PicSize.Width - fadeWW);
                    Points[0].Y = 0;

                    Points[1].X = PicSize.Width - 2;
                    Points[1].Y = (PicSize.Height / 2);

                    Points[2].X = (int)Math.Ceiling((float)PicSize.Width - fadeWW);
                    Points[2].Y = PicSize.Height;

                    Points[3].X = (int)Math.Ceiling((float)PicSize.Width - fadeWW);
                    Points[3].Y = 0;
                }
                G.FillPolygon(bgbrush, Points);
            }

            G.SmoothingMode = OldMode;
            bgbrush.Dispose();

        }

        /// <summary>
        /// Seeks the primary channel to the time under pixel X of the seek bar. Example: a 400 px
        /// panel, a 200000 ms track and X of 400 give exactly 200000 ms, which is pulled back to
        /// 199999 so the position stays inside the track; a negative X gives 0. A length of zero or
        /// less returns without seeking.
        /// </summary>
        private void SetPosFromPosBar(int X)
        {
            TimeSpan len = GetSongLength();
            if (len.TotalMilliseconds <= 0) return;

            double NewPos;

            NewPos = (len.TotalMilliseconds / this.PosPanel.Width) * X;
            if (NewPos == len.TotalMilliseconds)
            {
                NewPos = len.TotalMilliseconds - 1;
            }

            if (NewPos < 0) NewPos = 0;

            // FMOD takes the position as unsigned milliseconds, which is why negative values are
            // clamped to zero first.
            channel[_PrimaryChannelIndex].setPosition((uint)NewPos, TIMEUNIT.MS);
        }

        #endregion main functionality...

        #region FMOD

        /// <summary>
        /// Runs on each FMOD timer tick: it redraws the seek bar, decides whether the track has
        /// ended, keeps the pause button and spectrum timer in step with the channel state, and
        /// calls system.update().
        /// </summary>
        private void FMOD_TICK()
        {
            bool Playing = false;
            bool Paused = false;
            bool HandleEOL;

            // With no sound loaded on the primary channel there is nothing to follow, so the
            // button gets its stopped-state text and the spectrum timer stops.
            if (sound[_PrimaryChannelIndex] == null)
            {
                pauseButton.Text = "4";
                SetSpectrumTimer(false);
                return;
            }

            if (m_IsPositioning == false)
            {
                DrawPosBar();
            }

            // HandleEOL decides whether a track may end early at the fade-out point. It may not in
            // party mode with a single list item, nor in Repeat or Stop mode, where the track runs
            // to its precise end.
            HandleEOL = true;
            if (Settings.PartyMode)
            {
                if (lstFiles.Items.Count == 1) HandleEOL = false;
            }
            if ((Settings.TrackMode == cSettings.TrackModes.Repeat) ||
                (Settings.TrackMode == cSettings.TrackModes.Stop))
            {
                HandleEOL = false;
            }

            if (((_FadeMode == cFMODDisplayWaveForm.enCrossFade.FadeOut) ||
                (_FadeMode == cFMODDisplayWaveForm.enCrossFade.FadeOutIn)) && HandleEOL)
            {
                TimeSpan elapsed, songlength;
                elapsed = GetSongPos();
                songlength = GetSongLength();
                // With fade-out active, the next track starts once the remaining time equals the
                // fade-out time, so a 180 s track with a 5 s fade ends at 175 s. The length check
                // stops this from firing while the length is still 0.
                if (songlength.TotalSeconds > 0 && (elapsed.TotalSeconds +
                    GetFadeTime(true)) >= songlength.TotalSeconds)
                {
                    EndOfTrack(false, false);
                }
            }
            else
            {
                uint elapsed, songlength;
                // Otherwise the end is detected when the precise elapsed value reaches the precise
                // length.
                elapsed = GetSongPos_Precise();
                songlength = GetSongLength_Precise();
                if (elapsed >= songlength)
                {
                    EndOfTrack(false, false);
                }
            }

            if (channel[_PrimaryChannelIndex] != null)
            {
                // The button text and spectrum timer follow the channel: the playing-state text
                // appears only while it plays unpaused, and the other text appears when it is
                // stopped or paused. Each text is assigned only when it differs from the current
                // one.
                channel[_PrimaryChannelIndex].isPlaying(ref Playing);
                if (!Playing)
                {
                    if (pauseButton.Text != "4")
                        pauseButton.Text = "4";
                    SetSpectrumTimer(false);
                }
                else
                {
                    channel[_PrimaryChannelIndex].getPaused(ref Paused);
                    if (Paused == false)
                    {
                        if (pauseButton.Text != ";")
                            pauseButton.Text = ";";
                        SetSpectrumTimer(true);
                    }
                    else
                    {
                        if (pauseButton.Text != "4")
                            pauseButton.Text = "4";
                        SetSpectrumTimer(false);
                    }
                }
            }
            else
            {
                if (pauseButton.Text != "4")
                    pauseButton.Text = "4";
                SetSpectrumTimer(false);
            }

            if (system != null)
            {
                if (system.update() != RESULT.OK)
                {
                    // The timer is disabled before the modal message box, because a Windows Forms
                    // timer keeps firing while the box is open and would show it again on every
                    // tick.
                    this.tmrFMOD.Enabled = false;
                    System.Windows.Forms.MessageBox.Show("FMOD error.", "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);

                    Application.Exit();
                }
            }
        }

        #endregion FMOD

        #endregion play time

        #region play modes

        #region end of track handling

        /// <summary>
        /// Forgets the random-play history and the playlist and folder IDs it belongs to, then
        /// clears the played-track icons; with no history it does nothing.
        /// </summary>
        private void ResetRandomTrackObject()
        {
            if (m_Random_PlayedTracks != null)
            {
                m_Random_PlayedTracks = null;
                m_Random_PlayedTracksPlayListID = -1;
                m_Random_PlayedTracksSystemListID = string.Empty;
                SetFileIcons();
            }
        }

        /// <summary>
        /// handles end of track event according to track mode
        /// </summary>
        private void EndOfTrack(bool FromEOL, bool ExplicitNext)
        {
            // Decides what plays after the current track. FromEOL marks a call from EndOfList
            // after it has acted on the list, and ExplicitNext makes Repeat and Stop modes advance
            // instead of replaying or stopping. With FromEOL true this method never calls
            // EndOfList, which limits the EndOfList–EndOfTrack recursion to one level.
            LCD_ANIM_OFFSET_X_DIR = 0;
            LCD_ANIM_OFFSET_Y_DIR = 0;

            cFileSystem fs = new cFileSystem();

            // In party mode lstPartyMode works as a queue: its first item is removed from the
            // playlist in the database and the list is reloaded. Then the next track starts, or
            // playback is torn down when nothing is left.
            if (Settings.PartyMode == true)
            {
                if (lstPartyMode.Items.Count > 0)
                {
                    // The item Tag is a ';'-separated string, and its fields 3 and 2 are passed to
                    // RemovePlaylistTrack.
                    string[] tag = ((string)lstPartyMode.Items[0].Tag).Split(';');
                    int selindex = -1;
                    if (lstPartyMode.SelectedItems.Count > 0)
                    {
                        selindex = lstPartyMode.SelectedItems[0].Index;
                    }
                    // If the removal fails, the method returns and nothing new is started.
                    if (!fs.RemovePlaylistTrack(Convert.ToInt32(tag[3]),
                        Convert.ToInt32(tag[2]), Con)) return;
                    LoadFiles("2", true);

                    // Removing the first item shifts every row up by one, so the previously
                    // selected track is now at selindex - 1; a selection at index 3 becomes index
                    // 2. Nothing is reselected when the selection was the first item or there was
                    // none.
                    if ((lstPartyMode.Items.Count > 0) && (selindex > 0) &&
                        ((lstPartyMode.Items.Count - 1) >= (selindex - 1)))
                    {
                        lstPartyMode.Items[selindex - 1].Selected = true;
                        lstPartyMode.Items[selindex - 1].EnsureVisible();
                    }

                    if (lstPartyMode.Items.Count == 0)
                    {
                        Settings.LastFileID = string.Empty;
                        Settings.LastFileName = string.Empty;
                        Settings.LastFilePath = string.Empty;

                        // With no tracks left, every sound is released and every channel reference
                        // dropped, so the next tick finds no sound and shows the stopped state.
                        for (int i = 0; i < channel.Length; i++)
                        {
                            if (channel[i] != null) channel[i] = null;
                            if (sound[i] != null)
                            {
                                sound[i].release();
                                sound[i] = null;
                            }
                        }

                        lcd1.DisplayText = " - PLEASE ADD TRACKS TO LIST - ";
                        lcd2.DisplayText = "";
                        lcd3.DisplayText = "";
                        lcd4.DisplayText = "";
                        lcd5.DisplayText = "";
                    }
                    else
                    {
                        PlayNextTrack();
                    }
                }
                return;
            }
            else
            {
                bool LastFileFound = false;

                // Random list-and-track mode and radio playback skip the track-mode switch and go
                // straight to the random selection.
                if (Settings.TrackMode == cSettings.TrackModes.RandomTrackRandomList ||
                    Settings.RadioStationIndex > -1)
                {
                    ResetRandomTrackObject();
                    RandomListRandomTrack();
                    SetFileIcons();
                    return;
                }

                if (Settings.PlayingFromPlaylist)
                {
                    // LastFileFound is true when the current track is the last in its list, as
                    // reported by the database for the list's sort order.
                    if (fs.GetPlaylistLastID(Settings.LastPlaylistID, Con)
                        == Settings.LastPlaylistFileID)
                    {
                        LastFileFound = true;
                    }
                }
                else
                {
                    fs = new cFileSystem();
                    if (fs.GetSystemFolderLastTrack(Settings.LastFolderID,
                        m_FileListSort, false, Con) == Settings.LastFileID)
                    {
                        LastFileFound = true;
                    }
                }


                if (LastFileFound)
                {
                    StatusBar.Items[0].Text = "END OF " + (Settings.PlayingFromPlaylist ?
                        "Playlist" : "SystemFolder") + " - DETECTED.";
                }
                else
                {
                    StatusBar.Items[0].Text = "Playing from " +
                        (Settings.PlayingFromPlaylist ? "Playlist" : "SystemFolder");
                }

                switch (Settings.TrackMode)
                {
                    case cSettings.TrackModes.NextTrack:
                        ResetRandomTrackObject();

                        if (LastFileFound)
                        {
                            // At the end of a list a call not from EndOfList moves to the next list. In
                            // Stop list mode, PlayFirstTrack runs after Stop. Called from
                            // EndOfList, PlayNextTrack wraps to the list's first track.
                            if (!FromEOL)
                            {
                                this.EndOfList();
                                if (Settings.ListMode == cSettings.ListModes.Stop)
                                {
                                    this.PlayFirstTrack();
                                }
                            }
                            else
                            {
                                PlayNextTrack();
                            }
                        }
                        else
                        {
                            PlayNextTrack();
                        }
                        break;
                    // RandomTrack ends the list when it returns false, unless this call already
                    // came from EndOfList; the icons are refreshed either way to show the played
                    // marks.
                    case cSettings.TrackModes.RandomTrack:
                        {
                            if (RandomTrack() == false)
                            {
                                if (!FromEOL)
                                {
                                    this.EndOfList();
                                }
                            }
                            SetFileIcons();
                        }
                        break;
                    // Repeat: FMOD_TICK reaches here in Repeat mode only at the track's precise
                    // end, and that natural end replays the track through Play(false, true). An
                    // explicit skip behaves like NextTrack, and a call from EndOfList starts a
                    // track in the list EndOfList left in Settings.
                    case cSettings.TrackModes.Repeat:
                        ResetRandomTrackObject();
                        if (ExplicitNext)
                        {
                            if (LastFileFound)
                            {
                                if (!FromEOL)
                                {
                                    this.EndOfList();
                                }
                            }
                            else
                            {
                                PlayNextTrack();
                            }
                        }
                        else
                        {
                            if (FromEOL)
                            {
                                this.PlayNextTrack();
                            }
                            else
                            {
                                this.Play(false, true);
                            }
                        }
                        break;
                    // Stop: a natural end stops playback, while an explicit skip advances. At the
                    // end of the list, EndOfList runs first, and its own EndOfTrack call, or its
                    // Stop in Stop list mode, stops playback before PlayNextTrack starts again.
                    case cSettings.TrackModes.Stop:
                        ResetRandomTrackObject();
                        if (ExplicitNext)
                        {
                            if (LastFileFound)
                            {
                                this.EndOfList();
                                this.PlayNextTrack();
                            }
                            else
                            {
                                this.PlayNextTrack();
                            }
                        }
                        else
                        {
                            this.Stop();
                        }
                        break;
                }
            }
        }

        #endregion end of track handling

        #region List Modes

        /// <summary>
        /// Tells whether the list selected in the playlist or folder view is the one being played,
        /// by comparing the selected item's Tag with Settings; with nothing selected it returns
        /// false.
        /// </summary>
        private bool CurrentPlayingListSelected()
        {
            bool rc = false;
            if (Settings.PlayingFromPlaylist)
            {
                if ((lstPlayLists.SelectedItems.Count > 0) &&
                    (Settings.LastPlaylistID == (int)lstPlayLists.SelectedItems[0].Tag)
                    )
                {
                    rc = true;
                }
            }
            else
            {
                if ((lstSystemFolders.SelectedItems.Count > 0) &&
                    (Settings.LastFolderID == (string)lstSystemFolders.SelectedItems[0].Tag)
                    )
                {
                    rc = true;
                }
            }
            return rc;
        }

        /// <summary>
        /// Acts on the end of a list according to Settings.ListMode. NextList and RandomList change
        /// the current folder or playlist in Settings, while RepeatList keeps it; each then resets
        /// the random history and calls EndOfTrack(true, false) to start a track there. Stop list
        /// mode only stops playback.
        /// </summary>
        private void EndOfList()
        {
            switch (Settings.ListMode)
            {
                case cSettings.ListModes.NextList:
                    NextList();
                    if (Settings.PlayingFromPlaylist)
                    {
                        ResetRandomToCurrentPlaylist(false);
                    }
                    else
                    {
                        ResetRandomToCurrentFolder(false);
                    }
                    EndOfTrack(true, false);
                    // The view scrolls to the playing track when the playing list is selected or
                    // the always-track menu option is checked.
                    if (CurrentPlayingListSelected() || mnuAlwaysTrackPlaying.Checked == true)
                    {
                        FindPlaying();
                    }
                    break;
                case cSettings.ListModes.RandomList:
                    if (Settings.PlayingFromPlaylist)
                    {
                        ResetRandomToCurrentPlaylist(false);
                    }
                    else
                    {
                        ResetRandomToCurrentFolder(false);
                    }
                    RandomList();
                    EndOfTrack(true, false);
                    SetFileIcons();
                    if (CurrentPlayingListSelected() || mnuAlwaysTrackPlaying.Checked == true)
                    {
                        FindPlaying();
                    }
                    break;
                case cSettings.ListModes.RepeatList:
                    if (Settings.PlayingFromPlaylist)
                    {
                        ResetRandomToCurrentPlaylist(false);
                    }
                    else
                    {
                        ResetRandomToCurrentFolder(false);
                    }
                    EndOfTrack(true, false);
                    break;
                case cSettings.ListModes.Stop:
                    Stop();
                    break;
            }
        }

        /// <summary>
        /// Moves Settings to the folder or playlist after the current one in database order,
        /// wrapping to the first when the current one is last or missing. Example: with folders X,
        /// Y, Z and Z current, X is chosen.
        /// </summary>
        private void NextList()
        {
            cFileSystem fs = new cFileSystem();
            System.Collections.Generic.List<cFolder> folders;
            System.Collections.Generic.List<cPlaylist> Playlists;
            string nextfolder = string.Empty;
            int nextplaylist = -1;
            bool found = false;

            if (!Settings.PlayingFromPlaylist)
            {
                //get last playfolder
                folders = fs.GetDBFolders(string.Empty, false, Con);

                foreach (cFolder folder in folders)
                {
                    if (found == true)
                    {
                        nextfolder = folder.FolderPath;
                        break;
                    }
                    if (folder.FolderPath == Settings.LastFolderID)
                    {
                        found = true;
                    }
                }
                if (nextfolder.Length > 0)
                {
                    Settings.LastFolderID = nextfolder;
                }
                else
                {	//not found we need to get first object
                    Settings.LastFolderID = fs.GetSystemFolderFirstFolder(string.Empty, false, Con);
                }
            }
            else
            {
                Playlists = fs.GetPlaylists(Con);
                foreach (cPlaylist playlist in Playlists)
                {
                    if (found == true)
                    {
                        nextplaylist = playlist.PlaylistID;
                        break;
                    }
                    if (playlist.PlaylistID == Settings.LastPlaylistID)
                    {
                        found = true;
                    }
                }

                if (nextplaylist > -1)
                {
                    Settings.LastPlaylistID = nextplaylist;
                }
                else
                {	//not found we need to get first object
                    Settings.LastPlaylistID = fs.GetPlaylistFirstPlaylistID(Con);
                }
            }
        }

        /// <summary>
        /// Moves Settings to the folder or playlist before the current one, wrapping to the last.
        /// Example: with X, Y, Z, a current Y gives X. A current X leaves prevfolder empty, so the
        /// last folder, Z, is looked up. A current folder that is missing leaves prevfolder at the
        /// last item scanned.
        /// </summary>
        private void PreviousList()
        {
            cFileSystem fs = new cFileSystem();
            System.Collections.Generic.List<cFolder> folders;
            System.Collections.Generic.List<cPlaylist> Playlists;
            string prevfolder = string.Empty;
            string ThisFolder = string.Empty;
            int prevplaylist = -1;
            int ThisPlayList = -1;

            if (!Settings.PlayingFromPlaylist)
            {
                //get last playfolder			
                folders = fs.GetDBFolders(string.Empty, false, Con);
                ThisFolder = Settings.LastFolderID;
                foreach (cFolder folder in folders)
                {
                    if (folder.FolderPath == ThisFolder)
                    { //we already have the previous
                        break;
                    }
                    prevfolder = folder.FolderPath;
                }
                // An empty prevfolder means the current folder came first or there were no
                // folders.
                if (prevfolder.Length > 0)
                {
                    Settings.LastFolderID = prevfolder;
                }
                else
                {	//not found we need to get last object
                    Settings.LastFolderID = fs.GetSystemFolderLastFolder(string.Empty, false, Con);
                }
            }
            else
            {
                Playlists = fs.GetPlaylists(Con);
                ThisPlayList = Settings.LastPlaylistID;
                foreach (cPlaylist playlist in Playlists)
                {
                    if (playlist.PlaylistID == ThisPlayList)
                    { //we already have the previous
                        break;
                    }
                    prevplaylist = playlist.PlaylistID;
                }
                // -1 means the current playlist was first or none were scanned, so the last
                // playlist ID is looked up.
                if (prevplaylist > -1)
                {
                    Settings.LastPlaylistID = prevplaylist;
                }
                else
                {	//not found we need to get last object
                    Settings.LastPlaylistID = fs.GetPlaylistLastPlaylistID(Con);
                }
            }
        }

        /// <summary>
        /// Picks a random folder or playlist other than the current one; with fewer than two there
        /// is nothing else to pick and the current one stays. The do loop draws again until the
        /// pick differs from the current ID, so it ends as soon as any other entry is drawn.
        /// </summary>
        private void RandomList()
        {
            cFileSystem fs = new cFileSystem();
            System.Collections.Generic.List<cFolder> folders;
            System.Collections.Generic.List<cPlaylist> Playlists;

            if (!Settings.PlayingFromPlaylist)
            {
                //get last playfolder
                folders = fs.GetDBFolders(string.Empty, false, Con);
                if (folders.Count > 1)
                {
                    cFolder randompick;
                    do
                    {
                        randompick = folders[_RandomObj.Next(folders.Count)];
                    } while (randompick.FolderPath == Settings.LastFolderID);

                    Settings.LastFolderID = randompick.FolderPath;
                }
            }
            else
            {
                Playlists = fs.GetPlaylists(Con);
                int randompick = 0;
                if (Playlists.Count > 1)
                {
                    do
                    {
                        // Picks one of the existing playlists' IDs and repeats until it differs
                        // from the current playlist.
                        randompick = Playlists[_RandomObj.Next(Playlists.Count)].PlaylistID;
                    } while (randompick == Settings.LastPlaylistID);
                }
                else
                {
                    randompick = Settings.LastPlaylistID;
                }
                Settings.LastPlaylistID = randompick;
            }
        }

        #endregion List Modes

        #region mark playing tracks

        /// <summary>
        /// Marks rows of lstFiles already played in random mode with image 3 and all others with
        /// image 0; with no random history, every row goes back to 0. Marks are computed only when
        /// the selected list is the playing one, and otherwise icons are left as they were. The key
        /// is field 2 of the row Tag in playlist mode and field 1 in folder mode, looked up in
        /// m_Random_PlayedTracks.
        /// </summary>
        private void SetFileIcons()
        {
            int i;
            string[] tag;
            object key;

            //set files list to normal
            if (m_Random_PlayedTracks == null)
            {
                for (i = 0; i < lstFiles.Items.Count; i++)
                {
                    // The image index is assigned only when it changes.
                    if (lstFiles.Items[i].ImageIndex != 0)
                    {
                        lstFiles.Items[i].ImageIndex = 0;
                    }
                }
                return;
            }

            //otherwise, mark the tracks already played at random,
            //only if the selected files list is the playing list
            if (CurrentPlayingListSelected() == true)
            {
                for (i = 0; i < lstFiles.Items.Count; i++)
                {
                    tag = ((string)lstFiles.Items[i].Tag).Split(';');
                    if (Settings.PlayingFromPlaylist == true)
                    {
                        key = tag[2];
                    }
                    else
                    {
                        key = tag[1];
                    }

                    if (m_Random_PlayedTracks.IndexOf(key) > -1)
                    {
                        if (lstFiles.Items[i].ImageIndex != 3)
                        {
                            lstFiles.Items[i].ImageIndex = 3;
                        }
                    }
                    else if (lstFiles.Items[i].ImageIndex != 0)
                    {
                        lstFiles.Items[i].ImageIndex = 0;
                    }
                }
            }

            // The list is refreshed whether or not any marks were applied.
            lstFiles.Refresh();
        }

        #endregion mark playing tracks
        #endregion play modes
    }
}
