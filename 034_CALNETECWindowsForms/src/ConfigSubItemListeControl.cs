/*
 * Wraps a details-mode ListView with add, edit and remove buttons, optional move-up and move-down
 * buttons and a read-only description box, and leaves all data work to the hosting code through
 * events. The host fills the list from ItemsReload, identifies items through ExtractItemKey,
 * supplies text through ExtractItemDescription, and does the actual add, edit, remove and move
 * work in the matching click events; setting Cancel there skips the follow-up reload and change
 * notification. XAbleControls derives every button's enabled and visible state from the selection
 * and the ReadOnly, DescriptionVisible and button-visibility flags, and raises the EnabledChanged
 * events when a button flips. The _uiEvents stack is shared by ReloadList, SetSelectedIndex and
 * the list's selection and double-click handlers. Selection changes made inside its sections skip
 * the per-change updates, which ReloadList then performs once. Drag events from the child controls
 * are forwarded to the control's own drag events.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
	#region Delegate Definitions
	/// <summary>
	/// Handlers put the identifying key of e's item into e.Key; GetItemKey returns that key, and
	/// ReloadList uses it to match old selections to rebuilt items.
	/// </summary>
	public delegate void ConfigSubItemExtractKeyEventHandler(object sender, ConfigSubItemExtractKeyEventArgs e);
	/// <summary>
	/// Handlers put the text for e's item into e.Description, which ShowDescription copies into the
	/// description box when exactly one item is selected.
	/// </summary>
	public delegate void ConfigSubItemExtractDescriptionEventHandler(object sender, ConfigSubItemExtractDescriptionEventArgs e);
	#endregion


	/// <summary>
	/// The control never creates, changes or deletes the underlying data itself. Every add, edit,
	/// remove, move and reload is delegated to subscribers of its events, and the control only
	/// rebuilds the list, restores the selection and refreshes button states afterwards.
	/// </summary>
	public class ConfigSubItemListeControl : PELMETRAUserControl, IChangedNotifier, IReadOnlyControllable
	{
		#region Member Fields
		private System.Windows.Forms.GroupBox grpItems;
		private System.Windows.Forms.ListView lvItems;
		private System.Windows.Forms.ColumnHeader colName;
		private System.Windows.Forms.Splitter splitterProfilNamenDescription;
		private System.Windows.Forms.TextBox txtDescription;
		private System.Windows.Forms.Panel panelManipProfile;
		private System.Windows.Forms.Button btEdit;
		private System.Windows.Forms.Button btRemove;
		private System.Windows.Forms.Button btAdd;
		/// <summary>
		/// When true, XAbleControls disables the add, edit and remove buttons and label editing,
		/// and hides the add and remove buttons; the edit button stays visible but disabled.
		/// </summary>
		private bool _readOnly = false;
		/// <summary>
		/// Only drives panMover.Visible in XAbleControls; the move actions themselves are gated by
		/// the navigator's VisibleUpDown in PerformMoveUpClick and PerformMoveDownClick.
		/// </summary>
		private bool _buttonMoveVisible = false;
		private System.Windows.Forms.Panel panMover;
		private ListNavEditButtons ctlNagivator;
		/// <summary>
		/// Shared by ReloadList, SetSelectedIndex, lvProfile_SelectedIndexChanged and
		/// lvProfile_DoubleClick. The two handlers act only when Enabled is true, and the two
		/// methods wrap their selection changes in PushPopSection blocks.
		/// </summary>
		private StatusStack _uiEvents = new StatusStack();
		#endregion //Member Fields	

		#region EventListStuff
		/// <summary>
		/// Each object is a unique identity key into the Component.Events list, so an event takes
		/// storage only once a handler is subscribed. Every key must stay distinct, or two events
		/// would share one handler chain.
		/// </summary>
		private object _eventKeyButtonAddEnabledChanged = new object();
		private object _eventKeyButtonEditEnabledChanged = new object();
		private object _eventKeyButtonRemoveEnabledChanged = new object();
		private object _eventKeyButtonMoveUpClicked = new object();
		private object _eventKeyButtonMoveDownClicked = new object();
		private object _eventKeyExtractItemDescription = new object();
		private object _eventKeyListBeforeLabelEdit = new object();
		private object _eventKeyListAfterLabelEdit = new object();
		private object _eventKeyChangedNotification = new object();
		private object _eventKeyExtractItemKey = new object();
		private object _eventKeyItemsReload = new object();
		private object _eventKeySelectedIndexChanged = new object();
		private object _eventKeyButtonEditClicked = new object();
		private object _eventKeyButtonRemoveClicked = new object();
		private object _eventKeyButtonAddClicked = new object();

		#region ButtonAddClicked
		/// <summary>
		/// add event
		/// </summary>
		public event CancelEventHandler ButtonAddClicked
		{
			add
			{
				// The same add, remove, IsHooked and On pattern repeats for every event below,
				// each with its own key object.
				this.Events.AddHandler(_eventKeyButtonAddClicked, value);
			}
			remove
			{
				this.Events.RemoveHandler(_eventKeyButtonAddClicked, value);
			}
		}

		/// <summary>
		/// is event hooked?
		/// </summary>
		/// <returns>true when hooked</returns>
		protected bool IsHookedButtonAddClicked()
		{
			return this.Events[_eventKeyButtonAddClicked] != null;
		}

		/// <summary>
		/// fire events which are hooked
		/// </summary>
		/// <param name="ySender">sender class</param>
		/// <param name="yArgs">event arguments</param>
		protected virtual void OnButtonAddClicked(object ySender, CancelEventArgs yArgs)
		{
			// Reading the delegate once into a local means handlers removed during the call do not
			// affect this invocation. A null result means nobody is subscribed, and the event is
			// skipped.
			CancelEventHandler lEvents = this.Events[_eventKeyButtonAddClicked] as CancelEventHandler;
			if (lEvents != null)
				lEvents(ySender, yArgs);
		}
		#endregion

		#region ButtonRemoveClicked
		/// <summary>
		/// add event
		/// </summary>
		public event CancelEventHandler ButtonRemoveClicked
		{
			add
			{
				this.Events.AddHandler(_eventKeyButtonRemoveClicked, value);
			}
			remove
			{
				this.Events.RemoveHandler(_eventKeyButtonRemoveClicked, value);
			}
		}

		/// <summary>
		/// is event hooked?
		/// </summary>
		/// <returns>true when hooked</returns>
		protected bool IsHookedButtonRemoveClicked()
		{
			return this.Events[_eventKeyButtonRemoveClicked] != null;
		}

		/// <summary>
		/// fire events which are hooked
		/// </summary>
		/// <param name="ySender">sender class</param>
		/// <param name="yArgs">event arguments</param>
		protected virtual void OnButtonRemoveClicked(object ySender, CancelEventArgs yArgs)
		{
			// A remove subscriber must delete the selected data and items itself.
			// HandleRemoveCurrentSelectedItem only reselects an item and notifies afterwards.
			CancelEventHandler lEvents = this.Events[_eventKeyButtonRemoveClicked] as CancelEventHandler;
			if (lEvents != null)
				lEvents(ySender, yArgs);
		}
		#endregion

		#region ButtonEditClicked
		/// <summary>
		/// add event
		/// </summary>
		public event CancelEventHandler ButtonEditClicked
		{
			add
			{
				this.Events.AddHandler(_eventKeyButtonEditClicked, value);
			}
			remove
			{
				this.Events.RemoveHandler(_eventKeyButtonEditClicked, value);
			}
		}

		/// <summary>
		/// is event hooked?
		/// </summary>
		/// <returns>true when hooked</returns>
		protected bool IsHookedButtonEditClicked()
		{
			return this.Events[_eventKeyButtonEditClicked] != null;
		}

		/// <summary>
		/// fire events which are hooked
		/// </summary>
		/// <param name="ySender">sender class</param>
		/// <param name="yArgs">event arguments</param>
		protected virtual void OnButtonEditClicked(object ySender, CancelEventArgs yArgs)
		{
			// Also raised by a double click on a single item, through lvProfile_DoubleClick.
			CancelEventHandler lEvents = this.Events[_eventKeyButtonEditClicked] as CancelEventHandler;
			if (lEvents != null)
				lEvents(ySender, yArgs);
		}
		#endregion

		#region SelectedIndexChanged
		/// <summary>
		/// add event
		/// </summary>
		public event EventHandler SelectedIndexChanged
		{
			add
			{
				this.Events.AddHandler(_eventKeySelectedIndexChanged, value);
			}
			remove
			{
				this.Events.RemoveHandler(_eventKeySelectedIndexChanged, value);
			}
		}

		/// <summary>
		/// is event hooked?
		/// </summary>
		/// <returns>true when hooked</returns>
		protected bool IsHookedSelectedIndexChanged()
		{
			return this.Events[_eventKeySelectedIndexChanged] != null;
		}

		/// <summary>
		/// fire events which are hooked
		/// </summary>
		/// <param name="ySender">sender class</param>
		/// <param name="yArgs">event arguments</param>
		protected virtual void OnSelectedIndexChanged(object ySender, EventArgs yArgs)
		{
			// Raised with this control as sender from lvProfile_SelectedIndexChanged, and once at
			// the end of ReloadList.
			EventHandler lEvents = this.Events[_eventKeySelectedIndexChanged] as EventHandler;
			if (lEvents != null)
				lEvents(ySender, yArgs);
		}
		#endregion


		#region ItemsReload
		/// <summary>
		/// add event
		/// </summary>
		public event EventHandler ItemsReload
		{
			add
			{
				this.Events.AddHandler(_eventKeyItemsReload, value);
			}
			remove
			{
				this.Events.RemoveHandler(_eventKeyItemsReload, value);
			}
		}

		/// <summary>
		/// is event hooked?
		/// </summary>
		/// <returns>true when hooked</returns>
		protected bool IsHookedItemsReload()
		{
			return this.Events[_eventKeyItemsReload] != null;
		}

		/// <summary>
		/// fire events which are hooked
		/// </summary>
		/// <param name="ySender">sender class</param>
		/// <param name="yArgs">event arguments</param>
		protected virtual void OnItemsReload(object ySender, EventArgs yArgs)
		{
			// ReloadList raises this after ClearList, so a subscriber must add every item again,
			// usually through AddItem; with no subscriber the list stays empty.
			EventHandler lEvents = this.Events[_eventKeyItemsReload] as EventHandler;
			if (lEvents != null)
				lEvents(ySender, yArgs);
		}
		#endregion

		#region SubItemExtractKey
		/// <summary>
		/// add event
		/// </summary>
		public event ConfigSubItemExtractKeyEventHandler ExtractItemKey
		{
			add
			{
				this.Events.AddHandler(_eventKeyExtractItemKey, value);
			}
			remove
			{
				this.Events.RemoveHandler(_eventKeyExtractItemKey, value);
			}
		}

		/// <summary>
		/// is event hooked?
		/// </summary>
		/// <returns>true when hooked</returns>
		protected bool IsHookedExtractItemKey()
		{
			return this.Events[_eventKeyExtractItemKey] != null;
		}

		/// <summary>
		/// fire events which are hooked
		/// </summary>
		/// <param name="ySender">sender class</param>
		/// <param name="yArgs">event arguments</param>
		protected virtual void OnExtractItemKey(object ySender, ConfigSubItemExtractKeyEventArgs yArgs)
		{
			// If no handler sets a key, GetItemKey returns whatever
			// ConfigSubItemExtractKeyEventArgs holds from its constructor.
			ConfigSubItemExtractKeyEventHandler lEvents = this.Events[_eventKeyExtractItemKey] as ConfigSubItemExtractKeyEventHandler;
			if (lEvents != null)
				lEvents(ySender, yArgs);
		}
		#endregion

		#region SubItemDescriptionExtract
		/// <summary>
		/// add event
		/// </summary>
		public event ConfigSubItemExtractDescriptionEventHandler ExtractItemDescription
		{
			add
			{
				this.Events.AddHandler(_eventKeyExtractItemDescription, value);
			}
			remove
			{
				this.Events.RemoveHandler(_eventKeyExtractItemDescription, value);
			}
		}

		/// <summary>
		/// is event hooked?
		/// </summary>
		/// <returns>true when hooked</returns>
		protected bool IsHookedExtractItemDescription()
		{
			return this.Events[_eventKeyExtractItemDescription] != null;
		}

		/// <summary>
		/// fire events which are hooked
		/// </summary>
		/// <param name="ySender">sender class</param>
		/// <param name="yArgs">event arguments</param>
		protected virtual void OnExtractItemDescription(object ySender, ConfigSubItemExtractDescriptionEventArgs yArgs)
		{
			// If no handler sets a description, ShowDescription displays whatever the args hold
			// from their constructor.
			ConfigSubItemExtractDescriptionEventHandler lEvents = this.Events[_eventKeyExtractItemDescription] as ConfigSubItemExtractDescriptionEventHandler;
			if (lEvents != null)
				lEvents(ySender, yArgs);
		}
		#endregion

		#region ChangedNotification

		/// <summary>
		/// add event
		/// </summary>
		public event EventHandler ChangedNotification
		{
			add
			{
				this.Events.AddHandler(_eventKeyChangedNotification, value);
			}
			remove
			{
				this.Events.RemoveHandler(_eventKeyChangedNotification, value);
			}
		}

		/// <summary>
		/// is event hooked?
		/// </summary>
		/// <returns>true when hooked</returns>
		protected bool IsHookedChangedNotification()
		{
			return this.Events[_eventKeyChangedNotification] != null;
		}

		/// <summary>
		/// fire events which are hooked
		/// </summary>
		/// <param name="ySender">sender class</param>
		/// <param name="yArgs">event arguments</param>
		protected virtual void OnChangedNotification(object ySender, EventArgs yArgs)
		{
			// Raised through NotifyChanged after each add, edit, remove or label edit that was not
			// cancelled.
			EventHandler lEvents = this.Events[_eventKeyChangedNotification] as EventHandler;
			if (lEvents != null)
				lEvents(ySender, yArgs);
		}
		#endregion ChangedNotification

		#region ListAfterLabelEdit
		/// <summary>
		/// add event
		/// </summary>
		public event LabelEditEventHandler ListAfterLabelEdit
		{
			add
			{
				this.Events.AddHandler(_eventKeyListAfterLabelEdit, value);
			}
			remove
			{
				this.Events.RemoveHandler(_eventKeyListAfterLabelEdit, value);
			}
		}

		/// <summary>
		/// is event hooked?
		/// </summary>
		/// <returns>true when hooked</returns>
		protected bool IsHookedListAfterLabelEdit()
		{
			return this.Events[_eventKeyListAfterLabelEdit] != null;
		}

		/// <summary>
		/// fire events which are hooked
		/// </summary>
		/// <param name="ySender">sender class</param>
		/// <param name="yArgs">event arguments</param>
		protected virtual void OnListAfterLabelEdit(object ySender, LabelEditEventArgs yArgs)
		{
			// A handler can set CancelEdit to reject the new label; otherwise
			// lvProfile_AfterLabelEdit reloads the list and notifies a change.
			LabelEditEventHandler lEvents = this.Events[_eventKeyListAfterLabelEdit] as LabelEditEventHandler;
			if (lEvents != null)
				lEvents(ySender, yArgs);
		}
		#endregion ListAfterLabelEdit

		#region ListBeforeLabelEdit
		/// <summary>
		/// add event
		/// </summary>
		public event LabelEditEventHandler ListBeforeLabelEdit
		{
			add
			{
				this.Events.AddHandler(_eventKeyListBeforeLabelEdit, value);
			}
			remove
			{
				this.Events.RemoveHandler(_eventKeyListBeforeLabelEdit, value);
			}
		}

		/// <summary>
		/// is event hooked?
		/// </summary>
		/// <returns>true when hooked</returns>
		protected bool IsHookedListBeforeLabelEdit()
		{
			return this.Events[_eventKeyListBeforeLabelEdit] != null;
		}

		/// <summary>
		/// fire events which are hooked
		/// </summary>
		/// <param name="ySender">sender class</param>
		/// <param name="yArgs">event arguments</param>
		protected virtual void OnListBeforeLabelEdit(object ySender, LabelEditEventArgs yArgs)
		{
			// A handler can set CancelEdit to stop the in-place edit from starting.
			LabelEditEventHandler lEvents = this.Events[_eventKeyListBeforeLabelEdit] as LabelEditEventHandler;
			if (lEvents != null)
				lEvents(ySender, yArgs);
		}
		#endregion ListBeforeLabelEdit

		#region ButtonMoveDownClicked
		/// <summary>
		/// add event
		/// </summary>
		public event EventHandler ButtonMoveDownClicked
		{
			add
			{
				this.Events.AddHandler(_eventKeyButtonMoveDownClicked, value);
			}
			remove
			{
				this.Events.RemoveHandler(_eventKeyButtonMoveDownClicked, value);
			}
		}

		/// <summary>
		/// is event hooked?
		/// </summary>
		/// <returns>true when hooked</returns>
		protected bool IsHookedButtonMoveDownClicked()
		{
			return this.Events[_eventKeyButtonMoveDownClicked] != null;
		}

		/// <summary>
		/// fire events which are hooked
		/// </summary>
		/// <param name="ySender">sender class</param>
		/// <param name="yArgs">event arguments</param>
		protected virtual void OnButtonMoveDownClicked(object ySender, EventArgs yArgs)
		{
			// A subscriber must move the data and items itself; the control only refreshes the
			// navigator state afterwards through XAbleControls.
			EventHandler lEvents = this.Events[_eventKeyButtonMoveDownClicked] as EventHandler;
			if (lEvents != null)
				lEvents(ySender, yArgs);
		}
		#endregion ButtonMoveDownClicked

		#region ButtonMoveUpClicked
		/// <summary>
		/// add event
		/// </summary>
		public event EventHandler ButtonMoveUpClicked
		{
			add
			{
				this.Events.AddHandler(_eventKeyButtonMoveUpClicked, value);
			}
			remove
			{
				this.Events.RemoveHandler(_eventKeyButtonMoveUpClicked, value);
			}
		}

		/// <summary>
		/// is event hooked?
		/// </summary>
		/// <returns>true when hooked</returns>
		protected bool IsHookedButtonMoveUpClicked()
		{
			return this.Events[_eventKeyButtonMoveUpClicked] != null;
		}

		/// <summary>
		/// fire events which are hooked
		/// </summary>
		/// <param name="ySender">sender class</param>
		/// <param name="yArgs">event arguments</param>
		protected virtual void OnButtonMoveUpClicked(object ySender, EventArgs yArgs)
		{
			EventHandler lEvents = this.Events[_eventKeyButtonMoveUpClicked] as EventHandler;
			if (lEvents != null)
				lEvents(ySender, yArgs);
		}
		#endregion ButtonMoveUpClicked

		#region ButtonRemoveEnabledChanged
		/// <summary>
		/// add event
		/// </summary>
		public event EventHandler ButtonRemoveEnabledChanged
		{
			add
			{
				this.Events.AddHandler(_eventKeyButtonRemoveEnabledChanged, value);
			}
			remove
			{
				this.Events.RemoveHandler(_eventKeyButtonRemoveEnabledChanged, value);
			}
		}

		/// <summary>
		/// is event hooked?
		/// </summary>
		/// <returns>true when hooked</returns>
		protected bool IsHookedButtonRemoveEnabledChanged()
		{
			return this.Events[_eventKeyButtonRemoveEnabledChanged] != null;
		}

		/// <summary>
		/// fire events which are hooked
		/// </summary>
		protected virtual void OnButtonRemoveEnabledChanged()
		{
			// Raised only from XAbleControls, and only when btRemove.Enabled actually changed
			// value, always with this control and EventArgs.Empty.
			EventHandler lEvents = this.Events[_eventKeyButtonRemoveEnabledChanged] as EventHandler;
			if (lEvents != null)
				lEvents(this, System.EventArgs.Empty);
		}
		#endregion ButtonRemoveEnabledChanged

		#region ButtonEditEnabledChanged
		/// <summary>
		/// add event
		/// </summary>
		public event EventHandler ButtonEditEnabledChanged
		{
			add
			{
				this.Events.AddHandler(_eventKeyButtonEditEnabledChanged, value);
			}
			remove
			{
				this.Events.RemoveHandler(_eventKeyButtonEditEnabledChanged, value);
			}
		}

		/// <summary>
		/// is event hooked?
		/// </summary>
		/// <returns>true when hooked</returns>
		protected bool IsHookedButtonEditEnabledChanged()
		{
			return this.Events[_eventKeyButtonEditEnabledChanged] != null;
		}

		/// <summary>
		/// fire events which are hooked
		/// </summary>
		protected virtual void OnButtonEditEnabledChanged()
		{
			// Raised only from XAbleControls when btEdit.Enabled flips, for example when the
			// selection goes from one item to two.
			EventHandler lEvents = this.Events[_eventKeyButtonEditEnabledChanged] as EventHandler;
			if (lEvents != null)
				lEvents(this, System.EventArgs.Empty);
		}
		#endregion ButtonEditEnabledChanged

		#region ButtonAddEnabledChanged
		/// <summary>
		/// add event
		/// </summary>
		public event EventHandler ButtonAddEnabledChanged
		{
			add
			{
				this.Events.AddHandler(_eventKeyButtonAddEnabledChanged, value);
			}
			remove
			{
				this.Events.RemoveHandler(_eventKeyButtonAddEnabledChanged, value);
			}
		}

		/// <summary>
		/// is event hooked?
		/// </summary>
		/// <returns>true when hooked</returns>
		protected bool IsHookedButtonAddEnabledChanged()
		{
			return this.Events[_eventKeyButtonAddEnabledChanged] != null;
		}

		/// <summary>
		/// fire events which are hooked
		/// </summary>
		protected virtual void OnButtonAddEnabledChanged()
		{
			// btAdd.Enabled depends only on ReadOnly, so this fires only when ReadOnly is toggled,
			// or on the first XAbleControls call if the designer state differs.
			EventHandler lEvents = this.Events[_eventKeyButtonAddEnabledChanged] as EventHandler;
			if (lEvents != null)
				lEvents(this, System.EventArgs.Empty);
		}
		#endregion ButtonAddEnabledChanged
		#endregion //EventListStuff

		#region Constructor/Destructor
		public ConfigSubItemListeControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Brings the buttons in line with the field defaults right away. With an empty
			// selection, edit and remove become disabled; no one is subscribed yet, so the
			// EnabledChanged events reach nobody.
			XAbleControls();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components is never assigned in InitializeComponent, so this branch is skipped and
			// the child controls are disposed through base.Dispose.
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose (disposing);
			lvItems.SmallImageList = null;
		}
		#endregion

		#region Properties
		#region GroupBoxCaption
		/// <summary>
		/// The caption of the GroupBox.
		/// </summary>
		[
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		System.ComponentModel.DefaultValue(""),
		System.ComponentModel.Category("Appearance")
		]
		public string GroupBoxCaption
		{
			get
			{
				// Pure pass-through to the group box; nothing is stored in this control.
				return this.grpItems.Text;
			}
			set
			{
				this.grpItems.Text = value;
			}
		}
		#endregion

		#region DescriptionVisible
		/// <summary>
		/// is Description Textfield visible?
		/// </summary>
		[
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		DefaultValue(true),
		System.ComponentModel.Category("Appearance")
		]
		public bool DescriptionVisible
		{
			set 
			{ 
				// The early return on an unchanged value avoids a needless XAbleControls pass.
				// XAbleControls only toggles visibility, and the text is filled by the next
				// ShowDescription call.
				if (this._descriptionVisible != value)
				{
					this._descriptionVisible = value; 
					XAbleControls();
				}
			}
			get
			{
				return this._descriptionVisible;
			}
		}
		private bool _descriptionVisible = true;
		#endregion

		#region ReadOnly
		/// <summary>
		/// is Configurability readonly?
		/// </summary>
		[
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		DefaultValue(false),
		System.ComponentModel.Category("Behavior")
		]
		public bool ReadOnly
		{
			set 
			{ 
				// Toggling ReadOnly re-runs XAbleControls, which recomputes label editing, the
				// enabled states and the button visibility in one place.
				if (this._readOnly != value)
				{
					this._readOnly = value; 
					XAbleControls();
				}
			}
			get
			{
				return this._readOnly;
			}
		}
		#endregion

		#region ListViewSmallImageList
		/// <summary>
		/// ListView-SmallImages
		/// </summary>
		[
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		DefaultValue(""),
		System.ComponentModel.Category("Appearance")
		]
		public System.Windows.Forms.ImageList ListViewSmallImageList
		{
			set 
			{ 
				// Pass-through to the inner list view, which holds the only reference kept here.
				lvItems.SmallImageList = value;
			}
			get
			{
				return lvItems.SmallImageList;
			}
		}
		#endregion

		#region SelectedItemsCount
		/// <summary>
		/// return the count of selected items in the list
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public int SelectedItemsCount
		{
			get
			{
				return lvItems.SelectedItems.Count;
			}
		}
		#endregion

		#region ItemCount
		/// <summary>
		/// return the count of items in the list
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public int ItemCount
		{
			get
			{
				return lvItems.Items.Count;
			}
		}
		#endregion

		#region ListLabelEdit
		/// <summary>
		/// may the list labels be edited?
		/// </summary>
		[
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		DefaultValue(true),
		System.ComponentModel.Category("Behavior")
		]
		public bool ListeLabelEdit
		{
			set 
			{ 
				// ReadOnly wins over this flag. For example, with ReadOnly true, setting this to
				// true still leaves lvItems.LabelEdit false, and XAbleControls applies the same
				// formula later.
				_allowLabelEdit = value;
				lvItems.LabelEdit = _allowLabelEdit && !_readOnly;
			}
			get
			{
				return _allowLabelEdit;
			}
		}
		private bool _allowLabelEdit = true;
		#endregion

		#region ItemsListView
		/// <summary>
		/// the inner ListView
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public ListView ItemsListView
		{
			get
			{
				// Exposes the inner list directly; changes made through it bypass XAbleControls
				// and the description update unless they trigger the list's own
				// SelectedIndexChanged.
				return lvItems;
			}
		}
		#endregion

		#region AllowDrop
		/// <summary>
		/// allow drop on the control and its sub controls
		/// </summary>
		[
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		DefaultValue(false),
		System.ComponentModel.Category("Behavior")
		]
		public override bool AllowDrop
		{
			set 
			{ 
				// Pushes the flag to the child controls that forward drag events; the splitter,
				// panMover and the navigator are not set here.
				base.AllowDrop = value;
				grpItems.AllowDrop = value;
				lvItems.AllowDrop = value;
				txtDescription.AllowDrop = value;
				panelManipProfile.AllowDrop = value;
				btAdd.AllowDrop = value;
				btEdit.AllowDrop = value;
				btRemove.AllowDrop = value;
			}
			get
			{
				return base.AllowDrop;
			}
		}
		#endregion

		#region ButtonEditVisible
		/// <summary>
		/// is VisibleEdit visible?
		/// </summary>
		[
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		DefaultValue(true),
		System.ComponentModel.Category("Appearance")
		]
		public bool ButtonEditVisible
		{
			set 
			{ 
				// Unlike DescriptionVisible and ReadOnly, these visibility setters call
				// XAbleControls even when the value is unchanged.
				_buttonEditVisible = value;
				XAbleControls();
			}
			get
			{
				return _buttonEditVisible;
			}
		}
		private bool _buttonEditVisible = true;
		#endregion

		#region ButtonAddVisible
		/// <summary>
		/// is VisibleAdd visible?
		/// </summary>
		[
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		DefaultValue(true),
		System.ComponentModel.Category("Appearance")
		]
		public bool ButtonAddVisible
		{
			set 
			{ 
				_buttonAddVisible = value;
				XAbleControls();
			}
			get
			{
				return _buttonAddVisible;
			}
		}
		private bool _buttonAddVisible = true;
		#endregion

		#region ButtonRemoveVisible
		/// <summary>
		/// is VisibleRemove visible?
		/// </summary>
		[
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		DefaultValue(true),
		System.ComponentModel.Category("Appearance")
		]
		public bool ButtonRemoveVisible
		{
			set 
			{ 
				_buttonRemoveVisible = value;
				XAbleControls();
			}
			get
			{
				return _buttonRemoveVisible;
			}
		}
		private bool _buttonRemoveVisible = true;
		#endregion

		#region ButtonMoveVisible
		/// <summary>
		/// are the move buttons visible?
		/// </summary>
		[
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		DefaultValue(false),
		System.ComponentModel.Category("Appearance")
		]
		public bool ButtonMoveVisible
		{
			set 
			{ 
				// Only panMover.Visible follows this flag; the navigator's own up/down visibility
				// is a separate setting.
				_buttonMoveVisible = value;
				XAbleControls();
			}
			get
			{
				return _buttonMoveVisible;
			}
		}
		#endregion

		#region ButtonRemoveEnabled
		/// <summary>
		/// is ButtonRemoveEnabled ?
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public bool ButtonRemoveEnabled
		{
			get
			{
				// Reflects the state last set by XAbleControls, so it is true only with a
				// non-empty selection and ReadOnly off.
				return this.btRemove.Enabled;
			}
		}
		#endregion

		#region ButtonAddEnabled
		/// <summary>
		/// is ButtonAddEnabled ?
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public bool ButtonAddEnabled
		{
			get
			{
				return this.btAdd.Enabled;
			}
		}
		#endregion

		#region ButtonEditEnabled
		/// <summary>
		/// is ButtonEditEnabled ?
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public bool ButtonEditEnabled
		{
			get
			{
				return this.btEdit.Enabled;
			}
		}
		#endregion


		#endregion

		#region ProceduresFunctions
		/// <summary>
		/// Used by ReloadList before ItemsReload is raised. Called on its own, it raises no reload
		/// or change events from this control.
		/// </summary>
		public void ClearList()
		{
			lvItems.Items.Clear();
		}

		/// <summary>
		/// Meant for ItemsReload subscribers refilling the list; the item is appended at the end.
		/// </summary>
		public void AddItem(ListViewItem yLVI)
		{
			lvItems.Items.Add(yLVI);
		}


		/// <summary>
		/// Rebuilds the list while keeping the user's selection. The host refills the items from
		/// its ItemsReload handler, and the items are matched back by the keys that ExtractItemKey
		/// supplies. The whole rebuild runs inside a _uiEvents section, so the selection changes
		/// made by clearing and reselecting do not reach lvProfile_SelectedIndexChanged; buttons
		/// and SelectedIndexChanged are updated once afterwards.
		/// </summary>
		public void ReloadList()
		{
			// Order matters: the selection must be recorded by key before ClearList discards the
			// items, and restored only after the subscriber has added the new ones.
			using(_uiEvents.PushPopSection())
			{
				// alles merken
				IDictionary lMerkeHT = this.MerkeSelectedItemsByKeys();
				// und clear
				ClearList();
				// jetzt reload
				OnItemsReload(this, System.EventArgs.Empty);
				// merken reaktivieren
				SelectFormerSelectedKeys(lMerkeHT);
			}
			XAbleControls();
			OnSelectedIndexChanged(this, System.EventArgs.Empty);
	}

		/// <summary>
		/// Returns a Hashtable whose keys are the keys of the selected items, with null values,
		/// plus a "FOCUSEDITEMKEY" entry for the focused one. For example, selected items with keys
		/// A (focused) and B give {A: null, B: null, "FOCUSEDITEMKEY": A}.
		/// </summary>
		public IDictionary MerkeSelectedItemsByKeys()
		{
			IDictionary lIDic = new Hashtable();

			foreach (ListViewItem lLVI in lvItems.SelectedItems)
			{
				object lKey = this.GetItemKey(lLVI);
				// Items whose key is null cannot be matched later and are left out. Duplicate keys
				// collapse into one entry.
				if (lKey != null)
					lIDic[lKey] = null;
				// If the focused item's key is null, the entry is stored with a null value, and
				// SelectFormerSelectedKeys then restores no focus.
				if (lLVI.Focused)
					lIDic["FOCUSEDITEMKEY"] = lKey;
			}
			return lIDic; 
		}

		/// <summary>
		/// Selects every current item whose key is in yState, so all items sharing a remembered key
		/// come back selected. The existing selection is not cleared first; after ClearList there
		/// is none.
		/// </summary>
		public void SelectFormerSelectedKeys(IDictionary yState)
		{
			// The Hashtable indexer yields null for a missing entry, so a state without a focused
			// item restores no focus.
			object lFocusedItemKey = yState["FOCUSEDITEMKEY"];

			foreach (ListViewItem lLVI in lvItems.Items)
			{
				object lKey = this.GetItemKey(lLVI);
				if ((lKey != null) && yState.Contains(lKey) )
				{
					// Inside ReloadList's section this selection change does not reach the list
					// handler's updates.
					lLVI.Selected = true;
					if (lFocusedItemKey != null && lFocusedItemKey.Equals(lKey))
						lLVI.Focused = true;
				}
			}
			// Called here because the list's selection handler is suppressed during ReloadList,
			// which would otherwise leave the description stale.
			this.ShowDescription();
		}


		/// <summary>
		/// Raises ExtractItemKey for the item and returns whatever key the subscribers set; a null
		/// item returns null without raising the event.
		/// </summary>
		public object GetItemKey(ListViewItem yLVI)
		{
			if (yLVI != null)
			{
				ConfigSubItemExtractKeyEventArgs  lArgs = new ConfigSubItemExtractKeyEventArgs(yLVI);
				OnExtractItemKey(this, lArgs);
				return lArgs.Key;
			}
			return null;
		}

		/// <summary>
		/// Called after every successful add, edit, remove or label edit, and usable by the host
		/// after its own changes.
		/// </summary>
		public void NotifyChanged()
		{
			OnChangedNotification(this,System.EventArgs.Empty);
		}


		/// <summary>
		/// Despite the names, yFirstSelectedIndex receives the highest selected index and
		/// yLastSelectedIndex the lowest. With nothing selected they stay -1 and Int32.MaxValue.
		/// For example, a selection of items 1 and 3 yields 3 and 1.
		/// </summary>
		public void GetSelectedIndices(out int yFirstSelectedIndex, out int yLastSelectedIndex)
		{
			// holen
			yFirstSelectedIndex = -1;
			yLastSelectedIndex = System.Int32.MaxValue;

			foreach(ListViewItem lLVI in lvItems.SelectedItems)
			{
				if (lLVI.Index > yFirstSelectedIndex)
					yFirstSelectedIndex = lLVI.Index;
				if (lLVI.Index < yLastSelectedIndex)
					yLastSelectedIndex = lLVI.Index;
			}
		}

		/// <summary>
		/// Returns null instead of throwing for any index outside 0 to Count-1.
		/// </summary>
		public ListViewItem GetListViewItem(int yIndex)
		{
			if ((yIndex >= 0) && (yIndex < lvItems.Items.Count))
				return lvItems.Items[yIndex];

			return null;
		}

		/// <summary>
		/// Indices outside the list, including -1, are ignored. The change runs inside a _uiEvents
		/// section, like ReloadList, so the list's selection handler skips its button, description
		/// and event updates for it.
		/// </summary>
		public void SetSelectedIndex(int yIndex)
		{
			if ((yIndex >= 0) && (yIndex < this.ItemCount))
			{
				using(this._uiEvents.PushPopSection())
				{
					lvItems.SelectedIndices.Clear();
					lvItems.SelectedIndices.Add(yIndex);
				}
			}
		}

		/// <summary>
		/// Returns a new array of the selected items, so the caller can iterate it while items are
		/// being removed from the list.
		/// </summary>
		public ListViewItem[] GetSelectedListViewItems()
		{
			ListViewItem[] lItems = new ListViewItem[lvItems.SelectedItems.Count];
			lvItems.SelectedItems.CopyTo(lItems, 0);
			return lItems;
		}


		/// <summary>
		/// Exceptions from the removal are caught and discarded, so this call never throws.
		/// </summary>
		public void RemoveListViewItem(ListViewItem yLVI)
		{
			try
			{
				lvItems.Items.Remove(yLVI);
			}
			catch{}
		}



		/// <summary>
		/// Beschreibung der ausgewählten Einträge anzeigen
		/// </summary>
		public void ShowDescription()
		{
			// When the description box is hidden, its text is left as it was.
			if (_descriptionVisible)
			{
				// Several selected items show a fixed placeholder instead of any description, and
				// no ExtractItemDescription event is raised.
				if (lvItems.SelectedItems.Count > 1)
					this.txtDescription.Text = "<mehrere ausgewählt>";
				else if (lvItems.SelectedItems.Count == 1)
				{
					ConfigSubItemExtractDescriptionEventArgs lArgs = new ConfigSubItemExtractDescriptionEventArgs(lvItems.SelectedItems[0]);
					OnExtractItemDescription(this, lArgs);
					this.txtDescription.Text = lArgs.Description;
				}
				else
					this.txtDescription.Text = "";
			}
		}


		/// <summary>
		/// perform button remove click
		/// </summary>
		public void PerformRemoveClick()
		{
			// ReadOnly already leaves btRemove disabled, so this is a no-op in read-only mode. It
			// checks the visibility flag rather than btRemove.Visible.
			if (btRemove.Enabled && this.ButtonRemoveVisible)
				this.HandleRemoveCurrentSelectedItem();
		}

		/// <summary>
		/// perform button edit click
		/// </summary>
		public void PerformEditClick()
		{
			// Goes through the same path as the button, including the Cancel check and the reload.
			if (btEdit.Enabled && this.ButtonEditVisible)
				this.HandleEditCurrentSelectedItem();
		}

		/// <summary>
		/// perform button add click
		/// </summary>
		public void PerformAddClick()
		{
			// Disabled in read-only mode because btAdd.Enabled is then false.
			if (btAdd.Enabled && this.ButtonAddVisible)
				this.HandleAddNewItem();
		}


		/// <summary>
		/// perform movedown button click
		/// </summary>
		public void PerformMoveDownClick()
		{
			// Gated by the navigator's VisibleUpDown rather than ButtonMoveVisible. XAbleControls
			// runs afterwards so the navigator reflects the moved item's new position.
			if (this.ctlNagivator.VisibleUpDown)
			{
				this.OnButtonMoveDownClicked(this, System.EventArgs.Empty);
				this.XAbleControls();
			}
		}


		/// <summary>
		/// perform moveup button click
		/// </summary>
		public void PerformMoveUpClick()
		{
			if (this.ctlNagivator.VisibleUpDown)
			{
				this.OnButtonMoveUpClicked(this, System.EventArgs.Empty);
				this.XAbleControls();
			}

		}



		/// <summary>
		/// Internal enable a disable controls
		/// </summary>
		protected virtual void XAbleControls()
		{
			// Both flags come from the list's current selection, so XAbleControls must run again
			// after any selection change for the buttons to stay correct.
			bool lIstSelectionEmpty		= (lvItems.SelectedItems.Count == 0);
			bool lIsMultiSelect			= (lvItems.SelectedItems.Count > 1);

			// desription visible ?
			splitterProfilNamenDescription.Visible	= _descriptionVisible;
			txtDescription.Visible					= _descriptionVisible;

			// edit button
			bool lOldEnableState			= btEdit.Enabled;
			// Edit needs exactly one selected item and ReadOnly off. For example, with two items
			// selected, lIsMultiSelect is true and edit is disabled.
			btEdit.Enabled					= !lIstSelectionEmpty && !lIsMultiSelect && !_readOnly;
			if (lOldEnableState != btEdit.Enabled)
				OnButtonEditEnabledChanged();

			// remove button
			lOldEnableState					= btRemove.Enabled;
			// Comparing with the previous value means subscribers hear about real transitions
			// only.
			btRemove.Enabled				= !lIstSelectionEmpty							// beim remove darf mehr als einer ausgewählt sein
				&& !_readOnly;
			if (lOldEnableState != btRemove.Enabled)
				OnButtonRemoveEnabledChanged();

			// add button
			lOldEnableState					= btAdd.Enabled;
			// Add does not depend on the selection.
			btAdd.Enabled					= !_readOnly;
			if (lOldEnableState != btAdd.Enabled)
				OnButtonAddEnabledChanged();

			// Listenedit
			lvItems.LabelEdit				= _allowLabelEdit && !_readOnly;

			//EditButton-Visible
			this.btAdd.Visible				= this._buttonAddVisible && !_readOnly;
			// The edit button stays visible in read-only mode, though it is disabled there.
			this.btEdit.Visible				= this._buttonEditVisible;
			this.btRemove.Visible			= this._buttonRemoveVisible && !_readOnly;
			// The panel is shown if any of its buttons can be visible. For example, with ReadOnly
			// true and ButtonEditVisible false, the add and remove buttons are hidden too, so the
			// panel is hidden.
			this.panelManipProfile.Visible	= ((this._buttonEditVisible) || ((this._buttonAddVisible || this._buttonRemoveVisible) && !_readOnly));

			// Move-Visible
			this.panMover.Visible			= this._buttonMoveVisible;
			// -1 stands for no single selected item, which covers both an empty selection and
			// several selected items.
			int lIndex						= -1;
			if (lvItems.SelectedIndices.Count == 1)
				lIndex = lvItems.SelectedIndices[0];
			// Receives the single selected index, or -1, and the item count twice.
			this.ctlNagivator.EnableForAccessibleItems(lIndex, lvItems.Items.Count, lvItems.Items.Count);
		}


		/// <summary>
		/// handles clicks on the add button
		/// </summary>
		private void HandleAddNewItem()
		{
			// Cancel starts false, so with no subscriber the list still reloads and a change is
			// notified.
			CancelEventArgs lArgs = new CancelEventArgs();
			OnButtonAddClicked(this, lArgs);

			// A subscriber cancels when the user aborts or nothing was added, which skips both the
			// reload and the notification.
			if (!lArgs.Cancel)
			{
				this.ReloadList();
				NotifyChanged();
			}
		}

		/// <summary>
		/// handles clicks on the remove button
		/// </summary>
		private void HandleRemoveCurrentSelectedItem()
		{
			int lFirstIndex;
			int lLastIndex;
			// Read before the subscriber removes anything, because the indices are needed to pick
			// the item to select afterwards.
			GetSelectedIndices(out lFirstIndex, out lLastIndex);

			CancelEventArgs lArgs = new CancelEventArgs();
			// Unlike add and edit, no ReloadList follows; the subscriber must remove the items
			// from the list itself, for example through RemoveListViewItem.
			OnButtonRemoveClicked(this, lArgs);

			if (!lArgs.Cancel)
			{
				// If the subscriber removed the last item, no new selection is made.
				if (lvItems.Items.Count > 0)
				{
					// Starts at the lowest formerly selected index. With nothing selected it is
					// Int32.MaxValue and is clamped to the last item.
					int lNewIndex = lLastIndex;

					if (lNewIndex < 0)
						lNewIndex = 0;
					// For example, with five items and item 4 selected, after removal four remain,
					// so index 4 is clamped to 3.
					if (lNewIndex >= lvItems.Items.Count)
						lNewIndex = lvItems.Items.Count - 1;
					// This runs outside any _uiEvents section, so the list's handler updates the
					// buttons and the description and raises SelectedIndexChanged.
					lvItems.SelectedIndices.Clear();
					lvItems.SelectedIndices.Add(lNewIndex);
				}
				NotifyChanged();
			}
		}


		/// <summary>
		/// handles clicks on the edit button
		/// </summary>
		private void HandleEditCurrentSelectedItem()
		{
			// Same Cancel contract as adding: a reload keeps the selection by key, so the edited
			// item stays selected if its key is unchanged.
			CancelEventArgs lArgs = new CancelEventArgs();
			OnButtonEditClicked(this, lArgs);

			if (!lArgs.Cancel)
			{
				this.ReloadList();
				NotifyChanged();
			}
		}


		#endregion

		#region EventHandler
		/// <summary>
		/// Button clicks go straight to the handlers; the Perform methods add the enabled and
		/// visible checks for calls from code.
		/// </summary>
		private void btAdd_Click(object sender, System.EventArgs e)
		{
			HandleAddNewItem();
		}

		private void btRemove_Click(object sender, System.EventArgs e)
		{
			HandleRemoveCurrentSelectedItem();
		}

		private void btEdit_Click(object sender, System.EventArgs e)
		{
			this.HandleEditCurrentSelectedItem();
		}


		/// <summary>
		/// handles clicks on the "movedown" button
		/// </summary>
		private void ctlNagivator_ButtonDownClicked(object sender, System.EventArgs e)
		{
			// The navigator's args are passed through, but this control becomes the sender.
			this.OnButtonMoveDownClicked(this, e);
			this.XAbleControls();
		}

		/// <summary>
		/// handles clicks on the "moveup" button
		/// </summary>
		private void ctlNagivator_ButtonUpClicked(object sender, System.EventArgs e)
		{
			this.OnButtonMoveUpClicked(this, e);
			this.XAbleControls();
		}


		/// <summary>
		/// handle selection changes
		/// </summary>
		private void lvProfile_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Skipped inside _uiEvents sections, so the per-change refresh does not run for each
			// item while ReloadList clears and reselects.
			if (_uiEvents.Enabled)
			{
				XAbleControls();
				ShowDescription();
				OnSelectedIndexChanged(this, e);
			}
		}


		/// <summary>
		/// double click handling default : edit window
		/// </summary>
		private void lvProfile_DoubleClick(object sender, System.EventArgs e)
		{
			// Needs exactly one selected item. Unlike PerformEditClick, it does not check
			// btEdit.Enabled or ButtonEditVisible.
			if (_uiEvents.Enabled && (lvItems.SelectedItems.Count == 1))
			{
				this.HandleEditCurrentSelectedItem();
			}
		}

		private void lvProfile_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{
			// The subscriber sees the raw args, including e.Label, which the list view sets to
			// null when the user abandons the edit.
			OnListAfterLabelEdit(this, e); 

			// Unless a subscriber sets CancelEdit, the reload and notification run even when the
			// label did not change.
			if (!e.CancelEdit)
			{
				this.ReloadList();
				NotifyChanged();
			}
		}
		private void lvProfile_BeforeLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{
			OnListBeforeLabelEdit(this, e); 
		}


		/// <summary>
		/// The drag handlers route child drag events to this control's own drag events with this
		/// control as sender, so the host can subscribe on the control alone.
		/// </summary>
		private void SubControl_DragDrop(object sender, DragEventArgs e)
		{
			OnDragDrop(e);
		}
		private void SubControl_DragEnter(object sender, DragEventArgs e)
		{
			OnDragEnter(e);
		}
		private void SubControl_DragLeave(object sender, EventArgs e)
		{
			OnDragLeave(e);
		}
		private void SubControl_DragOver(object sender, DragEventArgs e)
		{
			OnDragOver(e);
		}
		#endregion


		#region Windows Form Designer generated code
		/// <summary>
		/// Never assigned in InitializeComponent, so it stays null for the control's lifetime.
		/// </summary>
		private IContainer components;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.grpItems = new System.Windows.Forms.GroupBox();
			this.lvItems = new System.Windows.Forms.ListView();
			this.colName = new System.Windows.Forms.ColumnHeader();
			this.splitterProfilNamenDescription = new System.Windows.Forms.Splitter();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.panelManipProfile = new System.Windows.Forms.Panel();
			this.btEdit = new System.Windows.Forms.Button();
			this.btRemove = new System.Windows.Forms.Button();
			this.btAdd = new System.Windows.Forms.Button();
			this.panMover = new System.Windows.Forms.Panel();
			this.ctlNagivator = new CALNETEC.Windows.Forms.ListNavEditButtons();
			this.grpItems.SuspendLayout();
			this.panMover.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ctlNagivator)).BeginInit();
			this.panelManipProfile.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpItems
			// 
			this.grpItems.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.lvItems,
																				   this.panMover,
																				   this.splitterProfilNamenDescription,
																				   this.txtDescription,
																				   this.panelManipProfile});
			this.grpItems.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grpItems.Location = new System.Drawing.Point(0, 0);
			this.grpItems.Name = "grpItems";
			this.grpItems.Size = new System.Drawing.Size(545, 372);
			this.grpItems.TabIndex = 1;
			this.grpItems.TabStop = false;
			this.grpItems.DragOver += new System.Windows.Forms.DragEventHandler(this.SubControl_DragOver);
			this.grpItems.DragDrop += new System.Windows.Forms.DragEventHandler(this.SubControl_DragDrop);
			this.grpItems.DragLeave += new System.EventHandler(this.SubControl_DragLeave);
			this.grpItems.DragEnter += new System.Windows.Forms.DragEventHandler(this.SubControl_DragEnter);
			// 
			// lvItems
			// 
			this.lvItems.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					  this.colName});
			this.lvItems.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvItems.FullRowSelect = true;
			this.lvItems.HideSelection = false;
			this.lvItems.LabelEdit = true;
			this.lvItems.Location = new System.Drawing.Point(3, 16);
			this.lvItems.Name = "lvItems";
			this.lvItems.Size = new System.Drawing.Size(515, 270);
			this.lvItems.TabIndex = 0;
			this.lvItems.UseCompatibleStateImageBehavior = false;
			this.lvItems.View = System.Windows.Forms.View.Details;
			this.lvItems.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.lvProfile_AfterLabelEdit);
			this.lvItems.SelectedIndexChanged += new System.EventHandler(this.lvProfile_SelectedIndexChanged);
			this.lvItems.DragDrop += new System.Windows.Forms.DragEventHandler(this.SubControl_DragDrop);
			this.lvItems.DragEnter += new System.Windows.Forms.DragEventHandler(this.SubControl_DragEnter);
			this.lvItems.DragLeave += new System.EventHandler(this.SubControl_DragLeave);
			this.lvItems.BeforeLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.lvProfile_BeforeLabelEdit);
			this.lvItems.DragOver += new System.Windows.Forms.DragEventHandler(this.SubControl_DragOver);
			this.lvItems.DoubleClick += new System.EventHandler(this.lvProfile_DoubleClick);
			// 
			// colName
			// 
			this.colName.Text = "";
			this.colName.Width = 350;
			// 
			// splitterProfilNamenDescription
			// 
			this.splitterProfilNamenDescription.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitterProfilNamenDescription.Location = new System.Drawing.Point(3, 286);
			this.splitterProfilNamenDescription.Name = "splitterProfilNamenDescription";
			this.splitterProfilNamenDescription.Size = new System.Drawing.Size(539, 3);
			this.splitterProfilNamenDescription.TabIndex = 1;
			this.splitterProfilNamenDescription.TabStop = false;
			this.splitterProfilNamenDescription.DragOver += new System.Windows.Forms.DragEventHandler(this.SubControl_DragOver);
			this.splitterProfilNamenDescription.DragDrop += new System.Windows.Forms.DragEventHandler(this.SubControl_DragDrop);
			this.splitterProfilNamenDescription.DragLeave += new System.EventHandler(this.SubControl_DragLeave);
			this.splitterProfilNamenDescription.DragEnter += new System.Windows.Forms.DragEventHandler(this.SubControl_DragEnter);
			// 
			// txtDescription
			// 
			this.txtDescription.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.txtDescription.Location = new System.Drawing.Point(3, 289);
			this.txtDescription.Multiline = true;
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.ReadOnly = true;
			this.txtDescription.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtDescription.Size = new System.Drawing.Size(539, 42);
			this.txtDescription.TabIndex = 2;
			this.txtDescription.DragDrop += new System.Windows.Forms.DragEventHandler(this.SubControl_DragDrop);
			this.txtDescription.DragLeave += new System.EventHandler(this.SubControl_DragLeave);
			this.txtDescription.DragEnter += new System.Windows.Forms.DragEventHandler(this.SubControl_DragEnter);
			this.txtDescription.DragOver += new System.Windows.Forms.DragEventHandler(this.SubControl_DragOver);
			// 
			// panelManipProfile
			// 
			this.panelManipProfile.Controls.AddRange(new System.Windows.Forms.Control[] {
																							this.btEdit,
																							this.btRemove,
																							this.btAdd});
			this.panelManipProfile.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelManipProfile.Location = new System.Drawing.Point(3, 331);
			this.panelManipProfile.Name = "panelManipProfile";
			this.panelManipProfile.Size = new System.Drawing.Size(539, 38);
			this.panelManipProfile.TabIndex = 3;
			this.panelManipProfile.DragOver += new System.Windows.Forms.DragEventHandler(this.SubControl_DragOver);
			this.panelManipProfile.DragDrop += new System.Windows.Forms.DragEventHandler(this.SubControl_DragDrop);
			this.panelManipProfile.DragLeave += new System.EventHandler(this.SubControl_DragLeave);
			this.panelManipProfile.DragEnter += new System.Windows.Forms.DragEventHandler(this.SubControl_DragEnter);
			// 
			// btEdit
			// 
			this.btEdit.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btEdit.Location = new System.Drawing.Point(433, 6);
			this.btEdit.Name = "btEdit";
			this.btEdit.Size = new System.Drawing.Size(103, 23);
			this.btEdit.TabIndex = 2;
			this.btEdit.Text = "Bearbeiten...";
			this.btEdit.UseVisualStyleBackColor = true;
			this.btEdit.DragOver += new System.Windows.Forms.DragEventHandler(this.SubControl_DragOver);
			this.btEdit.Click += new System.EventHandler(this.btEdit_Click);
			this.btEdit.DragDrop += new System.Windows.Forms.DragEventHandler(this.SubControl_DragDrop);
			this.btEdit.DragLeave += new System.EventHandler(this.SubControl_DragLeave);
			this.btEdit.DragEnter += new System.Windows.Forms.DragEventHandler(this.SubControl_DragEnter);
			// 
			// btRemove
			// 
			this.btRemove.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.btRemove.Location = new System.Drawing.Point(218, 6);
			this.btRemove.Name = "btRemove";
			this.btRemove.Size = new System.Drawing.Size(103, 23);
			this.btRemove.TabIndex = 1;
			this.btRemove.Text = "Entfernen";
			this.btRemove.UseVisualStyleBackColor = true;
			this.btRemove.DragOver += new System.Windows.Forms.DragEventHandler(this.SubControl_DragOver);
			this.btRemove.Click += new System.EventHandler(this.btRemove_Click);
			this.btRemove.DragDrop += new System.Windows.Forms.DragEventHandler(this.SubControl_DragDrop);
			this.btRemove.DragLeave += new System.EventHandler(this.SubControl_DragLeave);
			this.btRemove.DragEnter += new System.Windows.Forms.DragEventHandler(this.SubControl_DragEnter);
			// 
			// btAdd
			// 
			this.btAdd.Location = new System.Drawing.Point(3, 6);
			this.btAdd.Name = "btAdd";
			this.btAdd.Size = new System.Drawing.Size(103, 23);
			this.btAdd.TabIndex = 0;
			this.btAdd.Text = "Neu";
			this.btAdd.UseVisualStyleBackColor = true;
			this.btAdd.DragOver += new System.Windows.Forms.DragEventHandler(this.SubControl_DragOver);
			this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
			this.btAdd.DragDrop += new System.Windows.Forms.DragEventHandler(this.SubControl_DragDrop);
			this.btAdd.DragLeave += new System.EventHandler(this.SubControl_DragLeave);
			this.btAdd.DragEnter += new System.Windows.Forms.DragEventHandler(this.SubControl_DragEnter);
			// 
			// panMover
			// 
			this.panMover.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.ctlNagivator});
			this.panMover.Dock = System.Windows.Forms.DockStyle.Right;
			this.panMover.Location = new System.Drawing.Point(518, 16);
			this.panMover.Name = "panMover";
			this.panMover.Size = new System.Drawing.Size(24, 270);
			this.panMover.TabIndex = 4;
			this.panMover.Visible = false;
			// 
			// ctlNagivator
			// 
			this.ctlNagivator.BackColor = System.Drawing.Color.Transparent;
			this.ctlNagivator.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctlNagivator.Location = new System.Drawing.Point(0, 0);
			this.ctlNagivator.Name = "ctlNagivator";
			this.ctlNagivator.Size = new System.Drawing.Size(24, 270);
			this.ctlNagivator.TabIndex = 0;
			this.ctlNagivator.VisibleAdd = false;
			this.ctlNagivator.VisibleDelete = false;
			this.ctlNagivator.VisibleInsert = false;
			this.ctlNagivator.ButtonDownClicked += new System.EventHandler(this.ctlNagivator_ButtonDownClicked);
			this.ctlNagivator.ButtonUpClicked += new System.EventHandler(this.ctlNagivator_ButtonUpClicked);
			// 
			// ConfigSubItemListeControl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.grpItems});
			this.Name = "ConfigSubItemListeControl";
			this.Size = new System.Drawing.Size(545, 372);
			this.grpItems.ResumeLayout(false);
			this.grpItems.PerformLayout();
			this.panMover.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ctlNagivator)).EndInit();
			this.panelManipProfile.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion


	}
}
