/*
 * Keeps the console's screen layout in serializable objects: splitter position, window state, the
 * tree's open nodes and column sizes per detail view. ScreenSizeHolder is a MarshalByRefObject
 * wrapper that forwards to one ScreenSizeData. That ScreenSizeData owns a
 * DetailViewSizeHolderCollection and a TreeNodeOpenHolder, and recreates either one on read if it
 * is null. Each serializable class writes named keys in GetObjectData and reads the same keys back
 * in a private constructor, so both sides must change together.
 */
using System;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using CALNETEC.Common;

namespace CALNETEC.ConfigConsole
{
	[Serializable]
  public sealed class DetailViewSizeHolder : System.Runtime.Serialization.ISerializable
	{
    private DetailColumnSizeHolderCollection _dcshc;
    private string _viewName = string.Empty;
		/// <summary>
		/// Stores the collection and name as given, without null checks.
		/// </summary>
		public DetailViewSizeHolder(DetailColumnSizeHolderCollection yDCSHCollection, string yViewName)
		{
      _dcshc = yDCSHCollection;
      _viewName = yViewName;
		}

    public DetailColumnSizeHolderCollection DetailColumnSizeHolders {
      get {
        return this._dcshc;
      }
    }

    public string ViewName {
      get {
        return this._viewName;
      }
    }

    void System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo  info, System.Runtime.Serialization.StreamingContext context)
    {
      // These key names must match the ones read in the private constructor below.
      info.AddValue("Name", this._viewName);
      info.AddValue("ColumnSizes", this._dcshc, typeof(DetailColumnSizeHolderCollection));
    }

    private DetailViewSizeHolder(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
    {
      _viewName = info.GetString("Name");
      _dcshc = (DetailColumnSizeHolderCollection)info.GetValue("ColumnSizes", typeof(DetailColumnSizeHolderCollection));
    }
	}

  [Serializable]
  public sealed class DetailViewSizeHolderCollection : System.Collections.CollectionBase, System.Runtime.Serialization.ISerializable
  {
    internal DetailViewSizeHolderCollection()
    {
    }

    public void Remove(DetailViewSizeHolder yViewSizeHolder)
    {
      List.Remove(yViewSizeHolder);
    }

    /// <summary>
    /// The getter never returns null. An unknown view name creates an empty holder for that view
    /// and adds it, so merely reading the indexer can grow the list.
    /// </summary>
    public DetailViewSizeHolder this [string yViewName]
    {
      get {
        DetailViewSizeHolder result = null;
        int i = StringHelpers.IndexOf(yViewName, List, false, "ViewName");
        // A negative index is the not-found case.
        if (i<0) {
          result = new DetailViewSizeHolder(new DetailColumnSizeHolderCollection(yViewName), yViewName);
          List.Add(result);
        }
        else {
          result = (DetailViewSizeHolder)List[i];
        }
        return result;
      }
    }

    #region ISerializable Members

    void System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo  info, System.Runtime.Serialization.StreamingContext context)
    {
      // Count is written first so the constructor knows how many keys to read. For example, two
      // views give Count=2, Holder0 and Holder1.
      info.AddValue("Count",List.Count);
      int i=0;
      foreach (DetailViewSizeHolder d in List)
      {
        info.AddValue("Holder"+i.ToString(), d,typeof(DetailViewSizeHolder));
        i++;
      }
    }

    private DetailViewSizeHolderCollection(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
    {
      int numrows = info.GetInt32("Count");
      for (int i = 0; i < numrows; i++) {
        // A holder that fails to deserialize is skipped, so the list can end up with fewer than
        // Count entries.
        try {
          this.List.Add(info.GetValue("Holder"+i, typeof(DetailViewSizeHolder)));
        }
        catch {
        }
      }
    }
    #endregion
  }

  [Serializable]
  public sealed class ScreenSizeData : ISerializable
  {
    private DetailViewSizeHolderCollection _dvshc;
    private FormWindowState _windowState = FormWindowState.Normal;
    /// <summary>
    /// Default width used until it is set or restored from saved data.
    /// </summary>
    private int _splitterPosition = 100;
    TreeNodeOpenHolder _rootNodeHolder = new TreeNodeOpenHolder();

    public ScreenSizeData()
    {
    }

    public DetailViewSizeHolderCollection DetailViewSizeHolders
    {
      get {
        // The collection is created on first access, so it may still be null when serialized.
        if (_dvshc == null)
        {
          _dvshc = new DetailViewSizeHolderCollection();
        }
        return _dvshc;
      }
    }


    public int SplitterPosition
    {
      get {
        return _splitterPosition; 
      }
      set {
        _splitterPosition = value;
      }
    }

    public FormWindowState WindowState
    {
      get {
        return _windowState; 
      }
      set {
        _windowState = value;
      }
    }

    public TreeNodeOpenHolder RootNodeHolder
    {
      get {
        // Deserialization can leave this null, so it is rebuilt here on first use.
        if (_rootNodeHolder == null) {
          _rootNodeHolder = new TreeNodeOpenHolder();
        }
        return _rootNodeHolder;
      }
    }

    #region ISerializable Members


    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue("SplitterPosition", _splitterPosition); 
      info.AddValue("RootNodeHolder", _rootNodeHolder, typeof(TreeNodeOpenHolder));
      // Stores null if DetailViewSizeHolders was never read. The restored null is then replaced
      // lazily by the getter.
      info.AddValue("DetailViewSizes", _dvshc, typeof(DetailViewSizeHolderCollection));
      // Stored as an int and cast back to FormWindowState when read.
      info.AddValue("WindowState", (int)_windowState);
    } // ISerializable.GetObjectData(...)

    private ScreenSizeData(SerializationInfo info, StreamingContext context) 
    {
      this._splitterPosition = info.GetInt32("SplitterPosition"); 
      this._rootNodeHolder = (TreeNodeOpenHolder)info.GetValue("RootNodeHolder", typeof(TreeNodeOpenHolder)); 
      this._dvshc = (DetailViewSizeHolderCollection)info.GetValue("DetailViewSizes", typeof(DetailViewSizeHolderCollection));
      this._windowState = (FormWindowState)info.GetInt32("WindowState");
    } // ScreenSizeData(..)
    #endregion
  }



	/// <summary>
	/// Derives from MarshalByRefObject, so callers in another application domain reach this
	/// instance through a proxy. All of its state lives in the wrapped ScreenSizeData.
	/// </summary>
	public class ScreenSizeHolder : MarshalByRefObject
	{
		private ScreenSizeData _screenSizeData = new ScreenSizeData();

		public ScreenSizeHolder()
		{
		}

    public DetailViewSizeHolderCollection DetailViewSizeHolders
    {
      get {
        return _screenSizeData.DetailViewSizeHolders;
      }
    }

    public int SplitterPosition
    {
      get {
        return _screenSizeData.SplitterPosition; 
      }
      set {
        _screenSizeData.SplitterPosition = value; 
      }
    }

    /// <summary>
    /// Delegates to RootNodeHolder, whose getter guarantees a non-null holder.
    /// </summary>
    public void SaveTree(TreeNode yRootNode)
    {
      _screenSizeData.RootNodeHolder.SaveTree(yRootNode);
    }

    public void RestoreTree(System.Windows.Forms.TreeNode yRootNode)
    {
      _screenSizeData.RootNodeHolder.RestoreTree(yRootNode);
    }

    /// <summary>
    /// Replacing this object changes what every other member of this class reads and writes.
    /// </summary>
    public ScreenSizeData ScreenSizeData
    {
      get { 
        return _screenSizeData; 
      }
      set { 
        _screenSizeData = value; 
      }
    }
	}
}
