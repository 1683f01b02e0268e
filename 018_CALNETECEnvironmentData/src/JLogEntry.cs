namespace CALNETEC.Common.JLog
{
	using System;

	/// <summary>
	/// Ein Eintrag einer JLogLine: was (ActionCode, Action) mit welchem Ausgang (Success, Severity)
	/// für welchen Benutzer und welche Session geschah.
	/// </summary>
	[Serializable]
	public class JLogEntry
	{
		public JLogEntrySeverity Severity { get; set; }

		public JLogEntrySuccess Success { get; set; }

		/// <summary>
		/// Kurzer, fester Schlüssel der Aktion, z.B. "USER_LOGIN".
		/// </summary>
		public string ActionCode { get; set; }

		/// <summary>
		/// Beschreibender Text der Aktion.
		/// </summary>
		public string Action { get; set; }

		public Guid? UserId { get; set; }

		public Guid? SessionId { get; set; }
	}
}
