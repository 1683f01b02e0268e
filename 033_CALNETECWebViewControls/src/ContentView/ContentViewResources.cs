/*
 * Builds HTML pages and JavaScript text from templates embedded as manifest resources in this
 * assembly. Every public method opens its resource through GetResourceStream and reads all of it
 * with a StreamReader, which uses a byte order mark if present and UTF-8 otherwise. It then swaps
 * placeholder tokens for caller values with plain string replacement. The image, video and audio
 * pages share the same four tokens, the external-URL script takes one request id, and the other
 * script is returned unchanged. No state is kept between calls, so each call rereads its resource.
 */
using System;
using Io = System.IO;
using Reflection = System.Reflection;
using SysDiag = System.Diagnostics;
using System.Drawing;

namespace CALNETEC.WebView.Controls.ContentView
{
	internal static class ContentViewResources
	{
		/// <summary>
		/// Resource file names. GetResourceStream prefixes them with this class's namespace, so the
		/// image page is looked up as
		/// CALNETEC.WebView.Controls.ContentView.ContentViewImageContentPage.html.
		/// </summary>
		private const string RESOURCENAME_CONTENT_VIEW_IMAGE_PAGE = "ContentViewImageContentPage.html";
		private const string RESOURCENAME_CONTENT_VIEW_VIDEO_PAGE = "ContentViewVideoContentPage.html";
		private const string RESOURCENAME_CONTENT_VIEW_AUDIO_PAGE = "ContentViewAudioContentPage.html";
		private const string RESOURCENAME_JAVASCRIPT_GetDocumentHtmlTextRekursive = "PELMETRAGetDocumentHtmlTextRekursive.js";
		private const string RESOURCENAME_JAVASCRIPT_EnsureNoExternalUrls = "PELMETRAEnsureNoExternalUrls.js";

		/// <summary>
		/// Placeholder tokens, matched verbatim in the template text. Values are inserted without
		/// HTML or script escaping.
		/// </summary>
		private const string NAME_CONTENT_VIEWPAGE_CONTENT_SRC = "CONTENT_VIEWPAGE_CONTENT_SRC";
		private const string NAME_CONTENT_VIEWPAGE_CONTENT_ALT = "CONTENT_VIEWPAGE_CONTENT_ALT";
		private const string NAME_CONTENT_VIEWPAGE_TITLE = "CONTENT_VIEWPAGE_TITLE";
		private const string NAME_CONTENT_VIEWPAGE_BACKGROUND_COLOR = "CONTENT_VIEWPAGE_BACKGROUND_COLOR";
		private const string NAME_CONTENT_REQUEST_ID = "REQUEST_ID";

		static private Io.Stream
		GetResourceStream(string yName)
		{
			Io.Stream yResultStream = null;
			try
			{
				// Returns null when no resource has the scoped name. An exception is traced and
				// also ends in null, so callers get null rather than an exception from here.
				yResultStream = Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(ContentViewResources), yName);
			}
			catch (Exception ex)
			{
				SysDiag.Trace.WriteLine(string.Format("Fehler beim Laden von Resource-Stream \"{0}\": {1}", yName, ex.Message));
			}

			return yResultStream;
		}

		static public string GetImageContentViewHtmlText(
			string yContentURL,
			string yContentDescription,
			string yContentPageTitle,
			Color yBackgroundColor)
		{
			string yCreatedPageContentText = "";
			// A null stream from GetResourceStream reaches the StreamReader constructor below,
			// which throws ArgumentNullException. This holds for every reader in this class, so a
			// missing template surfaces as an exception, not as an empty page.
			using (Io.Stream yTextResppurceStrem = GetResourceStream(RESOURCENAME_CONTENT_VIEW_IMAGE_PAGE))
			{
				using (Io.StreamReader yTextResourceStreamReader = new Io.StreamReader(yTextResppurceStrem, true))
				{
					yCreatedPageContentText = yTextResourceStreamReader.ReadToEnd();
					// Tokens are replaced in sequence. A value that itself contains a later token,
					// such as a title holding CONTENT_VIEWPAGE_BACKGROUND_COLOR, is rewritten by
					// the later pass. A null value removes its token.
					yCreatedPageContentText = yCreatedPageContentText.Replace(NAME_CONTENT_VIEWPAGE_CONTENT_SRC, yContentURL);
					yCreatedPageContentText = yCreatedPageContentText.Replace(NAME_CONTENT_VIEWPAGE_CONTENT_ALT, yContentDescription);
					yCreatedPageContentText = yCreatedPageContentText.Replace(NAME_CONTENT_VIEWPAGE_TITLE, yContentPageTitle);
					// ToHtml gives the name for a named colour and #RRGGBB otherwise, dropping
					// alpha. Color.FromArgb(128, 255, 0, 128) becomes #FF0080, and Color.Empty
					// gives an empty string.
					string yBackgroundColorHTML = ColorTranslator.ToHtml(yBackgroundColor);
					yCreatedPageContentText = yCreatedPageContentText.Replace(NAME_CONTENT_VIEWPAGE_BACKGROUND_COLOR, yBackgroundColorHTML);
				}
			}
			return yCreatedPageContentText;
		}

		////////////////////////////////////////////////////////////////////////////////
		static public string
		GetVideoContentViewHtmlText(
			string yContentURL,
			string yContentDescription,
			string yContentPageTitle,
			Color yBackgroundColor)
		{
			// Same steps as the image page, reading the video template instead.
			string yCreatedPageContentText = "";
			using (Io.Stream yTextResppurceStrem = GetResourceStream(RESOURCENAME_CONTENT_VIEW_VIDEO_PAGE))
			{
				using (Io.StreamReader yTextResourceStreamReader = new Io.StreamReader(yTextResppurceStrem, true))
				{
					yCreatedPageContentText = yTextResourceStreamReader.ReadToEnd();
					yCreatedPageContentText = yCreatedPageContentText.Replace(NAME_CONTENT_VIEWPAGE_CONTENT_SRC, yContentURL);
					yCreatedPageContentText = yCreatedPageContentText.Replace(NAME_CONTENT_VIEWPAGE_CONTENT_ALT, yContentDescription);
					yCreatedPageContentText = yCreatedPageContentText.Replace(NAME_CONTENT_VIEWPAGE_TITLE, yContentPageTitle);
					string yBackgroundColorHTML = ColorTranslator.ToHtml(yBackgroundColor);
					yCreatedPageContentText = yCreatedPageContentText.Replace(NAME_CONTENT_VIEWPAGE_BACKGROUND_COLOR, yBackgroundColorHTML);
				}
			}
			return yCreatedPageContentText;
		}
		////////////////////////////////////////////////////////////////////////////////
		static public string
		GetAudioContentViewHtmlText(
			string yContentURL,
			string yContentDescription,
			string yContentPageTitle,
			Color yBackgroundColor)
		{
			// Same steps again, with the audio template.
			string yCreatedPageContentText = "";
			using (Io.Stream yTextResppurceStrem = GetResourceStream(RESOURCENAME_CONTENT_VIEW_AUDIO_PAGE))
			{
				using (Io.StreamReader yTextResourceStreamReader = new Io.StreamReader(yTextResppurceStrem, true))
				{
					yCreatedPageContentText = yTextResourceStreamReader.ReadToEnd();
					yCreatedPageContentText = yCreatedPageContentText.Replace(NAME_CONTENT_VIEWPAGE_CONTENT_SRC, yContentURL);
					yCreatedPageContentText = yCreatedPageContentText.Replace(NAME_CONTENT_VIEWPAGE_CONTENT_ALT, yContentDescription);
					yCreatedPageContentText = yCreatedPageContentText.Replace(NAME_CONTENT_VIEWPAGE_TITLE, yContentPageTitle);
					string yBackgroundColorHTML = ColorTranslator.ToHtml(yBackgroundColor);
					yCreatedPageContentText = yCreatedPageContentText.Replace(NAME_CONTENT_VIEWPAGE_BACKGROUND_COLOR, yBackgroundColorHTML);
				}
			}
			return yCreatedPageContentText;
		}
		////////////////////////////////////////////////////////////////////////////////
		static public string
		GetJavaScriptGetDocumentHtmlTextRekursive()
		{
			// Returns the script text as read, with no token replacement.
			string yJavaScriptText = "";
			using (Io.Stream yStrem = GetResourceStream(RESOURCENAME_JAVASCRIPT_GetDocumentHtmlTextRekursive))
			{
				using (Io.StreamReader yStreamReader = new Io.StreamReader(yStrem, true))
				{
					yJavaScriptText = yStreamReader.ReadToEnd();
				}
			}
			return yJavaScriptText;
		}
		////////////////////////////////////////////////////////////////////////////////
		static public string
		GetJavaScriptEnsureNoExternalUrls(string yRequestID)
		{
			string yJavaScriptText = "";
			using (Io.Stream yStrem = GetResourceStream(RESOURCENAME_JAVASCRIPT_EnsureNoExternalUrls))
			{
				using (Io.StreamReader yStreamReader = new Io.StreamReader(yStrem, true))
				{
					yJavaScriptText = yStreamReader.ReadToEnd();
					// Replaces every occurrence of REQUEST_ID in the script text with the caller's
					// id. A null id removes the token.
					yJavaScriptText = yJavaScriptText.Replace(NAME_CONTENT_REQUEST_ID, yRequestID);
				}
			}
			return yJavaScriptText;
		}
		////////////////////////////////////////////////////////////////////////////////
	}
}
