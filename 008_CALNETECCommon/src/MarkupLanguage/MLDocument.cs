/*
 * Represents the root of a parsed markup tree and offers two whole-tree operations on it.
 * RemoveScripts walks the tree and removes every element whose lower-cased name is script,
 * together with its subtree. EmulateXmlDocument copies the tree into a new XmlDocument under one
 * wrapper element. It recurses through XmlAppendChildNode, which maps elements, literals, comments
 * and CDATA sections to their XML counterparts.
 */
using System;
using System.Xml;

namespace CALNETEC.Common.MarkupLanguage
{
	#region MLDocument

	/// <summary>
	/// MLDokument
	/// </summary>
	[Serializable]
	public sealed class MLDocument : MLNode
	{
		/// <summary>
		/// MLDokument
		/// </summary>
		public MLDocument()
			: base(MLNodeTyp.Document, null, null)
		{
			// The document is its own parent and owner, so upward walks over Parent can stop at
			// the node whose parent is itself.
			SetReferences(this, this);
		}

		/// <summary>
		/// Ges. OuterML
		/// </summary>
		public override string OuterML
		{
			get
			{
				// The document has no tag of its own, so its markup is just the concatenated
				// markup of its children.
				return InnerText;
			}
		}
		/// <summary>
		/// Ges. InnerML
		/// </summary>
		public override string InnerText
		{
			get
			{
				return base.InnerText;
			}
		}
		/// <summary>
		/// Entfernt alle Script-Elemente aus dem Document
		/// </summary>
		public void RemoveScripts()
		{
			this.InternRemoveScripts(this);
		}
		/// <summary>
		/// Iteriert in die Child-Elemente hinein und entfernt die Script-Elemente.
		/// </summary>
		/// <param name="ySuperNode">Übergeordnetes Element</param>
		private void InternRemoveScripts(MLNode ySuperNode)
		{
			for (int i = 0; i < ySuperNode.ChildNodes.Count; i++)
			{
				MLElement e = ySuperNode.ChildNodes[i] as MLElement;
				if (e != null)
				{
					// Name is lower-cased, so SCRIPT and Script match as well.
					if (e.Name == "script")
					{
						ySuperNode.ChildNodes.RemoveAt(i);
						// Step back so the child that shifted into slot i is still checked; two
						// adjacent script elements are both removed.
						i--;
					}
				}
			}
			foreach (MLNode node in ySuperNode.ChildNodes)
			{
				this.InternRemoveScripts(node);
			}
		}
		/// <summary>
		/// Erstellt ein XmlDokument aus dem MLDokument
		/// </summary>
		/// <returns></returns>
		public XmlDocument EmulateXmlDocument()
		{
			XmlDocument doc = new XmlDocument();
			// XmlDocument accepts only one document element, so all top-level nodes go under this
			// wrapper named xml.
			XmlNode xmldocElement = doc.CreateNode(XmlNodeType.Element, "", "xml", "");
			doc.AppendChild(xmldocElement);

			foreach (MLNode mlnode in this.ChildNodes)
			{
				this.XmlAppendChildNode(doc, xmldocElement, mlnode);
			}

			return doc;
		}
		/// <summary>
		/// Fügt einen Ml-Node an das XMLParent-Node unter Benutzung des XmlDocument an. Rekursiver Aufruf.
		/// </summary>
		/// <param name="yDocument">Aktuelles Xml-Document</param>
		/// <param name="yXMLParent">Xml-Parent</param>
		/// <param name="yMLChild">ML-Child</param>
		private void XmlAppendChildNode(XmlDocument yDocument, XmlNode yXMLParent, MLNode yMLChild)
		{
			XmlNode xmldocCurrentParent = null;

			MLElement mllnodeCurrentParent = yMLChild as MLElement;
			// An element with a blank name or a name starting with '!', such as a doctype,
			// produces no XML element, and xmldocCurrentParent stays null, so its children are
			// dropped too.
			if (mllnodeCurrentParent != null && !StringHelpers.IsNullOrEmptyTrimmed(mllnodeCurrentParent.Name) && !mllnodeCurrentParent.Name.StartsWith("!"))
			{
				XmlElement xmldocElement = yDocument.CreateElement(mllnodeCurrentParent.Name);
				yXMLParent.AppendChild(xmldocElement);
				foreach (MLAttribute mlattr in mllnodeCurrentParent.Attributes)
				{
					XmlAttribute xmldocAttr = yDocument.CreateAttribute(mlattr.Name);
					// An attribute without a value keeps an empty value.
					if (mlattr.Value != null)
						xmldocAttr.Value = mlattr.Value;
					xmldocElement.Attributes.Append(xmldocAttr);
				}
				xmldocCurrentParent = xmldocElement;
			}

			MLLiteral mllLiteral = yMLChild as MLLiteral;
			if (mllLiteral != null)
			{
				System.Xml.XmlNode xmllTextNode = yDocument.CreateTextNode(mllLiteral.InnerText);
				yXMLParent.AppendChild(xmllTextNode);

				xmldocCurrentParent = null;
			}

			MLComment mlComment = yMLChild as MLComment;
			if (mlComment != null)
			{
				string strContent = mlComment.InnerText;
				// XML comments may not contain "--" or end in "-", so dash runs collapse
				// repeatedly: "a---b" becomes "a--b", then "a-b", and "x-" becomes "x- ".
				while (strContent.IndexOf("--") >= 0)
				{
					strContent = strContent.Replace("--", "-");
				}
				if (strContent.EndsWith("-"))
				{
					strContent = strContent + " ";
				}
				XmlComment xmlComment = yDocument.CreateComment(strContent);
				yXMLParent.AppendChild(xmlComment);

				xmldocCurrentParent = null;
			}

			MLCDATASection mlCDATASection = yMLChild as MLCDATASection;
			if (mlCDATASection != null)
			{
				XmlCDataSection xmlCDataSection = yDocument.CreateCDataSection(mlCDATASection.InnerText);
				yXMLParent.AppendChild(xmlCDataSection);

				xmldocCurrentParent = null;
			}
			if (xmldocCurrentParent != null)
			{
				if (yMLChild.ChildNodes.Count > 0)
				{
					foreach (MLNode mlnode in yMLChild.ChildNodes)
					{
						this.XmlAppendChildNode(yDocument, xmldocCurrentParent, mlnode);
					}
				}
			}
		}
	}
	#endregion
}
