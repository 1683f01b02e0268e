using System;
using System.Runtime.InteropServices;

namespace CALNETEC.Common.MachineManagement
{
	/// <summary>
	/// Hilfsmethoden zur Ermittlung von Terminal-Service-Daten.
	/// </summary>
	public class TerminalServices
	{
		#region Public

		//==========================================================================
		/// <summary>
		/// Liefert true, falls das Programm im Windows-Terminal Service läuft.
		/// </summary>
		public static Boolean InTerminalServer
		{
			get
			{
				FetchTerminalServicesDataIfNeeded();
				// The inverse of the cached flag, which is refreshed at most every five minutes.
				return !_runningLocally;
			}
		}

		//==========================================================================
		/// <summary>
		/// Liefert die TS-Session-Nummer des laufenden Programms. 
		/// Falls das Programm nicht im TS laeuft, wird -1 geliefert.
		/// </summary>
		public static Int32 SessionNumber
		{
			get
			{
				FetchTerminalServicesDataIfNeeded();
				// Stays -1 until a session query succeeds.
				return _sessionNumber;
			}
		}

		//==========================================================================
		/// <summary>
		/// Liefert true, wenn "InTerminalServer" false ist.
		/// </summary>
		public static Boolean RunningLocally
		{
			get
			{
				return !InTerminalServer;
			}
		}

		#endregion

		#region IMPL

		/// <summary>
		/// MinValue makes the first access run the query.
		/// </summary>
		static DateTime _nextDirty = DateTime.MinValue;
		static Boolean _runningLocally = false;
		static Int32 _sessionNumber = -1;

		//==========================================================================
		/// <summary>
		/// "Von Zeit zu Zeit" wird das TerminalServices-Info neu geholt.
		/// </summary>
		private static void FetchTerminalServicesDataIfNeeded()
		{
			// Zwangsaktualisieren nur alle 5 Minuten
			if (DateTime.Now < _nextDirty)
			{
				return;
			}

			// The next check time is set before the query, so after a failure the query is not
			// repeated for five minutes either.
			_nextDirty = DateTime.Now.AddMinutes(5);

			// Daten aktualisieren
			DetermineRunningLocally();
		}

		//==========================================================================
		/// <summary>
		/// Diese Methode aktualisiert die internen TerminalServices Werte.
		/// </summary>
		private static void DetermineRunningLocally()
		{
			IntPtr pSessionId = IntPtr.Zero; 
			uint bytesReturned;
			int sessionId = -1;

			try
			{
				// Current session id
				NativeMethods.WTSQuerySessionInformation(
					IntPtr.Zero,
					NativeMethods.WTS_CURRENT_SESSION,
					NativeMethods.WTS_INFO_CLASS.WTSSessionId, 
					out pSessionId, 
					out bytesReturned);

				// Value ...
				sessionId = Marshal.ReadInt32(pSessionId);

				// Set only after the session id was read.
				_sessionNumber = sessionId;
			}
			catch
			{
				// Any failure of the query counts as running locally.
				_runningLocally = true;
			}
			finally
			{
				// The buffer comes from WTSQuerySessionInformation and is released with
				// WTSFreeMemory.
				if (pSessionId != IntPtr.Zero)
				{
					NativeMethods.WTSFreeMemory(pSessionId);
				}

				pSessionId = IntPtr.Zero;
			}

			// Compares with the console session only when a session id was read. An equal id
			// counts as local and any other id counts as a terminal session.
			if (sessionId >= 0)
			{
				try
				{
					// If this call throws, the flag keeps its previous value.
					_runningLocally = NativeMethods.WTSGetActiveConsoleSessionId() == sessionId;
				}
				catch
				{
				}
			}
		}

		#endregion
	}
}
