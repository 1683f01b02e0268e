/*
 * Popup form that draws a faded shadow along its bottom and right edges on top of the normal
 * background, and frees its designer container when disposed.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC;
using CALNETEC.Windows.Forms.Forms;



namespace CALNETEC.Windows.Forms.Documents
{
#region PELMETRADocumentSelectionContextPopupForm

    public class PELMETRADocumentSelectionContextPopupForm: PELMETRAPopupFormBase
    {
        private System.ComponentModel.IContainer components;

        public PELMETRADocumentSelectionContextPopupForm()
        {
            InitializeComponent();
        }


#region Override implementations
#region Events
#region OnPaintBackground

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The base background is painted first, so the shadow strips below land on top of it
            // rather than being covered.
            base.OnPaintBackground(e);

            // Bottom strip, 4 pixels tall: if Width is 265 it runs from x 4 to x 261, leaving both
            // corners for the other fills.
            PELMETRAGraphics.FillGradient(e.Graphics, new PELMETRAGradient(PELMETRAGradientDirection.Vertical, Color.Gainsboro, Color.White), new Rectangle(4, Height - 4, Width - 8, 4));
            PELMETRAGraphics.FillGradient(e.Graphics, new PELMETRAGradient(PELMETRAGradientDirection.Horizontal, Color.Gainsboro, Color.White), new Rectangle(Width - 4, 4, 4, Height - 8));
            // The corner square uses a centre gradient to join the two edge strips.
            PELMETRAGraphics.FillGradient(e.Graphics, new PELMETRAGradient(PELMETRAGradientDirection.Center, Color.Gainsboro, Color.White), new Rectangle(Width - 4, Height - 4, 4, 4));
        }
#endregion
#endregion
#endregion

#region Methods
#region Protected
#region Dispose

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it can still be null here.
            if(disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
#endregion
#endregion
#endregion

#region Windows generated code
        private void InitializeComponent()
        {
            SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            BackColor = System.Drawing.Color.White;
            this.BlurOnClosing = true;
            ClientSize = new System.Drawing.Size(265, 58);
            Name = "PELMETRADocumentSelectionContextPopupForm";
            Padding = new System.Windows.Forms.Padding(3);
            Text = "PELMETRADocumentSelectionContextPopupForm";
            ResumeLayout(false);

        }
#endregion
    }
#endregion
}
