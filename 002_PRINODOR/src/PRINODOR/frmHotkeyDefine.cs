/*
 * Loads the owner's saved hotkeys into a two-column list in a fixed action order. The user picks a
 * row and presses a combination in the read-only box to bind it, or clears the row. On OK, the
 * owner's hotkey list is replaced by the bound rows, after any combination given to two actions
 * has been rejected. Each row's Tag carries its HotKey, or null when the row is unbound. The row's
 * Index is also the index into the action-name table.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using vbAccelerator.Components.HotKey;

namespace PRINODOR
{
    /// <summary>
    /// Binds a key combination to each hotkey action of frmMain (hotKey_Pressed) and writes them
    /// to the owner's Settings.HotKeys on OK; frmMain registers them afterwards. Cancel changes
    /// nothing. The form must be shown with a frmMain owner.
    /// </summary>
    public partial class frmHotkeyDefine : Form
    {
        // The names frmMain.hotKey_Pressed acts on, with the text shown for each.
        private static readonly string[] HotKeyNames = {
            "hkPauseContinue", "hkPlayStop", "hkPreviousTrack", "hkNextTrack", "hkNextList", "hkPreviousList",
            "hkAddToPlaylist", "hkSeekBackward", "hkSeekForward", "hkVolumeDown", "hkVolumeUp", "hkMute" };
        /// <summary>
        /// Parallel to HotKeyNames by index. Rows are added in this order and the list does not
        /// re-sort them, so a row's Index selects both its caption and its action name.
        /// </summary>
        private static readonly string[] HotKeyCaptions = {
            "Pause / Continue", "Play / Stop", "Previous track", "Next track", "Next list", "Previous list",
            "Add to playlist", "Seek backward", "Seek forward", "Volume down", "Volume up", "Mute" };

        public frmHotkeyDefine()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds display text such as "Ctrl+Shift+F5": modifiers in the order Win, Ctrl, Alt,
        /// Shift, then the Keys name. A null key means the action is unbound and shows as empty
        /// text.
        /// </summary>
        private static string KeyText(HotKey hk)
        {
            if (hk == null)
            {
                return "";
            }

            string s = "";
            if ((hk.Modifiers & HotKeyModifiers.Windows) != 0) s += "Win+";
            if ((hk.Modifiers & HotKeyModifiers.Control) != 0) s += "Ctrl+";
            if ((hk.Modifiers & HotKeyModifiers.Alt) != 0) s += "Alt+";
            if ((hk.Modifiers & HotKeyModifiers.Shift) != 0) s += "Shift+";
            return s + hk.KeyCode.ToString();
        }

        private void frmHotkeyDefine_Load(object sender, EventArgs e)
        {
            List<HotKey> HK = ((frmMain)Owner).Settings.HotKeys;

            for (int i = 0; i < HotKeyNames.Length; i++)
            {
                HotKey hk = null;

                // Names are matched ignoring case, as hotKey_Pressed does.
                for (int k = 0; k < HK.Count; k++)
                {
                    // There is no break, so if a name appears twice in the settings the last match
                    // wins. The copy takes its name from HotKeyNames, so a saved name with other
                    // casing is stored back in the table's form.
                    if (HK[k].Name.ToLower() == HotKeyNames[i].ToLower())
                    {
                        hk = new HotKey(HotKeyNames[i], HK[k].KeyCode, HK[k].Modifiers);
                    }
                }

                ListViewItem LI = lstKeys.Items.Add(HotKeyCaptions[i]);
                LI.SubItems.Add(KeyText(hk));
                LI.Tag = hk;
            }

            // Selecting the first row raises SelectedIndexChanged, which puts that row's key text
            // into txtKey.
            lstKeys.Items[0].Selected = true;
        }

        private void lstKeys_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtKey.Text = lstKeys.SelectedItems.Count > 0 ? lstKeys.SelectedItems[0].SubItems[1].Text : "";
        }

        /// <summary>
        /// Stores the new key in the selected row's Tag (null unbinds it) and refreshes both the
        /// list cell and the capture box. With no row selected it does nothing.
        /// </summary>
        private void SetKey(HotKey hk)
        {
            if (lstKeys.SelectedItems.Count == 0)
            {
                return;
            }

            ListViewItem LI = lstKeys.SelectedItems[0];
            LI.Tag = hk;
            LI.SubItems[1].Text = KeyText(hk);
            txtKey.Text = KeyText(hk);
        }

        private void txtKey_KeyDown(object sender, KeyEventArgs e)
        {
            // Marking the key handled keeps the keystroke from reaching the read-only box as typed
            // input.
            e.SuppressKeyPress = true;
            e.Handled = true;

            // A modifier alone is no combination yet; wait for the key that goes with it.
            if (e.KeyCode == Keys.ControlKey || e.KeyCode == Keys.ShiftKey || e.KeyCode == Keys.Menu || e.KeyCode == Keys.LWin || e.KeyCode == Keys.RWin)
            {
                return;
            }

            if (lstKeys.SelectedItems.Count == 0)
            {
                return;
            }

            // The Windows key is not read here, so a key captured in this box carries at most
            // Ctrl, Alt and Shift. For example, Ctrl+Alt+P gives Modifiers Control|Alt and KeyCode
            // P.
            HotKeyModifiers Modifiers = HotKeyModifiers.None;
            if (e.Control) Modifiers |= HotKeyModifiers.Control;
            if (e.Alt) Modifiers |= HotKeyModifiers.Alt;
            if (e.Shift) Modifiers |= HotKeyModifiers.Shift;

            SetKey(new HotKey(HotKeyNames[lstKeys.SelectedItems[0].Index], e.KeyCode, Modifiers));
        }

        private void cmdClear_Click(object sender, EventArgs e)
        {
            SetKey(null);
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            List<HotKey> Bound = new List<HotKey>();

            foreach (ListViewItem LI in lstKeys.Items)
            {
                HotKey hk = (HotKey)LI.Tag;

                if (hk == null)
                {
                    continue;
                }

                // Two rows clash when both KeyCode and Modifiers match, whatever their action
                // names. The first clash shows a warning and returns, leaving the form open and
                // Settings untouched.
                foreach (HotKey b in Bound)
                {
                    if (b.KeyCode == hk.KeyCode && b.Modifiers == hk.Modifiers)
                    {
                        MessageBox.Show(this, KeyText(hk) + " is used twice. Please give each action its own key.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
                Bound.Add(hk);
            }

            // Rows without a key were skipped above, so the saved list holds only bound actions,
            // in list order. Setting DialogResult to OK closes the modal form.
            List<HotKey> HK = ((frmMain)Owner).Settings.HotKeys;
            HK.Clear();
            HK.AddRange(Bound);

            DialogResult = DialogResult.OK;
        }
    }
}
