/*
 * A serializable data holder describing one logical file: name, path, file and group ids, group
 * name, growth, status, size and maximum size. Strings default to "" and numbers to zero. The
 * setters store values as given, with no validation or conversion.
 */
using System;

namespace CALNETEC.Common.SQL
{
	/// <summary>
	/// Summary description for LogicalFileInfo.
	/// </summary>
	[Serializable]
	public class LogicalFileInfo
	{
		private string _name = "";
		private string _pfad = "";
		private short _fileId = 0;		
		private string _groupName ="";
		private short _groupId = 0;
        private int _growth = 0;
        /// <summary>
        /// With no initializer, Status starts at the enum's zero value until it is set.
        /// </summary>
        private LogicalFileStatusType _status;

        /// <summary>
        /// Size and MaxSize are stored as given. This class converts no units.
        /// </summary>
        private long _size = 0;
	    private long _maxSize = 0;

		public LogicalFileInfo()
		{}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public string Pfad
		{
			get { return _pfad; }
			set { _pfad = value; }
		}

		public string GroupName
		{
			get { return _groupName; }
			set { _groupName = value; }
		}

		public short FileId
		{
			get { return _fileId; }
			set { _fileId = value; }
		}

		public short GroupId
		{
			get { return _groupId; }
			set { _groupId = value; }
		}

        public int Growth
        {
            get { return _growth; }
            set { _growth = value; }
        }

        public LogicalFileStatusType Status
        {
            get { return _status; }
            set { _status = value; }
        }

        public long Size
        {
            get { return _size; }
            set { _size = value; }
        }

        public long MaxSize
        {
            get { return _maxSize; }
            set { _maxSize = value; }
        }

    }
}
