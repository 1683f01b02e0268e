/*
 * A Stream whose content lives in a pooled memory buffer until a write or SetLength would take it
 * past a per-instance threshold, and then moves to a managed temporary file; it can also adopt an
 * existing FileStream. Every read, write, seek and length call is forwarded to BaseStream under
 * one lock. BaseStream picks the backing in the order external file, temp file, memory, and
 * creates the memory buffer on first use. The instance is also its own remoting lease sponsor,
 * renewing while lifetime management is alive. Open usage sections make Close and Dispose do
 * nothing.
 */
using CALNETEC.Common.Delegates;
using CALNETEC.Common.Net;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Threading;

namespace CALNETEC.Common;

[Serializable()]
public sealed class TransferStream : Stream, ISponsor
   {
   /// <summary>
   /// 83 KB is 83 * 1024 = 84,992 bytes, just below LOH_LimitBytes. It is only read by the instance
   /// field initializer, so changing it affects streams created afterwards, not existing ones.
   /// </summary>
   private static int _defaultThresholdSwitchToTempFileStreamKB = 83;

   public static int DefaultThresholdSwitchToTempFileStreamKB
      {
      get { return _defaultThresholdSwitchToTempFileStreamKB; }
      set { _defaultThresholdSwitchToTempFileStreamKB = value; }
      }

   public const long LOH_LimitBytes = 85000L;
   // .NET uses a separate region for memory pieces > 85.000 Bytes.
   // The LOH is not compressable by the GC. This leads to fragmentation over time.

   // public extensions
   public static void CloseAllTransferStreams() { }

   /// <summary>
   /// StayInMemory is still false on a fresh instance, so the switch to a temp file always happens
   /// here, before any data is written.
   /// </summary>
   public static TransferStream CreateFileBasedInstance()
      {
      TransferStream vTransferStream = new TransferStream();
      vTransferStream.SwitchToFileMode();
      return vTransferStream;
      }

   public static TransferStream CreateFromFile(string yFilePath)
      {
      return CreateFromFile(File.OpenRead(yFilePath));
      }

   /// <summary>
   /// The FileStream is adopted at its current position without rewinding, unlike
   /// SwitchToExistentFileMode. From then on it belongs to this instance, which closes it in
   /// Dispose or ClearContent.
   /// </summary>
   public static TransferStream CreateFromFile(FileStream yFileStream)
      {
      return new TransferStream { _fileStream = yFileStream };
      }

   public static TransferStream CreateInstance() { return new TransferStream(); }

   private static HashtableEx<Guid, WeakReference<TransferStream>> _htexMagicReferencedTransferStreams = new();

   /// <summary>
   /// Key of this instance in the static weak-reference table; Dispose removes the entry under this
   /// key.
   /// </summary>
   private Guid _magicRefID = Guid.NewGuid();

   /// <summary>
   /// Guid.Empty means no temp file is in use; any other value is the handle passed to
   /// TempFileStream.GetManagedInstance and CloseManagedInstance.
   /// </summary>
   private Guid _tempFileStreamManagedID = Guid.Empty;

   // flags to choose the lifetime management of this Object
   private int _dontCloseCount = 0;
   /// <summary>
   /// Set only by Dispose; after that BaseStream and Length throw ObjectDisposedException.
   /// </summary>
   private bool _closed;
   private DateTime _created = DateTime.Now;
   private DateTime _lastWrite = DateTime.MinValue;

   private object _syncRoot = new();

   /// <summary>
   /// Compared in CheckSwitchToFileMode against the projected memory length in bytes.
   /// </summary>
   private int _thresholdSwitchToTempFileStreamBytes =
       DefaultThresholdSwitchToTempFileStreamKB * 1024;

   /// <summary>
   /// Together with _aliveCounter this decides LifeTimeManagementAlive, and through it whether the
   /// remoting lease is renewed.
   /// </summary>
   private bool _alive = false;
   private bool _sponsorRegistered = false;
   private long _aliveCounter = 0;

   /// <summary>
   /// The memory buffer, the temp-file id and the adopted file are the three possible backings. The
   /// switch methods clear or replace the previous one, so only one is in use at a time.
   /// </summary>
   private PooledMemoryStream _memoryStream = null;
   private FileStream _fileStream = null;
   private bool _stayInMemory = false;
   private String _dontWriteMessage;

   // constructors
   private TransferStream()
      {
      // lives
      StartLifeTimeManagement();
      }

   // destructors
   ~TransferStream()
      {
      Close();
      }

   // public properties
   public Boolean IsClosed
      {
      get
         {
         return _closed;
         }
      }

   /// <summary>
   /// Checks in the same precedence as BaseStream. Unlike BaseStream, it creates nothing, so an
   /// untouched stream reports Undefiniert.
   /// </summary>
   public TransferStreamMode Mode
      {
      get
         {
         lock ( _syncRoot )
            {
            if ( _fileStream != null ) return TransferStreamMode.FileStream;
            if ( _tempFileStreamManagedID != Guid.Empty ) return TransferStreamMode.TempFileStream;
            if ( _memoryStream != null ) return TransferStreamMode.Memory;
            return TransferStreamMode.Undefiniert;
            }
         }
      }

   public Int32 ThresholdSwitchToTempFileStreamBytes
      {
      get
         {
         return _thresholdSwitchToTempFileStreamBytes;
         }
      set
         {
         _thresholdSwitchToTempFileStreamBytes = value;
         }
      }

   /// <summary>
   /// Any access through this property on a stream with no backing yet creates the memory buffer;
   /// this includes CanRead, Position and Seek.
   /// </summary>
   public Stream BaseStream
      {
      get
         {
         if ( _closed ) throw new ObjectDisposedException( "BaseStream" );
         if ( _fileStream != null ) return _fileStream;
         if ( _tempFileStreamManagedID != Guid.Empty ) return TempFileStream.GetManagedInstance( _tempFileStreamManagedID );
         if ( _memoryStream == null ) _memoryStream = new PooledMemoryStream();
         return _memoryStream;
         }
      }

   public Boolean StayInMemory
      {
      get { return _stayInMemory; }
      set { _stayInMemory = value; }
      }

   public DateTime Created
      {
      get { return _created; }
      }

   public DateTime LastWrite
      {
      get { return _lastWrite; }
      }

   // public methods

   public IDisposable LifeTimeManagementSection()
      {
      // Each open section keeps LifeTimeManagementAlive true even after CloseLifeTimeManagement,
      // because the alive flag and the counter are combined with OR.
      return PushPopSectionWithCallback.Section(
          () => Interlocked.Increment( ref _aliveCounter ),
          () => Interlocked.Decrement( ref _aliveCounter ) );
      }

   /// <summary>
   /// A non-null message makes Write, SetLength and ClearContent throw IOException with that text,
   /// and makes CanWrite false; null lifts the protection.
   /// </summary>
   public void SetWriteProtected( String yMessage )
      {
      _dontWriteMessage = yMessage;
      }

   /// <summary>
   /// Does nothing when StayInMemory is set or a file backing already exists. Otherwise any
   /// buffered bytes are copied into a new temp file. Example: 100 bytes in memory at position 40
   /// become a 100-byte temp file positioned at 40.
   /// </summary>
   public void SwitchToFileMode()
      {
      if ( _stayInMemory ) return;
      lock ( _syncRoot )
         {
         if ( _fileStream == null && _tempFileStreamManagedID == Guid.Empty )
            {
            TempFileStream vNewTempFileStream = TempFileStream.CreateManagedInstance();
            if ( _memoryStream != null )
               {
               //copy memory cache
               Int64 vInitialPosition = _memoryStream.Position;
               // Rewinding before the copy and seeking afterwards keep the caller's logical
               // position across the change of backing.
               StreamHelper.Rewind( _memoryStream );
               StreamHelper.WriteStreamToStream( _memoryStream, vNewTempFileStream );
               vNewTempFileStream.Seek( vInitialPosition, SeekOrigin.Begin );
               _memoryStream.Close();
               try
                  {
                  _memoryStream.Dispose();
                  }
               catch ( Exception ex )
                  {
                  Debug.WriteLine( ex.Message );
                  }
               _memoryStream = null;
               }
            // The id is stored only after the copy, and still inside the lock, so no caller sees
            // the temp backing before it holds the data.
            _tempFileStreamManagedID = vNewTempFileStream.ManagedID;
            }
         }
      }

   /// <summary>
   /// File.OpenRead gives a read-only stream, so after this call CanWrite reports false.
   /// </summary>
   public void SwitchToExistentFileMode( String yFilePath )
      {
      // The existent file is embedded as is = The caller is responsible for the
      //     consistence of the logical stream
      FileStream fs = File.OpenRead( yFilePath );
      SwitchToExistentFileMode( fs );
      }

   /// <summary>
   /// Uses InternClearContent, so the current backing is discarded without the write-protection
   /// check that ClearContent makes. The new file is rewound and owned by this instance from then
   /// on.
   /// </summary>
   public void SwitchToExistentFileMode( FileStream yFileStream )
      {
      // The existent file is embedded as is = The caller is responsible for the
      //     consistence of the logical stream
      lock ( _syncRoot )
         {
         InternClearContent();
         StreamHelper.Rewind( yFileStream );
         _fileStream = yFileStream;
         }
      }

   /// <summary>
   /// On the lease's first initialization this instance registers itself as sponsor, so
   /// ISponsor.Renewal is asked whenever the lease is about to expire.
   /// </summary>
   public override object InitializeLifetimeService()
      {
      ILease lease = base.InitializeLifetimeService() as ILease;
      if ( lease.CurrentState == LeaseState.Initial )
         {
         lease.Register( this );
         _sponsorRegistered = true;
         }
      return lease;
      }

   /// <summary>
   /// Failures while unregistering are only written to debug output, so Dispose always completes.
   /// </summary>
   private void TryUnRegisterSponsor()
      {
      try
         {
         if ( _sponsorRegistered )
            {
            ILease lease = this.GetLifetimeService() as ILease;
            if ( lease != null )
               {
               lease.Unregister( this );
               _sponsorRegistered = false;
               }
            }
         }
      catch ( Exception ex )
         {
         Debug.WriteLine( ex.Message );
         }
      }

   /// <summary>
   /// Only clears the flag; open LifeTimeManagementSection scopes still keep the stream alive until
   /// they end.
   /// </summary>
   public void CloseLifeTimeManagement()
      {
      _alive = false;
      }

   public void StartLifeTimeManagement()
      {
      _alive = true;
      }

   public Boolean LifeTimeManagementAlive
      {
      get { return _alive || _aliveCounter > 0; }
      }

   /// <summary>
   /// yAbsolute means yAdditionalSize is the target total length (as SetLength passes it) rather
   /// than growth (as Write passes it). Example: with a threshold of 84,992 and 84,000 bytes in
   /// memory, a 1,000-byte write projects 85,000 and switches, but SetLength(50,000) projects
   /// 50,000 and stays in memory. File backings never switch back.
   /// </summary>
   public void CheckSwitchToFileMode( Int64 yAdditionalSize, Boolean yAbsolute )
      {
      if ( _stayInMemory ) return;
      lock ( _syncRoot )
         {
         if ( _memoryStream != null || Mode == TransferStreamMode.Undefiniert )
            {
            Int64 vProspectiveLengthBytes = yAdditionalSize;
            if ( _memoryStream != null && !yAbsolute )
               vProspectiveLengthBytes += _memoryStream.Length;
            if ( vProspectiveLengthBytes > _thresholdSwitchToTempFileStreamBytes )
               SwitchToFileMode();
            }
         }
      }

   public Byte[] ToByteArray()
      {
      // For file backings the whole content is read into one array and the position is restored
      // afterwards. Convert.ToInt32 throws OverflowException for content longer than
      // Int32.MaxValue bytes.
      if ( _fileStream != null || _tempFileStreamManagedID != Guid.Empty )
         {
         Stream s = BaseStream;
         Int64 vPosition = s.Position;
         Byte[] buffer = new Byte[Convert.ToInt32( s.Length )];
         s.Position = 0;
         s.Read( buffer, 0, buffer.Length );
         s.Position = vPosition;
         return buffer;
         }

      if ( _memoryStream != null )
         {
         return _memoryStream.ToArray();
         }

      // With no backing at all, the result is empty rather than null.
      return new byte[0];
      }

   public void WriteTo( Stream yStream )
      {
      StreamHelper.WriteStreamToStream( this, yStream );
      }

   /// <summary>
   /// File.Create overwrites an existing file, and the finally block closes it even when the copy
   /// fails.
   /// </summary>
   public void WriteTo( String yFilePath )
      {
      FileStream fs = File.Create( yFilePath );

      try
         {
         WriteTo( fs );
         }
      finally
         {
         fs.Close();
         }
      }

   public void ReadFrom( Stream yStream )
      {
      InternReadFromDirect( yStream );
      }

   /// <summary>
   /// When no timeout is given, the known-length copy waits up to one minute.
   /// </summary>
   public void ReadFromNetWithKnownLength( Stream yStream, Int64 yKnownLength, TimeSpan? yTimeout = null )
      {
      InternReadFromDirect( yStream, yKnownLength, yTimeout );
      }

   /// <summary>
   /// Replaces the content with the content of the given stream.
   /// </summary>
   /// <param name="yStream"></param>
   /// <param name="yKnownLength"></param>
   private void InternReadFromDirect( Stream yStream, Int64 yKnownLength = 0, TimeSpan? yTimeOut = null )
      {
      // This stream is rewound and truncated first, so the source replaces the content instead of
      // being appended. SetLength(0) also applies the write-protection check. A known length of
      // zero or less selects the unbounded copy.
      StreamHelper.Rewind( this );
      SetLength( 0 );
      StreamHelper.Rewind( yStream );
      if ( yKnownLength > 0 )
         {
         StreamHelper.WriteStreamToStreamWithKnownLength( yStream, this, yKnownLength, yTimeOut.HasValue ? yTimeOut.Value : TimeSpan.FromMinutes( 1 ) );
         }
      else
         {
         StreamHelper.WriteStreamToStream( yStream, this );
         }
      }

   /// <summary>
   /// When IsAppDomainNative returns false, this stream is cleared and the source writes itself in
   /// through its own WriteTo; otherwise the content is pulled through InternReadFromDirect, which
   /// also rewinds the source.
   /// </summary>
   public void ReadFrom( TransferStream yStream )
      {
      if ( !yStream.IsAppDomainNative() )
         {
         ClearContent();
         Rewind();
         yStream.WriteTo( this );
         }
      else
         {
         InternReadFromDirect( yStream );
         }
      }

   public void ReadFrom( String yFilePath )
      {
      FileStream fs = File.OpenRead( yFilePath );

      try
         {
         ReadFrom( fs );
         }
      finally
         {
         fs.Close();
         }
      }

   public void ClearContent()
      {
      CheckWriteProtection();
      InternClearContent();
      }

   /// <summary>
   /// Without an external file, the content is first truncated through Seek and SetLength. That
   /// SetLength still checks write protection, and it creates a memory buffer if none existed,
   /// which the next block then disposes. Afterwards every backing is released and Mode is
   /// Undefiniert.
   /// </summary>
   private void InternClearContent()
      {
      lock ( _syncRoot )
         {
         if ( _fileStream == null )
            {
            Seek( 0, SeekOrigin.Begin );
            SetLength( 0 );
            }

         if ( _memoryStream != null )
            {
            _memoryStream.Close();
            try
               {
               _memoryStream.Dispose();
               }
            catch ( Exception x )
               {
               Debug.Write( x.ToString() );
               }
            _memoryStream = null;
            }
         if ( _tempFileStreamManagedID != Guid.Empty )
            {
            TempFileStream.CloseManagedInstance( _tempFileStreamManagedID );
            _tempFileStreamManagedID = Guid.Empty;
            }
         if ( _fileStream != null )
            {
            _fileStream.Close();
            try
               {
               _fileStream.Dispose();
               }
            catch ( Exception x )
               {
               Debug.Write( x.ToString() );
               }
            _fileStream = null;
            }
         }
      }

   /// <summary>
   /// Length returns 0 without touching BaseStream, so rewinding an empty or untouched stream
   /// creates no memory buffer.
   /// </summary>
   public void Rewind()
      {
      if ( Length > 0 ) StreamHelper.Rewind( this );
      }

   public StreamWrapper CreateNonClosingWrapper()
      {
      return new StreamWrapper( this, false );
      }

   public void ResetLastWrite()
      {
      // MinValue is the same marker a never-written stream starts with.
      _lastWrite = DateTime.MinValue;
      }

   // private methods
   private void CheckWriteProtection()
      {
      if ( _dontWriteMessage != null )
         throw new IOException( _dontWriteMessage );
      }

   /// <summary>
   /// Five minutes per renewal while alive; TimeSpan.Zero lets the lease expire.
   /// </summary>
   TimeSpan ISponsor.Renewal( ILease lease )
      {
      return LifeTimeManagementAlive ? TimeSpan.FromMinutes( 5 ) : TimeSpan.Zero;
      }

   /// <summary>
   /// Skipped entirely while usage sections are open, including when called from the finalizer
   /// through Close. The backing is closed through BaseStream before _closed is set, because
   /// BaseStream throws once _closed is true. A second call finds _closed set and the references
   /// already cleared.
   /// </summary>
   protected override void Dispose( bool disposing )
      {
      if ( _dontCloseCount <= 0 )
         {
         base.Dispose( disposing );
         if ( LifeTimeManagementAlive ) CloseLifeTimeManagement();
         if ( _memoryStream != null || _tempFileStreamManagedID != Guid.Empty || _fileStream != null )
            {
            if ( !_closed )
               {
               if ( this.BaseStream != null )
                  {
                  this.BaseStream.Close();
                  }
               }
            _memoryStream = null;
            _tempFileStreamManagedID = Guid.Empty;
            _fileStream = null;
            }
         _closed = true;
         lock ( _htexMagicReferencedTransferStreams.SyncRoot )
            _htexMagicReferencedTransferStreams.Remove( _magicRefID );
         TryUnRegisterSponsor();
         }
      }

   // public stream implementation
   public override Boolean CanRead
      {
      get
         {
         lock ( _syncRoot )
            return BaseStream.CanRead;
         }
      }

   public override Boolean CanSeek
      {
      get
         {
         lock ( _syncRoot )
            return BaseStream.CanSeek;
         }
      }

   public override Boolean CanWrite
      {
      get
         {
         // Write protection is reported here as well as enforced in Write and SetLength.
         lock ( _syncRoot )
            return BaseStream.CanWrite && _dontWriteMessage == null;
         }
      }

   public override void Flush()
      {
      lock ( _syncRoot )
         {
         // After Dispose, Flush does nothing instead of throwing.
         if ( !_closed )
            BaseStream.Flush();
         }
      }

   public override Int64 Length
      {
      get
         {
         lock ( _syncRoot )
            {
            if ( _closed ) throw new ObjectDisposedException( "BaseStream" );
            // Reports 0 for a stream with no backing without creating the memory buffer that
            // BaseStream would allocate.
            if ( _memoryStream == null && _tempFileStreamManagedID == Guid.Empty && _fileStream == null ) return 0;
            return this.BaseStream.Length;
            }
         }
      }

   public override Int64 Position
      {
      get
         {
         lock ( _syncRoot )
            return BaseStream.Position;
         }
      set
         {
         lock ( _syncRoot )
            BaseStream.Position = value;
         }
      }

   public override Int32 Read( [In, Out] Byte[] buffer, Int32 offset, Int32 count )
      {
      lock ( _syncRoot )
         return BaseStream.Read( buffer, offset, count );
      }

   public override Int64 Seek( Int64 offset, SeekOrigin origin )
      {
      lock ( _syncRoot )
         return BaseStream.Seek( offset, origin );
      }

   /// <summary>
   /// The switch check runs before resizing, so the memory buffer is never grown past the
   /// threshold; the new length is passed as an absolute size.
   /// </summary>
   public override void SetLength( Int64 value )
      {
      lock ( _syncRoot )
         {
         CheckWriteProtection();
         CheckSwitchToFileMode( value, true );
         BaseStream.SetLength( value );
         _lastWrite = DateTime.Now;
         }
      }

   /// <summary>
   /// count is treated as growth on top of the current memory length, whatever the position, so an
   /// overwrite in the middle can still trigger the switch to a temp file.
   /// </summary>
   public override void Write( Byte[] buffer, Int32 offset, Int32 count )
      {
      lock ( _syncRoot )
         {
         CheckWriteProtection();
         CheckSwitchToFileMode( count, false );
         BaseStream.Write( buffer, offset, count );
         _lastWrite = DateTime.Now;
         }
      }

   /// <summary>
   /// Stream.Close calls Dispose(true). While a usage section is open the request is dropped, and
   /// it is not repeated when the section ends.
   /// </summary>
   public override void Close()
      {
      if ( _dontCloseCount <= 0 )
         base.Close();
      }

   /// <summary>
   /// The count is raised at once; the callback handed to the section lowers it again. While the
   /// count is above zero, Close and Dispose do nothing.
   /// </summary>
   public IDisposable GetUsageSection()
      {
      Interlocked.Increment( ref _dontCloseCount );
      return new PushPopSectionWithCallback(
          (BoolTellerDelegate)( ( bool yInDispose ) => Interlocked.Decrement( ref _dontCloseCount ) ) );
      }
   }
