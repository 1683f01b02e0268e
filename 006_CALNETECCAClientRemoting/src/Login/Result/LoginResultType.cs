/*
 * Enumerates the outcomes a login attempt can report and exposes them as a web service data
 * contract named WSLoginResultType. Each member's EnumMember value matches its name, so the
 * contract carries these strings rather than the numbers, while the Serializable attribute keeps
 * binary serialization, which works with the underlying integers.
 */
using System;
using System.Runtime.Serialization;
using CALNETEC.Common.WCF;

namespace CALNETEC.CAClient.Remoting.Login.Result
{
	/// <summary>
	/// Beschreibt die möglichen Ergebnisse für eine Anmeldung.
	/// </summary>
	[Serializable]
	[DataContract(
		 Name = "WSLoginResultType",
		 Namespace = "http://www.calnetec.net/WebServices/Login"
		 )]
	[WsdlDescription("Beschreibt die möglichen Ergebnisse für eine Anmeldung.")]
	public enum LoginResultType
	{
		
		/// <summary>
		/// Zero is the default value of the enum, so a result field that was never assigned reads
		/// as Undefined.
		/// </summary>
		[EnumMember(Value = "Undefined")]
		[WsdlDescription("Nicht definiert, kein Zustand, weist auf unerwartete Probleme hin.")]
		Undefined = 0,

		[EnumMember(Value = "LoginPerformed")]
		[WsdlDescription("Login einwandfrei vollständig erfolgt")]
		LoginPerformed = 1,

		[EnumMember(Value = "WaitForAvailability")]
		[WsdlDescription("Login prinzipiell gültig, es muß jedoch der Status abgefragt werden,ab wann es wirklich verfügbar ist (z.B. laufen DB-Updates oder Fixdateneinspeisung).")]
		WaitForAvailability = 2,

		[EnumMember(Value = "LoginDeniedSecurityMandant")]
		[WsdlDescription("Zugriff verweigert, weil sich der Benutzer bei diesem Mandanten nicht einloggen darf.")]
		LoginDeniedSecurityMandant = 3,

		[EnumMember(Value = "LoginDeniedSecurityPassword")]
		[WsdlDescription("Zugriff verweigert, weil Benutzer oder Paßwort falsch")]
		LoginDeniedSecurityPassword = 4,

		/// <summary>
		/// Values 5 to 9 split license refusals by cause, so a caller can tell a missing license
		/// from an expired, a not yet valid or an exhausted one.
		/// </summary>
		[EnumMember(Value = "LoginDeniedNoLicense")]
		[WsdlDescription("Zugriff verweigert, weil es hierzu keine Lizenz gibt")]
		LoginDeniedNoLicense = 5,

		[EnumMember(Value = "LoginDeniedNoLicenseExpired")]
		[WsdlDescription("Zugriff verweigert, weil es hierzu zwar eine Lizenz gibt, diese jedoch nicht mehr gilt.")]
		LoginDeniedNoLicenseExpired = 6,

		[EnumMember(Value = "LoginDeniedNoLicenseTooEarly")]
		[WsdlDescription("Zugriff verweigert, weil es hierzu zwar eine Lizenz gibt, diese jedoch noch nicht gilt.")]
		LoginDeniedNoLicenseTooEarly = 7,

		[EnumMember(Value = "LoginDeniedNoLicenseTooManyUsers")]
		[WsdlDescription("Zugriff verweigert, weil die Lizenz nicht für so viele User gilt.")]
		LoginDeniedNoLicenseTooManyUsers = 8,

		[EnumMember(Value = "LoginDeniedLicenseNotEnough")]
		[WsdlDescription("Zugriff verweigert, weil schon alle Lizenzen aufgebraucht sind.")]
		LoginDeniedLicenseNotEnough = 9,

		[EnumMember(Value = "LoginError")]
		[WsdlDescription("Allgemeiner Fehler bei Login")]
		LoginError = 10,

		[EnumMember(Value = "UpdatePending")]
		[WsdlDescription("Update steht an, laufende Benutzersitzungen verhindern Neustart und Aktualisierung.")]
		UpdatePending = 11,
		
		/// <summary>
		/// Appending new members keeps the existing numbers stable; renaming an EnumMember value
		/// changes the string sent through the contract, and a receiver that does not know the new
		/// string cannot deserialize it.
		/// </summary>
		[EnumMember(Value = "LoginDeniedUserDeactivated")]
		[WsdlDescription("Der Benutzer darf sich nicht (mehr) anmelden, weil er deaktiviert wurde.")]
		LoginDeniedUserDeactivated = 12,

		/// <summary>
		/// The login asks for the credentials again on these two.
		/// </summary>
		[EnumMember(Value = "CannotPerformLogin")]
		[WsdlDescription("Die Anmeldung konnte nicht durchgeführt werden.")]
		CannotPerformLogin = 13,

		[EnumMember(Value = "SessionDataCannotBeSet")]
		[WsdlDescription("Die Sitzungsdaten konnten nicht gesetzt werden.")]
		SessionDataCannotBeSet = 14,
	}
}
