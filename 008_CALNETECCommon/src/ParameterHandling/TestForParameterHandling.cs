/*
 * Exercises ParameterParser as a console demo: TestParams registers positional parameters,
 * switches and named values on a fresh parser, prints its usage text, parses the given arguments
 * and lists every registered entry with its value and Set state. Main runs TestParams first on a
 * fixed sample array, then on the real command-line arguments, and waits for Enter.
 */
using System;

namespace CALNETEC.Common.ParameterHandling
{
    public class TestForParameterHandling
    {
        private static void TestParams(string[] args)
        {
            // A new parser on each call keeps values parsed from the sample run out of the later
            // run on the real arguments.
            ParameterParser Parser = new ParameterParser();


            Parser.PositionDependendParameters.Add("InstanzName", 3, "", true);
            Parser.PositionDependendParameters.Add("Servername", 2, ".", true);
            Parser.PositionDependendParameters.Add("Database", 1, "", false);

            Parser.Switches.Add("Switch1");
            Parser.Switches.Add("Switch2");
            Parser.Switches.Add("Switch3");
            Parser.Switches.Add("Switch4");

            // "Switch1" is registered both as a switch and as a named value, so the output shows
            // how the parser treats the same name in two lists.
            Parser.NamedValues.Add("Switch1", "SW1Def");
            Parser.NamedValues.Add("Name1", "N1Def");
            Parser.NamedValues.Add("Name2", "N2Def");

            Console.WriteLine("Usage:");
            Console.WriteLine(Parser.GetUsage("TOOL.EXE", "") + "\n");


            string ParseString = "Parseergebnis:";

            bool ParseResult = Parser.Parse(args);

            System.Console.WriteLine(ParseString + ParseResult.ToString() + "\n");

            System.Console.WriteLine("Positionsabhängige Parameter:");
            foreach (PositionDependendParameter MyParameter in Parser.PositionDependendParameters)
            {
                // Printing Value next to ValueWithoutQuotes shows the effect of quotes in an
                // argument, such as the quoted server name in the sample.
                System.Console.WriteLine("\t{0}={1}={2}({3})", MyParameter.Name, MyParameter.Value, MyParameter.ValueWithoutQuotes, MyParameter.Set);
            }
            System.Console.WriteLine("Switches:");
            foreach (ParameterSwitch MySwitch in Parser.Switches)
            {
                System.Console.WriteLine("\t{0}={1}", MySwitch.Name, MySwitch.Set);
            }
            System.Console.WriteLine("Benannte Werte:");
            foreach (ParameterNamedValue MyValue in Parser.NamedValues)
            {
                System.Console.WriteLine("\t{0}={1}={2}({3})", MyValue.Name, MyValue.Value, MyValue.ValueWithoutQuotes, MyValue.Set);
            }


        }

        [STAThread]
        private static void Main(string[] args)
        {
            // The last entry uses the name=value form with embedded quotes, which exercises the
            // named-value parsing of "Switch1".
            string[] Dummy = { "TestDB", @"""TestServer""", "Switch2", "Switch3", "Switch4", "Switch1=\"KeinSwi\"tch\"" };
            System.Console.WriteLine("Dummy-Parameter:");
            TestParams(Dummy);

            System.Console.WriteLine(new String('*', 50));
            System.Console.WriteLine("Echt übergebene Parameter:");
            TestParams(args);
            // Waits for Enter so the output stays visible before the console closes.
            System.Console.ReadLine();
        }




    }



}
