/*
 * Checks the HTML object model's text output. The tests cover entity encoding, attribute lists,
 * self-closing and nameless tags, fonts written as nested legacy tags or as CSS styles, full
 * document saving with doctype and charset, color strings and drop-down selection. Render writes
 * any HTMLObject into a StringWriter and returns the markup, so single tags can be checked without
 * a document.
 */
using System.Drawing;
using System.IO;
using System.Text;
using CALNETEC.HTML;
using Xunit;

namespace CALNETEC.Tests.HTML
{
	public class HTMLDocumentTests
	{
		internal static string Render(HTMLObject yObject)
		{
			StringWriter writer = new StringWriter();
			yObject.WriteHTMLContent(writer);
			return writer.ToString();
		}

		[Fact]
		public void EncodeHTMLTextEscapesUmlautsAndTurnsLineBreaksIntoBrTags()
		{
			// Umlauts and ß become named entities, and both CRLF and a lone LF become one br tag
			// each; null encodes to an empty string.
			Assert.Equal("a &amp; &lt;b&gt; &auml;&Ouml;&szlig;<br/>c<br/>d", HTMLDocument.EncodeHTMLText("a & <b> äÖß\r\nc\nd"));
			Assert.Equal("", HTMLDocument.EncodeHTMLText(null));
		}

		[Fact]
		public void AttributesKeepOneEntryPerNameAndNullRemoves()
		{
			HTMLTag tag = new HTMLTag("td");
			tag.Attributes.Add(new HTMLAttribute("a", "1"));
			// A second attribute named a replaces the first instead of adding an entry, hence the
			// count of 2 with nowrap, and its quote is escaped on output.
			tag.Attributes.Add(new HTMLAttribute("a", "x\"y"));
			tag.Attributes.EnsureWithNoValue("nowrap");

			Assert.Equal(2, tag.Attributes.Count);
			Assert.Equal("<td a=\"x&quot;y\" nowrap/>", Render(tag));

			// Assigning null removes the attribute; reading a missing one gives an empty string,
			// or the supplied default through the two-argument indexer.
			tag.Attributes["a"] = null;
			Assert.False(tag.Attributes.Exists("a"));
			Assert.Equal("", tag.Attributes["a"]);
			Assert.Equal("d", tag.Attributes["a", "d"]);
		}

		[Fact]
		public void EmptyTagsCloseThemselvesAndNamelessTagsWithAttributesBecomeDivs()
		{
			HTMLTag span = new HTMLTag("span");
			Assert.Equal("<span/>", Render(span));
			span.AddRun("x");
			Assert.Equal("<span>x</span>", Render(span));

			HTMLTag nameless = new HTMLTag();
			nameless.AddRun("x");
			// A tag without a name writes only its content until it gets an attribute such as a
			// class, and then it renders as a div.
			Assert.Equal("x", Render(nameless));
			nameless.Class = "c";
			Assert.Equal("<div class=\"c\">x</div>", Render(nameless));
		}

		[Fact]
		public void FontsWithoutStylesWrapTheContentInInheritedFontTags()
		{
			HTMLTag parent = new HTMLTag("p");
			parent.Font.Bold = true;
			HTMLRun run = parent.AddRun("x");
			run.Font.FontName = "Arial";
			run.Font.Color = Color.FromArgb(255, 128, 0);

			Assert.Equal("<b><font face=\"Arial\" color=\"#FF8000\">x</font></b>", Render(run));
			// The run alone already wraps itself in b inherited from the parent's bold, and the
			// parent adds its own b around its content, so bold appears twice.
			Assert.Equal("<p><b><b><font face=\"Arial\" color=\"#FF8000\">x</font></b></b></p>", Render(parent));
		}

		[Fact]
		public void StyleFontsWriteOnlyDifferencesExceptInTables()
		{
			HTMLTag div = new HTMLTag("div");
			div.Font.UseStyles = true;
			div.Font.FontName = "Arial";
			div.Font.Size = 10;
			div.Font.SizeUnit = "pt";
			HTMLRun run = div.AddRun("a");
			run.Font.Italic = true;
			run.Font.FontName = "Arial";
			HTMLTable table = div.AddObject(new HTMLTable());
			table.AddRow().AddCell("c");

			string html = Render(div);
			// With styles on, the run writes only what differs from its parent, here just italic,
			// while the table repeats the full font after its own border rules.
			Assert.StartsWith("<div style=\"font-family:Arial;font-size:10pt;\"><div style=\"font-style:italic;\">a</div><table ", html);
			Assert.Contains("style=\"border-collapse:collapse;empty-cells:show;font-family:Arial;font-size:10pt;\"><tr><td>c</td></tr>", html);
		}

		[Fact]
		public void SaveWritesDoctypeHeadAndBodyInTheContentEncoding()
		{
			HTMLDocument document = new HTMLDocument();
			document.Head.Title = "Tür";
			document.Body.AddP("x");
			StringWriter writer = new StringWriter();
			document.Save(writer);
			Assert.Equal("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">\r\n<html>\r\n<head>\r\n"
				+ "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"/>\r\n<title>T&uuml;r</title>\r\n"
				+ "</head>\r\n<body>\r\n<p>x</p>\r\n</body>\r\n</html>\r\n", writer.ToString());

			HTMLDocument xhtml = new HTMLDocument(true);
			xhtml.Encoding = Encoding.GetEncoding("iso-8859-1");
			MemoryStream stream = new MemoryStream();
			xhtml.Save(stream);
			string text = Encoding.GetEncoding("iso-8859-1").GetString(stream.ToArray());
			// The XHTML variant adds an XML declaration and namespace, and the encoding set above
			// is named in the meta charset and used to encode the stream.
			Assert.StartsWith("<?xml version=\"1.0\" ?>\r\n<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" >\r\n<html xmlns=\"http://www.w3.org/1999/xhtml\">", text);
			Assert.Contains("charset=iso-8859-1", text);
		}

		[Fact]
		public void ColorsAreWrittenByNameOrAsHexAndTransparentAsNothing()
		{
			Assert.Equal("Red", HTMLColor.GetColorString(Color.Red));
			Assert.Equal("#0A0B0C", HTMLColor.GetColorString(Color.FromArgb(10, 11, 12)));
			Assert.Equal("", HTMLColor.GetColorString(Color.Transparent));
		}

		[Fact]
		public void DropDownSelectsTheRequestedOptions()
		{
			string[] items = { "a", "b", "c" };
			Assert.Equal(new[] { 2 }, new HTMLDropDown("d", items, new[] { 2 }).SelectedIndices);
			Assert.Equal(new[] { 1, 2 }, new HTMLDropDown("d", items, new[] { 1, 2 }).SelectedIndices);
			// A null selection selects the first item.
			Assert.Equal(new[] { 0 }, new HTMLDropDown("d", items, null).SelectedIndices);
		}
	}
}
