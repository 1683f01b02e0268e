using CALNETEC.Environment.Data.Configuration.Dynamic;

namespace CALNETEC.AdminClient.Client.Nodes
{
	/// <summary>
	/// provides interface methods when implemented to display WebService URLs properties of WebServices in DialogWebserviceURLs
	/// </summary>
	public interface IWebServiceURlsProviderNode
	{
		/// <summary>
		/// Reload discards unsaved edits to the web service entries.
		/// </summary>
		void ReloadConfig();
		WebServiceInfo[] GetWebServiceInfos();
		void SetWebServiceInfos(WebServiceInfo[] yInfos);
		void SaveConfig();
		bool GetVisibleWSTypName();
		/// <summary>
		/// Checks one entry and returns a message string describing the outcome.
		/// </summary>
		string CheckWebServiceInfo(WebServiceInfo yWSI);
	}
}
