/*
 * Parses a hand-built multipart/signed message with P7MDocument.ReadFrom and checks the
 * attachments it yields. The signed body becomes a plain-text attachment, and the signature part
 * becomes a second attachment flagged as the signature.
 */
using System.IO;
using System.Linq;
using System.Text;
using CALNETEC.Mime.SMIME;
using Xunit;

namespace CALNETEC.Tests.Mime
{
	public class P7MDocumentTests
	{
		[Fact]
		public void SignedMessageGivesItsContentAndTheSignatureAsAttachments()
		{
			// The signed part is itself multipart/alternative with a single text/plain part, so
			// the first expected attachment comes from the nested part, not from the outer
			// boundary.
			string text = "Content-Type: multipart/signed; protocol=\"application/pkcs7-signature\"; boundary=\"sig\"\r\n\r\n" +
			              "--sig\r\nContent-Type: multipart/alternative; boundary=\"alt\"\r\n\r\n" +
			              "--alt\r\nContent-Type: text/plain; charset=utf-8\r\n\r\nHallo\r\n--alt--\r\n" +
			              "--sig\r\nContent-Type: application/pkcs7-signature\r\nContent-Transfer-Encoding: base64\r\n\r\nAQID\r\n" +
			              "--sig--\r\n";

			using (P7MDocument document = new P7MDocument())
			{
				Assert.True(document.ReadFrom(new MemoryStream(Encoding.UTF8.GetBytes(text))));

				Assert.Equal(new[] { "NachrichtSigniert.txt", "Signature.p7s" }, document.Attachments.Select(a => a.FileName).ToArray());
				Assert.Equal(new[] { false, true }, document.Attachments.Select(a => a.IsSignature).ToArray());
				Assert.Equal("text/plain", document.Attachments[0].ContentType);
				Assert.Equal("Hallo", new StreamReader(document.Attachments[0].ContentStream).ReadToEnd());
			}
		}
	}
}
