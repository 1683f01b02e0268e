/*
 * Static helpers for text boxes that show several lines. They cover scroll bar checks and the text
 * area the bars leave, the list of offered fonts, mappings between the font enum and font family
 * names, and string extensions that turn line endings into CRLF, join lines and split on CRLF.
 * LF-only text comes back from GetMultiLines as a single line unless it goes through
 * TransformMultiLineText first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.TextBoxes
{
  public static class PELMETRAMultiLineTextHelpers
  {
    public static bool IsShowingVerticalScrollBar(TextBox yTextBox)
    {
      return (yTextBox.Multiline && yTextBox.ScrollBars.HasFlag(ScrollBars.Vertical));
    }

    public static bool IsShowingHorizontalScrollBar(TextBox yTextBox)
    {
      // With WordWrap on, no horizontal bar is counted, whatever ScrollBars says.
      return (yTextBox.Multiline && yTextBox.ScrollBars.HasFlag(ScrollBars.Horizontal) && !yTextBox.WordWrap);
    }

    /// <summary>
    /// Fixed margins of 4, 1, 9 and 5 plus any scroll bar, with a vertical bar counting one pixel
    /// less under word wrap; GetTextPortion uses the same numbers.
    /// </summary>
    public static Padding GetTextPortionPadding(TextBox yTextBox)
    {
      int pr = IsShowingVerticalScrollBar(yTextBox) ? SystemInformation.VerticalScrollBarWidth : 0;
      if (pr > 0 && yTextBox.WordWrap)
      {
        pr--;
      }

      int pb = IsShowingHorizontalScrollBar(yTextBox) ? SystemInformation.HorizontalScrollBarHeight : 0;
      return new Padding(4, 1, 9 + pr, 5 + pb);
    }

    /// <summary>
    /// Example: a 200 by 100 box with a 17-pixel vertical bar and word wrap gives pr 16 and the
    /// rectangle (4, 1, 171, 94).
    /// </summary>
    public static Rectangle GetTextPortion(TextBox yTextBox)
    {
      Padding pad = new Padding(4, 1, 9, 5);
      int pr = IsShowingVerticalScrollBar(yTextBox) ? SystemInformation.VerticalScrollBarWidth : 0;
      if (pr > 0 && yTextBox.WordWrap)
      {
        pr--;
      }

      int pb = IsShowingHorizontalScrollBar(yTextBox) ? SystemInformation.HorizontalScrollBarHeight : 0;
      return new Rectangle(pad.Left, pad.Top, yTextBox.Width - (pad.Left + pad.Right + pr), yTextBox.Height - (pad.Top + pad.Bottom + pb));
    }

    /// <summary>
    /// yMinimumOnly keeps only Tahoma and Consolas; otherwise the order is Tahoma, MS SansSerif,
    /// Arial, Consolas, CourierNew. These display texts are not the family names that
    /// GetMultiLineFontName returns.
    /// </summary>
    public static PELMETRAListDataSource GetMultiLineFonts(bool yMinimumOnly)
    {
      PELMETRAListDataSource rds = new PELMETRAListDataSource();
      rds.AddItem("Tahoma", "", PELMETRAMultiLineFonts.Tahoma, "");
      if (!yMinimumOnly)
      {
        rds.AddItem("MS SansSerif", "", PELMETRAMultiLineFonts.MicrosoftSansSerif, "");
        rds.AddItem("Arial", "", PELMETRAMultiLineFonts.Arial, "");
      }
      rds.AddItem("Consolas", "", PELMETRAMultiLineFonts.Consolas, "");
      if (!yMinimumOnly)
      {
        rds.AddItem("CourierNew", "", PELMETRAMultiLineFonts.CourierNew, "");
      }

      return rds;
    }

    /// <summary>
    /// Unknown enum values fall back to Tahoma.
    /// </summary>
    public static string GetMultiLineFontName(PELMETRAMultiLineFonts yTextFont)
    {
      string rtext = "";

      switch (yTextFont)
      {
        case PELMETRAMultiLineFonts.Tahoma:
          rtext = "Tahoma";
          break;
        case PELMETRAMultiLineFonts.Consolas:
          rtext = "Consolas";
          break;
        case PELMETRAMultiLineFonts.CourierNew:
          rtext = "Courier New";
          break;
        case PELMETRAMultiLineFonts.MicrosoftSansSerif:
          rtext = "Microsoft Sans Serif";
          break;
        case PELMETRAMultiLineFonts.Arial:
          rtext = "Arial";
          break;
        default:
          rtext = "Tahoma";
          break;
      }

      return rtext;
    }

    /// <summary>
    /// Reverse of GetMultiLineFontName; the switch matches names exactly, case included, and any
    /// other family maps to Tahoma.
    /// </summary>
    public static PELMETRAMultiLineFonts GetMultiLineTextFont(Font yFont)
    {
      PELMETRAMultiLineFonts rfont = PELMETRAMultiLineFonts.Tahoma;
      switch (yFont.Name)
      {
        case "Tahoma":
          rfont = PELMETRAMultiLineFonts.Tahoma;
          break;
        case "Consolas":
          rfont = PELMETRAMultiLineFonts.Consolas;
          break;
        case "Courier New":
          rfont = PELMETRAMultiLineFonts.CourierNew;
          break;
        case "Microsoft Sans Serif":
          rfont = PELMETRAMultiLineFonts.MicrosoftSansSerif;
          break;
        case "Arial":
          rfont = PELMETRAMultiLineFonts.Arial;
          break;
        default:
          rfont = PELMETRAMultiLineFonts.Tahoma;
          break;
      }

      return rfont;
    }

    /// <summary>
    /// Removes every CR and then expands each LF, so both CRLF and LF end up as CRLF, while a lone
    /// CR joins its two lines: "a\r\nb\rc\n" becomes "a\r\nbc\r\n". Other option flags change
    /// nothing.
    /// </summary>
    public static string TransformMultiLineText(this string s, PELMETRAMultiLineTransformOptions yOptions)
    {
      if (yOptions.HasFlag(PELMETRAMultiLineTransformOptions.LF_To_CRLF))
      {
        s = s.Replace("\r", "").Replace("\n", "\r\n");
      }

      return s;
    }

    /// <summary>
    /// AppendLine ends each line with Environment.NewLine, and StringHelpers.RemoveTrailingString
    /// is then given "\r\n" for the end of the joined text.
    /// </summary>
    public static string BuildMultiLineText(this IEnumerable<string> yLines)
    {
      StringBuilder mysb = new StringBuilder();
      foreach (string a in yLines)
      {
        mysb.AppendLine(a);
      }

      return StringHelpers.RemoveTrailingString(mysb.ToString(), "\r\n");
    }

    /// <summary>
    /// Whitespace-only text gives an empty array rather than one blank line; other text is split
    /// only on CRLF, keeping empty lines unless the options remove them. A null string throws.
    /// </summary>
    public static string[] GetMultiLines(this string s, StringSplitOptions yStringSplitOptions = StringSplitOptions.None)
    {
      if (s.Trim() == "")
      {
        return new string[] { };
      }
      else
      {
        return s.Split(new string[] { "\r\n" }, yStringSplitOptions);
      }
    }
  }
}
