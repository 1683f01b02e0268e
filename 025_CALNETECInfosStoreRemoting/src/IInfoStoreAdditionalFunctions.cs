namespace CALNETEC.Infos.Store.Remoting
{
  using System;

  using CALNETEC.Common.Exceptions ;
  using CALNETEC.Common.SQL;
  
  public interface IInfoStoreAdditionalFunctions
  {
    /// <summary>
    /// Sends a Cache Hint on a Certain Node Item and its children Children to the Store
    /// so that the Store can decide wether to push the children into a cache or not
    /// </summary>
    bool SetCacheHint(InfoNodePath yInfoPath, ExceptionListener myListener );

    /// <summary>
    /// Resolves a path to the node's id.
    /// </summary>
    Guid GetInfoNodeId(InfoNodePath yInfoPath, ExceptionListener myListener);
    /// <summary>
    /// Lists the direct subnodes of the given node.
    /// </summary>
    InfoNodeInfo[] GetSubNodesFromInfoNode(InfoNodeInfo yNodeInfo, ExceptionListener myListener);
    InfoNodeInfo[] GetSubNodesFromInfoNode(InfoNodePath yPath, ExceptionListener myListener);
    
    /// <summary>
    /// Tells the caller which typed GetInfo overload matches the node's stored content.
    /// </summary>
    InfoNodeContentType GetNodeContentType(InfoNodePath yPath, ExceptionListener myListener);

    /// <summary>
    /// Returns the node's content without a type conversion and without a default value.
    /// </summary>
    InfoNodeContent GetInfo(InfoNodePath yInfoPath, ExceptionListener yExListener);

    /// <summary>
    /// Löscht einen InfoNode und seine Subknoten.
    /// </summary>
    /// <returns>Gibt zurück ob der Entsprechende KnotenId gelöscht wurde</returns>
    bool DeleteNode(Guid yNodeId, ExceptionListener yExListener);
    /// <summary>
    /// Deletes the node found by path, together with its subnodes.
    /// </summary>
    bool DeleteNode(InfoNodePath yNodePath, ExceptionListener yExListener);

    /// <summary>
    /// These overloads delete inside the given transaction.
    /// </summary>
    bool DeleteNode(Guid yNodeId, ExceptionListener yExListener, TransactionProvider yTransactionProvider);
    bool DeleteNode(InfoNodePath yNodePath, ExceptionListener yExListener, TransactionProvider yTransactionProvider);
    /// <summary>
    /// Kopiert den entsprechenden Knoten samt Ihren Subknoten nach yNodePath.
    /// Falls es bereits einen Knoten des NamensYNodePathWithoutParent unterhalb 
    /// des Zielknotenpfades existiert so wird dieser entfernt.
    /// </summary>
    bool CopyNodeToNode(InfoNodePath ySource, InfoNodePath yDestination, Guid ySessionId, ExceptionListener yExListener);

    /// <summary>
    /// Clears the Content of a certain Node, but only if the node actually exists
    /// 
    /// </summary>
    bool ClearNodeContent(InfoNodePath yNodePath, ExceptionListener yListener);

    /// <summary>
    /// Moves the node to the new path; ySessionId is passed on with the change.
    /// </summary>
    bool MoveNodeTo (InfoNodePath ySource, InfoNodePath yNewNodePath, Guid ySessionId, ExceptionListener yExListener);
    /// <summary>
    /// Renames the node in place under the same parent.
    /// </summary>
    bool RenameNode(InfoNodePath ySource, string yNewNodeName, ExceptionListener yExListener);
    bool RenameNode(InfoNodePath ySource, string yNewNodeName, ExceptionListener yExListener, TransactionProvider yTransactionProvider);

    /// <summary>
    /// Reads the whole node found at yPath.
    /// </summary>
    InfoNode GetInfoNode(InfoNodePath yPath, ExceptionListener yListener);
  }
}
