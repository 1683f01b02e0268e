/*
 * A tree node that also carries content split into ordered chunks. Rows for the same node are
 * merged through InsertNodeInfoWithContent, which adds their chunks to the existing node. Content
 * concatenates the chunks into one byte array and caches it, and any chunk insert clears that
 * cache.
 */
namespace CALNETEC.Infos.Store.Remoting.SQL
{
	using System;
	using System.Collections;

	using CALNETEC.Common;

	/// <summary>
	/// Summary description for NodeInfoWithContent.
	/// </summary>
	[Serializable()]
	public class NodeInfoWithContent : NodeInfo
	{
		private byte[] _content = null;
		private NodeInfoContentCollection _contentCollection = new NodeInfoContentCollection();

		public NodeInfoWithContent()
		{
		}
		/// <summary>
		/// A chunk is stored only when yOrderNr &gt; 0 and yContent is non-null, so order 0 or null
		/// content gives a node with no content.
		/// </summary>
		public NodeInfoWithContent(Guid yId, string yName, Guid yParentId, int yOrderNr, byte[]yContent, int yContentType): 
      base (yId, yName, yParentId)
		{
			//Node ebene
			if (yOrderNr > 0 && yContent != null)
			{
				NodeInfoContent lContentInfo = new NodeInfoContent();
				lContentInfo.OrderNr = yOrderNr;
				lContentInfo.Content = yContent;
				lContentInfo.ContentType = yContentType;
				_contentCollection.Add (lContentInfo);
			}
		}
		/// <summary>
		/// Concatenates the chunk bytes in collection order and caches the result. For example,
		/// chunks of 3 and 2 bytes give a 5-byte array. It returns null, not an empty array, when
		/// all chunks are empty or there are none.
		/// </summary>
		public byte [] Content
		{
			get
			{
				if (_content == null)
				{
					ArrayList lList = new ArrayList();
					foreach(NodeInfoContent lContentInfo in _contentCollection)
					{
						lList.AddRange (lContentInfo.Content);
					}					
					if (lList.Count > 0)
					{
						_content = new byte[lList.Count];
						lList.CopyTo (_content);
					}
				}
				return _content;
			}
		}

		/// <summary>
		/// Takes the type of the first chunk in collection order, or 0 when the collection is
		/// empty.
		/// </summary>
		public int ContentType
		{
			get
			{
				int lty = 0;
			
				foreach(NodeInfoContent lContentInfo in _contentCollection)
				{
					lty = lContentInfo.ContentType;
					break;
				}
				
				return lty;
			}
		}
		/// <summary>
		/// The cache is cleared before the duplicate check, so even a skipped insert forces Content
		/// to be rebuilt. On a duplicate OrderNr the chunk already present is kept.
		/// </summary>
		private void InsertNodeInfoContent(NodeInfoContent yNodeInfoContent)
		{
			ResetContentCache ();
      bool lEinfuegen = true;
      foreach (NodeInfoContent lContent in _contentCollection)
      {
        if (lContent.OrderNr == yNodeInfoContent.OrderNr)
        {
          lEinfuegen = false;
          break;
        }
      }
      if (lEinfuegen)
      {
        _contentCollection.Add (yNodeInfoContent);
      }
		}
		/// <summary>
		/// A matching NodeId merges chunks into this node. Otherwise every subnode is tried without
		/// stopping at the first success, and the node is attached here only if none accepted it
		/// and its ParentId is this node's id. The foreach casts each subnode to
		/// NodeInfoWithContent, so a plain NodeInfo in SubNodes throws InvalidCastException.
		/// </summary>
		public bool InsertNodeInfoWithContent(NodeInfoWithContent yNodeInfo)
		{
			bool lerfolg = false;
			
			if (yNodeInfo.NodeId == this.NodeId)
			{
				//Gleicher Knoten
				foreach (NodeInfoContent lContent in yNodeInfo.ContentCollection)
				{
					InsertNodeInfoContent (lContent);
				}
				lerfolg = true;
			}	
			else
			{
				//Teste zuerst die Subknoten
				foreach (NodeInfoWithContent lnodeInfo in  this.SubNodes)
				{
					if (lnodeInfo.InsertNodeInfoWithContent(yNodeInfo))
					{
						lerfolg = true;
					}
				}
				if (! lerfolg && yNodeInfo.ParentId == this.NodeId)
				{
					//Falls der Parent dieser ist fuege in die subknoten ein!!
					this.SubNodes.Add (yNodeInfo);
					lerfolg = true;
				}

			}
			return lerfolg;
		}
		public NodeInfoContentCollection ContentCollection
		{
			get
			{
				return _contentCollection;
			}
		}
		private void ResetContentCache ()
		{
			_content = null;
		}
	}
}
