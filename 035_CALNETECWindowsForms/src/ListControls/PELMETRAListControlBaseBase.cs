/*
 * Base WinForms control for list screens. It lays out header, filter, message, list and details
 * panels, holds a config and a settings object, and forwards selection, refresh, add and remove
 * calls to the list view that a derived class returns from IListView. Public events live in the
 * inherited Events list and are raised from virtual hooks, so an override decides whether and when
 * subscribers run. The constructor does the run-mode wiring. OnLoad runs once, replays a refresh
 * requested before list-view events were linked, and may start a delayed-load timer. Refreshes,
 * previews of the selected item and asynchronous loads each follow a fixed order of hooks and
 * events.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.ProgressBars;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.ListControls {
	/// <summary>
	/// The four interfaces are implemented by explicit members that only pass their calls on to
	/// virtual hooks, so a derived class reacts by overriding those hooks rather than by
	/// reimplementing the interfaces.
	/// </summary>
	public class PELMETRAListControlBaseBase : PELMETRAFoundationControl, IE2KParentFormEventsConsumer, IE2KListControlConfigAware, IE2KListControlSettingsAware, IE2KListControlBase {

		/// <summary>
		/// Owns the two timers and the context-menu controller created in
		/// InitializeContextMenuController. Dispose releases it only on the disposing path, after
		/// the preview controller and drag-drop links have been let go.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Delay in milliseconds between OnLoad and the PELMETRADelayedLoad event when
		/// PELMETRAConfig.UseDelayedLoad is set.
		/// </summary>
		public const int DELAYED_ONLOAD_INTERVALL = 500;
		/// <summary>
		/// Shown in lblNoPreview by InitializeComponent, and restored by the parameterless
		/// PELMETRADetailsShowNoPreviewAvaliable, which also resets the label colour to black.
		/// </summary>
		protected const string DEFAULT_NOPREVIEW_AVALIABLE_TEXT = "<keine Vorschau verfügbar!>";

		#region Results
		/// <summary>
		/// Each key is a distinct object whose reference identity selects one slot in the inherited
		/// Events list. All handlers added under the same key are combined into one delegate in
		/// that slot, and the slot reads back as null once the last handler is removed.
		/// </summary>
		private object _eventKeyPELMETRAHandleShowPreview = new object();
		private object _eventKeyPELMETRAShowDetailsConfigurationDialog = new object();
		private object _eventKeyPELMETRAListViewStartDragDropOperation = new object();
		private object _eventKeyPELMETRAListViewDragDropOperationEnded = new object();
		private object _eventKeyPELMETRAOnCustomizeListControl = new object();
		private object _eventKeyPELMETRADelayedLoad = new object();
		private object _eventKeyPELMETRAAfterListControlSetupFinished = new object();
		private object _eventKeyPELMETRAAfterListViewItemsLoadedAsync = new object();
		private object _eventKeyPELMETRACreateListViewItem = new object();
		private object _eventKeyPELMETRAHandleRefreshList = new object();
		private object _eventKeyPELMETRABeforeRefreshList = new object();
		private object _eventKeyPELMETRAAfterRefreshList = new object();
		private object _eventKeyPELMETRAListViewRefreshSelectedItems = new object();
		private object _eventKeyPELMETRAHandleMenuOperation = new object();
		private object _eventKeyPELMETRAContextMenuBeforePopup = new object();
		private object _eventKeyPELMETRAContextMenuItemClicked = new object();

		/// <summary>
		/// Every event below follows one pattern: add and remove go through the Events list,
		/// IsHooked... reports whether the slot holds any delegate, and Raise... invokes the
		/// combined delegate synchronously on the calling thread without marshalling to the UI
		/// thread.
		/// </summary>
		[System.ComponentModel.Category("PELMETRAListControl")]
		public event CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemPreviewEventHandler PELMETRAHandleShowPreview {
			add { base.Events.AddHandler(_eventKeyPELMETRAHandleShowPreview, value); }
			remove { base.Events.RemoveHandler(_eventKeyPELMETRAHandleShowPreview, value); }
		}
		/// <summary>
		/// Lets derived code skip building event arguments when nobody listens;
		/// OnPELMETRACreateListViewItem uses the same check for its own event.
		/// </summary>
		protected bool IsHookedPELMETRAHandleShowPreview() {
			return (base.Events[_eventKeyPELMETRAHandleShowPreview] != null);
		}
		/// <summary>
		/// The slot is null when no handler is attached, so the null check turns raising into a
		/// no-op. The as-cast cannot fail for delegates added through the typed accessor.
		/// </summary>
		private void RaisePELMETRAHandleShowPreview(object ySender, CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemPreviewEventArgs yArgs) {
			CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemPreviewEventHandler handler = (base.Events[_eventKeyPELMETRAHandleShowPreview] as CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemPreviewEventHandler);
			if (handler != null) handler(ySender, yArgs);
		}
		/// <summary>
		/// Raised only through OnPELMETRADetailsShowConfigurationDialog, which
		/// PELMETRADetailsShowConfigurationDialog calls. An override of that hook that skips the
		/// base call silences this event.
		/// </summary>
		[Category("PELMETRAListControl")]
		public event System.EventHandler PELMETRAShowDetailsConfigurationDialog {
			add { base.Events.AddHandler(_eventKeyPELMETRAShowDetailsConfigurationDialog, value); }
			remove { base.Events.RemoveHandler(_eventKeyPELMETRAShowDetailsConfigurationDialog, value); }
		}
		protected bool IsHookedPELMETRAShowDetailsConfigurationDialog() {
			return (base.Events[_eventKeyPELMETRAShowDetailsConfigurationDialog] != null);
		}
		private void RaisePELMETRAShowDetailsConfigurationDialog(object ySender, System.EventArgs yArgs) {
			EventHandler handler = (base.Events[_eventKeyPELMETRAShowDetailsConfigurationDialog] as EventHandler);
			if (handler != null) handler(ySender, yArgs);
		}
		/// <summary>
		/// Raised through the virtual OnPELMETRAListViewStartDragDropOperation. The arguments are
		/// passed on unchanged, so anything a handler sets on them is visible to the caller of that
		/// hook.
		/// </summary>
		[Category("PELMETRAListControl")]
		[Description("PELMETRAConfig.DragDropSupport muss dazu Native sein sein!")]
		public event CALNETEC.Windows.Forms.ListViews.PELMETRAListViewDragDropOperationEventHandler PELMETRAListViewStartDragDropOperation {
			add { base.Events.AddHandler(_eventKeyPELMETRAListViewStartDragDropOperation, value); }
			remove { base.Events.RemoveHandler(_eventKeyPELMETRAListViewStartDragDropOperation, value); }
		}
		protected bool IsHookedPELMETRAListViewStartDragDropOperation() {
			return (base.Events[_eventKeyPELMETRAListViewStartDragDropOperation] != null);
		}
		private void RaisePELMETRAListViewStartDragDropOperation(object ySender, CALNETEC.Windows.Forms.ListViews.PELMETRAListViewDragDropOperationEventArgs yArgs) {
			CALNETEC.Windows.Forms.ListViews.PELMETRAListViewDragDropOperationEventHandler handler = (base.Events[_eventKeyPELMETRAListViewStartDragDropOperation] as CALNETEC.Windows.Forms.ListViews.PELMETRAListViewDragDropOperationEventHandler);
			if (handler != null) handler(ySender, yArgs);
		}
		/// <summary>
		/// Raised through OnPELMETRAListViewDragDropOperationEnded. It is separate from the
		/// handler-based drag-drop path below, which only reaches protected hooks and never this
		/// public event.
		/// </summary>
		[Category("PELMETRAListControl")]
		[Description("PELMETRAConfig.DragDropSupport muss dazu Native sein sein!")]
		public event PELMETRADragDropResultEventHandler PELMETRAListViewDragDropOperationEnded {
			add { base.Events.AddHandler(_eventKeyPELMETRAListViewDragDropOperationEnded, value); }
			remove { base.Events.RemoveHandler(_eventKeyPELMETRAListViewDragDropOperationEnded, value); }
		}
		protected bool IsHookedPELMETRAListViewDragDropOperationEnded() {
			return (base.Events[_eventKeyPELMETRAListViewDragDropOperationEnded] != null);
		}
		private void RaisePELMETRAListViewDragDropOperationEnded(object ySender, PELMETRADragDropResultEventArgs yArgs) {
			PELMETRADragDropResultEventHandler handler = (base.Events[_eventKeyPELMETRAListViewDragDropOperationEnded] as PELMETRADragDropResultEventHandler);
			if (handler != null) handler(ySender, yArgs);
		}
		/// <summary>
		/// Raised from OnPELMETRACustomizeListControl. PELMETRACustomizeListControl runs that hook
		/// only once per control unless it is called with yAgain set to true.
		/// </summary>
		[Category("PELMETRAListControl")]
		public event System.EventHandler PELMETRAOnCustomizeListControl {
			add { base.Events.AddHandler(_eventKeyPELMETRAOnCustomizeListControl, value); }
			remove { base.Events.RemoveHandler(_eventKeyPELMETRAOnCustomizeListControl, value); }
		}
		protected bool IsHookedPELMETRAOnCustomizeListControl() {
			return (base.Events[_eventKeyPELMETRAOnCustomizeListControl] != null);
		}

		private void RaisePELMETRAOnCustomizeListControl(object ySender, EventArgs yArgs) {
			EventHandler handler = (base.Events[_eventKeyPELMETRAOnCustomizeListControl] as EventHandler);
			if (handler != null) handler(ySender, yArgs);
		}


		/// <summary>
		/// Raised by OnPELMETRADelayedLoad after the one-shot timer that OnLoad starts when
		/// PELMETRAConfig.UseDelayedLoad is set. It therefore fires about DELAYED_ONLOAD_INTERVALL
		/// milliseconds after the first run-mode load.
		/// </summary>
		[Category("PELMETRAListControl")]
		public event System.EventHandler PELMETRADelayedLoad {
			add { base.Events.AddHandler(_eventKeyPELMETRADelayedLoad, value); }
			remove { base.Events.RemoveHandler(_eventKeyPELMETRADelayedLoad, value); }
		}
		protected bool IsHookedPELMETRADelayedLoad() {
			return (base.Events[_eventKeyPELMETRADelayedLoad] != null);
		}
		private void RaisePELMETRADelayedLoad(object ySender, System.EventArgs yArgs) {
			EventHandler handler = (base.Events[_eventKeyPELMETRADelayedLoad] as EventHandler);
			if (handler != null) handler(ySender, yArgs);
		}

		/// <summary>
		/// Wird ausgelöst wenn alle etwaigen Setting Files (Extended) UND das Setting File und etwaige Ext. Params geladen wurden. Wird
		/// unterhalb von PELMETRAOnCustomize...() ausgelöst
		/// </summary>
		[Category("PELMETRAListControl")]
		public event System.EventHandler PELMETRAAfterListControlSetupFinished {
			add { base.Events.AddHandler(_eventKeyPELMETRAAfterListControlSetupFinished, value); }
			remove { base.Events.RemoveHandler(_eventKeyPELMETRAAfterListControlSetupFinished, value); }
		}
		protected bool IsHookedPELMETRAAfterListControlSetupFinished() {
			return (base.Events[_eventKeyPELMETRAAfterListControlSetupFinished] != null);
		}
		/// <summary>
		/// Called once per control from OnLoad, after OnPELMETRALoadListViewSpecific and before any
		/// replayed refresh. The public event fires before the virtual overload with EventArgs
		/// runs.
		/// </summary>
		private void RaisePELMETRAAfterListControlSetupFinished(object ySender, System.EventArgs yArgs) {
			EventHandler handler = (base.Events[_eventKeyPELMETRAAfterListControlSetupFinished] as EventHandler);
			if (handler != null) handler(ySender, yArgs);
		}

		/// <summary>
		/// Raised on the UI thread from AfterListViewItemsLoadedAsync, after the loaded items have
		/// been handed to OnBulkAddItemsBase and before the end-fetch signal is sent.
		/// </summary>
		[Category("PELMETRAListControl")]
		public event System.EventHandler PELMETRAAfterListViewItemsLoadedAsync {
			add { base.Events.AddHandler(_eventKeyPELMETRAAfterListViewItemsLoadedAsync, value); }
			remove { base.Events.RemoveHandler(_eventKeyPELMETRAAfterListViewItemsLoadedAsync, value); }
		}
		protected bool IsHookedPELMETRAAfterListViewItemsLoadedAsync() {
			return (base.Events[_eventKeyPELMETRAAfterListViewItemsLoadedAsync] != null);
		}
		private void RaisePELMETRAAfterListViewItemsLoadedAsync(object ySender, System.EventArgs yArgs) {
			EventHandler handler = (base.Events[_eventKeyPELMETRAAfterListViewItemsLoadedAsync] as EventHandler);
			if (handler != null) handler(ySender, yArgs);
		}

		/// <summary>
		/// A handler creates the row by setting e.Item. This event is only asked when the list
		/// view's own OnPELMETRACreateListViewItem returned null for the object.
		/// </summary>
		[Category("PELMETRAListControl")]
		public event CALNETEC.Windows.Forms.ListViews.PELMETRACreateListViewItemEventHandler PELMETRACreateListViewItem {
			add { base.Events.AddHandler(_eventKeyPELMETRACreateListViewItem, value); }
			remove { base.Events.RemoveHandler(_eventKeyPELMETRACreateListViewItem, value); }
		}
		protected bool IsHookedPELMETRACreateListViewItem() {
			return (base.Events[_eventKeyPELMETRACreateListViewItem] != null);
		}
		private void RaisePELMETRACreateListViewItem(object ySender, CALNETEC.Windows.Forms.ListViews.PELMETRACreateListViewItemEventArgs yArgs) {
			CALNETEC.Windows.Forms.ListViews.PELMETRACreateListViewItemEventHandler handler = (base.Events[_eventKeyPELMETRACreateListViewItem] as CALNETEC.Windows.Forms.ListViews.PELMETRACreateListViewItemEventHandler);
			if (handler != null) handler(ySender, yArgs);
		}

		/// <summary>
		/// Raised by the virtual OnPELMETRAHandleRefreshList. OnPELMETRARefreshList does not call
		/// it itself; refresh subscribers get PELMETRABeforeRefreshList and
		/// PELMETRAAfterRefreshList.
		/// </summary>
		[Category("PELMETRAListControl")]
		public event CALNETEC.Windows.Forms.ListViews.PELMETRAListViewRefreshListEventHandler PELMETRAHandleRefreshList {
			add { base.Events.AddHandler(_eventKeyPELMETRAHandleRefreshList, value); }
			remove { base.Events.RemoveHandler(_eventKeyPELMETRAHandleRefreshList, value); }
		}
		protected bool IsHookedPELMETRAHandleRefreshList() {
			return (base.Events[_eventKeyPELMETRAHandleRefreshList] != null);
		}
		private void RaisePELMETRAHandleRefreshList(object ySender, CALNETEC.Windows.Forms.ListViews.PELMETRAListViewRefreshListEventArgs yArgs) {
			CALNETEC.Windows.Forms.ListViews.PELMETRAListViewRefreshListEventHandler handler = (base.Events[_eventKeyPELMETRAHandleRefreshList] as CALNETEC.Windows.Forms.ListViews.PELMETRAListViewRefreshListEventHandler);
			if (handler != null) handler(ySender, yArgs);
		}

		/// <summary>
		/// Raised inside OnPELMETRARefreshList after the auto-select ID has been remembered and the
		/// optional clear has run, and before the list view fills.
		/// </summary>
		[Category("PELMETRAListControl")]
		public event CALNETEC.Windows.Forms.ListViews.PELMETRAListViewRefreshListEventHandler PELMETRABeforeRefreshList {
			add { base.Events.AddHandler(_eventKeyPELMETRABeforeRefreshList, value); }
			remove { base.Events.RemoveHandler(_eventKeyPELMETRABeforeRefreshList, value); }
		}
		protected bool IsHookedPELMETRABeforeRefreshList() {
			return (base.Events[_eventKeyPELMETRABeforeRefreshList] != null);
		}
		private void RaisePELMETRABeforeRefreshList(object ySender, CALNETEC.Windows.Forms.ListViews.PELMETRAListViewRefreshListEventArgs yArgs) {
			CALNETEC.Windows.Forms.ListViews.PELMETRAListViewRefreshListEventHandler handler = (base.Events[_eventKeyPELMETRABeforeRefreshList] as CALNETEC.Windows.Forms.ListViews.PELMETRAListViewRefreshListEventHandler);
			if (handler != null) handler(ySender, yArgs);
		}

		/// <summary>
		/// Raised after PELMETRASignalEndFetchList, so IsFetching is already false in handlers. It
		/// comes before the remembered auto-select item is selected again.
		/// </summary>
		[Category("PELMETRAListControl")]
		public event CALNETEC.Windows.Forms.ListViews.PELMETRAListViewRefreshListEventHandler PELMETRAAfterRefreshList {
			add { base.Events.AddHandler(_eventKeyPELMETRAAfterRefreshList, value); }
			remove { base.Events.RemoveHandler(_eventKeyPELMETRAAfterRefreshList, value); }
		}
		protected bool IsHookedPELMETRAAfterRefreshList() {
			return (base.Events[_eventKeyPELMETRAAfterRefreshList] != null);
		}
		private void RaisePELMETRAAfterRefreshList(object ySender, CALNETEC.Windows.Forms.ListViews.PELMETRAListViewRefreshListEventArgs yArgs) {
			CALNETEC.Windows.Forms.ListViews.PELMETRAListViewRefreshListEventHandler handler = (base.Events[_eventKeyPELMETRAAfterRefreshList] as CALNETEC.Windows.Forms.ListViews.PELMETRAListViewRefreshListEventHandler);
			if (handler != null) handler(ySender, yArgs);
		}

		/// <summary>
		/// Handlers receive the current selection and may set Cancel. After they return,
		/// PELMETRARefreshSelectedItems refreshes whatever the arguments' SelectedItems then
		/// contain.
		/// </summary>
		[Category("PELMETRAListControl")]
		public event CALNETEC.Windows.Forms.ListViews.PELMETRAListViewSelectedItemsEventHandler PELMETRAListViewRefreshSelectedItems {
			add { base.Events.AddHandler(_eventKeyPELMETRAListViewRefreshSelectedItems, value); }
			remove { base.Events.RemoveHandler(_eventKeyPELMETRAListViewRefreshSelectedItems, value); }
		}
		protected bool IsHookedPELMETRAListViewRefreshSelectedItems() {
			return (base.Events[_eventKeyPELMETRAListViewRefreshSelectedItems] != null);
		}
		private void RaisePELMETRAListViewRefreshSelectedItems(object ySender, CALNETEC.Windows.Forms.ListViews.PELMETRAListViewSelectedItemsEventArgs yArgs) {
			CALNETEC.Windows.Forms.ListViews.PELMETRAListViewSelectedItemsEventHandler handler = (base.Events[_eventKeyPELMETRAListViewRefreshSelectedItems] as CALNETEC.Windows.Forms.ListViews.PELMETRAListViewSelectedItemsEventHandler);
			if (handler != null) handler(ySender, yArgs);
		}

		/// <summary>
		/// The three context-menu events are reached from the context-menu controller through
		/// private relay handlers and the public virtual On... methods, so an override of those
		/// methods sees each menu event first.
		/// </summary>
		[Category("PELMETRAContextMenu")]
		public event CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuHandleOperationEventHandler PELMETRAHandleMenuOperation {
			add { base.Events.AddHandler(_eventKeyPELMETRAHandleMenuOperation, value); }
			remove { base.Events.RemoveHandler(_eventKeyPELMETRAHandleMenuOperation, value); }
		}
		protected bool IsHookedPELMETRAHandleMenuOperation() {
			return (base.Events[_eventKeyPELMETRAHandleMenuOperation] != null);
		}
		private void RaisePELMETRAHandleMenuOperation(object ySender, CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuHandleOperationEventArgs yArgs) {
			CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuHandleOperationEventHandler handler = (base.Events[_eventKeyPELMETRAHandleMenuOperation] as CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuHandleOperationEventHandler);
			if (handler != null) handler(ySender, yArgs);
		}

		[Category("PELMETRAContextMenu")]
		public event CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuItemClickedEventHandler PELMETRAContextMenuItemClicked {
			add { base.Events.AddHandler(_eventKeyPELMETRAContextMenuItemClicked, value); }
			remove { base.Events.RemoveHandler(_eventKeyPELMETRAContextMenuItemClicked, value); }
		}
		protected bool IsHookedPELMETRAContextMenuItemClicked() {
			return (base.Events[_eventKeyPELMETRAContextMenuItemClicked] != null);
		}
		private void RaisePELMETRAContextMenuItemClicked(object ySender, CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuItemClickedEventArgs yArgs) {
			CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuItemClickedEventHandler handler = (base.Events[_eventKeyPELMETRAContextMenuItemClicked] as CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuItemClickedEventHandler);
			if (handler != null) handler(ySender, yArgs);
		}

		/// <summary>
		/// A handler may set Cancel, or leave CallE2KXAbleMenuItems false, to keep
		/// OnPELMETRAContextMenuBeforePopup from calling OnE2KXAbleMenuItems for the menu.
		/// </summary>
		[Category("PELMETRAContextMenu")]
		public event CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuBeforePopupEventHandler PELMETRAContextMenuBeforePopup {
			add { base.Events.AddHandler(_eventKeyPELMETRAContextMenuBeforePopup, value); }
			remove { base.Events.RemoveHandler(_eventKeyPELMETRAContextMenuBeforePopup, value); }
		}
		protected bool IsHookedPELMETRAContextMenuBeforePopup() {
			return (base.Events[_eventKeyPELMETRAContextMenuBeforePopup] != null);
		}
		private void RaisePELMETRAContextMenuBeforePopup(object ySender, CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuBeforePopupEventArgs yArgs) {
			CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuBeforePopupEventHandler handler = (base.Events[_eventKeyPELMETRAContextMenuBeforePopup] as CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuBeforePopupEventHandler);
			if (handler != null) handler(ySender, yArgs);
		}
		#endregion


		/// <summary>
		/// Panel für die Liste (PELMETRAListView, PELMETRADataGridView, etc) + Fenster für Details
		/// </summary>
		protected Panel panelListe;

		[Browsable(false)]
		public Panel NativePanelListe {
			get { return this.panelListe; }
		} //NativePanelListe

		/// <summary>
		/// Hosts the preview controls and panelDetailsIdle. PELMETRAShowDetailsPanel docks it
		/// Bottom, Right or Fill, and every preview routine scans its Controls for
		/// IE2KListControlPreviewControl instances.
		/// </summary>
		protected Panel panelDetails;

		[Browsable(false)]
		public Panel NativePanelHeader {
			get { return this.panelHeader; }
		} //NativePanelHeader

		/// <summary>
		/// Contains panelListe, splitterDetails and panelDetails. Their docking depends on z-order,
		/// which PELMETRAShowDetailsPanel changes with SendToBack and BringToFront.
		/// </summary>
		protected Panel panelContents;
		protected Panel panelHeader;
		protected Panel panelListFilter;

		[Browsable(false)]
		public Panel NativePanelDetails {
			get { return this.panelDetails; }
		} //NativePanelDetails

		/// <summary>
		/// Docked at the top and auto-sized, so it takes no height until PELMETRAShowMessage adds a
		/// label.
		/// </summary>
		protected PELMETRAMessagePanel panelMessages;

		[Browsable(false)]
		public PELMETRAMessagePanel PanelMessages {
			get { return this.panelMessages; }
		} //PanelMessages

		/// <summary>
		/// Returns null here. Almost every forwarding member (ItemCount, selection, refresh,
		/// ListUIEvents, the property setters) dereferences it, so a derived class must override it
		/// before any of them run or they throw NullReferenceException.
		/// </summary>
		protected internal virtual CALNETEC.Windows.Forms.ListViews.IE2KListViewBase IListView {
			get { return null; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected PELMETRABaseForm PELMETRAParentForm {
			get {
				// Null both when the control has no parent form yet and when the parent form is
				// not a PELMETRABaseForm.
				return ParentForm as PELMETRABaseForm;
			}
		}

		/// <summary>
		/// Set by the first run-mode OnLoad, so that any later OnLoad only logs and returns without
		/// repeating setup or starting a second delayed-load timer.
		/// </summary>
		private bool _isLoadAndEventsLinkedPerformed;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsLoadAndEventsLinkedPerformed {
			get { return _isLoadAndEventsLinkedPerformed; }
		}

		/// <summary>
		/// Wert gibt an, ob eine Liste mit Refresh o.ä. gerade geladen wird
		/// </summary>
		private bool _isFetching;

		/// <summary>
		/// True from PELMETRASignalStartFetchList until PELMETRASignalEndFetchList. Both run on the
		/// UI thread, so off-thread readers see a value that may change right after it is read.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsFetching {
			get { return _isFetching; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsFetchPerformedOnce {
			// DateTime.MinValue is the "never fetched" marker. The first start signal writes
			// DateTime.Now, which is always later, and this turns true.
			get { return (_lastFetchStartTime > System.DateTime.MinValue); }
		}

		private System.DateTime _lastFetchStartTime = System.DateTime.MinValue;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.DateTime LastFetchStartTime {
			get { return _lastFetchStartTime; }
		}

		/// <summary>
		/// Written only by the end signal. Until the first fetch ends it stays MinValue, and during
		/// a fetch it still holds the previous end, which is earlier than the current start.
		/// </summary>
		private System.DateTime _lastFetchEndTime = System.DateTime.MinValue;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.DateTime LastFetchEndTime {
			get { return _lastFetchEndTime; }
		}

		/// <summary>
		/// Holds the arguments of a refresh requested before IsEventsLinked was true. Only the
		/// latest request is kept, because a second early request overwrites the first; OnLoad
		/// replays it.
		/// </summary>
		private PELMETRAListViewRefreshListEventArgs _suspendRefreshUntilEventsLinked;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CALNETEC.Windows.Forms.StatusStack ListUIEvents {
			get {
				// The Enabled flag of this StatusStack gates PELMETRARefreshSelectedItems and the
				// PELMETRARefreshItem... methods; while it is false they do nothing.
				return IListView.UIEvents;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CALNETEC.Windows.Forms.ListViews.PELMETRAListViewStyle ListStyle {
			get { return IListView.ListStyle; }
			set { IListView.ListStyle = value; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool UseImageCache {
			get { return IListView.UseImageCache; }
			set { IListView.UseImageCache = value; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool TrapRefreshItem {
			get { return IListView.TrapRefreshItem; }
			set { IListView.TrapRefreshItem = value; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ItemCount {
			get { return IListView.ItemCount; }
		}

		/// <summary>
		/// Anzahl der Zeilen, solange nur eine Ebene vorhanden ist (flatView) und keine Subitems vorhanden sind ist das auch die
		/// rein physische Anzahl.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ItemCountRecursive {
			get { return IListView.ItemCountRecursive; }
		}

		/// <summary>
		/// Anzahl der selektierten Einträge
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedCount {
			get { return IListView.SelectedCount; }
		}

		/// <summary>
		/// Anzahl der selektierten Einträge (ThreadSave)
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedCountSafe {
			get { return IListView.SelectedCountSafe; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool VirtualMode {
			get { return IListView.VirtualMode; }
			// Getters of these forwarded properties read the list view on whatever thread calls
			// them. The setters go through an Apply...ThreadSafe method so the assignment happens
			// on the UI thread.
			set { ApplyVirtualModeThreadSafe(value); }
		}
		private void ApplyVirtualModeThreadSafe(bool yValue) {
			// When InvokeOnlyIfRequired returns true, the call has been handed to the lambda,
			// which re-enters this method. Only the call that gets false assigns the value, so the
			// assignment happens once.
			if (this.InvokeOnlyIfRequired(() => ApplyVirtualModeThreadSafe(yValue))) {
				return;
			}
			this.IListView.VirtualMode = yValue;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool MultiSelect {
			get { return IListView.MultiSelect; }
			set { ApplyMultiSelectThreadSafe(value); }
		}
		private void ApplyMultiSelectThreadSafe(bool yValue) {
			if (this.InvokeOnlyIfRequired(() => ApplyMultiSelectThreadSafe(yValue))) {
				return;
			}
			this.IListView.MultiSelect = yValue;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CALNETEC.Windows.Forms.ListViews.PELMETRAListViewNoElementsInformation NoElements {
			get { return IListView.NoElements; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CALNETEC.Windows.Forms.ListViews.PELMETRAListViewNoElementsInformation InProgress {
			get { return IListView.InProgress; }
		}



		/// <summary>
		/// ColumnHeadears des PELMETRAListView
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CALNETEC.Windows.Forms.ListViews.PELMETRAListViewColumnHeaderCollection PELMETRAColumnHeaders {
			get { return IListView.PELMETRAColumnHeaders; }
		}

		/// <summary>
		/// Clears the list first (items, messages, previews) so that rows built for the old columns
		/// do not survive. The header hook then fills the collection, which is applied to the list
		/// view. With yClearBefore false, new headers are added to the existing collection.
		/// </summary>
		public void PELMETRAColumnHeadersEnsureHeaders(bool yClearBefore = true) {
			this.PELMETRAClearList();
			if (yClearBefore) this.PELMETRAColumnHeaders.PELMETRAClearHeaderCollection();

			this.OnPELMETRAColumnHeadersCreateHeaders();
			this.PELMETRAColumnHeaders.PELMETRAApplyToListView();
		}
		/// <summary>
		/// Empty here. A derived class adds its columns in this hook, usually through
		/// PELMETRAAddColumnHeader; PELMETRAColumnHeadersEnsureHeaders calls it between clearing
		/// and applying.
		/// </summary>
		protected virtual void OnPELMETRAColumnHeadersCreateHeaders() {

		}

		/// <summary>
		/// Defaults: width 200, minimum 10, maximum Int32.MaxValue / 2, which evaluates to
		/// 1073741823, no sort and no auto size. The header is only added to the collection; the
		/// list view sees it when PELMETRAApplyToListView runs.
		/// </summary>
		public CALNETEC.Windows.Forms.ListViews.PELMETRAListViewColumnHeader PELMETRAAddColumnHeader(string yName, string yText, int yWidth = 200, HorizontalAlignment yTextAlign = HorizontalAlignment.Left, bool yVisible = true, PELMETRAListAutoSizeType yAutoSize = PELMETRAListAutoSizeType.None, int yMinimumWidth = 10, int yMaximumWidth = Int32.MaxValue / 2, PELMETRAListSortType ySortType = PELMETRAListSortType.None, string yToolTipText = null, string yDescription = null) {
			return this.PELMETRAColumnHeaders.Add(yName, yText, yWidth, yTextAlign, yVisible, yAutoSize, yMinimumWidth, yMaximumWidth, ySortType, yToolTipText, yDescription);
		}

		/// <summary>
		/// The item fills the headers itself and is given this control cast to PELMETRAListControl,
		/// which is null if the control is of another type. By default the item is disposed
		/// afterwards, so it should be a throwaway template; pass false to keep using it.
		/// </summary>
		public void PELMETRAApplyColumnHeadersFrom(CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemBase yItem, bool yDisposeItem = true) {
			yItem.ApplyColumnHeaders(this as PELMETRAListControl);
			OnPELMETRAAfterApplyColumnHeadersFrom(this.PELMETRAColumnHeaders);
			if (yDisposeItem) yItem.Dispose();
		}
		protected virtual void OnPELMETRAAfterApplyColumnHeadersFrom(CALNETEC.Windows.Forms.ListViews.PELMETRAListViewColumnHeaderCollection yHeaders) {

		}

		public void PELMETRAResetColumnHeadersToDefault() {
			this.PELMETRAColumnHeaders.PELMETRAResetColumnHeadersToDefault();
		}

		public void PELMETRASetColumnHeaderText(string yName, string yText) {
			this.PELMETRAColumnHeaders.SetColumnHeaderText(yName, yText);
		}

		public CALNETEC.Windows.Forms.ListViews.PELMETRAListViewColumnHeader PELMETRAGetColumHeaderAtMousePosition() {
			return this.IListView.PELMETRAGetColumHeaderAtMousePosition();
		}





		/// <summary>
		/// Created in the constructor before InitializeComponent and never replaced in this class,
		/// so PELMETRAConfig is non-null from then on.
		/// </summary>
		private PELMETRAListControlConfig _config;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAListControlConfig PELMETRAConfig {
			get { return _config; }
		}

		/// <summary>
		/// These checks read the config directly. PELMETRACanShowDetails also decides
		/// PELMETRAIsShowingDetails and whether PELMETRAShowDetailsPanel shows the panel at all.
		/// </summary>
		protected bool PELMETRACanShowDetails() {
			return this.PELMETRAConfig.Details.Possible;
		}
		protected bool PELMETRACanShowDetailsRight() {
			return this.PELMETRAConfig.Details.RightPossible;
		}
		protected bool PELMETRACanShowDetailsBottom() {
			return this.PELMETRAConfig.Details.BottomPossible;
		}
		protected bool PELMETRACanShowGridlines() {
			return this.PELMETRAConfig.GridlinesPossible;
		}
		protected virtual bool PELMETRACanShowZebra() {
			return this.PELMETRAConfig.ZebraLinesPossible;
		}
		/// <summary>
		/// Always false and not virtual, so a derived class cannot turn grouping on through this
		/// check.
		/// </summary>
		protected bool PELMETRACanGrouping() {
			return false;
		}

		protected bool PELMETRACanCustomize() {
			return this.PELMETRAConfig.CustomizePossible;
		}
		protected bool PELMETRACanCustomizeColumns() {
			return this.PELMETRAConfig.CustomizeColumnsPossible;
		}
		protected bool PELMETRACanShowCustomizeDialog() {
			return this.PELMETRAConfig.CustomizeDialogPossible;
		}
		protected bool PELMETRACanCustomizeDetails() {
			return this.PELMETRAConfig.CustomizeDetailsPossible;
		}

		/// <summary>
		/// Built in the constructor through the virtual OnPELMETRACreateListControlSettings. In C#
		/// such an override runs before the derived constructor body, so it must not depend on
		/// fields that body sets.
		/// </summary>
		private PELMETRAListControlSettings _settings;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAListControlSettings PELMETRASettings {
			get { return this._settings; }
		}
		protected virtual PELMETRAListControlSettings OnPELMETRACreateListControlSettings() {
			return new PELMETRAListControlSettings(this);
		}

		/// <summary>
		/// On success, will restore any remembered Values to the Settings Object. Success means a result SettingsHolder is in the 
		/// SettingsStore's LastGetHolderResult
		/// </summary>
		/// <returns></returns>
		public bool PELMETRASettingsManagerRestoreSettings() {
			// Returns false without touching the store when UseSettingsInfoStorage is off.
			// Otherwise it returns the store's result for reading this control's settings holder.
			bool retval = false;
			if (this.PELMETRAConfig.UseSettingsInfoStorage) {
				retval = E2KGUIManager.SettingsStore.Manager.PELMETRAReadSettingsHolder(this.PELMETRASettings);
			}
			return retval;
		}

		/// <summary>
		/// Does nothing when UseSettingsInfoStorage is off. It is called when the splitter moves
		/// and when PELMETRAShowDetailsPanel gets ySaveToInfoStore set to true.
		/// </summary>
		public void PELMETRASettingsManagerSaveSettings() {
			if (this.PELMETRAConfig.UseSettingsInfoStorage) {
				E2KGUIManager.SettingsStore.Manager.PELMETRAWriteSettingsHolder(this.PELMETRASettings);
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool UseSettingsInfoStorage {
			get { return this.PELMETRAConfig.UseSettingsInfoStorage; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected virtual CALNETEC.Windows.Forms.Settings.PELMETRAInfoScopeType PELMETRASettingsInfoScopeType {
			get {
				return E2KGUIManager.GUISettings.PELMETRASettingsInfosScopeType;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected string PELMETRASettingsObjectKeyName {
			get {
				// Only an empty part falls back. With both parts empty, a parent form "FormA" and
				// a control "lst1", the key is "FormA.lst1"; with no parent form it is
				// "<ParentFormNull>.lst1". A null part is not replaced, and string.Format renders
				// it as empty, giving ".lst1".
				string parentFormName = this.PELMETRAConfig.SettingsObjectName.PartParentForm;
				{
					if (parentFormName == "") parentFormName = this.ParentForm != null ? this.ParentForm.Name : "<ParentFormNull>";
				}

				string listControlName = this.PELMETRAConfig.SettingsObjectName.PartListControlName;
				{
					if (listControlName == "") listControlName = this.Name;
				}

				return this.OnPELMETRAGetSettingsObjectKeyName(parentFormName, listControlName);
			}
		}

		/// <summary>
		/// Default join is "parent.control". Override to build a different key from the two
		/// resolved parts.
		/// </summary>
		protected virtual string OnPELMETRAGetSettingsObjectKeyName(string yParentFormName, string yListControlName) {
			return string.Format("{0}.{1}", yParentFormName, yListControlName);
		}
		/// <summary>
		/// In OnPELMETRACustomizeListControl, bevor Init der Settings muß die Ziel ListControl Namen-Angabe für die Settings festgelegt 
		/// werden
		/// </summary>
		public void PELMETRAOverrideSettingsObjectKeyName(string yName) {
			this.PELMETRAConfig.SettingsObjectName.PartListControlName = yName;
		}
		/// <summary>
		/// Replaces the parent-form part of the key. Like the control-name override, it only
		/// matters if set before the settings are read or written under that key.
		/// </summary>
		public void PELMETRAOverrideSettingsObjectParentFormName(string yName) {
			this.PELMETRAConfig.SettingsObjectName.PartParentForm = yName;
		}

		/// <summary>
		/// Column menus, drag-drop links and the preview controller are released whatever the
		/// disposing flag is. Only components (timers and context-menu controller) waits for
		/// disposing, and base.Dispose runs last.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// After this, HTXColumnMenus returns null, so column-menu calls made after disposal
			// throw.
			if (_htxColumnMenus != null) _htxColumnMenus.Clear();
			_htxColumnMenus = null;

			// Detaches this control's drag-drop handlers when a handler object is present, so that
			// object no longer calls into a disposed control.
			if (this.PELMETRADragDropHandler != null) {
				this.UnlinkDragDropHandler();
			}
			if (_previewJobController != null) {
				// InvokeControl is cleared and every handler unsubscribed before the controller is
				// disposed, so a job still finishing cannot reach this control.
				this._previewJobController.InvokeControl = null;
				this._previewJobController.PreparePreview -= new PreviewJobControllerDelegate(_previewJobController_PreparePreview);
				this._previewJobController.LoadPreview -= new PreviewJobControllerDelegate(_previewJobController_LoadPreview);
				this._previewJobController.ShowPreview -= new PreviewJobControllerDelegate(_previewJobController_ShowPreview);
				this._previewJobController.PreviewFailed -= new PreviewJobControllerDelegate(_previewJobController_PreviewFailed);

				this._previewJobController.Dispose();
			}
			_previewJobController = null;
			if (disposing && (components != null)) components.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// base.OnLoad runs first, so Load subscribers run before the list setup. The rest runs
		/// only in run mode and only once per control.
		/// </summary>
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			if (CALNETECRunMode.Active) {
				if (_isLoadAndEventsLinkedPerformed) {
					E2KGUIManager.DebugLog.AddIfActive("PELMETRAListControls", "ONLOAD AlreadyPerformed - Return");
					return;
				} else {
					_isLoadAndEventsLinkedPerformed = true;
				}

				E2KGUIManager.DebugLog.AddIfActive("PELMETRAListControls", "ONLOAD PELMETRAListControlBasBase : {0} in {1}", base.Name, this.ParentForm != null ? this.ParentForm.Name : "Parent noch null");

				// The designer gives panelDetailsIdle a fixed position and size; docking it to
				// fill at load makes the idle message cover the whole details panel.
				this.panelDetailsIdle.Dock = System.Windows.Forms.DockStyle.Fill;

				// Order matters: list-view-specific loading runs first, then the setup-finished
				// event, then the deferred refresh, so the refresh finds the list view ready.
				this.OnPELMETRALoadListViewSpecific();
				this.OnPELMETRAAfterListControlSetupFinished();

				if (this._suspendRefreshUntilEventsLinked != null) {
					// The field is copied and cleared before the replay. If events are still not
					// linked, PELMETRARefreshList stores the arguments again instead of running.
					PELMETRAListViewRefreshListEventArgs e2 = this._suspendRefreshUntilEventsLinked;
					this._suspendRefreshUntilEventsLinked = null;
					this.PELMETRARefreshList("LINK_EVENTS_SUSPENDED_REFRESH", e2);
				}

				/// Hier die DelayedLoad Geschichte abarbeiten...
				if (this.PELMETRAConfig.UseDelayedLoad) {
					// A Forms timer ticks on the UI thread. The tick handler stops and disposes
					// it, so the delayed load fires once, 500 ms after load.
					this.timerDelayedLoad = new System.Windows.Forms.Timer();

					this.timerDelayedLoad.Interval = DELAYED_ONLOAD_INTERVALL;
					this.timerDelayedLoad.Tick += new EventHandler(timerDelayedLoad_Tick);

					this.timerDelayedLoad.Start();
				}
			}
		}

		protected virtual void OnPELMETRALoadListViewSpecific() {
		}

		/// <summary>
		/// The public event fires before the virtual overload, so subscribers see setup finished
		/// before a derived override reacts to it.
		/// </summary>
		private void OnPELMETRAAfterListControlSetupFinished() {
			EventArgs e = EventArgs.Empty;
			this.RaisePELMETRAAfterListControlSetupFinished(this, e);
			this.OnPELMETRAAfterListControlSetupFinished(e);
		}
		protected virtual void OnPELMETRAAfterListControlSetupFinished(EventArgs e) {

		}



		private System.Windows.Forms.Timer timerDelayedLoad;

		/// <summary>
		/// Teardown errors are swallowed, so OnPELMETRADelayedLoad always runs even if stopping or
		/// disposing the timer throws.
		/// </summary>
		private void timerDelayedLoad_Tick(object sender, EventArgs e) {
			try {
				this.timerDelayedLoad.Stop();
				this.timerDelayedLoad.Dispose();
				this.timerDelayedLoad = null;
			} catch { }
			this.OnPELMETRADelayedLoad();
		}
		protected virtual void OnPELMETRADelayedLoad() {
			this.RaisePELMETRADelayedLoad(this, EventArgs.Empty);
		}


		/// <summary>
		/// Written by PELMETRAStartLoadListAsync from its argument; 100 until that method is first
		/// called.
		/// </summary>
		private int _showListCountIntervalRecords = 100;
		/// <summary>
		/// Config and settings exist before InitializeComponent builds the panels. The wiring that
		/// follows runs in run mode only, so in the designer the context-menu controller and
		/// preview controller stay null.
		/// </summary>
		public PELMETRAListControlBaseBase() {
			_config = new PELMETRAListControlConfig(this);
			_settings = this.OnPELMETRACreateListControlSettings();


			InitializeComponent();

			if (CALNETECRunMode.Active) {
				// The controller is created with components as its container, so it is released
				// together with the timers on disposal.
				this.InitializeContextMenuController();
				this.timerPreview.SetParentToInvoke(this);
				this.timerPreview.Tick += new System.EventHandler(timerPreview_Tick);

				this.timerRefresh.SetParentToInvoke(this);
				this.timerRefresh.Tick += new System.EventHandler(timerRefresh_Tick);

				this.panelMessages.PELMETRAMessageLabelClicked += new PELMETRAMessageLabelEventHandler(panelMessages_PELMETRAMessageLabelClicked);
				this.panelMessages.PELMETRAMessageLabelDoubleClicked += new PELMETRAMessageLabelEventHandler(panelMessages_PELMETRAMessageLabelDoubleClicked);

				// The preview handlers below guard against a missing or disposed handle
				// themselves. Docking in the show handler goes through
				// ShowPreviewDockFillAndBringToFront, which marshals to the UI thread when
				// required.
				this._previewJobController = new PreviewJobController();
				this._previewJobController.InvokeControl = this;
				this._previewJobController.InvokePrepare = false;
				this._previewJobController.InvokeShow = false;
				this._previewJobController.PreparePreview += new PreviewJobControllerDelegate(_previewJobController_PreparePreview);
				this._previewJobController.LoadPreview += new PreviewJobControllerDelegate(_previewJobController_LoadPreview);
				this._previewJobController.ShowPreview += new PreviewJobControllerDelegate(_previewJobController_ShowPreview);
				this._previewJobController.PreviewFailed += new PreviewJobControllerDelegate(_previewJobController_PreviewFailed);

				// A size change re-clamps the details panel, adding a control turns details on,
				// and a double click replays the preview in test mode.
				this.panelDetails.SizeChanged += new EventHandler(panelDetails_SizeChanged);
				this.panelDetails.ControlAdded += new System.Windows.Forms.ControlEventHandler(panelDetails_ControlAdded);
				this.panelDetails.DoubleClick += new EventHandler(panelDetails_DoubleClick);

				// Every splitter drag triggers a settings save, which is skipped when
				// UseSettingsInfoStorage is off.
				this.splitterDetails.SplitterMoved += new SplitterEventHandler(splitterDetails_SplitterMoved);
			}
		}

		protected override void OnSizeChanged(EventArgs e) {
			base.OnSizeChanged(e);
			// Passing true lets the clamp run through BeginInvoke after the current layout pass
			// instead of during the resize.
			this.CheckLimitsOfDetailsPanel(true);
		}

		/// <summary>
		/// Invoke is synchronous, so the focus is set before the caller continues.
		/// </summary>
		public void PELMETRAFocusListView() {
			if (this.InvokeRequired) {
				this.Invoke(new MethodInvoker(PELMETRAFocusListView));
				return;
			}

			this.IListView.MeAsControl.Focus();
		}


		/// <summary>
		/// Empty here, yet AfterListViewItemsLoadedAsync hands every asynchronously loaded item
		/// array to this hook. A derived class must override it, or items from
		/// PELMETRAStartLoadListAsync never reach the list.
		/// </summary>
		protected virtual void OnBulkAddItemsBase<T>(IEnumerable<T> yItems) where T : CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemBase {

		}

		/// <summary>
		/// The list view remembers this ID. OnPELMETRARefreshList selects it again after filling
		/// when DoAutoSelectItem is set.
		/// </summary>
		public void PELMETRASetAutoSelectItemID(Guid yItemID) {
			IListView.SetAutoSelectItemID(yItemID);
		}
		public void PELMETRASetAutoSelectItemIDToFirstSelected() {
			IListView.SetAutoSelectItemIDToFirstSelected();
		}
		public void PELMETRASetAutoSelectItemIDToNextToSelectedItemID() {
			IListView.SetAutoSelectItemIDToNextToSelectedItemID();
		}
		public void SetAutoSelectItemIDToPreviousToSelectedItemID() {
			IListView.SetAutoSelectItemIDToPreviousToSelectedItemID();
		}

		public void PELMETRASelectAutoSelectItem(bool yFocus = false) {
			IListView.SelectAutoSelectItem();
			if (yFocus) IListView.SetFocus();
		}

		/// <summary>
		/// Guid.Empty means no remembered ID, in which case the first item is selected instead.
		/// </summary>
		public void PELMETRASelectAutoSelectOrFirstItem(bool yFocus = false) {
			if (this.IListView.AutoSelectItemID != Guid.Empty) {
				this.IListView.SelectAutoSelectItem();
			} else {
				this.IListView.SelectFirstItem();
			}
			if (yFocus) this.IListView.SetFocus();
		}

		public void PELMETRASelectFirstItemIfNothingSelected() {
			IListView.SelectFirstItemIfNothingSelected();
		}

		protected bool PELMETRAContainsItemID(Guid yItemID) {
			return IListView.ContainsItem(yItemID);
		}

		/// <summary>
		/// With yTryInvoke off the UI thread, it calls itself through Invoke with yTryInvoke false,
		/// so the nested call reads the list view directly and its result is returned
		/// synchronously. Without yTryInvoke it reads on the current thread.
		/// </summary>
		protected ListViewItem GetItemByID(Guid yItemID, bool yTryInvoke) {
			if (yTryInvoke) {
				if (this.InvokeRequired) {
					return (ListViewItem)this.Invoke(new ListViewItemInvokeGetterDelegate(GetItemByID), yItemID, false);
				}
			}
			return IListView.GetItem(yItemID);
		}
		protected PELMETRAListViewItemBase PELMETRAGetListViewItemBaseByID(System.Guid yItemID, bool yTryInvoke) {
			return GetItemByID(yItemID, yTryInvoke) as PELMETRAListViewItemBase;
		}
		/// <summary>
		/// The as-cast yields null both when no item has the ID and when the item is not of type T.
		/// </summary>
		protected T PELMETRAGetListViewItemByID<T>(System.Guid yItemID, bool yTryInvoke) where T : PELMETRAListViewItemBase {
			return GetItemByID(yItemID, yTryInvoke) as T;
		}

		public void PELMETRASelectItem(ListViewItem yItem, bool yFocus) {
			IListView.PELMETRASelectSingleItem(yItem, yFocus);
		}

		public void PELMETRASelectItemByID(Guid yItemID, bool yTryInvoke) {
			PELMETRASelectItemByID(yItemID, true, yTryInvoke);
		}
		/// <summary>
		/// The public two-argument overload always passes yClearSelection true. Marshalling follows
		/// the GetItemByID pattern, with the nested call getting yTryInvoke false.
		/// </summary>
		protected virtual void PELMETRASelectItemByID(Guid yItemID, bool yClearSelection, bool yTryInvoke) {
			if (yTryInvoke) {
				if (this.InvokeRequired) {
					this.Invoke(new ItemInvokeTellerDelegate2(PELMETRASelectItemByID), yItemID, yClearSelection, false);
					return;
				}
			}
			IListView.SelectItem(yItemID, yClearSelection, true);
		}
		public void PELMETRAUnselectItemByID(Guid yItemID, bool yTryInvoke) {
			if (yTryInvoke) {
				if (this.InvokeRequired) {
					this.Invoke(new ItemInvokeTellerDelegate(PELMETRAUnselectItemByID), yItemID, false);
					return;
				}
			}
			IListView.UnSelectItem(yItemID, true);
		}

		public void PELMETRASelectItemByTag(object yTag, bool yTryInvoke) {
			PELMETRASelectItemByTag(yTag, true, yTryInvoke);
		}
		/// <summary>
		/// Scans all items and stops at the first whose Equals returns true when given yTag,
		/// comparing the item object itself with the tag. No match leaves the selection unchanged.
		/// </summary>
		protected virtual void PELMETRASelectItemByTag(object yTag, bool yClearSelection, bool yTryInvoke) {
			if (yTryInvoke) {
				if (this.InvokeRequired) {
					this.Invoke(new MethodInvoker(() => PELMETRASelectItemByTag(yTag, yClearSelection, false)));
					return;
				}
			}
			PELMETRAListViewItemBase item = null;
			foreach (PELMETRAListViewItemBase x in IListView.PELMETRAGetItems<PELMETRAListViewItemBase>()) {
				if (x.Equals(yTag)) {
					item = x;
					break;
				}
			}
			if (item != null) IListView.SelectItem(item, yClearSelection, true);
		}

		/// <summary>
		/// Remembering the first selected item before clearing lets a later
		/// PELMETRASelectAutoSelectItem find the same row again after it has been reloaded.
		/// </summary>
		public void PELMETRAClearList(bool ySetAutoSelectItem) {
			if (ySetAutoSelectItem) {
				this.PELMETRASetAutoSelectItemIDToFirstSelected();
			}
			this.PELMETRAClearList();
		}

		/// <summary>
		/// Order: list view cleared, messages hidden, previews emptied (only while details are
		/// showing), then the derived hook.
		/// </summary>
		public void PELMETRAClearList() {
			IListView.PELMETRAClearList();
			this.PELMETRAHideAllMessages();
			this.PELMETRADetailsClearAllPreviews();
			this.OnPELMETRAClearList();
		}

		protected virtual void OnPELMETRAClearList() {

		}

		protected virtual void OnPELMETRAHandleRefreshList(PELMETRAListViewRefreshListEventArgs e) {
			this.RaisePELMETRAHandleRefreshList(this, e);
		}

		/// <summary>
		/// Löst ein PELMETRARefreshList aus, dass durch PELMETRAListControlBasebase sich selbst ThreadSave invoked
		/// </summary>
		/// <param name="e"></param>
		public void PELMETRARefreshList(string yReason, PELMETRAListViewRefreshListEventArgs e) {
			// Marshals the whole request onto the UI thread. Before events are linked, it parks
			// the arguments in _suspendRefreshUntilEventsLinked for OnLoad instead of refreshing.
			if (this.InvokeOnlyIfRequired(() => PELMETRARefreshList(yReason, e))) {
				return;
			}

			if (!this.IsEventsLinked) {
				_suspendRefreshUntilEventsLinked = e;
				return;
			}

			if (this.PELMETRAConfig.LogListEvents) {
				E2KGUIManager.DebugLog.AddIfActive("PELMETRAListControls", "PELMETRARefreshList: {0} Reason: {1}", this.Name, yReason);
			}

			this.OnPELMETRARefreshList(yReason, e);
		}
		/// <summary>
		/// Auto-select and auto-clear are taken from PELMETRAConfig.RefreshList; the other
		/// overloads let the caller choose them.
		/// </summary>
		public void PELMETRARefreshList(string yReason, params PELMETRANameObjectPair[] yNOPs) {
			this.PELMETRARefreshList(yReason, new PELMETRAListViewRefreshListEventArgs(yReason, this.PELMETRAConfig.RefreshList.DoAutoSelectItem, this.PELMETRAConfig.RefreshList.DoAutoClearList, yNOPs));
		}

		public void PELMETRARefreshList(string yReason, bool yDoAutoSelectItem, bool yDoAutoClearList = false, params PELMETRANameObjectPair[] yNOPs) {
			this.PELMETRARefreshList(yReason, new PELMETRAListViewRefreshListEventArgs(yReason, yDoAutoSelectItem, yDoAutoClearList, yNOPs));
		}

		public void PELMETRARefreshList(string yReason, System.Guid yAutoSelectItemID, bool yDoAutoClearList = false, params PELMETRANameObjectPair[] yNOPs) {
			this.PELMETRARefreshList(yReason, new PELMETRAListViewRefreshListEventArgs(yReason, yAutoSelectItemID, yDoAutoClearList, yNOPs));
		}


		/// <summary>
		/// Im Grunde interne Steuerung, allerdings wird an dieser Stelle auch <br />
		/// die Daten in der Liste angezeigt
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnPELMETRARefreshList(string yReason, PELMETRAListViewRefreshListEventArgs e) {
			// Everything after the start signal sits in finally, so the fill and end signal still
			// run if the start signal throws, and the exception propagates afterwards. Example
			// with DoAutoSelectItem, no ID and DoAutoClearList: remember first selected, clear,
			// before-event, fill, end signal, after-event, reselect.
			try {
				this.PELMETRASignalStartFetchList();
			} finally {
				// The selection is read before the optional clear, because clearing removes the
				// rows it would be read from.
				if (e.DoAutoSelectItem) {
					if (e.AutoSelectItemID != Guid.Empty) {
						this.PELMETRASetAutoSelectItemID(e.AutoSelectItemID);
					} else {
						this.PELMETRASetAutoSelectItemIDToFirstSelected();
					}
				}

				if (e.DoAutoClearList) {
					this.PELMETRAClearList();
				}

				this.OnPELMETRABeforeRefreshList(yReason, e);

				/// FILL
				IListView.PELMETRARefreshList(yReason, e);
				// Runs after the list view's own refresh, so a derived class can add rows while
				// IsFetching is still true.
				OnPELMETRARefreshListListViewSpecfic(yReason, e);
				/// ENDE FILL

				this.PELMETRASignalEndFetchList();
				// The after-event follows the end signal, so handlers see IsFetching false and an
				// updated LastFetchEndTime.
				this.OnPELMETRAAfterRefreshList(yReason, e);

				if (e.DoAutoSelectItem) {
					// Reselection is last so it finds the newly filled rows; it never takes focus.
					this.PELMETRASelectAutoSelectItem(false);
				}
			}
		}

		protected virtual void OnPELMETRABeforeRefreshList(string yReason, PELMETRAListViewRefreshListEventArgs e) {
			RaisePELMETRABeforeRefreshList(this, e);
		}
		protected virtual void OnPELMETRARefreshListListViewSpecfic(string yReason, PELMETRAListViewRefreshListEventArgs e) {

		}
		protected virtual void OnPELMETRAAfterRefreshList(string yReason, PELMETRAListViewRefreshListEventArgs e) {
			RaisePELMETRAAfterRefreshList(this, e);
		}

		/// <summary>
		/// Signalisiert den Start des Ladens einer Liste... Synchron muß man erst einmal so machen...
		/// </summary>
		public void PELMETRASignalStartFetchList() {
			// Invoke is synchronous, so the flag and start time are set before the caller goes on.
			// The specific hook runs after both are set.
			if (this.InvokeRequired) {
				this.Invoke(new MethodInvoker(PELMETRASignalStartFetchList));
				return;
			}

			_isFetching = true;

			_lastFetchStartTime = System.DateTime.Now;
			this.OnPELMETRASignalStartFetchListSpecific();
		}
		protected virtual void OnPELMETRASignalStartFetchListSpecific() {         // ist erstmal ncht Standard
		}
		/// <summary>
		/// Signalisiert das ENDE des Ladens einer Liste... Synchron muß man erst einmal so machen...
		/// </summary>
		public void PELMETRASignalEndFetchList() {
			if (this.InvokeRequired) {
				this.Invoke(new MethodInvoker(PELMETRASignalEndFetchList));
				return;
			}

			// The hook runs while IsFetching is still true. The log prints the elapsed TimeSpan,
			// so a fetch of 2.5 seconds appears as 00:00:02.5000000.
			this.OnPELMETRASignalEndFetchListSpecific();

			_isFetching = false;
			_lastFetchEndTime = System.DateTime.Now;

			if (this.PELMETRAConfig.LogListEvents) {
				E2KGUIManager.DebugLog.AddIfActive("PELMETRAListControls", "PELMETRASignalEndFetchList: {0} Items created in: {1} secs",
						  this.Name, _lastFetchEndTime.Subtract(_lastFetchStartTime));
			}
		}
		protected virtual void OnPELMETRASignalEndFetchListSpecific() {         // ist erstmal nicht Standard
		}


		/// <summary>
		/// Ruft ein PELMETRAListViewRefreshSelectedItems auf um die aktuelle Selektion neu zu holen
		/// </summary>
		public void PELMETRARefreshSelectedItems() {
			// Does nothing while ListUIEvents is disabled. Each remaining item is refreshed
			// non-recursively without focus, and each refresh may itself trigger a preview.
			if (this.ListUIEvents.Enabled) {
				PELMETRAListViewSelectedItemsEventArgs a = new PELMETRAListViewSelectedItemsEventArgs(PELMETRAListViewItemOperationType.Refresh, this.IListView.PELMETRAGetSelectedItemBases());
				this.OnPELMETRAListViewRefreshSelectedItems(a);
				if (!a.Cancel) {
					foreach (PELMETRAListViewItemBase item in a.SelectedItems) {
						PELMETRARefreshItem(item, false, false);
					}
				}
			}
		}

		protected virtual void OnPELMETRAListViewRefreshSelectedItems(PELMETRAListViewSelectedItemsEventArgs e) {
			this.RaisePELMETRAListViewRefreshSelectedItems(this, e);
		}

		public void PELMETRARefreshItemInvoked(PELMETRAListViewItemBase yItem) {
			if (this.ListUIEvents.Enabled) {
				IListView.PELMETRARefreshItemInvoked(yItem);
			}
		}

		public void PELMETRARefreshItemByTag(CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemBase yItem, object yTag, bool yFocus = false) {
			// The tag is replaced even when refreshing is disabled, so the item carries the new
			// object either way.
			yItem.Tag = yTag;
			this.PELMETRARefreshItem(yItem, yFocus, false);
		}
		public void PELMETRARefreshItem(CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemBase yItem, bool yFocus = false, bool yRecursive = false) {
			if (this.ListUIEvents.Enabled) {
				if (yRecursive) {
					this.IListView.PELMETRARefreshItemRecursive(yItem, yFocus);
				} else {
					this.IListView.PELMETRARefreshItem(yItem, yFocus);
				}

				// Preview auslösen ...
				if (this.SelectedCount == 1) {
					if (yItem.SelectedSafe) {
						this.PELMETRADetailsCheckAndShowPreview();
					}
				}
			}
		}

		/// <summary>
		/// Refresht ein PELMETRAListViewItemBase anhand der Tag.ID Eigenschaft. <br />
		/// Vorhandene Zeile in der PELMETRAListView wird entfernt und so damit die darauf <br />
		/// liegenden Datenobjekte. Sie werden neu geholt von der DB und wieder in die <br />
		/// PELMETRAListView mit gehängt.
		/// </summary>
		/// <param name="yItemID">In tag.ID vorhandene ID eines Items</param>
		public void PELMETRARefreshItemByID(System.Guid yItemID) {
			this.PELMETRARefreshItems(new System.Guid[] { yItemID });
		}

		/// <summary>
		/// Versucht einen IIDTaintedObject durch ID mit vorhandenem Item zu verbinden wenn kein Item mit der ID da ist,
		/// nichts machen
		/// </summary>
		/// <param name="yIIDObject">Objekt muß IIDTaintedObject sein</param>
		public void PELMETRARefreshItemByID(CALNETEC.Common.IIDTaintedObject yIIDObject) {
			// An ID that is not in the list does nothing. A found item gets the object as its new
			// tag and is then looked up again by ID for the refresh.
			CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemBase item = PELMETRAGetListViewItemBaseByID(yIIDObject.ID, false);
			if (item != null) {
				item.Tag = yIIDObject;
				this.PELMETRARefreshItems(new System.Guid[] { yIIDObject.ID });
			}
		}

		public void PELMETRARefreshItemByID(Guid yItemID, bool yTryInvoke) {
			if (yTryInvoke) {
				if (this.InvokeRequired) {
					// Marshals like GetItemByID, so the lookup and refresh happen on the UI
					// thread.
					this.Invoke(new ItemInvokeTellerDelegate(PELMETRARefreshItemByID), yItemID, false);
					return;
				}
			}
			this.PELMETRARefreshItems(new System.Guid[] { yItemID });
		}

		public void PELMETRARefreshItems(params PELMETRAListViewItemBase[] yLVIs) {
			if (this.ListUIEvents.Enabled) {
				this.IListView.PELMETRARefreshItems(yLVIs);
			}
		}

		/// <summary>
		/// Erzeugt die Liste der PELMETRAListViewItemBases aus den vorhandenden und refresht diese in der PELMETRAListView... <br />
		/// Wurde das ListItem nicht gefunden oder wurde der Record gelöscht, dann ist es einfach weg... strenggenommen muß <br />
		/// ich dann also ermitteln ob ich das jetzt lösche oder nicht... 
		/// </summary>
		public void PELMETRARefreshItems(params System.Guid[] yIDs) {
			// IDs with no matching item are skipped, so the list view may receive an empty list.
			// Nothing is removed for missing IDs.
			if (this.ListUIEvents.Enabled) {
				List<PELMETRAListViewItemBase> lis = new List<PELMETRAListViewItemBase>();
				foreach (System.Guid id in yIDs) {
					PELMETRAListViewItemBase liItem = this.PELMETRAGetListViewItemBaseByID(id, false);
					if (liItem != null) {
						lis.Add(liItem);
					}
				}
				IListView.PELMETRARefreshItems(lis);
			}
		}



		/// <summary>
		/// Erzeugt ein LVI auf Typ PELMETRAListViewItemBase vor bzw. legt dazu den DataTemplateTyp fest und fügt ihn mit PELMETRAAddListViewItem ein. <br />
		/// Rückgabe ist das objekt,für weitere Manipulationen.
		/// </summary>
		/// <param name="yObject">Objekt für den Zeileninhalt</param>
		public PELMETRAListViewItemBase PELMETRAAddListViewItem(System.Object yObject) {
			// The list view gets the first chance to create the item; the
			// PELMETRACreateListViewItem event is only the fallback, and a null result adds
			// nothing.
			PELMETRAListViewItemBase liNeu = IListView.OnPELMETRACreateListViewItem(yObject);
			if (liNeu == null) {
				liNeu = this.OnPELMETRACreateListViewItem(yObject);
			}
			if (liNeu != null) {
				PELMETRAAddListViewItem(liNeu);
			}
			return liNeu;
		}

		/// <summary>
		/// Same creation fallback as PELMETRAAddListViewItem, but the row is added through the list
		/// view's invoked add path.
		/// </summary>
		public PELMETRAListViewItemBase PELMETRAAddListViewItemInvoked(System.Object yObject) {
			PELMETRAListViewItemBase liNeu = IListView.OnPELMETRACreateListViewItem(yObject);
			if (liNeu == null) {
				liNeu = this.OnPELMETRACreateListViewItem(yObject);
			}
			if (liNeu != null) {
				PELMETRAAddListViewItemInvoked(liNeu);
			}
			return liNeu;
		}

		public PELMETRAListViewItemBase PELMETRAAddListViewItemInvoked(PELMETRAListViewItemBase yItem) {
			return IListView.PELMETRAAddListViewItemInvoked(yItem);
		}

		public PELMETRAListViewItemBase PELMETRAAddListViewItem(PELMETRAListViewItemBase yItem, int yInsertAtIndex) {
			return IListView.PELMETRAAddListViewItem(yItem, yInsertAtIndex);
		}

		public PELMETRAListViewItemBase PELMETRAAddListViewItem(PELMETRAListViewItemBase yItem) {
			return IListView.PELMETRAAddListViewItem(yItem);
		}

		public void PELMETRABulkAddItems(IEnumerable<CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemBase> yItems) {
			IListView.PELMETRABulkAddItems(yItems);
		}

		public void PELMETRABulkAddItemsFast(IEnumerable<PELMETRAListViewItemBase> yItems, bool yClearList = true) {
			IListView.PELMETRABulkAddItemsFast(yItems, yClearList);
		}

		/// <summary>
		/// Returns null when no handler is attached or when the handlers leave e.Item unset; both
		/// callers then add nothing.
		/// </summary>
		public virtual PELMETRAListViewItemBase OnPELMETRACreateListViewItem(object yTag) {
			if (this.IsHookedPELMETRACreateListViewItem()) {
				CALNETEC.Windows.Forms.ListViews.PELMETRACreateListViewItemEventArgs e = new CALNETEC.Windows.Forms.ListViews.PELMETRACreateListViewItemEventArgs(yTag);
				this.RaisePELMETRACreateListViewItem(this, e);
				return e.Item;
			}
			return null;
		}

		public void PELMETRARemoveItemByID(System.Guid yItemID, bool yTryInvoke) {
			if (yTryInvoke) {
				if (this.InvokeRequired) {
					this.Invoke(new ItemInvokeTellerDelegate(PELMETRARemoveItemByID), yItemID, false);
					return;
				}
			}
			// Marshals like the other ...ByID methods when yTryInvoke is set.
			this.IListView.RemoveItem(yItemID);
		}
		public void PELMETRABulkRemoveItems(IEnumerable<CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemBase> yItems) {
			IListView.PELMETRABulkRemoveItems(yItems);
		}
		public void PELMETRABulkRemoveItems(IEnumerable<Guid> yItemIDs) {
			IListView.PELMETRABulkRemoveItems(yItemIDs);
		}
		public void PELMETRARemoveSelectedItems() {
			// Removes by the IDs of the current selection, taken before any row is removed.
			PELMETRABulkRemoveItems(IListView.PELMETRAGetSelectedItemIDs());
		}
		public void PELMETRARemoveItem(CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemBase yItem) {
			IListView.PELMETRARemoveItem(yItem);
		}
		public void PELMETRARemoveItemInvoked(CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemBase yItem) {
			IListView.PELMETRARemoveItemInvoked(yItem);
		}

		/// <summary>
		/// Löscht das Item aus der Liste entfernt und wählt/fokusiert dann ein Zeile vorher
		/// </summary>
		/// <param name="yItem"></param>
		public void PELMETRARemoveItemSelectPrevious(CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemBase yItem, bool yFocus) {
			IListView.PELMETRARemoveItemSelectPrevious(yItem, yFocus);
		}

		public void PELMETRARemoveItemSelectNext(CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemBase yItem, bool yFocus) {
			IListView.PELMETRARemoveItemSelectNext(yItem, yFocus);
		}
		public void PELMETRARemoveItemSelectPreviousByID(Guid yID, bool yFocus) {
			IListView.PELMETRARemoveItemSelectPreviousByID(yID, yFocus);
		}
		public void PELMETRARemoveItemSelectNextByID(Guid yID, bool yFocus) {
			IListView.PELMETRARemoveItemSelectNextByID(yID, yFocus);
		}

		private bool _isCustomizePerformed;

		[Browsable(false)]
		public bool IsCustomizePerformed {
			get { return _isCustomizePerformed; }
		}

		/// <summary>
		/// Löst das Aufsetzen der PELMETRAConfig aus, wird es nicht gesetzt, werden die Default-Werte übernommen die die PELMETRAConfig mitbringt! <br />
		/// </summary>
		/// <param name="yAgain"></param>
		public void PELMETRACustomizeListControl(bool yAgain = false) {
			// The flag is set only after the hook returns, so if the hook throws the next call
			// runs it again.
			if (!_isCustomizePerformed || yAgain) {
				this.OnPELMETRACustomizeListControl();
				_isCustomizePerformed = true;
			}
		}

		/// <summary>
		/// Löst das Aufsetzen der PELMETRAConfig aus, wird es nicht gesetzt, werden die Default-Werte übernommen die die PELMETRAConfig mitbringt! <br />
		/// </summary>
		/// <remarks></remarks>
		protected internal virtual void OnPELMETRACustomizeListControl() {
			this.RaisePELMETRAOnCustomizeListControl(this, EventArgs.Empty);
		}


		#region Context-Menus
		/// <summary>
		/// Der ContextMenuController für ContextMenüs auf diesem Control inkl der Childs wie PELMETRATextBoxEx
		/// </summary>
		private PELMETRAContextMenuController contexMenuController;
		/// <summary>
		/// Run-mode only, so in the designer the controller stays null and
		/// AddPELMETRAContextMenuToController or OnE2KXAbleMenuItems would throw there.
		/// </summary>
		private void InitializeContextMenuController() {
			this.contexMenuController = new PELMETRAContextMenuController(components);
			this.contexMenuController.PELMETRAHandleMenuOperation += new PELMETRAContextMenuHandleOperationEventHandler(this.contexMenuController_PELMETRAHandleMenuOperation);
			this.contexMenuController.PELMETRAContextMenuBeforePopup += new PELMETRAContextMenuBeforePopupEventHandler(this.contexMenuController_PELMETRAContextMenuBeforePopup);
			this.contexMenuController.PELMETRAContextMenuItemClicked += new PELMETRAContextMenuItemClickedEventHandler(this.contexMenuController_PELMETRAContextMenuItemClicked);
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuController PELMETRAContextMenuController {
			get { return this.contexMenuController; }
		}

		public void AddPELMETRAContextMenuToController(PELMETRAContextMenuStrip yContextMenu) {
			this.contexMenuController.AddPELMETRAContextMenu(yContextMenu);
		}

		/// <summary>
		/// Logs, then raises the public event. An override that skips the base call silences
		/// subscribers.
		/// </summary>
		public virtual void OnPELMETRAHandleMenuOperation(PELMETRAContextMenuHandleOperationEventArgs e) {
			E2KGUIManager.DebugLog.AddIfActive("PELMETRAContextMenuHolder.OnPELMETRAHandleMenuOperation in {0}", base.Name);
			this.RaisePELMETRAHandleMenuOperation(this, e);
		}
		public virtual void OnPELMETRAContextMenuBeforePopup(CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuBeforePopupEventArgs e) {
			E2KGUIManager.DebugLog.AddIfActive("PELMETRAContextMenus", "PELMETRAContextMenuHolder.OnPELMETRAContextMenuBeforePopup in {0}.{1}", base.Name, e.ContextMenu.Name);
			this.RaisePELMETRAContextMenuBeforePopup(this, e);

			// The popup event may cancel the extra item handling, or leave CallE2KXAbleMenuItems
			// false to skip it.
			if (!e.Cancel && e.CallE2KXAbleMenuItems) {
				E2KGUIManager.DebugLog.AddIfActive("PELMETRAContextMenus", "PELMETRAContextMenuHolder.OnPELMETRABeforePopup in {0}", base.Name);
				this.OnE2KXAbleMenuItems(new CALNETEC.Windows.Forms.Menus.PELMETRAMenuItemEventArgs(e.ContextMenu, null));
			}
		}
		public virtual void OnPELMETRAContextMenuItemClicked(CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuItemClickedEventArgs e) {
			E2KGUIManager.DebugLog.AddIfActive("PELMETRAContextMenus", "PELMETRAContextMenuHolder.OnPELMETRAContextMenuItemClicked in {0}.{1}.{2}", base.Name, e.ContextMenu.Name, e.ClickedItem.Name);
			this.RaisePELMETRAContextMenuItemClicked(this, e);
		}

		/// <summary>
		/// Passes the popup's menu to the controller, which applies the call to all menus
		/// registered with it.
		/// </summary>
		public virtual void OnE2KXAbleMenuItems(PELMETRAMenuItemEventArgs e) {
			E2KGUIManager.DebugLog.AddIfActive("PELMETRAContextMenus", "PELMETRAContextMenuHolder.OnE2KXAbleMenuItems in {0}", base.Name);
			this.contexMenuController.OnE2KXAbleMenuItemsOnAllMenus(e);
		}

		/// <summary>
		/// The relays route controller events to the public virtual hooks, which in turn raise this
		/// control's public events with this control as sender.
		/// </summary>
		private void contexMenuController_PELMETRAContextMenuItemClicked(object sender, CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuItemClickedEventArgs e) {
			this.OnPELMETRAContextMenuItemClicked(e);
		}

		private void contexMenuController_PELMETRAContextMenuBeforePopup(object sender, CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuBeforePopupEventArgs e) {
			this.OnPELMETRAContextMenuBeforePopup(e);
		}

		private void contexMenuController_PELMETRAHandleMenuOperation(object sender, CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuHandleOperationEventArgs e) {
			this.OnPELMETRAHandleMenuOperation(e);
		}
		#endregion


		/// <summary>
		/// Refresh requests are deferred while this is false. LinkListViewEvents sets it and
		/// UnLinkListViewEvents clears it.
		/// </summary>
		private bool _isEventsLinked;

		[Browsable(false)]
		public bool IsEventsLinked {
			get { return _isEventsLinked; }
		}

		/// <summary>
		/// Idempotent. The flag is set only after OnLinkListViewEvents returns, so a throwing hook
		/// leaves it false and a later call tries again.
		/// </summary>
		protected void LinkListViewEvents() {
			if (!_isEventsLinked) {
				this.OnLinkListViewEvents();
				_isEventsLinked = true;
			}
		}

		protected void UnLinkListViewEvents() {
			if (_isEventsLinked) {
				this.OnUnLinkListViewEvents();
				_isEventsLinked = false;
			}
		}

		protected virtual void OnLinkListViewEvents() {
		}
		protected virtual void OnUnLinkListViewEvents() {
		}

		#region PELMETRAMessagePanel /////////
		/// <summary>
		/// A call with exactly two strings binds to this overload, because C# prefers candidates
		/// that need no omitted optional parameters. It passes an empty tooltip and image key and
		/// no click handler.
		/// </summary>
		public void PELMETRAShowMessage(string yMessageLabelName, string yText) {
			panelMessages.PELMETRAShowMessage(yMessageLabelName, yText, "", "", null);
		}
		public CALNETEC.Windows.Forms.Panels.PELMETRAMessageLabel PELMETRAShowMessage(string yMessageLabelName, string yText, string yToolTipText = "", string yImageKeyPath = "", EventHandler yClickHandler = null) {
			return panelMessages.PELMETRAShowMessage(yMessageLabelName, yText, yToolTipText, yImageKeyPath, yClickHandler);
		}
		public CALNETEC.Windows.Forms.Panels.PELMETRAMessageLabel PELMETRAShowMessage(string yMessageLabelName, string yText, string yToolTipText, PELMETRAColorPair yNormalColor, string yImageKeyPath = "", EventHandler yClickHandler = null) {
			return this.panelMessages.PELMETRAShowMessage(yMessageLabelName, yText, yToolTipText, yNormalColor, yImageKeyPath, yClickHandler);
		}

		/// <summary>
		/// Entfernt eine (den Namen betreffend) vorhandene MessageLabel
		/// </summary>
		/// <param name="yName">Name des im xxx.PELMETRAShowMessage(...) verwendeten MessageNames</param>
		public void PELMETRAHideMessage(string yName) {
			panelMessages.PELMETRAHideMessage(yName);
		}
		public bool PELMETRAIsMessageVisible(string yName) {
			return panelMessages.IsMessageVisible(yName);
		}
		/// <summary>
		/// Same effect as PELMETRAHideAllMessages; both hide every label on the message panel.
		/// </summary>
		public void PELMETRAClearAllMessages() {
			panelMessages.PELMETRAHideAllMessages();
		}

		/// <summary>
		/// Entfernt alle momentan vorhandenen Messages, blendet das panelMessages dann aus
		/// </summary>
		public void PELMETRAHideAllMessages() {
			panelMessages.PELMETRAHideAllMessages();
		}

		protected virtual void OnPELMETRAMessageLabelClicked(PELMETRAMessageLabelEventArgs e) {

		}
		protected virtual void OnPELMETRAMessageLabelDoubleClicked(PELMETRAMessageLabelEventArgs e) {

		}

		private void panelMessages_PELMETRAMessageLabelClicked(object sender, PELMETRAMessageLabelEventArgs e) {
			this.OnPELMETRAMessageLabelClicked(e);
		}
		private void panelMessages_PELMETRAMessageLabelDoubleClicked(object sender, PELMETRAMessageLabelEventArgs e) {
			this.OnPELMETRAMessageLabelDoubleClicked(e);
		}
		#endregion

		#region IE2KParentFormEventsConsumer Members

		/// <summary>
		/// The explicit interface members only pass the form on to virtual hooks that are empty
		/// here.
		/// </summary>
		void IE2KParentFormEventsConsumer.OnParentFormLoad(Form f) {
			this.OnPELMETRAParentFormEventLoad(f);
		}

		void IE2KParentFormEventsConsumer.OnParentFormShow(Form f) {
			this.OnPELMETRAParentFormEventShow(f);
		}

		void IE2KParentFormEventsConsumer.OnParentFormClose(Form f) {
			this.OnPELMETRAParentFormEventClose(f);
		}

		protected virtual void OnPELMETRAParentFormEventLoad(Form f) {
		}
		protected virtual void OnPELMETRAParentFormEventShow(Form f) {
		}
		protected virtual void OnPELMETRAParentFormEventClose(Form f) {
		}
		#endregion

		#region PreviewTimer ////////
		private void timerPreview_Tick(object sender, EventArgs e) {
			this.OnPELMETRAPreviewTimerElapsed();
		}

		protected virtual void OnPELMETRAPreviewTimerElapsed() {
		}

		/// <summary>
		/// The interval is read from the config on every start, so config changes take effect at
		/// the next start. Stopping is unconditional.
		/// </summary>
		public void PELMETRAStartPreviewTimer() {
			if (this.PELMETRAConfig.UsePreviewTimer) {
				this.timerPreview.Interval = this.PELMETRAConfig.TimerPreviewInterval;
				this.timerPreview.StartTimer();
			}
		}
		public void PELMETRAStopPreviewTimer() {
			this.timerPreview.StopTimer();
		}
		#endregion

		#region RefreshTimer ////////
		/// <summary>
		/// The timer is stopped while the hook runs so a slow hook cannot overlap the next tick. An
		/// exception from the hook skips the restart and leaves the timer stopped.
		/// </summary>
		private void timerRefresh_Tick(object sender, EventArgs e) {
			/// OnPELMETRARefreshTimerElapsed() dauert u.U. sehr lange. Deshalb migth den Timer anjhalten...
			this.PELMETRAStopRefreshTimer();

			this.OnPELMETRARefreshTimerElapsed();

			this.PELMETRAStartRefreshTimer();
		}

		protected virtual void OnPELMETRARefreshTimerElapsed() {
		}

		public void PELMETRAStartRefreshTimer() {
			// The interval is read from PELMETRAConfig.RefreshTimer on every start.
			this.timerRefresh.StartTimer(this.PELMETRAConfig.RefreshTimer.IntervalMS);
		}
		public void PELMETRAStopRefreshTimer() {
			this.timerRefresh.StopTimer();
		}
		#endregion

		#region PreviewController ///////
		private PreviewJobController _previewJobController;

		protected virtual void OnPELMETRAPreviewControllerPreparePreview(PELMETRAPreviewListViewItemEventArgs e) {
		}
		protected virtual void OnPELMETRAPreviewControllerLoadPreview(PELMETRAPreviewListViewItemEventArgs e) {
		}
		protected virtual void OnPELMETRAPreviewControllerShowPreview(PELMETRAPreviewListViewItemEventArgs e) {
		}
		protected virtual void OnPELMETRAPreviewControllerPreviewFailed(PELMETRAListViewItemPreviewEventArgs e) {
		}

		/// <summary>
		/// Marshals if needed; a null control, such as a preview that is not a Control, is ignored.
		/// </summary>
		protected void ShowPreviewDockFillAndBringToFront(Control c) {
			if (this.InvokeOnlyIfRequired(() => ShowPreviewDockFillAndBringToFront(c))) {
				return;
			}

			if (c != null) {
				c.Dock = System.Windows.Forms.DockStyle.Fill;
				c.BringToFront();
			}
		}

		/// <summary>
		/// Arguments are read back by position: the handlers expect the item at index 0 and the
		/// preview control at index 2. PELMETRADetailsCheckAndShowPreview passes item, null,
		/// control.
		/// </summary>
		protected void PELMETRAPreviewControllerStartShowPreview(params object[] args) {
			this._previewJobController.StartShowPreview(args);
		}

		/// <summary>
		/// Skips the work when the handle is gone or the control is disposing. While details are
		/// showing, Ok starts false; a derived hook that sets Handled decides Ok, otherwise the
		/// preview control's PreparePreview does. Exceptions are logged and leave Ok false.
		/// </summary>
		private void _previewJobController_PreparePreview(object sender, PreviewJobControllerArgs yArgs) {
			if (!this.HandleExists || this.Disposing || this.IsDisposed) return;

			if (this.PELMETRAIsShowingDetails) {
				yArgs.Ok = false;
				try {
					object[] parameters = yArgs.Parameters;
					if (parameters.Length >= 2) {
						PELMETRAListViewItemBase item = parameters[0] as PELMETRAListViewItemBase;
						IE2KListControlPreviewControl previewControl = parameters[2] as IE2KListControlPreviewControl;
						Control control = parameters[2] as Control;
						// Each stage wraps the controller's context in a new preview context
						// before handing it to the hook or preview control.
						CALNETEC.Windows.Forms.Previews.PELMETRAPreviewContext context = new CALNETEC.Windows.Forms.Previews.PELMETRAPreviewContext(yArgs.Context);
						if (item != null) {
							PELMETRAPreviewListViewItemEventArgs e = new PELMETRAPreviewListViewItemEventArgs(item, control, context);
							this.OnPELMETRAPreviewControllerPreparePreview(e);
							if (e.Handled) {
								yArgs.Ok = e.Ok;
							} else if (previewControl != null) {
								yArgs.Ok = previewControl.PreparePreview(item, context);
							}
						}
					}
				} catch (Exception ex) {
					CALNETEC.Common.DebugLogE.WriteLine("FEHLER:\r\n{0}", new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
				}
			}
		}

		/// <summary>
		/// Same decision order as preparing: a derived hook that sets Handled decides Ok, otherwise
		/// the preview control's LoadPreview result is used. When details are not showing, Ok is
		/// left as the controller set it.
		/// </summary>
		private void _previewJobController_LoadPreview(object sender, PreviewJobControllerArgs yArgs) {
			if (!this.HandleExists || this.Disposing || this.IsDisposed) return;

			object[] parameters = yArgs.Parameters;
			if (this.PELMETRAIsShowingDetails && parameters.Length >= 2) {
				yArgs.Ok = false;
				try {
					PELMETRAListViewItemBase item = parameters[0] as PELMETRAListViewItemBase;
					IE2KListControlPreviewControl previewControl = parameters[2] as IE2KListControlPreviewControl;
					Control control = parameters[2] as Control;
					CALNETEC.Windows.Forms.Previews.PELMETRAPreviewContext context = new CALNETEC.Windows.Forms.Previews.PELMETRAPreviewContext(yArgs.Context);
					if (item != null) {
						PELMETRAPreviewListViewItemEventArgs e = new PELMETRAPreviewListViewItemEventArgs(item, control, context);
						this.OnPELMETRAPreviewControllerLoadPreview(e);
						if (e.Handled) {
							yArgs.Ok = e.Ok;
						} else if (previewControl != null) {
							yArgs.Ok = previewControl.LoadPreview(item, context);
						}
					}
				} catch (Exception ex) {
					CALNETEC.Common.DebugLogE.WriteLine("FEHLER:\r\n{0}", new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
				}
			}
		}

		/// <summary>
		/// After a successful show, the preview control is docked to fill and brought in front of
		/// the idle panel and other previews.
		/// </summary>
		private void _previewJobController_ShowPreview(object sender, PreviewJobControllerArgs yArgs) {
			if (!this.HandleExists || this.Disposing || this.IsDisposed) return;

			if (this.PELMETRAIsShowingDetails) {
				yArgs.Ok = false;
				try {
					object[] parameters = yArgs.Parameters;
					if (parameters.Length >= 2) {
						PELMETRAListViewItemBase item = parameters[0] as PELMETRAListViewItemBase;
						IE2KListControlPreviewControl previewControl = parameters[2] as IE2KListControlPreviewControl;
						Control control = parameters[2] as Control;
						CALNETEC.Windows.Forms.Previews.PELMETRAPreviewContext context = new CALNETEC.Windows.Forms.Previews.PELMETRAPreviewContext(yArgs.Context);
						if (item != null) {
							PELMETRAPreviewListViewItemEventArgs e = new PELMETRAPreviewListViewItemEventArgs(item, control, context);
							this.OnPELMETRAPreviewControllerShowPreview(e);
							if (e.Handled) {
								yArgs.Ok = e.Ok;
							} else if (previewControl != null) {
								yArgs.Ok = previewControl.ShowPreview(item, context);
							}
						}
						if (yArgs.Ok) {
							this.ShowPreviewDockFillAndBringToFront(previewControl as Control);
						}
					}
				} catch (Exception ex) {
					CALNETEC.Common.DebugLogE.WriteLine("FEHLER:\r\n{0}", new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
				}
			}
		}

		/// <summary>
		/// Needs only the item at index 0. Ok ends true only when the derived hook does not cancel
		/// and no PELMETRAHandleShowPreview handler cancels either.
		/// </summary>
		private void _previewJobController_PreviewFailed(object sender, PreviewJobControllerArgs yArgs) {
			if (!this.HandleExists || this.Disposing || this.IsDisposed) return;

			if (this.PELMETRAIsShowingDetails) {
				yArgs.Ok = false;
				object[] parameters = yArgs.Parameters;
				if (parameters.Length >= 1) {
					PELMETRAListViewItemBase item = parameters[0] as PELMETRAListViewItemBase;
					if (item != null) {
						PELMETRAListViewItemPreviewEventArgs e = new PELMETRAListViewItemPreviewEventArgs(item);
						this.OnPELMETRAPreviewControllerPreviewFailed(e);
						// Cancel from a derived class suppresses the public
						// PELMETRAHandleShowPreview event; a handler of that event can in turn
						// cancel to keep Ok false.
						if (!e.Cancel) {
							this.RaisePELMETRAHandleShowPreview(this, e);
							yArgs.Ok = !e.Cancel;
						}
					}
				}
			}
		}

		#endregion // PreviewController //



		#region private Components / Controls //////
		/// <summary>
		/// A 4-pixel bar docked to the top of panelListe, hidden until PELMETRAShowProgressBar.
		/// </summary>
		protected PELMETRAProgressBar pgbBusy;
		internal CALNETEC.Windows.Forms.Timers.PELMETRATimer timerPreview;
		internal CALNETEC.Windows.Forms.Timers.PELMETRATimer timerRefresh;
		protected Splitter splitterDetails;
		protected Panel panelDetailsIdle;
		protected Label lblNoPreview;

		/// <summary>
		/// Docking follows reverse z-order: the control added last docks first. On the control,
		/// panelHeader docks topmost, then panelListFilter, then panelMessages, and panelContents
		/// fills the rest. Inside panelContents, panelDetails takes the bottom edge, the splitter
		/// sits above it, and panelListe fills what remains. Details and splitter start hidden.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.panelContents = new System.Windows.Forms.Panel();
			this.panelListe = new System.Windows.Forms.Panel();
			this.splitterDetails = new System.Windows.Forms.Splitter();
			this.panelDetails = new System.Windows.Forms.Panel();
			this.panelDetailsIdle = new System.Windows.Forms.Panel();
			this.lblNoPreview = new System.Windows.Forms.Label();
			this.timerPreview = new CALNETEC.Windows.Forms.Timers.PELMETRATimer(this.components);
			this.panelMessages = new CALNETEC.Windows.Forms.Panels.PELMETRAMessagePanel();
			this.panelHeader = new System.Windows.Forms.Panel();
			this.panelListFilter = new System.Windows.Forms.Panel();
			this.pgbBusy = new PELMETRAProgressBar();
			this.timerRefresh = new CALNETEC.Windows.Forms.Timers.PELMETRATimer(this.components);
			this.panelContents.SuspendLayout();
			this.panelListe.SuspendLayout();
			this.panelDetails.SuspendLayout();
			this.panelDetailsIdle.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelContents
			// 
			this.panelContents.Controls.Add(this.panelListe);
			this.panelContents.Controls.Add(this.splitterDetails);
			this.panelContents.Controls.Add(this.panelDetails);
			this.panelContents.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelContents.Location = new System.Drawing.Point(0, 0);
			this.panelContents.Name = "panelContents";
			this.panelContents.Size = new System.Drawing.Size(639, 435);
			this.panelContents.TabIndex = 11;
			// 
			// panelListe
			// 
			this.panelListe.Controls.Add(this.pgbBusy);
			this.panelListe.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelListe.Location = new System.Drawing.Point(0, 0);
			this.panelListe.Name = "panelListe";
			this.panelListe.Size = new System.Drawing.Size(639, 352);
			this.panelListe.TabIndex = 7;
			// 
			// pgbBusy
			// 
			this.pgbBusy.Dock = System.Windows.Forms.DockStyle.Top;
			this.pgbBusy.Location = new System.Drawing.Point(0, 0);
			this.pgbBusy.Name = "pgbBusy";
			this.pgbBusy.Size = new System.Drawing.Size(639, 4);
			this.pgbBusy.TabIndex = 11;
			this.pgbBusy.Visible = false;
			// 
			// splitterDetails
			// 
			this.splitterDetails.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitterDetails.Location = new System.Drawing.Point(0, 352);
			this.splitterDetails.Name = "splitterDetails";
			this.splitterDetails.Size = new System.Drawing.Size(639, 3);
			this.splitterDetails.TabIndex = 8;
			this.splitterDetails.TabStop = false;
			this.splitterDetails.Visible = false;
			// 
			// panelDetails
			// 
			this.panelDetails.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.panelDetails.Controls.Add(this.panelDetailsIdle);
			this.panelDetails.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelDetails.Location = new System.Drawing.Point(0, 355);
			this.panelDetails.Name = "panelDetails";
			this.panelDetails.Padding = new System.Windows.Forms.Padding(2);
			this.panelDetails.Size = new System.Drawing.Size(639, 80);
			this.panelDetails.TabIndex = 9;
			this.panelDetails.Visible = false;
			// 
			// panelDetailsIdle
			// 
			this.panelDetailsIdle.BackColor = System.Drawing.SystemColors.Window;
			this.panelDetailsIdle.Controls.Add(this.lblNoPreview);
			this.panelDetailsIdle.Location = new System.Drawing.Point(35, 22);
			this.panelDetailsIdle.Name = "panelDetailsIdle";
			this.panelDetailsIdle.Padding = new System.Windows.Forms.Padding(8);
			this.panelDetailsIdle.Size = new System.Drawing.Size(220, 49);
			this.panelDetailsIdle.TabIndex = 0;
			// 
			// lblNoPreview
			// 
			this.lblNoPreview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblNoPreview.Location = new System.Drawing.Point(8, 8);
			this.lblNoPreview.Name = "lblNoPreview";
			this.lblNoPreview.Padding = new System.Windows.Forms.Padding(8);
			this.lblNoPreview.Size = new System.Drawing.Size(204, 33);
			this.lblNoPreview.TabIndex = 0;
			this.lblNoPreview.Text = DEFAULT_NOPREVIEW_AVALIABLE_TEXT;
			// 
			// panelMessages
			// 
			this.panelMessages.AutoSize = true;
			this.panelMessages.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panelMessages.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelMessages.Location = new System.Drawing.Point(0, 0);
			this.panelMessages.Margin = new System.Windows.Forms.Padding(2);
			this.panelMessages.Name = "panelMessages";
			this.panelMessages.Size = new System.Drawing.Size(639, 0);
			this.panelMessages.TabIndex = 6;
			// 
			// panelHeader
			// 
			this.panelHeader.AutoSize = true;
			this.panelHeader.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelHeader.Location = new System.Drawing.Point(0, 0);
			this.panelHeader.Name = "panelHeader";
			this.panelHeader.Size = new System.Drawing.Size(639, 0);
			this.panelHeader.TabIndex = 5;
			// 
			// panelListFilter
			// 
			this.panelListFilter.AutoSize = true;
			this.panelListFilter.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panelListFilter.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelListFilter.Location = new System.Drawing.Point(0, 0);
			this.panelListFilter.Name = "panelListFilter";
			this.panelListFilter.Size = new System.Drawing.Size(639, 0);
			this.panelListFilter.TabIndex = 6;
			// 
			// PELMETRAListControlBaseBase
			// 
			this.Controls.Add(this.panelContents);
			this.Controls.Add(this.panelMessages);
			this.Controls.Add(this.panelListFilter);
			this.Controls.Add(this.panelHeader);
			this.Name = "PELMETRAListControlBaseBase";
			this.Size = new System.Drawing.Size(639, 435);
			this.panelContents.ResumeLayout(false);
			this.panelListe.ResumeLayout(false);
			this.panelDetails.ResumeLayout(false);
			this.panelDetailsIdle.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion // private Components / Controls //

		#region Details ///////
		/// <summary>
		/// Public keys for the details customization items: detail style, height when docked at the
		/// bottom, width when docked on the right.
		/// </summary>
		public const string DEFAULT_CUSTOMIZE_KEY_DetailStyle = "Details.DetailStyle";
		public const string DEFAULT_CUSTOMIZE_KEY_HeightWhenBottom = "Details.HeightWhenBottom";
		public const string DEFAULT_CUSTOMIZE_KEY_WidthWhenRight = "Details.WidthWhenRight";

		/// <summary>
		/// Indiziert ob die PreviewController-Logik benutzt wird
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool PELMETRAIsShowingDetails {
			// True only when the config allows details and the user's style is not Off. Every
			// preview routine checks this first.
			get { return (this.PELMETRACanShowDetails() && (this.PELMETRASettings.Preview.DetailStyle != PELMETRAListControlDetailsStyle.Off)); }
		}

		/// <summary>
		/// Set at the end of the first PELMETRAShowDetailsPanel call, even when details are not
		/// possible.
		/// </summary>
		private bool _isDetailsPanelShownOnce = false;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsDetailsPanelShownOnce {
			get { return _isDetailsPanelShownOnce; }
		}
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected bool OnDetailsPanelShownOnce {
			get { return _isDetailsPanelShownOnce; }
		}

		/// <summary>
		/// Die Vorschau-Controls müssen schon vorhanden ein. Sollen sie per Code hinzugefügt werden, dann must du dafür sorgen, <br />
		/// daß sie genau hierhin hin hinzugefügt werden !
		/// </summary>
		public void PELMETRAAddDetailsPreviewControl(IE2KListControlPreviewControl yPreviewControl) {
			// A null argument, or an implementation that is not a Control, adds nothing.
			// SendToBack keeps the control currently in front visible until a preview brings the
			// new one forward; it is scaled to the control's last scale factor.
			if (yPreviewControl == null) return;
			try {
				this.panelDetails.SuspendLayout();
				Control c = yPreviewControl as Control;
				if (c != null) {
					this.panelDetails.Controls.Add(c);
					c.Dock = System.Windows.Forms.DockStyle.Fill;
					if (c is CALNETEC.Common.PELMETRAUserControl) (c as CALNETEC.Common.PELMETRAUserControl).EnsureScaled(this.LastAppliedScaleFactor);
					c.SendToBack();
				}
			} finally {
				this.panelDetails.ResumeLayout();
			}
		}

		protected void OnPELMETRADetailsPanelStyleChanged() {
		}

		/// <summary>
		/// Zeigt die Vorschau an bzw. läßt die Eigenschaften der Vorschauen neu berechnen
		/// </summary>
		public void PELMETRAShowDetailsPanel() {               // !! wird indirekt aufgerufen vom Scale-Mechanismus!!
			this.PELMETRAShowDetailsPanel(this.PELMETRASettings.Preview.DetailStyle, false);
		}

		/// <summary>
		/// Zeigt die Vorschau im YNew Stil an oder schaltet sie ab. Bei .Off wird der gesamte Details-Stil
		/// abgeschaltet, bleibt es also bei diesem stil, wird keine Vorschau (Details) angezeigt. Abschaltung erfolgt 
		/// optisch, die Settings des PELMETRASettingsObject bleiben erhalten
		/// </summary>
		public void PELMETRAShowDetailsPanel(PELMETRAListControlDetailsStyle yNewStyle, bool ySaveToInfoStore = false) {
			// Marshals synchronously through ShowDetailsPanelDelegate, so the panel layout has
			// changed by the time the caller continues.
			if (this.InvokeRequired) {
				this.Invoke(new ShowDetailsPanelDelegate(PELMETRAShowDetailsPanel), yNewStyle, ySaveToInfoStore);
				return;
			}
			if (this.PELMETRAConfig.LogListEvents) {
				// Logs the style stored before this call; it is only replaced by yNewStyle a few
				// lines later.
				E2KGUIManager.DebugLog.AddIfActive("PELMETRAListControls", "PELMETRAShowDetailsPanel: {0}", this.PELMETRASettings.Preview.DetailStyle);
			}

			if (this.PELMETRACanShowDetails()) {
				// The new style is stored first, so the switch and PELMETRAIsShowingDetails both
				// see it.
				this.PELMETRASettings.Preview.DetailStyle = yNewStyle;

				/// Anzeigeart neu optimieren
				/// -------------------------
				switch (this.PELMETRASettings.Preview.DetailStyle) {
					case PELMETRAListControlDetailsStyle.Bottom:
						this.panelDetails.Dock = DockStyle.Bottom;
						this.splitterDetails.Dock = DockStyle.Bottom;
						this.splitterDetails.Visible = true;
						this.panelDetails.Visible = true;

						// Sending the details panel to the back makes it dock first, so it claims
						// the bottom edge before the splitter and list. The stored height is then
						// clamped without BeginInvoke.
						this.panelDetails.SendToBack();
						this.panelDetails.Height = this.PELMETRASettings.Preview.HeightWhenBottom;
						this.CheckLimitsOfDetailsPanel(false);
						break;
					case PELMETRAListControlDetailsStyle.Right:
						this.panelDetails.Dock = DockStyle.Right;
						this.splitterDetails.Dock = DockStyle.Right;
						this.splitterDetails.Visible = true;
						this.panelDetails.Visible = true;

						// Same as Bottom, on the right edge, using the stored width.
						this.panelDetails.SendToBack();
						this.panelDetails.Width = this.PELMETRASettings.Preview.WidthWhenRight;
						this.CheckLimitsOfDetailsPanel(false);
						break;

					case PELMETRAListControlDetailsStyle.Fill:
						this.panelListe.Dock = DockStyle.Top;
						this.panelDetails.Dock = DockStyle.Fill;
						this.splitterDetails.Dock = DockStyle.Top;
						this.splitterDetails.Visible = true;
						this.panelDetails.Visible = true;

						// In Fill mode the list docks to the top and the details take the
						// remaining space. Bringing splitter and details to the front makes them
						// dock after the list.
						this.splitterDetails.BringToFront();
						this.panelDetails.BringToFront();
						break;
					// Off only hides the panel and splitter; dock, size and stored settings stay
					// for the next switch.
					case PELMETRAListControlDetailsStyle.Off:         // Neues Off -> Nur Visible und Splitter wegnehmen
						this.splitterDetails.Visible = false;
						this.panelDetails.Visible = false;
						break;
				}  // switch

				if (!this._isDetailsPanelShownOnce) {
					/// --------------
					/// Preview-Docking announcen
					/// --------------
					/// Grund: Will ich die Docking der Panels der Previews von Außen einstellen dann kann ich (generisch) den 
					///        Parent traversieren bis er IE2KListControl ist, deshalb muß ich Announcen um keine 
					///        Vorschau-Controls statisch zu referenzieren Problem: Die haben dann natürlich nicht den Parent bereit
					///        und ich weiß auch nicht wann der validen Parent denn haben... also Announce
					this.PELMETRADetailsAnnounceDockAllPreviews(this.panelDetails.Dock);
				}

				// _oldDetailStyle is null on the first call, so that call always counts as a
				// change. A first call with Bottom while details are showing therefore announces
				// the dock twice, once above and once here, and then shows the preview. Repeating
				// the same style later does neither.
				if (this._oldDetailStyle == null || this._oldDetailStyle.Value != yNewStyle) {
					this._oldDetailStyle = yNewStyle;
					this.OnPELMETRADetailsPanelStyleChanged();
					if (this.PELMETRAIsShowingDetails) {
						this.PELMETRADetailsAnnounceDockAllPreviews(this.panelDetails.Dock);
						this.PELMETRADetailsCheckAndShowPreview();
					}
				}
			} else {
				this.splitterDetails.Visible = false;
				this.panelDetails.Visible = false;
			} // if Details möglich

			// Set in both branches, so the once-only announcement above never repeats.
			this._isDetailsPanelShownOnce = true;
			if (ySaveToInfoStore) this.PELMETRASettingsManagerSaveSettings();
		}
		/// <summary>
		/// Null until PELMETRAShowDetailsPanel first runs with details possible; compared with the
		/// requested style to detect changes.
		/// </summary>
		private PELMETRAListControlDetailsStyle? _oldDetailStyle;

		void splitterDetails_SplitterMoved(object sender, SplitterEventArgs e) {
			// Persists only when UseSettingsInfoStorage is on. The panel's size reaches the
			// settings through UpdateDetailsPanelSettingFromCurrentPanelDetails on the
			// Preview.SaveSettings notification.
			this.PELMETRASettingsManagerSaveSettings();
		}

		void panelDetails_SizeChanged(object sender, EventArgs e) {
			// Wenn die Größe durch den User im UIDesign beeinflußt wird, dann CheckLimits
			this.CheckLimitsOfDetailsPanel(true);
		}
		void panelDetails_ControlAdded(object sender, ControlEventArgs e) {
			/// Also die Details erlauben wenn ein Control eingefügt wird und zwar auch dann wenn die Details für die Anzeige verborgen sind!
			/// Wichtig für die Grid zb die im Werks-Repository bzw. Terminplanung benutzt werden. Da gibt es ja den 'Details-Buzzer'
			if (!this.PELMETRAConfig.Details.Possible) this.PELMETRAConfig.Details.Possible = true;

			IE2KListControlPreviewControl p = e.Control as IE2KListControlPreviewControl;
			if (p != null) {
				p.AnnounceParentDock(this.panelDetails.Dock);
			}
		}
		void panelDetails_DoubleClick(object sender, EventArgs e) {
			// Only active in the manager's test mode, where a double click on the details area
			// reruns the preview.
			if (E2KGUIManager.UseTestModus) {
				this.PELMETRADetailsCheckAndShowPreview();
			}
		}
		/// <summary>
		/// Marshals first. With no parent form or a minimized one it returns, since sizes are
		/// meaningless then. With yUseBeginInvoke and a live handle the clamp is queued; otherwise
		/// it runs now.
		/// </summary>
		private void CheckLimitsOfDetailsPanel(bool yUseBeginInvoke) {
			if (this.InvokeOnlyIfRequired(() => CheckLimitsOfDetailsPanel(yUseBeginInvoke))) {
				return;
			}
			/// Wenn der User das Fenster gerade personalisiert ist da wohl noch nix geladen!
			Form p = this.ParentForm;
			if (p == null || p.WindowState == System.Windows.Forms.FormWindowState.Minimized) return;

			if (yUseBeginInvoke && this.IsHandleCreated && !this.Disposing && !this.IsDisposed) {
				this.BeginInvoke(new System.Windows.Forms.MethodInvoker(() => OnCheckLimitsOfDetailsPanel()));
			} else {
				OnCheckLimitsOfDetailsPanel();
			}
		}
		private void OnCheckLimitsOfDetailsPanel() {
			// The whole clamp runs inside a section of _uiEvents; the using block pops it even if
			// resizing throws.
			using (this._uiEvents.PushPopSection()) {
				System.Drawing.Size pSize = this.panelDetails.Size;
				switch (this.PELMETRASettings.Preview.DetailStyle) {
					case PELMETRAListControlDetailsStyle.Bottom:
						/// Min
						int min;
						// A positive pixel minimum wins over the percentage. With Height 405 and
						// 10%, 40.5 rounds to 40, because Convert.ToInt32 rounds halves to the
						// even number.
						if (this.PELMETRAConfig.Details.BottomMinHeight > 0) {
							min = this.PELMETRAConfig.Details.BottomMinHeight;
						} else {
							min = Convert.ToInt32(this.Height * this.PELMETRAConfig.Details.BottomMinPercentage / 100d);
						}
						if (pSize.Height < min) {
							pSize.Height = min;
						}
						/// Max
						int max;
						if (this.PELMETRAConfig.Details.BottomMaxHeight > 0) {
							max = this.PELMETRAConfig.Details.BottomMaxHeight;
						} else {
							max = Convert.ToInt32(this.Height * this.PELMETRAConfig.Details.BottomMaxPercentage / 100d);
						}
						// The maximum is applied after the minimum, so it wins when they conflict.
						// Example: Height 300, minimum 100 px, maximum 30% = 90 gives a panel of
						// 90. Controls 25 px tall or smaller skip the maximum.
						if (pSize.Height > max && this.Height > 25) {
							pSize.Height = max;
						}
						break;
					case PELMETRAListControlDetailsStyle.Right:
						/// Min
						int min2;
						// Same rules as Bottom, applied to the panel width and the control's
						// Width.
						if (this.PELMETRAConfig.Details.RightMinWidth > 0) {
							min2 = this.PELMETRAConfig.Details.RightMinWidth;
						} else {
							min2 = Convert.ToInt32(this.Width * this.PELMETRAConfig.Details.RightMinPercentage / 100d);
						}
						if (pSize.Width < min2) {
							pSize.Width = min2;
						}
						/// Max
						int max2;
						if (this.PELMETRAConfig.Details.RightMaxWidth > 0) {
							max2 = this.PELMETRAConfig.Details.RightMaxWidth;
						} else {
							max2 = Convert.ToInt32(this.Width * this.PELMETRAConfig.Details.RightMaxPercentage / 100d);
						}
						if (pSize.Width > max2 && this.Width > 25) {
							pSize.Width = max2;
						}
						break;
					// Off, and Fill which has no case, leave the size unchanged.
					case PELMETRAListControlDetailsStyle.Off:
						break;
				}
				// Setting the size raises panelDetails_SizeChanged, which clamps again. Resizing
				// only on a difference lets that second pass stop.
				if (this.panelDetails.Size != pSize) {
					try {
						this.SuspendLayout();
						this.panelDetails.Size = pSize;
					} finally {
						this.ResumeLayout(true);
					}
				}
			}
		}

		/// <summary>
		/// Copies the live size into the settings. Only Bottom and Right store anything; Fill and
		/// Off keep the stored values.
		/// </summary>
		private void UpdateDetailsPanelSettingFromCurrentPanelDetails() {
			Form p = this.ParentForm;
			/// Sonst wird die Höhe/Breite auf 0 gesetzt!
			if (p == null || p.WindowState == System.Windows.Forms.FormWindowState.Minimized) return;
			switch (this.PELMETRASettings.Preview.DetailStyle) {
				case PELMETRAListControlDetailsStyle.Bottom:
					this.PELMETRASettings.Preview.HeightWhenBottom = panelDetails.Height;
					break;
				case PELMETRAListControlDetailsStyle.Right:
					this.PELMETRASettings.Preview.WidthWhenRight = panelDetails.Width;
					break;
			}
		}

		/// <summary>
		/// Unlike PELMETRAAddDetailsPreviewControl, this accepts any control, brings it to the
		/// front and does not scale it.
		/// </summary>
		public void PELMETRADetailsAddControl(Control yControl) {
			if (yControl != null) {
				panelDetails.Controls.Add(yControl);
				yControl.Dock = System.Windows.Forms.DockStyle.Fill;
				yControl.BringToFront();
			}
		}

		/// <summary>
		/// Lässt alle per Code hinzugefügten Vorschau-Controls (Panels) wissen, daß sich die Docking-Stelle geändert hat; 
		/// Wird per Kontex-Menu gesetzt.
		/// </summary>
		protected void PELMETRADetailsAnnounceDockAllPreviews(DockStyle yDock) {
			// Runs only while details are showing and the handle is live. A derived hook may
			// cancel, otherwise each preview control in panelDetails is told the new dock.
			if (this.HandleExists && !this.Disposing && !this.IsDisposed && this.PELMETRAIsShowingDetails) {
				System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
				this.OnPELMETRADetailsAnnounceDockAllPreviews(e);
				if (!e.Cancel) {
					foreach (object x in this.panelDetails.Controls) {
						IE2KListControlPreviewControl p = x as IE2KListControlPreviewControl;
						if (p != null) {
							p.AnnounceParentDock(yDock);
						}
					}
				}
			}
		}
		protected virtual void OnPELMETRADetailsAnnounceDockAllPreviews(System.ComponentModel.CancelEventArgs e) {
		}

		/// <summary>
		/// Hiermit können alle vorhandenen Details-Vorschau-Controls geleert werden, z.B. wenn das Lünacy-Blinking ausgeschaltet wird
		/// </summary>
		protected void PELMETRADetailsClearAllPreviews() {
			// Even when the hook cancels the clearing, the idle no-preview panel is still brought
			// to the front.
			if (this.HandleExists && !this.Disposing && !this.IsDisposed && this.PELMETRAIsShowingDetails) {
				System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
				this.OnPELMETRADetailsClearAllPreviews(e);
				if (!e.Cancel) {
					foreach (object x in this.panelDetails.Controls) {
						IE2KListControlPreviewControl p = x as IE2KListControlPreviewControl;
						if (p != null) {
							p.ClearPreview();
						}
					}
				}
				this.PELMETRADetailsShowNoPreviewAvaliable();

			}
		}
		protected virtual void OnPELMETRADetailsClearAllPreviews(System.ComponentModel.CancelEventArgs e) {
		}

		/// <summary>
		/// Setzt sofern vorhanden das Vorschau-Visible und löst PELMETRAPreviewControllerStartPreview oder das selbe event auf/in der LookDarkListView aus. 
		/// Je nachdem wird das entweder im MainThread (ES) oder nebenher im TaskProgress (DS/PS/LuS) gemacht.
		/// </summary>
		public void PELMETRADetailsCheckAndShowPreview() {
			// Flow: marshal, check that details are showing, let the derived before-hook cancel,
			// take the first selected item, let the show-preview hook and event cancel, then hand
			// the item to the first responsible preview control.
			if (this.InvokeRequired) {
				this.Invoke(new System.Windows.Forms.MethodInvoker(PELMETRADetailsCheckAndShowPreview));
				return;
			}

			if (this.PELMETRAIsShowingDetails) {
				System.ComponentModel.CancelEventArgs configBeforeArgs = new System.ComponentModel.CancelEventArgs();
				this.OnPELMETRADetailsBeforeShowPreview(configBeforeArgs);
				if (configBeforeArgs.Cancel) return;

				PELMETRAListViewItemBase item = this.IListView.GetFirstSelectedItem() as PELMETRAListViewItemBase;
				// With nothing selected, the idle panel with its default text is shown.
				if (item == null) {
					this.PELMETRADetailsShowNoPreviewAvaliable();
					return;
				}
				PELMETRAListViewItemPreviewEventArgs e = new PELMETRAListViewItemPreviewEventArgs(item);
				this.OnPELMETRADetailsHandleShowPreview(e);
				if (!e.Cancel) {
					bool ok = false;

					// In this branch a missing responsible control leaves the panel as it is; the
					// idle message is only brought up in the direct branch below.
					if (this.PELMETRAConfig.UsePreviewJobController) {
						/// ermitteln
						IE2KListControlPreviewControl controlToPreview = null;
						foreach (object x in this.panelDetails.Controls) {
							IE2KListControlPreviewControl p = x as IE2KListControlPreviewControl;
							if (p != null && p.IsResponsible(item)) {
								controlToPreview = p;
								break;
							}
						}
						if (controlToPreview != null) {
							this.PELMETRAPreviewControllerStartShowPreview(item, null, controlToPreview); ok = true;
						}
					} else {
						// Preview controls before the responsible one are cleared, the match is
						// shown docked to fill, and later ones are not visited. With A not
						// responsible, B responsible, and C: A is cleared, B shown, C untouched.
						foreach (Control x in this.panelDetails.Controls) {
							IE2KListControlPreviewControl c = x as IE2KListControlPreviewControl;
							if (c != null) {
								if (c.IsResponsible(item)) {
									c.ShowPreview(item, new CALNETEC.Windows.Forms.Previews.PELMETRAPreviewContext());
									x.Dock = System.Windows.Forms.DockStyle.Fill;
									x.BringToFront();
									ok = true;
									break;
								} else {
									c.ClearPreview();
								}
							}
						}

						if (!ok) this.PELMETRADetailsShowNoPreviewAvaliable();
					}
				}
			}
		}

		protected virtual void OnPELMETRADetailsBeforeShowPreview(System.ComponentModel.CancelEventArgs e) {

		}

		protected virtual void OnPELMETRADetailsHandleShowPreview(PELMETRAListViewItemPreviewEventArgs e) {
			this.RaisePELMETRAHandleShowPreview(this, e);
		}

		/// <summary>
		/// Resets the label to the default text in black and brings the idle panel in front of all
		/// previews.
		/// </summary>
		protected void PELMETRADetailsShowNoPreviewAvaliable() {
			if (this.InvokeRequired) {
				this.Invoke(new System.Windows.Forms.MethodInvoker(PELMETRADetailsShowNoPreviewAvaliable));
				return;
			}
			this.lblNoPreview.ForeColor = Color.Black;
			this.lblNoPreview.Text = DEFAULT_NOPREVIEW_AVALIABLE_TEXT;
			this.panelDetailsIdle.BringToFront();
		}
		/// <summary>
		/// Zeigt die Details-Vorschau-Panel (panelDetailsIdle) und setzt das Message-Control in die Mitte der Vorschau + den Font-Color
		/// </summary>
		protected void PELMETRADetailsShowNoPreviewAvaliable(string yMessage, Color yForeColor) {
			// Marshals through DetailsShowNoPreviewAvaliableDelegate, then shows the given text in
			// the given colour.
			if (this.InvokeRequired) {
				base.Invoke(new DetailsShowNoPreviewAvaliableDelegate(PELMETRADetailsShowNoPreviewAvaliable), yMessage, yForeColor);
				return;
			}
			this.lblNoPreview.ForeColor = yForeColor;
			this.lblNoPreview.Text = yMessage;
			this.panelDetailsIdle.BringToFront();
		}

		/// <summary>
		/// Blendet die Details wieder ein; dabei wird die Grösse des Panels und DetailsStyle entsprechend wiederhergestellt
		/// </summary>
		public void PELMETRADetailsHideNoPreviewAvaliable() {
			if (this.InvokeRequired) {
				this.Invoke(new System.Windows.Forms.MethodInvoker(PELMETRADetailsHideNoPreviewAvaliable));
				return;
			}
			// Only sends the idle panel behind the previews; the docking style is not changed
			// here.
			this.panelDetailsIdle.SendToBack();
		}

		public void PELMETRADetailsShowConfigurationDialog() {
			this.OnPELMETRADetailsShowConfigurationDialog();
		}
		protected virtual void OnPELMETRADetailsShowConfigurationDialog() {
			RaisePELMETRAShowDetailsConfigurationDialog(this, EventArgs.Empty);
		}
		#endregion // Details //

		#region Drag & Drop /////
		protected virtual void OnPELMETRAListViewStartDragDropOperation(CALNETEC.Windows.Forms.ListViews.PELMETRAListViewDragDropOperationEventArgs e) {
			this.RaisePELMETRAListViewStartDragDropOperation(this, e);
		}
		protected virtual void OnPELMETRAListViewDragDropOperationEnded(PELMETRADragDropResultEventArgs e) {
			this.RaisePELMETRAListViewDragDropOperationEnded(this, e);
		}

		/// <summary>
		/// Unlinking first keeps repeated calls from subscribing twice; removing a handler that is
		/// not subscribed is a no-op for C# events.
		/// </summary>
		protected void LinkDragDropHandler() {
			if (this.PELMETRADragDropHandler != null) {
				this.UnlinkDragDropHandler();

				this.PELMETRADragDropHandler.PELMETRADragDropPreserveData += new CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropPreserveDataEventHandler(dragDropHandler_PELMETRADragDropPreserveData);
				this.PELMETRADragDropHandler.PELMETRADragDropAcceptData += new CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropAcceptDataEventHandler(dragDropHandler_PELMETRADragDropAcceptData);
				this.PELMETRADragDropHandler.PELMETRADragDropExternalItemsAcceptedData += new CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropExternalItemsAcceptedDropEventHandler(dragDropHandler_PELMETRADragDropExternalItemsAcceptedData);

				this.PELMETRADragDropHandler.PELMETRADragDropHandleDropOrPaste += new CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropHandleDropOrPasteEventHandler(dragDropHandler_PELMETRADragDropHandleDropOrPaste);
				this.PELMETRADragDropHandler.PELMETRADragDropHandleExternalDropOrPaste += new CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropHandleExternalDropOrPasteEventHandler(dragDropHandler_PELMETRADragDropHandleExternalDropOrPaste);

				this.PELMETRADragDropHandler.PELMETRADragDropOperationEnded += new CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropAcceptDataEventHandler(dragDropHandler_PELMETRADragDropOperationEnded);

				this.PELMETRADragDropHandler.PELMETRADragDropSetHighLight += new CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropHighLightDataEventHandler(dragDropHandler_PELMETRADragDropSetHighLight);
				this.PELMETRADragDropHandler.PELMETRADragDropResetHighLight += new CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropHighLightDataEventHandler(dragDropHandler_PELMETRADragDropResetHighLight);

				this.PELMETRADragDropHandler.PELMETRADragDropGetDraggingHintText += new PELMETRAStringSelectedEventHandler(dragDropHandler_PELMETRADragDropGetDraggingHintText);

				this.PELMETRADragDropHandler.PELMETRADragDropDownloadFilesOnDemandAfterDrop += new HandledEventHandler(dragDropHandler_PELMETRADragDropDownloadFilesOnDemandAfterDrop);
			}
		}

		/// <summary>
		/// Removal works with new delegate instances because delegates compare equal by target and
		/// method.
		/// </summary>
		private void UnlinkDragDropHandler() {
			if (this.PELMETRADragDropHandler != null) {
				this.PELMETRADragDropHandler.PELMETRADragDropPreserveData -= new CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropPreserveDataEventHandler(dragDropHandler_PELMETRADragDropPreserveData);
				this.PELMETRADragDropHandler.PELMETRADragDropAcceptData -= new CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropAcceptDataEventHandler(dragDropHandler_PELMETRADragDropAcceptData);
				this.PELMETRADragDropHandler.PELMETRADragDropExternalItemsAcceptedData -= new CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropExternalItemsAcceptedDropEventHandler(dragDropHandler_PELMETRADragDropExternalItemsAcceptedData);

				this.PELMETRADragDropHandler.PELMETRADragDropHandleDropOrPaste -= new CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropHandleDropOrPasteEventHandler(dragDropHandler_PELMETRADragDropHandleDropOrPaste);
				this.PELMETRADragDropHandler.PELMETRADragDropHandleExternalDropOrPaste -= new CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropHandleExternalDropOrPasteEventHandler(dragDropHandler_PELMETRADragDropHandleExternalDropOrPaste);

				this.PELMETRADragDropHandler.PELMETRADragDropOperationEnded -= new CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropAcceptDataEventHandler(dragDropHandler_PELMETRADragDropOperationEnded);
				this.PELMETRADragDropHandler.PELMETRADragDropSetHighLight -= new CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropHighLightDataEventHandler(dragDropHandler_PELMETRADragDropSetHighLight);
				this.PELMETRADragDropHandler.PELMETRADragDropResetHighLight -= new CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropHighLightDataEventHandler(dragDropHandler_PELMETRADragDropResetHighLight);

				this.PELMETRADragDropHandler.PELMETRADragDropGetDraggingHintText -= new PELMETRAStringSelectedEventHandler(dragDropHandler_PELMETRADragDropGetDraggingHintText);

				this.PELMETRADragDropHandler.PELMETRADragDropDownloadFilesOnDemandAfterDrop -= new HandledEventHandler(dragDropHandler_PELMETRADragDropDownloadFilesOnDemandAfterDrop);
			}
		}

		protected virtual void OnPELMETRADragDropPreserveData(CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropPreserveDataEventArgs e) {

		}
		protected virtual void OnPELMETRADragDropAcceptData(CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropAcceptDataEventArgs e) {

		}
		protected virtual void OnPELMETRADragDropHandleDropOrPaste(CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropHandleDropOrPasteEventArgs e) {

		}
		protected virtual void OnPELMETRADragDropExternalItemsAcceptData(CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropExternalItemsAcceptedDropEventArgs e) {

		}
		protected virtual void OnPELMETRADragDropHandleExternalDropOrPaste(CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropHandleExternalDropOrPasteEventArgs e) {

		}
		protected virtual void OnPELMETRADragDropOperationEnded(CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropAcceptDataEventArgs e) {

		}

		protected virtual void OnPELMETRADragDropSetHighLight(CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropHighLightDataEventArgs e) {

		}
		protected virtual void OnPELMETRADragDropResetHighLight(CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropHighLightDataEventArgs e) {

		}

		protected virtual void OnPELMETRADragDropGetDraggingHintText(PELMETRAStringSelectedEventArgs e) {

		}

		/// <summary>
		/// Bereits nach dem DragDrop-Vorgang aufgerufen!
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnPELMETRADragDropDownloadFilesOnDemandAfterDrop(HandledEventArgs e) {

		}

		private void dragDropHandler_PELMETRADragDropGetDraggingHintText(object sender, PELMETRAStringSelectedEventArgs e) {
			// Every relay below passes an event on only when DragDropSupport is DragDropHandler
			// and the sender is this control's list view, so events raised for other senders are
			// ignored.
			if (this.PELMETRAConfig.DragDropSupport == CALNETEC.Windows.Forms.ListViews.PELMETRAListViewDragDropSupport.DragDropHandler && sender == this.IListView) {
				this.OnPELMETRADragDropGetDraggingHintText(e);
			}
		}
		private void dragDropHandler_PELMETRADragDropResetHighLight(object sender, CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropHighLightDataEventArgs e) {
			if (this.PELMETRAConfig.DragDropSupport == CALNETEC.Windows.Forms.ListViews.PELMETRAListViewDragDropSupport.DragDropHandler && sender == this.IListView) {
				this.OnPELMETRADragDropResetHighLight(e);
			}
		}
		private void dragDropHandler_PELMETRADragDropSetHighLight(object sender, CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropHighLightDataEventArgs e) {
			if (this.PELMETRAConfig.DragDropSupport == CALNETEC.Windows.Forms.ListViews.PELMETRAListViewDragDropSupport.DragDropHandler && sender == this.IListView) {
				this.OnPELMETRADragDropSetHighLight(e);
			}
		}
		private void dragDropHandler_PELMETRADragDropAcceptData(object sender, CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropAcceptDataEventArgs e) {
			if (this.PELMETRAConfig.DragDropSupport == CALNETEC.Windows.Forms.ListViews.PELMETRAListViewDragDropSupport.DragDropHandler && sender == this.IListView) {
				this.OnPELMETRADragDropAcceptData(e);
			}
		}
		private void dragDropHandler_PELMETRADragDropExternalItemsAcceptedData(object sender, CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropExternalItemsAcceptedDropEventArgs e) {
			if (this.PELMETRAConfig.DragDropSupport == CALNETEC.Windows.Forms.ListViews.PELMETRAListViewDragDropSupport.DragDropHandler && sender == this.IListView) {
				this.OnPELMETRADragDropExternalItemsAcceptData(e);
			}
		}
		private void dragDropHandler_PELMETRADragDropPreserveData(object sender, CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropPreserveDataEventArgs e) {
			if (this.PELMETRAConfig.DragDropSupport == CALNETEC.Windows.Forms.ListViews.PELMETRAListViewDragDropSupport.DragDropHandler && sender == this.IListView) {
				this.OnPELMETRADragDropPreserveData(e);
			}
		}
		private void dragDropHandler_PELMETRADragDropDownloadFilesOnDemandAfterDrop(object sender, HandledEventArgs e) {
			if (this.PELMETRAConfig.DragDropSupport == CALNETEC.Windows.Forms.ListViews.PELMETRAListViewDragDropSupport.DragDropHandler && sender == this.IListView) {
				this.OnPELMETRADragDropDownloadFilesOnDemandAfterDrop(e);
			}
		}
		private void dragDropHandler_PELMETRADragDropHandleDropOrPaste(object sender, CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropHandleDropOrPasteEventArgs e) {
			if (this.PELMETRAConfig.DragDropSupport == CALNETEC.Windows.Forms.ListViews.PELMETRAListViewDragDropSupport.DragDropHandler && sender == this.IListView) {
				this.OnPELMETRADragDropHandleDropOrPaste(e);
			}
		}
		private void dragDropHandler_PELMETRADragDropHandleExternalDropOrPaste(object sender, CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropHandleExternalDropOrPasteEventArgs e) {
			if (this.PELMETRAConfig.DragDropSupport == CALNETEC.Windows.Forms.ListViews.PELMETRAListViewDragDropSupport.DragDropHandler && sender == this.IListView) {
				this.OnPELMETRADragDropHandleExternalDropOrPaste(e);
			}
		}
		private void dragDropHandler_PELMETRADragDropOperationEnded(object sender, CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropAcceptDataEventArgs e) {
			if (this.PELMETRAConfig.DragDropSupport == CALNETEC.Windows.Forms.ListViews.PELMETRAListViewDragDropSupport.DragDropHandler && sender == this.IListView) {
				this.OnPELMETRADragDropOperationEnded(e);
			}
		}


		#endregion // Drag & Drop //

		#region ProgressBar ///
		/// <summary>
		/// Blendet den kleinen PRogressbar Börks! am Obererand des Listencontrols ein... noch nicht ganz sauber gelöst von mir... ach ja
		/// bei Dockstyle DXGrid kommt der langsam von ganz unten hochgewandert... ach ja...
		/// </summary>
		public void PELMETRAShowProgressBar() {
			// Marshals synchronously. With ProgressBarBottom the bar is re-docked to the bottom
			// and stays there, since hiding does not reset the dock. Both this control and the
			// list view get the AppStarting cursor.
			if (this.InvokeRequired) {
				this.Invoke(new MethodInvoker(PELMETRAShowProgressBar));
				return;
			}
			if (this.PELMETRAConfig.Progress.ProgressBarBottom) {
				this.pgbBusy.Dock = System.Windows.Forms.DockStyle.Bottom;
			}
			pgbBusy.Visible = true;

			this.pgbBusy.PELMETRAShowMarquee();

			/// Die Warteméldung
			this.Cursor = Cursors.AppStarting;
			this.IListView.MeAsControl.Cursor = Cursors.AppStarting;
		}

		/// <summary>
		/// Blendet den kleinen PRogressbar Börks! am Obererand des Listencontrols wieder aus... noch nicht ganz sauber gelöst von mir... ach ja
		/// bei Dockstyle DXGrid kommt der langsam von ganz unten hochgewandert... ach ja...
		/// </summary>
		public void PELMETRAHideProgressBar() {
			// Ends the marquee, hides the bar and restores the default cursor on the control and
			// the list view.
			if (this.InvokeRequired) {
				this.Invoke(new MethodInvoker(PELMETRAHideProgressBar));
				return;
			}
			this.pgbBusy.PELMETRAEndProgress();

			pgbBusy.Visible = false;

			/// Die Warteméldung
			this.Cursor = Cursors.Default;
			this.IListView.MeAsControl.Cursor = Cursors.Default;
		}
		#endregion // ProgressBar //

		#region IE2KListControlConfigAware Members

		/// <summary>
		/// The explicit interface member only passes the change to the overridable hook, which is
		/// empty here.
		/// </summary>
		void IE2KListControlConfigAware.LiveApplyConfigChanges(string configItem, object value) {
			this.OnLiveApplyConfigChanges(configItem, value);
		}
		/// <summary>
		/// Erkennt Änderungen an der PELMETRAListControlConfig und zieht ggf daraus den RÜCKSCHLUß auf die PELMETRAListControlSettings und überträgt das dahin <br />
		/// Änderungen an der PELMETRAConfig werden also auf die PELMETRASettings umgelegt. Für eine "andere Richtung" gibt es Events...
		/// </summary>
		protected internal virtual void OnLiveApplyConfigChanges(string configItem, object value = null) {
		}

		void IE2KListControlSettingsAware.LiveApplySettingsChanges(string settingsItem, object value) {
			this.OnLiveApplySettingsChanges(settingsItem, value);
		}
		/// <summary>
		/// Erkennt Änderungen an der PELMETRAListControlSettings (Feiheit des ListControls) und Änderungen von Einstellung des Benutzers <br />
		/// werden auf die LiveAppliedProperties angewendet (Nach einem Settings-Restor...).
		/// </summary>
		/// <param name="settingsItem"></param>
		/// <param name="value"></param>
		protected internal virtual void OnLiveApplySettingsChanges(string settingsItem, object value = null) {
			// Unknown items are ignored. AfterRestoreSettings reapplies column headers and
			// auto-size widths. Preview.SaveSettings copies the panel size into the settings.
			// Preview.RestoreSettings re-shows the panel with the restored style, passing false so
			// the restore does not save again.
			switch (settingsItem) {
				///
				/// Das kommt vom Ende des Settingsrestore (letzte Aktion)...
				case "AfterRestoreSettings":
					IListView.PELMETRAApplyColumnHeadersToListView();
					IListView.PELMETRAUpdateSizeOfAutoSizeColumns();
					break;


				case "Preview.SaveSettings":
					this.UpdateDetailsPanelSettingFromCurrentPanelDetails();
					break;
				case "Preview.RestoreSettings":
					this.PELMETRAShowDetailsPanel(this.PELMETRASettings.Preview.DetailStyle, false);
					break;
			}
		}


		#endregion

		#region AsyncThreads ////
		private MethodInvoker _delegateASyncThread;
		private MethodInvoker _internFillDelegate;
		private bool _asyncLoadListActive;
		/// <summary>
		/// Filled on the worker thread by InternFillSync, consumed and cleared on the UI thread in
		/// AfterListViewItemsLoadedAsync.
		/// </summary>
		protected CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemBase[] _itemsLoadedAsync;

		/// <summary>
		/// A shared hashtable context that derived classes can use to pass data between the UI
		/// thread and their async code.
		/// </summary>
		protected CALNETEC.Common.PELMETRAHashTableContext E2KASyncContext {
			get { return _asyncContext; }
		}
		protected virtual void OnPELMETRAStartASyncThread() {
		}
		protected virtual void OnPELMETRAEndASyncThread() {
		}
		/// <summary>
		/// Startet einen separaten Thread für YDelegate im Thread-Pool mit Überwachung der Beginnenden und Endenen Aktion. Bei Bedarf können 
		/// werden via Overrides können auch davor ... hier im Async-Thread (OnPELMETRAStartASyncThread) und nach Beendigung (OnPELMETRAEndASyncThread) 
		/// vor bzw. nach Ende der Prozedur im YDelegate alternativ auch synchron im MainThread Logikabläufe angesteuert werden
		/// </summary>
		/// <param name="yDelegate"></param>
		public void PELMETRAStartAsyncThread(MethodInvoker yDelegate) {
			// OnPELMETRAStartASyncThread runs synchronously on the calling thread before the
			// delegate is started with BeginInvoke. Failures to start are logged, not thrown.
			try {
				this.OnPELMETRAStartASyncThread();
				this._delegateASyncThread = yDelegate;
				this._delegateASyncThread.BeginInvoke(new AsyncCallback(EndASyncThread), null);
			} catch (Exception ex) {
				CALNETEC.Common.DebugLogE.WriteLine("Fehler\r\n{0}", new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
			}
		}
		/// <summary>
		/// Runs on the worker when the delegate finishes. EndInvoke rethrows the delegate's
		/// exception, which is logged and then skips the end hook.
		/// </summary>
		private void EndASyncThread(IAsyncResult yResult) {
			try {
				this._delegateASyncThread.EndInvoke(yResult);
				this._delegateASyncThread = null;

				this.EndThreadSync();
			} catch (Exception ex) {
				CALNETEC.Common.DebugLogE.WriteLine("Fehler\r\n{0}", new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
			}
		}
		/// <summary>
		/// The end hook runs on the UI thread through a synchronous Invoke; its exceptions are
		/// logged.
		/// </summary>
		private void EndThreadSync() {
			if (this.InvokeRequired) {
				this.Invoke(new MethodInvoker(EndThreadSync));
				return;
			}
			try {
				this.OnPELMETRAEndASyncThread();
			} catch (Exception ex) {
				CALNETEC.Common.DebugLogE.WriteLine("Fehler\r\n{0}", new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
			}
		}

		/// <summary>
		/// Startet ein PELMETRAListView-Laden der Zeilen im Async-Modus mit PELMETRAStartAsyncThread. 
		/// Die Zeilen werden in OnPELMETRAGetListViewItemsToLoadAsync() als Liste von BaseItems hereingereicht und in PELMETRAStartAsyncThread() an den 
		/// ListView bzw von dort im MainThread (Invoke) übergeben, zuvorhin kann noch mittels OnPELMETRAStartASyncThread und OnPELMETRAEndASyncThread 
		/// Logik dazwischen platziert werden (im Kontext des SeparatenThreads)
		/// </summary>
		public void PELMETRAStartLoadListAsync(int yShowListCountIntervalRecords) {
			// The count is stored, the start hook runs on the caller's thread, and the fill is
			// started. The rest of the load happens in StartFillAsync, InternFillSync and
			// AfterListViewItemsLoadedAsync.
			this._showListCountIntervalRecords = yShowListCountIntervalRecords;

			this.OnPELMETRAStartASyncThread();
			this.StartFillAsync();
		}
		private void StartFillAsync() {
			bool suppressClear = false;
			// On the UI thread the list is cleared now and the worker skips its own clear. Off the
			// UI thread the worker clears.
			if (!this.InvokeRequired) {
				this.PELMETRAClearList();
				suppressClear = true;

			}
			// The delegate is built on the first call only, so the suppressClear value captured
			// then applies to every later load.
			if (this._internFillDelegate == null) {
				this._internFillDelegate = new System.Windows.Forms.MethodInvoker(() => InternFillSync(suppressClear));
			}
			this._internFillDelegate.BeginInvoke(new System.AsyncCallback(EndInternFill), null);
		}
		private void EndInternFill(System.IAsyncResult yResult) {
			try {
				// EndInvoke rethrows the worker's exception, in which case it is logged and the
				// UI-thread completion does not run.
				this._internFillDelegate.EndInvoke(yResult);
				this.AfterListViewItemsLoadedAsync();
			} catch (System.Exception ex) {
				CALNETEC.Common.DebugLogE.WriteLine("Fehler:\r\n{0}", new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
			}
		}
		/// <summary>
		/// Runs on the UI thread. InternFillSync clears _asyncLoadListActive before this runs, so
		/// normally the items go to OnBulkAddItemsBase; the clearing branch runs only if a newer
		/// fill has already set it again. The event fires even when no items were loaded.
		/// </summary>
		private void AfterListViewItemsLoadedAsync() {
			if (this.InvokeRequired) {
				this.Invoke(new System.Windows.Forms.MethodInvoker(() => AfterListViewItemsLoadedAsync()));
				return;
			}
			CALNETEC.Common.Exceptions.ExceptionListener listener = new CALNETEC.Common.Exceptions.ExceptionListener("PELMETRAStartLoadListAsync.AfterListViewItemsLoadedAsync");
			try {
				if (this._itemsLoadedAsync != null) {
					if (this._asyncLoadListActive) {
						/// Eigentlich nur für DebugLog, wenn Refresh läuft, dann sind im AutoSelect keine Daten vorhanden! Die
						/// Liste soll aber gecleart werden...
						this.PELMETRAClearList();
					} else {
						/// Eigentlich nur für DebugLog, wenn Refresh läuft, dann sind im AutoSelect keine Daten vorhanden! Die
						/// Liste soll aber nicht gecleart werden...
						this.OnBulkAddItemsBase(this._itemsLoadedAsync);
					}
				}

				this.OnPELMETRAAfterListViewItemsLoadedAsync(System.EventArgs.Empty);
				this._itemsLoadedAsync = null;

			} catch (System.Exception ex) {
				listener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
			} finally {
				// The end signal and end hook always run, even after an exception; errors are
				// collected and logged afterwards.
				this.PELMETRASignalEndFetchList();
				this.OnPELMETRAEndASyncThread();
			}
			listener.DebugLogIfCatchedExceptions();
		}
		/// <summary>
		/// Runs on a pool thread, so OnPELMETRAGetListViewItemsToLoadAsync must not touch controls
		/// directly. The start signal marshals itself. On failure the item array is null and the
		/// error is logged.
		/// </summary>
		private void InternFillSync(bool ySuppressClearBefore) {
			CALNETEC.Common.Exceptions.ExceptionListener listener = new CALNETEC.Common.Exceptions.ExceptionListener("PELMETRAStartLoadListAsync.InternFillSync");
			try {
				if (!ySuppressClearBefore) this.PELMETRAClearList();

				this.PELMETRASignalStartFetchList();
				this._asyncLoadListActive = true;
				this._itemsLoadedAsync = this.OnPELMETRAGetListViewItemsToLoadAsync();
			} catch (System.Exception ex) {
				listener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
				this._itemsLoadedAsync = null;
			} finally {
				this._asyncLoadListActive = false;
			}
			listener.DebugLogIfCatchedExceptions();
		}

		/// <summary>
		/// The default empty array means nothing is added, while the events and the end-fetch
		/// signal still run.
		/// </summary>
		protected virtual CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemBase[] OnPELMETRAGetListViewItemsToLoadAsync() {
			return new CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemBase[] { };
		}
		protected virtual void OnPELMETRAAfterListViewItemsLoadedAsync(System.EventArgs e) {
			this.RaisePELMETRAAfterListViewItemsLoadedAsync(this, e);
		}
		#endregion


		/// <summary>
		/// Context menus keyed by column name. Dispose clears it and sets the field to null.
		/// </summary>
		private CALNETEC.Common.HashtableEx<string, PELMETRAContextMenuStrip> _htxColumnMenus = new CALNETEC.Common.HashtableEx<string, PELMETRAContextMenuStrip>();

		/// <summary>
		/// ID-to-tag cache. Every access below locks its SyncRoot so worker threads and the UI
		/// thread can share it.
		/// </summary>
		private CALNETEC.Common.HashtableEx<Guid, object> _htxRefreshCacheIDsList = new CALNETEC.Common.HashtableEx<Guid, object>();

		private CALNETEC.Common.PELMETRAHashTableContext _asyncContext = new CALNETEC.Common.PELMETRAHashTableContext();


		/// <summary>
		/// Angehängte Kontextmenüs herausfinden anhand der ContextMenu.Name Eigenschaft. Kann IsNull sein! Keys sind ColumnName
		/// </summary>
		public CALNETEC.Common.HashtableEx<string, PELMETRAContextMenuStrip> HTXColumnMenus {
			get { return _htxColumnMenus; }
		}
		public void PELMETRAAddColumnContextMenu(string yColumnName, PELMETRAContextMenuStrip yContextMenu) {
			// Assigning through the indexer replaces any menu already registered for that column.
			this.HTXColumnMenus[yColumnName] = yContextMenu;
		}
		public void PELMETRAClearColumnContextMenus() {
			this.HTXColumnMenus.Clear();
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected CALNETEC.Common.HashtableEx<Guid, object> E2KHTXRefreshCacheIDsList {
			get { return _htxRefreshCacheIDsList; }
		}

		/// <summary>
		/// Queuing an ID twice keeps one entry holding the last tag; a null tag is allowed.
		/// </summary>
		public void PELMETRAQueueItemIDForRefreshCache(Guid yID, object yTag = null) {
			lock (_htxRefreshCacheIDsList.SyncRoot) {
				_htxRefreshCacheIDsList[yID] = yTag;
			}
		}

		/// <summary>
		/// Only the ID is used; yTag is ignored.
		/// </summary>
		public void PELMETRARemoveItemIDFromRefreshCache(Guid yID, object yTag = null) {
			lock (_htxRefreshCacheIDsList.SyncRoot) {
				_htxRefreshCacheIDsList.Remove(yID);
			}
		}

		/// <summary>
		/// Clears every entry; both parameters are ignored.
		/// </summary>
		public void PELMETRAClearRefreshCache(Guid yID, object yTag = null) {
			lock (_htxRefreshCacheIDsList.SyncRoot) {
				_htxRefreshCacheIDsList.Clear();
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Guid[] PELMETRAGetRefreshCacheIDs() {
			// Returns a copy of the keys taken under the lock, so callers can iterate it without
			// holding the lock.
			lock (_htxRefreshCacheIDsList.SyncRoot) {
				return _htxRefreshCacheIDsList.KeysToArray();
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public T PELMETRAGetRefreshCacheValue<T>(Guid yID) {
			// A stored value of another type throws InvalidCastException, and a stored null with a
			// value type T throws NullReferenceException when unboxed.
			lock (_htxRefreshCacheIDsList.SyncRoot) {
				return (T)_htxRefreshCacheIDsList[yID];
			}
		}


		/// <summary>
		/// These signatures match the marshalled methods, so Control.Invoke can pass their argument
		/// arrays through to them.
		/// </summary>
		private delegate System.Windows.Forms.ListViewItem ListViewItemInvokeGetterDelegate(System.Guid yItemID, bool yInvoke);
		private delegate void ItemInvokeTellerDelegate(System.Guid yItemID, bool yInvoke);
		private delegate void ItemInvokeTellerDelegate2(System.Guid yItemID, bool yClearSelection, bool yInvoke);
		private delegate void DetailsShowNoPreviewAvaliableDelegate(string yMessage, Color yForeColor);
		private delegate void ShowDetailsPanelDelegate(PELMETRAListControlDetailsStyle yNewDetailsStyle, bool ySaveToInfoStore);
	} // class
} // ns
