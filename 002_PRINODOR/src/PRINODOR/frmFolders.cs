using System;
using System.Windows.Forms;

namespace PRINODOR
{
    /// <summary>
    /// Edits the folders to scan: Settings.ScanPaths and Settings.ScanPathsEnabled, kept parallel
    /// by index (a checked row is enabled). "Scan now" sets DoScan; the checks are written back
    /// whenever the form closes.
    /// </summary>
    public partial class frmFolders : Form
    {
        public cSettings Settings;
        public bool DoScan = false;

        public frmFolders()
        {
            InitializeComponent();
        }

        private void frmFolders_Load(object sender, EventArgs e)
        {
            for (int i = 0; i < Settings.ScanPaths.Count; i++)
                this.lstFolders.Items.Add((string)Settings.ScanPaths[i], (bool)Settings.ScanPathsEnabled[i]);
        }

        private void cmdAdd_Click(object sender, EventArgs e)
        {
            if (this.folderBrowserDialog1.ShowDialog(this) != DialogResult.OK)
                return;

            string path = this.folderBrowserDialog1.SelectedPath;
            int i = Settings.ScanPaths.IndexOf(path);
            if (i >= 0)
            {
                // A folder already in the list is only enabled.
                this.lstFolders.SetItemChecked(i, true);
                return;
            }
            Settings.ScanPaths.Add(path);
            Settings.ScanPathsEnabled.Add(true);
            this.lstFolders.Items.Add(path, true);
        }

        private void cmdRemove_Click(object sender, EventArgs e)
        {
            int i = this.lstFolders.SelectedIndex;
            if (i < 0)
                return;
            Settings.ScanPaths.RemoveAt(i);
            Settings.ScanPathsEnabled.RemoveAt(i);
            this.lstFolders.Items.RemoveAt(i);
        }

        private void cmdScan_Click(object sender, EventArgs e)
        {
            this.DoScan = true;
            this.Close();
        }

        private void frmFolders_FormClosing(object sender, FormClosingEventArgs e)
        {
            for (int i = 0; i < this.lstFolders.Items.Count; i++)
                Settings.ScanPathsEnabled[i] = this.lstFolders.GetItemChecked(i);
        }
    }
}
