/*
 * Tests MimeMessage.CreateMessage by building messages and parsing the produced text back with
 * ParseMessageFromText. One message is multipart with a text view and an attachment; the other
 * consists of a single octet-stream attachment.
 */
using System;
using System.Linq;
using System.Text;
using CALNETEC.Mime;
using Xunit;

namespace CALNETEC.Tests.Mime
{
	public class MimeMessageCreateTests
	{
		[Fact]
		public void CreatedMessageParsesBackToItsParts()
		{
			MimeMailAddressCollection to = new MimeMailAddressCollection();
			// Recipients are added directly to InnerList.
			to.InnerList.Add(new MimeMailAddress("Bob", "bob@example.com"));
			MimeHeaderExtContentType contentType = new MimeHeaderExtContentType();
			contentType.ParseFromString("multipart/mixed");
			MimeAlternativeViewCollection views = new MimeAlternativeViewCollection();
			// The view is given UTF-8 text with a transfer encoding of Undefined, leaving the
			// choice of encoding to CreateMessage.
			views.InnerList.Add(new MimeAlternativeView(MimeAlternativeViewType.TextPlain, Encoding.UTF8, ContentTransferEncodingType.Undefined,
			                                            "Grüße", new MimeHeadersCollection(), ""));
			MimeAttachment attachment = new MimeAttachment();
			attachment.SetBinaryContent(new byte[] { 1, 2, 3 });
			MimeAttachmentCollection attachments = new MimeAttachmentCollection();
			attachments.AddAttachment(attachment);

			string text = MimeMessage.CreateMessage(new DateTime(2019, 1, 1), new MimeMailAddress("Jörg", "joerg@example.com"), to, null, null, null,
			                                        "Überweisung erledigt", null, null, "id1@example.com", contentType,
			                                        views, attachments, new MimeSubMessageCollection(), null);
			MimeMessage message = MimeMessage.ParseMessageFromText(text);

			// Only the word containing Ü becomes an iso-8859-1 Q-encoded word; "erledigt" stays
			// plain.
			Assert.Contains("Subject: =?iso-8859-1?Q?=DCberweisung?= erledigt", text);
			Assert.Equal("Überweisung erledigt", message.Headers.RFC822.Subject);
			Assert.Equal("Jörg", message.Headers.RFC822.From.InnerList.Single().DisplayName);
			// The id is passed without angle brackets and comes back wrapped in them.
			Assert.Equal("<id1@example.com>", message.Headers.RFC822.MessageID);
			// TrimEnd removes the line break the body may carry after the text.
			Assert.Equal("Grüße", message.Body.AlternativeViews.Single().Content.TrimEnd());
			Assert.Equal(new byte[] { 1, 2, 3 }, message.Body.Attachments.Single().AttachmentBinaryContent);
		}

		[Fact]
		public void MessageOfOneAttachmentOnlyParsesBackToItsBytes()
		{
			MimeHeaderExtContentType contentType = new MimeHeaderExtContentType();
			// With application/octet-stream as the top content type and an empty view collection,
			// the attachment makes up the whole body.
			contentType.ParseFromString("application/octet-stream");
			MimeAttachment attachment = new MimeAttachment();
			attachment.SetBinaryContent(new byte[] { 1, 2, 3 });
			MimeAttachmentCollection attachments = new MimeAttachmentCollection();
			attachments.AddAttachment(attachment);

			string text = MimeMessage.CreateMessage(new DateTime(2019, 1, 1), new MimeMailAddress("Jörg", "joerg@example.com"), null, null, null, null,
			                                        "Beleg", null, null, "id2@example.com", contentType,
			                                        new MimeAlternativeViewCollection(), attachments, new MimeSubMessageCollection(), null);
			MimeMessage message = MimeMessage.ParseMessageFromText(text);

			Assert.Equal(new byte[] { 1, 2, 3 }, message.Body.Attachments.Single().AttachmentBinaryContent);
		}
	}
}
