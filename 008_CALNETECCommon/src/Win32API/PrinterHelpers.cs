/*
 * Wraps the Windows print spooler for three tasks: comparing two PrinterSettings, saving a
 * PrinterSettings DEVMODE as the current user's printer defaults, and reading a printer's name,
 * job count and status. NativeGetPrinterInfo opens a handle, calls GetPrinter twice (first for the
 * size, then for the data) and closes the handle. GetPrinterInfo turns the result into a
 * PrinterInfo and falls back to an invalid one when no data comes back. Native handles and buffers
 * are released in finally or using blocks.
 */
using System;
using System.Runtime.InteropServices;

using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.Win32API
{
	public class PrinterHelpers
	{
		/// <summary>
		/// Passed to OpenPrinter; zeroed pointers leave the datatype and DEVMODE at the printer's
		/// defaults, so only DesiredAccess is set.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct PRINTER_DEFAULTS
		{
			public IntPtr pDatatype;
			public IntPtr pDevMode;
			public Int32  DesiredAccess;
		}
		/// <summary>
		/// With sequential layout the field order must match the native PRINTER_INFO_2, because
		/// PtrToStructure maps the fields by position.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		internal struct PRINTER_INFO_2
		{
			[MarshalAs(UnmanagedType.LPTStr)]
			public string pServerName;
			[MarshalAs(UnmanagedType.LPTStr)]
			public string pPrinterName;
			[MarshalAs(UnmanagedType.LPTStr)]
			public string pShareName;
			[MarshalAs(UnmanagedType.LPTStr)]
			public string pPortName;
			[MarshalAs(UnmanagedType.LPTStr)]
			public string pDriverName;
			[MarshalAs(UnmanagedType.LPTStr)]
			public string pComment;
			[MarshalAs(UnmanagedType.LPTStr)]
			public string pLocation;
			public IntPtr pDevMode;
			[MarshalAs(UnmanagedType.LPTStr)]
			public string pSepFile;
			[MarshalAs(UnmanagedType.LPTStr)]
			public string pPrintProcessor;
			[MarshalAs(UnmanagedType.LPTStr)]
			public string pDatatype;
			[MarshalAs(UnmanagedType.LPTStr)]
			public string pParameters;
			public IntPtr pSecurityDescriptor;
			public UInt32 Attributes;
			public UInt32 Priority;
			public UInt32 DefaultPriority;
			public UInt32 StartTime;
			public UInt32 UntilTime;
			public UInt32 Status;
			public UInt32 cJobs;
			public UInt32 AveragePPM;
		} 

		/// <summary>
		/// Returns nonzero on success; SetLastError lets callers read the failure code through
		/// Marshal.GetLastWin32Error.
		/// </summary>
		[DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
		internal static extern int OpenPrinter(
			string pPrinterName, out IntPtr phPrinter, ref PRINTER_DEFAULTS pDefault );
		[DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
		internal static extern bool GetPrinter(
			IntPtr hPrinter, Int32 dwLevel, IntPtr pPrinter, Int32 dwBuf, out Int32 dwNeeded );
		[DllImport("winspool.drv", SetLastError=true)]
		internal static extern int ClosePrinter(IntPtr hPrinter);	
		[DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
		internal static extern bool SetPrinter(IntPtr hPrinter, Int32 dwLevel, IntPtr pPrinter, Int32 dwCommand);
		[DllImport("kernel32.dll")]
		internal static extern IntPtr GlobalLock(IntPtr hMem);
		[DllImport("kernel32.dll")]
		internal static extern bool GlobalUnlock(IntPtr hMem);
		[DllImport("kernel32.dll")]
		internal static extern IntPtr GlobalFree(IntPtr hMem);

		/// <summary>
		/// Compares what a user can change in the print dialog for the printer itself; page range
		/// and print-to-file belong to the job and are not compared.
		/// </summary>
		public static bool ArePrinterSettingsEqual(System.Drawing.Printing.PrinterSettings yFirst, System.Drawing.Printing.PrinterSettings ySecond)
		{
			System.Drawing.Printing.PageSettings lFirstPage = yFirst.DefaultPageSettings;
			System.Drawing.Printing.PageSettings lSecondPage = ySecond.DefaultPageSettings;
			return yFirst.PrinterName == ySecond.PrinterName
				&& yFirst.Copies == ySecond.Copies
				&& yFirst.Collate == ySecond.Collate
				&& yFirst.Duplex == ySecond.Duplex
				&& lFirstPage.Landscape == lSecondPage.Landscape
				&& lFirstPage.Color == lSecondPage.Color
				&& lFirstPage.PaperSize.Kind == lSecondPage.PaperSize.Kind
				&& lFirstPage.PaperSize.Width == lSecondPage.PaperSize.Width
				&& lFirstPage.PaperSize.Height == lSecondPage.PaperSize.Height
				&& lFirstPage.PaperSource.Kind == lSecondPage.PaperSource.Kind
				&& lFirstPage.PrinterResolution.Kind == lSecondPage.PrinterResolution.Kind
				&& lFirstPage.PrinterResolution.X == lSecondPage.PrinterResolution.X
				&& lFirstPage.PrinterResolution.Y == lSecondPage.PrinterResolution.Y;
		}

		/// <summary>
		/// Stores the settings as the current user's defaults of the printer (SetPrinter level 9).
		/// Throws a Win32Exception when the spooler refuses.
		/// </summary>
		public static void SetWindowsUserPrinterSettings(System.Drawing.Printing.PrinterSettings yPrinterSettings)
		{
			const Int32 PRINTER_ACCESS_USE = 0x00000008;
			// GetHdevmode allocates a global DEVMODE handle that this method owns, so the finally
			// block unlocks and frees it.
			IntPtr lHDevMode = yPrinterSettings.GetHdevmode(yPrinterSettings.DefaultPageSettings);
			IntPtr lHandle = IntPtr.Zero;
			IntPtr lInfo9 = IntPtr.Zero;
			try
			{
				PRINTER_DEFAULTS lPD = new PRINTER_DEFAULTS();
				lPD.DesiredAccess = PRINTER_ACCESS_USE;
				if (OpenPrinter(yPrinterSettings.PrinterName, out lHandle, ref lPD) == 0)
				{
					throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
				}
				// PRINTER_INFO_9 holds nothing but the pointer to the DEVMODE.
				lInfo9 = Marshal.AllocHGlobal(IntPtr.Size);
				// GlobalLock yields the DEVMODE address that is written into the block.
				Marshal.WriteIntPtr(lInfo9, GlobalLock(lHDevMode));
				if (!SetPrinter(lHandle, 9, lInfo9, 0))
				{
					throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
				}
			}
			finally
			{
				// Cleanup runs even after a throw: the info block is freed, the DEVMODE is
				// unlocked before it is freed, and the printer is closed only if a handle was
				// obtained.
				if (lInfo9 != IntPtr.Zero)
					Marshal.FreeHGlobal(lInfo9);
				GlobalUnlock(lHDevMode);
				GlobalFree(lHDevMode);
				if (lHandle != IntPtr.Zero)
					ClosePrinter(lHandle);
			}
		}

		internal static PRINTER_INFO_2? NativeGetPrinterInfo(string yPrinterName)
		{
			IntPtr							lHandle	= IntPtr.Zero;
			PRINTER_DEFAULTS				lPD		= new PRINTER_DEFAULTS();
			PRINTER_INFO_2?					lPI2null = null;

			try
			{
				OpenPrinter(yPrinterName, out lHandle, ref lPD);
				int								lncbNeeded;
				// Called with no buffer, this returns the needed byte count in lncbNeeded.
				bool							lOK = GetPrinter(lHandle, 2, IntPtr.Zero, 0, out lncbNeeded);

				// A size of zero skips the second call, and null is returned.
				if (lncbNeeded > 0)
				{
					using (HGlobalMemory lMemory = new HGlobalMemory(lncbNeeded))
					{
						if (lMemory.IsValidPointer)
						{
							lOK = GetPrinter(lHandle, 2, lMemory.MemoryPointer, lncbNeeded, out lncbNeeded);

							if (lOK)
							{
								// PtrToStructure copies the fields, including the strings, into
								// managed values before the using block frees the buffer.
								return (PRINTER_INFO_2)Marshal.PtrToStructure(lMemory.MemoryPointer, typeof(PRINTER_INFO_2));
							}
						}
					}
				}

				return lPI2null;
			}
			finally
			{
				if (lHandle != IntPtr.Zero)
					ClosePrinter(lHandle);
			}
		}
		public static PrinterInfo GetPrinterInfo(string yPrinterName)
		{
			PrinterInfo				lRet = null;
			// Exceptions are collected here instead of being rethrown, and
			// DebugLogIfCatchedExceptions handles them afterwards.
			ExceptionListener		lListener = new ExceptionListener("GetPrinterInfo");

			try
			{
				PRINTER_INFO_2?			lPI2null = NativeGetPrinterInfo(yPrinterName);

				if (lPI2null != null)
				{
					PRINTER_INFO_2			lPI2 = (PRINTER_INFO_2)lPI2null;

					// The spooler status is a bit mask, so the cast value may combine several
					// PrinterStatus members.
					lRet = new PrinterInfo(true, lPI2.pPrinterName, (int)lPI2.cJobs, (PrinterStatus)lPI2.Status);
				}
			}
			catch (Exception e)
			{
				lListener.AddExceptionInfo(new ExceptionInfo(e));
			}

			lListener.DebugLogIfCatchedExceptions();

			// The method never returns null; a failure gives IsValid false, an empty name, zero
			// jobs and PRINTER_STATUS_ERROR.
			if (lRet == null)
				lRet = new PrinterInfo(false, "", 0, PrinterStatus.PRINTER_STATUS_ERROR);
			return lRet;
		}
	}
}
