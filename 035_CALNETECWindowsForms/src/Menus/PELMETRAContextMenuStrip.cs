/*
 * A ContextMenuStrip that shows PELMETRAMenuItem entries, optionally tied to a root
 * PELMETRAMenuItem, and passes popup and click notifications on through its own events. On opening
 * it records the mouse position and lets the root item and BeforePopup listeners cancel. It then
 * asks every top-level item to update itself, recomputes separator visibility, and after opening
 * flips the drop-down to the left when it would run past the screen edge. Clicks go through the
 * root item, and OnPELMETRAMenuItemClicked raises MenuItemClicked and then HandleMenuOperation,
 * OR-ing each Handled flag. Items with HasSeparator get their own separator directly above them;
 * the add, insert, move, swap and remove helpers find it under the item's name plus ".Separator"
 * and keep it next to its item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.HTML;
using CALNETEC.XML.Excel;

namespace CALNETEC.Windows.Forms.Menus
{
#pragma warning disable CS1591 // Fehlendes XML-Kommentar für öffentlich sichtbaren Typ oder Element

    public class PELMETRAContextMenuStrip : ContextMenuStrip, IE2KMenuItem, IE2KMenuEventsHandler, IE2KMenuItemByNameProvider, IIDTaintedObject
    {
        #region EventHandlers

        /// <summary>
        /// Key for this event in the Component's Events list. Each instance creates its own key
        /// object, so handlers added to one menu are never seen by another.
        /// </summary>
        object _eventKeyPELMETRAHandleMenuOperation = new object();
        [Category("PELMETRAContextMenu")]
        public event PELMETRAContextMenuHandleOperationEventHandler PELMETRAHandleMenuOperation
        {
            add
            {
                Events.AddHandler(_eventKeyPELMETRAHandleMenuOperation, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyPELMETRAHandleMenuOperation, value);
            }
        }
        /// <summary>
        /// True when at least one handler is attached, so callers can skip building event arguments
        /// that nobody would read.
        /// </summary>
        protected bool IsHookedPELMETRAHandleMenuOperation()
        {
            return (Events[_eventKeyPELMETRAHandleMenuOperation] != null);
        }
        /// <summary>
        /// Reads the delegate at call time, so a handler removed earlier in the same dispatch is no
        /// longer called; with no handlers nothing happens.
        /// </summary>
        private void RaisePELMETRAHandleMenuOperation(object ySender, PELMETRAContextMenuHandleOperationEventArgs yArgs)
        {
            PELMETRAContextMenuHandleOperationEventHandler handler = Events[_eventKeyPELMETRAHandleMenuOperation] as PELMETRAContextMenuHandleOperationEventHandler;
            if (handler != null)
            {
                handler(ySender, yArgs);
            }
        }

        object _eventKeyPELMETRABeforePopup = new object();
        [Category("PELMETRAContextMenu")]
        public event PELMETRAContextMenuBeforePopupEventHandler PELMETRABeforePopup
        {
            add
            {
                Events.AddHandler(_eventKeyPELMETRABeforePopup, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyPELMETRABeforePopup, value);
            }
        }
        protected bool IsHookedPELMETRABeforePopup()
        {
            return (Events[_eventKeyPELMETRABeforePopup] != null);
        }
        private void RaisePELMETRABeforePopup(object ySender, PELMETRAContextMenuBeforePopupEventArgs yArgs)
        {
            PELMETRAContextMenuBeforePopupEventHandler handler = Events[_eventKeyPELMETRABeforePopup] as PELMETRAContextMenuBeforePopupEventHandler;
            if (handler != null)
            {
                handler(ySender, yArgs);
            }
        }

        object _eventKeyPELMETRAMenuItemClicked = new object();
        [Category("PELMETRAContextMenu")]
        public event PELMETRAContextMenuItemClickedEventHandler PELMETRAMenuItemClicked
        {
            add
            {
                Events.AddHandler(_eventKeyPELMETRAMenuItemClicked, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyPELMETRAMenuItemClicked, value);
            }
        }
        protected bool IsHookedPELMETRAMenuItemClicked()
        {
            return (Events[_eventKeyPELMETRAMenuItemClicked] != null);
        }
        private void RaisePELMETRAMenuItemClicked(object ySender, PELMETRAContextMenuItemClickedEventArgs yArgs)
        {
            PELMETRAContextMenuItemClickedEventHandler handler = Events[_eventKeyPELMETRAMenuItemClicked] as PELMETRAContextMenuItemClickedEventHandler;
            if (handler != null)
            {
                handler(ySender, yArgs);
            }
        }
        #endregion

        /// <summary>
        /// Default used by the designer helpers below; subclasses can override it to start with
        /// large images.
        /// </summary>
        protected virtual bool GetDefaultPreferLargeImage()
        {
            return false;
        }
        /// <summary>
        /// Stores the choice only; ImageScalingSize is what actually changes the image size, and
        /// items added later through PELMETRAAddItem or PELMETRAInsertItem read this flag to pick
        /// their large image.
        /// </summary>
        bool _preferLargeImage;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PreferLargeImage
        {
            get
            {
                return _preferLargeImage;
            }
            set
            {
                _preferLargeImage = value;
                // Large images are scaled to 32 by 32 pixels and small ones to 16 by 16, replacing
                // any ImageScalingSize set earlier.
                if (value)
                {
                    ImageScalingSize = new Size(32, 32);
                }
                else
                {
                    ImageScalingSize = new Size(16, 16);
                }
            }
        }
        /// <summary>
        /// ShouldSerialize and Reset methods named after the property follow the pattern the
        /// Windows Forms designer looks up by name.
        /// </summary>
        bool ShouldSerializePreferLargeImage()
        {
            return PreferLargeImage != GetDefaultPreferLargeImage();
        }
        void ResetPreferLargeImage()
        {
            PreferLargeImage = GetDefaultPreferLargeImage();
        }

        /// <summary>
        /// Flag of this menu only, read by OnOpening and Can: when false, opening is cancelled and
        /// Can reports false for every name.
        /// </summary>
        bool _available = true;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Available
        {
            get
            {
                return _available;
            }
            set
            {
                _available = value;
            }
        }

        #region Properties and Variables

        /// <summary>
        /// Menu item whose drop-down this strip stands for, set by the cloning constructor or by
        /// PELMETRAImportFromMenuItem; it receives the before-popup and click notifications and is
        /// disposed with this menu.
        /// </summary>
        protected PELMETRAMenuItem _rootItem;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAMenuItem RootItem
        {
            get
            {
                return _rootItem;
            }
        }
        /// <summary>
        /// Item shown in bold as the default choice; set only through SetDefaultItem.
        /// </summary>
        PELMETRAMenuItem _defaultItem;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAMenuItem DefaultItem
        {
            get
            {
                return _defaultItem;
            }
        }
        /// <summary>
        /// Returns default(T) when no default item is set, so a value-type T gives its zero value
        /// and not an error.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public T DefaultItemTagAs<T>()
        {
            if (_defaultItem != null)
            {
                return _defaultItem.GetTagAs<T>();
            }
            return default(T);
        }

        /// <summary>
        /// Looks the name up through the recursive indexer, so a nested item can become the
        /// default; an unknown name gives null, which clears the default.
        /// </summary>
        public void SetDefaultItemByName(string yName)
        {
            PELMETRAMenuItem item = this[yName];
            SetDefaultItem(item);
        }

        /// <summary>
        /// Created once from the menu's Font on the first SetDefaultItem call and disposed in
        /// Dispose.
        /// </summary>
        Font _boldFont = null;
        public void SetDefaultItem(PELMETRAMenuItem yDefaultItem)
        {
            // Passing the current default again does nothing. Passing null restores the old item's
            // font and leaves no default.
            if (_defaultItem != yDefaultItem)
            {
                if (_defaultItem != null)
                {
                    // The old default goes back to the menu's font so that only one item is ever
                    // shown bold.
                    _defaultItem.Font = Font;
                }
                _defaultItem = yDefaultItem;
                if (_boldFont == null)
                {
                    _boldFont = new Font(Font, FontStyle.Bold);
                }
                if (_defaultItem != null)
                {
                    _defaultItem.Font = _boldFont;
                }
            }
        }
        /// <summary>
        /// Returns a new array each time with only the PELMETRAMenuItem entries of the top level;
        /// separators and other ToolStripItems are left out.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<PELMETRAMenuItem> PELMETRAMenuItems
        {
            get
            {
                List<PELMETRAMenuItem> yItems = new List<PELMETRAMenuItem>();
                foreach (var item in Items)
                {
                    if (item is PELMETRAMenuItem)
                    {
                        yItems.Add(item as PELMETRAMenuItem);
                    }
                }
                return yItems.ToArray();
            }
        }

        /// <summary>
        /// Made once per instance and used in the debug log lines to tell menus with the same Name
        /// apart.
        /// </summary>
        System.Guid _id = System.Guid.NewGuid();
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Guid ID
        {
            get
            {
                return _id;
            }
        }
        /// <summary>
        /// SourceControl is set when the strip is shown against a control, so this tells a
        /// right-click context menu from a drop-down.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsOpenedAsContextMenu
        {
            get
            {
                return SourceControl != null;
            }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsOpenedByMenuItem
        {
            get
            {
                return OwnerItem != null && OwnerItem is ToolStripMenuItem;
            }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsOpenedByDropDownButton
        {
            get
            {
                return OwnerItem != null && OwnerItem is ToolStripDropDownItem;
            }
        }
        /// <summary>
        /// Screen position of the mouse, captured at the start of OnOpening and used by OnOpened
        /// for placement.
        /// </summary>
        Point _mousePosition = Point.Empty;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Point MousePositionOnOpening
        {
            get
            {
                return _mousePosition;
            }
        }
        #endregion

        #region Constructors

        public PELMETRAContextMenuStrip() : base()
        {
        }

        public PELMETRAContextMenuStrip(IContainer container) : base(container)
        {
        }

        /// <summary>
        /// Name and Text are set after the container constructor has run.
        /// </summary>
        public PELMETRAContextMenuStrip(IContainer container, string yName, string yText) : this(container)
        {
            Name = yName;
            Text = yText;
        }

        /// <summary>
        /// With yClone the menu gets its own full copy of yMenuItem, so the caller's item is not
        /// changed; without it the given item itself becomes the root and is disposed with this
        /// menu.
        /// </summary>
        public PELMETRAContextMenuStrip(IContainer container, PELMETRAMenuItem yMenuItem, bool yClone) : this(container)
        {
            if (yMenuItem == null)
            {
                throw new ArgumentNullException(nameof(yMenuItem));
            }
            Name = yMenuItem.Name;
            Text = yMenuItem.Text;
            if (yClone)
            {
                _rootItem = yMenuItem.PELMETRACloneFull(false);
            }
            else
            {
                _rootItem = yMenuItem;
            }
            // Links the root item back to this menu; the import method does the same after
            // replacing the root.
            _rootItem.PELMETRASetContextMenu(this, true);
        }

        /// <summary>
        /// Replaces the current content with yMenuItem. A null yMenuItem fails on the first line,
        /// before anything has been cleared.
        /// </summary>
        public void PELMETRAImportFromMenuItem(PELMETRAMenuItem yMenuItem, bool yClone, bool yTrapEvents)
        {
            Name = yMenuItem.Name;
            Text = yMenuItem.Text;
            // Old items and the old root, with its sub-items, are disposed before the new root is
            // set, so nothing from the earlier import stays in the menu.
            if (_rootItem != null)
            {
                PELMETRAClearItemsAndDispose();
                _rootItem.PELMETRAClearAllItemsAndDispose();
                _rootItem.Dispose();
                _rootItem = null;
            }
            // Unlike the constructor, the clone here passes yTrapEvents on to PELMETRACloneFull.
            if (yClone)
            {
                _rootItem = yMenuItem.PELMETRACloneFull(yTrapEvents);
            }
            else
            {
                _rootItem = yMenuItem;
            }
            _rootItem.PELMETRASetContextMenu(this, true);
        }

        /// <summary>
        /// With no names every item is disposed and removed; otherwise each name is used as a
        /// prefix, so "File" also removes "File.Separator" and "FileOpen". Exceptions are written
        /// to the debug log and not thrown.
        /// </summary>
        public void PELMETRAClearItemsAndDispose(params string[] yNames)
        {
            try
            {
                if (yNames.Length == 0)
                {
                    // Iterates a snapshot array rather than Items itself, so changes to Items
                    // during the loop do not affect the enumeration.
                    foreach (ToolStripItem item in GetItemsArray())
                    {
                        item.Dispose();
                    }
                    Items.Clear();
                }
                else
                {
                    foreach (string yName in yNames)
                    {
                        PELMETRAClearItemsAndDisposeWithNamePrefix(yName);
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(new ExceptionInfo(ex));
            }
        }

        /// <summary>
        /// Only the top level is searched, and the comparison is a culture-sensitive,
        /// case-sensitive StartsWith. An empty prefix matches every item.
        /// </summary>
        public void PELMETRAClearItemsAndDisposeWithNamePrefix(string yNamePrefix)
        {
            try
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    ToolStripItem item = Items[i];
                    if (item.Name.StartsWith(yNamePrefix))
                    {
                        Items.RemoveAt(i);
                        // Steps back after RemoveAt so the item that moved into slot i is checked
                        // too. With [A1, A2, B] and prefix "A", A1 is removed at i = 0, A2 moves
                        // to 0 and is removed on the next pass, and B stays.
                        i--;
                        item.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(new ExceptionInfo(ex));
            }
        }
        #endregion

        #region Root and Clones

        /// <summary>
        /// Copies only the top-level PELMETRAMenuItem entries, each with its full subtree;
        /// separators are not copied as items.
        /// </summary>
        public virtual PELMETRAMenuItem[] PELMETRACloneFullAsMenu(bool yTrapEvents)
        {
            List<PELMETRAMenuItem> res = new List<PELMETRAMenuItem>();
            foreach (PELMETRAMenuItem item in PELMETRAGetItemsArray())
            {
                res.Add(item.PELMETRACloneFull(yTrapEvents));
            }
            return res.ToArray();
        }

        /// <summary>
        /// Builds an item that opens this strip as its drop-down, for example to hang the menu
        /// under a menu bar entry. A root item is copied flat; without one a new item uses the
        /// menu's Name and Text.
        /// </summary>
        public PELMETRAMenuItem GetNewRootMenuItem()
        {
            PELMETRAMenuItem root;
            if (_rootItem != null)
            {
                root = _rootItem.PELMETRACloneFlat(false);
            }
            else
            {
                root = new PELMETRAMenuItem(Name, Text);
            }
            root.PELMETRASetContextMenu(this, false);
            // Setting DropDown makes this strip the submenu of the new item, so every item made
            // this way shares this one strip.
            root.DropDown = this;
            return root;
        }

        /// <summary>
        /// Same idea as GetNewRootMenuItem for a tool strip: the button takes its text and name
        /// from the root item when there is one, otherwise from the menu.
        /// </summary>
        public ToolStripDropDownButton GetRootToolStripDropDownButton(ToolStripItemDisplayStyle yDisplayStyle)
        {
            ToolStripDropDownButton button;
            if (_rootItem != null)
            {
                button = new ToolStripDropDownButton(_rootItem.Text, null, null, _rootItem.Name);
            }
            else
            {
                button = new ToolStripDropDownButton(Text, null, null, Name);
            }
            button.DisplayStyle = yDisplayStyle;
            button.DropDown = this;
            return button;
        }
        #endregion

        /// <summary>
        /// The root item and the bold font are owned by this menu and disposed here; the default
        /// item is only dropped, because it lives in Items and is handled by the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_rootItem != null)
            {
                _rootItem.Dispose();
            }
            _rootItem = null;
            _defaultItem = null;
            if (_boldFont != null)
            {
                _boldFont.Dispose();
                _boldFont = null;
            }
            base.Dispose(disposing);
        }

        #region Overrides

        /// <summary>
        /// When set before opening, OnOpening shows the menu again at this point against
        /// SourceControl and clears the value, so it applies to one opening only.
        /// </summary>
        Point _openPosition = Point.Empty;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Point OpenPosition
        {
            get { return _openPosition; }
            set { _openPosition = value; }
        }        

        #region On-core
        protected override void OnClosing(ToolStripDropDownClosingEventArgs e)
        {
            base.OnClosing(e);
        }

        /// <summary>
        /// Runs after the strip has its size, so Width is the real menu width when the right screen
        /// edge is tested.
        /// </summary>
        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);

            // The screen is picked from the position captured in OnOpening, so the edge test uses
            // the monitor where the mouse was.
            Screen screen = Screen.FromPoint(_mousePosition);
            Point mousePosOnScreen = PELMETRAControlHelpers.GetMousePostionOnScreen(_mousePosition);
            E2KGUIManager.DebugLog.AddIfActive("PELMETRAContextMenus", "MousePosition: {0} on Screen {1}: {2}", mousePosOnScreen, screen.DeviceName, screen.Bounds);
            // Example: a screen 1920 pixels wide, a menu 200 wide and the mouse at x = 1800; since
            // 1800 > 1720, the menu opens to the left at x = 1800 - 200 = 1600, with its right
            // edge at the mouse.
            if (mousePosOnScreen.X > screen.Bounds.Width - Width)
            {
                DefaultDropDownDirection = ToolStripDropDownDirection.Left;
                Left = _mousePosition.X - Width;
            }
            else
            {
                // Resets the direction chosen on an earlier opening near the edge.
                DefaultDropDownDirection = ToolStripDropDownDirection.Default;
            }
        }

        /// <summary>
        /// Steps run in this order: capture the mouse, before-popup notifications, the cancel
        /// check, item updates, separator visibility, optional repositioning and finally the base
        /// handler.
        /// </summary>
        protected override void OnOpening(CancelEventArgs e)
        {
            // Control.MousePosition is in screen coordinates and is taken before any handler runs.
            _mousePosition = MousePosition;
            if (_rootItem != null)
            {
                _rootItem.OnPELMETRABeforePopup(e);
            }
            OnPELMETRABeforePopup(e);
            // A cancelled or unavailable menu returns before base.OnOpening, so subscribers of the
            // standard Opening event are not called for that attempt.
            if (!Available || e.Cancel == true)
            {
                e.Cancel = true;
                return;
            }
            // One argument object is shared by the root item and every top-level item, so anything
            // one of them writes is seen by the next.
            PELMETRAMenuItemEventArgs args = new PELMETRAMenuItemEventArgs(false);
            if (_rootItem != null)
            {
                _rootItem.OnE2KXAbleMenuItems(args);
            }
            OnE2KXAbleMenuItems(args);
            // Runs after the items have been updated, because it depends on their Available state.
            PELMETRACheckSeparatorVisiblity();

            // Show raises OnOpening again. OpenPosition is reset to Empty before the call, so the
            // nested OnOpening skips this block and does not show the menu in a loop. It only
            // takes effect when the menu has a SourceControl to be placed against.
            if (_openPosition != Point.Empty && SourceControl != null)
            {
                Point openPosition = _openPosition;
                _openPosition = Point.Empty;
                this.Show(SourceControl, openPosition);
            }

            // Raises the standard Opening event after all PELMETRA processing, so its subscribers
            // see the updated items.
            base.OnOpening(e);
        }

        /// <summary>
        /// Clicks on PELMETRAMenuItem entries are passed to the root item and marked as coming from this
        /// menu, but only when a root item exists. The base handler still runs in every case.
        /// </summary>
        protected override void OnItemClicked(ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem is PELMETRAMenuItem)
            {
                PELMETRAMenuItemClickedEventArgs args = new PELMETRAMenuItemClickedEventArgs(e.ClickedItem as PELMETRAMenuItem, MouseButtons, this);
                if (_rootItem != null)
                {
                    args.RethrowFromContextMenu = true;
                    _rootItem.OnPELMETRAMenuItemClicked(args);
                }
            }

            base.OnItemClicked(e);
        }
        #endregion

        #endregion

        #region Helpers

        #region UI

        /// <summary>
        /// Only top-level PELMETRAMenuItem entries are disabled; sub-items and separators keep
        /// their state.
        /// </summary>
        public void PELMETRADisableAllItems()
        {
            foreach (ToolStripItem item in Items)
            {
                if (item is PELMETRAMenuItem)
                {
                    PELMETRAMenuItem eitem = item as PELMETRAMenuItem;
                    eitem.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Uses the recursive indexer, so names of nested items work too. The result is false when
        /// the menu is unavailable, when the name is not found, or when the item is unavailable or
        /// disabled.
        /// </summary>
        public bool Can(string yName)
        {
            bool ca = false;
            if (Available)
            {
                PELMETRAMenuItem item = this[yName];
                if (item != null)
                {
                    ca = item.Available && item.Enabled;
                }
            }
            return ca;
        }

        /// <summary>
        /// Top-level PELMETRAMenuItem entries only; sub-items are not changed.
        /// </summary>
        public void CheckAllItems()
        {
            foreach (PELMETRAMenuItem item in PELMETRAGetItemsArray())
            {
                item.Checked = true;
            }
        }

        public void UnCheckAllItems()
        {
            foreach (PELMETRAMenuItem item in PELMETRAGetItemsArray())
            {
                item.Checked = false;
            }
        }
        #endregion
        #endregion

        #region Events Implementation

        /// <summary>
        /// Returns null, so this menu reports no events owner above itself.
        /// </summary>
        IE2KMenuEventsHandler IE2KMenuEventsHandler.PELMETRAEventsOwner
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Both events are raised every time, even when the first one set Handled. Each Handled
        /// result is OR-ed into e, so a true set earlier is never reset.
        /// </summary>
        public virtual void OnPELMETRAMenuItemClicked(PELMETRAMenuItemClickedEventArgs e)
        {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRAContextMenus", "PELMETRAContextMenu.OnPELMETRAMenuItemClicked in {0}({1}): {2}({3})", Name, ID, e.ClickedItem.Name, e.ClickedItem.ID);
            // A click that did not come through a context menu is marked as coming from this one,
            // so handlers always get a menu.
            if (e.ContextMenu == null)
            {
                e.ContextMenu = this;
            }

            PELMETRAContextMenuItemClickedEventArgs e1 = new PELMETRAContextMenuItemClickedEventArgs(e.ContextMenu, e.ClickedItem, e.MouseButtons, null);
            RaisePELMETRAMenuItemClicked(this, e1);
            // The Handled value of e itself is not passed into e1, so MenuItemClicked handlers
            // start from false.
            e.Handled |= e1.Handled;

            // The general operation event gets the clicked item and the mouse buttons captured
            // with the click.
            PELMETRAContextMenuHandleOperationEventArgs e2 = new PELMETRAContextMenuHandleOperationEventArgs(PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.MenuItemClick, this, e.MouseButtons, e.ClickedItem);
            OnPELMETRAHandleMenuOperation(e2);
            e.Handled |= e2.Handled;
        }
        /// <summary>
        /// Cancel is combined with OR, so any listener can cancel the popup and no later listener
        /// can undo that. ParentMenuItem comes from PELMETRAMenuItem.GetMenuitemPopupParent.
        /// </summary>
        public virtual void OnPELMETRABeforePopup(CancelEventArgs e)
        {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRAContextMenus", "PELMETRAContextMenu.OnPELMETRABeforePopup in {0}({1})", Name, ID);
            if (_rootItem != null)
            {
                _rootItem.OnPELMETRABeforePopup(e);
            }
            PELMETRAMenuItem parent = PELMETRAMenuItem.GetMenuitemPopupParent();
            PELMETRAContextMenuBeforePopupEventArgs e1 = new PELMETRAContextMenuBeforePopupEventArgs(this, null);
            e1.ParentMenuItem = parent;
            RaisePELMETRABeforePopup(this, e1);
            e.Cancel |= e1.Cancel;

            PELMETRAContextMenuHandleOperationEventArgs e2 = new PELMETRAContextMenuHandleOperationEventArgs(PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.BeforePopup, this, MouseButtons, parent);
            OnPELMETRAHandleMenuOperation(e2);
            e.Cancel |= e2.Cancel;
        }
        /// <summary>
        /// Subclasses can override this to act on every operation; calling the base keeps the event
        /// raised.
        /// </summary>
        public virtual void OnPELMETRAHandleMenuOperation(PELMETRAContextMenuHandleOperationEventArgs e)
        {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRAContextMenus", "PELMETRAContextMenu.OnPELMETRAHandleMenuOperation in {0}({1})", Name, ID);
            RaisePELMETRAHandleMenuOperation(this, e);
        }
        /// <summary>
        /// Passes the same arguments to each top-level PELMETRAMenuItem in order; the menu adds
        /// nothing of its own here.
        /// </summary>
        public virtual void OnE2KXAbleMenuItems(PELMETRAMenuItemEventArgs e)
        {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRAContextMenus", "PELMETRAContextMenu.OnPELMETRAXableMenuItems in {0}({1})", Name, ID);
            foreach (PELMETRAMenuItem item in PELMETRAGetItemsArray())
            {
                item.OnE2KXAbleMenuItems(e);
            }
        }
        #endregion

        #region Structure Helpers

        #region Menuitems

        /// <summary>
        /// Top level only. Items[name] gives the first item with that key or null, and the "as"
        /// cast also gives null when that item is, for example, a separator.
        /// </summary>
        public PELMETRAMenuItem PELMETRAGetItem(string yName)
        {
            return Items[yName] as PELMETRAMenuItem;
        }
        /// <summary>
        /// Snapshot array, so callers can change Items while they loop over the result.
        /// </summary>
        public PELMETRAMenuItem[] PELMETRAGetItemsArray()
        {
            List<PELMETRAMenuItem> res = new List<PELMETRAMenuItem>();
            foreach (ToolStripItem item in Items)
            {
                if (item is PELMETRAMenuItem)
                {
                    res.Add(item as PELMETRAMenuItem);
                }
            }
            return res.ToArray();
        }
        /// <summary>
        /// Includes separators and every other ToolStripItem, unlike PELMETRAGetItemsArray.
        /// </summary>
        public ToolStripItem[] GetItemsArray()
        {
            List<ToolStripItem> res = new List<ToolStripItem>();
            foreach (ToolStripItem item in Items)
            {
                res.Add(item);
            }
            return res.ToArray();
        }
        /// <summary>
        /// ToolStripItem.Visible reports whether the item is actually shown, so this usually finds
        /// nothing while the menu is closed; GetFirstAvailableItem checks the intended state
        /// instead.
        /// </summary>
        public PELMETRAMenuItem GetFirstVisibleItem()
        {
            foreach (PELMETRAMenuItem item in PELMETRAGetItemsArray())
            {
                if (item.Visible)
                {
                    return item;
                }
            }
            return null;
        }
        public PELMETRAMenuItem GetFirstAvailableItem()
        {
            foreach (PELMETRAMenuItem item in PELMETRAGetItemsArray())
            {
                if (item.Available)
                {
                    return item;
                }
            }
            return null;
        }
        /// <summary>
        /// Items are matched by Name, not by reference. Example: [A unavailable, B available, C]:
        /// for C it returns true, for B false. If no item has yItem's name, all items are counted.
        /// </summary>
        public bool IsAnyPreviousItemAvailable(PELMETRAMenuItem yItem)
        {
            int availableCount = 0;
            foreach (PELMETRAMenuItem item in PELMETRAGetItemsArray())
            {
                if (yItem.Name == item.Name)
                {
                    break;
                }
                else
                {
                    if (item.Available)
                    {
                        availableCount++;
                    }
                }
            }
            return availableCount > 0;
        }
        /// <summary>
        /// A separator is shown only for an available item that has at least one available item
        /// above it. This way the menu never starts with a separator and an unavailable item's
        /// separator is never shown. OnPELMETRACheckSeparatorVisiblity runs afterwards so subclasses can
        /// adjust the result.
        /// </summary>
        public void PELMETRACheckSeparatorVisiblity()
        {
            int availableCount = 0;
            foreach (PELMETRAMenuItem item in PELMETRAGetItemsArray())
            {
                // Example with A available, B unavailable and C available: A gets no separator
                // (count 0), B none (unavailable), C one (count 1).
                item.PELMETRASetSeparatoryVisible(item.Available && availableCount > 0);
                if (item.Available)
                {
                    availableCount++;
                }
            }
            OnPELMETRACheckSeparatorVisiblity();
        }
        public virtual void OnPELMETRACheckSeparatorVisiblity()
        {
        }

        #endregion

        #region MenuItemManipulations

        /// <summary>
        /// Same search as PELMETRAGetItemRecursive; an unknown name gives null and never throws.
        /// </summary>
        public PELMETRAMenuItem this[string yName]
        {
            get
            {
                return PELMETRAGetItemRecursive(yName);
            }
        }
        /// <summary>
        /// Direct children win. Only when the top level has no match is each child's subtree
        /// searched depth-first, in item order, and the first match ends the search.
        /// </summary>
        public PELMETRAMenuItem PELMETRAGetItemRecursive(string yName)
        {
            PELMETRAMenuItem res = PELMETRAGetItem(yName);
            if (res == null)
            {
                foreach (PELMETRAMenuItem item in PELMETRAGetItemsArray())
                {
                    res = PELMETRAGetItemRecursive(yName, item);
                    if (res != null)
                    {
                        break;
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// Checks the direct children of yMenuItem before going deeper, so a shallower match in a
        /// subtree is preferred over a deeper one in the same subtree.
        /// </summary>
        public PELMETRAMenuItem PELMETRAGetItemRecursive(string yName, PELMETRAMenuItem yMenuItem)
        {
            PELMETRAMenuItem res = yMenuItem.PELMETRAGetItem(yName);
            if (res == null)
            {
                foreach (PELMETRAMenuItem item in yMenuItem.PELMETRAGetItemsArray())
                {
                    res = PELMETRAGetItemRecursive(yName, item);
                    if (res != null)
                    {
                        break;
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// Here the separator is added before the item so that it comes directly above it, the same
        /// layout PELMETRAInsertItem produces.
        /// </summary>
        public PELMETRAMenuItem PELMETRAAddItem(PELMETRAMenuItem yItem)
        {
            if (yItem.HasSeparator)
            {
                Items.Add(yItem.PELMETRACreateSeparator());
            }
            // Items whose ImageKeyPath is empty keep their current image.
            if (PreferLargeImage && yItem.ImageKeyPath != "")
            {
                yItem.SetPreferredImage(yItem.ImageKeyPath, true);
            }
            Items.Add(yItem);
            // Tool tips are switched on for the whole menu as soon as one item has text; this
            // method never switches them off.
            if (yItem.ToolTipText != "" && !ShowItemToolTips)
            {
                ShowItemToolTips = true;
            }
            return yItem;
        }
        /// <summary>
        /// The item goes in first, then its separator at the same index, which pushes the item down
        /// one. Inserting at 2 gives the separator at 2 and the item at 3.
        /// </summary>
        public PELMETRAMenuItem PELMETRAInsertItem(int yIndexBefore, PELMETRAMenuItem yItem)
        {
            if (PreferLargeImage && yItem.ImageKeyPath != "")
            {
                yItem.SetPreferredImage(yItem.ImageKeyPath, true);
            }
            Items.Insert(yIndexBefore, yItem);
            if (yItem.HasSeparator)
            {
                Items.Insert(yIndexBefore, yItem.PELMETRACreateSeparator());
            }
            return yItem;
        }
        public PELMETRAMenuItem PELMETRAAddAfter(string yAfterName, string yName, string yText, Shortcut yShortcut, string yImageKeyPath, PELMETRASeparator ySeparator, string yToolTipText)
        {
            PELMETRAMenuItem item = new PELMETRAMenuItem(yName, yText, yShortcut, yImageKeyPath, ySeparator, yToolTipText);
            return PELMETRAAddAfter(yAfterName, item);
        }

        public PELMETRAMenuItem PELMETRAAddAfter(string yAfterName, string yName, string yText, Keys yShortCutKeys, string yImageKeyPath, PELMETRASeparator ySeparator, string yToolTipText)
        {
            PELMETRAMenuItem item = new PELMETRAMenuItem(yName, yText, yShortCutKeys, yImageKeyPath, ySeparator, yToolTipText);
            return PELMETRAAddAfter(yAfterName, item);
        }
        /// <summary>
        /// When no top-level item has the key yAfterName, the item is returned without being added.
        /// Example: with [A, B], after "A" inserts at index 1, between A and B.
        /// </summary>
        public PELMETRAMenuItem PELMETRAAddAfter(string yAfterName, PELMETRAMenuItem yItem)
        {
            int idx = this.Items.IndexOfKey(yAfterName);
            if (idx >= 0)
            {
                PELMETRAInsertItem(idx + 1, yItem);
            }
            return yItem;
        }

        public PELMETRAMenuItem PELMETRAAddBefore(string yBeforeName, string yName, string yText, Keys yShortcutKeys, string yImageKeyPath, PELMETRASeparator ySeparator, string yToolTipText)
        {
            PELMETRAMenuItem item = new PELMETRAMenuItem(yName, yText, yShortcutKeys, yImageKeyPath, ySeparator, yToolTipText);
            return PELMETRAAddBefore(yBeforeName, item);
        }

        public PELMETRAMenuItem PELMETRAAddBefore(string yBeforeName, string yName, string yText, Shortcut yShortcut, string yImageKeyPath, PELMETRASeparator ySeparator, string yToolTipText = "")
        {
            PELMETRAMenuItem item = new PELMETRAMenuItem(yName, yText, yShortcut, yImageKeyPath, ySeparator, yToolTipText);
            return PELMETRAAddBefore(yBeforeName, item);
        }

        /// <summary>
        /// When the target item carries its own separator, the new item goes in at the separator's
        /// slot. That way the target's separator stays directly above the target. The cast assumes
        /// that the item found under yBeforeName is an PELMETRAMenuItem.
        /// </summary>
        public PELMETRAMenuItem PELMETRAAddBefore(string yBeforeName, PELMETRAMenuItem yItem)
        {
            int idx = this.Items.IndexOfKey(yBeforeName);
            if (idx >= 0)
            {
                int subtrace = 0;
                if (((PELMETRAMenuItem)this.Items[idx]).HasSeparator)
                {
                    subtrace = 1;
                }
                // Example: with [A, B.Separator, B], adding before "B" finds index 2, steps back
                // to 1, and the new item lands above B.Separator.
                PELMETRAInsertItem(idx - subtrace, yItem);
            }
            return yItem;
        }

        public PELMETRAMenuItem PELMETRAAddItem(string yName, string yText, Shortcut yShortcut, string yImageKeyPath, PELMETRASeparator ySeparator, string yToolTipText = "")
        {
            PELMETRAMenuItem item = new PELMETRAMenuItem(yName, yText, yShortcut, yImageKeyPath, ySeparator, yToolTipText);
            this.PELMETRAAddItem(item);
            return item;
        }
        public PELMETRAMenuItem PELMETRAAddItem(string yName, string yText, Keys yShortcutKeys, string yImageKeyPath, PELMETRASeparator ySeparator, string yToolTipText = "")
        {
            PELMETRAMenuItem item = new PELMETRAMenuItem(yName, yText, yShortcutKeys, yImageKeyPath, ySeparator, yToolTipText);
            this.PELMETRAAddItem(item);
            return item;
        }
        /// <summary>
        /// The parent is found anywhere in the tree. If it is missing, the new item is returned but
        /// not attached to anything.
        /// </summary>
        public PELMETRAMenuItem PELMETRAAddItemTo(string yParentName, string yName, string yText, Shortcut yShortcut, string yImageKeyPath, PELMETRASeparator ySeparator, string yToolTipText)
        {
            PELMETRAMenuItem item = new PELMETRAMenuItem(yName, yText, yShortcut, yImageKeyPath, ySeparator, yToolTipText);
            PELMETRAMenuItem parent = this.PELMETRAGetItemRecursive(yParentName);
            // The result of the parent's PELMETRAAddItem replaces the local item, so the caller
            // gets whatever the parent returns.
            if (parent != null)
            {
                item = parent.PELMETRAAddItem(item);
            }
            return item;
        }
        /// <summary>
        /// The index comes from PELMETRAMenuItem.PELMETRAGetIndex with yForInsert false, and the
        /// new item goes one slot after it; a missing parent or name leaves the item unattached.
        /// </summary>
        public PELMETRAMenuItem PELMETRAAddItemToAfter(string yParentName, string yAfter, string yName, string yText, Shortcut yShortcut, string yImageKeyPath, PELMETRASeparator ySeparator, string yToolTipText)
        {
            PELMETRAMenuItem item = new PELMETRAMenuItem(yName, yText, yShortcut, yImageKeyPath, ySeparator, yToolTipText);
            PELMETRAMenuItem parent = this.PELMETRAGetItemRecursive(yParentName);
            if (parent != null)
            {
                int idx = PELMETRAMenuItem.PELMETRAGetIndex(parent, yAfter, false);
                if (idx >= 0)
                {
                    item = parent.PELMETRAInsertItem(idx + 1, item);
                }
            }
            return item;
        }
        /// <summary>
        /// Uses yForInsert true and inserts at the returned index itself, unlike the After variant,
        /// which adds one.
        /// </summary>
        public PELMETRAMenuItem PELMETRAAddItemToBefore(string yParentName, string yBefore, string yName, string yText, Shortcut yShortcut, string yImageKeyPath, PELMETRASeparator ySeparator, string yToolTipText)
        {
            PELMETRAMenuItem item = new PELMETRAMenuItem(yName, yText, yShortcut, yImageKeyPath, ySeparator, yToolTipText);
            PELMETRAMenuItem parent = this.PELMETRAGetItemRecursive(yParentName);
            if (parent != null)
            {
                int idx = PELMETRAMenuItem.PELMETRAGetIndex(parent, yBefore, true);
                if (idx >= 0)
                {
                    item = parent.PELMETRAInsertItem(idx, item);
                }
            }
            return item;
        }
        public PELMETRAMenuItem PELMETRAInsertItem(int yIndexBefore, string yName, string yText, Keys yShortcutKeys, string yImageKeyPath, PELMETRASeparator ySeparator, string yToolTipText)
        {
            PELMETRAMenuItem item = new PELMETRAMenuItem(yName, yText, yShortcutKeys, yImageKeyPath, ySeparator, yToolTipText);
            this.PELMETRAInsertItem(yIndexBefore, item);
            return item;
        }
        public PELMETRAMenuItem PELMETRAInsertItem(int yIndexBefore, string yName, string yText, Shortcut yShortcut, string yImageKeyPath, PELMETRASeparator ySeparator, string yToolTipText)
        {
            PELMETRAMenuItem item = new PELMETRAMenuItem(yName, yText, yShortcut, yImageKeyPath, ySeparator, yToolTipText);
            this.PELMETRAInsertItem(yIndexBefore, item);
            return item;
        }
        /// <summary>
        /// Returns -1 when the parent is not found anywhere in the tree; otherwise the index comes
        /// from PELMETRAMenuItem.PELMETRAGetIndex.
        /// </summary>
        public int PELMETRAGetIndex(string yParentName, string yName, bool yForInsert)
        {
            int res = -1;
            PELMETRAMenuItem parent = this.PELMETRAGetItemRecursive(yParentName);
            if (parent != null)
            {
                res = PELMETRAMenuItem.PELMETRAGetIndex(parent, yName, yForInsert);
            }
            return res;
        }

        /// <summary>
        /// Returns the parent, or null when yParentName is not found, in which case nothing is
        /// added. With yClone the given items stay where they are and copies are added.
        /// </summary>
        public PELMETRAMenuItem PELMETRAAddItemsTo(string yParentName, IEnumerable<PELMETRAMenuItem> yItems, bool yClone)
        {
            PELMETRAMenuItem parent = this.PELMETRAGetItemRecursive(yParentName);
            if (parent != null)
            {
                foreach (PELMETRAMenuItem yItem in yItems)
                {
                    if (yClone)
                    {
                        parent.PELMETRAAddItem(yItem.PELMETRACloneFull(false));
                    }
                    else
                    {
                        parent.PELMETRAAddItem(yItem);
                    }
                }
            }
            return parent;
        }

        #endregion

        #region Manipulate Menuitems

        /// <summary>
        /// Puts back a fresh separator directly above the item after a move; the separator taken
        /// out before the move is not reused.
        /// </summary>
        private void ReAddSeparator(PELMETRAMenuItem yMenuItem)
        {
            if (yMenuItem.HasSeparator)
            {
                int index = Items.IndexOf(yMenuItem);
                if (index >= 0)
                {
                    Items.Insert(index, yMenuItem.PELMETRACreateSeparator());
                }
            }
        }
        /// <summary>
        /// Only removes the separator from Items and does not dispose it; ReAddSeparator later
        /// creates a new one.
        /// </summary>
        private void RemoveSeparator(PELMETRAMenuItem yMenuItem)
        {
            if (yMenuItem.HasSeparator)
            {
                if (Items.ContainsKey(yMenuItem.Name + ".Separator"))
                {
                    ToolStripItem item = Items[yMenuItem.Name + ".Separator"];
                    Items.Remove(item);
                }
            }
        }
        /// <summary>
        /// Does nothing for an item that already has a separator or is not on the top level;
        /// otherwise inserts the separator above it and records that in HasSeparator.
        /// </summary>
        public void PELMETRAAddSeparator(PELMETRAMenuItem yMenuItem)
        {
            if (!yMenuItem.HasSeparator)
            {
                int index = Items.IndexOf(yMenuItem);
                if (index >= 0)
                {
                    Items.Insert(index, yMenuItem.PELMETRACreateSeparator());
                    yMenuItem.HasSeparator = true;
                }
            }
        }
        /// <summary>
        /// The separator is named by the caller and is not recorded on the item, so the separator
        /// helpers that use HasSeparator do not move or remove it with the item.
        /// </summary>
        public void PELMETRAAddSeparatorAfter(PELMETRAMenuItem yMenuItem, string yName)
        {
            int index = Items.IndexOf(yMenuItem);
            if (index >= 0)
            {
                ToolStripSeparator separator = new ToolStripSeparator();
                separator.Name = yName;
                Items.Insert(index + 1, separator);
            }
        }
        /// <summary>
        /// Like PELMETRAAddSeparatorAfter, but the separator goes directly above the item.
        /// </summary>
        public void PELMETRAAddSeparatorBefore(PELMETRAMenuItem yMenuItem, string yName)
        {
            int index = Items.IndexOf(yMenuItem);
            if (index >= 0)
            {
                ToolStripSeparator separator = new ToolStripSeparator();
                separator.Name = yName;
                Items.Insert(index, separator);
            }
        }
        /// <summary>
        /// The interface lookup uses the recursive indexer, so callers through the interface also
        /// find nested items.
        /// </summary>
        PELMETRAMenuItem IE2KMenuItemByNameProvider.GetPELMETRAMenuItem(string yName)
        {
            return this[yName];
        }

        /// <summary>
        /// Works on the top level only and matches by Name: whichever item in Items has that name
        /// is removed and disposed, even if it is not yItem itself.
        /// </summary>
        public bool PELMETRARemoveMenuItem(PELMETRAMenuItem yItem)
        {
            bool res = false;

            // The separator goes first so that it is not left on its own in the menu.
            if (yItem.HasSeparator)
            {
                if (Items.ContainsKey(yItem.Name + ".Separator"))
                {
                    ToolStripItem item = Items[yItem.Name + ".Separator"];
                    Items.Remove(item);
                    item.Dispose();
                }
            }

            if (Items.ContainsKey(yItem.Name))
            {
                ToolStripItem item = Items[yItem.Name];
                Items.Remove(item);
                item.Dispose();
            }


            return res;
        }

        /// <summary>
        /// Both names must be on the top level. Separators are taken out first so that the indices
        /// refer to the items, and each is added back directly above its item after the swap.
        /// </summary>
        public bool PELMETRASwapMenuItems(PELMETRAMenuItem yItem1, PELMETRAMenuItem yItem2)
        {
            bool res = false;
            if (Items.ContainsKey(yItem1.Name) && Items.ContainsKey(yItem2.Name))
            {
                if (yItem1.HasSeparator)
                {
                    RemoveSeparator(yItem1);
                }
                if (yItem2.HasSeparator)
                {
                    RemoveSeparator(yItem2);
                }
                // Indices are read after the separators are gone, because removing them shifts the
                // positions of items below.
                int idx1 = Items.IndexOfKey(yItem1.Name);
                int idx2 = Items.IndexOfKey(yItem2.Name);
                if (idx1 < idx2)
                {
                    Items.Remove(yItem1);
                    Items.Insert(idx1, yItem2);
                    Items.Insert(idx2, yItem1);
                }
                else
                {
                    Items.Remove(yItem2);
                    Items.Insert(idx2, yItem1);
                    Items.Insert(idx1, yItem2);
                }
                // ReAddSeparator does nothing for items without HasSeparator.
                ReAddSeparator(yItem1);
                ReAddSeparator(yItem2);
                res = true;
            }
            return res;
        }

        /// <summary>
        /// Moves the item one place up, over the previous item together with that item's separator,
        /// and returns false when it is already at the top or not on the top level.
        /// </summary>
        public bool PELMETRAMoveItemUp(PELMETRAMenuItem yItem)
        {
            bool res = false;
            if (Items.ContainsKey(yItem.Name))
            {
                if (yItem.HasSeparator)
                {
                    RemoveSeparator(yItem);
                }
                int idx = Items.IndexOfKey(yItem.Name);
                if (idx >= 2)
                {
                    // Example: [A, B.Separator, B, C] and moving C: idx 3, Items[1] is a
                    // separator, idx becomes 2 and C is inserted at 1, giving [A, C, B.Separator,
                    // B], so B keeps its separator.
                    if (Items[idx - 2] is ToolStripSeparator)
                    {
                        idx--;
                    }
                }
                // At index 0 nothing moves; a separator removed above has still been added back by
                // the time the method returns false only when the item had none, so an item at the
                // top with HasSeparator loses its separator here.
                if (idx > 0)
                {
                    ToolStripItem item = Items[yItem.Name];
                    Items.Remove(item);
                    Items.Insert(idx - 1, item);
                    ReAddSeparator(yItem);
                    res = true;
                }
            }
            return res;
        }
        /// <summary>
        /// Moves the item one place down, past the next item together with that item's separator,
        /// and returns false when it is already last or not on the top level.
        /// </summary>
        public bool PELMETRAMoveItemDown(PELMETRAMenuItem yItem)
        {
            bool res = false;
            if (Items.ContainsKey(yItem.Name))
            {
                if (yItem.HasSeparator)
                {
                    RemoveSeparator(yItem);
                }
                int idx = Items.IndexOfKey(yItem.Name);
                if (idx < Items.Count - 2)
                {
                    // Example: [A, B, C.Separator, C] and moving B: idx 1 is below Count - 2 = 2,
                    // Items[2] is a separator, idx becomes 2, and B is inserted at 3 after
                    // removal, giving [A, C.Separator, C, B].
                    if (Items[idx + 1] is ToolStripSeparator)
                    {
                        idx++;
                    }
                }
                // For the last item nothing is inserted, and its separator, if it had one, has
                // already been taken out.
                if (idx < Items.Count - 1)
                {
                    ToolStripItem item = Items[yItem.Name];
                    Items.Remove(item);
                    Items.Insert(idx + 1, item);
                    ReAddSeparator(yItem);
                    res = true;
                }
            }
            return res;
        }
        #endregion
        #endregion
    }
#pragma warning restore CS1591 // Fehlendes XML-Kommentar für öffentlich sichtbaren Typ oder Element
}
