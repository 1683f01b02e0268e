/*
 * Bundles what is needed to convert one cell of a list view item into HTML: the list view, the
 * item, the real column index resolved from a visible column index, and settable Fill flags paired
 * with their values (text, font, column count, alignment). The nested ListViewInterfacedWrapper
 * lets a plain Windows Forms ListView act as an IE2KListView. When the passed control already
 * implements that interface, every call goes to it; otherwise each member reads the matching
 * ListView collection or property.
 */
using System;
using System.Collections.Generic;
using CALNETEC.Common;
using Drawing = System.Drawing;
using System.Collections;

namespace CALNETEC.HTML.Data
{
    // Inside the namespace, so that the alias comes before the namespace CALNETEC.Windows.
    using Windows = System.Windows.Forms;

    [Serializable]
	public class ListViewItemToHTMLConverterArgs
	{
		/// <summary>
		/// Maps visible column index to list view column index, both stored as boxed ints; the
		/// constructor reads it once and keeps the reference.
		/// </summary>
		private Hashtable _htListViewColumnIndexByVisibleColumnIndex;
        private IE2KListView _listView;
        private Windows.ListViewItem _item;
		private int _columnIndex;

		/// <summary>
		/// The Fill flags are never set inside this class, so each starts false until a caller sets
		/// it.
		/// </summary>
		private bool _fillFont;
        private bool _fillText;
		private bool _fillTextAsColumnName;
		private bool _fillColumnCount;
		private bool _fillColumnAlignment;
		private HTMLFont _font;
		/// <summary>
		/// Starts as an empty string, so Text is not null unless a caller assigns null.
		/// </summary>
		private string _text = "";
		private int _columnCount;
		private HTMLAlignment _alignment;

		private bool _onlySelectedColumns;

		internal class ListViewInterfacedWrapper : IE2KListView
		{
            private Windows.ListView _realListView;
            private IE2KListView _interfacedListView;
			
            public ListViewInterfacedWrapper(Windows.ListView yListView)
			{
                // Exactly one of the two fields is set, and every member below tests
                // _interfacedListView first to choose where the call goes.
                if (yListView is IE2KListView)
                {
                    _interfacedListView = (IE2KListView)yListView;
                }
                else
                {
                    _realListView = yListView;
                }
			}

			public int SelectedItemsCount
			{
				get
				{
					if (_interfacedListView != null)
					{
                        return _interfacedListView.SelectedItemsCount;
					}
					else
					{
						return _realListView.SelectedIndices.Count;
					}
				}
			}

            public Drawing.Font Font
            {
                get
                {
                    if (_interfacedListView != null)
                    {
                        return _interfacedListView.Font;
                    }
                    else
                    {
                        return _realListView.Font;
                    }
                }
            }

			public Windows.ColumnHeader GetColumnHeader(int yColumnIndex)
			{
				if (_interfacedListView != null)
				{
                    return _interfacedListView.GetColumnHeader(yColumnIndex);
				}
				else
				{
					return _realListView.Columns[yColumnIndex];
				}
			}

			public int ColumnCount
			{
				get
				{
					if (_interfacedListView != null)
					{
						return _interfacedListView.ColumnCount;
					}
					else
					{
						return _realListView.Columns.Count;
					}
				}
			}

			public IEnumerable GetColumnsHeadersEnumerable()
			{
				if (_interfacedListView != null)
				{
					return _interfacedListView.GetColumnsHeadersEnumerable();
				}
				else
				{
					return _realListView.Columns;
				}
			}

			public int ItemCount
			{
				get
				{
					if (_interfacedListView != null)
					{
						return _interfacedListView.ItemCount;
					}
					else
					{
						return _realListView.Items.Count;
					}
				}
			}

			public Windows.ListViewItem GetItem(int yItemIndex)
			{
				if (_interfacedListView != null)
				{
					return _interfacedListView.GetItem(yItemIndex);
				}
				else
				{
					return _realListView.Items[yItemIndex];
				}
			}

			public Windows.ListViewItem GetSelectedItem(int yItemIndex)
			{
				if (_interfacedListView != null)
				{
					return _interfacedListView.GetSelectedItem(yItemIndex);
				}
				else
				{
					// Indexes into the selection, so yItemIndex counts selected items only, not
					// positions among all items.
					return _realListView.SelectedItems[yItemIndex];
				}
			}
		}

        /// <summary>
        /// The visible column index is resolved here, once; ColumnIndex then just returns the
        /// stored result.
        /// </summary>
        public ListViewItemToHTMLConverterArgs(IE2KListView yListView, Hashtable yHTListViewColumnIndexByVisibleColumnIndex, Windows.ListViewItem yItem, int yVisibleColumnIndex, bool yOnlySelectedColumns)
        {
			_htListViewColumnIndexByVisibleColumnIndex = yHTListViewColumnIndexByVisibleColumnIndex;
            _listView = yListView;
            _item = yItem;

			// A missing key yields -1; for example, a map holding only key 0 with value 3 gives
			// ColumnIndex 3 for visible column 0 and -1 for visible column 1.
			if (_htListViewColumnIndexByVisibleColumnIndex.ContainsKey(yVisibleColumnIndex))
			{
				_columnIndex = (int)_htListViewColumnIndexByVisibleColumnIndex[yVisibleColumnIndex];
			}
			else
			{
				_columnIndex = -1;
			}

			_onlySelectedColumns = yOnlySelectedColumns;
        }


        public IE2KListView ListView
        {
            get { return _listView; }
        }

        public Windows.ListViewItem Item
        {
            get { return _item; }
        }

        public int ColumnIndex
        {
            get { return _columnIndex; }
        }






        public bool FillFont
        {
            get { return _fillFont; }
            set { _fillFont = value; }
        }

        public bool FillText
        {
            get { return _fillText; }
            set { _fillText = value; }
        }

        public HTMLFont Font
        {
            get { return _font; }
            set { _font = value; }
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }



		public bool FillColumnCount
		{
			get { return _fillColumnCount; }
			set { _fillColumnCount = value; }
		}

		public int ColumnCount
		{
			get { return _columnCount; }
			set { _columnCount = value; }
		}



		public bool FillTextAsColumnName
		{
			get { return _fillTextAsColumnName; }
			set { _fillTextAsColumnName = value; }
		}



		public HTMLAlignment ColumnAlignment
		{
			get { return _alignment; }
			set { _alignment = value; }
		}

		public bool FillColumnAlignment
		{
			get { return _fillColumnAlignment; }
			set { _fillColumnAlignment = value; }
		}





		/// <summary>
		/// Stored from the constructor but also settable afterwards; this class itself never reads
		/// it.
		/// </summary>
		public bool OnlySelectedColumns
		{
			get { return _onlySelectedColumns; }
			set { _onlySelectedColumns = value; }
		}
	}
}
