using System;
using System.Windows.Forms;

namespace PRINODOR
{
    /// <summary>
    /// The party-mode / master-mode check: the caller sets PasswordToAsk (and may set Text) and
    /// gets DialogResult.OK only when the typed text equals it exactly. A wrong entry is cleared
    /// and the form stays open; Cancel closes it without OK.
    /// </summary>
    public partial class frmAskPassword : Form
    {
        public string PasswordToAsk = "";

        public frmAskPassword()
        {
            InitializeComponent();
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            if (this.txtPassword.Text == this.PasswordToAsk)
            {
                this.DialogResult = DialogResult.OK;
                return;
            }
            this.lbWrong.Text = "Wrong password";
            this.txtPassword.Clear();
            this.txtPassword.Focus();
        }
    }
}
