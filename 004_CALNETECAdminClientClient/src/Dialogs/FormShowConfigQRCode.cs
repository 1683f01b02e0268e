/*
 * Builds a QR code from the enabled web service definitions of a provider node, one EncodeToString
 * line per definition, and shows it in a dialog sized to the image.
 */
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using CALNETEC.AdminClient.Client.Nodes;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using QRCoder;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	/// <summary>
	/// Zeigt die aktiven WebService-Definitionen (je eine Zeile WebServiceInfo.EncodeToString) als
	/// QR-Code, den die App als Konfiguration einliest.
	/// </summary>
	public class FormShowConfigQRCode : FormWithCALNETECIcon
	{
		private PictureBox pbQRCode = new PictureBox();

		public FormShowConfigQRCode(AdministrationClient yClient, IWebServiceURlsProviderNode yProviderNode)
		{
			StringBuilder text = new StringBuilder();
			foreach (WebServiceInfo info in yProviderNode.GetWebServiceInfos())
			{
				// Disabled definitions are left out entirely, so the code carries only the enabled
				// ones.
				if (info.Enabled)
				{
					text.AppendLine(info.EncodeToString());
				}
			}
			// Error correction level L keeps the least redundancy, which leaves the most room for
			// text in one code.
			using (QRCodeGenerator generator = new QRCodeGenerator())
			using (QRCodeData data = generator.CreateQrCode(text.ToString(), QRCodeGenerator.ECCLevel.L))
			using (QRCode code = new QRCode(data))
			{
				// Four pixels per QR module.
				pbQRCode.Image = code.GetGraphic(4);
			}
			this.Text = "QR-Code für App-Config";
			pbQRCode.SizeMode = PictureBoxSizeMode.CenterImage;
			pbQRCode.Dock = DockStyle.Fill;
			// Adds 20 pixels to each dimension; with CenterImage this leaves about a 10-pixel
			// margin on every side of the code.
			this.ClientSize = new Size(pbQRCode.Image.Width + 20, pbQRCode.Image.Height + 20);
			this.StartPosition = FormStartPosition.CenterParent;
			this.Controls.Add(pbQRCode);
		}
	}
}
