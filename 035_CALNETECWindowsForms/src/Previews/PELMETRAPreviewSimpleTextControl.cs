/*
 * An abstract preview control that fills itself with one docked label and shows a line of text for
 * a list view item. When a preview is requested, it asks OnPELMETRAIsResponsible whether it
 * handles the item, takes the text from the subclass and writes it into the label. Clearing the
 * preview empties the label. The public properties pass padding and colours straight through to
 * that label.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Labels;

namespace CALNETEC.Windows.Forms.Previews
{
    public abstract class PELMETRAPreviewSimpleTextControl : PELMETRAPreviewControlBase
    {
        #region child controls
        private IContainer components;
        private PELMETRALabel lblText;
        #endregion

        #region public properties controlling things other than the standard WinForms control properties
        /// <summary>
        /// Hidden from the Properties window and from designer serialization, so these label
        /// settings can only be changed in code.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRALabel NativeTextLabel
        {
            get
            {
                return this.lblText;
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Padding TextPadding
        {
            get
            {
                return this.lblText.Padding;
            }
            set
            {
                this.lblText.Padding = value;
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color TextForeColor
        {
            get
            {
                return this.lblText.ForeColor;
            }
            set
            {
                this.lblText.ForeColor = value;
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color TextBackColor
        {
            get
            {
                return this.lblText.BackColor;
            }
            set
            {
                this.lblText.BackColor = value;
            }
        }
        #endregion

        #region abstract methods
        /// <summary>
        /// Supplies the label text. Called only for items that OnPELMETRAIsResponsible accepts.
        /// </summary>
        protected abstract string OnPELMETRAGetPreviewTextFromListViewItem(PELMETRAListViewItemBase yItem);
        #endregion 

        #region constructors
        /// <summary>
        /// InitializeComponent must run first, because every property reads or writes lblText and
        /// would fail while it is still null.
        /// </summary>
        public PELMETRAPreviewSimpleTextControl()
        {
            this.InitializeComponent();
        }
        #endregion

        #region protected event handlers for overridable methods 
        protected override void OnPELMETRAClearPreview()
        {
            base.OnPELMETRAClearPreview();

            // The base clear runs before the text is reset to an empty string.
            this.lblText.Text = "";
        }

        protected override bool OnPELMETRAShowPreview(PELMETRAListViewItemBase yItem, PELMETRAPreviewContext yContext)
        {
            // A rejected item returns false and leaves the label's current text as it was.
            if (this.OnPELMETRAIsResponsible(yItem))
            {
                this.lblText.Text = this.OnPELMETRAGetPreviewTextFromListViewItem(yItem);
                return true; 
            }
            return false;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // The label sits in Controls, so the base Dispose disposes it along with the control.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// DockStyle.Fill keeps the label covering the whole control; the 516 by 136 size only sets
        /// the starting layout.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblText = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.SuspendLayout();
            // 
            // lblText
            // 
            this.lblText.BackColor = System.Drawing.SystemColors.Window;
            this.lblText.Dock = DockStyle.Fill;
            this.lblText.Location = new System.Drawing.Point(0, 0);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(516, 136);
            this.lblText.TabIndex = 0;
            this.Controls.Add(this.lblText);
            // 
            // PELMETRAPreviewSimpleTextControl
            // 
            this.Name = "PELMETRAPreviewSimpleTextControl";
            this.Size = new System.Drawing.Size(516, 136);
            this.ResumeLayout(false);

        }
    }
}
