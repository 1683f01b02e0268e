/*
 * Holds a node's content value together with a content-type code and converts values of the
 * supported types to and from byte arrays. GetContentType picks a code from the runtime type.
 * SetContentToBytes and GetContentFromBytes switch on that code: numbers, Guids and strings become
 * UTF-16 text, booleans one byte, byte arrays pass through, and other values go through
 * BinaryFormatter. Failures inside a conversion are recorded in a sub-listener of the passed
 * ExceptionListener and give a null result. During binary deserialization, DeserializationBinder
 * resolves types by loading assemblies from the executing assembly's folder.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;

using CALNETEC.Common;

using CALNETEC.Common.Exceptions;
namespace CALNETEC.Infos.Store.Remoting
{
	[Serializable]
	public class InfoNodeContent : IXmlNodeSaveable
	{
		/// <summary>
		/// Maps the assembly name and type name read from a serialized stream to a type loaded from
		/// a file beside the executing assembly.
		/// </summary>
		public sealed class DeserializationBinder : SerializationBinder
		{
			#region ISerializationBinder Members


			public override Type BindToType(string assemblyName, string typeName)
			{
				string lAssemblyPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
				Type typeToDeserialize = null;
				try {
					/// Get the AssemblyName (without extension)
					/// Get the actual path of executed assembly (can be the VisualStudio debugging directory, neither the executable path
					string lAssemblyDirectoryOfExecuting = System.IO.Path.GetDirectoryName(lAssemblyPath);
					string lAssemblyName = assemblyName.Trim();
					// Only the simple name before the first comma is kept. Example: "Foo.Bar,
					// Culture=neutral" gives "Foo.Bar", and GetFileName then drops any directory
					// part.
					int lLengthOfAssemblyName = assemblyName.IndexOf(",");
					if (lLengthOfAssemblyName >= 0) {
						lAssemblyName = assemblyName.Substring(0, lLengthOfAssemblyName);
					}
					lAssemblyName = System.IO.Path.GetFileName(lAssemblyName.Trim());
					// Tries Name.dll, then Name.exe. If neither file exists the .dll path is used
					// again, LoadFrom fails, and the catch below leaves the result null.
					string lAssemblyPathToLoad = System.IO.Path.Combine(lAssemblyDirectoryOfExecuting, lAssemblyName + ".dll");
					if (!System.IO.File.Exists(lAssemblyPathToLoad)) {
						lAssemblyPathToLoad = System.IO.Path.Combine(lAssemblyDirectoryOfExecuting, lAssemblyName + ".exe");
						if (!System.IO.File.Exists(lAssemblyPathToLoad)) {
							lAssemblyPathToLoad = System.IO.Path.Combine(lAssemblyDirectoryOfExecuting, lAssemblyName + ".dll");
						}
					}
					// The type lookup throws on a missing type and ignores case. Any failure in
					// this try block, including a failed load, is swallowed and null is returned.
					typeToDeserialize = System.Reflection.Assembly.LoadFrom(lAssemblyPathToLoad).GetType(typeName, true, true);
				} catch {
				}

				return typeToDeserialize;
			}
			#endregion //ISerializationBinder Members
		}

		#region "Constructor"

		/// <summary>
		/// A CultureInfo with an empty name is the invariant culture, so numbers are written and
		/// parsed with '.' as the decimal separator on every machine. Both conversion directions
		/// must use this same provider.
		/// </summary>
		static IFormatProvider _stringToNumberConverter = new System.Globalization.CultureInfo("");

		private object _content = null;
		private InfoNodeContentType _type = null;

		/// <summary>
		/// These counts are only metadata. They are set through the four-argument constructor or
		/// the properties and round-tripped as XML attributes; the byte conversions here do not
		/// read them.
		/// </summary>
		int _bytes = 0;
		int _chunks = 0;

		/// <summary>
		/// The first matching check wins, so bool, Guid, string and the other named types get their
		/// own codes before the ISerializable test. Null gives NoContent, and anything unmatched
		/// gives UndefinedContent, which SetContentToBytes turns into a null array.
		/// </summary>
		public static InfoNodeContentType GetContentType(object yObject)
		{
			if (yObject == null) {
				return InfoNodeContentTypes.NoContent;
			} else if (yObject is bool) {
				return InfoNodeContentTypes.BoolContent;
			} else if (yObject is byte[]) {
				return InfoNodeContentTypes.ByteArrayContent;
			} else if (yObject is decimal) {
				return InfoNodeContentTypes.DecimalContent;
			} else if (yObject is double) {
				return InfoNodeContentTypes.DoubleContent;
			} else if (yObject is Guid) {
				return InfoNodeContentTypes.GuidContent;
			} else if (yObject is int) {
				return InfoNodeContentTypes.Int32Content;
			} else if (yObject is InfoSettingsCollection) {
				return InfoNodeContentTypes.SettingsCollection;
			} else if (yObject is string) {
				return InfoNodeContentTypes.StringContent;
			} else if (yObject is System.Runtime.Serialization.ISerializable) {
				return InfoNodeContentTypes.ISerializableObject;
			} else {
				return InfoNodeContentTypes.UndefinedContent;
			}
		}

		public static byte[] SetContentToBytes(object yObject, ExceptionListener yListener)
		{
			return SetContentToBytes(yObject, InfoNodeContent.GetContentType(yObject), yListener);
		}

		/// <summary>
		/// Each branch needs both the code and the runtime type to agree. A pair that matches no
		/// branch, such as BoolContent with a string, is neither Undefined nor NoContent, so it
		/// falls into the final BinaryFormatter branch.
		/// </summary>
		public static byte[] SetContentToBytes(object yObject, InfoNodeContentType yType, ExceptionListener yListener)
		{
			ExceptionListener lListener = yListener.NewSubListener("GetContentFromBytes");
			byte[] retWert = null;
			if (yType == InfoNodeContentTypes.BoolContent && yObject is bool) {
				// True becomes the single byte 1 and false the single byte 0; GetContentFromBytes
				// reads back only a one-byte array.
				retWert = new byte[1];
				if ((bool)yObject == true) {
					retWert[0] = 1;
				} else {
					retWert[0] = 0;
				}
			} else if (yType == InfoNodeContentTypes.ByteArrayContent && yObject is byte[]) {
				// The caller's array is returned as the same reference, not a copy.
				retWert = (byte[])yObject;
			} else if (yType == InfoNodeContentTypes.DecimalContent && yObject is decimal) {
				// Numbers are stored as invariant text. Example: decimal 1.5 becomes "1.5", six
				// UTF-16 bytes; the result is kept only if the string step recorded no exception.
				byte[] helpByte = InfoNodeContent.SetContentToBytes(((decimal)yObject).ToString(_stringToNumberConverter), InfoNodeContentTypes.StringContent, lListener);
				if (!lListener.HasCatchedExceptions) {
					retWert = helpByte;
				}
			} else if (yType == InfoNodeContentTypes.DoubleContent && yObject is double) {
				byte[] helpByte = InfoNodeContent.SetContentToBytes(((double)yObject).ToString(_stringToNumberConverter), InfoNodeContentTypes.StringContent, lListener);
				if (!lListener.HasCatchedExceptions) {
					retWert = helpByte;
				}
			} else if (yType == InfoNodeContentTypes.Int32Content && yObject is int) {
				// Example: 42 becomes "42" and then four bytes, two per character.
				byte[] helpByte = InfoNodeContent.SetContentToBytes(((int)yObject).ToString(_stringToNumberConverter), InfoNodeContentTypes.StringContent, lListener);
				if (!lListener.HasCatchedExceptions) {
					retWert = helpByte;
				}
			} else if (yType == InfoNodeContentTypes.NoContent) {
				// nix
			} else if (yType == InfoNodeContentTypes.SettingsCollection && yObject is InfoSettingsCollection) {
				// Settings collections reuse the generic path by recursing with
				// ISerializableObject, which reaches the BinaryFormatter branch.
				retWert = InfoNodeContent.SetContentToBytes(yObject, InfoNodeContentTypes.ISerializableObject, lListener);
			} else if (yType == InfoNodeContentTypes.StringContent && yObject is string) {
				try {
					// Encoding.Unicode is UTF-16 little-endian, and GetBytes adds no byte-order
					// mark.
					retWert = System.Text.Encoding.Unicode.GetBytes((string)yObject);
				} catch (Exception ex) {
					retWert = null;
					lListener.AddExceptionInfo(new ExceptionInfo(ex));
				}
			} else if (yType == InfoNodeContentTypes.GuidContent && yObject is Guid) {
				// Guids use their default 36-character hyphenated text, so the result is 72 bytes.
				byte[] helpByte = InfoNodeContent.SetContentToBytes(((Guid)yObject).ToString(), InfoNodeContentTypes.StringContent, lListener);
				if (!lListener.HasCatchedExceptions) {
					retWert = helpByte;
				}
			} else if (yType == InfoNodeContentTypes.UndefinedContent) {
				// nix
			} else {
				// This branch handles ISerializableObject and every mismatched pair. The graph is
				// serialized with simple assembly names, which carry no version, and the stream is
				// copied into an array of exactly its length. A serialization failure gives null
				// plus an exception entry.
				MemoryStream lMemoryStream = new MemoryStream();
				try {
                    BinaryFormatter lblob = new BinaryFormatter() { AssemblyFormat = FormatterAssemblyStyle.Simple };
                    lblob.Serialize(lMemoryStream, yObject);
					lMemoryStream.Seek(0, System.IO.SeekOrigin.Begin);
					if (lMemoryStream.Length > 0) {
						retWert = new byte[System.Convert.ToInt32(lMemoryStream.Length)];
						lMemoryStream.Read(retWert, 0, System.Convert.ToInt32(lMemoryStream.Length));
					}
				} catch (Exception ex) {
					retWert = null;
					lListener.AddExceptionInfo(new ExceptionInfo(ex));
				}
				lMemoryStream.Close();
			}
			return retWert;
		}

		/// <summary>
		/// Reverses SetContentToBytes and is driven only by the passed code; the bytes are not
		/// checked for their real type.
		/// </summary>
		public static object GetContentFromBytes(byte[] yBytes, InfoNodeContentType yType, ExceptionListener yListener)
		{
			ExceptionListener lListener = yListener.NewSubListener("GetContentFromBytes");
			object retWert = null;
			if (yType == InfoNodeContentTypes.BoolContent) {
				// Only a one-byte array holding 0 or 1 is accepted. Any other length or value
				// returns null and records no exception.
				if (yBytes.Length == 1) {
					if (yBytes[0] == 1) {
						retWert = true;
					}
					if (yBytes[0] == 0) {
						retWert = false;
					}
				}
			} else if (yType == InfoNodeContentTypes.ByteArrayContent) {
				// The input array is returned as the same instance.
				retWert = yBytes;
			} else if (yType == InfoNodeContentTypes.DecimalContent) {
				string lhelpString = (string)InfoNodeContent.GetContentFromBytes(yBytes, InfoNodeContentTypes.StringContent, lListener);
				if (lhelpString != null) {
					try {
						// Parsing uses the same invariant provider as writing, so "1.5" reads back
						// as 1.5 whatever the machine culture is.
						retWert = decimal.Parse(lhelpString, _stringToNumberConverter);
					} catch (Exception ex) {
						lListener.AddExceptionInfo(new ExceptionInfo(ex));
					}
				}
			} else if (yType == InfoNodeContentTypes.DoubleContent) {
				string lhelpString = (string)InfoNodeContent.GetContentFromBytes(yBytes, InfoNodeContentTypes.StringContent, lListener);
				if (lhelpString != null && !lListener.HasCatchedExceptions) {
					try {
						retWert = double.Parse(lhelpString, _stringToNumberConverter);
					} catch (Exception ex) {
						lListener.AddExceptionInfo(new ExceptionInfo(ex));
					}
				}
			} else if (yType == InfoNodeContentTypes.Int32Content) {
				string lhelpString = (string)InfoNodeContent.GetContentFromBytes(yBytes, InfoNodeContentTypes.StringContent, lListener);
				if (lhelpString != null) {
					try {
						retWert = int.Parse(lhelpString, _stringToNumberConverter);
					} catch (Exception ex) {
						lListener.AddExceptionInfo(new ExceptionInfo(ex));
					}
				}
			} else if (yType == InfoNodeContentTypes.NoContent) {
				// nix
			} else if (yType == InfoNodeContentTypes.SettingsCollection) {
				// The cast sits outside any try block, so a binary graph of another type raises
				// InvalidCastException to the caller instead of being recorded.
				retWert = (InfoSettingsCollection)InfoNodeContent.GetContentFromBytes(yBytes, InfoNodeContentTypes.ISerializableObject, lListener);
			} else if (yType == InfoNodeContentTypes.StringContent) {
				try {
					// A null input makes GetString throw; the exception is caught and recorded,
					// and null is returned.
					retWert = System.Text.Encoding.Unicode.GetString(yBytes);
				} catch (Exception ex) {
					retWert = null;
					lListener.AddExceptionInfo(new ExceptionInfo(ex));
				}
			} else if (yType == InfoNodeContentTypes.GuidContent) {
				string lhelpString = (string)InfoNodeContent.GetContentFromBytes(yBytes, InfoNodeContentTypes.StringContent, lListener);
				if (lhelpString != null) {
					try {
						// The Guid constructor accepts the text that Guid.ToString produced on the
						// writing side; malformed text is recorded as an exception.
						retWert = new Guid(lhelpString);
					} catch (Exception ex) {
						lListener.AddExceptionInfo(new ExceptionInfo(ex));
					}
				}
			} else if (yType == InfoNodeContentTypes.UndefinedContent) {
				// nix
			} else {
				MemoryStream lMemoryStream = new MemoryStream();
				lMemoryStream.Write(yBytes, 0, yBytes.Length);
				lMemoryStream.Seek(0, System.IO.SeekOrigin.Begin);
				try {
					// The custom binder sends type resolution to assemblies beside the executing
					// assembly, and the simple assembly format matches the writing side.
					BinaryFormatter lblob = new BinaryFormatter() { Binder = new DeserializationBinder(), AssemblyFormat = FormatterAssemblyStyle.Simple };
                    retWert = lblob.Deserialize(lMemoryStream);
				} catch (Exception ex) {
					retWert = null;
					lListener.AddExceptionInfo(new ExceptionInfo(ex));
				}
				lMemoryStream.Close();
			}
			return retWert;
		}
		#endregion //Constructor

		#region "Public"

		public object Content {
			get { return _content; }
		}

		public InfoNodeContentType Type {
			get { return _type; }
		}

		/// <summary>
		/// Private, so outside code creates content through the public constructors or
		/// CreateFromXmlNode.
		/// </summary>
		private InfoNodeContent()
		{
		}

		/// <summary>
		/// Derives the code from the new value, so Type matches GetContentType of the current
		/// content. Bytes and Chunks keep their earlier values.
		/// </summary>
		public void SetContent(object yWert)
		{
			_content = yWert;
			_type = GetContentType(_content);
		}

		public static InfoNodeContent CreateFromXmlNode(XmlNode yNode)
		{
			InfoNodeContent lContent = new InfoNodeContent();
			lContent.ReadFromXmlNode(yNode);
			return lContent;
		}

        /// <summary>
        /// The given code is stored without being checked against the value; a mismatched pair
        /// later takes the binary branch of SetContentToBytes.
        /// </summary>
        public InfoNodeContent(object yContent, InfoNodeContentType yType)
        {
            _content = yContent;
            _type = yType;
            _bytes = 0;
            _chunks = 0;
        }

        public InfoNodeContent(object yContent)
            : this(yContent, GetContentType(yContent))
        {
        }
        #endregion //Public

        #region ReadWrite

        public InfoNodeContent(object yContent, InfoNodeContentType yType, int yBytesLength, int yChunks)
        {
            this._content = yContent;
            this._type = yType;
            this._bytes = yBytesLength;
            this._chunks = yChunks;
        }

        public int Bytes
        {
            get
            {
                return _bytes;
            }
            set
            {
                _bytes = value;
            }
        }

        public int Chunks
        {
            get
            {
                return _chunks;
            }
            set
            {
                _chunks = value;
            }
        }

        public void ReadFromXmlNode(XmlNode yNode)
        {
            // Both counts are read with 0 passed to the helper as the fallback.
            _bytes = XmlHelper.GetAttributeValue("BytesCount", 0, yNode);
            _chunks = XmlHelper.GetAttributeValue("ChunkCount", 0, yNode);
            // Starts from 9999, the UndefinedContent code, before the Type element's attribute is
            // read.
            _type = new InfoNodeContentType(9999);
            XmlNode lnode = XmlHelper.GetSubNode("Type", yNode);
            _type.ReadFromXmlNode(lnode);
            _content = StringHelpers.DeserializeFromString(yNode.InnerXml);
        }

        public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.SetAttributeValue("BytesCount", _bytes, yNode, yDocument);
            XmlHelper.SetAttributeValue("ChunkCount", _chunks, yNode, yDocument);
            XmlNode lnode = XmlHelper.EnsureSubNode("Type", yNode, yDocument);
            _type.WriteToXmlNode(lnode, yDocument);
            yNode.InnerText = StringHelpers.SerializeToString(_content);
        }

        #endregion ReadWrite
    }
}
