/*
 * Pin-style state label that, when its pinned state changes, sets the owning form's TopMost to
 * match if AutoSetTopMost is on and switches its tooltip text between two states. The
 * IE2KTopMostConsumer implementation lets outside code drive it by setting Pinned.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms.Labels
{
    public class PELMETRAStateLabelTopMost : PELMETRAStateLabelPinned, IE2KTopMostConsumer
    {
        /// <summary>
        /// On by default; when off, the label still pins and updates its tooltip but leaves the
        /// form alone.
        /// </summary>
        private bool _autoSetTopMost = true;

        void IE2KTopMostConsumer.SetTopMost(bool yTopMost)
        {
            Pinned = yTopMost;
        }

        [Category("PELMETRAStateLabel")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(true)]
        public bool AutoSetTopMost
        {
            get
            {
                return _autoSetTopMost;
            }
            set
            {
                _autoSetTopMost = value;
            }
        }

        protected override PELMETRAStateLabelPinColor GetDefaultPinColorOn()
        {
            return PELMETRAStateLabelPinColor.Orange;
        }

        public PELMETRAStateLabelTopMost() : base()
        {
            this.PinColorOn = GetDefaultPinColorOn();
            this.Name = "TOPMOST";
        }

        protected override void OnPinnedChanged(EventArgs yArgs)
        {
            // The base runs first so its pinned handling completes before the form and tooltip
            // follow.
            base.OnPinnedChanged(yArgs);
            if (AutoSetTopMost)
            {
                // FindForm returns null while the label is not on a form, in which case only the
                // tooltip changes.
                Form f = this.FindForm();
                if (f != null)
                {
                    f.TopMost = this.Pinned;
                }
            }
            if (this.Pinned)
            {
                LocalToolTipText = string.Format("Fenster nicht im Vordergrund halten");
            }
            else
            {
                LocalToolTipText = string.Format("Fenster im Vordergrund halten");
            }
        }
    }
}
