/*
 * Describes how one column is sorted: the column index, sort type and order, plus the
 * ListViewExSortBase comparer built from them. Changing SortType replaces the comparer through
 * SortBaseFromSortType, which copies the current column and order into the new one. Changing
 * ColumnIndex or SortOrder updates the existing comparer in place. For UserDefined there is no
 * comparer, so SortBase is null and the setters only store the values.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms
{
	[Serializable]
	public class ListViewExSorter {
		protected ListViewExSortBase _sortBase;
		private int _columnIndex;
		private ListViewExSortType _sortType;
		private SortOrder _sortOrder;


		public ListViewExSorter() {
			// The field defaults apply here: column 0 and SortOrder.None.
			this._sortBase = new ListViewExCaseSensitiveSort(this._columnIndex, this._sortOrder);
		}

		public ListViewExSorter(int yColumnIndex, ListViewExSortType ySortType) {
			// Both fields are set before the comparer is built, because SortBaseFromSortType reads
			// them.
			this._columnIndex = yColumnIndex;
			this._sortType = ySortType;
			SortBaseFromSortType(this._sortType);
		}

		public int ColumnIndex {
			get {return(this._columnIndex);}
			set {
				// Assigning the current value does nothing, so the comparer is left untouched.
				if (value != this._columnIndex) {
					this._columnIndex = value;
					if (this._sortType != ListViewExSortType.UserDefined) {
						this._sortBase.SetColumnIndex(this._columnIndex);
					}
				}
			}
		}

		[DefaultValue(SortOrder.None)]
		public SortOrder SortOrder {
			get {return(this._sortOrder);}
			set {
				if (value != this._sortOrder) {
					this._sortOrder = value;
					if (this._sortType != ListViewExSortType.UserDefined) {
						this._sortBase.SetSortOrder(this._sortOrder);
					}
				}
			}
		}

		[DefaultValue(ListViewExSortType.TextCaseSensitiveSort)]
		public ListViewExSortType SortType {
			get {return(this._sortType);}
			set {
				if (value != this._sortType) {
					this._sortType = value;
					SortBaseFromSortType(this._sortType);
				}
			}
		}

		public ListViewExSortBase SortBase {
			get {return(this._sortBase);}
		}

		/// <summary>
		/// Being virtual, this can be overridden to build other comparers. A value not handled by
		/// the switch leaves _sortBase unchanged.
		/// </summary>
		protected virtual void SortBaseFromSortType(ListViewExSortType ySortType) {
			switch (ySortType) {
				case ListViewExSortType.TextCaseSensitiveSort:
					this._sortBase = new ListViewExCaseSensitiveSort(this._columnIndex, this._sortOrder);
					break;
				case ListViewExSortType.TextCaseInsensitiveSort:
					this._sortBase = new ListViewExCaseInsensitiveSort(this._columnIndex, this._sortOrder);
					break;
				case ListViewExSortType.NumericSort:
					this._sortBase = new ListViewExNumericSort(this._columnIndex, this._sortOrder);
					break;
				case ListViewExSortType.DateTimeSort:
					this._sortBase = new ListViewExDateTimeSort(this._columnIndex, this._sortOrder);
					break;
				case ListViewExSortType.VersionSort:
					this._sortBase = new ListViewExVersionSort(this._columnIndex, this._sortOrder);
					break;
				case ListViewExSortType.FileSizeSort:
					this._sortBase = new ListViewExFileSizeSort(this._columnIndex, this._sortOrder);
					break;
				case ListViewExSortType.UserDefined:
					this._sortBase = null;				
					break;
			}
		}
	}
}
