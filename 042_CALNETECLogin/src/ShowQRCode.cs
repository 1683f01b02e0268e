using System.Drawing;
using System.Windows.Forms;
using QRCoder;

namespace CALNETEC.Common.Barcodes.QRCodes
{
	/// <summary>
	/// Zeigt einen Text als QR-Code in einem Fenster (gezeichnet von QRCoder).
	/// </summary>
	public static class ShowQRCode
	{
		/// <summary>
		/// Zeigt yText als QR-Code, mit yDescription als Beschreibung darüber, bis das Fenster geschlossen wird.
		/// </summary>
		public static void ShowQRCodeFor(string yDescription, string yText)
		{
			using (QRCodeGenerator generator = new QRCodeGenerator())
			using (QRCodeData data = generator.CreateQrCode(yText, QRCodeGenerator.ECCLevel.L))
			using (QRCode code = new QRCode(data))
			using (Bitmap image = code.GetGraphic(4))
			using (Form form = new Form())
			{
				Label description = new Label();
				description.Text = yDescription;
				description.Dock = DockStyle.Top;
				PictureBox picture = new PictureBox();
				picture.Image = image;
				picture.SizeMode = PictureBoxSizeMode.CenterImage;
				picture.Dock = DockStyle.Fill;
				form.Text = "QR-Code";
				form.ClientSize = new Size(System.Math.Max(image.Width + 20, 320), image.Height + description.Height + 20);
				form.StartPosition = FormStartPosition.CenterScreen;
				form.Controls.Add(picture);
				form.Controls.Add(description);
				form.ShowDialog();
			}
		}
	}
}
