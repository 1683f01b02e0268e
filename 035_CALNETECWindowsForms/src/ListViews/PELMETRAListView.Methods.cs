/*
 * Adds tree-style expand and collapse to the list view by inserting child rows below their parent
 * in the flat Items collection, and removing them again. It also handles the checked-list style:
 * cycling check states, mapping them to state images and raising change events. It routes mouse
 * clicks and double clicks into expand toggles, check toggles and column click events, and hooks
 * into sorting to install an item sorter. Public entry points that touch the control re-run
 * themselves on the UI thread through Invoke when InvokeRequired is true. Most updates happen
 * inside using scopes from _uiEvents.PushPopSection and _uiUpdating.PushPopSection, and those
 * scopes close when the block exits.
 */
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.ListViews
{
	public partial class PELMETRAListView : ListViewEx, IE2KGUILayoutSetAwareControl, IE2KListViewBase
	{
		#region public methods
		/// <summary>
		/// Expands every selected item that has children and is collapsed, then restores the
		/// selection. The selection is kept as Guids rather than row indices because expanding
		/// inserts rows and shifts the indices of everything below. The loop walks the captured IDs
		/// from last to first.
		/// </summary>
		public void PELMETRAExpandSelectedItems()
		{
			// Invoke runs this same method synchronously on the owning thread; the else branch is
			// the only place real work happens.
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(PELMETRAExpandSelectedItems));
			}
			else
			{
				Guid[] selectedIDs = PELMETRAGetSelectedItemIDs();

				// The selection is cleared once up front and restored once at the end, so each
				// expansion below passes false and does no restoring of its own.
				PELMETRAUnselectAllItems();

				for (int i = selectedIDs.Length - 1; i >= 0; i--)
				{
					PELMETRAListViewItem item = GetItem<PELMETRAListViewItem>(selectedIDs[i]);
					if (item != null && item.HasItems && !item.Expanded)
					{
						PELMETRAExpandItemIntern(item, false);
					}
				}

				PELMETRASelectMultiItemsByID(selectedIDs);
			}
		}

		/// <summary>
		/// Collapses every selected expanded item. Unlike expanding, the selection is not cleared
		/// first. Collapsing deselects the removed descendant rows in ShowItemCollapsed, and the
		/// captured IDs are reapplied only in VirtualMode.
		/// </summary>
		public void PELMETRACollapseSelectedItems()
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(PELMETRACollapseSelectedItems));
			}
			else
			{
				Guid[] selectedIDs = PELMETRAGetSelectedItemIDs();

				if (selectedIDs.Length > 0)
				{
					foreach (Guid id in selectedIDs)
					{
						PELMETRAListViewItem item;

						item = GetItem<PELMETRAListViewItem>(id);

						if (item != null && item.HasItems && item.Expanded)
						{
							PELMETRACollapseItemIntern(item, false);
						}
					}

					if (VirtualMode)
					{
						PELMETRASelectMultiItemsByID(selectedIDs);
					}
				}
			}
		}

		/// <summary>
		/// Expands yItem and its whole subtree. A collapsed item is expanded with a depth limit of
		/// 1000, so ShowItemExpanded keeps recursing for every descendant whose IndentCount is
		/// below 1000. An item that is already expanded is left as it is, and the method recurses
		/// into its children instead. With SelectOnItemExpand set, each level calls
		/// PELMETRASelectSingleItem after its children have been handled.
		/// </summary>
		public void PELMETRAExpandItemFull(PELMETRAListViewItem yItem)
		{
			if (InvokeRequired)
			{
				Invoke(new PELMETRAListViewItemGetterDelegate(PELMETRAExpandItemFull), new object[] { yItem });
			}
			else
			{
				if (yItem != null && yItem.HasItems)
				{
					using (_uiEvents.PushPopSection())
					{
						if (yItem.Expanded)
						{
							foreach (PELMETRAListViewItem ChildItem in yItem.Items)
							{
								PELMETRAExpandItemFull(ChildItem);
							}
						}
						else
						{
							// The 1000 is an indent ceiling, not a count. For example, a root at
							// indent 0 has its children shown at 1, grandchildren at 2, and so on.
							ShowItemExpandedState(yItem, true, 1000);
						}

						if (SelectOnItemExpand)
						{
							PELMETRASelectSingleItem(yItem, true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Expands only the direct children. The selection taken before expanding is restored only
		/// in VirtualMode, because VirtualMode is passed as yRestoreSelection.
		/// </summary>
		public void PELMETRAExpandOneItem(PELMETRAListViewItem yItem)
		{
			if (InvokeRequired)
			{
				Invoke(new PELMETRAListViewItemGetterDelegate(PELMETRAExpandOneItem), new object[] { yItem });
			}
			else
			{
				PELMETRAExpandItemIntern(yItem, VirtualMode);
			}
		}

		/// <summary>
		/// Collapses yItem; as with expanding, the earlier selection is reapplied only in
		/// VirtualMode.
		/// </summary>
		public void PELMETRACollapseOneItem(PELMETRAListViewItem yItem)
		{
			if (InvokeRequired)
			{
				Invoke(new PELMETRAListViewItemGetterDelegate(PELMETRACollapseOneItem), new object[] { yItem });
			}
			else
			{
				PELMETRACollapseItemIntern(yItem, VirtualMode);
			}
		}

		/// <summary>
		/// Does nothing unless the item is collapsed. The selection is captured before
		/// ShowItemExpandedState runs because that call deselects the inserted child rows.
		/// SelectOnItemExpand wins over restoring the captured selection.
		/// </summary>
		internal void PELMETRAExpandItemIntern(PELMETRAListViewItem yItem, bool yRestoreSelection)
		{
			if (yItem != null && yItem.Collapsed)
			{
				using (_uiEvents.PushPopSection())
				{
					Guid[] selectedIDs = PELMETRAGetSelectedItemIDs();

					// A limit of IndentCount + 1 shows one level. For example, an item at indent 2
					// gets limit 3, so its children are inserted at indent 3. When
					// ShowItemExpanded recurses into them, 3 < 3 fails, so they only get their
					// state image refreshed.
					ShowItemExpandedState(yItem, true, yItem.IndentCount + 1);

					if (SelectOnItemExpand)
					{
						PELMETRASelectSingleItem(yItem, true);
					}
					else if (yRestoreSelection && selectedIDs.Length > 0)
					{
						PELMETRASelectMultiItemsByID(selectedIDs);
					}
				}
			}
		}

		/// <summary>
		/// Mirrors PELMETRAExpandItemIntern. SelectOnItemCollapse takes precedence over restoring
		/// the previous selection.
		/// </summary>
		internal void PELMETRACollapseItemIntern(PELMETRAListViewItem yItem, bool yRestoreSelection)
		{
			if (yItem != null && yItem.Expanded)
			{
				using (_uiEvents.PushPopSection())
				{
					Guid[] selectedIDs = PELMETRAGetSelectedItemIDs();

					// The depth argument only affects expanding; the collapse path in
					// ShowItemCollapsed does not use it.
					ShowItemExpandedState(yItem, false, yItem.IndentCount + 1);

					if (SelectOnItemCollapse)
					{
						PELMETRASelectSingleItem(yItem, true);
					}
					else if (yRestoreSelection && selectedIDs.Length > 0)
					{
						PELMETRASelectMultiItemsByID(selectedIDs);
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the row list so that every root is either expanded down to
		/// yRecurseUntilIndentCount or fully collapsed. It only acts in TreeListView style. Roots
		/// are recognised by a null ParentItem, and they keep their order in Items.
		/// </summary>
		public void PELMETRAExpandAllItems(bool yExpanded, int yRecurseUntilIndentCount)
		{
			if (InvokeRequired)
			{
				Invoke(new ExpandAllItemsDelegate(PELMETRAExpandAllItems), new object[] { yExpanded, yRecurseUntilIndentCount });
			}
			else
			{
				if (ListStyle == PELMETRAListViewStyle.TreeListView)
				{
					using (_uiEvents.PushPopSection())
					{
						using (_uiUpdating.PushPopSection())
						{
							if (yExpanded)
							{
								// Roots are gathered into a separate list and Items is cleared
								// only after the loop, because changing a collection while
								// enumerating it with foreach throws.
								List<PELMETRAListViewItem> backItems = new List<PELMETRAListViewItem>();

								foreach (PELMETRAListViewItem item in Items)
								{
									if (VirtualMode)
									{
										// In VirtualMode each row is handed to
										// CallSetItemIndexByReflection with null and -1 before the
										// collections are cleared.
										CallSetItemIndexByReflection(item, null, -1);
									}

									// Only root items are kept. Their children come back through
									// PELMETRABulkAddItems, according to the expanded flags set
									// here down to yRecurseUntilIndentCount.
									if (item.ParentItem == null)
									{
										item.SetExpandedRecursive(true, yRecurseUntilIndentCount);

										backItems.Add(item);
									}
								}

								if (VirtualMode)
								{
									// VirtualItems is cleared ahead of Items on this path; the
									// collapse path below clears Items only.
									VirtualItems.Clear();
								}

								Items.Clear();

								PELMETRABulkAddItems(backItems);
							}
							else
							{
								List<PELMETRAListViewItem> backItems = new List<PELMETRAListViewItem>();

								foreach (PELMETRAListViewItem item in Items)
								{
									if (VirtualMode)
									{
										CallSetItemIndexByReflection(item, null, -1);
									}

									if (item.ParentItem == null)
									{
										backItems.Add(item);
									}

									// Every row, not only roots, is flagged as collapsed, so a
									// later expand starts from a consistent state.
									item.SetExpandedSimple(false);
								}

								Items.Clear();
								Items.AddRange(backItems.ToArray());
							}

							// Both paths finish by recomputing every state image, because the rows
							// were re-added without going through ShowItemExpanded.
							PELMETRAShowAllItemsExpandedState();

							if (ShowZebraLines)
							{
								PELMETRAShowZebraLines(true);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Lets the item draw its own expand state first; if it sets Handled, the default images
		/// are skipped. By default index 0 means expanded, 1 means collapsed and -1 means no
		/// children. ShowItemExpanded passes one args object to every child and then to the parent.
		/// A Handled flag set by one item therefore stays set for the later calls, unless a handler
		/// resets it.
		/// </summary>
		public void OnPELMETRASetItemExpandedState(PELMETRAListViewItem yItem, HandledEventArgs e)
		{
			yItem.OnPELMETRASetListViewItemExpandedState(e);

			if (!e.Handled)
			{
				if (yItem.HasItems)
					yItem.StateImageIndex = yItem.Expanded ? 0 : 1;
				else
					yItem.StateImageIndex = -1;
			}

			// The expanded-changed event is raised whether or not the item handled the drawing,
			// but only while _uiEvents.Enabled is true.
			if (_uiEvents.Enabled)
				RaisePELMETRAListViewItemExpandedChanged(this, new PELMETRAListViewItemEventArgs(yItem));
		}

		/// <summary>
		/// Applies the same 0/1/-1 state-image mapping to every row currently in Items, without
		/// calling the per-item hooks or raising events.
		/// </summary>
		public void PELMETRAShowAllItemsExpandedState()
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(PELMETRAShowAllItemsExpandedState));
			}
			else
			{
				using (_uiEvents.PushPopSection())
				using (_uiUpdating.PushPopSection())
				{
					foreach (PELMETRAListViewItem item in Items)
					{
						if (item.HasItems)
						{
							item.StateImageIndex = item.Expanded ? 0 : 1;
						}
						else
						{
							item.StateImageIndex = -1;
						}
					}
				}
			}
		}

		/// <summary>
		/// Ignores items without children. The expand or collapse runs only when the requested
		/// state differs from the current one, but zebra lines are repainted either way.
		/// </summary>
		private void ShowItemExpandedState(PELMETRAListViewItem yItem, bool yNewExpanded, int yRecurseUntilIndentCount)
		{
			if (yItem != null && yItem.HasItems)
			{
				using (_uiEvents.PushPopSection())
				using (_uiUpdating.PushPopSection())
				{
					if (yItem.Expanded != yNewExpanded)
					{
						if (yNewExpanded)
						{
							ShowItemExpanded(yItem, yRecurseUntilIndentCount);
						}
						else
						{
							ShowItemCollapsed(yItem);
						}
					}

					if (ShowZebraLines)
					{
						PELMETRAShowZebraLines(true);
					}
				}
			}
		}

		/// <summary>
		/// Removes every descendant row of yItem. The descendants come from
		/// GetListItemsRecursiveWithoutMe and are processed in reverse order. Each row is
		/// deselected, reset to indent 0 and flagged collapsed before removal, so a later expand
		/// rebuilds it from scratch.
		/// </summary>
		private void ShowItemCollapsed(PELMETRAListViewItem yItem)
		{
			HandledEventArgs ArgsRetval = new HandledEventArgs();

			if (yItem.HasItems)
			{
				if (yItem.Expanded)
				{
					List<PELMETRAListViewItem> ls = new List<PELMETRAListViewItem>(yItem.GetListItemsRecursiveWithoutMe());
					ls.Reverse();
					foreach (PELMETRAListViewItem item in ls)
					{
						item.Selected = false;
						item.IndentCount = 0;
						item.SetExpandedSimple(false);

						if (VirtualMode)
						{
							Items.Remove(item);
							// In VirtualMode the removed row is also passed to
							// CallSetItemIndexByReflection with null and -1 after removal.
							CallSetItemIndexByReflection(item, null, -1);
						}
						else
							Items.Remove(item);
					}
				}

				yItem.SetExpandedSimple(false);
			}

			// Runs even when the item had no children, so its state image is still refreshed.
			OnPELMETRASetItemExpandedState(yItem, ArgsRetval);
		}

		/// <summary>
		/// Inserts yItem's children directly below it, at yItem.Index + 1, + 2 and so on, keeping
		/// their order. For example, a parent at row 5 with three children puts them at rows 6, 7
		/// and 8. The parent is flagged expanded only after all children are in place. It then
		/// recurses into each child, which relies on each child's Index reflecting its current
		/// position.
		/// </summary>
		private void ShowItemExpanded(PELMETRAListViewItem yItem, int yRecurseUntilIndentCount)
		{
			HandledEventArgs ArgsRetval = new HandledEventArgs();

			if (yItem.HasItems && !yItem.Expanded && yItem.IndentCount < yRecurseUntilIndentCount)
			{
				int jj = 1;
				foreach (PELMETRAListViewItem item in yItem.Items)
				{
					item.IndentCount = yItem.IndentCount + 1;
					item.Selected = false;

					// The inserted row is whatever GetEffective returns for the column headers.
					// IndentCount, Selected and the state callback are applied to item itself.
					PELMETRAListViewItem rView = item.GetEffective(PELMETRAColumnHeaders);

					RefreshItemImageAndFont(rView);

					if (VirtualMode)
						VirtualItems.Insert(yItem.Index + jj++, rView);
					else
						Items.Insert(yItem.Index + jj++, rView);

					OnPELMETRASetItemExpandedState(item, ArgsRetval);
				}

				yItem.SetExpandedSimple(true);

				if (yItem.IndentCount < yRecurseUntilIndentCount && yItem.HasItems)
					foreach (PELMETRAListViewItem item in yItem.Items)
					{
						ShowItemExpanded(item, yRecurseUntilIndentCount);
					}
			}

			OnPELMETRASetItemExpandedState(yItem, ArgsRetval);
		}

		/// <summary>
		/// Sets one item's check state; outside CheckedListView style the call has no effect.
		/// </summary>
		public void PELMETRASetItemCheckState(PELMETRAListViewItem yItem, CheckState yCheckState, bool ySuppressChangedEvent = false)
		{
			if (InvokeRequired)
			{
				Invoke(new SetItemCheckStateDelegate(PELMETRASetItemCheckState), new object[] { yItem, yCheckState, ySuppressChangedEvent });
			}
			else
			{
				if (ListStyle == PELMETRAListViewStyle.CheckedListView)
				{
					SetItemCheckState(yItem, yCheckState, ySuppressChangedEvent);
				}
			}
		}



		/// <summary>
		/// Sets the check state of every row in Items, skipping rows already in the requested
		/// state. It runs only in CheckedListView style. The after-all event fires once, after both
		/// sections have closed.
		/// </summary>
		public void PELMETRASetAllItemsCheckState(CheckState yCheckState)
		{
			if (InvokeRequired)
			{
				Invoke(new SetAllItemsCheckStateDelegate(PELMETRASetAllItemsCheckState), new object[] { yCheckState });
			}
			else
			{
				if (ListStyle == PELMETRAListViewStyle.CheckedListView)
				{
					using (_uiEvents.PushPopSection())
					using (_uiUpdating.PushPopSection())
					{
						foreach (PELMETRAListViewItem ListViewItem in Items)
						{
							if (ListViewItem.ItemCheckState != yCheckState)
							{
								SetItemCheckState(ListViewItem, yCheckState);
							}
						}
					}
					OnPELMETRAAfterSetAllItemsCheckState();
				}
			}
		}

		protected virtual void OnPELMETRAAfterSetAllItemsCheckState()
		{
			RaisePELMETRAAfterSetAllItemsCheckState(this, EventArgs.Empty);
		}


		/// <summary>
		/// Cycles a three-state item Checked → Unchecked → Indeterminate → Checked. A two-state
		/// item goes Checked → Unchecked, and any other state, including Indeterminate, goes to
		/// Checked. Nothing happens when the view is ReadOnly, the item is null, or the item has
		/// ItemPreventCheckChange set. ListStyle is not checked here.
		/// </summary>
		public void PELMETRAToggleCheckedState(PELMETRAListViewItem yItem)
		{
			if (!ReadOnly && yItem != null && !yItem.ItemPreventCheckChange)
			{
				if (yItem.ItemThreeState)
				{
					switch (yItem.ItemCheckState)
					{
						case (CheckState.Checked):
							SetItemCheckState(yItem, CheckState.Unchecked);
							break;

						case (CheckState.Unchecked):
							SetItemCheckState(yItem, CheckState.Indeterminate);
							break;

						case (CheckState.Indeterminate):
							SetItemCheckState(yItem, CheckState.Checked);
							break;
					}
				}
				else
				{
					if (yItem.ItemCheckState == CheckState.Checked)
						SetItemCheckState(yItem, CheckState.Unchecked);
					else
						SetItemCheckState(yItem, CheckState.Checked);
				}
			}
		}

		/// <summary>
		/// Stores the new state first, then lets the item handle its own display through
		/// OnPELMETRASetItemCheckStateX. The default image is applied only if the item did not set
		/// Handled. The change event is skipped when events are disabled or the caller suppressed
		/// it.
		/// </summary>
		private void SetItemCheckState(PELMETRAListViewItem yItem, CheckState yCheckState, bool ySuppressChangedEvent = false)
		{
			if (yItem != null)
			{
				yItem.ItemCheckState = yCheckState;
				HandledEventArgs ea = new HandledEventArgs();
				yItem.OnPELMETRASetItemCheckStateX(ea);
				if (!ea.Handled)
				{
					OnPELMETRAShowItemCheckedStatus(yItem);
				}

				if (_uiEvents.Enabled && !ySuppressChangedEvent)
				{
					PELMETRAListViewItemsEventArgs e = new PELMETRAListViewItemsEventArgs(yItem);
					OnPELMETRAListViewItemsCheckStateChanged(e);
				}
			}
		}

		protected virtual void OnPELMETRAListViewItemsCheckStateChanged(PELMETRAListViewItemsEventArgs e)
		{
			RaisePELMETRAListViewItemsCheckStateChanged(this, e);
		}

		/// <summary>
		/// Maps Checked to image 2, Unchecked to 1 and Indeterminate to 0. It needs a
		/// StateImageList and CheckedListView style. The row is redrawn only while the item is
		/// attached to a ListView, since Index has no meaning otherwise.
		/// </summary>
		protected virtual void OnPELMETRAShowItemCheckedStatus(PELMETRAListViewItem yItem)
		{
			if (ListStyle == PELMETRAListViewStyle.CheckedListView && StateImageList != null)
			{
				switch (yItem.ItemCheckState)
				{
					case (CheckState.Checked):
						yItem.StateImageIndex = 2;
						break;

					case (CheckState.Unchecked):
						yItem.StateImageIndex = 1;
						break;

					case (CheckState.Indeterminate):
						yItem.StateImageIndex = 0;
						break;
				}

				if (yItem.ListView != null)
				{
					RedrawItems(yItem.Index, yItem.Index, true);
				}
			}
		}

		protected virtual void OnPELMETRAListViewImageColumnClick(PELMETRAListViewClickEventArgs e)
		{
			RaisePELMETRAListViewImageColumnClick(this, e);
		}

		protected virtual void OnPELMETRAListViewItemCheckBoxColumnClick(PELMETRAListViewClickEventArgs e)
		{
			RaisePELMETRAListViewCheckBoxColumnClick(this, e);
		}
		#endregion

		#region public methodes with logic
		public PELMETRAListViewItem[] PELMETRAGetItemsRecursive()
		{
			return PELMETRAGetItemsRecursive<PELMETRAListViewItem>();
		}

		/// <summary>
		/// Flattens the items and their descendants depth-first. Each item comes before its
		/// children, starting from PELMETRAGetItems&lt;T&gt;().
		/// </summary>
		public T[] PELMETRAGetItemsRecursive<T>() where T : PELMETRAListViewItem
		{
			List<T> retval = new List<T>();

			foreach (T viI in PELMETRAGetItems<T>())
			{
				AddItemsRecursive(viI, retval);
			}

			return retval.ToArray();
		}

		/// <summary>
		/// Appends yLVI and then, recursively, each child returned by GetItems&lt;T&gt;, so the
		/// list grows in pre-order.
		/// </summary>
		public static void AddItemsRecursive<T>(T yLVI, List<T> yRetval) where T : PELMETRAListViewItem
		{
			yRetval.Add(yLVI);

			foreach (T item in yLVI.GetItems<T>())
			{
				AddItemsRecursive<T>(item, yRetval);
			}
		}

		public PELMETRAListViewItem PELMETRAGetItemByNameRecursive(string yName)
		{
			return PELMETRAGetItemByNameRecursive(this, yName);
		}

		/// <summary>
		/// Depth-first search by Name. An item is compared before its children are searched, the
		/// first match is returned, and null means no match. The comparison uses string ==, which
		/// is ordinal and case-sensitive.
		/// </summary>
		public static PELMETRAListViewItem PELMETRAGetItemByNameRecursive(PELMETRAListView yLVW, string yName)
		{
			foreach (PELMETRAListViewItem item in yLVW.Items)
			{
				if (item.Name == yName)
					return item;
				else if (item.HasItems)
				{
					PELMETRAListViewItem found = PELMETRAGetItemByNameRecursive(item, yName);
					if (found != null)
						return found;
				}
			}

			return null;
		}

		/// <summary>
		/// Same search starting from an item's children; yLVI itself is not compared.
		/// </summary>
		public static PELMETRAListViewItem PELMETRAGetItemByNameRecursive(PELMETRAListViewItem yLVI, string yName)
		{
			foreach (PELMETRAListViewItem item in yLVI.Items)
			{
				if (item.Name == yName)
					return item;
				else if (item.HasItems)
				{
					PELMETRAListViewItem found = PELMETRAGetItemByNameRecursive(item, yName);
					if (found != null)
						return found;
				}
			}

			return null;
		}

		public virtual void OnPELMETRABeforeRefreshListViewItem(PELMETRAListViewItemEventArgs e)
		{
			RaisePELMETRABeforeRefreshItem(this, e);
		}

		public virtual void OnPELMETRAAfterRefreshListViewItem(PELMETRAListViewItemEventArgs e)
		{
			RaisePELMETRAAfterRefreshItem(this, e);
		}

		/// <summary>
		/// Returns the item built by a hooked handler, which may leave it null. When nothing is
		/// hooked, null is returned without creating event args.
		/// </summary>
		public virtual PELMETRAListViewItemBase OnPELMETRACreateListViewItem(object yTag)
		{
			if (IsHookedPELMETRACreateListViewItem())
			{
				PELMETRACreateListViewItemEventArgs e = new PELMETRACreateListViewItemEventArgs(yTag);
				RaisePELMETRACreateListViewItem(this, e);
				return e.Item;
			}
			else
				return null;
		}

		/// <summary>
		/// Empty hook for subclasses.
		/// </summary>
		protected virtual void OnPELMETRAAfterColumnVisibilityChanged(PELMETRAListViewColumnHeader yHeader)
		{
		}

		protected virtual void OnPELMETRAHandleListStyleChanged(HandledEventArgs e)
		{
			RaisePELMETRAHandleListStyleChanged(this, e);
		}

		protected virtual void OnPELMETRAHandleClearList(PELMETRAListViewClearListEventArgs e)
		{
			RaisePELMETRAHandleClearList(this, e);
		}

		protected virtual void OnPELMETRAHandleRefreshList(PELMETRAListViewRefreshListEventArgs e)
		{
			RaisePELMETRAHandleRefreshList(this, e);
		}

		protected virtual void OnPELMETRAListViewMouseDoubleClick(PELMETRAListViewClickEventArgs e)
		{
			RaisePELMETRAListViewMouseDoubleClick(this, e);
		}

		protected virtual void OnPELMETRAListViewMouseClick(PELMETRAListViewClickEventArgs e)
		{
			RaisePELMETRAListViewMouseClick(this, e);
		}


		protected virtual void OnPELMETRAListViewSelectedIndexChanged()
		{
			RaisePELMETRAListViewSelectedIndexChanged(this, EventArgs.Empty);
		}

		protected virtual void OnPELMETRAListViewItemsSelected(PELMETRAListViewSelectedItemsEventArgs e)
		{
			RaisePELMETRAListViewItemsSelected(this, e);
		}

		protected virtual void OnPELMETRAListViewItemsUnSelected()
		{
			RaisePELMETRAListViewItemsUnSelected(this, EventArgs.Empty);
		}
		#endregion

		#region private / protected methodes
		public virtual void OnPELMETRAColumnHeadersInteractiveChanged(EventArgs e)
		{
			RaisePELMETRAColumnHeadersInteractiveChanged(this, e);
		}


		protected virtual void OnPELMETRAColumnHeaderSortChanged(PELMETRAListViewColumnEventArgs e)
		{
			RaisePELMETRAColumHeaderSortChanged(this, e);
		}

		public PELMETRAListViewColumnHeader PELMETRAGetSortedColumnHeader()
		{
			return PELMETRAColumnHeaders.GetCurrentSortedColumn();
		}

		/// <summary>
		/// When headers exist, this records the new sort order on the headers and raises the
		/// sort-changed event for the matching header. It then scrolls the first selected item into
		/// view and repaints zebra lines, since sorting reorders rows. The base method is called in
		/// every case, after this work.
		/// </summary>
		protected override void OnAfterSorting(object sender, ListViewExSortEventArgs e)
		{
			if (PELMETRAColumnHeaders != null && PELMETRAColumnHeaders.Count > 0)
			{
				PELMETRAColumnHeaders.AdjustColumnSortOrderAfterSort(e.ColumnIndex, e.SortOrder);

				PELMETRAListViewColumnHeader header = PELMETRAColumnHeaders.GetPELMETRAHeaderByEffectiveColumnIndex(e.ColumnIndex);
				if (header != null)
				{
					OnPELMETRAColumnHeaderSortChanged(new PELMETRAListViewColumnEventArgs(header));
				}

				//selektiertes item sichtbar setzen
				PELMETRAListViewItem item = PELMETRAGetFirstSelectedListViewItem();

				if (item != null)
				{
					EnsureVisible(item);
				}

				if (ShowZebraLines)
				{
					PELMETRAShowZebraLines(true);
				}
			}

			base.OnAfterSorting(sender, e);
		}

		/// <summary>
		/// The base hook runs first. For a non-sortable column Sorting is set to None and null is
		/// returned. For a ListViewItem sort type one shared sorter is created lazily and
		/// reconfigured with the column name and order on each call. It is returned and stored in
		/// e.UserDefinedSort. In all other cases null is returned.
		/// </summary>
		protected override ListViewExUserDefinedSort OnBeforeSorting(ListViewExSortEventArgs e)
		{
			base.OnBeforeSorting(e);

			if (PELMETRAColumnHeaders != null && PELMETRAColumnHeaders.Count > 0)
			{
				PELMETRAListViewColumnHeader header = PELMETRAColumnHeaders.GetPELMETRAHeaderByEffectiveColumnIndex(e.ColumnIndex);

				if (header != null)
				{
					if (!header.Sortable)
					{
						Sorting = SortOrder.None;
					}
					else if (header.SortType == PELMETRAListSortType.ListViewItem)
					{
						if (_listViewItemSorter == null)
						{
							_listViewItemSorter = new PELMETRAListViewItemSorter();
						}

						_listViewItemSorter.ColumnName = header.Name;
						_listViewItemSorter.SortOrder = e.SortOrder;

						e.UserDefinedSort = _listViewItemSorter;
						return _listViewItemSorter;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Hit-tests the click, then handles the expand glyph or checkbox area before raising
		/// column click events. Any exception is logged through DebugLogE and swallowed, and in
		/// that case base.OnMouseClick is not reached.
		/// </summary>
		protected override void OnMouseClick(MouseEventArgs e)
		{
			try
			{
				PELMETRAListViewItem item = GetItemAt(e.X, e.Y) as PELMETRAListViewItem;
				int smallIconSize = SMALL_ICON_WIDTH;

				if (item != null)
				{
					if (ListStyle == PELMETRAListViewStyle.TreeListView)
					{
						// The glyph area widens with indentation. For example, with a 16-pixel
						// icon, an item at indent 1 toggles for X < 4 + 2 × 16 = 36.
						if (item.HasItems && e.X < 4 + (item.IndentCount + 1) * smallIconSize)
						{
							PELMETRAToggleExpanded(item);
							RaisePELMETRAListViewItemExpandedChanged(this, new PELMETRAListViewItemEventArgs(item));
						}
					}
					else if (ListStyle == PELMETRAListViewStyle.CheckedListView)
					{
						// Unlike the tree case, the threshold adds item.Bounds.X to the
						// indent-based width.
						if (e.X < 4 + item.Bounds.X + (item.IndentCount + 1) * smallIconSize)
						{
							if (SelectOnCheckboxClick && !item.Selected)
							{
								SelectedItems.Clear();
								item.Selected = true;
							}

							// With Control held, all items are unchecked before the toggle, which
							// leaves the clicked item as the only checked one.
							if (ModifierKeys.HasFlag(Keys.Control))
							{
								PELMETRASetAllItemsCheckState(CheckState.Unchecked);
							}

							PELMETRAToggleCheckedState(item);
						}
					}
				}

				if (_uiEvents.Enabled)
				{
					int columnAtMousepos = this.GetColumnAtMousePosition();
					if (columnAtMousepos >= 0 && columnAtMousepos < Columns.Count)
					{
						PELMETRAListViewColumnHeader header = PELMETRAColumnHeaders.GetHeaderByName(Columns[columnAtMousepos].Name);

						if (header != null)
						{
							PELMETRAListViewClickEventArgs eRetval = new PELMETRAListViewClickEventArgs(e, header, item);
							OnPELMETRAListViewMouseClick(eRetval);

							if (header.ColumnTyp != PELMETRAListViewColumnType.Standard)
							{
								bool onforwardclick = false;

								// ImageOnly forwards the click only when it falls inside an
								// icon-sized rectangle placed by the column's alignment. For
								// example, with Center alignment, a width of 100 and a 16-pixel
								// icon, the rectangle starts at x 42.
								if (header.ColumClickType == PELMETRAListViewImageColumnClickType.ImageOnly)
								{
									Rectangle imageRect;

									switch (header.TextAlign)
									{
										case HorizontalAlignment.Left:
											imageRect = new Rectangle(0, 0, SMALL_ICON_WIDTH, item.Bounds.Height);
											break;

										case HorizontalAlignment.Right:
											imageRect = new Rectangle(
												header.Width - SMALL_ICON_WIDTH,
												0,
												SMALL_ICON_WIDTH,
												item.Bounds.Height);
											break;

										case HorizontalAlignment.Center:
											imageRect = new Rectangle(
												(header.Width - SMALL_ICON_WIDTH) / 2,
												0,
												SMALL_ICON_WIDTH,
												item.Bounds.Height);
											break;

										default:
											imageRect = new Rectangle(0, 0, SMALL_ICON_WIDTH, item.Bounds.Height);
											break;
									}

									Point mousepos = GetMousePositionInColumnAtMousePosition(item);

									if (imageRect.Contains(mousepos))
									{
										onforwardclick = true;
									}
								}
								else
								{
									onforwardclick = true;
								}

								// Standard columns never reach here. CheckBox columns raise the
								// checkbox event, the three image types raise the image event, and
								// other types raise nothing.
								if (onforwardclick)
								{
									switch (header.ColumnTyp)
									{
										case PELMETRAListViewColumnType.CheckBox:
											OnPELMETRAListViewItemCheckBoxColumnClick(
												new PELMETRAListViewClickEventArgs(e, header, item));
											break;

										case PELMETRAListViewColumnType.ImageKeyPath:
										case PELMETRAListViewColumnType.MouseOverImage:
										case PELMETRAListViewColumnType.StateImage:
											OnPELMETRAListViewImageColumnClick(
												new PELMETRAListViewClickEventArgs(e, header, item));
											break;
									}
								}
							}
						}
					}
				}

				base.OnMouseClick(e);
			}
			catch (Exception Ex)
			{
				DebugLogE.WriteLine(new ExceptionInfo(Ex));
			}
		}

		/// <summary>
		/// Acts on the first selected item, not the item under the mouse. In TreeListView style it
		/// toggles expansion unless the setting is Never. With CheckItem, the item decides through
		/// InternExpandOnDoubleClick. The double-click event may carry a null header, and the base
		/// method always runs.
		/// </summary>
		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			if (_uiEvents.Enabled)
			{
				PELMETRAListViewItem SelItem = PELMETRAGetFirstSelectedListViewItem();

				if (ListStyle == PELMETRAListViewStyle.TreeListView)
				{
					if (SelItem != null && SelItem.HasItems && ExpandOnDoubleClick != PELMETRAListViewDoubleClickExpandBehaviour.Never)
					{
						bool trigger = true;

						if (ExpandOnDoubleClick == PELMETRAListViewDoubleClickExpandBehaviour.CheckItem)
						{
							trigger = SelItem.InternExpandOnDoubleClick();
						}

						if (trigger)
						{
							PELMETRAToggleExpanded(SelItem);
							RaisePELMETRAListViewItemExpandedChanged(this, new PELMETRAListViewItemEventArgs(SelItem));
						}
					}
				}


				int columnAtMousepos = this.GetColumnAtMousePosition();
				PELMETRAListViewColumnHeader header = null;

				if (columnAtMousepos >= 0 && columnAtMousepos < Columns.Count)
				{
					header = PELMETRAColumnHeaders.GetHeaderByName(Columns[columnAtMousepos].Name);
				}

				PELMETRAListViewClickEventArgs eRetval = new PELMETRAListViewClickEventArgs(e, header, SelItem);
				OnPELMETRAListViewMouseDoubleClick(eRetval);
			}

			base.OnMouseDoubleClick(e);
		}

		/// <summary>
		/// Resets the mouse-over column on every row recorded in _listItemIDsMouseOver, refreshes
		/// that row's appearance, and empties the list. IDs whose rows no longer exist are skipped.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);

			_lastMouseMoveDebugMessage = "";

			if (_uiEvents.Enabled)
			{
				HideHeaderToolTip();

				if (_useMouseOverStateColumns)
				{
					Cursor = Cursors.Default;

					foreach (Guid lvID in _listItemIDsMouseOver)
					{
						PELMETRAListViewItem item = GetItem(lvID) as PELMETRAListViewItem;
						if (item != null && item.MouseOverColumnName != "")
						{
							item.MouseOverColumnName = "";
							item.RefreshEffective(PELMETRAColumnHeaders, false);
							RefreshItemImageAndFont(item);
							item.BackColor = item.BackColor;
						}
					}
					_listItemIDsMouseOver.Clear();
				}
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			// Runs after the base handler; clears the stored mouse-move debug text.
			_lastMouseMoveDebugMessage = "";
		}
		#endregion
	}
}
