/*
 * Plain serializable holder for one log file's name, size in bytes and last-change time; the name
 * starts empty and the time at DateTime.MinValue until set.
 */
using System;

namespace CALNETEC.Environment.Data.Configuration
{
	[Serializable]
	public class AdminLogFileInfo
	{
		
		private long _sizeBytes;
		private string _filename = "";
        private DateTime _lastChanged = DateTime.MinValue;

		public AdminLogFileInfo()
		{
		}

		public string Filename
		{
			get { return _filename; }
			set { _filename = value; }
		}

		public long SizeBytes
		{
			get { return _sizeBytes; }
			set { _sizeBytes = value; }
		}

        public DateTime LastChanged
        {
            get { return _lastChanged; }
            set { _lastChanged = value; }
        }
	}
}
