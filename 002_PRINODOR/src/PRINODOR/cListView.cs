using System;
using System.Windows.Forms;

namespace PRINODOR
{
    /// <summary>
    /// A ListView drawn double-buffered, so it does not flicker while the lists are refilled.
    /// </summary>
    public class cListView : ListView
    {
        public cListView()
        {
            this.DoubleBuffered = true;
        }
    }
}
