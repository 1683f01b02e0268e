/*
 * One chunk of a node's byte content, tagged with a content type and an order number. CompareTo
 * orders chunks by ascending OrderNr.
 */
namespace CALNETEC.Infos.Store.Remoting.SQL
{
	using System;

	using CALNETEC.Common;

	/// <summary>
	/// Summary description for NodeInfoContent.
	/// </summary>
	[Serializable()]
	public class NodeInfoContent: IComparable
	{
		private byte[] _content = new byte [0];
		private int _contentType = 0;
		private int _orderNr = 0;

		public NodeInfoContent()
		{
		}
		public byte [] Content
		{
			get{return _content;}
			set{_content = value;}
		}
		public int ContentType
		{
			get{return _contentType;}
			set{_contentType = value;}
		}
		public int OrderNr
		{
			get{return _orderNr;}
			set{_orderNr = value;}
		}
		#region IComparable Members
		/// <summary>
		/// Null sorts before any chunk. An object of another type compares as equal (0). For
		/// example, this.OrderNr 3 against obj.OrderNr 1 returns 1, so this chunk sorts after obj.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj == null)
			{
				return 1;
			}
			if (obj.GetType() == GetType())
			{
				NodeInfoContent lElement = (NodeInfoContent)obj;
				if (lElement.OrderNr < OrderNr)
				{
					return 1;
				}
				else if(lElement.OrderNr > OrderNr)
				{
					return -1;
				}
				else 
				{
					return 0;
				}
			}
			else
			{
				return 0;
			}
		}
		#endregion

	}
}
