/*
 * Extends InfoNodeShortInfo with a node path stored in a NodePath child element, calling the base
 * methods first for the summary attributes.
 */
using System;
using System.Xml;

using CALNETEC.Common;
namespace CALNETEC.Infos.Store.Remoting
{
	[Serializable]
	public class InfoNodeInfo : InfoNodeShortInfo
	{
		#region "Constructor"

		private InfoNodePath _path = null;
		#endregion //Constructor

		#region "Public"

		public InfoNodePath Path {
			get { return _path; }
			set { _path = value; }
		}

		#endregion //Public

		#region IXmlNodeSaveable Members

		public override void ReadFromXmlNode(System.Xml.XmlNode yNode)
		{
            XmlNode lnode;
			base.ReadFromXmlNode(yNode);
			// A fresh empty path is set even without a NodePath element, so Path is non-null after
			// reading. Writing skips the element when Path is null.
			_path = new InfoNodePath();
            lnode = XmlHelper.GetSubNode("NodePath", yNode);
            if (lnode != null)
            {
				_path.ReadFromXmlNode(lnode);
			}
		}

		public override void WriteToXmlNode(System.Xml.XmlNode yNode, XmlDocument yDocument)
		{
            base.WriteToXmlNode(yNode, yDocument);
            if (_path != null)
            {
                XmlNode lnode = XmlHelper.EnsureSubNode("NodePath", yNode, yDocument);
                _path.WriteToXmlNode(lnode, yDocument);
            }
		}

		#endregion //IXmlNodeSaveable Members
	}
}
