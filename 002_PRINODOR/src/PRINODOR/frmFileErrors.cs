using System;
using System.Windows.Forms;

namespace PRINODOR
{
    /// <summary>
    /// Lists the files a folder scan could not read; ScanFolders fills lstErrors (file, problem)
    /// before showing it.
    /// </summary>
    public partial class frmFileErrors : Form
    {
        public frmFileErrors()
        {
            InitializeComponent();
        }
    }
}
