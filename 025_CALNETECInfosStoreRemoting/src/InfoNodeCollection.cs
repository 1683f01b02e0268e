/*
 * Keeps the direct children of an InfoNode and offers lookups over them and, through recursion,
 * over their descendants. The recursion runs through each entry's own SubNodes collection, so the
 * search and flattening methods walk the whole subtree. The XML pair stores each entry as a
 * SubNode child element and rebuilds entries through InfoNode.ReadFromXmlNode.
 */
using System;
using System.Collections;
using System.Xml;

using System.Collections.Generic;

using CALNETEC.Common;
namespace CALNETEC.Infos.Store.Remoting
{
	[Serializable]
	public class InfoNodeCollection : CollectionBase, IXmlNodeSaveable
	{
		#region "Constructor"

		#endregion //Constructor

		#region "Public"

		public void Add(InfoNode yNode)
		{
			this.List.Add(yNode);
		}

        /// <summary>
        /// Linear search over direct children only: returns the first entry whose NodeId matches,
        /// or null when none does, so later duplicates are never reached.
        /// </summary>
        public InfoNode this[Guid yId]
        {
			get {
				InfoNode lhelp = null;
				foreach (InfoNode leintrag in this.List) {
                    if (leintrag.NodeId == yId)
                    {
						lhelp = leintrag;
						break;
					}
				}
				return lhelp;
			}
		}

        /// <summary>
        /// Direct children are checked before any descent. Then each child's subtree is searched
        /// depth first in list order, so a shallower match wins and the first subtree with a match
        /// ends the search.
        /// </summary>
        public InfoNode GetNodeInAllSubNodesFromId(Guid yNodeId)
        {
			InfoNode lhelp = this[yNodeId];
			if (lhelp == null) {
				foreach (InfoNode leintrag in this.List) {
					lhelp = leintrag.SubNodes.GetNodeInAllSubNodesFromId(yNodeId);
					if (lhelp != null) {
						break;
					}
				}
			}
			return lhelp;
		}

		/// <summary>
		/// Pre-order flattening puts each entry before all its descendants. Example: children A
		/// (with A1, A2) and B give [A, A1, A2, B]. An empty collection yields a zero-length array,
		/// not null.
		/// </summary>
		public InfoNode[] GetAllNodes()
        {
			InfoNode[] retNodes = new InfoNode[0];
			System.Collections.ArrayList lhelp = new System.Collections.ArrayList();
			foreach (InfoNode leintrag in this.List) {
				lhelp.Add(leintrag);
				lhelp.AddRange(leintrag.SubNodes.GetAllNodes());
			}
			if (lhelp.Count > 0) {
				retNodes = new InfoNode[lhelp.Count];
				lhelp.CopyTo(retNodes);
			}
			return retNodes;
		}

		/// <summary>
		/// Copies only the direct children into a new array, so callers can iterate it while the
		/// collection changes.
		/// </summary>
		public InfoNode[] GetNodes()
		{
			InfoNode[] retNodes = new InfoNode[0];
			System.Collections.ArrayList lhelp = new System.Collections.ArrayList();
			foreach (InfoNode leintrag in this.List) {
				lhelp.Add(leintrag);
			}
			if (lhelp.Count > 0) {
				retNodes = new InfoNode[lhelp.Count];
				lhelp.CopyTo(retNodes);
			}
			return retNodes;
		}
		#endregion //Public

		#region IXmlNodeSaveable Members

        public void ReadFromXmlNode(XmlNode yNode)
        {
            // Clearing first makes reading replace the list. Child elements with any name other
            // than SubNode are ignored.
            List.Clear();
            foreach (XmlNode lhelp in yNode.ChildNodes)
            {
                if (lhelp.Name == "SubNode")
                {
                    InfoNode leintrag = new InfoNode();
                    leintrag.ReadFromXmlNode(lhelp);
                    List.Add(leintrag);
                }
            }
        }


		public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			foreach (InfoNode leintrag in List) {
                XmlNode lhelp = XmlHelper.CreateSubNode("SubNode", yNode, yDocument);
				leintrag.WriteToXmlNode(lhelp, yDocument);
			}
		}

		#endregion //IXmlNodeSaveable Members
	}
}
