/*
 * Builds a search window over one list control's rows and reports the outcome in lblResult. The
 * provider constructor first runs the parameterless one, which creates the controls, and only then
 * reads the list control and header and sets the check boxes and buttons from them. Both buttons
 * read the same options (case, whole words, column from GetLimitToColumn) and hand them to the
 * list control, which does the matching. Neither button does anything while the search box is
 * empty.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListViews;
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.ListControls
{
    /// <summary>
    /// Search window of one list control: finds the next row holding the text (after the first
    /// selected row) or selects all matching rows. With a column header given, the search can be
    /// limited to that column; otherwise all visible columns are searched.
    /// </summary>
    public class PELMETRADialogListControlSearchText : PELMETRADialogWithCloseBox
    {
        /// <summary>
        /// Set only by the provider constructor; both click handlers and GetLimitToColumn read it.
        /// </summary>
        private PELMETRAListControl _listControl;
        /// <summary>
        /// Column the search may be limited to; null means the search always covers all columns.
        /// </summary>
        private PELMETRAListViewColumnHeader _header;

        /// <summary>
        /// Chaining to this() makes sure the check boxes and buttons exist before their states are
        /// set below.
        /// </summary>
        public PELMETRADialogListControlSearchText(IE2KListControlProvider yLCP, PELMETRAListViewColumnHeader yHeader) : this()
        {
            _listControl = yLCP.ListControl;
            _header = yHeader;

            // Without a header there is no column to limit the search to.
            chkLimitToColumn.Enabled = _header != null;
            // When a header is given, the window opens already limited to that column; the user
            // can widen the search by unchecking the box.
            chkLimitToColumn.Checked = _header != null;
            if (_header != null)
                chkLimitToColumn.Text = "Nur in Spalte \"" + _header.Text + "\"";
            // Selecting all matches needs a multi-select list.
            btnSelectAll.Enabled = _listControl.ListView.MultiSelect;
            chkPreserveSelection.Enabled = _listControl.ListView.MultiSelect;
        }

        /// <summary>
        /// Caption, icon and pinned state are set only when CALNETECRunMode.Active is true;
        /// otherwise only the designer layout is built.
        /// </summary>
        public PELMETRADialogListControlSearchText()
        {
            InitializeComponent();
            if (CALNETECRunMode.Active)
            {
                this.PELMETRASetCaptionAndIcon("Suche Text", PELMETRAImageNames.LISTVIEW.Lookup);
                // InitializeComponent sets TopMost to true, so the pin label starts out shown as
                // pinned.
                lblTopMost.Pinned = TopMost;
            }
        }

        /// <summary>
        /// Effective index of the column to search in, or -1 for all columns.
        /// </summary>
        private int GetLimitToColumn()
        {
            if (_header != null && chkLimitToColumn.Checked)
                return _listControl.ListView.PELMETRAColumnHeaders.GetIndexEffective(_header.Name);
            return -1;
        }

        private void btnSearchNext_Click(object sender, EventArgs e)
        {
            // With an empty search text no search runs and lblResult keeps its previous message.
            if (txtSearchText.Text == "")
                return;

            // The search goes on after the first selected row; with nothing selected it starts at
            // the top.
            int start = _listControl.ListView.GetFirstSelectedItemIndex() + 1;
            // Returns the found row index, or a negative value if nothing matched; a column value
            // of -1 means all columns are searched.
            int index = _listControl.PELMETRASearchListView(start, txtSearchText.Text, chkCaseSensitive.Checked, chkWordsOnly.Checked, GetLimitToColumn());
            // The row number is shown 1-based: a match at index 4 is reported as row 5.
            lblResult.Text = index >= 0 ? "Gefunden in Zeile " + (index + 1) : "Nicht gefunden";
        }

        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            if (txtSearchText.Text == "")
                return;

            // Returns how many rows were marked; the preserve-selection flag is passed through to
            // the list control.
            int count = _listControl.PELMETRASearchListViewAndSelectMatches(txtSearchText.Text, chkCaseSensitive.Checked, chkWordsOnly.Checked, chkPreserveSelection.Checked, GetLimitToColumn());
            // A count of 0 is reported the same way as a failed next search.
            lblResult.Text = count > 0 ? count + " Zeile(n) markiert" : "Nicht gefunden";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panelBase = new System.Windows.Forms.Panel();
            this.lblSearchText = new System.Windows.Forms.Label();
            this.txtSearchText = new System.Windows.Forms.TextBox();
            this.chkCaseSensitive = new System.Windows.Forms.CheckBox();
            this.chkWordsOnly = new System.Windows.Forms.CheckBox();
            this.chkLimitToColumn = new System.Windows.Forms.CheckBox();
            this.chkPreserveSelection = new System.Windows.Forms.CheckBox();
            this.lblResult = new System.Windows.Forms.Label();
            this.panelControl = new System.Windows.Forms.Panel();
            this.lblTopMost = new CALNETEC.Windows.Forms.Labels.PELMETRAStateLabelTopMost();
            this.btnSearchNext = new System.Windows.Forms.Button();
            this.btnSelectAll = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.panelBase.SuspendLayout();
            this.panelControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBase
            // 
            this.panelBase.Controls.Add(this.lblSearchText);
            this.panelBase.Controls.Add(this.txtSearchText);
            this.panelBase.Controls.Add(this.chkCaseSensitive);
            this.panelBase.Controls.Add(this.chkWordsOnly);
            this.panelBase.Controls.Add(this.chkLimitToColumn);
            this.panelBase.Controls.Add(this.chkPreserveSelection);
            this.panelBase.Controls.Add(this.lblResult);
            this.panelBase.Controls.Add(this.panelControl);
            this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBase.Location = new System.Drawing.Point(0, 0);
            this.panelBase.Name = "panelBase";
            this.panelBase.Size = new System.Drawing.Size(432, 150);
            this.panelBase.TabIndex = 1;
            // 
            // lblSearchText
            // 
            this.lblSearchText.AutoSize = true;
            this.lblSearchText.Location = new System.Drawing.Point(21, 12);
            this.lblSearchText.Name = "lblSearchText";
            this.lblSearchText.Size = new System.Drawing.Size(51, 13);
            this.lblSearchText.TabIndex = 10;
            this.lblSearchText.Text = "Suche nach:";
            // 
            // txtSearchText
            // 
            this.txtSearchText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSearchText.Location = new System.Drawing.Point(24, 30);
            this.txtSearchText.Name = "txtSearchText";
            this.txtSearchText.Size = new System.Drawing.Size(289, 20);
            this.txtSearchText.TabIndex = 11;
            // 
            // chkCaseSensitive
            // 
            this.chkCaseSensitive.AutoSize = true;
            this.chkCaseSensitive.Location = new System.Drawing.Point(24, 58);
            this.chkCaseSensitive.Name = "chkCaseSensitive";
            this.chkCaseSensitive.Size = new System.Drawing.Size(143, 17);
            this.chkCaseSensitive.TabIndex = 12;
            this.chkCaseSensitive.Text = "Groß-/Kleinschreibung";
            this.chkCaseSensitive.UseVisualStyleBackColor = true;
            // 
            // chkWordsOnly
            // 
            this.chkWordsOnly.AutoSize = true;
            this.chkWordsOnly.Location = new System.Drawing.Point(180, 58);
            this.chkWordsOnly.Name = "chkWordsOnly";
            this.chkWordsOnly.Size = new System.Drawing.Size(124, 17);
            this.chkWordsOnly.TabIndex = 13;
            this.chkWordsOnly.Text = "Nur ganze Wörter";
            this.chkWordsOnly.UseVisualStyleBackColor = true;
            // 
            // chkLimitToColumn
            // 
            this.chkLimitToColumn.AutoSize = true;
            this.chkLimitToColumn.Location = new System.Drawing.Point(24, 81);
            this.chkLimitToColumn.Name = "chkLimitToColumn";
            this.chkLimitToColumn.Size = new System.Drawing.Size(94, 17);
            this.chkLimitToColumn.TabIndex = 14;
            this.chkLimitToColumn.Text = "Nur in Spalte";
            this.chkLimitToColumn.UseVisualStyleBackColor = true;
            // 
            // chkPreserveSelection
            // 
            this.chkPreserveSelection.AutoSize = true;
            this.chkPreserveSelection.Location = new System.Drawing.Point(24, 104);
            this.chkPreserveSelection.Name = "chkPreserveSelection";
            this.chkPreserveSelection.Size = new System.Drawing.Size(179, 17);
            this.chkPreserveSelection.TabIndex = 15;
            this.chkPreserveSelection.Text = "Markierung beibehalten";
            this.chkPreserveSelection.UseVisualStyleBackColor = true;
            // 
            // lblResult
            // 
            this.lblResult.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblResult.Location = new System.Drawing.Point(21, 127);
            this.lblResult.Name = "lblResult";
            this.lblResult.Size = new System.Drawing.Size(292, 17);
            this.lblResult.TabIndex = 16;
            // 
            // panelControl
            // 
            this.panelControl.Controls.Add(this.lblTopMost);
            this.panelControl.Controls.Add(this.btnSearchNext);
            this.panelControl.Controls.Add(this.btnSelectAll);
            this.panelControl.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelControl.Location = new System.Drawing.Point(323, 0);
            this.panelControl.Name = "panelControl";
            this.panelControl.Size = new System.Drawing.Size(109, 150);
            this.panelControl.TabIndex = 17;
            // 
            // lblTopMost
            // 
            this.lblTopMost.BackColor = System.Drawing.Color.Transparent;
            this.lblTopMost.EnableMouseHighLighting = true;
            this.lblTopMost.Location = new System.Drawing.Point(79, 9);
            this.lblTopMost.MinimumSize = new System.Drawing.Size(16, 16);
            this.lblTopMost.Name = "lblTopMost";
            this.lblTopMost.Size = new System.Drawing.Size(18, 19);
            this.lblTopMost.TabIndex = 15;
            this.toolTip.SetToolTip(this.lblTopMost, "Immer sichtbar ?");
            // 
            // btnSearchNext
            // 
            this.btnSearchNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSearchNext.Location = new System.Drawing.Point(19, 29);
            this.btnSearchNext.Name = "btnSearchNext";
            this.btnSearchNext.Size = new System.Drawing.Size(80, 22);
            this.btnSearchNext.TabIndex = 13;
            this.btnSearchNext.Text = "Weitersuchen";
            this.btnSearchNext.UseVisualStyleBackColor = true;
            this.btnSearchNext.Click += new System.EventHandler(this.btnSearchNext_Click);
            // 
            // btnSelectAll
            // 
            this.btnSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectAll.Location = new System.Drawing.Point(19, 57);
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.Size = new System.Drawing.Size(80, 22);
            this.btnSelectAll.TabIndex = 14;
            this.btnSelectAll.Text = "Alle markieren";
            this.btnSelectAll.UseVisualStyleBackColor = true;
            this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
            // 
            // PELMETRADialogListControlSearchText
            // 
            // Enter in the text box searches on.
            this.AcceptButton = this.btnSearchNext;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(432, 182);
            this.Controls.Add(this.panelBase);
            this.MinimumSize = new System.Drawing.Size(448, 221);
            this.Name = "PELMETRADialogListControlSearchText";
            this.Text = "PELMETRADialogListControlSearchText";
            this.TopMost = true;
            this.Controls.SetChildIndex(this.panelBase, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.panelBase.ResumeLayout(false);
            this.panelBase.PerformLayout();
            this.panelControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panelBase;
        private System.Windows.Forms.Label lblSearchText;
        private System.Windows.Forms.TextBox txtSearchText;
        private System.Windows.Forms.CheckBox chkCaseSensitive;
        private System.Windows.Forms.CheckBox chkWordsOnly;
        private System.Windows.Forms.CheckBox chkLimitToColumn;
        private System.Windows.Forms.CheckBox chkPreserveSelection;
        private System.Windows.Forms.Label lblResult;
        private System.Windows.Forms.Panel panelControl;
        private Labels.PELMETRAStateLabelTopMost lblTopMost;
        private System.Windows.Forms.Button btnSearchNext;
        private System.Windows.Forms.Button btnSelectAll;
    }
}
