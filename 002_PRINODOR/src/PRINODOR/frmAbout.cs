using System;
using System.Windows.Forms;

namespace PRINODOR
{
    /// <summary>
    /// Shows the program's name and version; frmMain opens it modally and disposes it.
    /// </summary>
    public partial class frmAbout : Form
    {
        public frmAbout()
        {
            InitializeComponent();
            this.lbProduct.Text = Application.ProductName + " " + Application.ProductVersion;
        }
    }
}
