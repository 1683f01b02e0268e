/*
 * Reads and writes the XML settings of a data transfer definition through SettingsTopLevelElements
 * and checks what the settings classes keep: elements of the settings namespace, type texts, the
 * order used when writing, and validation results. ReadDefinition supplies one document mixing
 * known elements, an unknown element and a main table name from a foreign namespace; two tests
 * read it, and one writes it out and reads it again.
 */
using System.Xml;
using CALNETEC.Common.XMLSchema;
using CALNETEC.Common.XMLSchema.Restrictions;
using CALNETEC.DataTransfer.XML.Settings;
using Xunit;

namespace CALNETEC.Tests.DataTransferSettings
{
	public class TransferSettingsTests
	{
		private const string NS = "http://www.calnetec.net/DataTransfer/Settings";

		private static XmlNode Load(string yXml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(yXml);
			return doc.DocumentElement;
		}

		private static EDTDefinitionInstantClass ReadDefinition()
		{
			// Kunde carries an unknown Other element, the main table name comes after a table, Log
			// has no Type, and the last MainTableName lies in urn:other.
			return (EDTDefinitionInstantClass)SettingsTopLevelElements.CreateInstanceFromXMLNode(Load(
				"<EDTDefinition xmlns='" + NS + "'>" +
				"<Table Name='Kunde' LastChangedFieldName='Geaendert'><Type>Fixdaten</Type>" +
				"<Relation TableName='Auftrag'><ParentTableFieldName>ID</ParentTableFieldName><ChildTableFieldName>KundeID</ChildTableFieldName></Relation>" +
				"<Other/></Table>" +
				"<MainTableName>Kunde</MainTableName>" +
				"<Table Name='Auftrag'><Type>Ausgeschlossen</Type></Table>" +
				"<Table Name='Log'/>" +
				"<MainTableName xmlns='urn:other'>Fremd</MainTableName>" +
				"</EDTDefinition>"));
		}

		[Fact]
		public void DefinitionReadsTablesRelationsAndMainTablesOfItsNamespace()
		{
			EDTDefinitionInstantClass def = ReadDefinition();

			// Only the main table name in the settings namespace is read; Fremd in urn:other is
			// left out.
			Assert.Single(def.MainTableNameListe);
			Assert.Equal("Kunde", def.MainTableNameListe[0].Inhalt);
			Assert.Equal(3, def.TableListe.Count);
			EDTTransferTableClass kunde = def.TableListe[0];
			Assert.Equal("Geaendert", kunde.LastChangedFieldName);
			Assert.Equal(EDTTransferTableTypeType.FixData, kunde.Type);
			Assert.Equal("Auftrag", kunde.RelationListe[0].TableName);
			Assert.Equal("ID", kunde.RelationListe[0].ParentTableFieldNameListe[0].Inhalt);
			Assert.Equal("KundeID", kunde.RelationListe[0].ChildTableFieldNameListe[0].Inhalt);
			Assert.Equal(EDTTransferTableTypeType.OnlyRelations, def.TableListe[1].Type);
			// A table without a Type element reads as Undefiniert.
			Assert.Equal(EDTTransferTableTypeType.Undefiniert, def.TableListe[2].Type);

			// GetInstance finds an instance nested three levels down by its InstanceID and returns
			// that same object.
			Assert.Same(kunde.RelationListe[0].ChildTableFieldNameListe[0], def.GetInstance(kunde.RelationListe[0].ChildTableFieldNameListe[0].InstanceID));
			Assert.Null(SettingsTopLevelElements.CreateInstanceFromXMLNode(Load("<EDTDefinition xmlns='urn:other'/>")));
		}

		[Fact]
		public void WrittenDefinitionReadsBackWithMainTablesFirstAndNoTypeWhenUndefined()
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<Root/>");
			SettingsTopLevelElements.WriteInstanceToSubNode(ReadDefinition(), doc.DocumentElement, doc);

			XmlNode written = doc.DocumentElement.FirstChild;
			// Writing puts the main table names before the tables, though the source listed a
			// table first.
			Assert.Equal("MainTableName", written.FirstChild.LocalName);
			Assert.Equal(NS, written.NamespaceURI);
			// Child 3 is the Log table (one main table name, then three tables); Undefiniert
			// formats to an empty text, so no Type element is written and the table has no
			// children.
			Assert.Equal(0, written.ChildNodes[3].ChildNodes.Count);

			EDTDefinitionInstantClass again = (EDTDefinitionInstantClass)SettingsTopLevelElements.CreateInstanceFromXMLNode(written);
			Assert.Equal(3, again.TableListe.Count);
			Assert.Equal("Log", again.TableListe[2].Name);
			Assert.Equal(EDTTransferTableTypeType.Fixdaten, again.TableListe[0].Type);
			Assert.Equal("KundeID", again.TableListe[0].RelationListe[0].ChildTableFieldNameListe[0].Inhalt);
		}

		[Fact]
		public void TypeTextMatchesOnlyExactNames()
		{
			// Parsing matches exact names only, so "default" falls back to Undefiniert.
			Assert.Equal(EDTTransferTableTypeType.Undefiniert, EDTTransferTableTypeTypeHelper.ParseFromXML("default"));
			Assert.Equal("Ausgeschlossen", EDTTransferTableTypeTypeHelper.FormatValueForXML(EDTTransferTableTypeType.OnlyRelations));
			Assert.Equal("", EDTTransferTableTypeTypeHelper.FormatValueForXML(EDTTransferTableTypeType.Undefiniert));
			Assert.Equal(3, EDTTransferTableTypeTypeHelper.GetAnnotatedList("", "").Count);
		}

		[Fact]
		public void ValidationReportsEmptyFieldListsAndFacetViolations()
		{
			EDTDefinitionRelationEltClass rel = new EDTDefinitionRelationEltClass();
			// A fresh relation has both field lists empty, and each empty list yields one result.
			Assert.Equal(2, rel.Validate(new string[0]).Count);

			ChildTableFieldNameInstantClass field = new ChildTableFieldNameInstantClass();
			field.Inhalt = "ABCDEF";
			field.Restrictions.AddFacetRestriction(XmlFacetRestrictionType.MaxLength, "4");
			rel.ChildTableFieldNameListe.Add(field);
			rel.ParentTableFieldNameListe.Add(new ParentTableFieldNameInstantClass());

			ValidationResult result = rel.Validate(new[] { "Relation" });
			XmlFacetRestrictionCheckResult check = Assert.IsType<XmlFacetRestrictionCheckResult>(Assert.Single(result));
			// The path is the passed parents, then the element name, then a one-based index in
			// brackets for the first field.
			Assert.Equal(new[] { "Relation", "ChildTableFieldName", "[1]" }, check.CheckedItemParentPaths);
			field.Inhalt = "ABCD";
			// Four characters meet MaxLength 4, so the limit is inclusive; the parent field
			// without text raises nothing.
			Assert.Empty(rel.Validate(new string[0]));
		}
	}
}
