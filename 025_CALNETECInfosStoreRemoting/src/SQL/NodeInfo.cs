/*
 * Builds an in-memory tree of nodes, linked by id and parent id. InsertNode searches the subtree
 * depth-first and attaches a node under the node whose NodeId equals its ParentId. TotalCount
 * counts all descendants recursively.
 */
namespace CALNETEC.Infos.Store.Remoting.SQL
{
  using CALNETEC.Common;
  using System;
  
	/// <summary>
	/// Summary description for NodeInfo.
	/// </summary>
	[Serializable()]
	public class NodeInfo
	{
		private Guid _nodeId = Guid.Empty;
		private string	_name = String.Empty;
		private Guid _parentId = Guid.Empty;
		private NodeInfoCollection _subNodes = new NodeInfoCollection();
		
		public NodeInfo()
		{
		}
		public NodeInfo(Guid yNodeId, string yName, Guid yParentId)
		{
			_nodeId = yNodeId;
			_name = yName;
			_parentId = yParentId;
		}
		public Guid NodeId
		{
			get {return _nodeId;}
			set {_nodeId = value;}
		}
		public string Name
		{
			get {return _name;}
			set {_name = value;}
		}
		public Guid ParentId
		{
			get {return _parentId;}
			set {_parentId = value;}
		}
		/// <summary>
		/// Returns false when no node in this subtree has the parent's id. A child offered before
		/// its parent is therefore not placed, so callers must insert parents first.
		/// </summary>
		public bool InsertNode (NodeInfo yNodeInfo)
		{
			bool lerfolg = false;
			if (yNodeInfo.ParentId == this.NodeId)
			{
				_subNodes.Add (yNodeInfo);
				lerfolg = true;
			}
			else
			{
				foreach (NodeInfo lnodeInfo in  _subNodes)
				{
					if (lnodeInfo.InsertNode(yNodeInfo))
					{
						lerfolg = true;
						break;
					}
				}
			}
			return lerfolg;
		}
		public virtual NodeInfoCollection SubNodes
		{
			get
			{
				return _subNodes;
			}
		}
		/// <summary>
		/// Counts descendants but not this node. For example, a root with two children, one of
		/// which has three children, gives 2 + 3 = 5.
		/// </summary>
		public int TotalCount
		{
			get
			{
				int lCount = 0;
				lCount +=_subNodes.Count;
				foreach (NodeInfo lInfo in this._subNodes)
				{
					lCount += lInfo.TotalCount;
				}
				return lCount;
			}
		}
	}
}
