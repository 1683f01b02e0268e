/*
 * Holds size and padding settings for a PELMETRALabelStrip that can be edited as an expandable
 * property and then applied to a strip in one call. The four properties only store values. Nothing
 * reaches a strip until ApplyToLabelStrip copies Width, Height, Padding and MinimumSize onto it,
 * so any later change here needs another call.
 */
using CALNETEC.Windows.Forms.Controls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Labels
{
    /// <summary>
    /// ExpandableObjectConverter lets a property grid open this object into its four settings, and
    /// Serializable covers the private fields.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter)), Serializable]
    public class PELMETRALabelStripStripsLayout
    {
        public PELMETRALabelStripStripsLayout()
        {

        }

        /// <summary>
        /// Overwrites the strip's size, padding and minimum size with the stored values. A default
        /// instance sets width and height to zero and padding and minimum size to empty. Passing
        /// null throws NullReferenceException on the first assignment.
        /// </summary>
        public void ApplyToLabelStrip(PELMETRALabelStrip yLabelStrip)
        {
            yLabelStrip.Width =  this.Width;
            yLabelStrip.Height = this.Height;
            yLabelStrip.Padding = this.Padding;
            yLabelStrip.MinimumSize = this.MinimumSize;
        }

        #region public interface
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.DefaultValue(0)]
        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.DefaultValue(0)]
        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Padding Padding
        {
            get { return _padding; }
            set { _padding = value; }
        }

        /// <summary>
        /// The designer finds ShouldSerializeX and ResetX by name. Padding is written to designer
        /// code only when it differs from Padding.Empty, and Reset puts that empty value back;
        /// MinimumSize below follows the same rule with Size.Empty.
        /// </summary>
        private bool ShouldSerializePadding() { return this.Padding != Padding.Empty; }
        private void ResetPadding() { this.Padding = Padding.Empty; }


        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Size MinimumSize 
        {
            get { return _minimumSize; }
            set { _minimumSize = value; }
        }
        private bool ShouldSerializeMinimumSize() { return this.MinimumSize != Size.Empty; }
        private void ResetMinimumSize() { this.MinimumSize = Size.Empty; }
        #endregion

        #region member variables
        private int _width;
        private int _height;
        private Padding _padding = Padding.Empty;
        private Size _minimumSize = Size.Empty;

        #endregion
    }
}
