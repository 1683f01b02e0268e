using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Net;
using CALNETEC.Common.Net.HostSeeking;
using CALNETEC.Common.Net.HostSeeking.Helpers;

namespace CALNETEC.CoreAdmin
{
	/// <summary>
	/// Server-Seite der Host-Suche: beantwortet auf dem HostTeller-Port die Fragen des HostFinders nach
	/// HostTellerQuestionsAndAnswers (Initiation, Service-Fragen, Bestätigung). Die Antworten gehen an den
	/// HostFinder-Port des fragenden Rechners, die Inhalte der Services liefert GetInfoQuestionEvent.
	/// </summary>
	public class HostTeller : IDisposable
	{
		private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("HostTeller");

		private HostTellerQuestionsAndAnswers _qaa;
		private UdpListener _listener;
		private HostTellerClientPool _pool = new HostTellerClientPool();

		/// <summary>
		/// Meldet jede Änderung der Clients, die sich gemeldet haben.
		/// </summary>
		public event HostTellerStatusWatcher StatusChanged;
		/// <summary>
		/// Liefert den Inhalt eines angefragten Services; ein leerer Inhalt wird nicht beantwortet.
		/// </summary>
		public event HostTellerServiceGetInfo GetInfoQuestionEvent;

		public HostTeller(HostTellerQuestionsAndAnswers yQAA)
		{
			_qaa = yQAA;
			_listener = new UdpListener(yQAA.HostTellerDefaultPortNumber);
			_listener.StringReceived += new UdpListenerStringCallBack(DatagramReceived);
			_listener.Start();
		}

		public HostTellerQuestionsAndAnswers MyHostTellerQAA
		{
			get { return _qaa; }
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
				if (yMessage == _qaa.InitiationQuestion)
				{
					ChangeClient(yEP, true);
					Answer(yEP, _qaa.InitiationAnswer);
				}
				else if (yMessage.StartsWith(_qaa.Question1) && yMessage.EndsWith(_qaa.Question2))
				{
					string serviceName = yMessage.Substring(_qaa.Question1.Length, yMessage.Length - _qaa.Question1.Length - _qaa.Question2.Length);
					HostFinderServiceNames service;
					HostTellerServiceGetInfo getInfo = GetInfoQuestionEvent;
					if (getInfo != null && Enum.TryParse<HostFinderServiceNames>(serviceName, out service))
					{
						string content = getInfo(service);
						if (!StringHelpers.IsNullOrEmpty(content))
						{
							Answer(yEP, _qaa.Answer1 + serviceName + _qaa.Answer2 + content);
						}
					}
				}
				else if (yMessage.StartsWith(_qaa.Confirmation1))
				{
					// Der HostFinder hat seine Antworten bestätigt und ist damit fertig.
					ChangeClient(yEP, false);
				}
			}
			catch (Exception ex)
			{
				DebugLogE.WriteLine(_logChannel, "Fehler beim Beantworten von '{0}' von {1}:\r\n{2}", yMessage, yEP, new ExceptionInfo(ex));
			}
		}

		private void ChangeClient(IPEndPoint yEP, bool yAdd)
		{
			lock (_pool)
			{
				HostTellerClient known = _pool.myList.Find(delegate(HostTellerClient c) { return c.myEP.Address.Equals(yEP.Address); });
				if (yAdd && known == null)
				{
					_pool.myList.Add(new HostTellerClient(yEP));
				}
				else if (!yAdd && known != null)
				{
					_pool.myList.Remove(known);
				}
				else
				{
					return;
				}
			}
			HostTellerStatusWatcher statusChanged = StatusChanged;
			if (statusChanged != null)
			{
				statusChanged(_pool);
			}
		}

		private void Answer(IPEndPoint yEP, string yMessage)
		{
			byte[] bytes = Encoding.ASCII.GetBytes(yMessage);
			using (UdpClient client = new UdpClient(yEP.AddressFamily))
			{
				client.Send(bytes, bytes.Length, new IPEndPoint(yEP.Address, _qaa.HostFinderDefaultPortNumber));
			}
		}
	}
}
