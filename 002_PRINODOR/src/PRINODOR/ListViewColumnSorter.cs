using System;
using System.Collections;
using System.Windows.Forms;

namespace PRINODOR
{
    /// <summary>
    /// Sorts ListView items by the text of one column, ignoring case.
    /// </summary>
    public class ListViewColumnSorter : IComparer
    {
        private int _SortColumn = 0;
        private SortOrder _Order = SortOrder.None;
        private CaseInsensitiveComparer _Comparer = new CaseInsensitiveComparer();

        public ListViewColumnSorter()
        {
        }

        public int SortColumn
        {
            get { return _SortColumn; }
            set { _SortColumn = value; }
        }

        public SortOrder Order
        {
            get { return _Order; }
            set { _Order = value; }
        }

        public int Compare(object x, object y)
        {
            ListViewItem a = (ListViewItem)x;
            ListViewItem b = (ListViewItem)y;

            int result = _Comparer.Compare(a.SubItems[_SortColumn].Text, b.SubItems[_SortColumn].Text);

            if (_Order == SortOrder.Ascending)
            {
                return result;
            }
            else if (_Order == SortOrder.Descending)
            {
                return -result;
            }
            return 0;
        }
    }
}
