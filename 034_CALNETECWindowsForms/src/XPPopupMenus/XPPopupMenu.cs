/*
 * Builds and manages a tree of menu items under one root item for a popup menu from the XPMenus
 * library: creating items, finding them by ID, inserting them at positions, toggling separators
 * and registering them with a BarManager. Items added through the instance methods are wired to
 * private handlers, which re-raise the item's Click, BeforePopup and PopupClosed as four menu-wide
 * Any* events. Handlers for those events are kept in the base Events list. Outside design mode the
 * menu subscribes to its own Any* events, so every forwarded event also reaches a virtual OnAny*
 * hook. Disposal walks the tree depth first, unhooking and disposing every item before the root
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Tools.XPMenus;

namespace CALNETEC.Windows.Forms.XPPopupMenus
{





    /// <summary>
    /// The whole item tree hangs off the base class's ParentBarItem, which RootItem exposes. Every
    /// ID search starts from there.
    /// </summary>
    public class XPPopupMenu : CALNETEC.Windows.Forms.Tools.XPMenus.PopupMenu
    {

        /// <summary>
        /// Each instance gets its own random Guid when it is constructed.
        /// </summary>
        private Guid _id = Guid.NewGuid();

        /// <summary>
        /// With a null argument a new IDE-styled root with ID "Root" is created. A given item
        /// becomes the root as it is, keeping its own ID and style.
        /// </summary>
        public XPPopupMenu(CALNETEC.Windows.Forms.Tools.XPMenus.ParentBarItem yParentBarItem)
        {

            if (yParentBarItem == null)
            {
                // The string-based add methods map the parent ID "Root" straight to RootItem
                // whatever the root's own ID is, because the search helpers only test the IDs of
                // children, never the root's.
                this.ParentBarItem = new ParentBarItem("");
                this.ParentBarItem.ID = "Root";
                this.ParentBarItem.Style = VisualStyle.IDE;
            }
            else
            {
                this.ParentBarItem = yParentBarItem;
            }


            // The menu subscribes to its own four Any* events, so each re-raised item event first
            // reaches these handlers and, through them, the virtual OnAny* hooks. Subscribers
            // added later run after these, in delegate invocation order.
            if (base.DesignMode == false)
            {
                AnyBarItemClick += new EventHandler(XPPopupMenu_AnyBarItemClick);
                AnyParentBarItemBeforePopup += new System.ComponentModel.CancelEventHandler(XPPopupMenu_AnyParentBarItemBeforePopup);
                AnyParentBarItemPopupClosed += new EventHandler(XPPopupMenu_AnyParentBarItemPopupClosed);
                AnyParentBarItemClick += new EventHandler(XPPopupMenu_AnyParentBarItemClick);
            }
        }

        /// <summary>
        /// Chains to the main constructor with null, so the menu starts with a new empty root whose
        /// ID is "Root".
        /// </summary>
        public XPPopupMenu()
            : this(null)
        { }



        /// <summary>
        /// Only the disposing path tears down the item tree. The base class is disposed in both
        /// cases, after the tree.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clears the handler list that the Any* event accessors store in. After this, the
                // Raise methods find no subscriber while the items below are being torn down.
                base.Events.Dispose();
                if (this.ParentBarItem != null)
                {
                    // Children and grandchildren are unhooked and disposed before the root item
                    // itself is disposed.
                    RemoveAllItemsFromParentBarItemAndDispose(this.ParentBarItem);

                    this.ParentBarItem.Dispose();
                }
                // After this, RootItem returns null. The search helpers then return null, and
                // ClearAllItemsInRoot does nothing.
                this.ParentBarItem = null;
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Empties a ParentBarItem depth first. Each child is removed from the collection, unhooked
        /// from this menu's handlers and then disposed. Submenus are emptied before they are
        /// removed themselves.
        /// </summary>
        private void RemoveAllItemsFromParentBarItemAndDispose(ParentBarItem yParentBarItem)
        {
            try
            {

                if (yParentBarItem != null && yParentBarItem.Items != null)
                {
                    // Takes a snapshot of the children so the loop below can remove items without
                    // changing the collection it is enumerating.
                    List<BarItem> deleter = new List<BarItem>();
                    foreach (BarItem bi in yParentBarItem.Items)
                    {
                        deleter.Add(bi);
                    }

                    foreach (BarItem bi in deleter)
                    {
                        ParentBarItem bic = bi as ParentBarItem;
                        if (bic != null)
                        {
                            // Recursing before the removal means a submenu's own children are gone
                            // before the submenu is disposed.
                            RemoveAllItemsFromParentBarItemAndDispose(bic);
                            yParentBarItem.Items.Remove(bic);
                            // Delegates compare equal by target and method, so removing a newly
                            // created delegate for the same handler detaches the one added
                            // earlier. If none was attached, the removal does nothing.
                            bic.BeforePopup -= new System.ComponentModel.CancelEventHandler(pbi_BeforePopup);
                            bic.PopupClosed -= new EventHandler(pbi_PopupClosed);
                            bic.Click -= new EventHandler(pbi_Click);
                            bic.Dispose();
                        }
                        else if (bi != null)
                        {
                            yParentBarItem.Items.Remove(bi);
                            bi.Click -= new EventHandler(bi_Click);
                            bi.Dispose();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed. Items after the failing one in the
                // snapshot stay in the tree and are not disposed.
                DebugLogE.WriteLine("RemoveAllSubItemsRecursive\r\n{0}", new ExceptionInfo(ex));
            }
        }




        #region Events



        /// <summary>
        /// A unique object that serves as this event's key in the shared base Events list. The
        /// other three keys work the same way.
        /// </summary>
        object _eventKeyAnyBarItemClick = new object();
        /// <summary>
        /// The add and remove accessors store handlers in base.Events rather than in a delegate
        /// field. That is why Dispose can drop all subscribers of the four Any* events at once.
        /// </summary>
        public event System.EventHandler AnyBarItemClick
        {
            add
            {
                base.Events.AddHandler(_eventKeyAnyBarItemClick, value);
            }
            remove
            {
                base.Events.RemoveHandler(_eventKeyAnyBarItemClick, value);
            }
        }
        /// <summary>
        /// Looks up the combined delegate under this event's key. If nothing is subscribed, the
        /// call does nothing. Sender and args are passed on unchanged from the item that fired.
        /// </summary>
        protected virtual void RaiseAnyBarItemClick(object ySender, System.EventArgs yArgs)
        {
            System.EventHandler evt = base.Events[_eventKeyAnyBarItemClick] as System.EventHandler;
            if (evt != null)
            {
                evt(ySender, yArgs);

            }
        }


        object _eventKeyAnyParentBarItemClick = new object();
        public event System.EventHandler AnyParentBarItemClick
        {
            add
            {
                base.Events.AddHandler(_eventKeyAnyParentBarItemClick, value);
            }
            remove
            {
                base.Events.RemoveHandler(_eventKeyAnyParentBarItemClick, value);
            }
        }
        protected virtual void RaiseAnyParentBarItemClick(object ySender, System.EventArgs yArgs)
        {
            System.EventHandler evt = base.Events[_eventKeyAnyParentBarItemClick] as System.EventHandler;
            if (evt != null)
            {
                evt(ySender, yArgs);

            }
        }


        /// <summary>
        /// Uses CancelEventHandler so that subscribers receive the item's own CancelEventArgs.
        /// </summary>
        object _eventKeyAnyParentBarItemBeforePopup = new object();
        public event System.ComponentModel.CancelEventHandler AnyParentBarItemBeforePopup
        {
            add
            {
                base.Events.AddHandler(_eventKeyAnyParentBarItemBeforePopup, value);
            }
            remove
            {
                base.Events.RemoveHandler(_eventKeyAnyParentBarItemBeforePopup, value);
            }
        }
        /// <summary>
        /// Every subscriber gets the same CancelEventArgs instance. A Cancel value set by one of
        /// them is what the raising item sees once the call returns.
        /// </summary>
        protected virtual void RaiseAnyParentBarItemBeforePopup(object ySender, System.ComponentModel.CancelEventArgs yArgs)
        {
            System.ComponentModel.CancelEventHandler evt = base.Events[_eventKeyAnyParentBarItemBeforePopup] as System.ComponentModel.CancelEventHandler;
            if (evt != null)
            {
                evt(ySender, yArgs);

            }
        }


        object _eventKeyAnyParentBarItemPopupClosed = new object();
        public event System.EventHandler AnyParentBarItemPopupClosed
        {
            add
            {
                base.Events.AddHandler(_eventKeyAnyParentBarItemPopupClosed, value);
            }
            remove
            {
                base.Events.RemoveHandler(_eventKeyAnyParentBarItemPopupClosed, value);
            }
        }
        protected virtual void RaiseAnyParentBarItemPopupClosed(object ySender, System.EventArgs yArgs)
        {
            System.EventHandler evt = base.Events[_eventKeyAnyParentBarItemPopupClosed] as System.EventHandler;
            if (evt != null)
            {
                evt(ySender, yArgs);

            }
        }



        


        /// <summary>
        /// These four virtual hooks are reached through the constructor's self-subscription. In
        /// this class they only write the item's ID to the debug log. A subclass overrides them to
        /// react to any item in the tree without subscribing to each item.
        /// </summary>
        protected virtual void OnAnyBarItemClick(BarItem yBarItem)
        {
            DebugLogI.WriteLine("XPPopupMenu.OnAnyBarItemClick({0})", yBarItem.ID);
        }

        protected virtual void OnAnyParentBarItemClick(ParentBarItem yBarItem)
        {
            DebugLogI.WriteLine("XPPopupMenu.OnAnyParentBarItemClick({0})", yBarItem.ID);
        }

        protected virtual void OnAnyParentBarItemBeforePopup(ParentBarItem yBarItem)
        {
            DebugLogI.WriteLine("XPPopupMenu.OnAnyParentBarItemBeforePopup({0})", yBarItem.ID);
        }

        protected virtual void OnAnyParentBarItemPopupClosed(ParentBarItem yBarItem)
        {
            DebugLogI.WriteLine("XPPopupMenu.OnAnyParentBarItemPopupClosed({0})", yBarItem.ID);
        }



        #endregion



        /// <summary>
        /// Removes, unhooks and disposes every item below the root but keeps the root itself, so
        /// the menu can be filled again afterward.
        /// </summary>
        public void ClearAllItemsInRoot()
        {
            if (this.ParentBarItem != null)
            {
                RemoveAllItemsFromParentBarItemAndDispose(this.ParentBarItem);
            }
        }




        /// <summary>
        /// These bridge the untyped Any* events to the typed OnAny* hooks by casting the sender to
        /// the item type.
        /// </summary>
        private void XPPopupMenu_AnyBarItemClick(object sender, EventArgs e)
        {
            OnAnyBarItemClick(sender as BarItem);
        }

        private void XPPopupMenu_AnyParentBarItemBeforePopup(object sender, System.ComponentModel.CancelEventArgs e)
        {
            OnAnyParentBarItemBeforePopup(sender as ParentBarItem);
        }

        private void XPPopupMenu_AnyParentBarItemPopupClosed(object sender, EventArgs e)
        {
            OnAnyParentBarItemPopupClosed(sender as ParentBarItem);
        }

        private void XPPopupMenu_AnyParentBarItemClick(object sender, EventArgs e)
        {
            OnAnyParentBarItemClick(sender as ParentBarItem);
        }

        /// <summary>
        /// Returns the base ParentBarItem that serves as the tree's root. It is null after Dispose.
        /// </summary>
        public CALNETEC.Windows.Forms.Tools.XPMenus.ParentBarItem RootItem
        {
            get
            {
                return this.ParentBarItem;
            }
        }

        /// <summary>
        /// Searches the whole tree below the root depth first and returns the first item with a
        /// matching ID, or null. The root's own ID is never matched.
        /// </summary>
        public BarItem this[string yBarItemID]
        {

            get
            {
                return FindBarItemByID(this.RootItem, yBarItemID);
            }

        }


        /// <summary>
        /// fügt ein weiteres BarItem hinter yAfterBarItemID ein.
        /// das eingefügte BarItem bekommt den click-eventhandler injiziert
        /// </summary>
        public void MergeBarItemAfter(string yAfterBarItemID,
                                        BarItem yMergeBarItem,
                                        BISeparator yBISeparator)
        {
            // If no item has the ID, the call silently does nothing and yMergeBarItem stays
            // unattached and unwired.
            BarItem pb = FindBarItemByID(this.RootItem, yAfterBarItemID);
            if (pb != null)
            {
                MergeBarItemAfter(pb, yMergeBarItem, yBISeparator);
            }
        }


        /// <summary>
        /// fügt ein weiteres BarItem hinter yAfterBarItem ein.
        /// das eingefügte BarItem bekommt den click-eventhandler injiziert
        /// </summary>
        public void MergeBarItemAfter(BarItem yAfterBarItem,
                                        BarItem yMergeBarItem,
                                        BISeparator yBISeparator)
        {
            // The parent is found by ID. If an item earlier in depth-first order shares
            // yAfterBarItem's ID, the parent found may not hold yAfterBarItem. IndexOf then
            // returns -1, and the item is appended to that parent instead.
            ParentBarItem pb = CALNETEC.Windows.Forms.XPPopupMenus.XPPopupMenu.FindParentBarOfBarItemByID(this.RootItem, yAfterBarItem.ID);
            if (pb != null)
            {
                int index = pb.Items.IndexOf(yAfterBarItem);
                if (index >= 0)
                {
                    // Inserts directly after the reference item. For example, with items [A,B,C]
                    // and B at index 1, the new item goes to position 2, giving [A,B,X,C].
                    AddBarItem(pb, index, yMergeBarItem, yBISeparator);
                }
                else
                {
                    AddBarItem(pb, yMergeBarItem, yBISeparator);
                }

                // Wiring happens after insertion and covers the merged item's whole subtree, so
                // every nested item also forwards its events to the Any* events.
                PopupMenuLinkToClickAndPopupEvents(yMergeBarItem);

            }
        }






        /// <summary>
        /// fügt ein weiteres BarItem vor yBeforeBarItemID ein.
        /// das eingefügte BarItem bekommt den click-eventhandler injiziert
        /// </summary>
        public void MergeBarItemBefore(string yBeforeBarItemID,
                                        BarItem yMergeBarItem,
                                        BISeparator yBISeparator)
        {
            // Resolves the ID with a depth-first search. If no item has the ID, nothing is
            // inserted or wired.
            BarItem pb = FindBarItemByID(this.RootItem, yBeforeBarItemID);
            if (pb != null)
            {
                MergeBarItemBefore(pb, yMergeBarItem, yBISeparator);
            }
        }


        /// <summary>
        /// fügt ein weiteres BarItem vor yBeforeBarItem ein.
        /// das eingefügte BarItem bekommt den click-eventhandler injiziert
        /// </summary>
        public void MergeBarItemBefore(BarItem yBeforeBarItem,
                                        BarItem yMergeBarItem,
                                        BISeparator yBISeparator)
        {
            // The parent is located through the reference item's ID, as in MergeBarItemAfter.
            ParentBarItem pb = CALNETEC.Windows.Forms.XPPopupMenus.XPPopupMenu.FindParentBarOfBarItemByID(this.RootItem, yBeforeBarItem.ID);
            if (pb != null)
            {
                int index = pb.Items.IndexOf(yBeforeBarItem);
                if (index >= 0)
                {
                    if (index >= 0)
                    {
                        // Passing index - 1 makes AddBarItem insert at index, which pushes the
                        // reference item down by one. For example, with B at index 1 in [A,B,C], X
                        // is inserted at 1, giving [A,X,B,C]. With index 0, the value -1 becomes
                        // an insert at position 0.
                        AddBarItem(pb, index - 1, yMergeBarItem, yBISeparator);
                    }
                    else
                    {
                        AddBarItem(pb, yMergeBarItem, yBISeparator);
                    }

                    PopupMenuLinkToClickAndPopupEvents(yMergeBarItem);

                }
            }
        }



        /// <summary>
        /// fügt dem "click"-Event das bi_Click hinzu
        /// fügt falls es ein ParentBarItem ist dem "BeforePopup"-Event das pbi_BeforePopup hinzu
        /// fügt falls es ein ParentBarItem ist dem "PopupClosed"-Event das pbi_PopupClosed hinzu
        /// ruft für jedes BarItem innerhalb des yBarItem dieses Verfahren rekursiv auf
        /// </summary>
        private void PopupMenuLinkToClickAndPopupEvents(BarItem yBarItem)
        {
            // Every item, parent items included, gets bi_Click on its Click. ParentBarItems also
            // get both popup handlers and then the same treatment for each child. Calling this
            // twice for the same item attaches the handlers twice, so each event is forwarded
            // twice.
            yBarItem.Click += new EventHandler(bi_Click);
            if (yBarItem is ParentBarItem)
            {
                (yBarItem as ParentBarItem).BeforePopup += new System.ComponentModel.CancelEventHandler(pbi_BeforePopup);
                (yBarItem as ParentBarItem).PopupClosed += new EventHandler(pbi_PopupClosed);
                foreach (BarItem bi in (yBarItem as ParentBarItem).Items)
                {
                    PopupMenuLinkToClickAndPopupEvents(bi);
                }
            }
        }







        /// <summary>
        /// stellt ein, dass vor diesem Baritem ein Separator angezeigt wird
        /// </summary>
        public void AddSeparator(BarItem yBarItem)
        {
            // Both AddSeparator overloads and both RemoveSeparator overloads are thin wrappers
            // over the two SetSeparator overloads.
            SetSeparator(yBarItem, true);
        }

        /// <summary>
        /// stellt ein, dass vor diesem BarItem ein Separator angezeigt wird
        /// </summary>
        public void AddSeparator(string yBarItemID)
        {
            SetSeparator(yBarItemID, true);
        }

        /// <summary>
        /// stellt ein, dass vor diesem BarItem kein Separator angezeigt wird
        /// </summary>
        public void RemoveSeparator(BarItem yBarItem)
        {
            SetSeparator(yBarItem, false);
        }

        /// <summary>
        /// stellt ein, dass vor diesem BarItem kein Separator angezeigt wird
        /// </summary>
        public void RemoveSeparator(string yBarItemID)
        {
            SetSeparator(yBarItemID, false);
        }

        /// <summary>
        /// If the ID is not found anywhere below the root, nothing changes.
        /// </summary>
        public void SetSeparator(string yBarItemID, bool ySeparatorVisible)
        {
            BarItem bi = FindBarItemByID(this.RootItem, yBarItemID);
            if (bi != null)
            {
                SetSeparator(bi, ySeparatorVisible);
            }
        }

        public void SetSeparator(BarItem yBarItem, bool ySeparatorVisible)
        {
            // The separator is stored as the item's current position in its parent's
            // SeparatorIndices, not as a reference to the item. Inserting or removing siblings
            // before it later leaves the separator at the old position.
            ParentBarItem pb = CALNETEC.Windows.Forms.XPPopupMenus.XPPopupMenu.FindParentBarOfBarItemByID(this.RootItem, yBarItem.ID);
            if (pb != null)
            {
                int index = pb.Items.IndexOf(yBarItem);

                if (ySeparatorVisible)
                {
                    // The Contains check keeps each index at most once in the list, so repeated
                    // calls are harmless. Removing an index that is absent does nothing.
                    if (pb.SeparatorIndices.Contains(index) == false)
                    {
                        pb.SeparatorIndices.Add(index);
                    }
                }
                else
                {
                    if (pb.SeparatorIndices.Contains(index))
                    {
                        pb.SeparatorIndices.Remove(index);
                    }
                }
            }
        }





        /// <summary>
        /// Wraps a plain ID string in a BarItemID through an object initializer.
        /// </summary>
        public static BarItemID MakeBarItemID(string yBarItemID)
        {
            return new BarItemID() { barItemID = yBarItemID };
        }



        /// <summary>
        /// Wires only bi_Click on the given item and appends the item at the end of the root.
        /// Handlers on items nested below it are not wired.
        /// </summary>
        public BarItem AddBarItem(BarItem yBarItem, BISeparator ySeparator)
        {
            yBarItem.Click += new System.EventHandler(bi_Click);
            return AddBarItem(this.RootItem, yBarItem, ySeparator);
        }




        /// <summary>
        /// fügt dem click-EventHandler die bi_Click-Methode hinzu
        /// ParentBar wird unter RootItem gesucht
        /// </summary>
        public BarItem AddBarItem(string yParentBarItemID, string yBarItemID, string yText, Shortcut yShortCut, string yImageKeyPath, BISeparator ySeparator)
        {
            // Items created by this overload are always visible, enabled and unchecked.
            BarItem bii = CreateBarItem(yBarItemID, yText, yShortCut, yImageKeyPath, CALNETEC.Windows.Forms.XPPopupMenus.BIVisible.Yes, CALNETEC.Windows.Forms.XPPopupMenus.BIEnabled.Yes, CALNETEC.Windows.Forms.XPPopupMenus.BIChecked.No);

            bii.Click += new System.EventHandler(bi_Click);

            // The literal "Root" selects RootItem directly. Any other ID is searched for below the
            // root and must name a ParentBarItem.
            if (yParentBarItemID == "Root")
            {
                return AddBarItem(this.RootItem, bii, ySeparator);
            }
            else
            {
                ParentBarItem pb = FindBarItemByID(this.RootItem, yParentBarItemID) as ParentBarItem;
                if (pb != null)
                {
                    return AddBarItem(pb, bii, ySeparator);
                }
                else
                {
                    // The parent was missing or is not a ParentBarItem. The created item already
                    // has bi_Click attached but is not placed in the tree, and the caller gets
                    // null.
                    return null;
                }
            }
        }


        /// <summary>
        /// fügt dem click-EventHandler die bi_Click-Methode hinzu
        /// ParentBar wird unter RootItem gesucht
        /// </summary>
        public BarItem AddBarItem(string yBarItemID, string yText, Shortcut yShortCut, string yImageKeyPath, BISeparator ySeparator)
        {
            // Shortcut for adding a new item at the end of the root.
            return this.AddBarItem("Root", yBarItemID, yText, yShortCut, yImageKeyPath, ySeparator);
        }

        /// <summary>
        /// fügt dem click-EventHandler die bi_Click-Methode hinzu
        /// ParentBar wird unter RootItem gesucht
        /// </summary>
        public BarItem AddBarItem(string yBarItemID, string yText, Shortcut yShortCut, string yImageKeyPath, BISeparator ySeparator, BIVisible yVisible, BIEnabled yEnabled, BIChecked yChecked)
        {
            // Same as the overload above, but the caller chooses visibility, enabled state and
            // checked state.
            BarItem bi = CreateBarItem(yBarItemID, yText, yShortCut, yImageKeyPath, yVisible, yEnabled, yChecked);
            bi.Click += new System.EventHandler(bi_Click);
            return AddBarItem(this.RootItem, bi, ySeparator);
        }


        /// <summary>
        /// fügt dem click-EventHandler die bi_Click-Methode hinzu
        /// ntergeordneteMPopupBar wird direkt zugwiesen
        /// </summary>
        public BarItem AddBarItem(ParentBarItem yParentBarItem, int yAfterIndex, string yBarItemID, string yText, Shortcut yShortCut, string yImageKeyPath, BISeparator ySeparator, BIVisible yVisible, BIEnabled yEnabled, BIChecked yChecked)
        {
            // yAfterIndex is the position the new item follows. -1 or less inserts it first, and a
            // value past the end appends it. See the static AddBarItem.
            BarItem bi = CreateBarItem(yBarItemID, yText, yShortCut, yImageKeyPath, yVisible, yEnabled, yChecked);
            bi.Click += new System.EventHandler(bi_Click);
            return AddBarItem(yParentBarItem, yAfterIndex, bi, ySeparator);
        }





        /// <summary>
        /// fügt dem click-EventHandler die bi_Click-Methode hinzu
        /// die yParentBarItem wird unter der RootItem gesucht.
        /// die yBarItemID wird hinter yAfterID eingefügt
        /// </summary>
        public BarItem AddBarItemAfter(string yAfterID, string yBarItemID, string yText, Shortcut yShortCut, string yImageKeyPath, BISeparator ySeparator)
        {
            // The new item is created and wired before the reference is searched for. If yAfterID
            // is not found, that item is dropped and null is returned.
            BarItem bi = CreateBarItem(yBarItemID, yText, yShortCut, yImageKeyPath, BIVisible.Yes, BIEnabled.Yes, BIChecked.No);
            bi.Click += new System.EventHandler(bi_Click);

            ParentBarItem pb = FindParentBarOfBarItemByID(this.RootItem, yAfterID);
            if (pb != null)
            {
                // FindItem here only has to confirm the reference among the parent's direct
                // children, because FindParentBarOfBarItemByID already picked the parent that
                // holds it.
                BarItem compBarItem = pb.Items.FindItem(yAfterID);
                if (compBarItem != null)
                {
                    int index = pb.Items.IndexOf(compBarItem);
                    // For example, if yAfterID is at index 2 in [A,B,C,D], the new item is
                    // inserted at 3, giving [A,B,C,X,D].
                    return AddBarItem(pb, index, bi, ySeparator);
                }
            }

            return null;
        }


        /// <summary>
        /// fügt dem click-EventHandler die bi_Click-Methode hinzu
        /// die yParentBarItem wird unter der RootItem gesucht.
        /// die yBarItemID wird vor yBeforeID eingefügt
        /// </summary>
        public BarItem AddBarItemBefore(string yBeforeID, string yBarItemID, string yText, Shortcut yShortCut, string yImageKeyPath, BISeparator ySeparator)
        {
            BarItem bi = CreateBarItem(yBarItemID, yText, yShortCut, yImageKeyPath, BIVisible.Yes, BIEnabled.Yes, BIChecked.No);
            bi.Click += new System.EventHandler(bi_Click);

            ParentBarItem pb = FindParentBarOfBarItemByID(this.RootItem, yBeforeID);
            if (pb != null)
            {
                BarItem compBarItem = pb.Items.FindItem(yBeforeID);
                if (compBarItem != null)
                {
                    // Subtracting one makes the insert land on the reference item's own position,
                    // before it. For example, if yBeforeID is at 0, -1 inserts at 0.
                    int index = pb.Items.IndexOf(compBarItem) - 1;
                    return AddBarItem(pb, index, bi, ySeparator);
                }
            }

            return null;
        }




        /// <summary>
        /// Receives Click from every wired item and re-raises it as AnyBarItemClick. The menu's own
        /// handler, and so OnAnyBarItemClick, runs first.
        /// </summary>
        private void bi_Click(object sender, EventArgs e)
        {
            DebugLogI.WriteLine("bi_Click: {0}", (sender as BarItem).Text);
            if (sender is BarItem)
            {
                RaiseAnyBarItemClick(sender, e);
            }


        }




        /// <summary>
        /// The parent is resolved through the indexer, so it must be an item below the root. The
        /// root itself cannot be named here. Only the parent's direct children are searched for
        /// yBarItemID.
        /// </summary>
        public void RemoveBarItem(string yParentBarItemID, string yBarItemID)
        {
            ParentBarItem pb = this[yParentBarItemID] as ParentBarItem;
            if (pb != null)
            {
                BarItem bi = pb.Items.FindItem(yBarItemID);
                if (bi != null)
                {
                    pb.Items.Remove(bi);
                    // The item is removed and disposed, but its handlers are not detached here,
                    // unlike in RemoveAllItemsFromParentBarItemAndDispose.
                    bi.Dispose();
                }

            }
        }



        /// <summary>
        /// Wires all three pbi_* handlers on the given ParentBarItem only, then appends it to the
        /// root. Its existing children are not wired.
        /// </summary>
        public BarItem AddParentBarItem(ParentBarItem yParentBarItem, BISeparator ySeparator)
        {
            yParentBarItem.BeforePopup += new System.ComponentModel.CancelEventHandler(pbi_BeforePopup);
            yParentBarItem.PopupClosed += new System.EventHandler(pbi_PopupClosed);
            yParentBarItem.Click += new System.EventHandler(pbi_Click);
            return XPPopupMenu.AddParentBarItem(this.RootItem, yParentBarItem, ySeparator);
        }


        /// <summary>
        /// fügt dem click-EventHandler die pbi_Click-Methode hinzu
        /// setzt Before-Popup- und PopupClosed-Event mit
        /// fügt die ChildBar am Ende der yParentBar hinzu
        /// </summary>
        public ParentBarItem AddParentBarItem(string yParentBarItemID, string yBarItemID, string yText, Shortcut yShortCut, string yImageKeyPath, BISeparator ySeparator)
        {
            // Creates a visible, enabled, unchecked submenu item and wires it before attaching it.
            // It returns null if the named parent is missing or not a ParentBarItem.
            ParentBarItem pbi = CreateParentBarItem(yBarItemID, yText, yShortCut, yImageKeyPath, BIVisible.Yes, BIEnabled.Yes, BIChecked.No);

            pbi.BeforePopup += new System.ComponentModel.CancelEventHandler(pbi_BeforePopup);
            pbi.PopupClosed += new System.EventHandler(pbi_PopupClosed);
            pbi.Click += new System.EventHandler(pbi_Click);

            // "Root" maps straight to RootItem, as in AddBarItem.
            if (yParentBarItemID == "Root")
            {
                return AddParentBarItem(this.RootItem, pbi, ySeparator);
            }
            else
            {
                ParentBarItem pb = FindBarItemByID(this.RootItem, yParentBarItemID) as ParentBarItem;
                if (pb != null)
                {
                    return AddParentBarItem(pb, pbi, ySeparator);
                }
                else
                {
                    return null;
                }
            }

        }

        /// <summary>
        /// fügt dem click-EventHandler die pbi_Click-Methode hinzu
        /// setzt Before-Popup- und PopupClosed-Event mit
        /// fügt die ChildBar am Ende der RootItem hinzu
        /// </summary>
        public BarItem AddParentBarItem(string yBarItemID, string yText, Shortcut yShortCut, string yImageKeyPath, BISeparator ySeparator)
        {
            // Always appends the new submenu to the root.
            ParentBarItem pb = CreateParentBarItem(yBarItemID, yText, yShortCut, yImageKeyPath, BIVisible.Yes, BIEnabled.Yes, BIChecked.No);

            pb.BeforePopup += new System.ComponentModel.CancelEventHandler(pbi_BeforePopup);
            pb.PopupClosed += new System.EventHandler(pbi_PopupClosed);
            pb.Click += new System.EventHandler(pbi_Click);

            return AddParentBarItem(this.RootItem, pb, ySeparator);
        }





        /// <summary>
        /// fügt dem click-EventHandler die pbi_Click-Methode hinzu
        /// setzt Before-Popup- und PopupClosed-Event mit
        /// fügt die ChildBar hinter yAfterIndex der yParentBar ein
        /// </summary>
        public BarItem AddParentBarItem(ParentBarItem yParentBarItem, int yAfterIndex, string yBarItemID, string yText, Shortcut yShortCut, string yImageKeyPath, BISeparator ySeparator)
        {
            // Inserts at yAfterIndex + 1 of the given parent, using the same clamping as the
            // static AddParentBarItem.
            ParentBarItem pbi = CreateParentBarItem(yBarItemID, yText, yShortCut, yImageKeyPath, BIVisible.Yes, BIEnabled.Yes, BIChecked.No);

            pbi.BeforePopup += new System.ComponentModel.CancelEventHandler(pbi_BeforePopup);
            pbi.PopupClosed += new System.EventHandler(pbi_PopupClosed);
            pbi.Click += new System.EventHandler(pbi_Click);

            return AddParentBarItem(yParentBarItem, yAfterIndex, pbi, ySeparator);
        }


        /// <summary>
        /// fügt dem click-EventHandler die pbi_Click-Methode hinzu
        /// setzt Before-Popup- und PopupClosed-Event mit
        /// fügt die ChildBar hinter yAfterID ein
        /// </summary>
        public BarItem AddParentBarItemAfter(string yAfterID, string yBarItemID, string yText, Shortcut yShortCut, string yImageKeyPath, BISeparator ySeparator)
        {
            ParentBarItem pbi = CreateParentBarItem(yBarItemID, yText, yShortCut, yImageKeyPath, BIVisible.Yes, BIEnabled.Yes, BIChecked.No);

            pbi.BeforePopup += new System.ComponentModel.CancelEventHandler(pbi_BeforePopup);
            pbi.PopupClosed += new System.EventHandler(pbi_PopupClosed);
            pbi.Click += new System.EventHandler(pbi_Click);



            // The parent is the ParentBarItem that directly holds yAfterID. The new submenu
            // becomes that item's sibling, not its child.
            ParentBarItem pb = FindParentBarOfBarItemByID(this.RootItem, yAfterID);
            if (pb != null)
            {
                BarItem compBarItem = pb.Items.FindItem(yAfterID);
                if (compBarItem != null)
                {
                    int index = pb.Items.IndexOf(compBarItem);
                    return AddParentBarItem(pb, index, pbi, ySeparator);
                }
            }
            return null;
        }

        /// <summary>
        /// fügt dem click-EventHandler die pbi_Click-Methode hinzu
        /// setzt Before-Popup- und PopupClosed-Event mit
        /// fügt die ChildBar vor yBeforeID ein
        /// </summary>
        public BarItem AddParentBarItemBefore(string yBeforeID, string yBarItemID, string yText, Shortcut yShortCut, string yImageKeyPath, BISeparator ySeparator)
        {
            ParentBarItem pbi = CreateParentBarItem(yBarItemID, yText, yShortCut, yImageKeyPath, BIVisible.Yes, BIEnabled.Yes, BIChecked.No);

            pbi.BeforePopup += new System.ComponentModel.CancelEventHandler(pbi_BeforePopup);
            pbi.PopupClosed += new System.EventHandler(pbi_PopupClosed);
            pbi.Click += new System.EventHandler(pbi_Click);



            ParentBarItem pb = FindParentBarOfBarItemByID(this.RootItem, yBeforeID);
            if (pb != null)
            {
                BarItem compBarItem = pb.Items.FindItem(yBeforeID);
                if (compBarItem != null)
                {
                    // index - 1 makes the insert land on the reference item's position, so the new
                    // submenu ends up before it.
                    int index = pb.Items.IndexOf(compBarItem) - 1;
                    return AddParentBarItem(pb, index, pbi, ySeparator);
                }
            }

            return null;
        }



        /// <summary>
        /// The three pbi_* handlers forward BeforePopup, PopupClosed and Click from submenu items
        /// to the matching Any* events, after writing the item's text to the debug log.
        /// </summary>
        private void pbi_BeforePopup(object sender, System.ComponentModel.CancelEventArgs e)
        {
            DebugLogI.WriteLine("pbi_BeforePopup: {0}", (sender as ParentBarItem).Text);
            if (sender is ParentBarItem)
            {
                RaiseAnyParentBarItemBeforePopup(sender, e);
            }
        }

        private void pbi_PopupClosed(object sender, EventArgs e)
        {
            DebugLogI.WriteLine("pbi_PopupClosed: {0}", (sender as ParentBarItem).Text);
            if (sender is ParentBarItem)
            {
                RaiseAnyParentBarItemPopupClosed(sender, e);
            }
        }

        private void pbi_Click(object sender, EventArgs e)
        {
            DebugLogI.WriteLine("pbi_Click: {0}", (sender as ParentBarItem).Text);
            if (sender is ParentBarItem)
            {
                RaiseAnyParentBarItemClick(sender, e);
            }
        }






        /// <summary>
        /// Walks the tree depth first in item order and returns the ParentBarItem that holds the ID
        /// as a direct child. The first match wins, and null means not found. For example, in
        /// Root→[File→[Open], Help], searching "Open" checks File, recurses into it, matches Open
        /// and returns File.
        /// </summary>
        public static ParentBarItem FindParentBarOfBarItemByID(ParentBarItem yParentBarItem, string yBarItemID)
        {
            ParentBarItem retItem = null;

            if (yParentBarItem != null && yParentBarItem.Items != null)
            {
                foreach (BarItem item in yParentBarItem.Items)
                {
                    // Uses string ==, an ordinal, case-sensitive comparison. A null ID matches
                    // only items whose ID is null.
                    if (item.ID == yBarItemID)
                    {
                        retItem = yParentBarItem;
                        break;
                    }
                    else if (item is ParentBarItem)
                    {
                        // A submenu whose own ID matches is caught by the branch above, so
                        // recursion only happens into submenus that did not match.
                        retItem = FindParentBarOfBarItemByID(item as ParentBarItem, yBarItemID);
                        if (retItem != null)
                        {
                            break;
                        }
                    }
                }
            }

            return retItem;
        }


        /// <summary>
        /// Same depth-first walk as FindParentBarOfBarItemByID, but it returns the matching item
        /// itself. Where IDs are duplicated, the first in depth-first order is returned.
        /// </summary>
        public static BarItem FindBarItemByID(ParentBarItem yParentBarItem, string yBarItemID)
        {
            BarItem retItem = null;

            if (yParentBarItem != null && yParentBarItem.Items != null)
            {
                foreach (BarItem item in yParentBarItem.Items)
                {
                    if (item.ID == yBarItemID)
                    {
                        retItem = item;
                        break;
                    }
                    else if (item is ParentBarItem)
                    {
                        retItem = FindBarItemByID(item as ParentBarItem, yBarItemID);
                        if (retItem != null)
                        {
                            break;
                        }
                    }
                }
            }

            return retItem;
        }




        /// <summary>
        /// Builds an unattached BarItem with no handlers. Callers decide about wiring and
        /// placement.
        /// </summary>
        public static BarItem CreateBarItem(string yBarItemID, string yText, System.Windows.Forms.Shortcut yShortCut, string yImageKeyPath, CALNETEC.Windows.Forms.XPPopupMenus.BIVisible yVisible, CALNETEC.Windows.Forms.XPPopupMenus.BIEnabled yEnabled, CALNETEC.Windows.Forms.XPPopupMenus.BIChecked yChecked)
        {
            BarItem bi = new BarItem();
            bi.ID = yBarItemID;
            bi.Text = yText;
            bi.Shortcut = yShortCut;
            // Only the exact empty string skips the image lookup. Any other value is split around
            // "." into the two parts of an ImageListStoreKeyPath.
            if (yImageKeyPath != string.Empty)
            {
                System.Windows.Forms.ImageList imgl;
                // The image index and the ImageList it belongs to come back together, and both are
                // set on the item.
                int ii = ImageListStatifier.GetEnsuredImageIndex(new ImageListStoreKeyPath(CALNETEC.Common.StringHelpers.LeftUntil(yImageKeyPath, "."), CALNETEC.Common.StringHelpers.RightFrom(yImageKeyPath, ".")), out imgl);
                bi.ImageList = imgl;
                bi.ImageIndex = ii;
            }
            // Each flag is true only for the corresponding Yes member. Any other value gives
            // false.
            bi.Visible = (yVisible == CALNETEC.Windows.Forms.XPPopupMenus.BIVisible.Yes) ? true : false;
            bi.Enabled = (yEnabled == CALNETEC.Windows.Forms.XPPopupMenus.BIEnabled.Yes) ? true : false;
            bi.Checked = (yChecked == CALNETEC.Windows.Forms.XPPopupMenus.BIChecked.Yes) ? true : false;

            return bi;
        }

        /// <summary>
        /// Defaults to no shortcut, visible, enabled and unchecked.
        /// </summary>
        public static BarItem CreateBarItem(string yBarItemID, string yText, string yImageKeyPath)
        {
            return CreateBarItem(yBarItemID, yText, Shortcut.None, yImageKeyPath, CALNETEC.Windows.Forms.XPPopupMenus.BIVisible.Yes, CALNETEC.Windows.Forms.XPPopupMenus.BIEnabled.Yes, CALNETEC.Windows.Forms.XPPopupMenus.BIChecked.No);
        }



        /// <summary>
        /// Mirrors CreateBarItem for submenu items and additionally sets the IDE visual style, the
        /// same style the default root uses.
        /// </summary>
        public static ParentBarItem CreateParentBarItem(string yBarItemID, string yText, System.Windows.Forms.Shortcut yShortCut, string yImageKeyPath, CALNETEC.Windows.Forms.XPPopupMenus.BIVisible yVisible, CALNETEC.Windows.Forms.XPPopupMenus.BIEnabled yEnabled, CALNETEC.Windows.Forms.XPPopupMenus.BIChecked yChecked)
        {
            ParentBarItem bi = new ParentBarItem();
            bi.Style = VisualStyle.IDE;
            bi.ID = yBarItemID;
            bi.Text = yText;
            bi.Shortcut = yShortCut;
            if (yImageKeyPath != string.Empty)
            {
                System.Windows.Forms.ImageList imgl;
                int ii = ImageListStatifier.GetEnsuredImageIndex(new ImageListStoreKeyPath(CALNETEC.Common.StringHelpers.LeftUntil(yImageKeyPath, "."), CALNETEC.Common.StringHelpers.RightFrom(yImageKeyPath, ".")), out imgl);
                bi.ImageList = imgl;
                bi.ImageIndex = ii;
            }
            bi.Visible = (yVisible == CALNETEC.Windows.Forms.XPPopupMenus.BIVisible.Yes) ? true : false;
            bi.Enabled = (yEnabled == CALNETEC.Windows.Forms.XPPopupMenus.BIEnabled.Yes) ? true : false;
            bi.Checked = (yChecked == CALNETEC.Windows.Forms.XPPopupMenus.BIChecked.Yes) ? true : false;

            return bi;
        }

        /// <summary>
        /// Defaults to no shortcut, visible, enabled and unchecked.
        /// </summary>
        public static ParentBarItem CreateParentBarItem(string yBarItemID, string yText, string yImageKeyPath)
        {
            return CreateParentBarItem(yBarItemID, yText, Shortcut.None, yImageKeyPath, CALNETEC.Windows.Forms.XPPopupMenus.BIVisible.Yes, CALNETEC.Windows.Forms.XPPopupMenus.BIEnabled.Yes, CALNETEC.Windows.Forms.XPPopupMenus.BIChecked.No);
        }




        /// <summary>
        /// Inserts at yAfterIndex + 1. For example, with 3 items and yAfterIndex 1, the item goes
        /// to position 2. With yAfterIndex 5, it is appended. With -7, the value is clamped to -1
        /// and the item goes to position 0.
        /// </summary>
        public static BarItem AddBarItem(ParentBarItem yParentBarItem, int yAfterIndex, BarItem yBarItem, BISeparator ySeparator)
        {
            if (yAfterIndex < 0) yAfterIndex = -1;
            // Count - 1 is the last valid index. Any yAfterIndex beyond it appends instead of
            // calling Insert with an out-of-range position.
            if (yAfterIndex > yParentBarItem.Items.Count - 1)
            {
                yParentBarItem.Items.Add(yBarItem);
            }
            else
            {
                yParentBarItem.Items.Insert(yAfterIndex + 1, yBarItem);
            }

            if (ySeparator == BISeparator.Yes)
            {
                // With BISeparator.Yes, the parent is asked to begin a group at the newly placed
                // item.
                yParentBarItem.BeginGroupAt(yBarItem);
            }


            // If the parent belongs to a BarManager, the item is registered there too. The
            // Contains check keeps it from being added twice. Without a manager, the item stays in
            // the menu tree only.
            if (yParentBarItem.Manager != null)
            {
                if (yParentBarItem.Manager.Items.Contains(yBarItem) == false)
                {
                    yParentBarItem.Manager.Items.Add(yBarItem);
                }
            }

            return yBarItem;
        }


        
        public static BarItem AddBarItem(ParentBarItem yParentBarItem, BarItem yBarItem, BISeparator ySeparator)
        {
            // Passing Count - 1 fails the "past the end" test, so Insert(Count) appends. For an
            // empty parent, -1 leads to Insert(0).
            return AddBarItem(yParentBarItem, yParentBarItem.Items.Count - 1, yBarItem, ySeparator);
        }

        


        /// <summary>
        /// Same placement rules as the static AddBarItem, for submenu items.
        /// </summary>
        public static ParentBarItem AddParentBarItem(ParentBarItem yParentBarItem, int yAfterIndex, ParentBarItem yBarItem, BISeparator ySeparator)
        {
            if (yAfterIndex < 0) yAfterIndex = -1;
            if (yAfterIndex > yParentBarItem.Items.Count - 1)
            {
                yParentBarItem.Items.Add(yBarItem);
            }
            else
            {
                yParentBarItem.Items.Insert(yAfterIndex + 1, yBarItem);
            }

            if (ySeparator == BISeparator.Yes)
            {
                yParentBarItem.BeginGroupAt(yBarItem);
            }

            if (ySeparator == BISeparator.Yes)
            {
                yParentBarItem.BeginGroupAt(yBarItem);
            }


            if (yParentBarItem.Manager != null)
            {
                if (yParentBarItem.Manager.Items.Contains(yBarItem) == false)
                {
                    yParentBarItem.Manager.Items.Add(yBarItem);
                }
            }

            return yBarItem;
        }



        public static ParentBarItem AddParentBarItem(ParentBarItem yParentBarItem, ParentBarItem yBarItem, BISeparator ySeparator)
        {
            // Appends at the end of the parent, as in the BarItem overload.
            return AddParentBarItem(yParentBarItem, yParentBarItem.Items.Count - 1, yBarItem, ySeparator);
        }




        /// <summary>
        /// Klont eine BarItem, fügt aber einen click-EventHandler hinzu
        /// </summary>
        public BarItem GetClonedBarItem(BarItem yBarItem)
        {
            // The clone receives only bi_Click and is not placed in any tree.
            BarItem ret = XPPopupMenu.CloneBarItem(yBarItem);
            ret.Click += new EventHandler(bi_Click);
            return ret;
        }

        /// <summary>
        /// Klont eine BarItem, fügt aber einen click-EventHandler hinzu
        /// </summary>
        public ParentBarItem GetClonedParentBarItem(ParentBarItem yParentBarItem)
        {
            // Only the returned clone is wired with the three pbi_* handlers. Nothing below it
            // goes through PopupMenuLinkToClickAndPopupEvents.
            ParentBarItem ret = XPPopupMenu.CloneParentBarItem(yParentBarItem);

            ret.Click += new System.EventHandler(pbi_Click);
            ret.BeforePopup += new System.ComponentModel.CancelEventHandler(pbi_BeforePopup);
            ret.PopupClosed += new EventHandler(pbi_PopupClosed);

            return ret;
        }


        /// <summary>
        /// stellt die Visible-Eigenschaft aller untergeordneter BarItems auf false.
        /// ruft diese Methode rekursiv für alle untergeordneten ParentBarItems auf
        /// </summary>
        public static void HideAllItems(ParentBarItem yParentBarItem)
        {
            // Sets Visible to false on every descendant, submenus included, but leaves the passed
            // item itself untouched. A null argument does nothing.
            if (yParentBarItem != null)
            {
                foreach (BarItem bi in yParentBarItem.Items)
                {
                    bi.Visible = false;
                    if (bi is ParentBarItem)
                    {
                        HideAllItems(bi as ParentBarItem);
                    }
                }
            }
        }




        /// <summary>
        /// kloned eine BarItem
        /// </summary>
        public static BarItem CloneBarItem(BarItem yBarItem)
        {
            // ImageList and ImageIndex are set explicitly after Clone so the copy shows the same
            // image as the source, whatever Clone itself copies.
            BarItem ret = yBarItem.Clone() as BarItem;
            ret.ImageList = yBarItem.ImageList;
            ret.ImageIndex = yBarItem.ImageIndex;
            return ret;
        }


        /// <summary>
        /// Same as CloneBarItem, for a ParentBarItem.
        /// </summary>
        public static ParentBarItem CloneParentBarItem(ParentBarItem yParentBarItem)
        {
            ParentBarItem ret = yParentBarItem.Clone() as ParentBarItem;
            ret.ImageList = yParentBarItem.ImageList;
            ret.ImageIndex = yParentBarItem.ImageIndex;
            return ret;
        }






        /// <summary>
        /// Registers the root and every item below it with yManager, in pre-order.
        /// </summary>
        public void AddRecursiveToBarManager(BarManager yManager)
        {
            AddRecursiveToBarManager(yManager, (BarItem)this.RootItem);
        }

        /// <summary>
        /// Registers every item below the root with yManager but leaves the root itself out.
        /// </summary>
        public void AddRecursiveToBarManagerWithoutRoot(BarManager yManager)
        {
            foreach (BarItem bi in RootItem.Items)
            {
                AddRecursiveToBarManager(yManager, bi);
            }
        }



        /// <summary>
        /// The collection overloads just apply the single-item overload to each element.
        /// </summary>
        public static void AddRecursiveToBarManager(BarManager yManager, BarItems yBarItems)
        {
            foreach (BarItem bi in yBarItems)
            {
                AddRecursiveToBarManager(yManager, bi);
            }
        }


        public static void AddRecursiveToBarManager(BarManager yManager, IEnumerable<BarItem> yBarItems)
        {
            foreach (BarItem bi in yBarItems)
            {
                AddRecursiveToBarManager(yManager, bi);
            }
        }


        /// <summary>
        /// Adds the item, then recurses into a ParentBarItem's children. A null manager makes the
        /// whole call do nothing.
        /// </summary>
        public static void AddRecursiveToBarManager(BarManager yManager, BarItem yBarItem)
        {
            if (yManager != null)
            {

                // Adds without a Contains check, unlike the static AddBarItem, so calling this
                // twice registers items twice.
                yManager.Items.Add(yBarItem);

                ParentBarItem pb = yBarItem as ParentBarItem;
                if (pb != null)
                {
                    foreach (BarItem bi in pb.Items)
                    {
                        AddRecursiveToBarManager(yManager, bi);
                    }
                }
            }
        }



        public static void RemoveRecursiveFromBarManager(BarManager yManager, BarItems yBarItems)
        {
            foreach (BarItem bi in yBarItems)
            {
                RemoveRecursiveFromBarManager(yManager, bi);
            }
        }

        /// <summary>
        /// Removes the item, then its descendants, from the manager's items. The menu tree itself
        /// is left as it is. A null manager does nothing.
        /// </summary>
        public static void RemoveRecursiveFromBarManager(BarManager yManager, BarItem yBarItem)
        {
            if (yManager != null)
            {

                yManager.Items.Remove(yBarItem);

                ParentBarItem pb = yBarItem as ParentBarItem;
                if (pb != null)
                {
                    foreach (BarItem bi in pb.Items)
                    {
                        RemoveRecursiveFromBarManager(yManager, bi);
                    }
                }
            }
        }






        /// <summary>
        /// Returns only leaf items, depth first. ParentBarItems are descended into but not included
        /// themselves. For example, Root→[A, P→[B,C], D] gives [A,B,C,D].
        /// </summary>
        public static BarItem[] GetAllSubItemsRecursive(ParentBarItem yParentBarItem)
        {
            List<BarItem> buffer = new List<BarItem>();

            foreach (BarItem bi in yParentBarItem.Items)
            {
                ParentBarItem pbi = bi as ParentBarItem;
                if (pbi != null)
                {
                    buffer.AddRange(GetAllSubItemsRecursive(pbi));
                }
                else
                {
                    buffer.Add(bi);
                }
            }

            return buffer.ToArray();
        }


        /// <summary>
        /// Removes and disposes every descendant. Unlike the private
        /// RemoveAllItemsFromParentBarItemAndDispose, it does not detach this menu's handlers. Any
        /// exception is logged and swallowed, leaving the rest in place.
        /// </summary>
        public static void RemoveAllSubItemsRecursive(ParentBarItem yParentBarItem)
        {
            try
            {

                // Snapshot, so removal does not alter the collection being enumerated.
                List<BarItem> buffer = new List<BarItem>();
                foreach (BarItem bi in yParentBarItem.Items)
                {
                    buffer.Add(bi);
                }

                foreach (BarItem bi in buffer)
                {
                    ParentBarItem pbi = bi as ParentBarItem;
                    if (pbi != null)
                    {
                        // A submenu is emptied before it is removed from its parent and disposed.
                        RemoveAllSubItemsRecursive(pbi);
                    }
                    yParentBarItem.Items.Remove(bi);
                    bi.Dispose();
                }
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine("RemoveAllSubItemsRecursive\r\n{0}", new ExceptionInfo(ex));
            }
        }



        /// <summary>
        /// Produces a text dump for inspection: a header line and then one "ID, Index" line per
        /// direct child. When the ID is missing, or names a plain BarItem, a single message is
        /// returned instead.
        /// </summary>
        public string[] GetChildBarItemsToParentBarItemID(string yParentBarItemID)
        {
            System.Collections.ArrayList sa = new System.Collections.ArrayList();

            BarItem bi = FindBarItemByID(RootItem, yParentBarItemID);
            if (bi != null)
            {
                if (bi is ParentBarItem)
                {
                    ParentBarItem pb = bi as ParentBarItem;
                    sa.Add(string.Format("BarItems zu: {0}", pb.ID));
                    foreach (BarItem bi2 in pb.Items)
                    {
                        // IndexOf finds the first occurrence, so if the same item sits in the
                        // collection twice, both lines show the same index.
                        sa.Add(string.Format("{0}, Index: {1}", bi2.ID, pb.Items.IndexOf(bi2)));
                    }
                }
                else
                {
                    sa.Add(string.Format("BarItem: {0} ist kein ParentBarItem", yParentBarItemID));
                }
            }
            else
            {
                sa.Add(string.Format("ParentBarItem: {0} kann nicht gefunden werden", yParentBarItemID));
            }

            // Converts the ArrayList of formatted lines to a string array. The array is never
            // empty, because every path above adds at least one line.
            return sa.ToArray(typeof(string)) as string[];

        }






    }

}
