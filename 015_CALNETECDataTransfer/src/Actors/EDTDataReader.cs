using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using CALNETEC.Common;
using CALNETEC.DataTransfer.Primitives;

namespace CALNETEC.DataTransfer.Actors {
	#region class EDTDataReader : CALNETEC.Common.MarshalByRefWithLifetimeManagement, IEDTReader
	//Class:			EDTDataReader
	//Base Classes:		MarshalByRefWithLifetimeManagement, IEDTReader
	//Purpose:			Reads an EDT package see CALNETEC.DataTransfer.Primitives.EDTXml
    [Serializable]
	public class EDTDataReader : MarshalByRefWithLifetimeManagement, IEDTReader {
		#region members

		private static DebugLog.LogChannel			_logChannel = DebugLog.LogChannel.GetLogChannel("EDTDataReader");
		private XmlReader							_reader;
		private XmlSerializer						_serializerTable;
		private EDTDataTable						_currentTable;
		private EDTManipulationInfo					_currentManipulationContext;
		private bool								_autoClose = true;
		private EnumWalker							_manipulationTypeWalker;
		#endregion

		#region constructor

		//Function:			Construktor EDTDataReader(XmlReader yReader, bool yAutoClose)
		//Input:			yReader as XmlReader
		//					the XmlReader of the EDT-Package
		//					yAutoClose as bool
		//					whether the reader is closed on dispose
		//Description:		the reader from which the EDT-Packages should be read
		public EDTDataReader(XmlReader yReader, bool yAutoClose) {
			_autoClose = yAutoClose;
			_reader = yReader;
			Init();
		}
		
		//Function:			Construktor EDTDataReader(TextReader yReader, bool yAutoClose)
		//Input:			yReader as TextReader
		//					the TextReader of the EDT-Package
		//					yAutoClose as bool
		//					whether the reader is closed on dispose
		//Description:		the reader from which the EDT-Packages should be read
		public EDTDataReader(TextReader yReader, bool yAutoClose) {
			_autoClose = yAutoClose;
			XmlTextReader textReader = new XmlTextReader(yReader);
			textReader.DtdProcessing = DtdProcessing.Prohibit;
			textReader.XmlResolver = null;
			_reader = textReader;
			Init();
		}
		
		private void Init() {
			_manipulationTypeWalker = new EnumWalker(typeof(EDTManipulationType));
			
			_serializerTable = new XmlSerializer(typeof(EDTDataTable));
			
			StartSponsoring();
		}
		#endregion

		#region protected interface

		protected override void Dispose(bool yInDispose) {
			base.Dispose(yInDispose);
			
			// The reader is only closed when AutoClose is set; otherwise the caller keeps
			// ownership of it.
			if(_autoClose && _reader != null) {
				_reader.Close();
				_reader = null;
			}
		}
		#endregion

		#region public interface

		//Function:			BOOL ReadNextTable()
		//Output:			BOOL, true if parsing successful, else false
		//Description:		reads the next table of the Stream and stores it in CALNETEC.DataTransfer.EDTDataTable
		public bool ReadNextTable() {
			if(_reader == null) {
				return false;
			}
			bool success = false;
			
			// A context is only read before the first table; later calls search for the next table
			// directly, so a table after a second context element keeps the first context unless
			// NextManipulationContext is called.
			if(_currentManipulationContext == null && !NextManipulationContext()) {
				//already parse all
				return false;
			}
			if(ReadTillStartElement(EDTXml.Prefix+":"+EDTXml.TableElementName)) {
				// Deserialize starts at the table start element the search left the reader on, and
				// consumes the whole table element.
				Object temp = _serializerTable.Deserialize(_reader); //EDT-File
				if(temp is EDTDataTable) {
					_currentTable = (EDTDataTable)temp;
				}
				// Success is reported even when the result is not an EDTDataTable; DataTable then
				// still holds the previous table.
				success = true;
			} else {
				success = false;                             
			}
			return success;
		}
		
		//Function:			BOOL NextManipulationContext()
		//Output:			BOOL, true if parsing successful, else false
		//Description:		reads the next ManipulationsContext of the Stream and stores its information in CALNETEC.DataTransfer.EDTDataTable
		public bool NextManipulationContext() {
			if(_reader == null) {
				return false;
			}
			bool success = false;
			if(ReadTillStartElement(EDTXml.Prefix+":"+EDTXml.ManipulationElementName)) {
				InterpreteManipulationElement();  
				// Steps into the context's children so the next table search starts inside this
				// context rather than at its start element.
				_reader.Read();
				success = true;
			} else {
				success = false;                             
			}
			return success;
		}
		
		//Function:			EDTDataTable get_DataTable()
		//Output:			EDTDataTable
		//Description:		returns the read table
		public EDTDataTable DataTable {
			get {                        
				return _currentTable;
			}
		}
		
		//Function:			EDTManipulationInfo ManipulationContext
		//Output:			EDTManipulationInfo
		//Description:		returns the current manipulation context
		public EDTManipulationInfo ManipulationContext {
			get {
				return _currentManipulationContext;
			}
		}
		
		//Function:			Close()
		//Input:			-
		//
		//Description:		closes the datatransfer-package
		public void Close() {
			Dispose();
		}
		
		#endregion
		
		//Function:			Boolean ReadTillStartElement(String yElementName)
		//Input:			yElementName as String
		//					the name of the XmlElement to search
		//
		//Description:		searches for the  XmlElement yElementName from the current position or the next
		//					XmlElement
		private bool ReadTillStartElement(string yElementName) {
			return ReadTillEarliestStartElement(new string[] {yElementName});
		}
		
		//Function:			Boolean ReadTillEarliestStartElement(String[] yElementNames)
		//Input:			yElementNames as String[]
		//					the name of the XmlElement to search
		//
		//Description:		searches the earliest XmlElement in yElementNames from the current position or the next
		//					XmlElement
		private bool ReadTillEarliestStartElement(string[] yElementNames) {
			if(_reader == null) {
				return false;
			}
			bool found = false;
			if(_reader.ReadState == ReadState.Initial) {
				if(!_reader.Read()) {
					//empty input
					return false;
				}
			}
			if(_reader.ReadState != ReadState.Interactive) {
				//no items
				return false;
			}
			// deepness counts open non-empty elements entered during this search; an end element
			// with nothing opened here means the search has left the parent element.
			bool stop = _reader.EOF;
			int deepness = 0;
			while(!stop) {
				bool read = true;
				
				// Empty elements are skipped for counting because they produce no end element; an
				// empty table or context element is therefore never matched.
				if(_reader.IsStartElement() && !_reader.IsEmptyElement) {
					deepness++;
					
					if(Array.IndexOf(yElementNames, _reader.Name) >= 0) {//string comparation should work fine
						stop = true;
						found = true;
						// The reader stays on the matched start element so the caller can parse
						// it.
						read = false;
					}
				} else if(_reader.NodeType == XmlNodeType.EndElement && !_reader.IsEmptyElement) {
					deepness--;
					if(deepness < 0) {
						//_reader can not read anymore node on same deepness
						stop = true;
					}
				}
				if(read) {
					if(!_reader.Read()) {
						stop = true;
					}
				} else {
					// do not read anymore - current position is on wanted node
					stop = true;
				}
			}
			return found;
		}
		
		//Function:				void InterpreteManipulationElement()
		//Description:			Reads information for the current Manipulation Context from _reader and writes it to _currentManipulationContext
		private void InterpreteManipulationElement() {
			if(_reader != null && _reader.Name == EDTXml.Prefix + ":" + EDTXml.ManipulationElementName) {
				EDTManipulationInfo tempManipulationInfo = null;
				bool firsttime = true;
				// The first pass calls MoveToFirstAttribute and every later pass
				// MoveToNextAttribute; the loop stops at the type attribute or after the last
				// attribute.
				while((firsttime && _reader.MoveToFirstAttribute()) || (!firsttime && _reader.MoveToNextAttribute())) {
					firsttime = false;
					string name = _reader.Name;
					string value = string.Empty;
					if(_reader.HasValue) {
						value = _reader.Value;
					}
					if(name == EDTXml.Prefix + ":" + EDTXml.ManipulationTypeAttributeName) {
						// The attribute holds the enum member name, for example "UpdateOrInsert"
						// for 1.
						tempManipulationInfo = new EDTManipulationInfo((EDTManipulationType)_manipulationTypeWalker.GetValueFromName(value));
						break;
					}
				}
				// Returns from the attributes to the element so the following Read moves into its
				// content.
				_reader.MoveToElement();
				
				if(tempManipulationInfo == null) {
					// A context without a type attribute is treated as Undefined.
					tempManipulationInfo = new EDTManipulationInfo(EDTManipulationType.Undefined);
				}
				_currentManipulationContext = tempManipulationInfo;
			}
		}

		public bool AutoClose {
			get {
				return _autoClose;
			}
			set {
				_autoClose = value;
			}
		}
	}
	#endregion
}
