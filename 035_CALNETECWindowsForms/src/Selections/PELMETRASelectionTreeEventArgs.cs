/*
 * Event data carrying a selection tree; because it derives from HandledEventArgs, it also has a
 * Handled flag that handlers can set for the raiser to read. The tree can be passed at
 * construction or set later, and the parameterless constructor leaves it null.
 */
using System;
using System.ComponentModel;
using System.Security.Permissions;

namespace CALNETEC.Windows.Forms.Selections
{
    /// <summary>
    /// 选择树事件的变量对象
    /// </summary>
    [Serializable]
    public class PELMETRASelectionTreeEventArgs : HandledEventArgs
    {
        private PELMETRASelectionTree _selectionTree;

        public PELMETRASelectionTreeEventArgs()
            : base()
        {

        }

        public PELMETRASelectionTreeEventArgs(PELMETRASelectionTree ySelectionTree) : base()
        {
            this._selectionTree = ySelectionTree;
        }

        /// <summary>
        /// 事件相关的选择树
        /// </summary>
        public PELMETRASelectionTree SelectionTree
        {
            get { return this._selectionTree; }
            set { this._selectionTree = value; }
        }

    }
}
