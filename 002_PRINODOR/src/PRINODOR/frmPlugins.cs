/*
 * Fills a details list with one row per plugin returned by cFileSystem(true).Get_iA_Plugins, and
 * stores each plugin object in its row's Tag. The About button reads that Tag back to call the
 * selected plugin's ShowAbout. Rows are built once, on Load.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FI_PlugIn;

namespace PRINODOR
{
    /// <summary>
    /// Lists the loaded attribute plugins; About shows the selected plugin's own about box.
    /// </summary>
    public partial class frmPlugins : Form
    {
        public frmPlugins()
        {
            InitializeComponent();
        }

        private void frmPlugins_Load(object sender, EventArgs e)
        {
            List<iAttributeHandler> plugins = new cFileSystem(true).Get_iA_Plugins;
            foreach (iAttributeHandler p in plugins)
            {
                ListViewItem li = new ListViewItem(p.PluginName);
                li.SubItems.Add(p.PluginAuthor);
                // The handled extensions share one cell, so a plugin handling "mp3" and "ogg"
                // shows "mp3, ogg".
                li.SubItems.Add(string.Join(", ", p.HandledExtensions.ToArray()));
                li.SubItems.Add(p.PluginDescription);
                li.Tag = p;
                this.lstPlugins.Items.Add(li);
            }
        }

        private void cmdAbout_Click(object sender, EventArgs e)
        {
            // MultiSelect is off, so this check only skips the click when no row is selected.
            if (this.lstPlugins.SelectedItems.Count == 1)
                ((iAttributeHandler)this.lstPlugins.SelectedItems[0].Tag).ShowAbout();
        }

        private void cmdClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
