/*
 * Starts a process from a file name or a ProcessStartInfo and reports success as a bool, writing
 * any exception to DebugLogE instead of letting it escape.
 */
using System;
using System.Diagnostics;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Processes
{
	public class PELMETRAProcessManagerUI
	{
        public bool PELMETRAStartProcess(string yFileName)
        {
			Process nProcess = null;
			try
			{
				nProcess = Process.Start(yFileName);
            }
			catch (Exception ex)
			{
				DebugLogE.WriteLine(ex.ToString());
            }
			// False when Start threw or returned null without starting a new process.
			return nProcess != null;
        }

        public bool PELMETRAStartProcess(ProcessStartInfo yPSI)
        {
            Process nProcess = null;
            try
            {
                nProcess = Process.Start(yPSI);
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(ex.ToString());
            }
            return nProcess != null;
        }
    }
}
