/*
 * Draws optional borders around a user control and keeps Padding in step with them. Changing
 * Borders, BorderMargin or BorderColor calls OnPELMETRAApplyPadding, which asks
 * PELMETRABorderedControlRenderer for a new Padding for this control and then invalidates it.
 * Background painting passes the client rectangle to OnDrawBorders, which hands the drawing to the
 * same renderer. BorderExtraPadding is only stored and has no effect until padding is recomputed.
 * The ShouldSerialize and Reset pairs let the designer write BorderMargin and BorderColor only
 * when they differ from their defaults.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using CALNETEC.Windows.Forms.UIEditors;
using CALNETEC.Common;
using System.Drawing.Design;

namespace CALNETEC.Windows.Forms
{
    public partial class PELMETRABorderedControl : PELMETRAFoundationControl, IE2KBorderedControl
    {
        #region PELMETRABorderControl Members

        public void PELMETRAApplyPadding(bool yResetPadding)
        {
            // The flag goes to the renderer unchanged; the property setters in this class always
            // pass false.
            OnPELMETRAApplyPadding(yResetPadding);
        }

        protected virtual void OnPELMETRAApplyPadding(bool yResetPadding)
        {
            Padding = PELMETRABorderedControlRenderer.PELMETRAGetPadding(this, yResetPadding);
            // The invalidate repaints the borders even when the recomputed Padding equals the old
            // one, as after a colour change.
            Invalidate();
        }

        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public Padding BorderExtraPadding
        {
            get { return _borderPadding; }
            set
            {
                // Setting this does not recompute Padding; call PELMETRAApplyPadding afterwards to
                // make it take effect.
                _borderPadding = value;
            }
        }

        protected virtual Color GetDefaultBorderColor()
        {
            // Both ShouldSerializeBorderColor and ResetBorderColor use this value, but the backing
            // field starts at Gainsboro whatever an override returns.
            return Color.Gainsboro;
        }
        #endregion

        #region Eigenschaften
        [Browsable(true)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
        [DefaultValue(PELMETRABorderStyle.None)]
        [Category("PELMETRABorderedControl")]
        [Editor(typeof(PELMETRAFlagEnumUIEditor), typeof(UITypeEditor))]
        public PELMETRABorderStyle Borders
        {
            get { return _borders; }
            set
            {
                // The value is a flag set edited with PELMETRAFlagEnumUIEditor; padding is
                // recomputed only after it is stored.
                _borders = value;
                OnPELMETRAApplyPadding(false);
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRABorderedControl")]
        public Padding BorderMargin
        {
            get
            {
                return _borderMargin;
            }
            set
            {
                _borderMargin = value;
                OnPELMETRAApplyPadding(false);
            }
        }

        private bool ShouldSerializeBorderMargin()
        {
            // Padding.Empty is all zero, which equals the field's initial new Padding(0), so an
            // untouched margin is not written to designer code.
            return (BorderMargin != Padding.Empty);
        }

        private void ResetBorderMargin()
        {
            BorderMargin = Padding.Empty;
        }

        private Padding _borderMargin = new Padding(0);

        [Browsable(true)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRABorderedControl")]
        public Color BorderColor
        {
            get
            {
                return _borderColor;
            }
            set
            {
                _borderColor = value;
                OnPELMETRAApplyPadding(false);
            }
        }

        private bool ShouldSerializeBorderColor()
        {
            // Compares against the virtual default, so a subclass default decides whether the
            // colour is serialized.
            return (!BorderColor.Equals(GetDefaultBorderColor()));
        }

        private void ResetBorderColor()
        {
            BorderColor = GetDefaultBorderColor();
        }
        private Color _borderColor = Color.Gainsboro;
        #endregion

        public PELMETRABorderedControl()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // A resize moves the right and bottom edges, so bordered controls repaint fully; with
            // no borders nothing extra is invalidated.
            if (Borders != PELMETRABorderStyle.None)
                Invalidate();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            // Borders are drawn whenever the repainted area touches the client area; drawing is
            // clipped to the invalidated region, so partial repaints restore them too.
            if (ClientRectangle.IntersectsWith(e.ClipRectangle) && (Borders != PELMETRABorderStyle.None))
            {
                // Borders are drawn against the whole client rectangle, not the area inside
                // Padding.
                Rectangle tBounds = ClientRectangle;
                OnDrawBorders(e, tBounds);
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="e"></param>
        /// <param name="yClientRectangle"></param>
        protected virtual void OnDrawBorders(PaintEventArgs e, Rectangle yClientRectangle)
        {
            // Overrides can replace or extend the renderer's drawing; e carries the Graphics and
            // the clip region of this paint pass.
            PELMETRABorderedControlRenderer.PELMETRADrawBorders(this, e, yClientRectangle);
        }

        private PELMETRABorderStyle _borders;
        private Padding _borderPadding = new Padding(0);
    }
}
