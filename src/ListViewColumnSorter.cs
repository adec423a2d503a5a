/*
 * Compares two ListView items by the text of one subitem, ignoring case, so a ListView can sort
 * its rows. SortColumn picks the subitem and Order picks the direction; both are read on every
 * comparison.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace DorvaTro
{
  public class ListViewColumnSorter : IComparer
  {
    private int _columnToSort;
    private SortOrder _orderOfSort;
    private CaseInsensitiveComparer _objectCompare;
    public ListViewColumnSorter()
    {
        _columnToSort = 0;
        _orderOfSort = SortOrder.None;
        _objectCompare = new CaseInsensitiveComparer();
    }

    public int Compare(Object x, Object y)
    {
        int compareResult;
        ListViewItem listviewX, listviewY;
        listviewX = (ListViewItem)x;
        listviewY = (ListViewItem)y;
        // Index 0 is the item's own text, and every item must have a subitem at this index or the
        // lookup throws.
        compareResult = _objectCompare.Compare(listviewX.SubItems[_columnToSort].Text, listviewY.SubItems[_columnToSort].Text);
        if (_orderOfSort == SortOrder.Ascending)
        {
            return compareResult;
        }
        else if (_orderOfSort == SortOrder.Descending)
        {
            return (-compareResult);
        }
        else
        {
            // With SortOrder.None every pair compares as equal.
            return 0;
        }
    }

    public int SortColumn
    {
        set
        {
            _columnToSort = value;
        }
        get
        {
            return _columnToSort;
        }
    }

    public SortOrder Order
    {
        set
        {
            _orderOfSort = value;
        }
        get
        {
            return _orderOfSort;
        }
    }
  }
}
