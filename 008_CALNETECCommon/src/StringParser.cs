using System.Collections.Generic;
using System.Text;

namespace CALNETEC.Common
{
	/// <summary>
	/// Zerlegt Texte in Einträge.
	/// </summary>
	public static class StringParser
	{
		/// <summary>
		/// Zerlegt eine durch Kommas getrennte Liste. Ein Eintrag, der mit einem Anführungszeichen beginnt, reicht bis
		/// zum schließenden Anführungszeichen und darf Kommas enthalten; darin werden \r, \n, \t, \" und \\ aufgelöst.
		/// Anführungszeichen mitten in einem nicht quotierten Eintrag bleiben stehen.
		/// </summary>
		public static string[] GetCommaSeperatedList(string yText)
		{
			List<string> result = new List<string>();
			string text = StringHelpers.IfNullEmpty(yText);
			int i = 0;
			while (i <= text.Length)
			{
				StringBuilder entry = new StringBuilder();
				if (i < text.Length && text[i] == '"')
				{
					i++;
					while (i < text.Length && text[i] != '"')
					{
						if (text[i] == '\\' && i + 1 < text.Length)
						{
							i++;
							switch (text[i])
							{
								case 'r': entry.Append('\r'); break;
								case 'n': entry.Append('\n'); break;
								case 't': entry.Append('\t'); break;
								default: entry.Append(text[i]); break;
							}
						}
						else
							entry.Append(text[i]);
						i++;
					}
					i++;
					// Text nach dem schließenden Anführungszeichen bis zum nächsten Komma gehört noch zum Eintrag.
					while (i < text.Length && text[i] != ',')
						entry.Append(text[i++]);
				}
				else
				{
					while (i < text.Length && text[i] != ',')
						entry.Append(text[i++]);
				}
				result.Add(entry.ToString());
				i++;
			}
			return result.ToArray();
		}
	}
}
