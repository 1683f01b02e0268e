/*
 * Typed list of NodeInfo with lookup by position, by name or by id. The name and id lookups scan
 * the list linearly, return the first match and return null when none is found.
 */
namespace CALNETEC.Infos.Store.Remoting.SQL
{
	using System;
	using System.Collections;

	/// <summary>
	/// Summary description for NodeInfoCollection.
	/// </summary>
	[Serializable()]
	public class NodeInfoCollection: CollectionBase
	{
		public NodeInfoCollection()
		{
		}
		public void Add (NodeInfo yNodeInfo)
		{
			this.List.Add (yNodeInfo);
		}
		public NodeInfo this [int yIndex]
		{
			get
			{
				return (NodeInfo )List[yIndex];
			}
		}
		public NodeInfo this [string yName]
		{
			get
			{
				NodeInfo lInfo = null;
				foreach(NodeInfo lNodeInfo in List)
				{
					// Case-insensitive: both sides are upper-cased, so "abc" finds a node named
					// "ABC".
					if (lNodeInfo.Name.ToUpper() == yName.ToUpper())
					{
						lInfo = lNodeInfo;
						break;
					}
				}
				return lInfo;
			}

		}
		public NodeInfo this [Guid yId]
		{
			get
			{
				NodeInfo lInfo = null;
				foreach(NodeInfo lNodeInfo in List)
				{
					if (lNodeInfo.NodeId == yId)
					{
						lInfo = lNodeInfo;
						break;
					}
				}
				return lInfo;
			}

		}

	}
}
