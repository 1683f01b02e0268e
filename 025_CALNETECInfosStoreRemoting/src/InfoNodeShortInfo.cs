/*
 * Carries a compact summary of a node: its id, name, chunk count, sub-node count and content size,
 * each stored as an attribute of the XML node passed in. The read and write methods are virtual,
 * so InfoNodeInfo can add its path after these attributes.
 */
using System;
using System.Xml;

using CALNETEC.Common;
namespace CALNETEC.Infos.Store.Remoting
{
	[Serializable]
	public class InfoNodeShortInfo : IXmlNodeSaveable
	{
		#region "Constructor"

		private Guid _id = System.Guid.Empty;
		private string _name = string.Empty;
		private long _chunkCount;
		private long _subNodeCount;
		private long _contentSize;
		#endregion //Constructor

		#region "Public"
		public Guid ID {
			get { return _id; }
			set { _id = value; }
		}

		public string Name {
			get { return _name; }
			set { _name = value; }
		}

		public long ChunkCount {
			get { return _chunkCount; }
			set { _chunkCount = value; }
		}

		public long SubNodeCount {
			get { return _subNodeCount; }
			set { _subNodeCount = value; }
		}

		public long ContentSize {
			get { return _contentSize; }
			set { _contentSize = value; }
		}

		public InfoNodeShortInfo()
		{
		}

		/// <summary>
		/// Copies all five summary fields from another instance. When called on an InfoNodeInfo,
		/// its Path is left untouched because only these base fields are set.
		/// </summary>
		public void ImportFromShortInfo(InfoNodeShortInfo yShortInfo)
		{
			this.ID = yShortInfo.ID;
			this.Name = yShortInfo.Name;
			this.SubNodeCount = yShortInfo.SubNodeCount;
			this.ChunkCount = yShortInfo.ChunkCount;
			this.ContentSize = yShortInfo.ContentSize;
		}
		#endregion //Public

		#region IXmlNodeSaveable Members

		public virtual void ReadFromXmlNode(System.Xml.XmlNode yNode)
		{
            _id = XmlHelper.GetAttributeValue("ID", Guid.Empty, yNode);
            _name = XmlHelper.GetAttributeValue("Name", "", yNode);
            // Counts are read with 0 passed as the fallback. The attribute names match the ones
            // written below, so a written summary reads back with the same values.
            _chunkCount = XmlHelper.GetAttributeValue("ChunkCount", 0, yNode);
            _subNodeCount = XmlHelper.GetAttributeValue("SubNodeCount", 0, yNode);
            _contentSize = XmlHelper.GetAttributeValue("ContentSize", 0, yNode);
		}

		public virtual void WriteToXmlNode(System.Xml.XmlNode yNode, XmlDocument yDocument)
		{
            XmlHelper.SetAttributeValue("ID", _id, yNode, yDocument);
            XmlHelper.SetAttributeValue("Name", _name, yNode, yDocument);
            XmlHelper.SetAttributeValue("ChunkCount", _chunkCount, yNode, yDocument);
            XmlHelper.SetAttributeValue("SubNodeCount", _subNodeCount, yNode, yDocument);
            XmlHelper.SetAttributeValue("ContentSize", _contentSize, yNode, yDocument);
		}

		#endregion //IXmlNodeSaveable Members
	}
}
