/*
 * Lets code set any PELMETRALabel's Text from an int, long, decimal or double without the typed
 * label subclasses; each method formats with ToString(fmt). Defaults match those classes: general
 * format for integers, two decimals for decimal, four for double.
 */
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Labels
{
    public static class PELMETRALabelExtensions
    {
        #region Dienstleistende Methoden

        public static void PELMETRALabelSetIntValue(this PELMETRALabel yLabel, int value, string fmt = "")
        {
            yLabel.Text = value.ToString(fmt);
        }
        public static void PELMETRALabelSetLongIntValue(this PELMETRALabel yLabel, long value, string fmt = "")
        {
            yLabel.Text = value.ToString(fmt);
        }
        public static void PELMETRALabelSetDecimalValue(this PELMETRALabel yLabel, decimal value, string fmt = "#,##0.00")
        {
            yLabel.Text = value.ToString(fmt);
        }
        public static void PELMETRALabelSetDobleValue(this PELMETRALabel yLabel, double value, string fmt = "#,##0.0000")
        {
            yLabel.Text = value.ToString(fmt);
        }
        #endregion
    }
}
