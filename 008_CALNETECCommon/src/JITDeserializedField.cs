/*
 * Wraps a reference value so that, when the wrapper is serialized, the value travels as an already
 * encoded byte block, and it is turned back into an object only when Wert is first read.
 * GetObjectData calls SerializeContent, which encodes the current value with DefaultFormatter or
 * sets the null flag. The deserialization constructor only collects that byte block and the flag,
 * leaving the field undecoded. The first Wert getter runs DeserializeContent, which decodes once,
 * drops the byte block and notifies the parent.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common
{
    [Serializable]
    public class JITDeserializedField<T> : ISerializable
        where T : class
    {
        /// <summary>
        /// Static per closed type T, so every JITDeserializedField of the same T shares one
        /// formatter. Encoding and decoding both use it, so a replacement must be able to read what
        /// the previous formatter wrote.
        /// </summary>
        private static IFormatter _defaultFormatter = new BinaryFormatter ();

        public static IFormatter DefaultFormatter
        {
            get 
            {
                // Assigning null restores the default, because the next get creates a new
                // BinaryFormatter.
                if ( _defaultFormatter == null )
                {
                    _defaultFormatter = new BinaryFormatter ();
                }

                return _defaultFormatter;
            }
            set
            {
                _defaultFormatter = value;
            }
        }

        /// <summary>
        /// Not serialized: only the deserialization constructor sets it to false, and it stays
        /// false until the first read of Wert.
        /// </summary>
        [NonSerialized]
        Boolean _isJitDeserialized;

        /// <summary>
        /// The encoded value and the null flag are the only two entries written by GetObjectData
        /// and read back by the deserialization constructor.
        /// </summary>
        Byte [] _notDeserializedContent = null;
        Boolean _fieldIsNull = false;

        [NonSerialized]
        T _wert;

        public JITDeserializedField ( IJITDeserializedFieldParent<T> yParent, T yWert )
            : this ( yWert )
        {
            _parent = yParent;
        }

        public JITDeserializedField ( T yWert )
        {
            _wert = yWert;
            // A value passed in directly counts as already decoded, so the next serialization
            // encodes it fresh.
            _isJitDeserialized = true;
        }

        public Boolean IsDeserialized
        {
            get
            {
                return _isJitDeserialized;
            }
        }

        /// <summary>
        /// Only the first constructor sets the parent, so an instance created by deserialization
        /// has no parent and skips the notification in DeserializeContent.
        /// </summary>
        IJITDeserializedFieldParent<T> _parent;

        public T Wert
        {
            get
            {
                DeserializeContent ();

                return _wert;
            }
            set
            {
                _wert = value;
                // After a set, the old encoded bytes are no longer used: the flag is true, so
                // SerializeContent replaces them with the new value.
                _isJitDeserialized = true;
            }
        }

        private void DeserializeContent ()
        {
            // Runs at most once per instance, because the flag is set at the end.
            if ( _isJitDeserialized == false )
            {
                if ( _fieldIsNull == true )
                {
                    _wert = null;
                }
                else if ( _notDeserializedContent != null )
                {
                    try
                    {
                        using ( PooledMemoryStream ms = new PooledMemoryStream () )
                        {
                            ms.Write ( _notDeserializedContent, 0, _notDeserializedContent.Length );
                            ms.Position = 0;

                            _wert = ( T ) DefaultFormatter.Deserialize ( ms );

                            // The bytes are dropped only after a successful decode. If decoding
                            // throws, the flag stays false, so the next read tries again.
                            _notDeserializedContent = null;
                        }
                    }
                    catch ( Exception ex )
                    {
                        DebugLogE.WriteLine ( "Fehler beim JIT-Deserialisieren des Feldes:\r\n{0}",
                            new ExceptionInfo ( ex ) );

                        throw;
                    }
                }

                // Also reached when neither the null flag nor any content is present, which leaves
                // _wert at its default of null.
                _isJitDeserialized = true;

                if ( _parent != null ) _parent.HandleDeserialized ( this );
            }
        }

        private void SerializeContent ()
        {
            // If the value was never read, the stored bytes and flag are written back unchanged.
            // This avoids decoding and re-encoding values that were never touched.
            if ( _isJitDeserialized == true )
            {
                if ( _wert == null )
                {
                    _fieldIsNull = true;
                    _notDeserializedContent = null;

                    return;
                }

                _fieldIsNull = false;

                try
                {
                    using ( PooledMemoryStream ms = new PooledMemoryStream () )
                    {
                        DefaultFormatter.Serialize ( ms, _wert );
                        ms.Flush ();

                        _notDeserializedContent = ms.ToArray ();
                    }
                }
                catch ( Exception ex )
                {
                    DebugLogE.WriteLine ( "Fehler beim JIT-Deserialisieren des Feldes:\r\n{0}",
                        new ExceptionInfo ( ex ) );

                    throw;
                }
            }
        }
		#region ISerializable-Mitglieder

        private JITDeserializedField(SerializationInfo info, StreamingContext context)
		{
            // Entries are matched by name and any other names are ignored. A missing entry leaves
            // false or null, which DeserializeContent treats as "nothing to decode".
            _isJitDeserialized = false;

            _fieldIsNull = false;
            _notDeserializedContent = null;

            // Allgemeine Deserialisierung:
            SerializationInfoEnumerator seis = info.GetEnumerator ();

            while ( seis.MoveNext () )
            {
                SerializationEntry se = seis.Current;

                if ( se.Name == "_fieldIsNull" )
                {
                    _fieldIsNull = ( Boolean ) se.Value;
                }
                else if ( se.Name == "_notDeserializedContent" )
                {
                    _notDeserializedContent = ( Byte [] ) se.Value;
                }
            }
		}

		#region ISerializable-Member

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
            SerializeContent ();

            info.AddValue ( "_notDeserializedContent", _notDeserializedContent );
            info.AddValue ( "_fieldIsNull", _fieldIsNull );
		}
		#endregion

		#endregion
    }
}
