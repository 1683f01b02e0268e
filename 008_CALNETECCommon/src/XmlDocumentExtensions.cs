/*
 * Extensions for building XmlDocument trees and saving them. The save methods fall back to UTF-8
 * when no encoding is given, wrap the stream in a StreamWrapper and an XmlTextWriter, and set
 * either four-space indentation or no formatting; PELMETRASaveToByteArray runs PELMETRASave into a
 * MemoryStream. The builders expect SetDocumentElement to create the root first, because the
 * document-level namespace helpers go through DocumentElement. The Add* methods append a new child
 * to an element of that tree and return the child, so calls can chain.
 */
using System.IO;
using System.Xml;

namespace CALNETEC.Common
{
	public static class XmlDocumentExtensions
	{
		public static void PELMETRASaveXmlPrettyPrint(this XmlDocument yDocument, Stream yStream, System.Text.Encoding yEncoding = null)
		{
			System.Text.Encoding aEncoding;
			if (yEncoding == null)
				aEncoding = System.Text.Encoding.UTF8;
			else
				aEncoding = yEncoding;

			using (StreamWrapper aStreamWrapper = new StreamWrapper(yStream, false))   //do not close the yStream within StreamWrapper  and not within XmlTextWriter
			using (XmlTextWriter wr = new XmlTextWriter(aStreamWrapper, aEncoding))
			{
				// Indentation is four spaces per nesting level, so a grandchild element starts
				// eight spaces in.
				wr.Formatting = Formatting.Indented;
				wr.Indentation = 4;
				wr.IndentChar = ' ';
				// Unlike PELMETRASave, this does not call XmlHelper.SetTextEncoding and has no null
				// check, so a null yDocument throws here.
				yDocument.Save(wr);
			} //using
		} //PELMETRASaveXmlPrettyPrint







		/// <summary>
		/// A null document writes nothing and returns without an error, unlike
		/// PELMETRASaveXmlPrettyPrint.
		/// </summary>
		public static void PELMETRASave(this XmlDocument yDocument, Stream yStream, System.Text.Encoding yEncoding = null, bool yIndented = false)
		{
			if (yDocument == null)
				return;

			System.Text.Encoding aEncoding = yEncoding ?? System.Text.Encoding.UTF8;

			// Wird der Xml Doc ohne Encoding-Header für "UTF8" gespeichert, kann falls in diesem XML Fehlermeldungen
			// Ausnahmezeichen enthalte diese darinnen nicht beim verlassen des (Fehler)Logdatei bearbeiten.
			XmlHelper.SetTextEncoding(yDocument, aEncoding);

			using (StreamWrapper aStreamWrapper = new StreamWrapper(yStream, false))   //do not close the yStream within StreamWrapper  and not within XmlTextWriter
			using (XmlTextWriter wr = new XmlTextWriter(aStreamWrapper, aEncoding))
			{
				// When yIndented is false, Formatting.None writes the whole document without added
				// line breaks or indentation.
				if (yIndented)
				{
					wr.Formatting = Formatting.Indented;
					wr.Indentation = 4;
					wr.IndentChar = ' ';
				}
				else
				{
					wr.Formatting = Formatting.None;
				}
				yDocument.Save(wr);
			} // using
		} // PELMETRASave

		public static byte[] PELMETRASaveToByteArray(this XmlDocument yDocument, System.Text.Encoding yEncoding = null, bool yIndented = false)
		{
			// Returns an empty array rather than null, so callers can read Length without a null
			// check.
			if (yDocument == null)
				return new byte[0];

			using (var aStream = new MemoryStream())
			{
				// PELMETRASave disposes only the wrappers and not the MemoryStream, so ToArray
				// still sees the written bytes.
				yDocument.PELMETRASave(aStream, yEncoding, yIndented);
				aStream.Flush();
				// ToArray copies every written byte, whatever the stream's current position.
				return aStream.ToArray();
			} // using
		} // PELMETRASaveToByteArray



		public static XmlElement SetDocumentElement(this XmlDocument yDocument, string yLocalName, string yNamespaceUri, string yPrefix = null)
		{
			// With no explicit prefix, the prefix bound to the namespace is looked up;
			// GetPrefixOfNamespace yields an empty string when none is bound, so the root is then
			// created unprefixed in that namespace.
			string aPrefix = yPrefix ?? yDocument.GetPrefixOfNamespace(yNamespaceUri);
			XmlElement aRoot = yDocument.CreateElement(aPrefix, yLocalName, yNamespaceUri);
			// A document accepts only one element child, so calling this when a root already
			// exists throws.
			yDocument.AppendChild(aRoot);
			return aRoot;
		} // SetDocumentElement

		public static XmlAttribute AddAttribute(this XmlElement yElement, string yName, string yValue = null)
		{
			// A name such as "xmlns" or "xmlns:p" is taken as a namespace declaration, which the
			// Declare* methods rely on.
			XmlAttribute aAttribute = yElement.OwnerDocument.CreateAttribute(yName);
			yElement.Attributes.Append(aAttribute);
			// A null value still leaves the attribute on the element, with an empty value.
			if (yValue != null)
			{
				aAttribute.Value = yValue;
			}
			return aAttribute;
		} // AddAttribute

		public static void DeclareDefaultNamespace(this XmlElement yElement, string yNamespaceURI)
		{
			const string C_XMLNS = "xmlns";
			// A repeated call replaces the earlier declaration; declaring urn:a and then urn:b
			// leaves xmlns="urn:b".
			if (yElement.GetAttributeNode(C_XMLNS) != null) // already declared?
			{
				yElement.RemoveAttribute(C_XMLNS);
			}
			yElement.AddAttribute(C_XMLNS, yNamespaceURI);
		} // DeclareDefaultNamespace

		public static void DeclareNamespacePrefix(this XmlElement yElement, string yPrefix, string yNamespaceURI)
		{
			new XmlNamespaceManager(yElement.OwnerDocument.NameTable).AddNamespace(yPrefix, yNamespaceURI);
			string aNSName = "xmlns:" + yPrefix;
			if (yElement.GetAttributeNode(aNSName) != null) // already declared?
			{
				yElement.RemoveAttribute(aNSName);
			}
			yElement.AddAttribute(aNSName, yNamespaceURI);
		} // DeclareNamespacePrefix

		/// <summary>
		/// DocumentElement is null until a root exists, so SetDocumentElement must run first or
		/// this throws NullReferenceException.
		/// </summary>
		public static void DeclareDefaultNamespace(this XmlDocument yDocument, string yNamespaceURI)
		{
			yDocument.DocumentElement.DeclareDefaultNamespace(yNamespaceURI);
		} // DeclareDefaultNamespace

		public static void DeclareNamespacePrefix(this XmlDocument yDocument, string yPrefix, string yNamespaceURI)
		{
			yDocument.DocumentElement.DeclareNamespacePrefix(yPrefix, yNamespaceURI);
		} // DeclareNamespacePrefix

		/// <summary>
		/// Returns the same element so that callers can keep chaining on it.
		/// </summary>
		public static XmlElement SetElementValue(this XmlElement yElement, string ySimpleElementValue)
		{
			XmlHelper.SetNodeContent(ySimpleElementValue, yElement, yElement.OwnerDocument);
			return yElement;
		} // SetElementValue

		public static XmlElement AddElementWithQName(this XmlElement yElement, string yName, string yValue = null)
		{
			// The name is used as written, so "p:x" becomes prefix p and local name x, but the
			// namespace URI stays empty, unlike in AddElement.
			XmlElement aNew = yElement.OwnerDocument.CreateElement(yName);
			yElement.AppendChild(aNew);
			if (yValue != null)
			{
				aNew.SetElementValue(yValue);
			}
			return aNew;
		} // AddElementWithQName

		public static XmlElement AddElement(this XmlElement yElement, string yLocalName, string yNamespaceUri,
			string yValue = null)
		{
			// The prefix comes from the declarations in scope at the parent, so declare the prefix
			// on an ancestor before adding children if they should reuse it; if no prefix is
			// bound, it is empty.
			string aPrefix = yElement.GetPrefixOfNamespace(yNamespaceUri);
			XmlElement aNew = yElement.OwnerDocument.CreateElement(aPrefix, yLocalName, yNamespaceUri);
			yElement.AppendChild(aNew);
			if (yValue != null)
			{
				aNew.SetElementValue(yValue);
			}
			return aNew;
		} // AddElement

		public static XmlElement AddElementWithPrefix(this XmlElement yElement, string yPrefix, string yLocalName, string yNamespaceUri,
			string yValue = null)
		{
			// The caller's prefix is used as given, with no lookup of what is bound at the parent.
			XmlElement aNew = yElement.OwnerDocument.CreateElement(yPrefix, yLocalName, yNamespaceUri);
			yElement.AppendChild(aNew);
			if (yValue != null)
			{
				aNew.SetElementValue(yValue);
			}
			return aNew;
		} // AddElementWithPrefix

	} //XmlDocumentExtensions
} //CALNETEC.Common
