/*
 * Looks up and stores InstallCheckData in the current user's registry, grouped under a key named
 * after the program's lowercased file name. Under that key, each entry sits in its own subkey and
 * is matched by comparing its stored ImagePath with the full path, ignoring case. Programs with
 * the same file name but different folders therefore get separate entries. Each operation has a
 * convenience overload that creates its own ExceptionListener and calls
 * DebugLogIfCatchedExceptions in a finally block. Exceptions are recorded on the listener rather
 * than thrown, and the caller sees null or false instead.
 */
using System;
using System.IO;

using CALNETEC.Common;

using Microsoft.Win32;
using CALNETEC.Common.Exceptions;


namespace CALNETEC.CAClient.Remoting.Login
{
	/// <summary>
	/// Reads and writes one entry per installed program under
	/// HKCU\Software\CALNETEC\CALNETEC.NET\InstallCheck\&lt;lowercased file name&gt;, each in its
	/// own subkey.
	/// </summary>
	public static class InstallCheckHelper
	{
		public static InstallCheckData GetInstallCheckData(string yFullImagePath)
		{
			ExceptionListener listener = new ExceptionListener("GetInstallCheckData");
			try
			{
				return GetInstallCheckData(yFullImagePath, listener);
			}
			finally
			{
				listener.DebugLogIfCatchedExceptions();
			}
		}

		public static InstallCheckData GetInstallCheckData(string yFullImagePath, ExceptionListener yListener)
		{
			ExceptionListener subListener = yListener.NewSubListener("GetInstallCheckData");
			try
			{
				// Only the file name picks the group key. For example, "C:\Apps\Tool.EXE" is
				// looked up under InstallCheck\tool.exe.
				string filename = Path.GetFileName(yFullImagePath);
				filename = filename.ToLower();

				// When the key does not exist, OpenSubKey gives null. The next call then throws,
				// and the catch records it, so the method returns null.
				RegistryKey rkBase = Registry.CurrentUser.OpenSubKey(
					string.Format(@"Software\CALNETEC\CALNETEC.NET\InstallCheck\{0}",
					filename)
				);
                using (rkBase)
                {
                    string[] strsKey = rkBase.GetSubKeyNames();
                    foreach (string strKey in strsKey)
                    {
                        RegistryKey rk = rkBase.OpenSubKey(strKey);

                        using (rk)
                        {
                            InstallCheckData instFileCheckData = new InstallCheckData(rk);
                            // The first subkey whose stored ImagePath matches the full path,
                            // ignoring case, is returned. Keys are opened read-only here.
                            if (StringHelpers.EqualsCI(instFileCheckData.ImagePath, yFullImagePath))
                            {
                                return instFileCheckData;
                            }
                        }
                    }
                }
			}
			catch (Exception exc)
			{
				subListener.AddExceptionInfo(new ExceptionInfo(exc));
			}

			return null;
		}


		/// <summary>
		/// Opens or creates a key path below yParent, working on everything before the last
		/// backslash first. For "A\B\C", the recursive call handles "A\B", which in turn handles
		/// "A". Then "C" is opened, or created, under the key returned for "A\B".
		/// </summary>
		static RegistryKey EnsureKey(RegistryKey yParent, string yKeyPath, RegistryKeyPermissionCheck yPermissionCheck)
		{
			int i = yKeyPath.LastIndexOf(@"\");
			string sPath, sKey;
			if (i >= 0)
			{
				sPath = StringHelpers.Left(yKeyPath, i);
				sKey = yKeyPath.Substring(i + 1);
			}
			else
			{
				sPath = "";
				sKey = yKeyPath;
			}

			RegistryKey keyParent = yParent;
			// With no backslash in the path, the segment is opened directly under yParent and the
			// recursion ends.
			if (!sPath.IsNullOrEmptyTrimmed())
			{
				// ggf. zuerst den weiteren Pfad erzeugen...
				keyParent = EnsureKey(yParent, sPath, yPermissionCheck);
			}

			RegistryKey key = keyParent.OpenSubKey(sKey, yPermissionCheck);
			if (key == null)
			{
				key = keyParent.CreateSubKey(sKey, yPermissionCheck);
			}
			return key;
		}


		public static bool SetInstallCheckData(InstallCheckData yInstallCheckData)
		{
			ExceptionListener listener = new ExceptionListener("SetInstallCheckData");
			try
			{
				return SetInstallCheckData(yInstallCheckData, listener);
			}
			finally
			{
				listener.DebugLogIfCatchedExceptions();
			}
		}

		public static bool SetInstallCheckData(InstallCheckData yInstallCheckData, ExceptionListener yListener)
		{
			ExceptionListener subListener = yListener.NewSubListener("GetInstallCheckData");
			try
			{
				string filename = Path.GetFileName(yInstallCheckData.ImagePath);
				filename = filename.ToLower();

				RegistryKey rkBase = Registry.CurrentUser.OpenSubKey(
					string.Format(@"Software\CALNETEC\CALNETEC.NET\InstallCheck\{0}",
					filename), RegistryKeyPermissionCheck.ReadWriteSubTree
				);

				// A missing group key is created, together with any missing ancestors, so a first
				// write for a program still succeeds.
				if (rkBase == null)
				{
					rkBase = EnsureKey(Registry.CurrentUser,
						string.Format(@"Software\CALNETEC\CALNETEC.NET\InstallCheck\{0}",
						filename),
						RegistryKeyPermissionCheck.ReadWriteSubTree
					);
				}
                using (rkBase)
                {
				    string[] strsKey = rkBase.GetSubKeyNames();
				    foreach (string strKey in strsKey)
				    {
					    // Each subkey is opened writable. A subkey whose values cannot be read is
					    // skipped rather than ending the loop.
					    RegistryKey rk = rkBase.OpenSubKey(strKey, true);

					    using (rk)
					    {
						    InstallCheckData instFileCheckData = null;
						    try
						    {
							    instFileCheckData = new InstallCheckData(rk);
						    }
						    catch
						    {
						    }
						    // An existing entry for the same path, compared ignoring case, is
						    // overwritten in place and flushed, and true is returned.
						    if ((instFileCheckData != null) && (StringHelpers.EqualsCI(instFileCheckData.ImagePath, yInstallCheckData.ImagePath)))
						    {
							    yInstallCheckData.WriteToRegistryKey(rk);
							    rk.Flush();
							    return true;
						    }
					    }
				    }

				    // When nothing matched, a new subkey named by a fresh hyphenated GUID (the "D"
				    // format) receives the data.
				    RegistryKey rkWrite = rkBase.CreateSubKey(Guid.NewGuid().ToString("D"));
                    using (rkWrite)
                    {
				        yInstallCheckData.WriteToRegistryKey(rkWrite);
				        rkWrite.Flush();
                    }
                }
			}
			catch (Exception exc)
			{
				subListener.AddExceptionInfo(new ExceptionInfo(exc));
			}

			return false;
		}
	}
}
