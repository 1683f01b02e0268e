/*
 * Tests jQuery Mobile markup and the HTML-based Excel writer. JQ attributes map typed properties
 * onto data-* attributes, writing hyphenated enum names and removing the attribute when a property
 * is set to its dropped value. A JQ document keeps header, content and footer in fixed order and
 * adds the page to its body once across repeated saves. Forms take accept-charset from their
 * document's encoding. The Excel writer emits typed cells and Excel day numbers into a stream it
 * leaves open.
 */
using System;
using System.IO;
using CALNETEC.Common;
using CALNETEC.HTML;
using CALNETEC.HTML.Excel;
using CALNETEC.HTML.JQuery;
using Xunit;

namespace CALNETEC.Tests.HTML
{
	public class JQueryAndExcelTests
	{
		[Fact]
		public void JQAttributesWriteHyphenatedNamesAndDropDefaults()
		{
			JQTag tag = new JQTag("ul");
			// The enum name list_divider is written as "list-divider", and noRole removes the
			// attribute.
			tag.JQAttribute.DataRole = JQDataRole.list_divider;
			Assert.Equal("list-divider", tag.Attributes["data-role"]);
			Assert.Equal(JQDataRole.list_divider, tag.JQAttribute.DataRole);
			tag.JQAttribute.DataRole = JQDataRole.noRole;
			Assert.False(tag.Attributes.Exists("data-role"));

			// The two booleans treat false differently: DataMini writes no attribute, while
			// DataAJAX writes "false".
			tag.JQAttribute.DataMini = false;
			tag.JQAttribute.DataAJAX = false;
			Assert.False(tag.Attributes.Exists("data-mini"));
			Assert.Equal("false", tag.Attributes["data-ajax"]);
			Assert.False(tag.JQAttribute.DataAJAX);

			// XMLBoolean is tri-state and starts as NotSet, so nothing is written until a value is
			// set.
			Assert.Equal(XMLBoolean.NotSet, tag.JQAttribute.DataInset);
			tag.JQAttribute.DataInset = XMLBoolean.True;
			Assert.Equal("true", tag.Attributes["data-inset"]);

			tag.JQAttribute.DataPositionTo = "window";
			Assert.Equal("window", tag.JQAttribute.DataPositionTo);
			// "window" is kept, while "origin" removes the attribute.
			tag.JQAttribute.DataPositionTo = "origin";
			Assert.False(tag.Attributes.Exists("data-position-to"));
		}

		[Fact]
		public void PagesKeepHeaderContentFooterOrderAndAreWrittenOnceIntoTheBody()
		{
			JQDocument document = new JQDocument(true, false, JQMVersion.V1_4_5);
			JQDocumentPage page = document.FirstPage;
			// The footer is filled first, yet the page keeps header, content, footer as its first
			// three children.
			page.Footer.AddRun("F");
			page.Header.AddRun("H");
			page.Content.AddRun("C");

			Assert.Equal(new HTMLObject[] { page.Header, page.Content, page.Footer },
				new[] { page.Objects[0], page.Objects[1], page.Objects[2] });
			Assert.Equal("ui-content", page.Content.Class);

			// A second Save must not add the page again; the body still holds one object
			// afterwards.
			document.Save(new StringWriter());
			StringWriter writer = new StringWriter();
			document.Save(writer);
			string html = writer.ToString();
			Assert.Single(document.Body.Objects);
			// JQMVersion.V1_4_5 selects the 1.4.5 script URL.
			Assert.Contains("<script src=\"https://code.jquery.com/mobile/1.4.5/jquery.mobile-1.4.5.min.js\"></script>", html);
			Assert.Contains("<body>\r\n<div data-role=\"page\" data-theme=\"a\" data-content-theme=\"a\"><div data-role=\"header\">H</div>", html);
		}

		[Fact]
		public void FormsTakeTheCharsetOfTheirDocument()
		{
			JQForm form = new JQForm("f", "post.aspx", "post");
			HTMLDocumentTests.Render(form);
			// Outside a document the form gets no accept-charset.
			Assert.False(form.Attributes.Exists("accept-charset"));

			JQDocument document = new JQDocument();
			document.FirstPage.Content.AddObject(form);
			// Once inside a document, rendering copies the document's encoding name into the
			// form's accept-charset.
			document.Encoding = System.Text.Encoding.GetEncoding("iso-8859-1");
			HTMLDocumentTests.Render(document);
			Assert.Equal("iso-8859-1", form.Attributes["accept-charset"]);
		}

		[Fact]
		public void ExcelWriterWritesTypedCellsAndExcelDayNumbers()
		{
			MemoryStream stream = new MemoryStream();
			using (HTMLExcelWriter writer = new HTMLExcelWriter(stream))
			{
				// With AutoClose false, disposing the writer leaves the stream open, which the
				// last assertion checks.
				writer.AutoClose = false;
				// Header text is written as string cells with "<" escaped.
				writer.WriteColumnHeaders("T<", "D");
				writer.WriteRow("a", null, 12.5M, 3, new DateTime(2000, 1, 1, 12, 0, 0));
				writer.StartNewRow();
				writer.WriteDate(new DateTime(2000, 1, 1, 18, 0, 0));
			}

			string html = ReadText(stream).Replace(System.Environment.NewLine, "|");
			Assert.Contains("<table>|<tr><td x:str>T&lt;</td><td x:str>D</td></tr>|", html);
			// The expected markup has no cell for the null value. 2000-01-01 12:00 is Excel day
			// 36526 plus half a day, so 36526.5.
			Assert.Contains("<tr><td x:str>a</td><td x:num>12.5</td><td x:num>3</td><td class=generalDateTime x:num=\"36526.5\">", html);
			// WriteDate keeps only the whole day 36526 and shows the date as 01.01.2000.
			Assert.Contains("</tr>|<tr><td class=shortDate x:num=\"36526\">01.01.2000</td></tr>|</table></body></html>", html);
			Assert.True(stream.CanRead);
		}

		private static string ReadText(MemoryStream yStream)
		{
			// The output is decoded with Windows code page 1252.
			return System.Text.Encoding.GetEncoding(1252).GetString(yStream.ToArray());
		}
	}
}
