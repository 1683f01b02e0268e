using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common
{
	/// <summary>
	/// Hilfsroutinen für Web-Zugriffe.
	/// </summary>
	public static class WebHelper
	{
		/// <summary>
		/// Der MIME-Typ zu einem Dateinamen nach seiner Endung, z. B. "video/mp4"; unbekannte Endungen ergeben
		/// "application/octet-stream".
		/// </summary>
		public static string GetMimeMapping(string yFileName)
		{
			return System.Web.MimeMapping.GetMimeMapping(yFileName);
		}

		/// <summary>
		/// Mit yOverrideProxy gilt der Proxy-Server yProxyServer ("host:port"; leer: keiner), sonst der Standard-Proxy.
		/// </summary>
		private static HttpWebRequest CreateRequest(string yUrl, bool yOverrideProxy, string yProxyServer)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(yUrl);
			if (yOverrideProxy)
				request.Proxy = String.IsNullOrEmpty(yProxyServer) ? null : new WebProxy(yProxyServer);
			return request;
		}

		/// <summary>
		/// Sendet yPostValues als Formular-POST an das (PHP-)Skript yUrl und liefert den Text der Antwort.
		/// </summary>
		public static string GetPHPResponseText(string yUrl, bool yOverrideProxy, string yProxyServer, NameValueCollection yPostValues)
		{
			using (WebClient client = new WebClient())
			{
				client.Proxy = CreateRequest(yUrl, yOverrideProxy, yProxyServer).Proxy;
				return System.Text.Encoding.UTF8.GetString(client.UploadValues(yUrl, "POST", yPostValues));
			}
		}

		/// <summary>
		/// Lädt yUrl in yTarget; der Fortschritt (Bytes) geht an yProgress und yProgressCallback. Fehler werden in
		/// yListener gesammelt, das Ergebnis sagt, ob alles geladen wurde.
		/// </summary>
		public static bool DownloadUrlToStream(string yUrl, bool yOverrideProxy, string yProxyServer, Stream yTarget, TimeSpan yTimeOut, ProgressHandlerDelegate yProgressCallback, Progress yProgress, ExceptionListener yListener)
		{
			try
			{
				HttpWebRequest request = CreateRequest(yUrl, yOverrideProxy, yProxyServer);
				request.Timeout = (int)yTimeOut.TotalMilliseconds;
				request.ReadWriteTimeout = request.Timeout;
				using (WebResponse response = request.GetResponse())
				using (Stream source = response.GetResponseStream())
				{
					if (yProgress != null)
					{
						yProgress.MaxCountL = response.ContentLength;
						yProgress.CountL = 0;
					}
					byte[] buffer = new byte[65536];
					int read;
					while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
					{
						yTarget.Write(buffer, 0, read);
						if (yProgress != null)
						{
							yProgress.IncrementCount((long)read);
							if (yProgressCallback != null)
								yProgressCallback(yUrl, yProgress);
						}
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
				return false;
			}
		}

		/// <summary>
		/// Lädt yUrl in die Datei yFileName; eine unvollständige Datei wird wieder gelöscht.
		/// </summary>
		public static bool DownloadUrlToFile(string yUrl, bool yOverrideProxy, string yProxyServer, string yFileName, TimeSpan yTimeOut, ProgressHandlerDelegate yProgressCallback, Progress yProgress, ExceptionListener yListener)
		{
			bool result;
			using (FileStream file = new FileStream(yFileName, FileMode.Create, FileAccess.Write))
			{
				result = DownloadUrlToStream(yUrl, yOverrideProxy, yProxyServer, file, yTimeOut, yProgressCallback, yProgress, yListener);
			}
			if (!result)
				File.Delete(yFileName);
			return result;
		}
	}
}
