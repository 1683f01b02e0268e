using System;

namespace CALNETEC.Common
{
	/// <summary>
	/// Hinweis, in welchem Format ein Wert als Zeichenkette geschrieben bzw. aus ihr gelesen wird.
	/// </summary>
	[Serializable]
	public enum XMLFormatHint
	{
		XmlDefaultFormat,
		xsDateTime,
		DateTime,
		DateAndTime,
		DateOnly,
		Database,
		Storage,
		String,
		SingleLine
	}
}
