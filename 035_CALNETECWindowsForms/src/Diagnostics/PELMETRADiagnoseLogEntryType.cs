using System;

namespace CALNETEC.Windows.Forms.Diagnostics
	{
	/// <summary>
	/// Art eines Log-Eintrags; einzelne Bits, damit die Eigenschaften des Eintrags mit HasFlag
	/// geprüft werden können.
	/// </summary>
	[Serializable]
	[Flags]
	public enum PELMETRADiagnoseLogEntryType
		{
		Info = 0x01,
		Warning = 0x02,
		Error = 0x04,
		Exception = 0x08,
		DiagnoseTimer = 0x10,
		StopWatchStart = 0x20,
		StopWatchPoint = 0x40,
		StopWatchEnd = 0x80
		}
	}
