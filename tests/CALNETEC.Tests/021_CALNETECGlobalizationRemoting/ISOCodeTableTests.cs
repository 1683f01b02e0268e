/*
 * Tests reading the ISO 3166 country table and the ISO 639 language table from XML. Only entry
 * elements in the list's namespace become entries, and missing fields read as empty text or false.
 * An empty document yields empty arrays rather than null.
 */
using System.Xml;
using CALNETEC.Globalization.Remoting;
using Xunit;

namespace CALNETEC.Tests.GlobalizationRemoting
{
	public class ISOCodeTableTests
	{
		private static XmlDocument Load(string yXml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(yXml);
			return doc;
		}

		[Fact]
		public void CountryEntriesComeOnlyFromEntryChildrenAndReadTheListNamespace()
		{
			// The Kommentar element is not an entry and must be skipped. The second entry lacks
			// most fields and has a KFZ element in a foreign namespace.
			XmlDocument doc = Load("<Liste xmlns='" + ISO3166CountryCodes.ISO3166CountryCodesXMLNamespace + "'>"
				+ "<ISO_3166-1_Entry><ISO_3166-1_Country_name>AUSTRIA</ISO_3166-1_Country_name><Austrian_WebERV>true</Austrian_WebERV>"
				+ "<ISO_3166-1_Alpha-2_Code_element>AT</ISO_3166-1_Alpha-2_Code_element><ISO_3166-1_Alpha-3_Code_element>AUT</ISO_3166-1_Alpha-3_Code_element>"
				+ "<KFZ>A</KFZ><Name_AT>Österreich</Name_AT><WKZL>EUR</WKZL></ISO_3166-1_Entry>"
				+ "<Kommentar/>"
				+ "<ISO_3166-1_Entry><ISO_3166-1_Country_name>GERMANY</ISO_3166-1_Country_name><KFZ xmlns='urn:other'>D</KFZ></ISO_3166-1_Entry>"
				+ "</Liste>");

			ISO3166CountryCodeEntry[] entries = ISO3166CountryCodes.ReadFromXMLDocument(doc);

			// Two entries, not three: the Kommentar sibling is ignored.
			Assert.Equal(2, entries.Length);
			Assert.Equal("AT", entries[0].Code2LC);
			Assert.Equal("AUT", entries[0].Code3LC);
			Assert.True(entries[0].UseInAustrianWebERV);
			Assert.Equal("Österreich", entries[0].Name_AT);
			Assert.Equal("EUR", entries[0].WaehrungsKuerzel);
			// No Name_AT: the name stands in; a sub-element in another namespace is not read.
			Assert.Equal("GERMANY", entries[1].Name_AT);
			// The foreign-namespace KFZ is ignored, so the field reads as empty text rather than
			// "D" or null.
			Assert.Equal("", entries[1].KfzKZ);
			// Without an Austrian_WebERV element the flag defaults to false.
			Assert.False(entries[1].UseInAustrianWebERV);
		}

		[Fact]
		public void AnEmptyDocumentGivesEmptyTablesNotNull()
		{
			// A document without any root element still gives an empty array from both readers.
			Assert.Empty(ISO3166CountryCodes.ReadFromXMLDocument(new XmlDocument()));
			Assert.Empty(ISO639SprachCodes.ReadFromXmlDocument(new XmlDocument()));
		}

		[Fact]
		public void LanguageEntriesReadTheirCodesAndNames()
		{
			XmlDocument doc = Load("<Liste xmlns='" + ISO639SprachCodes.ISO639SprachCodesXMLNamespace + "'>"
				+ "<ISO639Entry><ISO639-2B>ger</ISO639-2B><ISO639-2T>deu</ISO639-2T><ISO639-1>de</ISO639-1>"
				+ "<Name_EN>German</Name_EN><Name_FR>allemand</Name_FR><Name_DE>Deutsch</Name_DE></ISO639Entry>"
				+ "<ISO639Entry><ISO639-2B>ang</ISO639-2B></ISO639Entry>"
				+ "</Liste>");

			ISO639SprachCodesEntry[] entries = ISO639SprachCodes.ReadFromXmlDocument(doc);

			Assert.Equal(2, entries.Length);
			Assert.Equal("ger", entries[0].ISO639_2B);
			Assert.Equal("deu", entries[0].ISO639_2T);
			Assert.Equal("de", entries[0].ISO639_1);
			Assert.Equal("Deutsch", entries[0].Name_DE);
			Assert.Equal("allemand", entries[0].Name_FR);
			// The second entry has no ISO639-1 element, so that code reads as empty text, not
			// null.
			Assert.Equal("", entries[1].ISO639_1);
		}
	}
}
