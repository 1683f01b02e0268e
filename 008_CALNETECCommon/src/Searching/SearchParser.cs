using System;
using System.Collections.Generic;
using System.Text;
using CALNETEC.Common.SQL.Universal.QueryDef;

namespace CALNETEC.Common.Searching
{
	/// <summary>
	/// Ein Suchbegriff einer Sucheingabe mit seiner Verknüpfung zum vorherigen Begriff.
	/// </summary>
	[Serializable]
	public class SearchPart
	{
		public SearchPart(string yText, SearchPartType yType, SearchPartBoolOperator yBoolOperator)
		{
			Text = yText;
			Type = yType;
			BoolOperator = yBoolOperator;
		}

		public string Text { get; private set; }
		public SearchPartType Type { get; private set; }
		public SearchPartBoolOperator BoolOperator { get; private set; }

		public override string ToString()
		{
			return string.Format("{0} {1} \"{2}\"", BoolOperator, Type, Text);
		}
	}

	/// <summary>
	/// Die Suchbegriffe einer Sucheingabe in ihrer Reihenfolge.
	/// </summary>
	[Serializable]
	public class SearchPartCollection : List<SearchPart>
	{
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			foreach (SearchPart part in this)
				sb.AppendLine(part.ToString());
			return sb.ToString();
		}

		/// <summary>
		/// Erzeugt wieder eine Eingabe, die SearchParser.DoParse zu denselben Suchbegriffen liest.
		/// </summary>
		public string ToEingabeString()
		{
			List<string> result = new List<string>();
			foreach (SearchPart part in this)
			{
				string op = part.BoolOperator == SearchPartBoolOperator.Or ? "|"
					: part.BoolOperator == SearchPartBoolOperator.AndNot ? "-"
					: part.BoolOperator == SearchPartBoolOperator.Near ? "~" : "";
				string prefix = part.Type == SearchPartType.FormsOf ? SearchParser.PrefixFormsOf
					: part.Type == SearchPartType.SoundEx ? SearchParser.PrefixSoundEx : "";
				result.Add(op + prefix + "\"" + part.Text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
			}
			return string.Join(" ", result);
		}

		/// <summary>
		/// Der Ausdruck für eine FULLTEXT-Suche (CONTAINS): die Begriffe werden von links nach rechts mit ihren
		/// Operatoren verknüpft. SoundEx-Begriffe lassen sich so nicht ausdrücken und entfallen, ebenso ein AND NOT
		/// ohne vorangehenden Begriff. Bleibt kein Begriff, ist das Ergebnis null.
		/// </summary>
		public UMQDFulltextContainsExpressionBase ToFulltextContainsExpression()
		{
			UMQDFulltextContainsExpressionBase result = null;
			foreach (SearchPart part in this)
			{
				UMQDFulltextContainsExpressionBase expression;
				switch (part.Type)
				{
					case SearchPartType.SoundEx:
						continue;
					case SearchPartType.FormsOf:
						expression = new UMQDFTCFormsOfExpression(part.Text);
						break;
					default:
						expression = new UMQDFTCPrefixStringExpression(part.Text);
						break;
				}

				if (result == null)
				{
					if (part.BoolOperator == SearchPartBoolOperator.AndNot)
						continue;
					result = expression;
					continue;
				}

				switch (part.BoolOperator)
				{
					case SearchPartBoolOperator.Or: result = new UMQDFTCOrExpression(result, expression); break;
					case SearchPartBoolOperator.AndNot: result = new UMQDFTCAndNotExpression(result, expression); break;
					case SearchPartBoolOperator.Near: result = new UMQDFTCNearExpression(result, expression); break;
					default: result = new UMQDFTCAndExpression(result, expression); break;
				}
			}
			return result;
		}
	}

	/// <summary>
	/// Liest eine Sucheingabe. Begriffe werden durch Leerraum getrennt; Anführungszeichen fassen Begriffe mit
	/// Leerzeichen zusammen (\" und \\ darin stehen für " und \). Ein vorangestelltes "+" verknüpft mit UND (auch ohne
	/// Zeichen), "|" mit ODER, "-" mit UND NICHT, "~" mit NAHE. Ein Begriff mit "*" sucht als Teilwort (Enthaelt),
	/// "alleformen:" vor dem Begriff sucht alle Wortformen, "soundex:" nach dem Klang.
	/// </summary>
	public static class SearchParser
	{
		public const string PrefixFormsOf = "alleformen:";
		public const string PrefixSoundEx = "soundex:";

		public static SearchPartCollection DoParse(string yEingabe)
		{
			SearchPartCollection result = new SearchPartCollection();
			string text = StringHelpers.IfNullEmpty(yEingabe);
			int i = 0;
			while (i < text.Length)
			{
				if (char.IsWhiteSpace(text[i]))
				{
					i++;
					continue;
				}

				SearchPartBoolOperator op = SearchPartBoolOperator.And;
				switch (text[i])
				{
					case '+': op = SearchPartBoolOperator.And; i++; break;
					case '|': op = SearchPartBoolOperator.Or; i++; break;
					case '-': op = SearchPartBoolOperator.AndNot; i++; break;
					case '~': op = SearchPartBoolOperator.Near; i++; break;
				}

				StringBuilder term = new StringBuilder();
				bool quoted = false;
				while (i < text.Length && (quoted || !char.IsWhiteSpace(text[i])))
				{
					char c = text[i];
					if (c == '"')
						quoted = !quoted;
					else if (quoted && c == '\\' && i + 1 < text.Length && (text[i + 1] == '"' || text[i + 1] == '\\'))
						term.Append(text[++i]);
					else
						term.Append(c);
					i++;
				}

				string termText = term.ToString().Trim();
				SearchPartType type = SearchPartType.IstGenau;
				if (termText.StartsWith(PrefixFormsOf, StringComparison.OrdinalIgnoreCase))
				{
					type = SearchPartType.FormsOf;
					termText = termText.Substring(PrefixFormsOf.Length).Trim();
				}
				else if (termText.StartsWith(PrefixSoundEx, StringComparison.OrdinalIgnoreCase))
				{
					type = SearchPartType.SoundEx;
					termText = termText.Substring(PrefixSoundEx.Length).Trim();
				}
				else if (termText.IndexOf('*') >= 0)
					type = SearchPartType.Enthaelt;

				if (termText.Length > 0)
					result.Add(new SearchPart(termText, type, op));
			}
			return result;
		}
	}
}
