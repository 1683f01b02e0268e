/*
 * Reads two per-process handle quotas from HKLM\Software\Microsoft\Windows
 * NT\CurrentVersion\Windows. Each method opens the path one key at a time and records every key in
 * a list, so CloseRegKeys can close what was opened whether the walk finishes or throws. If a
 * value is missing, or any step fails, the result is 10000.
 */
using System;
using System.Collections;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using Microsoft.Win32;

namespace CALNETEC.Windows.Forms.Helpers
{
    public static class PELMETRARegistry
    {
        /// <summary>
        /// Closes every RegistryKey in the sequence and skips other items, including the null
        /// entries that a failed OpenSubKey leaves in the list. If a Close fails, it is logged and
        /// the loop goes on with the next key.
        /// </summary>
        internal static void CloseRegKeys(IEnumerable yEnumerable)
        {
            foreach (object reg in yEnumerable)
            {
                if (reg is RegistryKey)
                {
                    try
                    {
                        (reg as RegistryKey).Close();
                    }
                    catch (Exception exc)
                    {
                        DebugLogE.WriteLine("CloseRegKeys:\r\n{0}", new ExceptionInfo(exc));
                    }
                }
            }
        }

		public static int GetCurrentWindowsQuotaGDIHandles()
		{
			// This default is returned when the value is absent or the key walk throws.
			int quota = 10000;
			// Each key goes into this list right after it is opened, so the keys opened before a
			// failure are still closed at the end.
			ArrayList list = new ArrayList();
		
			try
			{
				RegistryKey k1 = Registry.LocalMachine.OpenSubKey("Software");
				list.Add(k1);
				// If a subkey does not exist, OpenSubKey returns null, the next call on it throws,
				// the catch logs it, and the default stays.
				RegistryKey k2 = k1.OpenSubKey("Microsoft");
				list.Add(k2);
				RegistryKey k3 = k2.OpenSubKey("Windows NT");
				list.Add(k3);
				RegistryKey k4 = k3.OpenSubKey("CurrentVersion");
				list.Add(k4);
				RegistryKey k5 = k4.OpenSubKey("Windows");
				list.Add(k5);
                object oQuoata = k5.GetValue("GDIProcessHandleQuota");
			    // The boxed registry value is converted to int, so a DWORD of 10000 gives 10000. A
			    // value that cannot be converted throws into the catch, which leaves the default.
			    if (oQuoata != null) quota = Convert.ToInt32(oQuoata);
            }
            catch (Exception exc)
			{
				DebugLog.WriteLine("GetCurrentWindowsQuotaGDIHandles:\r\n{0}", new ExceptionInfo(exc));
			}

            // This runs after the try/catch, so the keys are closed on both the success path and
            // the failure path.
            CloseRegKeys(list);
			return quota;
		}

	    /// <summary>
	    /// Walks the same path as the GDI method but reads USERProcessHandleQuota, with the same
	    /// default of 10000.
	    /// </summary>
	    public static int GetCurrentWindowsQuotaUserObjects()
	    {
            int quota = 10000;
            ArrayList list = new ArrayList();

            try
            {
                RegistryKey k1 = Registry.LocalMachine.OpenSubKey("Software");
                list.Add(k1);
                RegistryKey k2 = k1.OpenSubKey("Microsoft");
                list.Add(k2);
                RegistryKey k3 = k2.OpenSubKey("Windows NT");
                list.Add(k3);
                RegistryKey k4 = k3.OpenSubKey("CurrentVersion");
                list.Add(k4);
                RegistryKey k5 = k4.OpenSubKey("Windows");
                list.Add(k5);
                object oQuoata = k5.GetValue("USERProcessHandleQuota");
                if (oQuoata != null) quota = Convert.ToInt32(oQuoata);
            }
            catch (Exception exc)
            {
                DebugLog.WriteLine("GetCurrentWindowsQuotaGDIHandles:\r\n{0}", new ExceptionInfo(exc));
            }

            CloseRegKeys(list);
            return quota;
	    }
	}
}
