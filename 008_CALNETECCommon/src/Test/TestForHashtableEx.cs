/*
 * Fills a HashtableEx with 10000 freshly generated Guid keys mapped to random names, as a bulk
 * insertion exercise.
 */
using System;

namespace CALNETEC.Common.Test
{
	class TestForHashtableEx
	{
		[STAThread]
		public static void Main()
		{
			HashtableEx<Guid, String> ht = new HashtableEx<Guid, string>();

			for (int xp = 0; xp < 10000; xp++)
			{
				ht[Guid.NewGuid()] = RandomName.NewSubstantiv(20);
			}
		}
	}
}
