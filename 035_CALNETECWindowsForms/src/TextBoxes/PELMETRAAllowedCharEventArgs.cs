using System;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	/// <summary>
	/// Carries a character that the allowed-chars check rejected; a handler lets it through by
	/// setting IsAllowedChar.
	/// </summary>
	public class PELMETRAAllowedCharEventArgs : EventArgs
	{
		private Char _keyChar;
		private Boolean _isAllowedChar = false;

		public PELMETRAAllowedCharEventArgs(Char yKeyChar)
		{
			_keyChar = yKeyChar;
		}

		public Char KeyChar
		{
			get { return _keyChar; }
		}

		public Boolean IsAllowedChar
		{
			get { return _isAllowedChar; }
			set { _isAllowedChar = value; }
		}
	}
}
