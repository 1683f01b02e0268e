using System;

namespace CALNETEC.Environment.Data.Test
{
	/// <summary>
	/// Klasse zum TEsten von UpdatePackage 
	/// </summary>
	public class TestForUpdatePackage
	{
		/// <summary>
		/// MAin-Methode 
		/// </summary>
		public static void Main()
		{
			// Open the specified File
			CALNETEC.Environment.Data.UpdatePackages.UpdatePackage uPackage = new CALNETEC.Environment.Data.UpdatePackages.UpdatePackage("c:\\wincaus.udp");

			// Write somr properties of the UpdatePackage to the Console
			System.Console.WriteLine(uPackage.UpdatePackageVersion);
		}
	}
}
