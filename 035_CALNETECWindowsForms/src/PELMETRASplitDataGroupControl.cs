/*
 * Data control laid out as a group box whose text is the caption, holding a left-docked caption
 * panel and a fill-docked contents panel. CaptionWidth is kept in _captionWidth and pushed to the
 * caption panel's width whenever it is set. The designer writes it only when it differs from
 * GetDefaultCaptionWidth, which subclasses can override.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Panels;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Zeigt ein DataControl mit einer Beschriftung (links)
    /// </summary>
    public class PELMETRASplitDataGroupControl : PELMETRADataControl
    {
        /// <summary>
        /// The initializer value of 100 is overwritten by the constructor with
        /// GetDefaultCaptionWidth() before InitializeComponent runs.
        /// </summary>
        private int _captionWidth = 100;

        protected PELMETRAPanel panelCaption;
        protected PELMETRAPanel panelContents;
        private IContainer components;
        private GroupBox grpBase;

        protected virtual int GetDefaultCaptionWidth()
        {
            return (100);
        }

        /// <summary>
        /// die Breite der Beschriftung (paneCaption)
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category(@"PELMETRADataControl")]
        public int CaptionWidth
        {
            get
            {
                return _captionWidth;
            }

            set
            {
                _captionWidth = value;
                // The setter needs panelCaption to exist; OnSizeChanged checks it for null before
                // calling here.
                panelCaption.Width = value;
            }
        }

        /// <summary>
        /// The designer finds this ShouldSerialize/Reset pair by name: with the default of 100, a
        /// width of 100 is not written to designer code, and Reset sets it back to 100.
        /// </summary>
        private bool ShouldSerializeCaptionWidth()
        {
            return !(CaptionWidth == GetDefaultCaptionWidth());
        }

        private void ResetCaptionWidth()
        {
            CaptionWidth = GetDefaultCaptionWidth();
        }

        /// <summary>
        /// Die Beschriftung
        /// </summary>
        [Browsable(true)]
        [Category(@"PELMETRADataControl")]
        public string Caption
        {
            get
            {
                // Caption reads and writes the group box text directly, so the group box frame
                // shows it.
                return grpBase.Text;
            }

            set
            {
                grpBase.Text = value;
            }
        }

        [Browsable(true)]
        [Category(@"PELMETRADataControl")]
        public PELMETRAPanel PanelCaption
        {
            get
            {
                return panelCaption;
            }
        }

        [Browsable(true)]
        [Category(@"PELMETRADataControl")]
        public PELMETRAPanel PanelContents
        {
            get
            {
                return panelContents;
            }
        }

        public PELMETRASplitDataGroupControl()
            : base()
        {
            // Set before InitializeComponent: if the Size assigned there changes the control's
            // size, OnSizeChanged replaces the caption panel's layout width of 150 with this
            // value, for example 100.
            _captionWidth = GetDefaultCaptionWidth();
            InitializeComponent();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            if (panelCaption != null)
            {
                // Every resize re-applies the configured CaptionWidth.
                CaptionWidth = _captionWidth;
            }
        }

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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelCaption = new CALNETEC.Windows.Forms.Panels.PELMETRAPanel();
            this.panelContents = new CALNETEC.Windows.Forms.Panels.PELMETRAPanel();
            this.grpBase = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.grpBase.SuspendLayout();
            this.SuspendLayout();

            //
            // panelCaption
            //
            this.panelCaption.Dock = DockStyle.Left;
            this.panelCaption.Location = new System.Drawing.Point(1, 14);
            this.panelCaption.Name = "panelCaption";
            this.panelCaption.Padding = new System.Windows.Forms.Padding(0, 0, 1, 0);
            this.panelCaption.Size = new System.Drawing.Size(150, 50);
            this.panelCaption.TabIndex = 0;

            //
            // panelContents
            //
            this.panelContents.Dock = DockStyle.Fill;
            this.panelContents.Location = new System.Drawing.Point(1, 14);
            this.panelContents.Name = "panelContents";
            this.panelContents.Size = new System.Drawing.Size(572, 50);
            this.panelContents.TabIndex = 1;

            //
            // grpHull
            //
            this.grpBase.Controls.Add(this.panelCaption);
            this.grpBase.Controls.Add(this.panelContents);
            this.grpBase.Dock = DockStyle.Fill;
            this.grpBase.Location = new System.Drawing.Point(0, 0);
            this.grpBase.Name = "grpHull";
            this.grpBase.Padding = new Padding(1, 0, 1, 2);
            this.grpBase.Size = new System.Drawing.Size(574, 66);
            this.grpBase.TabIndex = 2;
            this.grpBase.TabStop = false;

            //
            // PELMETRASplitDataControlX
            //
            this.Controls.Add(this.grpBase);
            this.Name = "PELMETRASplitDataControlX";
            this.Size = new System.Drawing.Size(574, 66);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.grpBase.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion Component designer generated code
    }
}
