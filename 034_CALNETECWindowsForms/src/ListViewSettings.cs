/*
 * Snapshot of a ListView's layout: the width and sort order of each column, the column display
 * order, and the sorted column, saved through custom ISerializable under fixed key names.
 * GetSettings fills the snapshot from a control. ApplySettings writes it back only to a control
 * whose Name matches ListViewName, while CopySettingsToListView applies the same columns to a
 * control with any name. Column reads and ApplySettings re-run themselves through Control.Invoke
 * when called off the UI thread.
 */
using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Collections;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms;

namespace CALNETEC.Windows.Forms {
	/// <summary>
	/// Zusammenfassung für ListViewSettings.
	/// </summary>

	[Serializable]
	public class ListViewSettings : ISerializable {

		#region Subklasse ColumnHeaderSettings

		[Serializable()]
		public class ColumnHeaderSettings {

			private int _width;
			/// <summary>
			/// Holds a SortOrder as int; 0, which is SortOrder.None, leaves that column's sort
			/// order alone on restore.
			/// </summary>
			private int _sortOrder;

			public ColumnHeaderSettings() {
			}

			private delegate bool GetSettingsFromListViewDelegate(ListView yListView, int yColumnIndex);

			public bool GetSettingsFromListView(ListView yListView, int yColumnIndex) {
				if (yListView.InvokeRequired) {
					// Runs the same method on the control's thread and unboxes its bool result.
					return((bool)yListView.Invoke(new GetSettingsFromListViewDelegate(this.GetSettingsFromListView), new object[] {yListView, yColumnIndex}));
				}
				else {
					bool bResult = true;
					// An index past the last column returns false without reading anything.
					if (yColumnIndex < yListView.Columns.Count) {
						this._width = yListView.Columns[yColumnIndex].Width;
						if (yListView as ListViewEx != null) {
							ListViewEx lvEx = yListView as ListViewEx;
							this._sortOrder = (int)lvEx.GetColumnSortOrder(yColumnIndex);
						}
					}
					else {
						bResult = false;
					}
					return(bResult);
				}
			}

			public void ApplySettingsToListView(ListView yListView, int yColumnIndex) {
				if (yColumnIndex < yListView.Columns.Count) {
					yListView.Columns[yColumnIndex].Width = this._width;
					if ((yListView as ListViewEx) != null) {
						if (this._sortOrder != 0) {
							(yListView as ListViewEx).SetColumnSortOrder(yColumnIndex, (System.Windows.Forms.SortOrder)this._sortOrder);
						}
					}
				}
			}
		}

		#endregion

		public string ListViewName = String.Empty;
		/// <summary>
		/// Indexed by column, with each value being a display position, as ChangeColumnOrder treats
		/// it.
		/// </summary>
		private ArrayList _columnOrder = new ArrayList();
		private ArrayList _columnSettings = new ArrayList();

		private int _sortedColumn = -1;
		private System.Windows.Forms.SortOrder _sortedColumnSortOrder;


		public ListViewSettings() {
		}

		public int[] GetColumnOrder() {
			return((int[])this._columnOrder.ToArray(typeof(int)));
		}

		public void ChangeColumnOrder(int yColumnIndex, int yNewPositionIndex) {
			if (yColumnIndex >= 0 && yColumnIndex < this._columnOrder.Count) {
				// Only this column's entry is replaced; the other entries keep their values.
				this._columnOrder[yColumnIndex] = yNewPositionIndex;
			}
			else {
				throw new ArgumentOutOfRangeException(this.ListViewName, yColumnIndex, "Die angegebene Spalte existiert nicht!");
			}
		}

		protected ListViewSettings(SerializationInfo info, StreamingContext context) {
			// Entries are matched by name. Unknown names are ignored, and missing ones keep the
			// field defaults.
			SerializationInfoEnumerator infoEnum = info.GetEnumerator();
			while (infoEnum.MoveNext()) {
				SerializationEntry entry = infoEnum.Current;
				switch (entry.Name) {
					case "ListViewName":
						this.ListViewName = entry.Value as string;
						break;
					case "ColumnOrder":
						this._columnOrder = entry.Value as ArrayList;
						break;
					case "ColumnSettings":
						this._columnSettings = entry.Value as ArrayList;
						break;
					case "SortedColumn":
						this._sortedColumn = (int)entry.Value;
						break;
					case "SortedColumnSortOrder":
						this._sortedColumnSortOrder = (SortOrder)((int)entry.Value);
						break;
				}
			}
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
			info.AddValue("ListViewName", this.ListViewName);
			info.AddValue("ColumnOrder", this._columnOrder);
			info.AddValue("ColumnSettings", this._columnSettings);
			info.AddValue("SortedColumn", this._sortedColumn);
			info.AddValue("SortedColumnSortOrder", (int)this._sortedColumnSortOrder);
		}

		/// <summary>
		/// Returns false for a null control, for any column that could not be read, or when no
		/// columns or no order were captured.
		/// </summary>
		internal bool GetSettings(ListView yListView) {
			bool bResult = true;

			if (yListView == null) {
				return(false);
			}

			this.ListViewName = yListView.Name;

			// Both lists are cleared first, so a call that stops part way leaves only what it
			// collected.
			this._columnSettings.Clear();
			this._columnOrder.Clear();

			for (int iIndex = 0; iIndex < yListView.Columns.Count; iIndex++) {
				ColumnHeaderSettings chsSettings = new ColumnHeaderSettings();
				if (chsSettings.GetSettingsFromListView(yListView, iIndex)) {
					this._columnSettings.Add(chsSettings);
				}
				else {
					bResult = false;
				}
			}

			int[] columnOrder = ControlHelpers.GetListViewColumnOrder(yListView);
			if (columnOrder != null) {
				this._columnOrder.AddRange(columnOrder);
			}

			if (this._columnSettings.Count == 0 || this._columnOrder.Count == 0) {
				bResult = false;
			}

			// The sorted column and its order are read only from a ListViewEx; for other controls
			// the earlier values stay.
			if (yListView is ListViewEx) {
				ListViewEx lvEx = (yListView as ListViewEx);
				this._sortedColumn = lvEx.SortedColumn;
				this._sortedColumnSortOrder = lvEx.GetColumnSortOrder(this._sortedColumn);
			}

			return(bResult);
		}

			private delegate void ApplySettingsDelegate(ListView yListView);

			internal void ApplySettings(ListView yListView) {
				if (yListView == null) {
					return;
				}

				try {
					if (yListView.InvokeRequired) {
						// Returns after the marshalled call so the body does not also run on the
						// calling thread.
						yListView.Invoke(new ApplySettingsDelegate(this.ApplySettings), new object[] {yListView});
						return;
					}

					if (yListView.Name == this.ListViewName) {
						// Widths and sort orders are restored only when the column counts match,
						// so each saved entry maps to the same index. The column order is applied
						// separately whenever it is present.
						if (this._columnSettings.Count == yListView.Columns.Count) {
							for (int iIndex = 0; iIndex < this._columnSettings.Count; iIndex++) {
								(this._columnSettings[iIndex] as ColumnHeaderSettings).ApplySettingsToListView(yListView, iIndex);
							}
						}

						if (this._columnOrder.Count > 0) {
							int[] columnOrder = (int[])this._columnOrder.ToArray(typeof(int));
							ControlHelpers.SetListViewColumnOrder(yListView, columnOrder);
						}
					}
				}
				catch (System.Exception ex) {
					DebugLog.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
				}
			}

			public void CopySettingsToListView(ListView yListView) {
				ListViewSettings lvsCopy = new ListViewSettings();
				// ArrayList.Clone is shallow: the copy gets new lists but shares the
				// ColumnHeaderSettings objects, which ApplySettings only reads.
				lvsCopy._columnOrder = (ArrayList)this._columnOrder.Clone();
				lvsCopy._columnSettings = (ArrayList)this._columnSettings.Clone();
				// Taking the target's name lets the name check in ApplySettings pass.
				lvsCopy.ListViewName = yListView.Name;

				lvsCopy.ApplySettings(yListView);
			}

		}
	}
