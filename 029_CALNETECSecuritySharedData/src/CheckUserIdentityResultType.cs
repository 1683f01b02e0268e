using System;

namespace CALNETEC.Security.Shared.Data
{
	#region enum CheckUserIdentityResultType
	/// <summary>
	/// Status-Typen 
	/// </summary>
	[Serializable]
	public enum CheckUserIdentityResultType
	{
		/// <summary>
		/// Standard-Wert
		/// </summary>
		Undefiniert,
		/// <summary>
		/// Wert, der angibt, dass die angebotene Identity geprüft wurde und vom gewünschten Typ ist
		/// </summary>
		Validated,
		/// <summary>
		///  Fehler-Wert, der angibt, dass Benutzername und Passwort nicht mitenander übereinstimmen
		/// </summary>
		WrongUserOrPassword,
		/// <summary>
		/// Fehler-Wert, der angibt, dass der abgefragte Benutzer nicht aktiv ist
		/// </summary>
		UserDeactivated,
		/// <summary>
		/// LoginType entsrpricht nicht empfangener Wert
		/// </summary>
		InvalidLoginType,

	}
	#endregion
}
