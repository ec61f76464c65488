using System;
using System.Windows.Forms;

namespace PRINODOR
{
    /// <summary>
    /// Asks for the text to search the file list for; SearchString goes in prefilled and comes
    /// back with the typed text after DialogResult.OK.
    /// </summary>
    public partial class frmSearchString : Form
    {
        public string SearchString = "";

        public frmSearchString()
        {
            InitializeComponent();
        }

        private void frmSearchString_Load(object sender, EventArgs e)
        {
            this.txtSearch.Text = this.SearchString;
            this.txtSearch.SelectAll();
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            this.SearchString = this.txtSearch.Text;
        }
    }
}
