/*
 * Measures the scroll state of a text box by probing the character index at pixel positions down
 * its left edge. It finds where the first line that starts inside the view begins and how tall a
 * line is, and stores these with that line's index and the total line count. A line-number display
 * reads the stored values after each ReadFromTextBox call.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using CALNETEC.Common.Delegates;

namespace CALNETEC.Windows.Forms.Viewers {
[Serializable]
public class PELMETRATextVScrollInformation
{

      private int _lineHeight;
      public int LineHeight { get { return _lineHeight; } }
      private int _offsetFirstLine;
      public int OffsetFirstLine { get { return _offsetFirstLine; } }

      private int _index1Line;
      public int IndexFirstLine { get { return _index1Line; } }

      private int _lines;
      public int Lines { get { return _lines; } }


      public void ReadFromTextBox(TextBoxBase yTextBox)
      {
         if(yTextBox.InvokeRequired)
         {
            yTextBox.Invoke(new ReadFromTextBoxDelegate(ReadFromTextBox), new object[]{yTextBox});
            return;
         }

          if (yTextBox.Font.ToString() != _fontInfo) _lineHeight = 0;

          // 1. Zeilenindex der sichtbaren 1. Zeile
          Point p = new Point(0, 0);

          int c = yTextBox.GetCharIndexFromPosition(p);
          int offset = 0;
          // 1. Zeilanhöhe --- tasten
          for (int y = 1; y < 100; y++)
          {
            offset++;
            p = new Point(0, y);
            int c2 = yTextBox.GetCharIndexFromPosition(p);

            if (c != c2)
            {
              c = c2;
              break;
            }
          }

          // ggf Zeilenhöhe ausmessen
          int lineHeight = _lineHeight;
          if (lineHeight == 0)
          {
            for (int y = offset + 1; y < 100; y++)
            {
              lineHeight++;
              p = new Point(0, y);
              if (c != yTextBox.GetCharIndexFromPosition(p)) break;
            }
          }

          _lines = yTextBox.Lines.Length;
          _index1Line = yTextBox.GetLineFromCharIndex(c);
          // When the top line is flush, the next line starts exactly one line height down, so an
          // offset of 15 with a height of 15 gives 0. If the top line is scrolled 10 of 15 pixels
          // out of view, the index changes at y 5, so 5 is kept.
          _offsetFirstLine = ((offset == lineHeight)) ? 0 : offset;

          _lineHeight = lineHeight;
  }

  private string _fontInfo = "";

    private delegate void ReadFromTextBoxDelegate(TextBoxBase yTextBox);
}


}
