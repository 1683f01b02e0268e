/*
 * Ensures that a directory on a UNC share exists and prints the result, then prints Url objects
 * built from tcp addresses with and without port and path.
 */
using System;
using CALNETEC.Common;
using CALNETEC.Common.Net;

namespace CALNETEC.Common.Test
{
	public class testForUrl
	{
		public static void Main()
		{
			Console.WriteLine(DirectoryHelper.EnsureDirectoryExists(@"\\fileserver.example\z$\rudi\zenzi"));
			Console.WriteLine(new Url(@"tcp://host1.example:8099/Rudi/Alfi"));
			Console.WriteLine(new Url(@"tcp://host1.example/Rudi/alfi"));
			Console.WriteLine(new Url(@"tcp://host1.example:8099"));
			Console.WriteLine(new Url(@"tcp://host1.example"));
			Console.ReadLine();
		}
	}
}
