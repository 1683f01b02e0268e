using System;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	/// <summary>
	/// Carries the caret position (line and column) after it changed.
	/// </summary>
	public class PELMETRATextPositionChangedEventArgs : EventArgs
	{
		private PELMETRATextPosition _textPosition;

		public PELMETRATextPositionChangedEventArgs(PELMETRATextPosition yTextPosition)
		{
			_textPosition = yTextPosition;
		}

		public PELMETRATextPosition TextPosition
		{
			get { return _textPosition; }
		}
	}
}
