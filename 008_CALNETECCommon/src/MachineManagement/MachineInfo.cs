using System;
using System.Collections;
using System.Management;
using System.Runtime.InteropServices;

namespace CALNETEC.Common.MachineManagement
{
	/// <summary>
	/// MachineInfo enthält Informationen über eine Maschine.
	/// </summary>
	public class MachineInfo
	{
		#region Class Members

		#region Public

		/// <summary>
		/// MachineInfo enthält Informationen über eine Maschine (LanManServer und LanMan-Workstation)
		/// </summary>
		/// <param name="yMachineName">Maschinenname.</param>
		private MachineInfo(String yMachineName)
		{
			_name = yMachineName;
		}

		/// <summary>
		/// Gets true, if the Name of the Computer is valid, otherwise false.
		/// </summary>
		public Boolean IsValidName
		{
			get
			{
				Boolean result = true;

				// NetBios-Names must not exceed 12 chars
				if (_name.Length > 12)
				{
					result = false;
				}

				// NetBios-Name must contain only al-num chars and underscores
				for (int i = 0; i < _name.Length; i++)
				{
					Char c = _name[i];
					if (!(Char.IsLetterOrDigit(c) || c == '_'))
					{
						result = false;
						break;
					}
				}

				return result;
			}
		}

		/// <summary>
		/// Liefert den Maschinennamen.
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
		}

		/// <summary>
		/// Liefert Informationen über das Betriebssystem auf dem der Computer läuft.
		/// </summary>
		public OperatingSystemInfo OsInfo
		{
			get
			{
				return _osInfo;
			}
		}

		/// <summary>
		/// Liefert die Dienst-Typen, die der Computer betreibt.
		/// </summary>
		public MachineTypes Types
		{
			get
			{
				return _types;
			}
		}

		/// <summary>
		/// Liefert true, falls die Maschine den angeforderten Dienst betreibt, ansonsten false.
		/// </summary>
		/// <param name="yType">Zu überprüfender Servicetyp.</param>
		public Boolean SupportsService(MachineTypes yType)
		{
			if ((Types & yType) == yType)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Liefert den Computer-Kommentar.
		/// </summary>
		public String Comment
		{
			get
			{
				return _comment;
			}
		}

		/// <summary>
		/// Liefert die maximale Anzahl simultaner Benutzer.
		/// </summary>
		public Int64 MaxUsers
		{
			get
			{
				InitLevel102();
				return _maxUsers;
			}
		}

		/// <summary>
		/// Liefert die Zeitverzögerung für Client unverwendete Resourcen automatisch zu trennen.
		/// </summary>
		public Int32 AutodisconnectTimeMinutes
		{
			get
			{
				InitLevel102();
				return _autodisconnectTimeMinutes;
			}
		}

		/// <summary>
		/// Liefert true, falls der Server nicht durchsuchbar ist. Browsing wird verwendet, um einen Server im Netzwerk auffindbar zu machen.
		/// </summary>
		public Boolean Hidden
		{
			get
			{
				InitLevel102();
				return _hidden;
			}
		}

		/// <summary>
		/// Mit welcher Frequenz die Maschine ihre Präsenz anmeldet. 
		/// </summary>
		/// <remarks>
		/// Eine Annonce wird als UDP Packet für den DGB_MAILSLOT Mailslot gesendet. 
		/// Um ein Überfluten des Netzwerkes mit den Annoncen zu vermeiden, können 
		/// sie mit einer zufälligen Verzögerung gesendet werden.
		/// </remarks>
		public Int32 AnnounceTimeSeconds
		{
			get
			{
				InitLevel102();
				return _announceTimeSeconds;
			}
		}

		/// <summary>
		/// Die maximale Zufalls-Verzögerung in Millisekunden, um ein Überfluten des Netzwerkes zu vermeiden. 
		/// </summary>
		public Int32 AnnounceTimeDeltaMilliseconds
		{
			get
			{
				InitLevel102();
				return _announceTimeDeltaMilliseconds;
			}
		}

		/// <summary>
		/// Die Anzahl der auf diesem Server konfigurierten Lizenzen.
		/// </summary>
		public Int32 LicenseCount
		{
			get
			{
				InitLevel102();
				return _licenseCount;
			}
		}

		/// <summary>
		/// Liefert den Benutzer-Pfad.
		/// </summary>
		public String UserPath
		{
			get
			{
				InitLevel102();
				return _userPath;
			}
		}

		#endregion

		#region Fields

		String _name = String.Empty;
		String _comment = String.Empty;
		OperatingSystemInfo _osInfo;
		MachineTypes _types;
		Boolean _hidden = true;
		String _userPath = String.Empty;
		Boolean _level102loaded = false;
		Int64 _maxUsers = 0;
		Int32 _autodisconnectTimeMinutes = 0;
		Int32 _announceTimeSeconds = 0;
		Int32 _announceTimeDeltaMilliseconds = 0;
		Int32 _licenseCount = 0;

		#endregion

		#region Public Static Methods

		/// <summary>
		/// Liefert zu einem Computer, seinen Service-Typen und Betriebssystem.
		/// </summary>
		/// <param name="yMachineName">Der zu untersuchende Computer.</param>
		/// <returns>Ein MachineInfo-Objekt mit Informationen über den angegebenen Computer.</returns>
		public static MachineInfo GetMachineInfo(String yMachineName)
		{
			Exception ex = null;
			NativeMethods.SERVER_INFO_101 info = GetServerInfoLevel101(yMachineName, ref ex);

			if (ex != null)
			{
				throw ex;
			}

			return GetMachineInfoFromSI101(info);
		}

		/// <summary>
		/// Liefert MachineInfos der im Netzwerkumfeld gefundenen Computer. Findet jeden Computer im Netzwerkumfeld.
		/// </summary>
		/// <returns>Array von MachineInfos der im Netzwerkumfeld gefundenen Computer.</returns>
		public static MachineInfo[] GetMachineInfos()
		{
			return GetMachineInfos("", MachineTypes.Unknown);
		}

		/// <summary>
		/// Liefert MachineInfos der im Netzwerkumfeld gefundenen Computer. 
		/// </summary>
		/// <param name="ySearchTypes">Dienst-Typ der gesuchten Computer.</param>
		/// <returns>MachineInfos der im Netzwerkumfeld gefundenen Computer.</returns>
		public static MachineInfo[] GetMachineInfos(MachineTypes ySearchTypes)
		{
			return GetMachineInfos("", ySearchTypes);
		}

		/// <summary>
		/// MachineInfos der im Lan gefundenen Computer.
		/// </summary>
		/// <param name="yDomainName">Domäne, in der gesucht werden soll.</param>
		/// <param name="ySearchTypes">Dienst-Typ der gesuchten Computer.</param>
		/// <returns>MachineInfos der im Lan gefundenen Computer.</returns>
		public static MachineInfo[] GetMachineInfos(String yDomainName, MachineTypes ySearchTypes)
		{
			MachineInfo[] result = new MachineInfo[0];
			Exception ex = null;

			uint types = Convert.ToUInt32((Int64)ySearchTypes);

			if (ySearchTypes == MachineTypes.Unknown)
			{
				types = UInt32.MaxValue;
			}

			NativeMethods.SERVER_INFO_101[] data = GetServerInfoLevel101(types, yDomainName, ref ex);

			if (ex != null)
			{
				throw ex;
			}

			ArrayList resultList = new ArrayList();
			foreach(NativeMethods.SERVER_INFO_101 si in data)
			{
                MachineInfo info = GetMachineInfoFromSI101(si);

				if (info != null)
				{
					resultList.Add(info);
				}
			}

			if (resultList.Count > 0)
			{
				result = new MachineInfo[resultList.Count];
				resultList.CopyTo(result);
			}

			return result;
		}

		/// <summary>
		/// MachineInfos für MS-SQL-Server.
		/// </summary>
		/// <returns>MachineInfos für MS-SQL-Server.</returns>
		public static MachineInfo[] GetMsSqlServers()
		{
			return GetMachineInfos(MachineTypes.MSSQLServer);
		}

		/// <summary>
		/// MachineInfos für Lan-Manager Server.
		/// </summary>
		/// <returns>MachineInfos für Lan-Manager Server.</returns>
		public static MachineInfo[] GetLanManServers()
		{
			return GetMachineInfos(MachineTypes.Server);
		}
		
		#endregion Public Static Methods
		
		#region Public overridden Methods

		/// <summary>
		/// Liefert alle MachineInfo Informationen als einen String.
		/// </summary>
		/// <returns>Alle MachineInfo Informationen als einen String.</returns>
		public override string ToString()
		{
			return _name + " (" + _osInfo.ToString() + ": " + _types.ToString() + ")";
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Lädt die Level 102 Informationen von NetApi, falls dies noch nicht schonmal versucht wurde.
		/// </summary>
		private void InitLevel102()
		{
			Exception ex = null;

			if (_level102loaded)
			{
				return;
			}

			NativeMethods.SERVER_INFO_102 svInfo = GetServerInfoLevel102(_name, ref ex);
			if (ex != null)
			{
				throw ex;
			}
			
			FillInSI102(svInfo);
		}

		/// <summary>
		/// Setzt die Betriebssystem-Informationen.
		/// </summary>
		/// <param name="yType">Der Betriebssystemtyp.</param>
		/// <param name="yMajorVersion">Die Hauptrevisionsnummer des Systems.</param>
		/// <param name="yMinorVersion">Die Nebenrevisionsnummer des Systems.</param>
		private void SetOSInfo(OperatingSystemTypes yType, UInt32 yMajorVersion, UInt32 yMinorVersion)
		{
			_osInfo = new OperatingSystemInfo(yType, yMajorVersion.ToString() + "." + yMinorVersion.ToString());
		}
		
		/// <summary>
		/// Setzt die Typ-Flags.
		/// </summary>
		/// <param name="yTypes">Die neuen Typ-Flags.</param>
		private void SetMachineTypes(UInt32 yTypes)
		{
			// Flags setzen
			_types = MachineTypes.Unknown;

			Int64 types = Convert.ToInt64(yTypes);

			foreach (MachineTypes mt in new EnumWalker(typeof(MachineTypes)))
			{
				Int64 flagValue = Convert.ToInt64(mt);
				if ((flagValue & types) == flagValue)
				{
					_types = _types | mt;
				}
			}
		}

		/// <summary>
		/// Zugriff auf Level 102 Komponenten.
		/// </summary>
		/// <param name="yServerInfo">Server-Info Label 102.</param>
		private void FillInSI102(NativeMethods.SERVER_INFO_102 yServerInfo)
		{
			_announceTimeDeltaMilliseconds = Convert.ToInt32(yServerInfo.sv102_anndelta);
			_announceTimeSeconds = Convert.ToInt32(yServerInfo.sv102_announce);
			_autodisconnectTimeMinutes = unchecked((int)yServerInfo.sv102_disc);
			_hidden = yServerInfo.sv102_hidden;
			_licenseCount = Convert.ToInt32(yServerInfo.sv102_licenses);
			_maxUsers = Convert.ToInt64(yServerInfo.sv102_users);

			if (yServerInfo.sv102_userpath != null)
			{
				_userPath = yServerInfo.sv102_userpath;
			}

			_level102loaded = true;
		}

		/// <summary>
		/// Erzeugt aus Level 101 Daten eine neue MachineInfo-Instanz.
		/// </summary>
		/// <param name="yServerInfo">Server-Info Label 101.</param>
		/// <returns>Eine neue Machine-Info-Instanz.</returns>
		private static MachineInfo GetMachineInfoFromSI101(NativeMethods.SERVER_INFO_101 yServerInfo)
		{
			MachineInfo result = null;
			
			if (yServerInfo.sv101_name != null && yServerInfo.sv101_name != String.Empty)
			{
				MachineInfo info = new MachineInfo(yServerInfo.sv101_name);

				// Comment setzen
				if (yServerInfo.sv101_comment != null)
				{
					info._comment = yServerInfo.sv101_comment;
				}
		
				// Flags setzen
				info.SetMachineTypes(yServerInfo.sv101_type);

				// Plattform-Identifier aufloesen
				OperatingSystemTypes osType = OperatingSystemTypes.Unknown;
				switch (yServerInfo.sv101_platform_id)
				{
					case NativeMethods.PLATTFORM_IDs.PLATFORM_ID_DOS:
						osType = OperatingSystemTypes.DOS;
						break;
					case NativeMethods.PLATTFORM_IDs.PLATFORM_ID_NT:
						osType = OperatingSystemTypes.NT;
						break;
					case NativeMethods.PLATTFORM_IDs.PLATFORM_ID_OS2:
						osType = OperatingSystemTypes.OS2;
						break;
					case NativeMethods.PLATTFORM_IDs.PLATFORM_ID_OSF:
						osType = OperatingSystemTypes.OSF;
						break;
					case NativeMethods.PLATTFORM_IDs.PLATFORM_ID_VMS:
						osType = OperatingSystemTypes.VMS;
						break;
				}
				info.SetOSInfo(osType, yServerInfo.sv101_version_major, yServerInfo.sv101_version_minor);

				result = info;
			}

			return result;
		}

		#endregion

		#region Sonstige Static-Methods

		/// <summary>
		/// Liefert Server-Information mit Level 102.
		/// </summary>
		/// <param name="yName">Zu abzufragende Maschine.</param>
		/// <param name="yException">Tritt wahrend der Ausführung ein Fehler auf, wird er hier abgelegt.</param>
		/// <returns>Spezielle Informationen über die Maschine.</returns>
		private static NativeMethods.SERVER_INFO_102 GetServerInfoLevel102(String yName, ref Exception yException)
		{
			NativeMethods.SERVER_INFO_102 result = new NativeMethods.SERVER_INFO_102();
			IntPtr buffer = IntPtr.Zero;

			try
			{
				uint res = NativeMethods.NetServerGetInfo(yName, 102, ref buffer);
			
				if (res == 0)
				{
					result = (NativeMethods.SERVER_INFO_102)Marshal.PtrToStructure(buffer, typeof(NativeMethods.SERVER_INFO_102));
				}

				NativeMethods.NetApiBufferFree(buffer);

				if (res != 0)
				{
					yException = GetExceptionForApiCode(String.Empty, res, yName);
				}
			}
			catch (Exception exc)
			{
				yException = exc;
			}

			return result;
		}

		/// <summary>
		/// Liefert Server-Information mit Level 101.
		/// </summary>
		/// <param name="yName">Zu abzufragende Maschine.</param>
		/// <param name="yException">Tritt wahrend der Ausführung ein Fehler auf, wird er hier abgelegt.</param>
		/// <returns>Spezielle Informationen über die Maschine.</returns>
		private static NativeMethods.SERVER_INFO_101 GetServerInfoLevel101(String yName, ref Exception yException)
		{
			NativeMethods.SERVER_INFO_101 result = new NativeMethods.SERVER_INFO_101();
			IntPtr buffer = IntPtr.Zero;

			try
			{
				uint res = NativeMethods.NetServerGetInfo(yName, 101, ref buffer);

				if (res == 0)
				{
					result = (NativeMethods.SERVER_INFO_101)Marshal.PtrToStructure(buffer, typeof(NativeMethods.SERVER_INFO_101));
				}

				NativeMethods.NetApiBufferFree(buffer);

				if (res != 0)
				{
					yException = GetExceptionForApiCode(String.Empty, res, yName);
				}
			}
			catch (Exception exc)
			{
				yException = exc;
			}

			return result;
		}

		/// <summary>
		/// Liefert den Exceptiontyp, den diese API-Return-Condition repräsentiert.
		/// </summary>
		/// <param name="yDomainName">Name der Windows-Domäne.</param>
		/// <param name="yApiCode">Return-Condition des API-Aufrufes.</param>
		/// <param name="yName">Name des Servernamens.</param>
		/// <returns>Spezielle Subklasse von MachineInfoException.</returns>
		private static Exception GetExceptionForApiCode(String yDomainName, uint yApiCode, String yName)
		{
			MachineInfoException result = null;

			switch (yApiCode)
			{
				case NativeMethods.NET_API_STATUS.ERROR_NETWORK_BUSY:
					result = new MachineInfoNetworkBusyException(yDomainName, yApiCode);
					break;
				case 2351:
					result = new MachineInfoComputerNameInvalidException(yDomainName, yName, yApiCode);
					break;
				case 6118:
					result = new MachineInfoNoBrowserServersFoundException(yDomainName, yApiCode);
					break;
				default:
					result = new MachineInfoException(yDomainName, yApiCode, "Unbekannter Fehler beim Ermitteln der MachineInfo: Die NETAPI gab den Result-Code " + yApiCode.ToString() + " zurück.");
					break;
			}


			return result;
		}

		/// <summary>
		/// Liefert alle im LanMan gefundenen Level 101 EINTRÄGE.
		/// </summary>
		/// <param name="yTypes">Zu untersuchende Typen.</param>
		/// <param name="yDomainName">Der Name der Domäne/Arbeitsgruppe auf der gesucht werden soll.</param>
		/// <param name="yException">Tritt wahrend der Ausführung ein Fehler auf, wird er hier abgelegt.</param>
		/// <returns>Array mit gefundenen Computern.</returns>
		private static NativeMethods.SERVER_INFO_101[] GetServerInfoLevel101(uint yTypes, String yDomainName, ref Exception yException)
		{
			String dom = yDomainName;
			if (dom == String.Empty)
			{
				dom = null;
			}

			NativeMethods.SERVER_INFO_101[] result = new NativeMethods.SERVER_INFO_101[0];
			yException = null;
			NativeMethods.SERVER_INFO_101 info;
			IntPtr buffer = IntPtr.Zero;
			uint entriesRead = 0;
			uint totalEntries = 0;
			ArrayList resultList = new ArrayList();

			try
			{
				uint res = NativeMethods.NetServerEnum(null, 101, ref buffer, -1, ref entriesRead, ref totalEntries, yTypes, dom, IntPtr.Zero);

				if (res == 0)
				{
					IntPtr iPtr = buffer;
					Int64 iptr2 = iPtr.ToInt64();

					for (int i=0; i<(int)entriesRead; i++)
					{
						info = (NativeMethods.SERVER_INFO_101)Marshal.PtrToStructure(new IntPtr(iptr2), typeof(NativeMethods.SERVER_INFO_101));				
						resultList.Add(info);

						iptr2 = iptr2 + Marshal.SizeOf(info);
					}
				}

				NativeMethods.NetApiBufferFree(buffer);

				if (res != 0)
				{
					yException = GetExceptionForApiCode(dom, res, "");
				}
			}
			catch (Exception exc)
			{
				yException = exc;
			}

			if (resultList.Count > 0 && yException == null)
			{
				result = new NativeMethods.SERVER_INFO_101[resultList.Count];
				resultList.CopyTo(result);
			}

			return result;
		}

		#endregion

		#endregion
	}
}
