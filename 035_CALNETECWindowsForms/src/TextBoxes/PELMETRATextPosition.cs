/*
 * Records a caret position in a Windows Forms text box as zero-based line and column, plus the
 * selection start and length, and renders it as one-based text. FromTextBox reads all four values
 * from the control, while the public constructor and Empty set the selection fields to zero.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	[Serializable]
	public struct PELMETRATextPosition
	{
		public int Line;
		public int Column;

		private int SelectionStart;
		private int SelectionLength;

		public PELMETRATextPosition(int yLine, int yColumn) : this(yLine, yColumn, 0, 0)
		{
		}

		private PELMETRATextPosition(int yLine, int yColumn, int ySelectionStart, int ySelectionLength)
		{
			Line = yLine;
			Column = yColumn;
			SelectionStart = ySelectionStart;
			SelectionLength = ySelectionLength;
		}

		public static PELMETRATextPosition Empty()
		{
			return new PELMETRATextPosition(0, 0);
		}

		public static PELMETRATextPosition FromTextBox(TextBoxBase yTBB)
		{
			int nNoz = yTBB.GetLineFromCharIndex(yTBB.SelectionStart);
			int nSpa = yTBB.SelectionStart - yTBB.GetFirstCharIndexOfCurrentLine();

			return new PELMETRATextPosition(nNoz, nSpa, yTBB.SelectionStart, yTBB.SelectionLength);
		}

		public override string ToString()
		{
			return string.Format("Z:{0} S:{1}", Line + 1, Column + 1);
		}

		public string ToStringWithSelection()
		{
			return string.Format("Z:{0} S:{1} (X:{2} L:{3})", Line + 1, Column + 1, SelectionStart, SelectionLength);
		}

		public string ToStringWithLimits(int yMaxLines, int yMaxColumns)
		{
			string sRez = ToString();

			if (yMaxLines > 0 || yMaxColumns > 0)
			{
				// This is appended only when at least one limit is positive, and a limit of zero
				// or less prints "oo". For example, 0 and 80 give " (max Z:oo S:80)".
				sRez += string.Format(" (max Z:{0} S:{1})", (yMaxLines > 0 ? yMaxLines.ToString() : "oo"), (yMaxColumns > 0 ? yMaxColumns.ToString() : "oo"));
			}

			return sRez;
		}
	}
}
