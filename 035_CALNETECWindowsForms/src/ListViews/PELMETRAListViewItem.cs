using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.ListViews
{
  /// <summary>
  /// Row of a PELMETRAListView that may hold child rows. In TreeListView style the list view
  /// shows the children of an expanded row right below it, one indent deeper.
  /// </summary>
  public class PELMETRAListViewItem : PELMETRAListViewItemBase
  {
    private List<PELMETRAListViewItem> _items = new List<PELMETRAListViewItem>();
    private PELMETRAListViewItem _parentItem;
    private bool _expanded;

    public PELMETRAListViewItem()
      : base()
    {
    }

    /// <summary>
    /// Text of the first column and the texts of the further columns.
    /// </summary>
    public PELMETRAListViewItem(string yText, params string[] ySubItemTexts)
      : this()
    {
      Text = yText;
      foreach (string subItemText in ySubItemTexts)
      {
        Add(subItemText);
      }
    }

    #region tree

    /// <summary>
    /// The row this one is a child of, or null for a top-level row.
    /// </summary>
    [Browsable(false)]
    public PELMETRAListViewItem ParentItem
    {
      get { return _parentItem; }
    }

    /// <summary>
    /// A copy of the child rows, so callers may change the children while iterating.
    /// </summary>
    [Browsable(false)]
    public PELMETRAListViewItem[] Items
    {
      get { return _items.ToArray(); }
    }

    public bool HasItems
    {
      get { return _items.Count > 0; }
    }

    public int ItemsCount
    {
      get { return _items.Count; }
    }

    /// <summary>
    /// Number of all descendants (children, their children, ...).
    /// </summary>
    public int ItemsCountRecursive
    {
      get
      {
        int count = 0;
        foreach (PELMETRAListViewItem item in _items)
        {
          count += 1 + item.ItemsCountRecursive;
        }
        return count;
      }
    }

    public PELMETRAListViewItem GetItem(int yIndex)
    {
      return _items[yIndex];
    }

    public T[] GetItems<T>()
    {
      return _items.OfType<T>().ToArray();
    }

    public PELMETRAListViewItem ItemAdd(PELMETRAListViewItem yItem)
    {
      return ItemInsert(_items.Count, yItem);
    }

    /// <summary>
    /// A row that belongs to another parent is taken away from it first.
    /// </summary>
    public PELMETRAListViewItem ItemInsert(int yIndex, PELMETRAListViewItem yItem)
    {
      if (yItem._parentItem != null)
      {
        yItem._parentItem.ItemRemove(yItem);
      }
      yItem._parentItem = this;
      _items.Insert(yIndex, yItem);
      return yItem;
    }

    public void ItemRemove(PELMETRAListViewItem yItem)
    {
      if (_items.Remove(yItem))
      {
        yItem._parentItem = null;
      }
    }

    /// <summary>
    /// Moves the child one place up among its siblings; the first child stays.
    /// </summary>
    public void MoveItemUp(PELMETRAListViewItem yItem)
    {
      int index = _items.IndexOf(yItem);
      if (index > 0)
      {
        _items.RemoveAt(index);
        _items.Insert(index - 1, yItem);
      }
    }

    /// <summary>
    /// Moves the child one place down among its siblings; the last child stays.
    /// </summary>
    public void MoveItemDown(PELMETRAListViewItem yItem)
    {
      int index = _items.IndexOf(yItem);
      if (index >= 0 && index < _items.Count - 1)
      {
        _items.RemoveAt(index);
        _items.Insert(index + 1, yItem);
      }
    }

    /// <summary>
    /// All descendants depth first (each child followed by its own descendants), without this
    /// row.
    /// </summary>
    public PELMETRAListViewItem[] GetListItemsRecursiveWithoutMe()
    {
      List<PELMETRAListViewItem> retval = new List<PELMETRAListViewItem>();
      foreach (PELMETRAListViewItem item in _items)
      {
        retval.Add(item);
        retval.AddRange(item.GetListItemsRecursiveWithoutMe());
      }
      return retval.ToArray();
    }

    /// <summary>
    /// Whether a child can be added to this row; the base row accepts none.
    /// </summary>
    public virtual bool OnPELMETRACanAddItems(params PELMETRAListViewItem[] yItems)
    {
      return false;
    }

    #endregion

    #region expanded state

    public bool Expanded
    {
      get { return _expanded; }
    }

    public bool Collapsed
    {
      get { return !_expanded; }
    }

    /// <summary>
    /// Sets only the flag; the rows shown in the list view are not changed.
    /// </summary>
    public void SetExpandedSimple(bool yExpanded)
    {
      _expanded = yExpanded;
    }

    /// <summary>
    /// Sets the flag on this row and on its descendants down to the given indent level (this row
    /// counting as level 0), so that adding the row again shows its children that far.
    /// </summary>
    public void SetExpandedRecursive(bool yExpanded, int yRecurseUntilIndentCount)
    {
      SetExpandedRecursive(yExpanded, yRecurseUntilIndentCount, 0);
    }

    private void SetExpandedRecursive(bool yExpanded, int yRecurseUntilIndentCount, int yLevel)
    {
      if (yLevel < yRecurseUntilIndentCount)
      {
        _expanded = yExpanded;
        foreach (PELMETRAListViewItem item in _items)
        {
          item.SetExpandedRecursive(yExpanded, yRecurseUntilIndentCount, yLevel + 1);
        }
      }
    }

    /// <summary>
    /// Expands or collapses the row in its list view (showing or hiding the child rows); a row
    /// that is in no list view only gets the flag.
    /// </summary>
    public void SetExpandedAndShow(bool yExpanded)
    {
      PELMETRAListView listView = PELMETRAParentListView;
      if (listView != null && Index >= 0)
      {
        if (yExpanded)
          listView.PELMETRAExpandOneItem(this);
        else
          listView.PELMETRACollapseOneItem(this);
      }
      else
      {
        SetExpandedSimple(yExpanded);
      }
    }

    /// <summary>
    /// Lets the row set its own state image; setting Handled keeps the list view's default
    /// expander image away.
    /// </summary>
    public virtual void OnPELMETRASetListViewItemExpandedState(HandledEventArgs e)
    {
    }

    public bool InternExpandOnDoubleClick()
    {
      return OnExpandOnDoubleClick();
    }

    /// <summary>
    /// Whether a double click expands or collapses the row (list view setting CheckItem).
    /// </summary>
    protected virtual bool OnExpandOnDoubleClick()
    {
      return true;
    }

    #endregion

    #region list view

    [Browsable(false)]
    public PELMETRAListView PELMETRAParentListView
    {
      get { return ListView as PELMETRAListView; }
    }

    /// <summary>
    /// Builds the shown subitems for the given column headers and returns the row to show.
    /// </summary>
    public PELMETRAListViewItem GetEffective(PELMETRAListViewColumnHeaderCollection yHeaderCollection)
    {
      RefreshEffective(yHeaderCollection, true);
      return this;
    }

    /// <summary>
    /// Rebuilds the shown subitems; yEnsureAllSubItems first adds blank cells for columns that
    /// have none yet.
    /// </summary>
    public void RefreshEffective(PELMETRAListViewColumnHeaderCollection yHeaderCollection, bool yEnsureAllSubItems)
    {
      if (yEnsureAllSubItems)
      {
        EnsureAllSubItems(yHeaderCollection.Count);
      }
      RefreshEffectiveInternal(this, yHeaderCollection);
    }

    /// <summary>
    /// Copies the row's colours onto its subitems again.
    /// </summary>
    public void RefreshColor()
    {
      RefreshColor(this);
    }

    protected override void OnRefreshEffective()
    {
      base.OnRefreshEffective();
      if (PELMETRAParentListView != null)
      {
        GetEffective(PELMETRAParentListView.PELMETRAColumnHeaders);
      }
    }

    public void SetSelectedRecursive(bool ySelected)
    {
      if (ListView != null)
      {
        Selected = ySelected;
      }
      foreach (PELMETRAListViewItem item in _items)
      {
        item.SetSelectedRecursive(ySelected);
      }
    }

    /// <summary>
    /// Selects by index in the given list view (works in virtual mode as well); rows that are
    /// not shown are skipped.
    /// </summary>
    public void SetSelectedRecursive(PELMETRAListView yListView, bool ySelected)
    {
      if (Index >= 0)
      {
        if (ySelected)
          yListView.SelectedIndices.Add(Index);
        else
          yListView.SelectedIndices.Remove(Index);
      }
      foreach (PELMETRAListViewItem item in _items)
      {
        item.SetSelectedRecursive(yListView, ySelected);
      }
    }

    /// <summary>
    /// Whether the point (list view coordinates) lies left of the row's icon, i.e. on its
    /// indentation or expander image.
    /// </summary>
    public bool IsPointInIndentation(Point yPoint)
    {
      if (ListView == null || !Bounds.Contains(yPoint))
        return false;
      return yPoint.X < GetBounds(ItemBoundsPortion.Icon).Left;
    }

    #endregion

    #region search

    /// <summary>
    /// Searches the shown columns (or only yLimitToColumn when it is 0 or more). Without
    /// yCaseSensitive the search text must already be upper case (as the list view passes it).
    /// </summary>
    public bool ContainsText(string yText, bool yCaseSensitive, bool yWordsOnly, int yLimitToColumn)
    {
      for (int i = 0; i < SubItems.Count; i++)
      {
        if (yLimitToColumn >= 0 && i != yLimitToColumn)
          continue;

        string text = SubItems[i].Text ?? "";
        if (!yCaseSensitive)
          text = text.ToUpperInvariant();

        if (yWordsOnly)
        {
          if (Regex.IsMatch(text, @"\b" + Regex.Escape(yText) + @"\b"))
            return true;
        }
        else if (text.Contains(yText))
        {
          return true;
        }
      }
      return false;
    }

    public bool ColumnStartsWithText(int yColumnIndex, string yText, bool yCaseSensitive)
    {
      if (yColumnIndex < 0 || yColumnIndex >= SubItems.Count)
        return false;
      string text = SubItems[yColumnIndex].Text ?? "";
      if (!yCaseSensitive)
        text = text.ToUpperInvariant();
      return text.StartsWith(yText, StringComparison.Ordinal);
    }

    #endregion
  }
}
