using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace CALNETEC.Common.Net
{
	public partial class SimpleMAPI
	{
		[DllImport("MAPI32.dll")]
		static extern MAPIResult MAPISendMail(
			IntPtr lhSession,
			IntPtr ulUIParam,
			MapiMessage lpMessage,
			int flFlags,
			int ulReserved
			);

		/// <summary>
		/// Empfaengerklassen einer MapiRecipDesc
		/// </summary>
		private const int MAPI_ORIG = 0;
		private const int MAPI_TO = 1;
		private const int MAPI_CC = 2;

		/// <summary>
		/// MAPISendMail zeigt den Nachrichten-Dialog des Mail-Programms an.
		/// </summary>
		private const int MAPI_DIALOG = 0x00000008;

		/// <summary>
		/// Feldreihenfolge und -groessen wie die native MapiMessage (Texte ANSI).
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private class MapiMessage
		{
			public int reserved;
			public string subject;
			public string noteText;
			public string messageType;
			public string dateReceived;
			public string conversationID;
			public int flags;
			public IntPtr originator;
			public int recipCount;
			public IntPtr recips;
			public int fileCount;
			public IntPtr files;
		}

		[StructLayout(LayoutKind.Sequential)]
		private class MapiRecipDesc
		{
			public int reserved;
			public int recipClass;
			public string name;
			public string address;
			public int eIDSize;
			public IntPtr entryID;
		}

		[StructLayout(LayoutKind.Sequential)]
		private class MapiFileDesc
		{
			public int reserved;
			public int flags;
			/// <summary>
			/// -1: der Anhang wird nicht im Text platziert.
			/// </summary>
			public int position = -1;
			public string path;
			public string name;
			public IntPtr type;
		}

		/// <summary>
		/// Sammelt Anhaenge, Empfaenger und Absender einer Nachricht und verschickt sie ueber eine
		/// Simple-MAPI-Sitzung. Der Code des letzten MAPI-Aufrufs steht in ErrorNumber.
		/// </summary>
		private class NativeMapi
		{
			IntPtr _session = IntPtr.Zero;
			IntPtr _hwnd = IntPtr.Zero;
			MAPIResult _lastResult = MAPIResult.SUCCESS_SUCCESS;
			List<string> _attachments = new List<string>();
			List<MapiRecipDesc> _recipients = new List<MapiRecipDesc>();
			MapiRecipDesc _sender = null;

			/// <summary>
			/// meldet sich (je nach yFlags mit Anmelde-Dialog) am E-Mail-Profil yProfileName an
			/// </summary>
			public bool Logon(IntPtr yHwnd, string yProfileName, string yPassword, MAPILogonFlags yFlags)
			{
				_hwnd = yHwnd;
				_lastResult = MAPILogon(yHwnd, yProfileName, yPassword, yFlags, 0, ref _session);
				return _lastResult == MAPIResult.SUCCESS_SUCCESS;
			}

			public void Attach(string yFullPath)
			{
				_attachments.Add(yFullPath);
			}

			public void AddRecip(string yName, string yEMail, bool yCC)
			{
				MapiRecipDesc recip = new MapiRecipDesc();
				recip.recipClass = yCC ? MAPI_CC : MAPI_TO;
				recip.name = yName;
				recip.address = "SMTP:" + yEMail;
				_recipients.Add(recip);
			}

			public void SetSender(string yName, string yEMail)
			{
				_sender = new MapiRecipDesc();
				_sender.recipClass = MAPI_ORIG;
				_sender.name = yName;
				_sender.address = "SMTP:" + yEMail;
			}

			/// <summary>
			/// verschickt die Nachricht; mit yShowDialog zeigt das Mail-Programm sie vorher zur Bearbeitung an
			/// </summary>
			public bool Send(string ySubject, string yText, bool yShowDialog)
			{
				List<MapiFileDesc> files = new List<MapiFileDesc>();
				foreach (string fullPath in _attachments)
				{
					MapiFileDesc file = new MapiFileDesc();
					file.path = fullPath;
					file.name = Path.GetFileName(fullPath);
					files.Add(file);
				}

				MapiMessage message = new MapiMessage();
				message.subject = ySubject;
				message.noteText = yText;
				message.recipCount = _recipients.Count;
				message.fileCount = files.Count;
				try
				{
					if (_sender != null)
					{
						message.originator = AllocArray(new MapiRecipDesc[] { _sender });
					}
					message.recips = AllocArray(_recipients);
					message.files = AllocArray(files);

					_lastResult = MAPISendMail(_session, _hwnd, message, yShowDialog ? MAPI_DIALOG : 0, 0);
				}
				finally
				{
					FreeArray(message.originator, typeof(MapiRecipDesc), _sender != null ? 1 : 0);
					FreeArray(message.recips, typeof(MapiRecipDesc), _recipients.Count);
					FreeArray(message.files, typeof(MapiFileDesc), files.Count);
				}
				return _lastResult == MAPIResult.SUCCESS_SUCCESS;
			}

			public void Logoff()
			{
				if (_session != IntPtr.Zero)
				{
					MAPILogoff(_session, _hwnd, 0, 0);
					_session = IntPtr.Zero;
				}
			}

			/// <summary>
			/// Text zum Code des letzten MAPI-Aufrufs; leer, wenn er erfolgreich war
			/// </summary>
			public string Error()
			{
				if (_lastResult == MAPIResult.SUCCESS_SUCCESS)
				{
					return "";
				}
				return string.Format("{0} ({1})", _lastResult, (int)_lastResult);
			}

			public int ErrorNumber
			{
				get { return (int)_lastResult; }
			}

			/// <summary>
			/// legt die Strukturen hintereinander in nicht verwaltetem Speicher ab; IntPtr.Zero bei keiner
			/// </summary>
			private static IntPtr AllocArray<T>(IList<T> yItems)
			{
				if (yItems.Count == 0)
				{
					return IntPtr.Zero;
				}
				int size = Marshal.SizeOf(typeof(T));
				IntPtr ptr = Marshal.AllocHGlobal(size * yItems.Count);
				for (int i = 0; i < yItems.Count; i++)
				{
					Marshal.StructureToPtr(yItems[i], new IntPtr(ptr.ToInt64() + i * size), false);
				}
				return ptr;
			}

			private static void FreeArray(IntPtr yPtr, Type yType, int yCount)
			{
				if (yPtr == IntPtr.Zero)
				{
					return;
				}
				int size = Marshal.SizeOf(yType);
				for (int i = 0; i < yCount; i++)
				{
					Marshal.DestroyStructure(new IntPtr(yPtr.ToInt64() + i * size), yType);
				}
				Marshal.FreeHGlobal(yPtr);
			}
		}
	}
}
