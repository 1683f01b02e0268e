/*
 * Base for data that stamps a schema descriptor on its XML document. Reading takes the descriptor
 * from the owner document's root element rather than from the given node, and writing puts it on
 * the document's root, leaving derived classes to handle their own content.
 */
using System;
using System.Xml;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.XmlHelpers
{
	[Serializable]
	public class PELMETRADataWithXmlSchemaInfo : IXmlNodeSaveableAndDefaultable
	{
		public PELMETRAXmlSchemaInfo Schema
		{
			get
			{
				return _schema;
			}
			set
			{
				_schema = value;
			}
		}

		public virtual void ReadFromXmlNode(XmlNode yNode)
		{
			// A node with no owner document or root leaves the schema unchanged.
			if (yNode.OwnerDocument != null)
			{
				XmlElement documentElement = yNode.OwnerDocument.DocumentElement;
				if (documentElement != null)
				{
					_schema.ReadFromXmlNode(documentElement);
				}
			}
		}

		public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			_schema.WriteToXmlNode(yDocument.DocumentElement, yDocument);
		}

		public virtual bool IsDefault
		{
			get
			{
				return _schema.IsDefault;
			}
		}

		private PELMETRAXmlSchemaInfo _schema = new PELMETRAXmlSchemaInfo();
	}
}
