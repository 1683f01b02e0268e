/*
 * Checks that SubscriptionActivationArgs parameter names ignore case. GetParameter converts the
 * stored value to the default's type and returns the default when the name is missing or the
 * conversion fails.
 */
using System;
using CALNETEC.Subscriptions;
using Xunit;

namespace CALNETEC.Tests.Subscriptions
{
	public class SubscriptionActivationArgsTests
	{
		[Fact]
		public void ParametersIgnoreCaseConvertToTheDefaultsTypeAndFallBackToIt()
		{
			SubscriptionActivationArgs args = new SubscriptionActivationArgs("ObjectDirty");
			args.SetParameter("Anzahl", "42");
			args.SetParameter("ObjectID", Guid.Empty);

			Assert.Equal(42, args.GetParameter("ANZAHL", 0));
			Assert.Equal(Guid.Empty, args.GetParameter("objectid", Guid.NewGuid()));
			Assert.Equal("frei", args.GetParameter("Fehlt", "frei"));
			// A Guid cannot become an int, so the default 7 comes back.
			Assert.Equal(7, args.GetParameter("ObjectID", 7));
		}
	}
}
