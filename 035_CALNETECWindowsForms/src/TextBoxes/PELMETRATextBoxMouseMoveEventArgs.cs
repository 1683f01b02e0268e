using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	/// <summary>
	/// The mouse move data of a text box, together with the text box it happened in.
	/// </summary>
	public class PELMETRATextBoxMouseMoveEventArgs : MouseEventArgs
	{
		private PELMETRATextBox _textBox;

		public PELMETRATextBoxMouseMoveEventArgs(PELMETRATextBox yTextBox, MouseEventArgs yArgs)
			: base(yArgs.Button, yArgs.Clicks, yArgs.X, yArgs.Y, yArgs.Delta)
		{
			_textBox = yTextBox;
		}

		public PELMETRATextBox TextBox
		{
			get { return _textBox; }
		}
	}
}
