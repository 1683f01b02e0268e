/*
 * Implements a collapsible, closable group panel. A header control, built by an overridable
 * factory and docked to the top, carries the caption, close and collapse labels, and content
 * controls fill the rest. Assigning State runs OnSetPanelState, which in designer or runtime mode
 * goes through OnApplyDockStyle to relayout the header and resize the group for its collapsed or
 * expanded state. The ISupportInitialize calls set InititState, and the size, dock and state
 * handlers act mostly once it is Finished. The expanded size is captured as the group is resized
 * and can be persisted through form settings according to PersistSettingsFlags.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Collapsibles;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Settings;
using CALNETEC.Windows.Forms.UIEditors;
namespace CALNETEC.Windows.Forms.GroupControls {
/// <summary>
/// Design surfaces host the control through the nested designer below; its property filtering
/// passes everything through to ScrollableControlDesigner unchanged.
/// </summary>
[Designer(typeof(PELMETRAGroupControlBase.PELMETRAGroupControlDesigner))]
public class PELMETRAGroupControlBase : CALNETEC.Windows.Forms.PELMETRABorderedControlWithSplitter, ISupportInitialize, IE2KGUILayoutSetAwareControl, IE2KFormSettingsConsumer {
	#region DESIGNER
	/// <summary>
	/// Undefined until ISupportInitialize.BeginInit, InProgress until EndInit, then Finished.
	/// OnSizeChanged, OnDockChanged and the designer branch of OnSetPanelState act only when it is
	/// Finished, so a group never put through BeginInit/EndInit keeps Undefined and those handlers
	/// skip their work.
	/// </summary>
	protected PELMETRAInitializingState InititState = PELMETRAInitializingState.Undefined;

	/// <summary>
	/// Returns the one definition object created with the instance; Caption, CaptionImageKeyName
	/// and CaptionToolTipText read from it, and the Set methods write it before pushing values to
	/// the caption label.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public PELMETRAGroupControlDefinition PELMETRAGroupDefinition => _groupDefinition;


	/// <summary>
	/// Eine verschachtelte happy-fuun-class für die Designerregie.
	/// Nur im Designmode wird der Designer benutzt.
	/// </summary>
	public class PELMETRAGroupControlDesigner : ScrollableControlDesigner {
		/// <summary>
		/// Wird immer vor der Darstellung aller Properties aufgerufen.
		/// Nur hier kann man Properties manipulieren.
		/// </summary>
		protected override void PreFilterProperties(IDictionary properties) {
			// No property is added, removed or shadowed here; the base filtering is kept as is.
			base.PreFilterProperties(properties);
		}
	}
	#endregion

	#region IE2KGUILayoutSetAwareControl

	/// <summary>
	/// Public entry for a layout-set refresh; all work is in the overridable hook.
	/// </summary>
	public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType) {
		OnPELMETRAApplyGUILayoutSet(yRefreshType);
	}

	/// <summary>
	/// Off the UI thread, the call is marshalled synchronously with Invoke, which re-enters this
	/// virtual method and so runs any override on the UI thread; on the UI thread the base version
	/// does nothing more.
	/// </summary>
	protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType) {
		if (InvokeRequired) {
			Invoke(new PELMETRAApplyGUILayoutSetDelegate(OnPELMETRAApplyGUILayoutSet), yRefreshType);
			return;
		}
	}
	#endregion

	#region IE2KFormSettingsConsumer
	/// <summary>
	/// Only the values selected in PersistSettingsFlags are registered, State as its int value.
	/// Keys are Name plus a suffix, e.g. a group named "grpFilter" uses "grpFilter.State" and
	/// "grpFilter.ExpandedSize", so two groups with the same Name in one holder share keys.
	/// </summary>
	public void RegisterFormSettings(PELMETRASettingsHolder ySettings) {
		if (PersistSettingsFlags.HasFlag(PELMETRACollapsiblePersistFlags.State)) {
			ySettings.HTSettings.RegisterValue(Name + ".State", (int)State);
		}
		if (PersistSettingsFlags.HasFlag(PELMETRACollapsiblePersistFlags.ExpandedSize)) {
			ySettings.HTSettings.RegisterValue(Name + ".ExpandedSize", ExpandedSize);
		}
	}


	/// <summary>
	/// ExpandedSize is read before State because assigning State runs OnSetPanelState, which at
	/// runtime resizes the group and, with RestoreLastExpandedSize, applies ExpandedSize. The
	/// current value is passed as the second argument of each lookup.
	/// </summary>
	public void ReadFormSettings(PELMETRASettingsHolder ySettings) {
		if (PersistSettingsFlags.HasFlag(PELMETRACollapsiblePersistFlags.State)) {
			if (PersistSettingsFlags.HasFlag(PELMETRACollapsiblePersistFlags.ExpandedSize)) {
				ExpandedSize = ySettings.HTSettings.GetSize(Name + ".ExpandedSize", ExpandedSize);
			}
			// The stored integer is cast straight to the enum, and the State setter runs
			// OnSetPanelState even when the value read equals the current one.
			State = (PELMETRACollapsibleState)ySettings.HTSettings.GetInteger(Name + ".State", (int)State);
		} else if (PersistSettingsFlags.HasFlag(PELMETRACollapsiblePersistFlags.ExpandedSize)) {
			// With only the size persisted no State assignment happens, so the sizing step is
			// called directly to apply the restored size.
			ExpandedSize = ySettings.HTSettings.GetSize(Name + ".ExpandedSize", ExpandedSize);
			OnSetSizeByStateInternal();
		}
	}

	/// <summary>
	/// Mirrors RegisterFormSettings with the same flags and keys, writing the current values.
	/// </summary>
	public void WriteFormSettings(PELMETRASettingsHolder ySettings) {
		if (PersistSettingsFlags.HasFlag(PELMETRACollapsiblePersistFlags.State)) {
			ySettings.HTSettings.SetValue(Name + ".State", (int)State);
		}
		if (PersistSettingsFlags.HasFlag(PELMETRACollapsiblePersistFlags.ExpandedSize)) {
			ySettings.HTSettings.SetValue(Name + ".ExpandedSize", ExpandedSize);
		}
	}
	#endregion
	#region Event
	/// <summary>
	/// Each event below is kept in Component.Events under its own private key object, so add,
	/// remove and lookup go by that object's reference.
	/// </summary>
	private readonly object _eventKeyPanelClosed = new object();

	private readonly object _eventKeyBeforePanelClose = new object();

	private readonly object _eventKeyPanelInteractiveChange = new object();

	private readonly object _eventKeyPanelStateChanged = new object();

	/// <summary>
	/// Recomputed by the helper on every access; callers test its Designer, Deriving and Runtime
	/// flags with HasFlag.
	/// </summary>
	protected PELMETRADesignerMode PELMETRADesignerMode {
		get {
			return PELMETRADesignerHelper.PELMETRAControlGetDesignerMode(this);
		}
	}

	/// <summary>
	/// Diagnostic text: "Me=grpFilter" for a named control, "Me.Type=PELMETRAGroupControlBase" when
	/// Name is empty.
	/// </summary>
	protected string MeName {
		get {
			if (!(Name == "")) {
				return "Me=" + Name;
			}
			return "Me.Type=" + GetType().Name;
		}
	}

	/// <summary>
	/// Diagnostic text: "Site&lt;null&gt;" outside a design surface, otherwise the site's name.
	/// </summary>
	protected string MeSiteName {
		get {
			if (Site == null) {
				return "Site<null>";
			}
			return "Site=" + Site.Name;
		}
	}

	protected string ParentName {
		get {
			if (Parent == null) {
				return "Parent<null>";
			}
			// For a Panel parent this yields "'Parent.Type=Panel')", quote and parenthesis
			// included.
			return "'Parent.Type=" + Parent.GetType().Name + "')";
		}
	}

	/// <summary>
	/// The ISupportInitialize calls update the init state. PELMETRABeginInit and PELMETRAEndInit only run the
	/// hooks and leave the state as it is.
	/// </summary>
	void ISupportInitialize.BeginInit() {
		// The state is set before the hook so an override of OnPELMETRABeginInit already sees
		// InProgress.
		InititState = PELMETRAInitializingState.InProgress;
		OnPELMETRABeginInit();
	}

	void ISupportInitialize.EndInit() {
		// Finished is set before the hook, so OnPELMETRAEndInit and the State assignment it makes
		// at runtime already pass the Finished checks in OnSetPanelState and OnDockChanged.
		InititState = PELMETRAInitializingState.Finished;
		OnPELMETRAEndInit();
	}

	/// <summary>
	/// Called around Controls.Add in PELMETRAAddContentControl.
	/// </summary>
	public void PELMETRABeginInit() {
		OnPELMETRABeginInit();
	}

	public void PELMETRAEndInit() {
		OnPELMETRAEndInit();
	}

	/// <summary>
	/// Routes a Validate notification for this group straight to the hook, without the
	/// _uiEvents.Enabled check that applies to notifier events.
	/// </summary>
	public void PELMETRAEventNotificationCallValidate() {
		OnPELMETRAEventNotification(PELMETRANotificationEventArgs.Validate(this));
	}

	/// <summary>
	/// Empty base hook for notifications from cmEventNotifier or
	/// PELMETRAEventNotificationCallValidate.
	/// </summary>
	protected virtual void OnPELMETRAEventNotification(PELMETRANotificationEventArgs e) {
	}

	/// <summary>
	/// Subscribed in the constructor only when CALNETECRunMode.Active; notifications are dropped
	/// while _uiEvents is not enabled.
	/// </summary>
	private void cmEventNotifier_PELMETRAEventOccurred(object sender, PELMETRANotificationEventArgs e) {
		if (_uiEvents.Enabled) {
			OnPELMETRAEventNotification(e);
		}
	}

	/// <summary>
	/// Raised after a header click, caption click, collapse-label click or a close-label click that
	/// OnLabelCloseClicked did not cancel.
	/// </summary>
	[Category("PELMETRAGroupControl")]
	public event EventHandler PanelInteractiveChange {
		add {
			base.Events.AddHandler(_eventKeyPanelInteractiveChange, value);
		}
		remove {
			base.Events.RemoveHandler(_eventKeyPanelInteractiveChange, value);
		}
	}

	/// <summary>
	/// True when at least one handler is attached under this event's key.
	/// </summary>
	protected bool IsHookedPanelInteractiveChange() {
		return base.Events[_eventKeyPanelInteractiveChange] != null;
	}

	private void RaisePanelInteractiveChange(object ySender, EventArgs yArgs) {
		// The pattern match yields no delegate when nothing is attached, so raising without
		// handlers does nothing; a multicast delegate calls handlers in attach order.
		if (base.Events[_eventKeyPanelInteractiveChange] is EventHandler eventHandler) {
			eventHandler(ySender, yArgs);
		}
	}

	/// <summary>
	/// Raised by PELMETRACloseGroup before anything changes; setting Cancel keeps the group open.
	/// </summary>
	[Category("PELMETRAGroupControl")]
	public event CancelEventHandler BeforePanelClose {
		add {
			base.Events.AddHandler(_eventKeyBeforePanelClose, value);
		}
		remove {
			base.Events.RemoveHandler(_eventKeyBeforePanelClose, value);
		}
	}

	protected bool IsHookedBeforePanelClose() {
		return base.Events[_eventKeyBeforePanelClose] != null;
	}

	private void RaiseBeforePanelClose(object ySender, CancelEventArgs yArgs) {
		// All handlers share one CancelEventArgs, so each sees Cancel as left by the earlier ones
		// and the last assignment decides.
		if (base.Events[_eventKeyBeforePanelClose] is CancelEventHandler cancelEventHandler) {
			cancelEventHandler(ySender, yArgs);
		}
	}

	/// <summary>
	/// Raised after _closed is set and the group is hidden.
	/// </summary>
	[Category("PELMETRAGroupControl")]
	public event EventHandler PanelClosed {
		add {
			base.Events.AddHandler(_eventKeyPanelClosed, value);
		}
		remove {
			base.Events.RemoveHandler(_eventKeyPanelClosed, value);
		}
	}

	protected bool IsHookedPanelClosed() {
		return base.Events[_eventKeyPanelClosed] != null;
	}

	private void RaisePanelClosed(object ySender, EventArgs yArgs) {
		if (base.Events[_eventKeyPanelClosed] is EventHandler eventHandler) {
			eventHandler(ySender, yArgs);
		}
	}

	/// <summary>
	/// Raised at runtime only when a State assignment actually changed the value, or on
	/// PELMETRARefreshLayout.
	/// </summary>
	[Category("PELMETRAGroupControl.Collapsible")]
	public event PELMETRACollapsibleStateEventHandler PanelStateChanged {
		add {
			base.Events.AddHandler(_eventKeyPanelStateChanged, value);
		}
		remove {
			base.Events.RemoveHandler(_eventKeyPanelStateChanged, value);
		}
	}

	protected bool IsHookedPanelStateChanged() {
		return base.Events[_eventKeyPanelStateChanged] != null;
	}

	private void RaisePanelStateChanged(object ySender, PELMETRACollapsibleStateEventArgs yArgs) {
		if (base.Events[_eventKeyPanelStateChanged] is PELMETRACollapsibleStateEventHandler eventHandler) {
			eventHandler(ySender, yArgs);
		}
	}
	#endregion

	#region Property Collapsible + Header
	#region Header
	/// <summary>
	/// Assigned once in the constructor, before any property that forwards to the header is set.
	/// </summary>
	private PELMETRAGroupControlHeaderControl panelHeader;

	protected PELMETRAGroupControlHeaderControl PanelHeader => panelHeader;

	/// <summary>
	/// Called from the base constructor, so an override runs before the derived class's own
	/// constructor body and cannot rely on fields set there.
	/// </summary>
	protected virtual PELMETRAGroupControlHeaderControl OnCreateHeaderControl() {
		return new PELMETRAGroupControlHeaderControl();
	}

	#region Header default implementation

	/// <summary>
	/// These defaults seed the constructor and the ShouldSerialize/Reset pairs, so overriding one
	/// changes both the starting value and what designer serialization omits. Collapse direction
	/// has no setter; subclasses choose it here, and the default None leaves IsCollapsible false.
	/// </summary>
	protected virtual PELMETRACollapseDirection GetDefaultCollapseDirection() {
		return PELMETRACollapseDirection.None;
	}

	protected virtual PELMETRACollapsibleIconStyle GetDefaultCollapseIconStyle() {
		return PELMETRACollapsibleIconStyle.Dock;
	}

	protected virtual PELMETRAExpandMethodStyle GetDefaultExpandMethodStyle() {
		return PELMETRAExpandMethodStyle.RestoreLastExpandedSize;
	}

	protected virtual bool GetDefaultUseHeaderRotation() {
		return true;
	}
	protected virtual bool GetDefaultLabelCloseVisible() {
		return true;
	}

	protected virtual bool GetDefaultLabelCollapseVisible() {
		return false;
	}

	protected virtual DockStyle GetDefaultLabelCloseDockStyle() {
		return DockStyle.Right;
	}

	protected virtual DockStyle GetDefaultLabelCollapseDockStyle() {
		return DockStyle.Right;
	}

	protected virtual PELMETRACollapsibleDockAlign GetDefaultLabelCloseDockAlign() {
		return PELMETRACollapsibleDockAlign.Right;
	}

	protected virtual PELMETRACollapsibleDockAlign GetDefaultLabelCollapseDockAlign() {
		return PELMETRACollapsibleDockAlign.Right;
	}

	/// <summary>
	/// Starting DockDimensions of 31 by 21 pixels, also the value designer serialization leaves
	/// out.
	/// </summary>
	protected virtual Size GetDefaultDockDimensions() {
		return new Size(31, 21);
	}

	/// <summary>
	/// Applied to the header control in the constructor, 215 wide and 21 high.
	/// </summary>
	protected virtual Size GetDefaultHeaderSize() {
		return new Size(215, 21);
	}

	protected virtual Padding GetDefaultHeaderPadding() {
		return new Padding(2);
	}

	protected virtual PELMETRAHatchTextureStyle GetDefaultHatchTexture() {
		return PELMETRAHatchTextureStyle.None;
	}

	protected virtual Color GetDefaultHatchColor() {
		return Color.Empty;
	}

	protected virtual Color GetDefaultHeaderBackColor() {
		return Color.Transparent;
	}

	protected virtual PELMETRABorderStyle GetDefaultHeaderBorders() {
		return PELMETRABorderStyle.None;
	}

	protected virtual Color GetDefaultHeaderBorderColor() {
		return Color.Gainsboro;
	}

	protected virtual bool GetDefaultCaptionUseDockStyleFill() {
		return true;
	}

	protected virtual bool GetDefaultCaptionMouseHighlighting() {
		return false;
	}
	#endregion

	#region Header Properties: ReadOnly
	/// <summary>
	/// Gibt einen Hinweises darauf ob die steuerung im Designmodus ist. Das Merkmal wird nun am Site festgemacht.
	/// </summary>
	[Browsable(true)]
	[ReadOnly(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Category("PELMETRAGroupControl Info")]
	public bool PELMETRAIsDesigner { get { return this.Site != null; } }

	/// <summary>
	/// Gibt - falls der Parent eine PELMETRAGroupControlsBase ist, diese oder null zurück.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public PELMETRAGroupControlBase ParentGroup => Parent as PELMETRAGroupControlBase;


	/// <summary>
	/// Gibt das LabelCaption als PELMETRALabel zurück.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public PELMETRALabel NativeLabelCaption => PanelHeader.NativeLabelCaption;

	/// <summary>
	/// Gibt ohne Runtime nochen Check richtig die PELMETRALabelClose zurück.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public PELMETRALabel NativeLabelClose => PanelHeader.NativeLabelClose;


	/// <summary>
	/// Gibt ohne Runtime-Check die NativeLabelCollapse zurück
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public PELMETRALabel NativeLabelCollapse => PanelHeader.NativeLabelCollapse;

	/// <summary>
	/// Gibt zurück, ob diese Gruppe geschlossen ist
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public bool IsCollapsed { get { return State == PELMETRACollapsibleState.Collapsed; } }


	/// <summary>
	/// Gibt zurück, ob diese Gruppe geöffnet.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public bool IsExpanded { get { return State == PELMETRACollapsibleState.Expanded; } }


	/// <summary>
	/// Set only by PELMETRACloseGroup and cleared only by PELMETRAShowGroup; setting Visible
	/// directly does not change it.
	/// </summary>
	private bool _closed;

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	/// <summary>
	/// Gibt zurück ob diese Gruppe geschlossen ist.
	/// </summary>
	public bool IsClosed { get { return _closed; } }

	/// <summary>
	/// True only between ISupportInitialize.BeginInit and EndInit; the PELMETRA init calls do not
	/// affect it.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public bool IsInInitializingInProgress() {
		return InititState == PELMETRAInitializingState.InProgress;
	}

	[Category("PELMETRAGroupControl Info")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public bool IsContentControlAvaliable => FirstContentControl != null || PELMETRAGroupDefinition.UseJITContent || true;

	/// <summary>
	/// Recomputed on each access by scanning Controls through OnGetFirstContentControl.
	/// </summary>
	[Category("PELMETRAGroupControl Info")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[ReadOnly(true)]
	public Control FirstContentControl => OnGetFirstContentControl();

	/// <summary>
	/// Returns the existing content control, or creates one through OnEnsureFirstContentControl and
	/// adds it docked Fill; null when neither yields a control.
	/// </summary>
	public Control GetFirstContentControlEnsuredJIT() {
		return OnGetOrAddFirstControlControlJIT();
	}

	/// <summary>
	/// True when CollapseDirection's underlying value is not zero. It gates all collapsed and
	/// expanded sizing, the caption-click toggle and the designer's ExpandedSize capture in
	/// OnSetPanelState.
	/// </summary>
	[Browsable(true)]
	[ReadOnly(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Category("PELMETRAGroupControl Info")]
	public bool IsCollapsible() {
		return CollapseDirection != 0;
	}
	#endregion Header Properties: ReadOnly

	#region Header-Properties:Settings

	/// <summary>
	/// The last docked side seen by OnDockChanged; collapsing restores Dock to it and
	/// UseDockStyleFill compares against it.
	/// </summary>
	private DockStyle _initialDockStyle;

	/// <summary>
	/// Set only in the constructor from GetDefaultCollapseDirection; the property has no setter.
	/// </summary>
	private PELMETRACollapseDirection _collapseDirection;

	[Browsable(true)]
	[ReadOnly(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Category("PELMETRAGroupControl Info")]
	public PELMETRACollapseDirection CollapseDirection => _collapseDirection;


	/// <summary>
	/// Set only in the constructor from GetDefaultCollapseIconStyle.
	/// </summary>
	private PELMETRACollapsibleIconStyle _collapseIconStyle;

	[Browsable(true)]
	[ReadOnly(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Category("PELMETRAGroupControl Info")]
	public PELMETRACollapsibleIconStyle CollapseIconStyle => _collapseIconStyle;

	/// <summary>
	/// Set by OnDockChanged when docked and by the runtime end-init step; subclasses may set it
	/// through the protected setter.
	/// </summary>
	[Browsable(true)]
	[ReadOnly(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Category("PELMETRAGroupControl Info")]
	public DockStyle InitialDockStyle {
		get {
			return _initialDockStyle;
		}
		protected set {
			_initialDockStyle = value;
		}
	}

	/// <summary>
	/// Size to use when expanded. It is written by OnSizeChanged, by the designer branch of
	/// OnSetPanelState, by runtime end-init and by ReadFormSettings, and read by
	/// RestoreLastExpandedSize.
	/// </summary>
	private Size _expandedSize;

	//---------------------------------------------------------------

	[Browsable(true)]
	[ReadOnly(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	[Category("PELMETRAGroupControl Info")]
	public virtual Size ExpandedSize {
		get {
			return _expandedSize;
		}
		// ReadOnly(true) only locks the property grid; code, form settings and designer
		// serialization still write through this setter.
		set {
			_expandedSize = value;
		}
	}

	//---------------------------------------------------------------

	private Size _headerSize = Size.Empty;

	/// <summary>
	/// Kept on the header control itself. While the header is docked to the top, as the constructor
	/// sets it, WinForms stretches its width to the group, so mainly the height takes effect.
	/// </summary>
	[Browsable(true)]
	[ReadOnly(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	[Category("PELMETRAGroupControl Info")]
	public virtual Size HeaderSize {
		get {
			return panelHeader.Size;
		}
		set {
			panelHeader.Size = value;
		}
	}


	//---------------------------------------

	private bool _useHeaderRotation;

	/// <summary>
	/// Set from GetDefaultUseHeaderRotation in the constructor.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public virtual bool UseHeaderRotation {
		get {
			return _useHeaderRotation;
		}
		set {
			_useHeaderRotation = value;
		}
	}

	//----------------------------------------------

	private PELMETRACollapsibleState _wakeUpState;

	/// <summary>
	/// State applied at runtime in OnPELMETRAEndInit; until assigned it holds the enum's zero
	/// value.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public virtual PELMETRACollapsibleState WakeUpState {
		get {
			return _wakeUpState;
		}
		set {
			_wakeUpState = value;
		}
	}

	/// <summary>
	/// With no flags set, the three form-settings methods register, read and write nothing.
	/// </summary>
	private PELMETRACollapsiblePersistFlags _persistSettingFlags;

	/// <summary>
	/// Gibt Flags zur Verfügung die teilen, ob welcher der Zustand einer ControlGroup gespeichert werden soll.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public virtual PELMETRACollapsiblePersistFlags PersistSettingsFlags {
		get {
			return _persistSettingFlags;
		}
		set {
			_persistSettingFlags = value;
		}
	}

	/// <summary>
	/// Stored on the header control, not in this class.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public bool CaptionUseDockStyleFilled {
		get {
			return PanelHeader.CaptionUseDockStyleFilled;
		}
		set {
			PanelHeader.CaptionUseDockStyleFilled = value;
		}
	}

	/// <summary>
	/// Speichert die Breite oder die Höhe die dieses Steuerelement annehmen soll wenn es gedockt wird.
	/// Die horizontale bzw. vertikale Ausrichtung wird nicht gespeichert, sondern aus den Controleigenschafen noch dem Docken ermittelt.
	/// </summary>
	[Browsable(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	[Category("PELMETRAGroupControl")]
	[Description("Legt fest, wie breit oder wie hoch der Strip sein soll, wenn er gedockt wird.Default=(31,31). Vergiss die Size-Einstellung im gedockten Modus")]
	public Size DockDimensions {
		get {
			return _dockDimensions;
		}
		set {
			_dockDimensions = value;
		}
	}

	/// <summary>
	/// Starts empty but the constructor sets it to GetDefaultDockDimensions.
	/// </summary>
	private Size _dockDimensions = Size.Empty;

	/// <summary>
	/// Designer serialization writes DockDimensions only when it differs from the default, e.g.
	/// (31,21) is omitted and (40,21) is written.
	/// </summary>
	private bool ShouldSerializeDockDimensions() {
		return DockDimensions != GetDefaultDockDimensions();
	}

	private void ResetDockHeaderDimensions() {
		DockDimensions = GetDefaultDockDimensions();
	}




	//----------------------------------------

	/// <summary>
	/// Immer wenn dieser Platz ist oder von expanded->collapsed oder reverse wechselt
	/// Erfolgt hier eine Unterteilung IsCollapsible()
	/// Falls nicht IsCollapsile() ergibt der IconStyle keinen Sinn.
	/// </summary>
	private PELMETRACollapsibleState _state;

	/// <summary>
	/// Legt fest, ob diese Gruppe einklappbar sein soll.
	/// </summary>
	[Browsable(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	[Category("PELMETRAGroupControl")]
	[DefaultValue(typeof(PELMETRACollapsibleState), "Expanded")]
	public virtual PELMETRACollapsibleState State {
		get {
			return _state;
		}
		// Changed is taken before the assignment. OnSetPanelState runs on every assignment, so
		// setting the same state still re-applies dock and size at runtime; only PanelStateChanged
		// is skipped. Expanded to Collapsed gives Changed true.
		set {
			bool changed = _state != value;
			_state = value;
			OnSetPanelState(new PELMETRACollapsibleStateEventArgs(_state, changed));
		}
	}

	/// <summary>
	/// Stores the state without OnSetPanelState, so no relayout, no resize and no PanelStateChanged
	/// follow.
	/// </summary>
	protected void SetStatePlain(PELMETRACollapsibleState yState) {
		_state = yState;
	}

	/// <summary>
	/// Überschreibt bloß um einen anderen Default auszuwählen
	/// </summary>
	[Browsable(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	[Category("PELMETRAGroupControl")]
	public override DockStyle Dock {
		get {
			return base.Dock;
		}
		set {
			base.Dock = value;
		}
	}


	/// <summary>
	/// Überschreibt bloß um einen anderen Default auszuwählen.
	/// Um die Effekt wirken zu lassen, muss innerhalb
	/// Genutzt(p=4)
	/// </summary>
	[Browsable(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	[Category("PELMETRAGroupControl")]
	public Padding Padding {
		// Padding.Vertical and Padding.Size read from here enter the collapsed height in
		// OnSizeChanged, OnGetCollapsedSize and the auto-size height.
		get {
			return base.Padding;
		}
		set {
			base.Padding = value;
		}
	}

	private PELMETRAExpandMethodStyle _expandMethodStyle;

	/// <summary>
	/// Legt fest, auf welche Weise ein Panel, wenn es expandiert (hochgeklappt) wird, seine Größe bestimmt.
	/// </summary>
	[Browsable(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	[Category("PELMETRAGroupControl Collapsible")]
	public PELMETRAExpandMethodStyle ExpandMethodStyle {
		get {
			return _expandMethodStyle;
		}
		// UseDockStyleFill is dropped silently for horizontally collapsing groups; the previous
		// style stays in place.
		set {
			//not allowed
			if (CollapseDirection == PELMETRACollapseDirection.Horizontal && value == PELMETRAExpandMethodStyle.UseDockStyleFill) {
				return;
			}
			_expandMethodStyle = value;
		}
	}

	/// <summary>
	/// Compared against the overridable default, which is RestoreLastExpandedSize in this class.
	/// </summary>
	private bool ShouldSerializeExpandMethodStyle() {
		return !(_expandMethodStyle == GetDefaultExpandMethodStyle());
	}

	private void ResetExpandMethodStyle() {
		_expandMethodStyle = GetDefaultExpandMethodStyle();
	}


	private int _minimumWidthOnExpand;

	/// <summary>
	/// Die Mindester,mit die dieses PELMETRAGroupControl wenn es nicht kollabiert wird.
	/// Nur gültig, wenn ExpandMethodStyle==UseAutoSizeContent
	/// </summary>
	[Category("PELMETRAGroupControl Collapsible")]
	[DefaultValue(0)]
	[Browsable(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	public int MinimumWidthOnExpand {
		get {
			return _minimumWidthOnExpand;
		}
		// The value goes through OnMinimumWidthOnExpandChanged, which may discard it.
		set {
			OnMinimumWidthOnExpandChanged(value);
		}
	}


	private int _minimumHeightOnExpand;

	/// <summary>
	/// Die Minimale Höhe die dieses PELMETRAGroupControl haben soll, wenn es nicht kollabiert wird.
	/// Nur gültig, wenn ExpandMethodStyle==UseAutoSizeContent
	/// </summary>
	[Category("PELMETRAGroupControl Collapsible")]
	[DefaultValue(0)]
	[Browsable(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	public int MinimumHeightOnExpand {
		get {
			return _minimumHeightOnExpand;
		}
		// The value goes through OnMinimumHeightOnExpandChanged, which may discard it.
		set {
			OnMinimumHeightOnExpandChanged(value);
		}
	}


	/// <summary>
	/// Extra pixels added below the content when ExpandMethodStyle is UseAutoSizeContent.
	/// </summary>
	private int _autoHeightPadding = 4;

	[Browsable(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	[DefaultValue(4)]
	[Category("PELMETRAGroupControl Collapsible")]
	public int AutoHeightPadding {
		get {
			return _autoHeightPadding;
		}
		set {
			_autoHeightPadding = value;
		}
	}

	//Panel on DockStyle.None

	private bool _headerVisible = true;

	[Category("PELMETRAGroupControl.Header")]
	[Browsable(true)]
	[DefaultValue(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	[Description("Hier kann man das ganze Header-Panel ausblenden")]
	public bool HeaderVisible {
		get {
			return _headerVisible;
		}
		// Hides or shows the whole header control, then has it relayout.
		set {
			_headerVisible = value;
			panelHeader.Visible = value;
			OnNotifyHeaderLayoutChanged();
		}
	}

	//------------------------------------------
	private Padding _headerPadding = new Padding(2);

	[Category("PELMETRAGroupControl.Header")]
	[Browsable(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	public Padding HeaderPadding {
		get {
			return _headerPadding;
		}
		// The value is kept here for ShouldSerializeHeaderPadding and also pushed to the header's
		// Padding.
		set {
			_headerPadding = value;
			panelHeader.Padding = value;
			OnNotifyHeaderLayoutChanged();
		}
	}

	/// <summary>
	/// Compares the stored field, not the header's own Padding, with the default of 2 on every
	/// side.
	/// </summary>
	private bool ShouldSerializeHeaderPadding() {
		return _headerPadding != GetDefaultHeaderPadding();
	}

	private void ResetHeaderPadding() {
		HeaderPadding = GetDefaultHeaderPadding();
	}

	[Browsable(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	[Category("PELMETRAGroupControl.Header")]
	public Color HeaderBackColor {
		// Stored on the header control; the constructor starts it at Transparent.
		get {
			return panelHeader.BackColor;
		}
		set {
			panelHeader.BackColor = value;
		}
	}

	private bool ShouldSerializeHeaderBackColor() {
		return HeaderBackColor != GetDefaultHeaderBackColor();
	}

	private void ResetHeaderBackColor() {
		HeaderBackColor = GetDefaultHeaderBackColor();
	}

	[Browsable(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	[Category("PELMETRAGroupControl.Header")]
	public Color HeaderBorderColor {
		get {
			return PanelHeader.BorderColor;
		}
		set {
			PanelHeader.BorderColor = value;
		}
	}

	private bool ShouldSerializeHeaderBorderColor() {
		return HeaderBorderColor != GetDefaultHeaderBorderColor();
	}

	private void ResetHeaderBorderColor() {
		HeaderBorderColor = GetDefaultHeaderBorderColor();
	}


	/// <summary>
	/// The flag-enum editor lets the property grid combine several border sides into one value.
	/// </summary>
	[Browsable(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	[Category("PELMETRAGroupControl.Header")]
	[Editor(typeof(PELMETRAFlagEnumUIEditor), typeof(UITypeEditor))]
	public PELMETRABorderStyle HeaderBorders {
		get {
			return PanelHeader.Borders;
		}
		set {
			PanelHeader.Borders = value;
		}
	}
	private bool ShouldSerializeHeaderBorders() {
		return !(HeaderBorders == GetDefaultHeaderBorders());
	}

	private void ResetHeaderBorders() {
		HeaderBorders = GetDefaultHeaderBorders();
	}


	[Browsable(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	[Category("PELMETRAGroupControl.Header")]
	public PELMETRAHatchTextureStyle HatchTexture {
		get {
			return PanelHeader.HatchTexture;
		}
		set {
			PanelHeader.HatchTexture = value;
		}
	}

	private bool ShouldSerializeHatchTexture() {
		return !(HatchTexture == GetDefaultHatchTexture());
	}

	private void ResetHatchTexture() {
		HatchTexture = GetDefaultHatchTexture();
	}


	[Browsable(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	[Category("PELMETRAGroupControl.Header")]
	public Color HatchColor {
		get {
			return PanelHeader.HatchColor;
		}
		set {
			PanelHeader.HatchColor = value;
		}
	}

	private bool ShouldSerializeHatchColor() {
		return HatchColor != GetDefaultHatchColor();
	}

	private void ResetHatchColor() {
		HatchColor = GetDefaultHatchColor();
	}


	//---------------------------------------------------------------


	private bool _labelCloseVisible = true;

	/// <summary>
	/// Kept in this class; after each change the header is told through
	/// OnNotifyHeaderLayoutChanged.
	/// </summary>
	[Category("PELMETRAGroupControl.Header")]
	[Browsable(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	public bool LabelCloseVisible {
		get {
			return _labelCloseVisible;
		}
		set {
			_labelCloseVisible = value;
			OnNotifyHeaderLayoutChanged();
		}
	}

	/// <summary>
	/// Unlike the setters, the Reset methods for the label settings write the field directly and do
	/// not call OnNotifyHeaderLayoutChanged.
	/// </summary>
	private bool ShouldSerializeLabelCloseVisible() {
		return !(_labelCloseVisible == GetDefaultLabelCloseVisible());
	}

	private void ResetLabelCloseVisible() {
		_labelCloseVisible = GetDefaultLabelCloseVisible();
	}


	private PELMETRACollapsibleDockAlign _labelCloseDockAlign = PELMETRACollapsibleDockAlign.Right;

	[Category("PELMETRAGroupControl.Header")]
	[Browsable(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	public PELMETRACollapsibleDockAlign LabelCloseDockAlign {
		get {
			return _labelCloseDockAlign;
		}
		set {
			_labelCloseDockAlign = value;
			OnNotifyHeaderLayoutChanged();
		}
	}

	private bool ShouldSerializeLabelCloseDockAlign() {
		return !(_labelCloseDockAlign == GetDefaultLabelCloseDockAlign());
	}

	private void ResetLabelCloseDockAlign() {
		_labelCloseDockAlign = GetDefaultLabelCloseDockAlign();
	}


	//---------------------------------------------------------------

	private bool _labelCollapseVisible = true;

	/// <summary>
	/// The field initializer is overwritten in the constructor by GetDefaultLabelCollapseVisible,
	/// which returns false, so a new group starts with this false.
	/// </summary>
	[Category("PELMETRAGroupControl.Header")]
	[Browsable(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	public bool LabelCollapseVisible {
		get {
			return _labelCollapseVisible;
		}
		set {
			_labelCollapseVisible = value;
			OnNotifyHeaderLayoutChanged();
		}
	}

	private bool ShouldSerializeLabelCollapseVisible() {
		return !(_labelCollapseVisible == GetDefaultLabelCollapseVisible());
	}

	private void ResetLabelCollapseVisible() {
		_labelCollapseVisible = GetDefaultLabelCollapseVisible();
	}

	private PELMETRACollapsibleDockAlign _labelCollapseDockAlign = PELMETRACollapsibleDockAlign.Right;

	[Category("PELMETRAGroupControl.Header")]
	[Browsable(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	public PELMETRACollapsibleDockAlign LabelCollapseDockAlign {
		get {
			return _labelCollapseDockAlign;
		}
		set {
			_labelCollapseDockAlign = value;
			OnNotifyHeaderLayoutChanged();
		}
	}

	private bool ShouldSerializeLabelCollapseDockAlign() {
		return !(_labelCollapseDockAlign == GetDefaultLabelCollapseDockAlign());
	}

	private void ResetLabelCollapseDockAlign() {
		_labelCollapseDockAlign = GetDefaultLabelCollapseDockAlign();
	}


	#endregion
	#region Caption
	/// <summary>
	/// Besides highlighting, this also enables the caption click to toggle State for collapsible
	/// groups in OnLabelCaptionClicked.
	/// </summary>
	[Browsable(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	[Category("PELMETRAGroupControl.Caption")]
	public bool CaptionMouseHighlighting {
		get {
			return PanelHeader.CaptionMouseHighlighting;
		}
		set {
			PanelHeader.CaptionMouseHighlighting = value;
		}
	}

	private bool ShouldSerializeCaptionMouseHighlighting() {
		return !(CaptionMouseHighlighting == GetDefaultCaptionMouseHighlighting());
	}

	private void ResetCaptionMouseHighlighting() {
		CaptionMouseHighlighting = GetDefaultCaptionMouseHighlighting();
	}


	/// <summary>
	/// Stored in the group definition; each change resets the tooltip with the current Caption as
	/// its header, so setting the tooltip before the caption shows the old caption as header.
	/// </summary>
	[Category("PELMETRAGroupControl.Caption")]
	[DefaultValue("")]
	[Browsable(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	[Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
	public string CaptionToolTipText {
		get {
			return PELMETRAGroupDefinition.ToolTipText;
		}
		set {
			SetToolTipText(value);
		}
	}


	/// <summary>
	/// Updates the definition and the label text only; the tooltip header keeps the previous
	/// caption until the tooltip is set again or the definition is refreshed.
	/// </summary>
	[Category("PELMETRAGroupControl.Caption")]
	[DefaultValue("")]
	[Browsable(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	public string Caption {
		get {
			return PELMETRAGroupDefinition.Caption;
		}
		set {
			SetCaption(value);
		}
	}

	/// <summary>
	/// Stored in the definition and shown on the caption label.
	/// </summary>
	[Category("PELMETRAGroupControl.Caption")]
	[DefaultValue("")]
	[Browsable(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	public string CaptionImageKeyName {
		get {
			return PELMETRAGroupDefinition.ImageKeyName;
		}
		set {
			SetImageKeyName(value);
		}
	}
	#endregion
	#endregion
	#endregion

	/// <summary>
	/// One per instance; Caption, image key and tooltip live here rather than on the label.
	/// </summary>
	private readonly PELMETRAGroupControlDefinition _groupDefinition = new PELMETRAGroupControlDefinition();

	/// <summary>
	/// Owns cmEventNotifier and is disposed with the group.
	/// </summary>
	private IContainer components;

	/// <summary>
	/// Created in InitializeComponent, so it exists before the constructor subscribes to it.
	/// </summary>
	protected PELMETRAEventNotificationController cmEventNotifier;


	/// <summary>
	/// Order matters: InitializeComponent creates the notifier, the header is created and added
	/// before any setter that forwards to it, and the label fields are written directly and
	/// followed by a single header notification.
	/// </summary>
	public PELMETRAGroupControlBase() {
		InitializeComponent();

		// The header is created through the virtual factory, so subclasses can supply a derived
		// header.
		panelHeader = OnCreateHeaderControl();
		// Adding the header raises OnControlAdded, which sends it to the back, so WinForms docks
		// it first as the top strip.
		panelHeader.Dock = DockStyle.Top;
		panelHeader.Name = "panelHeader";

		this.Controls.Add(panelHeader);

		//some init
		_collapseDirection = this.GetDefaultCollapseDirection();

		_collapseIconStyle = this.GetDefaultCollapseIconStyle();

		_useHeaderRotation = this.GetDefaultUseHeaderRotation();

		_expandMethodStyle = this.GetDefaultExpandMethodStyle();

		//docking
		DockDimensions = this.GetDefaultDockDimensions();

		//Groupdefinition überflüssig
		//size
		HeaderSize = this.GetDefaultHeaderSize();

		//padding
		HeaderPadding = GetDefaultHeaderPadding();

		//header
		HeaderBorders = this.GetDefaultHeaderBorders();

		// Header colours and textures live on the header control, so these assignments go straight
		// to it.
		HeaderBackColor = this.GetDefaultHeaderBackColor();
		HeaderBorderColor = this.GetDefaultHeaderBorderColor();

		HatchTexture = this.GetDefaultHatchTexture();

		HatchColor = this.GetDefaultHatchColor();

		CaptionMouseHighlighting = this.GetDefaultCaptionMouseHighlighting();

		CaptionUseDockStyleFilled = this.GetDefaultCaptionUseDockStyleFill();

		//Header labeling system
		_labelCloseVisible = this.GetDefaultLabelCloseVisible();

		_labelCloseDockAlign = this.GetDefaultLabelCloseDockAlign();


		_labelCollapseVisible = this.GetDefaultLabelCollapseVisible();

		_labelCollapseDockAlign = this.GetDefaultLabelCollapseDockAlign();

		// One notification after all label fields are set, instead of one per setter.
		OnNotifyHeaderLayoutChanged();

		//labels-dockStyle
		this.GetDefaultLabelCloseDockStyle();
		this.GetDefaultLabelCollapseDockStyle();

		#region Event

		// Header and label clicks and notifier events are wired only in this run mode; otherwise
		// clicks on the header do nothing in this class, and Dispose unsubscribes under the same
		// condition.
		if (CALNETECRunMode.Active) {
			panelHeader.Click += panelHeader_Click;
			panelHeader.NativeLabelCaption.Click += this.NativeLabelCaption_Click;
			panelHeader.NativeLabelClose.Click += this.NativeLabelClose_Click;
			// The collapse label goes to panelHeader_CollapseClick, which toggles directly without
			// calling OnLabelCollapseClicked.
			panelHeader.NativeLabelCollapse.Click += this.panelHeader_CollapseClick;

			//EventNotification
			cmEventNotifier.SetParentForDebug(this);
			cmEventNotifier.PELMETRAEventOccurred += this.cmEventNotifier_PELMETRAEventOccurred;
		}

		#endregion

		//siehe implements
	}

	private void InitializeComponent() {
		components = new System.ComponentModel.Container();
		cmEventNotifier = new CALNETEC.Windows.Forms.PELMETRAEventNotificationController(components);
		SuspendLayout();
		Name = "PELMETRAGroupControlBase";
		ResumeLayout(false);
	}
	/// <summary>
	/// The notifier handler is removed before components disposes the notifier, then the base
	/// control is disposed.
	/// </summary>
	protected override void Dispose(bool disposing) {
		if (CALNETECRunMode.Active && cmEventNotifier != null) {
			cmEventNotifier.PELMETRAEventOccurred -= this.cmEventNotifier_PELMETRAEventOccurred;
		}
		if (disposing && components != null) {
			components.Dispose();
		}
		base.Dispose(disposing);

	}

	/// <summary>
	/// The subclass hook runs before PanelInteractiveChange is raised.
	/// </summary>
	private void panelHeader_Click(object sender, EventArgs e) {
		OnPanelHeaderClicked(e);
		OnPanelInteractiveChange(e);
	}

	/// <summary>
	/// OnLabelCaptionClicked may toggle State first, so PanelInteractiveChange handlers see the new
	/// state.
	/// </summary>
	private void NativeLabelCaption_Click(object sender, EventArgs e) {
		OnLabelCaptionClicked(e);
		OnPanelInteractiveChange(e);
	}

	/// <summary>
	/// The close label first asks OnLabelCloseClicked, which a subclass may cancel, and then
	/// PELMETRACloseGroup asks BeforePanelClose. PanelInteractiveChange is raised even when
	/// BeforePanelClose cancels the close.
	/// </summary>
	private void NativeLabelClose_Click(object sender, EventArgs e) {
		// A new CancelEventArgs starts with Cancel false, so without an override of
		// OnLabelCloseClicked the click goes on to PELMETRACloseGroup.
		var yArgs = new CancelEventArgs();
		OnLabelCloseClicked(yArgs);
		if (!yArgs.Cancel) {
			this.PELMETRACloseGroup();
			OnPanelInteractiveChange(e);
		}
	}

	/// <summary>
	/// Toggles even when the group is not collapsible; State flips but OnSetSizeByStateInternal
	/// then changes no size.
	/// </summary>
	private void panelHeader_CollapseClick(object sender, EventArgs e) {
		this.PELMETRAToggleState();
		OnPanelInteractiveChange(e);
	}

	/// <summary>
	/// Same steps as PELMETRASetCaption; the tooltip is not refreshed.
	/// </summary>
	private void SetCaption(string yCaption) {
		PELMETRAGroupDefinition.Caption = yCaption;
		NativeLabelCaption.PELMETRASetText(yCaption);
	}

	private void SetImageKeyName(string yImageKeyName) {
		PELMETRAGroupDefinition.ImageKeyName = yImageKeyName;
		NativeLabelCaption.PELMETRASetImage(yImageKeyName);
	}

	/// <summary>
	/// The tooltip header is taken from the definition's current Caption.
	/// </summary>
	private void SetToolTipText(string yToolTipText) {
		PELMETRAGroupDefinition.ToolTipText = yToolTipText;
		NativeLabelCaption.E2KJITToolTipSetHeaderAndText(PELMETRAGroupDefinition.Caption, PELMETRAGroupDefinition.ToolTipText);
	}

	public void PELMETRASetCaption(string yCaption) {
		PELMETRAGroupDefinition.Caption = yCaption;
		NativeLabelCaption.PELMETRASetText(yCaption);
	}

	/// <summary>
	/// All three values go into the definition first, so the label update and tooltip both read the
	/// new caption.
	/// </summary>
	public void PELMETRASetCaptionAndImage(string yCaption, string yImageKeyName, string yToolTipText) {
		PELMETRAGroupDefinition.Caption = yCaption;
		PELMETRAGroupDefinition.ImageKeyName = yImageKeyName;
		PELMETRAGroupDefinition.ToolTipText = yToolTipText;

		NativeLabelCaption.PELMETRASetTextAndImage(PELMETRAGroupDefinition.Caption, PELMETRAGroupDefinition.ImageKeyName);
		NativeLabelCaption.E2KJITToolTipSetHeaderAndText(PELMETRAGroupDefinition.Caption, PELMETRAGroupDefinition.ToolTipText);
	}

	/// <summary>
	/// Die 3 Designer-Glieder: Caption+Image+Css werden aus der definition Neu übergeben.
	/// </summary>
	/// <param name="groupDefinition"></param>
	public void PELMETRARefreshCaptionAndImageByGroupDefinition(IE2KControlGroupDefinition yGroupDefinition = null) {
		if (yGroupDefinition != null) {
			PELMETRAGroupDefinition.ImportFrom(yGroupDefinition);
		}

		OnPELMETRARefreshCaptionAndImageByGroupDefinition();
		OnPELMETRARefreshToolTipTextAndHeaderByGroupDefinition();
	}

	protected virtual void OnPELMETRARefreshCaptionAndImageByGroupDefinition() {
		NativeLabelCaption.PELMETRASetTextAndImage(PELMETRAGroupDefinition.Caption, PELMETRAGroupDefinition.ImageKeyName);
	}

	protected virtual void OnPELMETRARefreshToolTipTextAndHeaderByGroupDefinition() {
		NativeLabelCaption.E2KJITToolTipSetHeaderAndText(PELMETRAGroupDefinition.Caption, PELMETRAGroupDefinition.ToolTipText);
	}

	/// <summary>
	/// The tooltip text is set to an empty string, so an earlier tooltip text is replaced.
	/// </summary>
	public void PELMETRASetCaptionAndImage(PELMETRAFormCaptionImageEventArgs e) {
		PELMETRASetCaptionAndImage(e.Caption, e.ImageKeyName, "");
	}



	/// <summary>
	/// The menu is attached to the caption label only, not to the whole header.
	/// </summary>
	public void PELMETRASetCaptionContextMenu(PELMETRAContextMenuStrip yContextMenu) {
		PanelHeader.NativeLabelCaption.ContextMenuStrip = yContextMenu;
	}

	#region Methodes
	/// <summary>
	/// OnSizeChanged returns early while Enabled is false; OnSetSizeExpandedInternal does its
	/// resizing inside a PushPopSection of this stack.
	/// </summary>
	private readonly StatusStack _sizeChanging = new StatusStack();

	/// <summary>
	/// Sections are opened while PELMETRASingleExpand and PELMETRACollapsedAll change the states of
	/// several groups.
	/// </summary>
	private readonly StatusStack _stateChanging = new StatusStack();

	/// <summary>
	/// Shows the group without raising any event or asking handlers.
	/// </summary>
	public void PELMETRAShowGroup() {
		_closed = false;
		Visible = true;
	}

	/// <summary>
	/// Nothing changes when a BeforePanelClose handler or an override cancels; otherwise the group
	/// is marked closed and hidden, then PanelClosed is raised.
	/// </summary>
	public void PELMETRACloseGroup() {
		var args = new CancelEventArgs();
		OnBeforePanelClose(args);
		if (args.Cancel) {
			return;
		}

		_closed = true;
		Visible = false;
		OnPanelClosed(EventArgs.Empty);
	}


	/// <summary>
	/// A null control adds nothing and returns null; otherwise the same control is returned after
	/// being docked Fill and added.
	/// </summary>
	public Control PELMETRAAddContentControl(Control yControl) {
		if (yControl != null) {
			try {
				// Layout is resumed in finally, so an exception from Controls.Add or the init
				// hooks does not leave layout suspended.
				SuspendLayout();
				yControl.Dock = DockStyle.Fill;
				// At runtime the end-init hook sets State back to WakeUpState, so each added
				// content control re-applies the wake-up state and its sizing.
				PELMETRABeginInit();
				Controls.Add(yControl);
				PELMETRAEndInit();
			} finally {
				ResumeLayout();
			}
		}
		return yControl;
	}


	/// <summary>
	/// PELMETRASetCollapsed(true) becomes PELMETRASetExpanded(false) and so State = Collapsed.
	/// </summary>
	public void PELMETRASetCollapsed(bool yCollapsed = true) {
		PELMETRASetExpanded(!yCollapsed);
	}

	public void PELMETRASetExpanded(bool yExpanded = true) {
		this.State = yExpanded ? PELMETRACollapsibleState.Expanded : PELMETRACollapsibleState.Collapsed;
	}

	public void PELMETRASetState(PELMETRACollapsibleState yState) {
		this.State = yState;
	}

	/// <summary>
	/// Collapsed becomes Expanded; any other value becomes Collapsed.
	/// </summary>
	public void PELMETRAToggleState() {
		this.State = State == PELMETRACollapsibleState.Collapsed ? PELMETRACollapsibleState.Expanded : PELMETRACollapsibleState.Collapsed;
	}

	public void PELMETRAShowGroup(PELMETRACollapsibleState yState) {
		this.PELMETRAShowGroup();
		this.State = yState;
	}

	/// <summary>
	/// Forces Changed true, so at runtime PanelStateChanged is raised even without a change and in
	/// the designer the dock style is re-applied.
	/// </summary>
	public void PELMETRARefreshLayout() {
		OnSetPanelState(new PELMETRACollapsibleStateEventArgs(this._state, true));
	}

	/// <summary>
	/// When this group's own style is SingleExpand, only yGroup is expanded here. Otherwise every
	/// other group returned by E2XGetControlsArray is collapsed; if yGroup is not among them,
	/// nothing is expanded.
	/// </summary>
	public void PELMETRASingleExpand(PELMETRAGroupControlBase yGroup) {
		if (ExpandMethodStyle == PELMETRAExpandMethodStyle.SingleExpand) {
			yGroup.PELMETRASetExpanded(true);
			return;
		}

		using (_stateChanging.PushPopSection()) {
			PELMETRAGroupControlBase yTarget = null;
			foreach (PELMETRAGroupControlBase group in this.E2XGetControlsArray<PELMETRAGroupControlBase>()) {
				if (yGroup == group) {
					yTarget = group;
				} else {
					group.PELMETRASetCollapsed(true);
				}
			}

			if (yTarget != null) {
				yTarget.PELMETRASetExpanded(true);
			}
		}
	}


	/// <summary>
	/// Klappt alle Groups bis auf "yGroup"
	/// </summary>
	/// <param name="yGroup"></param>
	public void PELMETRACollapsedAll(PELMETRAGroupControlBase yExcludeGroup = null) {
		// Groups already collapsed are skipped, since each State assignment re-runs layout; with
		// no exclusion every returned group is collapsed.
		using (_stateChanging.PushPopSection()) {
			foreach (PELMETRAGroupControlBase group in this.E2XGetControlsArray<PELMETRAGroupControlBase>()) {
				if (yExcludeGroup != group && !group.IsCollapsed) {
					group.PELMETRASetCollapsed(true);
				}
			}
		}
	}

	#endregion Methodes

	#region Property
	#region Size

	/// <summary>
	/// Schreibgeschützt.
	/// </summary>
	/// <returns></returns>
	protected override bool OnIsSplitterAllowed() {
		// The splitter is offered only while the group is expanded.
		return IsExpanded;
	}



	#endregion Size property

	#region FirstContentControl
	/// <summary>
	/// Returns the first child other than the header in Controls order; the header is kept at the
	/// back, so normally this is the control at index 0.
	/// </summary>
	protected virtual Control OnGetFirstContentControl() {
		foreach (Control control in Controls) {
			if (control != PanelHeader) {
				return control;
			}
		}
		return null;
	}

	/// <summary>
	/// Only adds a control when none exists; an existing content control is returned as it is.
	/// </summary>
	protected virtual Control OnGetOrAddFirstControlControlJIT() {
		var yResult = OnGetFirstContentControl();
		if (yResult == null) {
			yResult = OnEnsureFirstContentControl();
			if (yResult != null) {
				this.E2XControlAddDocked(yResult, DockStyle.Fill);
			}
		}
		return yResult;
	}



	/// <summary>
	/// Stellt sicher, dass ein FirstContentControl (oder null) gefunden wird.
	/// Noch nicht hinzugefügt - wird aber im Falle des "Anspruchs" dort hinzugefügt.
	/// </summary>
	/// <returns></returns>
	protected virtual Control OnEnsureFirstContentControl() {
		// The base supplies no content, so GetFirstContentControlEnsuredJIT returns null unless a
		// subclass overrides this.
		return null;
	}
	#endregion FirstContentControl

	#region CollapseDirection

	/// <summary>
	/// Das LabelCollapseDockStyle kann abhängig von der Design-Richtung der Steuerelements bestimmt werden.
	/// (Das LabelClose muss sich immer nach links bewegen, wenn der Dock-Status sich ändert.)
	/// </summary>
	/// <returns></returns>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public virtual DockStyle GetLabelCloseDockEffective() {
		// Example: a horizontally collapsing group docked Left passes Left to E2XToDock; undocked
		// or vertical groups pass the default Right. LabelCloseDockAlign then maps that side to
		// the final dock.
		DockStyle yResult = this.GetDefaultLabelCloseDockStyle();
		if (this.CollapseDirection == PELMETRACollapseDirection.Horizontal && this.E2XIsDocked()) {
			yResult = this.Dock;
		}
		return LabelCloseDockAlign.E2XToDock(yResult);
	}

	/// <summary>
	/// Das LabelCollapseDockStyle kann abhängig von der Design-Richtung der Steuerelements bestimmt werden.
	/// (Das LabelClose muss sich immer nach links bewegen, wenn der Dock-Status sich ändert.)
	/// </summary>
	/// <returns></returns>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public virtual DockStyle GetLabelCollapseDockEffective() {
		// Same derivation as for the close label, using the collapse label's default and
		// alignment.
		DockStyle yResult = this.GetDefaultLabelCollapseDockStyle();
		if (this.CollapseDirection == PELMETRACollapseDirection.Horizontal && this.E2XIsDocked()) {
			yResult = this.Dock;
		}
		return LabelCollapseDockAlign.E2XToDock(yResult);
	}
	#endregion CollapseDirection

	/// <summary>
	/// The same condition OnSizeChanged and OnSetPanelState test inline for interactive designer
	/// edits.
	/// </summary>
	protected bool IsDesignerInteractiveNotDeriving {
		get {
			return this.PELMETRADesignerMode.HasFlag(PELMETRADesignerMode.Designer) &&
				!this.PELMETRADesignerMode.HasFlag(PELMETRADesignerMode.Deriving) &&
				InititState == PELMETRAInitializingState.Finished;
		}
	}
	#endregion Property

	#region Runtime and Designer Relative Events
	#region CaptionRelative Events

	/// <summary>
	/// PanelHeader muss immer ganz im Hintegrund liegen bleiben.
	/// </summary>
	/// <param name="e"></param>
	protected override void OnControlAdded(ControlEventArgs e) {
		// WinForms docks children from the back of the z-order forward, so keeping the header at
		// the back lets it claim the top strip before a Fill content control takes the rest.
		base.OnControlAdded(e);
		if (PanelHeader != null) {
			PanelHeader.SendToBack();
		}
	}


	#endregion Caption Relative Events

	#region SizeRelative Events

	/// <summary>
	/// Zum Sichern der ExpandedSize.
	/// In nativen Modus übernimmt diese Arbeit die Methode OnPanelStateChanged.
	/// System callt mehrmal OnSizeChanged(). In einem der ersten Schritte noch bevor startes PELMETRAAfterLoad.
	/// </summary>
	/// <param name="e"></param>
	protected override void OnSizeChanged(EventArgs e) {
		// Only acts while _sizeChanging is enabled. In the designer a collapsed group is forced to
		// header height, while an expanded one records its size as ExpandedSize; at runtime only
		// expanded sizes are recorded, and only after init.
		base.OnSizeChanged(e);

		if (!_sizeChanging.Enabled) {
			return;
		}

		if (this.PELMETRADesignerMode.HasFlag(PELMETRADesignerMode.Designer)) {
			if (InititState == PELMETRAInitializingState.Finished &&
				   !this.PELMETRADesignerMode.HasFlag(PELMETRADesignerMode.Deriving)) {
				if (IsCollapsed) {
					// Example: a header 21 high with Padding 4 on each side gives 21 + 8 = 29. The
					// next SizeChanged pass computes the same height, so the assignment does not
					// repeat.
					Height = panelHeader.Height + Padding.Vertical;
				} else {
					ExpandedSize = Size;
				}
			}
		} else if (this.PELMETRADesignerMode.HasFlag(PELMETRADesignerMode.Runtime)) {
			if (InititState == PELMETRAInitializingState.Finished && IsExpanded) {
				ExpandedSize = Size;
			}
		}

	}
	#endregion SizeRelative

	#region DockStyle

	/// <summary>
	/// Undocked styles are not recorded, so InitialDockStyle keeps the last docked side; before
	/// init it only records that side.
	/// </summary>
	protected override void OnDockChanged(EventArgs e) {
		base.OnDockChanged(e);
		if (this.E2XIsDocked()) {
			InitialDockStyle = Dock;
		}
		// Before init is finished, dock changes only record the side; the layout is applied later
		// by OnPELMETRAEndInit.
		if (InititState == PELMETRAInitializingState.Finished) {
			OnApplyDockStyle(true);
		}
	}
	#endregion DockStyle Relative Events

	#region BeginInit And EndInit
	/// <summary>
	/// Empty base hook, called both by ISupportInitialize.BeginInit and by PELMETRABeginInit.
	/// </summary>
	protected virtual void OnPELMETRABeginInit() {

	}

	/// <summary>
	/// PELMETRAEndInit ist wirklich_der_letzte Zeitpunkt in dem noch ROOT-eigenschaften gekiepelt werden können.
	/// Dieser Aufruf wird bei der Runtime (ControlAdd) und im Designermodus (EndInit) ausgelöst.
	/// </summary>
	protected virtual void OnPELMETRAEndInit() {
		
		// At runtime the dock is recorded, WakeUpState is applied through the State setter, which
		// resizes the group, and the size reached afterwards is stored when expanded. In the
		// designer only the dock layout is applied, without resizing.
		if (this.PELMETRADesignerMode.HasFlag(PELMETRADesignerMode.Runtime)) {
			InitialDockStyle = Dock;
			State = WakeUpState;
			if (IsExpanded) {
				// Writes the field directly, so an override of the virtual ExpandedSize setter is
				// not involved here.
				_expandedSize = this.Size;
			}
			
		} else if (this.PELMETRADesignerMode.HasFlag(PELMETRADesignerMode.Designer)) {
			OnApplyDockStyle(false);
		}

	}
	#endregion

	#region State
	/// <summary>
	/// In the designer State already holds the new value but Size has not changed yet, so a group
	/// just collapsed still has its expanded size, which is saved first. At runtime dock and size
	/// are re-applied on every assignment and the event fires only on a change.
	/// </summary>
	protected virtual void OnSetPanelState(PELMETRACollapsibleStateEventArgs e) {
		if (this.PELMETRADesignerMode.HasFlag(PELMETRADesignerMode.Designer)) {
			if (InititState == PELMETRAInitializingState.Finished && !this.PELMETRADesignerMode.HasFlag(PELMETRADesignerMode.Deriving)) {
				if (IsCollapsible() && IsCollapsed) {
					ExpandedSize = Size;
				}

				if (e.Changed) {
					OnApplyDockStyle(true);
				}
			}
		} else if (this.PELMETRADesignerMode.HasFlag(PELMETRADesignerMode.Runtime)) {
			// Runtime assignments always resize, even when the state is unchanged.
			bool yResize = true;
			OnApplyDockStyle(yResize);
			if (e.Changed) {
				OnPanelStateChanged(e);
			}
		}
	}

	#endregion
	#endregion Runtime and Designer Relative Eventes

	#region DockStyle
	protected virtual void OnApplyDockStyle(bool yResize) {
		// When InvokeOnlyIfRequired returns true the method returns at once; the lambda carries
		// the same yResize along.
		if (this.InvokeOnlyIfRequired(()=>OnApplyDockStyle(yResize))) return;
		
		// The state is read once so the header and the sizing step work from the same value.
		PELMETRACollapsibleState yState = _state;
		if (PanelHeader != null) {
			OnNotifyHeaderLayoutChanged();
			PanelHeader.PELMETRAApplyDockStyleAndChangeRotation(Dock, yState);
			if (yResize) {
				// Without yResize only the header's dock and rotation are updated and the group
				// keeps its size.
				OnSetSizeByStateInternal();
			}
		}
	}
	#endregion

	#region SizeInternalStuff
	/// <summary>
	/// Non-collapsible groups are never resized here. Collapsed uses the collapsed path; any other
	/// state goes to the expanded path, which itself returns unless IsExpanded.
	/// </summary>
	protected virtual void OnSetSizeByStateInternal() {
		if (IsCollapsible()) {
			if (IsCollapsed) {
				OnSetSizeCollapsedInternal();
			} else {
				OnSetSizeExpandedInternal();
			}
		}
	}

	/// <summary>
	/// Was ist alles als kollabiert zu betrachten?
	/// </summary>
	protected virtual void OnSetSizeCollapsedInternal() {
		if (IsCollapsed == false) return;
		// Assigning a different Dock raises OnDockChanged, which after init re-enters
		// OnApplyDockStyle(true) and this method once; on that pass Dock already matches, so it
		// does not fire again.
		Dock = InitialDockStyle;
		NativeSplitter.PELMETRAApplyPadding();
		if (Dock != DockStyle.Fill) {
			// A Fill-docked group keeps the size the parent gives it.
			Size = OnGetCollapsedSize();
		}
		switch (_expandMethodStyle) {
			case PELMETRAExpandMethodStyle.RestoreLastExpandedSize:
			break;
			case PELMETRAExpandMethodStyle.UseAutoSizeContent:
			break;
			case PELMETRAExpandMethodStyle.ExpandToRestHeight:
			break;
			case PELMETRAExpandMethodStyle.SingleExpand:
			break;
			case PELMETRAExpandMethodStyle.UseDockStyleFill:
			break;
			default:
			break;
		}
	}

	protected virtual void OnSetSizeExpandedInternal() {
		if (IsExpanded == false) return;
		// The resizing below happens inside a section of _sizeChanging, the stack OnSizeChanged
		// checks before recording ExpandedSize.
		using (_sizeChanging.PushPopSection()) {
			NativeSplitter.PELMETRAApplyPadding();
			
			switch (_expandMethodStyle) {
				case PELMETRAExpandMethodStyle.RestoreLastExpandedSize: {
					// Restores the size recorded by OnSizeChanged, end-init or form settings.
					Size = ExpandedSize;
				}
				break;
				case PELMETRAExpandMethodStyle.UseDockStyleFill: {
					// Switches to Fill only while Dock still equals the recorded side; collapsing
					// later restores that side in OnSetSizeCollapsedInternal.
					if (Dock == InitialDockStyle) {
						Dock = DockStyle.Fill;
					}
				}
				break;
				case PELMETRAExpandMethodStyle.UseAutoSizeContent: {

					// Applies only to groups docked Top or Bottom, or undocked and collapsing
					// vertically. Example: a maximum bottom of 120, Padding.Vertical 4 and
					// AutoHeightPadding 4 give 8 and a height of 128; were the maximum 0, Math.Max
					// would give 8.
					if (this.E2XIsDockTopOrBottom() || (Dock == DockStyle.None && CollapseDirection == PELMETRACollapseDirection.Vertical)) {
						int yMax = this.Controls.GetMaximumBottom(true, true);
						int yPaddingHeight = Padding.Vertical + AutoHeightPadding;
						yMax += yPaddingHeight;
						Height = Math.Max(yMax, yPaddingHeight);
					}
				}
				break;
				case PELMETRAExpandMethodStyle.ExpandToRestHeight: {
					if (ParentGroup != null) {
						// Without a parent group the height is left unchanged.
						Height = ParentGroup.E2XGetControlsHeight(this);
					}
				}
				break;
				case PELMETRAExpandMethodStyle.SingleExpand: {
					if (ParentGroup != null) {
						// Siblings are collapsed before the height is computed, so
						// E2XGetControlsHeight sees them at their collapsed sizes.
						ParentGroup.PELMETRACollapsedAll(this); //Alle außer dieser-> einklappen
						Height = ParentGroup.E2XGetControlsHeight(this);
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Header size plus padding, e.g. 215x21 with Padding 2 gives 219x25; docked groups take that
	/// whole size, vertical ones keep their width with height 25, horizontal ones keep their height
	/// with width 219, and None keeps the current size.
	/// </summary>
	protected virtual Size OnGetCollapsedSize() {
		//Wird erst bei nicht docking verwendet. Sonst wird panelHeader entweder dockt oder _headerSize des Stripes genommen.
		var yResult = panelHeader.Size + Padding.Size;
		if (this.E2XIsDocked()) {
			return yResult;
		}

		switch (CollapseDirection) {
			case PELMETRACollapseDirection.None: {
				return Size;
			}

			case PELMETRACollapseDirection.Vertical: {
				return new Size(Width, yResult.Height);
			}

			case PELMETRACollapseDirection.Horizontal: {
				return new Size(yResult.Width, Height);
			}

			default: {
				return Size;
			}
		}
	}
	#endregion

	#region Diverses
	/// <summary>
	/// Outside CALNETECRunMode.Active the value is discarded while the group is collapsed; in run
	/// mode it is always stored.
	/// </summary>
	protected virtual void OnMinimumWidthOnExpandChanged(int yNewValue) {
		if (!CALNETECRunMode.Active) {
			if (IsCollapsed) {
				return;
			}
		}
		_minimumWidthOnExpand = yNewValue;
	}

	/// <summary>
	/// Same rule as the minimum width: discarded while collapsed outside run mode.
	/// </summary>
	protected virtual void OnMinimumHeightOnExpandChanged(int yNewValue) {
		if (!CALNETECRunMode.Active) {
			if (IsCollapsed) {
				return;
			}
		}
		_minimumHeightOnExpand = yNewValue;
	}
	#endregion diverses

	#region Methodes Protected
	/// <summary>
	/// Empty hook for header clicks outside the labels.
	/// </summary>
	protected virtual void OnPanelHeaderClicked(EventArgs e) {
	}

	/// <summary>
	/// Toggles only for collapsible groups with caption highlighting turned on.
	/// </summary>
	protected virtual void OnLabelCaptionClicked(EventArgs e) {
		if (IsCollapsible() && CaptionMouseHighlighting) {
			this.PELMETRAToggleState();
		}
	}

	protected virtual void OnLabelCollapseClicked(CancelEventArgs e) {
		if (IsCollapsible()) {
			this.PELMETRAToggleState();
		}
	}

	/// <summary>
	/// Empty by default, so the close goes ahead unless an override sets Cancel.
	/// </summary>
	protected virtual void OnLabelCloseClicked(CancelEventArgs e) {
	}

	/// <summary>
	/// Möglichkeit eine Panelschließung abzubrechen.
	/// </summary>
	/// <param name="e"></param>
	protected virtual void OnBeforePanelClose(CancelEventArgs e) {
		// An override that does not call base keeps BeforePanelClose handlers from running.
		RaiseBeforePanelClose(this, e);
	}

	protected virtual void OnPanelClosed(EventArgs e) {
		// Raised with this group as sender after it has been hidden.
		RaisePanelClosed(this, e);
	}

	protected virtual void OnPanelInteractiveChange(EventArgs e) {
		// Raised with this group as sender, whatever control was clicked.
		RaisePanelInteractiveChange(this, e);
	}

	/// <summary>
	/// Gibt je nach OnGetHeaderLabelImage den DockStyle der CALNETECLabels zurück.
	/// </summary>
	/// <param name="yLabelName"></param>
	/// <param name="yDirection"></param>
	/// <returns></returns>
	protected internal virtual string OnGetHeaderLabelImage(string yLabelName, PELMETRADirectionStyle yDirection = PELMETRADirectionStyle.None) {
		// The base supplies no image name; subclasses return one per label and direction.
		return "";
	}


	#endregion

	#region Events
	protected virtual void OnPanelStateChanged(PELMETRACollapsibleStateEventArgs e) {
		// Called from OnSetPanelState only at runtime on a change, or from PELMETRARefreshLayout.
		RaisePanelStateChanged(this, e);
	}

	protected virtual void OnNotifyHeaderLayoutChanged() {
		// The null check covers calls made before the constructor has created the header.
		if (PanelHeader != null) {
			PanelHeader.PELMETRAParentHeaderLayoutChanged();
		}
	}
	#endregion
}
}
