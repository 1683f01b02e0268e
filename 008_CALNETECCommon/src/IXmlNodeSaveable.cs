using System.Xml;

namespace CALNETEC.Common
{
	/// <summary>
	/// Zusammenfassung für IXmlNodeSaver.
	/// </summary>
	public interface IXmlNodeSaveable
	{
		void ReadFromXmlNode(System.Xml.XmlNode yNode);
		/// <summary>
		/// yDocument is passed because new attributes and child nodes have to be created through
		/// it.
		/// </summary>
		void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument);
	}
}
