using System;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Trennzeichen-Auswahl; wird als Zahl gespeichert. Undefined steht für ein frei eingegebenes
	/// Trennzeichen und heisst deshalb auch Other.
	/// </summary>
	[Serializable]
	public enum PELMETRASpecialChars
	{
		Undefined = 0,
		Paragraph = 1,
		NewLine = 2,
		Tab = 3,
		Blank = 4,
		Other = Undefined
	}
}
