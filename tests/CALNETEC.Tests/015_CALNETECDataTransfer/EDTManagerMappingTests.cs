/*
 * Checks that a data transfer column mapping looks names up regardless of case, returns a name
 * without an entry unchanged, and keeps its new table name and entries through WriteToXmlNode and
 * ReadFromXmlNode.
 */
using System.Xml;
using CALNETEC.DataTransfer;
using Xunit;

namespace CALNETEC.Tests.DataTransfer
{
	public class EDTManagerMappingTests
	{
		[Fact]
		public void MappingIgnoresCaseKeepsUnmappedNamesAndSurvivesItsXmlForm()
		{
			EDTManagerMapping mapping = new EDTManagerMapping();
			mapping.NewTableName = "KundeNeu";
			mapping["Name"] = "Bezeichnung";
			Assert.Equal("Bezeichnung", mapping["NAME"]);
			Assert.Equal("Ort", mapping["Ort"]);
			// The key set as "Name" is listed as "NAME", so keys are held in upper case.
			Assert.Equal(new[] { "NAME" }, mapping.MappedColumnNames);

			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<Mapping/>");
			mapping.WriteToXmlNode(doc.DocumentElement, doc);
			EDTManagerMapping read = new EDTManagerMapping();
			read.ReadFromXmlNode(doc.DocumentElement);
			Assert.Equal("KundeNeu", read.NewTableName);
			Assert.Equal("Bezeichnung", read["name"]);
			Assert.Equal(new[] { "NAME" }, read.MappedColumnNames);
		}
	}
}
