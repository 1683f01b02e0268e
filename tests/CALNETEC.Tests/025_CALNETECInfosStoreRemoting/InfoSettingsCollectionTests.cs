/*
 * Tests the InfoSettingsCollection: Add replaces existing entries, the indexer returns a default
 * for absent keys, and a case-insensitive lookup is available. It also checks that a
 * BinaryFormatter round trip keeps every entry with its type.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using CALNETEC.Infos.Store.Remoting;
using Xunit;

namespace CALNETEC.Tests.InfosStoreRemoting
{
	public class InfoSettingsCollectionTests
	{
		[Fact]
		public void AddReplacesAnExistingValueAndAbsentKeysGiveTheDefault()
		{
			InfoSettingsCollection settings = new InfoSettingsCollection();
			settings.Add("Name", "a");
			// A second Add under the same key replaces the value, so "Name" ends up as "b".
			settings.Add("Name", "b");
			settings.Add("Empty", null);

			Assert.Equal("b", settings["Name", "x"]);
			Assert.Equal("x", settings["Missing", "x"]);
			// A key that is present but holds null returns null, not the default, so the indexer
			// tells an absent key apart from a null value.
			Assert.Null(settings["Empty", "x"]);
			Assert.Equal("b", settings.GetValueFromCaseInsensitiveName("nAME"));
			// The case-insensitive lookup takes no default and returns null for an absent key.
			Assert.Null(settings.GetValueFromCaseInsensitiveName("Missing"));
		}

		[Fact]
		public void SerializationKeepsEveryEntryWithItsType()
		{
			InfoSettingsCollection settings = new InfoSettingsCollection();
			settings.Add("Flag", true);
			settings.Add("Count", 3);
			settings.Add("Text", "abc");
			settings.Add("When", new DateTime(2020, 5, 17));

			MemoryStream stream = new MemoryStream();
			new BinaryFormatter().Serialize(stream, settings);
			stream.Position = 0;
			InfoSettingsCollection result = (InfoSettingsCollection)new BinaryFormatter().Deserialize(stream);

			// Table.Count of 4 shows no entry was lost or added by serialization.
			Assert.Equal(4, result.Table.Count);
			Assert.Equal(true, result["Flag", null]);
			Assert.Equal(3, result["Count", null]);
			Assert.Equal("abc", result["Text", null]);
			Assert.Equal(new DateTime(2020, 5, 17), result["When", null]);
		}
	}
}
