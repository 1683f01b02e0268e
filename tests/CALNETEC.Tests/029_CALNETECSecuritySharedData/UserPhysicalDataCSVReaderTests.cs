/*
 * Writes a small semicolon-separated user list to a temporary file and lets
 * UserPhysicalDataCSVReader build a default column mapping from its header row. It then reads the
 * first user line through that mapping.
 */
using System.IO;
using System.Text;
using CALNETEC.Common.Mapping;
using CALNETEC.Security.Shared.Data;
using Xunit;

namespace CALNETEC.Tests.SecuritySharedData
{
	public class UserPhysicalDataCSVReaderTests
	{
		[Fact]
		public void DefaultMappingPicksColumnsByHeaderAndLengthAndReadsUsers()
		{
			string path = Path.GetTempFileName();
			// Nested finally blocks close the reader and delete the temporary file even when an
			// assertion fails.
			try
			{
				File.WriteAllText(path,
					"Langname;Anmeldename;Passwort;Bemerkungstext;SID\r\n" +
					"Erika Mustermann;erika;ABCDEF;Buchhaltung;S-1-5-21-1\r\n" +
					"Max Mustermann;max;123456;;S-1-5-21-2\r\n", Encoding.UTF8);

				// The mapping is built from the file and assigned to the reader before any line is
				// read.
				MappingTable mapping = UserPhysicalDataCSVReader.CreateDefaultMapping(path, Encoding.UTF8);
				Assert.Equal(UserPhysicalDataCSVReader.ColumnNameName, mapping.GetByOriginalName("Anmeldename").MappedName);
				Assert.Equal(UserPhysicalDataCSVReader.ColumnNameFullName, mapping.GetByOriginalName("Langname").MappedName);
				Assert.Equal(UserPhysicalDataCSVReader.ColumnNamePasswordHash, mapping.GetByOriginalName("Passwort").MappedName);
				Assert.Equal(UserPhysicalDataCSVReader.ColumnNameDescription, mapping.GetByOriginalName("Bemerkungstext").MappedName);
				Assert.Equal(UserPhysicalDataCSVReader.ColumnNameSID, mapping.GetByOriginalName("SID").MappedName);

				UserPhysicalDataCSVReader reader = new UserPhysicalDataCSVReader(path, Encoding.UTF8);
				try
				{
					reader.MappingTable = mapping;
					// The header row is not returned as data. The first filled line is the first
					// user row, cast to the CSV line type to reach its UserPhysicalData.
					UserPhysicalData user = ((UserPhysicalDataCSVDataLine)reader.GetNextFilledDataLine()).UserPhysicalData;
					Assert.Equal("erika", user.dfName);
					Assert.Equal("Erika Mustermann", user.dfFullName);
					Assert.Equal("Buchhaltung", user.dfDescription);
					Assert.Equal("S-1-5-21-1", user.dfSID);
					Assert.Equal("ABCDEF", user.dfPasswordHash);
				}
				finally
				{
					reader.Close();
				}
			}
			finally
			{
				File.Delete(path);
			}
		}
	}
}
