/*
 * Provides a general decimal text box on the same base as the currency box. Negatives are allowed
 * by default, and both the format string and the symbol can be set. DecimalPlaces rebuilds the
 * fractional part of the format string from the default pattern. Each ShouldSerialize/Reset pair
 * compares its property with the base default, so that only changed values are persisted and a
 * reset restores the default.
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
/// <b>Textfeld für alle Nummeric-Types </b>
/// </summary>
public class PELMETRADecimalTextBox : PELMETRADecimalTextBoxBase
{
    #region protected instance Method

    protected override bool DefaultValueAllowNegative()
    {
        return true;
    }

    #endregion

    #region public instance Property

    [Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Int32 DecimalPlaces
    {
        // The getter reads UsedDigits from the base, not from the string built by the setter.
        get { return UsedDigits; }
        set
        {
            // Clamps to 1 through 8 places: 0 becomes 1, 12 becomes 8, 3 stays 3.
            Int32 z = Math.Min(8, Math.Max(1, value));
            
            // The rebuild always starts from the default pattern, not the current one. For a
            // default of "#,##0.00" and a value of 3, it keeps "#,##0", adds ".", then three
            // zeros, giving "#,##0.000".
            String s = StringHelpers.LeftUntil(GetDefaultFormatString(), ".") + "." ;
            s += "".PadRight(z, '0');
            SetFormatString(s);
        }
    }

    [Browsable(true),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
    DefaultValue(false), Category("PELMETRANumericTextBox")]
    public bool ShowSymbol
    { get { return _showSymbol; } set { SetShowSymbol(value); } }

    [Browsable(true),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
    Category("PELMETRANumericTextBox"), Description("Bitte KEINE Währungssmybole oder Prozentzeichen!")]
    public String FormatString
    {
        get { return _formatString; }
        set { SetFormatString(value); }
    }

    /// <summary>
    /// The pattern is written to form code only when it differs from the base default.
    /// </summary>
    private Boolean ShouldSerializeFormatString()
    {
        return _formatString != GetDefaultFormatString();
    }


    /// <summary>
    /// Writes the field directly, bypassing SetFormatString.
    /// </summary>
    private void ResetFormatString()
    {
        _formatString = GetDefaultFormatString();
    }

    [Browsable(true),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
    Category("PELMETRANumericTextBox"), Description("nur Währungssmybole oder Prozentzeichen o.ä.!")]
    public String FormatSymbol
    {
        get { return _formatSymbol; }
        set { SetFormatSymbol(value); }
    }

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
