namespace CALNETEC.Common
{
	/// <summary>
	/// Zusammenfassung für IMarshalByRefWithLifetimeManagement.
	/// </summary>
	public interface IMarshalByRefWithLifetimeManagement
	{
		/// <summary>
		/// This is the counterpart of StartSponsoring, so pair every start with a close.
		/// </summary>
		void CloseSponsoring();
		void StartSponsoring();
	}
}
