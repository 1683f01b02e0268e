/*
 * Reads dragged or clipboard data through whichever of three interfaces the wrapped object
 * supports: the COM-types IDataObject, COMInterfaces.IOleDataObject, or the Windows Forms
 * IDataObject. The constructor casts the object to each interface. GetFormats, GetDataPresent and
 * GetData hand the request to the Windows Forms object when there is one. Otherwise they build
 * FORMATETC requests, fetch a STGMEDIUM, decode it from an HGLOBAL, IStream, IStorage or GDI
 * bitmap, and release the medium. GetMappedFormats widens a format name to related names, so
 * lookups can fall back to an equivalent format. DragDroppedFiles builds its file list lazily,
 * once per instance, from a file-drop list or from file group descriptors, and then adds entries
 * for recipient formats.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Tools;

using IComDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Deriving from MarshalByRefObject lets callers in another application domain use an instance
	/// by reference rather than receive a copy. The class exposes both the IDataObject surface and
	/// the dropped-file provider surface over one wrapped object.
	/// </summary>
	public class NativeDragDropDataObjectWrapper : MarshalByRefObject, IDataObject, INativeDragDroppedFilesProvider
	{
		/// <summary>
		/// Nachfolgend einige OLE/COM-Objekte, die als DataObject verwendet werden können.
		/// Die OLE/COM-Objekte unterscheiden sich im Funktionsumfang. Für die OLE/COM-
		/// Objekte wird versucht, mehr oder weniger alle Funktionen zu implementieren.
		/// Die IDataObject-Instanzen und vom System bereitgestellten SysteminterneDataObjects
		/// haben nur eingeschränkte Funktionen, so daß keine größeren Klassen als Wrapper
		/// implementiert werden.
		/// </summary>
		private IComDataObject _ctDataObject = null;
		/// <summary>
		/// Set when the wrapped object implements the OLE interface. Only GetData, GetFileNames and
		/// the descriptor and content methods read through it, and in those paths it takes
		/// precedence over the COM-types object.
		/// </summary>
		private COMInterfaces.IOleDataObject _oleDataObject = null;
		/// <summary>
		/// When set, this interface takes precedence in GetFormats, GetDataPresent and GetData,
		/// which then delegate to it completely. GetFileNames also uses it, as its last resort.
		/// </summary>
		private IDataObject _iDataObject = null;

		/// <summary>
		/// Cache for DragDroppedFiles. It is filled on first access and never reset, so later
		/// changes to the data object are not reflected.
		/// </summary>
		private NativeDragDroppedFile[] _droppedFiles = null;
		/// <summary>
		/// Cache for Objects, filled on first access from the COM-types format enumeration and
		/// never refreshed.
		/// </summary>
		private Object[] _formats = null;

		/// <summary>
		/// Prefix marker shared by all instances. ReadByteStreamFromHandle compares the start of an
		/// HGLOBAL buffer with it to decide whether the rest of the buffer is a binary-serialized
		/// object.
		/// </summary>
		private static byte[] _serializedObjectID = new byte[0];

		/// <summary>
		/// Enthält die Namensalternativen für unterschiedliche Formate, und ermöglicht hierdurch
		/// einen besseren Zugriff auf die Formate.
		/// </summary>
		private static String[] GetMappedFormats(String yFormat)
		{
			// A null name returns null rather than an empty array, and every caller checks for
			// null before looping over the result.
			if (yFormat == null) return null;
			//
			if (yFormat == DataFormats.Text || yFormat == DataFormats.UnicodeText || yFormat == DataFormats.StringFormat)
			{
				// Hier müssen die drei Formate in einer bestimmten Reihenfolge so geliefert werden.
				// Sonst kommen die bisher durch eine anderen Wrapper konvertierten Formate durch
				// Falschkonvertierung nicht richtig an.
				return new String[] { DataFormats.StringFormat, DataFormats.UnicodeText, DataFormats.Text };
			}
			else if (yFormat == DataFormats.FileDrop || yFormat == "FileName" || yFormat == "FileNameW")
			{
				// Any of the three file-name formats expands to all three. A request for
				// "FileNameW" can therefore be answered by data stored as FileDrop or "FileName",
				// and the other way round.
				return new String[] { DataFormats.FileDrop, "FileName", "FileNameW" };
			}
			else if (yFormat == DataFormats.Bitmap || yFormat == typeof(Bitmap).FullName)
			{
				// Hier muß auf Kompatibilität der Namen und Formate mit DataFormats.Bitmap
				// geachtet werden, sonst kommen die durch die anderen Wrapper bereits
				// konvertierten Formate nicht hier an.
				return new String[] { typeof(Bitmap).FullName, DataFormats.Bitmap };
			}
			else
			{
				// An unlisted format maps only to itself. The fallback loops in GetDataPresent and
				// GetData skip the requested name, so they try nothing further for such a format.
				return new String[] { yFormat };
			}
		}

		/// <summary>
		/// Each cast gives null when the interface is missing, and an object may implement several
		/// interfaces, so more than one field can be set. When none is set, IsValid is false,
		/// GetFormats returns an empty array and the read methods return null, false or empty
		/// results.
		/// </summary>
		public NativeDragDropDataObjectWrapper(Object yDataObject)
		{
			_ctDataObject = yDataObject as IComDataObject;
			_oleDataObject = yDataObject as COMInterfaces.IOleDataObject;
			_iDataObject = yDataObject as IDataObject;
		}

		#region Implementation

		/// <summary>
		/// Copies the byte size and the creation, modification and access times. The times go
		/// through the COM FILETIME overload, so they come out as UTC.
		/// </summary>
		internal static NativeDragDropDataObjectStats GetFromSTATSTG(System.Runtime.InteropServices.ComTypes.STATSTG yStatstg)
		{
			NativeDragDropDataObjectStats result = new NativeDragDropDataObjectStats();
			//
			result.Size = yStatstg.cbSize;
			result.Created = FILETIMEToDateTime(yStatstg.ctime);
			result.Modified = FILETIMEToDateTime(yStatstg.mtime);
			result.LastAccess = FILETIMEToDateTime(yStatstg.atime);
			//
			return result;
		}

		/// <summary>
		/// dwLowDateTime is a signed int. Casting it to uint stops a negative low half from
		/// sign-extending into the high bits. For example, a low half of -1 adds 4294967295 instead
		/// of subtracting 1. The high half is shifted left by 32 and the two halves are added.
		/// </summary>
		internal static DateTime FILETIMEToDateTime(System.Runtime.InteropServices.ComTypes.FILETIME yFILETIME)
		{
			Int64 high = yFILETIME.dwHighDateTime;
			uint low = unchecked((uint)yFILETIME.dwLowDateTime);
			Int64 filetime = (high << 32) + low;
			//
			try
			{
				// FromFileTimeUtc throws for values outside its range. The catch turns any such
				// value into DateTime.MinValue, so callers see MinValue as "unknown time".
				return DateTime.FromFileTimeUtc(filetime);
			}
			catch
			{
				return DateTime.MinValue;
			}
		}

		/// <summary>
		/// Combines the halves the same way but unsigned. Unlike the COM overload,
		/// DateTime.FromFileTime returns local time. A combined value above Int64.MaxValue makes
		/// Convert.ToInt64 throw OverflowException, which also yields DateTime.MinValue.
		/// </summary>
		internal static DateTime FILETIMEToDateTime(APIsStructs.FILETIME yFILETIME)
		{
			UInt64 high = yFILETIME.nFileTimeHigh;
			uint low = unchecked((uint)yFILETIME.nFileTimeLow);
			UInt64 filetime = (high << 32) + low;
			//
			try
			{
				return DateTime.FromFileTime(Convert.ToInt64(filetime));
			}
			catch
			{
				return DateTime.MinValue;
			}
		}

		#region Derived from IDataObject

		/// <summary>
		/// True, wenn das geöffnete DataObject bekannt ist.
		/// </summary>
		public bool IsValid
		{
			get
			{
				// True as soon as any of the three casts in the constructor succeeded.
				return ((_oleDataObject != null || _iDataObject != null || _ctDataObject != null));
			}
		}

		/// <summary>
		/// Die DroppedFiles, die imZusammenhang mit diesem Droppedfiles genutzt werden.
		/// </summary>
		public NativeDragDroppedFile[] DragDroppedFiles
		{
			get
			{
				// LoadDroppedFiles always returns an array, possibly empty. After the first call
				// the field is therefore non-null and the load never repeats.
				if (_droppedFiles == null)
				{
					_droppedFiles = LoadDroppedFiles();
				}
				//
				return _droppedFiles;
			}
		}

		/// <summary>
		/// eien Liste der Objekte, die zurzeit vom DataObject angeboten werden
		/// </summary>
		public Object[] Objects
		{
			get
			{
				if (_formats == null)
				{
					// Holds boxed COM-types FORMATETC structures, not format names. They come only
					// from the COM-types object, so the array is empty when the wrapped object
					// lacks that interface.
					ArrayList alFormats = new ArrayList();
					//
					alFormats.AddRange(EnumerateDataFormatsFromCT());
					//
					_formats = alFormats.ToArray();
				}
				//
				return _formats;
			}
		}

		/// <summary>
		/// The parameterless overload turns on auto conversion, so alternative names from
		/// GetMappedFormats are included.
		/// </summary>
		public String[] GetFormats()
		{
			return GetFormats(true);
		}

		public String[] GetFormats(bool yAutoConvert)
		{
			return GetFormatsInner(yAutoConvert);
		}

		/// <summary>
		/// Reads format ids from the OLE enumerator and turns each id into its registered clipboard
		/// name. An exception while creating the enumerator leaves it null and produces an empty
		/// list.
		/// </summary>
		private String[] GetFormatsInnerFromOLE(bool yAutoConvert)
		{
			List<String> formats = new List<String>();
			// Formate aus dem Ole-Objekt abfragen
			COMInterfaces.IEnumFORMATETC pEnumFORMATETC = null;
			try
			{
				pEnumFORMATETC = _oleDataObject.OleEnumFormatEtc(1);
			}
			catch { }
			//
			if (pEnumFORMATETC != null)
			{
				pEnumFORMATETC.Reset();
				APIsStructs.FORMATETC format = new APIsStructs.FORMATETC();
				// The count starts at 1 only so that the loop is entered. Each pass resets it to
				// 0, so an exhausted enumerator or a thrown Next leaves 0 and ends the loop.
				int[] pceltCount = new int[1] { 1 };
				//
				while (pceltCount[0] > 0)
				{
					pceltCount[0] = 0;
					try
					{
						pEnumFORMATETC.Next(1, format, pceltCount);
					}
					catch { }
					//
					if (pceltCount[0] > 0)
					{
						// DataFormats.GetFormat(int) gives the name registered for the clipboard
						// id. Ids that were not registered by name are described with a generated
						// name rather than causing a failure.
						String name = DataFormats.GetFormat(format.cfFormat).Name;
						//
						if (yAutoConvert)
						{
							// With auto conversion, the alternatives are added before the
							// enumerated name. For "Text" this appends StringFormat, UnicodeText
							// and Text in that order. Because the mapped list already holds the
							// name, the Contains check below then skips it.
							String[] mappedFormats = GetMappedFormats(name);
							formats.AddRange(mappedFormats);
						}
						if (!formats.Contains(name))
						{
							formats.Add(name);
						}
					}
				}
			}
			//
			return CALNETEC.Common.StringHelpers.GetDistinctStrings(formats, false);
		}

		/// <summary>
		/// Same algorithm as the OLE version, using the COM-types enumerator with DATADIR_GET and a
		/// one-element FORMATETC array for Next.
		/// </summary>
		private String[] GetFormatsInnerFromCT(bool yAutoConvert)
		{
			ArrayList formats = new ArrayList();
			// Formate aus den Ct-Objekt abfragen
			System.Runtime.InteropServices.ComTypes.IEnumFORMATETC pEnumFORMATETC = null;
			try
			{
				pEnumFORMATETC = _ctDataObject.EnumFormatEtc(System.Runtime.InteropServices.ComTypes.DATADIR.DATADIR_GET);
			}
			catch { }
			//
			if (pEnumFORMATETC != null)
			{
				pEnumFORMATETC.Reset();
				System.Runtime.InteropServices.ComTypes.FORMATETC[] format = new System.Runtime.InteropServices.ComTypes.FORMATETC[1];
				int[] pceltCount = new int[1] { 1 };
				//
				while (pceltCount[0] > 0)
				{
					pceltCount[0] = 0;
					try
					{
						pEnumFORMATETC.Next(1, format, pceltCount);
					}
					catch { }
					//
					if (pceltCount[0] > 0)
					{

						String name = DataFormats.GetFormat(format[0].cfFormat).Name;
						//
						if (yAutoConvert)
						{
							String[] mappedFormats = GetMappedFormats(name);
							formats.AddRange(mappedFormats);
						}
						//
						if (!formats.Contains(name))
						{
							formats.Add(name);
						}
					}
				}
			}
			// The ArrayList is converted to a string array and passed through
			// StringHelpers.GetDistinctStrings before it is returned.
			return CALNETEC.Common.StringHelpers.GetDistinctStrings((String[])formats.ToArray(typeof(String)), false);
		}

		/// <summary>
		/// Chooses the source in the order Windows Forms object, then COM-types object, then OLE
		/// object. Only the first available one is asked, and an empty array is returned when none
		/// is set.
		/// </summary>
		private String[] GetFormatsInner(bool yAutoConvert)
		{
			if (_iDataObject != null)
			{
				return _iDataObject.GetFormats(yAutoConvert);
			}
			else if (_ctDataObject != null)
			{
				return GetFormatsInnerFromCT(yAutoConvert);
			}
			else if (_oleDataObject != null)
			{
				return GetFormatsInnerFromOLE(yAutoConvert);
			}
			else
			{
				return new String[0];
			}
		}

		/// <summary>
		/// Wrapperfunktion, fragt aber intern nach keinem Format
		/// </summary>
		public void SetData(Object data)
		{
		}

		/// <summary>
		/// Wrapperfunktion, fragt aber intern nach keinem Format
		/// </summary>
		public void SetData(Type format, Object data)
		{
		}

		/// <summary>
		/// Wrapperfunktion, fragt aber intern nach keinem Format
		/// </summary>
		public void SetData(String format, Object data)
		{
		}

		/// <summary>
		/// Wrapperfunktion, fragt aber intern nach keinem Format
		/// </summary>
		public void SetData(String format, bool autoConvert, Object data)
		{
		}

		/// <summary>
		/// A null type gives false. Otherwise the type's full name is used as the format name, the
		/// same convention as GetData(Type).
		/// </summary>
		public bool GetDataPresent(Type yType)
		{
			if (yType == null) return false;
			return GetDataPresent(yType.FullName);
		}

		public bool GetDataPresent(string yFormat)
		{
			return GetDataPresent(yFormat, true);
		}

		/// <summary>
		/// With a Windows Forms object, the request is delegated as it is. Otherwise the exact name
		/// is checked first, and alternatives are checked only when it is missing and auto
		/// conversion is on. For example, "FileName" absent but "FileDrop" present returns true
		/// through the mapped list.
		/// </summary>
		public bool GetDataPresent(string yFormat, bool yAutoConvert)
		{
			if (_iDataObject != null)
			{
				return _iDataObject.GetDataPresent(yFormat, yAutoConvert);
			}
			else
			{
				bool result = GetDataPresentInner(yFormat);
				//
				if (!result && yAutoConvert)
				{
					String[] mappedFormats = GetMappedFormats(yFormat);
					if (mappedFormats != null)
					{
						foreach (String format in mappedFormats)
						{
							// The requested name was already checked above, so it is skipped here.
							if (format != yFormat)
							{
								if (GetDataPresentInner(format))
								{
									result = true;
									break;
								}
							}
						}
					}
				}
				//
				return result;
			}
		}

		/// <summary>
		/// Asks the OLE object first and then the COM-types object, allowing HGLOBAL, file, stream
		/// and storage media. Either one answering with HRESULT 0 counts as present. A missing
		/// interface simply reports false.
		/// </summary>
		private bool GetDataPresentInner(string yFormat)
		{
			return (QueryGetFormatFromOle(yFormat, (int)(System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL | System.Runtime.InteropServices.ComTypes.TYMED.TYMED_FILE |
				System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTREAM | System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTORAGE)) ||
				QueryGetFormatFromCT(yFormat, System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL | System.Runtime.InteropServices.ComTypes.TYMED.TYMED_FILE |
				System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTREAM | System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTORAGE));
		}

		public virtual Object GetData(string yFormat)
		{
			return GetData(yFormat, true);
		}

		/// <summary>
		/// The type's full name is used as the clipboard format name, so the value must have been
		/// offered under that same name.
		/// </summary>
		public virtual Object GetData(Type yType)
		{
			// Das FullName wird verwendet, da es unterschiedliche Versionen einer Typenbibliothek geben kann, die den FullName unterscheiden
			return GetData(yType.FullName);
		}

		/// <summary>
		/// Without a Windows Forms object, data is read only through the OLE interface. The exact
		/// format is tried first. A MemoryStream result counts as raw bytes, so the alternatives
		/// are tried even when auto conversion is off. The loop stops at the first non-null object
		/// that is not a stream. Otherwise the result is whatever the last alternative returned.
		/// </summary>
		public Object GetData(string yFormat, bool yAutoConvert)
		{
			if (_iDataObject != null)
			{
				return _iDataObject.GetData(yFormat, yAutoConvert);
			}
			Object result = null; ;
			//
			// Zunächst soll nur versucht werden, das gesuchte Format zu finden.
			result = GetDataFromBoundOleDataObject(yFormat);
			// Deren Ergebnisse sollen unten bei den Memorystreams erneut mit zusätzlichen Formaten versucht werden!!!

			// Wenn kein Format gefunden wurde, und sich die Funktion dazu entschieden hat, Konversion zu erlauben
			if ((yAutoConvert && result == null) || (result is MemoryStream))
			{
				// Erst jetzt wird nach den Alternativen gefragt
				String[] mappedFormats = GetMappedFormats(yFormat);
				if (mappedFormats != null)
				{
					// Und zudem werden die Alternativen abgefragt
					foreach (String format in mappedFormats)
					{
						if (format != yFormat)
						{
							// Each alternative overwrites the result. For example, GetData("Text")
							// that finds nothing tries StringFormat and then UnicodeText, and
							// returns the string decoded from UnicodeText if that format exists.
							result = GetDataFromBoundOleDataObject(format);
							//
							if (result != null && !(result is MemoryStream))
							{
								break;
							}
						}
					}
				}
			}
			//
			return result;
		}

		/// <summary>
		/// Tries the GDI or metafile medium, then HGLOBAL, then IStream, and stops at the first
		/// non-null result. Any exception in these readers is swallowed and gives null.
		/// </summary>
		private Object GetDataFromBoundOleDataObject(string yFormat)
		{
			Object result = null;
			//
			try
			{
				result = GetDataFromOleOther(yFormat);
				if (result == null)
				{
					result = GetDataFromOleHGLOBAL(yFormat);
				}
				if (result == null)
				{
					result = GetDataFromOleIStream(yFormat);
				}
			}
			catch { }
			//
			return result;
		}

		/// <summary>
		/// The same three-step order as the OLE version, applied to the COM-types interface.
		/// Exceptions are swallowed here as well.
		/// </summary>
		private Object GetDataFromBoundCTDataObject(string yFormat)
		{
			Object result = null;
			//
			try
			{
				result = GetDataFromCTOther(yFormat);
				if (result == null)
				{
					result = GetDataFromCTHGLOBAL(yFormat);
				}
				if (result == null)
				{
					result = GetDataFromCTIStream(yFormat);
				}
			}
			catch { }
			//
			return result;
		}

		/// <summary>
		/// Converts an IStream medium into HGLOBAL form. The stream is asked for its size, a global
		/// block of that size is allocated and locked, the stream is read into it, and the block is
		/// decoded like an HGLOBAL medium. The block is freed right away, and the medium is
		/// released in the outer finally.
		/// </summary>
		private Object GetDataFromOleIStream(string yFormat)
		{
			if (_oleDataObject == null) return null;
			// Zunächst versuchen, die entsprechende Struktur zu laden
			Object result = null;
			APIsStructs.STGMEDIUM medium = new APIsStructs.STGMEDIUM();
			if (GetDataMediumFromOLE(yFormat, (int)System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTREAM, out medium))
			{
				try
				{
					if (medium.unionmember != IntPtr.Zero)
					{
						COMInterfaces.IStream pIStream = (COMInterfaces.IStream)Marshal.GetObjectForIUnknown(medium.unionmember);
						System.Runtime.InteropServices.ComTypes.STATSTG pstatstg = new System.Runtime.InteropServices.ComTypes.STATSTG();
						pIStream.Stat(out pstatstg, 0);
						IntPtr hGlobal = APIsKernel32.GlobalAlloc(8258u /* GMEM_SHARE | GHND */, pstatstg.cbSize);
						IntPtr pIStorage = APIsKernel32.GlobalLock(new HandleRef(_oleDataObject, hGlobal));
						try
						{
							// One Read call requests the whole reported size. Convert.ToInt32
							// throws OverflowException for sizes above int.MaxValue, and
							// GetDataFromBoundOleDataObject swallows that exception.
							pIStream.Read(pIStorage, System.Convert.ToInt32(pstatstg.cbSize));
							result = GetDataFromHGLOBLAL(yFormat, pIStorage);
						}
						finally
						{
							APIsKernel32.GlobalUnlock(new HandleRef(_oleDataObject, hGlobal));
							APIsKernel32.GlobalFree(new HandleRef(_oleDataObject, hGlobal));
						}
					}
				}
				finally
				{
					APIsOle32.ReleaseStgMedium(medium);
				}
			}
			//
			return result;
		}

		/// <summary>
		/// Handles only Bitmap, through a GDI handle, and EnhancedMetafile, through a metafile
		/// handle. Every other name returns null at once, so the HGLOBAL and IStream readers get
		/// their turn. For EnhancedMetafile the medium is fetched and released, but no object is
		/// built.
		/// </summary>
		private Object GetDataFromOleOther(string yFormat)
		{
			Object result = null;
			//
			int allowedTymeds = 0;
			if (yFormat == DataFormats.Bitmap)
			{
				allowedTymeds = (int)System.Runtime.InteropServices.ComTypes.TYMED.TYMED_GDI;
			}
			else if (yFormat == DataFormats.EnhancedMetafile)
			{
				allowedTymeds = (int)System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ENHMF;
			}
			else
			{
				return null;
			}
			//
			APIsStructs.STGMEDIUM medium = new APIsStructs.STGMEDIUM();
			if (!GetDataMediumFromOLE(yFormat, allowedTymeds, out medium)) return null;
			try
			{
				if (medium.unionmember != IntPtr.Zero && yFormat == DataFormats.Bitmap)
				{
					try
					{
						// Image.FromHbitmap builds a GDI+ image from the handle. The clone gives
						// the caller an image that no longer depends on the temporary one, which
						// is disposed. The HBITMAP itself is deleted in the inner finally.
						Image img = Image.FromHbitmap(medium.unionmember);
						try
						{
							if (img != null)
							{
								result = img.Clone() as Image;
							}
						}
						finally
						{
							img.Dispose();
						}
					}
					finally
					{
						APIsGdi.DeleteObject(medium.unionmember);
					}
				}
			}
			finally
			{
				APIsOle32.ReleaseStgMedium(medium);
			}
			//
			return result;
		}

		/// <summary>
		/// COM-types counterpart of GetDataFromOleIStream. It reads the stream in chunks of 262144
		/// bytes into a MemoryStream, copies the bytes into a locked global block and decodes that
		/// block. For example, 600000 bytes are read as 262144, 262144 and 75712. A reported size
		/// of 0 allocates nothing and returns null.
		/// </summary>
		private Object GetDataFromCTIStream(string yFormat)
		{
			if (_ctDataObject == null) return null;
			//
			// Zunächst soll versucht werden, das gesuchte Format zu finden.
			Object result = null;
			System.Runtime.InteropServices.ComTypes.STGMEDIUM medium;
			if (GetDataMediumFromCT(yFormat, System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTREAM, out medium))
			{
				try
				{
					if (medium.unionmember != IntPtr.Zero)
					{
						System.Runtime.InteropServices.ComTypes.IStream ipIStream = (System.Runtime.InteropServices.ComTypes.IStream)Marshal.GetObjectForIUnknown(medium.unionmember);
						System.Runtime.InteropServices.ComTypes.STATSTG stat = new System.Runtime.InteropServices.ComTypes.STATSTG();
						ipIStream.Stat(out stat, 1 /*STATFLAG_NONAME*/);
						int size = System.Convert.ToInt32(stat.cbSize);
						if (size > 0)
						{
							IntPtr hGlobal = APIsKernel32.GlobalAlloc(8258u /* GMEM_SHARE | GHND */, stat.cbSize);
							IntPtr pIStorage = APIsKernel32.GlobalLock(new HandleRef(_ctDataObject, hGlobal));
							try
							{
								using (MemoryStream inMS = new MemoryStream())
								{  
									int sizeRead = 262144;
									int restSize = size;
									byte[] bytes = null;

									while (restSize > 0)
									{
										if (bytes == null) bytes = new byte[sizeRead];
										//
										int currentRead = 262144;
										if (currentRead > restSize) currentRead = restSize;
										// The bytes-read pointer is IntPtr.Zero, so the actual
										// count is not reported. The loop assumes that each call
										// delivers the full currentRead bytes.
										ipIStream.Read(bytes, currentRead, IntPtr.Zero);
										inMS.Write(bytes, 0, currentRead);
										restSize -= currentRead; 
									}
									//				
									byte[] bytes2 = inMS.ToArray();
									// The global block was allocated with the stream's reported
									// size, so the collected bytes fill it exactly before the
									// shared HGLOBAL decoder reads it.
									Marshal.Copy(bytes2, 0, pIStorage, bytes2.Length);
									result = GetDataFromHGLOBLAL(yFormat, pIStorage);
								}
							}
							finally
							{
								APIsKernel32.GlobalUnlock(new HandleRef(_ctDataObject, hGlobal));
								APIsKernel32.GlobalFree(new HandleRef(_ctDataObject, hGlobal));
							}
						}
					}
				}
				finally
				{
					ReleaseCTMedium(medium);
				}
			}
			//
			return result;
		}

		/// <summary>
		/// Same Bitmap and EnhancedMetafile selection as GetDataFromOleOther, using TYMED_NULL as
		/// the starting value. Other formats return null at once.
		/// </summary>
		private Object GetDataFromCTOther(string yFormat)
		{
			Object result = null;
			//
			System.Runtime.InteropServices.ComTypes.TYMED allowedTymeds = System.Runtime.InteropServices.ComTypes.TYMED.TYMED_NULL;
			if (yFormat == DataFormats.Bitmap)
			{
				allowedTymeds = System.Runtime.InteropServices.ComTypes.TYMED.TYMED_GDI;
			}
			else if (yFormat == DataFormats.EnhancedMetafile)
			{
				allowedTymeds = System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ENHMF;
			}
			else
			{
				return null;
			}
			//
			System.Runtime.InteropServices.ComTypes.STGMEDIUM medium = new System.Runtime.InteropServices.ComTypes.STGMEDIUM();
			if (GetDataMediumFromCT(yFormat, allowedTymeds, out medium))
			{
				try
				{
					if (medium.unionmember != IntPtr.Zero && yFormat == DataFormats.Bitmap)
					{
						try
						{
							Image img = Image.FromHbitmap(medium.unionmember);
							try
							{
								if (img != null)
								{
									result = img.Clone() as Image;
								}
							}
							finally
							{
								img.Dispose();
							}
						}
						finally
						{
							// Wichtig, da sonst ein Speicherverlust
							APIsGdi.DeleteObject(medium.unionmember);
						}
					}
				}
				finally
				{
					ReleaseCTMedium(medium);
				}
			}
			//
			return result;
		}

		/// <summary>
		/// When pUnkForRelease is a boxed IntPtr, only that pointer is released, and
		/// ReleaseStgMedium is not called. Any other value, including null, goes to
		/// ReleaseStgMedium by reference. Exceptions from Marshal.Release are ignored.
		/// </summary>
		private void ReleaseCTMedium(System.Runtime.InteropServices.ComTypes.STGMEDIUM yMedium)
		{
			if (yMedium.pUnkForRelease is IntPtr)
			{
				IntPtr ptr = (IntPtr)yMedium.pUnkForRelease;
				if (ptr != IntPtr.Zero)
				{
					try
					{
						Marshal.Release(ptr);
					}
					catch { }
				}
			}
			else APIsOle32.ReleaseStgMedium(ref yMedium);
		}

		/// <summary>
		/// The medium's handle is decoded in place and the medium is released in the finally. The
		/// decoders therefore copy strings or bytes out before they return, and nothing returned
		/// may still point into the handle.
		/// </summary>
		private Object GetDataFromOleHGLOBAL(string yFormat)
		{
			Object result = null;
			//
			APIsStructs.STGMEDIUM medium = new APIsStructs.STGMEDIUM();
			if (GetDataMediumFromOLE(yFormat, (int)System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL, out medium))
			{
				try
				{
					if (medium.unionmember != IntPtr.Zero)
					{
						result = GetDataFromHGLOBLAL(yFormat, medium.unionmember);
					}
				}
				finally
				{
					APIsOle32.ReleaseStgMedium(medium);
				}
			}
			//
			return result;
		}

		/// <summary>
		/// COM-types counterpart. It decodes the handle in place and releases the medium through
		/// ReleaseCTMedium.
		/// </summary>
		private Object GetDataFromCTHGLOBAL(string yFormat)
		{
			Object result = null;
			//
			System.Runtime.InteropServices.ComTypes.STGMEDIUM medium;
			if (GetDataMediumFromCT(yFormat, System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL, out medium))
			{
				try
				{
					if (medium.unionmember != IntPtr.Zero)
					{
						result = GetDataFromHGLOBLAL(yFormat, medium.unionmember);
					}
				}
				finally
				{
					ReleaseCTMedium(medium);
				}
			}
			//
			return result;
		}

		/// <summary>
		/// Chooses a decoder by format name. Text, Rtf, Html and OemText are read as ANSI strings,
		/// and UnicodeText as a UTF-16 string. FileDrop is read as a drop file list, and "FileName"
		/// or "FileNameW" as a one-element string array. Any other format, including Bitmap
		/// delivered as an HGLOBAL, goes to ReadObjectFromHandle and becomes a stream or a
		/// deserialized object.
		/// </summary>
		private Object GetDataFromHGLOBLAL(string yFormat, IntPtr yHGlobal)
		{
			Object result = null;
			if (yHGlobal != IntPtr.Zero)
			{
				try
				{
					if (yFormat == DataFormats.Text || yFormat == DataFormats.Rtf || yFormat == DataFormats.Html || yFormat == DataFormats.OemText)
					{
						bool isUnicode = false;
						result = ReadStringFromHandle(yHGlobal, isUnicode);
					}
					else if (yFormat == DataFormats.UnicodeText)
					{
						bool isUnicode = true;
						result = ReadStringFromHandle(yHGlobal, isUnicode);
					}
					else if (yFormat == DataFormats.FileDrop)
					{
						result = ReadFileListFromHandle(yHGlobal);
					}
					else if (yFormat == "FileName")
					{
						// Dieses Format ist nun nicht gerade bei Microsoft dokumentiert.
						// Man muß das so behandeln, als wäre es ein DataFormats.FileDrop, das nur ein
						// Element hat.
						result = new String[] { ReadStringFromHandle(yHGlobal, false) };
					}
					else if (yFormat == "FileNameW")
					{
						// Dieses Format ist nun nicht gerade bei Microsoft dokumentiert.
						// Man muß das so behandeln, als wäre es ein DataFormats.FileDrop, das nur ein
						// Element hat. Es scheint auch Unicode-codiert zu sein.
						result = new String[] { ReadStringFromHandle(yHGlobal, true) };
					}
					else
					{
						result = ReadObjectFromHandle(yHGlobal);
					}
				}
				finally
				{
					// The caller owns the handle and releases it (with its medium).
				}
			}
			//
			return result;
		}

		/// <summary>
		/// Calling DragQueryFile with index -1 returns the number of files. Each name is then read
		/// into a 4096-character buffer and trimmed to the length the call returns. For example, a
		/// reported length of 12 keeps only the first 12 characters. A zero handle gives an empty
		/// array.
		/// </summary>
		private String[] ReadFileListFromHandle(IntPtr yHDrop)
		{
			ArrayList fileNames = new ArrayList();
			if (yHDrop != IntPtr.Zero)
			{
				// The locked pointer is passed to DragQueryFile as the drop handle, and the handle
				// is unlocked in the finally.
				IntPtr hDrop = APIsKernel32.GlobalLock(new HandleRef(null, yHDrop));
				try
				{
					int itemCount = APIsShell.DragQueryFile(hDrop, -1, null, 0u /* yBufferSize*/);
					for (int itemIndex = 0; itemIndex < itemCount; itemIndex++)
					{
						StringBuilder builder = new StringBuilder(4096);
						int charsRequired = APIsShell.DragQueryFile(hDrop, itemIndex, builder, 4096u);
						String itemValue = builder.ToString();
						if (itemValue.Length > charsRequired)
						{
							itemValue = itemValue.Substring(0, charsRequired);
						}
						fileNames.Add(itemValue);
					}
				}
				finally
				{
					APIsKernel32.GlobalUnlock(new HandleRef(null, yHDrop));
				}
			}
			return fileNames.ToArray(typeof(String)) as String[];
		}

		/// <summary>
		/// A buffer that starts with the serialization marker is deserialized with BinaryFormatter.
		/// Simple assembly style matches types by assembly name without strict version binding.
		/// That stream is closed afterwards. Otherwise the MemoryStream itself is returned, and the
		/// caller then owns it.
		/// </summary>
		private Object ReadObjectFromHandle(IntPtr yHandle)
		{
			Object result = null;
			bool isSerialized = false;
			Stream stream = ReadByteStreamFromHandle(yHandle, true, ref isSerialized);
			if (isSerialized)
			{
				try
				{
					BinaryFormatter binaryFormatter = new BinaryFormatter();
					binaryFormatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
					result = binaryFormatter.Deserialize(stream);
				}
				finally
				{
					stream.Close();
				}
			}
			else
			{
				result = stream;
			}
			return result;
		}

		/// <summary>
		/// Uses a file-drop name list when one exists and file group descriptors only when it does
		/// not. In both cases it then appends one entry for each enumerated "msoffice 8.0
		/// recipient" format. Each entry receives this wrapper.
		/// </summary>
		private NativeDragDroppedFile[] LoadDroppedFiles()
		{
			ArrayList result = new ArrayList();

			// Ersten beiden benutzen den gleichen OleDataObject
			String[] fileNames = GetFileNames();
			if (fileNames != null && fileNames.Length > 0)
			{
				foreach (String fileName in fileNames)
				{
					NativeDragDroppedFile file = new NativeDragDroppedFile(this);
					file.SetPersistedFilePath(fileName);
					result.Add(file);
				}
			}
			else
			{
				APIsStructs.FILEDESCRIPTOR[] fileDescriptorArray = GetFileDescriptorArray();
				if (fileDescriptorArray != null && fileDescriptorArray.Length > 0)
				{
					for (int i = 0; i < fileDescriptorArray.Length; i++)
					{
						APIsStructs.FILEDESCRIPTOR fileDescriptor = fileDescriptorArray[i];
						long length = -1;

						// The size is used only when the descriptor flags mark it as valid. For
						// example, nFileSizeHigh 1 and nFileSizeLow 5 give 4294967301. Without the
						// flag the length stays -1.
						if ((fileDescriptor.dwFlags & 0x40u /* FD_FILESIZE */) == 0x40u)
						{
							length = (long)(((ulong)fileDescriptor.nFileSizeHigh << 32) + fileDescriptor.nFileSizeLow);
						}

						uint fileAttributes = 0;
						// Attributes are copied only when the descriptor flags say they are
						// present. Otherwise 0 is passed.
						if ((fileDescriptor.dwFlags & 0x04u /* FD_ATTRIBUTES */) == 0x04u)
						{
							fileAttributes = fileDescriptor.dwFileAttributes;
						}

						NativeDragDroppedFile file = new NativeDragDroppedFile(this);
						// Passes the descriptor's position i together with the "FileContents"
						// format name, the size and the attributes, then copies the whole
						// descriptor into the file object.
						file.SetJustInTimeFileName(fileDescriptor.cFileName, i, length, fileAttributes, "FileContents", false);
						file.SetFromFileDescriptor(fileDescriptor);
						result.Add(file);
					}
				}
			}
			//
			foreach (System.Runtime.InteropServices.ComTypes.FORMATETC format in EnumerateDataFormatsFromCT())
			{
				DataFormats.Format formater = DataFormats.GetFormat(format.cfFormat);
				if (formater != null && StringHelpers.EqualsCI(formater.Name, "msoffice 8.0 recipient"))
				{
					System.Runtime.InteropServices.ComTypes.FORMATETC f = format;
					// The enumerated FORMATETC is copied, its target device pointer is cleared and
					// a zero aspect is replaced by DVASPECT_CONTENT before it is used as a GetData
					// request.
					f.ptd = new System.IntPtr(0);
					if ((int)f.dwAspect == 0)
					{
						f.dwAspect = System.Runtime.InteropServices.ComTypes.DVASPECT.DVASPECT_CONTENT;
					}

					System.Runtime.InteropServices.ComTypes.STGMEDIUM mediumCT = new System.Runtime.InteropServices.ComTypes.STGMEDIUM();
					bool getDataSucceeded = false;
					try
					{
						// When GetData throws, the catch below drops this entry, and the flag
						// stays false so no medium is released.
						_ctDataObject.GetData(ref f, out mediumCT);
						getDataSucceeded = true;

						long size = -1;
						NativeDragDroppedFile file;
						// The size comes from Stat on a storage or stream, or from GlobalSize on
						// an HGLOBAL. It stays -1 for other media or when these calls fail.
						if (mediumCT.tymed == System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTORAGE)
						{
							try
							{
								System.Runtime.InteropServices.ComTypes.STATSTG statstg;
								if (mediumCT.unionmember != System.IntPtr.Zero &&
									((COMInterfaces.IStorage)Marshal.GetTypedObjectForIUnknown(mediumCT.unionmember, typeof(COMInterfaces.IStorage))).Stat(out statstg, 0 /*STATFLAG_DEFAULT*/) == 0)
								{
									size = statstg.cbSize;
								}
							}
							catch { }
						}
						else if (mediumCT.tymed == System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTREAM)
						{
							try
							{
								if (mediumCT.unionmember != System.IntPtr.Zero)
								{
									System.Runtime.InteropServices.ComTypes.STATSTG statstg;
									((System.Runtime.InteropServices.ComTypes.IStream)Marshal.GetTypedObjectForIUnknown(mediumCT.unionmember, typeof(System.Runtime.InteropServices.ComTypes.IStream))).Stat(
										out statstg, 1 /*STATFLAG_NONAME*/);
									size = statstg.cbSize;
								}
							}
							catch { }
						}
						else if (mediumCT.tymed == System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL)
						{
							try
							{
								if (mediumCT.unionmember != System.IntPtr.Zero)
								{
									size = APIsKernel32.GlobalSize(new HandleRef(null, mediumCT.unionmember));
								}
							}
							catch { }
						}
						file = new NativeDragDroppedFile(this);
						// The entry has an empty name and carries the enumerated lindex, the
						// measured size and the recipient format name.
						file.SetJustInTimeFileName("", format.lindex, size, 0, formater.Name, true);
						result.Add(file);
					}
					catch { }
					finally
					{
						if (getDataSucceeded)
						{
							ReleaseCTMedium(mediumCT);
						}
					}
				}
			}
			//
			return (NativeDragDroppedFile[])result.ToArray(typeof(NativeDragDroppedFile));
		}
		#endregion

		// derived methods for internal control uses
		#region derived internal methods
		private bool QueryGetFormatFromOle(String yFormatName, int yAPIsConsts_TYMED)
		{
			// Builds a content-aspect FORMATETC with lindex -1 and no target device. Only an
			// HRESULT of exactly 0 counts as available, so S_FALSE or any other code means not
			// present.
			if (_oleDataObject == null) return false;
			//==RETURN
			APIsStructs.FORMATETC format = new APIsStructs.FORMATETC();
			// DataFormats.GetFormat(string) registers names it does not know, so any name produces
			// an id to query.
			format.cfFormat = (ushort)DataFormats.GetFormat(yFormatName).Id;
			format.dwAspect = (int)System.Runtime.InteropServices.ComTypes.DVASPECT.DVASPECT_CONTENT;
			format.lindex = -1;
			format.ptd = new System.IntPtr(0);
			format.tymed = yAPIsConsts_TYMED;
			//
			int result = _oleDataObject.OleQueryGetData(format);
			return Succeeded(result);
		}

		private bool QueryGetFormatFromCT(String yFormatName, System.Runtime.InteropServices.ComTypes.TYMED yAPIsConsts_TYMED)
		{
			if (_ctDataObject == null) return false;
			//==RETURN
			System.Runtime.InteropServices.ComTypes.FORMATETC format = new System.Runtime.InteropServices.ComTypes.FORMATETC();
			format.cfFormat = (short)DataFormats.GetFormat(yFormatName).Id;
			format.dwAspect = System.Runtime.InteropServices.ComTypes.DVASPECT.DVASPECT_CONTENT;
			format.lindex = -1;
			format.ptd = new System.IntPtr(0);
			format.tymed = yAPIsConsts_TYMED;
			//
			int result = _ctDataObject.QueryGetData(ref format);
			return Succeeded(result);
		}

		/// <summary>
		/// The name overload always asks for lindex -1, meaning the whole data rather than one
		/// indexed item.
		/// </summary>
		private bool GetDataMediumFromOLE(String yFormatName, int yAPIsConsts_TYMED, out APIsStructs.STGMEDIUM yMedium)
		{
			return GetDataMediumFromOLE((ushort)DataFormats.GetFormat(yFormatName).Id, -1, yAPIsConsts_TYMED, out yMedium);
		}

		private bool GetDataMediumFromOLE(ushort yFormatID, int yIndex, int yAPIsConsts_TYMED, out APIsStructs.STGMEDIUM yMedium)
		{
			// The out medium is assigned before the early return so that callers always get a
			// defined, empty structure.
			yMedium = new APIsStructs.STGMEDIUM();
			//
			if (_oleDataObject == null) return false;
			//==RETURN
			APIsStructs.FORMATETC format = new APIsStructs.FORMATETC();
			format.cfFormat = yFormatID;
			format.dwAspect = (int)System.Runtime.InteropServices.ComTypes.DVASPECT.DVASPECT_CONTENT;
			format.lindex = yIndex;
			format.ptd = new System.IntPtr(0);
			format.tymed = yAPIsConsts_TYMED;
			//
			yMedium = new APIsStructs.STGMEDIUM();
			// OleGetData reports failure through its HRESULT. On any result other than 0, the
			// method returns false and callers must not release or read the medium.
			int result = _oleDataObject.OleGetData(format, yMedium);
			return Succeeded(result);
		}

		private bool GetIsDataFormatFromOLE(String yFormatName, int yAllowedAPIsConsts_TYMED)
		{
			return GetIsDataFormatFromOLE((ushort)DataFormats.GetFormat(yFormatName).Id, -1, yAllowedAPIsConsts_TYMED);
		}

		private bool GetIsDataFormatFromOLE(ushort yFormatID, int yIndex, int yAllowedAPIsConsts_TYMED)
		{
			if (_oleDataObject == null) return false;
			//==RETURN
			APIsStructs.FORMATETC format = new APIsStructs.FORMATETC();
			format.cfFormat = yFormatID;
			format.dwAspect = (int)System.Runtime.InteropServices.ComTypes.DVASPECT.DVASPECT_CONTENT;
			format.lindex = yIndex;
			format.ptd = new System.IntPtr(0);
			format.tymed = yAllowedAPIsConsts_TYMED;
			//
			int result = _oleDataObject.OleQueryGetData(format);
			return Succeeded(result);
		}

		private bool GetDataMediumFromCT(String yFormatName, System.Runtime.InteropServices.ComTypes.TYMED yAPIsConsts_TYMED, out System.Runtime.InteropServices.ComTypes.STGMEDIUM yMedium)
		{
			return GetDataMediumFromCT((short)DataFormats.GetFormat(yFormatName).Id, -1, yAPIsConsts_TYMED, out yMedium);
		}

		/// <summary>
		/// COM-types GetData signals failure by throwing. The catch turns that into false with an
		/// empty medium. Only a successful call sets getcalled, and callers release the medium only
		/// in that case.
		/// </summary>
		private bool GetDataMediumFromCT(short yFormatID, int yIndex, System.Runtime.InteropServices.ComTypes.TYMED yAPIsConsts_TYMED, out System.Runtime.InteropServices.ComTypes.STGMEDIUM yMedium)
		{
			if (_ctDataObject == null)
			{
				yMedium = new System.Runtime.InteropServices.ComTypes.STGMEDIUM();
				return false;
			}
			//==RETURN
			System.Runtime.InteropServices.ComTypes.FORMATETC format = new System.Runtime.InteropServices.ComTypes.FORMATETC();
			format.cfFormat = yFormatID;
			format.dwAspect = System.Runtime.InteropServices.ComTypes.DVASPECT.DVASPECT_CONTENT;
			format.lindex = yIndex;
			format.ptd = new System.IntPtr(0);
			format.tymed = yAPIsConsts_TYMED;
			//
			bool getcalled = false;
			try
			{
				_ctDataObject.GetData(ref format, out yMedium);
				getcalled = true;
			}
			catch
			{
				yMedium = new System.Runtime.InteropServices.ComTypes.STGMEDIUM();
			}
			return getcalled;
		}

		/// <summary>
		/// Gathers every enumerated FORMATETC until Next returns a value other than 0, and skips
		/// entries whose format id is 0. The enumerator's runtime wrapper is released in the
		/// finally. An exception keeps the formats gathered so far and returns them.
		/// </summary>
		private System.Runtime.InteropServices.ComTypes.FORMATETC[] EnumerateDataFormatsFromCT()
		{
			List<System.Runtime.InteropServices.ComTypes.FORMATETC> result = new List<System.Runtime.InteropServices.ComTypes.FORMATETC>();
			if (_ctDataObject != null)
			{
				try
				{
					// Get valid formats
					System.Runtime.InteropServices.ComTypes.IEnumFORMATETC enumFORMATETC = _ctDataObject.EnumFormatEtc(System.Runtime.InteropServices.ComTypes.DATADIR.DATADIR_GET);
					try
					{
						enumFORMATETC.Reset();
						bool iterationFinished = false;
						while (!iterationFinished)
						{
							// every iteration has start at 0 index
							System.Runtime.InteropServices.ComTypes.FORMATETC[] formatist = new System.Runtime.InteropServices.ComTypes.FORMATETC[1];
							int[] pceltCount = new int[1];
							if (enumFORMATETC.Next(1, formatist, pceltCount) == 0)
							{
								if (formatist[0].cfFormat != 0)
								{
									result.Add(formatist[0]);
								}
							}
							else
							{
								iterationFinished = true;
							}
						}
					}
					finally
					{
						if (Marshal.IsComObject(enumFORMATETC))
						{
							Marshal.ReleaseComObject(enumFORMATETC);
						}
					}
				}
				catch { }
			}
			return result.ToArray();
		}

		private bool GetIsDataFormatFromCT(String yFormatName, System.Runtime.InteropServices.ComTypes.TYMED yAllowedAPIsConsts_TYMED)
		{
			return GetIsDataFormatFromCT((short)DataFormats.GetFormat(yFormatName).Id, -1, yAllowedAPIsConsts_TYMED);
		}

		/// <summary>
		/// Like QueryGetFormatFromCT, but with a caller-chosen lindex. An exception from
		/// QueryGetData yields false.
		/// </summary>
		private bool GetIsDataFormatFromCT(short yFormatID, int yIndex, System.Runtime.InteropServices.ComTypes.TYMED yAllowedAPIsConsts_TYMED)
		{
			if (_ctDataObject == null) return false;
			//==RETURN
			System.Runtime.InteropServices.ComTypes.FORMATETC format = new System.Runtime.InteropServices.ComTypes.FORMATETC();
			format.cfFormat = yFormatID;
			format.dwAspect = System.Runtime.InteropServices.ComTypes.DVASPECT.DVASPECT_CONTENT;
			format.lindex = yIndex;
			format.ptd = new System.IntPtr(0);
			format.tymed = yAllowedAPIsConsts_TYMED;
			//
			bool result = false;
			try
			{
				int resu = _ctDataObject.QueryGetData(ref format);
				result = Succeeded(resu);
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Copies the whole locked global block, as sized by GlobalSize, into a managed array, so
		/// the returned stream stays valid after the handle is freed. A zero handle throws
		/// ExternalException instead of returning null.
		/// </summary>
		private Stream ReadByteStreamFromHandle(IntPtr yHandle, bool yDetectSerializedObject, ref bool yIsSerializedObject)
		{
			if (yHandle == IntPtr.Zero) throw new ExternalException("", -2147024882 /* E_OUTOFMEMORY */);
			//
			Stream result = null;
			IntPtr memoryHandle = APIsKernel32.GlobalLock(new HandleRef(null, yHandle));
			try
			{
				uint memSize = APIsKernel32.GlobalSize(new HandleRef(null, yHandle));
				byte[] byteArray = new byte[memSize];
				Marshal.Copy(memoryHandle, byteArray, 0, System.Convert.ToInt32(memSize));
				int arrayOffset = 0;
				//
				if (yDetectSerializedObject && _serializedObjectID.Length > 0 && memSize > _serializedObjectID.Length)
				{
					yIsSerializedObject = true;
					for (int i = 0; i < _serializedObjectID.Length; i++)
					{
						if (_serializedObjectID[i] != byteArray[i])
						{
							yIsSerializedObject = false;
							break;
						}
					}
					if (yIsSerializedObject)
					{
						arrayOffset = _serializedObjectID.Length;
					}
				}
				//
				result = new MemoryStream(byteArray, arrayOffset, System.Convert.ToInt32(memSize - arrayOffset));
			}
			finally
			{
				APIsKernel32.GlobalUnlock(new HandleRef(null, yHandle));
			}
			//
			return result;
		}

		/// <summary>
		/// Reads a null-terminated string from the locked block, as UTF-16 when yUnicode is true
		/// and as ANSI otherwise. The block is unlocked afterwards.
		/// </summary>
		private String ReadStringFromHandle(IntPtr yHandle, bool yUnicode)
		{
			String result = null;
			IntPtr memory = APIsKernel32.GlobalLock(new HandleRef(null, yHandle));
			try
			{
				if (yUnicode)
				{
					result = Marshal.PtrToStringUni(memory);
				}
				else
				{
					result = Marshal.PtrToStringAnsi(memory);
				}
			}
			finally
			{
				APIsKernel32.GlobalUnlock(new HandleRef(null, yHandle));
			}
			return result;
		}

		/// <summary>
		/// Only an HRESULT of exactly 0 counts as success, so positive success codes such as
		/// S_FALSE are treated as failures by every caller.
		/// </summary>
		private bool Succeeded(int hr)
		{
			return (hr == 0);
		}

		private bool Failed(int hr)
		{
			return (hr < 0);
		}
		#endregion
		#endregion

		#region Derived further methods
		/// <summary>
		/// Unlike GetFormats, this method prefers the OLE object over the COM-types object. It asks
		/// whether the format at the given lindex is available in the allowed media, and any
		/// exception gives false.
		/// </summary>
		internal bool GetIsDataContentTYMED(DataFormats.Format yFormat, int yIndex, System.Runtime.InteropServices.ComTypes.TYMED yAllowedFormat)
		{
			bool result = false;
			//
			try
			{
				if (_oleDataObject != null)
				{
					result = GetIsDataFormatFromOLE((ushort)yFormat.Id, yIndex, (int)yAllowedFormat);
				}
				else if (_ctDataObject != null)
				{
					result = GetIsDataFormatFromCT((short)yFormat.Id, yIndex, yAllowedFormat);
				}
			}
			catch
			{
				result = false;
			}
			//
			return result;
		}

		/// <summary>
		/// Fetches the format at the given index with storage, stream or HGLOBAL allowed, and
		/// writes it to yStream according to the medium the source chose. The OLE object is used
		/// when present, otherwise the COM-types object. Exceptions, including those rethrown by
		/// SaveCTIStreamToStream, make the method return false.
		/// </summary>
		internal bool SaveContentToStream(DataFormats.Format yFormat, int yIndex, Stream yStream)
		{
			bool result = false;
			//
			try
			{
				if (_oleDataObject != null)
				{
					APIsStructs.STGMEDIUM mediumOLE = new APIsStructs.STGMEDIUM();
					if (GetDataMediumFromOLE((ushort)yFormat.Id, yIndex, (int)(System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTORAGE | System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTREAM | System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL),
						out mediumOLE))
					{
						try
						{
							if (mediumOLE.unionmember != IntPtr.Zero)
							{
								if (mediumOLE.tymed == (int)System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTORAGE)
								{
									COMInterfaces.IStorage ipIStorage = (COMInterfaces.IStorage)Marshal.GetTypedObjectForIUnknown(mediumOLE.unionmember, typeof(COMInterfaces.IStorage));
									if (SaveCOMInterfacesIStorageToStreamOLE(ipIStorage, yStream))
									{
										result = true;
									}
								}
								else if (mediumOLE.tymed == (int)System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTREAM)
								{
									System.Runtime.InteropServices.ComTypes.IStream ipIStream = (System.Runtime.InteropServices.ComTypes.IStream)Marshal.GetTypedObjectForIUnknown(mediumOLE.unionmember, typeof(System.Runtime.InteropServices.ComTypes.IStream));
									if (SaveCTIStreamToStream(ipIStream, yStream))
									{
										result = true;
									}
								}
								else if (mediumOLE.tymed == (int)System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL)
								{
									bool ignored = false;
									// The HGLOBAL is copied into a managed stream before writing,
									// and that copy is disposed by the using block while the
									// medium is still released in the finally.
									using (Stream subStreamHGLOBAL = ReadByteStreamFromHandle(mediumOLE.unionmember, false, ref ignored))
									{
										StreamHelper.WriteStreamToStream(subStreamHGLOBAL, yStream, null, null, false, default(CancellationToken));
									}
								}
							}
						}
						finally
						{
							APIsOle32.ReleaseStgMedium(mediumOLE);
						}
					}
				}
				else
				{
					System.Runtime.InteropServices.ComTypes.STGMEDIUM mediumCT;
					if (_ctDataObject != null &&
						GetDataMediumFromCT((short)yFormat.Id, yIndex, System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL |
						System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTREAM | System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTORAGE, out mediumCT))
					{
						try
						{
							if (mediumCT.unionmember != IntPtr.Zero)
							{
								if (mediumCT.tymed == System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTORAGE)
								{
									COMInterfaces.IStorage ipIStorage = (COMInterfaces.IStorage)Marshal.GetTypedObjectForIUnknown(mediumCT.unionmember, typeof(COMInterfaces.IStorage));
									if (SaveCOMInterfacesIStorageToStreamCT(ipIStorage, yStream))
									{
										result = true;
									}
								}
								else if (mediumCT.tymed == System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTREAM)
								{
									System.Runtime.InteropServices.ComTypes.IStream ipIStream = (System.Runtime.InteropServices.ComTypes.IStream)Marshal.GetTypedObjectForIUnknown(mediumCT.unionmember, typeof(System.Runtime.InteropServices.ComTypes.IStream));
									if (SaveCTIStreamToStream(ipIStream, yStream))
									{
										result = true;
									}
								}
								else if (mediumCT.tymed == System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL)
								{
									bool ignored = false;
									using (Stream subStreamHGLOBAL = ReadByteStreamFromHandle(mediumCT.unionmember, false, ref ignored))
									{
										StreamHelper.WriteStreamToStream(subStreamHGLOBAL, yStream, null, null, false, default(CancellationToken));
									}
								}
							}
						}
						finally
						{
							ReleaseCTMedium(mediumCT);
						}
					}
				}
			}
			catch
			{
				result = false;
			}
			//
			return result;
		}

		/// <summary>
		/// Uses the same media request and dispatch as SaveContentToStream. Storage and stream
		/// media report their Stat data, an HGLOBAL gives default statistics, and any failure
		/// leaves the default-constructed result.
		/// </summary>
		internal NativeDragDropDataObjectStats GetStats(DataFormats.Format yFormat, int yIndex)
		{
			NativeDragDropDataObjectStats result = new NativeDragDropDataObjectStats();

			try
			{
				if (_oleDataObject != null)
				{
					APIsStructs.STGMEDIUM mediumOLE = new APIsStructs.STGMEDIUM();
					if (GetDataMediumFromOLE((ushort)yFormat.Id, yIndex, (int)(System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTORAGE | System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTREAM | System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL),
						out mediumOLE))
					{
						try
						{
							if (mediumOLE.unionmember != IntPtr.Zero)
							{
								if (mediumOLE.tymed == (int)System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTORAGE)
								{
									COMInterfaces.IStorage ipIStorage = (COMInterfaces.IStorage)Marshal.GetTypedObjectForIUnknown(mediumOLE.unionmember, typeof(COMInterfaces.IStorage));
									result = GetCOMInterfacesIStorageStats(ipIStorage);
								}
								else if (mediumOLE.tymed == (int)System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTREAM)
								{
									System.Runtime.InteropServices.ComTypes.IStream ipIStream = (System.Runtime.InteropServices.ComTypes.IStream)Marshal.GetTypedObjectForIUnknown(mediumOLE.unionmember, typeof(System.Runtime.InteropServices.ComTypes.IStream));
									result = GetCTIStreamStats(ipIStream);
								}
								else if (mediumOLE.tymed == (int)System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL)
								{
									result = new NativeDragDropDataObjectStats();
								}
							}
						}
						finally
						{
							APIsOle32.ReleaseStgMedium(mediumOLE);
						}
					}
				}
				else
				{
					System.Runtime.InteropServices.ComTypes.STGMEDIUM mediumCT;
					if (_ctDataObject != null &&
						GetDataMediumFromCT((short)yFormat.Id, yIndex, System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL |
						System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTREAM | System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTORAGE, out mediumCT))
					{
						try
						{
							if (mediumCT.unionmember != IntPtr.Zero)
							{
								if (mediumCT.tymed == System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTORAGE)
								{
									COMInterfaces.IStorage ipIStorage = (COMInterfaces.IStorage)Marshal.GetTypedObjectForIUnknown(mediumCT.unionmember, typeof(COMInterfaces.IStorage));
									result = GetCOMInterfacesIStorageStats(ipIStorage);
								}
								else if (mediumCT.tymed == System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTREAM)
								{
									System.Runtime.InteropServices.ComTypes.IStream ipIStream = (System.Runtime.InteropServices.ComTypes.IStream)Marshal.GetTypedObjectForIUnknown(mediumCT.unionmember, typeof(System.Runtime.InteropServices.ComTypes.IStream));
									result = GetCTIStreamStats(ipIStream);
								}
								else if (mediumCT.tymed == System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL)
								{
									result = new NativeDragDropDataObjectStats();
								}
							}
						}
						finally
						{
							ReleaseCTMedium(mediumCT);
						}
					}
				}
			}
			catch
			{
			}

			//
			return result;
		}

		/// <summary>
		/// Prefers the Unicode "FileGroupDescriptorW" and falls back to the ANSI
		/// "FileGroupDescriptor". The block holds a uint count followed by packed descriptors, and
		/// the pointer advances by the chosen struct's size. For example, 3 Unicode items are read
		/// at offset 4 plus 0, 1 and 2 times the size of FILEDESCRIPTORW. Any read error yields an
		/// empty array.
		/// </summary>
		private APIsStructs.FILEDESCRIPTOR[] GetFileDescriptorArrayFromOLE()
		{
			APIsStructs.FILEDESCRIPTOR[] array = new APIsStructs.FILEDESCRIPTOR[0];
			APIsStructs.STGMEDIUM medium = new APIsStructs.STGMEDIUM();
			Type fileDescriptorType = null;

			if (GetDataMediumFromOLE("FileGroupDescriptorW", (int)System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL, out medium))
			{
				fileDescriptorType = typeof(APIsStructs.FILEDESCRIPTORW);
			}
			else if (GetDataMediumFromOLE("FileGroupDescriptor", (int)System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL, out medium))
			{
				fileDescriptorType = typeof(APIsStructs.FILEDESCRIPTORA);
			}
			else
			{
				return new APIsStructs.FILEDESCRIPTOR[0];
			}
			if (fileDescriptorType != null)
			{
				//
				try
				{
					if (medium.unionmember != IntPtr.Zero)
					{
						HandleRef hDrop = new HandleRef(null, medium.unionmember);
						IntPtr pointer = APIsKernel32.GlobalLock(hDrop);
						try
						{
							// The count is taken from the first field of FILEGROUPDESCRIPTORW, for
							// both the Unicode and the ANSI layout.
							APIsStructs.FILEGROUPDESCRIPTORW fileGroupDescriptor = (APIsStructs.FILEGROUPDESCRIPTORW)Marshal.PtrToStructure(pointer, typeof(APIsStructs.FILEGROUPDESCRIPTORW));
							array = new APIsStructs.FILEDESCRIPTOR[fileGroupDescriptor.cItems];
							// Pointer arithmetic goes through Int64 so that it works the same for
							// 32-bit and 64-bit pointers.
							pointer = (IntPtr)((Int64)pointer + Marshal.SizeOf(typeof(uint)));
							for (int i = 0; i < fileGroupDescriptor.cItems; i++)
							{
								array[i] = new APIsStructs.FILEDESCRIPTOR();
								if (fileDescriptorType == typeof(APIsStructs.FILEDESCRIPTORW))
								{
									APIsStructs.FILEDESCRIPTORW fileDescriptorW = (APIsStructs.FILEDESCRIPTORW)Marshal.PtrToStructure(pointer, typeof(APIsStructs.FILEDESCRIPTORW));
									array[i].Import(fileDescriptorW);
								}
								else
								{
									APIsStructs.FILEDESCRIPTORA fileDescriptorA = (APIsStructs.FILEDESCRIPTORA)Marshal.PtrToStructure(pointer, typeof(APIsStructs.FILEDESCRIPTORA));
									array[i].Import(fileDescriptorA);
								}
								pointer = (IntPtr)((Int64)pointer + Marshal.SizeOf(fileDescriptorType));
							}
						}
						catch
						{
							array = new APIsStructs.FILEDESCRIPTOR[0];
						}
						finally
						{
							APIsKernel32.GlobalUnlock(hDrop);
						}
					}
				}
				finally
				{
					APIsOle32.ReleaseStgMedium(medium);
				}
			}
			return array;
		}

		/// <summary>
		/// Reads descriptors from the OLE object when present, otherwise from the COM-types object,
		/// and returns an empty array when neither is set.
		/// </summary>
		private APIsStructs.FILEDESCRIPTOR[] GetFileDescriptorArray()
		{
			if (_oleDataObject != null)
			{
				return GetFileDescriptorArrayFromOLE();
			}
			else if (_ctDataObject != null)
			{
				return GetFileDescriptorArrayFromCT();
			}
			return new APIsStructs.FILEDESCRIPTOR[0];
		}

		private APIsStructs.FILEDESCRIPTOR[] GetFileDescriptorArrayFromCT()
		{
			APIsStructs.FILEDESCRIPTOR[] array = new APIsStructs.FILEDESCRIPTOR[0];
			System.Runtime.InteropServices.ComTypes.STGMEDIUM medium;
			Type fileDescriptorType = null;

			if (GetDataMediumFromCT("FileGroupDescriptorW", System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL, out medium))
			{
				fileDescriptorType = typeof(APIsStructs.FILEDESCRIPTORW);
			}
			else if (GetDataMediumFromCT("FileGroupDescriptor", System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL, out medium))
			{
				fileDescriptorType = typeof(APIsStructs.FILEDESCRIPTORA);
			}
			else
			{
				return new APIsStructs.FILEDESCRIPTOR[0];
			}
			if (fileDescriptorType != null)
			{
				//
				try
				{
					if (medium.unionmember != IntPtr.Zero)
					{
						HandleRef hDrop = new HandleRef(null, medium.unionmember);
						IntPtr pointer = APIsKernel32.GlobalLock(hDrop);
						try
						{
							// Reads the item count directly as the first 32-bit value, then moves
							// past it to the first descriptor.
							int dwCount = Marshal.ReadInt32(pointer, 0);
							array = new APIsStructs.FILEDESCRIPTOR[dwCount];
							pointer = (IntPtr)((Int64)pointer + Marshal.SizeOf(typeof(uint)));
							//
							for (int i = 0; i < dwCount; i++)
							{
								array[i] = new APIsStructs.FILEDESCRIPTOR();
								if (fileDescriptorType == typeof(APIsStructs.FILEDESCRIPTORW))
								{
									APIsStructs.FILEDESCRIPTORW fileDescriptorW = (APIsStructs.FILEDESCRIPTORW)Marshal.PtrToStructure(pointer, typeof(APIsStructs.FILEDESCRIPTORW));
									array[i].Import(fileDescriptorW);
								}
								else
								{
									APIsStructs.FILEDESCRIPTORA fileDescriptorA = (APIsStructs.FILEDESCRIPTORA)Marshal.PtrToStructure(pointer, typeof(APIsStructs.FILEDESCRIPTORA));
									array[i].Import(fileDescriptorA);
								}
								pointer = (IntPtr)((Int64)pointer + Marshal.SizeOf(fileDescriptorType));
							}

						}
						catch
						{
							array = new APIsStructs.FILEDESCRIPTOR[0];
						}
						finally
						{
							APIsKernel32.GlobalUnlock(hDrop);
						}
					}
				}
				finally
				{
					ReleaseCTMedium(medium);
				}
			}
			return array;
		}

		/// <summary>
		/// Looks for FileDrop first through OLE, then through the COM-types object, and last
		/// through the Windows Forms object's GetData. The first medium obtained decides the
		/// result, even when its list is empty. With no source, an empty array is returned, never
		/// null.
		/// </summary>
		private String[] GetFileNames()
		{
			String[] result = new String[0];
			//
			APIsStructs.STGMEDIUM medium;
			if (GetDataMediumFromOLE(DataFormats.FileDrop, (int)(System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL | System.Runtime.InteropServices.ComTypes.TYMED.TYMED_FILE), out medium))
			{
				try
				{
					result = ReadFileListFromHandle(medium.unionmember);
				}
				finally
				{
					APIsOle32.ReleaseStgMedium(medium);
				}
			}
			else
			{
				System.Runtime.InteropServices.ComTypes.STGMEDIUM mediumCT;
				if (GetDataMediumFromCT(DataFormats.FileDrop, System.Runtime.InteropServices.ComTypes.TYMED.TYMED_FILE | System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL, out mediumCT))
				{
					try
					{
						result = ReadFileListFromHandle(mediumCT.unionmember);
					}
					finally
					{
						ReleaseCTMedium(mediumCT);
					}

				}
				else if (_iDataObject != null)
				{
					String[] iDataObjectFiles = _iDataObject.GetData(DataFormats.FileDrop) as String[];
					if (iDataObjectFiles != null)
					{
						result = iDataObjectFiles;
					}
				}
			}
			//
			return result;
		}

		/// <summary>
		/// Serializes a storage into yStream. The lock bytes live on a new HGLOBAL that is freed
		/// when they are released. A compound file is created on them, the source storage is copied
		/// in, flushed and committed, and the committed byte count is then copied from the HGLOBAL
		/// to yStream.
		/// </summary>
		private bool SaveCOMInterfacesIStorageToStreamOLE(COMInterfaces.IStorage yStorage, Stream yStream)
		{
			bool result = false;
			//
			APIsEnums.STGM STGM_CREATE = APIsEnums.STGM.STGM_CREATE;
			APIsEnums.STGM STGRM_READWRITE = APIsEnums.STGM.STGM_READWRITE;
			APIsEnums.STGM STGM_SHARE_EXCLUSIVE = APIsEnums.STGM.STGM_SHARE_EXCLUSIVE;
			COMInterfaces.ILockBytes lockBytes = null;
			//
			int hr = APIsOle32.CreateILockBytesOnHGlobal(IntPtr.Zero, true, out lockBytes);
			if (hr != 0)
			{
				// A failing HRESULT is replaced by the last Win32 error when that error is
				// non-zero, and the result is then thrown as an exception.
				int hrLastError = Marshal.GetLastWin32Error();
				if (hrLastError != 0) hr = hrLastError;
				//
				Marshal.ThrowExceptionForHR(hr);
			}
			try
			{
				COMInterfaces.IStorage childStorage = null;
				hr = APIsOle32.StgCreateDocfileOnILockBytes(lockBytes, STGM_CREATE | STGRM_READWRITE | STGM_SHARE_EXCLUSIVE, 0, out childStorage);
				if (hr != 0)
				{
					int hrLastError = Marshal.GetLastWin32Error();
					if (hrLastError != 0) hr = hrLastError;
					//
					Marshal.ThrowExceptionForHR(hr);
				}
				try
				{
					// With no exclusions, CopyTo copies every element of the source storage into
					// the new compound file.
					yStorage.CopyTo(0, null, IntPtr.Zero, childStorage);
					//
					// Jetzt müssen die gesetzten Informationen in das interne Handle geschrieben werden.
					lockBytes.Flush();
					childStorage.Commit(0);
					System.Runtime.InteropServices.ComTypes.STATSTG statstg = new System.Runtime.InteropServices.ComTypes.STATSTG();
					// Stat is called after Commit so that the size covers the committed data, and
					// that size bounds the copy from the HGLOBAL.
					lockBytes.Stat(out statstg, 1 /*STATFLAG_NONAME*/);
					IntPtr hGlobalHandle = APIsOle32.GetHGlobalFromILockBytes(lockBytes);
					HandleRef hrHGlobal = new HandleRef(_oleDataObject, hGlobalHandle);
					IntPtr memoryHandle = APIsKernel32.GlobalLock(hrHGlobal);
					try
					{
						byte[] byteArray = new byte[statstg.cbSize];
						Marshal.Copy(memoryHandle, byteArray, 0, System.Convert.ToInt32(statstg.cbSize));
						yStream.Write(byteArray, 0, System.Convert.ToInt32(statstg.cbSize));
						result = true;
					}
					finally
					{
						APIsKernel32.GlobalUnlock(hrHGlobal);
					}
				}
				finally
				{
					Marshal.ReleaseComObject(childStorage);
				}
			}
			finally
			{
				Marshal.ReleaseComObject(lockBytes);
			}
			//
			return result;
		}

		/// <summary>
		/// Same steps as the OLE variant. Only the owner object in the HandleRef differs.
		/// </summary>
		private bool SaveCOMInterfacesIStorageToStreamCT(COMInterfaces.IStorage yStorage, Stream yStream)
		{
			bool result = false;
			//
			APIsEnums.STGM STGM_CREATE = APIsEnums.STGM.STGM_CREATE;
			APIsEnums.STGM STGRM_READWRITE = APIsEnums.STGM.STGM_READWRITE;
			APIsEnums.STGM STGM_SHARE_EXCLUSIVE = APIsEnums.STGM.STGM_SHARE_EXCLUSIVE;
			COMInterfaces.ILockBytes lockBytes = null;
			//
			int hr = APIsOle32.CreateILockBytesOnHGlobal(IntPtr.Zero, true, out lockBytes);
			if (hr != 0)
			{
				int hrLastError = Marshal.GetLastWin32Error();
				if (hrLastError != 0) hr = hrLastError;
				//
				Marshal.ThrowExceptionForHR(hr);
			}
			try
			{
				COMInterfaces.IStorage childStorage = null;
				hr = APIsOle32.StgCreateDocfileOnILockBytes(lockBytes, STGM_CREATE | STGRM_READWRITE | STGM_SHARE_EXCLUSIVE, 0, out childStorage);
				if (hr != 0)
				{
					int hrLastError = Marshal.GetLastWin32Error();
					if (hrLastError != 0) hr = hrLastError;
					//
					Marshal.ThrowExceptionForHR(hr);
				}
				try
				{
					yStorage.CopyTo(0, null, IntPtr.Zero, childStorage);
					//
					// Jetzt müssen die gesetzten Informationen in das interne Handle geschrieben werden.
					lockBytes.Flush();
					childStorage.Commit(0);
					System.Runtime.InteropServices.ComTypes.STATSTG statstg = new System.Runtime.InteropServices.ComTypes.STATSTG();
					lockBytes.Stat(out statstg, 1 /*STATFLAG_NONAME*/);
					IntPtr hGlobalHandle = APIsOle32.GetHGlobalFromILockBytes(lockBytes);
					HandleRef hrHGlobal = new HandleRef(_ctDataObject, hGlobalHandle);
					IntPtr memoryHandle = APIsKernel32.GlobalLock(hrHGlobal);
					try
					{
						byte[] byteArray = new byte[statstg.cbSize];
						Marshal.Copy(memoryHandle, byteArray, 0, System.Convert.ToInt32(statstg.cbSize));
						yStream.Write(byteArray, 0, System.Convert.ToInt32(statstg.cbSize));
						result = true;
					}
					finally
					{
						APIsKernel32.GlobalUnlock(hrHGlobal);
					}
				}
				finally
				{
					Marshal.ReleaseComObject(childStorage);
				}
			}
			finally
			{
				Marshal.ReleaseComObject(lockBytes);
			}
			//
			return result;
		}

		/// <summary>
		/// When Stat succeeds, reads exactly the reported size in 262144-byte chunks. For example,
		/// 300000 bytes are read as 262144 and then 37856. When Stat throws, it reads until Read
		/// reports zero bytes. Exceptions set the result to false and are rethrown to the caller.
		/// </summary>
		private bool SaveCTIStreamToStream(System.Runtime.InteropServices.ComTypes.IStream yIStream, Stream yStream)
		{
			bool result = false;
			try
			{
				//
				// Falls es geht, die große Methode liefern, da andere Stream-Formen das Ergebnis 'durcheinanderbringen'
				System.Runtime.InteropServices.ComTypes.STATSTG statstg = new System.Runtime.InteropServices.ComTypes.STATSTG();
				bool stated = false;
				try
				{
					yIStream.Stat(out statstg, 1 /*STATFLAG_NONAME*/);
					stated = true;
				}
				catch { }
				if (stated)
				{
					int size = System.Convert.ToInt32(statstg.cbSize);
					if (size > 0)
					{
						int sizeRead = 262144;
						int restSize = size;
						byte[] bytes = null;
						while (restSize > 0)
						{
							if (bytes == null) bytes = new byte[sizeRead];
							int currentRead = 262144;
							if (currentRead > restSize) currentRead = restSize;
							// No count pointer is passed here, so each chunk is assumed to arrive
							// in full, as in GetDataFromCTIStream.
							yIStream.Read(bytes, currentRead, IntPtr.Zero);
							yStream.Write(bytes, 0, currentRead);
							restSize -= currentRead;
						}
					}
					result = true;
				}
				// Funktioniert trotz der geänderte Streampositionen
				else
				{
					int sizeRead = 262144;
					byte[] bytes = null;
					bool eosReached = false;
					// Unmanaged space for one int receives the byte count of each Read call, and
					// it is freed in the finally even when Read throws.
					IntPtr snRead = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(int)));
					try
					{
						while (!eosReached)
						{
							if (bytes == null) bytes = new byte[sizeRead];
							int currentRead = sizeRead;
							yIStream.Read(bytes, currentRead, snRead);
							int readcount = Marshal.ReadInt32(snRead);
							if (readcount > 0)
							{
								yStream.Write(bytes, 0, readcount);
							}
							else
							{
								eosReached = true;
							}
						}
						result = true;
					}
					finally
					{
						Marshal.FreeCoTaskMem(snRead);
					}
				}
			}
			catch
			{
				result = false;
				throw;
			}
			//
			return result;
		}

		/// <summary>
		/// Returns default statistics when Stat throws, otherwise the size and the times converted
		/// by GetFromSTATSTG.
		/// </summary>
		private NativeDragDropDataObjectStats GetCOMInterfacesIStorageStats(COMInterfaces.IStorage yStorage)
		{
			NativeDragDropDataObjectStats result = new NativeDragDropDataObjectStats();
			//
			System.Runtime.InteropServices.ComTypes.STATSTG pStatstg = new System.Runtime.InteropServices.ComTypes.STATSTG();
			bool statted = false;
			try
			{
				yStorage.Stat(out pStatstg, 0 /*STATFLAG_DEFAULT*/);
				statted = true;
			}
			catch { }
			if (statted)
			{
				result = GetFromSTATSTG(pStatstg);
			}
			//
			return result;
		}

		/// <summary>
		/// STATFLAG_NONAME keeps Stat from returning a name. A failing Stat leaves the default
		/// statistics.
		/// </summary>
		private NativeDragDropDataObjectStats GetCTIStreamStats(System.Runtime.InteropServices.ComTypes.IStream yIStream)
		{
			NativeDragDropDataObjectStats result = new NativeDragDropDataObjectStats();
			try
			{
				// Falls es geht, die große Methode liefern, da andere Stream-Formen das Ergebnis 'durcheinanderbringen'
				System.Runtime.InteropServices.ComTypes.STATSTG pstatstg = new System.Runtime.InteropServices.ComTypes.STATSTG();
				bool statted = false;
				try
				{
					yIStream.Stat(out pstatstg, 1 /*STATFLAG_NONAME*/);
					statted = true;
				}
				catch { }
				if (statted)
				{
					result = GetFromSTATSTG(pstatstg);
				}
			}
			catch
			{
				throw;
			}
			return result;
		}
		#endregion

		#region INativeDragDroppedFilesProvider Members
		/// <summary>
		/// True when either of the two named formats is reported present. Auto conversion adds
		/// nothing here, because these names have no alternatives.
		/// </summary>
		bool INativeDragDroppedFilesProvider.HasOutlookItems
		{
			get
			{
				return (GetDataPresent("RenPrivateSourceFolder") ||
					GetDataPresent("RenPrivateMessages"));
			}
		}

		/// <summary>
		/// Each call uses auto conversion, so every file name format is also checked under its
		/// mapped names. Without a Windows Forms object, the format must be available in one of the
		/// four storage media.
		/// </summary>
		bool INativeDragDroppedFilesProvider.HasFiles
		{
			get
			{
				return (GetDataPresent("FileName") ||
					GetDataPresent("FileNameW") ||
					GetDataPresent("FileDrop") ||
					GetDataPresent("FileGroupDescriptor") ||
					GetDataPresent("FileGroupDescriptorW"));
			}
		}

		/// <summary>
		/// Runs the same recipient-format test as LoadDroppedFiles, comparing names with
		/// StringHelpers.EqualsCI, and returns at the first match. Without a COM-types object the
		/// enumeration is empty and the result is false.
		/// </summary>
		bool INativeDragDroppedFilesProvider.HasDirectObjects
		{
			get
			{
				foreach (System.Runtime.InteropServices.ComTypes.FORMATETC format in EnumerateDataFormatsFromCT())
				{
					DataFormats.Format formater = DataFormats.GetFormat(format.cfFormat);
					if (formater != null && StringHelpers.EqualsCI(formater.Name, "msoffice 8.0 recipient"))
					{
						return true;
					}
				}
				return false;
			}
		}
		#endregion
	}

}
