/*
 * Specializes the shared decimal text box base for money amounts. It reports the Currency numeric
 * type, disallows negatives by default and formats with thousands grouping and two fixed decimals.
 * Its default symbol comes from the base class's currency lookup. The format string is read-only
 * here, while the symbol stays editable in the designer, and the ShouldSerialize/Reset pair
 * compares it against and restores that default.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using System.Xml.Serialization;
using System.Xml.Schema;

using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.TextBoxes;

namespace CALNETEC.Windows.Forms.TextBoxes
{
/// <summary>
/// <b>Textfeld für alle Currency-Types</b>
/// </summary>
public class PELMETRACurrencyTextBox : PELMETRADecimalTextBoxBase
{
    #region protected instance Method

    protected override PELMETRANumericType OnGetNumericType()
    {
        return PELMETRANumericType.Currency;
    }

    /// <summary>
    /// Currency boxes start out rejecting negative amounts, unlike the general decimal box, which
    /// returns true here.
    /// </summary>
    protected override bool DefaultValueAllowNegative()
    {
        return false;
    }

    #endregion

    #region protected instance Property

    protected override String GetDefaultFormatString()
    {
        // Under this pattern 1234.5 is shown as 1,234.50 in the current culture's separators: the
        // grouped #,##0 part groups thousands and .00 pads to exactly two decimals.
        return "#,##0.00";
    }

    protected override String GetDefaultFormatSymbol()
    {
        return PELMETRADecimalTextBoxBase.GetCurrencySymbol();
    }
    #endregion

    #region public instance Property

    [Browsable(true),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
    DefaultValue(false), Category("PELMETRANumericTextBox")]
    public bool ShowSymbol
    { get { return _showSymbol; } set { SetShowSymbol(value); } }

    /// <summary>
    /// Only a getter is exposed and designer serialization is hidden, so the two-decimal pattern
    /// cannot be changed through this property.
    /// </summary>
    [Browsable(true),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
    Category("PELMETRANumericTextBox"), Description("Bitte KEINE Währungssmybole oder Prozentzeichen!")]
    public String FormatString
    { get { return _formatString; } }

    [Browsable(true),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
    Category("PELMETRANumericTextBox"), Description("nur Währungssmybole oder Prozentzeichen o.ä.!")]
    public String FormatSymbol
    {
        get { return _formatSymbol; }
        set {SetFormatSymbol(value); }
    }

    /// <summary>
    /// The symbol is persisted to form code only when it differs from the base's currency symbol.
    /// </summary>
    private Boolean ShouldSerializeFormatSymbol()
    {
        return _formatSymbol != GetDefaultFormatSymbol();
    }
    

    private void ResetFormatSymbol()
    {
        _formatSymbol = GetDefaultFormatSymbol();
    }

    #endregion
}
}
