using System.Xml.Serialization;

namespace CALNETEC.CoreAdmin.InfoRetrieval
{
	#region ZeitplanIntervallTypType
	/// <summary>
	/// XML serialization writes the member names, so renaming a member breaks existing documents.
	/// </summary>
	[XmlType(Namespace="http://www.calnetec.net/schemas/infos")]
	public enum ZeitplanIntervallTypType
	{
		Minuten,
		Stunden,
		Tage,
		Wochen,
		Einmalig
	}
	#endregion

	#region WochenTagType
	/// <summary>
	/// XML serialization stores these day names as text, so they must stay stable.
	/// </summary>
	[XmlType(Namespace="http://www.calnetec.net/schemas/infos")]
	public enum WochenTagType
	{
		Montag,
		Dienstag,
		Mittwoch,
		Donnerstag,
		Freitag,
		Samstag,
		Sonntag
	}
	#endregion

	#region EMailPriority
	/// <summary>
	/// Mögliche Werte für Prioritäten von Mails
	/// </summary>
	[XmlType(Namespace="http://www.calnetec.net/schemas/infos")]
	public enum EMailPriority
	{
		/// <summary>
		/// Wichtigkeit 1
		/// </summary>
		High,
		/// <summary>
		/// Wichtigkeit 3
		/// </summary>
		Normal,
		/// <summary>
		/// Wichtigkeit 5
		/// </summary>
		Low
	}
	#endregion
}
