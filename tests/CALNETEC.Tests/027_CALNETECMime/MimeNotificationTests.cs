/*
 * Tests how multipart/report messages set the body's notification type. Delivery-status reports
 * become a non-delivery or delivery report depending on the recipients' actions. Disposition
 * notifications become a read or non-read report depending on the disposition.
 */
using CALNETEC.Mime;
using Xunit;

namespace CALNETEC.Tests.Mime
{
	public class MimeNotificationTests
	{
		/// <summary>
		/// Builds a two-part report with a plain text part followed by the report part of the given
		/// type. yReport must end with CRLF, because the closing boundary follows it directly.
		/// </summary>
		private static MimeMessage Report(string yReportType, string yContentType, string yReport)
		{
			return MimeMessage.ParseMessageFromText(
				"Content-Type: multipart/report; report-type=" + yReportType + "; boundary=\"b\"\r\n\r\n" +
				"--b\r\nContent-Type: text/plain\r\n\r\nReport\r\n" +
				"--b\r\nContent-Type: " + yContentType + "\r\n\r\n" + yReport +
				"--b--\r\n");
		}

		[Fact]
		public void DeliveryStatusTakesTheHighestRecipientAction()
		{
			// The per-message block is separated from the per-recipient blocks by a blank line.
			string perMessage = "Reporting-MTA: dns; mx.example.com\r\n\r\n";
			MimeMessage failed = Report("delivery-status", "message/delivery-status", perMessage +
				"Final-Recipient: rfc822; a@example.com\r\nAction: failed\r\nStatus: 5.1.1\r\n");
			MimeMessage delivered = Report("delivery-status", "message/delivery-status", perMessage +
				"Final-Recipient: rfc822; a@example.com\r\nAction: failed\r\n\r\n" +
				"Final-Recipient: rfc822; b@example.com\r\nAction: delivered\r\n");

			Assert.Equal(MimeDispositionNotificationType.NonDelivery, failed.Body.NotificationTyp);
			// With one recipient failed and one delivered, delivered wins and the result is a
			// delivery report; a lone failed recipient gives non-delivery.
			Assert.Equal(MimeDispositionNotificationType.DeliveryReport, delivered.Body.NotificationTyp);
			// The status part is kept as a hidden attachment.
			Assert.Equal(MimeAttachmentType.Hidden, failed.Body.Attachments[0].AttachmentType);
		}

		[Fact]
		public void DispositionNotificationTellsReadOrDeleted()
		{
			MimeMessage displayed = Report("disposition-notification", "message/disposition-notification",
				"Final-Recipient: rfc822; a@example.com\r\nDisposition: manual-action/MDN-sent-manually; displayed\r\n");
			MimeMessage deleted = Report("disposition-notification", "message/disposition-notification",
				"Final-Recipient: rfc822; a@example.com\r\nDisposition: automatic-action/MDN-sent-automatically; deleted\r\n");

			// A disposition of "displayed" gives a read report, and "deleted" gives a non-read
			// report.
			Assert.Equal(MimeDispositionNotificationType.ReadReport, displayed.Body.NotificationTyp);
			Assert.Equal(MimeDispositionNotificationType.NonReadReport, deleted.Body.NotificationTyp);
		}
	}
}
