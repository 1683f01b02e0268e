/*
 * Panel that lists invalid characters found in the parent document editor and acts on them. The
 * top tool strip starts a check, clears the error marks in the text, or raises ButtonCloseClick.
 * The bottom strip and the list's context menu tick or untick every row, and the bottom strip can
 * delete or replace the ticked characters. Each list item carries a CheckErrorInfo whose Tag holds
 * the character's offset as an int. That offset is passed to the parent to select one character or
 * to change many, and after a change the check is run again. Buttons and handlers are attached
 * only when CALNETECRunMode.Active is true.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.ToolStrips;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;


namespace CALNETEC.Windows.Forms.Documents
{
    public class PELMETRADocumentValidationControl : PELMETRAUserControl
    {

        /// <summary>
        /// Item names shared by the tool strips, the context menu and the click switches. MARK_ALL
        /// and MARK_NONE appear both in the context menu and in the bottom strip, so one case label
        /// serves each.
        /// </summary>
        public const string NAME_MARK_ALL = "MARK_ALL";
        public const string NAME_MARK_NONE = "MARK_NONE";
        public const string NAME_CHECKCHARS = "CHECKCHARS";
        public const string NAME_HIDE_TEXT_ERRORS = "HIDE_TEXT_MARKS";
        public const string NAME_CLOSE = "CLOSE";
        public const string NAME_REMOVEALL = "REMOVEALL";
        public const string NAME_CHANGEALL = "CHANGEALL";
        public const string NAME_CHANGEALL_WITH = "NAME_CHANGEALL_WITH";

        #region Private Member Variables
        /// <summary>
        /// Set only by the public constructor. StartCheck does nothing while it is null.
        /// </summary>
        private PELMETRADocumentEditControl _parent;
        private PELMETRAContextMenuStrip ctxListe;
        /// <summary>
        /// Replaced with a new CheckErrorListener each time a check starts and each time the marks
        /// are cleared.
        /// </summary>
        private CheckErrorListener _listener;
        #endregion

        #region Events
        [System.ComponentModel.Category("PELMETRADocumentValidationControl")]
        public event EventHandler ButtonCloseClick
        {
            add { this.Events.AddHandler(_eventKeyButtonCloseClick, value); }
            remove { this.Events.RemoveHandler(_eventKeyButtonCloseClick, value); }
        }
        /// <summary>
        /// Per-instance key that identifies this event's handler slot in the Events list. It is
        /// assigned by the field initializer, before any constructor body runs.
        /// </summary>
        private Object _eventKeyButtonCloseClick = new Object();

        protected bool IsHookedButtonCloseClick()
        {
            return this.Events[_eventKeyButtonCloseClick] != null;
        }

        /// <summary>
        /// Does nothing when no handler is attached. Otherwise it calls the combined delegate once
        /// with the given sender.
        /// </summary>
        private void RaiseButtonCloseClick(object ySender, EventArgs yArgs)
        {
            EventHandler handler;
            handler = (EventHandler)this.Events[_eventKeyButtonCloseClick];

            if (handler == null) return;

            handler(ySender, yArgs);

        }
        #endregion

        private System.ComponentModel.IContainer components;
        private PELMETRAToolStrip tsTop;
        private PELMETRAValidationListView ctlErrorListe;
        private PELMETRAToolStrip tsBottom;
        private ToolTip toolTip;
        private Label lblOk;
        private Label lblChecking;

        /// <summary>
        /// When CALNETECRunMode.Active is false, the controls from InitializeComponent exist but
        /// have no images, buttons, context menu or event handlers.
        /// </summary>
        private PELMETRADocumentValidationControl()
        {
            InitializeComponent();


            if (Common.CALNETECRunMode.Active)
            {
                lblOk.Image = ImageListStatifier.GetEnsuredImage(CALNETEC.Windows.Forms.Images.PELMETRAImageNames.TEXT.TextOk);
                lblChecking.Image = ImageListStatifier.GetEnsuredImage(CALNETEC.Windows.Forms.Images.PELMETRAImageNames.TEXT.TextSearch);
                ctxListe = new PELMETRAContextMenuStrip(components, "CTXLISTE", "");
                ctxListe.PELMETRAMenuItemClicked += new PELMETRAContextMenuItemClickedEventHandler(ctxListe_PELMETRAMenuItemClicked);
                ctxListe.PELMETRAAddItem(NAME_MARK_ALL, "Alle auswählen",
                            System.Windows.Forms.Shortcut.CtrlA, "", PELMETRASeparator.No, "");
                ctxListe.PELMETRAAddItem(NAME_MARK_NONE, "Keine auswählen",
                            System.Windows.Forms.Shortcut.CtrlN, "", PELMETRASeparator.No, "");
                ctlErrorListe.ContextMenuStrip = ctxListe;

                ctlErrorListe.PELMETRAListViewItemsSelected += new PELMETRAListViewSelectedItemsEventHandler(ctlErrorListe_PELMETRAListViewItemsSelected);
                ctlErrorListe.PELMETRAListViewItemsCheckStateChanged += new PELMETRAListViewItemsEventHandler(ctlErrorListe_PELMETRAListViewItemsCheckStateChanged);


                this.tsTop.PELMETRAAddButton(
                    NAME_CHECKCHARS, "Start",
                    System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText,
                    CALNETEC.Windows.Forms.Images.PELMETRAImageNames.TEXT.TextCheck,
                    "Prüfung auf ungültige Zeichen starten...");

                this.tsTop.PELMETRAAddButton(
                    NAME_CLOSE, "Schließen",
                    System.Windows.Forms.ToolStripItemDisplayStyle.Image,
                    CALNETEC.Windows.Forms.Images.PELMETRAImageNames.DOCKING.DockClose,
                    "",
                    ToolStripItemAlignment.Right);

                this.tsTop.PELMETRAAddButton(
                    NAME_HIDE_TEXT_ERRORS, "Markierungen löschen",
                    System.Windows.Forms.ToolStripItemDisplayStyle.Text,
                    "",
                    "Alle Fehlermarkierungen im Text löschen",
                    ToolStripItemAlignment.Right);

                this.tsTop.ItemClicked += new ToolStripItemClickedEventHandler(this.tsTop_ItemClicked);

                this.tsBottom.PELMETRAAddButton(
                    NAME_MARK_ALL, "Alle Zeilen auswählen",
                    ToolStripItemDisplayStyle.ImageAndText,
                    CALNETEC.Windows.Forms.Images.PELMETRAImageNames.CHECKBOX.Checked,
                    "Alle Zeilen in der Liste auswählen");

                this.tsBottom.PELMETRAAddButton(
                    NAME_MARK_NONE, "Keine auswählen",
                    ToolStripItemDisplayStyle.ImageAndText,
                    CALNETEC.Windows.Forms.Images.PELMETRAImageNames.CHECKBOX.Unchecked,
                    "Keine Zeilen in der Liste auswählen");

                this.tsBottom.PELMETRAAddButton(
                    NAME_REMOVEALL, "Ausgewählte Zeichen löschen",
                    ToolStripItemDisplayStyle.ImageAndText,
                    CALNETEC.Windows.Forms.Images.PELMETRAImageNames.EDIT.Delete,
                    "Alle in der Liste ausgewählten Zeichen im Text löschen");

                this.tsBottom.PELMETRAAddButton(
                    NAME_CHANGEALL, "Ausgewählte Zeichen ersetzen durch:",
                    ToolStripItemDisplayStyle.ImageAndText,
                    CALNETEC.Windows.Forms.Images.PELMETRAImageNames.EDIT.Replace,
                    "Alle in der Liste ausgewählten Zeichen durch den Inhalt der Combobox ersetzen");

                // The replacement combo box is created with a single space, and its tooltip names
                // the space as the default replacement.
                ToolStripComboBox cb =
                this.tsBottom.AddComboBox(NAME_CHANGEALL_WITH, " ", 40,
                    ComboBoxStyle.DropDown, "Der Standardwert für die Ersetzung ist 'Leerzeichen'");
                cb.FlatStyle = FlatStyle.System;
                
                this.tsBottom.ItemClicked += new ToolStripItemClickedEventHandler(this.tsBottom_ItemClicked);


                // Vertical padding on the bottom strip, which InitializeComponent sets to a Flow
                // layout.
                this.tsBottom.Padding = new Padding(0, 6, 0, 6);
            }

            

        }

        /// <summary>
        /// Chains to the private constructor first, so the whole UI is built before the parent is
        /// stored.
        /// </summary>
        public PELMETRADocumentValidationControl(PELMETRADocumentEditControl yParent) : this(){
            _parent = yParent;
        }


        public void StartCheck()
        {
            if (_parent != null) this.OnCheckChars();
        }

        #region Events

        /// <summary>
        /// On load, only the top strip is left visible. The list, the bottom strip and both status
        /// labels are hidden.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.ctlErrorListe.Visible = false;
            this.tsBottom.Visible = false;
            this.lblOk.Visible = false;
            this.lblChecking.Visible = false;

        }

        void ctxListe_PELMETRAMenuItemClicked(object sender, CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuItemClickedEventArgs e)
        {
            switch (e.ClickedItem.Name)
            {
                // Both cases tick or untick every row and then refresh the enabled state of the
                // bottom buttons straight away.
                case NAME_MARK_ALL:
                    this.ctlErrorListe.PELMETRASetAllItemsCheckState(CheckState.Checked);
                    this.XAbleMenuItemsBottom();
                    break;
                case NAME_MARK_NONE:
                    this.ctlErrorListe.PELMETRASetAllItemsCheckState(CheckState.Unchecked);
                    this.XAbleMenuItemsBottom();
                    break;
            }
        }

        private void tsTop_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            switch (e.ClickedItem.Name)
            {
                case NAME_CHECKCHARS:
                    this.OnCheckChars();
                    break;
                case NAME_HIDE_TEXT_ERRORS:
                    this.OnHideTextMarks();
                    break;
                case NAME_CLOSE:
                    this.RaiseButtonCloseClick(this,System.EventArgs.Empty);
                    break;
            }
        }

        private void tsBottom_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            switch (e.ClickedItem.Name)
            {
                case NAME_MARK_ALL:
                    this.ctlErrorListe.PELMETRASetAllItemsCheckState(CheckState.Checked);
                    this.XAbleMenuItemsBottom();
                    break;
                case NAME_MARK_NONE:
                    this.ctlErrorListe.PELMETRASetAllItemsCheckState(CheckState.Unchecked);
                    this.XAbleMenuItemsBottom();
                    break;
                case NAME_REMOVEALL:
                    this.OnRemoveAllItems();
                    break;
                case NAME_CHANGEALL:
                    // Passes the combo box's current text, so an untouched box replaces each
                    // ticked character with a space.
                    this.OnChangeAllItems(this.tsBottom[NAME_CHANGEALL_WITH].Text);
                    break;
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Asks the parent to remove every error mark. It then starts a new listener, empties the
        /// list and re-enables it, so old offsets cannot be acted on.
        /// </summary>
        private void OnHideTextMarks()
        {
            _parent.PELMETRAHideAllTextErrorMarks();
            _listener = new CheckErrorListener();
            this.ctlErrorListe.PELMETRAClearList();
            this.ctlErrorListe.Enabled = true;
        }

        private void OnRemoveAllItems()
        {
            // Deleting is a replacement with the empty string. OnChangeAllItems uses that empty
            // string to choose the "deleting" message.
            this.OnChangeAllItems("");
            
        }

        private void OnChangeAllItems(string yText)
        {

            // Gathers the offsets of the ticked rows. Rows whose Tag is not a CheckErrorInfo are
            // skipped. If two rows are ticked at offsets 4 and 9 and the text is "-", the parent
            // receives [4, 9] and "-".
            List<int> _replacingPoints = new List<int>();
            
            foreach (PELMETRAListViewItem item in this.ctlErrorListe.PELMETRAGetCheckedListViewItems(true))
            {
                CheckErrorInfo errInfo = item.Tag as CheckErrorInfo;
                if (errInfo != null)
                {
                    // Unboxing cast: the Tag must hold a boxed int, or this throws
                    // InvalidCastException.
                    _replacingPoints.Add((int)errInfo.Tag);
                }
            }

            // With nothing ticked, the method returns without touching the UI or the parent, and
            // no recheck happens.
            if (_replacingPoints.Count > 0)
            {
                try
                {
                    this.tsTop.Enabled = false;
                    this.lblChecking.Visible = true;
                    if (yText == "")
                    {
                        this.lblChecking.Text = "Bitte warten, Löschen läuft...";
                    }
                    else
                    {
                        this.lblChecking.Text = "Bitte warten, Ersetzung läuft...";
                    }
                    this.lblOk.Visible = false;
                    // Update forces a repaint, so the wait message is drawn before the synchronous
                    // call to the parent blocks the UI thread.
                    this.Update();
                    _parent.PELMETRAChangeAllCharsOnPositions(_replacingPoints.ToArray(), yText);
                }
                finally
                {
                    this.lblChecking.Visible = false;
                    this.tsTop.Enabled = true;
                }
                // Runs the check again so the list reflects the text after the change.
                this.OnCheckChars();
            }
        }

        /// <summary>
        /// Shows the "check running" message and disables the top strip while a new listener is
        /// created. The finally block hides the message and re-enables the strip whatever happens.
        /// </summary>
        private void OnCheckChars()
        {

            try
            {
                this.tsTop.Enabled = false;
                this.lblChecking.Visible = true;
                this.lblChecking.Text = "Bitte warten, Prüfung läuft...";
                this.lblOk.Visible = false;
                this.Update();
                _listener = new CheckErrorListener();

            }
            finally
            {
                this.lblChecking.Visible = false;
                this.tsTop.Enabled = true;
            }

        }

        #endregion


        /// <summary>
        /// Selecting a row selects exactly one character in the parent, at the offset stored in
        /// that row's CheckErrorInfo.Tag. Rows without that tag are ignored.
        /// </summary>
        private void ctlErrorListe_PELMETRAListViewItemsSelected(object sender, PELMETRAListViewSelectedItemsEventArgs e)
        {
            if (e.PELMETRAFirstSelectedItem != null)
            {
                CheckErrorInfo errInfo = e.PELMETRAFirstSelectedItem.Tag as CheckErrorInfo;

                if (errInfo != null)
                {
                    int offset = (int)errInfo.Tag;
                    _parent.PELMETRASelectText(offset, 1);
                }
            }
        }

        private void ctlErrorListe_PELMETRAListViewItemsCheckStateChanged(object sender, PELMETRAListViewItemsEventArgs e)
        {
            this.XAbleMenuItemsBottom();
        }

        /// <summary>
        /// Enables delete, replace and the replacement box only when at least one row is ticked.
        /// With 0 ticked rows all three are disabled, and with 1 or more they are enabled.
        /// </summary>
        private void XAbleMenuItemsBottom()
        {
            int _markedcount = this.ctlErrorListe.PELMETRAGetCheckedListViewItems(true).Length;
            tsBottom[NAME_REMOVEALL].Enabled = _markedcount > 0;
            tsBottom[NAME_CHANGEALL].Enabled = _markedcount > 0;
            tsBottom[NAME_CHANGEALL_WITH].Enabled = _markedcount > 0;
            
        }


        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Disposing the components container also disposes the ToolTip, because the ToolTip was
        /// constructed with that container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Controls are docked in reverse order of addition. tsTop, added last, takes the top edge
        /// first, then lblChecking, lblOk and tsBottom stack below it, and the Fill list, added
        /// first, gets the remaining space.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new ToolTip(this.components);
            this.lblOk = new Label();
            this.lblChecking = new Label();
            this.ctlErrorListe = new PELMETRAValidationListView();
            this.tsBottom = new PELMETRAToolStrip();
            this.tsTop = new PELMETRAToolStrip();
            ((System.ComponentModel.ISupportInitialize)(this.ctlErrorListe)).BeginInit();
            this.SuspendLayout();
            // 
            // toolTip
            // 
            this.toolTip.AutoPopDelay = 10000;
            this.toolTip.InitialDelay = 500;
            this.toolTip.ReshowDelay = 100;
            // 
            // lblOk
            // 
            this.lblOk.Dock = DockStyle.Top;
            this.lblOk.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblOk.Location = new System.Drawing.Point(0, 61);
            this.lblOk.Name = "lblOk";
            this.lblOk.Size = new System.Drawing.Size(281, 36);
            this.lblOk.TabIndex = 3;
            this.lblOk.Text = "Es gibt keine ungültigen Zeichen im Text!";
            this.lblOk.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblChecking
            // 
            this.lblChecking.Dock = DockStyle.Top;
            this.lblChecking.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblChecking.Location = new System.Drawing.Point(0, 25);
            this.lblChecking.Name = "lblChecking";
            this.lblChecking.Size = new System.Drawing.Size(281, 36);
            this.lblChecking.TabIndex = 4;
            this.lblChecking.Text = "Bitte warten, Prüfung läuft ...";
            this.lblChecking.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ctlErrorListe
            // 
            this.ctlErrorListe.DateTimeVisible = false;
            this.ctlErrorListe.Dock = DockStyle.Fill;
            this.ctlErrorListe.FullRowSelect = true;
            this.ctlErrorListe.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.ctlErrorListe.HideSelection = false;
            this.ctlErrorListe.Location = new System.Drawing.Point(0, 116);
            this.ctlErrorListe.MultiSelect = false;
            this.ctlErrorListe.Name = "ctlErrorListe";
            this.ctlErrorListe.Size = new System.Drawing.Size(281, 151);
            this.ctlErrorListe.TabIndex = 1;
            this.ctlErrorListe.UseCheckBoxes = true;
            this.ctlErrorListe.UseCompatibleStateImageBehavior = false;
            this.ctlErrorListe.View = System.Windows.Forms.View.Details;
            // 
            // tsBottom
            // 
            this.tsBottom.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsBottom.LayoutStyle = ToolStripLayoutStyle.Flow;
            this.tsBottom.Location = new System.Drawing.Point(0, 97);
            this.tsBottom.Name = "tsBottom";
            this.tsBottom.Size = new System.Drawing.Size(281, 19);
            this.tsBottom.TabIndex = 2;
            // 
            // tsTop
            // 
            this.tsTop.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsTop.Location = new System.Drawing.Point(0, 0);
            this.tsTop.Name = "tsTop";
            this.tsTop.Size = new System.Drawing.Size(281, 25);
            this.tsTop.TabIndex = 0;
            
            // 
            // PELMETRADocumentValidationControl
            // 
            this.Controls.Add(this.ctlErrorListe);
            this.Controls.Add(this.tsBottom);
            this.Controls.Add(this.lblOk);
            this.Controls.Add(this.lblChecking);
            this.Controls.Add(this.tsTop);
            this.MinimumSize = new System.Drawing.Size(200, 100);
            this.Name = "PELMETRADocumentValidationControl";
            this.Size = new System.Drawing.Size(281, 267);
            ((System.ComponentModel.ISupportInitialize)(this.ctlErrorListe)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
