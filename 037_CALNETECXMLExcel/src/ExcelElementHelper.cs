/*
 * Reorders the children of an XML element so that those whose local names are listed take
 * positions 0, 1, 2 and so on in list order. Children of one name keep their original order.
 * NodeHolder pairs a target index with an original index for comparison. SortElementsByList itself
 * uses two lookups and repeated single moves.
 */
using CALNETEC.Common;
using System;
using System.Xml;

namespace CALNETEC.XML.Excel
{
	public class ExcelElementHelper
	{

		public const string ELTNAME_CustomDocumentProperties = "CustomDocumentProperties";
		public const string ELTNAME_DocumentProperties = "DocumentProperties";
		public const string ELTNAME_ExcelWorkbook = "ExcelWorkbook";

		#region public static void SortElementsByList

		private class NodeHolder : IComparable
		{
			private XmlNode _node;
			public XmlNode Node
			{
				get { return _node; }
				set { _node = value; }
			}

			private int _sollIndex;
			public int SollIndex
			{
				get { return _sollIndex; }
				set { _sollIndex = value; }
			}

			#region IComparable Member

			/// <summary>
			/// Orders by SollIndex, then by OriNodeIndex so equal targets keep their original
			/// order; a non-NodeHolder compares as equal.
			/// </summary>
			public int CompareTo(object obj)
			{
				NodeHolder nh = obj as NodeHolder;
				if (nh == null)
					return 0;
				if (this.SollIndex == nh.SollIndex)
					return this.OriNodeIndex.CompareTo(nh.OriNodeIndex);
				return this.SollIndex.CompareTo(nh.SollIndex);
			}

			#endregion

			private int _oriNodeIndex;
			public int OriNodeIndex
			{
				get { return _oriNodeIndex; }
				set { _oriNodeIndex = value; }
			}
		}

		public static void SortElementsByList(XmlNode yNode, params string[] yLocalNames)
		{
			// Groups the children by local name in document order.
			BucketDictionary<string, XmlNode> nodesByLocalNames = new BucketDictionary<string, XmlNode>();
			foreach (XmlNode node in yNode.ChildNodes)
			{
				nodesByLocalNames[node.LocalName].Add(node);
			}
			HashtableEx<XmlNode, int> _indexesByNodes = new HashtableEx<XmlNode, int>();
			// Target positions are numbered across the whole list, so names earlier in the list
			// get lower positions.
			int nIndex = 0;
			foreach (string localName in yLocalNames)
			{
				foreach (XmlNode node in nodesByLocalNames[localName])
				{
					_indexesByNodes[node] = nIndex++;
				}
			}
			bool exit = false;
			// Each pass moves the first child found away from its target and then rescans; the
			// loop ends after a pass with no move. Example: children B, A, C with list A, B: B is
			// removed and inserted before C, giving A, B, C, and the next pass moves nothing.
			while (!exit)
			{
				exit = true;
				int nNodeIndex = 0;
				foreach (XmlNode node in yNode.ChildNodes)
				{
					// Children whose names are not listed read -1 and are never moved themselves,
					// but they still count toward positions.
					int neuerIndex = _indexesByNodes[node, -1];
					if ((neuerIndex >= 0) && (neuerIndex != nNodeIndex))
					{
						yNode.RemoveChild(node);
						if (neuerIndex < yNode.ChildNodes.Count)
						{
							XmlNode next = yNode.ChildNodes[neuerIndex];
							if (next != node)
							{
								yNode.InsertBefore(node, next);
							}
						}
						else
						{
							yNode.AppendChild(node);
						}
						exit = false;
						break;
					}
					++nNodeIndex;
				}
			}
		}
		#endregion
	}
}
