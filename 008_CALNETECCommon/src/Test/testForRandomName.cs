/*
 * Writes the text from RandomName.GetEssay(50000) to a new file in the root of drive C, named by a
 * fresh Guid.
 */
using System;
using CALNETEC.Common;
using System.IO;

namespace CALNETEC.Common.Test
{
	public class testForRandomName
	{
		public static void Main()
		{
			StreamWriter yw = File.CreateText(@"C:\" + Guid.NewGuid().ToString());
			yw.Write(RandomName.GetEssay(50000));
			yw.Close();
		}
	}
}
