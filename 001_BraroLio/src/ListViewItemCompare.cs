using System;
using System.Collections;
using System.Windows.Forms;

namespace BraroLio
{
    /// <summary>
    /// Orders list rows by the text of one column, dates as dates, in the given order.
    /// </summary>
    public class ListViewItemCompare : IComparer
    {
        private int column;
        private SortOrder order;

        public ListViewItemCompare(int column, SortOrder order)
        {
            this.column = column;
            this.order = order;
        }

        public int Compare(object x, object y)
        {
            string a = texto((ListViewItem)x);
            string b = texto((ListViewItem)y);
            DateTime da, db;
            int r;
            // Cells compare as dates only when both parse. If either is not a date, both compare
            // as current-culture text.
            if (DateTime.TryParse(a, out da) && DateTime.TryParse(b, out db))
                r = DateTime.Compare(da, db);
            else
                r = String.Compare(a, b, StringComparison.CurrentCulture);
            return order == SortOrder.Descending ? -r : r;
        }

        private string texto(ListViewItem it)
        {
            // A row with fewer subitems than the column sorts as empty text.
            return column < it.SubItems.Count ? it.SubItems[column].Text : "";
        }
    }
}
