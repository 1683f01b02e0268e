/*
 * Holds the top level of a selection tree as a list of nodes; each node keeps its own child list,
 * so deeper levels are built through the nodes' AddNode methods. Nodes are appended in call order
 * with no check for null or duplicate names, and the live list is exposed through Nodes.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;

namespace CALNETEC.Windows.Forms.Selections
{
    [Serializable]
    public class PELMETRASelectionTree
    {
        private List<PELMETRASelectionTreeNode> _nodes = new List<PELMETRASelectionTreeNode>();

        public PELMETRASelectionTreeNode AddNode(string yName , string yText , string yImageKeyName , string yDescription,string yToolTipText,bool yDoubleClickAvailable,object yTag)
        {
            PELMETRASelectionTreeNode node = new PELMETRASelectionTreeNode(yName, yText, yImageKeyName, yDescription, yToolTipText, yDoubleClickAvailable, yTag);
            // Delegates to the node overload, so both paths append at the end and return the node
            // that was added.
            return AddNode(node);
        }

        /// <summary>
        /// 增加节点
        /// </summary>
        /// <param name="yNode"></param>
        /// <returns></returns>
        public PELMETRASelectionTreeNode AddNode(PELMETRASelectionTreeNode yNode)
        {
            this.Nodes.Add(yNode);
            return yNode;
        }

        /// <summary>
        /// 取得选择树的节点
        /// </summary>
        public List<PELMETRASelectionTreeNode> Nodes
        {
            get { return this._nodes; }
        }
    }
}
