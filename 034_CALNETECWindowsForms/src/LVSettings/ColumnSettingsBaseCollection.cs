/*
 * Keeps a parent's column settings in display order and maintains a side table from each column
 * object to its display position. The CollectionBase hooks shift that table and set each column's
 * parent link as items are inserted, removed, replaced or cleared. Moves and XML loading edit the
 * list directly and then rebuild the table with Renumber. Missing positions are filled by the
 * parent's NewColumnSettings factory, and column change notices are forwarded back to the parent.
 */
using System;
using System.Collections;
using System.Xml;

namespace CALNETEC.Windows.Forms.LVSettings
{
  [Serializable]
  public class ColumnSettingsBaseCollection : CollectionBase, CALNETEC.Common.IXmlNodeSaveable
  {
    private ListViewSettingsBase _parent;
    /// <summary>
    /// Maps each column object to its zero-based display index; GetDisplayIndexOf reads it and
    /// returns -1 for a column with no entry.
    /// </summary>
    private Hashtable _htIndexByColumn = new Hashtable();

    public ColumnSettingsBaseCollection(ListViewSettingsBase yParent)
    {
      _parent = yParent;
    }

    public object SyncRoot
    {
      get
      {
        return List.SyncRoot;
      }
    }

    /// <summary>
    /// Both accessors grow the collection with parent-made columns up to the requested index. With
    /// 2 columns, reading index 4 adds new columns at 2, 3 and 4 and returns the last one. A
    /// negative index returns null on get and is ignored on set.
    /// </summary>
    public ColumnSettingsBase this[int yDisplayIndex]
    {
      set
      {
        lock (SyncRoot)
        {
          if (yDisplayIndex >= 0)
          {
            EnsureCount(yDisplayIndex + 1);
            List[yDisplayIndex] = value;
          }
        }
      }
      get
      {
        lock (SyncRoot)
        {
          if (yDisplayIndex >= 0)
          {
            EnsureCount(yDisplayIndex + 1);
            return List[yDisplayIndex] as ColumnSettingsBase;
          }
          else
          {
            return null;
          }
        }
      }
    }

    public ColumnSettingsBase GetColumnByPhysicalIndex(int yPhysicalIndex)
    {
      ColumnSettingsBase result = null;
      foreach (ColumnSettingsBase column in this)
      {
        if (column.PhysicalIndex == yPhysicalIndex)
        {
          result = column;
          break;
        }
      }
      return result;
    }

    public int GetDisplayIndexOf(ColumnSettingsBase yColumn)
    {
      lock (SyncRoot)
      {
        object val = _htIndexByColumn[yColumn];
        if (val != null)
        {
          return (int)val;
        }
        else
        {
          return -1;
        }
      }
    }

    public void ChangeColumnDisplayIndex(int yOldIndex, int yNewIndex)
    {
      lock (SyncRoot)
      {
        // Resolves the column through the indexer, which grows the collection if the old index is
        // past the end.
        ColumnSettingsBase column = this[yOldIndex];
        ChangeColumnDisplayIndex(column, yNewIndex);
      }
    }

    public void ChangeColumnDisplayIndex(ColumnSettingsBase yColumn, int yNewIndex)
    {
      lock (SyncRoot)
      {
        int newIndex = yNewIndex;
        int oldIndex = GetDisplayIndexOf(yColumn);
        if (oldIndex >= 0)
        {
          // Works on InnerList so the CollectionBase hooks do not fire; the index table is rebuilt
          // afterwards by Renumber. The new index counts after removal: moving A in [A,B,C] to 2
          // gives [B,C,A].
          object item = InnerList[oldIndex];
          InnerList.RemoveAt(oldIndex);
          InnerList.Insert(newIndex, item);
          Renumber();
        }
      }
    }

    public void Add(ColumnSettingsBase ySettings)
    {
      lock (SyncRoot)
      {
        List.Add(ySettings);
      }
    }

    public void Insert(int yDisplayIndex, ColumnSettingsBase ySettings)
    {
      lock (SyncRoot)
      {
        List.Insert(yDisplayIndex, ySettings);
      }
    }

    internal void OnColumnSettingsChanged(ColumnSettingsBase ySettings, string yProperty)
    {
      _parent.InternOnColumnSettingsChanged(ySettings, yProperty);
    }

    private void Renumber()
    {
      lock (SyncRoot)
      {
        _htIndexByColumn.Clear();
        int i = 0;
        foreach (object item in InnerList)
        {
          _htIndexByColumn[item] = i;
          i++;
        }
      }
    }

    private void EnsureCount(int yCount)
    {
      lock (SyncRoot)
      {
        // Each Add goes through OnInsertComplete, so every new column gets its display index and
        // parent.
        while (List.Count < yCount)
        {
          Add(_parent.NewColumnSettings());
        }
      }
    }

    #region IXmlNodeSaveable Members

    public virtual void ReadFromXmlNode(XmlNode yNode)
    {
      lock (SyncRoot)
      {
        // Clearing also empties the index table through OnClearComplete; only children named
        // ColumnSettings become columns, in document order.
        List.Clear();
        foreach (XmlNode cNode in yNode.ChildNodes)
        {
          if (cNode.LocalName == "ColumnSettings")
          {
            ColumnSettingsBase column = _parent.NewColumnSettings();
            column.ReadFromXmlNode(cNode);
            List.Add(column);
          }
        }
        Renumber();
      }
    }

    public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
    {
      lock (SyncRoot)
      {
        // One ColumnSettings child per column in display order, the order ReadFromXmlNode
        // restores.
        foreach (ColumnSettingsBase column in List)
        {
          XmlNode cNode = CALNETEC.Common.XmlHelper.CreateSubNode("ColumnSettings", yNode, yDocument);
          column.WriteToXmlNode(cNode, yDocument);
        }
      }
    }

    #endregion

    protected override void OnClearComplete()
    {
      base.OnClearComplete ();
      _htIndexByColumn.Clear();
    }

    private void HandleAdd(object ySettings)
    {
      ColumnSettingsBase column = ySettings as ColumnSettingsBase;
      if (column != null && column.Parent != this)
      {
        column.SetParent(this);
      }
    }
    
    private void HandleRemove(object ySettings)
    {
      ColumnSettingsBase column = ySettings as ColumnSettingsBase;
      if (column != null && column.Parent == this)
      {
        column.SetParent(null);
      }
    }

    protected override void OnInsertComplete(int index, object value)
    {
      base.OnInsertComplete (index, value);
      // Iterates over a copy because the loop writes to the table. Entries at or after the insert
      // position move up one: inserting at 1 into A0, B1, C2 gives B2, C3, and the new item gets
      // 1.
      foreach (DictionaryEntry el in new ArrayList(_htIndexByColumn))
      {
        int i = (int)el.Value;
        if (i >= index && el.Key != value)
        {
          i++;
          _htIndexByColumn[el.Key] = i;
        }
      }
      _htIndexByColumn[value] = index;
      (value as ColumnSettingsBase).DisplayIndex = index;
      HandleAdd(value);
    }

    protected override void OnRemoveComplete(int index, object value)
    {
      base.OnRemoveComplete (index, value);
      if (_htIndexByColumn.ContainsKey(value))
      {
        _htIndexByColumn.Remove(value);
      }
      // Entries after the removed position move down one to close the gap.
      foreach (DictionaryEntry el in new ArrayList(_htIndexByColumn))
      {
        int i = (int)el.Value;
        if (i >= index && el.Key != value)
        {
          i--;
          _htIndexByColumn[el.Key] = i;
        }
      }
      HandleRemove(value);
    }

    protected override void OnSetComplete(int index, object oldValue, object newValue)
    {
      base.OnSetComplete (index, oldValue, newValue);
      // A replacement keeps every other position, so only the old item's entry is dropped and the
      // new one takes its index.
      HandleRemove(oldValue);
      if (_htIndexByColumn.ContainsKey(oldValue))
      {
        _htIndexByColumn.Remove(oldValue);
      }
      _htIndexByColumn[newValue] = index;
      (newValue as ColumnSettingsBase).DisplayIndex = index;
      HandleAdd(newValue);
    }
  }
}
