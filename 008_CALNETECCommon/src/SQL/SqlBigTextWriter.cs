/*
 * Streams text into the text or ntext column of one existing SQL Server row, addressed by a
 * uniqueidentifier key, through commands from the transaction provider. The constructor first
 * empties the column and reads its TEXTPTR, then prepares one UPDATETEXT command that later
 * appends each chunk at the end of the value. Write calls fill a private char buffer, and
 * FlushWriteBuffer sends the buffered chars as the command's @Data parameter and resets the
 * buffer. A flush happens when a write needs room, on Flush, and once more in Dispose. After
 * Dispose the command is released and further flushes do nothing.
 */
using CALNETEC.Common.Exceptions;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Text;

#nullable disable
namespace CALNETEC.Common.SQL
{
  [Serializable]
  public class SqlBigTextWriter : TextWriter, ISponsor
  {
    private string _tableName = "";
    private string _blobColumnName = "";
    private string _idColumnName = "";
    private Guid _id = Guid.Empty;
    private bool _closed;
    private TransactionProvider _transactionProvider;
    private SqlCommand _sqlWriteCommand;
    private char[] _internalCharBuffer;
    /// <summary>
    /// Number of leading chars in _internalCharBuffer not yet sent to the server; it is 0 right
    /// after every flush.
    /// </summary>
    private int _internalCharBufferFilledCount;
    private SqlParameter _sqlParData;
    private bool _isNText;
    /// <summary>
    /// Read by the remoting lease sponsor; Dispose clears it so the lease is no longer renewed.
    /// </summary>
    private bool _alive = true;

    public SqlBigTextWriter(
      string yTableName,
      string yBlobColumnName,
      bool yIsNText,
      string yIDColumnName,
      Guid yID,
      TransactionProvider yProvider,
      int yBufferSize = 41984 /*0xA400*/)
    {
      this._tableName = yTableName;
      this._blobColumnName = yBlobColumnName;
      this._isNText = yIsNText;
      this._idColumnName = yIDColumnName;
      this._id = yID;
      this._transactionProvider = yProvider;
      this._internalCharBuffer = new char[yBufferSize];
      // Runs SQL immediately, so construction fails if no row matches the ID.
      this.InitializeWriteMode();
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      this._alive = false;
      if (this._closed)
        return;
      // Sends the chars still buffered; this has to come before _closed is set, because
      // FlushWriteBuffer does nothing once closed.
      this.FlushWriteBuffer();
      this._closed = true;
      if (this._sqlWriteCommand != null)
        ManagedResourceDisposer.DisposeIDisp((IDisposable) this._sqlWriteCommand);
      this._sqlWriteCommand = null;
      this._sqlParData = null;
    }

    public override object InitializeLifetimeService()
    {
      if (!(base.InitializeLifetimeService() is ILease lease))
        return null;
      // Registers this writer as its own sponsor, and only on a lease still in its initial state.
      if (lease.CurrentState == LeaseState.Initial)
        lease.Register(this);
      return lease;
    }

    TimeSpan ISponsor.Renewal(ILease lease)
    {
      // Each renewal grants five more minutes while the writer is open; returning zero after
      // Dispose lets the lease run out.
      return !this._alive ? TimeSpan.Zero : TimeSpan.FromMinutes(5.0);
    }

    public override void Close()
    {
      base.Close();
      this.Dispose();
    }

    public override Encoding Encoding => Encoding.UTF8;

    public override void Flush() => this.FlushWriteBuffer();

    public override void Write(char value)
    {
      // Flushes lazily: a full buffer is sent only when another char arrives, or on Flush or
      // Dispose.
      if (this._internalCharBufferFilledCount >= this._internalCharBuffer.Length)
        this.FlushWriteBuffer();
      this._internalCharBuffer[this._internalCharBufferFilledCount] = value;
      ++this._internalCharBufferFilledCount;
    }

    public override void Write(char[] buffer, int yIndex, int yCount)
    {
      int remaining = yCount;
      int sourceIndex = yIndex;
      // Example with a 4-char buffer holding 3 chars and 6 chars to write: 1 char fills it, the
      // next pass flushes and copies 4, and the last pass flushes again and copies the final 1.
      while (remaining > 0)
      {
        if (this._internalCharBufferFilledCount >= this._internalCharBuffer.Length)
          this.FlushWriteBuffer();
        int length = remaining;
        int freeSpace = this._internalCharBuffer.Length - this._internalCharBufferFilledCount;
        if (length > freeSpace)
          length = freeSpace;
        Array.Copy((Array) buffer, sourceIndex, (Array) this._internalCharBuffer, this._internalCharBufferFilledCount, length);
        this._internalCharBufferFilledCount += length;
        sourceIndex += length;
        remaining -= length;
      }
    }

    private static string QuoteIdentifier(string yName)
    {
      // Example: a]b becomes [a]]b], so a closing bracket in the name cannot end the quoted
      // identifier early; null gives [].
      return "[" + (yName ?? "").Replace("]", "]]") + "]";
    }

    private void InitializeWriteMode()
    {
      using (SqlCommand sqlCommand = this._transactionProvider.NewSqlCommand())
      {
        // Resets the column to an empty string, so the appends made by later flushes start from
        // nothing.
        sqlCommand.CommandText = "UPDATE " + SqlBigTextWriter.QuoteIdentifier(this._tableName) + " SET " + SqlBigTextWriter.QuoteIdentifier(this._blobColumnName) + "='' WHERE " + SqlBigTextWriter.QuoteIdentifier(this._idColumnName) + "=@SuchID ";
        sqlCommand.Parameters.Add("@SuchID", SqlDbType.UniqueIdentifier).Value = (object) this._id;
        sqlCommand.E2XExecuteNonQuery();
      }
      object obj = null;
      using (SqlCommand sqlCommand = this._transactionProvider.NewSqlCommand("SELECT TEXTPTR(" + SqlBigTextWriter.QuoteIdentifier(this._blobColumnName) + ") FROM " + SqlBigTextWriter.QuoteIdentifier(this._tableName) + " WHERE " + SqlBigTextWriter.QuoteIdentifier(this._idColumnName) + "=@SuchID"))
      {
        sqlCommand.Parameters.Add("@SuchID", SqlDbType.UniqueIdentifier).Value = (object) this._id;
        obj = sqlCommand.E2XExecuteScalar();
        // No matching row, or a null pointer, ends construction with FileNotFoundException.
        if (obj is DBNull || obj == null)
          throw new FileNotFoundException("Es konnte kein TEXTPTR ermittelt werden!");
      }
      // A NULL insert offset with delete length 0 makes each execution append @Data to the end of
      // the current value without removing anything.
      this._sqlWriteCommand = this._transactionProvider.NewSqlCommand("UPDATETEXT " + SqlBigTextWriter.QuoteIdentifier(this._tableName) + "." + SqlBigTextWriter.QuoteIdentifier(this._blobColumnName) + " @Pointer NULL 0 @Data");
      this._sqlWriteCommand.Parameters.Add("@Pointer", SqlDbType.VarBinary).Value = obj;
      // ntext columns get NVarChar and text columns get VarChar; no size is set on the parameter.
      SqlDbType sqlDbType = this._isNText ? SqlDbType.NVarChar : SqlDbType.VarChar;
      this._sqlParData = this._sqlWriteCommand.Parameters.Add("@Data", sqlDbType);
    }

    private bool FlushWriteBuffer()
    {
      bool flushed = false;
      if (this._internalCharBufferFilledCount > 0 && !this._closed)
      {
        string str = new string(this._internalCharBuffer, 0, this._internalCharBufferFilledCount);
        this._sqlParData.Value = str;
        // Reset before the command runs, so a failing execute still leaves the buffer empty.
        this._internalCharBufferFilledCount = 0;
        this._sqlWriteCommand.E2XExecuteNonQuery();
        flushed = true;
      }
      return flushed;
    }
  }
}
