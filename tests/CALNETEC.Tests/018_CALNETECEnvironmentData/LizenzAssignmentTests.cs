/*
 * Checks LizenzAssignment and LizenzHolder: how an unknown item ID is resolved, which fields feed
 * the checksum text, and that the XML form restores an assignment. Create fixes the assignment and
 * holder IDs, the start and an unbounded end, so that only the item, user count and deactivation
 * flag vary.
 */
using System;
using System.Data.SqlTypes;
using System.Xml;
using CALNETEC.Environment.Data.Admin.Licensing;
using Xunit;

namespace CALNETEC.Tests.EnvironmentData
{
	public class LizenzAssignmentTests
	{
		private static LizenzAssignment Create(Guid yItemID, int yMaxUsers, bool yDeactivated)
		{
			return new LizenzAssignment(new Guid("11111111-1111-1111-1111-111111111111"), new Guid("22222222-2222-2222-2222-222222222222"),
				yItemID, yMaxUsers, new DateTime(2020, 1, 1), DateTime.MaxValue, "", true, yDeactivated);
		}

		[Fact]
		public void AnUnknownItemBecomesAnInvalidPlaceholder()
		{
			Guid unknown = Guid.NewGuid();
			// The ID matches no known item, yet Item is not null but an item with that ID marked
			// IsUngueltig and without parent.
			LizenzItem item = Create(unknown, 1, false).Item;

			Assert.Equal(unknown, item.ID);
			Assert.True(item.IsUngueltig);
			Assert.Null(item.Parent);
			Assert.False(Create(LizenzItems.FindByName("Aktenarchiv").ID, 1, false).Item.IsUngueltig);
		}

		[Fact]
		public void ChecksumTextCoversTheLicenceTermsButNotTheActivation()
		{
			Guid itemID = LizenzItems.FindByName("Aktenarchiv").ID;
			LizenzAssignment a = Create(itemID, 5, false);

			// Only the deactivation flag differs here and the checksum text stays the same; going
			// from 5 to 6 users changes it.
			Assert.Equal(a.ToStringForCheckSum(), Create(itemID, 5, true).ToStringForCheckSum());
			Assert.NotEqual(a.ToStringForCheckSum(), Create(itemID, 6, false).ToStringForCheckSum());
			// DateTime.MaxValue is held as SqlDateTime.MaxValue, which is the end shown in the
			// checksum text.
			Assert.Equal(SqlDateTime.MaxValue.Value, a.UsageUntil);
			Assert.Contains("31.12.9999 23:59:59", a.ToStringForCheckSum());

			LizenzHolder holder = new LizenzHolder(a.HolderID, "Kanzlei", new DateTime(2020, 1, 1));
			Assert.NotEqual(holder.ToString(), new LizenzHolder(a.HolderID, "Kanzlei2", new DateTime(2020, 1, 1)).ToString());
			Assert.NotEqual(holder.ToString(), new LizenzHolder(a.HolderID, "Kanzlei", new DateTime(2021, 1, 1)).ToString());
		}

		[Fact]
		public void XmlRoundTripKeepsEveryField()
		{
			LizenzAssignment a = new LizenzAssignment(Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), 7,
				new DateTime(2020, 2, 3), new DateTime(2030, 4, 5), "p=1", true, true);
			XmlDocument doc = new XmlDocument();
			XmlNode node = doc.AppendChild(doc.CreateElement("Assignment"));
			a.WriteToXmlNode(node, doc);

			LizenzAssignment b = new LizenzAssignment(node);

			Assert.Equal(a.ID, b.ID);
			Assert.Equal(a.ToStringForCheckSum(), b.ToStringForCheckSum());
			Assert.True(b.CanDeactivate);
			Assert.True(b.Deactivated);
		}
	}
}
