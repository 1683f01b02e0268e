namespace CALNETEC {
namespace Infos {

	using System;

	using CALNETEC.Common;
	using CALNETEC.Common.Exceptions;
	using CALNETEC.Infos.Store.Remoting;

	using System.Runtime.Serialization;

/// <summary>
/// Reads and writes infos by paths relative to a namespace.
/// </summary>
public interface IInfoNamespace {
	#region GetInfo methods

	/// <summary>
	/// read a string and return default if not contained
	/// </summary>
	/// <param name="yRelpath">relative path to the info</param>
	/// <param name="yDefault">default</param>
	/// <param name="yListener">exceptionlistener</param>
	/// <returns>value or default</returns>
	string GetInfo(string yRelpath, string yDefault,
		ExceptionListener yListener);

	/// <summary>
	/// read a int and return default if not contained
	/// </summary>
	/// <param name="yRelpath">relative path to the info</param>
	/// <param name="yDefault">default</param>
	/// <param name="yListener">exceptionlistener</param>
	/// <returns>value or default</returns>
	int GetInfo(string yRelpath, int yDefault,
		ExceptionListener yListener);

	/// <summary>
	/// read a GUID and return default if not contained
	/// </summary>
	/// <param name="yRelpath">relative path to the info</param>
	/// <param name="yDefault">default</param>
	/// <param name="yListener">exceptionlistener</param>
	/// <returns>value or default</returns>
	Guid GetInfo(string yRelpath, Guid yDefault,
		ExceptionListener yListener);

	/// <summary>
	/// read a bool and return default if not contained
	/// </summary>
	/// <param name="yRelpath">relative path to the info</param>
	/// <param name="yDefault">default</param>
	/// <param name="yListener">exceptionlistener</param>
	/// <returns>value or default</returns>
	bool GetInfo(string yRelpath, bool yDefault,
		ExceptionListener yListener);

	/// <summary>
	/// read a double and return default if not contained
	/// </summary>
	/// <param name="yRelpath">relative path to the info</param>
	/// <param name="yDefault">default</param>
	/// <param name="yListener">exceptionlistener</param>
	/// <returns>value or default</returns>
	double GetInfo(string yRelpath, double yDefault,
		ExceptionListener yListener);

	/// <summary>
	/// read a decimal and return default if not contained
	/// </summary>
	/// <param name="yRelpath">relative path to the info</param>
	/// <param name="yDefault">default</param>
	/// <param name="yListener">exceptionlistener</param>
	/// <returns>value or default</returns>
	decimal GetInfo(string yRelpath, decimal yDefault,
		ExceptionListener yListener);

	/// <summary>
	/// read a settingscollection and return default if not contained
	/// </summary>
	/// <param name="yRelpath">relative path to the info</param>
	/// <param name="yDefault">default</param>
	/// <param name="yListener">exceptionlistener</param>
	/// <returns>value or default</returns>
	InfoSettingsCollection GetInfo(string yRelpath, InfoSettingsCollection yDefault,
		ExceptionListener yListener);
	
	/// <summary>
	/// read an object and return default if not contained
	/// </summary>
	/// <param name="yRelpath">relative path to the info</param>
	/// <param name="yDefault">default</param>
	/// <param name="yListener">exceptionlistener</param>
	/// <returns>value or default</returns>
	ISerializable GetInfo(string yRelpath, ISerializable yDefault,
		ExceptionListener yListener);
	
	/// <summary>
	/// read a byte array and return default if not contained
	/// </summary>
	/// <param name="yRelPath">relative path to the info</param>
	/// <param name="yDefault">default</param>
	/// <param name="yListener">exceptionlistener</param>
	/// <returns>value or default</returns>
	byte[] GetInfo(string yRelPath, byte[] yDefault,
		ExceptionListener yListener);
		
	/// <summary>
	/// gets an InfoNodeContent
	/// </summary>
	/// <param name="yRelpath">relative path to the info</param>
	/// <param name="yListener">exceptionlistener</param>
	/// <returns>the content object</returns>
	InfoNodeContent GetInfo(string yRelpath,
		ExceptionListener yListener);

	#endregion GetInfo methods

	#region SetInfo methods

	/// <summary>
	/// stores an string for a node in a path
	/// </summary>
	/// <param name="ySessionId">current database session</param>
	/// <param name="yRelpath">relative path to the info</param>
	/// <param name="yValue">value to store</param>
	/// <param name="yListener">exceptionlistener</param>
	/// <returns>true if succeded</returns>
	bool SetInfo(Guid ySessionId, string yRelpath, string yValue,
		ExceptionListener yListener);

	/// <summary>
	/// stores an integer for a node in a path
	/// </summary>
	/// <param name="ySessionId">current database session</param>
	/// <param name="yRelpath">relative path to the info</param>
	/// <param name="yValue">value to store</param>
	/// <param name="yListener">exceptionlistener</param>
	/// <returns>true if succeded</returns>
	bool SetInfo(Guid ySessionId, string yRelpath, int yValue,
		ExceptionListener yListener);

	/// <summary>
	/// stores an Guid for a node in a path
	/// </summary>
	/// <param name="ySessionId">current database session</param>
	/// <param name="yRelpath">relative path to the info</param>
	/// <param name="yValue">value to store</param>
	/// <param name="yListener">exceptionlistener</param>
	/// <returns>true if succeded</returns>
	bool SetInfo(Guid ySessionId, string yRelpath, Guid yValue,
		ExceptionListener yListener);
		
	/// <summary>
	/// stores an boolean for a node in a path
	/// </summary>
	/// <param name="ySessionId">current database session</param>
	/// <param name="yRelpath">relative path to the info</param>
	/// <param name="yValue">value to store</param>
	/// <param name="yListener">exceptionlistener</param>
	/// <returns>true if succeded</returns>
	bool SetInfo(Guid ySessionId, string yRelpath, bool yValue,
		ExceptionListener yListener);

	/// <summary>
	/// stores an double for a node in a path
	/// </summary>
	/// <param name="ySessionId">current database session</param>
	/// <param name="yRelpath">relative path to the info</param>
	/// <param name="yValue">value to store</param>
	/// <param name="yListener">exceptionlistener</param>
	/// <returns>true if succeded</returns>
	bool SetInfo(Guid ySessionId, string yRelpath, double yValue,
		ExceptionListener yListener);

	/// <summary>
	/// stores an decimal for a node in a path
	/// </summary>
	/// <param name="ySessionId">current database session</param>
	/// <param name="yRelpath">relative path to the info</param>
	/// <param name="yValue">value to store</param>
	/// <param name="yListener">exceptionlistener</param>
	/// <returns>true if succeded</returns>
	bool SetInfo(Guid ySessionId, string yRelpath, decimal yValue,
		ExceptionListener yListener);
		
	/// <summary>
	/// stores an InfoSettingsCollection for a node in a path
	/// </summary>
	/// <param name="ySessionId">current database session</param>
	/// <param name="yRelpath">relative path to the info</param>
	/// <param name="yValue">value to store</param>
	/// <param name="yListener">exceptionlistener</param>
	/// <returns>true if succeded</returns>
	bool SetInfo(Guid ySessionId, string yRelpath, InfoSettingsCollection yValue,
		ExceptionListener yListener);

	/// <summary>
	/// stores an object for a node in a path
	/// </summary>
	/// <param name="ySessionId">current database session</param>
	/// <param name="yRelpath">relative path to the info node</param>
	/// <param name="yValue">value / object to store</param>
	/// <param name="yListener">exceptionlistener</param>
	/// <returns>true if succeded</returns>
	bool SetInfo(Guid ySessionId, string yRelpath, ISerializable yValue,
		ExceptionListener yListener);
	
	/// <summary>
	/// stores an object for a node in a path
	/// </summary>
	/// <param name="ySessionId">current database session</param>
	/// <param name="yRelPath">relative path to the info</param>
	/// <param name="yValue">value to store</param>
	/// <param name="yListener">exceptionlistener</param>
	/// <returns>true if succeded</returns>
	bool SetInfo(Guid ySessionId, string yRelPath, byte[] yValue,
		ExceptionListener yListener);

	#endregion SetInfo methods

	#region node methods

	/// <summary>
	/// delete the current directory/node including all subtrees
	/// </summary>
	/// <param name="yRelPath">root node path</param>
	/// <param name="yListener">exeption listener object</param>
	/// <returns>true if successful</returns>
	bool DeleteInfoContentAndPath(InfoNodePath yRelPath,
		ExceptionListener yListener);
		
	/// <summary>
	/// delete the info content and path below the specified node
	/// </summary>
	/// <param name="yNodeId">root node ID</param>
	/// <param name="yListener">exeption listener object</param>
	/// <returns>true if successful</returns>
	bool DeleteInfoContentAndPath(Guid yNodeId,
		ExceptionListener yListener);

	/// <summary>
	/// gets an InfoNode from the Infostore (with contents)
	/// </summary>
	/// <param name="yRelPath">path to search for</param>
	/// <param name="yListener">exceptionlistener</param>
	/// <returns>the content object</returns>
	InfoNode GetInfoNode(InfoNodePath yRelPath,
		ExceptionListener yListener);

	/// <summary>
	/// gets a list of InfoNodes
	/// </summary>
	/// <param name="yRelPath">path to the parent</param>
	/// <param name="yListener">exceptionlistener</param>
	/// <returns>the list array</returns>
	InfoNodeInfo[] GetSubNodesFromInfoNode(InfoNodePath yRelPath,
		ExceptionListener yListener);

	/// <summary>
	/// store a set of node objects at the given path (third parameter). If the second parameter was not null, first delete all subdirectories...
	/// </summary>
	/// <param name="ySessionID">database session identifier</param>
	/// <param name="yRelRootPath">root directory of the further nodes, or null</param>
	/// <param name="yNodesToSet">node array. all nodes must include a path</param>
	/// <param name="yListener">exceptionlistener</param>
	/// <returns>true if successful</returns>
	bool SetInfoNodes(Guid ySessionID, InfoNodePath yRelRootPath, InfoNode[] yNodesToSet,
		ExceptionListener yListener);

	#endregion node methods

	#region check methods
		
	/// <summary>
	/// check if connection is still alive
	/// </summary>
	/// <returns>true if connection alive</returns>
	bool CheckConnection();

	#endregion check methods
}
}
}
