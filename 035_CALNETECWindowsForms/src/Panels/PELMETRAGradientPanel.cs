using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CALNETEC.Windows.Forms.Panels {
    /// <summary>
    /// #Forms_3.2b
    /// Provides a <see cref="T:System.Windows.Forms.Panel" /> with an onPaintBackground(PaintEventArgs) method that
    /// draws a gradient.
    /// </summary>
    /// <seealso cref="T:System.Windows.Forms.Panel" />
    // ----------------------------------------------------------------------------------------

    public class PELMETRAGradientPanel : Panel {
        #region private members

        /// <summary>
        /// this is the default configuration instance of this control
        /// </summary>
        private PELMETRAGradient _gradient = PELMETRAGradient.Empty;

        #endregion
        #region public members

        /// <summary>
        /// initializes a new instance of the <see cref="T:PELMETRAGradientPanel" /> class using
        /// the default gradient values
        /// #Forms_3.2b
        /// </summary>
        public PELMETRAGradientPanel() {
            // Built from the virtual default getters so that a derived panel can supply its own
            // defaults; with the base defaults the direction is None and both colors are
            // Color.Empty.
            _gradient = new PELMETRAGradient(this.GetDefaultGradientDirection(), this.GetDefaultGradientStartColor(), this.GetDefaultGradientEndColor());
            // Background and foreground are both painted in WM_PAINT and double buffered, so the
            // gradient does not flicker when it is drawn over the erased background.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // Without ResizeRedraw only the newly exposed strip would be repainted on resize,
            // leaving a stretched or broken gradient.
            this.SetStyle(ControlStyles.ResizeRedraw, true);
        }

        /// <summary>
        /// Retrieves the default gradient direction of this instance
        /// #Forms_3.2b
        /// </summary>
        protected virtual PELMETRAGradientDirection GetDefaultGradientDirection() {
            return PELMETRAGradientDirection.None;
        }

        /// <summary>
        /// Retrieves the default gradient start color of this instance
        /// #Forms_3.2b
        /// </summary>
        protected virtual Color GetDefaultGradientStartColor() {
            return Color.Empty;
        }

        /// <summary>
        /// Retrieves the default gradient end color of this instance
        /// #Forms_3.2b
        /// </summary>
        protected virtual Color GetDefaultGradientEndColor() {
            return Color.Empty;
        }

        /// <summary>
        /// Sets the user defined gradient data for this instance
        /// #Forms_3.2
        /// </summary>
        public void SetUserDefinedGradient(PELMETRAGradient yGradient) {
            // Replaces the whole gradient at once; the property setters below then change this
            // instance field by field.
            _gradient = yGradient;
            this.Invalidate();
        }

        #endregion
        #region properties

        /// <summary>
        /// #Forms_3.2b
        /// Specifies the color at the left or top end of the colorspan within the <see cref="PELMETRAGradientPanel" />.
        /// </summary>
        /// <returns>
        /// This <see cref="T:System.Drawing.Color" /> specifies where the "from" color begins in the 
        /// linear gradient brush.
        /// </returns>
        [Category("PELMETRAGradientPanel")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color GradientStartColor {
            get {
                return _gradient.StartColor;
            }
            set {
                // Invalidate follows every change so the new gradient shows at once; this setter
                // and the others below rely on that.
                _gradient.StartColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Determines whether the current instance is modified
        /// </summary>
        private bool ShouldSerializeGradientStartColor() {
            // The designer writes the value to code only when it differs from the virtual default,
            // so a derived default is respected and not written out again.
            return _gradient.StartColor != this.GetDefaultGradientStartColor();
        }

        /// <summary>
        /// Resets the color at the left or top end of the colorspan to its default value
        /// #Forms_3.2
        /// </summary>
        private void ResetGradientStartColor() {
            // Called by the designer through the Reset naming convention; the value goes back to
            // whatever the derived class reports as default.
            _gradient.StartColor = this.GetDefaultGradientStartColor();
            this.Invalidate();
        }

        /// <summary>
        /// #Forms_3.2b
        /// Specifies the color at the right or bottom end of the colorspan within the <see cref="PELMETRAGradientPanel" />.
        /// </summary>
        /// <returns>
        /// This <see cref="T:System.Drawing.Color" /> specifies where the "to" color ends in the 
        /// linear gradient brush.
        /// </returns>
        [Category("PELMETRAGradientPanel")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color GradientEndColor {
            get {
                return _gradient.StopColor;
            }
            set {
                _gradient.StopColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Determines whether the current instance is modified
        /// </summary>
        private bool ShouldSerializeGradientEndColor() {
            // Same rule as for the start color: the value is serialized only when it differs from
            // GetDefaultGradientEndColor.
            return _gradient.StopColor != this.GetDefaultGradientEndColor();
        }

        /// <summary>
        /// Resets the color at the right or bottom end of the colorspan to its default value
        /// #Forms_3.2
        /// </summary>
        private void ResetGradientEndColor() {
            _gradient.StopColor = this.GetDefaultGradientEndColor();
            this.Invalidate();
        }

        /// <summary>
        /// #Forms_3.2b
        /// Specifies the direction of the gradient within the <see cref="PELMETRAGradientPanel" />, e.g., the 
        /// orientation of the "from" color and "to" color span.
        /// </summary>
        /// <returns>
        /// The <see cref="PELMETRAGradientDirection"/> that identifies the translation to be performed.
        /// </returns>
        [Category("PELMETRAGradientPanel")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public PELMETRAGradientDirection GradientDirection {
            get {
                return _gradient.Direction;
            }
            set {
                _gradient.Direction = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Determines whether the current instance is modified
        /// </summary>
        private bool ShouldSerializeGradientDirection() {
            // The direction is compared with the virtual default, so a subclass whose default is
            // not None still writes nothing for an unchanged direction.
            return _gradient.Direction != this.GetDefaultGradientDirection();
        }

        /// <summary>
        /// Resets the orientation of the "from" color and "to" color span to its default value
        /// #Forms_3.2
        /// </summary>
        private void ResetGradientDirection() {
            _gradient.Direction = this.GetDefaultGradientDirection();
            this.Invalidate();
        }
        #endregion
        #region protected members

        /// <summary>
        /// #Forms_3.2b
        /// Provides a paint event for the control
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs" /></param>
        protected override void OnPaintBackground(PaintEventArgs e) {
            // The base call paints BackColor first, so an empty gradient still leaves a filled
            // background.
            base.OnPaintBackground(e);
            // With the base defaults the gradient counts as empty and only BackColor shows.
            if (!_gradient.IsEmpty) {
                // The fill covers the whole client rectangle, including the padding, under any
                // child controls.
                PELMETRAGraphics.FillGradient(e.Graphics, _gradient, this.ClientRectangle);
            }
        }

        #endregion
    }
    // ----------------------------------------------------------------------------------------

}
