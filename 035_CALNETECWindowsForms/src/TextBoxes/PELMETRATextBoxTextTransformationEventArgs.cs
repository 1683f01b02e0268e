using System;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	/// <summary>
	/// Carries a text to be transformed: TextIn stays as given, handlers set TextOut.
	/// </summary>
	public class PELMETRATextBoxTextTransformationEventArgs : EventArgs
	{
		private String _textIn;
		private String _textOut;

		public PELMETRATextBoxTextTransformationEventArgs(String yTextIn, String yTextOut)
		{
			_textIn = yTextIn;
			_textOut = yTextOut;
		}

		public String TextIn
		{
			get { return _textIn; }
		}

		public String TextOut
		{
			get { return _textOut; }
			set { _textOut = value; }
		}
	}
}
