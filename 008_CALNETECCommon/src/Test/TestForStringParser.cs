/*
 * Holds three manual tests of StringHelpers and StringParser, of which Main runs only the second.
 * They split text into typed text nodes, number positions with NummerierePosNummerNoLimit for one
 * large value and for 0 to 18999, and try position numbering, text replacement with both flag
 * values, fixed-length line splitting and comma-separated list parsing.
 */
using System;
using CALNETEC.Common;

namespace CALNETEC.Common.Test
{
    class TestForStringParser
    {
        public static void Main()
        {
            // Change this call to run TestAufruf1 or TestAufruf3 instead.
            TestAufruf2();
        }

        public static void TestAufruf3()
        {
            foreach (StringHelpers.TextNode node in StringHelpers.SplitToBaseTextNodes("Heute ist ein schöner Tag. Wo auch immer diese Haupt-Trennung vorliegt. 12/98 - 128 fsdasdsad\r\nNeue Zeile, hier auch: \r\ntest\r\n \r\nNoch eine Zeile.\r\nEin Akt:\t12/98-123 ohne Gleichen.\r\nLetzte Zeile ?? Vielleicht, oder auch nicht."))
            {
                DebugLogI.WriteLine(String.Format("{0}: \"{1}\"", node.NodeTyp, node.Text));
            }
        }

        public static void TestAufruf2()
        {
			// One large value is logged before the sequential loop so the high range is covered as
			// well.
			Int32 testwert = 1722345355;
          
            DebugLogI.WriteLine(String.Format("POS: {0}={1}", testwert, StringHelpers.NummerierePosNummerNoLimit(testwert)));
            for (int xp = 0; xp < 19000; xp++)
            {
				testwert = xp;
                DebugLogI.WriteLine(String.Format("POS: {0}={1}", testwert, StringHelpers.NummerierePosNummerNoLimit(testwert)));
            }
            Console.ReadLine();

        }

        public static void TestAufruf1()
        {
            for (int xp = 0; xp < 800; xp++)
            {
                Console.WriteLine("POS: " + StringHelpers.NummerierePosNummer(xp));
            }

            String original = "Benützungsentgelt/en 90475ent120\r\n   s  ent  \rent\n  ent\r\nrudi";
            Console.WriteLine("Text:    {0}", original);
            // The same replacement of eNt by elT runs with the last flag false and then true, so
            // the two results show what the flag changes.
            String res = StringHelpers.ReplaceText(original,"eNt","elT",false);
            Console.WriteLine("Ergebnis:{0}",res);
            res = StringHelpers.ReplaceText(original, "eNt", "elT", true);
            Console.WriteLine("Ergebnis:{0}", res);
            // The original text is split into lines of at most 25 characters, trimmed on both
            // sides and without empty lines.
            foreach (String line in StringHelpers.SplitToLinesOfFixedLength(original, 25, SplitToLinesOptions.TrimRight | SplitToLinesOptions.TrimLeft | SplitToLinesOptions.StripEmptyLines))
            {
                Console.WriteLine(">" + line + "<");
            }
            Console.WriteLine("***");

            // Each parsed item is framed by > and <, so leading or trailing spaces and leftover
            // quotes stay visible.
            foreach (String hammel in StringParser.GetCommaSeperatedList("\"rudialfi\\r\\nfff\",ze\"nzi\""))
            {
                Console.WriteLine(">"+ hammel +"<");
            }
        }
    }
}
