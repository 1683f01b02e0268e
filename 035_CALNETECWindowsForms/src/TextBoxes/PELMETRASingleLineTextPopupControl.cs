/*
 * Wraps a single-line PELMETRATextBox that shows the first line of a stored text, and edits the
 * full text in a modal PELMETRADialogEditMultiLineText. _multiLineText is the source of truth:
 * every setter funnels into SetMultiLineText, which refreshes the inner box, its read-only lock
 * and tooltip through OnSetMultiLineText and, only on a real change, raises MultiLineTextChanged
 * plus a data-changed notification. Inner-box events are routed back here only when
 * CALNETECRunMode.Active is set at construction. Configuration properties keep their own field and
 * forward each assignment to the inner box. When a parent offers document tags, an extra item is
 * added to the inner box's edit context menu.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.DocumentTags;
using CALNETEC.Windows.Forms.EditForms;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.TextBoxes
{
    public class PELMETRASingleLineTextPopupControl : PELMETRAFoundationControl, IE2KMultiLineTextHolder, IE2KFormEditBaseTextContextMenuMember, IE2KMultiLineTextOpenDocumentTagMenuProvider, IE2KDialogEditMultiLineTextHostControl
    {
        #region member data

        /// <summary>
        /// Created in InitializeComponent; the forwarding setters below dereference it, so they
        /// rely on the constructor having run first.
        /// </summary>
        private PELMETRATextBox txtTextBox;



        private string _promptText = "";

        /// <summary>
        /// Like the other mirrored fields, this value reaches the inner box only when the setter
        /// runs; the constructor itself copies only UseTextDragDropHandling.
        /// </summary>
        private int _maxLength = 32767;

        private bool _attachToEditContextMenu = true;

        private bool _useTextDragDropHandling = true;

        private bool _openOnNonControlKeyPress = true;

        private bool _useJITTextTooltip = true;

        private bool _usePrivatePELMETRAContextMenuEditText = false;

        private bool _useDocumentTagContextProvider = false;

        /// <summary>
        /// Both settings objects are applied to the editor dialog each time it opens, form settings
        /// first, then control settings.
        /// </summary>
        private PELMETRAMultiLineTextControlSettings _mtxEditorControlSettings = new PELMETRAMultiLineTextControlSettings();

        private PELMETRAMultiLineTextEditorFormSettings _mtxEditorFormSettings = new PELMETRAMultiLineTextEditorFormSettings();

        /// <summary>
        /// Passed to MTXEditorFormSettings.ApplyTo along with the dialog; may stay null when never
        /// assigned.
        /// </summary>
        private PELMETRAContextMenuStrip _mtxEditorFormContextMenuStrip;


        #endregion

        #region virtual methods
        /// <summary>
        /// Called last in the constructor, after the inner box has been configured, so overrides
        /// see its final setup.
        /// </summary>
        protected virtual void OnApplyDefaults()
        {
        }
        #endregion

		#region public interface

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("PELMETRASingleLineTextBox")]
        public PELMETRAMultiLineTextCorrectionSettings MTXCorrectionSettings
        {
            // Read through MTXEditorControlSettings, so correction settings belong to the same
            // object that is applied to the dialog's text control.
            get { return this.MTXEditorControlSettings.MTXCorrectionSettings; }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("PELMETRASingleLineTextBox")]
        public PELMETRAMultiLineTextControlSettings MTXEditorControlSettings
        {
            get { return _mtxEditorControlSettings; }
        }


        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("PELMETRASingleLineTextBox")]
        public PELMETRAMultiLineTextEditorFormSettings MTXEditorFormSettings
        {
            get { return _mtxEditorFormSettings; }
        }

        [Category("PELMETRASingleLineTextBox")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("")]
        public string PromptText
        {
            get { return _promptText; }
            set 
            {
                _promptText = value;
                txtTextBox.PromptText = value;
            }
        }

        [Category("PELMETRASingleLineTextBox")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(32767)]
        public int MaxLength
        {
            get { return _maxLength; }
            set 
            {
                _maxLength = value;
                txtTextBox.MaxLength = value;
            }
        }

        [Category("PELMETRASingleLineTextBox")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        public override bool ReadOnly
        {
            get { return base.ReadOnly; }
            set 
            { 
                base.ReadOnly = value;
                // The inner box is locked when this control is read-only or the text contains a
                // newline; editing one shown line would not be written back (see
                // txtTextBox_TextChangedManually), so multi-line text is edited only in the
                // dialog.
                txtTextBox.ReadOnly = value || IsMultiLineText();
            }
        }

        [Category("PELMETRASingleLineTextBox")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(true)]
        [Description("Soll diese Textbox das EditContextMenu der FormEditBase triggern?")]
        public bool AttachToEditContextMenu
        {
            get { return _attachToEditContextMenu; }
            set 
            {
                _attachToEditContextMenu = value;
                txtTextBox.AttachToEditContextMenu = value;
            }
        }

        [Category("PELMETRASingleLineTextBox")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Description("Soll diese TextBox eine private Instanz vom TextEditMenu verwenden? Wird nur erzeugt, wenn this.ContextMenueStrip=null")]
        public bool UsePrivatePELMETRAContextMenuEditText
        {
            get { return _usePrivatePELMETRAContextMenuEditText; }
            set
            {
                _usePrivatePELMETRAContextMenuEditText = value;
                txtTextBox.UsePrivatePELMETRAContextMenuEditText = value;
            }
        }

        [Category("PELMETRASingleLineTextBox")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(true)]
        public bool UseTextDragDropHandling
        {
            get { return _useTextDragDropHandling; }
            set
            {
                _useTextDragDropHandling = value;
                txtTextBox.UseTextDragDropHandling = value;
            }
        }

        [Category("PELMETRASingleLineTextBox")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        public bool UseDocumentTagContextProvider
        {
            get { return _useDocumentTagContextProvider; }
            set { _useDocumentTagContextProvider = value; }
        }

        [Category("PELMETRAMultiLineTextBox")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(true)]
        public bool UseJITTextTooltip                               // just in time
        {
            get { return _useJITTextTooltip; }
            set { _useJITTextTooltip = value; }
        }

        [Category("PELMETRAMultiLineTextBox")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(true)]
        public bool OpenOnNonControlKeyPress
        {
            get { return _openOnNonControlKeyPress; }
            set { _openOnNonControlKeyPress = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRATextBox NativePELMETRATextBox
        {
            get { return txtTextBox; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAContextMenuStrip MTXEditorFormContextMenuStrip
        {
            get { return _mtxEditorFormContextMenuStrip; }
            set { _mtxEditorFormContextMenuStrip = value; }
        }
		#endregion

        #region IE2KFormEditBaseTextContextMenuMember Members

        bool IE2KFormEditBaseTextContextMenuMember.PELMETRAShouldAttachToFormEditBaseTextContextMenu
        {
            // Reports the AttachToEditContextMenu flag, which decides whether the owner offers its
            // shared edit menu.
            get { return AttachToEditContextMenu; }
        }

        void IE2KFormEditBaseTextContextMenuMember.PELMETRAAttachToFormEditBaseTextContextMenu(Menus.IE2KEditTextContextMenuOwner yParent)
        {
            // The shared menu is attached only while the inner box has no ContextMenuStrip of its
            // own, so an existing menu is never replaced.
            if (_attachToEditContextMenu && txtTextBox.ContextMenuStrip == null)
            {
                yParent.PELMETRAEditTextContextMenu.PELMETRASetContextMenuStripAndTrapEvents(txtTextBox, true);
            }
        }

        #endregion

        #region privat helper

        private IE2KEditTextContextMenu PELMETRAEditContextMenu
        {
            get 
            {
                if (ContextMenuStrip != null)
                {
                    // Returns null both when no strip is set and when the set strip is not an
                    // IE2KEditTextContextMenu.
                    return ContextMenuStrip as IE2KEditTextContextMenu;
                }
                else
                {
                    return null;
                }
            }
        }
        
        #endregion

        #region MultiLineText

        [Category("PELMETRASingleLineTextBox")]
        public event PELMETRAMultiLineTextValueEventHandler MultiLineTextChanged
        {
            // Stored in the Events list under _eventKeyMultiLineTextChanged, like
            // LongIntValueChanged in the numeric box.
            add { this.Events.AddHandler(_eventKeyMultiLineTextChanged, value); }
            remove { this.Events.RemoveHandler(_eventKeyMultiLineTextChanged, value); }
        }

        protected bool IsHookedMultiLineTextChanged()
        {
            bool result = Events[_eventKeyMultiLineTextChanged] != null;

            return result;
        }

        private void RaiseMultiLineTextChanged(object ySender, PELMETRAMultiLineTextValueEventArgs yArgs)
        {
            PELMETRAMultiLineTextValueEventHandler handler = Events[_eventKeyMultiLineTextChanged] as PELMETRAMultiLineTextValueEventHandler;
            
            if (handler != null)
            {
                handler(ySender, yArgs);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string MultiLineText
        {
            get
            {
                return _multiLineText;
            }
            set
            {
                // Assigning goes through SetMultiLineText, so the display refresh and the change
                // event happen here as well.
                SetMultiLineText(value);
            }
        }

        public bool IsMultiLineText()
        {
            // Only "\n" counts: "a\nb" and "a\r\nb" are multi-line, while "a\rb" and "" are not.
            return MultiLineText != "" && MultiLineText.Contains("\n");
        }

        public string GetFirstLineOfMultiLineText(bool yEllipsis = false)
        {
            return MultiLineText.E2XFirstLine(yEllipsis);
        }

        public void SetMultiLineText(string yText, PELMETRAMultiLineTransformOptions yOptions)
        {
            // Both helpers build a string and hand it to SetMultiLineText, so events and display
            // update in one place.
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
            return _multiLineText;
        }

        public void SetMultiLineText(string yText)
        {
            // Change detection runs before assignment. OnSetMultiLineText runs even for an
            // unchanged value and refreshes the display, but the event fires only on a real
            // change: setting "a\nb" twice raises it once.
            bool textChanged = MultiLineText != yText;

            _multiLineText = yText;

            OnSetMultiLineText();

            if (textChanged)
            {
                OnMultiLineTextChanged(new PELMETRAMultiLineTextValueEventArgs(MultiLineText));
            }
        }

        protected virtual void OnMultiLineTextChanged(PELMETRAMultiLineTextValueEventArgs e)
        {
            // Subscribers are told first, then the data-changed notification is sent with
            // ControlTextChange.
            RaiseMultiLineTextChanged(this, e);

            PELMETRADataChangedNotification(PELMETRANotificationEventType.ControlTextChange);
        }

        protected virtual void OnSetMultiLineText()
        {
            // The ellipsis flag passed to the first-line helper is true only when the text has a
            // newline.
            txtTextBox.SetTextProgrammatically(GetFirstLineOfMultiLineText(IsMultiLineText()));

            // Reassigning ReadOnly with its current value keeps a designer-set ReadOnly=true and
            // relocks the inner box when the text has a newline.
            ReadOnly = base.ReadOnly;

            // With the just-in-time option the tooltip shows the full text; otherwise it shows a
            // fixed hint.
            if (UseJITTextTooltip)
            {
                toolTip.SetToolTipText(txtTextBox, this.MultiLineText);
            }
            else
            {
                toolTip.SetToolTipText(txtTextBox, "Klicken Sie hier, um den Text zu bearbeiten.");
            }
        }

        private object _eventKeyMultiLineTextChanged = new object();

        /// <summary>
        /// Starts empty, so IsMultiLineText is false and the inner box is editable until text with
        /// a newline is set.
        /// </summary>
        private string _multiLineText = "";

		#endregion

        public PELMETRASingleLineTextPopupControl()
        {
            InitializeComponent();

            // When this flag is false, none of the inner-box handlers is attached: keystrokes,
            // manual edits and editor requests are not routed to this control.
            if (CALNETECRunMode.Active)
            {
                // Setting AutomaticDelay also derives the other tooltip delays (for 200 the pop
                // delay becomes 2000 ms), so AutoPopDelay must be set afterwards to keep 10000 ms.
                toolTip.NativeToolTip.AutomaticDelay = 200;
                toolTip.NativeToolTip.AutoPopDelay = 10000;

                txtTextBox.ShowDialogCustomTextEditor += new System.ComponentModel.HandledEventHandler(txtTextBox_ShowDialogCustomTextEditor);
                txtTextBox.TextChanged += new EventHandler(txtTextBox_TextChanged);
                txtTextBox.TextChangedManually += new EventHandler(txtTextBox_TextChangedManually);
                txtTextBox.KeyDown += new KeyEventHandler(txtTextBox_KeyDown);
                txtTextBox.KeyPress += new KeyPressEventHandler(txtTextBox_KeyPress);
                txtTextBox.ContextMenuStripChanged += new EventHandler(txtTextBox_ContextMenuStripChanged);
            }

            // These inner-box settings are applied whether or not run mode is active.
            txtTextBox.ProvideTextEditor = true;
            txtTextBox.ReadOnlyBackColor = Color.White;
            txtTextBox.ReadOnlyForeColor = Color.SteelBlue;
            // Copied here; later changes of UseTextDragDropHandling are passed on by its setter.
            txtTextBox.UseTextDragDropHandling = this.UseTextDragDropHandling;

            OnApplyDefaults();
        }

        #region InitializeComponent
        /// <summary>
        /// The control's 150x31 size is snapped to the inner box's height by OnSizeChanged, since
        /// the box is docked to the top.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtTextBox = new PELMETRATextBox();
            this.SuspendLayout();
            //
            // txtTextBox
            //
            this.txtTextBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtTextBox.Location = new System.Drawing.Point(0, 0);
            this.txtTextBox.Name = "txtTextBox";
            this.txtTextBox.Size = new System.Drawing.Size(150, 20);
            this.txtTextBox.TabIndex = 0;
            //
            // PELMETRASingleLineTextPopupControl
            //
            this.Controls.Add(this.txtTextBox);
            this.Name = "PELMETRASingleLineTextPopupControl";
            this.Size = new System.Drawing.Size(150, 31);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region overrides

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            // Guards against calls made before InitializeComponent assigns txtTextBox.
            if (txtTextBox != null)
            {
                // height dem textbox anpassen
                Height = txtTextBox.Height;
            }
        }
        /// <summary>
        /// Setting Height here raises SizeChanged once more, but the second pass finds the same
        /// height and so does not change it again.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            if (txtTextBox != null)
            {
                // height dem textbox anpassen
                Height = txtTextBox.Height;
            }
        }

        #endregion

        #region eventhandling

        void txtTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // A printable key on a multi-line text opens the editor through a delayed call with 50
            // and swallows the character, so the locked first line is not touched. Control
            // characters such as Backspace or Enter are excluded by char.IsControl.
            if (IsMultiLineText() && OpenOnNonControlKeyPress && !char.IsControl(e.KeyChar))
            {
                txtTextBox.PELMETRAShowDialogTextEditorDelayed(50);

                e.Handled = true;
            }
        }

        void txtTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyData must match Ctrl+Delete exactly, so Ctrl+Shift+Delete does not clear.
            // Clearing empties the whole text; SuppressKeyPress stops the following KeyPress from
            // reaching the box.
            if (IsMultiLineText() && e.KeyData == (Keys.Control | Keys.Delete))
            {
                SetMultiLineText("");

                e.Handled = true;

                e.SuppressKeyPress = true;
            }
        }

        //
        // abwärtskompatibilität
        void txtTextBox_TextChangedManually(object sender, EventArgs e)
        {
            // Manual edits are copied only for single-line text; for multi-line text the box holds
            // just the first line, and copying it would drop the other lines.
            if (!IsMultiLineText())
            {
                SetMultiLineText(txtTextBox.Text);
            }
        }

        //
        // abwärtskompatibilität
        void txtTextBox_TextChanged(object sender, EventArgs e)
        {
            // Every inner-box text change sends a ControlTextChange notification, independently of
            // whether MultiLineText changes.
            PELMETRADataChangedNotification(PELMETRANotificationEventType.ControlTextChange);
        }

        //
        // abwärtskompatibilität
        void txtTextBox_ShowDialogCustomTextEditor(object sender, HandledEventArgs e)
        {
            // Handled is set first, so the caller sees the request as dealt with here.
            e.Handled = true;

            // The dialog starts from the current full text and is disposed by the using block;
            // only OK writes back, while Cancel leaves the text unchanged.
            using (PELMETRADialogEditMultiLineText f = new PELMETRADialogEditMultiLineText(this.MultiLineText, this))
            {
                this.MTXEditorFormSettings.ApplyTo(f, this.MTXEditorFormContextMenuStrip);
                
                this.MTXEditorControlSettings.ApplyTo(f.MTXTextControl);

                if (f.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    SetMultiLineText(f.MultiLineText);
                }
            }
        }

        private void txtTextBox_ContextMenuStripChanged(object sender, EventArgs e)
        {
            // Reacts whenever the inner box gets a new menu, so an edit menu attached later, e.g.
            // through PELMETRAAttachToFormEditBaseTextContextMenu, still gets the document-tag
            // item.
            if ((txtTextBox.ContextMenuStrip is PELMETRAContextMenuEditText) &&
                this.UseDocumentTagContextProvider)
            {
                this.AttachOpenDocumentTagToContextMenu(txtTextBox.ContextMenuStrip);
            }
        }
        #endregion

        #region IE2KMultiLineTextOpenDocumentTagMenuProvider Members

        public void AttachOpenDocumentTagToContextMenu(ContextMenuStrip yContextMenuStrip)
        {
            PELMETRAContextMenuEditText editMenu = yContextMenuStrip as PELMETRAContextMenuEditText;

            // Nothing is added when no provider is found or it reports that it cannot show tags.
            // The item is looked up by name and inserted at index 0 only if missing, with Ctrl+T
            // as its shortcut.
            if ((editMenu != null) && FindTagsProvider())
            {
                if (editMenu["TEXT_NAME_OPEN_DOCUMENT_TAGS"] == null)
                editMenu.PELMETRAInsertItem(0,
                                       "TEXT_NAME_OPEN_DOCUMENT_TAGS",
                                       "Textbaustein einfügen",
                                       Shortcut.CtrlT,
                                       PELMETRAImageNames.TEMPLATES.TextTemplate,
                                       PELMETRASeparator.No,
                                       "");


                // These handlers are removed before being added, so attaching the same menu twice
                // subscribes only once.
                editMenu.PELMETRABeforePopup -= new PELMETRAContextMenuBeforePopupEventHandler(EditMenu_PELMETRABeforePopup);
                editMenu.PELMETRAMenuItemClicked -= new PELMETRAContextMenuItemClickedEventHandler(EditMenu_PELMETRAMenuItemClicked);
                editMenu.PELMETRABeforePopup += new PELMETRAContextMenuBeforePopupEventHandler(EditMenu_PELMETRABeforePopup);
                editMenu.PELMETRAMenuItemClicked += new PELMETRAContextMenuItemClickedEventHandler(EditMenu_PELMETRAMenuItemClicked);
            }
        }

        private void EditMenu_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
        {
            // Acts only while the inner box still uses an edit menu and only for the document-tag
            // item, identified by name.
            if ((txtTextBox.ContextMenuStrip is PELMETRAContextMenuEditText) &&
                e.ClickedItem.Name == "TEXT_NAME_OPEN_DOCUMENT_TAGS")
            {
                OnPELMETRAOpenFormDocumentTags();
            }
        }

        private void EditMenu_PELMETRABeforePopup(object sender, PELMETRAContextMenuBeforePopupEventArgs e)
        {
            PELMETRAContextMenuEditText editMenu = txtTextBox.ContextMenuStrip as PELMETRAContextMenuEditText;

            if (editMenu != null)
            {
                // Re-evaluated on every popup, so the provider's current answer decides
                // visibility; because the inner box is read-only for multi-line text, the item is
                // disabled in that case.
                PELMETRAMenuItem iOpenTags = editMenu["TEXT_NAME_OPEN_DOCUMENT_TAGS"];

                if (iOpenTags != null)
                {
                    iOpenTags.Available = FindTagsProvider();
                    iOpenTags.Enabled = (!txtTextBox.ReadOnly && Enabled);
                }
            }
        }

        private bool FindTagsProvider()
        {
            // True only when FindParent returns a provider and its CanShowFormDocumentTags returns
            // true.
            IE2KDocumentTagContextProvider tagContextProvider = FindParent<IE2KDocumentTagContextProvider>();

            return
            (
                (tagContextProvider != null) &&
                tagContextProvider.CanShowFormDocumentTags()
            );
        }


        private void OnPELMETRAOpenFormDocumentTags()
        {
            // Does nothing when no provider is found.
            IE2KDocumentTagContextProvider tagContextProvider = FindParent<IE2KDocumentTagContextProvider>();

            if (tagContextProvider != null)
            {
                tagContextProvider.ShowFormDocumentTags();
            }
        }

		#endregion

 

    }
}
