using System;
using System.Text.RegularExpressions;

namespace CALNETEC.Environment.Data.Admin.Licensing
{
	/// <summary>
	/// Suchmasken (mit * für beliebig viele und ? für ein beliebiges Zeichen) als reguläre Ausdrücke.
	/// </summary>
	internal static class RegexHelper
	{
		/// <summary>
		/// Wandelt eine Suchmaske in einen Ausdruck, der den ganzen Text prüft; alle anderen Zeichen gelten wörtlich.
		/// </summary>
		public static Regex ConvertSuchmaskeToRegularExpression(string ySuchmaske, bool yCaseSensitive)
		{
			string pattern = "^" + Regex.Escape(ySuchmaske).Replace("\\*", ".*").Replace("\\?", ".") + "$";
			return new Regex(pattern, yCaseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);
		}

		public static bool MatchFound(string yText, Regex yRegex)
		{
			return yText != null && yRegex.IsMatch(yText);
		}
	}
}
