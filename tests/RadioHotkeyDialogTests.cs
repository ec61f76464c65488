/*
 * Drives three dialogs without a user by scripting edits and clicks in each form's Shown handler,
 * then checks what reached the caller's data. Shown fires inside the modal loop, so ShowDialog
 * returns once the script presses OK or Cancel. The export dialog is read through its Checked
 * array, which lines up index by index with RadioStations. The station editor must leave the
 * passed list untouched on Cancel and write the edit on OK. The hotkey dialog must update the main
 * form's settings so that re-registering claims the new combinations.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using vbAccelerator.Components.HotKey;
using Xunit;

namespace PRINODOR.Tests
{
    public class RadioHotkeyDialogTests
    {
        /// <summary>
        /// Searches nested child controls as well and takes the first match; a missing name fails
        /// on the empty array, and a wrong type fails on the cast.
        /// </summary>
        static T Find<T>(Form f, string name) where T : Control
        {
            return (T)f.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Gives every station the single genre Rock, so the OK test can check that genres survive
        /// an edit they never touch.
        /// </summary>
        static List<cRadioStation> Stations(params string[] names)
        {
            List<cRadioStation> l = new List<cRadioStation>();
            foreach (string n in names)
            {
                cRadioStation rs = new cRadioStation();
                rs.StationName = n;
                rs.Genres.Add("Rock");
                l.Add(rs);
            }
            return l;
        }

        [Fact]
        public void ExportTakesTheCheckedStations()
        {
            List<cRadioStation> radio = Stations("Rock", "Jazz", "Pop");
            frmRadioImportExport F = new frmRadioImportExport();
            F.Text = "Export Radio Stations";
            F.cmdOK.Text = "Export";
            F.RadioStations = radio;
            F.Shown += delegate
            {
                // Unchecks the middle entry while the dialog is live, so Checked should come back
                // as true, false, true.
                Find<CheckedListBox>(F, "lstStations").SetItemChecked(1, false);
                F.cmdOK.PerformClick();
            };
            F.ShowDialog();

            // frmMain.exportRadioStationsToolStripMenuItem_Click's selection
            Assert.Equal(DialogResult.OK, F.DialogResult);
            List<cRadioStation> rsl = new List<cRadioStation>();
            // Checked[i] selects RadioStations[i], so for Rock, Jazz, Pop with Jazz unchecked the
            // trace keeps radio[0] and radio[2].
            for (int i = 0; i < F.Checked.Length; i++)
            {
                if (F.Checked[i]) rsl.Add(F.RadioStations[i]);
            }
            Assert.Equal(new[] { radio[0], radio[2] }, rsl);
            // The caption set before showing must be unchanged after the dialog closes.
            Assert.Equal("Export Radio Stations", F.Text);
            F.Dispose();
        }

        // frmMain.EditRadioStations passes its own list and never reads it back.
        static DialogResult EditStations(List<cRadioStation> radio, bool ok)
        {
            frmRadioSchemes F = new frmRadioSchemes();
            F.RadioStations = radio;
            F.Shown += delegate
            {
                // Edits Jazz with a padded name and blank items in both comma lists; the OK run
                // expects the name trimmed and the empty items dropped.
                Find<ListBox>(F, "lstStations").SelectedIndex = 1;
                Find<TextBox>(F, "txtName").Text = " Smooth Jazz ";
                Find<TextBox>(F, "txtYears").Text = "1994, ,199%";
                Find<TextBox>(F, "txtSearch").Text = "+live, ,-demo";
                // The OK run expects Add to leave a new entry selected, which the next line names
                // New.
                Find<Button>(F, "cmdAdd").PerformClick();
                Find<TextBox>(F, "txtName").Text = "New";
                // Removing Rock moves the edited Jazz to index 0, so the OK run expects Smooth
                // Jazz and then New.
                Find<ListBox>(F, "lstStations").SelectedIndex = 0;
                Find<Button>(F, "cmdRemove").PerformClick();
                // Both runs share the same script and differ only in the closing button, so the
                // Cancel run shows that none of these edits reach the list.
                Find<Button>(F, ok ? "cmdOK" : "cmdCancel").PerformClick();
            };
            DialogResult res = F.ShowDialog();
            F.Dispose();
            return res;
        }

        [Fact]
        public void RadioSchemesCancelKeepsTheListAndOkWritesTheEdit()
        {
            List<cRadioStation> radio = Stations("Rock", "Jazz");
            // Keeps the Jazz instance so the Cancel run can check that the list still holds that
            // same object with its fields untouched.
            cRadioStation jazz = radio[1];

            Assert.Equal(DialogResult.Cancel, EditStations(radio, false));
            Assert.Equal(2, radio.Count);
            Assert.Equal("Rock", radio[0].StationName);
            Assert.Same(jazz, radio[1]);
            Assert.Equal("Jazz", jazz.StationName);
            Assert.Empty(jazz.Years);

            Assert.Equal(DialogResult.OK, EditStations(radio, true));
            Assert.Equal(2, radio.Count);
            Assert.Equal("Smooth Jazz", radio[0].StationName);
            Assert.Equal(new[] { "1994", "199%" }, radio[0].Years);
            Assert.Equal("+live,-demo", radio[0].SearchCriteria);
            Assert.Equal(new[] { "Rock" }, radio[0].Genres);
            Assert.Equal("New", radio[1].StationName);
        }

        [Fact]
        public void HotkeyBindingReachesSettingsAndRegistration()
        {
            frmMain main = new frmMain();
            // Starts from one known binding, Ctrl+M, so the dialog's rows and the saved result are
            // predictable.
            main.Settings.HotKeys.Clear();
            main.Settings.HotKeys.Add(new HotKey("HKMUTE", Keys.M, HotKeyModifiers.Control));

            // frmMain.editHotkeysToolStripMenuItem_Click
            frmHotkeyDefine F = new frmHotkeyDefine();
            // Empties the live registrations, so RegisterHotkeys later registers only what the
            // settings hold; Add throws on a combination that is already taken.
            main.HotKeys.Clear();
            F.Shown += delegate
            {
                ListView lst = Find<ListView>(F, "lstKeys");
                lst.Items[0].Selected = false;
                // The dialog binds a typed key to the selected row, so only row 3 may be selected.
                lst.Items[3].Selected = true; // hkNextTrack
                // OnKeyDown is protected, so reflection calls it on the key box to feed
                // Ctrl+Alt+Right without a real keyboard.
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(Find<TextBox>(F, "txtKey"), new object[] { new KeyEventArgs(Keys.Control | Keys.Alt | Keys.Right) });
                Find<Button>(F, "cmdOK").PerformClick();
            };
            F.ShowDialog(main);
            Assert.Equal(DialogResult.OK, F.DialogResult);
            // RegisterHotkeys is private; calling it registers from Settings.HotKeys, and the two
            // Throws asserts show that both combinations are then taken.
            typeof(frmMain).GetMethod("RegisterHotkeys", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, null);
            F.Dispose();

            // The new binding comes first, then the mute entry, whose name comes back as hkMute
            // although HKMUTE was added.
            Assert.Equal(2, main.Settings.HotKeys.Count);
            Assert.Equal("hkNextTrack", main.Settings.HotKeys[0].Name);
            Assert.Equal(Keys.Right, main.Settings.HotKeys[0].KeyCode);
            Assert.Equal(HotKeyModifiers.Control | HotKeyModifiers.Alt, main.Settings.HotKeys[0].Modifiers);
            Assert.Equal("hkMute", main.Settings.HotKeys[1].Name);
            // both are registered: the same combinations are taken
            Assert.Throws<System.InvalidOperationException>(() => main.HotKeys.Add(new HotKey("x", Keys.Right, HotKeyModifiers.Control | HotKeyModifiers.Alt)));
            Assert.Throws<System.InvalidOperationException>(() => main.HotKeys.Add(new HotKey("x", Keys.M, HotKeyModifiers.Control)));
            main.Dispose();
        }
    }
}
