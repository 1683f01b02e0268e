using System;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Labels;

namespace CALNETEC.Windows.Forms.Colors
{
    /// <summary>
    /// Label that shows a colour pair as its own fore and back colour; clicking it opens the
    /// selection popup for both parts, a left click there picking the fore colour and a right
    /// click the back colour.
    /// </summary>
    public class PELMETRAColorPairSelectionDropDown : PELMETRALabel, IE2KColorSelectionControl
    {
        private PELMETRAColorPair _selectedColorPair = PELMETRAColorPair.Empty;

        public PELMETRAColorPair SelectedColorPair
        {
            get { return _selectedColorPair; }
            set
            {
                _selectedColorPair = value;
                // The label paints its normal state in this pair.
                NormalColor = new PELMETRAColorPair(value);
            }
        }

        void IE2KColorSelectionControl.SetForeColor(Color yForeColor)
        {
            SelectedColorPair = new PELMETRAColorPair(yForeColor, _selectedColorPair.BackColor);
        }

        void IE2KColorSelectionControl.SetBackColor(Color yBackColor)
        {
            SelectedColorPair = new PELMETRAColorPair(_selectedColorPair.ForeColor, yBackColor);
        }

        /// <summary>
        /// The popup stays open after a pick, so both colours can be chosen in one go.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            PELMETRAColorSelectionPopupForm popup = new PELMETRAColorSelectionPopupForm(this, PELMETRAColorSelectionPart.Both, false);
            popup.Location = this.PointToScreen(new Point(1, this.Height + 1));
            popup.Show();
        }
    }
}
