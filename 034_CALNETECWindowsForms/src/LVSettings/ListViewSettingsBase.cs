/*
 * Stores a list view's column layout and sort state, with its name and control path, so the layout
 * can be captured from a ListView, saved to XML and applied back. ReadFromListView walks the list
 * view's display order and fills the Columns collection position by position. ApplyToListView
 * restores the order, then the widths in physical order, then sorting for ListViewEx and
 * TreeListView. Sort state lives on each column as SortOrder, Sorted and SortOrderOrder.
 * NewColumnSettings and the comparer getters are the virtual points where derived settings types
 * plug in.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.LVSettings
{
  [Serializable]
  public class ListViewSettingsBase : CALNETEC.Common.IXmlNodeSaveable
  {
    private ColumnSettingsBaseCollection _columns;
    private string _listViewName = "";
    private string _listViewPath = "";

    public ListViewSettingsBase()
    {
      _columns = new ColumnSettingsBaseCollection(this);
    }

    public string ListViewName
    {
      set { _listViewName = value; }
      get { return _listViewName; }
    }

    public string ListViewPath
    {
      set{_listViewPath = value;}
      get { return _listViewPath; }
    }

    public virtual ColumnSettingsBaseCollection Columns
    {
      get
      {
        return _columns;
      }
    }

    /// <summary>
    /// Used by the collection whenever it creates a column, both when growing and when reading XML;
    /// override it to supply a derived column type.
    /// </summary>
    public virtual ColumnSettingsBase NewColumnSettings()
    {
      return new ColumnSettingsBase();
    }

    protected virtual IComparer GetColumnSortOrderOrderComparer()
    {
      return new ColumnSettingsBase.ColumnSettingsSortComparer();
    }

    protected virtual IComparer GetColumnPhysicalIndexComparer()
    {
      return new ColumnSettingsBase.ColumnSettingsPhysicalIndexComparer();
    }

    public ColumnSettingsBase[] GetSortedColumns()
    {
      ArrayList ar = new ArrayList(_columns);
      ar.Sort(GetColumnSortOrderOrderComparer());
      // Drops unsorted columns after ordering; stepping i back after RemoveAt keeps the next
      // element from being skipped.
      for (int i = 0; i < ar.Count; i++)
      {
        if ((ar[i] as ColumnSettingsBase).SortOrder == SortOrder.None)
        {
          ar.RemoveAt(i);
          i--;
        }
      }
      return ar.ToArray(typeof(ColumnSettingsBase)) as ColumnSettingsBase[];
    }

    public void ClearSortedColumns()
    {
      foreach (ColumnSettingsBase column in _columns)
      {
        column.SortOrder = SortOrder.None;
        column.SortOrderOrder = 0;
      }
    }

    public void SetSortedColumn(int yPhysicalIndex, SortOrder ySortOrder)
    {
      ColumnSettingsBase column = _columns.GetColumnByPhysicalIndex(yPhysicalIndex);
      // Nothing changes when no column has that physical index; otherwise this becomes the only
      // sorted column.
      if (column != null)
      {
        ClearSortedColumns();
        column.SortOrder = ySortOrder;
        column.SortOrderOrder = 0;
      }
    }

    public void AddSortedColumn(int yPhysicalIndex, SortOrder ySortOrder)
    {
      ColumnSettingsBase column = _columns.GetColumnByPhysicalIndex(yPhysicalIndex);
      // Nothing changes when no column has that physical index; other sorted columns keep their
      // direction.
      if (column != null)
      {
        column.SortOrder = ySortOrder;
        column.SortOrderOrder = 0;


        ArrayList ar = new ArrayList(_columns);
        ar.Sort(GetColumnSortOrderOrderComparer());
        // The other sorted columns are numbered 1, 2, 3... in comparer order, while the new
        // column keeps 0; unsorted columns and the new one are skipped.
        int aktOrder = 1;
        for (int i = 0; i < ar.Count; i++)
        {
          ColumnSettingsBase aCol = ar[i] as ColumnSettingsBase;
          if (aCol.SortOrder == SortOrder.None || aCol == column)
          {
            continue;
          }
          aCol.SortOrderOrder = aktOrder;
          aktOrder++;
        }
      }
    }

    /// <summary>
    /// Element i is the physical index of the column shown at display position i: display order of
    /// physical 2, 0, 1 gives {2, 0, 1}.
    /// </summary>
    public int[] GetColumnOrderArray()
    {
      ArrayList ar = new ArrayList();
      foreach (ColumnSettingsBase column in Columns)
      {
        ar.Add(column.PhysicalIndex);
      }
      return ar.ToArray(typeof(int)) as int[];
    }

    public ColumnSettingsBase[] GetColumnsInPhysicalOrder()
    {
      ArrayList ar = new ArrayList(Columns);
      ar.Sort(GetColumnPhysicalIndexComparer());
      return ar.ToArray(typeof(ColumnSettingsBase)) as ColumnSettingsBase[];
    }

    public void ReadFromListView(ListView yListView)
    {
      _listViewName = yListView.Name;
      _listViewPath = ControlHelpers.GetControlNamePath(yListView);
      int[] columnOrder = ControlHelpers.GetListViewColumnOrder(yListView);
      // Without an order from the control, display order is taken to equal physical order 0..n-1.
      if (columnOrder == null)
      {
        ArrayList ar = new ArrayList();
        for (int i = 0; i < yListView.Columns.Count; i++)
        {
          ar.Add(i);
        }
        columnOrder = ar.ToArray(typeof(int)) as int[];
      }
      int aktDisplayIndex = 0;
      foreach (int physicalIndex in columnOrder)
      {
        ColumnHeader header = yListView.Columns[physicalIndex];
        // The indexer creates missing entries, so the collection grows to the list view's column
        // count; entries beyond that count keep their earlier values.
        ColumnSettingsBase xColumn = Columns[aktDisplayIndex];
        xColumn.PhysicalIndex = physicalIndex;
        // A width of zero marks a column as hidden, matching ApplyToListView, which writes width 0
        // for invisible columns.
        xColumn.Visible = header.Width > 0;
        xColumn.Width = header.Width;
        xColumn.Sorted = false;
        xColumn.SortOrder = SortOrder.None;
        xColumn.SortOrderOrder = 0;
        if (yListView is CALNETEC.Windows.Forms.ListViewEx)
        {
          ListViewEx lex = yListView as ListViewEx;
          xColumn.SortOrder = lex.GetColumnSortOrder(physicalIndex);
          int order = lex.GetColumnSortOrderOrder(physicalIndex);
          // A negative position from ListViewEx means the column is not part of the sort.
          if (order >= 0)
          {
            xColumn.Sorted = true;
            xColumn.SortOrderOrder = order;
          }
        }
        aktDisplayIndex++;
      }
      if (yListView is TreeListView)
      {
        TreeListView tlv = yListView as TreeListView;
        // The TreeListView comparer names a single column, so SetSortedColumn clears the sort on
        // every other column first.
        if (tlv.Comparer != null && tlv.Comparer.SortOrder != SortOrder.None)
        {
          SetSortedColumn(tlv.Comparer.Column, tlv.Comparer.SortOrder);
        }
      }
    }

    public void ApplyToListView(ListView yListView)
    {
      int aktCount = yListView.Columns.Count;
      ColumnSettingsBase[] xColumns = GetColumnsInPhysicalOrder();
      // Only as many headers as both sides have are updated.
      if (xColumns.Length < aktCount)
      {
        aktCount = xColumns.Length;
      }

      int[] columnOrder = GetColumnOrderArray();

      // Display order is set before the widths; header i is paired with the i-th setting in
      // physical order.
      CALNETEC.Windows.Forms.ControlHelpers.SetListViewColumnOrder(yListView, columnOrder);
      for (int i = 0; i < aktCount; i++)
      {
        ColumnSettingsBase column = xColumns[i];
        ColumnHeader header = yListView.Columns[i];
        if (column.Visible)
        {
          header.Width = column.Width;
        }
        else
        {
          header.Width = 0;
        }
        if (yListView is ListViewEx)
        {
          (yListView as ListViewEx).SetColumnSortOrder(column.PhysicalIndex, column.SortOrder);
        }
      }
      if (yListView is CALNETEC.Windows.Forms.ListViewEx)
      {
        ListViewEx lv = yListView as ListViewEx;
        ColumnSettingsBase[] sortedColumns = GetSortedColumns();
        // Sorts are applied from last to first, so the column that is first in comparer order is
        // sorted last.
        for (int i = sortedColumns.Length - 1; i >= 0; i--)
        {
          ColumnSettingsBase column = sortedColumns[i];
          // Skips columns not flagged Sorted and those whose physical index lies outside the list
          // view's columns.
          if (column.Sorted && column.PhysicalIndex >= 0 && column.PhysicalIndex < yListView.Columns.Count)
          {
            lv.Sort(column.PhysicalIndex, column.SortOrder);
          }
        }
      }
      if (yListView is TreeListView)
      {
        TreeListView tlv = yListView as TreeListView;
        if (tlv.Comparer != null)
        {
          ColumnSettingsBase[] sortedColumns = GetSortedColumns();
          // TreeListView takes only the first sorted column; with none, its sort is cleared.
          if (sortedColumns.Length > 0)
          {
            tlv.Sort(sortedColumns[0].PhysicalIndex, sortedColumns[0].SortOrder);
          }
          else
          {
            tlv.ClearSort();
          }
        }
      }
    }

    protected virtual void OnColumnSettingsChanged(ColumnSettingsBase ySettings, string yProperty)
    {
    }

    /// <summary>
    /// Receives the column collection's change notices and passes them to the overridable hook.
    /// </summary>
    internal void InternOnColumnSettingsChanged(ColumnSettingsBase ySettings, string yProperty)
    {
      OnColumnSettingsChanged(ySettings, yProperty);
    }

    #region IXmlNodeSaveable Members

    public virtual void ReadFromXmlNode(XmlNode yNode)
    {
      // Columns come from a Columns child element; missing attributes give an empty name and path.
      CALNETEC.Common.XmlHelper.FillFromSubNode(_columns, "Columns", yNode);
      _listViewName = CALNETEC.Common.XmlHelper.GetAttributeValue("ListViewName", "", yNode);
      _listViewPath = CALNETEC.Common.XmlHelper.GetAttributeValue("ListViewPath", "", yNode);
    }

    public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
    {
      CALNETEC.Common.XmlHelper.WriteToSubNode(_columns, "Columns", yNode, yDocument);
      CALNETEC.Common.XmlHelper.SetAttributeValue("ListViewName", _listViewName, yNode, yDocument);
      CALNETEC.Common.XmlHelper.SetAttributeValue("ListViewPath", _listViewPath, yNode, yDocument);
    }

    #endregion
  }
}
