namespace CALNETEC.Windows.Forms.Previews;

using global::System;

    public class PELMETRAPreviewGridControl : global::CALNETEC.Windows.Forms.Previews.PELMETRAPreviewControlBase
    {
        private global::System.ComponentModel.IContainer components;

        private global::System.Windows.Forms.DataGridView dgvPreview;

        private global::System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private global::System.Windows.Forms.DataGridViewTextBoxColumn colValue;
        private global::System.Windows.Forms.DataGridViewCellStyle dgvsStandard;
        private global::System.Windows.Forms.DataGridViewCellStyle dgvsName;
        private global::System.Windows.Forms.DataGridViewCellStyle dgvsValue;

        [global::System.ComponentModel.Category("PELMETRAPreviewGrid")]
        public event global::CALNETEC.Windows.Forms.Previews.PELMETRAPreviewGridLinkClickedEventHandler PELMETRAPreviewGridLinkClicked
        {
            add
            {
                Events.AddHandler(_eventKeyPELMETRAPreviewGridLinkClicked, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyPELMETRAPreviewGridLinkClicked, value);
            }
        }

        protected bool IsHookedPELMETRAPreviewGridLinkClicked()
        {
            return Events[_eventKeyPELMETRAPreviewGridLinkClicked] != null;
        }

        private void RaisePELMETRAPreviewGridLinkClicked(
            object ySender,
            global::CALNETEC.Windows.Forms.Previews.PELMETRAPreviewGridLinkClickedEventArgs yArgs)
        {
            if (Events[_eventKeyPELMETRAPreviewGridLinkClicked] is PELMETRAPreviewGridLinkClickedEventHandler PELMETRAPreviewGridLinkClickedHandler)
            {
                PELMETRAPreviewGridLinkClickedHandler(ySender, yArgs);
            }
        }

        private bool _gridlines;

        [global::System.ComponentModel.Browsable(true)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Visible)]
        [global::System.ComponentModel.DefaultValue(80)]
        [global::System.ComponentModel.Category("PELMETRAPreview")]
        public int CaptionWidth
        {
            get { return _captionWidthValue; }
            set
            {
                _captionWidthValue = value;
                _captionWidth = global::System.Convert.ToInt32(value * LastAppliedScaleFactor.Width);
                if(colName != null)
                {
                    colName.Width = _captionWidth;
                }
            }
        }

        [global::System.ComponentModel.Browsable(true)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Visible)]
        [global::System.ComponentModel.DefaultValue(false)]
        [global::System.ComponentModel.Category("PELMETRAPreview")]
        public bool GridLines
        {
            get { return _gridlines; }
            set
            {
                _gridlines = value;
                if(dgvPreview != null)
                {
                    if(_gridlines)
                    {
                        dgvPreview.CellBorderStyle = global::System.Windows.Forms.DataGridViewCellBorderStyle.Single;
                    }
                    else
                    {
                        dgvPreview.CellBorderStyle = global::System.Windows.Forms.DataGridViewCellBorderStyle.None;
                    }
                }
            }
        }

        protected override void OnPELMETRAClearPreview()
        {
            _autoSizeRows.Clear();
            dgvPreview.Rows.Clear();
            base.OnPELMETRAClearPreview();
        }

        private object _eventKeyPELMETRAPreviewGridLinkClicked = new object();

        private global::System.Collections.Generic.List<int> _autoSizeRows =
            new global::System.Collections.Generic.List<int>();

        private int _captionWidth = 80;

        private int _captionWidthValue = 80;

        public PELMETRAPreviewGridControl()
        {
            InitializeComponent();

            if(global::CALNETEC.Common.CALNETECRunMode.Active)
            {
                //
                // Configures the styles
                //
            
                dgvsStandard = new global::System.Windows.Forms.DataGridViewCellStyle();
                dgvsStandard.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
                dgvsStandard.BackColor = global::System.Drawing.SystemColors.Window;
                dgvsStandard.ForeColor = global::System.Drawing.SystemColors.ControlText;
                dgvsStandard.SelectionBackColor = global::System.Drawing.SystemColors.GradientActiveCaption;
                dgvsStandard.SelectionForeColor = global::System.Drawing.SystemColors.ControlText;
                dgvsStandard.WrapMode = global::System.Windows.Forms.DataGridViewTriState.True;

                dgvsName = new global::System.Windows.Forms.DataGridViewCellStyle();
                dgvsName.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
                dgvsName.ForeColor = CaptionColor;
                dgvsName.Padding = new global::System.Windows.Forms.Padding(2, 0, 0, 0);

                dgvsValue = new global::System.Windows.Forms.DataGridViewCellStyle();
                dgvsValue.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
                dgvsValue.Padding = new global::System.Windows.Forms.Padding(2, 0, 0, 0);
                dgvsValue.WrapMode = global::System.Windows.Forms.DataGridViewTriState.True;

                //
                // Configures the columns
                //
            
                colName = new global::System.Windows.Forms.DataGridViewTextBoxColumn();
                colName.HeaderText = "Name";
                colName.Name = "colName";
                colName.Width = _captionWidth;
                colName.ReadOnly = true;
                colName.SortMode = global::System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
                colName.DefaultCellStyle = dgvsName;

                colValue = new global::System.Windows.Forms.DataGridViewTextBoxColumn();
                colValue.AutoSizeMode = global::System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
                colValue.HeaderText = "Value";
                colValue.Name = "colValue";
                colValue.ReadOnly = true;
                colValue.SortMode = global::System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
                colValue.DefaultCellStyle = dgvsValue;

                //
                // Changes the dgv-Properties
                //
                dgvPreview.DefaultCellStyle = dgvsStandard;
                dgvPreview.Columns.Add(colName);
                dgvPreview.Columns.Add(colValue);
                if(_gridlines)
                {
                    dgvPreview.CellBorderStyle = global::System.Windows.Forms.DataGridViewCellBorderStyle.Single;
                }
                else
                {
                    dgvPreview.CellBorderStyle = global::System.Windows.Forms.DataGridViewCellBorderStyle.None;
                }
                dgvPreview.RowTemplate.Height = 17;
                dgvPreview.ColumnHeadersHeightSizeMode = global::System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
                dgvPreview.GridColor = GridlineColor;
                dgvPreview.SelectionMode = global::System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
                dgvPreview.RowHeadersVisible = false;

                //
                // hooks the dgv ,because we need to handle the link-clicks
                //
                dgvPreview.CellContentClick += dgvPreview_CellContentClick;
                dgvPreview.CellPainting += dgvPreview_CellPainting;

                //
                // Sets the preview ContextMenuStrip
                //
                dgvPreview.ContextMenuStrip = _previewContextMenu;
            }
        }

        private void dgvPreview_CellContentClick(
            object sender,
            global::System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            if(e.RowIndex >= 0 && e.RowIndex < dgvPreview.RowCount)
            {
                if(dgvPreview.Rows[e.RowIndex].Cells[e.ColumnIndex] is
                   global::System.Windows.Forms.DataGridViewLinkCell linkCell)
                {
                    RaisePELMETRAPreviewGridLinkClicked(this,
                                                   new
                                                       global::CALNETEC.Windows.Forms.Previews.PELMETRAPreviewGridLinkClickedEventArgs(linkCell.Tag.ToString()));
                }
            }
        }

        /// <summary>
        /// Bereinigt alle verwendeten Ressourcen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.dgvPreview = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPreview)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvPreview
            // 
            this.dgvPreview.AllowUserToAddRows = false;
            this.dgvPreview.AllowUserToDeleteRows = false;
            this.dgvPreview.AllowUserToOrderColumns = true;
            this.dgvPreview.AllowUserToResizeRows = false;
            this.dgvPreview.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvPreview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvPreview.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.dgvPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvPreview.Location = new System.Drawing.Point(0, 0);
            this.dgvPreview.Name = "dgvPreview";
            this.dgvPreview.ReadOnly = true;
            this.dgvPreview.Size = new System.Drawing.Size(498, 382);
            this.dgvPreview.TabIndex = 1;
            this.Controls.Add(this.dgvPreview);
            // 
            // PELMETRAPreviewGridControl
            // 
            this.Name = "PELMETRAPreviewGridControl";
            this.Size = new System.Drawing.Size(498, 382);
            ((System.ComponentModel.ISupportInitialize)(this.dgvPreview)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        protected override void OnPELMETRAHandleMenuOperation(global::CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuHandleOperationEventArgs e)
        {
            base.OnPELMETRAHandleMenuOperation(e);

            switch(e.OperationTyp)
            {
                case global::CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp
                           .MenuItemClick:
                    switch(e.ClickedMenuItem.Name)
                    {
                        case "MARKALL":
                            dgvPreview.SelectAll();
                            return;
                        case "SHOW":
                            global::System.Text.StringBuilder showText = GetText(true);
                            if(showText.Length > 0)
                            {
                                PELMETRAShowEditor(showText.ToString());
                            }
                            break;
                        case "COPY":
                            global::System.Text.StringBuilder copyText = GetText(false);
                            if(copyText.Length > 0)
                            {
                                global::CALNETEC.Windows.Forms.ClipBoard.PELMETRAClipBoard.SetText(copyText.ToString());
                            }
                            break;
                    }
                    break;
            }
        }

        private global::System.Text.StringBuilder GetText(bool yAllLines)
        {
            global::System.Text.StringBuilder ret = new global::System.Text.StringBuilder();
            bool singleValue = (dgvPreview.SelectedRows.Count == 1 && !yAllLines);
            foreach(global::System.Windows.Forms.DataGridViewRow row in dgvPreview.Rows)
            {
                if(yAllLines || dgvPreview.SelectedRows.Count == 0 || row.Selected)
                {
                    string caption = row.Cells[0].Value.ToString();
                    string text = row.Cells[1].Value.ToString();
                    if(singleValue)
                    {
                        ret.AppendFormat("{0}", text);
                    }
                    else
                    {
                        text = text.Replace("\r\n", "\r\n\t");
                        ret.AppendFormat("{0}\t{1}\r\n", caption, text);
                    }
                }
            }
            return ret;
        }

        public void ClearSelection()
        {
            dgvPreview.ClearSelection();
        }

        private delegate global::System.Windows.Forms.DataGridViewRow AddItemDelegate(
            string yCaption,
            string yText,
            global::CALNETEC.Windows.Forms.Previews.PELMETRAPreviewRowStyle yStyles);

        public void AddLink(string yName,
                            string yCaption,
                            string yValue,
                            string yTooTipText)
        {
            global::System.Windows.Forms.DataGridViewRow link = new global::System.Windows.Forms.DataGridViewRow();

            global::System.Windows.Forms.DataGridViewTextBoxCell nameCell =
                new global::System.Windows.Forms.DataGridViewTextBoxCell();
            nameCell.Style = dgvsName;
            nameCell.Value = yCaption;
            link.Cells.Add(nameCell);

            global::System.Windows.Forms.DataGridViewLinkCell linkCell =
                new global::System.Windows.Forms.DataGridViewLinkCell();
            linkCell.Style = dgvsValue;
            linkCell.Value = yValue;
            linkCell.Tag = yName;
            linkCell.ToolTipText = yTooTipText;
            linkCell.LinkBehavior = global::System.Windows.Forms.LinkBehavior.HoverUnderline;
            linkCell.TrackVisitedState = false;
            link.Cells.Add(linkCell);

            dgvPreview.Rows.Add(link);
        }

        public global::System.Windows.Forms.DataGridViewRow AddItem(string yCaption, string yText)
        {
            return AddItem(yCaption, yText, global::CALNETEC.Windows.Forms.Previews.PELMETRAPreviewRowStyle.None);
        }

        public global::System.Windows.Forms.DataGridViewRow AddItem(string yCaption,
                                                                    string yText,
                                                                    global::CALNETEC.Windows.Forms.Previews.PELMETRAPreviewRowStyle yStyles)
        {
            if((yStyles & global::CALNETEC.Windows.Forms.Previews.PELMETRAPreviewRowStyle.Invoke) ==
               global::CALNETEC.Windows.Forms.Previews.PELMETRAPreviewRowStyle.Invoke && InvokeRequired)
            {
                return (global::System.Windows.Forms.DataGridViewRow)Invoke(new AddItemDelegate(AddItem),
                                                                            yCaption,
                                                                            yText,
                                                                            yStyles);
            }

            global::System.Windows.Forms.DataGridViewRow row = null;
            bool showWhenEmpty = !((yStyles & PELMETRAPreviewRowStyle.SuppressEmpty) == PELMETRAPreviewRowStyle.SuppressEmpty);
            bool notifyWhenEmpty = (yStyles & PELMETRAPreviewRowStyle.NotifyEmpty) == PELMETRAPreviewRowStyle.NotifyEmpty;
            if(showWhenEmpty || notifyWhenEmpty || yText.Trim() != "")
            {
                string value = yText.Trim();
                if(value == "" && notifyWhenEmpty)
                {
                    value = "<leer>";
                }

                int rowIndex = dgvPreview.Rows.Add(yCaption, value);
                row = dgvPreview.Rows[rowIndex];
                if(row != null)
                {
                    if((yStyles & PELMETRAPreviewRowStyle.AutoSize) == PELMETRAPreviewRowStyle.AutoSize)
                    {
                        _autoSizeRows.Add(rowIndex);
                    }
                }
            }
            return row;
        }

        private void dgvPreview_CellPainting(object sender, global::System.Windows.Forms.DataGridViewCellPaintingEventArgs e)
        {
            foreach(int rowIndex in _autoSizeRows)
            {
                if(rowIndex == e.RowIndex)
                {
                    global::System.Windows.Forms.DataGridViewRow row = dgvPreview.Rows[rowIndex];

                    int width = dgvPreview.ClientSize.Width - row.Cells[0].Size.Width;
                    global::System.Drawing.Size size =
                        global::System.Windows.Forms.TextRenderer.MeasureText(e.Graphics,
                                                                              row.Cells[1].Value.ToString(),
                                                                              Font,
                                                                              new
                                                                                  global::System.Drawing.Size(width,
                                                                                      int.MaxValue),
                                                                              global::System.Windows.Forms.TextFormatFlags
                                                                                 .WordBreak);
                    row.Height = size.Height + 4;
                }
            }
        }
    }
