/*
 * Runs the character check on a parent edit control as a tool window and lets the user delete or
 * replace the invalid characters it finds. A check starts from StartCheck or the Start button.
 * OnCheckChars locks the toolstrips, shows a marquee, subscribes to the parent's check-ended event
 * and starts the check in the background. The handler unsubscribes and moves the result onto the
 * UI thread, which then shows either the error list or the OK label. The delete and replace
 * buttons take the text offsets of the checked list rows, have the parent change them, and then
 * run a fresh check because the old offsets no longer match the text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.ProgressBars;
using CALNETEC.Windows.Forms.RTFTextBoxes;
using CALNETEC.Windows.Forms.ToolStrips;
using CALNETEC.Windows.Forms.ToolWindows;

namespace CALNETEC.Windows.Forms.Documents
{
    public class PELMETRADocumentCheckCharsetControl : PELMETRAToolWindowBaseControl
    {
        public const string NAME_MARK_ALL       = "MARK_ALL";
        public const string NAME_MARK_NONE      = "MARK_NONE";
        public const string NAME_CHECKCHARS     = "CHECKCHARS";
        public const string NAME_HIDE_TEXT_ERRORS = "HIDE_TEXT_MARKS";
        public const string NAME_REMOVEALL = "REMOVEALL";
        public const string NAME_CHANGEALL = "CHANGEALL";
        public const string NAME_CHANGEALL_WITH = "NAME_CHANGEALL_WITH";
        /// <summary>
        /// Set only by the public constructor; the private one leaves it null, and only StartCheck
        /// guards against that.
        /// </summary>
        private PELMETRADocumentEditControl _parent;
        private PELMETRAContextMenuStrip ctxListe;
        private IContainer components;
        private PELMETRAToolStrip tsTop;
        private PELMETRAValidationListView ctlErrorListe;
        private PELMETRAToolStrip tsBottom;
        private Label lblOk;
        private Label lblChecking;
        private PELMETRAProgressBar ctlProgress;

        /// <summary>
        /// The menu, buttons and handlers are built only when CALNETECRunMode.Active is true;
        /// otherwise the control keeps the bare designer layout.
        /// </summary>
        private PELMETRADocumentCheckCharsetControl()
            : base()
        {
            InitializeComponent();
            if (CALNETECRunMode.Active)
            {
                lblOk.Image = ImageListStatifier.GetEnsuredImage(Images.PELMETRAImageNames.TEXT.TextOk);
                lblChecking.Image = ImageListStatifier.GetEnsuredImage(Images.PELMETRAImageNames.TEXT.TextSearch);

                // Kontextmenü im ListView:
                ctxListe = new PELMETRAContextMenuStrip(components, 
                                                   "CTXLISTE", 
                                                   "");
                ctxListe.PELMETRAMenuItemClicked += new PELMETRAContextMenuItemClickedEventHandler(
                                                        ctxListe_PELMETRAMenuItemClicked);
                // These names match the bottom toolstrip's mark buttons, so both handlers use the
                // same constants and act the same way.
                ctxListe.PELMETRAAddItem(NAME_MARK_ALL,
                                    "Alle auswählen",
                                    Shortcut.CtrlA,
                                    "",
                                    PELMETRASeparator.No,
                                    "");
                ctxListe.PELMETRAAddItem(NAME_MARK_NONE,
                                    "Keine auswählen",
                                    Shortcut.CtrlN,
                                    "",
                                    PELMETRASeparator.No,
                                    "");
                ctlErrorListe.ContextMenuStrip = ctxListe;
                ctlErrorListe.PELMETRAListViewItemsSelected +=
                    new PELMETRAListViewSelectedItemsEventHandler(
                        ctlErrorListe_PELMETRAListViewItemsSelected);
                ctlErrorListe.PELMETRAListViewItemsCheckStateChanged +=
                    new PELMETRAListViewItemsEventHandler(
                        ctlErrorListe_PELMETRAListViewItemsCheckStateChanged);

                // Oberes Toolstrip:
                tsTop.PELMETRAAddButton(NAME_CHECKCHARS,
                                   "Start",
                                   ToolStripItemDisplayStyle.ImageAndText,
                                   Images.PELMETRAImageNames.TEXT.TextCheck,
                                   "Prüfung auf ungültige Zeichen starten...");
                tsTop.PELMETRAAddButton(NAME_HIDE_TEXT_ERRORS,
                                   "Markierungen löschen",
                                   ToolStripItemDisplayStyle.Text,
                                   "",
                                   "Alle Fehlermarkierungen im Text löschen",
                                   ToolStripItemAlignment.Right);
                tsTop.ItemClicked += new ToolStripItemClickedEventHandler(tsTop_ItemClicked);


                // Unterer Toolstrip:
                tsBottom.PELMETRAAddButton(NAME_MARK_ALL,
                                      "Alle Zeilen auswählen",
                                      ToolStripItemDisplayStyle.ImageAndText,
                                      Images.PELMETRAImageNames.CHECKBOX.Checked,
                                      "Alle Zeilen in der Liste auswählen");
                tsBottom.PELMETRAAddButton(NAME_MARK_NONE,
                                      "Keine auswählen",
                                      ToolStripItemDisplayStyle.ImageAndText,
                                      Images.PELMETRAImageNames.CHECKBOX.Unchecked,
                                      "Keine Zeilen in der Liste auswählen");
                tsBottom.PELMETRAAddButton(NAME_REMOVEALL,
                                      "Ausgewählte Zeichen löschen",
                                      ToolStripItemDisplayStyle.ImageAndText,
                                      Images.PELMETRAImageNames.EDIT.Delete,
                                      "Alle in der Liste ausgewählten Zeichen im Text löschen");
                tsBottom.PELMETRAAddButton(NAME_CHANGEALL,
                                      "Ausgewählte Zeichen ersetzen durch:",
                                      ToolStripItemDisplayStyle.ImageAndText,
                                      Images.PELMETRAImageNames.EDIT.Replace,
                                      "Alle in der Liste ausgewählten Zeichen durch den Inhalt der Combobox ersetzen");
                // The combobox starts with a single space, so replacing without editing it turns
                // each checked character into a blank.
                ToolStripComboBox yCB = tsBottom.AddComboBox(NAME_CHANGEALL_WITH,
                        " ",
                        40,
                        ComboBoxStyle.DropDown,
                        "Der Standardwert für die Ersetzung ist 'Leerzeichen'");
                yCB.FlatStyle = FlatStyle.System;
                tsBottom.ItemClicked += new ToolStripItemClickedEventHandler(tsBottom_ItemClicked);
                tsBottom.Padding = new Padding(0, 6, 0, 6);
            }
        }

        /// <summary>
        /// Chains to the private constructor first, so the UI is complete before the parent is
        /// stored.
        /// </summary>
        public PELMETRADocumentCheckCharsetControl(PELMETRADocumentEditControl yParent)
            : this()
        {
            _parent = yParent;
        }

        /// <summary>
        /// Does nothing without a parent, because OnCheckChars dereferences _parent straight away.
        /// </summary>
        public void StartCheck()
        {
            if (_parent != null)
            {
                OnCheckChars();
            }
        }


        #region Form and controls event handlers
        /// <summary>
        /// The list, bottom strip and status labels stay hidden until a check finishes and chooses
        /// what to show.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Liste und Statuscontrols unsichtbar machen, bis die Prüfung begonnen wird:
            ctlErrorListe.Visible = false;
            tsBottom.Visible = false;
            lblOk.Visible = false;
            lblChecking.Visible = false;
        }


        private void ctxListe_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
        {
            switch (e.ClickedItem.Name)
            {
                case NAME_MARK_ALL:
                    ctlErrorListe.PELMETRASetAllItemsCheckState(CheckState.Checked);
                    XAbleMenuItemsBottom();
                    break;
                case NAME_MARK_NONE:
                    ctlErrorListe.PELMETRASetAllItemsCheckState(CheckState.Unchecked);
                    XAbleMenuItemsBottom();
                    break;
            }
        }


        private void tsTop_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            switch (e.ClickedItem.Name)
            {
                case NAME_CHECKCHARS:
                    OnCheckChars();
                    break;
                case NAME_HIDE_TEXT_ERRORS:
                    OnHideTextMarks();
                    break;
            }
        }


        private void tsBottom_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            switch (e.ClickedItem.Name)
            {
                case NAME_MARK_ALL:
                    ctlErrorListe.PELMETRASetAllItemsCheckState(CheckState.Checked);
                    XAbleMenuItemsBottom();
                    break;
                case NAME_MARK_NONE:
                    ctlErrorListe.PELMETRASetAllItemsCheckState(CheckState.Unchecked);
                    XAbleMenuItemsBottom();
                    break;
                case NAME_REMOVEALL:
                    OnRemoveAllItems();
                    break;
                case NAME_CHANGEALL:
                    // The replacement text is read from the combobox when the button is clicked,
                    // so typed text is used as it stands.
                    OnChangeAllItems(tsBottom[NAME_CHANGEALL_WITH].Text);
                    break;
            }
        }
        #endregion


        /// <summary>
        /// Clears the highlights in the parent and empties the list, but does not hide the list or
        /// the bottom strip.
        /// </summary>
        private void OnHideTextMarks()
        {
            _parent.PELMETRAHideAllTextErrorMarks();
            ctlErrorListe.PELMETRAClearList();
            ctlErrorListe.Enabled = true;
        }


        /// <summary>
        /// An empty replacement is how OnChangeAllItems deletes characters and picks the delete
        /// status text.
        /// </summary>
        private void OnRemoveAllItems()
        {
            OnChangeAllItems("");
        }


        /// <summary>
        /// Each checked row's Tag holds a CheckErrorInfo whose own Tag is the original
        /// PELMETRADocumentCheckError, so the text offsets come straight from the last check.
        /// </summary>
        private void OnChangeAllItems(string yText)
        {
            var yPIList = new List<int>();
            foreach (PELMETRAListViewItem yLVItem in ctlErrorListe.PELMETRAGetCheckedListViewItems(true))
            {
                var yErrInfo = yLVItem.Tag as CheckErrorInfo;
                if (yErrInfo != null)
                {
                    yPIList.Add(((PELMETRADocumentCheckError)yErrInfo.Tag).Index);
                }
            }
            // With no checked rows nothing is changed and no new check runs.
            if (yPIList.Count > 0)
            {
                try
                {
                    // Only the top strip is locked, so a new check cannot start while the text is
                    // being changed.
                    tsTop.Enabled = false;
                    ctlProgress.Visible = true;
                    ctlProgress.PELMETRAShowMarquee();
                    lblChecking.Visible = true;
                    if (yText == "")
                    {
                        lblChecking.Text = "Bitte warten, Löschen läuft...";
                    }
                    else
                    {
                        lblChecking.Text = "Bitte warten, Ersetzung läuft...";
                    }
                    lblOk.Visible = false;
                    // Forces a repaint so the marquee and status text appear before the parent's
                    // blocking call.
                    base.Update();
                    // All offsets go to the parent in a single call.
                    _parent.PELMETRAChangeAllCharsOnPositions(yPIList.ToArray(), yText);
                }
                finally
                {
                    // Restores the status controls even when the parent throws; the exception then
                    // goes on, so the recheck below runs only after a successful change.
                    ctlProgress.PELMETRAEndProgress();
                    ctlProgress.Visible = false;
                    lblChecking.Visible = false;
                    tsTop.Enabled = true;
                }
                // Und nochmal prüfen:
                OnCheckChars();
            }
        }


        /// <summary>
        /// MultiSelect is off, so the first selected row is the only one; it selects the single
        /// faulty character in the parent's text.
        /// </summary>
        private void ctlErrorListe_PELMETRAListViewItemsSelected(object sender,
                                                            PELMETRAListViewSelectedItemsEventArgs e)
        {
            if (e.PELMETRAFirstSelectedItem != null)
            {
                var yErrInfo = e.PELMETRAFirstSelectedItem.Tag as CheckErrorInfo;
                if (yErrInfo != null)
                {
                    int yIndex = ((PELMETRADocumentCheckError)yErrInfo.Tag).Index;
                    _parent.PELMETRASelectText(yIndex, 1);
                }
            }
        }


        private void ctlErrorListe_PELMETRAListViewItemsCheckStateChanged(object sender,
                                                                     PELMETRAListViewItemsEventArgs e)
        {
            XAbleMenuItemsBottom();
        }



        /// <summary>
        /// The delete, replace and replacement-box items are enabled only while at least one row is
        /// checked.
        /// </summary>
        private void XAbleMenuItemsBottom()
        {
            int yChecked = ctlErrorListe.PELMETRAGetCheckedListViewItems(true).Length;
            tsBottom[NAME_REMOVEALL].Enabled = (yChecked > 0);
            tsBottom[NAME_CHANGEALL].Enabled = (yChecked > 0);
            tsBottom[NAME_CHANGEALL_WITH].Enabled = (yChecked > 0);
        }


        /// <summary>
        /// Both toolstrips stay disabled until the result arrives, so the buttons cannot start a
        /// second check meanwhile.
        /// </summary>
        private void OnCheckChars()
        {
            UseWaitCursor = true;
            tsTop.Enabled = false;
            tsBottom.Enabled = false;
            ctlProgress.Visible = true;
            ctlProgress.PELMETRAShowMarquee();
            lblChecking.Visible = true;
            lblChecking.Text = "Bitte warten, Prüfung läuft...";
            lblOk.Visible = false;
            base.Update();
            // One handler is added per started check and removed again when it fires, so each
            // finished check is handled once.
            _parent.PELMETRACheckCharsetAsyncEnded +=
                new PELMETRADocumentCheckCharsetEventHandler(_parent_PELMETRACheckCharsetAsyncEnded);
            _parent.PELMETRACheckCharsetStartASync();
        }


        /// <summary>
        /// May run off the UI thread, so it only unsubscribes and passes the result on.
        /// </summary>
        void _parent_PELMETRACheckCharsetAsyncEnded(object sender, PELMETRADocumentCheckCharsetEventArgs e)
        {
            _parent.PELMETRACheckCharsetAsyncEnded -= new PELMETRADocumentCheckCharsetEventHandler(_parent_PELMETRACheckCharsetAsyncEnded);
            EndCheckCharSetThreadSafe(e);
        }


        /// <summary>
        /// Re-enters itself through Invoke when called from another thread, so all control updates
        /// below run on the UI thread.
        /// </summary>
        private void EndCheckCharSetThreadSafe(PELMETRADocumentCheckCharsetEventArgs e)
        {
            if (this.InvokeRequired)
            {
                var del = new EndCheckCharSetDelegate(EndCheckCharSetThreadSafe);
                // Invoke blocks the calling thread until the UI thread has finished this method.
                this.Invoke(del, new Object[] { e });
            }
            else
            {
                ctlProgress.PELMETRAEndProgress();
                ctlProgress.Visible = false;
                lblChecking.Visible = false;
                // With errors the list is rebuilt from scratch; it is never merged with the rows
                // of an earlier check.
                if (e.Result.HasErrors)
                {
                    ctlErrorListe.Columns[1].Text = "Ungültige Zeichen:";
                    ctlErrorListe.PELMETRAClearList();
                    ctlErrorListe.SymbolSet = PELMETRAValidationListView.PELMETRASymbolSet.Small;
                    // The positions in the rows are worked out from the parent's RTF box as its
                    // text stands now.
                    ctlErrorListe.FillFromCheckErrorListener(
                        e.Result.GetListener(_parent.NativeRTFBox));
                    XAbleMenuItemsBottom();
                    ctlErrorListe.Visible = true;
                    tsBottom.Visible = true;
                }
                else
                {
                    // A clean result clears old rows and hides the list and bottom strip, leaving
                    // only the OK label.
                    ctlErrorListe.PELMETRAClearList();
                    lblOk.Visible = true;
                    ctlErrorListe.Visible = false;
                    tsBottom.Visible = false;
                }
                // Unlocks the toolstrips and resets the cursor in both branches.
                tsTop.Enabled = true;
                tsBottom.Enabled = true;
                UseWaitCursor = false;
            }
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Component Designer generated code
        /// <summary>
        /// Docking is laid out from the last added control backwards: tsTop takes the top edge,
        /// then the progress bar, the checking label, the OK label and tsBottom, which docks to the
        /// top by default. The list fills what remains, which matches the designer positions 0, 25,
        /// 29, 53 and 77.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblOk = new System.Windows.Forms.Label();
            this.lblChecking = new System.Windows.Forms.Label();
            this.ctlErrorListe = new CALNETEC.Windows.Forms.ListViews.PELMETRAValidationListView();
            this.tsBottom = new CALNETEC.Windows.Forms.ToolStrips.PELMETRAToolStrip();
            this.tsTop = new CALNETEC.Windows.Forms.ToolStrips.PELMETRAToolStrip();
            this.ctlProgress = new CALNETEC.Windows.Forms.ProgressBars.PELMETRAProgressBar();
            ((System.ComponentModel.ISupportInitialize)(this.ctlErrorListe)).BeginInit();
            this.SuspendLayout();
            // 
            // lblOk
            // 
            this.lblOk.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblOk.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblOk.Location = new System.Drawing.Point(0, 53);
            this.lblOk.Name = "lblOk";
            this.lblOk.Size = new System.Drawing.Size(281, 24);
            this.lblOk.TabIndex = 3;
            this.lblOk.Text = "Es gibt keine ungültigen Zeichen im Text!";
            this.lblOk.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblChecking
            // 
            this.lblChecking.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblChecking.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblChecking.Location = new System.Drawing.Point(0, 29);
            this.lblChecking.Name = "lblChecking";
            this.lblChecking.Size = new System.Drawing.Size(281, 24);
            this.lblChecking.TabIndex = 4;
            this.lblChecking.Text = "Bitte warten, Prüfung läuft ...";
            this.lblChecking.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ctlErrorListe
            // 
            this.ctlErrorListe.DateTimeVisible = false;
            this.ctlErrorListe.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlErrorListe.FullRowSelect = true;
            this.ctlErrorListe.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.ctlErrorListe.HideSelection = false;
            this.ctlErrorListe.Location = new System.Drawing.Point(0, 77);
            this.ctlErrorListe.MultiSelect = false;
            this.ctlErrorListe.Name = "ctlErrorListe";
            this.ctlErrorListe.Size = new System.Drawing.Size(281, 190);
            this.ctlErrorListe.TabIndex = 1;
            this.ctlErrorListe.UseCheckBoxes = true;
            this.ctlErrorListe.UseCompatibleStateImageBehavior = false;
            this.ctlErrorListe.View = System.Windows.Forms.View.Details;
            // 
            // tsBottom
            // 
            this.tsBottom.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsBottom.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.tsBottom.Location = new System.Drawing.Point(0, 77);
            this.tsBottom.Name = "tsBottom";
            this.tsBottom.Size = new System.Drawing.Size(281, 0);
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
            // ctlProgress
            // 
            this.ctlProgress.Dock = System.Windows.Forms.DockStyle.Top;
            this.ctlProgress.Location = new System.Drawing.Point(0, 25);
            this.ctlProgress.Name = "ctlProgress";
            this.ctlProgress.Size = new System.Drawing.Size(281, 4);
            this.ctlProgress.TabIndex = 5;
            // 
            // PELMETRADocumentCheckCharsetControl
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.ctlErrorListe);
            this.Controls.Add(this.tsBottom);
            this.Controls.Add(this.lblOk);
            this.Controls.Add(this.lblChecking);
            this.Controls.Add(this.ctlProgress);
            this.Controls.Add(this.tsTop);
            this.MinimumSize = new System.Drawing.Size(200, 100);
            this.Name = "PELMETRADocumentCheckCharsetControl";
            this.Size = new System.Drawing.Size(281, 267);
            ((System.ComponentModel.ISupportInitialize)(this.ctlErrorListe)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion


        /// <summary>
        /// Matches EndCheckCharSetThreadSafe's signature so the method can be passed to Invoke.
        /// </summary>
        private delegate void EndCheckCharSetDelegate(PELMETRADocumentCheckCharsetEventArgs e);
    }
}
