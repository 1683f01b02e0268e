/*
 * Shows a decimal as the label's text through a .NET custom numeric format, so with a German
 * culture 1234.5 becomes "1.234,50"; ClearValue writes zero the same way.
 */
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Labels
{
    public class PELMETRACurrencyLabel : PELMETRALabel
    {
        #region Dienstleistungsmethoden

        /// <summary>
        /// fmt: #,##0.00;-#,##0.00
        /// </summary>
        public void SetDecimalValue(decimal value, string fmt = "#,##0.00")
        {
            Text = value.ToString(fmt);
        }

        /// <summary>
        /// fmt: #,##0.00;-#,##0.00
        /// </summary>
        public void ClearValue(string fmt = "#,##0.00")
        {
            SetDecimalValue(decimal.Zero, fmt);
        }

        #endregion
    }
}
