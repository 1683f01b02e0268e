using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Net;
using CALNETEC.Common.Net.HostSeeking;

namespace CALNETEC.CoreAdmin
{
	/// <summary>
	/// Nennt auf seinem UDP-Port die Url des ServiceInfo-Dienstes: jedes empfangene Datagramm wird mit der Url
	/// (RequestForUrl, als ASCII-Text) an den Absender beantwortet; ohne Url bleibt es unbeantwortet.
	/// </summary>
	public class HostTellerSi : IDisposable
	{
		private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("HostTellerSi");

		private UdpListener _listener;

		public event HostTellerSiUrlTellerDelegate RequestForUrl;

		public HostTellerSi(int yPort)
		{
			_listener = new UdpListener(yPort);
			_listener.StringReceived += new UdpListenerStringCallBack(DatagramReceived);
			_listener.Start();
		}

		public void Close()
		{
			_listener.Dispose();
		}

		public void Dispose()
		{
			Close();
		}

		private void DatagramReceived(IPEndPoint yEP, string yMessage)
		{
			try
			{
				HostTellerSiUrlTellerDelegate requestForUrl = RequestForUrl;
				Url url = requestForUrl != null ? requestForUrl() : null;
				if (url != null)
				{
					byte[] bytes = Encoding.ASCII.GetBytes(url.ToString());
					using (UdpClient client = new UdpClient(yEP.AddressFamily))
					{
						client.Send(bytes, bytes.Length, yEP);
					}
				}
			}
			catch (Exception ex)
			{
				DebugLogE.WriteLine(_logChannel, "Fehler beim Beantworten von {0}:\r\n{1}", yEP, new ExceptionInfo(ex));
			}
		}
	}
}
