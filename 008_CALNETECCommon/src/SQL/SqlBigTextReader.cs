/*
 * A TextReader over one text column of one row, found by a GUID key, that streams the value in
 * chunks instead of loading it whole. The constructor runs a SELECT with SequentialAccess and
 * moves to the row. Peek and Read then refill an internal char buffer through GetChars, advancing
 * an offset into the column. The command and data reader are registered with a disposer that
 * Dispose releases. As a remoting lease sponsor, the reader renews its lease for five minutes
 * while alive and for zero time after Dispose.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.IO;

namespace CALNETEC.Common.SQL
{
	/// <summary>
	/// Summary description for SqlBigTextReader.
	/// </summary>
	public class SqlBigTextReader : TextReader, ISponsor 
	{
		private bool _closed;
		private string _tableName = "";
		private string _blobColumnName = "";
		private string _idColumnName = "";
		private Guid _id = Guid.Empty;
		private TransactionProvider _transactionProvider = null;
	
		private SqlCommand _sqlCmdReadText = null;
		private SqlDataReader _sqlTextDataReader = null;
		private char[] _internalBuffer;
		private int _positionInInternalBuffer;
		private int _loadedCharsInInternalBuffer;
		private long _positionInSql = 0;

		private ManagedResourceDisposer _mrd = new ManagedResourceDisposer();

        private bool _alive = true;

        /// <summary>
        /// The default buffer holds 41 * 1024 = 41984 chars. Each chunk fetched from the server is
        /// at most this size.
        /// </summary>
        public SqlBigTextReader(string yTableName, string yBlobColumnName, string yIDColumnName, Guid yID, TransactionProvider yProvider, int yBufferSize = 1024 * 41)
		{
			_tableName = yTableName;
			_blobColumnName = yBlobColumnName;
			_idColumnName = yIDColumnName;
			_id = yID;
			_transactionProvider = yProvider;
			_internalBuffer = new char[yBufferSize];
			// The query runs in the constructor, so the provider's connection must be usable when
			// the reader is created.
			InitializeReadMode();
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose (disposing);

            _alive = false;
			// _closed makes a repeated Dispose skip the disposer, so the command and reader are
			// released once.
			if (!_closed)
			{
				_closed = true;
				if (_mrd != null)
					_mrd.Dispose();
				_mrd = null;
			}
		}

		public override object InitializeLifetimeService()
		{
			ILease lease = base.InitializeLifetimeService() as ILease;
			// The reader registers itself as sponsor only while the lease is still in its initial
			// state.
			if (lease.CurrentState == LeaseState.Initial)
			{
				lease.Register(this);
			}
			return lease;
		}

		#region ISponsor Members

		TimeSpan ISponsor.Renewal(ILease lease)
		{
		    // After Dispose, returning TimeSpan.Zero lets the lease expire instead of renewing it.
		    return _alive ? TimeSpan.FromMinutes(5) : TimeSpan.Zero;
		}
		#endregion

		public override int Peek()
		{
			// When the buffer is used up, the next chunk is loaded first. -1 signals that GetChars
			// returned no more characters.
			if ((_positionInInternalBuffer >= _loadedCharsInInternalBuffer) && (!ReadNextChunk()))
				return -1;
			return _internalBuffer[_positionInInternalBuffer];
		}

		public override int Read()
		{
			var res = Peek();
			if (res >= 0)
				_positionInInternalBuffer++;
			return res;
		}

		public override int Read(char[] buffer, int index, int count)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer", "Übergebener Buffer darf nicht null sein");
			if (index < 0)
				throw new ArgumentOutOfRangeException("index", "Index muss größer oder gleich 0 sein!");
			if (count < 0)
				throw new ArgumentOutOfRangeException("count", "Count muss größer oder gleich 0 sein!");
			if (buffer.Length - index < count)
				throw new ArgumentException("Ungültige Werte für index oder count! (buffer.Length - index < count)");

			int remainingCount = count;
			int offset = 0;
			int chars = 0;
			while (remainingCount > 0)
			{
				// Example: count 100 with 30 chars left in the buffer copies 30, reloads, then
				// copies 70. Fewer than count come back only when the column's end is reached.
				if ((_positionInInternalBuffer >= _loadedCharsInInternalBuffer) && (!ReadNextChunk()))
					break;
				int chunk = remainingCount;
				if (chunk > _loadedCharsInInternalBuffer - _positionInInternalBuffer)
					chunk = _loadedCharsInInternalBuffer - _positionInInternalBuffer;

				Array.Copy(_internalBuffer, _positionInInternalBuffer, buffer, offset, chunk);
				remainingCount -= chunk;
				offset += chunk;
				_positionInInternalBuffer += chunk;
				chars += chunk;
			}
			return chars;
		}

		private static string QuoteName(string yName)
		{
			// Table and column names cannot be parameters, so they are bracket-quoted with ]
			// doubled: a]b becomes [a]]b]. The id is passed as the @SuchID parameter.
			return "[" + (yName ?? "").Replace("]", "]]") + "]";
		}

		private void InitializeReadMode()
		{
			_sqlCmdReadText = _transactionProvider.NewSqlCommand("SELECT " + QuoteName(_blobColumnName) + " FROM " + QuoteName(_tableName) + " WHERE " + QuoteName(_idColumnName) + "=@SuchID");
            _mrd.Register(_sqlCmdReadText);
			_sqlCmdReadText.Parameters.Add("@SuchID", SqlDbType.UniqueIdentifier).Value = _id;
			// With SequentialAccess the column is read by increasing offset, which fits
			// _positionInSql, since it only moves forward.
			_sqlTextDataReader = _sqlCmdReadText.E2XExecuteReader(CommandBehavior.SequentialAccess);
			_mrd.Register(_sqlTextDataReader);
			// Moves the reader onto the selected row, so ReadNextChunk can read column 0 from it.
			_sqlTextDataReader.Read();
		}

		private bool ReadNextChunk()
		{
			// Reads from column 0 at offset _positionInSql, up to a full buffer. The count
			// returned becomes both the buffer's fill level and the step for the next offset.
			var cc = _sqlTextDataReader.GetChars(0, _positionInSql, _internalBuffer, 0, _internalBuffer.Length);
			_loadedCharsInInternalBuffer = (int)cc;
			_positionInInternalBuffer = 0;
			_positionInSql += cc;
			return cc > 0;
		}
	}
}
