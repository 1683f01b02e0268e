/*
 * Opens a zip archive with SharpZipLib, prints how long opening took, lists the name of each
 * entry, and waits for Enter.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Security.Principal;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;

namespace CALNETEC.Common.Test
{
	/// <summary>
	/// Zusammenfassung für testForZip.
	/// </summary>
	public class testForZip
	{
		public static void Main()
		{
            var filename = @"c:\UpdatePackage.zip";
			// The timed span covers only the ZipFile constructor, not the listing of entries.
			var start = DateTime.Now;
		    ZipFile zf = null;
            try
            {
                zf = new ZipFile(filename);
            }
            catch 
            {
            }
            
			var end = DateTime.Now;
			Console.WriteLine("Zeitspanne: " + end.Subtract(start).ToString());
			Console.WriteLine("Inhalt vom {0}:", filename);
			// Enumerating the ZipFile yields entries typed as object, hence the cast to ZipEntry.
			foreach (var ze in zf)
			{
				Console.WriteLine(((ZipEntry)ze).Name);
			}
			Console.ReadLine();
		}
	}
}
