/*
 * Shows an int or a long as the label's text; an empty format means general formatting, so 1234
 * shows as "1234" with no group separator and ClearValue shows "0".
 */
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Labels
{
    public class PELMETRAIntegerLabel : PELMETRALabel
    {
        #region Dienstleistungsmethoden

        public void SetIntValue(int value, string fmt = "")
        {
            Text = value.ToString(fmt);
        }
        public void SetLongIntValue(long value, string fmt = "")
        {
            Text = value.ToString(fmt);
        }

        /// <summary>
        /// fmt: #,##0.00;-#,##0.00
        /// </summary>
        public void ClearValue(string fmt = "")
        {
            SetIntValue(0, fmt);
        }

        #endregion
    }
}
