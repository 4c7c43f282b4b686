using System;
using System.Collections;
using System.Windows.Forms;

namespace LibExplorer
{
  /// <summary>
  /// Sorts the list's items by the text of one column, as text or as whole numbers. Choosing the
  /// column already sorted by reverses the order.
  /// </summary>
  public class ListViewItemComparer : IComparer
  {
    public enum ComparerMode
    {
      String,
      Integer
    }

    int lngColumn = 0;
    SortOrder sortOrder = SortOrder.Ascending;

    public ComparerMode[] ColumnModes;

    public int Column
    {
      get { return lngColumn; }
      set
      {
        if (value == lngColumn)
        {
          sortOrder = (sortOrder == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
        }
        else
        {
          sortOrder = SortOrder.Ascending;
        }
        lngColumn = value;
      }
    }

    public int Compare(object x, object y)
    {
      // The list sorts on every add, and an item is added before its sub-items; funcViewMan sorts
      // again once the list is filled.
      if (((ListViewItem)x).SubItems.Count <= lngColumn || ((ListViewItem)y).SubItems.Count <= lngColumn)
      {
        return 0;
      }
      string strX = ((ListViewItem)x).SubItems[lngColumn].Text;
      string strY = ((ListViewItem)y).SubItems[lngColumn].Text;
      int lngResult;
      if (ColumnModes[lngColumn] == ComparerMode.Integer)
      {
        lngResult = int.Parse(strX).CompareTo(int.Parse(strY));
      }
      else
      {
        lngResult = String.Compare(strX, strY);
      }
      if (sortOrder == SortOrder.Descending)
      {
        lngResult = -lngResult;
      }
      return lngResult;
    }
  }
}
