/*
 * Times 100000 sorted insertions of random strings into a SortedArrayList, then prints every
 * element in iteration order after Enter is pressed.
 */
using System;
using CALNETEC.Common;

namespace CALNETEC.Common.Test
{
	public class testForSortedArrayList
	{
		public static void Main()
		{
			SortedArrayList sal = new SortedArrayList ();
			sal.BubbleSortThresHold = 12;

			DateTime start = DateTime.Now;
			for (int xp = 0; xp < 100000; xp++)
			{
				sal.InsertSorted(RandomName.NewSubstantiv() + "dfdhhldsfhljdfhjdflhkjdflhkdflhkjdsflkhs");
			}
			TimeSpan dauer = DateTime.Now.Subtract(start);
			// The measured duration covers only the insert loop, not the output below.
			Console.WriteLine(sal.Count.ToString() + " Elemente einsortiert (Dauer {0}s).<Enter drücken>", dauer.TotalSeconds);
			Console.ReadLine();
			foreach (String s in sal)
			{
				Console.WriteLine(s);
			}
			Console.WriteLine(sal.Count.ToString() + " Elemente ausgegeben.<Enter drücken>");
			Console.ReadLine();
		}
	}
}
