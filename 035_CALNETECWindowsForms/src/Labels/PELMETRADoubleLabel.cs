/*
 * Shows a double as the label's text through a custom numeric format with four decimals by
 * default; ClearValue writes zero but defaults to two decimals, giving "0.00".
 */
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Labels
{
    public class PELMETRADoubleLabel : PELMETRALabel
    {
        #region Dienstleistungsmethoden

        /// <summary>
        /// fmt: #,##0.0000;-#,##0.0000
        /// </summary>
        public void SetDoubleValue(double value, string fmt = "#,##0.0000")
        {
            Text = value.ToString(fmt);
        }

        /// <summary>
        /// fmt: #,##0.0000;-#,##0.0000
        /// </summary>
        public void ClearValue(string fmt = "#,##0.00")
        {
            SetDoubleValue(0, fmt);
        }

        #endregion
    }
}
