/*
 * Holds three timestamps and a size as plain get/set properties, with no validation or
 * cross-checks between them.
 */
using System;

namespace CALNETEC.Windows.Forms
	{

	[Serializable]
	public class NativeDragDropDataObjectStats
		{
		/// <summary>
		/// Until a setter runs, the timestamps stay DateTime.MinValue and Size stays -1.
		/// </summary>
		private DateTime _created = DateTime.MinValue;
		private DateTime _modified = DateTime.MinValue;
		private DateTime _lastAccess = DateTime.MinValue;
		private long _size = -1;

		public NativeDragDropDataObjectStats()
			{
			}
		
		public DateTime Created
			{
			get	{ return _created; }
			set	{ _created = value; }
			}

		public DateTime Modified
			{
			get	{ return _modified; }
			set	{ _modified = value; }
			}
		
		public DateTime LastAccess
			{
			get	{ return _lastAccess; }
			set	{ _lastAccess = value; }
			}

		public long Size
			{
			get	{ return _size; }
			set	{ _size = value; }
			}
		}
	
	}
