/*
 * Carries a TransferStream through .NET serialization and remoting. GetObjectData flushes the
 * stream, keeps it alive and writes it as a marshaled ObjRef. The deserializing constructor
 * unmarshals that proxy, copies its content into a fresh local TransferStream at the same
 * position, and then stops lifetime management on the remote side. An entry that already holds a
 * TransferStream is adopted as is. A null flag leaves the holder empty, and the property getter
 * creates a new stream on demand.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Serialization;

namespace CALNETEC.Common;

[Serializable]
public sealed class TransferStreamHolder : ISerializable, IDisposable
   {
   /// <summary>
   /// Default constructor
   /// </summary>
   public TransferStreamHolder()
      {
      }

   /// <summary>
   /// Finalizer
   /// </summary>
   ~TransferStreamHolder()
      {
      // Dispose only ends lifetime management and drops the reference; it does not close the
      // stream.
      this.Dispose();
      }

   /// <summary>
   /// Serialization constructor
   /// </summary>
   /// <param name="info"></param>
   /// <param name="context"></param>
   private TransferStreamHolder( SerializationInfo info, StreamingContext context )
      {
      // When no stream entry is found, the field stays null.
      Boolean vHasNullWert = true;
      ObjRef vMbrStreamObjRef = null;
      TransferStream vNonAppDomainNativeTransferStream = null;

      SerializationInfoEnumerator vEnumerator = info.GetEnumerator();
      while ( vEnumerator.MoveNext() )
         {
         SerializationEntry vEntry = vEnumerator.Current;
         switch ( vEntry.Name )
            {
            case "_transferStreamIsNull":
               {
               vHasNullWert = (Boolean)vEntry.Value;
               break;
               }
            case "_mbrStreamObjRef":
               {
               if ( vEntry.Value is ObjRef )
                  vMbrStreamObjRef = (ObjRef)vEntry.Value;
               else if ( vEntry.Value is TransferStream )
                  vNonAppDomainNativeTransferStream = (TransferStream)vEntry.Value;
               break;
               }
            }
         }

      // An ObjRef takes precedence over a directly deserialized TransferStream.
      if ( vMbrStreamObjRef != null )
         {
         TransferStream vTransferStream = RemotingServices.Unmarshal( vMbrStreamObjRef ) as TransferStream;
         // WriteTo moves the remote position, so the saved value is restored on the remote stream
         // and also applied to the local copy.
         Int64 vPosition = vTransferStream.Position;
         this._transferStream = TransferStream.CreateInstance();
         vTransferStream.WriteTo( this._transferStream );
         vTransferStream.Position = vPosition;
         this._transferStream.Position = vPosition;
         // Handover: the remote stream stops asking for lease renewals so it can expire, and the
         // local copy is marked alive.
         vTransferStream.CloseLifeTimeManagement();
         this._transferStream.StartLifeTimeManagement();
         return;
         }

      if ( vNonAppDomainNativeTransferStream != null )
         {
         this._transferStream = vNonAppDomainNativeTransferStream;
         return;
         }
      if ( vHasNullWert )
         this._transferStream = null;
      }

   /// <summary>
   /// Serialization method
   /// </summary>
   /// <param name="info"></param>
   /// <param name="context"></param>
   void ISerializable.GetObjectData( SerializationInfo info, StreamingContext context )
      {
      if ( this._transferStream == null )
         {
         info.AddValue( "_transferStreamIsNull", true );
         return;
         }
      this._transferStream.Flush();
      info.AddValue( "_transferStreamIsNull", false );
      // Marked alive so the marshaled object's lease keeps renewing until the receiver calls
      // CloseLifeTimeManagement on it.
      this._transferStream.StartLifeTimeManagement();
      ObjRef vMbrStreamObjRef = RemotingServices.Marshal( this._transferStream );
      info.AddValue( "_mbrStreamObjRef", vMbrStreamObjRef );
      }

   /// <summary>
   /// Transfer stream with lazy initialization
   /// </summary>
   public TransferStream TransferStream
      {
      get
         {
         // Never returns null; a closed stream is replaced by a new empty one, not reopened.
         if ( this._transferStream == null || this._transferStream.IsClosed )
            this._transferStream = TransferStream.CreateInstance();
         return this._transferStream;
         }
      set
         {
         this._transferStream = value;
         }
      }

   /// <summary>
   /// Hat einen nicht null TransferStream mit Größe ungleich null
   /// </summary>
   public Boolean HasTransferStream
      {
      get
         {
         if ( this._transferStream == null || this._transferStream.IsClosed )
            return false;
         // A closed stream counts as no stream, since Length would throw ObjectDisposedException.
         return this._transferStream.Length != 0;
         }
      }

   /// <summary>
   /// Not serialized automatically because GetObjectData writes the stream by hand as an ObjRef.
   /// </summary>
   [NonSerialized]
   private TransferStream _transferStream;

   /// <summary>
   /// Frees the reference to the stream and cancels lifetime management on 
   /// underlying TransferStream
   /// </summary>
   public void Dispose()
      {
      if ( this._transferStream != null )
         this._transferStream.CloseLifeTimeManagement();
      this._transferStream = null;
      }

   }
