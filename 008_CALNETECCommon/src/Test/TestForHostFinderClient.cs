/*
 * A console entry point that creates an EncapsulatedHostFinder and prints the URL returned by
 * GetServerUrl.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Security.Principal;
using System.Security.Cryptography;
using CALNETEC.Common.Net.HostSeeking;

namespace CALNETEC.Common.Test
{
	/// <summary>
	/// Zusammenfassung für testFürHostFinderClient.
	/// </summary>
	public class testFürHostFinderClient
	{
		public static void Main()
		{
            var hoFi = new EncapsulatedHostFinder();

		    Console.WriteLine(hoFi.GetServerUrl());
		}
	}
}
