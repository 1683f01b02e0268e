/*
 * A list view row that shows a caption as its text and a value as its second subitem, and also
 * serves as a node in a tree of child rows kept in its own list. The ItemAdd... factory methods
 * format a number, date, time or Guid into the value text, build a child row and pass it to
 * ItemAdd, which links the child, indents it one level deeper and shows it again if this row is
 * expanded. Expanding inserts the child rows into the owning ListView directly after this row, and
 * collapsing removes the following rows that descend from it. The tree therefore lives in the item
 * lists, and the ListView holds only its expanded parts. A row linked to a master item reads its
 * default and additional operations from that master.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListViews;

namespace CALNETEC.Windows.Forms.Previews
{

	//
	//  KLASSE			:	PELMETRAPreviewListViewItem
	//	AUFGABE			:	Ein Item für ein PELMETRAPreviewTiledListControl
	//
	[Serializable]
	public class PELMETRAPreviewListViewItem : ListViewItem
	{

		#region internal-Variables 

		/// <summary>
		/// Icons for the row, appended in call order by the AddIcon overloads.
		/// </summary>
		private List<PELMETRAPreviewIconListItem> _icons = new List<PELMETRAPreviewIconListItem>();
		private ContentAlignment _iconAlignment = ContentAlignment.MiddleCenter;

		/// <summary>
		/// Style flags fixed at construction and read through Styles and IsStyle.
		/// </summary>
		private PELMETRAPreviewRowStyle _styles;
		private FontStyle _fontStyle;

		/// <summary>
		/// Once set through LinkMasterItem, DefaultOperation and AdditionalOperations read this
		/// item's fields instead of this row's own.
		/// </summary>
		private PELMETRAPreviewListViewItem _masterItem;
		private bool _suppressGridLine;

		/// <summary>
		/// The tooltip as the constructor built it, kept apart from ToolTipText, which callers can
		/// change later.
		/// </summary>
		private string _origToolTipText = "";

		private List<PELMETRAPreviewOperationItem> _additionalOperations = new List<PELMETRAPreviewOperationItem>();
        private PELMETRAPreviewOperationItem _defaultOperation;

		/// <summary>
		/// Starts as Indeterminate, so ItemChecked reads false until a state is set.
		/// </summary>
		private CheckState _itemCheckState = CheckState.Indeterminate;
		private Color _captionColor = Color.Empty;

        /// <summary>
        /// Logical expanded state. SetExpandedSimple changes it only while the row has children.
        /// </summary>
        private bool _expanded = false;
        /// <summary>
        /// The child rows. The ListView holds them only while this row is expanded.
        /// </summary>
        private List<PELMETRAPreviewListViewItem> _items = new List<PELMETRAPreviewListViewItem>();
		private PELMETRAPreviewListViewItem _parentItem;
        private int _instance;

		#endregion


		#region Objekt-Administration 

		/// <summary>
		/// Adds no value subitem, so Value returns an empty string for such a row.
		/// </summary>
		public PELMETRAPreviewListViewItem()
		{
		}

		public PELMETRAPreviewListViewItem(string yCaption, string yText)
			: this(yCaption, yText, "", "", FontStyle.Regular, Color.Empty, PELMETRAPreviewRowStyle.None)
		{
		}

		public PELMETRAPreviewListViewItem(string yCaption, string yText, PELMETRAPreviewRowStyle yStyles)
			: this(yCaption, yText, "", "", FontStyle.Regular, Color.Empty, yStyles)
		{
		}

		public PELMETRAPreviewListViewItem(string yCaption, string yText, string yImageKeyPath, string yToolTipText, PELMETRAPreviewRowStyle yStyles)
			: this(yCaption, yText, yImageKeyPath, yToolTipText, FontStyle.Regular, Color.Empty, yStyles)
		{
		}

		public PELMETRAPreviewListViewItem(string yCaption, string yText, string yImageKeyPath, string yToolTipText, FontStyle yFontStyle, Color yForeColor, PELMETRAPreviewRowStyle yStyles)
			: this(yCaption, yText, yImageKeyPath, yToolTipText, yFontStyle, yForeColor, Color.Empty, yStyles)
		{
		}

		public PELMETRAPreviewListViewItem(string yCaption, string yText, string yImageKeyPath, string yToolTipText, FontStyle yFontStyle, Color yForeColor, Color yBackColor, PELMETRAPreviewRowStyle yStyles)
			: base(yCaption)
		{

			// Lets the value subitem keep its own font and colors instead of copying the item's.
			UseItemStyleForSubItems = false;
			// The value becomes subitem 1, which is what Value reads.
			SubItems.Add(yText);

			//' squeeze in a :
			string nCaption = yCaption.EndsWith(":") ? yCaption : yCaption + ":";
			// nCaption always ends in ": ", so both "Name" and "Name:" become "Name: ".
			nCaption += " ";

			// A null yToolTipText passes this test and then throws at StartsWith. A null yCaption
			// has already thrown at EndsWith.
			if (yToolTipText != "")
			{
				// A tooltip that starts with ":" is joined to the caption through RightFrom. Any
				// other non-empty tooltip is used as given.
				ToolTipText = yToolTipText.StartsWith(":") ? nCaption + yToolTipText.RightFrom(":") : yToolTipText; // für Anfang ein noch einfacheres "headerize";
				// A tooltip that ends with ":" replaces both earlier results and gets the value
				// appended. For example, "Total:" with value "5" gives "Total: 5".
				if (yToolTipText.EndsWith(":"))
				{
					ToolTipText = yToolTipText + " " + yText;
				}
			}
			else
			{
				// With no tooltip, caption and value form the tooltip. For example, "Name" and
				// "Smith" give "Name: Smith".
				ToolTipText = nCaption + yText;
			}

			ImageKey = yImageKeyPath;
			ForeColor = yForeColor;
			BackColor = yBackColor;
			_fontStyle = yFontStyle;
			_styles = yStyles;
			// Captured only after the tooltip rules above have run.
			_origToolTipText = ToolTipText;
			// Copied once. Changing SuppressGridLine later does not touch _styles.
			_suppressGridLine = yStyles.HasFlag(PELMETRAPreviewRowStyle.SuppressGridLines);
		}

		#endregion


		#region Item-Factory.methods 

		/// <summary>
		/// Each ItemAdd overload builds a row from the given parts, attaches it as a child through
		/// ItemAdd(item), and returns the child so the caller can set more on it.
		/// </summary>
		public PELMETRAPreviewListViewItem ItemAdd(string yCaption, string yText, PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
		{
			return ItemAdd(new PELMETRAPreviewListViewItem(yCaption, yText, yStyles));
		}

		public PELMETRAPreviewListViewItem ItemAdd(string yCaption, string yText, string yImageKeyPath, string yToolTipText, PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
		{
			return ItemAdd(new PELMETRAPreviewListViewItem(yCaption, yText, yImageKeyPath, yToolTipText, FontStyle.Regular, Color.Empty, yStyles));
		}

		public PELMETRAPreviewListViewItem ItemAdd(string yCaption, string yText, string yImageKeyPath, string yToolTipText, FontStyle yFontStyle, Color yForeColor, PELMETRAPreviewRowStyle yStyles)
		{
			return ItemAdd(new PELMETRAPreviewListViewItem(yCaption, yText, yImageKeyPath, yToolTipText, yFontStyle, yForeColor, Color.Empty, yStyles));
		}

		public PELMETRAPreviewListViewItem ItemAddGuid(string yCaption, Guid yValue, string yFormat = "", PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
		{
			// An empty format gives the standard hyphenated Guid form. Guid.Empty gives an empty
			// value text.
			return yValue == Guid.Empty ? ItemAdd(yCaption, "", yStyles) : ItemAdd(yCaption, yValue.ToString(yFormat), yStyles);
		}

		public PELMETRAPreviewListViewItem ItemAddGuidZ(string yCaption, Guid yValue, string yEmpty = "", string yFormat = "", PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
		{
			// Same as ItemAddGuid, but Guid.Empty shows yEmpty.
			return yValue == Guid.Empty ? ItemAdd(yCaption, yEmpty, yStyles) : ItemAdd(yCaption, yValue.ToString(yFormat), yStyles);
		}

		public PELMETRAPreviewListViewItem ItemAddDecimal(string yCaption, decimal yValue)
		{
			// A call with only caption and value binds here rather than to the overload with
			// optional parameters, because C# prefers candidates that need no default arguments.
			// No red check is made here.
			return ItemAdd(yCaption, PELMETRAFormatHelpers.DecimalFormatted(yValue), PELMETRAPreviewRowStyle.None);
		}

		public PELMETRAPreviewListViewItem ItemAddDecimal(string yCaption, decimal yValue, PELMETRAPreviewRowStyle yStyles)
		{

			// The value is shown in Maroon only when it is negative and NegativValuesInRed is set.
			// For example, -3.5 with the flag gives Maroon, and without it gives Color.Empty,
			// which adds no color of its own.
			Color nFontColor = yValue < 0 && yStyles.HasFlag(PELMETRAPreviewRowStyle.NegativValuesInRed) ? Color.Maroon : Color.Empty;
			return ItemAdd(yCaption, PELMETRAFormatHelpers.DecimalFormatted(yValue), "", "", FontStyle.Regular, nFontColor, yStyles);
		}

		public PELMETRAPreviewListViewItem ItemAddDecimal(string yCaption, decimal yValue, FontStyle yFontStyle = FontStyle.Regular, string yImageKeyPath = "", string yToolTipText = "", PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
		{

			Color nFontColor = yValue < 0 && yStyles.HasFlag(PELMETRAPreviewRowStyle.NegativValuesInRed) ? Color.Maroon : Color.Empty;
			return ItemAdd(yCaption, PELMETRAFormatHelpers.DecimalFormatted(yValue), yImageKeyPath, yToolTipText, yFontStyle, nFontColor, yStyles);
		}

		public PELMETRAPreviewListViewItem ItemAddDecimalZ(string yCaption, decimal yValue, string yNullValue)
		{
			// yNullValue is passed on to DecimalFormattedZ, which chooses the text.
			return ItemAdd(yCaption, PELMETRAFormatHelpers.DecimalFormattedZ(yValue, yNullValue), PELMETRAPreviewRowStyle.None);
		}

		public PELMETRAPreviewListViewItem ItemAddDecimalZ(string yCaption, decimal yValue, string yNullValue, PELMETRAPreviewRowStyle yStyles)
		{

			Color nFontColor = yValue < 0 && yStyles.HasFlag(PELMETRAPreviewRowStyle.NegativValuesInRed) ? Color.Maroon : Color.Empty;
			return ItemAdd(yCaption, PELMETRAFormatHelpers.DecimalFormattedZ(yValue, yNullValue), "", "", FontStyle.Regular, nFontColor, yStyles);
		}

		public PELMETRAPreviewListViewItem ItemAddDecimalZ(string yCaption, decimal yValue, string yNullValue = "", FontStyle yFontStyle = FontStyle.Regular, string yImageKeyPath = "", string yToolTipText = "", PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
		{

			Color nFontColor = yValue < 0 && yStyles.HasFlag(PELMETRAPreviewRowStyle.NegativValuesInRed) ? Color.Maroon : Color.Empty;
			return ItemAdd(yCaption, PELMETRAFormatHelpers.DecimalFormattedZ(yValue, yNullValue), yImageKeyPath, yToolTipText, yFontStyle, nFontColor, yStyles);
		}

		public PELMETRAPreviewListViewItem ItemAddInteger(string yCaption, int yValue, PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
		{

			// The same negative-in-Maroon rule as for decimals applies to integers.
			Color nFontColor = yValue < 0 && yStyles.HasFlag(PELMETRAPreviewRowStyle.NegativValuesInRed) ? Color.Maroon : Color.Empty;
			return ItemAdd(yCaption, PELMETRAFormatHelpers.IntegerFormatted(yValue), "", "", FontStyle.Regular, nFontColor, yStyles);
		}

		public PELMETRAPreviewListViewItem ItemAddIntegerZ(string yCaption, int yValue, string yNullValue = "", PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
		{

			Color nFontColor = yValue < 0 && yStyles.HasFlag(PELMETRAPreviewRowStyle.NegativValuesInRed) ? Color.Maroon : Color.Empty;
			return ItemAdd(yCaption, PELMETRAFormatHelpers.IntegerFormattedZ(yValue, yNullValue), "", "", FontStyle.Regular, nFontColor, yStyles);

		}

		public PELMETRAPreviewListViewItem ItemAddDate(string yCaption, DateTime yValue, bool yDayOfWeek, PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
		{
			// The date, time and time-span adders take their text from PELMETRAFormatHelpers and
			// pass the styles through without any color rule. The Z variants use the matching Z
			// formatter.
			return ItemAdd(yCaption, PELMETRAFormatHelpers.DateFormatted(yValue, yDayOfWeek), yStyles);
		}

		public PELMETRAPreviewListViewItem ItemAddDateZ(string yCaption, DateTime yValue, bool yDayOfWeek, PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
		{
			return ItemAdd(yCaption, PELMETRAFormatHelpers.DateFormattedZ(yValue, yDayOfWeek), yStyles);
		}

		public PELMETRAPreviewListViewItem ItemAddDateTime(string yCaption, DateTime yValue, bool yDayOfWeek, bool yShowSeconds, PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
		{
			return ItemAdd(yCaption, PELMETRAFormatHelpers.DateTimeFormatted(yValue, yDayOfWeek, yShowSeconds), yStyles);
		}

		public PELMETRAPreviewListViewItem ItemAddDateTimeZ(string yCaption, DateTime yValue, bool yDayOfWeek, bool yShowSeconds, PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
		{
			return ItemAdd(yCaption, PELMETRAFormatHelpers.DateTimeFormattedZ(yValue, yDayOfWeek, yShowSeconds), yStyles);
		}

		public PELMETRAPreviewListViewItem ItemAddTime(string yCaption, DateTime yValue, bool yShowSeconds, PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
		{
			return ItemAdd(yCaption, PELMETRAFormatHelpers.TimeFormatted(yValue, yShowSeconds), yStyles);
		}

		public PELMETRAPreviewListViewItem ItemAddTimeZ(string yCaption, DateTime yValue, bool yShowSeconds, PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
		{
			return ItemAdd(yCaption, PELMETRAFormatHelpers.TimeFormattedZ(yValue, yShowSeconds), yStyles);
		}

		public PELMETRAPreviewListViewItem ItemAddTime(string yCaption, TimeSpan yValue, bool yShowSeconds, PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
		{
			return ItemAdd(yCaption, PELMETRAFormatHelpers.TimeFormatted(yValue, yShowSeconds), yStyles);
		}

		public PELMETRAPreviewListViewItem ItemAddTimeZ(string yCaption, TimeSpan yValue, bool yShowSeconds, PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
		{
			return ItemAdd(yCaption, PELMETRAFormatHelpers.TimeFormattedZ(yValue, yShowSeconds), yStyles);
		}

		#endregion


		#region internal and private Functions.-Properties-Events 

		/// <summary>
		/// ItemAdd and ItemInsert set this, ItemRemove clears it, and expanding sets it again for
		/// each shown child.
		/// </summary>
		public PELMETRAPreviewListViewItem ParentItem
		{
			get { return _parentItem; }
			set { _parentItem = value; }
        }

        /// <summary>
        /// This is the live list. Adding to it directly skips the parent link, the indent and the
        /// re-show that ItemAdd performs.
        /// </summary>
        public List<PELMETRAPreviewListViewItem> Items
        {
            get { return _items; }
        }

		public PELMETRAPreviewListViewItem[] GetItems()
		{
			return _items.ToArray();
		}

		/// <summary>
		/// A reversed copy, so that inserting each row at one fixed ListView index leaves the rows
		/// in list order. For example, A, B, C inserted as C, B, A at index i read A, B, C.
		/// </summary>
		public PELMETRAPreviewListViewItem[] GetItemsReverse()
		{
			return _items.Reverse<PELMETRAPreviewListViewItem>().ToArray();
		}


		public PELMETRAPreviewListViewItem GetItem(int yIndex)
		{
			// Returns null instead of throwing for an index outside 0..Count-1.
			return (yIndex >= 0 && yIndex < _items.Count) ? _items[yIndex] : null;
		}

		public int GetItemIndex(PELMETRAPreviewListViewItem yItem)
		{
			return _items.IndexOf(yItem);
		}



		public void ItemsAddRange(IEnumerable<PELMETRAPreviewListViewItem> yItems)
		{
			foreach (PELMETRAPreviewListViewItem nItem in yItems)
			{
				ItemAdd(nItem);
			}
		}

		public void ItemsAdd(params PELMETRAPreviewListViewItem[] yItems)
		{
			foreach (PELMETRAPreviewListViewItem nItem in yItems)
			{
				ItemAdd(nItem);
			}
		}

		public PELMETRAPreviewListViewItem ItemAdd(PELMETRAPreviewListViewItem yItem)
		{
			bool nExpanded = Expanded;
			// The row collapses first so the old subtree's rows leave the ListView. Restoring
			// nExpanded afterwards reinserts the subtree with the new child in place. A row that
			// had no children has nothing to collapse, and stays collapsed after receiving its
			// first child.
			SetExpandedAndShow(false);
			_items.Add(yItem);
			yItem._parentItem = this;
			// Only the child's own indent is set. For example, a parent at 1 gives its child 2.
			// The child's descendants keep the indents they had.
			yItem.IndentCount = IndentCount + 1;
			SetExpandedAndShow(nExpanded); // Expanding des Gesamt-Item-Tree - ODER EventLog-ItemList
			OnPELMETRASetItemExpandedState(new HandledEventArgs());
			return yItem;
		}

		public PELMETRAPreviewListViewItem ItemInsert(int yIndex, PELMETRAPreviewListViewItem yItem)
		{
			bool nExpanded = Expanded;
			SetExpandedAndShow(false);
			// Same steps as ItemAdd. List.Insert throws ArgumentOutOfRangeException for an index
			// below 0 or above the count.
			_items.Insert(yIndex, yItem);
			yItem._parentItem = this;
			yItem.IndentCount = IndentCount + 1;
			SetExpandedAndShow(nExpanded); // Expanding des Gesamt-Item-Tree - ODER EventLog-ItemList
			OnPELMETRASetItemExpandedState(new HandledEventArgs());
			return yItem;
		}

		public void ItemRemove(PELMETRAPreviewListViewItem yItem)
		{
			bool nExpanded = Expanded;
			// The collapse must run while yItem still points to this row. HasAncestor then still
			// finds it and its shown descendants, and removes their rows.
			SetExpandedAndShow(false);
			yItem.ParentItem = null;
			yItem.IndentCount = 0;
			_items.Remove(yItem);

			//' wenn ein Item parent eingeklappt wird, bleiben die Kind-Items andernfalls erhalten
			SetExpandedAndShow(nExpanded);
			OnPELMETRASetItemExpandedState(new HandledEventArgs());

		}

		public void ItemsClear()
		{
			// Clears only the list. ListView rows, parent links and the expanded flag are left as
			// they are.
			_items.Clear();
		}

		public int ItemsCount
		{
			get { return _items.Count; }
		}

		public bool HasItems
		{
			get { return _items.Count > 0; }
	    }


		public void MoveItemUp(PELMETRAPreviewListViewItem yItem)
		{
			if (ItemsCount > 1)
			{
				// A row that is not a child gets index -1 and is not moved up.
				int nOldIndex = GetItemIndex(yItem);
				if (nOldIndex > 0) // move item up
				{
					// Remove and reinsert one slot earlier, so the ListView rows follow through
					// the collapse and re-expand. For example, index 2 becomes 1.
					ItemRemove(yItem);
					ItemInsert(nOldIndex - 1, yItem);
				}
			}

		}

		public void MoveItemDown(PELMETRAPreviewListViewItem yItem)
		{
			if (ItemsCount > 1)
			{
				int nOldIndex = GetItemIndex(yItem);
				if (nOldIndex < ItemsCount - 1) // move item down
			    {
					// After removal the list is one shorter, so inserting at nOldIndex + 1 puts
					// the row after its former successor. For example, index 0 of 3 becomes 1.
					ItemRemove(yItem);
					ItemInsert(nOldIndex + 1, yItem);
				}
			}

		}

		public bool CanExpand
		{
			get { return _items.Count > 0 && Collapsed; }
		}

		public bool CanCollapse
		{
			get { return _items.Count > 0 && Expanded; }
		}

		/// <summary>
		/// Always true here. Derived rows may override it.
		/// </summary>
		public virtual bool OnPELMETRACanAddItems(params PELMETRAListViewItem[] yItem)
		{
			return true;
		}

		public bool Expanded
		{
			get { return _expanded; }
		}

		/// <summary>
		/// Changes only the flag and fires the hook. No ListView rows are inserted or removed.
		/// </summary>
		public void SetExpandedSimple(bool yExpanded)
		{
			if (HasItems)
			{
				_expanded = yExpanded;
				OnPELMETRASetItemExpandedState(new HandledEventArgs()); // für Commit und Test 
			}
		}

		public void SetExpandedAndShowByExpandStatesItemName()
		{
			if (Name != null)
			{
				ListView nListView = ListView;
				if (nListView != null)
				{
					if (nListView.Parent is PELMETRAPreviewTiledListControl nPMC)
					{
						if (nPMC.UseExpandStates)
						{
							// Only the stored value "X" expands the row, and any other value
							// collapses it. Nothing happens unless the ListView's parent is a
							// PELMETRAPreviewTiledListControl with UseExpandStates on.
							string nExpandState = nPMC.ExpandStates.EnsureElementByName(Name, "").Value;
							bool nExpanded = (nExpandState == "X");
							SetExpandedAndShow(nExpanded);
						}
					}
				}
			}
		}

		public void SetExpandedAndShow(bool yExpanded)
		{
			if (HasItems)
			{
				// This is computed before SetExpandedSimple overwrites _expanded.
				bool nChanged = (_expanded != yExpanded);
				SetExpandedSimple(yExpanded);

				// A row not yet in a ListView changes only its flag.
				ListView nListView = ListView;
				if (nListView != null)
				{
					//' logische und grafische zuordnung erneuern

					if (_expanded == true)
					{
						// The node image is reset on every call, even when the state has not
						// changed.
						ImageKey = PELMETRAImageNames.LISTVIEW.NodeExpanded;
					}
					else
					{
						ImageKey = PELMETRAImageNames.LISTVIEW.NodeCollapsed;
					}

					if (nChanged)
					{
						if (_expanded)
						{ // sichtbar
						  // View = Tile und ListChanged im EndUpdate
							try
							{
								// The first slot after this row, where the children go.
								int nMyIndex = this.Index + 1;

								nListView.BeginUpdate();

								// The finally block always sets the view to Tile, whatever view
								// the list had before.
								nListView.View = View.List; //' oder lv.BeginUpdate vor lv.EndUpdate !!!

								foreach (PELMETRAPreviewListViewItem nItem in GetItemsReverse())
								{
									nItem.ParentItem = this;
									_ = nListView.Items.Insert(nMyIndex, nItem);
								}
								// Children that are expanded themselves show their rows again, as
								// collapsing took them out with this row's.
								foreach (PELMETRAPreviewListViewItem nItem in GetItems())
								{
									// The flag is reset to false so that SetExpandedAndShow sees a
									// change and inserts the child's rows after it. For example, P
									// with an expanded child A holding a1, and a child B, shows P,
									// A, B and then P, A, a1, B.
									if (nItem._expanded)
									{
										nItem._expanded = false;
										nItem.SetExpandedAndShow(true);
									}
								}
							}
							finally
							{
								nListView.View = View.Tile;
								nListView.EndUpdate();
							}
						}
						else
						{
							try
							{
								// Collapsing removes the rows that follow this one while they
								// belong to it, and stops at the first foreign row. Shown
								// grandchildren and deeper rows are removed as well.
								int nMyIndex = this.Index + 1;

								nListView.BeginUpdate();

								// Each removal shifts the next row into nMyIndex, so the index
								// stays the same. The loop stops at the list end or at a row not
								// descending from this one. Children keep their own flags for the
								// next expansion.
								while (nMyIndex < nListView.Items.Count)
								{
									if ((nListView.Items[nMyIndex] is PELMETRAPreviewListViewItem nItem) && HasAncestor(nItem))
									{
										nItem.Remove();
									}
									else
									{
										break;
									}
								}
							}
							finally
							{
								nListView.EndUpdate();
							}
						}
						nListView.Invalidate(); // Beseitigen von 2-Font-Start
					}
				}
			}
		}

		private bool HasAncestor(PELMETRAPreviewListViewItem yItem)
		{
			// Walks up the ParentItem links. The row itself does not count as its own ancestor.
			for (PELMETRAPreviewListViewItem nParent = yItem.ParentItem; nParent != null; nParent = nParent.ParentItem)
			{
				if (nParent == this)
				{
					return true;
				}
			}
			return false;
		}

		public bool Collapsed
		{
			get { return !_expanded; }
		}

		public virtual void OnPELMETRASetItemExpandedState(HandledEventArgs e)
		{
		}

		public void SortItems(IComparer<PELMETRAPreviewListViewItem> yComparer)
		{
			// Reorders only the list. The shown rows follow only after a collapse and a re-expand.
			_items.Sort(yComparer);
		}

		#endregion


		#region Internal-Functions.Properties.Events 

		internal bool SuppressGridLine
		{
			get { return _suppressGridLine; }
			set { _suppressGridLine = value; }
        }

		internal string OrigToolTipText
		{
			get { return _origToolTipText; }
		}

		#endregion


		#region Properties 

		public PELMETRAPreviewRowStyle Styles
		{
			get { return _styles; }
		}

		public bool IsStyle(PELMETRAPreviewRowStyle yStyles)
		{
			// True only when every requested flag is set. PELMETRAPreviewRowStyle.None, being 0,
			// always matches.
			return (_styles & yStyles) == yStyles;
		}

		public FontStyle FontStyle
		{
			get { return _fontStyle; }
			set { _fontStyle = value; }
		}

		public Color CaptionColor
		{
			get { return _captionColor; }
			set { _captionColor = value; }
		}

		public PELMETRAColorPair PELMETRAColor
		{
			// Returns a new pair on each read. Setting the property writes both colors.
			get { return new PELMETRAColorPair(ForeColor, BackColor); }
			set
			{
				ForeColor = value.ForeColor;
				BackColor = value.BackColor;
			}
		}

		public List<PELMETRAPreviewIconListItem> Icons
		{
			get { return _icons; }
		}

		public ContentAlignment IconAlignment
		{
			get { return _iconAlignment; }
			set { _iconAlignment = value; }
		}


		public bool ItemChecked
		{
			get { return _itemCheckState == CheckState.Checked; }
			set
			{

				// Only Checked or Unchecked can be set here. Both setters fire the hook even when
				// the state is unchanged.
				if (value == true)
				{
					_itemCheckState = CheckState.Checked;
				}
				else
				{
					_itemCheckState = CheckState.Unchecked;
				}

				OnPELMETRASetItemCheckState(new HandledEventArgs());

			}
		}

		public CheckState ItemCheckState
		{
			get { return _itemCheckState; }
			set
			{
				_itemCheckState = value;
				OnPELMETRASetItemCheckState(new HandledEventArgs());
			}
		}

		public virtual void OnPELMETRASetItemCheckState(HandledEventArgs e)
		{

		}

		public virtual string ItemCheckedImageKey
		{
			get
			{
				switch (ItemCheckState)
				{
					case (CheckState.Indeterminate): return PELMETRAImageNames.LISTVIEW.IndeterminateLight;
					case (CheckState.Checked): return PELMETRAImageNames.LISTVIEW.CheckedLight;
					case (CheckState.Unchecked): return PELMETRAImageNames.LISTVIEW.UncheckedLight;
					// Reached only for values outside the three CheckState members.
					default: return PELMETRAImageNames.COMMON.EmptyImage;
				}
			}
		}

		public string Caption
		{
			get { return Text; }
		}

		public string Value
		{
			get { return SubItems.Count > 1 ? SubItems[1].Text : ""; }
		}

		public string DefaultOperationTypeName
		{
			get { return DefaultOperation == null ? "" : DefaultOperation.TypeName; }
		}

		public PELMETRAPreviewOperationItem DefaultOperation
		{
			// AddDefaultOperation writes this row's own field, which is not read while a master is
			// linked. AddAdditionalOperation goes through AdditionalOperations and so adds to the
			// master's list.
			get { return _masterItem == null ? _defaultOperation : _masterItem._defaultOperation; }
		}

		public List<PELMETRAPreviewOperationItem> AdditionalOperations
		{
			get { return _masterItem == null ? _additionalOperations : _masterItem._additionalOperations; }
		}

        public int Instance
        {
            get { return _instance; }
            set { _instance = value; }
        }


        #endregion


        #region enhanced Object-Administration 

        public PELMETRAPreviewIconListItem AddIcon(string yName, int yImageWidth, string yImageKeyPath, string yToolTipText)
		{
			PELMETRAPreviewIconListItem nItem = new PELMETRAPreviewIconListItem(yName, yImageWidth, yImageKeyPath, yToolTipText);
			Icons.Add(nItem);
			return nItem;
		}

		public PELMETRAPreviewIconListItem AddIcon(string yName, int yImageWidth, string yImageKeyPath, string yImageKeyPathMouseOver, string yToolTipText)
		{
			PELMETRAPreviewIconListItem nItem = new PELMETRAPreviewIconListItem(yName, yImageWidth, yImageKeyPath, yImageKeyPathMouseOver, yToolTipText);
			Icons.Add(nItem);
			return nItem;
		}

		public PELMETRAPreviewIconListItem AddIcon(string yName, int yImageWidth, string yImageKeyPath, string yImageKeyPathMouseOver, string yToolTipText, Object yTag)
		{
			PELMETRAPreviewIconListItem nItem = new PELMETRAPreviewIconListItem(yName, yImageWidth, yImageKeyPath, yImageKeyPathMouseOver, yToolTipText);
			nItem.Tag = yTag;
			Icons.Add(nItem);
			return nItem;
		}

		/// <summary>
		/// Replaces any earlier default operation. It has an empty caption, image and tooltip, and
		/// no additional tags.
		/// </summary>
		public PELMETRAPreviewOperationItem AddDefaultOpenOperation(string yOperation, object yTag)
		{
			PELMETRAPreviewOperationItem nItem = new PELMETRAPreviewOperationItem(yOperation, "", "", "", yTag, new PELMETRANameObjectPair[0]);
			_defaultOperation = nItem;
			return nItem;
		}

		public PELMETRAPreviewOperationItem AddDefaultOperation(string yOperation, string yCaption, object yTag)
		{
			PELMETRAPreviewOperationItem nItem = new PELMETRAPreviewOperationItem(yOperation, yCaption, "", "", yTag, new PELMETRANameObjectPair[0]);
			_defaultOperation = nItem;
			return nItem;
		}

		public PELMETRAPreviewOperationItem AddDefaultOperation(string yOperation, string yCaption, object yTag, params PELMETRANameObjectPair[] yAdditionalTags)
		{
			PELMETRAPreviewOperationItem nItem = new PELMETRAPreviewOperationItem(yOperation, yCaption, "", "", yTag, yAdditionalTags);
			_defaultOperation = nItem;
			return nItem;
		}

		public PELMETRAPreviewOperationItem AddDefaultOperation(string yOperation, string yCaption, string yImageKeyName, string yToolTipText, object yTag, params PELMETRANameObjectPair[] yAdditionalTags)
		{
			PELMETRAPreviewOperationItem nItem = new PELMETRAPreviewOperationItem(yOperation, yCaption, yImageKeyName, yToolTipText, yTag, yAdditionalTags);
			_defaultOperation = nItem;
			return nItem;
		}

		public PELMETRAPreviewOperationItem AddAdditionalOperation(string yOperation, string yCaption, string yImageKeyName, string yToolTipText)
		{
			return AddAdditionalOperation(yOperation, yCaption, yImageKeyName, yToolTipText, null, new PELMETRANameObjectPair[0]);
		}

		public PELMETRAPreviewOperationItem AddAdditionalOperation(string yOperation, string yCaption, string yImageKeyName, string yToolTipText, object yTag, params PELMETRANameObjectPair[] yAdditionalTags)
		{
			PELMETRAPreviewOperationItem nItem = new PELMETRAPreviewOperationItem(yOperation, yCaption, yImageKeyName, yToolTipText, yTag, yAdditionalTags);
			AdditionalOperations.Add(nItem);
			return nItem;
		}

		public PELMETRAPreviewOperationItem AddAdditionalOperation(PELMETRAPreviewOperationItem yOperation)
		{
			AdditionalOperations.Add(yOperation);
			return yOperation;
		}

		internal void LinkMasterItem(PELMETRAPreviewListViewItem yMasterItem)
		{
			// Passing null unlinks the row, so its own operations apply again.
			_masterItem = yMasterItem;
		}

		#endregion


	}
}
