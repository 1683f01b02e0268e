using System;
namespace CALNETEC.Common.Test
{
	class TestForFileHelper
	{
		/// <summary>
		/// To unit test different aspects of this classes implementation
		/// </summary>
		/// <param name="yArgs"></param>
		public static void Main(string[] yArgs)
		{
			// The path deliberately mixes invalid characters, doubled separators, a non-ASCII
			// letter and several dots, so the extension lookup is exercised on malformed input.
			String rudi = @"c:\upsi>ddd\ss>>//ás\dgsdg,sdefgs\\fsdgsa.rudi.alfi";

			DebugLogI.WriteLine("Filepath:" + rudi + " Extension:" + FileHelper.GetExtension(rudi));
		}
	}
}
