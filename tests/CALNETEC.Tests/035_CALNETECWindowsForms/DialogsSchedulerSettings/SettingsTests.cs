/*
 * Checks the settings types through their public behaviour: a switch tree built with AddHeader and
 * AddSwitch, its XML round trip, the most-recently-used names list, and the settings table's file
 * round trip. Each test builds its own objects. The last test writes and reads through one
 * temporary file and deletes it at the end.
 */
using System.Xml;
using CALNETEC.Windows.Forms.Settings;
using Xunit;

namespace CALNETEC.Tests.WindowsFormsControls
{
	public class SettingsTests
	{
		[Fact]
		public void SwitchPathsFollowTheTreeAndHeadersAreNeverFound()
		{
			PELMETRASettingsSwitch root = new PELMETRASettingsSwitch("ROOT", "Root", false);
			PELMETRASettingsSwitch lists = root.AddHeader("Lists", "Listen", "");
			PELMETRASettingsSwitch check = lists.AddSwitch("Check", "Prüfen", true);

			// Path joins the names below the root with dots, and the root's name "ROOT" is left
			// out, which gives "Lists.Check".
			Assert.Equal("Lists.Check", check.Path);
			Assert.Same(check, root.GetSwitch("Lists.Check"));
			// A header is part of the path, but GetSwitch does not return it, so looking up
			// "Lists" gives null.
			Assert.Null(root.GetSwitch("Lists"));
		}

		[Fact]
		public void SwitchXmlReadsBackOnlyKnownSwitches()
		{
			PELMETRASettingsSwitch written = new PELMETRASettingsSwitch("ROOT", "Root", false);
			written.AddSwitch("A", "a", true);
			written.AddSwitch("B", "b", false);
			XmlDocument doc = new XmlDocument();
			XmlNode node = doc.AppendChild(doc.CreateElement("Root"));
			written.WriteToXmlNode(node, doc);

			PELMETRASettingsSwitch read = new PELMETRASettingsSwitch("ROOT", "Root", false);
			read.AddSwitch("A", "a", false);
			// ReadFromXmlNode only fills switches that already exist in the reading tree: A is
			// updated to true from the XML, and B, written but never added here, is not created.
			read.ReadFromXmlNode(node);

			Assert.True(read.GetByName("A").Checked);
			Assert.Null(read.GetByName("B"));
		}

		[Fact]
		public void MostRecentlyUsedNamesComeFirstOnceAndWithinTheMaximum()
		{
			E2KMRUNamesCollection mru = new E2KMRUNamesCollection(3);
			mru.AddItem("a", "");
			mru.AddItem("b", "");
			mru.AddItem("c", "");
			// Adding "a" again moves it to the front instead of adding a second entry.
			mru.AddItem("a", "");
			Assert.Equal(new[] { "a", "c", "b" }, mru.GetNamesListe());

			// With the maximum of 3, adding "d" drops the last entry "b".
			mru.AddItem("d", "");
			Assert.Equal(new[] { "d", "a", "c" }, mru.GetNamesListe());
			Assert.Equal("d", mru.GetFirstEntryName());
		}

		[Fact]
		public void SettingsTableFileWriteAndReadReportSuccess()
		{
			string file = System.IO.Path.GetTempFileName();
			PELMETRASettingsHolder.PELMETRASettingsInfoHashTable written = new PELMETRASettingsHolder.PELMETRASettingsInfoHashTable();
			written.SetValue("Width", 42);
			PELMETRASettingsHolder.PELMETRASettingsInfoHashTable read = new PELMETRASettingsHolder.PELMETRASettingsInfoHashTable();
			// The reading table registers Width before reading the file, and the test then expects
			// the written 42 from GetInteger rather than the default 0.
			read.RegisterValue("Width", 0);

			Assert.True(written.WriteToXMLFile(file));
			Assert.True(read.ReadFromXMLFile(file));
			Assert.Equal(42, read.GetInteger("Width", 0));
			System.IO.File.Delete(file);
		}
	}
}
