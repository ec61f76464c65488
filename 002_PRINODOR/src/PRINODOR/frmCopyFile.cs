using System;
using System.Windows.Forms;

namespace PRINODOR
{
    /// <summary>
    /// Modeless progress form for file copies. The caller sets the labels and bars and reads
    /// Aborted after each file and during a copy; the Abort button sets it.
    /// </summary>
    public partial class frmCopyFile : Form
    {
        bool m_Aborted = false;

        public frmCopyFile()
        {
            InitializeComponent();
        }

        public bool Aborted
        {
            get { return m_Aborted; }
        }

        /// <summary>
        /// Progress of the current file. value is clamped to 0..max (a 0-byte file gives a NaN
        /// percentage, which arrives here as int.MinValue).
        /// </summary>
        public void ProgressBar1(int value, int max)
        {
            SetBar(this.pgsCur, value, max);
        }

        /// <summary>
        /// Overall progress (files done of all files).
        /// </summary>
        public void ProgressBar2(int value, int max)
        {
            SetBar(this.pgsAll, value, max);
        }

        public void Progress1Clear()
        {
            this.pgsCur.Value = 0;
        }

        private void SetBar(ProgressBar bar, int value, int max)
        {
            bar.Maximum = max;
            bar.Value = Math.Max(0, Math.Min(value, max));
        }

        private void cmdAbort_Click(object sender, EventArgs e)
        {
            m_Aborted = true;
            this.cmdAbort.Enabled = false;
        }
    }
}
