/*
 * Describes one entry of a selection tree: its name, display text, image key, description,
 * tooltip, double-click flag and an attached tag, plus a live list of child nodes that makes the
 * structure recursive. Children are appended in call order through AddNode or AddNodes, with no
 * checks for null or duplicates. The tag accessors hand all conversion to PELMETRATaggedObject,
 * with GetTagAs using either a supplied fallback or default(T). The empty-string and true defaults
 * hold only for the parameterless constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security.Permissions;

namespace CALNETEC.Windows.Forms.Selections
{
    [Serializable]
    public class PELMETRASelectionTreeNode
    {
        private object _tag;
        private string _name = "";
        private string _text = "";
        private string _imageKeyName = "";
        private string _description = "";
        private string _toolTipText = "";
        /// <summary>
        /// Stays true only when the parameterless constructor is used; the full constructor always
        /// sets it from its argument.
        /// </summary>
        private bool _doubleClickAvaliable = true;
        
        private List<PELMETRASelectionTreeNode> _nodes = new List<PELMETRASelectionTreeNode>();

        /// <summary>
        /// Assigns every argument as given, so null strings passed here replace the empty-string
        /// defaults.
        /// </summary>
        public PELMETRASelectionTreeNode(string yName, string yText, string yImageKeyName, string yDescription, string yToolTipText, bool yDoubleClickAvailable, object yTag)
        {
            this._name = yName;
            this._text = yText;
            this._imageKeyName = yImageKeyName;
            this._description = yDescription;
            this._toolTipText = yToolTipText;
            this._doubleClickAvaliable = yDoubleClickAvailable;
            this._tag=yTag;
        }
        public PELMETRASelectionTreeNode()
        {

        }

        /// <summary>
        /// 加入节点
        /// </summary>
        /// <param name="yNodes"></param>
        public void AddNodes(params PELMETRASelectionTreeNode[] yNodes)
        {
            // Appends the given nodes in order after the existing children; passing an explicit
            // null array makes AddRange throw ArgumentNullException.
            Nodes.AddRange(yNodes);
        }
        public PELMETRASelectionTreeNode AddNode(PELMETRASelectionTreeNode yNode)
        {
            this.Nodes.Add(yNode);
            return yNode;
        }

        /// <summary>
        /// Builds a child from the same fields as the full constructor, appends it, and returns the
        /// new child so further levels can be added beneath it.
        /// </summary>
        public PELMETRASelectionTreeNode AddNode(string yName, string yText, string yImageKeyName, string yDescription, string yToolTipText, bool yDoubleClickAvailable, object yTag)
        {
            PELMETRASelectionTreeNode result = new PELMETRASelectionTreeNode(yName, yText, yImageKeyName, yDescription, yToolTipText, yDoubleClickAvailable, yTag);
            this.Nodes.Add(result);
            return result;
        }

        public string Name
        {
            get { return this._name; }
            set { this._name = value; }
        }

        public string Text
        {
            get { return this._text; }
            set { this._text = value; }
        }

        public string ImageKeyName
        {
            get { return this._imageKeyName; }
            set { this._imageKeyName = value; }
        }
        
        public string Description
        {
            get { return this._description; }
            set { this._description = value; }
        }

        /// <summary>
        /// 附加对象
        /// </summary>
        public object Tag
        {
            get { return this._tag; }
            set { this._tag = value; }
        }

        /// <summary>
        /// 附加对象(系统标准操作使用)
        /// </summary>
        public Guid TagAsID
        {
            // The conversion of Tag is done by PELMETRATaggedObject, including what happens when
            // Tag is null or of another type.
            get { return PELMETRATaggedObject.GetTagAsID(Tag); }
        }

        /// <summary>
        /// 附加对象(系统标准操作使用)
        /// </summary>
        public string TagAsString
        {
            get { return PELMETRATaggedObject.GetTagAsString(Tag); }
        }

        /// <summary>
        /// Passes default(T) as the fallback, for example 0 for int or null for a reference type;
        /// what happens to that fallback is decided by PELMETRATaggedObject.
        /// </summary>
        public T GetTagAs<T>()
        {
            return PELMETRATaggedObject.GetTagAs<T>(this.Tag, default(T));
        }

        public T GetTagAs<T>(T yDefault)
        {
            return PELMETRATaggedObject.GetTagAs<T>(this.Tag, yDefault);
        }

        /// <summary>
        /// 取得子选择节点
        /// </summary>
        public List<PELMETRASelectionTreeNode> Nodes
        {
            // Returns the live list, so adding or removing through it changes this node's children
            // directly.
            get { return this._nodes; }
        }

        public string ToolTipText
        {
            get { return this._toolTipText; }
            set { this._toolTipText = value; }
        }

        /// <summary>
        /// 双击时直接会引发choice的Event
        /// </summary>
        public bool DoubleClickAvaliable
        {
            get { return this._doubleClickAvaliable; }
            set { this._doubleClickAvaliable = value; }
        }

    }
}
