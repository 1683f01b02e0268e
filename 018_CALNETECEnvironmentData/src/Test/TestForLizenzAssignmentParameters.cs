/*
 * Parses a parameter text with quoted values, escaped quotes, a bare name and a two-line value,
 * writes it back, then parses and rewrites that output after changing one count.
 */
namespace CALNETEC.Environment.Data.Test
{
    using System;

    using CALNETEC.Common;
    using CALNETEC.Environment.Data.Admin.Licensing;

    /// <summary>
	/// Testklasse für das Modul 'TestForLizenzAssignmentParameters'.
	/// </summary>
	class TestForLizenzAssignmentParameters
	{
		public static void Main()
		{
			string inp = "R020071, S234567, \r\nAlfi='Ein \\'grüner\\' Specht',"
				+ "Auch=Nirgends, Alfix,Zenzix=\"ErsteZeile\r\nZweiteZeile\"";
			DebugLogI.WriteLine(inp);
			LizenzAssignmentParameters p = new LizenzAssignmentParameters(inp);
			string outp = p.ToLizenzAssignmentParametersText();
			DebugLogI.WriteLine(outp);
			// Feeding the written text back in shows whether the constructor accepts what
			// ToLizenzAssignmentParametersText produces.
			string inp2 = outp;
			LizenzAssignmentParameters p2 = new LizenzAssignmentParameters(inp2);
			p2.PARAMETER_KANZLEIEN_MAXCOUNT = 117;
			string outp2 = p2.ToLizenzAssignmentParametersText();
			DebugLogI.WriteLine(outp2);
			DebugLogI.WriteLine("***");
		}
	}
}
