/*
 * Wraps a PELMETRAListView and a side tool strip in a list control that turns raw list-view input
 * into higher-level list operations and re-publishes them as its own events. List-view events are
 * linked in OnLinkListViewEvents and forwarded through protected virtual On methods to Raise
 * helpers, which look up handlers in the inherited Events list by private key objects. Keyboard,
 * mouse, context-menu clicks and GUI-manager events all end in the same operations: open, delete,
 * refresh, sort, expand, reduce and export. Settings are restored once, either when the list view
 * loads inside a parent form or when that form's Load fires. Menu availability is recalculated
 * through OnE2KXAbleMenuItems before most user actions, and delayed refreshes and Enter-key opens
 * run through a multipurpose timer keyed by the TIMER_CMD constants.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.HTML;
using CALNETEC.HTML.Data;
using CALNETEC.Windows.Forms.ClipBoard;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.GUIEvents;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.ToolStrips;
using CALNETEC.Windows.Forms.Viewers;
using CALNETEC.XML;
using CALNETEC.XML.Excel;

namespace CALNETEC.Windows.Forms.ListControls
{
	public partial class PELMETRAListControl : PELMETRAListControlBase, IE2KListControl, IE2KListControlBase, IIDTaintedObject, IE2KGUIEventAwareControl, IE2KForcedResizeAwareControl, IE2KListControlProvider
	{
		/// <summary>
		/// Command name that OnPELMETRAMultiPurposeTimerElapsed matches to run a delayed refresh;
		/// the next two constants name the pairs carried with that command, and the last names a
		/// second command that runs a queued delegate.
		/// </summary>
		public const string TIMER_CMD_REFRESH                       = "TIMER_REFRESH";
        public const string TIMER_CMD_REFRESH_ADDITIONAL_REASON     = "ADDITIONAL_REASON";
        public const string TIMER_CMD_REFRESH_EVENT_ARGS            = "REFRESH_EVENT_ARGS";
		public const string TIMER_CMD_PERFORM_METHOD_INVOKER        = "TIMER_PERFORM_METHOD_INVOKER";
       
		/// <summary>
		/// Each private object below is a unique key into the inherited Events list; an event's add
		/// and remove accessors and its Raise method must use the same key, so giving two events
		/// one key would merge their handlers.
		/// </summary>
		private object _eventKeyPELMETRAListViewSelectedIndexChangedTimerTick = new object();

        private object _eventKeyPELMETRAListCountChanged = new object();
        private object _eventKeyPELMETRAXableMenuItems = new object();

        private object _eventKeyPELMETRAListViewKeyUp = new object();
        private object _eventKeyPELMETRAListViewOpenSelectedItems = new object();
        private object _eventKeyPELMETRAListViewSelectedIndexChanged = new object();
        private object _eventKeyPELMETRAListViewItemsSelected = new object();
        private object _eventKeyPELMETRAListViewItemsUnSelected = new object();
        private object _eventKeyPELMETRAListViewMouseDoubleClick = new object();
        private object _eventKeyPELMETRAListViewMouseClick = new object();
        private object _eventKeyPELMETRAListViewItemsCheckStateChanged = new object();
        private object _eventKeyPELMETRAListViewDeleteSelectedItems = new object();
        private object _eventKeyPELMETRAHandleClearList = new object();
        private object _eventKeyPELMETRAHandleListStyleChanged = new object();
        private object _eventKeyPELMETRAListViewImageColumnClick = new object();
        private object _eventKeyPELMETRAListViewCheckBoxColumnClick = new object();
        private object _eventKeyPELMETRAColumHeaderSortChanged = new object();
        private object _eventKeyPELMETRAColumnHeadersInteractiveChanged = new object();
        private object _eventKeyPELMETRAListViewAfterSetAllItemsCheckState = new object();
        private object _eventKeyPELMETRAListViewAfterRefreshItem = new object();
        private object _eventKeyPELMETRAListViewBeforeRefreshItem = new object();
        private object _eventKeyPELMETRAListViewBeforeDeleteSelectedItems = new object();

        private object _eventKeyPELMETRAListViewAfterDeleteSelectedItems = new object();
        private object _eventKeyPELMETRAListViewItemExpandedChanged = new object();

        private object _eventKeyReadOnlyChanged = new object();

        /// <summary>
        /// The three menus are created only in run mode by the constructor, so in design mode they
        /// stay null; PELMETRAListContextMenuBase picks between the list menu and the simple menu
        /// by the configured style.
        /// </summary>
        private PELMETRAListControlHeaderContextMenu _headerContextMenu;
        private PELMETRAListControlListContextMenu _listContextMenu;
        private PELMETRAContextMenuSimpleList _simpleListContextMenu;
        /// <summary>
        /// Backing value for ReadOnly; the setter only writes it in run mode.
        /// </summary>
        private bool _readOnly;
        /// <summary>
        /// Holds the single open search dialog; FormSearchText_FormClosed resets it to null, which
        /// tells PELMETRAShowFormListControlSearchText whether to create a dialog or activate the
        /// existing one.
        /// </summary>
        private PELMETRADialogListControlSearchText formSearchText;

        /// <summary>
        /// Raised by OnReadOnlyChanged only when the ReadOnly setter sees a real change; as with
        /// every event here, handlers live in Events under the matching key rather than in a
        /// delegate field.
        /// </summary>
        [Category("PELMETRAListControl")]
        public event EventHandler ReadOnlyChanged
        {
            add { Events.AddHandler(_eventKeyReadOnlyChanged, value); }
            remove { Events.RemoveHandler(_eventKeyReadOnlyChanged, value); }
        }
        /// <summary>
        /// Lets derived classes skip building event arguments when nobody listens; the same check
        /// exists for each event below.
        /// </summary>
        protected bool IsHookedReadOnlyChanged()
        {
            return (Events[_eventKeyReadOnlyChanged] != null);
        }
        /// <summary>
        /// The combined delegate is read once at raise time, so handlers added or removed by a
        /// running handler only take part in the next raise.
        /// </summary>
        private void RaiseReadOnlyChanged(object ySender, EventArgs yArgs)
        {
            EventHandler lHandler = Events[_eventKeyReadOnlyChanged] as EventHandler;
            if (lHandler != null)
                lHandler(ySender, yArgs);
        }

        /// <summary>
        /// Forwarded from the list view's own expanded-changed event through
        /// listView_PELMETRAListViewItemExpandedChanged and OnPELMETRAListViewItemExpandedChanged.
        /// </summary>
        [Category("PELMETRAListControl")]
        public event PELMETRAListViewItemEventHandler PELMETRAListViewItemExpandedChanged
        {
            add { Events.AddHandler(_eventKeyPELMETRAListViewItemExpandedChanged, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAListViewItemExpandedChanged, value); }
        }
        protected bool IsHookedPELMETRAListViewItemExpandedChanged()
        {
            return (Events[_eventKeyPELMETRAListViewItemExpandedChanged] != null);
        }

        private void RaisePELMETRAListViewItemExpandedChanged(object ySender, PELMETRAListViewItemEventArgs yArgs)
        {
            PELMETRAListViewItemEventHandler lHandler = Events[_eventKeyPELMETRAListViewItemExpandedChanged] as PELMETRAListViewItemEventHandler;
            if (lHandler != null)
                lHandler(ySender, yArgs);
        }

        /// <summary>
        /// The before and after refresh events wrap the list view's refresh of a single item; both
        /// carry that item and are passed on unchanged with this control as sender.
        /// </summary>
        [Category("PELMETRAListControl")]
        public event PELMETRAListViewItemEventHandler PELMETRAListViewBeforeRefreshItem
        {
            add { Events.AddHandler(_eventKeyPELMETRAListViewBeforeRefreshItem, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAListViewBeforeRefreshItem, value); }
        }
        protected bool IsHookedPELMETRAListViewBeforeRefreshItem()
        {
            return (Events[_eventKeyPELMETRAListViewBeforeRefreshItem] != null);
        }
        private void RaisePELMETRAListViewBeforeRefreshItem(object ySender, PELMETRAListViewItemEventArgs yArgs)
        {
            PELMETRAListViewItemEventHandler lHandler = Events[_eventKeyPELMETRAListViewBeforeRefreshItem] as PELMETRAListViewItemEventHandler;
            if (lHandler != null)
                lHandler(ySender, yArgs);
        }

        [Category("PELMETRAListControl")]
        public event PELMETRAListViewItemEventHandler PELMETRAListViewAfterRefreshItem
        {
            add { Events.AddHandler(_eventKeyPELMETRAListViewAfterRefreshItem, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAListViewAfterRefreshItem, value); }
        }
        protected bool IsHookedPELMETRAListViewAfterRefreshItem()
        {
            return (Events[_eventKeyPELMETRAListViewAfterRefreshItem] != null);
        }
        private void RaisePELMETRAListViewAfterRefreshItem(object ySender, PELMETRAListViewItemEventArgs yArgs)
        {
            PELMETRAListViewItemEventHandler lHandler = Events[_eventKeyPELMETRAListViewAfterRefreshItem] as PELMETRAListViewItemEventHandler;
            if (lHandler != null)
                lHandler(ySender, yArgs);
        }

        /// <summary>
        /// Raised after the list view has set the check state of all items, for example through the
        /// CHECKALL and CHECKNONE menu commands in a checked list.
        /// </summary>
        [Category("PELMETRAListControl")]
        public event EventHandler PELMETRAListViewAfterSetAllItemsCheckState
        {
            add { Events.AddHandler(_eventKeyPELMETRAListViewAfterSetAllItemsCheckState, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAListViewAfterSetAllItemsCheckState, value); }
        }
        protected bool IsHookedPELMETRAListViewAfterSetAllItemsCheckState()
        {
            return (Events[_eventKeyPELMETRAListViewAfterSetAllItemsCheckState] != null);
        }

        private void RaisePELMETRAListViewAfterSetAllItemsCheckState(object ySender, EventArgs yArgs)
        {
            EventHandler lHandler = Events[_eventKeyPELMETRAListViewAfterSetAllItemsCheckState] as EventHandler;
            if (lHandler != null)
                lHandler(ySender, yArgs);
        }

		/// <summary>
		/// Raised only from OnPELMETRAPreviewTimerElapsed when UsePreviewTimer is on, that is once
		/// the preview delay has passed after the last selection change, not for every change.
		/// </summary>
		[Category("PELMETRAListControl")]
        public event EventHandler PELMETRAListViewSelectedIndexChangedTimerTick
        {
            add { Events.AddHandler(_eventKeyPELMETRAListViewSelectedIndexChangedTimerTick, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAListViewSelectedIndexChangedTimerTick, value); }
        }
        protected bool IsHookedPELMETRAListViewSelectedIndexChangedTimerTick()
        {
            return (Events[_eventKeyPELMETRAListViewSelectedIndexChangedTimerTick] != null);
        }

        private void RaisePELMETRAListViewSelectedIndexChangedTimerTick(object ySender, EventArgs yArgs)
        {
            EventHandler lHandler = Events[_eventKeyPELMETRAListViewSelectedIndexChangedTimerTick] as EventHandler;
            if (lHandler != null)
                lHandler(ySender, yArgs);
        }

        /// <summary>
        /// Carries the list view's count change through with this control as sender.
        /// </summary>
        [Category("PELMETRAListControl")]
        public event PELMETRAIntSelectedEventHandler PELMETRAListCountChanged
        {
            add { Events.AddHandler(_eventKeyPELMETRAListCountChanged, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAListCountChanged, value); }
        }
        protected bool IsHookedPELMETRAListCountChanged()
        {
            return (Events[_eventKeyPELMETRAListCountChanged] != null);
        }

        private void RaisePELMETRAListCountChanged(object ySender, PELMETRAIntSelectedEventArgs yArgs)
        {
            PELMETRAIntSelectedEventHandler lHandler = Events[_eventKeyPELMETRAListCountChanged] as PELMETRAIntSelectedEventHandler;
            if (lHandler != null)
                lHandler(ySender, yArgs);
        }


		/// <summary>
		/// Raised after column headers were changed interactively; the list-view path saves
		/// settings before raising it, and the customize dialog raises it after an OK.
		/// </summary>
		[Category("PELMETRAListControl")]
        public event EventHandler PELMETRAColumnHeadersInteractiveChanged
        {
            add { Events.AddHandler(_eventKeyPELMETRAColumnHeadersInteractiveChanged, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAColumnHeadersInteractiveChanged, value); }
        }
        protected bool IsHookedPELMETRAColumnHeadersInteractiveChanged()
        {
            return (Events[_eventKeyPELMETRAColumnHeadersInteractiveChanged] != null);
        }

        private void RaisePELMETRAColumnHeadersInteractiveChanged(object ySender, EventArgs yArgs)
        {
            EventHandler lHandler = Events[_eventKeyPELMETRAColumnHeadersInteractiveChanged] as EventHandler;
            if (lHandler != null)
                lHandler(ySender, yArgs);
        }

		[Category("PELMETRAListControl")]
        public event PELMETRAListViewColumnEventHandler PELMETRAColumHeaderSortChanged
        {
            add { Events.AddHandler(_eventKeyPELMETRAColumHeaderSortChanged, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAColumHeaderSortChanged, value); }
        }
        protected bool IsHookedPELMETRAColumHeaderSortChanged()
        {
            return (Events[_eventKeyPELMETRAColumHeaderSortChanged] != null);
        }

        private void RaisePELMETRAColumHeaderSortChanged(object ySender, PELMETRAListViewColumnEventArgs yArgs)
        {
            PELMETRAListViewColumnEventHandler lHandler = Events[_eventKeyPELMETRAColumHeaderSortChanged] as PELMETRAListViewColumnEventHandler;
            if (lHandler != null)
                lHandler(ySender, yArgs);
        }


		/// <summary>
		/// Raised at the end of OnE2KXAbleMenuItems after the menus have computed their
		/// availability, in every menu style, so handlers can adjust items on top of that result;
		/// it is not raised while the control is disabled.
		/// </summary>
		[Category("PELMETRAListControl")]
        public event PELMETRAMenuItemEventHandler PELMETRAXableMenuItems
        {
            add { Events.AddHandler(_eventKeyPELMETRAXableMenuItems, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAXableMenuItems, value); }
        }
        
		protected bool IsHookedPELMETRAXableMenuItems()
        {
            return (Events[_eventKeyPELMETRAXableMenuItems] != null);
        }

        private void RaisePELMETRAXableMenuItems(object ySender, PELMETRAMenuItemEventArgs yArgs)
        {
            PELMETRAMenuItemEventHandler lHandler = Events[_eventKeyPELMETRAXableMenuItems] as PELMETRAMenuItemEventHandler;
            if (lHandler != null)
                lHandler(ySender, yArgs);
        }

		/// <summary>
		/// Raised from ListView_KeyUp for every key except Return, with the first selected item, or
		/// null, as context.
		/// </summary>
		[Category("PELMETRAListControl")]
        public event PELMETRAListViewKeyEventHandler PELMETRAListViewKeyUp
        {
            add { Events.AddHandler(_eventKeyPELMETRAListViewKeyUp, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAListViewKeyUp, value); }
        }
        protected bool IsHookedPELMETRAListViewKeyUp()
        {
            return (Events[_eventKeyPELMETRAListViewKeyUp] != null);
        }

        private void RaisePELMETRAListViewKeyUp(object ySender, PELMETRAListViewKeyEventArgs yArgs)
        {
            PELMETRAListViewKeyEventHandler lHandler = Events[_eventKeyPELMETRAListViewKeyUp] as PELMETRAListViewKeyEventHandler;
            if (lHandler != null)
                lHandler(ySender, yArgs);
        }

        /// <summary>
        /// Takes HandledEventArgs so a handler can mark the style change as handled; this class
        /// only passes the args through.
        /// </summary>
        [Category("PELMETRAListControl")]
        public event HandledEventHandler PELMETRAHandleListStyleChanged
        {
            add { Events.AddHandler(_eventKeyPELMETRAHandleListStyleChanged, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAHandleListStyleChanged, value); }
        }
        protected bool IsHookedPELMETRAHandleListStyleChanged()
        {
            return (Events[_eventKeyPELMETRAHandleListStyleChanged] != null);
        }

        private void RaisePELMETRAHandleListStyleChanged(object ySender, HandledEventArgs yArgs)
        {
            HandledEventHandler lHandler = Events[_eventKeyPELMETRAHandleListStyleChanged] as HandledEventHandler;
            if (lHandler != null)
                lHandler(ySender, yArgs);
        }

        /// <summary>
        /// Returns the default writers unchanged; overrides can filter or extend the list of export
        /// writers offered for this list.
        /// </summary>
        public virtual IReadOnlyList<PELMETRAListControlExportTabelleWriterBase> PELMETRAProvideExportTabelleWriters(IReadOnlyList<PELMETRAListControlExportTabelleWriterBase> yDefaultWriters)
        {
            return yDefaultWriters;
        }

        /// <summary>
        /// Forwarded from the list view when it asks for its list to be cleared.
        /// </summary>
        [Category("PELMETRAListControl")]
        public event PELMETRAListViewClearListEventHandler PELMETRAHandleClearList
        {
            add { Events.AddHandler(_eventKeyPELMETRAHandleClearList, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAHandleClearList, value); }
        }
        protected bool IsHookedPELMETRAHandleClearList()
        {
            return (Events[_eventKeyPELMETRAHandleClearList] != null);
        }

        private void RaisePELMETRAHandleClearList(object ySender, PELMETRAListViewClearListEventArgs yArgs)
        {
            PELMETRAListViewClearListEventHandler lHandler = Events[_eventKeyPELMETRAHandleClearList] as PELMETRAListViewClearListEventHandler;
            if (lHandler != null)
                lHandler(ySender, yArgs);
        }

		/// <summary>
		/// First of three delete events: a handler can set Cancel here to stop the delete before
		/// any warning dialog is shown.
		/// </summary>
		[Category("PELMETRAListControl")]
        public event PELMETRAListViewSelectedItemsEventHandler PELMETRAListViewBeforeDeleteSelectedItems
        {
            add { Events.AddHandler(_eventKeyPELMETRAListViewBeforeDeleteSelectedItems, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAListViewBeforeDeleteSelectedItems, value); }
        }
        protected bool IsHookedPELMETRAListViewBeforeDeleteSelectedItems()
        {
            return (Events[_eventKeyPELMETRAListViewBeforeDeleteSelectedItems] != null);
        }

        private void RaisePELMETRAListViewBeforeDeleteSelectedItems(object ySender, PELMETRAListViewSelectedItemsEventArgs yArgs)
        {
            PELMETRAListViewSelectedItemsEventHandler lHandler = Events[_eventKeyPELMETRAListViewBeforeDeleteSelectedItems] as PELMETRAListViewSelectedItemsEventHandler;
            if (lHandler != null)
                lHandler(ySender, yArgs);
        }

        /// <summary>
        /// Main delete event, raised after the warnings; if a handler sets Cancel on it,
        /// PELMETRADeleteSelectedItems goes on to raise the after event.
        /// </summary>
        [Category("PELMETRAListControl")]
        public event PELMETRAListViewSelectedItemsEventHandler PELMETRAListViewDeleteSelectedItems
        {
            add { Events.AddHandler(_eventKeyPELMETRAListViewDeleteSelectedItems, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAListViewDeleteSelectedItems, value); }
        }
        protected bool IsHookedPELMETRAListViewDeleteSelectedItems()
        {
            return (Events[_eventKeyPELMETRAListViewDeleteSelectedItems] != null);
        }

        private void RaisePELMETRAListViewDeleteSelectedItems(object ySender, PELMETRAListViewSelectedItemsEventArgs yArgs)
        {
            PELMETRAListViewSelectedItemsEventHandler lHandler = Events[_eventKeyPELMETRAListViewDeleteSelectedItems] as PELMETRAListViewSelectedItemsEventHandler;
            if (lHandler != null)
                lHandler(ySender, yArgs);
        }

        /// <summary>
        /// Raised only from PELMETRADeleteSelectedItems, and only when the main delete event came
        /// back with Cancel set.
        /// </summary>
        [Category("PELMETRAListControl")]
        public event PELMETRAListViewSelectedItemsEventHandler PELMETRAListViewAfterDeleteSelectedItems
        {
            add { Events.AddHandler(_eventKeyPELMETRAListViewAfterDeleteSelectedItems, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAListViewAfterDeleteSelectedItems, value); }
        }
        protected bool IsHookedPELMETRAListViewAfterDeleteSelectedItems()
        {
            return (Events[_eventKeyPELMETRAListViewAfterDeleteSelectedItems] != null);
        }

        private void RaisePELMETRAListViewAfterDeleteSelectedItems(object ySender, PELMETRAListViewSelectedItemsEventArgs yArgs)
        {
            PELMETRAListViewSelectedItemsEventHandler lHandler = Events[_eventKeyPELMETRAListViewAfterDeleteSelectedItems] as PELMETRAListViewSelectedItemsEventHandler;
            if (lHandler != null)
                lHandler(ySender, yArgs);
        }

		/// <summary>
		/// Forwarded from the list view whenever items change check state, which includes the Space
		/// toggles in ListView_KeyUp.
		/// </summary>
		[Category("PELMETRAListControl")]
		public event PELMETRAListViewItemsEventHandler PELMETRAListViewItemsCheckStateChanged
		{
			add { Events.AddHandler(_eventKeyPELMETRAListViewItemsCheckStateChanged, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAListViewItemsCheckStateChanged, value); }
		}
		protected bool IsHookedPELMETRAListViewItemsCheckStateChanged()
		{
			return (Events[_eventKeyPELMETRAListViewItemsCheckStateChanged] != null);
		}

		private void RaisePELMETRAListViewItemsCheckStateChanged(object ySender, PELMETRAListViewItemsEventArgs yArgs)
		{
			PELMETRAListViewItemsEventHandler lHandler = Events[_eventKeyPELMETRAListViewItemsCheckStateChanged] as PELMETRAListViewItemsEventHandler;
			if (lHandler != null)
				lHandler(ySender, yArgs);
		}

        /// <summary>
        /// Raised for Enter, double click and the OPEN, EDIT and PROPERTIES menu items; the
        /// operation type in the args tells Open, SingleSelect and OpenProperties apart.
        /// </summary>
        [Category("PELMETRAListControl")]
        public event PELMETRAListViewSelectedItemsEventHandler PELMETRAListViewOpenSelectedItems
        {
            add { Events.AddHandler(_eventKeyPELMETRAListViewOpenSelectedItems, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAListViewOpenSelectedItems, value); }
        }
        protected bool IsHookedPELMETRAListViewOpenSelectedItems()
        {
            return (Events[_eventKeyPELMETRAListViewOpenSelectedItems] != null);
        }

        private void RaisePELMETRAListViewOpenSelectedItems(object ySender, PELMETRAListViewSelectedItemsEventArgs yArgs)
        {
            PELMETRAListViewSelectedItemsEventHandler lHandler = Events[_eventKeyPELMETRAListViewOpenSelectedItems] as PELMETRAListViewSelectedItemsEventHandler;
            if (lHandler != null)
                lHandler(ySender, yArgs);
        }

        /// <summary>
        /// Raised for each selection change, before the preview timer is restarted or the preview
        /// is shown immediately.
        /// </summary>
        [Category("PELMETRAListControl")]
        public event EventHandler PELMETRAListViewSelectedIndexChanged
        {
            add { Events.AddHandler(_eventKeyPELMETRAListViewSelectedIndexChanged, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAListViewSelectedIndexChanged, value); }
        }
        protected bool IsHookedPELMETRAListViewSelectedIndexChanged()
        {
            return (Events[_eventKeyPELMETRAListViewSelectedIndexChanged] != null);
        }

        private void RaisePELMETRAListViewSelectedIndexChanged(object ySender, EventArgs yArgs)
        {
            EventHandler lHandler = Events[_eventKeyPELMETRAListViewSelectedIndexChanged] as EventHandler;
            if (lHandler != null)
                lHandler(ySender, yArgs);
        }

        [Category("PELMETRAListControl")]
        public event PELMETRAListViewSelectedItemsEventHandler PELMETRAListViewItemsSelected
        {
            add { Events.AddHandler(_eventKeyPELMETRAListViewItemsSelected, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAListViewItemsSelected, value); }
        }
        protected bool IsHookedPELMETRAListViewItemsSelected()
        {
            return (Events[_eventKeyPELMETRAListViewItemsSelected] != null);
        }

        private void RaisePELMETRAListViewItemsSelected(object ySender, PELMETRAListViewSelectedItemsEventArgs yArgs)
        {
            PELMETRAListViewSelectedItemsEventHandler lHandler = Events[_eventKeyPELMETRAListViewItemsSelected] as PELMETRAListViewSelectedItemsEventHandler;
            if (lHandler != null)
                lHandler(ySender, yArgs);
        }

        [Category("PELMETRAListControl")]
        public event EventHandler PELMETRAListViewItemsUnSelected
        {
            add { Events.AddHandler(_eventKeyPELMETRAListViewItemsUnSelected, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAListViewItemsUnSelected, value); }
        }
        protected bool IsHookedPELMETRAListViewItemsUnSelected()
        {
            return (Events[_eventKeyPELMETRAListViewItemsUnSelected] != null);
        }

        private void RaisePELMETRAListViewItemsUnSelected(object ySender, EventArgs yArgs)
        {
            EventHandler lHandler = Events[_eventKeyPELMETRAListViewItemsUnSelected] as EventHandler;
            if (lHandler != null)
                lHandler(ySender, yArgs);
        }

		[Category("PELMETRAListControl")]
        public event PELMETRAListViewClickEventHandler PELMETRAListViewMouseClick
        {
            add { Events.AddHandler(_eventKeyPELMETRAListViewMouseClick, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAListViewMouseClick, value); }
        }
        protected bool IsHookedPELMETRAListViewMouseClick()
        {
            return (Events[_eventKeyPELMETRAListViewMouseClick] != null);
        }

        private void RaisePELMETRAListViewMouseClick(object ySender, PELMETRAListViewClickEventArgs yArgs)
        {
            PELMETRAListViewClickEventHandler lHandler = Events[_eventKeyPELMETRAListViewMouseClick] as PELMETRAListViewClickEventHandler;
            if (lHandler != null)
                lHandler(ySender, yArgs);
        }

		/// <summary>
		/// Raised before the configured double-click behaviour runs; a handler that sets Handled
		/// suppresses that behaviour entirely.
		/// </summary>
		[Category("PELMETRAListControl")]
        public event PELMETRAListViewClickEventHandler PELMETRAListViewMouseDoubleClick
        {
            add { Events.AddHandler(_eventKeyPELMETRAListViewMouseDoubleClick, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAListViewMouseDoubleClick, value); }
        }
        protected bool IsHookedPELMETRAListViewMouseDoubleClick()
        {
            return (Events[_eventKeyPELMETRAListViewMouseDoubleClick] != null);
        }

        private void RaisePELMETRAListViewMouseDoubleClick(object ySender, PELMETRAListViewClickEventArgs yArgs)
        {
            PELMETRAListViewClickEventHandler lHandler = Events[_eventKeyPELMETRAListViewMouseDoubleClick] as PELMETRAListViewClickEventHandler;
            if (lHandler != null)
                lHandler(ySender, yArgs);
        }

		/// <summary>
		/// Clicks on a checkbox column are forwarded here separately from ordinary mouse clicks;
		/// the image-column event below works the same way.
		/// </summary>
		[Category("PELMETRAListControl")]
        public event PELMETRAListViewClickEventHandler PELMETRAListViewCheckBoxColumnClick
        {
			add { Events.AddHandler(_eventKeyPELMETRAListViewCheckBoxColumnClick, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAListViewCheckBoxColumnClick, value); }
        }
        protected bool IsHookedPELMETRAListViewCheckBoxColumnClick()
        {
			return (Events[_eventKeyPELMETRAListViewCheckBoxColumnClick] != null);
        }

		private void RaisePELMETRAListViewCheckBoxColumnClick(object ySender, PELMETRAListViewClickEventArgs yArgs)
        {
			PELMETRAListViewClickEventHandler lHandler = Events[_eventKeyPELMETRAListViewCheckBoxColumnClick] as PELMETRAListViewClickEventHandler;
            if (lHandler != null)
                lHandler(ySender, yArgs);
        }

		[Category("PELMETRAListControl")]
		public event PELMETRAListViewClickEventHandler PELMETRAListViewImageColumnClick
		{
			add { Events.AddHandler(_eventKeyPELMETRAListViewImageColumnClick, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAListViewImageColumnClick, value); }
		}
		protected bool IsHookedPELMETRAListViewImageColumnClick()
		{
			return (Events[_eventKeyPELMETRAListViewImageColumnClick] != null);
		}

		private void RaisePELMETRAListViewImageColumnClick(object ySender, PELMETRAListViewClickEventArgs yArgs)
		{
			PELMETRAListViewClickEventHandler lHandler = Events[_eventKeyPELMETRAListViewImageColumnClick] as PELMETRAListViewClickEventHandler;
			if (lHandler != null)
				lHandler(ySender, yArgs);
		}


        /// <summary>
        /// InitializeComponent always runs, the rest only in run mode, so design mode never creates
        /// menus or hooks forms. Each menu comes from a virtual factory and is registered with the
        /// context menu controller in header, simple, list order. During construction the control
        /// is normally not yet parented, so the parent-form hook is tried again from
        /// OnHandleCreated.
        /// </summary>
        public PELMETRAListControl()
        {
            InitializeComponent();
            if (CALNETECRunMode.Active)
            {
                ListView.SmallImageList = PELMETRAImageListStatifier.PELMETRANativeImageList;
                _headerContextMenu = OnPELMETRACreateHeaderContextMenu();
                AddPELMETRAContextMenuToController(_headerContextMenu);
                _simpleListContextMenu = OnPELMETRACreateSimpleListContextMenu();
                AddPELMETRAContextMenuToController(_simpleListContextMenu);
                _listContextMenu = OnPELMETRACreateListContextMenu();
                AddPELMETRAContextMenuToController(_listContextMenu);
                LinkToParentFormLoad_ForSizeApplied();
            }
        }

        /// <summary>
        /// Lets code holding only the provider interface reach this control.
        /// </summary>
        PELMETRAListControl IE2KListControlProvider.ListControl
        {
            get { return this; }
        }

        /// <summary>
        /// Fresh per instance; GUI events whose ChannelID equals it are treated as addressed to
        /// this control in InternRaiseOnE2KGUIEventOccurred.
        /// </summary>
        private Guid _instanceID = Guid.NewGuid();
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Guid InstanceID { get { return _instanceID; } }

		Guid IIDTaintedObject.ID
		{
			get { return _instanceID; }
		}

        /// <summary>
        /// Called when a fetch starts: the sort is cleared and sorting disabled so rows added
        /// during the fetch are not sorted, and the cursor shows background work; the end signal
        /// below restores both.
        /// </summary>
        protected override void OnPELMETRASignalStartFetchListSpecific()
        {
			ListView.PELMETRAClearSort();
			ListView.AllowSort = false;
			ListView.Cursor = Cursors.AppStarting;

        }
        /// <summary>
        /// Reapplies zebra lines once the rows have changed, re-enables sorting and resets the
        /// cursor.
        /// </summary>
        protected override void OnPELMETRASignalEndFetchListSpecific()
        {
			ListView.PELMETRAShowZebraLinesIfDefined();
			ListView.AllowSort = true;
			ListView.Cursor = Cursors.Default;
           
        }
        /// <summary>
        /// With ResortInRefreshList set, sorting is re-enabled and the last sort reapplied after a
        /// refresh; tree lists then restore each item's expanded state.
        /// </summary>
        protected override void OnPELMETRARefreshListListViewSpecfic(string yReason, PELMETRAListViewRefreshListEventArgs e)
        {
			if (PELMETRAConfig.ResortInRefreshList == true)
			{
				ListView.AllowSort = true;
				PELMETRAReSortList();
            }

			PELMETRAShowAllItemsExpandedState();
		}
        /// <summary>
        /// Runs when the list view is loaded. A context menu is assigned only if none was set
        /// before, so one assigned earlier is kept. The simple menu's items are copied into the
        /// side tool strip, and column headers are applied and their settings registered before
        /// events are linked. Settings restore and menu availability run here only when a parent
        /// form already exists; otherwise ParentForm_Load does them later.
        /// </summary>
        protected override void OnPELMETRALoadListViewSpecific()
        {
			if (ListView.ContextMenuStrip == null)
			{
				if (PELMETRAConfig.ContextMenuStyle == PELMETRAListControlMenuStyle.Simple)
					ListView.ContextMenuStrip = _simpleListContextMenu;
				else
					ListView.ContextMenuStrip = _listContextMenu;
			}


			if (_simpleListContextMenu != null)
			{
				toolStrip.PELMETRAImportFromContextMenu(_simpleListContextMenu);
			}

			if (ListView != null)
			{
				ListView.PELMETRAColumnHeaders.PELMETRAApplyToListView();
				PELMETRASettings.ColumnHeaders.RegisterSettings();
				ListView.Dock = DockStyle.Fill;
				LinkListViewEvents();
				ListView.HideSelection = false;
				ListView.ExpandOnDoubleClick = PELMETRAConfig.ExpandOnDoubleClick;
				ListView.SelectOnCheckboxClick = PELMETRAConfig.SelectOnCheckboxClick;
			}

            // Example: a control left at Undefined style becomes a plain ListView; an explicit
            // CheckedListView or TreeListView is kept.
            if (ListStyle == PELMETRAListViewStyle.Undefined && ListView != null)
                ListStyle = PELMETRAListViewStyle.ListView;


			// Registers the list view with the configured drag-drop handler and applies its
			// highlight before LinkDragDropHandler hooks the drag events.
			PELMETRADragDropHandler.PELMETRAAddControl(ListView, PELMETRAConfig.DragDropHandler);
			PELMETRAConfig.DragDropHandler.Highlight.ApplyToPELMETRAListView(ListView);

			LinkDragDropHandler();

            if (ParentForm != null)
            {
				OnE2KXAbleMenuItems(new PELMETRAMenuItemEventArgs(false));
				toolStrip.PELMETRACheckSeparatorVisiblity();
				PELMETRAEnsureSettingsManagerRestoreSettings();
			}
		}


        /// <summary>
        /// Items are cast to PELMETRAListViewItem lazily; an item of another type throws
        /// InvalidCastException when PELMETRABulkAddItems enumerates it.
        /// </summary>
        protected override void OnBulkAddItemsBase<T>(IEnumerable<T> yItems)
        {
            PELMETRABulkAddItems(yItems.Cast<PELMETRAListViewItem>());
        }


		/// <summary>
		/// Forced resize replays the normal resize logic with empty args and then repaints the
		/// filter panel.
		/// </summary>
		void IE2KForcedResizeAwareControl.DoReSize()
		{
			OnResize(EventArgs.Empty);
			panelListFilter.Refresh();
		}

		Control.ControlCollection IE2KForcedResizeAwareControl.Controls
		{
			get { return base.Controls; }
		}

        /// <summary>
        /// Exposes the list view created in InitializeComponent to the base class through its
        /// interface.
        /// </summary>
        protected internal override IE2KListViewBase IListView
        {
            get { return listView; }
        }





		/// <summary>
		/// Outside run mode the setter does nothing, so ReadOnly stays false in design mode. In run
		/// mode the list view always receives the value, but menu availability and ReadOnlyChanged
		/// are refreshed only on a real change; setting true twice raises once.
		/// </summary>
		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                if (CALNETECRunMode.Active)
                {
                    bool lChanged = _readOnly != value;
                    _readOnly = value;
                    ListView.ReadOnly = value;
                    if (lChanged)
                    {
                        OnE2KXAbleMenuItems(PELMETRAMenuItemEventArgs.Empty);
                        OnReadOnlyChanged(EventArgs.Empty);
                    }
                }
            }
        }
        protected virtual void OnReadOnlyChanged(EventArgs e)
        {
            RaiseReadOnlyChanged(this, e);
        }

        /// <summary>
        /// True while Load and FormClosed handlers are attached to _registeredParentForm; it
        /// prevents attaching twice when both the constructor and OnHandleCreated try.
        /// </summary>
        private bool _isParentFormLoadTrapped = false;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsParentFormLoadTrapped { get { return _isParentFormLoadTrapped; } }

		/// <summary>
		/// Becomes true the first time PELMETRAEnsureSettingsManagerRestoreSettings runs and is
		/// never reset, so settings are restored at most once per control.
		/// </summary>
		private bool _isParentFormLoadPerformed = false;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsParentFormLoadPerformed { get { return _isParentFormLoadPerformed; } }

		/// <summary>
		/// Set after the settings manager restored settings inside
		/// PELMETRAEnsureSettingsManagerRestoreSettings.
		/// </summary>
		private bool _isSettingsApplied = false;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsSettingsApplied { get { return _isSettingsApplied; } }

		/// <summary>
		/// Set on the first refresh request forwarded from the list view and never cleared.
		/// </summary>
		private bool _isHandleRefreshListPerformedOnce = false;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool isHandleRefreshListPerformedOnce { get { return _isHandleRefreshListPerformedOnce; } }


		/// <summary>
		/// Kept in step with the list view's own flag by the IsDiagnosticList setter.
		/// </summary>
		private bool _isDiagnosticList = false;

		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAListView ListView
        {
            get { return listView; }
        }
        /// <summary>
        /// Stays null until StateImageListJIT is first read.
        /// </summary>
        ImageList stateImageList = null;
		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ImageList StateImageListJIT
        {
            // Creates the state image list on first use, adds it to _components and attaches it to
            // the list view; later reads return the same list. Dispose detaches it again.
            get 
            {
                if (stateImageList == null)
                {
                    stateImageList = new ImageList(_components);
                    ListView.StateImageList = stateImageList;
                }
                return stateImageList; 
            }
        }

		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAListControlListContextMenu PELMETRAListContextMenu
        {
            get { return _listContextMenu; }
        }

		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAContextMenuSimpleList PELMETRASimpleListContextMenu
        {
            get { return _simpleListContextMenu; }
        }

		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAListControlHeaderContextMenu PELMETRAHeaderContextMenu
        {
            get { return _headerContextMenu; }
        }

        /// <summary>
        /// Picks the menu matching the current style: Simple yields the simple menu, Standard and
        /// None yield the list menu. The Can checks and the Delete and Enter handling all go
        /// through this property.
        /// </summary>
        internal IE2KListControlContextMenu PELMETRAListContextMenuBase
        {
            get
            {
                if (PELMETRAConfig.ContextMenuStyle == PELMETRAListControlMenuStyle.Simple)
                    return _simpleListContextMenu;
                else
                    return _listContextMenu;
            }
        }

		/// <summary>
		/// The side tool strip from InitializeComponent starts hidden; ShowToolStripVisibility
		/// shows it only in Simple style.
		/// </summary>
		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAToolStrip PELMETRASimpleListMenuToolStrip
        {
            get { return toolStrip; }
        }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsDiagnosticList
		{
			get { return _isDiagnosticList; }
			set
			{
				_isDiagnosticList = value;
                listView.IsDiagnosticList = value;
			}
		}

        /// <summary>
        /// The designer container is released only when disposing is true; the remaining steps run
        /// in both cases. The lazy state image list is detached, an open search dialog closed,
        /// list-view events and parent-form handlers unlinked, and only then the base dispose runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                if (components != null)
                    components.Dispose();

            if (stateImageList != null)
            {
				ListView.StateImageList = null;
                stateImageList = null;
            }

            if (formSearchText != null)
            {
                formSearchText.Close();
                formSearchText = null;
            }


			if (ListView != null)
				UnLinkListViewEvents();

			UnlinkFromParentForm();
		
            base.Dispose(disposing);
        }

		/// <summary>
		/// The form whose Load and FormClosed events were hooked; it is kept separately because
		/// ParentForm may change or be null by the time the handlers are removed.
		/// </summary>
		private Form _registeredParentForm = null;
        /// <summary>
        /// Hooks the parent form at most once: nothing happens while ParentForm is null or a form
        /// is already hooked. Load later restores settings, FormClosed only unhooks. Exceptions are
        /// logged rather than thrown, since this runs from the constructor and OnHandleCreated.
        /// </summary>
        private void LinkToParentFormLoad_ForSizeApplied()
        {
			try
			{
				if (ParentForm != null && !_isParentFormLoadTrapped)
				{
					_registeredParentForm = ParentForm;
					_registeredParentForm.Load += new EventHandler(ParentForm_Load);
                    // Um auf Ressourcenlecks in der Parent-Form aufmerksam zu werden.
					_registeredParentForm.FormClosed += new FormClosedEventHandler(ParentForm_FormClosed);
					
                    _isParentFormLoadTrapped = true;
                    E2KGUIManager.DebugLog.AddIfActive("PELMETRAListControls", "LINKTO_PARENTFORM_LOAD PELMETRAListControl : {0} in {1}", Name, ParentForm.Name);
				}
			}
			catch (Exception ex)
			{
                DebugLogE.WriteLine(new ExceptionInfo(ex));
			}
		}
		/// <summary>
		/// Runs once: restores settings unless the list view load already did, recalculates menu
		/// availability, checks the tool strip separators, then unhooks both form events.
		/// </summary>
		private void ParentForm_Load(object sender, EventArgs e)
        {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRAListControls", "PARENTFORM_LOAD PELMETRAListControl : {0} in {1}", Name, ParentForm.Name);
			PELMETRAEnsureSettingsManagerRestoreSettings();
			OnE2KXAbleMenuItems(new PELMETRAMenuItemEventArgs(false));
			toolStrip.PELMETRACheckSeparatorVisiblity();
			UnlinkFromParentForm();
		}
		private void ParentForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			UnlinkFromParentForm();
		}
		/// <summary>
		/// Removal uses new delegates for the same methods on this instance, which match the ones
		/// added. _registeredParentForm is cleared even when nothing was hooked or an exception was
		/// logged.
		/// </summary>
		private void UnlinkFromParentForm()
		{
			try
			{
				if (_isParentFormLoadTrapped && _registeredParentForm != null)
				{
					_registeredParentForm.Load -= new EventHandler(ParentForm_Load);
                    _registeredParentForm.FormClosed -= new FormClosedEventHandler(ParentForm_FormClosed);
					_isParentFormLoadTrapped = false;
                    E2KGUIManager.DebugLog.AddIfActive("PELMETRAListControls", "UNLINKFROM_PARENTFORM_LOAD PELMETRAListControl : {0} in {1}", Name, _registeredParentForm.Name);
				}
			}
			catch (Exception ex)
			{
                DebugLogE.WriteLine(new ExceptionInfo(ex));
			}
			_registeredParentForm = null;
		}

		/// <summary>
		/// Two flags make settings restore and the gridline, zebra and details display happen once.
		/// Default settings are ensured and the info node scope and path set before RestoreSettings
		/// reads them, and the display methods then read the restored values. A second call only
		/// keeps the performed flag true.
		/// </summary>
		public void PELMETRAEnsureSettingsManagerRestoreSettings()
        {
            if (!_isParentFormLoadPerformed)
            {
                if (!_isSettingsApplied)
                {
                    PELMETRASettings.Preview.EnsureGUIManagerDefaultSettings(this);
                    PELMETRASettings.SetInfoNodeScopeAndPath(PELMETRASettingsInfoScopeType, PELMETRASettingsObjectKeyName);
                    PELMETRASettingsManagerRestoreSettings();
                    _isSettingsApplied = true;

                    PELMETRAShowGridlines();
                    PELMETRAShowZebraLines();
                    PELMETRAShowDetailsPanel();
                }
                _isParentFormLoadPerformed = true;
            }
        }

		/// <summary>
		/// Retries the parent-form hook once a window handle exists, by which time the control is
		/// usually parented; design mode skips it.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			if (!CALNETECRunMode.Active)
				return;
            E2KGUIManager.DebugLog.AddIfActive("PELMETRAListControls", "ONHANDLECREATED PELMETRAListControl : {0} in {1}", Name, ParentForm?.Name ?? "Parent noch null");
			LinkToParentFormLoad_ForSizeApplied();
		}

		/// <summary>
		/// Virtual factories let derived controls supply their own menu types; each receives this
		/// control and the shared component container.
		/// </summary>
		protected virtual PELMETRAListControlListContextMenu OnPELMETRACreateListContextMenu()
        {
            return new PELMETRAListControlListContextMenu(this, _components);
        }

        protected virtual PELMETRAContextMenuSimpleList OnPELMETRACreateSimpleListContextMenu()
        {
            return new PELMETRAContextMenuSimpleList(this, _components);
        }

        protected virtual PELMETRAListControlHeaderContextMenu OnPELMETRACreateHeaderContextMenu()
        {
            return new PELMETRAListControlHeaderContextMenu(this, _components);
        }

		/// <summary>
		/// Subscribes to every list-view event this control forwards plus the static GUI event
		/// manager. OnUnLinkListViewEvents must mirror this list exactly, or a remaining handler
		/// keeps this control reachable from the list view or the manager after dispose.
		/// </summary>
		protected override void OnLinkListViewEvents()
        {
            ListView.KeyDown += new KeyEventHandler(ListView_KeyDown);
            ListView.KeyUp += new KeyEventHandler(ListView_KeyUp);
            ListView.MouseMove += new MouseEventHandler(ListView_MouseMove);
			ListView.MouseDown += new MouseEventHandler(ListView_MouseDown);
			ListView.MouseUp += new MouseEventHandler(ListView_MouseUp);
            ListView.GotFocus += new EventHandler(ListView_GotFocus);
            ListView.LostFocus += new EventHandler(ListView_LostFocus);
            ListView.PELMETRAHandleListStyleChanged += new HandledEventHandler(ListView_PELMETRAHandleListStyleChanged);
            ListView.PELMETRAHandleClearList += new PELMETRAListViewClearListEventHandler(ListView_PELMETRAHandleClearList);
            ListView.PELMETRAHandleRefreshList += new PELMETRAListViewRefreshListEventHandler(ListView_PELMETRAHandleRefreshList);
            ListView.PELMETRAListViewItemsCheckStateChanged += new PELMETRAListViewItemsEventHandler(ListView_PELMETRAListViewItemsCheckStateChanged);
            ListView.PELMETRAListViewItemsSelected += new PELMETRAListViewSelectedItemsEventHandler(ListView_PELMETRAListViewItemsSelected);
            ListView.PELMETRAListViewItemsUnSelected += new EventHandler(ListView_PELMETRAListViewItemsUnSelected);
            ListView.PELMETRAListViewMouseClick += new PELMETRAListViewClickEventHandler(ListView_PELMETRAListViewMouseClick);
            ListView.PELMETRAListViewMouseDoubleClick += new PELMETRAListViewClickEventHandler(ListView_PELMETRAListViewMouseDoubleClick);
            ListView.PELMETRAListViewSelectedIndexChanged += new EventHandler(ListView_PELMETRAListViewSelectedIndexChanged);
            ListView.PELMETRAColumnHeadersInteractiveChanged += new EventHandler(ListView_PELMETRAColumnHeadersInteractiveChanged);
			ListView.PELMETRAListViewCheckBoxColumnClick += new PELMETRAListViewClickEventHandler(ListView_PELMETRAListViewCheckBoxColumnClick);
			ListView.PELMETRAListViewImageColumnClick += new PELMETRAListViewClickEventHandler(ListView_PELMETRAListViewImageColumnClick);
            ListView.PELMETRAColumHeaderSortChanged += new PELMETRAListViewColumnEventHandler(ListView_PELMETRAColumHeaderSortChanged);
            ListView.PELMETRAListCountChanged +=new PELMETRAIntSelectedEventHandler(ListView_PELMETRAListCountChanged);
            ListView.PELMETRAAfterSetAllItemsCheckState += new EventHandler(ListView_PELMETRAAfterSetAllItemsCheckState);

            listView.PELMETRABeforeRefreshItem += new PELMETRAListViewItemEventHandler(listView_PELMETRABeforeRefreshItem);
            listView.PELMETRAAfterRefreshItem += new PELMETRAListViewItemEventHandler(listView_PELMETRAAfterRefreshItem);
            listView.PELMETRAListViewItemExpandedChanged += new PELMETRAListViewItemEventHandler(listView_PELMETRAListViewItemExpandedChanged);

            ListView.DrawColumnHeader += new DrawListViewColumnHeaderEventHandler(ListView_DrawColumnHeader);
            ListView.PELMETRAColumnHeaderMouseOver += new ColumnClickEventHandler(ListView_PELMETRAColumnHeaderMouseOver);
            E2KGUIManager.Events.GUIEventOccurred += new E2KGUIEventHandler(E2KGUIEventsManager_GUIEventOccurred);
        }

        /// <summary>
        /// Mirrors OnLinkListViewEvents; each removal matches because the new delegate has the same
        /// method and target as the one added.
        /// </summary>
        protected override void OnUnLinkListViewEvents()
        {
            ListView.KeyDown -= new KeyEventHandler(ListView_KeyDown);
            ListView.KeyUp -= new KeyEventHandler(ListView_KeyUp);
            ListView.MouseMove -= new MouseEventHandler(ListView_MouseMove);
			ListView.MouseDown -= new MouseEventHandler(ListView_MouseDown);
			ListView.MouseUp -= new MouseEventHandler(ListView_MouseUp);
            ListView.GotFocus -= new EventHandler(ListView_GotFocus);
            ListView.LostFocus -= new EventHandler(ListView_LostFocus);
            ListView.PELMETRAHandleListStyleChanged -= new HandledEventHandler(ListView_PELMETRAHandleListStyleChanged);
			ListView.PELMETRAHandleClearList -= new PELMETRAListViewClearListEventHandler(ListView_PELMETRAHandleClearList);
            ListView.PELMETRAHandleRefreshList -= new PELMETRAListViewRefreshListEventHandler(ListView_PELMETRAHandleRefreshList);

            ListView.PELMETRAListViewItemsCheckStateChanged -= new PELMETRAListViewItemsEventHandler(ListView_PELMETRAListViewItemsCheckStateChanged);
            ListView.PELMETRAListViewItemsSelected -= new PELMETRAListViewSelectedItemsEventHandler(ListView_PELMETRAListViewItemsSelected);
            ListView.PELMETRAListViewItemsUnSelected -= new EventHandler(ListView_PELMETRAListViewItemsUnSelected);
            ListView.PELMETRAListViewMouseClick -= new PELMETRAListViewClickEventHandler(ListView_PELMETRAListViewMouseClick);
            ListView.PELMETRAListViewMouseDoubleClick -= new PELMETRAListViewClickEventHandler(ListView_PELMETRAListViewMouseDoubleClick);
            ListView.PELMETRAListViewSelectedIndexChanged -= new EventHandler(ListView_PELMETRAListViewSelectedIndexChanged);
            ListView.PELMETRAColumnHeadersInteractiveChanged -= new EventHandler(ListView_PELMETRAColumnHeadersInteractiveChanged);
			ListView.PELMETRAListViewCheckBoxColumnClick -= new PELMETRAListViewClickEventHandler(ListView_PELMETRAListViewCheckBoxColumnClick);
			ListView.PELMETRAListViewImageColumnClick -= new PELMETRAListViewClickEventHandler(ListView_PELMETRAListViewImageColumnClick);
            ListView.PELMETRAColumHeaderSortChanged -= new PELMETRAListViewColumnEventHandler(ListView_PELMETRAColumHeaderSortChanged);
            ListView.PELMETRAListCountChanged -= new PELMETRAIntSelectedEventHandler(ListView_PELMETRAListCountChanged);
            ListView.PELMETRAAfterSetAllItemsCheckState -= new EventHandler(ListView_PELMETRAAfterSetAllItemsCheckState);

            listView.PELMETRABeforeRefreshItem -= new PELMETRAListViewItemEventHandler(listView_PELMETRABeforeRefreshItem);
            listView.PELMETRAAfterRefreshItem -= new PELMETRAListViewItemEventHandler(listView_PELMETRAAfterRefreshItem);
            listView.PELMETRAListViewItemExpandedChanged -= new PELMETRAListViewItemEventHandler(listView_PELMETRAListViewItemExpandedChanged);
            
            ListView.DrawColumnHeader -= new DrawListViewColumnHeaderEventHandler(ListView_DrawColumnHeader);
            ListView.PELMETRAColumnHeaderMouseOver -= new ColumnClickEventHandler(ListView_PELMETRAColumnHeaderMouseOver);
            E2KGUIManager.Events.GUIEventOccurred -= new E2KGUIEventHandler(E2KGUIEventsManager_GUIEventOccurred);
        }



        /// <summary>
        /// Focus changes are only logged, and only when LogListEvents is on.
        /// </summary>
        private void ListView_LostFocus(object sender, EventArgs e)
        {
            if (PELMETRAConfig.LogListEvents)
                E2KGUIManager.DebugLog.AddIfActive("PELMETRAListControls", "ListView_LostFocus: {0}", Name);
        }
        private void ListView_GotFocus(object sender, EventArgs e)
        {
            if (PELMETRAConfig.LogListEvents)
                E2KGUIManager.DebugLog.AddIfActive("PELMETRAListControls", "ListView_GotFocus: {0}", Name);
        }
        private void listView_PELMETRAAfterRefreshItem(object sender, PELMETRAListViewItemEventArgs e)
        {
            OnPELMETRAListViewAfterRefreshItem(e);
        }
        private void listView_PELMETRABeforeRefreshItem(object sender, PELMETRAListViewItemEventArgs e)
        {
            OnPELMETRAListViewBeforeRefreshItem(e);
        }
		private void ListView_PELMETRAAfterSetAllItemsCheckState(object sender, EventArgs e)
        {
            OnPELMETRAListViewAfterSetAllItemsCheckState();
        }
		private void listView_PELMETRAListViewItemExpandedChanged(object sender, PELMETRAListViewItemEventArgs e)
		{
			OnPELMETRAListViewItemExpandedChanged(e);
		}
        /// <summary>
        /// Re-raises the list view's count change with this control as sender.
        /// </summary>
        private void ListView_PELMETRAListCountChanged(object sender, PELMETRAIntSelectedEventArgs e)
        {
			RaisePELMETRAListCountChanged(this, e);
        }

        /// <summary>
        /// Point.Empty means no pending drag; MouseDown records the press location, and MouseUp or
        /// the end of a drag resets it.
        /// </summary>
        private Point _dragDropStartPoint = Point.Empty;

		private void ListView_MouseDown(object sender, MouseEventArgs e)
		{
			_dragDropStartPoint = e.Location;
		}

		private void ListView_MouseUp(object sender, MouseEventArgs e)
		{
			_dragDropStartPoint = Point.Empty;
		}
        /// <summary>
        /// Starts native drag and drop once the mouse moved farther than the system drag size from
        /// the press point in either axis. Example: with a 4 by 4 drag size, a press at (10,10) and
        /// a move to (15,11) gives deltaX 5 &gt; 4, so a drag starts if a row lies under (10,10).
        /// </summary>
        private void ListView_MouseMove(object sender, MouseEventArgs e)
        {
			if (PELMETRAConfig.DragDropSupport == PELMETRAListViewDragDropSupport.Native && _dragDropStartPoint != Point.Empty)
			{
				int deltaX = Math.Abs(e.X - _dragDropStartPoint.X);
				int deltaY = Math.Abs(e.Y - _dragDropStartPoint.Y);

				if ((deltaX > SystemInformation.DragSize.Width ||
					deltaY > SystemInformation.DragSize.Height))
				{
					ListViewItem lvi = ListView.GetItemAt(_dragDropStartPoint);
					if (lvi != null)
					{
						var lItems = new List<ListViewItem>();
						// With one selected row only the row under the press point is dragged;
						// otherwise all selected rows are. With no selection the list stays empty
						// and no drag starts.
						if (SelectedCount == 1)
						{
							lItems.Add(lvi);
						}
						else
						{
							lItems.AddRange(this.PELMETRAGetSelectedItems<ListViewItem>());
						}

                        if (lItems.Count > 0)
                        {
							var lArgs = new PELMETRAListViewDragDropOperationEventArgs(lItems);
							// Handlers fill DataObject and AllowedEffect in the args; when either
							// is missing no drag runs, but the ended event still fires with None.
							OnPELMETRAListViewStartDragDropOperation(lArgs);

							DragDropEffects lDestinationEffect = DragDropEffects.None;
							if (lArgs.DataObject != null && lArgs.AllowedEffect != DragDropEffects.None)
							{
								try
								{
									lDestinationEffect = ListView.DoDragDrop(lArgs.DataObject, lArgs.AllowedEffect);
								}
								finally
								{
									// Reset in finally so a later mouse move does not start a
									// second drag, even when DoDragDrop throws.
									_dragDropStartPoint = Point.Empty;
								}
							}

							OnPELMETRAListViewDragDropOperationEnded(new PELMETRADragDropResultEventArgs(lDestinationEffect));
						}
					}
				}
			}
        }
        /// <summary>
        /// Acts only while ListUIEvents is enabled. Return goes to InternHandleEnterKey here only
        /// when the KeyUp flag is set, and KeyDown skips it in that case, so Enter is handled once.
        /// Other keys are forwarded as key-up events; in a checked list with a selection, Space
        /// first toggles every selected item.
        /// </summary>
        private void ListView_KeyUp(object sender, KeyEventArgs e)
        {
			if (ListUIEvents.Enabled)
			{
				if (e.KeyData == Keys.Return)
				{
					if (PELMETRAConfig.EnterKeyHandling.HasFlag(PELMETRAListControlEnterKeyHandling.KeyUp))
						InternHandleEnterKey(sender, e);
				}
				else
				{
					if (ListStyle == PELMETRAListViewStyle.CheckedListView && SelectedCount > 0)
					{
						if (e.KeyData == Keys.Space)
						{
							foreach (PELMETRAListViewItem lItem in this.PELMETRAGetSelectedItems<PELMETRAListViewItem>())
							{
								ListView.PELMETRAToggleCheckedState(lItem);
							}
						}
					}

					PELMETRAListViewKeyEventArgs eArgs = new PELMETRAListViewKeyEventArgs(e, PELMETRAGetFirstSelectedListViewItem());
					OnPELMETRAListViewKeyUp(eArgs);
				}
            }
        }
        private void ListView_KeyDown(object sender, KeyEventArgs e)
        {
			if (ListUIEvents.Enabled)
			{
				// Return, F5 and Delete recalculate menu availability first, so the Can checks
				// below see the current state.
				if (e.KeyData == Keys.Return || e.KeyData == Keys.F5 || e.KeyData == Keys.Delete)
					OnE2KXAbleMenuItems(new PELMETRAMenuItemEventArgs(false));

				if (e.KeyData == Keys.Return)
				{
					if (!PELMETRAConfig.EnterKeyHandling.HasFlag(PELMETRAListControlEnterKeyHandling.KeyUp))
						InternHandleEnterKey(sender, e);
				}
				else if (e.KeyData == Keys.F5)
				{
					// F5 refreshes with a fixed reason string and marks the key handled.
					PELMETRARefreshList("PELMETRAListControl.KeyDown(F5)");
					e.Handled = true;
				}
				else if (e.KeyData == Keys.Delete)
				{
					// A read-only list swallows Delete without deleting.
					if (this != null && this.ReadOnly)
					{
						e.Handled = true;
                        return;
					}
					// Delete is honoured only in Standard or Simple style and when the active menu
					// allows DELETE, the same rule as the DELETE menu item.
					if ((PELMETRAConfig.ContextMenuStyle == PELMETRAListControlMenuStyle.Standard || PELMETRAConfig.ContextMenuStyle == PELMETRAListControlMenuStyle.Simple) &&
						PELMETRAListContextMenuBase.Can("DELETE"))
					{
						PELMETRADeleteSelectedItems();
						e.Handled = true;
					}
				}
				else if (e.KeyData == (Keys.F | Keys.Control))
				{
					// Ctrl+F opens the search dialog preset to the column under the mouse, which
					// may be null.
					OnSearchText(PELMETRAGetColumHeaderAtMousePosition());
					e.Handled = true;

				}
			}
        }
		/// <summary>
		/// Opens the selection when the list view shows some other context menu or the active one
		/// allows OPEN. The operation is SingleSelect when DoubleClickBehaviour is SingleSelect and
		/// Open otherwise. With no selection nothing happens and the key stays unhandled.
		/// </summary>
		private void InternHandleEnterKey(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.Return)
			{
				if (ListView.ContextMenuStrip != PELMETRAListContextMenuBase || PELMETRAListContextMenuBase.Can("OPEN"))
				{
					if (ListView.SelectedItems.Count > 0)
					{
                        PELMETRAListViewItemOperationType lItemOp = PELMETRAListViewItemOperationType.Open;
						if (PELMETRAConfig.DoubleClickBehaviour == PELMETRAListControlDoubleClickBehaviour.SingleSelect)
							lItemOp = PELMETRAListViewItemOperationType.SingleSelect;

						// The args are built at key time and captured by the delegate below, so
						// the timer path and the direct path receive the same object.
						var lItemArgsEnter = new PELMETRAListViewSelectedItemsEventArgs(lItemOp, ListView.SelectedItems.ToBasesEnumerable());

                        // With UseTimer, the open runs later through the multipurpose timer
                        // command TIMER_CMD_PERFORM_METHOD_INVOKER. The delegate is passed under
                        // the name "DELEGATE", which OnPELMETRAMultiPurposeTimerElapsed looks up.
                        if (PELMETRAConfig.EnterKeyHandling.HasFlag(PELMETRAListControlEnterKeyHandling.UseTimer))
							PELMETRAStartMultiPurposeTimer(TIMER_CMD_PERFORM_METHOD_INVOKER, PELMETRAConfig.EnterKeyTimerDelayMs, new PELMETRANameObjectPair("DELEGATE", new MethodInvoker(() => { OnPELMETRAListViewOpenSelectedItems(lItemArgsEnter); })));
                        else
                            OnPELMETRAListViewOpenSelectedItems(lItemArgsEnter);

						e.Handled = true;
					}
				}
			}
		}

        private void ListView_PELMETRAHandleListStyleChanged(object sender, HandledEventArgs e)
        {
            OnPELMETRAHandleListStyleChanged(e);
        }

        private void ListView_PELMETRAListViewMouseDoubleClick(object sender, PELMETRAListViewClickEventArgs e)
        {
            OnPELMETRAListViewMouseDoubleClick(e);
        }
        private void ListView_PELMETRAListViewMouseClick(object sender, PELMETRAListViewClickEventArgs e)
        {
            OnPELMETRAListViewMouseClick(e);
        }
		private void ListView_PELMETRAListViewImageColumnClick(object sender, PELMETRAListViewClickEventArgs e)
		{
			OnPELMETRAListViewImageColumnClick(e);
		}
		private void ListView_PELMETRAListViewCheckBoxColumnClick(object sender, PELMETRAListViewClickEventArgs e)
        {
			OnPELMETRAListViewCheckBoxColumnClick(e);
        }
        private void ListView_PELMETRAListViewItemsSelected(object sender, PELMETRAListViewSelectedItemsEventArgs e)
        {
            OnPELMETRAListViewItemsSelected(e);
        }
        private void ListView_PELMETRAListViewItemsUnSelected(object sender, EventArgs e)
        {
            OnPELMETRAListViewItemsUnSelected();
        }
        private void ListView_PELMETRAListViewItemsCheckStateChanged(object sender, PELMETRAListViewItemsEventArgs e)
        {
            OnPELMETRAListViewItemsCheckStateChanged(e);
        }
        private void ListView_PELMETRAHandleClearList(object sender, PELMETRAListViewClearListEventArgs e)
        {
            OnPELMETRAHandleClearList(e);
        }
        /// <summary>
        /// Records that at least one refresh request arrived before forwarding it.
        /// </summary>
        private void ListView_PELMETRAHandleRefreshList(object sender, PELMETRAListViewRefreshListEventArgs e)
        {
            _isHandleRefreshListPerformedOnce = true;
			OnPELMETRAHandleRefreshList(e);
        }

        /// <summary>
        /// In Simple style with a visible tool strip, menu availability is recalculated on every
        /// selection change so the tool strip follows it; otherwise only when moving up or down is
        /// possible. The preview timer is restarted on each change, so a fast run of changes shows
        /// one preview after the last; without the timer the preview is shown at once.
        /// </summary>
        private void ListView_PELMETRAListViewSelectedIndexChanged(object sender, EventArgs e)
        {
			if (PELMETRAConfig.ContextMenuStyle == PELMETRAListControlMenuStyle.Simple && PELMETRAConfig.SimpleToolstripVisible == true)
			{
				OnE2KXAbleMenuItems(PELMETRAMenuItemEventArgs.Empty);
			}
			else if (PELMETRAMovePossible())
				OnE2KXAbleMenuItems(PELMETRAMenuItemEventArgs.Empty);
            OnPELMETRAListViewSelectedIndexChanged();

			PELMETRAStopPreviewTimer();
			if (PELMETRAConfig.UsePreviewTimer)
			{
				PELMETRAStartPreviewTimer();
			}
			else
			{
				PELMETRADetailsCheckAndShowPreview();
			}
		}

        /// <summary>
        /// Preview-timer path: raises the timer-tick event and then shows the preview, but only
        /// when the timer is configured.
        /// </summary>
        protected override void OnPELMETRAPreviewTimerElapsed()
        {
			base.OnPELMETRAPreviewTimerElapsed();
			if (PELMETRAConfig.UsePreviewTimer)
			{
				OnPELMETRAListViewSelectedIndexChangedTimerTick();
				PELMETRADetailsCheckAndShowPreview();
			}
		}

        /// <summary>
        /// Saves settings before raising, so handlers see the new column layout already persisted.
        /// </summary>
        private void ListView_PELMETRAColumnHeadersInteractiveChanged(object sender, EventArgs e)
        {
            PELMETRASettingsManagerSaveSettings();
            OnPELMETRAColumnHeadersInteractiveChanged(e);
        }

        private void ListView_PELMETRAColumHeaderSortChanged(object sender, PELMETRAListViewColumnEventArgs e)
        {
            OnPELMETRAColumnHeaderSortChanged(e);
        }
        private void ListView_PELMETRAColumnHeaderMouseOver(object sender, ColumnClickEventArgs e)
        {
            if (PELMETRAConfig.ColumHeaders.UseOwnerDraw)
            {
                ListView.Columns[e.Column].Text = ListView.Columns[e.Column].Text;
            }
        }
        int _lastIndex = -1;
        /// <summary>
        /// With owner draw on, the header found at the effective column index draws itself; indices
        /// without a header are skipped.
        /// </summary>
        private void ListView_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            if (PELMETRAConfig.ColumHeaders.UseOwnerDraw)
            {
                PELMETRAListViewColumnHeader lColumnHeader = ListView.PELMETRAColumnHeaders.GetPELMETRAHeaderByEffectiveColumnIndex(e.ColumnIndex);
                if (lColumnHeader != null)
                {
                    lColumnHeader.DrawHeaderOwnerDraw(ListView, e);
                }
            }
        }


		/// <summary>
		/// The getters from here to the check-state setters hand the call to the list view and add
		/// no logic of their own.
		/// </summary>
		public Guid PELMETRAGetFirstSelectedItemID()
        {
			return ListView.GetFirstSelectedItemID();
        }

		public PELMETRAListViewItem PELMETRAGetFirstSelectedListViewItem()
        {
            return ListView.PELMETRAGetFirstSelectedListViewItem();
        }


        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int PELMETRAItemsCount
        {
            get { return ListView.Items.Count; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PELMETRASelectedItemsCount
        {
            get { return ListView.SelectedItems.Count; }
        }


        public PELMETRAListViewItem PELMETRAGetItem(Guid yID)
        {
            return ListView.PELMETRAGetItem(yID);
        }
        public T PELMETRAGetItem<T>(Guid yID)
        {
            return ListView.PELMETRAGetItem<T>(yID);
        }
		public T PELMETRAGetItemByTag<T>(object yTag) where T : PELMETRAListViewItem
		{
            return ListView.PELMETRAGetItemByTag<T>(yTag);
		}


        public PELMETRAListViewItem[] PELMETRAGetItems()
        {
			return ListView.PELMETRAGetItems(0);
		}
		public T[] PELMETRAGetItems<T>()
		{
            return ListView.PELMETRAGetItems<T>();
		}

		public PELMETRAListViewItem[] PELMETRAGetItemsRecursive()
		{
			return ListView.PELMETRAGetItemsRecursive();
		}

		public PELMETRAListViewItem[] PELMETRAGetSelectedItems()
		{
			return ListView.PELMETRAGetSelectedItems<PELMETRAListViewItem>();
		}

        public T[] PELMETRAGetItemsRecursive<T>() where T : PELMETRAListViewItem
        {
            return ListView.PELMETRAGetItemsRecursive<T>();
        }

        public T PELMETRAGetFirstSelectedListViewItem<T>()
        {
            return ListView.PELMETRAGetFirstSelectedListViewItem<T>();
        }
        public T[] PELMETRAGetSelectedItems<T>()
        {
            return ListView.PELMETRAGetSelectedItems<T>();
        }
        public Guid[] PELMETRAGetSelectedItemIDs()
        {
            return ListView.PELMETRAGetSelectedItemIDs();
        }
        public virtual T[] PELMETRAGetItemTags<T>()
        {
            return ListView.PELMETRAGetItemTags<T>();
        }
        public virtual T PELMETRAGetFirstSelectedListViewItemTag<T>()
        {
            return ListView.PELMETRAGetFirstSelectedListViewItemTag<T>();
        }
        public virtual T[] PELMETRAGetSelectedItemTags<T>()
        {
            return ListView.PELMETRAGetSelectedItemTags<T>();
        }
        public virtual T PELMETRAGetMouseOverListView<T>()
        {
            return ListView.PELMETRAGetMouseOverListViewItem<T>();
        }
        public virtual T PELMETRAGetMouseOverListViewItemTag<T>()
        {
            return ListView.PELMETRAGetMouseOverListViewItemTag<T>();
        }

        public int CheckedCount { get { return listView.CheckedCount; } }

        public T[] PELMETRAGetCheckedItems<T>(CheckState yCheckState = CheckState.Checked)
        {
            return ListView.PELMETRAGetCheckedItems<T>(yCheckState);
        }
        public virtual T[] PELMETRAGetCheckedItemTags<T>(CheckState yCheckState = CheckState.Checked)
        {
            return ListView.PELMETRAGetCheckedItemTags<T>(yCheckState);
        }
        public void PELMETRASelectAllItems(bool yRecursive)
        {
            ListView.PELMETRASelectAllItems(yRecursive);
        }
        public void PELMETRAUnselectAllItems()
        {
            ListView.PELMETRAUnselectAllItems();
        }
        public bool PELMETRACanClipboardPaste()
        {
            return PELMETRADragDropHandler.PELMETRACanClipboardPaste(ListView);
        }
        public void PELMETRADoClipboardPaste()
        {
            PELMETRADragDropHandler.PELMETRADoClipboardPaste(ListView);
        }
		public void PELMETRASelectFirstItem(bool yFocus)
		{
			ListView.PELMETRASelectFirstItem(yFocus);
		}
		public void PELMETRASelectLastItem(bool yFocus)
		{
			ListView.PELMETRASelectLastItem(yFocus);
		}

        /// <summary>
        /// Zebra lines show only when both the user setting and the config allow them; the
        /// overloads below change the setting first and can persist it.
        /// </summary>
        public void PELMETRAShowZebraLines()
        {
            ListView.PELMETRAShowZebraLines(PELMETRASettings.ShowZebra && PELMETRAConfig.ZebraLinesPossible);
        }
        public void PELMETRAShowGridlines()
        {
			ListView.PELMETRAShowGridlines(PELMETRASettings.Gridlines && PELMETRAConfig.GridlinesPossible);
        }
		/// <summary>
		/// Example: PELMETRAShowZebraLines(true, true) stores ShowZebra, saves settings and
		/// redraws; with the default false for ySaveToInfoStore nothing is saved.
		/// </summary>
		public void PELMETRAShowZebraLines(bool yVisible, bool ySaveToInfoStore = false)
		{
			PELMETRASettings.ShowZebra = yVisible;
			if (ySaveToInfoStore)
				PELMETRASettingsManagerSaveSettings();
			PELMETRAShowZebraLines();
		}
		public void PELMETRAShowGridlines(bool yVisible, bool ySaveToInfoStore = false)
		{
			PELMETRASettings.Gridlines = yVisible;
			if (ySaveToInfoStore)
				PELMETRASettingsManagerSaveSettings();
			PELMETRAShowGridlines();
		}


		public void PELMETRAShowSortArrowByName(string yColumnName, SortOrder ySortOrder, bool yClearSort)
        {
            ListView.PELMETRAShowSortArrowByName(yColumnName, ySortOrder, yClearSort);
        }

        /// <summary>
        /// Collapse-all and expand-all recurse down to indent level 1000 without the confirmation
        /// prompt of the int overload.
        /// </summary>
        public void PELMETRACollapseAllItems()
        {
            PELMETRAExpandAllItems(false, 1000);
        }

        public void PELMETRAExpandAllItems()
        {
            PELMETRAExpandAllItems(true, 1000);
        }

        /// <summary>
        /// Expands every item returned by PELMETRAGetItems that is not in yExcept, one level or
        /// fully depending on yFull. The lookup uses List.Contains, so the cost grows with items
        /// times exceptions.
        /// </summary>
        public void PELMETRAExpandItemsExcept(bool yFull, params PELMETRAListViewItem[] yExcept)
        {
			var lUseItems = new List<PELMETRAListViewItem>(yExcept);
			
			foreach (var lLVI in PELMETRAGetItems<PELMETRAListViewItem>())
			{
				if (!lUseItems.Contains(lLVI))
				{
					if (yFull)
						PELMETRAExpandOneItemFull(lLVI);
					else
						PELMETRAExpandOneItem(lLVI);
				}
			}
		}

		/// <summary>
		/// Only tree lists have an expanded state to show.
		/// </summary>
		public void PELMETRAShowAllItemsExpandedState()
		{
			if (ListStyle == PELMETRAListViewStyle.TreeListView)
				ListView.PELMETRAShowAllItemsExpandedState();
        }

		/// <summary>
		/// Asks for confirmation when the recursive item count exceeds yShowDialogCount; above
		/// 10000 the message warns of minutes rather than some time. Example: 1500 rows with the
		/// default 1000 prompts with the shorter wait, 12000 rows with minutes. Cancel aborts;
		/// otherwise all items expand down to indent level 1000.
		/// </summary>
		public void PELMETRAExpandAllItems(int yShowDialogCount = 1000)
        {
            int lItemsCount = ListView.GetActiveListViewCountRecursive();
            if (lItemsCount > yShowDialogCount)
            {
                string lWait = "einige Zeit";
                if (lItemsCount > 10000)
                    lWait = "einige Minuten";
                var lDlgRes = MessageBox.Show(ParentForm, 
					$"VORSICHT: Die Liste enthält insgesamt {lItemsCount:#,#} Zeilen,\r\ndieser Vorgang wird {lWait} dauern.\r\nWollen Sie wirklich alle Zeilen aufklappen?",
					"Alle Elemente aufklappen", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
                if (lDlgRes == DialogResult.Cancel)
                    return;
            }

			ListView.PELMETRAExpandAllItems(true, 1000);
        }

        public void PELMETRAExpandAllItems(bool yExpanded, int yRecurseUntilIndentCount)
        {
            ListView.PELMETRAExpandAllItems(yExpanded, yRecurseUntilIndentCount);
        }


        public void PELMETRAExpandOneItem(PELMETRAListViewItem yItem)
        {
            ListView.PELMETRAExpandOneItem(yItem);
        }

        public void PELMETRAExpandOneItemFull(PELMETRAListViewItem yItem)
        {
            ListView.PELMETRAExpandItemFull(yItem);
        }

        public void PELMETRACollapseOneItem(PELMETRAListViewItem yItem)
        {
            ListView.PELMETRACollapseOneItem(yItem);
        }

        public void PELMETRAToggleExpanded(PELMETRAListViewItem yItem)
        {
            ListView.PELMETRAToggleExpanded(yItem);
        }

        public void PELMETRAToggleCheckedState(PELMETRAListViewItem yItem)
        {
			ListView.PELMETRAToggleCheckedState(yItem);
        }

		/// <summary>
		/// ySuppressChangedEvent is passed to the list view together with the new state.
		/// </summary>
		public void PELMETRASetItemCheckState(PELMETRAListViewItem yItem, CheckState yCheckState, bool ySuppressChangedEvent = false)
		{
			ListView.PELMETRASetItemCheckState(yItem, yCheckState, ySuppressChangedEvent);
		}

		public void PELMETRASetAllItemsCheckState(CheckState yCheckState)
		{
			ListView.PELMETRASetAllItemsCheckState(yCheckState);
		}

        /// <summary>
        /// Runs the delete sequence on the current selection. The before event can cancel first.
        /// One row: an optional warning, then the delete event. Several rows: only when
        /// multi-delete is available, with a warning above the configured count. The after event is
        /// raised only when a handler set Cancel on the delete event. With no selection only the
        /// before event runs.
        /// </summary>
        public void PELMETRADeleteSelectedItems()
        {
			if (ListUIEvents.Enabled)
			{
				var lItemArgs = new PELMETRAListViewSelectedItemsEventArgs(PELMETRAListViewItemOperationType.Delete, ListView.SelectedItems.ToBasesEnumerable());

                // Counted before the before event, so the branch taken below depends on the
                // selection at entry.
                int lSelectedCount = ListView.SelectedIndices.Count;
                OnPELMETRAListViewBeforeDeleteSelectedItems(lItemArgs);
                if (lItemArgs.Cancel)
                    return;

                if (lSelectedCount == 1)
                {
                    if (PELMETRAConfig.SingleSelectManipulations.Delete.Warning)
                    {
						if (!PELMETRAConfig.SingleSelectManipulations.ShowManipulationWarning(this, lSelectedCount, PELMETRAListViewItemOperationType.Delete))
							return;
                    }
                    OnPELMETRAListViewDeleteSelectedItems(lItemArgs);

                    if (lItemArgs.Cancel)
                    {
                        OnPELMETRAListViewAfterDeleteSelectedItems(lItemArgs);
                        return;
                    }
                }
                else if (lSelectedCount > 1)
                {
                    if (PELMETRAConfig.MultiSelectManipulations.Delete.Avaliable)
                    {
                        if (PELMETRAConfig.MultiSelectManipulations.Delete.NeedsWarning(lSelectedCount))
                        {
							if (!PELMETRAConfig.MultiSelectManipulations.ShowMultiSelectManipulationWarning(
								this, lSelectedCount, PELMETRAListViewItemOperationType.Delete))
								return;
                        }
                        OnPELMETRAListViewDeleteSelectedItems(lItemArgs);
                        if (lItemArgs.Cancel)
                            OnPELMETRAListViewAfterDeleteSelectedItems(lItemArgs);
                    }
                }
            }
        }

        /// <summary>
        /// Selects yItems in the list view and then runs the same delete sequence on that
        /// selection.
        /// </summary>
        public void PELMETRADeleteSelectedItems(IEnumerable<PELMETRAListViewItem> yItems)
        {
			if (ListUIEvents.Enabled)
			{
				ListView.PELMETRASelectMultiItems(yItems);
                PELMETRADeleteSelectedItems();
            }
        }

        /// <summary>
        /// Opens the selection with the given operation. One row always qualifies, several rows
        /// only when the multi-select setting for that operation is available. The warning uses the
        /// same per-operation setting, and a declined warning cancels. Example: three rows with
        /// Open unavailable for multi-select do nothing.
        /// </summary>
        public void PELMETRAOpenSelectedItems(PELMETRAListViewItemOperationType yOperation, bool yWasMouseClick = false)
        {
			if (ListUIEvents.Enabled && ListView.SelectedItems.Count > 0)
			{
				var lItemArgs = new PELMETRAListViewSelectedItemsEventArgs(yOperation, ListView.SelectedItems.ToBasesEnumerable(), yWasMouseClick);
				int lSelectedCount = ListView.SelectedIndices.Count;

                if (lSelectedCount == 1 ||
                    PELMETRAConfig.MultiSelectManipulations[yOperation].Avaliable)
                {
                    if (PELMETRAConfig.MultiSelectManipulations[yOperation].NeedsWarning(ListView.SelectedItems.Count))
                    {
						if (!PELMETRAConfig.MultiSelectManipulations.ShowMultiSelectManipulationWarning(this, lSelectedCount, yOperation))
							return;
                    }
                    OnPELMETRAListViewOpenSelectedItems(lItemArgs);
                }
            }
        }





		/// <summary>
		/// License hooks default to allowing; overrides can deny HTML export or the details view.
		/// </summary>
		protected virtual bool OnPELMETRALicenseAllowsExportHTML()
		{
			return true;
		}
		protected virtual bool OnPELMETRALicenseAllowsShowDetails()
		{
			return true;
		}

        /// <summary>
        /// These Can checks require Standard or Simple menu style and read the availability of the
        /// matching item on the active menu; None style always yields false.
        /// </summary>
        protected bool PELMETRACanAddNew()
        {
			return (PELMETRAConfig.ContextMenuStyle == PELMETRAListControlMenuStyle.Standard || PELMETRAConfig.ContextMenuStyle == PELMETRAListControlMenuStyle.Simple) && PELMETRAListContextMenuBase.biAddNew.Available;
        }

        protected bool PELMETRACanDelete()
        {
			return (PELMETRAConfig.ContextMenuStyle == PELMETRAListControlMenuStyle.Standard || PELMETRAConfig.ContextMenuStyle == PELMETRAListControlMenuStyle.Simple) && PELMETRAListContextMenuBase.biDelete.Available;
        }

        protected bool PELMETRACanDuplicate()
        {
			return (PELMETRAConfig.ContextMenuStyle == PELMETRAListControlMenuStyle.Standard || PELMETRAConfig.ContextMenuStyle == PELMETRAListControlMenuStyle.Simple) && PELMETRAListContextMenuBase.biDuplicate.Available;
        }

        protected bool PELMETRACanMoveItem()
        {
			return (PELMETRAConfig.ContextMenuStyle == PELMETRAListControlMenuStyle.Standard || PELMETRAConfig.ContextMenuStyle == PELMETRAListControlMenuStyle.Simple) && (PELMETRAListContextMenuBase.biMoveUp.Available || PELMETRAListContextMenuBase.biMoveDown.Available);
        }

        /// <summary>
        /// Unlike PELMETRACanMoveItem, this reads the Possible state of the move items rather than
        /// their availability.
        /// </summary>
        protected bool PELMETRAMovePossible()
        {
			return (PELMETRAConfig.ContextMenuStyle == PELMETRAListControlMenuStyle.Standard || PELMETRAConfig.ContextMenuStyle == PELMETRAListControlMenuStyle.Simple) && (PELMETRAListContextMenuBase.biMoveUp.Possible || PELMETRAListContextMenuBase.biMoveDown.Possible);
		}

        /// <summary>
        /// Without a list menu style the answer falls back to whether double click is set to Open.
        /// </summary>
        protected bool PELMETRACanOpen()
        {
			if (PELMETRAConfig.ContextMenuStyle == PELMETRAListControlMenuStyle.Standard || PELMETRAConfig.ContextMenuStyle == PELMETRAListControlMenuStyle.Simple)
				return PELMETRAListContextMenuBase.biOpen.Available;
			else
				return PELMETRAConfig.DoubleClickBehaviour == PELMETRAListControlDoubleClickBehaviour.Open;
        }

        /// <summary>
        /// Standard needs a present and available default item, Simple always allows it, None never
        /// does.
        /// </summary>
        protected bool PELMETRACanDefaultItem()
        {
			if (PELMETRAConfig.ContextMenuStyle == PELMETRAListControlMenuStyle.Standard)
				return PELMETRAListContextMenu != null && PELMETRAListContextMenu.DefaultItem != null && PELMETRAListContextMenu.DefaultItem.Available;
			else if (PELMETRAConfig.ContextMenuStyle == PELMETRAListControlMenuStyle.Simple)
				return true;
            return false;
        }

        /// <summary>
        /// Print is only offered in Standard style.
        /// </summary>
        protected bool PELMETRACanPrint()
        {
			return PELMETRAConfig.ContextMenuStyle == PELMETRAListControlMenuStyle.Standard && PELMETRAListContextMenu.biPrint.Available;
		}

        protected bool PELMETRACanProperties()
        {
			if (PELMETRAConfig.ContextMenuStyle == PELMETRAListControlMenuStyle.Standard)
				return PELMETRAListContextMenu.biProperties.Available;
			else if (PELMETRAConfig.ContextMenuStyle == PELMETRAListControlMenuStyle.Simple)
				return false;
            return false;
        }

		protected bool PELMETRACanExportHTML()
		{
			return PELMETRAConfig.ExportHTMLPossible && OnPELMETRALicenseAllowsExportHTML();
		}

		/// <summary>
		/// Zebra lines are ruled out for virtual lists and tree lists regardless of the config.
		/// </summary>
		protected override bool PELMETRACanShowZebra()
		{
			return !ListView.VirtualMode && ListStyle != PELMETRAListViewStyle.TreeListView && PELMETRAConfig.ZebraLinesPossible;
		}

		#region IE2KListControlImplementation



		/// <summary>
		/// The debug name is the settings key, not the control's Name.
		/// </summary>
		string IE2KListControl.NameForDebug { get { return PELMETRASettingsObjectKeyName; } }

		PELMETRAListViewItem IE2KListControl.GetFirstSelectedListViewItem()
		{
            return PELMETRAGetFirstSelectedListViewItem();
        }

		T IE2KListControl.GetFirstSelectedListViewItem<T>()
        {
            return PELMETRAGetFirstSelectedListViewItem<T>();
        }

		T[] IE2KListControl.PELMETRAGetSelectedItems<T>()
		{
			return PELMETRAGetSelectedItems<T>();
		}

        PELMETRAListView IE2KListControl.ListView
        {
            get { return listView; }
        }
        PELMETRAListViewStyle IE2KListControlBase.ListStyle
        {
            get { return ListStyle; }
        }
        int IE2KListControlBase.ItemCount
        {
            get { return ItemCount; }
        }

        int IE2KListControlBase.SelectedCount
        {
            get { return SelectedCount; } 
        }
        bool IE2KListControlBase.VirtualMode
        {
            get { return VirtualMode; }
        }
        bool IE2KListControlBase.MultiSelect
        {
            get { return MultiSelect; }
        }
        bool IE2KListControl.ReadOnly
        {
            get { return ReadOnly; }
        }
        PELMETRAListControlSettings IE2KListControl.PELMETRASettings
        {
            get { return PELMETRASettings; }
        }
        PELMETRAListControlConfig IE2KListControl.PELMETRAConfig
        {
            get { return PELMETRAConfig; }
        }
        bool IE2KListControl.PELMETRACanOpen()
        {
            return PELMETRACanOpen();
        }

        bool IE2KListControl.PELMETRACanShowDetails()
        {
            return PELMETRACanShowDetails();
        }
        bool IE2KListControl.PELMETRACanShowDetailsRight()
        {
            return PELMETRACanShowDetailsRight();
        }
        bool IE2KListControl.PELMETRACanShowDetailsBottom()
        {
            return PELMETRACanShowDetailsBottom();
        }
		bool IE2KListControl.PELMETRACanShowGridlines()
		{
			return PELMETRACanShowGridlines();
		}
		bool IE2KListControl.PELMETRACanShowZebra()
		{
			return PELMETRACanShowZebra();
		}

        bool IE2KListControl.PELMETRACanGrouping()
        {
            return PELMETRACanGrouping();
        }

        bool IE2KListControl.PELMETRACanCustomize()
        {
            return PELMETRACanCustomize();
        }

		bool IE2KListControl.PELMETRACanCustomizeColumns()
		{
			return PELMETRACanCustomizeColumns();
		}
		bool IE2KListControl.PELMETRACanShowCustomizeDialog()
		{
			return PELMETRACanShowCustomizeDialog();
		}
		bool IE2KListControl.PELMETRACanCustomizeDetails()
		{
			return PELMETRACanCustomizeDetails();
		}
		bool IE2KListControl.PELMETRACanExportHTML()
		{
			return PELMETRACanExportHTML();
		}

		#endregion IE2KListControlImplementation


		#region ContextMenu

		/// <summary>
		/// Decides which menu actually opens. In every style, a right-click in the header while
		/// customizing is possible cancels the row menu and shows the header menu at the mouse. In
		/// Standard style a column with an entry in HTXColumnMenus shows that column menu instead.
		/// All other paths copy the cell text when Ctrl is held and let the base show the requested
		/// menu.
		/// </summary>
		public override void OnPELMETRAContextMenuBeforePopup(PELMETRAContextMenuBeforePopupEventArgs e)
		{
            E2KGUIManager.DebugLog.AddIfActive("PELMETRAContextMenus", "PELMETRAListControl.OnPELMETRABeforePopup in {0}.{1}", Name, e.ContextMenu.Name);
			ListView.HideHeaderToolTip();

            if (PELMETRAConfig.ContextMenuStyle == PELMETRAListControlMenuStyle.Simple)
            {
				if (PELMETRACanCustomize() && e.ContextMenu == _simpleListContextMenu)
				{
					if (ListView.IsMousePositionInHeader)
					{
						if (PELMETRAConfig.LogListEvents)
							E2KGUIManager.DebugLog.AddIfActive("PELMETRAListControls", "{0} in {1} Simple List - MouseInHeader!", Name, ParentForm == null ? "<NoParent>" : ParentForm.Name);
						e.Cancel = true;
						_headerContextMenu.Show(MousePosition);
						return;
					}
				}

				CheckForCopySubItem();
				base.OnPELMETRAContextMenuBeforePopup(e);
				return;
			}
			else if (PELMETRAConfig.ContextMenuStyle == PELMETRAListControlMenuStyle.Standard)
			{
				if (PELMETRACanCustomize() && e.ContextMenu == _listContextMenu)
				{
					if (ListView.IsMousePositionInHeader)
					{
						if (PELMETRAConfig.LogListEvents)
							E2KGUIManager.DebugLog.AddIfActive("PELMETRAListControls", "{0} in {1} Standard List - MouseInHeader!", Name, ParentForm == null ? "<NoParent>" : ParentForm.Name);
						e.Cancel = true;
					_headerContextMenu.Show(MousePosition);
						return;
					}
				}

				// With no per-column menus registered, the standard menu opens as usual.
				if (HTXColumnMenus.Count == 0)
				{
					CheckForCopySubItem();
					base.OnPELMETRAContextMenuBeforePopup(e);
					return;
				}

				var lColHeader = ListView.PELMETRAGetColumHeaderAtMousePosition();
				if (lColHeader != null)
				{
					if (HTXColumnMenus.ContainsKey(lColHeader.Name))
					{
						var lMenu = HTXColumnMenus[lColHeader.Name];
                        var lSubItem = ListView.PELMETRAGetMouseOverItem();
						if (lMenu != null && lSubItem != null)
						{
							e.Cancel = true;
							var lSelIDs = new List<Guid>(ListView.PELMETRAGetSelectedItemIDs());
							// A multi-selection stays intact when the clicked row is part of it; a
							// row outside it becomes the single selection, so the column menu acts
							// on that row.
							if (!lSelIDs.Contains(lSubItem.ID))
							{
								ListView.PELMETRASelectSingleItem(lSubItem, true);
							}
							lMenu.Show(MousePosition);
                            return;
						}
						CheckForCopySubItem();
						base.OnPELMETRAContextMenuBeforePopup(e);
						return;
					}
					CheckForCopySubItem();
					base.OnPELMETRAContextMenuBeforePopup(e);
					return;
				}
				else
				{
					CheckForCopySubItem();
					base.OnPELMETRAContextMenuBeforePopup(e);
					return;
				}
			}
			else
			{
				if (PELMETRACanCustomize() && e.ContextMenu != _headerContextMenu)
				{
					if (ListView.IsMousePositionInHeader)
					{
						if (PELMETRAConfig.LogListEvents)
							E2KGUIManager.DebugLog.AddIfActive("PELMETRAListControls", "{0} in {1} List - MouseInHeader!", Name, ParentForm == null ? "<NoParent>" : ParentForm.Name);
						e.Cancel = true;
					_headerContextMenu.Show(MousePosition);
						return;
					}
				}

				CheckForCopySubItem();
				base.OnPELMETRAContextMenuBeforePopup(e);
				return;
			}
		}

        /// <summary>
        /// With Ctrl held, copies the text of the cell under the mouse as Unicode text; the cell is
        /// found by the header's effective column index within the row's subitems.
        /// </summary>
        private void CheckForCopySubItem()
        {
			if (ModifierKeys.HasFlag(Keys.Control))
			{
				var lColHeader = ListView.PELMETRAGetColumHeaderAtMousePosition();
                var lSubItem = ListView.PELMETRAGetMouseOverItem();

				if (lColHeader != null && lSubItem != null)
				{
					var lLVSI = lSubItem.SubItems[lColHeader.ColumnHeaderEffective.Index];
					if (lLVSI != null)
					{
						PELMETRAClipBoard.SetText(lLVSI.Text, TextDataFormat.UnicodeText);
					}
				}
			}
		}

		/// <summary>
		/// Simulates a left click on a named list-menu item, only when that item is available and
		/// enabled.
		/// </summary>
		public void PELMETRAPerformContextMenuItemClick(string yItemName)
		{
			if (PELMETRAListContextMenu != null)
			{
				var lItem = PELMETRAListContextMenu[yItemName];
				if (lItem.Available && lItem.Enabled)
				{
					OnPELMETRAContextMenuItemClicked(new PELMETRAContextMenuItemClickedEventArgs(PELMETRAListContextMenu, lItem, MouseButtons.Left, null));
				}
			}
		}


		/// <summary>
		/// Menu availability is recalculated and the base handler runs before the switch; the item
		/// is then acted on only if the menu still allows it by name. Header commands act on the
		/// header the header menu was opened for, and most layout changes save settings right away.
		/// </summary>
		public override void OnPELMETRAContextMenuItemClicked(PELMETRAContextMenuItemClickedEventArgs e)
		{
            E2KGUIManager.DebugLog.AddIfActive("PELMETRAContextMenus", "PELMETRAListControl.OnPELMETRAMenuItemClicked in {0}.{1}.{2}", Name, e.ContextMenu.Name, e.ClickedItem.Name);
            OnE2KXAbleMenuItems(new PELMETRAMenuItemEventArgs(e.ContextMenu, null));
		    base.OnPELMETRAContextMenuItemClicked(e);
			toolStrip.PELMETRACheckSeparatorVisiblity();

            if (e.ContextMenu.Can(e.ClickedItem.Name))
            {
                switch (e.ClickedItem.Name)
                {
                    case "GROUPING":
                        break;
                    case "SORTUP":
                        var lCol1 = PELMETRAHeaderContextMenu.CurrentHeader;
                        ListView.PELMETRASortList(lCol1, SortOrder.Ascending);
                        break;
                    case "SORTDOWN":
                        var lCol2 = PELMETRAHeaderContextMenu.CurrentHeader;
                        PELMETRASortList(lCol2, SortOrder.Descending);
                        break;
                    case "HIDECOLUMN":
						var lCol3 = PELMETRAHeaderContextMenu.CurrentHeader;
						if (lCol3 != null)
						{
							lCol3.Visible = false;
							ListView.PELMETRAColumnVisibilityChanged(lCol3);
							ListView.PELMETRAUpdateSizeOfAutoSizeColumns();
							PELMETRASettingsManagerSaveSettings();
						}
                        break;
                    // Size-to-header and size-to-content first turn off list-view autosize for
                    // that column, so the manual width is not recalculated, then resize the
                    // remaining autosize columns and save.
                    case "SZETOHEADER":
						var lCol4 = PELMETRAHeaderContextMenu.CurrentHeader;
						if (lCol4 != null)
						{
							if (lCol4.AutoSize == PELMETRAListAutoSizeType.ListView)
								lCol4.SetAutoSize(PELMETRAListAutoSizeType.None);
							lCol4.ColumnHeaderEffective.AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
							ListView.PELMETRAColumnHeaders.PELMETRAUpdateSizeOfAutoSizeColumns();
							PELMETRASettingsManagerSaveSettings();
						}
                        break;
                    case "SIZETOCONTENT":
						var lCol5 = PELMETRAHeaderContextMenu.CurrentHeader;
						if (lCol5 != null)
						{
							if (lCol5.AutoSize == PELMETRAListAutoSizeType.ListView)
								lCol5.SetAutoSize(PELMETRAListAutoSizeType.None);
							lCol5.ColumnHeaderEffective.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
							ListView.PELMETRAColumnHeaders.PELMETRAUpdateSizeOfAutoSizeColumns();
							PELMETRASettingsManagerSaveSettings();
						}
                        break;

                    // Toggles autosize: a column at ListView becomes None, any other state becomes
                    // ListView.
                    case "AUTOSIZE":
						var lCol6 = PELMETRAHeaderContextMenu.CurrentHeader;
						if (lCol6 != null)
						{
							if (lCol6.AutoSize == PELMETRAListAutoSizeType.ListView)
								lCol6.SetAutoSize(PELMETRAListAutoSizeType.None);
							else
								lCol6.SetAutoSize(PELMETRAListAutoSizeType.ListView);
							ListView.PELMETRAColumnHeaders.PELMETRAUpdateSizeOfAutoSizeColumns();
							PELMETRASettingsManagerSaveSettings();
						}
                        break;

                    case "ALLCOLUMNSVISIBLE":
						ListView.PELMETRAColumnHeaders.PELMETRAShowAllColumnsVisble();
						PELMETRASettingsManagerSaveSettings();
						break;

                    // Toggles gridlines or zebra lines from the stored setting and saves the new
                    // value.
                    case "GRIDLINES":
						PELMETRAShowGridlines(!PELMETRASettings.Gridlines, true);
						break;
                    case "SHOWZEBRA":
						PELMETRAShowZebraLines(!PELMETRASettings.ShowZebra, true);
						break;
                    // EXPANDALL goes through the confirming overload with a threshold of 1000
                    // rows; COLLAPSEALL never asks.
                    case "EXPANDALL":
                        PELMETRAExpandAllItems(1000);
                        break;
                    case "COLLAPSEALL":
                        PELMETRACollapseAllItems();
                        break;
                    case "DETAILSBOTTOM":
						PELMETRAShowDetailsPanel(PELMETRAListControlDetailsStyle.Bottom, true);
                        break;
                    case "DETAILSRIGHT":
						PELMETRAShowDetailsPanel(PELMETRAListControlDetailsStyle.Right, true);
                        break;
                    case "DETAILSOFF":
						PELMETRAShowDetailsPanel(PELMETRAListControlDetailsStyle.Off, true);
                        break;
                    case "DETAILS_SETTINGS":
                        PELMETRADetailsShowConfigurationDialog();
                        break;
                    case "CUSTOMIZEDIALOG":
                        OnCustomizeListControl();
                        // anschließend gibt es ein ColumnHeaderinteractiveChanged
                        break;
                    case "CALCCOLUMN":
                        OnCalcColumn(PELMETRAHeaderContextMenu.CurrentHeader);
                        break;
                    case "GETDISTINCT":
                        OnGetDistinct(PELMETRAHeaderContextMenu.CurrentHeader);
                        break;
					case "EXPORTCOLUMNS":
						OnExportColumns();
						break;
					case "COPYIDS":
						OnCopyIDs();
						break;
					case "REDUCE_TO_SELECTED":
                        OnReduceToSelected();
                        break;
					case "NAME_SHOW_MISSING":
						OnShowMissing(PELMETRAHeaderContextMenu.CurrentHeader);
						break;
                    case "REDUCE_TO_DUPLICATES":
                        OnReduceToDuplicates(PELMETRAHeaderContextMenu.CurrentHeader);
                        break;
                    case "REDUCE_TO_CHECKED":
                        OnReduceToChecked(PELMETRAHeaderContextMenu.CurrentHeader);
                        break;
                    case "SEARCHTEXT":
                        OnSearchText(PELMETRAHeaderContextMenu.CurrentHeader);
                        break;
                    // EDIT and OPEN share one path; the operation follows DoubleClickBehaviour, as
                    // with the Enter key.
                    case "EDIT":
                    case "OPEN":
						if (PELMETRAConfig.DoubleClickBehaviour == PELMETRAListControlDoubleClickBehaviour.SingleSelect)
							PELMETRAOpenSelectedItems(PELMETRAListViewItemOperationType.SingleSelect, false);
						else
							PELMETRAOpenSelectedItems(PELMETRAListViewItemOperationType.Open, false);
                        break;
                    case "PROPERTIES":
                        PELMETRAOpenSelectedItems(PELMETRAListViewItemOperationType.OpenProperties, false);
                        break;

                    case "MARKALL":
                        PELMETRASelectAllItems(true);
                        break;
                    // Check-all and check-none only act in checked lists; expanding and collapsing
                    // the selection only in tree lists.
                    case "CHECKALL":
                        if (ListStyle == PELMETRAListViewStyle.CheckedListView)
                            ListView.PELMETRASetAllItemsCheckState(CheckState.Checked);
                        break;
                    case "CHECKNONE":
                        if (ListStyle == PELMETRAListViewStyle.CheckedListView)
                            ListView.PELMETRASetAllItemsCheckState(CheckState.Unchecked);
                        break;

                    case "EXPANDITEMS":
                        if (ListStyle == PELMETRAListViewStyle.TreeListView)
                        {
                            ListView.PELMETRAExpandSelectedItems();
                        }
                        break;
                    case "COLLAPSEITEMS":
                        if (ListStyle == PELMETRAListViewStyle.TreeListView)
                        {
                            ListView.PELMETRACollapseSelectedItems();
                        }
                        break;

                    case "REFRESH":
                        PELMETRARefreshList("PELMETRAListControl.OnPELMETRAContextMenuItemClicked(NAME_REFRESH)");
                        break;
                    case "DELETE":
						if ((PELMETRAConfig.ContextMenuStyle == PELMETRAListControlMenuStyle.Standard || PELMETRAConfig.ContextMenuStyle == PELMETRAListControlMenuStyle.Simple) && PELMETRAListContextMenuBase.Can("DELETE"))
                            PELMETRADeleteSelectedItems();
                        break;
                    case "EXPORT_HTML":
                        PELMETRAExportToHTML(ParentForm);
                        break;
                    case "PRINT":
                        if (!e.ClickedItem.HasDropDownItems)
                            PELMETRAPrintSelectedItems();
                        break;
                    case "MOVEUP":
                        if (PELMETRACanMoveItem())
                            PELMETRAMoveSelectedItemUp();
                        break;
                    case "MOVEDOWN":
                        if (PELMETRACanMoveItem())
                            PELMETRAMoveSelectedItemDown();
                        break;
					// Copy and paste run only when the config makes this control handle them and
					// no earlier handler marked the click handled.
					case "COPY":
						if (PELMETRAConfig.Clipboard.HandleMenuItemCopy)
						{
							if (!e.Handled)
							{
								PELMETRADragDropHandler.PELMETRADoClipboardCopy(ListView);
								e.Handled = true;
							}
						}
						break;
					case "PASTE":
						if (PELMETRAConfig.Clipboard.HandleMenuItemPaste)
						{
							if (!e.Handled)
							{
								PELMETRADragDropHandler.PELMETRADoClipboardPaste(ListView);
								e.Handled = true;
							}
						}
						break;
					// Column toggle items are named COL: followed by the column name. Example: a
					// checked item COL:Price hides Price, an unchecked one shows it; autosize
					// widths are then recalculated and settings saved.
					default:
						if (e.ClickedItem.Name.StartsWith("COL:"))
						{
							string lColumnName = StringHelpers.RightFrom(e.ClickedItem.Name, "COL:");
							ListView.PELMETRAColumnHeaders.SetColumnVisibility(lColumnName, !e.ClickedItem.Checked);
							ListView.PELMETRAColumnVisibilityChanged(ListView.PELMETRAColumnHeaders[lColumnName]);
							ListView.PELMETRAUpdateSizeOfAutoSizeColumns();
							PELMETRASettingsManagerSaveSettings();
						}
						break;
				}
            }
        }

		#endregion ContextMenu



		#region ChangeHandling

		/// <summary>
        /// Forciert ein XAbleMenuItems-Event der PELMETRAListControl, ohne das dazugehörige Kontextmenü zu öffnen.
        /// </summary>
        public void PELMETRAContextMenuXAbleMenuItems()
        {
            OnE2KXAbleMenuItems(PELMETRAMenuItemEventArgs.Empty);
        }
        /// <summary>
        /// The base runs first, then nothing more while the control is disabled. Every style
        /// recalculates the header menu and raises the XableMenuItems event; Simple also
        /// recalculates the simple menu and copies its item states to the tool strip, Standard the
        /// list menu.
        /// </summary>
        public override void OnE2KXAbleMenuItems(PELMETRAMenuItemEventArgs e)
        {
            base.OnE2KXAbleMenuItems(e);
            if (!Enabled)
            {
                if (PELMETRAConfig.LogListEvents)
                    E2KGUIManager.DebugLog.AddIfActive("PELMETRAListControls", "{0}.OnBeforePopupMenuPopup() is Disabled", Name);
                return;
            }
            if (PELMETRAConfig.ContextMenuStyle == PELMETRAListControlMenuStyle.Simple)
            {
				PELMETRASimpleListContextMenu.XAbleMenuBase(this, PELMETRAGetFirstSelectedListViewItem(), e);
				PELMETRAHeaderContextMenu.XAbleMenuBase(this);
                RaisePELMETRAXableMenuItems(this, e);
				toolStrip.PELMETRASyncMenuItemStatusFrom(PELMETRASimpleListContextMenu);
			}
            else if (PELMETRAConfig.ContextMenuStyle == PELMETRAListControlMenuStyle.Standard)
            {
                // In Standard style the list menu is shown, and in None style it is hidden. The
                // header menu is updated in every style.
                PELMETRAListContextMenu.Available = true;
				PELMETRAListContextMenu.XAbleMenuBase(this, PELMETRAGetFirstSelectedListViewItem(), e);
				PELMETRAHeaderContextMenu.XAbleMenuBase(this);
                RaisePELMETRAXableMenuItems(this, e);
            }
            else if (PELMETRAConfig.ContextMenuStyle == PELMETRAListControlMenuStyle.None)
            {
                PELMETRAListContextMenu.Available = false;
				PELMETRAHeaderContextMenu.XAbleMenuBase(this);
                RaisePELMETRAXableMenuItems(this, e);
            }
        }



        /// <summary>
        /// Modal settings dialog; only OK resizes the autosize columns and raises the
        /// interactive-changed event.
        /// </summary>
        private void OnCustomizeListControl()
        {
            using (var lDlg = new PELMETRADialogListControlSettings(this))
            {
                if (lDlg.ShowDialog(ParentForm) == DialogResult.OK)
                {
                    ListView.PELMETRAColumnHeaders.PELMETRAUpdateSizeOfAutoSizeColumns();

                    OnPELMETRAColumnHeadersInteractiveChanged(EventArgs.Empty);
                }
            }
        }



		/// <summary>
		/// Saves once when the settings have never been persisted; later calls do nothing.
		/// </summary>
		public virtual void PELMETRAEnsureSettingsOnceSaved()
		{
			if (!PELMETRASettings.IsPersisted)
				PELMETRASettingsManagerSaveSettings();
		}
        /// <summary>
        /// Optionally reloads from the store with the same scope and key as the first restore, then
        /// reapplies column headers, details panel, gridlines and zebra lines.
        /// </summary>
        public virtual void PELMETRAReApplySettings(bool yReloadSettingsBefore = false)
        {
			if (yReloadSettingsBefore)
			{
				PELMETRASettings.SetInfoNodeScopeAndPath(PELMETRASettingsInfoScopeType, PELMETRASettingsObjectKeyName);
				PELMETRASettingsManagerRestoreSettings();
			}

			PELMETRASettings.ColumnHeaders.RestoreSettings();

			PELMETRAShowDetailsPanel();
			PELMETRAShowGridlines();
			PELMETRAShowZebraLines();
        }

        #endregion ChangeHandling


        #region HeaderHandling

        /// <summary>
        /// Keeps only rows whose value in the column occurs at least twice within the chosen range.
        /// Example: values A, B, A give counts A=2 and B=1, so the B row is removed. With a
        /// selection the user picks selected rows or all, and None cancels. Only rows of the chosen
        /// range can be removed.
        /// </summary>
        private void OnReduceToDuplicates(PELMETRAListViewColumnHeader yCH)
        {
            if (ItemCount == 0)
                return;
            bool lUseSelection = false;
            if (ListView.SelectedItems.Count > 0)
            {
                var lRes = PELMETRAListViewHelpers.ShowPELMETRADialogSelectionRange(
                    this,
                    "- nur Doppelte anzeigen",
                    "Auf welche Elemente soll das wirken?",
                    "Nur ausgewählte Elemente",
                    "Alle Elemente dieser Liste");
                if (lRes == PELMETRAListViewSelectionRange.None)
                    return;
                if (lRes == PELMETRAListViewSelectionRange.SelectedElements)
                    lUseSelection = true;
            }
            var lDoubles = new HashtableEx<string, int>();

            var lItems = (lUseSelection == true) ? PELMETRAGetSelectedItems<PELMETRAListViewItem>() : PELMETRAGetItems<PELMETRAListViewItem>();
            foreach (PELMETRAListViewItem lLVI in lItems)
            {
                string lVal = lLVI.SubItems[yCH.ColumnHeaderEffective.Index].Text;
                // Counts start from 0 for a value not yet seen, through the two-argument lookup.
                int lCount = lDoubles[lVal, 0];
                lCount++;
                lDoubles[lVal] = lCount;
            }
            if (lDoubles.Count > 0)
            {
                var lList = new List<PELMETRAListViewItem>();

                // The range is read again for the removal pass instead of reusing the first
                // enumeration.
                lItems = (lUseSelection == true) ? PELMETRAGetSelectedItems<PELMETRAListViewItem>() : PELMETRAGetItems<PELMETRAListViewItem>();
                foreach (PELMETRAListViewItem lLVI in lItems)
                {
                    string lVal = lLVI.SubItems[yCH.ColumnHeaderEffective.Index].Text;
                    if (lDoubles[lVal, 0] < 2)
                        lList.Add(lLVI);
                }
                PELMETRABulkRemoveItems(lList.ToArray());
            }
        }

		/// <summary>
		/// Finds gaps in an integer column by walking rows in their current order. The first row
		/// sets the start; each later value adds every integer from the previous value plus one up
		/// to itself minus one. Example: 3, 4, 7 reports 5 and 6. A smaller value adds nothing and
		/// becomes the new start; non-numeric text counts as 0. Needs at least two rows and an
		/// Integer column.
		/// </summary>
		private void OnShowMissing(PELMETRAListViewColumnHeader yCH)
		{
			if (yCH.ColumnDataTyp != PELMETRAListViewColumnDataType.Integer)
				return;
			if (ListView.ItemCount < 2)
				return;

			bool lUseSelection = false;
			if (ListView.SelectedItems.Count > 0)
			{
				var lRes = PELMETRAListViewHelpers.ShowPELMETRADialogSelectionRange(
					this,
					"- Lücken finden",
					"Auf welche Elemente soll das wirken?",
					"Nur ausgewählte Elemente",
					"Alle Elemente dieser Liste");
				if (lRes == PELMETRAListViewSelectionRange.None)
					return;
				if (lRes == PELMETRAListViewSelectionRange.SelectedElements)
				{
					lUseSelection = true;
				}
			}
			var lMissings = new List<int>();

			string lVal = "";
			int lLast = 0;
			int lNow = 0;
			int f = 0;
			var lItems = (lUseSelection == true) ? PELMETRAGetSelectedItems<PELMETRAListViewItem>() : PELMETRAGetItems<PELMETRAListViewItem>();
			foreach (PELMETRAListViewItem lLVI in lItems)
			{
				lVal = lLVI.SubItems[yCH.ColumnHeaderEffective.Index].Text;
				if (++f == 1)
				{
					lLast = PELMETRAStringExtensions.E2XToInt(lVal, 0);
				}
				else
				{
					lNow = PELMETRAStringExtensions.E2XToInt(lVal, 0);
					lLast++;
					while (lNow > lLast)
					{
						lMissings.Add(lLast);
						lLast++;
					}
					lLast = lNow;
				}
			}
			if (lMissings.Count > 0)
			{
				E2KGUIManager.Viewers.PlainText.ShowText(
                    $"{lMissings.Count} Lücke(n) in Laufnummern in der Spalte:'{yCH.Text}' gefunden:",
                    CommaSeparated.GetList(lMissings));
			}
			else
				PELMETRADialogInfo.Show(this, "Keine Lücken in der Spalte:'" + yCH.Text + "' gefunden.");
		}


        /// <summary>
        /// After a yes answer, removes every row that is not selected; with no selection this
        /// empties the list.
        /// </summary>
        private void OnReduceToSelected()
        {
            if (PELMETRADialogQuestion.Show(this, "Diese Liste auf die selektieren/markierten Zeilen reduzieren?", true) == DialogResult.Yes)
            {
                var lList = new List<PELMETRAListViewItem>();

                foreach (PELMETRAListViewItem lLVI in PELMETRAGetItems<PELMETRAListViewItem>())
                {
                    if (!lLVI.Selected)
                        lList.Add(lLVI);
                }
                PELMETRABulkRemoveItems(lList.ToArray());
            }
        }

        /// <summary>
        /// Keeps rows whose checkbox column text, lowercased, equals true, or false when yChecked
        /// is false; every other row in the chosen range is removed, including rows with other
        /// text. Only checkbox columns qualify.
        /// </summary>
        private void OnReduceToChecked(PELMETRAListViewColumnHeader yCH, bool yChecked = true)
        {
            if (ItemCount == 0)
                return;

            if (yCH.ColumnTyp != PELMETRAListViewColumnType.CheckBox)
                return;

            bool lUseSelection = false;
            if (ListView.SelectedItems.Count > 0)
            {
                var lRes = PELMETRAListViewHelpers.ShowPELMETRADialogSelectionRange(
                    this,
                    "- nur angekreuzte anzeigen",
                    "Auf welche Elemente soll das wirken?",
                    "Nur ausgewählte Elemente",
                    "Alle Elemente dieser Liste");
                if (lRes == PELMETRAListViewSelectionRange.None)
                    return;
                if (lRes == PELMETRAListViewSelectionRange.SelectedElements)
                    lUseSelection = true;
            }
            var lList = new List<PELMETRAListViewItem>();

			var lCheckState = yChecked == true ? "true" : "false";
			var lItems = (lUseSelection == true) ? PELMETRAGetSelectedItems<PELMETRAListViewItem>() : PELMETRAGetItems<PELMETRAListViewItem>();
			foreach (PELMETRAListViewItem lLVI in lItems)
			{
				if (lLVI.SubItems[yCH.ColumnHeaderEffective.Index].Text.ToLower() != lCheckState)
				{
					lList.Add(lLVI);
				}
			}
			if (lList.Count > 0)
            {
			    PELMETRABulkRemoveItems(lList.ToArray());
            }
        }




        /// <summary>
        /// Reuses an open calc-column dialog by pointing it at this list and column, otherwise
        /// creates one; the forms watchdog then shows or activates it.
        /// </summary>
        private void OnCalcColumn(PELMETRAListViewColumnHeader yCH)
        {
            if (yCH != null)
            {
                PELMETRADialogCalcColumn lFCC = null;

                lFCC = E2KGUIManager.FormsWatchDog.PELMETRAGetFirstFormByType<PELMETRADialogCalcColumn>();
                if (lFCC != null)
                {
					lFCC.SetColumnHeader(ListView, yCH);
                }
                else
                {
					lFCC = new PELMETRADialogCalcColumn(ListView, yCH);
				}
				if (lFCC != null)
                    E2KGUIManager.FormsWatchDog.PELMETRAShowOrActivateForm(lFCC);
            }
        }

        /// <summary>
        /// Lists the distinct values of a column. When the range dialog is shown it can also ask
        /// for counts, giving lines of value, tab, count; without a selection the dialog is skipped
        /// and plain values are listed. Example: A, B, A counted gives A then tab 2, and B then tab
        /// 1. Lines are sorted as text, so counts do not affect the order.
        /// </summary>
        private void OnGetDistinct(PELMETRAListViewColumnHeader yCH)
        {
            if (ItemCount == 0)
                return;

            bool lUseSelection = false;
			bool lIsCounted = false;
            if (ListView.SelectedItems.Count > 0)
            {
				var lRes = PELMETRAListViewHelpers.ShowPELMETRADialogSelectionRangeDistinct(
                    this,
					out lIsCounted);
				if (lRes == PELMETRAListViewSelectionRange.None)
					return;
				if (lRes == PELMETRAListViewSelectionRange.SelectedElements)
					lUseSelection = true;
			}
            var lDoubles = new HashtableEx<string, int>();

            var lItems = (lUseSelection == true) ? PELMETRAGetSelectedItems<PELMETRAListViewItem>() : PELMETRAGetItems<PELMETRAListViewItem>();
            foreach (PELMETRAListViewItem lLVI in lItems)
			{
				var lColHeader = lLVI.SubItems[yCH.ColumnHeaderEffective.Index];
				var lVal = lColHeader.Text;

				int lCount = lDoubles[lVal, 0];
                lCount++;
                lDoubles[lVal] = lCount;
            }
            if (lDoubles.Count > 0)
            {
				var lList = new List<string>();
                if (lIsCounted == true)
                {
					foreach (var lKey in lDoubles.KeysToArray())
					{
						lList.Add($"{lKey}\t{lDoubles[lKey]}");
					}
				}
                else
                {
					foreach (var lKey in lDoubles.KeysToArray())
					{
						lList.Add($"{lKey}");
					}
				}

                lList.Sort();

                string lRes = StringHelpers.CombineLines(lList.ToArray());
                E2KGUIManager.Viewers.PlainText.ShowText($"Spaltenwerte für Spalte: {yCH.Text}", lRes);
            }

        }
		/// <summary>
		/// Nothing to export from an empty list; otherwise a modal column-to-text dialog does the
		/// work.
		/// </summary>
		private void OnExportColumns()
		{
			if (ItemCount == 0)
				return;

			using (var lDlg = new PELMETRADialogListViewColumns2Text(this))
				lDlg.ShowDialog(this);

		}
		/// <summary>
		/// Copies one ID per line from the chosen range and reports how many were copied; an empty
		/// list exits before any dialog.
		/// </summary>
		private void OnCopyIDs()
		{
			if (ItemCount == 0)
				return;

			bool lUseSelection = false;
			if (ListView.SelectedItems.Count > 0)
			{
				var lRes = PELMETRAListViewHelpers.ShowPELMETRADialogSelectionRange(
					this,
					"Kopieren",
					"Was soll ausgegeben werden?",
					"Nur ausgewählte Elemente",
					"Alle Elemente dieser Liste");
				if (lRes == PELMETRAListViewSelectionRange.None)
					return;
				if (lRes == PELMETRAListViewSelectionRange.SelectedElements)
					lUseSelection = true;
			}
			var lSB = new StringBuilder();

			int lCount = 0;
			var lItems = (lUseSelection == true) ? PELMETRAGetSelectedItems<PELMETRAListViewItem>() : PELMETRAGetItems<PELMETRAListViewItem>();
			foreach (PELMETRAListViewItem lLVI in lItems)
			{
				lSB.AppendLine($"{lLVI.ID}");
				lCount++;
			}

			PELMETRAClipBoard.SetText(lSB.ToString());
			PELMETRADialogInfo.Show(this, "IDs kopieren", $"{lCount} Item-IDs wurden in die Zwischenablage kopiert.");
		}

		#endregion HeaderHandling


		#region SearchTextDialog

		private void OnSearchText(PELMETRAListViewColumnHeader yCH)
		{
			PELMETRAShowFormListControlSearchText(yCH);
		}

		/// <summary>
		/// These Show methods may be called from any thread; off the UI thread they call themselves
		/// again through Invoke and wait. The tool strip is visible only in Simple style with
		/// SimpleToolstripVisible set.
		/// </summary>
		public void ShowToolStripVisibility()
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(ShowToolStripVisibility));
				return;
			}

			toolStrip.Visible = PELMETRAConfig.ContextMenuStyle == PELMETRAListControlMenuStyle.Simple && PELMETRAConfig.SimpleToolstripVisible;
		}

		public void ShowXAbleMenuItems()
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(ShowXAbleMenuItems));
				return;
			}
			OnE2KXAbleMenuItems(new PELMETRAMenuItemEventArgs(false));
		}
		public void ShowColumnToolTips()
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(ShowColumnToolTips));
				return;
			}
			ListView.ShowColumnToolTips = PELMETRAConfig.ShowColumnToolTips;
		}

		#endregion SearchTextDialog


		#region Events

		/// <summary>
		/// The protected virtual On methods are the override points; each default implementation
		/// raises the matching event with this control as sender.
		/// </summary>
		protected virtual void OnPELMETRAHandleListStyleChanged(HandledEventArgs e)
		{
			RaisePELMETRAHandleListStyleChanged(this, e);
		}




		protected virtual void OnPELMETRAListViewBeforeDeleteSelectedItems(PELMETRAListViewSelectedItemsEventArgs e)
        {
            RaisePELMETRAListViewBeforeDeleteSelectedItems(this, e);
        }

        protected virtual void OnPELMETRAListViewDeleteSelectedItems(PELMETRAListViewSelectedItemsEventArgs e)
        {
            RaisePELMETRAListViewDeleteSelectedItems(this, e);
        }

        protected virtual void OnPELMETRAListViewAfterDeleteSelectedItems(PELMETRAListViewSelectedItemsEventArgs e)
        {
            RaisePELMETRAListViewAfterDeleteSelectedItems(this, e);
        }

		protected virtual void OnPELMETRAListViewItemsCheckStateChanged(PELMETRAListViewItemsEventArgs e)
		{
			RaisePELMETRAListViewItemsCheckStateChanged(this, e);
		}

		protected virtual void OnPELMETRAHandleClearList(PELMETRAListViewClearListEventArgs e)
        {
            RaisePELMETRAHandleClearList(this, e);
		}

		/// <summary>
		/// Handlers run first; if none set Handled, the configured double-click behaviour opens the
		/// selection. Open and SingleSelect differ only in the operation type passed, and the
		/// mouse-click flag is true here.
		/// </summary>
		protected virtual void OnPELMETRAListViewMouseDoubleClick(PELMETRAListViewClickEventArgs e)
		{
			RaisePELMETRAListViewMouseDoubleClick(this, e);
			if (!e.Handled)
			{
				switch (PELMETRAConfig.DoubleClickBehaviour)
				{
					case PELMETRAListControlDoubleClickBehaviour.Open:
					    // Menu states are recalculated before PELMETRACanOpen, because it reads the
					    // Open item's availability.
					    PELMETRAListContextMenuBase.XAbleMenuBase(this, PELMETRAGetFirstSelectedListViewItem(), PELMETRAMenuItemEventArgs.Empty);
                        if (PELMETRACanOpen())
                        {
                            PELMETRAOpenSelectedItems(PELMETRAListViewItemOperationType.Open, true);
                        }
                        break;
					case PELMETRAListControlDoubleClickBehaviour.SingleSelect:
						PELMETRAListContextMenuBase.XAbleMenuBase(this,PELMETRAGetFirstSelectedListViewItem(), PELMETRAMenuItemEventArgs.Empty);
                        if (PELMETRACanOpen())
						{
							PELMETRAOpenSelectedItems(PELMETRAListViewItemOperationType.SingleSelect, true);
						}
                        break;
                    default:
                        break;
                }
			}
		}
        
        protected virtual void OnPELMETRAListViewMouseClick(PELMETRAListViewClickEventArgs e)
        {
            RaisePELMETRAListViewMouseClick(this, e);
        }

        protected virtual void OnPELMETRAListViewCheckBoxColumnClick(PELMETRAListViewClickEventArgs e)
		{
			RaisePELMETRAListViewCheckBoxColumnClick(this, e);
		}
        protected virtual void OnPELMETRAListViewImageColumnClick(PELMETRAListViewClickEventArgs e)
        {
			RaisePELMETRAListViewImageColumnClick(this, e);
        }

        protected virtual void OnPELMETRAListViewSelectedIndexChangedTimerTick()
        {
            RaisePELMETRAListViewSelectedIndexChangedTimerTick(this, EventArgs.Empty);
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

		protected virtual void OnPELMETRAListViewOpenSelectedItems(PELMETRAListViewSelectedItemsEventArgs e)
		{
			RaisePELMETRAListViewOpenSelectedItems(this, e);
		}

		protected virtual void OnPELMETRAListViewKeyUp(PELMETRAListViewKeyEventArgs e)
        {
            RaisePELMETRAListViewKeyUp(this, e);
        }

        protected virtual void OnPELMETRAListCountChanged(PELMETRAIntSelectedEventArgs e)
        {
            RaisePELMETRAListCountChanged(this, e);
        }

        protected virtual void OnPELMETRAListViewAfterSetAllItemsCheckState()
        {
            RaisePELMETRAListViewAfterSetAllItemsCheckState(this, EventArgs.Empty);
        }

		protected virtual void OnPELMETRAListViewBeforeRefreshItem(PELMETRAListViewItemEventArgs e)
		{
			RaisePELMETRAListViewBeforeRefreshItem(this, e);
		}
		protected virtual void OnPELMETRAListViewAfterRefreshItem(PELMETRAListViewItemEventArgs e)
        {
            RaisePELMETRAListViewAfterRefreshItem(this, e);
        }

		protected virtual void OnPELMETRAListViewItemExpandedChanged(PELMETRAListViewItemEventArgs e)
		{
			RaisePELMETRAListViewItemExpandedChanged(this, e);
		}


		#endregion Events







		#region ExportHTML

		/// <summary>
		/// The default title is a new GUID string on every call, and it also becomes the file name;
		/// overrides can give a readable title.
		/// </summary>
		protected virtual string OnPELMETRAGetHTMLExportTitle()
		{
			return (Guid.NewGuid()).ToString();
		}

		protected virtual void OnPELMETRABeforeCreateHTMLExport(IWin32Window yParent, ExportListViewHTMLArgs yArgs)
		{

		}
		/// <summary>
		/// Reports success or failure to the user depending on whether the export listener caught
		/// exceptions.
		/// </summary>
		protected virtual void OnPELMETRAAfterCreateHTMLExport(IWin32Window yParent, ExportListViewHTMLArgs yArgs)
		{
			if (yArgs.Listener.HasCatchedExceptions)
			{
				MessageBox.Show(yParent,
					$"Fehler beim Erstellen der\r\nExport-Datei: '{yArgs.FilePath}'!",
					"Export nach HTML", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			else
			{
				MessageBox.Show(yParent,
					$"Export-Datei: '{yArgs.FilePath}' erfolgreich erzeugt!",
					"Export nach HTML", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}


		/// <summary>
		/// Exports the list to an HTML file with a prompt, a date and time stamp, and opening the
		/// result afterwards. A null or empty list exits at once. With a selection the user picks
		/// selected rows or all. The after hook and its message box run only when the export helper
		/// returns true.
		/// </summary>
		protected void PELMETRAExportToHTML(IWin32Window yParent)
		{
			if (ListView == null)
				return;
			if (ListView.ItemCount == 0)
				return;
			var lArgs = new ExportListViewHTMLArgs(ListView);
			lArgs.ShowDateTime = true;
			lArgs.Prompt = true;
			lArgs.OpenAfterwardsInShell = true;
			lArgs.Title = OnPELMETRAGetHTMLExportTitle();
			// The file path is the title with characters that are invalid in file names stripped.
			lArgs.FilePath = StringHelpers.StripToValidFileName(lArgs.Title);
			if (ListView.SelectedItems.Count > 0)
			{
				var lRes = PELMETRAListViewHelpers.ShowPELMETRADialogSelectionRange(
					yParent,
					"EXPORT",
					"Was soll ausgegeben werden?",
					"Nur ausgewählte Elemente",
					"Alle Elemente dieser Liste");
				if (lRes == PELMETRAListViewSelectionRange.None)
					return;
				if (lRes == PELMETRAListViewSelectionRange.SelectedElements)
					lArgs.OnlySelectedListViewItems = true;
			}
			OnPELMETRABeforeCreateHTMLExport(yParent, lArgs);
			if (ExportToHTMLHelper.ExportListViewToHTMLFile(lArgs))
			{
				if (lArgs.Listener.HasCatchedExceptions)
				{
					DebugLogE.WriteLine("Fehler beim Exportieren in HTML-Datei:\r\n{0}", lArgs.Listener);
				}
				OnPELMETRAAfterCreateHTMLExport(yParent, lArgs);
			}
		}

		#endregion ExportHTML


		#region Print
		/// <summary>
		/// Empty by default; printing only happens when an override handles it.
		/// </summary>
		protected virtual void OnPELMETRAPrintSelectedItems(HandledEventArgs e)
		{
		}
		/// <summary>
		/// Checks for a list view, Standard style with an available Print item and a non-empty list
		/// before calling the print hook.
		/// </summary>
		protected void PELMETRAPrintSelectedItems()
		{
			if (ListView == null)
				return;
			if (!PELMETRACanPrint())
				return;
			if (ListView.ItemCount == 0)
				return;

			var lArgs = new HandledEventArgs();
			OnPELMETRAPrintSelectedItems(lArgs);
		}

		#endregion Print


		#region ColumnHeaders



        /// <summary>
        /// Ermittelt alle Header-Objekte dieser ListView-Steuerung, dabei wird unterschieden ob es sich um
        /// Standardspalten oder als Standard definierte Spalten in Abgrenzung zu optionalen Spalten handelt.
        /// </summary>
        /// <returns>Array von PELMETRAListViewColumnHeader mit allen Spaltenkonfigurationen.</returns>
        public virtual PELMETRAListViewColumnHeader[] PELMETRAGetDefaultColumnHeaders()
        {
            // Returns an empty array, not null, when there is no list view.
            if (ListView != null)
                return ListView.PELMETRAColumnHeaders.PELMETRAGetDefaultHeaders();

			return new PELMETRAListViewColumnHeader[] { };
        }


		protected virtual void OnPELMETRAColumnHeadersInteractiveChanged(EventArgs e)
		{
			RaisePELMETRAColumnHeadersInteractiveChanged(this, e);
		}
		protected virtual void OnPELMETRAColumnHeaderSortChanged(PELMETRAListViewColumnEventArgs e)
		{
			RaisePELMETRAColumHeaderSortChanged(this, e);
		}


		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAListViewColumnHeader PELMETRASortedColumnHeader
        {
            get { return ListView.PELMETRASortedColumnHeader; }
        }


        /// <summary>
        /// The sort wrappers return the list view's result unchanged.
        /// </summary>
        public bool PELMETRAReSortList()
        {
            return ListView.PELMETRAReSortList();
        }

        public bool PELMETRASortList(String yColumnName, SortOrder ySortOrder)
        {
            return ListView.PELMETRASortList(yColumnName, ySortOrder);
        }

        public bool PELMETRASortList(PELMETRAListViewColumnHeader yColumnHeader, SortOrder ySortOrder)
        {
            return ListView.PELMETRASortList(yColumnHeader, ySortOrder);
        }

        #endregion ColumnHeaders


        #region GUIEvents

        /// <summary>
        /// Entry from the GUI manager's aware-control interface; it goes through the same
        /// marshalling as the event subscription.
        /// </summary>
        void IE2KGUIEventAwareControl.OnE2KGUIEventOccurred(E2KGUIEventArgs e)
        {
            InternRaiseOnE2KGUIEventOccurred(e);
        }




        private delegate void InternRaiseOnE2KGUIEventOccurredHandler(E2KGUIEventArgs e);
        /// <summary>
        /// Ignores events while the GUI is closing. Off the UI thread it reposts itself with
        /// BeginInvoke and returns without waiting. Every event reaches OnE2KGUIEventOccurred; item
        /// operations reach OnE2KGUIEventListControlItemOperationOccurred only when the event's
        /// ChannelID equals this control's InstanceID. Exceptions from overrides are logged, not
        /// rethrown.
        /// </summary>
        private void InternRaiseOnE2KGUIEventOccurred(E2KGUIEventArgs e)
        {
			if (E2KGUIManager.GUIIsClosing)
				return;

			if (InvokeRequired)
            {
                BeginInvoke(new InternRaiseOnE2KGUIEventOccurredHandler(InternRaiseOnE2KGUIEventOccurred), e);
                return;
            }
            try
            {
                OnE2KGUIEventOccurred(e);
                if (InstanceID == e.ChannelID)
                {
                    var lce = e as E2KGUIEventListControlItemOperationArgs;
                    if (lce != null)
                    {
                        E2KGUIManager.DebugLog.AddIfActive("PELMETRAListControls", "OnE2KGUIEventListControlItemOperationOccurred: {0}", lce.Operation);
                        OnE2KGUIEventListControlItemOperationOccurred(lce);
                    }
                }
            }
            catch (Exception eee)
            {
                DebugLogE.WriteLine("PELMETRAListControl.OnE2KGUIEventOccurred\r\n{0}", new ExceptionInfo(eee));
            }
        }
        protected virtual void OnE2KGUIEventOccurred(E2KGUIEventArgs e)
        {
        }
        protected virtual void OnE2KGUIEventListControlItemOperationOccurred(E2KGUIEventListControlItemOperationArgs e)
        {
        }

        /// <summary>
        /// Handles navigation requests aimed at this list as navigation host. A request on a host
        /// channel addressed to the host name registers its client if needed; SelectItem then
        /// selects the item by ID, and both SelectItem and QueryPosition are answered with a
        /// feedback event.
        /// </summary>
        private void E2KGUIEventsManager_GUIEventOccurred(E2KGUIEventArgs e)
        {
			if (E2KGUIManager.GUIIsClosing)
				return;

			InternRaiseOnE2KGUIEventOccurred(e);

            if (PELMETRAConfig.NavigationHost.IsChannel(e.ChannelID))
            {
                var lNav = e as E2KGUIEventItemNavigationOperationArgs;

                if (lNav != null && lNav.Reciever == PELMETRAConfig.NavigationHost.HostName)
                {
                    if (!PELMETRAConfig.NavigationHost.IsClientConnected(lNav.ChannelID, lNav.ClientID))
                        PELMETRAConfig.NavigationHost.AddNavigationClient(lNav.ChannelID, lNav.ClientID);

                    if (PELMETRAConfig.NavigationHost.IsClientConnected(lNav.ChannelID, lNav.ClientID))
                    {
                        // Only SelectItem and QueryPosition lead to feedback.
                        // TerminateConnection unregisters the client, and any other operation is
                        // ignored.
                        switch (lNav.Operation)
                        {
							case E2KGUIEventItemNavigationOperation.SelectItem:
							case E2KGUIEventItemNavigationOperation.QueryPosition:
                                break;
                            case E2KGUIEventItemNavigationOperation.TerminateConnection:
                                PELMETRAConfig.NavigationHost.RemoveNavigationClient(lNav.ChannelID, lNav.ClientID);
                                return;
                            default:
                                return;
                        }
                        if (lNav.Operation == E2KGUIEventItemNavigationOperation.SelectItem)
                        {
                            PELMETRASelectItemByID(lNav.ItemID, true);
                        }
                        RaiseNavigationFeedbackEvent(e.ChannelID);
                    }
                }
            }
        }

		#region IE2KNavigationEvents
		/// <summary>
		/// The four navigation helpers return Guid.Empty when the item or its list view is null or
		/// no matching item exists. With ySameIndentLevel they search among items at the item's own
		/// indent level; otherwise they use plain row order.
		/// </summary>
		public Guid GetFirstItemID(PELMETRAListViewItem yLVI, bool ySameIndentLevel)
		{
			if (yLVI != null)
			{
				var lLV = yLVI.PELMETRAParentListView;
				if (lLV != null)
				{
					if (ySameIndentLevel)
					{
						var lLVI = lLV.GetFirstItemWithSameIndentLevel(yLVI);
						if (lLVI != null)
							return lLVI.ID;
					}
					else
						return lLV.GetFirstRowItemID();
				}
			}
			return Guid.Empty;
		}
		public Guid GetPreviousItemID(PELMETRAListViewItem yLVI, bool ySameIndentLevel)
		{
			if (yLVI != null)
			{
				var lLV = yLVI.PELMETRAParentListView;
				if (lLV != null)
				{
					if (ySameIndentLevel)
					{
						var lLVI = lLV.GetPreviousItemWithSameIndentLevel(yLVI);
						if (lLVI != null)
							return lLVI.ID;
					}
					else
						return lLV.GetPreviousToItemID(yLVI);
				}
			}
			return Guid.Empty;
		}
		public Guid GetNextItemID(PELMETRAListViewItem yLVI, bool ySameIndentLevel)
		{
			if (yLVI != null)
			{
				var lLV = yLVI.PELMETRAParentListView;
				if (lLV != null)
				{
					if (ySameIndentLevel)
					{
						var lLVI = lLV.GetNextItemWithSameIndentLevel(yLVI);
						if (lLVI != null)
							return lLVI.ID;
					}
					else
						return lLV.GetNextToItemID(yLVI);
				}
			}
			return Guid.Empty;
		}
		public Guid GetLastItemID(PELMETRAListViewItem yLVI, bool ySameIndentLevel)
		{
			if (yLVI != null)
			{
				var lLV = yLVI.PELMETRAParentListView;
				if (lLV != null)
				{
					if (ySameIndentLevel)
					{
						var lLVI = lLV.GetLastItemWithSameIndentLevel(yLVI);
						if (lLVI != null)
							return lLVI.ID;
					}
					else
						return lLV.GetLastRowItemID();
				}
			}
			return Guid.Empty;
		}
		#endregion IE2KNavigationEvents


		private delegate void RaiseNavigationFeedbackEventDelegate(Guid yChannelID);
		/// <summary>
		/// Sends the position of the first selected item to navigation clients: its ID plus first,
		/// previous, next and last IDs from the overridable getters. Nothing is sent while the host
		/// name is empty or nothing is selected. Off the UI thread it reposts itself without
		/// waiting.
		/// </summary>
		private void RaiseNavigationFeedbackEvent(Guid yChannelID)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new RaiseNavigationFeedbackEventDelegate(RaiseNavigationFeedbackEvent), yChannelID);
                return;
            }

            if (PELMETRAConfig.NavigationHost.HostName != "")
            {
                var lLVI = PELMETRAGetFirstSelectedListViewItem();
				if (lLVI != null)
				{
					Guid lID = lLVI.ID;
					bool lSIL = PELMETRAConfig.NavigationHost.SameIndentLevel;
					var lFirst = OnPELMETRANavigationGetFirstItemID(lLVI, lSIL);
					var lPrev = OnPELMETRANavigationGetPreviousItemID(lLVI, lSIL);
					var lNext = OnPELMETRANavigationGetNextItemID(lLVI, lSIL);
					var lLast = OnPELMETRANavigationGetLastItemID(lLVI, lSIL);
					E2KGUIManager.DebugLog.AddIfActive("PELMETRAListNavigator",
						"NAV-IDS: SameIndent: {0}\r\nFirst: {1}\r\nPrev: {2}\r\nNext: {3}\r\nLast: {4}\r\n", lSIL, lFirst, lPrev, lNext, lLast);
					var lArgs = new E2KGUIEventItemNavigationFeedbackArgs(
						PELMETRAConfig.NavigationHost.HostName,
						"",
						yChannelID,
						lID,
						lFirst,
						lPrev,
						lNext,
						lLast
					);
					E2KGUIManager.Events.RaiseGUIEvent(lArgs);
				}
            }
        }

        /// <summary>
        /// Overridable so derived lists can define their own navigation order; the defaults use the
        /// public Get ItemID methods above.
        /// </summary>
        protected virtual Guid OnPELMETRANavigationGetFirstItemID(PELMETRAListViewItem ySelectedItem, bool ySameIndentLevel)
        {
            return GetFirstItemID(ySelectedItem, ySameIndentLevel);
        }
        protected virtual Guid OnPELMETRANavigationGetPreviousItemID(PELMETRAListViewItem ySelectedItem, bool ySameIndentLevel)
        {
            return GetPreviousItemID(ySelectedItem, ySameIndentLevel);
        }
        protected virtual Guid OnPELMETRANavigationGetNextItemID(PELMETRAListViewItem ySelectedItem, bool ySameIndentLevel)
        {
            return GetNextItemID(ySelectedItem, ySameIndentLevel);
        }
        protected virtual Guid OnPELMETRANavigationGetLastItemID(PELMETRAListViewItem ySelectedItem, bool ySameIndentLevel)
        {
            return GetLastItemID(ySelectedItem, ySameIndentLevel);
        }


        #endregion GUIEvents



		#region IE2KListControl


		#region CollectingEvents
		/// <summary>
		/// All notifications go to OnPELMETRADataChangedNotification; ControlValueChange is used
		/// after moves, ForcedNotification by the SetDataChanged overloads.
		/// </summary>
		public void PELMETRANotifyEventControlValueChanged()
		{
			PELMETRANotifyEventOccurred(new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ControlValueChange, ""));
		}
        public void PELMETRANotifyEventOccurred(PELMETRANotificationEventArgs e)
        {
            OnPELMETRADataChangedNotification(e);
        }

		public void PELMETRASetDataChanged()
		{
			OnPELMETRADataChangedNotification(
				new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ForcedNotification, ""));
		}

		public void PELMETRASetDataChanged(string yOperationName)
		{
			OnPELMETRADataChangedNotification(
				new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ForcedNotification, yOperationName));
		}

		public void PELMETRASetDataChanged(PELMETRANotificationEventArgs e)
		{
			OnPELMETRADataChangedNotification(e);
		}

		#endregion CollectingEvents


		/// <summary>
		/// The first two overloads build refresh args with auto-select by flag or by item ID and
		/// pass them on whole.
		/// </summary>
		public void PELMETRARefreshListDelayed(int yDelayMS, string yReason, bool yAutoSelectItem, bool yDoAutoClearList = false, params PELMETRANameObjectPair[] yNOPs)
		{
			PELMETRARefreshListDelayed(yDelayMS, new PELMETRAListViewRefreshListEventArgs(yReason, yAutoSelectItem, yDoAutoClearList, yNOPs));
		}

		public void PELMETRARefreshListDelayed(int yDelayMS, string yReason, Guid yAutoSelectItemID, bool yDoAutoClearList = false, params PELMETRANameObjectPair[] yNOPs)
		{
			PELMETRARefreshListDelayed(yDelayMS, new PELMETRAListViewRefreshListEventArgs(yReason, yAutoSelectItemID, yDoAutoClearList, yNOPs));
		}

		public void PELMETRARefreshListDelayed(int yDelayMS, PELMETRAListViewRefreshListEventArgs e)
		{
			// The args travel whole as a named pair, so the refresh keeps their auto-select and
			// auto-clear settings and their pairs.
			PELMETRARefreshListDelayed(yDelayMS, e.Reason, new PELMETRANameObjectPair(TIMER_CMD_REFRESH_EVENT_ARGS, e));
		}

		/// <summary>
		/// Packs the reason as the first pair, followed by the caller's pairs, and starts the
		/// timer. Example: delay 500 with reason Save starts TIMER_REFRESH with the pair
		/// ADDITIONAL_REASON=Save plus any extras.
		/// </summary>
		public void PELMETRARefreshListDelayed(int yDelayMS, string yReason, params PELMETRANameObjectPair[] yNOPs)
		{
			List<PELMETRANameObjectPair> lNOPs = new List<PELMETRANameObjectPair>();
			lNOPs.Add(new PELMETRANameObjectPair(TIMER_CMD_REFRESH_ADDITIONAL_REASON, yReason));
            lNOPs.AddRange(yNOPs);
            PELMETRAStartMultiPurposeTimer(TIMER_CMD_REFRESH, yDelayMS, lNOPs.ToArray());
		}

        protected override void OnPELMETRAMultiPurposeTimerElapsed(PELMETRATimerWithCommandEventArgs e)
		{
			if (e.Command == TIMER_CMD_REFRESH)
			{
				// A missing reason reads as an empty string. Args handed to the delayed refresh are
				// passed on as they are; otherwise all pairs, including the reason pair, are passed
				// to the refresh, which then uses the configured auto-select and auto-clear.
				string lReason = e.NOPValueAs<string>(TIMER_CMD_REFRESH_ADDITIONAL_REASON, "");
				PELMETRAListViewRefreshListEventArgs lArgs = e.NOPValueAs<PELMETRAListViewRefreshListEventArgs>(TIMER_CMD_REFRESH_EVENT_ARGS, null);
				if (lArgs != null)
					PELMETRARefreshList(lReason, lArgs);
				else
					PELMETRARefreshList(lReason, e.NOPs.GetElements());
			}
			else if(e.Command == TIMER_CMD_PERFORM_METHOD_INVOKER)
			{
				// Runs the delegate stored under DELEGATE, as queued by InternHandleEnterKey; any
				// other value under that name is ignored.
				if(e.NOPs.Contains("DELEGATE"))
				{
					if(e.NOPs["DELEGATE"].Value is MethodInvoker lMI)
						lMI.Invoke();
				}
			}
		}

		/// <summary>
		/// Only one search dialog exists per control: a second call activates the open one and
		/// ignores yHeader. The dialog is shown with the parent form as owner and clears the field
		/// when it closes.
		/// </summary>
		public void PELMETRAShowFormListControlSearchText(PELMETRAListViewColumnHeader yHeader = null)
		{
			if (formSearchText == null)
			{
				formSearchText = new PELMETRADialogListControlSearchText(this, yHeader);
				formSearchText.FormClosed += FormSearchText_FormClosed;
				formSearchText.Show(this.ParentForm);
			}
			else
			{
				formSearchText.Activate();
			}
		}

		private void FormSearchText_FormClosed(object sender, FormClosedEventArgs e)
		{
			formSearchText.FormClosed -= FormSearchText_FormClosed;
			formSearchText = null;
		}





		/// <summary>
		/// The search wrappers pass through to the list view and return its result.
		/// </summary>
		public int PELMETRASearchListView(int yStart, string ySearchText, bool yCaseSensitve, bool yWordsOnly, int yLimitToColumn)
		{
			return ListView.PELMETRASearchListViewRows(yStart, ySearchText, yCaseSensitve, yWordsOnly, yLimitToColumn);
		}
		public int PELMETRASearchListViewAndSelectMatches(string ySearchText, bool yCaseSensitve, bool yWordsOnly, bool yPreserveSelection, int yLimitToColumn)
		{
			return ListView.PELMETRASearchListViewAndSelectMatches(ySearchText, yCaseSensitve, yWordsOnly, yPreserveSelection, yLimitToColumn);
		}
        /// <summary>
        /// Paints the whole column AliceBlue in every row and logs the elapsed time.
        /// </summary>
        public void SetBackColor(PELMETRAListViewColumnHeader yHeader)
        {
            if (yHeader != null)
            {
				int lIndex = yHeader.ColumnHeaderEffective.Index;
				DateTime lBegin = DateTime.Now;
				foreach (ListViewItem lLVI in ListView.Items)
				{
					lLVI.SubItems[lIndex].BackColor = Color.AliceBlue;
				}
				DebugLog.WriteLine("{0}", (DateTime.Now-lBegin));
			}
        }

		/// <summary>
		/// Returns the index the new image receives. Example: with two state images present the new
		/// one gets index 2. The image is fetched by key from the shared image statifier.
		/// </summary>
		public int PELMETRAAddStateImage(string yName, string yImageKeyName)
		{
			int lIndex = StateImageListJIT.Images.Count;
			StateImageListJIT.Images.Add(yName, ImageListStatifier.GetEnsuredImage(yImageKeyName));
			return lIndex;
		}

		#region PELMETRAMovement
		/// <summary>
		/// ListViewNativeStyle moves the item in the list view and, only if it moved, calls the
		/// hook and sends a value-changed notification. ListControlNativeStyle leaves the move
		/// entirely to the hook override; any other behaviour does nothing.
		/// </summary>
		public void PELMETRAMoveSelectedItemDown()
        {
			switch (PELMETRAConfig.MovingBehaviour)
			{
				case PELMETRAListControlMenuMovingBehaviour.ListViewNativeStyle:
					if (listView.PELMETRAMoveSelectedItemDown())
					{
						OnPELMETRAMoveSelectedItemDown(new PELMETRAListViewItemEventArgs(PELMETRAGetFirstSelectedListViewItem()));
						this.PELMETRANotifyEventControlValueChanged();
					}
					break;
				case PELMETRAListControlMenuMovingBehaviour.ListControlNativeStyle:
					OnPELMETRAMoveSelectedItemDown(new PELMETRAListViewItemEventArgs(PELMETRAGetFirstSelectedListViewItem()));
					break;
				default:
					break;
			}
		}

        protected virtual void OnPELMETRAMoveSelectedItemDown(PELMETRAListViewItemEventArgs e)
        {
        }

        public void PELMETRAMoveSelectedItemUp()
        {
			switch (PELMETRAConfig.MovingBehaviour)
			{
				case PELMETRAListControlMenuMovingBehaviour.ListViewNativeStyle:
					if (listView.PELMETRAMoveSelectedItemUp())
					{
						OnPELMETRAMoveSelectedItemUp(new PELMETRAListViewItemEventArgs(PELMETRAGetFirstSelectedListViewItem()));
						this.PELMETRANotifyEventControlValueChanged();
					}
					break;
				case PELMETRAListControlMenuMovingBehaviour.ListControlNativeStyle:
					OnPELMETRAMoveSelectedItemUp(new PELMETRAListViewItemEventArgs(PELMETRAGetFirstSelectedListViewItem()));
					break;
				default:
					break;
			}
		}

        protected virtual void OnPELMETRAMoveSelectedItemUp(PELMETRAListViewItemEventArgs e)
        {
        }
		#endregion PELMETRAMovement



		/// <summary>
		/// An unknown column name gives an empty array.
		/// </summary>
		public string[] PELMETRAGetDistinctValues(string yColumnHeader, bool ySelectedOnly = false)
		{
			var lCH = ListView.PELMETRAColumnHeaders[yColumnHeader];
			if (lCH != null)
				return PELMETRAGetDistinctValues(lCH, ySelectedOnly);
			return new string[] { };
		}
		/// <summary>
		/// Example: values B, A, B give A and B. An empty list returns an empty array.
		/// </summary>
		public string[] PELMETRAGetDistinctValues(PELMETRAListViewColumnHeader yCH, bool ySelectedOnly = false)
		{
			List<string> lRes = new List<string>();

			if (ItemCount == 0)
				return lRes.ToArray();

			var lDoubles = new HashtableEx<string, int>();

			// All rows are read as PELMETRAListViewItemBase, but selected rows are read as
			// PELMETRAListViewItem. Both are iterated through the base type. Duplicates collapse to
			// one entry, and the result is sorted as text.
			var lItems = (ySelectedOnly == false) ? PELMETRAGetItems<PELMETRAListViewItemBase>() : PELMETRAGetSelectedItems<PELMETRAListViewItem>() ;
			foreach (PELMETRAListViewItemBase lLVI in lItems)
			{
				string lVal = lLVI.SubItems[yCH.ColumnHeaderEffective.Index].Text;
				int lCount = lDoubles[lVal, 0];
				lCount++;
				lDoubles[lVal] = lCount;
			}
			lRes.AddRange(lDoubles.KeysToArray());
			lRes.Sort();

			return lRes.ToArray();
		}


		#region SettingsHandling
		/// <summary>
		/// Updates the Open item's text on the active menu; nothing happens while that menu is
		/// null.
		/// </summary>
		public void SetOpenTextAccordingToDoubleClickBehaviour(PELMETRAListControlDoubleClickBehaviour yValue)
        {
            if (PELMETRAListContextMenuBase != null)
                PELMETRAListContextMenuBase.SetOpenTextAccordingToDoubleClickBehaviour(yValue);
        }
		#endregion SettingsHandling


		#region IE2KLiveApply

		/// <summary>
		/// Applies one config change at run time. value must carry the new setting: for
		/// DragDropSupport and DoubleClickBehaviour it is unboxed to the enum, for
		/// DefaultSearchColumn cast to string. Example: DragDropSupport None turns AllowDrop off,
		/// any other value turns it on. Items not listed only reach the base.
		/// </summary>
		protected internal override void OnLiveApplyConfigChanges(string configItem, object value = null)
		{
			base.OnLiveApplyConfigChanges(configItem, value);
			switch (configItem)
			{
				case nameof(PELMETRAConfig.DragDropSupport):
					if ((PELMETRAListViewDragDropSupport)value == PELMETRAListViewDragDropSupport.None)
						ListView.AllowDrop = false;
					else
						ListView.AllowDrop = true;
					break;
				case nameof(PELMETRAConfig.ContextMenuStyle):
					ShowToolStripVisibility();
					break;
				case nameof(PELMETRAConfig.SimpleToolstripVisible):
					ShowToolStripVisibility();
					break;
				case nameof(PELMETRAConfig.PreventDataChanges):
					ShowXAbleMenuItems();
					break;
				case nameof(PELMETRAConfig.DoubleClickBehaviour):
					SetOpenTextAccordingToDoubleClickBehaviour((PELMETRAListControlDoubleClickBehaviour)value);
					break;
				case nameof(PELMETRAConfig.DefaultSearchColumn):
					ListView.DefaultSearchColumn = (string)value;
					break;
				case nameof(PELMETRAConfig.ShowColumnToolTips):
					ShowColumnToolTips();
					break;
			}
		}


		/// <summary>
		/// Settings changes are left entirely to the base.
		/// </summary>
		protected internal override void OnLiveApplySettingsChanges(string settingsItem, object value = null)
		{
			base.OnLiveApplySettingsChanges(settingsItem, value);
		}


		#endregion IE2KLiveApply

		#endregion IE2KListControl
	}
}
