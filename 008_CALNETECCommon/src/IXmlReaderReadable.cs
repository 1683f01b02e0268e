using System.Xml;

namespace CALNETEC.Common
{
	/// <summary>
	/// Implemented to read objects from XmlReader.
	/// Create the object then call Read.
	/// </summary>
	public interface IXmlReaderReadable
	{
		/// <summary>
		/// Reads this object's content starting from the reader's current position.
		/// </summary>
		void ReadFromXml(XmlReader yReader);
	}
}
