/*
 * Builds an EDTTransferDefinition from settings XML and checks how it turns main table names,
 * table types and relations into table entries, then checks that EDTManager exports with missing
 * arguments return false while leaving a well-formed package in the writer. Definition serves both
 * tests: it names Kunde and Artikel as main tables but gives only Kunde and Auftrag a table
 * element.
 */
using System.IO;
using System.Xml;
using CALNETEC.Common.SQL;
using CALNETEC.DataTransfer;
using CALNETEC.DataTransfer.Actors;
using CALNETEC.DataTransfer.Primitives;
using CALNETEC.DataTransfer.Transfer;
using CALNETEC.DataTransfer.XML.Settings;
using Xunit;

namespace CALNETEC.Tests.DataTransfer
{
	public class EDTTransferTests
	{
		private const string NS = "http://www.calnetec.net/DataTransfer/Settings";

		private static EDTTransferDefinition Definition()
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<EDTDefinition xmlns='" + NS + "'>" +
				"<MainTableName>Kunde</MainTableName><MainTableName>Artikel</MainTableName>" +
				"<Table Name='Kunde'><Type>Fixdaten</Type>" +
				"<Relation TableName='Auftrag'><ParentTableFieldName>ID</ParentTableFieldName><ParentTableFieldName></ParentTableFieldName>" +
				"<ChildTableFieldName>KundeID</ChildTableFieldName></Relation></Table>" +
				"<Table Name='Auftrag'><Type>Ausgeschlossen</Type></Table>" +
				"</EDTDefinition>");
			return new EDTTransferDefinition((EDTDefinitionInstantClass)SettingsTopLevelElements.CreateInstanceFromXMLNode(doc.DocumentElement));
		}

		[Fact]
		public void DefinitionTakesTableTypesAndRelationsFromTheSettings()
		{
			EDTTransferDefinition definition = Definition();

			Assert.Equal(2, definition.MainTableEntries.Length);
			EDTTransferTableEntry kunde = definition.MainTableEntries[0];
			// GetTable ignores case and returns the very entry object held in MainTableEntries.
			Assert.Same(kunde, definition.GetTable("KUNDE"));
			Assert.True(kunde.FixData);
			Assert.True(kunde.ExportData);
			// A table of type Ausgeschlossen gives an entry that is neither exported nor fix data.
			Assert.False(definition.GetTable("Auftrag").ExportData);
			Assert.False(definition.GetTable("Auftrag").FixData);

			EDTTransferRelationEntry relation = kunde.Relations[0];
			Assert.Equal(new[] { "ID" }, relation.ParentTableFieldNames);
			Assert.Equal(new[] { "KundeID" }, relation.ChildTableFieldNames);
			Assert.Same(definition.GetTable("Auftrag"), relation.ChildTableEntry);

			// A main table without its own table entry exports its data and follows no relation.
			EDTTransferTableEntry artikel = definition.MainTableEntries[1];
			Assert.Equal("Artikel", artikel.Name);
			Assert.True(artikel.ExportData);
			Assert.Empty(artikel.Relations);
			Assert.Null(definition.GetTable("Lager"));
		}

		[Fact]
		public void ExportWithoutArgsOrMainTableQueryFailsButEndsThePackage()
		{
			EDTManager manager = new EDTManager(new SqlServerConnectionData("srv", "user", "pwd", "db"));
			StringWriter text = new StringWriter();
			EDTDataWriter writer = new EDTDataWriter(text);

			// Null transfer args fail; then args with a definition but null for the two remaining
			// parameters fail as well.
			Assert.False(manager.ExportFromTransferDefinition(writer, null, null, null));
			Assert.False(manager.ExportFromTransferDefinition(writer, new EDTTransferArgs(Definition()), null, null));
			manager.Close();

			// The first context was opened and the document was ended although no table was written.
			XmlDocument doc = new XmlDocument();
			// LoadXml succeeds although the test never calls EndWrite, so the export itself closed
			// the document.
			doc.LoadXml(text.ToString());
			XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
			ns.AddNamespace("edt", EDTXml.Namespace);
			XmlNodeList contexts = doc.SelectNodes("/edt:Transfer/edt:Manipulation", ns);
			Assert.Equal(1, contexts.Count);
			Assert.Equal("UpdateOrInsert", contexts[0].Attributes["Type", EDTXml.Namespace].Value);
			Assert.False(contexts[0].HasChildNodes);
		}
	}
}
