namespace CALNETEC.AdminClient.Client.Nodes
{
	/// <summary>
	/// der Interface für die PlugIn Deregistrierung implementiert werden soll 
	/// </summary>
	public interface IPlugInUnregistrator
	{
		/// <summary>
		/// deregistriert PlugIn mit entsprechendem Wert
		/// </summary>
		void UnRegisterPlugIn(string yAssemblyName, string yClassName, string yPlugInName);
	}
}
