/*
 * Holds one node of a tree of stored values: a path, an optional typed content, a Guid id, a
 * removal flag and a collection of child nodes. It converts the whole tree to and from XML.
 * WriteToXmlNode writes attributes and child elements and hands SubNodes to InfoNodeCollection,
 * which wraps each child in a SubNode element and calls back into InfoNode, so the recursion
 * reaches every level. ReadFromXmlNode mirrors this, and SaveTo and ReadFrom wrap that pair with
 * an XmlDocument on a stream.
 */
#region Using Directives

using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

#endregion Using Directives
namespace CALNETEC.Infos.Store.Remoting
{
	/// <summary>
	/// Wraps another exception; Message puts that exception's full ToString text after a fixed lead
	/// sentence, so the inner type and stack trace appear in the message.
	/// </summary>
	public class InfoNodeDeserializationException : System.Exception
	{
		private Exception _exception;

		public Exception Exception {
			get {
				if (_exception == null) {
					return null;
				} else {
					return _exception;
				}
			}
		}

		public InfoNodeDeserializationException(Exception yEx)
		{
			_exception = yEx;
		}

		public override string Message {
			get {
				return string.Format("Could not deserialize the Content. Original Exception: " + _exception.ToString());
			}
		}
	}

	[Serializable]
	public class InfoNode : System.Object, IXmlNodeSaveable
	{
		private InfoNodePath _path = null;
		private InfoNodeContent _content = null;
		private bool _removeNode = false;

        private Guid _nodeId = Guid.Empty;

		private InfoNodeCollection _subNodes = new InfoNodeCollection();

		#region "Constructor"

		public InfoNode()
		{
		}

		#endregion //Constructor

		#region "Public"

		public InfoNodePath Path {
			get { return _path; }
			set { _path = value; }
		}

		public InfoNodeContent Content {
			get { return _content; }
			set { _content = value; }
		}

		public InfoNodeCollection SubNodes {
			get { return _subNodes; }
		}

		public Guid NodeId {
			get { return _nodeId; }
			set { _nodeId = value; }
		}

		#endregion //Public

		#region IXmlNodeSaveable Members

		public void ReadFromXmlNode(System.Xml.XmlNode yNode)
		{
            // Attributes are read first, with Guid.Empty and false passed to the helper as
            // fallbacks.
            _nodeId = XmlHelper.GetAttributeValue("NodeId", Guid.Empty, yNode);
            _removeNode = XmlHelper.GetAttributeValue("RemoveNode", false, yNode);
            XmlNode lhelpContent = XmlHelper.GetSubNode("Content", yNode);
			// Content is replaced only when a Content element exists; otherwise content already
			// set on this instance is kept, unlike Path and SubNodes, which are reset.
			if (lhelpContent != null) {
				_content = InfoNodeContent.CreateFromXmlNode(lhelpContent);
			}
            XmlNode yNode1 = XmlHelper.GetSubNode("Path", yNode);
			// A fresh path is created even when no Path element exists, so Path is non-null after
			// reading.
			_path = new InfoNodePath();
			if (yNode1 != null) {
				_path.ReadFromXmlNode(yNode1);
			}

            XmlNode lhelp = XmlHelper.GetSubNode("SubNodes", yNode);
			if (lhelp != null) {
				_subNodes.ReadFromXmlNode(lhelp);
			} else {
				// Clearing stops a reused instance from keeping the children of an earlier read
				// when this XML has none.
				_subNodes.Clear();
			}
		}

		public void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
		{
            XmlHelper.SetAttributeValue("NodeId", _nodeId, yNode, yDocument);
            XmlHelper.SetAttributeValue("RemoveNode", _removeNode, yNode, yDocument);

			// A null content writes no Content element, and reading then leaves the content
			// unchanged.
			if (_content != null) {
				XmlNode lhelpContent = XmlHelper.EnsureSubNode("Content", yNode, yDocument);
				_content.WriteToXmlNode(lhelpContent, yDocument);
			}

            XmlNode lhelpPath = XmlHelper.EnsureSubNode("Path", yNode, yDocument);
            // Path must be set before writing: a new InfoNode starts with a null path, and this
            // call dereferences it.
            _path.WriteToXmlNode(lhelpPath, yDocument);

            XmlNode lhelp = XmlHelper.EnsureSubNode("SubNodes", yNode, yDocument);
			_subNodes.WriteToXmlNode(lhelp, yDocument);
		}

		public void SaveTo(System.IO.Stream yStream)
		{
			System.Xml.XmlDocument ldoc = new System.Xml.XmlDocument();
			System.Xml.XmlNode lhelpRoot = ldoc.CreateElement("InfoNode");
			ldoc.AppendChild(lhelpRoot);
			WriteToXmlNode(lhelpRoot, ldoc);
			ldoc.Save(yStream);
			// The stream is flushed but left open; the caller owns it and closes it.
			yStream.Flush();
		}

		public void ReadFrom(System.IO.Stream yStream)
		{
			System.Xml.XmlDocument ldoc = new System.Xml.XmlDocument();
			ldoc.Load(yStream);
            // The root element's name is not checked, so any root that carries the expected
            // attributes and children is read.
            ReadFromXmlNode(ldoc.DocumentElement);
		}
		#endregion //IXmlNodeSaveable Members

        /// <summary>
        /// Only stored and round-tripped through the RemoveNode attribute; nothing in this class
        /// acts on it.
        /// </summary>
        public bool RemoveNode {
            get {
                return _removeNode;
            }
            set {
                _removeNode = value;
            }
        }
    }
}
