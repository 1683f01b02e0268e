/*
 * Checks how WebServiceHostBase compares a called URL with a registered one, and how it picks
 * which configured services to host. Each case builds two Uri values through Same and asserts the
 * verdict of IsEqualUrl. Host and path compare without regard to case, while scheme and port must
 * agree. A short host name equals its dotted qualified name unless strong matching is asked for.
 * In REST mode a called URL with a trailing method segment still matches its registered base. The
 * last test expects FilterPassendeUrls to keep only the enabled http and https entries, in input
 * order.
 */
using System;
using CALNETEC.CAClient.Web.Remoting.WebService;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using Xunit;

namespace CALNETEC.Tests.CAClientWebRemoting
{
	public class WebServiceHostBaseTests
	{
		/// <summary>
		/// The first argument is the called URL and the second the registered one, in the same
		/// order IsEqualUrl takes them; both flags pass through unchanged.
		/// </summary>
		private static bool Same(string yCalled, string yRegistered, bool yStrong = false, bool yRest = false)
		{
			return WebServiceHostBase.IsEqualUrl(new Uri(yCalled), new Uri(yRegistered), yStrong, yRest);
		}

		[Fact]
		public void UrlsMatchOnSchemePortPathAndHost()
		{
			Assert.True(Same("http://SRV:8080/Login", "http://srv:8080/login"));
			Assert.False(Same("http://srv:8081/Login", "http://srv:8080/Login"));
			Assert.False(Same("https://srv:8080/Login", "http://srv:8080/Login"));
			Assert.False(Same("http://srv:8080/Other", "http://srv:8080/Login"));
			Assert.False(Same("http://other:8080/Login", "http://srv:8080/Login"));
		}

		[Fact]
		public void ShortHostNameMatchesItsQualifiedNameOnlyWhenNotStrong()
		{
			// The match works in both directions, so either side may carry the qualified name.
			Assert.True(Same("http://srv.firma.local:8080/Login", "http://srv:8080/Login"));
			Assert.True(Same("http://srv:8080/Login", "http://srv.firma.local:8080/Login"));
			Assert.False(Same("http://srv.firma.local:8080/Login", "http://srv:8080/Login", true));
			// Two qualified names whose domains differ do not match, even though both begin with
			// srv.
			Assert.False(Same("http://srv.firma.local:8080/Login", "http://srv.other.local:8080/Login"));
		}

		[Fact]
		public void IpAddressesMatchOnlyTheSameAddress()
		{
			Assert.True(Same("http://10.0.0.1:8080/Login", "http://10.0.0.1:8080/Login"));
			Assert.False(Same("http://10.0.0.2:8080/Login", "http://10.0.0.1:8080/Login"));
			// An address and a host name do not match here, even with equal port and path.
			Assert.False(Same("http://10.0.0.1:8080/Login", "http://srv:8080/Login"));
		}

		[Fact]
		public void RestUrlIsComparedWithoutItsMethodName()
		{
			Assert.True(Same("http://srv:8080/Login/Rest/PerformLoginBasic", "http://srv:8080/Login/Rest", false, true));
			// Without the REST flag the extra method segment makes the paths differ.
			Assert.False(Same("http://srv:8080/Login/Rest/PerformLoginBasic", "http://srv:8080/Login/Rest", false, false));
		}

		[Fact]
		public void OnlyEnabledHttpAndHttpsServicesAreHosted()
		{
			WebServiceInfo http = new WebServiceInfo { Url = "http://srv:8080/Login", Enabled = true };
			WebServiceInfo https = new WebServiceInfo { Url = "https://srv/Login", Enabled = true };
			WebServiceInfo disabled = new WebServiceInfo { Url = "http://srv:8081/Login", Enabled = false };
			WebServiceInfo tcp = new WebServiceInfo { Url = "net.tcp://srv:8082/Login", Enabled = true };

			// The disabled entry and the net.tcp entry are dropped, and https without a port is
			// kept. The expected array keeps the input order: http, then https.
			Assert.Equal(new[] { http, https }, WebServiceHostBase.FilterPassendeUrls(new[] { http, disabled, tcp, https }));
		}
	}
}
