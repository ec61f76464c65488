/*
 * Runs the real main window against generated WAV files to check playback, navigation, playlists,
 * party mode, the LCD displays and cross-fades. The constructor points XDG_CONFIG_HOME at a fresh
 * temp folder. Dispose closes the window and restores the variable, and the DataFolder collection
 * runs these tests one at a time so no two share it. Each test calls Start, picks tracks with Pick
 * and drives frmMain through PerformClick or through its private members: Call invokes a method by
 * name and argument count, and Get reads a field. Pump and PumpUntil keep the message loop running
 * so timers, fades and track ends can happen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using vbAccelerator.Components.HotKey;
using Xunit;

namespace PRINODOR.Tests
{
    /// <summary>
    /// The main window as the program runs it: shown, a folder of WAV files scanned in, driven
    /// through its own buttons, menus and hot keys. Its per-user data goes to a temp folder.
    /// </summary>
    [Collection("DataFolder")]
    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// Saved before the constructor changes it, so Dispose can put back the earlier value; if
        /// that value is null, setting it removes the variable again.
        /// </summary>
        readonly string oldXdg = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        readonly string home = TestAudio.NewTempDir();
        readonly string music;
        /// <summary>
        /// Null until Start runs, which is why Dispose checks it.
        /// </summary>
        frmMain f;

        public MainFormTests()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            // The music folder also sits inside home, so all the test's data is under one temp
            // directory.
            music = Path.Combine(home, "music");
            Directory.CreateDirectory(music);
        }

        public void Dispose()
        {
            if (f != null) { f.Close(); f.Dispose(); }
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldXdg);
        }

        /// <summary>Makes the tracks a.wav, b.wav... of the given lengths, starts the window and
        /// scans the folder in (as dropping it on the folder list does), then opens it.</summary>
        void Start(params double[] seconds)
        {
            // Tracks are named by index from 'a' upward, so Start(5, 1, 5) makes a five-second
            // a.wav, a one-second b.wav and a five-second c.wav.
            for (int i = 0; i < seconds.Length; i++)
                TestAudio.MakeWav(Path.Combine(music, (char)('a' + i) + ".wav"), 8000, (seconds[i], 440, 0.5));
            f = new frmMain();
            f.Show();
            // Lets the window handle its startup messages before the scan begins.
            Pump(200);
            // Invoked by reflection because it is not public; the folder is passed in a
            // one-element ArrayList.
            Call("DragDropScan", new ArrayList { music }, true);
            ListView folders = Get<ListView>("lstSystemFolders");
            folders.Items[0].Selected = true;
            // The pump gives the folder selection time to fill lstFiles, which Pick reads.
            Pump(100);
        }

        void Pick(string file)
        {
            ListView files = Get<ListView>("lstFiles");
            foreach (ListViewItem it in files.Items)
                it.Selected = ((string)it.Tag).Split(';')[1] == file;
            Call("lstFiles_DoubleClick", files, EventArgs.Empty);
        }

        object Call(string name, params object[] args)
        {
            // The first method with this name and parameter count is used; overloads are told
            // apart only by parameter count, not by type.
            foreach (MethodInfo m in typeof(frmMain).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                if (m.Name == name && m.GetParameters().Length == args.Length)
                    return m.Invoke(f, args);
            // Reached only when no method fits, so a renamed handler makes the test fail loudly.
            throw new MissingMethodException(name);
        }

        T Get<T>(string field)
        {
            // Reads any field of the current window, including private designer controls; an
            // unknown name makes GetField return null, so the call throws NullReferenceException.
            return (T)typeof(frmMain).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(f);
        }

        static void Pump(int ms)
        {
            Stopwatch sw = Stopwatch.StartNew();
            // DoEvents runs queued messages and timer ticks on this thread; the 5 ms sleep stops
            // the loop from spinning a core.
            while (sw.ElapsedMilliseconds < ms) { Application.DoEvents(); Thread.Sleep(5); }
        }

        static bool PumpUntil(Func<bool> done, int ms)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!done() && sw.ElapsedMilliseconds < ms) { Application.DoEvents(); Thread.Sleep(5); }
            // done is checked once more after the loop, so a condition met just at the timeout
            // still counts as success.
            return done();
        }

        /// <summary>
        /// Playback position in milliseconds, from the private GetSongPos.
        /// </summary>
        double Pos() { return ((TimeSpan)Call("GetSongPos")).TotalMilliseconds; }
        bool Paused() { return (bool)Call("IsPaused"); }
        /// <summary>
        /// Settings.LastFileID holds the current track's file name, which is what the asserts
        /// compare with "a.wav" and the others.
        /// </summary>
        string Playing() { return f.Settings.LastFileID; }

        [Fact]
        public void NextInAFolderWhoseTracksAreGoneDoesNothing()
        {
            Start(5, 5);
            Pick("a.wav");
            // The folder's row is still there, its tracks are not.
            new System.Data.OleDb.OleDbCommand("DELETE FROM TAB_FILES", f.Con).ExecuteNonQuery();
            // With the folder's tracks deleted, Next must find nothing to move to, first in
            // sequential and then in random mode, and a.wav stays current.
            Get<Button>("cmdNext").PerformClick();
            f.Settings.TrackMode = cSettings.TrackModes.RandomTrack;
            Get<Button>("cmdNext").PerformClick();
            Assert.Equal("a.wav", Playing());
        }

        [Fact]
        public void RandomNextMovesOnWhenOnlyTheHandPickedTrackIsUnplayed()
        {
            Start(5, 5);
            f.Settings.TrackMode = cSettings.TrackModes.RandomTrack;
            Pick("a.wav");
            f.Settings.TrackMode = cSettings.TrackModes.NextTrack;
            Pick("b.wav");
            f.Settings.TrackMode = cSettings.TrackModes.RandomTrack;
            // Both tracks have been picked by hand, a in random mode and b in sequential; random
            // Next must still move on to a rather than stay on b.
            Get<Button>("cmdNext").PerformClick();
            Assert.Equal("a.wav", Playing());

            // A playlist that lists a.wav twice: after b, both of its rows play.
            foreach (string n in new[] { "a.wav", "a.wav", "b.wav" })
                new cFileSystem().AddTrackToPlayList(1, n, music, -1, f.Con);
            int[] rows = new cFolder().GetDBPlaylistFiles(1, "", f.Con).Select(t => t.ID).ToArray();
            f.Settings.PlayingFromPlaylist = true;
            f.Settings.LastPlaylistID = 1;
            // Starts b.wav as playlist row rows[2], the row added last; the two random Nexts must
            // then play both a.wav rows, in either order, which the sorted compare allows.
            Call("HandleFileSelect", music, "b.wav", false, rows[2], false);
            Get<Button>("cmdNext").PerformClick();
            int first = f.Settings.LastPlaylistFileID;
            Get<Button>("cmdNext").PerformClick();
            Assert.Equal(new[] { rows[0], rows[1] }, new[] { first, f.Settings.LastPlaylistFileID }.OrderBy(i => i));
        }

        [Fact]
        public void RandomPlaylistPicksAmongThePlaylistsThatExist()
        {
            Start(1);
            cFileSystem fs = new cFileSystem();
            int gone = fs.AddPlaylist("Gone", f.Con);
            int kept = fs.AddPlaylist("Kept", f.Con);
            // Removing "Gone" leaves a gap in the IDs, and RandomList must never pick the removed
            // one.
            fs.RemovePlaylist(gone, f.Con);
            f.Settings.PlayingFromPlaylist = true;
            HashSet<int> picks = new HashSet<int>();
            // Forty draws, each starting from playlist 1, make it very likely every candidate
            // appears; the result must be exactly 2 and kept, so neither the current list 1 nor
            // the removed one is ever chosen.
            for (int i = 0; i < 40; i++)
            {
                f.Settings.LastPlaylistID = 1;
                Call("RandomList");
                picks.Add(f.Settings.LastPlaylistID);
            }
            Assert.Equal(new[] { 2, kept }, picks.OrderBy(p => p));
        }

        [Fact]
        public void PickedFilePlaysAndThePauseButtonPausesAndResumes()
        {
            Start(5, 5);
            Pick("b.wav");
            Assert.Equal("b.wav", Playing());
            Assert.True((bool)Call("IsPlaying"));
            double p0 = Pos();
            Pump(400);
            // After a 400 ms pump the position must have moved by more than 200 ms, which leaves
            // room for startup and timer delay.
            Assert.True(Pos() > p0 + 200);

            Get<Button>("pauseButton").PerformClick();
            Assert.True(Paused());
            double p1 = Pos();
            Pump(300);
            // While paused, 300 ms may move the position by less than 50 ms.
            Assert.True(Pos() - p1 < 50);

            Get<Button>("pauseButton").PerformClick();
            Assert.False(Paused());
            Pump(300);
            // Once resumed, play must advance again; 150 ms over p1 on a 300 ms wait leaves slack.
            Assert.True(Pos() > p1 + 150);
        }

        [Fact]
        public void NextPreviousHotKeyAndTrackEndMoveThroughTheFolder()
        {
            Start(5, 1, 5);
            // The default mode is sequential, so Next and Prev step through the folder order a, b,
            // c.
            Assert.Equal(cSettings.TrackModes.NextTrack, f.Settings.TrackMode);
            Pick("a.wav");

            Get<Button>("cmdNext").PerformClick();
            Assert.Equal("b.wav", Playing());
            Get<Button>("cmdPrev").PerformClick();
            Assert.Equal("a.wav", Playing());

            // A registered hot key reaches hotKey_Pressed by its name.
            HotKey next = new HotKey();
            next.Name = "hkNextTrack";
            next.KeyCode = Keys.F9;
            f.Settings.HotKeys.Add(next);
            Call("RegisterHotkeys");
            // Options > Edit Hotkeys... and the define handler, closed with Cancel, keep the saved
            // keys acting.
            using (System.Windows.Forms.Timer t = new System.Windows.Forms.Timer())
            {
                t.Interval = 1;
                // Ticks during the modal loops of the two menu handlers below and presses Cancel
                // on any open frmHotkeyDefine, so neither call blocks the test.
                t.Tick += delegate
                {
                    Form o = Application.OpenForms.OfType<frmHotkeyDefine>().FirstOrDefault();
                    if (o != null)
                        ((Button)o.Controls.Find("cmdCancel", true)[0]).PerformClick();
                };
                t.Start();
                Call("editHotkeysToolStripMenuItem_Click", null, EventArgs.Empty);
                Call("defineHotkeysToolStripMenuItem_Click", null, EventArgs.Empty);
            }
            Message msg = new Message();
            // ProcessCmdKey takes the message by reference, so the arguments go in an array; F9 is
            // passed as the key data.
            object[] args = new object[] { msg, Keys.F9 };
            // The MethodInfo belongs to Form, but Invoke dispatches virtually to frmMain's
            // override, the way a real key press reaches it.
            typeof(Form).GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f, args);
            // From a, F9 moves to b, as the Next button does.
            Assert.Equal("b.wav", Playing());

            // b lasts one second; at its end the next track starts by itself.
            Assert.True(PumpUntil(() => Playing() == "c.wav", 3000));
            // Playback must actually be running on c, not just the file name changed.
            Assert.True((bool)Call("IsPlaying"));
        }

        [Fact]
        public void FindSelectsTheRowWhoseTitleMatches()
        {
            Start(1, 1, 1);
            // Search text in upper case must still select b.wav, so the match ignores case.
            Call("Find", "B.WAV");
            ListView files = Get<ListView>("lstFiles");
            Assert.Equal("b.wav", files.SelectedItems[0].Text);
        }

        [Fact]
        public void FadeOutInCrossFadesAndLeavesOneChannel()
        {
            Start(3, 6);
            ((ToolStripMenuItem)Get<ToolStripMenuItem>("mnuFadeOutIn")).PerformClick();
            ((ToolStripMenuItem)Get<ToolStripMenuItem>("mnuFadeSpeedFast")).PerformClick();
            Pick("a.wav");

            // With a fast (2 s) fade, b starts two seconds before a ends, in the other slot.
            Assert.True(PumpUntil(() => Playing() == "b.wav", 3000));
            FMOD.Channel[] channel = Get<FMOD.Channel[]>("channel");
            FMOD.Sound[] sound = Get<FMOD.Sound[]>("sound");
            // Index of the slot holding the current track; the other slot holds the one fading
            // out.
            int p = Get<int>("_PrimaryChannelIndex");
            Assert.NotNull(channel[0]);
            Assert.NotNull(channel[1]);
            float v = 1;
            channel[p].getVolume(ref v);
            // Right after the switch, the primary channel, now playing b, is still below half
            // volume as it fades in.
            Assert.True(v < 0.5f);

            // After the fade only the new track is left, at full volume.
            Pump(2600);
            Assert.NotNull(channel[p]);
            // Once the fade ends, the old slot's channel and sound are both null.
            Assert.Null(channel[1 - p]);
            Assert.Null(sound[1 - p]);
            channel[p].getVolume(ref v);
            // Full volume here means at least the volume in the settings.
            Assert.True(v >= f.Settings.Volume);
        }

        [Fact]
        public void KeyboardLcdShowsTheVisualizationWhilePlaying()
        {
            Start(5);
            Pick("a.wav");
            Get<ToolStripMenuItem>("mnu_LCD_MV").PerformClick();
            // Half a second lets the visualization draw frames to the device.
            Pump(500);

            // The visualization reaches the device's frame, not only the hidden picture box.
            System.Drawing.Bitmap frame = Get<lgLCDNETWrapper.LcdDevice>("LCD").LastFrame;
            int drawn = 0;
            for (int x = 0; x < frame.Width; x++)
                for (int y = 0; y < frame.Height; y++)
                    if (frame.GetPixel(x, y).ToArgb() != System.Drawing.Color.White.ToArgb()) drawn++;
            // More than half of the frame's pixels must be non-white, so a nearly blank frame
            // fails.
            Assert.True(drawn > frame.Width * frame.Height / 2);

            Get<ToolStripMenuItem>("mnu_LCD_OFF").PerformClick();
            // Turning the display off leaves the device field null.
            Assert.Null(Get<lgLCDNETWrapper.LcdDevice>("LCD"));
        }

        [Fact]
        public void PartyListPlaysItsTracksInTurn()
        {
            Start(1, 1);
            Get<Button>("cmdPartyMode").PerformClick();
            // Added as the find dialog adds them (WAV files: no duration text in the list).
            foreach (string n in new[] { "a.wav", "b.wav" })
            {
                // The tracks go into playlist 2, and LoadPlaylists(2) then shows them in
                // lstPartyMode.
                new cFileSystem().AddTrackToPlayList(2, n, music, -1, f.Con);
                f.LoadPlaylists(2);
            }
            ListView party = Get<ListView>("lstPartyMode");
            Assert.Equal(2, party.Items.Count);

            // With nothing playing, the pause button starts the party list from its first row.
            Get<Button>("pauseButton").PerformClick();
            Assert.Equal("a.wav", Playing());
            // Each track leaves the list once it has played: one row remains while b plays, and
            // none after b ends.
            Assert.True(PumpUntil(() => Playing() == "b.wav" && party.Items.Count == 1, 3000));
            Assert.True(PumpUntil(() => party.Items.Count == 0, 3000));
        }

        [Fact]
        public void LcdsShowTheTagsOfAnMp3AndTheNameOfAWav()
        {
            // One MP3 with title, artist and album tags, next to the WAV that Start creates.
            TestAudio.MakeMp3(Path.Combine(music, "m.mp3"), "Morning Light", "Anna Berg", "First Days", "Pop", 2001);
            Start(1);
            Pick("m.mp3");
            // The three displays show title, artist and album, upper-cased.
            Assert.Equal(new[] { "MORNING LIGHT", "ANNA BERG", "FIRST DAYS" },
                new[] { "lcd1", "lcd2", "lcd3" }.Select(n => Get<LCDDotMatrix.LCD>(n).DisplayText));
            Pick("a.wav");
            // For an untagged WAV, lcd1 shows the upper-cased file name and the other two are
            // cleared.
            Assert.Equal(new[] { "A.WAV", "", "" },
                new[] { "lcd1", "lcd2", "lcd3" }.Select(n => Get<LCDDotMatrix.LCD>(n).DisplayText));
        }

        [Fact]
        public void PositionBarAfterStopKeepsRunningAndPlayStartsAgain()
        {
            Start(5);
            Pick("a.wav");
            Pump(300);
            Get<Button>("stopButton").PerformClick();
            Assert.False((bool)Call("IsPlaying"));
            // After Stop, moving the position bar must neither start playback nor move the
            // position, which stays at 0.
            Call("SetPosFromPosBar", 50);
            Pump(200);
            Assert.Equal(0, Pos());

            Call("Play");
            Assert.True((bool)Call("IsPlaying"));
            // Play starts again from near the beginning, not from the point set on the bar.
            Assert.True(Pos() < 1000);
        }

        [Fact]
        public void RepeatListStartsTheFolderAgainAfterItsLastTrack()
        {
            Start(5, 1);
            f.Settings.ListMode = cSettings.ListModes.RepeatList;
            // b is the last track and lasts one second, so its end, and the wrap to a, fall inside
            // the 3 s wait.
            Pick("b.wav");
            Assert.True(PumpUntil(() => Playing() == "a.wav", 3000));
            Assert.True((bool)Call("IsPlaying"));
        }

        [Fact]
        public void PlayingTrackIsAddedToTheDefaultPlaylistOnce()
        {
            Start(5);
            Pick("a.wav");
            string cwd = Environment.CurrentDirectory;
            // Program.Main runs in the program's folder, where the sound cues are.
            Environment.CurrentDirectory = Path.GetDirectoryName(typeof(frmMain).Assembly.Location);
            // finally restores the working directory even when an assert fails, so later tests
            // don't run from the program's folder.
            try
            {
                Call("AddPlayingTrackToDefaultPlaylist");
                Pump(300);
                // Adding the same track a second time must not create a second row.
                Call("AddPlayingTrackToDefaultPlaylist");
                Pump(300);
                Assert.Equal(new[] { "a.wav" }, new cFolder().GetDBPlaylistFiles(1, "", f.Con).Select(t => t.FileName));
            }
            finally { Environment.CurrentDirectory = cwd; }
        }

        [Fact]
        public void DroppingAPlaylistRowRenumbersTheRowsAndKeepsTheTitles()
        {
            Start(1, 1, 1);
            foreach (string n in new[] { "a.wav", "b.wav", "c.wav" })
                new cFileSystem().AddTrackToPlayList(1, n, music, -1, f.Con);
            // Loads playlist 1, its ID given as text, into lstFiles.
            Call("LoadFiles", "1", true);
            ListView files = Get<ListView>("lstFiles");
            files.Items[2].Selected = true;
            System.Drawing.Rectangle r = files.Items[0].Bounds;
            // DragEventArgs carries screen coordinates, so the middle of row 0 is converted with
            // PointToScreen.
            System.Drawing.Point p = files.PointToScreen(new System.Drawing.Point(r.X + 5, r.Y + r.Height / 2));
            // The data object is null; the selected row, c.wav, is the one dropped onto the first
            // row.
            Call("lstFiles_DragDrop", files, new DragEventArgs(null, 0, p.X, p.Y, DragDropEffects.Move, DragDropEffects.Move));

            Assert.Equal(new[] { "c.wav", "a.wav", "b.wav" }, files.Items.Cast<ListViewItem>().Select(i => i.Text));
            // The second column shows the new positions, zero-padded to four digits.
            Assert.Equal(new[] { "0001", "0002", "0003" }, files.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
            // The stored SortID order matches the list, so the move is saved in the database, not
            // only drawn.
            Assert.Equal(new[] { "c.wav", "a.wav", "b.wav" }, new cFolder().GetDBPlaylistFiles(1, "SortID", f.Con).Select(t => t.FileName));
        }
    }
}
