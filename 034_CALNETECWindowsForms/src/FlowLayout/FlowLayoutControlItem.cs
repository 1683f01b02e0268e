using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;


namespace CALNETEC.Windows.Forms.FlowLayout
{

	/// <summary>
	/// Definiert ein FlowLayoutPanelControl
	/// </summary>
	[Serializable]
	public class FlowLayoutItem
	{
		private FlowLayoutItemTyp _itemTyp;
		private string _ID = "";
		private string _name = "";
		private bool _enabled = true;
		/// <summary>
		/// A new item is selected by default, but the short constructors pass false, so only the
		/// parameterless constructor keeps this true.
		/// </summary>
		private bool _selected = true;
		private string _toolTipText = "";
		private Image _image;
		private string _imageKeyName = "";
		private string _stateImageKeyName = "";
		private object _tag;
		private string _tagDescriptor = "";

		/// <summary>
		/// Erstellt ein neues ControlItem.
		/// </summary>
		/// <param name="yID">ID ControlItem</param>
		/// <param name="yName">Der anzuzeigende Text</param>
		public FlowLayoutItem(FlowLayoutItemTyp yItemTyp, string yID, string yName) : this(yItemTyp, yID, yName, "", "", true, false) { }

		/// <summary>
		/// Erstellt ein neues ControlItem.
		/// </summary>
		/// <param name="yID">ID ControlItem</param>
		/// <param name="yName">Der anzuzeigende Text</param>
		/// <param name="yToolTipText">Der Text für den Tooltip</param>
		public FlowLayoutItem(FlowLayoutItemTyp yItemTyp, string yID, string yName, string yToolTipText) : this(yItemTyp, yID, yName, yToolTipText, "", true, false) { }

		/// <summary>
		/// Erstellt ein neues ControlItem.
		/// </summary>
		/// <param name="yID">ID ControlItem</param>
		/// <param name="yName">Der anzuzeigende Text</param>
		/// <param name="yToolTipText">Der Text für den Tooltip</param>
		/// <param name="yImageKeyName">Der Key des Icons in der yImageList.Keys</param>
		/// <param name="yEnabled">Boolean ob das Control aktiviert ist</param>
		/// <param name="ySelected">Boolean ob das Control selektiert ist</param>
		public FlowLayoutItem(FlowLayoutItemTyp yItemTyp, string yID, string yName, string yToolTipText, string yImageKeyName, bool yEnabled, bool ySelected)
		{
			ItemTyp = yItemTyp;
			ID = yID;
			Name = yName;
			ToolTipText = yToolTipText;
			ImageKeyName = yImageKeyName;
			Enabled = yEnabled;
			Selected = ySelected;
		}


		/// <summary>
		/// Erstellt ein neues ControlItem.
		/// </summary>
		/// <param name="yID">ID ControlItem</param>
		/// <param name="yName">Der anzuzeigende Text</param>
		/// <param name="yToolTipText">Der Text für den Tooltip</param>
		/// <param name="yImage">Das anzuzeigende Bild</param>
		/// <param name="yEnabled">Boolean ob das Control aktiviert ist</param>
		/// <param name="ySelected">Boolean ob das Control selektiert ist</param>
		public FlowLayoutItem(FlowLayoutItemTyp yItemTyp, string yID, string yName, string yToolTipText, Image yImage, bool yEnabled, bool ySelected)
		{
			ItemTyp = yItemTyp;
			ID = yID;
			Name = yName;
			ToolTipText = yToolTipText;
			Image = yImage;
			Enabled = yEnabled;
			Selected = ySelected;
		}
		

		public FlowLayoutItem()
		{
		}

		

		/// <summary>
		/// ID konvertiert nach GUID
		/// </summary>
		public Guid IDToGuid
		{
			get
			{
				Guid result = Guid.Empty;
				try
				{
					// The Guid constructor throws on bad input; the empty catch below turns every
					// failure into Guid.Empty.
					result = new Guid(ID);
				}
				catch { }
				
				return result;
			}
		}

		public FlowLayoutItemTyp ItemTyp
		{
			get { return _itemTyp; }
			set { _itemTyp = value; }
		}
		

		public string ID
		{
			get { return _ID; }
			set { _ID = value; }
		}
		

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		

		public bool Enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}


		public bool Selected
		{
			get { return _selected; }
			set { _selected = value; }
		}
		

		public string ToolTipText
		{
			get { return _toolTipText; }
			set { _toolTipText = value; }
		}

		public Image Image
		{
			get { return _image; }
			set { _image = value; }
		}

		public string ImageKeyName
		{
			get { return _imageKeyName; }
			set { _imageKeyName = value; }
		}


		public string StateImageKeyName
		{
			get { return _stateImageKeyName; }
			set { _stateImageKeyName = value; }
		}
		

		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		/// <summary>
		/// Item-Deskriptor für den Tag
		/// </summary>
		public string TagDescriptor
		{
			get { return _tagDescriptor; }
			set { _tagDescriptor = value; }
		}
	}


	/// <summary>
	/// Definiert die Ereignisdaten der FlowLayoutPanelControl-Komponenten.
	/// </summary>
	[Serializable()]
	public class FlowLayoutItemsEventArgs : EventArgs
	{
		private List<FlowLayoutItem> _items = new List<FlowLayoutItem>();

		/// <summary>
		/// Erstellt ein neues FlowLayoutPanelControlItemsEventArgs
		/// </summary>
		/// <param name="yItems">Ausgewählte FlowLayoutPanelControlItems</param>
		public FlowLayoutItemsEventArgs(IEnumerable<FlowLayoutItem> yItems)
		{
			// The items are copied into a list owned by these event args, so later changes to the
			// source collection do not show here; a null collection throws.
			_items.AddRange(yItems);
		}


		/// <summary>
		/// Erstellt ein neues FlowLayoutPanelControlItemssEventArgs
		/// </summary>
		/// <param name="yItem">Ausgewähltes FlowLayoutPanelControlItem</param>
		public FlowLayoutItemsEventArgs(FlowLayoutItem yItem)
		{
			// A null item is still added, so Items.Count is 1 and FirstItem returns null.
			_items.Add(yItem);
		}
		
		/// <summary>
		/// Gibt das erste FlowLayoutPanelControlItems zurück
		/// </summary>
		public FlowLayoutItem FirstItem
		{
			get
			{
				if (_items.Count > 0)
				{
					return _items[0];
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Gibt die FlowLayoutPanelControlItemss eine Listenobjekt zurück.
		/// </summary>
		public List<FlowLayoutItem> Items
		{
			get { return _items; }
		}
	}


	/// <summary>
	/// Definiert die Ereignisdaten eines einzelnen FlowLayoutItems.
	/// </summary>
	[Serializable()]
	public class FlowLayoutItemEventArgs : EventArgs
	{
		private FlowLayoutItem _item;

		/// <summary>
		/// Erstellt ein neues FlowLayoutItemEventArgs.
		/// </summary>
		/// <param name="yItem">Betroffenes FlowLayoutItem.</param>
		public FlowLayoutItemEventArgs(FlowLayoutItem yItem)
		{
			_item = yItem;
		}

		/// <summary>
		/// Gibt das betroffene Item zurück.
		/// </summary>
		public FlowLayoutItem Item
		{
			get { return _item; }
		}
	}

	/// <summary>
	/// Definiert die abbrechbaren Ereignisdaten der FlowLayoutPanelControl-Komponenten.
	/// </summary>
	[Serializable()]
	public class FlowLayoutItemCancelEventArgs : System.ComponentModel.CancelEventArgs
	{
		private FlowLayoutItem _item;

		/// <summary>
		/// Erstellt ein neues FlowLayoutItemCancelEventArgs.
		/// </summary>
		/// <param name="yItem">Ausgewähltes FlowLayoutItem.</param>
		public FlowLayoutItemCancelEventArgs(FlowLayoutItem yItem)
		{
			_item = yItem;
		}


		/// <summary>
		/// Gibt das ausgewählte Item zurück.
		/// </summary>
		public FlowLayoutItem Item
		{
			get { return _item; }
			set { _item = value; }
		}
	}

	/// <summary>
	/// Definiert die Ereignisdaten der FlowLayoutPanelControl-Komponenten.
	/// </summary>
	public class FlowLayoutItemsDragEventArgs : FlowLayoutItemsEventArgs
	{
		private DragEventArgs _nativeDragEventArgs;

		/// <summary>
		/// Erstellt ein neues FLPItemsDragEventArgs
		/// </summary>
		/// <param name="yItems">Ausgewählte FlowLayoutPanelControlItems</param>
		public FlowLayoutItemsDragEventArgs(IEnumerable<FlowLayoutItem> yItems, DragEventArgs e) : base(yItems)
		{
			_nativeDragEventArgs = e;
		}

		/// <summary>
		/// Erstellt ein neues FLPItemsDragEventArgs
		/// </summary>
		/// <param name="yItem">Ausgewähltes FLPControlItem</param>
		public FlowLayoutItemsDragEventArgs(FlowLayoutItem yItem, DragEventArgs e) : base(yItem)
		{
			_nativeDragEventArgs = e;
		}


		public DragEventArgs NativeDragEventArgs
		{
			get { return _nativeDragEventArgs; }
		}

	}

	/// <summary>
	/// The Serializable attribute does not make the source panel or the tags serializable;
	/// serialization works only if those types support it.
	/// </summary>
	[Serializable]
	public class FlowLayoutDragDropDescriptor
	{
		private FlowLayoutPanelControl _dragDropSourceControls;
		private List<FlowLayoutItem> _flowLayoutItems = new List<FlowLayoutItem>();
		private List<Type> _flowLayoutItemsTagTypes = new List<Type>();
		
		public FlowLayoutDragDropDescriptor(FlowLayoutPanelControl ySourceControl, IEnumerable<FlowLayoutItem> yItems)
		{
			_dragDropSourceControls = ySourceControl;
			// Copies the items, so the type list built below matches this snapshot. Replacing
			// FlowLayoutItems later does not rebuild the tag types.
			_flowLayoutItems = new List<FlowLayoutItem>(yItems);
			
			foreach (FlowLayoutItem item in _flowLayoutItems)
			{
				// Every item needs a non-null Tag, or this throws NullReferenceException. Types
				// are compared exactly, so a subclass counts as a separate type from its base.
				Type type = item.Tag.GetType();
				if (!_flowLayoutItemsTagTypes.Contains(type))
				{
					_flowLayoutItemsTagTypes.Add(type);
				}
			}
		}

	
		/// <summary>
		/// Prüft ob nur zulässige Typen in den FlowlayoutItems sind
		/// </summary>
		/// <param name="yTypes">Zulässige Typen</param>
		/// <returns></returns>
		public bool ContainsOnlyAcceptedTypes(IEnumerable<Type> yTypes)
		{
			if (_flowLayoutItemsTagTypes.Count > 0)
			{
				List<Type> acceptedTypes = new List<Type>(yTypes);
				foreach (Type type in _flowLayoutItemsTagTypes)
				{
					if (!acceptedTypes.Contains(type))
					{
						return false;
					}
				}

				return true;
			}

			return false;
		}


		/// <summary>
		/// True if at least one type in yTypes occurs among the tag types; always false when there
		/// are no items.
		/// </summary>
		public bool ContainsAnyAcceptedTypes(IEnumerable<Type> yTypes)
		{
			if (_flowLayoutItemsTagTypes.Count > 0)
			{
				foreach (Type type in yTypes)
				{
					if (_flowLayoutItemsTagTypes.Contains(type))
					{
						return true;
					}
				}

				return false;
			}

			return false;
		}



		/// <summary>
		/// Gibt den gemeinsamen Typ zurück falls alle Objekte vom selben Typ sind.
		/// Andernfalls NULL
		/// </summary>
		public Type AllTheSameType
		{
			get 
			{ 
				// Returns null for no items and for mixed types alike.
				if(_flowLayoutItemsTagTypes.Count == 1)
				{
					return _flowLayoutItemsTagTypes[0];
				}
				else
				{
					return null;
				}
			}
		}

		public FlowLayoutPanelControl DragDropSourceControls
		{
			get { return _dragDropSourceControls; }
			set { _dragDropSourceControls = value; }
		}

		public List<FlowLayoutItem> FlowLayoutItems
		{
			get { return _flowLayoutItems; }
			set { _flowLayoutItems = value; }
		}


		public List<Type> FlowLayoutItemsTagTypes
		{
			get { return _flowLayoutItemsTagTypes; }
		}


	}
}
