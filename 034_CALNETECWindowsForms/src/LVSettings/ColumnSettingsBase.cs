/*
 * Holds one list-view column's settings (width, visibility, sort direction and sort rank,
 * alternative header text, physical and display position) and saves them as attributes of an XML
 * node. Once SetParent attaches it to a ColumnSettingsBaseCollection, changes to tracked
 * properties are reported to that collection, and the display index is read from and written
 * through the collection instead of the local field. Two nested comparers order settings either by
 * sort rank or by physical index.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using CALNETEC.Common;
using System.Xml;

namespace CALNETEC.Windows.Forms.LVSettings
{
	[Serializable]
	public class ColumnSettingsBase : IXmlNodeSaveable
	{
		private int			_width;
		private bool		_visible			= true;
		private bool		_sorted;
		private int			_sortOrder;
		/// <summary>
		/// Rank of this column among the actively sorted columns; ColumnSettingsSortComparer orders
		/// by it.
		/// </summary>
		private int			_sortOrderOrder;
		private ColumnSettingsBaseCollection
							_parent;
		/// <summary>
		/// -1 until a value is set or read from XML.
		/// </summary>
		private int			_physicalIndex		= -1;
		private int			_displayIndex		= -1;
		private string		_alternativeHeaderText = "";

		public ColumnSettingsBase()
		{
		}


		public string AlternativeHeaderText
		{
			get	{	return _alternativeHeaderText;	}
			set	
			{	
				if (_alternativeHeaderText != value)
				{
					_alternativeHeaderText = value;
					OnPropertyChanged("AlternativeHeaderText");
				}
			}
		}


		/// <summary>
		/// With a parent, the collection is the source of truth; _displayIndex is only the fallback
		/// and the value written to XML.
		/// </summary>
		public int DisplayIndex
		{
			get
			{	
				if (_parent != null)
					return _parent.GetDisplayIndexOf(this);
				else
					return _displayIndex; 
			}
			set
			{	
				// This goes through the getter, so with a parent the new value is compared against
				// the collection's index, not the local field.
				if (DisplayIndex != value)
				{
					_displayIndex = value;
					if (_parent != null)
						_parent.ChangeColumnDisplayIndex(this, value);
				}
			}
		}

		public int PhysicalIndex
		{
			get				{return _physicalIndex;	}
			set				{_physicalIndex = value;}
		}

		public int Width
		{
			get	{	return _width;	}
			set	
			{	
				if (_width != value)
				{
					_width = value;
					OnPropertyChanged("Width");
				}
			}
		}

		public bool Visible
		{
			get	{	return _visible;	}
			set	
			{	
				if (_visible != value)
				{
					_visible = value;
					OnPropertyChanged("Visible");
				}
			}
		}

		public bool Sorted
		{
			get
			{	
				return _sorted; 
			}
			// Unlike the other properties, this setter raises no change notification, and Sorted
			// is neither read from nor written to XML.
			set
			{	
				_sorted = value;
			}
		}

		/// <summary>
		/// Kept as an int and cast on each access, matching the integer SortOrder attribute in the
		/// XML.
		/// </summary>
		public SortOrder SortOrder
		{
			get
			{	
				return (SortOrder)_sortOrder; 
			}
			set
			{	
				if (_sortOrder != (int)value)
				{
					_sortOrder = (int)value;
					OnPropertyChanged("SortOrder");
				}
			}
		}

		public int SortOrderOrder
		{
			get
			{	
				return _sortOrderOrder; 
			}
			set
			{	
				if (_sortOrderOrder != value)
				{
					_sortOrderOrder = value;
					OnPropertyChanged("SortOrderOrder");
				}
			}
		}

		public ColumnSettingsBaseCollection Parent
		{
			get	{	return _parent;	}
		}

		internal void SetParent(ColumnSettingsBaseCollection yParent)
		{
			_parent = yParent;	
		}

		/// <summary>
		/// Does nothing until a parent is set, so changes made before SetParent reach no
		/// collection.
		/// </summary>
		protected virtual void OnPropertyChanged(string yProperty)
		{
			if (_parent != null)
				_parent.OnColumnSettingsChanged(this, yProperty);
		}

		/// <summary>
		/// Fields are assigned directly, so no change notifications fire. A missing attribute takes
		/// the default given here; note that DisplayIndex and PhysicalIndex fall back to 0, not -1.
		/// </summary>
		public virtual void ReadFromXmlNode(XmlNode yNode)
		{
			_alternativeHeaderText	= XmlHelper.GetAttributeValue("AlternativeHeaderText"	, ""	, yNode);
			_width					= XmlHelper.GetAttributeValue("Width"					, 0		, yNode);
			_visible				= XmlHelper.GetAttributeValue("Visible"					, true	, yNode);
			_sortOrder				= XmlHelper.GetAttributeValue("SortOrder"				, 0		, yNode);
			_sortOrderOrder			= XmlHelper.GetAttributeValue("SortOrderOrder"			, 0		, yNode);
			_displayIndex			= XmlHelper.GetAttributeValue("DisplayIndex"			, 0		, yNode);
			_physicalIndex			= XmlHelper.GetAttributeValue("PhysicalIndex"			, 0		, yNode);
		}

		/// <summary>
		/// Writes the _displayIndex field rather than the DisplayIndex property, so with a parent
		/// the saved value is the last one set or read locally.
		/// </summary>
		public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			XmlHelper.SetAttributeValue("AlternativeHeaderText"	, _alternativeHeaderText	, yNode, yDocument);
			XmlHelper.SetAttributeValue("Width"					, _width					, yNode, yDocument);
			XmlHelper.SetAttributeValue("Visible"				, _visible					, yNode, yDocument);
			XmlHelper.SetAttributeValue("SortOrder"				, _sortOrder				, yNode, yDocument);
			XmlHelper.SetAttributeValue("SortOrderOrder"		, _sortOrderOrder			, yNode, yDocument);
			XmlHelper.SetAttributeValue("DisplayIndex"			, _displayIndex				, yNode, yDocument);
			XmlHelper.SetAttributeValue("PhysicalIndex"			, _physicalIndex			, yNode, yDocument);
		}


		/// <summary>
		/// Columns that are not actively sorted (Sorted false or SortOrder None) order before
		/// active ones, two inactive columns compare equal, and two active ones order by
		/// SortOrderOrder. Example: x inactive and y active with rank 2 gives -1; both active with
		/// ranks 3 and 1 gives 1.
		/// </summary>
		public class ColumnSettingsSortComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				ColumnSettingsBase x2 = x as ColumnSettingsBase;
				ColumnSettingsBase y2 = y as ColumnSettingsBase;

				int tComparison = 0;

				if 
					(!x2.Sorted || x2.SortOrder == SortOrder.None)
				{
					if (y2.Sorted && y2.SortOrder != SortOrder.None)
					{
						tComparison = -1;
						return tComparison;
					}
				}

				if 
					(x2.Sorted && x2.SortOrder != SortOrder.None)
				{
					if 
						(y2.SortOrder == SortOrder.None || !y2.Sorted)
					{
						tComparison = 1;
						return tComparison;
					}
				}

				if 
					(x2.Sorted && x2.SortOrder != SortOrder.None && y2.SortOrder != SortOrder.None && y2.Sorted)
				{
					tComparison = x2.SortOrderOrder.CompareTo(y2.SortOrderOrder);
				}

				return tComparison;
			}
		}


		/// <summary>
		/// Ascending by PhysicalIndex, so columns still at -1 come first.
		/// </summary>
		public class ColumnSettingsPhysicalIndexComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				ColumnSettingsBase x2 = x as ColumnSettingsBase;
				ColumnSettingsBase y2 = y as ColumnSettingsBase;	
				
				return x2.PhysicalIndex.CompareTo(y2.PhysicalIndex);
			}
		}
	}
}
