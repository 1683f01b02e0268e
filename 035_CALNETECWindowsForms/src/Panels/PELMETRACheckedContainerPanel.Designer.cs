using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;


namespace CALNETEC.Windows.Forms.Panels {
	public partial class PELMETRACheckedContainerPanel {

        private IContainer components;
        private CheckBox chkHeader;

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnControlAdded(ControlEventArgs e) {
            base.OnControlAdded(e);
            if (chkHeader.Parent != null) {
                Controls.SetChildIndex(chkHeader, 1000);
            }
        }

        private void InitializeComponent() {
            chkHeader = new CheckBox();
            SuspendLayout();
            // 
            // chkHeader
            // 
            chkHeader.Dock = DockStyle.Top;
            chkHeader.Location = new Point(0, 0);
            chkHeader.Name = "chkHeader";
            chkHeader.Padding = new Padding(8, 0, 0, 0);
            chkHeader.Size = new Size(200, 24);
            chkHeader.TabIndex = 0;
            chkHeader.Text = "Header";
            chkHeader.UseVisualStyleBackColor = false;
            chkHeader.CheckedChanged += new EventHandler(this.chkHeader_CheckedChanged);
            chkHeader.Click += new EventHandler(this.chkHeader_Click);
            chkHeader.Paint += new PaintEventHandler(this.chkHeader_Paint);
            // 
            // PELMETRACheckedContainerPanel (this)
            // 
            Controls.Add(chkHeader);
            ResumeLayout(false);
        }
        
        private void chkHeader_Paint(object sender, PaintEventArgs e) {
            if (_showSpacerLine) {
                if (chkHeader.Padding.Left > 2) { 
                    PELMETRAGraphics.DrawLine(e.Graphics, _spacerLineColor, new Point(2, chkHeader.Height / 2), new Point(chkHeader.Padding.Left * 2 / 3, chkHeader.Height / 2));
                }
                int x = chkHeader.Padding.Left + 20 + TextRenderer.MeasureText(chkHeader.Text, chkHeader.Font).Width + 8;
                PELMETRAGraphics.DrawLine(e.Graphics, _spacerLineColor, new Point(x, chkHeader.Height / 2), new Point(chkHeader.Width, chkHeader.Height / 2));
            }
        }

        private void chkHeader_CheckedChanged(object sender, EventArgs e) {
            if (CALNETECRunMode.Active) {
                RaiseCheckChanged(this, EventArgs.Empty);
            }
        }

        private void chkHeader_Click(object sender, EventArgs e) {
            XShowElements();
        }

        private void XShowElements() {
            if (CALNETECRunMode.Active) {
                switch (_checkStyle) {
                    case PELMETRACheckedPanelStyle.Disable:
                        foreach (Control vChild in Controls) {
                            if (vChild != chkHeader) {
                                vChild.Enabled = chkHeader.Checked;
                            }
                        }
                        break;
                    case PELMETRACheckedPanelStyle.Hide:
                    default:
                        foreach (Control vChild in Controls) {
                            if (vChild != chkHeader) {
                                vChild.Visible = chkHeader.Checked;
                            }
                        }
                        Invalidate(true);
                        break;
                }
            }
        }

        #region ISupportInitialize

        void ISupportInitialize.BeginInit() {
        }

        void ISupportInitialize.EndInit() {
            XShowElements();
        }

        #endregion

    }

}
