using System;
using System.Xml;


namespace CALNETEC.Common
{
	/// <summary>
	/// Modifizierte Version von IXMLReaderWritable
	/// </summary>
	public interface IXmlReaderDeserializable
	{
		/// <summary>
		/// Return true when End Tag is encountered.
		/// When return false, this object is not finished...
		/// </summary>
		bool DeserializeElement(XmlReader yReader, XmlQualifiedName yName);
		/// <summary>
		/// Called for self-closing elements, which have no end tag to report.
		/// </summary>
		void DeserializeEmptyElement(XmlReader yReader, XmlQualifiedName yName);
		/// <summary>
		/// Called once for each attribute, with yName giving its qualified name.
		/// </summary>
		void DeserializeAttribute(XmlReader yReader, XmlQualifiedName yName);
	}
}
