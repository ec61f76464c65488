/*
 * Edits copies of the caller's radio stations and hands them back only when OK is pressed and
 * every station passes the checks. On load each station is deep-copied into Stations, and
 * lstStations gets one item per copy, so index i means the same station in both. ShowStation fills
 * the edit boxes from the selected copy. Editor_TextChanged writes every box straight back into
 * that copy on each change. The Loading flag marks changes the code makes itself, so that the two
 * event handlers ignore them and do not write back half-updated boxes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace PRINODOR
{
    /// <summary>
    /// Edits the radio stations. The caller passes its own list in RadioStations and never reads
    /// it back, so OK changes that list object in place; the dialog works on copies until then,
    /// and Cancel leaves the list untouched.
    /// </summary>
    public partial class frmRadioSchemes : Form
    {
        /// <summary>
        /// Must be set before OK is pressed, because cmdOK_Click clears and refills this list
        /// object; when it is null the dialog simply opens empty.
        /// </summary>
        public List<cRadioStation> RadioStations;

        /// <summary>
        /// Working copies; item i of lstStations always shows Stations[i].StationName, so every add
        /// or remove updates both at the same index.
        /// </summary>
        private List<cRadioStation> Stations = new List<cRadioStation>();
        /// <summary>
        /// True while the code itself sets control values, so the change handlers skip the events
        /// this raises.
        /// </summary>
        private bool Loading;

        public frmRadioSchemes()
        {
            InitializeComponent();
        }

        private void frmRadioSchemes_Load(object sender, EventArgs e)
        {
            if (RadioStations != null)
            {
                foreach (cRadioStation rs in RadioStations)
                {
                    // The lists are copied so that edits do not reach the caller before OK; the
                    // logo object itself is shared, since only the reference is assigned.
                    cRadioStation c = new cRadioStation();
                    c.StationName = rs.StationName;
                    c.StationLogo = rs.StationLogo;
                    c.NumberOfTracks = rs.NumberOfTracks;
                    // The List<string> copy constructor throws on null, so Genres, Years and
                    // NoWords must be non-null in the caller's stations.
                    c.Genres = new List<string>(rs.Genres);
                    c.Years = new List<string>(rs.Years);
                    c.SearchCriteria = rs.SearchCriteria;
                    c.NoWords = new List<string>(rs.NoWords);
                    Stations.Add(c);
                    lstStations.Items.Add(c.StationName);
                }
            }

            if (lstStations.Items.Count > 0)
            {
                // Setting the index raises SelectedIndexChanged, which shows the station; with no
                // stations ShowStation is called directly to blank and disable the editor.
                lstStations.SelectedIndex = 0;
            }
            else
            {
                ShowStation();
            }
        }

        /// <summary>
        /// Splits a comma list, trimming each item and dropping empty ones (an empty word would
        /// throw where cFileSystem reads its +/- prefix).
        /// </summary>
        private static List<string> SplitList(string Text)
        {
            List<string> l = new List<string>();

            // For example, " rock, ,pop " gives ["rock", "pop"].
            foreach (string s in Text.Split(','))
            {
                if (s.Trim().Length > 0)
                {
                    l.Add(s.Trim());
                }
            }
            return l;
        }

        private void ShowStation()
        {
            int i = lstStations.SelectedIndex;

            // Without this guard each Text assignment would fire Editor_TextChanged, which would
            // store the still-stale values of the other boxes into the station.
            Loading = true;
            if (i < 0)
            {
                txtName.Text = txtGenres.Text = txtYears.Text = txtSearch.Text = txtNoWords.Text = "";
                picLogo.Image = null;
            }
            else
            {
                txtName.Text = Stations[i].StationName;
                txtGenres.Text = string.Join(", ", Stations[i].Genres.ToArray());
                txtYears.Text = string.Join(", ", Stations[i].Years.ToArray());
                // SearchCriteria is kept as "a,b", and is shown here as "a, b".
                txtSearch.Text = string.Join(", ", SplitList(Stations[i].SearchCriteria).ToArray());
                txtNoWords.Text = string.Join(", ", Stations[i].NoWords.ToArray());
                picLogo.Image = Stations[i].StationLogo;
            }
            Loading = false;

            pnlStation.Enabled = i >= 0;
            cmdRemove.Enabled = i >= 0;
        }

        private void lstStations_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!Loading)
            {
                ShowStation();
            }
        }

        private void Editor_TextChanged(object sender, EventArgs e)
        {
            int i = lstStations.SelectedIndex;

            if (Loading || i < 0)
            {
                return;
            }

            // Each keystroke in any box rebuilds all five fields of the selected station from the
            // boxes.
            Stations[i].StationName = txtName.Text;
            Stations[i].Genres = SplitList(txtGenres.Text);
            Stations[i].Years = SplitList(txtYears.Text);
            // The search terms are stored comma-joined with no spaces: "a , b" becomes "a,b".
            Stations[i].SearchCriteria = string.Join(",", SplitList(txtSearch.Text).ToArray());
            // An excluded word without a sign is stored with "-", the filter's sign for "must not match".
            Stations[i].NoWords = SplitList(txtNoWords.Text).ConvertAll(w => w.StartsWith("+") || w.StartsWith("-") ? w : "-" + w);

            // Replacing the item text can raise SelectedIndexChanged; the guard keeps that from
            // reloading the boxes while the user types.
            Loading = true;
            lstStations.Items[i] = txtName.Text;
            Loading = false;
        }

        private void cmdAdd_Click(object sender, EventArgs e)
        {
            cRadioStation c = new cRadioStation();
            c.StationName = "New Station";
            Stations.Add(c);
            // Items.Add returns the new item's index, and selecting it shows the new station
            // through SelectedIndexChanged.
            lstStations.SelectedIndex = lstStations.Items.Add(c.StationName);
            txtName.Focus();
            txtName.SelectAll();
        }

        private void cmdRemove_Click(object sender, EventArgs e)
        {
            int i = lstStations.SelectedIndex;

            if (i < 0)
            {
                return;
            }

            Stations.RemoveAt(i);
            // Events raised by the removal are ignored, because the selected index they would read
            // is stale.
            Loading = true;
            lstStations.Items.RemoveAt(i);
            Loading = false;
            // Selects the item that moved into the gap, or the new last one. Removing index 2 of 3
            // selects 1, and removing the only station gives -1. ShowStation is then called
            // directly, because the index may not change and so no event fires.
            lstStations.SelectedIndex = Math.Min(i, lstStations.Items.Count - 1);
            ShowStation();
        }

        private void cmdLogo_Click(object sender, EventArgs e)
        {
            int i = lstStations.SelectedIndex;

            if (i < 0 || dlgLogo.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            try
            {
                // If the file cannot be loaded, the station keeps its previous logo.
                Stations[i].StationLogo = new Bitmap(dlgLogo.FileName);
                picLogo.Image = Stations[i].StationLogo;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Unable to load the logo: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void cmdNoLogo_Click(object sender, EventArgs e)
        {
            int i = lstStations.SelectedIndex;

            if (i < 0)
            {
                return;
            }

            Stations[i].StationLogo = null;
            picLogo.Image = null;
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            // Years go into the SQL unquoted, so only digits with an optional "%" (decade) or
            // "%%" (century) wildcard at the end are accepted.
            Regex Year = new Regex("^[0-9]+%{0,2}$");

            // Stations are checked in order, and the first one with a problem is selected and
            // reported. Within a station the loop runs to the end, so the last bad year is the one
            // named: "1994", "199%" and "19%%" pass, while "19x" and "%199" fail.
            for (int i = 0; i < Stations.Count; i++)
            {
                string Problem = null;

                if (Stations[i].StationName.Trim().Length == 0)
                {
                    Problem = "Please enter a name for the station.";
                }
                else
                {
                    foreach (string y in Stations[i].Years)
                    {
                        if (!Year.IsMatch(y))
                        {
                            Problem = "\"" + y + "\" is not a valid year. Use a year (1994), a decade (199%) or a century (19%%).";
                        }
                    }
                }

                if (Problem != null)
                {
                    lstStations.SelectedIndex = i;
                    MessageBox.Show(this, Problem, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }

            // Names are trimmed only once every station has passed.
            foreach (cRadioStation c in Stations)
            {
                c.StationName = c.StationName.Trim();
            }

            RadioStations.Clear();
            RadioStations.AddRange(Stations);

            // DialogResult is set only here, so a failed check leaves the dialog open.
            DialogResult = DialogResult.OK;
        }
    }
}
