using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;

namespace CALNETEC.CoreAdmin.CoreInstallation
{
	/// <summary>
	/// Freigaben einer Maschine (NetShareGetInfo der netapi32).
	/// </summary>
	public static class NetShares
	{
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct SHARE_INFO_2
		{
			public string shi2_netname;
			public uint shi2_type;
			public string shi2_remark;
			public uint shi2_permissions;
			public uint shi2_max_uses;
			public uint shi2_current_uses;
			public string shi2_path;
			public string shi2_passwd;
		}

		[DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
		private static extern int NetShareGetInfo(string yServerName, string yNetName, int yLevel, out IntPtr yBuffer);

		[DllImport("netapi32.dll")]
		private static extern int NetApiBufferFree(IntPtr yBuffer);

		/// <summary>
		/// Liefert den lokalen Pfad auf yMachineName zu yShareAndPath ("Freigabe\Unterverzeichnis"):
		/// den Pfad der Freigabe, ergänzt um das Unterverzeichnis. Wirft, wenn die Freigabe nicht ermittelt werden kann.
		/// </summary>
		public static string NetShareGetPath(string yMachineName, string yShareAndPath)
		{
			string shareName = yShareAndPath;
			string subPath = string.Empty;
			int index = yShareAndPath.IndexOfAny(new char[] { '\\', '/' });
			if (index >= 0)
			{
				shareName = yShareAndPath.Substring(0, index);
				subPath = yShareAndPath.Substring(index + 1);
			}
			IntPtr buffer;
			int rc = NetShareGetInfo(yMachineName, shareName, 2, out buffer);
			if (rc != 0)
			{
				throw new Win32Exception(rc);
			}
			try
			{
				SHARE_INFO_2 info = (SHARE_INFO_2)Marshal.PtrToStructure(buffer, typeof(SHARE_INFO_2));
				return subPath.Length > 0 ? Path.Combine(info.shi2_path, subPath) : info.shi2_path;
			}
			finally
			{
				NetApiBufferFree(buffer);
			}
		}
	}
}
