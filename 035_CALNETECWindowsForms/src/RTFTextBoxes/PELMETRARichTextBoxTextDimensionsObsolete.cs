/*
 * Keeps a width and a height in millimetres and raises Changed after each set. The event fires
 * even when the new value equals the old one.
 */
using System;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable]
    public class PELMETRARichTextBoxTextDimensionsObsolete
    {
        public event EventHandler Changed;

        private float _WidthMM;
        private float _HeightMM;

        public float WidthMM
        {
            get { return _WidthMM; }
            set
            {
                _WidthMM = value;
                // The event fires only after the field is stored, so handlers read the new value.
                if (this.Changed != null) this.Changed(this, EventArgs.Empty);
            }
        }

        public float HeightMM
        {
            get { return _HeightMM; }
            set
            {
                _HeightMM = value;
                if (this.Changed != null) this.Changed(this, EventArgs.Empty);
            }
        }
    }
}
