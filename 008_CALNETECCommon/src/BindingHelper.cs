/*
 * Static handlers for Windows Forms Binding.Format and Binding.Parse that convert between string
 * and int, long, decimal or DateTime, rewriting ConvertEventArgs.Value in place. Formatting to
 * text uses the current culture. Parsing hands the text to DataHelpers, StringHelpers or
 * DateParser.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Common
{
    /// <summary>
    /// Zusammenlagerung praktischer Hilfsfunktion 
    /// rund um das 2.0-Binding
    /// </summary>
    public class BindingHelper
    {
        /// <summary>
        /// These handlers are meant for Binding.Format and Binding.Parse. Each leaves the value
        /// untouched unless both the desired type and the value's type match exactly, so one can be
        /// attached to any binding. A null value is left untouched as well.
        /// </summary>
        public static void ConvertIntToString(object sender, ConvertEventArgs e)
        {
            // The type test is exact, so a boxed short or uint passes through unchanged. A
            // nullable int that has a value boxes as int and is converted.
            if (e.DesiredType != typeof(string)) return;
            if (e.Value == null || e.Value.GetType() != typeof(int)) return;
            e.Value = Convert.ToString((int)e.Value);
        }

        public static void ConvertStringToInt(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) return;
            if (e.Value == null || e.Value.GetType() != typeof(string)) return;
            // 0 is passed as the second argument of DataHelpers.ConvertToInt; what that method
            // returns for text that is not a number is decided there.
            e.Value = DataHelpers.ConvertToInt((string)e.Value, 0);
        }

        public static void ConvertLongToString(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(string)) return;
            if (e.Value == null || e.Value.GetType() != typeof(long)) return;
            e.Value = Convert.ToString((long)e.Value);
        }

        public static void ConvertStringToLong(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(long)) return;
            if (e.Value == null || e.Value.GetType() != typeof(string)) return;
            e.Value = DataHelpers.ConvertToLong((string)e.Value, 0);
        }

        public static void ConvertDecimalToString(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(string)) return;
            if (e.Value == null || e.Value.GetType() != typeof(decimal)) return;
            // Uses the current culture, so 1.5m becomes 1,5 under a German culture. That text is
            // what ConvertStringToDecimal later receives.
            e.Value = Convert.ToString((decimal)e.Value);
        }

        public static void ConvertStringToDecimal(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(decimal)) return;
            if (e.Value == null || e.Value.GetType() != typeof(string)) return;
            e.Value = StringHelpers.ConvertToDecimal((string)e.Value);
        }

        public static void ConvertDateToString(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(string)) return;
            if (e.Value == null || e.Value.GetType() != typeof(DateTime)) return;
            // ToShortDateString uses the current culture's short date pattern and drops the time
            // of day.
            e.Value = ((DateTime)e.Value).ToShortDateString();
        }

        public static void ConvertStringToDate(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(DateTime)) return;
            if (e.Value == null || e.Value.GetType() != typeof(string)) return;

            // A new DateParser is created for every conversion.
            DateParser dmp = new DateParser();
            e.Value = dmp.Parse((string)e.Value);
        }
    }
}
