/*
 * Parses a sample format string with placeholder tags, gives every parsed tag the same value, then
 * logs each occurrence and the whole replaced string.
 */
using CALNETEC.Common;
using CALNETEC.Common.ParameterHandling;

namespace CALNETEC.Common.Test
{
	public class TestForFormatStringPArser
	{
		public static void Main()
		{
			string fstring = "RUDI{Alfi,-5:dafa;ssa;aaa;noxcut}zenzi{uso,9}xxx{rfrre:nocut}uuuz";
			FormatStringParser fsp = new FormatStringParser();
			DebugLogI.WriteLine("Parse nun {0}...",fstring);
			fsp.Parse(fstring);
			foreach (FormatStringTag tag in fsp.FormatStringTags)
			{
				tag.Value = "SuperWertOfAllWerte";
			}
			// OccurencesFlat lists every occurrence of every tag, each with its parent tag,
			// alignment and format areas next to its replaced text.
			foreach (FormatStringTagOccurance occ in fsp.FormatStringTags.OccurencesFlat)
			{
				DebugLogI.WriteLine("Tag: {0},{1}:{2}->{3}", occ.Parent.TagName, occ.Alignment,CommaSeparated.GetList(occ.FormatSpecAreas),occ.GetReplacedString(false));
			}
			DebugLogI.WriteLine("Ersetzt:{0}",fsp.GetReplacedFormatString(false));
		}
	}
}
