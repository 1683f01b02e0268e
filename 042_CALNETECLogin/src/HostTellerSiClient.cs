using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using CALNETEC.Common.Net.HostSeeking.Helpers;

namespace CALNETEC.Common.Net.HostSeeking
{
	/// <summary>
	/// Fragt per UDP-Broadcast die HostTellerSi der CoreAdmins nach der Url ihres ServiceInfoService.
	/// Frage: Question1 + HostTellerSi + Question2 an den Port des HostTellerSi, gesendet vom
	/// Antwortport aus; jeder HostTellerSi antwortet dem Absender mit seiner Url als Text.
	/// </summary>
	public class HostTellerSiClient
	{
		private int _hostTellerSiPortNumber;
		private int _answerPortNumber;
		private HostTellerQuestionsAndAnswers _qaa = new HostTellerQuestionsAndAnswers();

		/// <summary>
		/// Wartezeit auf Antworten in Millisekunden
		/// </summary>
		public int AnswerWaitMilliseconds = 2000;

		public HostTellerSiClient(int yHostTellerSiPortNumber, int yAnswerPortNumber)
		{
			_hostTellerSiPortNumber = yHostTellerSiPortNumber;
			_answerPortNumber = yAnswerPortNumber;
		}

		/// <summary>
		/// Die Urls aller HostTellerSi, die innerhalb der Wartezeit geantwortet haben.
		/// </summary>
		public Url[] GetHostTellerSiUrls()
		{
			List<Url> urls = new List<Url>();
			byte[] question = Encoding.ASCII.GetBytes(_qaa.Question1 + HostFinderServiceNames.HostTellerSi.ToString() + _qaa.Question2);
			using (UdpClient client = new UdpClient(new IPEndPoint(IPAddress.Any, _answerPortNumber)))
			{
				client.EnableBroadcast = true;
				client.Send(question, question.Length, new IPEndPoint(IPAddress.Broadcast, _hostTellerSiPortNumber));
				client.Send(question, question.Length, new IPEndPoint(IPAddress.Loopback, _hostTellerSiPortNumber));
				DateTime endTime = DateTime.Now.AddMilliseconds(AnswerWaitMilliseconds);
				while (DateTime.Now < endTime)
				{
					client.Client.ReceiveTimeout = Math.Max(1, (int)(endTime - DateTime.Now).TotalMilliseconds);
					IPEndPoint remote = null;
					string answer;
					try
					{
						answer = Encoding.ASCII.GetString(client.Receive(ref remote));
					}
					catch (SocketException)
					{
						break;
					}
					if (answer != "")
					{
						urls.Add(new Url(answer));
					}
				}
			}
			return urls.ToArray();
		}
	}
}
