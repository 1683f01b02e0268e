#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Windows.Forms.Settings;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.DragDrop;

#endregion

namespace CALNETEC.Windows.Forms.Previews
{
#region PELMETRAPreviewControlBase

/// <summary>
/// Provides a base class for all preview controls and implements convenient features for detail loading
/// on a background process.
/// </summary>
public class PELMETRAPreviewControlBase :
    E2KGUILayoutChangeAwareControl,
    IE2KListControlPreviewControl
{
#region class events

#region PELMETRABeforeLoadPreview

/// <summary>
/// Handle this event to ensure that the underlying control is properly configured.<br></br>
/// This event is already in the main thread.
/// </summary>
[Category("PELMETRAPreviewControl")]
public event ControlEventHandler PELMETRABeforeLoadPreview
{
    add
    {
        Events.AddHandler(_eventKeyPELMETRABeforeLoadPreview, value);
    }

    remove
    {
        Events.RemoveHandler(_eventKeyPELMETRABeforeLoadPreview, value);
    }
}

protected bool IsHookedPELMETRABeforeLoadPreview()
{
    return Events[_eventKeyPELMETRABeforeLoadPreview] != null;
}

private void RaisePELMETRABeforeLoadPreview(object ySender, ControlEventArgs yArgs)
{
    ControlEventHandler handler = Events[_eventKeyPELMETRABeforeLoadPreview] as ControlEventHandler;

    if ( handler != null )
    {
        handler( ySender, yArgs );
    }
}

#endregion

#region PELMETRAAfterLoadPreview

/// <summary>
/// Handle this event to restore the preview control into a responsible state.<br></br>
/// If you did set something in "PELMETRABeforePreviewLoad", you may unset it in here and re-layout the gui.<br></br>
/// This event is already in the main thread. Just handle the event and do not exit from procedure until
/// gui is responsible again.
/// </summary>
[Category("PELMETRAPreviewControl")]
public event ControlEventHandler PELMETRAAfterLoadPreview
{
    add
    {
        Events.AddHandler(_eventKeyPELMETRAAfterLoadPreview, value);
    }

    remove
    {
        Events.RemoveHandler(_eventKeyPELMETRAAfterLoadPreview, value);
    }
}

protected bool IsHookedPELMETRAAfterLoadPreview()
{
    return Events[_eventKeyPELMETRAAfterLoadPreview] != null;
}

private void RaisePELMETRAAfterLoadPreview(object ySender, ControlEventArgs yArgs)
{
    ControlEventHandler handler = Events[_eventKeyPELMETRAAfterLoadPreview] as ControlEventHandler;

    if ( handler != null )
    {
        handler( ySender, yArgs );
    }
}

#endregion

#region PELMETRAHandleClearPreview

/// <summary>
/// Handle this event to clear the contents of the underlying control.<br></br>
/// This event is already in the main thread.
/// </summary>
[Category("PELMETRAPreviewControl")]
public event EventHandler PELMETRAHandleClearPreview
{
    add
    {
        Events.AddHandler(_eventKeyPELMETRAClearPreview, value);
    }

    remove
    {
        Events.RemoveHandler(_eventKeyPELMETRAClearPreview, value);
    }
}

/// <summary>
/// Returns true if there is any delegate attached to the ClearPreview event.
/// </summary>
protected bool IsHookedPELMETRAClearPreview()
{
    return( Events[_eventKeyPELMETRAClearPreview] != null );
}

/// <summary>
/// Raises the event. Please call base.OnPELMETRAClearPreview in derived types
/// BEFORE processing any custom code.
/// </summary>
private void RaisePELMETRAClearPreview(object ySender, EventArgs yArgs)
{
    EventHandler handler = Events[ _eventKeyPELMETRAClearPreview ] as EventHandler;

    if ( handler != null ) 
    {
        handler( ySender, yArgs );
    }
}

#endregion

#region PELMETRAIsItemResponsible

/// <summary>
/// Handle this event to determine if the handling class is responsible
/// for the preview control or not. Leave Response.Handled as false if unimplemented.
/// </summary>
[Category("PELMETRAPreviewControl")]
public event PELMETRAPreviewListViewItemEventHandler PELMETRAHandleIsResponsible
{
    add
    {
        Events.AddHandler(_eventKeyPELMETRAIsResponsible, value);
    }

    remove
    {
        Events.RemoveHandler(_eventKeyPELMETRAIsResponsible, value);
    }
}

protected bool IsHookedPELMETRAIsResponsible()
{
    return Events[_eventKeyPELMETRAIsResponsible] != null;
}

private void RaisePELMETRAIsResponsible(object ySender, PELMETRAPreviewListViewItemEventArgs yArgs)
{
    PELMETRAPreviewListViewItemEventHandler handler = Events[_eventKeyPELMETRAIsResponsible] as PELMETRAPreviewListViewItemEventHandler;

    if ( handler != null )
    {
        handler( ySender, yArgs );
    }
}

#endregion

#region PELMETRAHandlePreparePreview

/// <summary>
/// Handle this event to copy the current selection of items into an own structure
/// that will be available through the PELMETRAPreviewListViewItem EventArgs.
/// </summary>
[Category("PELMETRAPreviewControl")]
public event PELMETRAPreviewListViewItemEventHandler PELMETRAHandlePreparePreview
{
    add
    {
        Events.AddHandler(_eventKeyPELMETRAPreparePreview, value);
    }

    remove
    {
        Events.RemoveHandler(_eventKeyPELMETRAPreparePreview, value);
    }
}

protected bool IsHookedPELMETRAPreparePreview()
{
    return Events[_eventKeyPELMETRAPreparePreview] != null;
}

private void RaisePELMETRAPreparePreview(object ySender, PELMETRAPreviewListViewItemEventArgs yArgs)
{
    PELMETRAPreviewListViewItemEventHandler handler = Events[_eventKeyPELMETRAPreparePreview] as PELMETRAPreviewListViewItemEventHandler;

    if ( handler != null )
    {
        handler( ySender, yArgs );
    }
}

#endregion

#region PELMETRAHandleLoadPreview

/// <summary>
/// Handle this event to copy the current details of your item into the control.
/// Preview will not be shown until Response.ContinueWithShowPreview is set to true.
/// </summary>
[Category("PELMETRAPreviewControl")]
public event PELMETRAPreviewListViewItemEventHandler PELMETRAHandleLoadPreview
{
    add
    {
        Events.AddHandler(_eventKeyPELMETRALoadPreview, value);
    }

    remove
    {
        Events.RemoveHandler(_eventKeyPELMETRALoadPreview, value);
    }
}

protected bool IsHookedPELMETRALoadPreview()
{
    return Events[_eventKeyPELMETRALoadPreview] != null;
}

private void RaisePELMETRALoadPreview(object ySender, PELMETRAPreviewListViewItemEventArgs yArgs)
{
    PELMETRAPreviewListViewItemEventHandler handler = Events[_eventKeyPELMETRALoadPreview] as PELMETRAPreviewListViewItemEventHandler;

    if ( handler != null )
    {
        handler( ySender, yArgs );
    }
}

#endregion

#region PELMETRAHandleShowPreview

/// <summary>
/// Handle this event to copy the current details of your item into the control.
/// Preview will be shown if Response.Handled is set to true.
/// </summary>
[Category("PELMETRAPreviewControl")]
public event PELMETRAPreviewListViewItemEventHandler PELMETRAHandleShowPreview
{
    add
    {
        Events.AddHandler(_eventKeyPELMETRAShowPreview, value);
    }

    remove
    {
        Events.RemoveHandler(_eventKeyPELMETRAShowPreview, value);
    }
}

protected bool IsHookedPELMETRAShowPreview()
{
    return Events[_eventKeyPELMETRAShowPreview] != null;
}

private void RaisePELMETRAShowPreview(object ySender, PELMETRAPreviewListViewItemEventArgs yArgs)
{
    PELMETRAPreviewListViewItemEventHandler handler = Events[_eventKeyPELMETRAShowPreview] as PELMETRAPreviewListViewItemEventHandler;

    if ( handler != null )
    {
        handler( ySender, yArgs );
    }
}

#endregion

#endregion

    #region GUI Layout

/// <summary>
/// Applies the preview colors of the current gui-layout set.
/// </summary>
protected override void OnPELMETRAApplyGUILayoutSet( E2KGUILayoutSetAwareType yRefreshType )
{
    // Calls from a worker thread are marshalled synchronously to the UI thread, so the caller
    // waits until the colors have been applied; the return stops the body running a second time on
    // the wrong thread.
    if ( InvokeRequired )
    {
        Invoke( new PELMETRAApplyGUILayoutSetDelegate( OnPELMETRAApplyGUILayoutSet ), yRefreshType );
        return;
    }

    // Each color setter calls Refresh, so applying both colors repaints the control twice.
    CaptionColor  = E2KGUILayout.CurrentSet.CommonColors.PreviewCaptionColor.ForeColor;
    GridlineColor = E2KGUILayout.CurrentSet.CommonColors.PreviewGridlineColor.ForeColor;
}

    #endregion

	#region Fields
/// <summary>
/// Each event is stored in the shared Events list under its own key object; two events sharing a
/// key would merge their handler lists.
/// </summary>
private object _eventKeyPELMETRAClearPreview = new object();
private object _eventKeyPELMETRAPreparePreview = new object();
private object _eventKeyPELMETRAShowPreview = new object();
private object _eventKeyPELMETRALoadPreview = new object();
private object _eventKeyPELMETRAIsResponsible = new object();
private object _eventKeyPELMETRAAfterLoadPreview = new object();
private object _eventKeyPELMETRABeforeLoadPreview = new object();

/// <summary>
/// Is used in derived types only. Keeps track about "/GUI/UIEvents".
/// </summary>
[Browsable(false),
DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
protected StatusStack _uiEvents = new StatusStack();

private System.ComponentModel.IContainer components;

/// <summary>
/// The PELMETRADragDropHandler provides drag&amp;drop flexibility on this control which means that the main data
/// can easily be copied and pasted on other controls. It provides a full layer for controls that do not
/// serialize their data to clipboard or they do not support advanced drag&amp;drop on their own.
/// </summary>
private PELMETRADragDropHandler dragDropHandler;

/// <summary>
/// Current caption-row label color (or other).
/// </summary>
private System.Drawing.Color _captionColor = System.Drawing.SystemColors.ActiveCaption;

/// <summary>
/// Color of gridlines.
/// </summary>
private System.Drawing.Color _gridlineColor = System.Drawing.SystemColors.GradientInactiveCaption;

/// <summary>
/// Provides tooltips.
/// </summary>
protected ToolTip toolTip;

/// <summary>
/// The PELMETRAPreviewSettingsHolder is a controller object that restores and writes back
/// various user settings of preview controls.
/// </summary>
private PELMETRAPreviewSettingsHolder _settings = new PELMETRAPreviewSettingsHolder();

/// <summary>
/// Specifies contextmenu functionallity for this control.
/// </summary>
[Browsable(false),
DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
protected PELMETRAPreviewControlContextMenu _previewContextMenu;

private DockStyle _parentDock;
private bool _parentDockApplied;
private bool _useInfoStorage;
private bool _parentIsPopupForm;
private PELMETRAListControl _parentListControlJIT;
private bool _logPreviewEvents = true;

#endregion
	
	#region Properties
[Browsable(false),
DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
private PELMETRAFormSmallEditor _editor;

/// <summary>
/// Determines wether this control is part of list control or not.
/// If this instance is a member of list-control, additional documentview features
/// are available. Or the list control has to be aware of some additional features.
/// This comes into effect with some share of work in between.
/// </summary>
[Browsable(false),
DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public PELMETRAListControl PELMETRAParentListControlJIT
{
    get
    {
        // The parent list control is looked up once and cached. OnParentChanged and Dispose reset
        // the cache, so a reparented control finds its new list control on the next access.
        if ( _parentListControlJIT == null )
        {
            _parentListControlJIT = PELMETRAControlHelpers.FindParent< PELMETRAListControl >( this );
        }

        return _parentListControlJIT;
    }
}

/// <summary>
/// If this instance is a member of list-control, additional documentview features
/// are available. Or the list control has to be aware of some additional features.
/// This comes into effect with some share of work in between. This function triggers
/// such a document preview refresh.
/// </summary>
public void PELMETRAParentListControlRefreshPreview()
{
    // Without an enclosing list control this does nothing, so a standalone preview can call it
    // safely.
    if ( PELMETRAParentListControlJIT != null )
    {
        PELMETRAParentListControlJIT.PELMETRADetailsCheckAndShowPreview();
    }
}

/// <summary>
/// If this instance is a member of list-control, additional documentview features
/// are available. Or the list control has to be aware of some additional features.
/// This comes into effect with some share of work in between. This function triggers
/// such a focus restoring.
/// </summary>
public void PELMETRAParentListControlFocusListView()
{
    if ( PELMETRAParentListControlJIT != null && PELMETRAParentListControlJIT.ListView != null )
    {
        PELMETRAParentListControlJIT.ListView.Focus();
    }
}

/// <summary>
/// This drag&amp;drop library provides the generic implementation for easy drag/drop behaviour
/// on top of underlying detail controls.
/// </summary>
[Browsable(false),
DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public PELMETRADragDropHandler PELMETRADragDropHandler
{
    get
    {
        // Created on first use and added to the components container, so Dispose releases it
        // together with the tooltip and the context menu.
        if ( dragDropHandler == null )
        {
            dragDropHandler = new PELMETRADragDropHandler( components );
        }

        return dragDropHandler;
    }
}

/// <summary>
/// This enumeration is used to connect the drag&amp;drop library to the underlying control.
/// </summary>
/// <returns>The empty base set. Please override to return something else when drag&amp;drop is supported in derived instance.</returns>
public virtual IEnumerable< string > OnPELMETRADragDropSupportedTypeNames()
{
    // An empty sequence means no drag-and-drop types are offered; derived previews override this
    // to enable it.
    return new string[]{};
}


/// <summary>
/// Returns the preview settings holder.
/// </summary>                       
[Browsable(false),
DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public PELMETRAPreviewSettingsHolder PELMETRASettings
{
    get { return _settings; }
}

/// <summary>
/// Setting to control whether info-storage should be used or not.
/// Default is without info-storage.
/// </summary>
[Browsable( false ),
DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
public bool UseInfoStorage
{
    get { return _useInfoStorage; }
    set { _useInfoStorage = value; }
}

/// <summary>
/// Returns UseInfoStorage as default.
/// </summary>
protected virtual bool OnPELMETRASettingsUseInfoStorage()
{
    return UseInfoStorage;
}

/// <summary>
/// To see exactly when preview event occur, toggling this
/// property may help on debugging sessions.
/// </summary>
[Browsable( false ),
DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
public bool LogPreviewEvents
{
    get { return _logPreviewEvents; }
    set { _logPreviewEvents = value; }
}

/// <summary>
/// Indicates the kind of scoping used for this preview settings object.
/// </summary>
[Browsable( false ),
 DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
protected virtual PELMETRAInfoScopeType PELMETRASettingsInfoScopeType
{
    get
    {
        return E2KGUIManager.GUISettings.PELMETRASettingsInfosScopeType;
    }
}

/// <summary>
/// This extra object is used to help storing preview control settings into the store.
/// </summary>
[Browsable( false ),
 DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
protected virtual string PELMETRASettingsObjectKeyName
{
    get
    {
        return GetSettingsObjectKeyName();
    }
}

private string GetSettingsObjectKeyName()
{
    // Gives a key such as "MainForm.PreviewSettings.preview1". A control without a parent form
    // falls back to "ALLPREVIEWS", and two previews with the same form and control name share one
    // key.
    return string.Format( "{0}.{1}.{2}", ParentForm == null ? "ALLPREVIEWS" : ParentForm.Name, "PreviewSettings", Name );
}

/// <summary>
/// Used to restore preview settings.
/// </summary>
protected override void OnHandleCreated(EventArgs e)
{
    // Settings are restored only at run time and only when info storage is enabled. The scope and
    // path must be set before the read, and registration must come before restore so that
    // registered objects receive their values.
    if ( CALNETECRunMode.Active && OnPELMETRASettingsUseInfoStorage() )
    {
        _settings.SetInfoNodeScopeAndPath( PELMETRASettingsInfoScopeType, PELMETRASettingsObjectKeyName );
        OnPELMETRARegisterObjectsBeforeRestoreSettings();
        OnPELMETRARestoreSettings();
    }

    // The base call comes after the restore, so subscribers to HandleCreated already see the
    // restored settings.
    base.OnHandleCreated( e );
}

/// <summary>
/// Used by PELMETRADocumentControl to link to its own settings.
/// </summary>
internal void PELMETRAInheritSetttingsFrom( PELMETRAPreviewControlBase yParentPreview )
{
    // After this call both controls hold the same holder instance, so a read or write by either
    // one affects the other.
    _settings = yParentPreview.PELMETRASettings;
}

internal void PELMETRARegisterObjectsBeforeRestoreSettings()
{
}

protected virtual void OnPELMETRARegisterObjectsBeforeRestoreSettings()
{

}

/// <summary>
/// Used to restore preview settings.
/// </summary>
protected virtual void OnPELMETRARestoreSettings()
{
    // Reads into the current holder, which may be shared with a parent preview through
    // PELMETRAInheritSetttingsFrom.
    E2KGUIManager.SettingsStore.Manager.PELMETRAReadSettingsHolder(_settings);
}

/// <summary>
/// Used to save preview settings.
/// </summary>
protected virtual void OnPELMETRASaveSettings()
{
    E2KGUIManager.SettingsStore.Manager.PELMETRAWriteSettingsHolder(_settings);
}

/// <summary>
/// The context menu of this preview control. It offers the standard preview operations.
/// </summary>
[Browsable(false),
DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public PELMETRAPreviewControlContextMenu PELMETRAPreviewContextMenu
{
    get
    {
        // This is null outside run mode, because the constructor only creates the menu when
        // CALNETECRunMode.Active is set.
        return _previewContextMenu;
    }
}

/// <summary>
/// The caption is shared by all derived detail controls in use.
/// </summary>
[Browsable(false),
DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public System.Drawing.Color CaptionColor
{
    get
    {
        return _captionColor;
    }

    set
    {
        _captionColor = value;
        Refresh();
    }
}

/// <summary>
/// If requested via gui-layout, the gridlines are drawn in gridline color.
/// </summary>
[Browsable(false),
 DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public System.Drawing.Color GridlineColor
{
    get
    {
        return _gridlineColor;
    }

    set
    {
        _gridlineColor = value;
        Refresh();
    }
}

/// <summary>
/// When the PELMETRANotesPanel does become visible or invisible,
/// the control tells the parent via IE2KListControlPreviewControl.AnnounceParentDock
/// to adjust the dock-style accordingly. If a document control per se is visible, it
/// simply docks fill for better gui-habits.
/// </summary>
[Browsable(false),
 DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public DockStyle ParentDock
{
    get
    {
        return _parentDock;
    }

    set
    {
        // Derived controls are notified before ParentDockApplied is set, so a handler still sees
        // the previous applied state.
        _parentDock = value;
        OnPELMETRAParentDockChanged( _parentDock );
        ParentDockApplied = true;
    }
}

[Browsable( false ),
 DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
public DockStyle ParentDockInitial
{
    // Stores the dock without notifying derived controls or marking it applied, for setting an
    // initial value.
    set { _parentDock = value; }
}

[Browsable(false),
 DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public bool ParentDockApplied
{
    get { return _parentDockApplied; }
    set { _parentDockApplied = value; }
}
#endregion

	#region Construction and Finalization
public PELMETRAPreviewControlBase()
{
    InitializeComponent();

    // The menu, its handlers and the layout colors are set up only at run time, so the designer
    // does not build them.
    if ( CALNETECRunMode.Active )
    {
        _previewContextMenu = new PELMETRAPreviewControlContextMenu( components );
        _previewContextMenu.PELMETRAHandleMenuOperation += new PELMETRAContextMenuHandleOperationEventHandler                       (_previewContextMenu_PELMETRAHandleMenuOperation);
        _previewContextMenu.PELMETRABeforePopup         += new PELMETRAContextMenuBeforePopupEventHandler                           (_previewContextMenu_PELMETRABeforePopup);
        _previewContextMenu.PELMETRAMenuItemClicked     += new PELMETRAContextMenuItemClickedEventHandler                           (_previewContextMenu_PELMETRAMenuItemClicked);

        PELMETRAApplyGUILayoutSet( E2KGUILayoutSetAwareType.InitializeComponent );
    }
}

private void InitializeComponent()
{
	this.components = new System.ComponentModel.Container();

	this.toolTip = new ToolTip( components );

	this.SuspendLayout();
	this.Name = "PELMETRAPreviewControlBase";
	this.ResumeLayout(false);
}

protected override void Dispose(bool disposing)
{
	// Disposing the container also disposes the tooltip, the context menu and any drag-drop
	// handler that was created.
	if ( disposing && components != null )
	{
	    components.Dispose();
	}

    if ( _editor != null )
    {
        // When the editor was opened from a popup form, it is only released here and not closed or
        // disposed.
        if ( ! _parentIsPopupForm )
        {
            _editor.Close();
            _editor.Dispose();
        }

        _editor = null;
    }

    _parentListControlJIT = null;

	base.Dispose(disposing);
}

/// <summary>
/// Reset just-in-time caches
/// </summary>
protected override void OnParentChanged(EventArgs e)
{
    base.OnParentChanged(e);

    _parentListControlJIT = null;
}

#endregion

    #region Event Handlers
private void _previewContextMenu_PELMETRABeforePopup(object sender, PELMETRAContextMenuBeforePopupEventArgs e)
{
    OnPELMETRAContextMenuBeforePopup( e );
}

private void _previewContextMenu_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
{
    OnPELMETRAContextMenuItemClicked( e );
}

private void _previewContextMenu_PELMETRAHandleMenuOperation(object sender, PELMETRAContextMenuHandleOperationEventArgs e)
{
    OnPELMETRAHandleMenuOperation( e );
}


/// <summary>
/// Means that a standard feature in the preview context menu has been selected.
/// Please dispatch whatever you need.
/// </summary>
protected virtual void OnPELMETRAHandleMenuOperation(PELMETRAContextMenuHandleOperationEventArgs e)
{
}

/// <summary>
/// The menu is about to be shown. Please use this event to display menu-items
/// depending on the actual selection or the adjustments that have been made on
/// this forms-designer instance. For information about menu-items, please see
/// the context menu reference.
/// </summary>
protected virtual void OnPELMETRAContextMenuBeforePopup(PELMETRAContextMenuBeforePopupEventArgs e)
{
}

/// <summary>
/// The menu has just been closed or a selection has been made. Please use this
/// event to clean up handled contexts.
/// </summary>
protected virtual void OnPELMETRAContextMenuItemClicked(PELMETRAContextMenuItemClickedEventArgs e)
{
}

#endregion

    #region Methods
protected void PELMETRAShowEditor( string yText )
{
    // An editor whose window handle is gone (for example after the user closed it) is discarded
    // and a new one is created.
    if ( _editor != null && ! _editor.HandleExists )
    {
        _editor.Dispose();
        _editor = null;
    }

    if ( _editor == null )
    {
        _editor = new PELMETRAFormSmallEditor();        
    }

    _editor.SetText( yText );
    // Recorded at each show and checked later in Dispose to decide whether the editor is closed.
    _parentIsPopupForm = ParentForm is PELMETRAPopupFormBase;

    E2KGUIManager.FormsWatchDog.PELMETRAShowOrActivateForm( _editor, null );
}
    #endregion
                                            
    #region Control Methods                                         

public void PELMETRAClearPreview()
{
    // Marshals synchronously to the UI thread, so clear handlers always run on the main thread.
    if ( InvokeRequired )
    {
        Invoke( new MethodInvoker( PELMETRAClearPreview ) );
        return;
    }

    if ( _logPreviewEvents )
    {
        E2KGUIManager.DebugLog.AddIfActive( "PELMETRAPreviews", "PELMETRAClearPreview: '{0} {1}'", Name, GetSettingsObjectKeyName() );
    }

    OnPELMETRAClearPreview();
}

public bool PELMETRAPreparePreview( PELMETRAListViewItemBase yItem, PELMETRAPreviewContext yContext )
{
    if ( InvokeRequired )
    {
        // Invoke returns the result of the marshalled call as object, and this cast returns it to
        // the worker thread.
        return (bool) Invoke( new PreviewDelegate( PELMETRAPreparePreview ), yItem, yContext );
    }

    if ( _logPreviewEvents )
    {
        E2KGUIManager.DebugLog.AddIfActive( "PELMETRAPreviews", "PELMETRAPreparePreview: '{0} {1}'", Name, GetSettingsObjectKeyName() );
    }

    return OnPELMETRAPreparePreview( yItem, yContext );
}

public bool PELMETRAShowPreview( PELMETRAListViewItemBase yItem, PELMETRAPreviewContext yContext )
{
    if ( InvokeRequired )
    {
        return (bool) Invoke( new PreviewDelegate( PELMETRAShowPreview ), yItem, yContext );
    }

    if ( _logPreviewEvents )
    {
        E2KGUIManager.DebugLog.AddIfActive( "PELMETRAPreviews", "PELMETRAShowPreview: '{0} {1}'", Name, GetSettingsObjectKeyName() );
    }

    return OnPELMETRAShowPreview( yItem, yContext );
}

/// <summary>
/// When no particular reason to the contrary, this code can be used in an isolated way.
/// </summary>
public bool PELMETRALoadPreview( PELMETRAListViewItemBase yItem, PELMETRAPreviewContext yContext )
{
    if ( _logPreviewEvents )
    {
        E2KGUIManager.DebugLog.AddIfActive( "PELMETRAPreviews", "PELMETRALoadPreview.OnPELMETRABeforeLoadPreview: '{0} {1}'", Name, GetSettingsObjectKeyName() );
    }

    // The after step only runs when the load returns normally; an exception in the load skips it.
    OnPELMETRABeforeLoadPreview( new ControlEventArgs( this ) );

    bool ret = OnPELMETRALoadPreview( yItem, yContext );

    OnPELMETRAAfterLoadPreview( new ControlEventArgs( this ) );

    if ( _logPreviewEvents )
    {
        E2KGUIManager.DebugLog.AddIfActive( "PELMETRAPreviews", "PELMETRALoadPreview.OnPELMETRAAfterLoadPreview: '{0} {1}'", Name, GetSettingsObjectKeyName() );
    }

    return ret;
}

protected virtual void OnPELMETRABeforeLoadPreview( ControlEventArgs e )
{
    RaisePELMETRABeforeLoadPreview( this, e );
}

protected virtual void OnPELMETRAAfterLoadPreview( ControlEventArgs e )
{
    RaisePELMETRAAfterLoadPreview( this, e );
}


internal bool PELMETRAIsResponsible( PELMETRAListViewItemBase yItem )
{
    return OnPELMETRAIsResponsible( yItem );
}

/// <summary>
/// Called when a new item in an attached e2klistview control is selected.
/// At this point focus is not switched. Handle this event to do some
/// pre-processing if necessary. To actually display items, use
/// OnPELMETRALoadPreview instead since it needs you to restore status of
/// the underlying list control.
/// </summary>
protected virtual bool OnPELMETRAIsResponsible( PELMETRAListViewItemBase yItem )
{
    PELMETRAPreviewListViewItemEventArgs args = new PELMETRAPreviewListViewItemEventArgs( yItem );

    RaisePELMETRAIsResponsible( this, args );

    // Items count as handled unless a subscriber set Handled and left IsResponsible false. With no
    // subscriber, or an unhandled event, the preview accepts every item.
    if ( ! args.Handled || args.IsResponsible ) // fail-safe
    {
        return true;
    }
    else
    {
        return false;
    }
}

protected virtual bool OnPELMETRAPreparePreview( PELMETRAListViewItemBase yItem, PELMETRAPreviewContext yContext )
{
    // Without a subscriber, preparation counts as successful; with one, it succeeds only if the
    // subscriber sets Handled.
    if ( ! IsHookedPELMETRAPreparePreview() )
    {
        return true;
    }

    PELMETRAPreviewListViewItemEventArgs args = new PELMETRAPreviewListViewItemEventArgs( yItem, this, yContext );

    RaisePELMETRAPreparePreview( this, args );

    if ( args.Handled )
    {
        return true;
    }
    else
    {
        return false;
    }
}

protected virtual bool OnPELMETRALoadPreview( PELMETRAListViewItemBase yItem, PELMETRAPreviewContext yContext )
{
    // With no subscriber, Handled stays false and the load reports failure.
    PELMETRAPreviewListViewItemEventArgs args = new PELMETRAPreviewListViewItemEventArgs( yItem, this, yContext );

    RaisePELMETRALoadPreview( this, args );

    if ( args.Handled )
    {
        return true;
    }
    else
    {
        return false;
    }
}

protected virtual bool OnPELMETRAShowPreview( PELMETRAListViewItemBase yItem, PELMETRAPreviewContext yContext )
{
    PELMETRAPreviewListViewItemEventArgs args = new PELMETRAPreviewListViewItemEventArgs( yItem, this, yContext );

    RaisePELMETRAShowPreview( this, args );

    if ( args.Handled )
    {
        return true;
    }
    else
    {
        return false;
    }
}

protected virtual void OnPELMETRAClearPreview()
{
    RaisePELMETRAClearPreview( this, EventArgs.Empty );
}

/// <summary>
/// Used to relocate the notes panel when it becomes visible or invisible.
/// </summary>
protected virtual void OnPELMETRAParentDockChanged( DockStyle yNewDock )
{
}

/// <summary>
/// In order to restore the gui when the notes-panel gets invisible, this
/// event is used on the underlying parent control. If/as this behaviour
/// should not be requested any more, just use the ParentDock-Property
/// for different kind of DockStyle behaviour.
/// </summary>
internal void PELMETRAParentDockChanged( DockStyle yNewDock )
{
    OnPELMETRAParentDockChanged( yNewDock );
}

#region Implementation of IE2KListControlPreviewControl

/// <summary>
/// This bypasses the internal PELMETRAIsResponsible wrapper but ends in the same virtual method.
/// </summary>
bool IE2KListControlPreviewControl.IsResponsible(PELMETRAListViewItemBase yItem)
{
    return OnPELMETRAIsResponsible(yItem);
}

bool IE2KListControlPreviewControl.PreparePreview( PELMETRAListViewItemBase yItem, PELMETRAPreviewContext yContext )
{
    return PELMETRAPreparePreview( yItem, yContext );
}

bool IE2KListControlPreviewControl.LoadPreview( PELMETRAListViewItemBase yItem, PELMETRAPreviewContext yContext )
{
    return PELMETRALoadPreview( yItem, yContext );
}

bool IE2KListControlPreviewControl.ShowPreview( PELMETRAListViewItemBase yItem, PELMETRAPreviewContext yContext )
{
    return PELMETRAShowPreview( yItem, yContext );
}

void IE2KListControlPreviewControl.ClearPreview()
{
    PELMETRAClearPreview();
}

#endregion
            
void IE2KListControlPreviewControl.AnnounceParentDock(DockStyle yDock)
{
    // Goes through the ParentDock setter, so derived controls are notified and the dock is marked
    // applied.
    ParentDock = yDock;
}

    #endregion                      

    #region Delegates
/// <summary>
/// Matches the signature of the prepare and show methods, so they can pass themselves to Invoke.
/// </summary>
private delegate bool PreviewDelegate( PELMETRAListViewItemBase yItem, PELMETRAPreviewContext yContext );
    #endregion
}
#endregion

}
