/*
 * Checks lookups in the static LizenzItems table and the licence item IDs that
 * SecurityObjectClasses take from it.
 */
using System;
using System.Linq;
using CALNETEC.Environment.Data.Admin.Licensing;
using CALNETEC.Security.Shared.Data;
using Xunit;

namespace CALNETEC.Tests.EnvironmentData
{
	public class LizenzItemsTests
	{
		[Fact]
		public void FindByNameIgnoresCaseAndParentFollowsTheParentID()
		{
			// The name lookup ignores case, and Name returns the stored spelling.
			LizenzItem auto = LizenzItems.FindByName("AUTOMATISCHES erv SENDEMODUL");
			Assert.NotNull(auto);
			Assert.Equal("Automatisches ERV Sendemodul", auto.Name);
			Assert.Equal("ERV Sendemodul", auto.Parent.Name);
			Assert.Same(auto, LizenzItems.FindByID(auto.ID));

			Assert.Null(LizenzItems.FindByName("ERV Sendemodul").Parent);
			Assert.Null(LizenzItems.FindByName("gibt es nicht"));
			Assert.Null(LizenzItems.FindByID(Guid.Empty));
		}

		[Fact]
		public void SpecificItemsMatchTheNameMaskAndTreatUndefiniertAsAny()
		{
			// The trailing asterisk matches any rest of the name, compared without regard to case,
			// as the upper-case check below shows.
			LizenzItem[] wincaus = LizenzItems.GetSpecificLizenzItems(LizenzTyp.Mandant, ModulTyp.Wincaus, "Wincaus*");
			Assert.Contains(wincaus, i => i.Name == "WinCaus.net CH 500");
			Assert.DoesNotContain(wincaus, i => i.Name == "ERV Sendemodul");
			Assert.All(wincaus, i => Assert.StartsWith("WINCAUS", i.Name.ToUpperInvariant()));

			// With both types Undefiniert and an empty mask, every item is returned.
			Assert.Equal(LizenzItems.GetLicenseItems().Length,
				LizenzItems.GetSpecificLizenzItems(LizenzTyp.Undefiniert, ModulTyp.Undefiniert, "").Length);
			// Undefiniert is a wildcard only here; the plain filter compares it literally.
			Assert.Empty(LizenzItems.GetLicenseItems(ModulTyp.Undefiniert));
		}

		[Fact]
		public void SecurityClassesNeedTheWincausMandantLicences()
		{
			Guid[] ids = LizenzItems.GetLizenzItemIDs(LizenzItems.GetSpecificLizenzItems(LizenzTyp.Mandant, ModulTyp.Wincaus, "Wincaus*"));

			// WinCaus lists exactly the IDs of the Wincaus mandant items, in the same order.
			Assert.Equal(ids, SecurityObjectClasses.WinCaus.LizenzItemIDs);
			Assert.Contains(LizenzItems.FindByName("WinCaus.net").ID, SecurityObjectClasses.WinCaus.LizenzItemIDs);
			Assert.DoesNotContain(LizenzItems.FindByName("ERV Sendemodul").ID, SecurityObjectClasses.WinCaus.LizenzItemIDs);
			Assert.Contains(LizenzItems.FindByName("FIBU für WinCaus.net").ID, SecurityObjectClasses.FIBU.LizenzItemIDs);
		}
	}
}
