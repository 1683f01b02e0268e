//-------------------------------------------------------------
using System;
using System.Collections.Generic;
//-------------------------------------------------------------
namespace CALNETEC.Common.RTF
{
    //--------------------------
    /// <summary>
    /// Ein Knoten im RTFTree: eine Gruppe {...} mit Kindknoten, ein Schlüsselwort (\b, \fs24),
    /// ein Steuerzeichen (\'e4, \~) oder ein Textstück.
    /// </summary>
    public class RTFTreeNode
    {
        //--------------------------
        private RTFNodeType _nodeType = RTFNodeType.None;
        private string _nodeKey = "";
        private bool _hasParameter;
        private int _parameter;
        private RTFTreeNode _parentNode;
        private readonly List<RTFTreeNode> _childNodes = new List<RTFTreeNode>();
        //--------------------------
        public RTFTreeNode()
        {
        }
        //--------------------------
        public RTFTreeNode(RTFNodeType yNodeType, string yNodeKey, bool yHasParameter, int yParameter)
        {
            _nodeType = yNodeType;
            _nodeKey = yNodeKey;
            _hasParameter = yHasParameter;
            _parameter = yParameter;
        }
        //--------------------------
        public RTFNodeType NodeType
        {
            get { return _nodeType; }
        }
        //--------------------------
        /// <summary>
        /// Das Schlüsselwort ohne Backslash ("b", "fs"), das Steuerzeichen ("'", "~") oder der Text.
        /// </summary>
        public string NodeKey
        {
            get { return _nodeKey; }
        }
        //--------------------------
        public bool HasParameter
        {
            get { return _hasParameter; }
        }
        //--------------------------
        /// <summary>
        /// Die Zahl hinter dem Schlüsselwort, bei \'hh der Wert der beiden Hexziffern; 0 ohne Parameter.
        /// </summary>
        public int Parameter
        {
            get { return _parameter; }
        }
        //--------------------------
        public RTFTreeNode ParentNode
        {
            get { return _parentNode; }
        }
        //--------------------------
        public List<RTFTreeNode> ChildNodes
        {
            get { return _childNodes; }
        }
        //--------------------------
        /// <summary>
        /// null, wenn der Knoten keine Kinder hat.
        /// </summary>
        public RTFTreeNode FirstChild
        {
            get { return (_childNodes.Count > 0) ? _childNodes[0] : null; }
        }
        //--------------------------
        /// <summary>
        /// Ein Textknoten, der auf einen Textknoten folgt, wird an diesen angehängt.
        /// </summary>
        public void AppendChild(RTFTreeNode yNode)
        {
            if (yNode._nodeType == RTFNodeType.Text && _childNodes.Count > 0)
            {
                RTFTreeNode lastNode = _childNodes[_childNodes.Count - 1];
                if (lastNode._nodeType == RTFNodeType.Text)
                {
                    lastNode._nodeKey += yNode._nodeKey;
                    return;
                }
            }
            yNode._parentNode = this;
            _childNodes.Add(yNode);
        }
        //--------------------------
        public override string ToString()
        {
            return string.Format("{0}: {1}{2}", _nodeType, _nodeKey, _hasParameter ? _parameter.ToString() : "");
        }
        //--------------------------
    }
    //--------------------------
}
//-------------------------------------------------------------
