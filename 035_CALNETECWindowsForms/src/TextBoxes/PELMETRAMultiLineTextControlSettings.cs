/*
 * Holds the designer-editable configuration for a multiline text control and its inner text box,
 * and moves that configuration between objects. Correction settings (line and column limits,
 * blank-line and whitespace rules) sit inside the control settings. Import copies values in from
 * another source. ApplyTo pushes them onto a live control or text box: the correction settings go
 * first, and a notification hook on the control runs after its values are set. The remaining
 * classes are event arguments for validation results, auto-correct changes, text values and the
 * moment before the editor form is shown.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.TextBoxes {
  /// <summary>
  /// Settings for the correction(enforcement) of multiline text
  /// </summary>
  [Serializable()]
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public class PELMETRAMultiLineTextCorrectionSettings {

    #region Interne Variable

    /// <summary>
    /// These fields back the public properties one to one. Import and both ApplyTo overloads read
    /// and write them directly, so a field added here is only carried along if it is added to all
    /// three methods as well.
    /// </summary>
    private PELMETRAMultiLineTextCorrectionMode _correctionMode;       //userboundchangeable
    private int _limitMaxLines;                           //userboundchangeable
    private int _limitMaxColumns;                         //userboundchangeable
    private bool _noBlankLines;                             //userboundchangeable
    private bool _noLeadingBlanks;                          //userboundchangeable
    private bool _noTrailingBlanks;                         //userboundchangeable
    private bool _showLimitMaxColumns;                      //userboundchangeable

    #endregion

    #region Public Methods


    /// <summary>
    /// Builds the long, readable summary of the active restrictions. A rule is appended only when
    /// it is active: a limit above zero or a flag set to true. CorrectionMode and
    /// ShowLimitMaxColumns never appear in it. When nothing is active, the result stays the empty
    /// string it starts as.
    /// </summary>
    public string GetFormatted() {
      string tResult = "";
      // Zero or a negative value is skipped here, matching the "0 = unlimited" meaning given in
      // the LimitMaxLines description.
      if (LimitMaxLines > 0) {
        tResult = tResult.PELMETRAAppendFormat(string.Format("Max.Zeilen(xZ): {0}", LimitMaxLines));
      }
      if (LimitMaxColumns > 0) {
        tResult = tResult.PELMETRAAppendFormat(string.Format("Max.Spalten(xS): {0}", LimitMaxColumns));
      }
      if (NoBlankLines) {
        tResult = tResult.PELMETRAAppendFormat(string.Format("Keine Leerzeilen(!LZ)"));
      }
      if (NoLeadingBlanks) {
        tResult = tResult.PELMETRAAppendFormat(string.Format("Keine führenden Leerzeichen(!FL)"));
      }
      if (NoTrailingBlanks) {
        tResult = tResult.PELMETRAAppendFormat(string.Format("Keine abschließenden Leerzeichen(!AL)"));
      }
      return tResult;
    }

    /// <summary>
    /// Checks the same conditions in the same order as GetFormatted and uses the codes shown in
    /// parentheses there, so the two outputs match item for item. A new rule needs an entry in both
    /// methods.
    /// </summary>
    public string GetFormattedShort() {
      string tResult = "";
      if (LimitMaxLines > 0) {
        tResult = tResult.PELMETRAAppendFormat(string.Format("xZ:{0}", LimitMaxLines));
      }
      if (LimitMaxColumns > 0) {
        tResult = tResult.PELMETRAAppendFormat(string.Format("xS:{0}", LimitMaxColumns));
      }
      if (NoBlankLines) {
        tResult = tResult.PELMETRAAppendFormat(string.Format("!LZ"));
      }
      if (NoLeadingBlanks) {
        tResult = tResult.PELMETRAAppendFormat(string.Format("!FL"));
      }
      if (NoTrailingBlanks) {
        tResult = tResult.PELMETRAAppendFormat(string.Format("!AL"));
      }
      return tResult;
    }


    /// <summary>
    /// Uebernimmt die Einstellungen aus yOther
    /// </summary>
    /// <param name="yOther"></param>
    public void Import(PELMETRAMultiLineTextCorrectionSettings yOther) {
      // Copies the fields directly rather than through the properties, so no setter logic runs. A
      // null yOther throws on its first field access.
      _correctionMode = yOther._correctionMode;
      _limitMaxLines = yOther._limitMaxLines;
      _limitMaxColumns = yOther._limitMaxColumns;
      _noBlankLines = yOther._noBlankLines;
      _noLeadingBlanks = yOther._noLeadingBlanks;
      _noTrailingBlanks = yOther._noTrailingBlanks;
      _showLimitMaxColumns = yOther._showLimitMaxColumns;
    }

    /// <summary>
    /// Writes each value into the target's MTXCorrectionSettings through its properties. Unlike the
    /// control overload, this raises no notification afterwards.
    /// </summary>
    public void ApplyTo(IE2KMultiLineTextBox yMTB) {
      yMTB.MTXCorrectionSettings.CorrectionMode = _correctionMode;
      yMTB.MTXCorrectionSettings.LimitMaxLines = _limitMaxLines;
      yMTB.MTXCorrectionSettings.LimitMaxColumns = _limitMaxColumns;
      yMTB.MTXCorrectionSettings.NoBlankLines = _noBlankLines;
      yMTB.MTXCorrectionSettings.NoLeadingBlanks = _noLeadingBlanks;
      yMTB.MTXCorrectionSettings.NoTrailingBlanks = _noTrailingBlanks;
      yMTB.MTXCorrectionSettings.ShowLimitMaxColumns = _showLimitMaxColumns;
    }

    /// <summary>
    /// Updates the inner text box (MTX) first, then the control's own correction settings. The
    /// notification is called last, so by the time it runs both objects already hold the new
    /// values; moving that call earlier would let it see stale values.
    /// </summary>
    public void ApplyTo(PELMETRAMultiLineTextControl yMTX) {
      ApplyTo(yMTX.MTX);
      yMTX.MTXCorrectionSettings.CorrectionMode = _correctionMode;
      yMTX.MTXCorrectionSettings.LimitMaxLines = _limitMaxLines;
      yMTX.MTXCorrectionSettings.LimitMaxColumns = _limitMaxColumns;
      yMTX.MTXCorrectionSettings.NoBlankLines = _noBlankLines;
      yMTX.MTXCorrectionSettings.NoLeadingBlanks = _noLeadingBlanks;
      yMTX.MTXCorrectionSettings.NoTrailingBlanks = _noTrailingBlanks;
      yMTX.MTXCorrectionSettings.ShowLimitMaxColumns = _showLimitMaxColumns;
      yMTX.OnPELMETRAAfterMTXCorrechtionSettingsApplied();
    }


    #endregion

    #region Public Properties

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(PELMETRAMultiLineTextCorrectionMode.None)]
    public PELMETRAMultiLineTextCorrectionMode CorrectionMode {
      get { return _correctionMode; }
      set { _correctionMode = value; }
    }

    [DefaultValue(0)]
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Description("Maximale Anzahl Zeilen(Default=0 unbegrenzt)")]
    public int LimitMaxLines {
      get { return _limitMaxLines; }
      set { _limitMaxLines = value; }
    }

    [DefaultValue(0)]
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Description("Maximale Anzahl Zeichen/Zeile(Default=0 unbegrenzt)")]
    public int LimitMaxColumns {
      get { return _limitMaxColumns; }
      set { _limitMaxColumns = value; }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(false)]
    public bool NoBlankLines {
      get { return _noBlankLines; }
      set { _noBlankLines = value; }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(false)]
    public bool NoLeadingBlanks {
      get { return _noLeadingBlanks; }
      set { _noLeadingBlanks = value; }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(false)]
    public bool NoTrailingBlanks {
      get { return _noTrailingBlanks; }
      set { _noTrailingBlanks = value; }
    }

    /// <summary>
    /// Derived on each read and never stored, so Import and ApplyTo have nothing to copy for it.
    /// For example, NoBlankLines and NoTrailingBlanks set with NoLeadingBlanks clear gives
    /// RemoveEmptyLines | TrimEnd; with all three clear the result is None.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public SplitToLinesOptions LimitTextSplitOptions {
      get {
        SplitToLinesOptions tSplitOptions = SplitToLinesOptions.None;
        if (NoBlankLines) tSplitOptions |= SplitToLinesOptions.RemoveEmptyLines;
        if (NoLeadingBlanks) tSplitOptions |= SplitToLinesOptions.TrimStart;
        if (NoTrailingBlanks) tSplitOptions |= SplitToLinesOptions.TrimEnd;
        return tSplitOptions;
      }
    }

    /// <summary>
    /// Carried by Import and both ApplyTo overloads, but left out of both summary strings.
    /// </summary>
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(false)]
    public bool ShowLimitMaxColumns {
      get { return _showLimitMaxColumns; }
      set { _showLimitMaxColumns = value; }
    }

    #endregion

  }

  /// <summary>
  /// Initial used settings for the PELMETRAMultiLineTextControl
  /// </summary>
  [Serializable()]
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public class PELMETRAMultiLineTextControlSettings : IE2KMultiLineTextControl, IE2KMultiLineTextBox {

    #region Interne Variable

    /// <summary>
    /// For most properties the DefaultValue attribute below repeats the value set here. Changing
    /// one without the other makes the designer treat the new initial value as a non-default and
    /// write it out.
    /// </summary>
    private PELMETRAMultiLineTextToolbarVisibility _toolBarVisible = PELMETRAMultiLineTextToolbarVisibility.AutoHide;
    private PELMETRAMultiLineTextToolBarItems _toolBarItemsVisible = PELMETRAMultiLineTextToolBarItems.Standard;
    private ScrollBars _scrollBars = System.Windows.Forms.ScrollBars.Vertical;
    private bool _wordWrap = true;
    private int _maxLength = 32767;
    private string _promptText = "";
    private bool _showStatusStrip;
    private bool _showVerticalRuler;
    private bool _showHorizontalRuler;
    private PELMETRAMultiLineFonts _textFont;
    private int _textFontSize = 8;
    private bool _acceptsTab = true;
    private bool _acceptsReturn = true;
    private bool _selectOnEnter;
    private bool _usePrivatePELMETRAContextMenuEditText;
    private bool _attachToEditContextMenu = true;
    private PELMETRATextBoxContextMenuStyle _usePrivatePELMETRAContextMenuTextStyle;
    private bool _useTextDragDropHandling = true;
    private bool _useDocumentTagContextProvider;
    /// <summary>
    /// Color.Empty is the starting value for both read-only colors. These two properties use the
    /// ShouldSerialize/Reset method pair further down instead of a DefaultValue attribute.
    /// </summary>
    private Color _readOnlyForeColor = Color.Empty;
    private Color _readOnlyBackColor = Color.Empty;

    /// <summary>
    /// Created together with the instance and exposed without a setter, so MTXCorrectionSettings is
    /// not null unless deserialization leaves it so. Import fills this existing object instead of
    /// replacing it.
    /// </summary>
    private PELMETRAMultiLineTextCorrectionSettings _correctionSettings = new PELMETRAMultiLineTextCorrectionSettings();

    #endregion

    #region Public Properties

    /// <summary>
    /// Hidden from the designer. Callers change correction values through the returned object's own
    /// properties.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PELMETRAMultiLineTextCorrectionSettings MTXCorrectionSettings {
      get { return _correctionSettings; }
    }

    [DefaultValue(PELMETRAMultiLineTextToolbarVisibility.AutoHide)]
    public PELMETRAMultiLineTextToolbarVisibility ToolBarVisible {
      get { return _toolBarVisible; }
      set { _toolBarVisible = value; }
    }

    [DefaultValue(PELMETRAMultiLineTextToolBarItems.Standard)]
    [Editor(typeof(CALNETEC.Windows.Forms.UIEditors.PELMETRAFlagEnumUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public PELMETRAMultiLineTextToolBarItems ToolBarItemsVisible {
      get { return _toolBarItemsVisible; }
      set { _toolBarItemsVisible = value; }
    }

    [DefaultValue(false)]
    public bool ShowStatusStrip {
      get { return _showStatusStrip; }
      set { _showStatusStrip = value; }
    }

    [DefaultValue(false)]
    public bool ShowVerticalRuler {
      get { return _showVerticalRuler; }
      set { _showVerticalRuler = value; }
    }

    [DefaultValue(false)]
    public bool ShowHorizontalRuler {
      get { return _showHorizontalRuler; }
      set { _showHorizontalRuler = value; }
    }

    [DefaultValue("")]
    public string PromptText {
      get { return _promptText; }
      set { _promptText = value; }
    }

    [DefaultValue(PELMETRAMultiLineFonts.Tahoma)]
    public PELMETRAMultiLineFonts TextFont {
      get { return _textFont; }
      set { _textFont = value; }
    }

    [DefaultValue(8)]
    public int TextFontSize {
      // CheckMinMaxFontSize runs on both get and set, so a value stored without the setter, such
      // as the initializer or one restored by serialization, is still checked when read.
      get { return PELMETRAFontHeightInfo.CheckMinMaxFontSize(_textFontSize); }
      set { _textFontSize = PELMETRAFontHeightInfo.CheckMinMaxFontSize(value); }
    }

    [DefaultValue(32767)]
    public int MaxLength {
      get { return _maxLength; }
      set { _maxLength = value; }
    }

    [DefaultValue(false)]
    public bool SelectOnEnter {
      get { return _selectOnEnter; }
      set { _selectOnEnter = value; }
    }

    [DefaultValue(true)]
    public bool AcceptsTab {
      get { return _acceptsTab; }
      set { _acceptsTab = value; }
    }

    [DefaultValue(true)]
    public bool AcceptsReturn {
      get { return _acceptsReturn; }
      set { _acceptsReturn = value; }
    }

    [DefaultValue(ScrollBars.Vertical)]
    public ScrollBars ScrollBars {
      get { return _scrollBars; }
      set { _scrollBars = value; }
    }

    [DefaultValue(true)]
    public bool WordWrap {
      get { return _wordWrap; }
      set { _wordWrap = value; }
    }

    [DefaultValue(true)]
    public bool AttachToEditContextMenu {
      get { return _attachToEditContextMenu; }
      set { _attachToEditContextMenu = value; }
    }

    [DefaultValue(false)]
    public bool UsePrivatePELMETRAContextMenuEditText {
      get { return _usePrivatePELMETRAContextMenuEditText; }
      set { _usePrivatePELMETRAContextMenuEditText = value; }
    }

    [DefaultValue(PELMETRATextBoxContextMenuStyle.Edit)]
    public PELMETRATextBoxContextMenuStyle UsePrivatePELMETRAContextMenuTextStyle {
      get { return _usePrivatePELMETRAContextMenuTextStyle; }
      set { _usePrivatePELMETRAContextMenuTextStyle = value; }
    }

    [DefaultValue(true)]
    public bool UseTextDragDropHandling {
      get { return _useTextDragDropHandling; }
      set { _useTextDragDropHandling = value; }
    }

    [DefaultValue(false)]
    public bool UseDocumentTagContextProvider {
      get { return _useDocumentTagContextProvider; }
      set { _useDocumentTagContextProvider = value; }
    }

    public Color ReadOnlyForeColor {
      get { return _readOnlyForeColor; }
      set { _readOnlyForeColor = value; }
    }

    /// <summary>
    /// The designer finds ShouldSerialize and Reset methods by their naming pattern even though
    /// they are private. The color is persisted only when it differs from the default returned by
    /// GetDefaultReadOnlyForeColor.
    /// </summary>
    private bool ShouldSerializeReadOnlyForeColor() {
      return !(ReadOnlyForeColor == GetDefaultReadOnlyForeColor());
    }

    private void ResetReadOnlyForeColor() {
      ReadOnlyForeColor = GetDefaultReadOnlyForeColor();
    }

    public Color ReadOnlyBackColor {
      get { return _readOnlyBackColor; }
      set { _readOnlyBackColor = value; }
    }

    /// <summary>
    /// Same pattern as the fore color: the back color is persisted only when it differs from
    /// GetDefaultReadOnlyBackColor, and Reset restores that default.
    /// </summary>
    private bool ShouldSerializeReadOnlyBackColor() {
      return !(ReadOnlyBackColor == GetDefaultReadOnlyBackColor());
    }

    private void ResetReadOnlyBackColor() {
      ReadOnlyBackColor = GetDefaultReadOnlyBackColor();
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Both defaults are Color.Empty, so a read-only color counts as changed, and is serialized, as
    /// soon as any real color is assigned.
    /// </summary>
    protected Color GetDefaultReadOnlyForeColor() {
      return Color.Empty;
    }

    protected Color GetDefaultReadOnlyBackColor() {
      return Color.Empty;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Uebernimmt die Einstellungen aus der EditorFormSettings
    /// </summary>
    /// <param name="yOther"></param>
    public void Import(IE2KMultiLineTextControl yOther) {
      // Correction settings are copied first through their own Import. The plain properties below
      // go through their setters. ScrollBars and the two read-only colors are not copied and keep
      // their current values.
      MTXCorrectionSettings.Import(yOther.MTXCorrectionSettings);

      ToolBarVisible = yOther.ToolBarVisible;
      ToolBarItemsVisible = yOther.ToolBarItemsVisible;
      AcceptsTab = yOther.AcceptsTab;
      AcceptsReturn = yOther.AcceptsReturn;
      PromptText = yOther.PromptText;
      SelectOnEnter = yOther.SelectOnEnter;
      TextFont = yOther.TextFont;
      // Going through the setter sends the imported size through CheckMinMaxFontSize.
      TextFontSize = yOther.TextFontSize;
      WordWrap = yOther.WordWrap;
      ShowStatusStrip = yOther.ShowStatusStrip;
      ShowVerticalRuler = yOther.ShowVerticalRuler;
      ShowHorizontalRuler = yOther.ShowHorizontalRuler;
      MaxLength = yOther.MaxLength;
      AttachToEditContextMenu = yOther.AttachToEditContextMenu;
      UsePrivatePELMETRAContextMenuEditText = yOther.UsePrivatePELMETRAContextMenuEditText;
      UsePrivatePELMETRAContextMenuTextStyle = yOther.UsePrivatePELMETRAContextMenuTextStyle;
      UseTextDragDropHandling = yOther.UseTextDragDropHandling;
      UseDocumentTagContextProvider = yOther.UseDocumentTagContextProvider;
    }

    /// <summary>
    /// MTXCorrectionSettings.ApplyTo runs first and calls the control's correction notification
    /// before any of the properties below are set. ScrollBars and the read-only colors are not
    /// pushed to the control.
    /// </summary>
    public void ApplyTo(PELMETRAMultiLineTextControl yMTX) {
      MTXCorrectionSettings.ApplyTo(yMTX);

      yMTX.ToolBarVisible = ToolBarVisible;
      yMTX.ToolBarItemsVisible = ToolBarItemsVisible;
      yMTX.AcceptsTab = AcceptsTab;
      yMTX.AcceptsReturn = AcceptsReturn;
      yMTX.PromptText = PromptText;
      yMTX.SelectOnEnter = SelectOnEnter;
      // Font and size are passed in one call rather than as two separate property assignments.
      yMTX.SetTextFontAndSize(TextFont, TextFontSize);
      yMTX.WordWrap = WordWrap;
      yMTX.ShowStatusStrip = ShowStatusStrip;
      yMTX.ShowVerticalRuler = ShowVerticalRuler;
      yMTX.ShowHorizontalRuler = ShowHorizontalRuler;
      yMTX.MaxLength = MaxLength;
      yMTX.AttachToEditContextMenu = AttachToEditContextMenu;
      yMTX.UseTextDragDropHandling = UseTextDragDropHandling;
      yMTX.UseDocumentTagContextProvider = UseDocumentTagContextProvider;
      yMTX.UsePrivatePELMETRAContextMenuEditText = UsePrivatePELMETRAContextMenuEditText;
      yMTX.UsePrivatePELMETRAContextMenuTextStyle = UsePrivatePELMETRAContextMenuTextStyle;
      // Called after every property above is assigned, so the handler sees the complete new state.
      yMTX.OnPELMETRAAfterMTXControlSettingsApplied();
    }

    /// <summary>
    /// Pushes only the subset that applies to a bare text box. Toolbar, font, status strip, rulers
    /// and the document tag provider are left out, and no notification follows.
    /// </summary>
    public void ApplyTo(PELMETRAMultiLineTextBox yMTB) {
      MTXCorrectionSettings.ApplyTo(yMTB);

      yMTB.AcceptsTab = AcceptsTab;
      yMTB.AcceptsReturn = AcceptsReturn;
      yMTB.PromptText = PromptText;
      yMTB.SelectOnEnter = SelectOnEnter;
      yMTB.WordWrap = WordWrap;
      yMTB.MaxLength = MaxLength;
      yMTB.AttachToEditContextMenu = AttachToEditContextMenu;
      yMTB.UsePrivatePELMETRAContextMenuEditText = UsePrivatePELMETRAContextMenuEditText;
      yMTB.UsePrivatePELMETRAContextMenuTextStyle = UsePrivatePELMETRAContextMenuTextStyle;
      yMTB.UseTextDragDropHandling = UseTextDragDropHandling;
    }
    #endregion

  }

  /// <summary>
  /// Inherits Cancel from CancelEventArgs, so a handler can veto the operation that raised the
  /// event.
  /// </summary>
  public class PELMETRAMultiLineTextValidationEventArgs : CancelEventArgs {

    #region Interne Variable

    private PELMETRAMultiLineTextErrors _errors;
    /// <summary>
    /// The listener created here is replaced by the constructor argument, since the only
    /// constructor assigns _listener.
    /// </summary>
    private CALNETEC.Common.Exceptions.CheckErrorListener _listener = new CALNETEC.Common.Exceptions.CheckErrorListener();

    #endregion

    #region Public Constructors

    public PELMETRAMultiLineTextValidationEventArgs(PELMETRAMultiLineTextErrors yErrors, CALNETEC.Common.Exceptions.CheckErrorListener yListener) {
      _errors = yErrors;
      _listener = yListener;
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// True when the listener counts zero errors, whatever flags Errors holds. A null listener
    /// makes this throw.
    /// </summary>
    public bool OK {
      get { return _listener.CountErrors == 0; }
    }

    public CALNETEC.Common.Exceptions.CheckErrorListener Listener {
      get { return _listener; }
    }

    public PELMETRAMultiLineTextErrors Errors {
      get { return _errors; }
    }

    /// <summary>
    /// Returns the listener's ToString output, so the text format is set by CheckErrorListener.
    /// </summary>
    public string ErrorText {
      get {
        return _listener.ToString();
      }
    }

    #endregion

  }

  [Serializable()]
  public class PELMETRAAutoCorrectTextChangedEventArgs : EventArgs {

    #region Interne Variable

    /// <summary>
    /// Starts as false because the field has no initializer. Its value comes only through the
    /// setter.
    /// </summary>
    private bool _reallyChanged;                // Wenn Text wirklich geändert wurde

    #endregion

    #region Public Constructors

    public PELMETRAAutoCorrectTextChangedEventArgs() {
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Settable, so the code that raises the event or a handler can set it.
    /// </summary>
    public bool ReallyChanged {
      get { return _reallyChanged; }
      set { _reallyChanged = value; }
    }

    #endregion

  }
  [Serializable()]
  public class PELMETRAMultiLineTextValueEventArgs : EventArgs {

    #region Interne Variable

    /// <summary>
    /// The "" initializer is always overwritten by the constructor, so a null argument leaves
    /// MultiLineText null.
    /// </summary>
    private string _multiLineText = "";

    #endregion

    #region Public Constructors

    public PELMETRAMultiLineTextValueEventArgs(string yMultiLineText) {
      _multiLineText = yMultiLineText;
    }

    #endregion

    #region Public Properties

    public string MultiLineText {
      get { return _multiLineText; }
    }

    #endregion

  }

  /// <summary>
  /// Inherits Handled from HandledEventArgs, so a handler can mark the editor form request as
  /// handled.
  /// </summary>
  public class PELMETRAMultiLineBeforeShowFormEditorEventArgs : HandledEventArgs {

    #region Interne Variable

    private PELMETRAMultiLineTextControl _mtxTextControl;
    private PELMETRAMultiLineTextEditorFormSettings _formSettings;

    #endregion

    #region Public Constructors

    public PELMETRAMultiLineBeforeShowFormEditorEventArgs(PELMETRAMultiLineTextControl yMTXTextControl, PELMETRAMultiLineTextEditorFormSettings yFormSettings)
      : base() {
      _mtxTextControl = yMTXTextControl;
      // The control is stored as the given reference, while the form settings pass through
      // DeepCloner.CloneWithSerialize before they are stored.
      _formSettings = DeepCloner.CloneWithSerialize<PELMETRAMultiLineTextEditorFormSettings>(yFormSettings);
    }

    #endregion

    #region Public Properties

    public PELMETRAMultiLineTextControl MTXTextControl {
      get { return _mtxTextControl; }
    }

    public PELMETRAMultiLineTextEditorFormSettings FormSettings {
      get { return _formSettings; }
    }

    #endregion

  }

}
