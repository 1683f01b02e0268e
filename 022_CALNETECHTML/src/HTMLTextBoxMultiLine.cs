/*
 * A textarea input whose visible size is stored as rows and cols attributes, starting at 20
 * columns by 2 rows. A value of 0 removes the attribute and the getters fall back to 0.
 */
using System.Collections.Generic;

namespace CALNETEC.HTML
{
    public class HTMLTextBoxMultiLine : HTMLInputBase
    {
        public HTMLTextBoxMultiLine(string yID)
            : base(yID, "textarea")
        {
            Cols = 20;
            Rows = 2;
        }

        public int Rows
        {
            // Missing attribute reads as 0, which matches the setter removing the attribute for 0.
            get { return CALNETEC.Common.DataHelpers.ConvertToInt(Attributes["rows"], 0); }
            set 
            {
                // Only 0 removes the attribute; a negative number is written as it is.
                if (value == 0) Attributes.Remove("rows");
                else Attributes["rows"] = value.ToString();
            }
        }

        public int Cols
        {
            get { return CALNETEC.Common.DataHelpers.ConvertToInt(Attributes["cols"], 0); }
            set 
            {
                if (value == 0) Attributes.Remove("cols");
                else Attributes["cols"] = value.ToString();
            }
        }
        
    }
}
