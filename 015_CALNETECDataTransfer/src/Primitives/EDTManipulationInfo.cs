using System;
using System.Xml;

namespace CALNETEC.DataTransfer.Primitives {
	#region class EDTManipulationInfo
	//Class:			EDTManipulationInfo
	//Base Classes:		-
	//Purpose:			the manipulation context of the following tables: which operation the import
	//					does with their rows. Written as the context element of an EDT package.
	[Serializable]
	public class EDTManipulationInfo {
		#region members

		private EDTManipulationType		_type = EDTManipulationType.Undefined;
		#endregion

		#region constructor

		public EDTManipulationInfo(EDTManipulationType yType) {
			_type = yType;
		}
		#endregion

		#region public interface

		//Function:			EDTManipulationType get_Type()
		//Output:			EDTManipulationType
		//Description:		the operation for the rows of this context
		public EDTManipulationType Type {
			get {
				return _type;
			}
		}

		//Function:			WriteManipulationStartElement(XmlWriter yWriter)
		//Input:			yWriter the writer of the package
		//
		//Description:		opens the context element; the type is written by its member name, which the
		//					reader turns back into the value
		public void WriteManipulationStartElement(XmlWriter yWriter) {
			yWriter.WriteStartElement(EDTXml.Prefix, EDTXml.ManipulationElementName, EDTXml.Namespace);
			yWriter.WriteAttributeString(EDTXml.Prefix, EDTXml.ManipulationTypeAttributeName, EDTXml.Namespace, _type.ToString());
		}

		//Function:			WriteManipulationEndElement(XmlWriter yWriter)
		//Input:			yWriter the writer of the package
		//
		//Description:		closes the context element opened by WriteManipulationStartElement
		public void WriteManipulationEndElement(XmlWriter yWriter) {
			yWriter.WriteEndElement();
		}
		#endregion
	}
	#endregion
}
