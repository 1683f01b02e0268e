/*
 * Exercises the RFC1521 quoted-printable encoder and decoder, its line reader, and MimeTypeMap
 * lookups by type and by extension. Each check is a round trip or a comparison against an expected
 * string.
 */
using System.Text;
using CALNETEC.Common.RFCs;
using CALNETEC.Mime;
using Xunit;

namespace CALNETEC.Tests.Mime
{
	public class QuotedPrintableAndTypeMapTests
	{
		[Fact]
		public void QuotedPrintableKeepsLinesShortAndRoundTrips()
		{
			string text = "a=b äö \r\n" + new string('x', 100);
			// '=' becomes =3D, and ä and ö each become their two UTF-8 bytes (=C3=A4, =C3=B6). The
			// space before the line break becomes =20, and the 100 x's must be wrapped so that no
			// encoded line exceeds 76 characters.
			string encoded = RFC1521.EncodeQuotedPrintable(0, text, QuotedPrintableEncodingTarget.NearlyReadable, Encoding.UTF8);

			Assert.StartsWith("a=3Db =C3=A4=C3=B6=20\r\nxxx", encoded);
			foreach (string line in encoded.Split(new[] { "\r\n" }, System.StringSplitOptions.None))
			{
				Assert.True(line.Length <= 76);
			}
			Assert.Equal(text, RFC1521.DecodeQuotedPrintable(encoded, Encoding.UTF8));
			// SafeMode escapes even printable characters: '!' is 0x21 and '@' is 0x40.
			Assert.Equal("=21=40", RFC1521.EncodeQuotedPrintable(0, "!@", QuotedPrintableEncodingTarget.SafeMode, Encoding.ASCII));
			// An '=' that is not followed by two hex digits is passed through unchanged rather
			// than rejected.
			Assert.Equal("a=zz", "a=zz".DecodeQuotedPrintable(Encoding.ASCII));
		}

		[Fact]
		public void ReadLineSplitsAtEveryKindOfLineEnd()
		{
			// CRLF, bare LF and bare CR each end one line. The final "d" has no terminator, so
			// terminated turns false, and a call past the end returns null.
			string text = "a\r\nb\nc\rd";
			int position = 0;
			bool terminated;

			Assert.Equal("a", RFC1521.ReadLine(text, ref position, out terminated));
			Assert.Equal("b", RFC1521.ReadLine(text, ref position, out terminated));
			Assert.Equal("c", RFC1521.ReadLine(text, ref position, out terminated));
			Assert.True(terminated);
			Assert.Equal("d", RFC1521.ReadLine(text, ref position, out terminated));
			Assert.False(terminated);
			Assert.Null(RFC1521.ReadLine(text, ref position, out terminated));
		}

		[Fact]
		public void TypeMapDescribesKnownTypesAndFallsBackForUnknownOnes()
		{
			// The lookup ignores the case of the MIME type.
			MimeTypeDescriptor pdf = MimeTypeMap.GetDescriptionByMimeType("Application/PDF");

			Assert.Equal(new[] { "pdf" }, pdf.ExtensionsNonDottedLower);
			Assert.Equal(MimeMediaKnownType.Application, pdf.KnownType);
			Assert.Equal(MimeTypeWellKnownType.Wellknown_PDF, pdf.WellKnownType);
			Assert.NotEqual("", pdf.FriendlyName);
			Assert.Equal(MimeMediaKnownType.Text, MimeTypeMap.GetDescriptionByMimeType("text/html").KnownType);
			// The descriptor lookup returns null for an unknown type. The extension lookup ignores
			// case ("XML") and falls back to application/octet-stream for an unknown extension.
			Assert.Null(MimeTypeMap.GetDescriptionByMimeType("application/x-unknown"));
			Assert.Equal("text/xml", MimeTypeMap.GetMimeTypeByExtension("XML"));
			Assert.Equal("application/octet-stream", MimeTypeMap.GetMimeTypeByExtension("abc"));
		}
	}
}
