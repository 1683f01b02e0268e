using System;

namespace CALNETEC.Common
{
	/// <summary>
	/// Wo ein TransferStream seine Daten gerade hält (siehe TransferStream.Mode).
	/// </summary>
	[Serializable]
	public enum TransferStreamMode
	{
		Undefiniert,
		Memory,
		TempFileStream,
		FileStream
	}
}
