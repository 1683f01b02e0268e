/*
 * Shows a scrollable list of caption/value rows inside a UserControl-style preview, where each row
 * is a MultiTextItem panel docked to the top of the inner MultiTextItemPanel. AddItem builds a
 * row, gives it a tooltip with the full text and inserts it at child index 0, so the Controls
 * collection holds rows newest-first and the Items and SelectedItems lists reverse that back to
 * the order of addition. Rows can be selected by click, Ctrl+click and Shift+click, and the
 * context menu toggles grid lines, selects all, or turns rows into tab-separated text for an
 * editor or the clipboard. Row height and caption width are kept in already-scaled pixels, and
 * every row reads them back from this control when it is placed in the panel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.ClipBoard;
using CALNETEC.Common.Delegates;
using CALNETEC.Common.SQL.Universal;
using DS = System.Drawing.Size;

namespace CALNETEC.Windows.Forms.Previews
{
    /// <summary>
    /// This class provides elements for caption and value lists.
    /// There is an option to show grid lines to make table structures visible.
    /// Caption and value can be copied to generic windows clipboard (string only).
    /// !!!not usable for showing large data sets and great numbers of fields!!!
    /// </summary>
    public class PELMETRAPreviewMultiTextControl : PELMETRAPreviewControlBase
    {
        /// <summary>
        /// Matches the three-argument AddItem so that it can be marshalled through Control.Invoke.
        /// </summary>
        private delegate MultiTextItem AddItemDelegate(string yCaption, string yText, PELMETRAPreviewRowStyle yStyles);

        private System.ComponentModel.IContainer components = null;
        private MultiTextItemPanel panelItems;

        /// <summary>
        /// Removes and disposes every row, re-entering itself through Invoke when called from a
        /// thread other than the UI thread.
        /// </summary>
        private void InternClearPreview()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(InternClearPreview));
            }
            else
            {
                this.panelItems.SuspendLayout();
                // Removed rows are disposed once they are taken off the panel.
                List<MultiTextItem> removed = this.panelItems.Items;
                this.panelItems.Controls.Clear();
                foreach (MultiTextItem item in removed)
                {
                    // Clears the tooltip registration before disposing, so the shared toolTip does
                    // not keep the disposed row.
                    toolTip.SetToolTip(item, null);
                    item.Dispose();
                }
                this.panelItems.ResumeLayout();
            }
        }

        /// <summary>
        /// Both values are stored in scaled pixels; the properties and ScaleControl multiply them
        /// before storing.
        /// </summary>
        private int _captionWidth = 80;
        private int _rowHeight = 18;
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(18)]
        [Category("PELMETRAPreview")]
        public int RowHeight
        {
            get
            {
                return _rowHeight;
            }
            set
            {
                // The assigned value is multiplied by the current scale factor, so the getter
                // returns the scaled value, not the value that was set; at a height factor of
                // 1.25, setting 18 stores 22.
                _rowHeight = Convert.ToInt32(value * this.LastAppliedScaleFactor.Height);
            }
        }

        private Padding _rowPadding;
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(Padding), "Padding.Empty")]
        [Category("PELMETRAPreview")]
        public Padding RowPadding
        {
            get
            {
                return _rowPadding;
            }
            set
            {
                _rowPadding = value;
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(80)]
        [Category("PELMETRAPreview")]
        public int CaptionWidth
        {
            get
            {
                return _captionWidth;
            }
            set
            {
                // Same scaling as RowHeight but with the width factor; at 1.25, setting 80 stores
                // 100.
                _captionWidth = Convert.ToInt32(value * this.LastAppliedScaleFactor.Width);
            }
        }

        private bool _gridLines = false;
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRAPreview")]
        public bool GridLines
        {
            get
            {
                return _gridLines;
            }
            set
            {
                _gridLines = value;
                // Invalidates the children too, because the lines are drawn by each row's labels
                // in Label_Paint.
                this.Invalidate(true);
            }
        }

        protected override void OnPELMETRAClearPreview()
        {
            base.OnPELMETRAClearPreview();
            InternClearPreview();
        }

        protected override void OnPELMETRAParentDockChanged(DockStyle yNewDock)
        {
            base.OnPELMETRAParentDockChanged(yNewDock);
            this.Invalidate();
        }

        public PELMETRAPreviewMultiTextControl()
        {
            this.InitializeComponent();

            if (CALNETECRunMode.Active)
            {
                // The preview context menu is attached only when CALNETECRunMode.Active is true.
                this.panelItems.ContextMenuStrip = _previewContextMenu;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panelItems = new MultiTextItemPanel();
            this.SuspendLayout();
            // 
            // panelItems
            // 
            this.panelItems.AutoScroll = true;
            this.panelItems.AutoSize = true;
            this.panelItems.BackColor = SystemColors.Window;
            this.panelItems.BorderStyle = BorderStyle.FixedSingle;
            this.panelItems.Dock = DockStyle.Fill;
            this.panelItems.Location = new Point(0, 0);
            this.panelItems.Name = "panelItems";
            this.panelItems.Size = new System.Drawing.Size(516, 136);
            this.panelItems.TabIndex = 0;
            // 
            // PELMETRAPreviewMultiTextControl
            // 
            this.AutoSize = true;
            this.Controls.Add(this.panelItems);
            this.Margin = new Padding(0);
            this.Name = "PELMETRAPreviewMultiTextControl";
            this.Size = new System.Drawing.Size(516, 136);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Reacts to the preview context menu by item name; BeforePopup does nothing here, and
        /// names not listed are ignored.
        /// </summary>
        protected override void OnPELMETRAHandleMenuOperation(PELMETRAContextMenuHandleOperationEventArgs e)
        {
            base.OnPELMETRAHandleMenuOperation(e);
            switch (e.OperationTyp)
            {
                case PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.BeforePopup:
                    break;

                case PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.MenuItemClick:
                    switch (e.ClickedMenuItem.Name)
                    {
                        case "GRIDLINES":
                            // Writes the field directly instead of using the GridLines setter, so
                            // Refresh on the item panel does the repainting.
                            this._gridLines = !this._gridLines;
                            this.panelItems.Refresh();
                            break;
                        case "MARKALL":
                            this.panelItems.SelectAll();
                            break;
                        case "SHOW":
                            // SHOW always uses every row, while COPY below uses only the selected
                            // rows, or all rows if none are selected; an empty result does
                            // nothing.
                            StringBuilder sb_show = GetText(true);
                            if (sb_show.Length > 0)
                            {
                                PELMETRAShowEditor(sb_show.ToString());
                            }
                            break;
                        case "COPY":
                            StringBuilder sb_copy = GetText(false);
                            if (sb_copy.Length > 0)
                            {
                                PELMETRAClipBoard.SetText(sb_copy.ToString());
                            }
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds one line per row as caption, tab, value; yAllLines forces all rows, otherwise the
        /// selection decides, and with no selection every row is taken.
        /// </summary>
        private StringBuilder GetText(bool yAllLines)
        {
            StringBuilder sb = new StringBuilder();
            foreach (MultiTextItem item in this.panelItems.Items)
            {
                if (yAllLines || (this.panelItems.SelectedItems.Count == 0) || item.Selected)
                {
                    string caption = item.Caption;
                    string val = item.Value;
                    // Continuation lines of a multi-line value get a leading tab so that they stay
                    // in the value column; caption "Name:" with value "a\r\nb" yields
                    // "Name:\ta\r\n\tb\r\n".
                    val = val.Replace("\r\n", "\r\n\t");

                    sb.AppendFormat("{0}\t{1}\r\n", caption, val); 
                }
            }
            return sb;
        }

        /// <summary>
        /// Makes sure the stored row height and caption width are scaled only on the first
        /// ScaleControl call, even if the framework scales the control again.
        /// </summary>
        private bool _alReadyScaled = false;
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);

            if (!this._alReadyScaled)
            {
                // Row height is multiplied by the width factor here and by the height factor
                // below, so both factors are applied to it.
                this._rowHeight = Convert.ToInt32(this._rowHeight * factor.Width);
                this._captionWidth = Convert.ToInt32(this._captionWidth * factor.Width);

                this._rowHeight = Convert.ToInt32(this._rowHeight * factor.Height);
                this._alReadyScaled = true;
            }
        }

        /// <summary>
        /// Show all fields of given universal data holder
        /// </summary>
        /// <param name="yHolder">Holder to show</param>
        public void ShowDataHolder(UniversalDataHolderBase yHolder)
        {
            // no need for invoke: uses only public methods
            PELMETRAClearPreview();
            // Only fields whose value is not null are listed; each caption gets a trailing colon,
            // and rows use the default style, so empty values still appear.
            foreach (string name in yHolder.GetNamesWithValueNotNull())
            {
                this.AddItem(name + ":", yHolder[name].ToString());
            }
        }

        /// <summary>
        /// Add field name and contnt
        /// </summary>
        /// <param name="yCaption">Name of field</param>
        /// <param name="yText">Content of field</param>
        public void AddItem(string yCaption, string yText)
        {
            // Uses no style flags: the row is always added and the call is not marshalled, so it
            // must run on the UI thread.
            this.AddItem(yCaption, yText, PELMETRAPreviewRowStyle.None);
        }

        /// <summary>
        /// add field name and content - with options
        /// </summary>
        /// <param name="yCaption">field name</param>
        /// <param name="yText">content off field</param>
        /// <param name="yStyles">Options</param>
        public MultiTextItem AddItem(string yCaption, string yText, PELMETRAPreviewRowStyle yStyles)
        {
            // Marshals only when the Invoke flag is set; without it the row is created on whatever
            // thread calls.
            if ((yStyles & PELMETRAPreviewRowStyle.Invoke) == PELMETRAPreviewRowStyle.Invoke)
            {
                if (this.InvokeRequired)
                {
                    return this.Invoke(new AddItemDelegate(this.AddItem), yCaption, yText, yStyles) as MultiTextItem;
                }
            }

            MultiTextItem result = null;
            // A row is skipped only when SuppressEmpty is set, NotifyEmpty is not, and the text is
            // empty or whitespace; in that case the method returns null.
            bool addIt = ((yStyles & PELMETRAPreviewRowStyle.SuppressEmpty) != PELMETRAPreviewRowStyle.SuppressEmpty);
            bool notifyEmpty = ((yStyles & PELMETRAPreviewRowStyle.NotifyEmpty) == PELMETRAPreviewRowStyle.NotifyEmpty);
            // Because of short-circuiting, yText is trimmed only when neither addIt nor
            // notifyEmpty is true.
            if (addIt || notifyEmpty || (yText.Trim() != ""))
            {
                result = new MultiTextItem(this, yCaption, yText);
                toolTip.SetToolTip(result, yText);
                this.panelItems.SuspendLayout();
                // Controls.Add appends at the end; the following SetChildIndex moves the row to
                // index 0, which is why Items and SelectedItems reverse the collection to restore
                // the order of addition.
                this.panelItems.Controls.Add(result);
                //Mit SetChildIndex 0 wird das Item ganz oben eingefügt
                this.panelItems.Controls.SetChildIndex(result, 0);
                this.panelItems.ResumeLayout();
            }

            return result;
        }

        // Actually this class provides a panel which contains
        // Panels, which contain two labels:
        // Panel
        //   |_Panel (for each row)
        //      |_Label (Caption)
        //      |_Label (Value)

        // Higher Control (this class) Panel (panelItems) Child Panels (class MultiTextItem)

        #region MultiTextItemPanel

        public class MultiTextItemPanel : Panel
        {
            /// <summary>
            /// Clicks on the panel background clear the selection; clicks on a row's labels are
            /// handled by the row's Label_Click.
            /// </summary>
            protected override void OnMouseClick(MouseEventArgs e)
            {
                base.OnMouseClick(e);
                this.UnSelectAll();
            }

            /// <summary>
            /// Select all items starting with the given in parameter
            /// </summary>
            /// <param name="yStart"></param>
            public void SelectAllFromHere(MultiTextItem yStart)
            {
                List<MultiTextItem> reverselist = new List<MultiTextItem>();
                bool found = false;
                foreach (MultiTextItem item in this.Controls)
                {
                    if (yStart == item)
                    {
                        found = true;
                    }
                    else if (found)
                    {
                        // Example with Controls [E, D, C, B, A] and A selected: starting at C
                        // collects B, reaches A and selects B; the caller then selects C, leaving
                        // A to C selected.
                        if (item.Selected)
                        {
                            foreach (MultiTextItem resultItem in reverselist)
                            {
                                resultItem.Selected = true;
                            }
                            return;
                        }
                        reverselist.Add(item);
                    }
                }
            }
            public void SelectAll()
            {
                foreach (MultiTextItem item in this.Controls)
                {
                    item.Selected = true;
                }
            }
            public void UnSelectAll()
            {
                foreach (MultiTextItem item in this.Controls)
                {
                    item.Selected = false;
                }
            }
            public List<MultiTextItem> SelectedItems
            {
                get
                {
                    List<MultiTextItem> result = new List<MultiTextItem>();
                    foreach (MultiTextItem item in this.Controls)
                    {
                        if (item.Selected)
                        {
                            // Inserting at index 0 reverses the newest-first Controls order, so
                            // selected rows come back in the order they were added.
                            result.Insert(0, item);
                        }
                    }
                    return result;
                }
            }
            public List<MultiTextItem> Items
            {
                get
                {
                    List<MultiTextItem> result = new List<MultiTextItem>();
                    foreach (MultiTextItem item in this.Controls)
                    {
                        result.Insert(0, item);
                    }
                    return result;
                }
            }
        }
        #endregion

        #region MultiTextItem
        public class MultiTextItem : Panel
        {
            /// <summary>
            /// Null when the row is not inside a MultiTextItemPanel, for example before it is added
            /// or after it is cleared.
            /// </summary>
            private MultiTextItemPanel MTIPanel
            {
                get
                {
                    return this.Parent as MultiTextItemPanel;
                }
            }
            public string Caption
            {
                get
                {
                    return this.lblCaption.Text;
                }
            }
            public string Value
            {
                get
                {
                    return this.lblValue.Text;
                }
            }
            private bool _selected;
            public bool Selected
            {
                get
                {
                    return this._selected;
                }
                set
                {
                    this.SetSelectionState(value);
                }
            }
            /// <summary>
            /// Stores the flag and recolours the row, marshalling to the UI thread if needed;
            /// Color.Empty lets the row take its colours from its parent panel again.
            /// </summary>
            public void SetSelectionState(bool ySelected)
            {
                if (InvokeRequired)
                {
                    this.Invoke(new BoolTellerDelegate(SetSelectionState), ySelected);
                }
                else
                {
                    this._selected = ySelected;
                    if (this._selected)
                    {
                        this.ForeColor = SystemColors.HighlightText;
                        this.BackColor = SystemColors.Highlight;
                    }
                    else
                    {
                        this.ForeColor = Color.Empty;
                        this.BackColor = Color.Empty;
                    }
                }
            }

            private Label lblCaption;
            private PELMETRAAutoHeightLabel lblValue;
            /// <summary>
            /// The owning preview control, passed in by the constructor; it supplies padding,
            /// colours, row height and caption width, and is set to null on dispose so that later
            /// painting and formatting skip it.
            /// </summary>
            private PELMETRAPreviewMultiTextControl _parent;

            public MultiTextItem(PELMETRAPreviewMultiTextControl yParent, string yCaption, string yText)
            {
                this._parent = yParent;
                SuspendLayout();
                this.AutoSize = false;
                // Padding is copied once at construction, so later changes to RowPadding affect
                // only rows added afterwards.
                this.Padding = yParent.RowPadding;
                this.Dock = DockStyle.Top;

                lblCaption = new Label();
                lblCaption.AutoSize = false;
                lblCaption.TextAlign = ContentAlignment.TopLeft;
                lblCaption.Dock = DockStyle.Left;
                lblCaption.Text = yCaption;
                lblCaption.Click += new EventHandler(Label_Click);
                lblCaption.Paint += new PaintEventHandler(Label_Paint);

                lblValue = new PELMETRAAutoHeightLabel();
                lblValue.TextAlign = ContentAlignment.TopLeft;
                lblValue.Dock = DockStyle.Fill;
                lblValue.Text = yText;
                lblValue.SizeChanged += new EventHandler(lblValue_SizeChanged);
                lblValue.Click += new EventHandler(Label_Click);
                lblValue.Paint += new PaintEventHandler(Label_Paint);

                // The value label is added first and the caption second; WinForms docks from the
                // end of the collection, so the caption takes its left strip before the value
                // label fills the rest.
                this.Controls.Add(lblValue);
                this.Controls.Add(lblCaption);
                ResumeLayout();
            }

            //Mit diesem Code wird die Trennlinie zwischen Variablen und Inhalten gezeichnet.
            private void Label_Paint(object sender, PaintEventArgs e)
            {
                // Draws a right and a bottom line around the repainted area of each label, in the
                // parent's GridlineColor, only while grid lines are on.
                if (this._parent != null)
                {
                    if (this._parent.GridLines)
                    {
                        Rectangle rec = e.ClipRectangle;
                        PELMETRAGraphics.PELMETRADrawLineRight(e.Graphics, this._parent.GridlineColor, rec);
                        PELMETRAGraphics.PELMETRADrawLineBottom(e.Graphics, this._parent.GridlineColor, rec);
                    }
                }
            }
            /// <summary>
            /// ModifierKeys is compared for equality, so Shift plus Ctrl together fall through to
            /// the plain single-selection case.
            /// </summary>
            private void Label_Click(object sender, EventArgs e)
            {
                // shift = select all from here
                if (Control.ModifierKeys == Keys.Shift)
                {
                    // SelectAllFromHere selects the rows between this one and the next selected
                    // row; this row is then selected itself.
                    this.MTIPanel.SelectAllFromHere(this);
                    this.Selected = true;
                }
                // ctrl = add this one
                else if (Control.ModifierKeys == Keys.Control)
                {
                    this.Selected = !this.Selected;
                }
                // otherwise select only this one
                else
                {
                    this.MTIPanel.UnSelectAll();
                    this.Selected = true;
                }
            }

            /// <summary>
            /// Row height follows the auto-sized value label plus vertical padding; a 36-pixel
            /// value with 2 pixels of padding above and below gives a 40-pixel row, and the caption
            /// is set to the same height.
            /// </summary>
            private void AdjustHeight()
            {
                this.Height = this.lblValue.Height //Height of the Control //Answer "Value"
                    + this.Padding.Top
                    + this.Padding.Bottom;
                this.lblCaption.Height = this.lblValue.Height;

                this.Invalidate();
            }

            /// <summary>
            /// Runs whenever the value label resizes, so the row grows or shrinks with wrapped or
            /// multi-line text.
            /// </summary>
            private void lblValue_SizeChanged(object sender, EventArgs e)
            {
                this.AdjustHeight();
            }

            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);
                _parent = null;
            }

            protected override void OnParentChanged(EventArgs e)
            {
                // Fires when the row is added to or removed from the panel, so that it picks up
                // the owner's current formatting.
                base.OnParentChanged(e);
                this.FormatFromParent();
            }

            /// <summary>
            /// Applies caption colour, row height and caption width from the owning control and
            /// then recomputes the row height; does nothing once _parent has been cleared.
            /// </summary>
            public void FormatFromParent()
            {
                if (this._parent != null)
                {
                    lblCaption.ForeColor = this._parent.CaptionColor;
                    lblCaption.Height = this._parent.RowHeight;
                    // Reads the private field, which holds the width already scaled by the
                    // CaptionWidth setter or by ScaleControl.
                    lblCaption.Width = this._parent._captionWidth;

                    AdjustHeight();
                }
            }
        }
        #endregion
    }
}
