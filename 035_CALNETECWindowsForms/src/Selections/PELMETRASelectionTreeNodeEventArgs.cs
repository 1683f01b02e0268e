/*
 * Event data naming the selection tree node an event concerns; unlike the label event data, the
 * node can be replaced after construction through the settable Node property.
 */
using System;
using System.Security.Permissions;

namespace CALNETEC.Windows.Forms.Selections
{
    /// <summary>
    /// 选择树节点事件的变量对象
    /// </summary>
    [Serializable]
    public class PELMETRASelectionTreeNodeEventArgs : EventArgs
    {
        private PELMETRASelectionTreeNode _node;

        public PELMETRASelectionTreeNodeEventArgs(PELMETRASelectionTreeNode yNode)
        {
            this._node = yNode;
        }

        /// <summary>
        /// 事件相关的选择树节点
        /// </summary>
        public PELMETRASelectionTreeNode Node
        {
            get { return this._node; }
            set { this._node = value; }
        }

    }
}
