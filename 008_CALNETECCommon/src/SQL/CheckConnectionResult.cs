using System;

using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.SQL
{
	/// <summary>
	/// Auswertung und prüfung vorhandener Verbindungen
	/// </summary>
	[Serializable]
	public class CheckConnectionResult
	{
		private	Boolean	_success;

		/// <summary>
		/// Der Verbindungsversuch war erfolgreich
		/// </summary>
		public Boolean Success
		{
			get { return _success; }
			set { _success = value; }
		}

		/// <summary>
		/// Die Versionsinformationen
		/// </summary>
		public String VersionInformation
		{
			get { return _versionInformation; }
			set { _versionInformation = value; }
		}

		/// <summary>
		/// Die Fehlerinformationen
		/// </summary>
		public String ErrorInfo
		{
			get { return _errorInfo; }
			set { _errorInfo = value; }
		}

		/// <summary>
		/// Both strings start empty rather than null, so readers of an unset result get "".
		/// </summary>
		private	String	_versionInformation	= "";
		private	String	_errorInfo	= "";

	}
}
