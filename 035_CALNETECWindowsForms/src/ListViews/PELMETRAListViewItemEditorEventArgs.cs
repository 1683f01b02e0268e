/*
 * Event data for editing a whole list-view item, and for passing an item editor along. The item
 * variant inherits Cancel from CancelEventArgs. Its ReadOnly and DataChanged flags start false, so
 * handlers set them to request display mode or to report a change.
 */
using System;

namespace CALNETEC.Windows.Forms.ListViews
{
  [Serializable]
  public class PELMETRAListViewEditorItemEventArgs : System.ComponentModel.CancelEventArgs
  {
    PELMETRAListViewItem       _selectedItem;
    bool                  _dataChanged;
    bool                  _readOnly;

    public PELMETRAListViewEditorItemEventArgs(PELMETRAListViewItem ySelectedItem)
    {
      _selectedItem = ySelectedItem;
    }

    public PELMETRAListViewItem SelectedItem
    {
      get { return _selectedItem; }
    }
    /// <summary>
    /// Same lookup as in PELMETRAListViewEditorEventArgs: default(T) when the item is null or not a
    /// T, with the cast routed through object.
    /// </summary>
    public T SelectedItemAs<T>()
    {
      T tResult = default(T);
      if ( SelectedItem != null )
      {
        if ( SelectedItem is T )
        {
          tResult = (T)(object)SelectedItem;
        }
      }
      return tResult;
    }

    /// <summary>
    /// A null or mistyped Tag gives default(T), so for value types the result cannot be told apart
    /// from a stored default.
    /// </summary>
    public T SelectedTagAs<T>()
    {
      T tResult = default(T);
      if (SelectedItem != null)
      {
        if (SelectedItem.Tag is T)
        {
          tResult = (T)SelectedItem.Tag;
        }
      }
      return tResult;
    }

    /// <summary>
    /// Liefert/legt fest, ob der Editier-Dialog im Anzeige-Modus geöffnet werden soll. 
    /// </summary>
    public bool ReadOnly
    {
      get { return _readOnly; }
      set { _readOnly = value; }
    }
    /// <summary>
    /// Liefert/legt fest, ob sich etwas geändert hat.
    /// </summary>
    public bool DataChanged
    {
      get { return _dataChanged; }
      set { _dataChanged = value; }
    }
  }

  /// <summary>
  /// Carries only the editor reference given at construction; it cannot be changed afterwards.
  /// </summary>
  [Serializable]
  public class PELMETRAListViewItemEditorEventArgs : EventArgs
  {
    PELMETRAListViewItemEditor _editor;

    public PELMETRAListViewItemEditorEventArgs(PELMETRAListViewItemEditor yEditor)
    {
      _editor = yEditor;
    }

    public PELMETRAListViewItemEditor Editor
    {
      get { return _editor; }
    }
  }
}
