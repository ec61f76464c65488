using System;
using System.Windows.Forms;

namespace PRINODOR
{
    /// <summary>
    /// Changes the party-mode password in frmMain's Settings (reached through Owner). When a
    /// password is set it must be typed first; New and Confirm must match. "" means no password.
    /// </summary>
    public partial class frmPassword : Form
    {
        public frmPassword()
        {
            InitializeComponent();
        }

        private void frmPassword_Load(object sender, EventArgs e)
        {
            this.txtCurrent.Enabled = ((frmMain)this.Owner).Settings.Password.Length > 0;
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            cSettings Settings = ((frmMain)this.Owner).Settings;

            if (Settings.Password.Length > 0 && this.txtCurrent.Text != Settings.Password)
            {
                this.lbMessage.Text = "The current password is wrong.";
                this.txtCurrent.Clear();
                this.txtCurrent.Focus();
                return;
            }
            if (this.txtNew.Text != this.txtConfirm.Text)
            {
                this.lbMessage.Text = "The new passwords do not match.";
                this.txtConfirm.Clear();
                this.txtConfirm.Focus();
                return;
            }
            Settings.Password = this.txtNew.Text;
            this.DialogResult = DialogResult.OK;
        }
    }
}
