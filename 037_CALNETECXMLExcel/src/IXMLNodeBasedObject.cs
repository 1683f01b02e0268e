/*
 * Contract for wrappers backed by an XmlNode that tidy it before saving.
 */
using System.Xml;


namespace CALNETEC.XML.Excel
{
	public interface IXMLNodeBasedObject
	{
		XmlNode Node { get; }

		void CleanUpBeforeSave();
	}
}
