namespace CALNETEC.Windows.Forms.Tools 
{ 
   using System; 
    
   using System.Windows.Forms; 

    using CALNETEC.Windows.Forms.Design; 
   using System.ComponentModel;
   using System.ComponentModel.Design; 
   
    using CALNETEC.Documentation;

    #region enumeration simple types
    /// <summary>
    /// Specifies the border style of the autocomplete popup.
    /// </summary>
    [Serializable()]
    public enum AutoCompleteBorderTypes
    {
        /// <summary>
        /// The popup has a fixed border.
        /// </summary>
        Fixed,
        /// <summary>
        /// The popup has a sizable border.
        /// </summary>
        Sizable
    }

    /// <summary>
    /// Specifies how items are matched by the autocomplete.
    /// </summary>
    [Serializable()]
    public enum AutoCompleteMatchModes
    {
        /// <summary>
        /// Items are matched automatically.
        /// </summary>
        Automatic,
        /// <summary>
        /// Items are matched manually.
        /// </summary>
        Manual
    }

    /// <summary>
    /// Specifies the autocomplete mode.
    /// </summary>
    public enum AutoCompleteModes
    {
        /// <summary>
        /// Autocomplete is disabled.
        /// </summary>
        Disabled    = 0,
        /// <summary>
        /// Matching items are suggested.
        /// </summary>
        AutoSuggest = 1,
        /// <summary>
        /// The matching item is appended to the text.
        /// </summary>
        AutoAppend  = 2,
        /// <summary>
        /// Matching items are suggested and appended.
        /// </summary>
        Both        = 3
    }

    /// <summary>
    /// Specifies the alignment of items in a <see cref="CommandBar" />.
    /// </summary>
    [Serializable()]
    public enum ButtonAlignment 
    { 
        /// <summary>
        /// Aligns items added to the <see cref="CommandBar" /> left.
        /// </summary>
        Left, 
        /// <summary>
        /// Aligns items added to the <see cref="CommandBar" /> right.
        /// </summary>
        Right 
    }
   
    /// <summary>
    /// Specifies the type of button of a <see cref="ButtonEdit" />.
    /// </summary>
    [Serializable()]
    public enum ButtonTypes
    {
        /// <summary>
        /// Displayes an ellipsis as button image.
        /// </summary>
        Normal,
        /// <summary>
        /// Displayes a calculator image as button image.
        /// </summary>
        Calculator, 
        /// <summary>
        /// Displayes a dollar sign as button image.
        /// </summary>
        Currency,
        /// <summary>
        /// Displayes a downward arrow as button image.
        /// </summary>
        Down,
        /// <summary>
        /// Displayes an upward arrow as button image.
        /// </summary>
        Up,
        /// <summary>
        /// Displayes a left arrow as button image.
        /// </summary>
        Left,
        /// <summary>
        /// Displayes a right arrow as button image.
        /// </summary>
        Right,
        /// <summary>
        /// Displayes a "redo" arrow as button image.
        /// </summary>
        Redo,
        /// <summary>
        /// Displayes an "undo" arrow as button image.
        /// </summary>
        Undo,
        /// <summary>
        /// Displayes a checkmark as button image.
        /// </summary>
        Check,
        /// <summary>
        /// Displayes a browse button as button image.
        /// </summary>
        Browse,
        /// <summary>
        /// Displayes a leftwards arrow with line as button image.
        /// </summary>
        LeftEnd, 
        /// <summary>
        /// Displayes a rightwards arrow with line as button image.
        /// </summary>
        RightEnd
    } 




    /// <summary>
    /// Specifies the style of the calculator layout.
    /// </summary>
    [Serializable()]
    public enum CalculatorLayoutTypes 
    { 
        /// <summary>
        /// Specifies the standard windows calculator style
        /// </summary>
        WindowsStandard = 1, 
        /// <summary>
        /// Specifies a financial calculator style
        /// </summary>
        Financial = 2
    } 





    /// <summary>
    /// Specifies the border style of the <see cref="CommandBar" />.
    /// </summary>
    [Editor(typeof(EnumFlagsEditor),typeof(System.Drawing.Design.UITypeEditor))]
    [FlagsAttribute()]
    public enum CommandBarDockBorder
    {
        /// <summary>
        /// Displays no border on the docked <see cref="CommandBar" />.
        /// </summary>
        None        = 0x00,
        /// <summary>
        /// Displays a border to the top of the <see cref="CommandBar" /> in <see cref="CommandBar.DockingState" />.
        /// </summary>
        Top         = 0x01,
        /// <summary>
        /// Displays a border to the bottom of the <see cref="CommandBar" /> in <see cref="CommandBar.DockingState" />.
        /// </summary>
        Bottom      = 0x02,
        /// <summary>
        /// Displays a border to the left of the <see cref="CommandBar" /> in <see cref="CommandBar.DockingState" />.
        /// </summary>
        Left        = 0x04,
        /// <summary>
        /// Displays a border to the right of the <see cref="CommandBar" /> in <see cref="CommandBar.DockingState" />.
        /// </summary>
        Right       = 0x08
    }



    /// <summary>
    /// Specifies the dockstyle of the <see cref="CommandBar" />.
    /// </summary>
    public enum CommandBarDockState
    {
        /// <summary>
        /// The <see cref="CommandBar" /> has no docking state.
        /// </summary>
        None        = 0x00,
        /// <summary>
        /// The <see cref="CommandBar" /> is docked at the top of the screen or parent window.
        /// </summary>
        Top         = 0x01,
        /// <summary>
        /// The <see cref="CommandBar" /> is docked at the bottom of the screen or parent window.
        /// </summary>
        Bottom      = 0x02,
        /// <summary>
        /// The <see cref="CommandBar" /> is docked at the left of the screen or parent window.
        /// </summary>
        Left        = 0x04,
        /// <summary>
        /// The <see cref="CommandBar" /> is docked at the right of the screen or parent window.
        /// </summary>
        Right       = 0x08,
        /// <summary>
        /// The <see cref="CommandBar" /> is floating.
        /// </summary>
        Float       = 0x20,
    }



    /// <summary>
    /// Specifies the resizing style of the <see cref="CommandBar" />.
    /// </summary>
    [FlagsAttribute()]
    public enum CommandBarResizeType
    {
        /// <summary>
        /// The <see cref="CommandBar" /> cannot be resized.
        /// </summary>
        None        = 0x00,
        /// <summary>
        /// The <see cref="CommandBar" /> can be resized at the top.
        /// </summary>
        Top         = 0x01,
        /// <summary>
        /// The <see cref="CommandBar" /> can be resized at the bottom.
        /// </summary>
        Bottom      = 0x02,
        /// <summary>
        /// The <see cref="CommandBar" /> can be resized at the left.
        /// </summary>
        Left        = 0x04,
        /// <summary>
        /// The <see cref="CommandBar" /> can be resized at the right.
        /// </summary>
        Right       = 0x08
    }
    #endregion 

    #region event delegates
    /// <summary>
    /// Represents the method that handles the autocomplete add item event.
    /// </summary>
    public delegate void AutoCompleteAddItemCancelEventHandler(object sender, AutoCompleteAddItemCancelEventArgs args);



    /// <summary>
    /// Represents the method that handles the autocomplete customize event.
    /// </summary>
    public delegate void AutoCompleteCustomizeEventHandler(object sender, AutoCompleteCustomizeEventArgs args);



    /// <summary>
    /// Represents the method that handles the autocomplete error event.
    /// </summary>
    public delegate void AutoCompleteErrorEventHandler(object sender, AutoCompleteErrorArgs args);



    /// <summary>
    /// Represents the method that handles autocomplete item events.
    /// </summary>
    public delegate void AutoCompleteItemEventHandler(object sender, AutoCompleteItemEventArgs args);



    /// <summary>
    /// Represents the method that handles the autocomplete match item event.
    /// </summary>
    public delegate void AutoCompleteMatchItemEventHandler(object sender, AutoCompleteMatchItemEventArgs args);



    /// <summary>
    /// Represents the method that handles the autocomplete pre match item event.
    /// </summary>
    public delegate void AutoCompletePreMatchItemEventHandler(object sender, AutoCompletePreMatchItemEventArgs args);



    /// <summary>
    /// Represents the method that handles the autocomplete target changing event.
    /// </summary>
    public delegate void AutoCompleteTargetChangingEventHandler(object sender, AutoCompleteTargetChangingEventArgs args);



    /// <summary>
    /// Represents the method that handles auto hide animation events.
    /// </summary>
    public delegate void AutoHideAnimationEventHandler(object sender, AutoHideAnimationEventArgs arg);



    /// <summary>
    /// Represents the method that handles the before sort event.
    /// </summary>
    public delegate void BeforeSortEventHandler(object ySender, BeforeSortEventArgs yArgs);



    /// <summary>
    /// Represents the method that handles the <see cref="ButtonEditBase.ButtonClicked" /> event.
    /// </summary>
    public delegate void ButtonClickedEventHandler(Object sender, ButtonClickedEventArgs args);



    /// <summary>
    /// Handles the <see cref="Calculator.ButtonClicked" /> event.
    /// </summary>
    public delegate void CalculatorButtonEventHandler(object sender, CalculatorButtonEventArgs arg);



    /// <summary>
    /// Represents the method that handles the <see cref="Calculator.CalculatorLayoutTypeChanged" /> event.
    /// </summary>
    public delegate void CalculatorLayoutTypeChangedEventHandler(object sender, CalculatorLayoutTypeChangedEventArgs arg);




    /// <summary>
    /// Represents the method that handles the <see cref="Calculator.StyleChanged" /> event.
    /// </summary>
    public delegate void CalculatorStyleChangedEventHandler(Object sender, CalculatorStyleChangedEventArgs args);





    /// <summary>
    /// Represents the method that handles the <see cref="CalculatorEngine.ValueCalulcated" /> event.
    /// </summary>
    public delegate void CalculatorValueCalculatedEventHandler(
        object sender, 
        CalculatorValueCalculatedEventArgs arg);





    /// <summary>
    /// Handles the <see cref="CommandBarController.StateChanging" /> event.
    /// </summary>
    public delegate void CommandBarStateChangingEventHandler(object obj, CommandBarStateChangingEventArgs arg);





    /// <summary>
    /// Handles the <see cref="CommandBarManager.CommandBarWrapping" /> event.
    /// </summary>
    public delegate void CommandBarWrappingEventHandler(object obj, CommandBarWrappingEventArgs arg);




    /// <summary>
    /// Handles the query for date cell information.
    /// </summary>
    public delegate void DateCellQueryInfoEventHandler(object sender, DateCellQueryInfoEventArgs e);




    /// <summary>
    /// Handles the <see cref="DockingManager.ActivationChanged" /> event.
    /// </summary>
    public delegate void DockActivationChangedEventHandler(object sender, DockActivationChangedEventArgs arg);




    /// <summary>
    /// Handles the <see cref="DockingManager.AllowDrop" /> event.
    /// </summary>
    public delegate void DockAllowEventHandler(object sender, DockAllowEventArgs arg);




    /// <summary>
    /// Handles the context menu events raised by the <see cref="DockingManager" />.
    /// </summary>
    public delegate void DockContextMenuEventHandler(object sender, DockContextMenuEventArgs arg);





    /// <summary>
    /// Handles the <see cref="DockingManager.VisibilityChanged" /> event.
    /// </summary>
    public delegate void DockVisibilityChangedEventHandler(object sender, DockVisibilityChangedEventArgs arg);




    /// <summary>
    /// Handles events between the Controllers (<see cref="ControllerBase" /> derived) and the their <see cref="StateInformation" /> based clients.
    /// </summary>
    [Documentation.DocumentationExcludeAttribute] public delegate void ControllerChangedEH(object obj, ControllerChangedEventArgs arg);






    /// <summary>
    /// Handles the <see cref="DockingManager.StateChanged" /> event.
    /// </summary>
    public delegate void DockStateChangeEventHandler(object sender, DockStateChangeEventArgs arg);





    /// <summary>
    /// Handles the <see cref="DockingManager.UnavailableStateRequested" /> event.
    /// </summary>
    public delegate void DockStateUnavailableEventHandler(object sender, DockStateUnavailableEventArgs arg);


  
    /// <summary>
    /// Handles the <see cref="Tools.Draggable.AllowDrag" /> event.
    /// </summary>
    public delegate void DragAllowEventHandler(object sender, DragAllowEventArgs arg);




    /// <summary>
    /// Handles the <see cref="TabControlAdv.DrawItem" /> event.
    /// </summary>
    public delegate void DrawTabEventHandler(object sender, DrawTabEventArgs drawItemInfo);



    /// <summary>
    /// Handles the <see cref="GroupBar.DrawItem" /> event.
    /// </summary>
    public delegate bool DrawItemCallback(DrawTabEventArgs eventArgs);
    #endregion 

    #region enumeration options for specific methods etc

    /// <summary>
    /// Specifies the type of data that this state control deals with.
    /// </summary>
    public enum FieldType
    {
        /// <summary>
        /// The DATA is day
        /// </summary>
        Day, 
        /// <summary>
        /// The DATA is hour
        /// </summary>
        Hour, 
        /// <summary>
        /// The DATA is minute
        /// </summary>
        Minute, 
        /// <summary>
        /// The DATA is month
        /// </summary>
        Month, 
        /// <summary>
        /// The DATA is seconds
        /// </summary>
        Seconds, 
        /// <summary>
        /// The DATA is AM/PM suffix
        /// </summary>
        AMPM, 
        /// <summary>
        /// The DATA is year
        /// </summary>
        Year, 
        /// <summary>
        /// This control does not hold a datetime DATA; it is a static STRING control
        /// </summary>
        String
    }

    /// <summary>
    /// Specifies the display style of the Seconds <see cref="FieldType" />.
    /// </summary>
    public enum DateTimeStringFormat 
    { 
        /// <summary>
        /// this is the only option at this stage.
        /// </summary>
        Default
    }


    /// <summary>
    /// Specifies the format of the AM/PM field in DateTimePickerAdv control.
    /// </summary>
    public enum AMPMFormat
    {
        /// <summary>
        /// AM/PM is displayed as one letter.
        /// </summary>
        OneLetter = 1,

        /// <summary>
        /// AM/PM is displayed as two letters.
        /// </summary>
        TwoLetter = 2
    }


    /// <summary>
    /// Specifies the format of the day field in DateTimePickerAdv control.
    /// </summary>
    public enum DayFormat
    {
        /// <summary>
        /// Day is displayed as number.
        /// </summary>
        OneOrTwoDigit = 1,  // don't change values once distributed!!! it will break legacy code

        /// <summary>
        /// Day is displayed as number.
        /// </summary>
        TwoDigit = 2,       // don't change values once distributed!!! it will break legacy code

        /// <summary>
        /// Day is displayed as three letter abbreviated string.
        /// </summary>
        AbbreviatedName = 3,// don't change values once distributed!!! it will break legacy code

        /// <summary>
        /// Day is displayed as full name.
        /// </summary>
        FullName = 4        // don't change values once distributed!!! it will break legacy code
    }
    
    
    
    
    /// <summary>
    /// Specifies the format of the hour field in DateTimePickerAdv control.
    /// </summary>
    public enum HourFormat
    {
        /// <summary>
        /// Time is in 12 hour format, field width 1 char.
        /// </summary>
        OneOrTwoDigit12         = 1,    // don't change values once distributed!!! it will break legacy code
        /// <summary>
        /// Time is in 12 hour format, field width 2 char.
        /// </summary>
        TwoDigit12              = 2,    // don't change values once distributed!!! it will break legacy code
        /// <summary>
        /// Time is in 24 hour format, field width 1 char.
        /// </summary>
        OneOrTwoDigit24         = 11,   // don't change values once distributed!!! it will break legacy code
        /// <summary>
        /// Time is in 24 hour format, field width 2 char.
        /// </summary>
        TwoDigit24              = 12    // don't change values once distributed!!! it will break legacy code
    }


    /// <summary>
    /// Specifies the location of a calculator popup.
    /// </summary>
    public enum CalculatorPopupAlignment  
    { 
        /// <summary>
        /// Display the calculator popup on the left of the parent control.
        /// </summary>
        Left, 
        /// <summary>
        /// Display the calculator popup on the right of the parent control.
        /// </summary>
        Right 
    }


    /// <summary>
    /// Specifies the close type of the popup when it is closing.
    /// </summary>
    public enum CalculatorCloseType 
    { 
        /// <summary>
        /// User selected OK
        /// </summary>
        Done, 
        /// <summary>
        /// User selected Cancel
        /// </summary>
        Canceled, 
        /// <summary>
        /// The prompt has deactivated without the user pressing either OK or Cancel
        /// </summary>
        Deactivated 
    }



    /// <summary>
    /// Specifies the style of check box background
    /// </summary>
    public enum CheckBoxAdvBackStyle
    {
        /// <summary>
        /// The "Default" option simply uses the BackColor
        /// </summary>
        Default             = 0x00,
        /// <summary>
        /// The "HorizontalGradient" option uses the BackColor to draw a horizontal linear gradient
        /// through to the Backcolor at 40% opacity (so adjusts with current BackColor).  Gradient
        /// is white near the checkbox grading to horizontal from centre.
        /// </summary>
        HorizontalGradient  = 0x01,
        /// <summary>
        /// The "VerticalgGradient" option uses the BackColor to draw a vertical linear gradient
        /// through to the Backcolor at 40% opacity (so adjusts with current BackColor).  Gradient
        /// is white near the checkbox grading to vertical from centre.
        /// </summary>
        VerticalGradient    = 0x02,
    }




    /// <summary>
    /// Specifies the directions in which a drag operation can take place.
    /// </summary>
    [Documentation.DocumentationExcludeAttribute]
    public enum DragAxis
    {
        /// <summary>
        /// User cannot drag in a defined direction.
        /// </summary>
        None    = 0x00,
        /// <summary>
        /// User can drag in x axis.
        /// </summary>
        X       = 0x01,
        /// <summary>
        /// User can drag in y axis.
        /// </summary>
        Y       = 0x02,
        /// <summary>
        /// User can drag in either x or y axis.
        /// </summary>
        XY      = 0x03,
    }
    #endregion 

    #region enumeration options for CALNETEC Tabs package

    /// <summary>
    /// Specifies preferences for docking operations.
    /// </summary>
    [Documentation.DocumentationExcludeAttribute]
    public enum DockPreference
    {
        /// <summary>
        /// Dock in the expected manner (from the user point of view)
        /// </summary>
        All = 0,
        /// <summary>
        /// Dock preference towards left/right for the target tabed panel
        /// </summary>
        Horizontal = 1,
        /// <summary>
        /// Dock preference towards top/bottom for the target tabed panel
        /// </summary>
        Vertical = 2,
        /// <summary>
        /// Docking tab : this is a valid case to result in the dock
        /// </summary>
        Tabbed = 3,
        /// <summary>
        /// Do not user resulting dock preference
        /// </summary>
        None = 4
    }

    /// <summary>
    /// Define the direction in which a dragging operation is permitted to result in a dock event
    /// </summary>
	public enum DockingStyle
	{
		/// <summary>
		/// set docking style to "left" : same as for Tabs.
		/// </summary>
		Left, 
		/// <summary>
		/// set docking style to "right" : same as for Tabs.
		/// </summary>
		Right, 
		/// <summary>
		/// set docking style to "top" : same as for Tabs.
		/// </summary>
		Top, 
		/// <summary>
		/// set docking style to "bottom" : same as for Tabs.
		/// </summary>
		Bottom,
		/// <summary>
		/// set docking style to "tabbed" : switch preference to be used for Tab dragging.
		/// </summary>
		Tabbed,
		/// <summary>
		/// set docking style to "Fill" : backward compatibility; redundant (same as "Tabbed") for Tabs.
		/// </summary>
		Fill
	}
  
    /// <summary>
    /// Specifies the border mode for a Tab panel
    /// </summary>
    public enum BorderMode 
    { 
        /// <summary>
        /// Fixed3D look and feel
        /// </summary>
        ThreeDimensional, 
        /// <summary>
        /// attempt3 flat style 
        /// </summary>
        Flat 
    }
    #endregion






}
