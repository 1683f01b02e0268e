using System;

namespace CALNETEC.Common.MachineManagement
{
	/// <summary>
	/// Enthält das Betriebssystem einer Maschine und seine Versionierung
	/// </summary>
	public struct OperatingSystemInfo
	{
		#region Class Members

		#region Public

		//==========================================================================
		/// <summary>
		/// Enthält das Betriebssystem einer Maschine und seine Versionierung.
		/// </summary>
		/// <param name="yType">Betriebssystemtyp.</param>
		/// <param name="yVersion">Betriebssystemversion.</param>
		internal OperatingSystemInfo(OperatingSystemTypes yType, String yVersion)
		{
			// The constructor is internal, so outside the assembly only
			// default(OperatingSystemInfo) can be made. That value has the default OsType and a
			// null OsVersion.
			_osType = yType;
			_osVersion = yVersion;
		}

		//==========================================================================
		/// <summary>
		/// Liefert den Betriebssystemtyp.
		/// </summary>
		public OperatingSystemTypes OsType
		{
			get
			{
				return _osType;
			}
		}

		//==========================================================================
		/// <summary>
		/// Liefert die Betriebssystemversion.
		/// </summary>
		public String OsVersion
		{
			get
			{
				return _osVersion;
			}
		}

		#endregion

		#region Fields

		OperatingSystemTypes _osType;
		String _osVersion;

		#endregion

		#region Public overridden Methods

		//==========================================================================
		/// <summary>
		/// Liefert die OperatingSystemInfo als String.
		/// </summary>
		/// <returns>Zusammengefaßte Information über das Betriebssystem.</returns>
		public override string ToString()
		{
			// A null version prints as empty parentheses: the type name followed by " ()".
			return _osType.ToString() + " (" + _osVersion + ")";
		}

		#endregion

		#endregion
	}
}
