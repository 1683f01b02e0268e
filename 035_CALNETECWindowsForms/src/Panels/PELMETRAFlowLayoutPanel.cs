/*
 * Adds a one-pixel style border to a flow layout panel: the Borders flags, the colour and the
 * margin live in this control, and the border is drawn after the normal background whenever a
 * repaint reaches the client area. Setting Borders, BorderColor or BorderMargin goes through
 * OnPELMETRAApplyPadding, which asks PELMETRABorderedControlRenderer for a new Padding from the
 * control and then invalidates it. Child layout therefore follows the border settings. A repaint
 * then redraws the border with the current flags and colour.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Drawing;
using CALNETEC.Windows.Forms.UIEditors;

#endregion

#region Namespace

namespace CALNETEC.Windows.Forms.Panels {
    #region PELMETRAFlowLayoutPanel

    public class PELMETRAFlowLayoutPanel : FlowLayoutPanel, IE2KBorderedControl {

        #region Instance Members

        /// <summary>
        /// Border colour read by OnPaintBackground; Gainsboro matches the DefaultValue attribute on
        /// BorderColor, so the designer treats an unchanged colour as default.
        /// </summary>
        private Color _borderColor = Color.Gainsboro;

        /// <summary>
        /// Both paddings start at zero; BorderMargin is serialized only when it differs from
        /// Padding.Empty.
        /// </summary>
        private Padding _borderMargin = new Padding(0);
        private Padding _borderPadding = new Padding(0);

        #endregion

        #region Explicit Member

       /// <summary>
       /// Public entry point; when yResetPadding is true, the request is passed on unchanged to the
       /// renderer, so its effect is decided there, not here.
       /// </summary>
       public void PELMETRAApplyPadding( bool yResetPadding ) {
            this.OnPELMETRAApplyPadding( yResetPadding );
        }

        /// <summary>
        /// Virtual so derived controls can change how padding is recomputed; the invalidate makes
        /// the next paint redraw the border with the new padding.
        /// </summary>
        protected virtual void OnPELMETRAApplyPadding( bool yResetPadding ) {
            this.Padding = PELMETRABorderedControlRenderer.PELMETRAGetPadding( this, yResetPadding );
            this.Invalidate();
        }

        /// <summary>
        /// Hidden from the property grid and never written by the designer, so any value must be
        /// set in code at run time.
        /// </summary>
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public Padding BorderExtraPadding {
            get { return( _borderPadding ); }
            set { _borderPadding = value; }
        }

        /// <summary>
        /// Flags property edited with a flag editor, so several sides can be combined; each
        /// assignment recomputes padding at once.
        /// </summary>
        [Browsable( true )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        [DefaultValue( PELMETRABorderStyle.None )]
        [Category( "PELMETRAFlowLayoutPanel" )]
        [Editor( typeof( PELMETRAFlagEnumUIEditor ), typeof( UITypeEditor ) )]
        public PELMETRABorderStyle Borders {
            get {
                return( _borders );
            }
            set {
                _borders = value;
                OnPELMETRAApplyPadding( false );
            }
        }

        /// <summary>
        /// Changing only the colour also recomputes padding, because every border setter takes the
        /// same path.
        /// </summary>
        [Browsable( true )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        [Category( "PELMETRAFlowLayoutPanel" )]
        [DefaultValue( typeof( Color ), "Gainsboro" )]
        public Color BorderColor {
            get {
                return( _borderColor );
            }
            set {
                _borderColor = value;
                OnPELMETRAApplyPadding( false );
            }
        }

        /// <summary>
        /// No DefaultValue attribute here; the ShouldSerialize and Reset pair below tells the
        /// designer the default instead.
        /// </summary>
        [Browsable( true )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        [Category( "PELMETRAFlowLayoutPanel" )]
        public Padding BorderMargin {
            get { return _borderMargin; }
            set {
                _borderMargin = value;
                OnPELMETRAApplyPadding( false );
            }
        }

        /// <summary>
        /// Found by name by the Windows Forms designer: a margin of zero on every side is not
        /// written to designer code.
        /// </summary>
        private bool ShouldSerializeBorderMargin() {
            return( this.BorderMargin != Padding.Empty );
        }

        /// <summary>
        /// Called by the designer's Reset command; it goes through the property setter, so padding
        /// is recomputed as well.
        /// </summary>
        private void ResetBorderMargin() {
            this.BorderMargin = Padding.Empty;
        }

        /// <summary>
        /// Side flags tested in OnPaintBackground and passed to the border drawing.
        /// </summary>
        PELMETRABorderStyle _borders;

        #endregion

        #region (De)Constructors

        public PELMETRAFlowLayoutPanel() : base() {

            #region Code

            // Do not execute in visual designer!!!
            if( CALNETECRunMode.Active ) {
            }

            #endregion
        }

        #endregion

        #region Methods

        private void ApplyPadding() {

            Int32 iLeft = ((_borders & PELMETRABorderStyle.Left) == PELMETRABorderStyle.Left) ? 1 : 0;
            Int32 iRight = ((_borders & PELMETRABorderStyle.Right) == PELMETRABorderStyle.Right) ? 1 : 0;
            Int32 iTop = ((_borders & PELMETRABorderStyle.Top) == PELMETRABorderStyle.Top) ? 1 : 0;
            Int32 iBottom = ((_borders & PELMETRABorderStyle.Bottom) == PELMETRABorderStyle.Bottom) ? 1 : 0;

            this.Padding = new Padding(
               Math.Max(this.Padding.Left, iLeft),
               Math.Max(this.Padding.Top, iTop),
               Math.Max(this.Padding.Right, iRight),
               Math.Max(this.Padding.Bottom, iBottom)
               );
            this.Invalidate();
        }

        /// <summary>
        /// The base background is painted first so the border lines lie on top of it.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e) {

            base.OnPaintBackground(e);

            // Borders are drawn whenever the repainted area touches the client area; drawing
            // is clipped to the invalidated region, so partial repaints restore them too.
            if (this.ClientRectangle.IntersectsWith(e.ClipRectangle)) {
                PELMETRAGraphics.PELMETRADrawBorders(e.Graphics, this.ClientRectangle, _borders, _borderColor);
            }
        }

        #endregion

    } // EOC

    #endregion

} // EON 

#endregion
