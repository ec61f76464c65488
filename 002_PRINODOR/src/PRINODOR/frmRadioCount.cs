using System;
using System.Windows.Forms;

namespace PRINODOR
{
    /// <summary>
    /// Progress shown while the track count of each radio station is updated. The caller
    /// (frmMain.UpdateRadioStationTrackCount) sets the bar, logo and title for each station.
    /// </summary>
    public partial class frmRadioCount : Form
    {
        public frmRadioCount()
        {
            InitializeComponent();
        }
    }
}
