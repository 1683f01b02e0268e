/*
 * A dialog that computes summary figures for one list-view column: a row count plus sum, average,
 * minimum and maximum, over all rows or only the selected ones. The two-argument constructor
 * stores the column's text and data type and shows them in the preview list. The radio buttons,
 * the timespan-format drop-down and the Calculate button all call CalculateColumn, which reads the
 * column's cells again and rebuilds the preview. The data type decides how a cell is read:
 * Undefined and Text use string length, while Integer, Decimal and Timespan parse the cell.
 * DateTime has no statistics branch, so it shows only the count. The data-type drop-down is
 * enabled only if Shift was held when the dialog was built; changing the type redraws the header
 * rows without recalculating.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListViews;
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.ListControls
{
    public class PELMETRADialogCalcColumn : PELMETRADialogWithCloseBox
    {
        /// <summary>
        /// The list view and header are set only by SetColumnHeader, and CalculateColumn
        /// dereferences both, so that call must come before any calculation.
        /// </summary>
        private ListViews.PELMETRAListView _listView;
        private ListViews.PELMETRAListViewColumnHeader _colHeader;
        private string _columnText = "";
        private PELMETRAListViewColumnDataType _columnDataTyp;
        /// <summary>
        /// Set only in the two-argument constructor; a dialog made with the parameterless
        /// constructor keeps it false, so the data-type drop-down stays disabled.
        /// </summary>
        private bool _enableDataTypeSelection;

        /// <summary>
        /// Copies the header's text and data type into fields, so later type changes in the dialog
        /// do not alter the header, then refreshes the display through PELMETRAReadData.
        /// </summary>
        public void SetColumnHeader(ListViews.PELMETRAListView yListView, ListViews.PELMETRAListViewColumnHeader yColHeader)
        {
            _listView = yListView;
            _colHeader = yColHeader;
            _columnText = yColHeader.Text;
            _columnDataTyp = yColHeader.ColumnDataTyp;
            PELMETRAReadData();
        }

        public PELMETRADialogCalcColumn(ListViews.PELMETRAListView yListView, ListViews.PELMETRAListViewColumnHeader yCH) : this()
        {

            // Shift state is sampled once, at construction; pressing Shift later has no effect.
            _enableDataTypeSelection = E2KGUIManager.IsShiftPressed;

            SetColumnHeader(yListView, yCH);
            
            // The radio handlers are attached here rather than in InitializeComponent, so only
            // this constructor recalculates on a row-scope switch. A switch unchecks one button
            // and checks the other, so CalculateColumn runs twice.
            radAll.CheckedChanged += radAll_CheckedChanged;
            radSelected.CheckedChanged += radSelected_CheckedChanged;
        }

        public PELMETRADialogCalcColumn()
        {
            InitializeComponent();
            // Caption, pin state and drop-down lists are set only when CALNETECRunMode.Active is
            // true; otherwise both drop-downs stay empty.
            if (CALNETECRunMode.Active)
            {
                this.PELMETRASetCaptionAndIcon("Spaltenwerte berechnen", PELMETRAImageNames.TABLE.CalcColumn);
                lblTopMost.Pinned = TopMost;

                // These three strings are matched literally by the format switch in
                // CalculateColumn, so renaming one changes how durations are parsed.
                ddbTSFmt.PELMETRASetListDataSource(new[] { "HH:MM:SS", "HH:MM", "MM:SS" });
                // Each row gives display text, an empty second column and the enum value used as
                // the item tag that the selection handler reads back.
                ddbColumnDataTyp.PELMETRASetListDataSource(
                    new object[,]
                {
                    { "<Undefined>", "", PELMETRAListViewColumnDataType.Undefined },
                    { "Text", "", PELMETRAListViewColumnDataType.Text },
                    { "Integer", "", PELMETRAListViewColumnDataType.Integer },
                    { "Decimal", "", PELMETRAListViewColumnDataType.Decimal },
                    { "DateTime", "", PELMETRAListViewColumnDataType.DateTime },
                     { "Timespan", "", PELMETRAListViewColumnDataType.Timespan },
                }, DropDowns.PELMETRADropDownSetDataSourceFlags.None);
            }
        }

        /// <summary>
        /// Clears any earlier results and shows only the column name and data type; figures
        /// reappear only after the next CalculateColumn.
        /// </summary>
        protected override void OnPELMETRAReadData()
        {
            base.OnPELMETRAReadData();

            ctlList.PELMETRAClearPreview();

            ddbColumnDataTyp.PELMETRASetSelectedItemTag<PELMETRAListViewColumnDataType>(_columnDataTyp);
            ddbColumnDataTyp.Enabled = _enableDataTypeSelection;

            ctlList.AddItem("ColumnName:", _columnText);
            ctlList.AddItem("Datentyp:", _columnDataTyp.ToString());

            // The format picker is shown only for Timespan columns, and it is reset to the first
            // entry ("HH:MM:SS") on every read.
            ddbTSFmt.Visible = _columnDataTyp == PELMETRAListViewColumnDataType.Timespan;
            ddbTSFmt.SelectedIndex = 0;
        }

        void ddbColumnDataTyp_PELMETRASelectedItemChanged(object sender, CALNETEC.Common.PELMETRAListDataItemEventArgs e)
        {
            // Falls back to Undefined when nothing is selected, so the dialog then measures text
            // lengths.
            _columnDataTyp = ddbColumnDataTyp.PELMETRAGetSelectedItemTag(PELMETRAListViewColumnDataType.Undefined);
            PELMETRAReadData();
        }

        /// <summary>
        /// Both radio handlers pass radSelected.Checked, so either one gives the same result for
        /// the current state.
        /// </summary>
        void radAll_CheckedChanged(object sender, EventArgs e)
        {
            CalculateColumn(radSelected.Checked, ddbTSFmt.Text);
        }

        void radSelected_CheckedChanged(object sender, EventArgs e)
        {
            CalculateColumn(radSelected.Checked, ddbTSFmt.Text);
        }

        private void ddbTSFmt_PELMETRASelectedItemChanged(object sender, CALNETEC.Common.PELMETRAListDataItemEventArgs e)
        {
            CalculateColumn(radSelected.Checked, ddbTSFmt.Text);
        }

        private void btnCalculate_Click(object sender, EventArgs e)
        {
            CalculateColumn(radSelected.Checked, ddbTSFmt.Text);
        }

        private void CalculateColumn(bool ySelectedOnly, string yTSFormat)
        {
            ctlList.PELMETRAClearPreview();
            ctlList.AddItem("ColumnName:", _columnText).FontStyle = System.Drawing.FontStyle.Bold;
            ctlList.AddItem("Datentyp:", _columnDataTyp.ToString());

            var cnt = 0;
            
            var sumLen = 0;
            var avgLen = 0;
            // Minimums start at the type's maximum and maximums at its minimum, so the first value
            // replaces both; if no value arrives, the reset after the loop shows 0.
            var minLen = int.MaxValue;
            var maxLen = int.MinValue;

            var sumInt = 0;
            var avgInt = 0;
            var minInt = int.MaxValue;
            var maxInt = int.MinValue;

            decimal sumDec = 0, avgDec = 0;
            decimal minDec = decimal.MaxValue, maxDec = decimal.MinValue;

            var sumTS = TimeSpan.Zero;
            var avgTS = TimeSpan.Zero;
            var minTS = TimeSpan.MaxValue;
            var maxTS = TimeSpan.MinValue;

            // Both branches are enumerated as PELMETRAListViewItem, so they must yield items of
            // that type.
            var items = ySelectedOnly ? _listView.PELMETRAGetSelectedItems<PELMETRAListViewItem>() : _listView.PELMETRAGetItems();

            foreach (PELMETRAListViewItem item in items)
            {
                // Every row is counted, including blank cells that the numeric branches skip, so
                // averages divide by all rows: values 4, blank and 6 give sum 10, count 3 and
                // average 3.
                cnt++;
                
                // The cell is read at ColumnHeaderEffective.Index, not at the header's own index.
                string s = item.SubItems[_colHeader.ColumnHeaderEffective.Index].Text;
                switch (_columnDataTyp)
                {
                    case PELMETRAListViewColumnDataType.Undefined:
                    case PELMETRAListViewColumnDataType.Text:
                        {
                            // An empty cell counts as length 0 and can set the minimum.
                            var l = s.Length;
                            sumLen += l;
                            if (l < minLen)
                            {
                                minLen = l;
                            }
                            if (l > maxLen)
                            {
                                maxLen = l;
                            }
                        }
                        break;
                    case PELMETRAListViewColumnDataType.Integer:
                        if (s.Trim() != "")
                        {
                            var i = 0;
                            // A cell that fails to parse leaves i at 0, which is still added and
                            // compared, so "abc" counts as 0 and can become the minimum.
                            int.TryParse(s, out i);
                            sumInt += i;
                            if (i < minInt)
                            {
                                minInt = i;
                            }
                            if (i > maxInt)
                            {
                                maxInt = i;
                            }
                        }
                        break;
                    case PELMETRAListViewColumnDataType.Decimal:
                        {
                            if (s.Trim() != "")
                            {
                                var d = decimal.Zero;
                                // decimal.TryParse uses the current culture's separators; a
                                // failure adds 0, as in the Integer branch.
                                decimal.TryParse(s, out d);
                                sumDec += d;
                                if (d < minDec)
                                {
                                    minDec = d;
                                }
                                if (d > maxDec)
                                {
                                    maxDec = d;
                                }
                            }
                        }
                        break;
                    case PELMETRAListViewColumnDataType.Timespan:
                        if (s.Trim() != "")
                        {
                            // Cell fields are padded to two digits, and zero fields are prefixed
                            // before the text goes to StringHelpers.Right with length 8. Any other
                            // format text, such as an empty one, leaves the cell unchanged for
                            // TimeSpan.TryParse.
                            switch (yTSFormat)
                            {
                                case "HH:MM:SS":
                                // MM:SS is treated exactly like HH:MM:SS here.
                                case "MM:SS":
                                    s = StringHelpers.Right("00:00:00:" + PadTimeFields(s.Trim()), 8);
                                    break;
                                case "HH:MM":
                                    // HH:MM appends a seconds field first, so "1:30" pads to
                                    // "01:30:00" before the prefix is added.
                                    s = StringHelpers.Right("00:00:00:" + PadTimeFields(s.Trim() + ":00"), 8);
                                    break;
                            }
                            var ts = TimeSpan.Zero;
                            // An unparsable duration adds TimeSpan.Zero and still takes part in
                            // the minimum and maximum.
                            TimeSpan.TryParse(s, out ts);
                            sumTS += ts;
                            if (ts < minTS)
                            {
                                minTS = ts;
                            }
                            if (ts > maxTS)
                            {
                                maxTS = ts;
                            }
                        }
                        break;
                }
            }

            // The count row is added for every data type, before the type-specific rows.
            ctlList.AddInteger("Anzahl:", cnt).BackColor = System.Drawing.Color.PeachPuff;
            switch (_columnDataTyp)
            {
                case PELMETRAListViewColumnDataType.Undefined:
                case PELMETRAListViewColumnDataType.Text:
                    {
                        // Integer division truncates: sum 7 over count 2 shows 3. Math.Max keeps
                        // an empty set from dividing by zero.
                        avgLen = sumLen / Math.Max(1, cnt);
                        if (minLen == int.MaxValue)
                        {
                            minLen = 0;
                        }
                        if (maxLen == int.MinValue)
                        {
                            maxLen = 0;
                        }
                        ctlList.AddInteger("Summe Textlänge:", sumLen);
                        // With no rows, the average is shown as "-" instead of the 0 computed
                        // above.
                        if (cnt > 0)
                        {
                            ctlList.AddInteger("Durchschnitt:", avgLen);
                        }
                        else
                        {
                            ctlList.AddItem("Durchschnitt:", "-");
                        }
                        ctlList.AddInteger("Minimallänge:", minLen);
                        ctlList.AddInteger("Maximallänge:", maxLen);
                    }
                    break;
                case PELMETRAListViewColumnDataType.Integer:
                    {
                        // Truncates toward zero, so a sum of -7 over 2 rows gives -3.
                        avgInt = sumInt / Math.Max(1, cnt);
                        if (minInt == int.MaxValue)
                        {
                            minInt = 0;
                        }
                        if (maxInt == int.MinValue)
                        {
                            maxInt = 0;
                        }
                        ctlList.AddInteger("Summe:", sumInt);
                        if (cnt > 0)
                        {
                            ctlList.AddInteger("Durchschnitt:", avgInt);
                        }
                        else
                        {
                            ctlList.AddItem("Durchschnitt:", "-");
                        }
                        ctlList.AddInteger("Minimum:", minInt);
                        ctlList.AddInteger("Maximum:", maxInt);
                    }
                    break;
                case PELMETRAListViewColumnDataType.Decimal:
                    {
                        // Decimal division keeps the fraction: 7 over 2 gives 3.5.
                        avgDec = sumDec / Math.Max(1, cnt);
                        if (minDec == decimal.MaxValue)
                        {
                            minDec = 0;
                        }
                        if (maxDec == decimal.MinValue)
                        {
                            maxDec = 0;
                        }
                        ctlList.AddDecimal("Summe:", sumDec);
                        if (cnt > 0)
                        {
                            ctlList.AddDecimal("Durchschnitt:", avgDec);
                        }
                        else
                        {
                            ctlList.AddItem("Durchschnitt:", "-");
                        }
                        ctlList.AddDecimal("Minimum:", minDec);
                        ctlList.AddDecimal("Maximum:", maxDec);
                    }
                    break;
                case PELMETRAListViewColumnDataType.Timespan:
                    {
                        // Averages raw ticks with long division, so any remainder of a tick is
                        // dropped.
                        avgTS = new TimeSpan(sumTS.Ticks / Math.Max(1, cnt));
                        if (minTS == TimeSpan.MaxValue)
                        {
                            minTS = TimeSpan.Zero;
                        }
                        if (maxTS == TimeSpan.MinValue)
                        {
                            maxTS = TimeSpan.Zero;
                        }
                        ctlList.AddTime("Summe:", sumTS, true);
                        if (cnt > 0)
                        {
                            ctlList.AddTime("Durchschnitt:", avgTS, true);
                        }
                        else
                        {
                            ctlList.AddItem("Durchschnitt:", "-");
                        }
                        ctlList.AddTime("Minimum:", minTS, true);
                        ctlList.AddTime("Maximum:", maxTS, true);
                    }
                    break;
            }
        }

        /// <summary>
        /// Pads each colon-separated field to two characters: "5:3:7" gives "05:03:07", an empty
        /// field becomes "00", and longer fields stay as they are.
        /// </summary>
        private static string PadTimeFields(string yText)
        {
            return string.Join(":", Array.ConvertAll(yText.Split(':'), p => p.PadLeft(2, '0')));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the format picker starts hidden, "Alle Zeilen" starts checked, and
        /// errorProvider and toolTip belong to the base dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelBase = new System.Windows.Forms.Panel();
            this.ddbColumnDataTyp = new CALNETEC.Windows.Forms.DropDowns.PELMETRAComboListBox();
            this.ddbTSFmt = new CALNETEC.Windows.Forms.DropDowns.PELMETRAComboListBox();
            this.radSelected = new System.Windows.Forms.RadioButton();
            this.radAll = new System.Windows.Forms.RadioButton();
            this.ctlList = new CALNETEC.Windows.Forms.Previews.PELMETRAPreviewTiledListControl();
            this.panelControl = new System.Windows.Forms.Panel();
            this.lblTopMost = new CALNETEC.Windows.Forms.Labels.PELMETRAStateLabelTopMost();
            this.btnCalculate = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.panelBase.SuspendLayout();
            this.panelControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBase
            // 
            this.panelBase.Controls.Add(this.ddbColumnDataTyp);
            this.panelBase.Controls.Add(this.ddbTSFmt);
            this.panelBase.Controls.Add(this.radSelected);
            this.panelBase.Controls.Add(this.radAll);
            this.panelBase.Controls.Add(this.ctlList);
            this.panelBase.Controls.Add(this.panelControl);
            this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBase.Location = new System.Drawing.Point(0, 0);
            this.panelBase.Name = "panelBase";
            this.panelBase.Size = new System.Drawing.Size(472, 318);
            this.panelBase.TabIndex = 1;
            // 
            // ddbColumnDataTyp
            // 
            this.ddbColumnDataTyp.AllowClearSelection = false;
            this.ddbColumnDataTyp.Location = new System.Drawing.Point(24, 9);
            this.ddbColumnDataTyp.Name = "ddbColumnDataTyp";
            this.ddbColumnDataTyp.Size = new System.Drawing.Size(333, 21);
            this.ddbColumnDataTyp.TabIndex = 20;
            this.ddbColumnDataTyp.PELMETRASelectedItemChanged += new CALNETEC.Common.PELMETRAListDataItemEventHandler(this.ddbColumnDataTyp_PELMETRASelectedItemChanged);
            // 
            // ddbTSFmt
            // 
            this.ddbTSFmt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ddbTSFmt.Location = new System.Drawing.Point(251, 36);
            this.ddbTSFmt.Name = "ddbTSFmt";
            this.ddbTSFmt.Size = new System.Drawing.Size(106, 21);
            this.ddbTSFmt.TabIndex = 19;
            this.ddbTSFmt.Visible = false;
            this.ddbTSFmt.PELMETRASelectedItemChanged += new CALNETEC.Common.PELMETRAListDataItemEventHandler(this.ddbTSFmt_PELMETRASelectedItemChanged);
            // 
            // radSelected
            // 
            this.radSelected.AutoSize = true;
            this.radSelected.Location = new System.Drawing.Point(114, 37);
            this.radSelected.Name = "radSelected";
            this.radSelected.Size = new System.Drawing.Size(121, 17);
            this.radSelected.TabIndex = 18;
            this.radSelected.Text = "Nur markierte Zeilen";
            this.radSelected.UseVisualStyleBackColor = true;
            // 
            // radAll
            // 
            this.radAll.AutoSize = true;
            this.radAll.Checked = true;
            this.radAll.Location = new System.Drawing.Point(24, 37);
            this.radAll.Name = "radAll";
            this.radAll.Size = new System.Drawing.Size(73, 17);
            this.radAll.TabIndex = 17;
            this.radAll.TabStop = true;
            this.radAll.Text = "Alle Zeilen";
            this.radAll.UseVisualStyleBackColor = true;
            // 
            // ctlList
            // 
            this.ctlList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ctlList.AutoSizeColumns = 1;
            this.ctlList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ctlList.CaptionWidth = 120;
            this.ctlList.ColumnWidth = 314;
            this.ctlList.ItemAlignment = System.Windows.Forms.ListViewAlignment.Top;
            this.ctlList.Location = new System.Drawing.Point(22, 66);
            this.ctlList.Name = "ctlList";
            this.ctlList.Size = new System.Drawing.Size(335, 233);
            this.ctlList.TabIndex = 15;
            // 
            // panelControl
            // 
            this.panelControl.Controls.Add(this.lblTopMost);
            this.panelControl.Controls.Add(this.btnCalculate);
            this.panelControl.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelControl.Location = new System.Drawing.Point(363, 0);
            this.panelControl.Name = "panelControl";
            this.panelControl.Size = new System.Drawing.Size(109, 318);
            this.panelControl.TabIndex = 16;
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
            // btnCalculate
            // 
            this.btnCalculate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCalculate.Location = new System.Drawing.Point(19, 35);
            this.btnCalculate.Name = "btnCalculate";
            this.btnCalculate.Size = new System.Drawing.Size(80, 22);
            this.btnCalculate.TabIndex = 14;
            this.btnCalculate.Text = "Berechnen";
            this.btnCalculate.UseVisualStyleBackColor = true;
            this.btnCalculate.Click += new System.EventHandler(this.btnCalculate_Click);
            // 
            // PELMETRADialogCalcColumn
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(472, 350);
            this.Controls.Add(this.panelBase);
            this.MinimumSize = new System.Drawing.Size(488, 389);
            this.Name = "PELMETRADialogCalcColumn";
            this.Text = "PELMETRADialogCalulateColumn";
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
        private System.Windows.Forms.Button btnCalculate;
        private Previews.PELMETRAPreviewTiledListControl ctlList;
        private System.Windows.Forms.RadioButton radSelected;
        private System.Windows.Forms.RadioButton radAll;
        private System.Windows.Forms.Panel panelControl;
        private Labels.PELMETRAStateLabelTopMost lblTopMost;
        private DropDowns.PELMETRAComboListBox ddbTSFmt;
        private DropDowns.PELMETRAComboListBox ddbColumnDataTyp;
    }
}
