using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Data;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.Universal;

namespace CALNETEC.HTML.Data
{
	/// <summary>
	/// This is a datasource used for HTMLDataTable.
	/// Use this class in HTMLDataTable for obtaining data directly in it from your datasource.
	/// </summary>
	[Serializable()]
	public class HTMLDataTableDataSource
	{
		#region Constants

		/// <summary>
		/// A column counts as hidden when its width is at or below this value, so columns collapsed
		/// to 0 or 1 pixel are dropped when only visible columns are wanted.
		/// </summary>
		private const int MinimalVisibleColumnWidth = 1;

		#endregion

		#region Protected members

		/// <summary>
		/// Which column names will be used for datasource
		/// </summary>
		private string[] _columnNames = new string[0];

		/// <summary>
		/// Alias names for column names for usage as text in dropdown list and header
		/// </summary>
		private string[] _aliasNames = null;

		private DataTable _dataTable = null;
		private object[] _reflectionObjects = null;
		private UniversalDataHolderBase[] _dataHolders = null;
		private UniversalDataTable _universalDataTable = null;
		/// <summary>
		/// Interface to any ListView or descendant
		/// </summary>
		private IE2KListView _interfacedListView = null;
		/// <summary>
		/// This delegate will be called for each item in list. Used for converted
		/// for custom items.
		/// </summary>
		private ListViewItemToConverterDelegate _converterCallBack = null;
		/// <summary>
		/// ĮndexOf correlation between shifted column indexes relative to displayed ListView
		/// and actual indexes in list view. Necessary if only selected columns shall be
		/// show in HTML table and so there are missing indexes.
		/// </summary>
		private Hashtable _htListViewColumnIndexByVisibleColumnIndex = null;
		/// <summary>
		/// Is only selected row to be excerpted from list view?
		/// </summary>
		private bool _onlySelectedRows = false;
		/// <summary>
		/// Is only selected column to be exported from list view? so only being visible
		/// </summary>
		private bool _onlySelectedColumns = false;

		#endregion

		#region Protected constructors

		/// <summary>
		/// Protected Constructors for Deserialisation (BinarySerialisation from .Net)
		/// </summary>
		protected HTMLDataTableDataSource()
		{
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Default constructor for all derived classes. This will create an
		/// HTTable with headers using ListView Data
		/// </summary>
		/// <param name="yListView">ListView or derived class</param>
		public HTMLDataTableDataSource(ListView yListView) : this(yListView, false, true) { }

		/// <summary>
		/// Constructor using the data of a ListView and the default item converter.
		/// </summary>
		/// <param name="yListView">ListView or derived class</param>
		/// <param name="yOnlySelectedRows">if true only selected rows will be exported</param>
		public HTMLDataTableDataSource(ListView yListView, bool yOnlySelectedRows)
			: this(yListView, yOnlySelectedRows, true, new ListViewItemToConverterDelegate(DefaultListViewItemConverter))
		{ }

		/// <summary>
		/// Constructor using the data of a ListView and the default item converter.
		/// </summary>
		/// <param name="yListView">ListView or derived class</param>
		/// <param name="yOnlySelectedRows">if true only selected rows will be exported</param>
		/// <param name="yOnlySelectedColumns">if true only visible columns will be exported</param>
		public HTMLDataTableDataSource(ListView yListView, bool yOnlySelectedRows, bool yOnlySelectedColumns)
			: this(yListView, yOnlySelectedRows, yOnlySelectedColumns, new ListViewItemToConverterDelegate(DefaultListViewItemConverter))
		{ }

		/// <summary>
		/// Constructor using the data of a ListView and a custom item converter.
		/// </summary>
		/// <param name="yListView">ListView or derived class</param>
		/// <param name="yOnlySelectedRows">if true only selected rows will be exported</param>
		/// <param name="yOnlySelectedColumns">if true only visible columns will be exported</param>
		/// <param name="yCallBack">this delegate will be called for each item. 
		/// Delegate must not be null at any time!</param>
		public HTMLDataTableDataSource(ListView yListView, bool yOnlySelectedRows, bool yOnlySelectedColumns,
		                               ListViewItemToConverterDelegate yCallBack)
		{
			// create list view wrapper
			_interfacedListView = new ListViewItemToHTMLConverterArgs.ListViewInterfacedWrapper(yListView);
			
			_converterCallBack = yCallBack;
			_onlySelectedRows = yOnlySelectedRows;
			_onlySelectedColumns = yOnlySelectedColumns;

			ArrayList tmpAlColumNames = new ArrayList();

			// new order sort...
			List<ColumnHeader> displayOrderColumnHeaders = new List<ColumnHeader>();

			// Headers are collected and then sorted, so the HTML column order follows what the
			// user sees after reordering columns, not the order the columns were added.
			foreach (ColumnHeader itmLVHeader in _interfacedListView.GetColumnsHeadersEnumerable())
			{
				displayOrderColumnHeaders.Add(itmLVHeader);
			}
			// Ties on DisplayIndex fall back to Index, so the order is stable and repeatable.
			displayOrderColumnHeaders.Sort(new Comparison<ColumnHeader>(CompareColumnHeadersByDisplayIndex));

			int colIndex = 0;

			// Maps an HTML column position to a ListView column Index. For example, take Index
			// 0,1,2 with DisplayIndex 2,0,1 and widths 50,0,80, and export only visible columns.
			// The sorted order is 1,2,0 and column 1 is skipped, giving {0→2, 1→0} and colIndex 2.
			_htListViewColumnIndexByVisibleColumnIndex = new Hashtable();
			foreach (ColumnHeader itmLVHeader in displayOrderColumnHeaders)
			{
				// create correlation of really accessible columns
				if (!_onlySelectedColumns || itmLVHeader.Width > MinimalVisibleColumnWidth)
				{
					_htListViewColumnIndexByVisibleColumnIndex[colIndex] = itmLVHeader.Index;
					colIndex++;
				}
			}
			
			// The first callback call has no item and column -1 and only asks for a column count.
			// A positive ColumnCount replaces the mapped count. Zero or less keeps the number of
			// mapped columns.
			ListViewItemToHTMLConverterArgs converterArgs =
				new ListViewItemToHTMLConverterArgs(_interfacedListView, _htListViewColumnIndexByVisibleColumnIndex, null, -1, _onlySelectedColumns);
			converterArgs.FillColumnCount = true;
			if (yCallBack != null)
			{
				yCallBack(this, converterArgs);
			}

			int callBackColCount = converterArgs.ColumnCount;
			if (callBackColCount > 0) colIndex = callBackColCount;

			//
			// Fill colom names (header names)
			for (int i = 0; i < colIndex; i++)
			{
				object mappedIndex = _htListViewColumnIndexByVisibleColumnIndex[i];
				int lvIndex = mappedIndex != null ? (int)mappedIndex : -1;
				if (lvIndex >= 0)
				{
					converterArgs =
					    new ListViewItemToHTMLConverterArgs(_interfacedListView, _htListViewColumnIndexByVisibleColumnIndex, null, i, _onlySelectedColumns);
					converterArgs.FillTextAsColumnName = true;
					if (yCallBack != null)
					{
						yCallBack(this, converterArgs);
					}
					// A callback that leaves Text empty falls back to the ListView header text of
					// the mapped column.
					if (converterArgs.Text != "")
					{
						tmpAlColumNames.Add(converterArgs.Text);
					}
					else
					{
						// shifted index -> shifted -> visible column
						tmpAlColumNames.Add(_interfacedListView.GetColumnHeader(lvIndex).Text);
					}
				}
			}

			_columnNames = tmpAlColumNames.ToArray(typeof(string)) as string[];
		}

		/// <summary>
		/// Set DataSource of Class to a System.Data.DataTable
		/// </summary>
		/// <param name="yTable">Value to set DataSource to.</param>
		public HTMLDataTableDataSource(DataTable yTable)
		{
			// Column names are taken in DataTable column order, and GetValue uses the same
			// position for its cell index.
			_dataTable = yTable;

            ArrayList tmpAlColumNames = new ArrayList();

            // Fill colom names (header names)
            foreach (DataColumn tmpDCol in _dataTable.Columns)
            {
                tmpAlColumNames.Add(tmpDCol.ColumnName);
            }
            _columnNames = tmpAlColumNames.ToArray(typeof(string)) as string[];
		}

		/// <summary>
		/// Set DataSource of Class to an array of objects.
		/// The objects in this array must all have at list the properties, which specified in yPropertyName param 
		/// </summary>
		/// <param name="yDataObjects">Value to set DataSource to.</param>
		/// <param name="yPropertyNames">names of reflectionable properties of object which shall be used as column indicators</param>
		public HTMLDataTableDataSource(object[] yDataObjects, params string[] yPropertyNames)
		{
			// The property names serve as column names and are also the members read by reflection
			// in GetValue. The array is kept as given, not copied.
			_reflectionObjects = yDataObjects;
			//Fill colom names (header names)
			_columnNames = yPropertyNames;
		}
		
		/// <summary>
		/// Set DataSource of Class to an array of UniversalDataHolders.
		/// The UniversalDataHolders in this array must all have the same fields! 
		/// </summary>
		/// <param name="yDataHolders">Value to set DataSource to.</param>
		public HTMLDataTableDataSource(UniversalDataHolderBase[] yDataHolders)
		{
			// For an empty array _dataHolders stays null, so GetRowCount returns 0 and the column
			// names stay empty.
			if (yDataHolders.Length != 0)
			{
				SetColumnNamesFromDataHolder(yDataHolders[0]);
				_dataHolders = yDataHolders;
			}
		}
		
		/// <summary>
		/// Set DataSource of Class to an UniversalDataTable.
		/// </summary>
		/// <param name="yDataTable">Value to set DataSource to.</param>
		public HTMLDataTableDataSource(UniversalDataTable yDataTable)
		{
			// Column names come from a newly created holder, so they are available even when the
			// table has no rows.
			UniversalDataHolderBase uddFirst = yDataTable.NewUniversalDataHolder();
			SetColumnNamesFromDataHolder(uddFirst);
			_universalDataTable = yDataTable;
		}
		
		#endregion
		
		#region Public methods

		/// <summary>
		/// Names of the columns
		/// </summary>
		/// <returns></returns>
		public virtual string[] GetColumnNames()
		{
			return _columnNames;
		}

		/// <summary>
		/// Number of the rows/records
		/// </summary>
		/// <returns></returns>
		public virtual int GetRowCount()
		{
			// The checks run in a fixed order, and the first source that is set wins. Each
			// constructor sets only one source, and the same order is repeated in GetValue,
			// GetFont and GetAlignment.
			if (this._dataTable != null)
			{
				return this._dataTable.Rows.Count;
			}
			if (this._reflectionObjects != null)
			{
				return this._reflectionObjects.Length;
			}
			if (this._dataHolders != null)
			{
				return this._dataHolders.Length;
			}
			if (this._universalDataTable != null)
			{
				return this._universalDataTable.Count;
			}
			if (this._interfacedListView != null)
			{
				if (this._onlySelectedRows)
				{
					// With only selected rows, the row indices used by GetValue and GetFont count
					// through the selected items, not through all items.
					return this._interfacedListView.SelectedItemsCount;
				}
				else
				{
					return this._interfacedListView.ItemCount;
				}
			}
			
			// When no source is set, the table has no rows.
			return 0;
		}

		private static int CompareColumnHeadersByDisplayIndex(ColumnHeader yCH1, ColumnHeader yCH2)
		{
			// Null headers sort before non-null ones, and two nulls compare equal.
			if (yCH1 == null && yCH2 == null)
			{
				return 0;
			}
			else if (yCH1 != null && yCH2 == null)
			{
				return 1;
			}
			else if (yCH1 == null && yCH2 != null)
			{
				return -1;
			}
			
			int result = yCH1.DisplayIndex.CompareTo(yCH2.DisplayIndex);
			if (result == 0)
			{
				result = yCH1.Index.CompareTo(yCH2.Index);
			}
			return result;
		}

		/// <summary>
		/// A simple data converter, this one will be used when no call back is specified	
		/// </summary>
		/// <param name="yArgs"></param>
		private static void DefaultListViewItemConverter(object ySender, ListViewItemToHTMLConverterArgs yArgs)
		{
			// set text
			if (yArgs.FillText)
			{
	            // ColumnIndex is used directly as the SubItems index. A column the item has no sub
	            // item for gives an empty cell instead of an exception.
	            if (yArgs.Item.SubItems.Count > yArgs.ColumnIndex && yArgs.ColumnIndex >= 0)
	            {
	                yArgs.Text = yArgs.Item.SubItems[yArgs.ColumnIndex].Text;
	            }
	            else
	            {
	                yArgs.Text = "";
	            }
			}
            
			// set font, if font of item or sub item is different from font of listview
			if (yArgs.Item != null
			    && yArgs.FillFont)
			{
				// Font is left null unless boldness or font name differs from the ListView font.
				// The HTML therefore only carries fonts that deviate from the list's own font.
				bool bold = yArgs.Item.Font.Bold;
				string fontStyle = yArgs.Item.Font.Name;
				if (!yArgs.Item.UseItemStyleForSubItems
				    && yArgs.ColumnIndex >= 0 && yArgs.ColumnIndex < yArgs.Item.SubItems.Count)
				{
					// An item that styles its sub items separately takes the font of the cell's
					// own sub item.
					bold = yArgs.Item.SubItems[yArgs.ColumnIndex].Font.Bold;
					fontStyle = yArgs.Item.SubItems[yArgs.ColumnIndex].Font.Name;
				}
				
				if (bold != yArgs.ListView.Font.Bold
				    || fontStyle != yArgs.ListView.Font.Name)
				{
					yArgs.Font = new HTMLFont();
					if (bold != yArgs.ListView.Font.Bold)
					{
						yArgs.Font.Bold = bold;
					}
					if (fontStyle != yArgs.ListView.Font.Name)
					{
						yArgs.Font.FontName = fontStyle;
					}
				}
			}
			
			// set alignment
			if (yArgs.FillColumnAlignment
			    && yArgs.ColumnIndex >= 0 && yArgs.ColumnIndex < yArgs.ListView.ColumnCount)
			{
				// An alignment that is not handled leaves ColumnAlignment as it is.
				switch (yArgs.ListView.GetColumnHeader(yArgs.ColumnIndex).TextAlign)
				{
					case HorizontalAlignment.Left:
						yArgs.ColumnAlignment = HTMLAlignment.Left;
						break;
						
					case HorizontalAlignment.Right:
						yArgs.ColumnAlignment = HTMLAlignment.Right;
						break;
						
					case HorizontalAlignment.Center:
						yArgs.ColumnAlignment = HTMLAlignment.Center;
						break;
						
					default:
						break;
				}
			}
			
			// do not set column count, since this one is flexible
			if (yArgs.FillColumnCount)
			{
				// Zero tells the constructor to keep the number of visible columns it found
				// itself.
				yArgs.ColumnCount = 0;
			}
		}

		/// <summary>
		/// Value in a certain row and column
		/// </summary>
		/// <param name="yRow"></param>
		/// <param name="yColumn"></param>
		/// <returns></returns>
		public virtual string GetValue(int yRow, int yColumn)
		{
			// An index outside the valid range of any source gives an empty string, never an
			// exception.
			string result = "";
			if (this._dataTable != null)
			{
				if (yRow >= 0 && yRow < this._dataTable.Rows.Count)
				{
					DataRow tmpDataRow = _dataTable.Rows[yRow];
					if (yColumn >= 0 && yColumn < this._dataTable.Columns.Count)
					{
						result = tmpDataRow[yColumn].ToString();
					}
				}
			}
			else if (this._reflectionObjects != null)
			{
				if (yRow >= 0 && yRow < this._reflectionObjects.Length)
				{
					object obj = _reflectionObjects[yRow];
					Type objType = obj.GetType();
					if (yColumn >= 0 && yColumn < this._columnNames.Length)
					{
						string columnName = this._columnNames[yColumn];
						try
						{
							// The member name is matched without regard to case, as a public
							// instance property or field. A failed lookup, or a null value whose
							// ToString throws, is logged and leaves the cell empty.
							result = objType.InvokeMember(columnName,
							                              BindingFlags.Public | BindingFlags.Instance |
							                              BindingFlags.IgnoreCase | BindingFlags.GetProperty |
							                              BindingFlags.GetField, null, obj, new object[0] { }).ToString();
						}
						catch (Exception exc)
						{
							DebugLog.WriteLine(new ExceptionInfo(exc));
						}
					}
				}
			}
			else if (this._dataHolders != null)
			{
				// access universal data holder fields
				if (0 <= yRow && yRow < this._dataHolders.Length)
				{
					UniversalDataHolderBase udhRow = _dataHolders[yRow];
					if (0 <= yColumn && yColumn < this._columnNames.Length)
					{
						string columnName = this._columnNames[yColumn];
						// A holder field with a null value gives an empty cell.
						object resObject = udhRow[columnName];
						if (resObject != null)
						{
							result = resObject.ToString();
						}
					}
				}
			}
			else if (this._universalDataTable != null)
			{
				// access universal data holder fields
				if (0 <= yRow && yRow < this._universalDataTable.Count)
				{
					UniversalDataHolderBase udhRow = _universalDataTable[yRow];
					if (0 <= yColumn && yColumn < this._columnNames.Length)
					{
						string columnName = this._columnNames[yColumn];
						object resObject = udhRow[columnName];
						if (resObject != null)
						{
							result = resObject.ToString();
						}
					}
				}
			} else if (this._interfacedListView != null && !this._onlySelectedRows)
			{
				// access all list view items
				if (yRow >= 0 && yRow < this._interfacedListView.ItemCount)
				{
					ListViewItem tmpItem = this._interfacedListView.GetItem(yRow);
					// Without a converter callback, every ListView cell stays empty.
					if (this._converterCallBack != null)
					{
						ListViewItemToHTMLConverterArgs converterArgs =
							new ListViewItemToHTMLConverterArgs(_interfacedListView, _htListViewColumnIndexByVisibleColumnIndex, tmpItem, yColumn, _onlySelectedColumns);
						converterArgs.FillText = true;
						this._converterCallBack(this, converterArgs);
						result = converterArgs.Text;
					}
				}
			} else if (this._interfacedListView != null && this._onlySelectedRows)
			{
				// access selected list view item
				if (yRow >= 0 && yRow < this._interfacedListView.SelectedItemsCount)
				{
					ListViewItem tmpItem = this._interfacedListView.GetSelectedItem(yRow);
					if (this._converterCallBack != null)
					{
						ListViewItemToHTMLConverterArgs converterArgs =
							new ListViewItemToHTMLConverterArgs(_interfacedListView, _htListViewColumnIndexByVisibleColumnIndex, tmpItem, yColumn, _onlySelectedColumns);
						converterArgs.FillText = true;
						this._converterCallBack(this, converterArgs);
						result = converterArgs.Text;
					}
				}
			}	
			return result;
		}
		
		/// <summary>
		/// Font for cell value
		/// </summary>
		/// <param name="yRow"></param>
		/// <param name="yColumn"></param>
		/// <returns></returns>
		public virtual HTMLFont GetFont(int yRow, int yColumn)
		{
			// Only ListView sources supply fonts. Every other source returns null, which means no
			// font override.
			HTMLFont result = null;

			if (this._dataTable != null)
			{
				result = null;
			}
			else if (this._reflectionObjects != null)
			{
				result = null;
			}
			else if (this._dataHolders != null)
			{
				result = null;
			}
			else if (this._universalDataTable != null)
			{
				result = null;
			} else if (this._interfacedListView != null && !this._onlySelectedRows)
			{
				// access all list view items
				if (yRow >= 0 && yRow < this._interfacedListView.ItemCount)
				{
					ListViewItem tmpItem = this._interfacedListView.GetItem(yRow);
					if (this._converterCallBack != null)
					{
						ListViewItemToHTMLConverterArgs converterArgs =
							new ListViewItemToHTMLConverterArgs(_interfacedListView, _htListViewColumnIndexByVisibleColumnIndex, tmpItem, yColumn, _onlySelectedColumns);
						converterArgs.FillFont = true;
						this._converterCallBack(this, converterArgs);
						// The callback's Font goes straight back to the caller and may be null.
						return converterArgs.Font;
					}
				}
			} else if (this._interfacedListView != null && this._onlySelectedRows)
			{
				// access selected list view item
				if (yRow >= 0 && yRow < this._interfacedListView.SelectedItemsCount)
				{
					ListViewItem tmpItem = this._interfacedListView.GetSelectedItem(yRow);
					if (this._converterCallBack != null)
					{
						ListViewItemToHTMLConverterArgs converterArgs =
							new ListViewItemToHTMLConverterArgs(_interfacedListView, _htListViewColumnIndexByVisibleColumnIndex, tmpItem, yColumn, _onlySelectedColumns);
						converterArgs.FillFont = true;
						this._converterCallBack(this, converterArgs);
						return converterArgs.Font;
					}
				}
			}	
			
			return result;
		}
		
		/// <summary>
		/// the alignment of the value
		/// </summary>
		/// <param name="yRow"></param>
		/// <param name="yColumn"></param>
		/// <returns></returns>
		public virtual HTMLAlignment GetAlignment(int yRow, int yColumn)
		{
			// Left is the default for every source other than ListView, and for a ListView without
			// a callback.
			HTMLAlignment result = HTMLAlignment.Left;
			if (this._dataTable != null)
			{
			}
			else if (this._reflectionObjects != null)
			{
			}
			else if (this._dataHolders != null)
			{
			}
			else if (this._universalDataTable != null)
			{
			} else if (this._interfacedListView != null && !this._onlySelectedRows)
			{
				// access alignment of all list view columns
				if (this._converterCallBack != null)
				{
					ListViewItemToHTMLConverterArgs converterArgs =
						new ListViewItemToHTMLConverterArgs(_interfacedListView, _htListViewColumnIndexByVisibleColumnIndex, null, yColumn, _onlySelectedColumns);
					converterArgs.FillColumnAlignment = true;
					this._converterCallBack(this, converterArgs);
					return converterArgs.ColumnAlignment;
				}
			} else if (this._interfacedListView != null && this._onlySelectedRows)
			{
				// access alignment of all list view columns
				if (this._converterCallBack != null)
				{
					ListViewItemToHTMLConverterArgs converterArgs =
						new ListViewItemToHTMLConverterArgs(_interfacedListView, _htListViewColumnIndexByVisibleColumnIndex, null, yColumn, _onlySelectedColumns);
					converterArgs.FillColumnAlignment = true;
					this._converterCallBack(this, converterArgs);
					return converterArgs.ColumnAlignment;
				}
			}	
			return result;
		}
		
		/// <summary>
		/// Aliases for column name which are to be used for text in header and dropdown
		/// </summary>
		public virtual string[] AliasNamesForHeader
		{
			get
			{
				return this._aliasNames;
			}
			set
			{
				this._aliasNames = value;
			}
		}
		
		/// <summary>
		/// Extracts the field names out of display universaldata holder and does this
		/// for all display fields
		/// </summary>
		/// <param name="yDataHolder"></param>
		private void SetColumnNamesFromDataHolder(UniversalDataHolderBase yDataHolder)
		{
			ArrayList alFieldNames = new ArrayList();
			ArrayList alFieldAliasNames = new ArrayList();
			
			// Only fields with a non-null display name become columns. _columnNames and
			// _aliasNames are filled together, so index i in one array matches index i in the
			// other.
			foreach (string itmFieldName in yDataHolder.GetNames())
			{
				string fieldHRIName = yDataHolder.GetFieldHRIName(itmFieldName);
				if (fieldHRIName != null)
				{
					alFieldNames.Add(itmFieldName);
					alFieldAliasNames.Add(fieldHRIName);
				}
			}
			_columnNames = alFieldNames.ToArray(typeof(string)) as string[];
			_aliasNames = alFieldAliasNames.ToArray(typeof(string)) as string[];
		}

		#endregion
	}
}
