/*
 * Drives four of the program's dialogs and the copy routine of frmMain through their real
 * controls, with no user present. Each dialog test hooks Shown so the work runs after the modal
 * loop has started. It sets controls found by name with Ctl, presses cmdOK through Click, and
 * reads the dialog's public results once ShowDialog returns. The copy test instead uses a
 * one-millisecond WinForms timer to reach the progress form while CopySelectedFileToFolder is
 * still running.
 */
using System;
using System.Data.OleDb;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace PRINODOR.Tests
{
    /// <summary>
    /// The dialogs driven as frmMain drives them: shown modally, filled and confirmed from their
    /// Shown event (a second click or Close ends the dialog if the first one was refused).
    /// </summary>
    public class DialogTests
    {
        static T Ctl<T>(Form f, string name) where T : Control
        {
            // Find searches nested containers too and the first hit is taken; an unknown name
            // leaves an empty array, so indexing it throws IndexOutOfRangeException and a renamed
            // control fails the test at once.
            return (T)f.Controls.Find(name, true)[0];
        }

        static void Click(Form f)
        {
            // PerformClick goes through the button's own Click handling, so the dialog's handler
            // for cmdOK runs just as it would for a mouse click.
            Ctl<Button>(f, "cmdOK").PerformClick();
        }

        [Fact]
        public void AskPassword_RefusesAWrongPasswordAndAcceptsTheExactOne()
        {
            using (frmAskPassword f = new frmAskPassword())
            {
                // The check is case-sensitive: "secret" must be refused and only "Secret"
                // accepted.
                f.PasswordToAsk = "Secret";
                bool refused = false;
                f.Shown += delegate
                {
                    Ctl<TextBox>(f, "txtPassword").Text = "secret";
                    Click(f);
                    // A refused entry leaves DialogResult at None and the form still visible; the
                    // result is captured here because the asserts can only run after ShowDialog
                    // returns.
                    refused = f.DialogResult == DialogResult.None && f.Visible;
                    Ctl<TextBox>(f, "txtPassword").Text = "Secret";
                    Click(f);
                    // If the right password were refused too, Close makes ShowDialog return
                    // Cancel, so the test fails on the OK assert below instead of hanging.
                    if (f.DialogResult == DialogResult.None)
                        f.Close();
                };
                Assert.Equal(DialogResult.OK, f.ShowDialog());
                Assert.True(refused);
            }
        }

        [Fact]
        public void ScanMethod_ReturnsTheChosenModeAndClearPlaylists()
        {
            using (frmScanMethod f = new frmScanMethod())
            {
                // Before the dialog is shown, the default mode is the differential file scan.
                Assert.Equal(cFileSystem.ScanModes.smFilesDifferential, f.ScanMode);
                f.Shown += delegate
                {
                    Ctl<RadioButton>(f, "rbComplete").Checked = true;
                    Ctl<CheckBox>(f, "chkClearPlaylists").Checked = true;
                    Click(f);
                };
                Assert.Equal(DialogResult.OK, f.ShowDialog());
                Assert.Equal(cFileSystem.ScanModes.smComplete, f.ScanMode);
                Assert.True(f.ClearPlaylists);
            }
        }

        [Fact]
        public void Playlists_CreatesTheNamedPlaylistAndReturnsItsID()
        {
            string db = Path.Combine(TestAudio.NewTempDir(), "library.mdb");
            using (OleDbConnection con = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source='" + db + "';"))
            using (frmMain main = new frmMain())
            using (frmPlaylists f = new frmPlaylists())
            {
                con.Open();
                // The dialog is shown owned by main, whose Con is set here, so the new playlist
                // checked below is looked up in this database.
                main.Con = con;
                bool blankRefused = false;
                f.Shown += delegate
                {
                    // Whitespace only must count as blank and be refused.
                    Ctl<TextBox>(f, "txtName").Text = "   ";
                    Click(f);
                    blankRefused = f.DialogResult == DialogResult.None;
                    // Surrounding spaces must be trimmed: the stored name checked below is "Road
                    // trip".
                    Ctl<TextBox>(f, "txtName").Text = " Road trip ";
                    Click(f);
                    if (f.DialogResult == DialogResult.None)
                        f.Close();
                };
                Assert.Equal(DialogResult.OK, f.ShowDialog(main));
                Assert.True(blankRefused);
                Assert.Equal("Road trip", new OleDbCommand("SELECT PlaylistName FROM TAB_PLAYLISTS WHERE ID = " + f.NewPlaylistID, con).ExecuteScalar());
            }
        }

        [Fact]
        public void CopyFile_AbortStopsTheCopyAndRemovesThePartialFile()
        {
            string src = TestAudio.NewTempDir();
            string dst = TestAudio.NewTempDir();
            // 8 << 20 is 8 MiB of zeros, so the copy is still running when the timer ticks; b.mp3
            // is small, and it must not be copied either once Abort is pressed.
            File.WriteAllBytes(Path.Combine(src, "a.mp3"), new byte[8 << 20]);
            File.WriteAllBytes(Path.Combine(src, "b.mp3"), new byte[1024]);
            using (frmMain main = new frmMain())
            using (Timer t = new Timer())
            {
                main.Settings.CopyToFolder = dst;
                // Presses Abort as soon as the progress form is open.
                t.Interval = 1;
                // Timer ticks run on the UI thread and only while messages are pumped, which
                // happens during the copy call below.
                t.Tick += delegate
                {
                    foreach (Form f in Application.OpenForms)
                        if (f is frmCopyFile)
                            Ctl<Button>(f, "cmdAbort").PerformClick();
                };
                t.Start();
                // Two parallel arrays, matched by index: the file names and the folder of each.
                main.CopySelectedFileToFolder(new string[] { "a.mp3", "b.mp3" }, new string[] { src, src });
                t.Stop();
            }
            // An empty destination means neither the partial a.mp3 nor b.mp3 was left behind.
            Assert.Empty(Directory.GetFiles(dst));
        }
    }
}
