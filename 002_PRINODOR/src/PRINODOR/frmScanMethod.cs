using System;
using System.Windows.Forms;

namespace PRINODOR
{
    /// <summary>
    /// Asks how to scan the folders: ScanMode (one of cFileSystem.ScanModes, files-differential by
    /// default) and whether the playlists are cleared. Read after DialogResult.OK.
    /// </summary>
    public partial class frmScanMethod : Form
    {
        public frmScanMethod()
        {
            InitializeComponent();
        }

        public cFileSystem.ScanModes ScanMode
        {
            get
            {
                if (this.rbComplete.Checked)
                    return cFileSystem.ScanModes.smComplete;
                if (this.rbFolders.Checked)
                    return cFileSystem.ScanModes.smFoldersDifferential;
                return cFileSystem.ScanModes.smFilesDifferential;
            }
        }

        public bool ClearPlaylists
        {
            get { return this.chkClearPlaylists.Checked; }
        }
    }
}
