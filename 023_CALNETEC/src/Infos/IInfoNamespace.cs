/*
 * Declares the operations a client uses on one namespace of path-addressed settings: typed reads
 * that take a fallback default, typed writes tagged with a session id, deletion, renaming, cache
 * hints and batch writes. The typed reads and writes come in an InfoNodePath form and a plain
 * string-path form, one overload per value type, and the type of the default or value picks the
 * overload. Every member takes an ExceptionListener. In InfoNamespace, failures are recorded on a
 * sub-listener of it and show up in the result as the caller's default, null or false, not as a
 * thrown exception.
 */
using System;
using CALNETEC.Common.Exceptions;
using CALNETEC.Infos.Store.Remoting;
using CALNETEC.Common.SQL;

namespace CALNETEC.Infos
{
	/// <summary>
	/// Summary description for IInfoNamespace.
	/// </summary>
	public interface IInfoNamespace
	{

		#region *** Getter ***
	
		/// <summary>
		/// In InfoNamespace the caller's default comes back when the node's own location reports
		/// not-found or no-content and its default location does too; a value found at either
		/// location is returned instead.
		/// </summary>
		string GetInfo(InfoNodePath yRelpath,string yDefault, ExceptionListener yListener);

		int GetInfo(InfoNodePath yRelpath,int yDefault, ExceptionListener yListener);

		Guid GetInfo(InfoNodePath yRelpath,Guid yDefault, ExceptionListener yListener);
	
		bool GetInfo(InfoNodePath yRelpath,bool yDefault, ExceptionListener yListener);
	
		double GetInfo(InfoNodePath yRelpath,double yDefault, ExceptionListener yListener);
	
		decimal GetInfo(InfoNodePath yRelpath,decimal yDefault, ExceptionListener yListener);
		
		System.Runtime.Serialization.ISerializable GetInfo(InfoNodePath yRelpath,System.Runtime.Serialization.ISerializable yDefault, ExceptionListener yListener);

		InfoSettingsCollection GetInfo(InfoNodePath yRelpath,InfoSettingsCollection yDefault, ExceptionListener yListener);

		byte[] GetInfo(InfoNodePath yRelpath,byte[] yDefault, ExceptionListener yListener);

		/// <summary>
		/// These string-path forms match the InfoNodePath forms above one to one; InfoNamespace
		/// implements them by wrapping the string in a new InfoNodePath and calling the typed
		/// overload.
		/// </summary>
		string GetInfo(string yRelpath,string yDefault, ExceptionListener yListener);

		int GetInfo(string yRelpath,int yDefault, ExceptionListener yListener);

		Guid GetInfo(string yRelpath,Guid yDefault, ExceptionListener yListener);
	
		bool GetInfo(string yRelpath,bool yDefault, ExceptionListener yListener);
	
		double GetInfo(string yRelpath,double yDefault, ExceptionListener yListener);
	
		decimal GetInfo(string yRelpath,decimal yDefault, ExceptionListener yListener);
		
		System.Runtime.Serialization.ISerializable GetInfo(string yRelpath,System.Runtime.Serialization.ISerializable yDefault, ExceptionListener yListener);

		InfoSettingsCollection GetInfo(string yRelpath,InfoSettingsCollection yDefault, ExceptionListener yListener);

		byte[] GetInfo(string yRelpath,byte[] yDefault, ExceptionListener yListener);

		/// <summary>
		/// InfoNamespace rewrites each returned entry's path relative to the namespace base before
		/// handing the array back.
		/// </summary>
		InfoNodeInfo[] GetSubNodesFromInfoNode(InfoNodePath yRelPath, ExceptionListener yListener);

		/// <summary>
		/// Untyped read with no default argument; in InfoNamespace the result is null when the
		/// default location also reports not-found or no-content.
		/// </summary>
		InfoNodeContent GetInfo(InfoNodePath yRelpath, ExceptionListener yListener);

		InfoNodeContent GetInfo(string yRelpath, ExceptionListener yListener);

		/// <summary>
		/// Returns the node with its sub-nodes; in InfoNamespace the node and sub-node paths come
		/// back relative to the namespace base, and null means nothing was found.
		/// </summary>
		InfoNode GetInfoNode(InfoNodePath yRelPath, ExceptionListener yListener);

		#endregion *** Getter ***
		
		#region *** Setter  ***

		/// <summary>
		/// The session id travels with each write to the store; the bool is the store's success
		/// flag for the write.
		/// </summary>
		bool SetInfo(Guid ySessionId,InfoNodePath yRelpath,string yDefault, ExceptionListener yListener);

		bool SetInfo(Guid ySessionId,InfoNodePath yRelpath,int yDefault, ExceptionListener yListener);

		bool SetInfo(Guid ySessionId,InfoNodePath yRelpath,Guid yDefault, ExceptionListener yListener);
	
		bool SetInfo(Guid ySessionId,InfoNodePath yRelpath,bool yDefault, ExceptionListener yListener);
	
		bool SetInfo(Guid ySessionId,InfoNodePath yRelpath,double yDefault, ExceptionListener yListener);
	
		bool SetInfo(Guid ySessionId,InfoNodePath yRelpath,decimal yDefault, ExceptionListener yListener);
	
		bool SetInfo(Guid ySessionId,InfoNodePath yRelpath,System.Runtime.Serialization.ISerializable yDefault, ExceptionListener yListener);

		bool SetInfo(Guid ySessionId,InfoNodePath yRelpath,InfoSettingsCollection yDefault, ExceptionListener yListener);

		bool SetInfo(Guid ySessionId,InfoNodePath yRelpath,byte[] yDefault, ExceptionListener yListener);

		bool SetInfo(Guid ySessionId,string yRelpath,string yDefault, ExceptionListener yListener);

		bool SetInfo(Guid ySessionId,string yRelpath,int yDefault, ExceptionListener yListener);

		bool SetInfo(Guid ySessionId,string yRelpath,Guid yDefault, ExceptionListener yListener);
	
		bool SetInfo(Guid ySessionId,string yRelpath,bool yDefault, ExceptionListener yListener);
	
		bool SetInfo(Guid ySessionId,string yRelpath,double yDefault, ExceptionListener yListener);
	
		bool SetInfo(Guid ySessionId,string yRelpath,decimal yDefault, ExceptionListener yListener);
	
		bool SetInfo(Guid ySessionId,string yRelpath,System.Runtime.Serialization.ISerializable yDefault, ExceptionListener yListener);

		bool SetInfo(Guid ySessionId,string yRelpath,InfoSettingsCollection yDefault, ExceptionListener yListener);

		bool SetInfo(Guid ySessionId,string yRelpath,byte[] yDefault, ExceptionListener yListener);

		/// <summary>
		/// Clears only a node's content, while DeleteInfoContentAndPath removes the node itself.
		/// </summary>
		bool DeleteInfoContent(InfoNodePath yRelpath, ExceptionListener yListener);

		bool RenameNode(InfoNodePath yRelpath, string yNewName, ExceptionListener yListener); 

		bool DeleteInfoContentAndPath(InfoNodePath yRelpath, ExceptionListener yListener);

		#endregion *** Setter  ***

		/// <summary>
		/// Only ActivateCacheHint.Yes sends a hint to the store; any other value returns false
		/// without contacting it.
		/// </summary>
		bool SetCacheHint(InfoNodePath yRelPath, ActivateCacheHint yActivate, ExceptionListener yListener);

		/// <summary>
		/// With CreateDefaultValues.Yes, InfoNamespace also writes the value at the default
		/// location, and the returned bool then reflects that second write only.
		/// </summary>
		bool SetInfo(Guid ySessionId, InfoNodePath yRelpath,
			     string yDefault,
				 InfoNamespace.CreateDefaultValues yCreateDefaultVal, 
				 ExceptionListener yListener);


		bool SetInfo(Guid ySessionId,InfoNodePath yRelpath,int yDefault, 
			InfoNamespace.CreateDefaultValues yCreateDefaultVal, ExceptionListener yListener);
	
		bool SetInfo(Guid ySessionId,InfoNodePath yRelpath,bool yDefault, 
			InfoNamespace.CreateDefaultValues yCreateDefaultVal,ExceptionListener yListener);
	
		bool SetInfo(Guid ySessionId,InfoNodePath yRelpath,double yDefault, 
			InfoNamespace.CreateDefaultValues yCreateDefaultVal,ExceptionListener yListener);
	
		bool SetInfo(Guid ySessionId,InfoNodePath yRelpath,decimal yDefault, 
			InfoNamespace.CreateDefaultValues yCreateDefaultVal, ExceptionListener yListener);
	
		bool SetInfo(Guid ySessionId,InfoNodePath yRelpath,
			System.Runtime.Serialization.ISerializable yDefault, 
			InfoNamespace.CreateDefaultValues yCreateDefaultVal, ExceptionListener yListener);

		bool SetInfo(Guid ySessionId,InfoNodePath yRelpath,InfoSettingsCollection yDefault, 
			InfoNamespace.CreateDefaultValues yCreateDefaultVal, ExceptionListener yListener);
		bool SetInfo(Guid ySessionId,InfoNodePath yRelpath,byte[] yDefault, 
			InfoNamespace.CreateDefaultValues yCreateDefaultVal, ExceptionListener yListener);

		/// <summary>
		/// The transaction provider is passed on to the store's delete together with the listener.
		/// </summary>
		bool DeleteInfoContentAndPath(InfoNodePath yRelpath, SerializableTProvider yTransactionProvider, ExceptionListener yListener);


		/// <summary>
		/// Only yRelRootPath goes through the namespace's path translation; the nodes in the array
		/// are sent to the store as given.
		/// </summary>
		bool SetInfoNodes(Guid ySessionID, InfoNodePath yRelRootPath, InfoNode[] yNodesToSet, ExceptionListener yListener);
	
	}
}
