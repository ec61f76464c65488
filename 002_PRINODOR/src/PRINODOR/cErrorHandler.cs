using System;
using System.Windows.Forms;

namespace PRINODOR
{
    /// <summary>
    /// Shows an unexpected error to the user. It never throws.
    /// </summary>
    public static class cErrorHandler
    {
        public static void ShowError(Exception ex, string Source)
        {
            try
            {
                MessageBox.Show("An error occurred in " + Source + ":\n\n" + (ex != null ? ex.Message : ""), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch
            {
                //Nothing left to report to
            }
        }
    }
}
