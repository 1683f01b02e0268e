using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.Remoting.Lifetime;
using CALNETEC.Common;
using CALNETEC.DataTransfer.Primitives;

namespace CALNETEC.DataTransfer.Actors {
	#region class EDTDataWriter : CALNETEC.Common.MarshalByRefWithLifetimeManagement, IEDTWriter
	//Class:			EDTDataWriter
	//Base Classes:		MarshalByRefWithLifetimeManagement, IEDTWriter
	//Purpose:			writes an EDT package see CALNETEC.DataTransfer.Primitives.EDTXml
    [Serializable]
	public class EDTDataWriter : MarshalByRefWithLifetimeManagement, IEDTWriter {
		#region members

		private XmlWriter							_writer;
		private bool								_started;
		private XmlSerializer						_serializerTables;
		private EDTManipulationInfo					_currentManipulation;
		private bool								_autoClose = true;
		#endregion

		#region constructor

		public EDTDataWriter(TextWriter yWriter)  {
			XmlTextWriter writer = new XmlTextWriter(yWriter);
			_writer = writer;
			writer.Formatting = System.Xml.Formatting.None;
			writer.Namespaces = true;
			
			StartSponsoring();
		}

		public EDTDataWriter(XmlWriter yWriter)  {
			_writer = yWriter;
			StartSponsoring();
		}
		#endregion

		#region protected interface

		protected override void Dispose(bool yInDispose) {
			base.Dispose(yInDispose);
			
			// Flush runs on every dispose, so the package is finalized even when AutoClose is
			// false.
			Flush();
			
			if(_autoClose && _writer != null) {
				_writer.Close();
			}
		}
		#endregion

		#region public interface

		//Function:			ManipulationtsContext Anfang erstellen
		//Input:			yManipulationsTyp the EDTManipulationType of the following EDTManipulations
		//
		//Description:		Erstellt den Anfang eines Tabellencontexts und schliesst ggf ein existierendes
		public void StartManipulationContext(EDTManipulationType yManipulationsTyp) {
			StartManipulationContext(new EDTManipulationInfo(yManipulationsTyp));
		}
		
		//Function:			ManipulationtsContext Anfang erstellen
		//Input:			yManipulationInfo the EDTManipulationInfo of the following EDTManipulations
		//
		//Description:		Erstellt den Anfang eines Tabellencontexts und schliesst ggf ein existierendes
		public void StartManipulationContext(EDTManipulationInfo yManipulationInfo) {
			// Closes the open context first, because contexts are written as siblings, never
			// nested.
			if(_currentManipulation != null) {
				_currentManipulation.WriteManipulationEndElement(_writer);
			}
			_currentManipulation = yManipulationInfo;
		
			// Writes the document and root element before the first context start element; it must
			// run after _currentManipulation is set so InitWriter does not add an extra Undefined
			// context.
			InitWriter();
			
			if(_currentManipulation != null) {
				_currentManipulation.WriteManipulationStartElement(_writer);
			}
		}
		
		//Function:			ManipulationtsContext Undefined Anfang erstellen
		//
		//Description:		Erstellt den Anfang eines Tabellencontexts und schliesst ggf ein existierendes
		public void StartUndefinedManipulationsContext() {
			StartManipulationContext(new EDTManipulationInfo(EDTManipulationType.Undefined));
		}
		
		//Function:			WriteTable()
		//Input:			yTable the EDTDataTable
		//
		//Description:		Serializes the table yTable into the package
		public void WriteTable(EDTDataTable yTable) {
			InitWriter();
			
			XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
			ns.Add(EDTXml.Prefix, EDTXml.Namespace);
			// Serializing the table without a context opens an Undefined context first, because
			// InitWriter does that when none is set.
			ns.Add("", "http://microsoft.com/wsdl/types/");
			SerializerTables.Serialize(_writer, yTable, ns);
		}
        		
		//Function:			EndWrite()
		//Input:			-
		//
		//Description:		ends the write process and finalizes the file.
		public void EndWrite() {
			// Runs at most once: _started is reset afterwards, so Flush or Dispose after EndWrite
			// write no more end elements.
			if(_started && _writer.WriteState != System.Xml.WriteState.Closed) {
				if(_currentManipulation != null) {
					_currentManipulation.WriteManipulationEndElement(_writer);
				}
				
				// WriteEndDocument also closes the root element left open by InitWriter.
				_writer.WriteEndDocument();
				_writer.Flush();
			}
			_started = false;
		}
		
		//Function:			flush()
		//Description:		writes the document to stream and finalizes the stream for writing. Any further writtings after flush are INVALID and may corrupt the data.
		public void Flush() {
			// Flush ends the document, so tables written after it are not valid in the package.
			EndWrite();
			try {
				if(_writer.WriteState != System.Xml.WriteState.Closed) {
					_writer.Flush();
				}
			} catch {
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

		#region private methods
		
		//Function:			InitWriter()
		//Input:			-
		//
		//Description:		Sets things up
		private void InitWriter() {
			if(!_started) {
				if(_writer.WriteState == WriteState.Start) {
					// The document start and root element are written only when nothing has been
					// written yet; a writer that already has content is used as it stands.
					_writer.WriteStartDocument(true);
					//StartElement transfer
					_writer.WriteStartElement(EDTXml.Prefix, EDTXml.DocumentElementName, EDTXml.Namespace);
					if(_currentManipulation == null) {
						// Ensures every table sits inside a context; this call re-enters
						// InitWriter while _started is still false, but WriteState is then no
						// longer Start.
						StartUndefinedManipulationsContext();
					}
				}
				_writer.Flush();
			}
			_started = true;
		}
		#endregion

		#region properties
		
		private XmlSerializer SerializerTables {
			get {
				if(_serializerTables == null) {
					_serializerTables = new XmlSerializer(typeof(EDTDataTable), EDTXml.Namespace);
				}
				return _serializerTables;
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
		
		#endregion
	}
	#endregion
}
