/*
 * Parses a search string that mixes quotes, wildcards, prefixes and the +, - and | operators. It
 * logs the parts and their full-text contains expression, then regenerates input text from the
 * parts and reparses it twice, so the logs show whether the round trip stays stable.
 */
using System;
using CALNETEC.Common.Searching;

namespace CALNETEC.Common.Test
{
	public class TestForSearchParser
	{
		public static void Main()
		{
			String examplestring = "\"rud*\"    -\"*rud  i*\" |\"alfi\" -\"zenzi*\" *fff\"zzz*\"otto +alleformen:\"ddsdfgs zenzi\" \"soundex:dddsdgsdgsdgs\\\" \"\"\"";
			DebugLogI.WriteLine(examplestring);
			SearchPartCollection spc = SearchParser.DoParse(examplestring);
			DebugLogI.WriteLine(spc.ToString());
			CALNETEC.Common.SQL.Universal.QueryDef.UMQDFulltextContainsExpressionBase fce = spc.ToFulltextContainsExpression();
			// ToFulltextContainsExpression may return null, and that case is logged instead of a
			// debug string.
			if (fce != null)
			{
				DebugLogI.WriteLine(fce.GetDebugString(1));
			}
			else
			{
				DebugLogI.WriteLine("Keine UMQDFulltextContainsExpressionBase");
			}

			examplestring = spc.ToEingabeString();
			DebugLogI.WriteLine("Generierter Eingabestring: {0}", examplestring);
			SearchPartCollection spc2 = SearchParser.DoParse(examplestring);
			DebugLogI.WriteLine(spc2.ToString());
			examplestring = spc2.ToEingabeString();
			DebugLogI.WriteLine("Generierter Eingabestring: {0}", examplestring);
			DebugLogI.WriteLine(SearchParser.DoParse(examplestring).ToString());

		}
	}
}
