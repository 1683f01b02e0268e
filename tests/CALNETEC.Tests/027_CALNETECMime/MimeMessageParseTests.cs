/*
 * Tests MimeMessage.ParseMessageFromText on raw header and body text. The cases cover encoded and
 * folded headers, address groups, the Received header, priority, and nested multipart bodies with
 * quoted-printable and base64 parts. They also cover RFC 2231 content-type parameters and the
 * byte-exact decoding of a base64 attachment.
 */
using System;
using System.Linq;
using System.Text;
using CALNETEC.Mime;
using Xunit;

namespace CALNETEC.Tests.Mime
{
	public class MimeMessageParseTests
	{
		private static string Lines(params string[] yLines)
		{
			// Ends every line, including the last, with CRLF as MIME text requires.
			return string.Join("\r\n", yLines) + "\r\n";
		}

		[Fact]
		public void MultipartMessageGivesDecodedHeadersViewsAndAttachments()
		{
			// The text combines a folded Subject, a group address list, and an alternative part
			// nested inside a mixed part, each with its own boundary.
			string text = Lines(
				"Received: from mx.example.org (mx [10.0.0.1]) by mail.example.com with ESMTP id abc123 for <bob@example.com>; Tue, 1 Jan 2019 10:00:00 +0000",
				"From: \"Alice A.\" <alice@example.org>",
				"To: Team: \"Müller, Hans\" <hans@example.com>, carol@example.com; dave@example.com",
				"Subject: =?utf-8?Q?Gr=C3=BC=C3=9Fe?= aus",
				"  Berlin",
				"X-Priority: 2",
				"MIME-Version: 1.0",
				"Content-Type: multipart/mixed; boundary=\"outer\"",
				"",
				"preamble",
				"--outer",
				"Content-Type: multipart/alternative; boundary=\"inner\"",
				"",
				"--inner",
				"Content-Type: text/plain; charset=utf-8",
				"Content-Transfer-Encoding: quoted-printable",
				"",
				"Gr=C3=BC=C3=9Fe",
				"--inner",
				"Content-Type: text/html; charset=utf-8",
				"Content-Transfer-Encoding: base64",
				"",
				"PGI+SGk8L2I+",
				"--inner--",
				"--outer",
				"Content-Type: application/pdf; name=\"a.pdf\"",
				"Content-Disposition: attachment; filename=\"a.pdf\"",
				"Content-Transfer-Encoding: base64",
				"",
				"JVBERi0=",
				"--outer--");

			MimeMessage message = MimeMessage.ParseMessageFromText(text);

			// The encoded word is decoded and the folded continuation is joined, leaving one blank
			// before "Berlin".
			Assert.Equal("Grüße aus Berlin", message.Headers.RFC822.Subject);
			// The presence of a Received header makes the message incoming.
			Assert.Equal(MimeMessageRichtungTyp.Eingehend, message.RichtungTyp);
			// X-Priority 2 maps to High.
			Assert.Equal(MimeMessagePriorityTyp.High, message.Priority);
			MimeHeaderExtReceived received = message.Headers.RFC822.ActualReceived;
			Assert.Equal("mail.example.com", received.By);
			Assert.Equal("ESMTP", received.With);
			Assert.Equal("abc123", received.Id);

			MimeMailAddress from = message.Headers.RFC822.From.InnerList.Single();
			Assert.Equal("Alice A.", from.DisplayName);
			Assert.Equal("alice@example.org", from.Address);
			MimeMailAddress[] to = message.Headers.RFC822.To.InnerList.ToArray();
			// "Team:" gives a group display-name entry followed by its two members; after the
			// semicolon, dave is a single address.
			Assert.Equal(new[] { MimeMailAddressType.GroupDisplayName, MimeMailAddressType.GroupMember, MimeMailAddressType.GroupMember, MimeMailAddressType.SingleAddress },
			             to.Select(a => a.Type).ToArray());
			// The quoted display name keeps its comma and is not split at it.
			Assert.Equal("Müller, Hans", to[1].DisplayName);
			// Addresses without angle brackets keep their leading blank.
			Assert.Equal(new[] { "", "hans@example.com", " carol@example.com", " dave@example.com" }, to.Select(a => a.Address).ToArray());

			MimeAlternativeView[] views = message.Body.AlternativeViews.ToArray();
			Assert.Equal(2, views.Length);
			Assert.Equal(MimeAlternativeViewType.TextPlain, views[0].Type);
			Assert.Equal("Grüße", views[0].Content.TrimEnd());
			Assert.Equal(MimeAlternativeViewType.Html, views[1].Type);
			// The base64 HTML part is decoded to its text.
			Assert.Equal("<b>Hi</b>", views[1].Content);

			MimeAttachment attachment = message.Body.Attachments.Single();
			// A Content-Disposition of attachment makes the PDF part a visible attachment.
			Assert.Equal(MimeAttachmentType.Visible, attachment.AttachmentType);
			Assert.Equal("a.pdf", attachment.Headers.Mime.ContentType.ContentName);
			Assert.Equal("%PDF-", Encoding.ASCII.GetString(attachment.AttachmentBinaryContent));
			// A message that is not a report has no notification type.
			Assert.Equal(MimeDispositionNotificationType.Undefined, message.Body.NotificationTyp);
		}

		[Fact]
		public void MessageWithoutReceivedIsOutgoingAndSinglePartTextIsTheView()
		{
			MimeMessage message = MimeMessage.ParseMessageFromText(Lines(
				"Importance: low",
				"Priority: urgent",
				"Content-Type: text/plain; charset=iso-8859-1",
				"Content-Transfer-Encoding: quoted-printable",
				"",
				"Sch=F6ne soft=",
				"break"));

			// No Received header means the message is outgoing.
			Assert.Equal(MimeMessageRichtungTyp.Ausgehend, message.RichtungTyp);
			// "Priority: urgent" yields High even though Importance says low.
			Assert.Equal(MimeMessagePriorityTyp.High, message.Priority);
			// The trailing "=" is a soft line break, so the two lines join without a gap; =F6 is
			// decoded through iso-8859-1.
			Assert.Equal("Schöne softbreak\r\n", message.Body.AlternativeViews.Single().Content);
			Assert.Equal(0, message.Body.Attachments.Count);
		}

		[Fact]
		public void ContentTypeParametersFollowRfc2231Continuations()
		{
			MimeHeaderExtContentType contentType = new MimeHeaderExtContentType();
			// The name*0* part carries a charset and percent-encoded bytes, and name*1* is
			// appended to it; the mixed-case media type is still recognised as application.
			contentType.ParseFromString("Application/Octet-Stream; name*0*=utf-8''%E2%82%AC; name*1*=.txt; charset=\"utf-8\"");

			Assert.Equal(MimeMediaType.application, contentType.MediaType);
			Assert.Equal("application/octet-stream", contentType.ContentTypeText.ToLowerInvariant());
			Assert.Equal("€.txt", contentType.ContentName);
			Assert.Equal(Encoding.UTF8.WebName, contentType.CharsetEncoding.WebName);
			Assert.True(MimeHelpers.IsZipFileContentType("application/x-zip-compressed"));
			Assert.True(MimeHelpers.IsPDFFileContentType("application/x-pdf"));
		}

		[Fact]
		public void Base64AttachmentKeepsItsBytes()
		{
			// All 256 byte values are used so that any byte changed by decoding would show; the
			// charset parameter on the binary part must not affect the bytes.
			byte[] bytes = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
			MimeMessage message = MimeMessage.ParseMessageFromText(Lines(
				"Content-Type: multipart/mixed; boundary=\"outer\"",
				"",
				"--outer",
				"Content-Type: text/plain; charset=utf-8",
				"",
				"Hallo",
				"--outer",
				"Content-Type: application/octet-stream; name=\"a.bin\"; charset=utf-8",
				"Content-Transfer-Encoding: base64",
				"",
				Convert.ToBase64String(bytes),
				"--outer--"));

			Assert.Equal(bytes, message.Body.Attachments.Single().AttachmentBinaryContent);
		}
	}
}
