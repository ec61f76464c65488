using System;
using System.Windows.Forms;

namespace PRINODOR
{
    /// <summary>
    /// Asks for a name and creates the playlist in frmMain's database (reached through Owner).
    /// After DialogResult.OK, NewPlaylistID holds the new playlist's ID.
    /// </summary>
    public partial class frmPlaylists : Form
    {
        public int NewPlaylistID = -1;

        public frmPlaylists()
        {
            InitializeComponent();
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            string name = this.txtName.Text.Trim();
            if (name.Length == 0)
            {
                this.lbMessage.Text = "Please enter a name.";
                this.txtName.Focus();
                return;
            }
            // AddPlaylist shows its own error and returns -1 when the insert fails.
            int id = new cFileSystem().AddPlaylist(name, ((frmMain)this.Owner).Con);
            if (id > 0)
            {
                this.NewPlaylistID = id;
                this.DialogResult = DialogResult.OK;
            }
        }
    }
}
