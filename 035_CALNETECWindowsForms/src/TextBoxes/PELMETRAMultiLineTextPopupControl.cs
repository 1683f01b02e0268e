/*
 * Wraps one multi-line text box that fills the control and forwards most designer settings to it,
 * keeping its own copy of each value. Text is set through SetMultiLineText, which updates the
 * inner box and refreshes the tooltip, and raises MultiLineTextChanged plus a data-changed
 * notification only when the value really differs. When the inner box asks for its editor, a modal
 * dialog is built from the form and control settings, and its text is written back on OK. In run
 * mode the constructor wires the key, text and context-menu handlers: a read-only box opens the
 * dialog on printable keys, and Ctrl+Delete clears multi-line text. An optional context-menu entry
 * asks the nearest parent tag provider to show document tags.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.DocumentTags;
using CALNETEC.Windows.Forms.EditForms;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Menus;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.TextBoxes
{
  /// <summary>
  /// Hosts a PELMETRAMultiLineTextBox filling the whole control and forwards its settings to it.
  /// Text is edited through a modal dialog, and changes are reported to the surrounding form.
  /// </summary>
  public class PELMETRAMultiLineTextPopupControl: PELMETRAFoundationControl, IE2KMultiLineTextHolder, IE2KFormEditBaseTextContextMenuMember, IE2KMultiLineTextOpenDocumentTagMenuProvider,IE2KDialogEditMultiLineTextHostControl
  {
    /// <summary>
    /// Created in InitializeComponent, which the constructor calls before anything else. Every
    /// forwarding setter writes to it, and MultiLineText reads its text straight from it.
    /// </summary>
    private PELMETRAMultiLineTextBox mtxTextBox;

    /// <summary>
    /// Empty hook, called last in the constructor after the inner box is set up, so an override
    /// sees the default colours and flags and can change them.
    /// </summary>
    protected virtual void OnApplyDefaults()
    {
    }

    [Browsable(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Category("PELMETRAMultiLineTextBox")]
    public PELMETRAMultiLineTextCorrectionSettings MTXCorrectionSettings
    {
      get
      {
        // No separate object: this reads through MTXEditorControlSettings, so edits here land in
        // the settings that are applied to the dialog's text control.
        return MTXEditorControlSettings.MTXCorrectionSettings;
      }
    }
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Category("PELMETRAMultiLineTextBox")]
    public PELMETRAMultiLineTextControlSettings MTXEditorControlSettings
    {
      get
      {
        // Created once by the field initializer and never replaced, because there is only a
        // getter. The designer serializes its content instead of assigning a new instance.
        return _mtxEditorControlSettings;
      }
    }
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Category("PELMETRAMultiLineTextBox")]
    public PELMETRAMultiLineTextEditorFormSettings MTXEditorFormSettings
    {
      get
      {
        return _mtxEditorFormSettings;
      }
    }

    /// <summary>
    /// Like the other forwarded settings below, the value is kept in a field and also written to
    /// the inner box. The getter reads the field, so it reports the last value set through this
    /// control.
    /// </summary>
    private string _promptText = "";

    [Category("PELMETRAMultiLineTextBox")]
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue("")]
    public string PromptText
    {
      get => _promptText;
      set
      {
        _promptText = value;
        mtxTextBox.PromptText = value;
      }
    }

    /// <summary>
    /// The field value reaches the inner box only when the setter runs. The constructor does not
    /// copy it.
    /// </summary>
    private int _maxLength = 32767;

    [Category("PELMETRAMultiLineTextBox")]
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(32767)]
    public int MaxLength
    {
      get => _maxLength;
      set
      {
        _maxLength = value;
        mtxTextBox.MaxLength = value;
      }
    }

    [Category("PELMETRAMultiLineTextBox")]
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(false)]
    public override bool ReadOnly
    {
      // The setter keeps both controls in step. The key-press handler and the document-tag menu
      // entry read this value.
      get => base.ReadOnly;
      set
      {
        base.ReadOnly = value;
        mtxTextBox.ReadOnly = value;
      }
    }

    /// <summary>
    /// Read through the context-menu member interface when a form edit base attaches its text menu.
    /// </summary>
    private bool _attachToEditContextMenu = true;

    [Category("PELMETRAMultiLineTextBox")]
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(true)]
    [Description("Soll diese Textbox das EditContextMenu der FormEditBase triggern?")]
    public bool AttachToEditContextMenu
    {
      get => _attachToEditContextMenu;
      set
      {
        _attachToEditContextMenu = value;
        mtxTextBox.AttachToEditContextMenu = value;
      }
    }

    /// <summary>
    /// Only forwarded. This control does not act on the value itself.
    /// </summary>
    private bool _usePrivatePELMETRAContextMenuEditText = false;

    [Category("PELMETRAMultiLineTextBox")]
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(false)]
    [Description("Soll diese TextBox eine private Instanz vom TextEditMenu verwenden? Wird nur erzeugt, wenn this.ContextMenueStrip=null")]
    public bool UsePrivatePELMETRAContextMenuEditText
    {
      get => _usePrivatePELMETRAContextMenuEditText;
      set
      {
        _usePrivatePELMETRAContextMenuEditText = value;
        mtxTextBox.UsePrivatePELMETRAContextMenuEditText = value;
      }
    }

    /// <summary>
    /// Unlike most fields here, the constructor also copies this one into the inner box, so its
    /// default of true takes effect without the setter running.
    /// </summary>
    private bool _useTextDragDropHandling = true;

    [Category("PELMETRAMultiLineTextBox")]
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(true)]
    public bool UseTextDragDropHandling
    {
      get => _useTextDragDropHandling;
      set
      {
        _useTextDragDropHandling = value;
        mtxTextBox.UseTextDragDropHandling = value;
      }
    }

    /// <summary>
    /// Not forwarded. Only mtxTextBox_ContextMenuStripChanged reads it, so it affects only menus
    /// assigned to the inner box after it is set.
    /// </summary>
    private bool _useDocumentTagContextProvider = false;

    [Category("PELMETRAMultiLineTextBox")]
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(false)]
    public bool UseDocumentTagContextProvider
    {
      get => _useDocumentTagContextProvider;
      set => _useDocumentTagContextProvider = value;
    }

    /// <summary>
    /// Read by OnSetMultiLineText. Changing it leaves the current tooltip as it is until the text
    /// is set again.
    /// </summary>
    private bool _useJITTextTooltip = true;

    [Category("PELMETRAMultiLineTextBox")]
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(true)]
    public bool UseJITTextTooltip
    {
      get => _useJITTextTooltip;
      set
      {
        _useJITTextTooltip = value;
      }
    }

    /// <summary>
    /// Read by the key-press handler, which acts on it only while ReadOnly is also true.
    /// </summary>
    private bool _openOnNonControlKeyPress = true;

    [Category("PELMETRAMultiLineTextBox")]
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(true)]
    public bool OpenOnNonControlKeyPress
    {
      get => _openOnNonControlKeyPress;
      set => _openOnNonControlKeyPress = value;
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PELMETRATextBox NativePELMETRATextBox
    {
      get
      {
        // Returns the inner box, typed as PELMETRATextBox.
        return mtxTextBox;
      }
    }
    private PELMETRAMultiLineTextControlSettings _mtxEditorControlSettings = new PELMETRAMultiLineTextControlSettings();
    private PELMETRAMultiLineTextEditorFormSettings _mtxEditorFormSettings = new PELMETRAMultiLineTextEditorFormSettings();
    /// <summary>
    /// Handed to MTXEditorFormSettings.ApplyTo each time the dialog is built. It is null unless
    /// assigned.
    /// </summary>
    private PELMETRAContextMenuStrip _mtxEditorFormContextMenuStrip = null;

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PELMETRAContextMenuStrip MTXEditorFormContextMenuStrip
    {
      get => _mtxEditorFormContextMenuStrip;
      set => _mtxEditorFormContextMenuStrip = value;
    }

    #region IE2KFormEditBaseTextContextMenuMember Protocol

    bool IE2KFormEditBaseTextContextMenuMember.PELMETRAShouldAttachToFormEditBaseTextContextMenu
    {
      get
      {
        return AttachToEditContextMenu;
      }
    }

    void IE2KFormEditBaseTextContextMenuMember.PELMETRAAttachToFormEditBaseTextContextMenu(IE2KEditTextContextMenuOwner yParent)
    {
      // Attaches only when the flag is set and the inner box has no menu yet, so a menu already on
      // the box is never replaced.
      if (AttachToEditContextMenu && mtxTextBox.ContextMenuStrip == null)
      {
        yParent.PELMETRAEditTextContextMenu.PELMETRASetContextMenuStripAndTrapEvents(mtxTextBox, true);
      }
    }

    /// <summary>
    /// Null both when no ContextMenuStrip is set and when the set menu does not implement
    /// IE2KEditTextContextMenu.
    /// </summary>
    private IE2KEditTextContextMenu PELMETRAEditContextMenu => (ContextMenuStrip != null) ? ContextMenuStrip as IE2KEditTextContextMenu : null;

    #endregion

    #region Event Wiring-up

    /// <summary>
    /// Lookup key for the Events handler list. Each instance makes its own key, so handlers are
    /// stored per control.
    /// </summary>
    private object _eventKeyMultiLineTextChanged = new Object();
    [Category("PELMETRAMultiLineTextBox")]
    public event PELMETRAMultiLineTextValueEventHandler MultiLineTextChanged
    {
      add
      {
        Events.AddHandler(_eventKeyMultiLineTextChanged, value);
      }
      remove
      {
        Events.RemoveHandler(_eventKeyMultiLineTextChanged, value);
      }
    }
    /// <summary>
    /// True when at least one handler is attached.
    /// </summary>
    protected bool IsHookedMultiLineTextChanged()
    {
      return (Events[_eventKeyMultiLineTextChanged] != null);
    }
    private void RaiseMultiLineTextChanged(object ySender, PELMETRAMultiLineTextValueEventArgs yArgs)
    {
      // The combined delegate is read at the moment of raising, so handlers added after the change
      // began are still called.
      PELMETRAMultiLineTextValueEventHandler eventHandler = (PELMETRAMultiLineTextValueEventHandler)Events[_eventKeyMultiLineTextChanged];
      if (eventHandler != null)
      {
        eventHandler(ySender, yArgs);
      }
    }

    #endregion

    #region  Handle Text Property     

    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Category("PELMETRAMultiLineTextBox")]
    [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
    public string MultiLineText
    {
      // No backing field: the inner box holds the only copy of the text.
      get => mtxTextBox.MultiLineText;
      set => SetMultiLineText(value);
    }

    public bool IsMultiLineText()
    {
      // Only a line feed counts. "" and "abc" give false, "a\nb" gives true.
      return (MultiLineText != "" && MultiLineText.Contains("\n"));
    }
    public string GetFirstLineOfMultiLineText(bool yEllipsis = false)
    {
      return MultiLineText.E2XFirstLine(yEllipsis);
    }
    public void SetMultiLineText(string yText, PELMETRAMultiLineTransformOptions yOptions)
    {
      // Transforms first, then goes through the main setter so that the tooltip update and the
      // change event still happen.
      SetMultiLineText(PELMETRAMultiLineTextHelpers.TransformMultiLineText(yText, yOptions));
    }
    public void SetMultiLines(IEnumerable<string> yLines)
    {
      SetMultiLineText(PELMETRAMultiLineTextHelpers.BuildMultiLineText(yLines));
    }
    public string[] GetMultiLines(StringSplitOptions yStringSplitOptions = StringSplitOptions.None)
    {
      return PELMETRAMultiLineTextHelpers.GetMultiLines(MultiLineText, yStringSplitOptions);
    }
    public string GetMultiLineText()
    {
      return MultiLineText;
    }
    public void SetMultiLineText(string yText)
    {
      // Compared before the inner box is updated. Setting "x" twice refreshes the tooltip twice
      // but raises the change event only once.
      bool textChange = (MultiLineText != yText);
      mtxTextBox.SetMultiLineText(yText);
      OnSetMultiLineText();
      if (textChange)
      {
        // The event argument is the text read back from the inner box, not yText.
        OnMultiLineTextChanged(new PELMETRAMultiLineTextValueEventArgs(MultiLineText));
      }
    }
    protected virtual void OnMultiLineTextChanged(PELMETRAMultiLineTextValueEventArgs e)
    {
      // Subscribers run first, then the surrounding form is told that the control's text changed.
      RaiseMultiLineTextChanged(this, e);
      PELMETRADataChangedNotification(PELMETRANotificationEventType.ControlTextChange);
    }
    protected virtual void OnSetMultiLineText()
    {
      // With the flag set, the whole text becomes the tooltip. Otherwise a fixed German hint
      // invites the user to click to edit.
      if (_useJITTextTooltip)
      {
        toolTip.SetToolTipText(mtxTextBox, MultiLineText);
      }
      else
      {
        toolTip.SetToolTipText(mtxTextBox, "Klicken Sie hier, um den Text zu bearbeiten.");
      }
    }

    #endregion

    #region  Construction and Destruction

    public PELMETRAMultiLineTextPopupControl()
    {
      InitializeComponent();
      // Handlers and the tooltip delay are set only when CALNETECRunMode.Active is true, so
      // outside that mode the box shows no editor dialog and sends no notifications.
      if (CALNETECRunMode.Active)
      {
        // Automatic tooltip delay of 200 ms.
        toolTip.NativeToolTip.AutomaticDelay = 200;
        mtxTextBox.ShowDialogCustomTextEditor += mtxTextBox_ShowDialogCustomTextEditor;
        mtxTextBox.TextChanged += mtxTextBox_TextChanged;
        mtxTextBox.TextChangedManually += mtxTextBox_TextChangedManually;
        mtxTextBox.KeyDown += mtxTextBox_KeyDown;
        mtxTextBox.KeyPress += mtxTextBox_KeyPress;
        mtxTextBox.ContextMenuStripChanged += mtxTextBox_ContextMenuStripChanged;
      }
      // These lines run in every mode. Read-only text is shown steel blue on white, and the
      // drag-drop flag is copied from its field.
      mtxTextBox.ProvideTextEditor = true;
      mtxTextBox.ReadOnlyBackColor = Color.White;
      mtxTextBox.ReadOnlyForeColor = Color.SteelBlue;
      mtxTextBox.UseTextDragDropHandling = UseTextDragDropHandling;
      OnApplyDefaults();
    }

    /// <summary>
    /// Designer-style layout: the box is docked to fill the control, and both start at 228x59.
    /// </summary>
    private void InitializeComponent()
    {
      mtxTextBox = new PELMETRAMultiLineTextBox();
      SuspendLayout();
      mtxTextBox.Dock = DockStyle.Fill;
      mtxTextBox.Location = new Point(0, 0);
      mtxTextBox.Name = "mtxtTextBox";
      mtxTextBox.ProvideTextEditor = true;
      mtxTextBox.Size = new Size(228, 59);
      mtxTextBox.TabIndex = 0;
      Controls.Add(mtxTextBox);
      Name = "PELMETRAMultiLineTextPopupControl";
      Size = new Size(228, 59);
      ResumeLayout(false);
      PerformLayout();
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
    }

    #endregion

    #region  Event Handling

    private void mtxTextBox_KeyPress(object sender, KeyPressEventArgs e)
    {
      // Both conditions are needed. Printable characters open the editor after 50 ms and are
      // marked handled. Control characters such as Tab, Enter or Backspace ('\r', '\b') pass
      // through.
      if (ReadOnly && OpenOnNonControlKeyPress)
      {  
        if (!char.IsControl( e.KeyChar))
        {
          mtxTextBox.PELMETRAShowDialogTextEditorDelayed(50);
          e.Handled = true;
        }
      }
    }

    private void mtxTextBox_KeyDown(object sender, KeyEventArgs e)
    {
      // Ctrl+Delete clears only text that contains a line feed; single-line text is left to the
      // inner box. The clear goes through SetMultiLineText, so the change event fires, and
      // SuppressKeyPress stops the KeyPress that would follow.
      if (IsMultiLineText())
      {
        if (e.KeyData == (Keys.Control | Keys.Delete))
        {
          SetMultiLineText("");
          e.Handled = true;
          e.SuppressKeyPress = true;
        }
      }
    }

    private void mtxTextBox_TextChangedManually(object sender, EventArgs e)
    {
    }
    /// <summary>
    /// Notifies the form of any change in the inner box, including ones not made through
    /// SetMultiLineText. MultiLineTextChanged itself is not raised here.
    /// </summary>
    private void mtxTextBox_TextChanged(object sender, EventArgs e)
    {
      PELMETRADataChangedNotification(PELMETRANotificationEventType.ControlTextChange);
    }

    private void mtxTextBox_ShowDialogCustomTextEditor(object sender, HandledEventArgs e)
    {
      // Marking the event handled makes this dialog take the place of the inner box's own editor.
      // The dialog starts with the current text and gets both settings objects before ShowDialog.
      // Its text is written back only on OK, through SetMultiLineText, and the using block
      // disposes it either way.
      e.Handled = true;
      using (PELMETRADialogEditMultiLineText diag = new PELMETRADialogEditMultiLineText(MultiLineText,this))
      {
        MTXEditorFormSettings.ApplyTo(diag, MTXEditorFormContextMenuStrip);
        MTXEditorControlSettings.ApplyTo(diag.MTXTextControl);
        if (diag.ShowDialog(this) == DialogResult.OK)
        {
          SetMultiLineText(diag.MultiLineText);
        }
      }
    }

    private void mtxTextBox_ContextMenuStripChanged(object sender, EventArgs e)
    {
      // The tag entry is added only when the new menu is a PELMETRAContextMenuEditText and
      // UseDocumentTagContextProvider is true.
      if (mtxTextBox.ContextMenuStrip is PELMETRAContextMenuEditText mtxCM && UseDocumentTagContextProvider)
      {
        AttachOpenDocumentTagToContextMenu(mtxCM);
      }
    }

    public void AttachOpenDocumentTagToContextMenu(ContextMenuStrip yContextMenuStrip)
    {
      // The menu is left untouched unless a parent provider can show tags right now. The entry
      // goes in at index 0 with Ctrl+T, and the name check stops repeat calls from adding it
      // twice.
      if (yContextMenuStrip is PELMETRAContextMenuEditText editMenu && FindTagsProvider())
      {
        if (editMenu["TEXT_NAME_OPEN_DOCUMENT_TAGS"] == null)
        editMenu.PELMETRAInsertItem(0
                              , "TEXT_NAME_OPEN_DOCUMENT_TAGS"
                              , "Textbaustein einfügen"
                              , Shortcut.CtrlT
                              , PELMETRAImageNames.TEMPLATES.TextTemplate
                              , PELMETRASeparator.No
                              , ""
                              );
        // These handlers are removed before being added, so attaching the same menu twice
        // subscribes only once.
        editMenu.PELMETRABeforePopup -= EditMenu_PELMETRABeforePopup;
        editMenu.PELMETRAMenuItemClicked -= EditMenu_PELMETRAMenuItemClicked;
        editMenu.PELMETRABeforePopup += EditMenu_PELMETRABeforePopup;
        editMenu.PELMETRAMenuItemClicked += EditMenu_PELMETRAMenuItemClicked;
      }
    }

    private void EditMenu_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
    {
      // The name must match the one given to PELMETRAInsertItem above. Otherwise clicks on the
      // entry are ignored.
      if (mtxTextBox.ContextMenuStrip is PELMETRAContextMenuEditText &&
          e.ClickedItem.Name == "TEXT_NAME_OPEN_DOCUMENT_TAGS")
      {
        OnPELMETRAOpenFormDocumentTags();
      }
    }

    private void EditMenu_PELMETRABeforePopup(object sender, PELMETRAContextMenuBeforePopupEventArgs e)
    {
      // Acts only on the inner box's current menu, so events from a menu that has since been
      // detached do nothing.
      if (mtxTextBox.ContextMenuStrip is PELMETRAContextMenuEditText editMenu)
      {
        PELMETRAMenuItem docTags = editMenu["TEXT_NAME_OPEN_DOCUMENT_TAGS"];
        if (docTags != null)
        {
          // Visibility is checked again each time the menu opens, because the parent provider's
          // answer can change. The entry is greyed out while the control is read-only or disabled.
          docTags.Available = FindTagsProvider();
          docTags.Enabled = !ReadOnly && Enabled;
        }
      }
    }
    private bool FindTagsProvider()
    {
      // Looks for a parent that implements the provider interface. No parent, or one that cannot
      // show tags, gives false.
      IE2KDocumentTagContextProvider tagsProvider = this.FindParent<IE2KDocumentTagContextProvider>();
      return (tagsProvider != null && tagsProvider.CanShowFormDocumentTags());
    }
    private void OnPELMETRAOpenFormDocumentTags()
    {
      // CanShowFormDocumentTags is not checked here. That check is made in BeforePopup, when the
      // menu opens.
      IE2KDocumentTagContextProvider tagsProvider = this.FindParent<IE2KDocumentTagContextProvider>();
      if (tagsProvider != null)
      {
        tagsProvider.ShowFormDocumentTags();
      }
    }

    #endregion   
  }
}
