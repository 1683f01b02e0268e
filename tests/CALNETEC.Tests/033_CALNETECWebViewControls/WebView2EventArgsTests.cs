/*
 * Checks the WebView2 event arguments. Navigation args turn their URL into a Uri. Resource-request
 * args built without native args answer content and header reads with null or empty results.
 */
using CALNETEC.Common.Exceptions;
using CALNETEC.WebView.Controls;
using Xunit;

namespace CALNETEC.Tests.WebView
{
	public class WebView2EventArgsTests
	{
		[Fact]
		public void UriIsParsedFromTheUrlAndIsNullWhereParsingFails()
		{
			Assert.Equal("https", new PELMETRAWebView2AfterNavigateEventArgs("https://host/page.html").Uri.Scheme);
			// A relative string still yields a Uri object rather than null. Only null input gives
			// a null Uri.
			Assert.False(new PELMETRAWebView2AfterNavigateEventArgs("page.html").Uri.IsAbsoluteUri);
			Assert.Null(new PELMETRAWebView2AfterNavigateEventArgs(null).Uri);
		}

		[Fact]
		public void ResourceRequestWithoutNativeArgsGivesNoContentAndNoHeaders()
		{
			PELMETRAWebView2WebResourceRequestedEventArgs args = new PELMETRAWebView2WebResourceRequestedEventArgs("https://host/api", "no native args");
			ExceptionListener listener = new ExceptionListener("test");

			Assert.Null(args.ReadRequestContentAsString(listener));
			Assert.Null(args.ReadRequestContentAsReader(null, listener));
			Assert.Empty(args.GetRequestHeaders(listener));
			// The listener must stay clean, so the empty results come back without any caught
			// exception.
			Assert.False(listener.HasCatchedVeryAnyExceptions);
		}
	}
}
