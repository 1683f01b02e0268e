/*
 * Exposes one stored file's content as a forward-only stream over SQL Server rows. The constructor
 * prepares either read or write mode: Read pulls bytes from a sequential data reader on the file's
 * Data column, and Write gathers bytes in a 64 KB buffer that is appended to the column with
 * UPDATETEXT when it fills, on Flush, or on Close. All database work runs through one
 * TransactionProvider, either supplied by the caller or obtained internally. Any failure sets a
 * shared rollback flag that stops further flushes. Close is needed to flush, store the measured
 * file size, release commands and readers, and finish an internal transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.InteropServices;
using CALNETEC.Common;
using CALNETEC.Common.SQL.Repositories;

namespace CALNETEC.Common.SQL.FileSpace
{
	[Serializable]
	public class SqlFSStream : Stream
	{
		private SqlFileSpace _sqlFS;
		private SqlFSFile _file;
		private SqlFSFileAccess _access;
		private bool _closed;
		private bool _canRead;
		private bool _canWrite;
		private long _length;
		private long _position;

		/// <summary>
		/// Either the caller's provider or one obtained by the Initialize methods; an internal one
		/// is committed or rolled back and then cleared in Close.
		/// </summary>
		private TransactionProvider _transactionProvider = null;
		/// <summary>
		/// True only when no provider was passed in; only then does this stream commit or roll back
		/// the transaction itself.
		/// </summary>
		private bool _useInternalProvider = true;

		/// <summary>
		/// Set by every catch block before it rethrows; once true, FlushWriteBuffer sends nothing,
		/// Close skips the file size update, and an internal transaction is rolled back instead of
		/// committed.
		/// </summary>
		private bool _rollbackInternalProvider;

		/// <summary>
		/// Without a provider argument the stream creates and owns its transaction.
		/// </summary>
		internal SqlFSStream(SqlFileSpace ySqlFS, SqlFSFile yFile, SqlFSFileAccess yAccess) : this(ySqlFS, yFile, yAccess, null)
		{
		}

		internal SqlFSStream(SqlFileSpace ySqlFS, SqlFSFile yFile, SqlFSFileAccess yAccess, TransactionProvider yProvider)
		{
			this._sqlFS = ySqlFS;
			this._file = yFile;
			this._access = yAccess;

			this._transactionProvider = yProvider;
			this._useInternalProvider = (yProvider == null);

			try
			{
				// An access value other than Read or Write leaves CanRead and CanWrite false and
				// obtains no provider.
				switch (this._access)
				{
					case SqlFSFileAccess.Read:
						this.InitializeReadMode();
						break;
					case SqlFSFileAccess.Write:
						this.InitializeWriteMode();
						break;
				}
			}
			catch
			{
				// A failed setup must not leave a reader or transaction open, so the stream closes
				// itself with rollback before the exception propagates.
				this._rollbackInternalProvider = true;
				this.Close();
				throw;
			}
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		public override void Close()
		{
			// Stream.Close calls Dispose(true), which here only forwards to the base, so the
			// cleanup below runs once, guarded by _closed.
			base.Close();

			if (!this._closed)
			{
				try
				{
                // Buffered bytes go out first, because FlushWriteBuffer does nothing once _closed
                // is set.
                FlushWriteBuffer();

                // The size is recomputed only for a write stream that has not failed; the dirty
                // flag starts true and is cleared here, so the update runs at most once.
                if (this._access == SqlFSFileAccess.Write && this._transactionProvider != null && !this._rollbackInternalProvider && this._writeModeFileSizeDirty)
                {
                    this._writeModeFileSizeDirty = false;
                    this.UpdateFileSize();
                }


				}
				finally
				{
				// Cleanup runs even if the flush or size update throws, so the reader and commands
				// are released before the transaction is finished.
				if (this._sqlReader != null)
				{
					ManagedResourceDisposer.DisposeIDisp(this._sqlReader);
				}
				this._sqlReader = null;

				if (this._sqlReadCommand != null)
				{
					ManagedResourceDisposer.DisposeIDisp(this._sqlReadCommand);
				}
				this._sqlReadCommand = null;

				if (this._sqlWriteCommand != null)
				{
					ManagedResourceDisposer.DisposeIDisp(this._sqlWriteCommand);
				}
				this._sqlWriteCommand = null;

				// A caller-supplied provider is left for the caller to commit or roll back.
				if (this._useInternalProvider && this._transactionProvider != null)
				{
					if (this._rollbackInternalProvider)
					{
						this._transactionProvider.Rollback();
					}
					else
					{
						this._transactionProvider.Commit();
					}
					this._transactionProvider = null;
				}

				// Later Close calls skip everything above.
				this._closed = true;
				}
			}
		}

		public override bool CanRead
		{
			get { return this._canRead; }
		}

		public override bool CanSeek
		{
			get { return false; }
		}

		public override bool CanWrite
		{
			get { return this._canWrite; }
		}

		/// <summary>
		/// Holds the FileSize captured when the stream was opened; writing does not change it.
		/// </summary>
		public override long Length
		{
			get { return this._length; }
		}

		public override long Position
		{
			get
			{
				// Counts bytes read, or bytes accepted by Write, including those still in the
				// buffer.
				return this._position;
			}
			set
			{
				
			}
		}

		/// <summary>
		/// Opens a serializable internal transaction, touches the metadata row to confirm it
		/// exists, empties or creates the data row, and prepares an appending UPDATETEXT command
		/// that writes through the data row's text pointer.
		/// </summary>
		private void InitializeWriteMode()
		{
			this._canRead = false;
			this._canWrite = true;
			this._length = this._file.FileSize;
			_position = 0;

			if (this._useInternalProvider)
			{
                this._transactionProvider = this._sqlFS.TransactionManager.GetTransactionProviderWithDescription(IsolationLevel.Serializable, "SQLFSStreamInWriteMode");
            }

			try
			{
                String SQL="UPDATE [SqlFSFile] SET [FileSize]=@FileSize, [ModifiedDate]=@Jetzt, [LastAccessDate]=@Jetzt, [WriteProtected]=@Protected, [Compressed]=@Compressed WHERE [ID]=@ID ";
                using (SqlCommand aUpdateSqlFSFileCommand = this._transactionProvider.NewSqlCommand(SQL))
                {
                    aUpdateSqlFSFileCommand.Parameters.Add("@FileSize", SqlDbType.BigInt).Value = this._file.FileSize;
                    aUpdateSqlFSFileCommand.Parameters.Add("@Jetzt", SqlDbType.DateTime).Value = DateTime.Now;
                    aUpdateSqlFSFileCommand.Parameters.Add("@Protected", SqlDbType.Bit).Value = this._file.WriteProtected;
                    aUpdateSqlFSFileCommand.Parameters.Add("@Compressed", SqlDbType.Bit).Value = this._file.Compressed;
                    aUpdateSqlFSFileCommand.Parameters.Add("@ID", SqlDbType.UniqueIdentifier).Value = this._file.ID;
                    // No affected row means no metadata row has this ID, so opening fails and the
                    // constructor rolls back.
                    if (aUpdateSqlFSFileCommand.ExecuteNonQuery() <= 0)
                    {
                        throw new FileNotFoundException(String.Format("Das SQLFS File mit ID {0} konnte nicht gefunden werden!", this._file.ID));
                    }
                }
            }
			catch
			{
				this._rollbackInternalProvider = true;
				throw;
			}

			try
			{
				using (SqlCommand aColumnExistsCommand= this._transactionProvider.NewSqlCommand())
				{
					// Truncates existing content to an empty value; the IF @@ROWCOUNT=0 branch
					// inserts an empty row when none matched, so the pointer query below finds a
					// row.
					aColumnExistsCommand.CommandText += "UPDATE [SqlFSFileData] SET [Data]='' WHERE ID=@ID ";
					aColumnExistsCommand.Parameters.Add("@ID", SqlDbType.UniqueIdentifier).Value = this._file.ID;
					aColumnExistsCommand.CommandText += "\r\nIF @@ROWCOUNT=0\r\nINSERT INTO [SqlFSFileData] ([ID],[Data]) VALUES (@InsertID,'')";
					aColumnExistsCommand.Parameters.Add("@InsertID", SqlDbType.UniqueIdentifier).Value = this._file.ID;

					aColumnExistsCommand.ExecuteNonQuery();
				}

				this._sqlWriteDataPointer = null;
				using (SqlCommand aGetDataPointerCommand = this._transactionProvider.NewSqlCommand("SELECT TEXTPTR([Data]) FROM [SqlFSFileData] WHERE [ID]=@ID"))
				{
					aGetDataPointerCommand.Parameters.Add("@ID", SqlDbType.UniqueIdentifier).Value = this._file.ID;
					// TEXTPTR yields a pointer to the Data value; DBNull or null means no pointer
					// and opening fails.
					this._sqlWriteDataPointer = aGetDataPointerCommand.ExecuteScalar();
					if (this._sqlWriteDataPointer is DBNull || this._sqlWriteDataPointer == null)
					{
						throw new FileNotFoundException(String.Format("Für die SQLFSFileData mit ID {0} konnte kein DataPointer ermittelt werden!", this._file.ID));
					}
				}
				// An insert offset of NULL with delete length 0 appends @Data at the end of the
				// current value, so each flush adds its segment after the previous one.
				this._sqlWriteCommand = this._transactionProvider.NewSqlCommand("UPDATETEXT SqlFSFileData.Data @Pointer NULL 0 @Data");

			}
			catch
			{

				this._rollbackInternalProvider = true;
				throw;
			}


		}

		/// <summary>
		/// Opens a read-committed internal transaction, stamps the access date, and opens a
		/// SequentialAccess reader on the data row so Read can stream the column by offset.
		/// </summary>
		private void InitializeReadMode()
		{
			this._canRead = true;
			this._canWrite = false;
			this._length = this._file.FileSize;
			_position = 0;

			if (this._useInternalProvider)
			{
                this._transactionProvider = this._sqlFS.TransactionManager.GetTransactionProviderWithDescription(IsolationLevel.ReadCommitted, "SQLFSStreamInReadMode");
                if (this._transactionProvider == null)
				{
					throw new InvalidOperationException("Bekam vom TransactionManager keinen TransactionProvider!");
				}
			}

			try
			{
				this.UpdateLastAccessDate();
				String mySql = "SELECT Data FROM SqlFSFileData WHERE ID=@ID";
				this._sqlReadCommand = this._transactionProvider.NewSqlCommand(mySql);
				this._sqlReadCommand.Parameters.Add("@ID", SqlDbType.UniqueIdentifier).Value = this._file.ID;

				this._sqlReader = this._sqlReadCommand.ExecuteReader(CommandBehavior.SequentialAccess);
				// Advances onto the data row so GetBytes in Read can address column 0.
				this._sqlReader.Read();

			}
			catch
			{
        	    this._rollbackInternalProvider = true;
				throw;
			}

		}

		/// <summary>
		/// Uses the server clock; zero updated rows raises FileNotFoundException, which aborts
		/// read-mode setup.
		/// </summary>
		private void UpdateLastAccessDate()
		{
			String mySQL = "UPDATE SqlFSFile SET LastAccessDate=GETDATE() WHERE ID=@ID";
			using(SqlCommand aUpdateSqlFSFileCommand = this._transactionProvider.NewSqlCommand(mySQL))
			{
				SqlHelpers.AddSqlParameterWithValue(aUpdateSqlFSFileCommand.Parameters, "@ID", this._file.ID);
				if (aUpdateSqlFSFileCommand.ExecuteNonQuery() <= 0)
				{
					throw new FileNotFoundException(String.Format("Das SQLFS File mit ID {0} konnte nicht gefunden werden!", this._file.ID));
				}
			}
		}

		/// <summary>
		/// Measures the stored bytes with DATALENGTH and writes that count into FileSize, so the
		/// metadata matches what was appended; after flushes of 65536 and 34464 bytes it stores
		/// 100000.
		/// </summary>
		private void UpdateFileSize()
		{
			try
			{
				Int64 aFileSize = 0;
				String SQL = "SELECT DATALENGTH([Data]) FROM [SqlFSFileData] WITH (NOLOCK) WHERE [ID]=@ID";
				using (SqlCommand aUpdateSqlFSFileCommand = this._transactionProvider.NewSqlCommand(SQL))
				{
					aUpdateSqlFSFileCommand.Parameters.Add("@ID", SqlDbType.UniqueIdentifier).Value = this._file.ID;
					Object myScalar = aUpdateSqlFSFileCommand.ExecuteScalar();
					// ExecuteScalar returns null when no row matches, and the size is then stored
					// as 0.
					if (myScalar != null)
						aFileSize = Convert.ToInt64(myScalar);
					else
						aFileSize =0;
				}
				SQL = "UPDATE [SqlFSFile] SET [FileSize]=@FileSize WHERE [ID]=@ID";
				using (SqlCommand aUpdateSqlFSFileCommand = this._transactionProvider.NewSqlCommand(SQL))
				{
					aUpdateSqlFSFileCommand.Parameters.Add("@FileSize", SqlDbType.BigInt).Value = aFileSize;
					aUpdateSqlFSFileCommand.Parameters.Add("@ID", SqlDbType.UniqueIdentifier).Value = this._file.ID;
					aUpdateSqlFSFileCommand.ExecuteNonQuery(); 
				}
			}
			catch
			{
				this._rollbackInternalProvider = true;
				throw;
			}
		}

		public override void Flush()
		{
            // Sends buffered bytes to the server; nothing happens for read streams or after a
            // failure.
            this.FlushWriteBuffer();
		}

		/// <summary>
		/// Copies up to count bytes from the Data column starting at the current position and
		/// returns the number copied, 0 at the end of data or when the stream is not readable.
		/// </summary>
		public override int Read([In, Out]byte[] buffer, int offset, int count)
		{
			long aAnzahl = 0;
			if (this._canRead)
			{
				try
				{
					// With SequentialAccess the offset may only move forward, which holds because
					// _position only grows.
					aAnzahl = this._sqlReader.GetBytes(0, this._position, buffer, offset, count);
					this._position += aAnzahl;
				}
				catch
				{
					aAnzahl = 0;
					this._rollbackInternalProvider = true;
					throw;
				}
			}
			return Convert.ToInt32(aAnzahl);
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			return 0;
		}

		public override void SetLength(long value)
		{
		}

        /// <summary>
        /// Collects writes so each round trip sends up to 65536 bytes.
        /// </summary>
        private Byte[] _internalWriteBuffer = new Byte[65536];
        private int _internalWriteBufferOffset = 0;
        private int _internalWriteBufferCount = 0;
        private Boolean _writeModeFileSizeDirty = true;

		/// <summary>
		/// Splits the caller's bytes into chunks that fit the buffer, flushing first whenever the
		/// next chunk would overflow it, and does nothing when the stream is not writable. Example:
		/// writing 150000 bytes into an empty buffer copies 65536, then flushes and copies 65536,
		/// then flushes and copies the remaining 18928, which stay buffered.
		/// </summary>
		public override void Write(Byte[] yBuffer, Int32 yOffset, Int32 yCount)
		{
            if (this._canWrite)
			{
				try
				{
                    Int32 myCurrentPackageOffset = 0;

                    while (myCurrentPackageOffset < yCount)
                    {
                        Int32 myCurrentPackageCount = yCount - myCurrentPackageOffset;
                        if (this._internalWriteBufferCount + myCurrentPackageCount > this._internalWriteBuffer.Length)
                        {
                            this.FlushWriteBuffer();
                        }

                        //Sollte die Packagegröße größer als die Buffergröße sein,
                        //dann wird hier so aufgeteilt, dass beim nächsten Schleifendurchgang in den Buffer geflush()-ed wird
                        if (myCurrentPackageCount > this._internalWriteBuffer.Length)
                        {
                            myCurrentPackageCount = this._internalWriteBuffer.Length;
                        }

                        Array.Copy(yBuffer, yOffset + myCurrentPackageOffset, this._internalWriteBuffer, this._internalWriteBufferCount, myCurrentPackageCount);
                        this._internalWriteBufferCount += myCurrentPackageCount;
                        myCurrentPackageOffset += myCurrentPackageCount;
                        this._position += myCurrentPackageCount;
                    }
				}
				catch
				{
					this._rollbackInternalProvider = true;
					throw;
				}
			}
		}

        /// <summary>
        /// Returns true only when a segment was sent; after a failure it returns false and leaves
        /// the buffered bytes unsent.
        /// </summary>
        private Boolean FlushWriteBuffer()
        {
            Boolean myFlushed = false;
            try
            {
                if (this._rollbackInternalProvider)
		        {
			        return false;
		        }

                if (this._canWrite && this._internalWriteBufferCount > 0 && !this._closed)
                {
                    // Copies only the filled part so the image parameter carries no unused bytes,
                    // and resets the counters before executing.
                    Byte[] mySegmentToWrite = new byte[this._internalWriteBufferCount];
                    Array.Copy(this._internalWriteBuffer, this._internalWriteBufferOffset, mySegmentToWrite, 0, this._internalWriteBufferCount);
                    this._internalWriteBufferOffset = 0;
                    this._internalWriteBufferCount = 0;

                    // The same command serves every flush, so its parameters are rebuilt each
                    // time.
                    this._sqlWriteCommand.Parameters.Clear();
                    this._sqlWriteCommand.Parameters.Add("@Pointer", SqlDbType.VarBinary).Value = this._sqlWriteDataPointer;
                    this._sqlWriteCommand.Parameters.Add("@Data", SqlDbType.Image).Value = mySegmentToWrite;
                    this._sqlWriteCommand.ExecuteNonQuery();
                    myFlushed = true;
                }
            }
            catch
            {
                this._rollbackInternalProvider = true;
                throw;
            }
            return myFlushed;
        }

        /// <summary>
        /// Kept open from read setup until Close, because the sequential reader streams the column
        /// across many Read calls.
        /// </summary>
        private SqlCommand _sqlReadCommand;
        private SqlDataReader _sqlReader;

        private SqlCommand _sqlWriteCommand;
        private Object _sqlWriteDataPointer;
	}
}
