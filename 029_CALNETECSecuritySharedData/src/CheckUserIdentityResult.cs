using System;

namespace CALNETEC.Security.Shared.Data
{
	#region CheckUserIdentityResult
	/// <summary>
	/// Ergebnis der Prüfung von Benutzer und Passwort (oder Windows-SID).
	/// ValidatedUserID bleibt Guid.Empty, solange die Prüfung nicht erfolgreich war.
	/// </summary>
	[Serializable]
	public class CheckUserIdentityResult
	{
		private CheckUserIdentityResultType _resultType=CheckUserIdentityResultType.Undefiniert;
		private Guid _validatedUserID=Guid.Empty;
		private int _wrongAttemptsSoLong=0;
		private int _remainingAttempts=0;

		public CheckUserIdentityResultType ResultType
		{
			get
			{
				return _resultType;
			}
			set
			{
				_resultType=value;
			}
		}

		public Guid ValidatedUserID
		{
			get
			{
				return _validatedUserID;
			}
			set
			{
				_validatedUserID=value;
			}
		}

		/// <summary>
		/// Anzahl der bisher aufgelaufenen Fehlversuche
		/// </summary>
		public int WrongAttemptsSoLong
		{
			get
			{
				return _wrongAttemptsSoLong;
			}
			set
			{
				_wrongAttemptsSoLong=value;
			}
		}

		/// <summary>
		/// Verbleibende Versuche bis zur Deaktivierung; 0, wenn keine Grenze gilt
		/// </summary>
		public int RemainingAttempts
		{
			get
			{
				return _remainingAttempts;
			}
			set
			{
				_remainingAttempts=value;
			}
		}
	}
	#endregion
}
