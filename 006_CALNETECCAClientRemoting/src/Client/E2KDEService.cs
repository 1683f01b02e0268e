using CALNETEC.Common;
using CALNETEC.Common.BelbeDorJSON;
using System;

namespace CALNETEC.CAClient.Remoting.Client
{
	/// <summary>
	/// Service wrapper to prevent leaking IPC memory or GC'ed MarshalByRefObjectEverlasting instances...
	/// </summary>
	[Serializable]
	public class E2KDEService : MarshalByRefObjectEverlasting, IE2KDEService
	{
		private CoreClientBase mClient = null;

		/// <summary>
		/// 
		/// </summary>
		/// <param name="yClient"></param>
		public E2KDEService(CoreClientBase yClient)
		{
			mClient = yClient;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public bool CanHandleJSONFiles()
		{
			// With no client every query answers false, or "" for the description, and
			// StartHandleJSONFile does nothing.
			return mClient?.CanHandleJSONFiles() ?? false;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="yFileProxy"></param>
		/// <returns></returns>
		public bool CanHandleJSONFile(JSONFileProxy yFileProxy)
		{
			return mClient?.CanHandleJSONFile(yFileProxy) ?? false;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="yFileProxy"></param>
		public void StartHandleJSONFile(JSONFileProxy yFileProxy)
		{
			mClient?.StartHandleJSONFile(yFileProxy);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public string GetFurtherDescription()
		{
			return mClient?.GetFurtherDescription() ?? "";
		}

		/// <summary>
		/// Get main window icon in this app
		/// </summary>
		/// <returns></returns>
		public byte[] GetMainFormIcon()
		{
			// Returns null when there is no client, or when the client supplies no icon.
			return mClient?.GetMainFormIcon();
		}
	}
}
