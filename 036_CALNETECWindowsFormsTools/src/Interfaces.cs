namespace CALNETEC.Windows.Forms.Tools 
{
   using System; 
   using System.Windows.Forms; 
   using System.Drawing; 

   using System.ComponentModel.Design; 

   using CALNETEC.Windows.Forms.Design;
    using CALNETEC.Windows.Forms.Shared;
    using CALNETEC.Documentation;


    #region interface definitions

    /// <summary>
    /// Defines a component which is able to source an instance of <see cref="IDateTimePickerAdvCalendar" />.
    /// </summary>
    public interface IDateTimePickerCalendarSource 
    {
        /// <summary>
        /// Returns the source's <see cref="IDateTimePickerAdvCalendar" />.
        /// </summary>
        IDateTimePickerAdvCalendar GetCalendar();
    }

    /// <summary>
    /// Manages communication with a parent control.
    /// </summary>
    public interface ICalculatorEngineParent
    {
        /// <summary>
        /// Used by the <see cref="CalculatorEngine" /> to pass back values to the <see cref="Calculator" />.
        /// </summary>
        void EngineValueChanged(CalculatorValue internalValue,
            bool errorCondition,
            string feedbackMessage,
            double memoryValue);
    }

    /// <summary>
    /// Provides column information to a <see cref="DataListView" />.
    /// </summary>
    [Documentation.DocumentationExcludeAttribute]
    public interface IDataListViewOwner
    {

        /// <summary>
        /// Return the column index that is being used as a column of images
        /// </summary>
        int GetImageColumnIndex();

        /// <summary>
        /// Return the column width of the specified column
        /// </summary>
        int GetColumnWidth(int columnIndex);


    }

    /// <summary>
    /// Enables non shared default property values to be used
    /// otherwise default property values are taken from the panelData object
    /// </summary>
    public interface ITabDefaultProperties
    {
        /// <summary>
        /// Each default receives both the panel data and the tab control. This lets an implementer
        /// return values per control instead of the shared defaults the panel data would otherwise
        /// supply.
        /// </summary>
        Color DefaultTabPanelBackgroundColor(ITabPanelData panelData, ITabControl tabControl);
        Color DefaultTabForeColor(ITabPanelData panelData, ITabControl tabControl);
        Color DefaultActiveTabColor(ITabPanelData panelData, ITabControl tabControl);
        Color DefaultInactiveTabColor(ITabPanelData panelData, ITabControl tabControl);
        Color DefaultFixedSingleBorderColor(ITabPanelData panelData, ITabControl tabControl);
        /// <summary>
        /// Font holds a GDI+ handle. The out flag lets the caller tell a font built for this call
        /// apart from one it received from elsewhere, so it can decide whether to dispose it.
        /// </summary>
        Font DefaultTabPanelFont(ITabPanelData panelData, ITabControl tabControl, out bool yFontJustCreated);
        Font DefaultActiveTabFont(ITabPanelData panelData, ITabControl tabControl, out bool yFontJustCreated);
        Font DefaultInactiveTabFont(ITabPanelData panelData, ITabControl tabControl, out bool yFontJustCreated);

        /// <summary>
        /// This takes a tab's size and returns the overlap in the same float units, so tab layout
        /// can depend on the size of each tab.
        /// </summary>
        SizeF GetOverlapSize(SizeF tabSize);
        bool DrawLeftToRight { get; }
        bool ShowInDesignMode { get; }

        /// <summary>
        /// The background colour is passed in rather than read from the panel data. The caller
        /// decides which colour is painted.
        /// </summary>
        void OnPaintPanelBackground(ITabControl tabControl, Graphics g, Color bgColor, Rectangle bounds);
        bool IsBackgroundSolid();
    }

    /// <summary>
    /// Used by items capable of supporting tab dragging operatons.
    /// </summary>
    [Documentation.DocumentationExcludeAttribute]
    public interface IDraggable
    {
        DockControllerBase InternalController { get; }
        DockInfo DragDockInfo { get; set; }
        Rectangle DragRectangle { get; set; }

        bool IsSuitableDockTarget(DockControllerBase dc);
        bool InitiateDrag(MouseAction action, Point pt);
        /// <summary>
        /// DragAxis is not marked as flags, but XY is 0x03, which equals X (0x01) | Y (0x02), so a
        /// result can be tested one axis at a time with a bitwise AND. For example, XY &amp; X
        /// gives X.
        /// </summary>
        DragAxis AllowedDragAxis(Point ptdrag, Point ptdelta);
        bool DrawHollow();

        void AbortDrag();
        bool QueryDragProceedWithDock();
    }


    /// <summary>
    /// Defines the ability to receieve notification of main form visibility changes for use by <see cref="DockingManager" /> in ensuring that dockable children
    /// appropriately transition with display window of main form.
    /// </summary>
    [Documentation.DocumentationExcludeAttribute]
    public interface IListenForMainFormVisibilityChange
    {
        /// <summary>
        /// WIll be called when main form visibility changes (via Visible property).
        /// </summary>
        void OnChangedVisibility(bool visible);
    }



    /// <summary>
    /// Provides feedback for objects participating in tab dragging.
    /// </summary>
    [Documentation.DocumentationExcludeAttribute]
    public interface ITabFeedback
    {
        /// <summary>
        /// The return value reports whether feedback was given for this mouse action on the dragged
        /// item.
        /// </summary>
        bool ProvideTabFeedback(IDraggable idg, MouseAction action);
    }



    /// <summary>
    /// Provides the panel data used by the <see cref="TabControlAdv" /> to render tabs.
    /// </summary>
    public interface ITabPanelData
    {
        /// <summary>
        /// The tab style is given as a string and not as an enum, so the set of styles is not fixed
        /// by this interface.
        /// </summary>
        string TabStyle { get; }
        System.Windows.Forms.BorderStyle BorderStyle { get; }
        System.Windows.Forms.TabAlignment Alignment { get; }
        SizeF TabSize { get; }
        int TabGap { get; }
        bool Multiline { get; }
        bool KeepSelectedTabInFrontRow { get;  }
        TabSizeMode SizeMode { get;  }
        Color BackColor { get; }
        Color FixedSingleBorderColor { get; }

        Font Font { get; }
        Font ActiveTabFont { get; }

        Color ActiveTabColor { get; }
        Color InactiveTabColor { get; }
        System.Windows.Forms.ImageList ImageList { get; }
        /// <summary>
        /// SelectedIndex is the only settable member of the panel data. Every other rendering value
        /// is read-only through this interface.
        /// </summary>
        int SelectedIndex { get; set; }
        StringAlignment TextAlignment { get; }
        StringAlignment TextLineAlignment { get; }
        RelativeImageAlignment ImageAlignmentR { get; }
        bool RotateTextWhenVertical { get; }
        bool RotateText180WhenLeftAligned { get; }
        Point Padding { get; }
        bool HotTrack { get; }
        bool ShowToolTips { get; }
        bool UserMoveTabs  { get; }
        TabDataCollection TabsData { get;  }
        /// <summary>
        /// The visually flag lets a caller ask a narrower question than plain selectability.
        /// Implementers must answer both forms for the same index.
        /// </summary>
        bool IsTabSelectable(int tabIndex, bool visually);
        ITabData CreateNewTabData();


        /// <summary>
        /// A change of selection is announced in two steps. Subscribers get SelectedIndexChanging
        /// as an event, while the completed change is reported by calling OnSelectedIndexChanged
        /// with both the old and the new index.
        /// </summary>
        event TabPanelPropertyChangedEventHandler PropertyChanged;
        event SelectedIndexChangingEventHandler SelectedIndexChanging;
        void OnSelectedIndexChanged(int previousIndex, int curIndex);
    }


    /// <summary>
    /// Used by the <see cref="TabControlAdv" />
    /// </summary>
    public interface ITabPanelDefaultProperties
    {
        Color DefaultActiveTabColor();
        Color DefaultInactiveTabColor();
        Color DefaultTabForeColor();
        Color DefaultTabPanelBackgroundColor();
        /// <summary>
        /// These are the parameterless counterparts of the ITabDefaultProperties fonts and keep the
        /// same out flag. The same rule applies when deciding whether the returned font may be
        /// disposed.
        /// </summary>
        Font DefaultTabPanelFont(out bool yFontJustCreated);
        Font DefaultActiveTabFont(out bool yFontJustCreated);
        Font DefaultInactiveTabFont(out bool yFontJustCreated);
        Color DefaultFixedSingleBorderColor();
    }


    /// <summary>
    /// Defines the design time services of the <see cref="TabControlAdv" />.
    /// </summary>
    [Documentation.DocumentationExcludeAttribute]
    public interface ITabControlAdvDesigner
    {
        void InitTypeLoaderComponent();
        void RemoveUnserializableChildControls();
    }


    /// <summary>
    /// Receives notifications about the display state of a splash form.
    /// </summary>
    internal interface ISplashWrapperFormListener
    {
        /// <summary>
        /// The listener hears when the splash form is shown and when it closes. Both calls come
        /// from the splash wrapper form.
        /// </summary>
        void SplashFormDisplayedNotify();
        void SplashFormClosedNotify();
    }


    /// <summary>
    /// Used by <see cref="ButtonEditChildButton" /> to notify its parent control
    /// arbitrary events
    /// </summary>
    public interface IButtonEditParent 
    { 
        /// <summary>
        /// Tells the parent that size changed
        /// </summary>
        void ChildButtonSizeChanged(ButtonEditChildButton btn, Size newSize); 

        /// <summary>
        /// tells the parent that alignment type changed
        /// </summary>
        void ChildButtonAlignmentChanged(ButtonEditChildButton btn, ButtonAlignment newAlign); 
    } 





    /// <summary>
    /// resolves the <see cref="ControllerBase" /> inheritor 
    /// associated with a given command dock bar position (since user can use multiple command bar managers)
    /// </summary>
    [Documentation.DocumentationExcludeAttribute]
    public interface ICBControllerDesignerInvoke
    { 
        /// <summary>
        /// Each getter returns one dock bar for a single docking position. Several bar managers can
        /// exist, so the bars must come from this controller and not a shared one.
        /// </summary>
        CommandBarController.CommandBarsCollection GetCommandBarsList();
        CommandDockBar GetCommandDockBarL();
        CommandDockBar GetCommandDockBarT();
        CommandDockBar GetCommandDockBarR();
        CommandDockBar GetCommandDockBarB();
        void InitializeCBController();
    }





    /// <summary>
    /// defines the interface between the engine controller
    /// and the calculator button controller so that
    /// the function keys (backspace etc) are calculated
    /// </summary>
    [Documentation.DocumentationExcludeAttribute]
    public interface ICalculatorButtonParent
    {
        /// <summary>
        /// Calls the <see cref="CalculatorEngine.CalculateAction" /> to increment the calculator display.
        /// </summary>
        void ButtonAction(CalcActions action);

        /// <summary>
        /// passes through any uncaught key messages to the parent calculator 
        /// (eg Esc = cancel)
        /// </summary>
        void HandleChildKeyDown(System.Windows.Forms.KeyEventArgs e); 
    }




    /// <summary>
    /// defines the interface between the <see cref="Calculator" /> and the 
    /// <see cref="CalculatorEngine" /> so that divide by zero checks etc are performed
    /// </summary>
    [Documentation.DocumentationExcludeAttribute]
    public interface ICalculatorEngine
    { 
        /// <summary>
        /// Performs a calculation operation on the display in a <see cref="CalculatorEngine" />
        /// </summary>
        bool HandleAction(CalcActions action);
        /// <summary>
        /// GetValue and SetValue exchange a CalculatorValue rather than a double. The engine's
        /// internal value type stays the same on both sides.
        /// </summary>
        CalculatorValue GetValue(); 
        void SetValue(CalculatorValue value);
        void Reset();
        /// <summary>
        /// The number format is settable so that display and parsing can follow a chosen culture
        /// rather than the current thread's.
        /// </summary>
        System.Globalization.NumberFormatInfo NumberFormatInfoObject { get; set; }
    }





    /// <summary>
    /// This interface is used to provide a  tighter association between <see cref="DesignerComponentBase" />  and <see cref="BarManagerDesigner" />.
    /// </summary>
    [Documentation.DocumentationExcludeAttribute]
    public interface IBarManagerDesigner
    {
        void SetDirty();
        /// <summary>
        /// This has the same shape as IServiceProvider.GetService. Callers should expect null when
        /// the designer cannot supply the requested service.
        /// </summary>
        object GetService(System.Type type);

        /// <summary>
        /// Gets the current <see cref="IDesignerHost" /> for this component.
        /// </summary>
        IDesignerHost DesignerHost { get; }
        /// <summary>
        /// This is a native window handle. It is only meaningful while that window exists.
        /// </summary>
        IntPtr MdiClientWnd { get; }
    } 




    /// <summary>
    /// defines the base polymorphism for a sub-control of <see cref="ButtonEdit" /> and <see cref="CurrencyEditDesigner" />.
    /// </summary>
    [Documentation.DocumentationExcludeAttribute]
    public interface IButtonEditDesigner 
    { 
        /// <summary>
        /// If a <see cref="ButtonEdit" /> or <see cref="CurrencyEdit" /> is dropped onto a Form
        /// it gets put into the component tray definition for the Form.
        /// When the Form-Designer re-loads, the constructors for the <see cref="ButtonEdit" /> (or its
        /// child buttons like <see cref="ButtonEditChildEdit" />) are called.  These methods typically
        /// keep a reference to the parent control and therefore wish to put the
        /// parent's childControls into the group of controls to be added to the
        /// child controls.  Clearly this would create a circular reference which 
        /// the CodeDom generator doesn't like to deal with.
        /// This procedure goes by the component tray and removes any child controls.
        /// The constructors are then left to recreate them again as they had done originally
        /// in a safe and uncircular fashion.
        /// This procedure is called as part of the designer initialization and generation.  
        /// </summary>
        void RemoveUnserializableChildControls();
    } 



    /// <summary>
    /// Defines the interface between a command bar controller
    /// and the command bar's graphical implementation
    /// </summary>
    [Documentation.DocumentationExcludeAttribute]
    public interface ICommandBarDesignerInvoke
    {
        /// <summary>
        /// This triggers the procedure to ensure the child controls are of the correct size, 
        /// following programmatical changes to orientation (eg when user drags a command dock bar).
        /// </summary>
        void SetChildControlBounds();
        /// <summary>
        /// This returns the dock bar that currently hosts the command bar. The value can change
        /// when the bar is dragged to another position.
        /// </summary>
        CommandDockBar GetCommandDockBarParent();
        bool CommandBarBaseVisibility { get; set; } 

    }

    /// <summary>
    /// Defines the mouse tracker procedures necessary for the <see cref="MouseHook20" /> to forward events to the <see cref="CommandBarDesigner" />
    /// </summary>
    [Documentation.DocumentationExcludeAttribute ]
    public interface ICommandBarDesignerMouseHook 
    { 
        /// <summary>
        /// Points are passed as screen positions. An implementer has to map them into its own
        /// client area before hit-testing.
        /// </summary>
        void HandleMouseDown(MouseButtons button, Point ptscreen);
        void HandleMouseMove(MouseButtons button, Point ptscreen); 
        void HandleMouseUp(MouseButtons button, Point ptscreen);
        void HandleDoubleClick(Point ptscreen);  
        void HandleMouseLeave();
    }




    /// <summary>
    /// defines the interface to allow a <see cref="CommandBarBaseDesigner" />
    /// to access protected properties of the <see cref="CommandBarDesignerComponentBase" />
    /// </summary>
    [Documentation.DocumentationExcludeAttribute]
    public interface ICommandBarDesignerComponentInvoke
    { 
        /// <summary>
        /// The designer calls this to raise the component change notification from outside. The
        /// component's own members that do this are protected.
        /// </summary>
        void RaiseComponentChanged(); 
    }





    /// <summary>
    /// Reads and writes the data of a <see cref="CommandBar" />.
    /// </summary>
    [Documentation.DocumentationExcludeAttribute]
    public interface ICommandBarSerializer 
    { 
        /// <summary>
        /// Both methods take the bar itself and return nothing. Any data read or written travels
        /// through the bar and the serializer's own state.
        /// </summary>
        void GetCommandBarData(CommandBar cbar); 
        void SetCommandBarData(CommandBar cbar);  
    }





    /// <summary>
    /// defines the interface for communication from a <see cref="CurrencyEdit" /> to the 
    /// <see cref="CurrencyEditDesigner" />
    /// </summary>
    [Documentation.DocumentationExcludeAttribute]
    public interface ICurrencyEditDesigner
    {
        /// <summary>
        /// See <see cref="IButtonEditDesigner.RemoveUnserializableChildControls" />. This method calls this procedure and also removes any <see cref="ButtonTypes.Normal" /> types from the button collection.
        /// </summary>
        void RemoveUnserializableButtons();

        /// <summary>
        /// See <see cref="IButtonEditDesigner.RemoveUnserializableChildControls" />
        /// </summary>
        void RemoveUnserializableChildControls();   
    }


    /// <summary>
    /// Allows raising component change notifications for the <see cref="DockingManager" /> designer.
    /// </summary>
    [Documentation.DocumentationExcludeAttribute]
    public interface IDockingManagerDesignerComponentInvoke
    {
        /// <summary>
        /// This does the same for the docking manager, so its designer can report changes it made.
        /// </summary>
        void RaiseComponentChanged();
    }


    /// <summary>
    /// Defines the method for <see cref="DockingManagerDesigner" /> to receive <see cref="Hook" /> Mouse events.
    /// </summary>
    [Documentation.DocumentationExcludeAttribute]
    public interface IDockingManagerDesignerMouseHook
    {
        /// <summary>
        /// This has the same mouse members as the command bar hook. It adds floating resize and a
        /// design mode query that the hook can call before forwarding anything.
        /// </summary>
        void HandleMouseDown(MouseButtons button, Point ptscreen);
        void HandleMouseMove(MouseButtons button, Point ptscreen);
        void HandleMouseUp(MouseButtons button, Point ptscreen);
        void HandleDoubleClick(Point ptscreen);
        void HandleMouseLeave();

        void InitiateFloatingResize(Point ptscreen, int nchittest);

        /// <summary>
        /// Design mode is exposed as a method so the hook can query it without access to the
        /// component's protected DesignMode property.
        /// </summary>
        bool GetDesignMode();
    }




    /// <summary>
    /// Describes the capability of a parent GroupBar to 
    /// resolve its groups by location
    /// </summary>
    [Documentation.DocumentationExcludeAttribute]
    public interface IGroupBarDesignerInvoke
    {
        /// <summary>
        /// Returns the index of the group at the specified location.
        /// </summary>
        int GetGroupAtLocation(Point pt);
    }

    /// <summary>
    /// Describes the capability of a parent GroupView to 
    /// mouse events up from its child GroupViewSections
    /// </summary>
    [Documentation.DocumentationExcludeAttribute]
    public interface IGroupViewDesignerInvoke
    {
        /// <summary>
        /// Unlike the designer mouse hooks, this point is not named as a screen position. Caller
        /// and implementer must agree on its coordinate space.
        /// </summary>
        void HandleMouseDown(MouseButtons button, Point pt);
        void HandleMouseUp(MouseButtons button, Point pt);
    }
    #endregion 
}
