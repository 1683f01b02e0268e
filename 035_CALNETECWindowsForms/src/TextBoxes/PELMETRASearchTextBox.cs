/*
 * Extends the text box with a search icon and an optional clear icon docked at its right edge.
 * Enter, Ctrl+Enter, a lookup-icon click, the delayed-text timer and a public call each raise
 * StartSearchTriggered with the text and the trigger reason. Each of these paths first checks
 * IsStartSearchPossible, which needs a minimum text length or a pipe character. Clearing by icon
 * or Ctrl+Delete empties the text and raises ClearTextClicked. Both events live in the control's
 * Events list under private key objects, and one ToolTip serves the box, the prompt label and both
 * icons.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using System.Xml.Serialization;
using System.Xml.Schema;

using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.TextBoxes;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.TextBoxes
{
/// <summary>
/// <b>Suchfenster für Regiecontainer</b>
/// </summary>
public class PELMETRASearchTextBox : PELMETRATextBox
{
    #region protected instance Member

    //Designer-Steuerelementvariable.
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// A single ToolTip is shared by the text box, its prompt label and both icon labels. Its title
    /// is switched per control in toolTip_Popup.
    /// </summary>
    private ToolTip toolTip;
    /// <summary>
    /// OnTextChanged enables or disables this label, depending on whether a search is possible.
    /// </summary>
    private Label lblLookUpIcon;
    /// <summary>
    /// The label starts hidden. OnTextChanged shows it only when there is text and ClearIconVisible
    /// is set.
    /// </summary>
    private Label lblClearIcon;

    #endregion

    #region private instance Member

    /// <summary>
    /// Unique per-instance keys for the EventHandlerList, so handlers of the two events are never
    /// mixed.
    /// </summary>
    private object _eventKeyStartSearchTriggered = new object();
    private object _eventKeyClearTextClicked = new object();
    /// <summary>
    /// Title used when the tooltip pops up over the text box itself or its prompt label.
    /// </summary>
    private string _toolTipTitel = "";

    /// <summary>
    /// The constructor fills the icon tooltip texts and titles with their defaults.
    /// </summary>
    private string _lookupIconToolTipText = "";
    private string _lookupIconToolTipTitel = "";

    private string _clearIconToolTipText = "";
    private string _clearIconToolTipTitel = "";

    /// <summary>
    /// Matches GetDefaultMinimumTextLength, which the designer check compares against.
    /// </summary>
    private int _minimumTextLength = 1;
    /// <summary>
    /// While false, the clear icon stays hidden whatever the text is.
    /// </summary>
    private bool _clearIconVisible;

    #endregion

    #region public instance Event

    [Category("PELMETRATextBox")]
    public event EventHandler ClearTextClicked
    {
        // Dem Ereignis muss aus programmiertechnischen Gründen ein einmaliger Schlüssel zugewiesen werden...
        add { Events.AddHandler(_eventKeyClearTextClicked, value); }
        remove { Events.RemoveHandler(_eventKeyClearTextClicked, value); }
    }

    /// <summary>
    /// This method says whether the event e.x. is hooked or not
    /// <remarks>http://support.microsoft.com/default.aspx?scid=kb;en-us;311170</remarks>
    /// </summary>
    protected bool IsHookedClearTextClicked()
    {
        return Events[_eventKeyClearTextClicked] != null;
    }

    // Diese Methode kann sowohl vom Steuerelement als auch von abgeleiteten Klassen verwendet werden, um das Ereignis auszulösen.
    private void RaiseClearTextClicked(object ySender, EventArgs yArgs)
    {
        // The handler is looked up at raise time, so it reflects the current subscriptions. With
        // no subscriber, nothing happens.
        EventHandler handler = Events[_eventKeyClearTextClicked] as EventHandler;

        if (handler != null)
        {
            handler(ySender, yArgs);
        }
    }

    [Category("PELMETRATextBox")]
    public event PELMETRASearchTextBoxEventHandler StartSearchTriggered
    {
        // Dem Ereignis muss aus programmiertechnischen Gründen ein einmaliger Schlüssel zugewiesen werden...
        add { Events.AddHandler(_eventKeyStartSearchTriggered, value); }
        remove { Events.RemoveHandler(_eventKeyStartSearchTriggered, value); }
    }

    /// <summary>
    /// This method says whether the event e.x. is hooked or not
    /// <remarks>http://support.microsoft.com/default.aspx?scid=kb;en-us;311170</remarks>
    /// </summary>
    protected bool IsHookedStartSearchTriggered()
    {
        return (Events[_eventKeyStartSearchTriggered] != null);
    }

    // Diese Methode kann sowohl vom Steuerelement als auch von abgeleiteten Klassen verwendet werden, um das Ereignis auszulösen.
    private void RaiseStartSearchTriggered(object ySender, PELMETRASearchTextBoxEventArgs yArgs)
    {
        // Same lookup as for ClearTextClicked. Without a subscriber, triggering a search has no
        // effect.
        PELMETRASearchTextBoxEventHandler handler = Events[_eventKeyStartSearchTriggered] as PELMETRASearchTextBoxEventHandler;

        if (handler != null)
        {
            handler(ySender, yArgs);
        }
    }


    #endregion

    #region protected instance Property

    protected string GetDefaultClearIconToolTipText()
    {
        // The leading line break starts the tooltip body with an empty line under its title.
        return "\r\nKlicken Sie hier, um den gesamten Textinhalt zu löschen";
    }

    protected string GetDefaultClearIconToolTipTitel()
    {
        // The titles name the shortcuts that OnKeyUp handles.
        return "Text löschen (Strg-Delete)";
    }

    protected string GetDefaultLookupIconToolTipText()
    {
        return "\r\nKlicken Sie hier, um die Suche zu starten.";
    }

    protected string GetDefaultLookupIconToolTipTitel()
    {
        return "Suche starten (Strg-Enter)";
    }

    #endregion

    #region private instance Property

    /// <summary>
    /// The same value as the initializer of _minimumTextLength, so a fresh box is not serialized
    /// for this property.
    /// </summary>
    private int GetDefaultMinimumTextLength()
    {
        return 1;
    }

    #endregion

    #region public instance Property

    [Browsable(true),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
    DefaultValue(""), Category("PELMETRATextBox")]
    public string ToolTipTitel
    {
        get
        {
            return _toolTipTitel;
        }
        set
        {
            _toolTipTitel = value;
        }
    }

    [Browsable(true),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
    Category("PELMETRATextBox")]
    [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public string LookupIconToolTipText
    {
        get { return _lookupIconToolTipText; }
        set {
            _lookupIconToolTipText = value;
            // Assigning also registers the text on the lookup label at once. The title is not
            // registered here but is applied when the tooltip pops up.
            toolTip.SetToolTip(lblLookUpIcon, value);
        }
    }

    /// <summary>
    /// The text is written to form code only if it differs from the default that the constructor
    /// assigns.
    /// </summary>
    private bool ShouldSerializeLookupIconToolTipText()
    {
        return LookupIconToolTipText != GetDefaultLookupIconToolTipText();
    }

    private void ResetLookupIconToolTipText()
    {
        // Resets through the property, so the ToolTip registration is updated as well.
        LookupIconToolTipText = GetDefaultLookupIconToolTipText();
    }

    [Browsable(true),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
    Category("PELMETRATextBox")]
    public string LookupIconToolTipTitel
    {
        get { return _lookupIconToolTipTitel; }
        set { _lookupIconToolTipTitel = value; }
    }

    private bool ShouldSerializeLookupIconToolTipTitel()
    {
        return LookupIconToolTipTitel != GetDefaultLookupIconToolTipTitel();
    }

    private void ResetLookupIconToolTipTitel()
    {
        LookupIconToolTipTitel = GetDefaultLookupIconToolTipTitel();
    }

    [Browsable(true),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
    DefaultValue(false), Category("PELMETRATextBox")]
    public bool ClearIconVisible
    {
        get { return _clearIconVisible; }
        set
        {
            _clearIconVisible = value;
            // Calling OnTextChanged re-evaluates both icons immediately, so toggling this shows or
            // hides the clear icon while text is present. It also runs the base class's
            // text-changed handling.
            OnTextChanged(System.EventArgs.Empty);
        }
    }

    [Browsable(true),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
    Category("PELMETRATextBox")]
    [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public string ClearIconToolTipText
    {
        get { return _clearIconToolTipText; }
        set
        {
            _clearIconToolTipText = value;
            // Like the lookup text, this is pushed to the ToolTip for the clear label right away.
            toolTip.SetToolTip(lblClearIcon, value);
        }
    }

    private bool ShouldSerializeClearIconToolTipText()
    {
        return ClearIconToolTipText != GetDefaultClearIconToolTipText();
    }

    private void ResetClearIconToolTipText()
    {
        // Resets through the property, so the clear label's tooltip registration follows.
        ClearIconToolTipText = GetDefaultClearIconToolTipText();
    }

    [Browsable(true),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
    Category("PELMETRATextBox")]
    public string ClearIconToolTipTitel
    {
        get { return _clearIconToolTipTitel; }
        set { _clearIconToolTipTitel = value; }
    }

    private bool ShouldSerializeClearIconToolTipTitel()
    {
        return ClearIconToolTipTitel != GetDefaultClearIconToolTipTitel();
    }

    private void ResetClearIconToolTipTitel()
    {
        ClearIconToolTipTitel = GetDefaultClearIconToolTipTitel();
    }

    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), 
    Category("PELMETRATextBox")]
    public int MinimumTextLength
    {
        get { return _minimumTextLength; }
        // There is no range check. A value of 0 or less makes IsStartSearchPossible true even for
        // empty text.
        set { _minimumTextLength = value; }
    }

    private bool ShouldSerializeMinimumTextLength()
    {
        return (MinimumTextLength != GetDefaultMinimumTextLength());
    }

    private void ResetMinimumTextLength()
    {
        MinimumTextLength = GetDefaultMinimumTextLength();
    }

    [Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool IsStartSearchPossible
    {
        get
        {
            // Example with MinimumTextLength 3: "ab" cannot start a search and "abc" can. "a|" can
            // as well, because a pipe anywhere bypasses the length rule.
            return ( (Text.Length >= MinimumTextLength) || Text.Contains("|"));
        }
    }
    #endregion

    #region public instance Method

    public void PELMETRAStartSearch()
    {
        // Does nothing, and raises no event, when the text does not qualify.
        if (IsStartSearchPossible)
        {
            OnPELMETRAStartSearch(new PELMETRASearchTextBoxEventArgs(this, PELMETRASearchTextBoxEventReason.Programmatically, Text));
        }
    }

    #endregion

    #region protected instance Method

    protected virtual void OnPELMETRAStartSearch(PELMETRASearchTextBoxEventArgs e)
    {
        // Every trigger path in this class goes through this overridable hook, so a subclass can
        // intercept each search start.
        RaiseStartSearchTriggered(this, e);
    }

    #endregion

    public PELMETRASearchTextBox()
        : base()
    {
        // Erforderlichen Designer-Aufruf.
        InitializeComponent();

        // Runs after InitializeComponent because the text setters register on toolTip and the
        // labels, which are null before that.
        ClearIconToolTipText = GetDefaultClearIconToolTipText();
        ClearIconToolTipTitel = GetDefaultClearIconToolTipTitel();
        LookupIconToolTipText = GetDefaultLookupIconToolTipText();
        LookupIconToolTipTitel = GetDefaultLookupIconToolTipTitel();

        // Images are assigned only when the native image list exists and each lookup returns an
        // image. Otherwise the labels stay without images.
        if (PELMETRAImageListStatifier.PELMETRANativeImageList != null)
        {
            Image lookup = ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.COMMON.Lookup);
            if (lookup != null)
                lblLookUpIcon.Image = lookup;

            Image clear = ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.COMMON.Clear);
            if (clear != null)
                lblClearIcon.Image = clear;
        }

        // Sets the initial icon states for the current text.
        OnTextChanged(System.EventArgs.Empty);
    }

    /// <summary>
    /// Both labels are 16x16 and docked right, and their locations place the clear icon left of the
    /// lookup icon. The tooltip waits 500 ms before showing and stays up to 20 s. ShowAlways shows
    /// it even when the form is not active.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
            this.lblLookUpIcon = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.lblClearIcon = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblLookUpIcon
            // 
            this.lblLookUpIcon.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblLookUpIcon.Location = new System.Drawing.Point(408, 0);
            this.lblLookUpIcon.Name = "lblLookUpIcon";
            this.lblLookUpIcon.Size = new System.Drawing.Size(16, 16);
            this.lblLookUpIcon.TabIndex = 0;
            this.lblLookUpIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lblLookUpIcon_MouseClick);
            this.lblLookUpIcon.MouseEnter += new System.EventHandler(this.lblLookUpIcon_MouseEnter);
            // 
            // toolTip
            // 
            this.toolTip.AutoPopDelay = 20000;
            this.toolTip.InitialDelay = 500;
            this.toolTip.ReshowDelay = 100;
            this.toolTip.ShowAlways = true;
            this.toolTip.Popup += new System.Windows.Forms.PopupEventHandler(this.toolTip_Popup);
            // 
            // lblClearIcon
            // 
            this.lblClearIcon.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblClearIcon.Location = new System.Drawing.Point(392, 0);
            this.lblClearIcon.Name = "lblClearIcon";
            this.lblClearIcon.Size = new System.Drawing.Size(16, 16);
            this.lblClearIcon.TabIndex = 0;
            this.lblClearIcon.Visible = false;
            this.lblClearIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lblClearIcon_MouseClick);
            this.lblClearIcon.MouseEnter += new System.EventHandler(this.lblClearIcon_MouseEnter);
            // 
            // PELMETRASearchTextBox
            // 
            this.Controls.Add(this.lblClearIcon);
            this.Controls.Add(this.lblLookUpIcon);
            this.ResumeLayout(false);
            this.PerformLayout();

    }

    #region protected instance Method

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // components owns the ToolTip, so disposing the container disposes it. The labels are
        // child controls and go with the base disposal.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    protected override void OnLostFocus(EventArgs e)
    {
        base.OnLostFocus(e);

        // Hides a tooltip still showing over the box once focus leaves.
        if (toolTip != null)
        {
            if (toolTip.Active)
            {
                toolTip.Hide(this);
            }
        }
    }

    /// <summary>
    /// Diese Routine tritt ein, sobald das Handle für dieses Steuerelement erstellt wird. Es
    /// dient dazu, den Tooltip an diesem Textfeld anzubringen
    /// </summary>
    protected override void OnHandleCreated(EventArgs e)
    {
        base.OnHandleCreated(e);

        // The box's own tooltip is registered here, and in the two methods below, whenever
        // AttachToEditContextMenu is not set. This keeps the registration current across handle
        // creation, reparenting and ToolTipText changes.
        if (!this.AttachToEditContextMenu)
        {
            this.toolTip.SetToolTip(this, ToolTipText);

            // The prompt label gets the same text, so hovering the prompt shows the box's tooltip.
            if (lblPromptText != null)
            {
                this.toolTip.SetToolTip(lblPromptText, ToolTipText);
            }
        }
    }

    protected override void OnParentChanged(EventArgs e)
    {
        base.OnParentChanged(e);

        // Repeats the registration from OnHandleCreated after a parent change.
        if (!this.AttachToEditContextMenu)
        {
            this.toolTip.SetToolTip(this, ToolTipText);

            if (this.lblPromptText != null)
            {
                this.toolTip.SetToolTip(lblPromptText, ToolTipText);
            }
        }
    }

    protected override void OnToolTipTextChanged()
    {
        base.OnToolTipTextChanged();

        // Pushes the new ToolTipText to the shared tooltip, for both the box and its prompt label.
        if (!this.AttachToEditContextMenu)
        {
            this.toolTip.SetToolTip(this, ToolTipText);

            if (this.lblPromptText != null)
            {
                this.toolTip.SetToolTip(lblPromptText, ToolTipText);
            }
        }
    }

    /// <summary>
    /// This routine occurs as soon as the text in a field is successfully modified
    /// </summary>
    protected override void OnTextChanged(EventArgs e)
    {
        base.OnTextChanged(e);

        // The labels are null until InitializeComponent runs, so text changes before that leave
        // the icons untouched.
        if ( (lblLookUpIcon != null) && (lblClearIcon != null))
        {
            lblLookUpIcon.Enabled = IsStartSearchPossible;
            // The clear icon needs both non-empty text and ClearIconVisible.
            lblClearIcon.Visible = ((Text != "") && ClearIconVisible);
        }
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        // Base handling runs first, and suppression is then decided from the key data, which
        // includes modifiers.
        base.OnKeyDown(e);

        // Bei Strg-Enter wird der Tastendruck unterdrückt
        if (e.KeyData == (Keys.Control | Keys.Enter))
        {
            // Ctrl+Enter is swallowed at KeyDown so the edit never receives it. The search itself
            // starts in OnKeyUp.
            e.SuppressKeyPress = true;
            return;
        }

        if (e.KeyData == (Keys.Escape))
        {
            // Escape is swallowed too, but this class starts no action on it.
            e.SuppressKeyPress = true;
        }
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
        base.OnKeyUp(e);

        // _uiEvents.Enabled gates both keyboard actions. When it is disabled, only the tooltip is
        // hidden.
        if (_uiEvents.Enabled)
        {
            // Suche nach Text
            if (e.KeyCode == Keys.Enter)
            {
                // Both plain Enter and Ctrl+Enter start a search, differing only in the reported
                // reason. KeyCode ignores modifiers, so Shift+Enter counts as plain Enter.
                if (IsStartSearchPossible)
                {
                    if (e.Control)
                    {
                        OnPELMETRAStartSearch(new PELMETRASearchTextBoxEventArgs(this, PELMETRASearchTextBoxEventReason.CtrlEnter, Text));
                    }
                    else
                    {
                        OnPELMETRAStartSearch(new PELMETRASearchTextBoxEventArgs(this, PELMETRASearchTextBoxEventReason.Enter, Text));
                    }
                }
            }
            // Text löschen (Strg-Delete)
            else if (e.KeyData == (Keys.Control | Keys.Delete))
            {
                // Emptying Text runs OnTextChanged, which hides the clear icon and updates the
                // lookup icon before ClearTextClicked fires.
                Text = "";
                RaiseClearTextClicked(this, System.EventArgs.Empty);
            }
        }

        // Any keystroke hides a visible tooltip over the box.
        if (toolTip != null)
        {
            if (toolTip.Active)
            {
                toolTip.Hide(this);
            }
        }
    }

    /// <summary>
    /// Fires when the base's delayed-text timer elapses, giving search-as-you-type. Unlike the key
    /// and icon paths, it does not consult _uiEvents.Enabled.
    /// </summary>
    protected override void OnDelayedTextChanged(EventArgs e)
    {
        base.OnDelayedTextChanged(e);

        if (IsStartSearchPossible)
        {
            OnPELMETRAStartSearch(new PELMETRASearchTextBoxEventArgs(this, PELMETRASearchTextBoxEventReason.DelayedTextTimer, Text));
        }
    }

    #endregion

    #region private instance Method

    private void lblLookUpIcon_MouseClick(object sender, MouseEventArgs e)
    {
        if (_uiEvents.Enabled)
        {
            // Only left clicks count, and the length rule is checked again here.
            if (e.Button == MouseButtons.Left && IsStartSearchPossible)
            {
                OnPELMETRAStartSearch(new PELMETRASearchTextBoxEventArgs(this, PELMETRASearchTextBoxEventReason.LookupIconClick, Text));
            }
        }
    }

    private void lblClearIcon_MouseClick(object sender, MouseEventArgs e)
    {
        if (_uiEvents.Enabled)
        {
            if (e.Button == MouseButtons.Left)
            {
                Text = "";
                // Stops the base's delayed-text timer, so this clear is not followed by a delayed
                // text-change callback.
                StopTimerDelayedTextChange();
                RaiseClearTextClicked(this, System.EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Runs just before the shared tooltip appears. ToolTipTitle is a single property for all
    /// controls, so it is set per associated control here.
    /// </summary>
    private void toolTip_Popup(object sender, PopupEventArgs e)
    {
        if (e.AssociatedControl == lblLookUpIcon)
        {
            this.toolTip.ToolTipTitle = LookupIconToolTipTitel;
        }
        else if (e.AssociatedControl == lblClearIcon)
        {
            this.toolTip.ToolTipTitle = ClearIconToolTipTitel;
        }
        else if ( (e.AssociatedControl == this) || (e.AssociatedControl == lblPromptText) )
        {
            this.toolTip.ToolTipTitle = ToolTipTitel;
        }
        else
        {
            // Any other control gets no title, so a previous title does not carry over.
            this.toolTip.ToolTipTitle = "";
        }
    }

    private void lblLookUpIcon_MouseEnter(object sender, EventArgs e)
    {
        // Sets the hand cursor on first hover, and the label keeps it afterwards.
        lblLookUpIcon.Cursor = Cursors.Hand;
    }

    private void lblClearIcon_MouseEnter(object sender, EventArgs e)
    {
        lblClearIcon.Cursor = Cursors.Hand;
    }

    #endregion
}

#region public class statics

/// <summary>
/// Event data for StartSearchTriggered, carrying the source box, the trigger reason and the text
/// captured at raise time.
/// </summary>
[Serializable]
public class PELMETRASearchTextBoxEventArgs : System.ComponentModel.HandledEventArgs
{
    private PELMETRASearchTextBox _sender;
    private string _text = "";

    private PELMETRASearchTextBoxEventReason _reason = PELMETRASearchTextBoxEventReason.Undefined;

    public PELMETRASearchTextBoxEventArgs(PELMETRASearchTextBox ySender, PELMETRASearchTextBoxEventReason yReason, string yText)
    { 
    _sender = ySender;
    _reason = yReason;
    // The text is captured when the args are built, so handlers see it as it was at the trigger
    // even if the box changes later.
    _text = yText;
    }

    public string Text
    { get { return _text; } }
    public PELMETRASearchTextBoxEventReason Reason
    { get { return _reason; } }
    public PELMETRASearchTextBox Sender
    { get { return _sender; } }
}

#endregion

}
