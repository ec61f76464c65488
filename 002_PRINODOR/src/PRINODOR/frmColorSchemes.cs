/*
 * Edits the owning frmMain's list of colour schemes directly, with no copy and no undo. Selecting
 * a list entry shows that scheme in the property grid, and each grid edit updates the entry's
 * text. A grid edit also reapplies the scheme through LoadColorScheme when the edited scheme is
 * the current one. List positions always match ColorSchemes indexes, because New, Delete and Load
 * change both in step.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PRINODOR
{
    /// <summary>
    /// Edits frmMain's colour schemes (reached through Owner) in place: edits are live, built-in
    /// schemes are shown read-only, New copies the selected scheme, Use makes the selection the
    /// current scheme. Settings.ColorSchemeIndex is kept pointing at the current scheme.
    /// </summary>
    public partial class frmColorSchemes : Form
    {
        /// <summary>
        /// Taken from Owner in Load, so the form must be shown with frmMain as its owner.
        /// </summary>
        frmMain m_Main;
        /// <summary>
        /// Set while a list item's text is replaced, so the resulting selection change does not
        /// re-run the grid and button logic.
        /// </summary>
        bool m_Updating = false;

        public frmColorSchemes()
        {
            InitializeComponent();
        }

        private void frmColorSchemes_Load(object sender, EventArgs e)
        {
            m_Main = (frmMain)this.Owner;
            foreach (cColorScheme s in m_Main.ColorSchemes)
                this.lstSchemes.Items.Add(s.SchemeName);
            // Setting SelectedIndex raises SelectedIndexChanged, which fills the grid; the stored
            // index must be within the list.
            this.lstSchemes.SelectedIndex = m_Main.Settings.ColorSchemeIndex;
        }

        private void lstSchemes_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_Updating)
                return;
            int i = this.lstSchemes.SelectedIndex;
            if (i < 0)
            {
                this.propertyGrid1.SelectedObject = null;
                this.cmdDelete.Enabled = false;
                this.cmdUse.Enabled = false;
                return;
            }
            cColorScheme s = m_Main.ColorSchemes[i];
            this.propertyGrid1.SelectedObject = s;
            // The scheme class does not lock built-in schemes itself; the editor does.
            this.propertyGrid1.Enabled = !s.BuildIn;
            // Deleting is allowed only for user schemes and only while at least two schemes
            // remain, so the list never becomes empty.
            this.cmdDelete.Enabled = !s.BuildIn && m_Main.ColorSchemes.Count > 1;
            this.cmdUse.Enabled = true;
        }

        private void cmdNew_Click(object sender, EventArgs e)
        {
            int i = this.lstSchemes.SelectedIndex;
            // With nothing selected, New copies the current scheme.
            if (i < 0)
                i = m_Main.Settings.ColorSchemeIndex;
            cColorScheme s = (cColorScheme)m_Main.ColorSchemes[i].Clone();
            s.BuildIn = false;
            s.SchemeName = "Copy of " + s.SchemeName;
            m_Main.ColorSchemes.Add(s);
            this.lstSchemes.Items.Add(s.SchemeName);
            // Selecting the copy shows it in the grid, where it can be edited because BuildIn is
            // false.
            this.lstSchemes.SelectedIndex = this.lstSchemes.Items.Count - 1;
        }

        private void cmdDelete_Click(object sender, EventArgs e)
        {
            int i = this.lstSchemes.SelectedIndex;
            if (i < 0 || m_Main.ColorSchemes[i].BuildIn || m_Main.ColorSchemes.Count < 2)
                return;

            m_Main.ColorSchemes.RemoveAt(i);
            this.lstSchemes.Items.RemoveAt(i);

            // If the current scheme was 3 and index 1 is deleted, the same scheme is now at 2. If
            // the current scheme itself is deleted, the index falls back to scheme 0, which is
            // then applied.
            if (m_Main.Settings.ColorSchemeIndex > i)
                m_Main.Settings.ColorSchemeIndex--;
            else if (m_Main.Settings.ColorSchemeIndex == i)
            {
                m_Main.Settings.ColorSchemeIndex = 0;
                m_Main.LoadColorScheme(m_Main.ColorSchemes[0]);
            }
            // Keeps the same position, or moves to the last entry; for example, deleting index 3
            // of 4 selects 2.
            this.lstSchemes.SelectedIndex = Math.Min(i, this.lstSchemes.Items.Count - 1);
        }

        private void cmdUse_Click(object sender, EventArgs e)
        {
            int i = this.lstSchemes.SelectedIndex;
            if (i < 0)
                return;
            m_Main.Settings.ColorSchemeIndex = i;
            m_Main.LoadColorScheme(m_Main.ColorSchemes[i]);
        }

        private void propertyGrid1_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            int i = this.lstSchemes.SelectedIndex;
            if (i < 0)
                return;
            m_Updating = true;
            this.lstSchemes.Items[i] = m_Main.ColorSchemes[i].SchemeName;
            // Replacing the item text can drop the selection, so the index is set again while
            // m_Updating is still true.
            this.lstSchemes.SelectedIndex = i;
            m_Updating = false;
            if (i == m_Main.Settings.ColorSchemeIndex)
                m_Main.LoadColorScheme(m_Main.ColorSchemes[i]);
        }
    }
}
