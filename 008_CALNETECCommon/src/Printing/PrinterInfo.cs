/*
 * Holds a serializable, read-only snapshot of one printer's name, queued job count, status and
 * validity flag, all set once through the constructor.
 */
using System;

namespace CALNETEC.Common.Printing
{
	[Serializable]
	public class PrinterInfo
	{
		private string _name;
		private int _jobCount;
		private PrinterStatus _status;
		private bool _isValid;

		public PrinterInfo(bool yIsValid, string yName, int yJobCount, PrinterStatus yStatus)
		{
			_isValid = yIsValid;
			_name = yName;
			_jobCount = yJobCount;
			_status = yStatus;
		}

		public string Name { get { return _name; } }
		public int JobCount { get { return _jobCount; } }
		public PrinterStatus Status { get { return _status; } }
		public bool IsValid { get { return _isValid; } }
	}
}
