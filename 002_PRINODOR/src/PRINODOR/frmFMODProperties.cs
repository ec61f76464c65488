using System;
using System.Windows.Forms;

namespace PRINODOR
{
    /// <summary>
    /// Property grid on frmMain's FMODDisplay (reached through Owner); edits apply at once and
    /// frmMain stores them in its settings at exit.
    /// </summary>
    public partial class frmFMODProperties : Form
    {
        public frmFMODProperties()
        {
            InitializeComponent();
        }

        private void frmFMODProperties_Load(object sender, EventArgs e)
        {
            this.propertyGrid1.SelectedObject = ((frmMain)this.Owner).FMODDisplay;
        }
    }
}
