/*
 * Console check that prints the environment's machine name beside the DNS host name, then resolves
 * that host name and prints the name returned.
 */
using System;
using System.Net;
using Microsoft.Win32;

namespace CALNETEC.CoreAdmin.Test
{
	public class TestForHostName
	{
        public static void Main()
        {
            Console.WriteLine("HostName1:{0}, Hostname2:{1}", System.Environment.MachineName, Dns.GetHostName());
			IPHostEntry myEntry = Dns.GetHostEntry(Dns.GetHostName());
			Console.WriteLine("IPHostEntry: {0}", myEntry.HostName);

        }
	}
}
