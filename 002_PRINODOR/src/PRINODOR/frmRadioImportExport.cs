using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PRINODOR
{
    /// <summary>
    /// Picks the radio stations to export or import. The caller sets Text, cmdOK.Text and
    /// RadioStations; after OK, Checked[i] tells whether RadioStations[i] was picked.
    /// </summary>
    public partial class frmRadioImportExport : Form
    {
        public List<cRadioStation> RadioStations;
        public bool[] Checked = new bool[0];

        public frmRadioImportExport()
        {
            InitializeComponent();
        }

        private void frmRadioImportExport_Load(object sender, EventArgs e)
        {
            lstStations.Items.Clear();

            if (RadioStations == null)
            {
                return;
            }

            // One line per station in list order, so line i is RadioStations[i].
            for (int i = 0; i < RadioStations.Count; i++)
            {
                lstStations.Items.Add(RadioStations[i].StationName, true);
            }
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            Checked = new bool[lstStations.Items.Count];

            for (int i = 0; i < Checked.Length; i++)
            {
                Checked[i] = lstStations.GetItemChecked(i);
            }
        }
    }
}
