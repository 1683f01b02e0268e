/*
 * Template for exporting a row source to a stream, text writer, XML writer or file. A subclass
 * names its native destination kind and supplies the schema, a row test and row filling; the base
 * then drives document, table, header, row and field hooks, with one overload set per destination
 * kind. Save for a non-native destination renders natively, through a temporary file where needed,
 * and then copies or reparses the result. Each document write gets a table from OnCreateDataTable
 * and disposes it afterwards.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;

namespace CALNETEC.Common.Export.Flat
{
  [Serializable]
  public abstract class FlatExportWriter : MarshalByRefObject
  {
    /// <summary>
    /// Size in chars of the buffer used when copying binary output into a TextWriter: 32768.
    /// </summary>
    public const Int32 EncodingBufferSize = 1024 * 32;

    private Encoding _encoding;
    private String _tableName = "Data";

    /// <summary>
    /// The one destination kind the subclass renders natively; Save for any other kind renders in
    /// this format and converts.
    /// </summary>
    protected abstract FlatExportWriterOriginalFormat OriginalFormat { get; }
    protected abstract void OnFillColumnDefinitions(DataTable yTable);
    protected abstract void OnFillRow(DataTable yTable, DataRow yRow);
    /// <summary>
    /// Loop condition of OnWriteTable: the subclass must advance its own source in OnFillRow or
    /// here, or the export never ends.
    /// </summary>
    protected abstract Boolean HasMoreRows(DataTable yTable);

    public FlatExportWriter()
    {
      // UTF-16 little-endian by default; used by every wrapping writer and reader in the
      // conversions, so native binary output must decode in it.
      _encoding = Encoding.Unicode;
    }

    protected virtual Encoding Encoding { get => _encoding; set => _encoding = value; }
    protected virtual String TableName { get => _tableName; set => _tableName = value; }

    public virtual void Save(Stream yStream)
    {
      // An OriginalFormat value outside the three cases writes nothing.
      switch (OriginalFormat)
      {
        case (FlatExportWriterOriginalFormat.Binary):
          OnWriteDocument(yStream);
          break;
        case FlatExportWriterOriginalFormat.TextFormat:
          {
            // The writers here are flushed, not disposed, because disposing them would also close
            // the caller's stream.
            var writer = new StreamWriter(yStream, Encoding);
            this.Save(writer);
            writer.Flush();
          }
          break;
        case FlatExportWriterOriginalFormat.XmlFormat:
          {
            var writer = new XmlTextWriter(yStream, Encoding);
            this.Save(writer);
            writer.Flush();
          }
          break;
      }
    }

    public virtual void Save(String yFilePath)
    {
      // File.Create overwrites any existing file at yFilePath.
      using (var stream = File.Create(yFilePath))
      {
        this.Save(stream);
      }
    }

    public virtual void Save(TextWriter yWriter)
    {
      switch (OriginalFormat)
      {
        case (FlatExportWriterOriginalFormat.Binary):
          // Binary output is rendered into a temporary stream, then decoded with Encoding and
          // copied to yWriter as text.
          using (var stream = new TempFileStream())
          {
            this.Save(stream);
            stream.Flush();

            // Writing left the position at the end; without rewinding, the reader would see no
            // data.
            StreamHelper.Rewind(stream);

            using (var reader = new StreamReader(stream, Encoding))
            {
              var buffer = new Char[EncodingBufferSize];
              while (true)
              {
                // Read returns 0 only at end of stream, which ends the loop; each pass copies at
                // most EncodingBufferSize chars.
                var lread = reader.Read(buffer, 0, buffer.Length);
                if (lread > 0)
                  yWriter.Write(buffer, 0, lread);
                else
                  break;
              }
            }
          }
          yWriter.Flush();
          break;
        case FlatExportWriterOriginalFormat.TextFormat:
          this.OnWriteDocument(yWriter);
          break;
        case FlatExportWriterOriginalFormat.XmlFormat:
          {
            var writer = new XmlTextWriter(yWriter);
            this.Save(writer);
            writer.Flush();
          }
          break;
      }
    }

    public virtual void Save(XmlWriter yWriter)
    {
      // For binary and text formats the native output is parsed into an XmlDocument and written
      // out again, so it must be well-formed XML or Load throws XmlException.
      if (OriginalFormat == FlatExportWriterOriginalFormat.Binary)
      {
        using (var directStream = new TempFileStream())
        {
          Save(directStream);
          directStream.Flush();

          StreamHelper.Rewind(directStream);

          using (var directReader = new StreamReader(directStream, Encoding))
          {
            var xmlDoc = new XmlDocument();
            xmlDoc.Load(directReader);
            xmlDoc.Save(yWriter);
            yWriter.Flush();
          }
        }
      }
      else if (OriginalFormat == FlatExportWriterOriginalFormat.TextFormat)
      {
        using (var textStream = new TempFileStream())
        {
          var textWriter = new StreamWriter(textStream, Encoding);
          Save(textWriter);
          // Flushing before rewinding pushes the StreamWriter's buffered chars into the temporary
          // stream; otherwise the reader would see a truncated document.
          textWriter.Flush();

          StreamHelper.Rewind(textStream);

          using (var textReader = new StreamReader(textStream, Encoding))
          {
            var xmlDoc = new XmlDocument();
            xmlDoc.Load(textReader);
            xmlDoc.Save(yWriter);
            yWriter.Flush();
          }
        }
      }
      else if (OriginalFormat == FlatExportWriterOriginalFormat.XmlFormat)
      {
        OnWriteDocument(yWriter);
      }
    }

    protected virtual void OnBeginDocument(Stream yDestination)
    { }

    protected virtual void OnBeginDocument(TextWriter yDestination)
    { }

    protected virtual void OnBeginDocument(XmlWriter yDestination)
    { }

    protected virtual void OnEndDocument(Stream yDestination)
    { }

    protected virtual void OnEndDocument(TextWriter yDestination)
    { }

    protected virtual void OnEndDocument(XmlWriter yDestination)
    { }

    protected virtual void OnWriteDocument(Stream yDestination)
    {
      this.OnBeginDocument(yDestination);
      // The table lives only for this document and is disposed before OnEndDocument runs.
      using (var table = this.OnCreateDataTable())
        this.OnWriteTable(yDestination, table);
      this.OnEndDocument(yDestination);
    }

    protected virtual void OnWriteDocument(TextWriter yDestination)
    {
      this.OnBeginDocument(yDestination);
      using (var table = this.OnCreateDataTable())
        this.OnWriteTable(yDestination, table);
      this.OnEndDocument(yDestination);
    }

    protected virtual void OnWriteDocument(XmlWriter yDestination)
    {
      this.OnBeginDocument(yDestination);
      using (var table = this.OnCreateDataTable())
        this.OnWriteTable(yDestination, table);
      this.OnEndDocument(yDestination);
    }

    protected virtual void OnBeginTable(Stream yDestination, DataTable yTable)
    {
      // By default one header per column, in column order; nothing is written unless
      // OnWriteColumnHeader is overridden.
      foreach (DataColumn column in yTable.Columns)
        this.OnWriteColumnHeader(yDestination, column);
    }

    protected virtual void OnBeginTable(TextWriter yDestination, DataTable yTable)
    {
      foreach (DataColumn column in yTable.Columns)
        this.OnWriteColumnHeader(yDestination, column);
    }

    protected virtual void OnBeginTable(XmlWriter yDestination, DataTable yTable)
    {
      foreach (DataColumn column in yTable.Columns)
        this.OnWriteColumnHeader(yDestination, column);
    }

    protected virtual void OnWriteTable(Stream yDestination, DataTable yTable)
    {
      // Column definitions are filled first so that the header loop and NewRow see the final
      // schema.
      this.OnFillColumnDefinitions(yTable);
      this.OnBeginTable(yDestination, yTable);
      while (this.HasMoreRows(yTable))
      {
        // The row is created detached and never added to yTable.Rows, so the table holds no rows
        // however many are exported; each row is written as soon as it is filled.
        var row = yTable.NewRow();
        this.OnFillRow(yTable, row);
        this.OnWriteRow(yDestination, row);
      }
      this.OnEndTable(yDestination, yTable);
    }

    protected virtual void OnWriteTable(TextWriter yDestination, DataTable yTable)
    {
      this.OnFillColumnDefinitions(yTable);
      this.OnBeginTable(yDestination, yTable);
      while (this.HasMoreRows(yTable))
      {
        var row = yTable.NewRow();
        this.OnFillRow(yTable, row);
        this.OnWriteRow(yDestination, row);
      }
      this.OnEndTable(yDestination, yTable);
    }

    protected virtual void OnWriteTable(XmlWriter yDestination, DataTable yTable)
    {
      this.OnFillColumnDefinitions(yTable);
      this.OnBeginTable(yDestination, yTable);
      while (this.HasMoreRows(yTable))
      {
        var row = yTable.NewRow();
        this.OnFillRow(yTable, row);
        this.OnWriteRow(yDestination, row);
      }
      this.OnEndTable(yDestination, yTable);
    }

    protected virtual void OnEndTable(Stream yDestination, DataTable yTable)
    { }

    protected virtual void OnEndTable(TextWriter yDestination, DataTable yTable)
    { }

    protected virtual void OnEndTable(XmlWriter yDestination, DataTable yTable)
    { }

    protected virtual void OnBeginRow(Stream yDestination, DataRow yRow)
    { }

    protected virtual void OnBeginRow(TextWriter yDestination, DataRow yRow)
    { }

    protected virtual void OnBeginRow(XmlWriter yDestination, DataRow yRow)
    { }

    protected virtual void OnWriteRow(Stream yDestination, DataRow yRow)
    {
      this.OnBeginRow(yDestination, yRow);
      // Fields are written in column order between the begin-row and end-row hooks, whose defaults
      // write nothing.
      foreach (DataColumn column in yRow.Table.Columns)
        this.OnWriteFieldValue(yDestination, yRow, column);
      this.OnEndRow(yDestination, yRow);
    }

    protected virtual void OnWriteRow(TextWriter yDestination, DataRow yRow)
    {
      this.OnBeginRow(yDestination, yRow);
      foreach (DataColumn column in yRow.Table.Columns)
        this.OnWriteFieldValue(yDestination, yRow, column);
      this.OnEndRow(yDestination, yRow);
    }

    protected virtual void OnWriteRow(XmlWriter yDestination, DataRow yRow)
    {
      this.OnBeginRow(yDestination, yRow);
      foreach (DataColumn column in yRow.Table.Columns)
        this.OnWriteFieldValue(yDestination, yRow, column);
      this.OnEndRow(yDestination, yRow);
    }

    protected virtual void OnEndRow(Stream yDestination, DataRow yRow)
    { }

    protected virtual void OnEndRow(TextWriter yDestination, DataRow yRow)
    { }

    protected virtual void OnEndRow(XmlWriter yDestination, DataRow yRow)
    { }

    protected virtual void OnWriteColumnHeader(Stream yDestination, DataColumn yColumn)
    { }

    protected virtual void OnWriteColumnHeader(TextWriter yDestination, DataColumn yColumn)
    { }

    protected virtual void OnWriteColumnHeader(XmlWriter yDestination, DataColumn yColumn)
    { }

    /// <summary>
    /// Empty by default, so a subclass that does not override the field and header hooks for its
    /// native destination exports no cell data.
    /// </summary>
    protected virtual void OnWriteFieldValue(Stream yDestination, DataRow yRow, DataColumn yColumn)
    { }

    protected virtual void OnWriteFieldValue(TextWriter yDestination, DataRow yRow, DataColumn yColumn)
    { }

    protected virtual void OnWriteFieldValue(XmlWriter yDestination, DataRow yRow, DataColumn yColumn)
    { }

    protected virtual DataTable OnCreateDataTable()
    {
      // Named after TableName, which defaults to "Data".
      return new DataTable(this.TableName);
    }

  }
}
