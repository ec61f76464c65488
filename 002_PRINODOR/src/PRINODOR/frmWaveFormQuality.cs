using System;
using System.Windows.Forms;

namespace PRINODOR
{
    /// <summary>
    /// Edits the waveform scale; frmMain sets and reads wfQ around ShowDialog.
    /// </summary>
    public partial class frmWaveFormQuality : Form
    {
        public frmWaveFormQuality()
        {
            InitializeComponent();
        }
    }
}
