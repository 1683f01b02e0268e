/*
 * Plain data holder for a lock ticket: its type, row ID, lock ID, session ID, creation and expiry
 * times and table name. All values are settable and start as Guid.Empty, DateTime.MinValue, an
 * empty string and the enum's default.
 */
using System;

namespace CALNETEC.Environment.Data.Admin.Locking
{
	[Serializable()]
	public class LockTicket
	{
		private LockTicketTyp _ticketTyp;
		private System.Guid _rowID = System.Guid.Empty;
		private System.Guid _lockID = System.Guid.Empty;
		private System.Guid _lockSessionID = System.Guid.Empty;
		private System.DateTime _created = System.DateTime.MinValue;
		private System.DateTime _expires = System.DateTime.MinValue;
		private string _tableName = string.Empty;

		public LockTicket()
		{
		}
		public System.Guid RowID
		{
			get { return _rowID; }
			set { _rowID = value; }
		}
		/// <summary>
		/// Reads and writes _lockID; the ticket has no separate ID of its own.
		/// </summary>
		public System.Guid ID
		{
			get { return _lockID; }
			set { _lockID = value; }
		}
		public System.Guid LockSessionID
		{
			get { return _lockSessionID; }
			set { _lockSessionID = value; }
		}
		public System.DateTime CreatedDate
		{
			get { return _created; }
			set { _created = value; }
		}
		public System.DateTime ExpireDate
		{
			get { return _expires; }
			set { _expires = value; }
		}
		public LockTicketTyp TicketTyp
		{
			get { return _ticketTyp; }
			set { _ticketTyp = value; }
		}
		public string TableName
		{
			get { return _tableName; }
			set { _tableName = value; }
		}
	}
}
