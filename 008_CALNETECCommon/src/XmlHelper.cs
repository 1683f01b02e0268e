using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;

namespace CALNETEC.Common
{
	/// <summary>
	/// Hilfsroutinen für das Lesen und Schreiben von Attributen, Unterknoten und Knoteninhalten sowie für
	/// IXmlNodeSaveable-Objekte. Werte werden kulturunabhängig geschrieben (siehe ConvertToString); beim Lesen
	/// ergibt ein fehlender oder nicht lesbarer Wert den übergebenen Vorgabewert.
	/// </summary>
	public static class XmlHelper
	{
		#region Umwandlung Wert <-> Text

		public static string ConvertToString(object yValue)
		{
			return ConvertToString(yValue, XMLFormatHint.XmlDefaultFormat);
		}

		/// <summary>
		/// Textform eines Werts: Zahlen, Datum und Guid kulturunabhängig, bool als "true"/"false" (bei Database als
		/// "1"/"0"), Enums als Zahl, byte[] als Base64. null ergibt einen Leerstring.
		/// </summary>
		public static string ConvertToString(object yValue, XMLFormatHint yFormat)
		{
			if (yValue == null || yValue is DBNull)
				return string.Empty;

			if (yValue is string s)
			{
				if (yFormat == XMLFormatHint.SingleLine)
					return StringHelpers.GetSingleLine(s, " ");
				return s;
			}
			if (yValue is bool b)
			{
				if (yFormat == XMLFormatHint.Database)
					return b ? "1" : "0";
				return XmlConvert.ToString(b);
			}
			if (yValue is DateTime dt)
			{
				switch (yFormat)
				{
					case XMLFormatHint.DateOnly:
						return dt.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
					case XMLFormatHint.DateTime:
					case XMLFormatHint.DateAndTime:
					case XMLFormatHint.Database:
					case XMLFormatHint.Storage:
						return dt.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
					default:
						return XmlConvert.ToString(dt, XmlDateTimeSerializationMode.RoundtripKind);
				}
			}
			if (yValue is Guid g)
				return g.ToString("D");
			if (yValue is TimeSpan ts)
				return XmlConvert.ToString(ts);
			if (yValue is byte[] bytes)
				return Convert.ToBase64String(bytes);
			if (yValue is string[] strings)
				return CommaSeparated.GetList(strings);
			if (yValue is Enum)
				return Convert.ToInt64(yValue, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
			if (yValue is float f)
				return XmlConvert.ToString(f);
			if (yValue is double d)
				return XmlConvert.ToString(d);
			if (yValue is IFormattable formattable)
				return formattable.ToString(null, CultureInfo.InvariantCulture);
			return yValue.ToString();
		}

		public static object ConvertStringToDataType(string yText, object yDefault)
		{
			return ConvertStringToDataType(yText, XMLFormatHint.XmlDefaultFormat, yDefault);
		}

		/// <summary>
		/// Liest yText in den Typ des Vorgabewerts yDefault. Ein leerer oder nicht lesbarer Text ergibt yDefault.
		/// </summary>
		public static object ConvertStringToDataType(string yText, XMLFormatHint yFormat, object yDefault)
		{
			return ConvertStringToDataType(yText, yFormat, yDefault, yDefault?.GetType() ?? typeof(string));
		}

		private static object ConvertStringToDataType(string yText, XMLFormatHint yFormat, object yDefault, Type yType)
		{
			if (yType == typeof(string) || yType == typeof(object))
				return yText ?? yDefault;
			if (string.IsNullOrEmpty(yText))
				return yDefault;

			string text = yText.Trim();
			Type type = yType;
			try
			{
				if (type == typeof(bool))
				{
					switch (text.ToUpperInvariant())
					{
						case "TRUE": case "1": case "-1": case "YES": case "JA": case "WAHR": return true;
						case "FALSE": case "0": case "NO": case "NEIN": case "FALSCH": return false;
						default: return yDefault;
					}
				}
				if (type == typeof(DateTime))
				{
					DateTime result;
					if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out result))
						return result;
					if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out result))
						return result;
					return XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.RoundtripKind);
				}
				if (type == typeof(Guid))
					return new Guid(text);
				if (type == typeof(TimeSpan))
				{
					TimeSpan result;
					if (TimeSpan.TryParse(text, CultureInfo.InvariantCulture, out result))
						return result;
					return XmlConvert.ToTimeSpan(text);
				}
				if (type == typeof(byte[]))
					return Convert.FromBase64String(text);
				if (type == typeof(string[]))
					return CommaSeparated.ParseList(yText);
				if (type.IsEnum)
					return Enum.Parse(type, text, true);
				if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
				{
					// Dezimalkomma aus älteren, kulturabhängig geschriebenen Werten wird toleriert.
					if (text.IndexOf(',') >= 0 && text.IndexOf('.') < 0)
						text = text.Replace(',', '.');
				}
				return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				return yDefault;
			}
		}

		/// <summary>
		/// Maskiert einen Text für die Ausgabe als XML-/HTML-Text (&amp;, &lt;, &gt;, Anführungszeichen).
		/// </summary>
		public static string FormatAsXMLText(string yText)
		{
			if (string.IsNullOrEmpty(yText))
				return string.Empty;
			return System.Security.SecurityElement.Escape(yText);
		}

		/// <summary>
		/// Macht aus einem beliebigen Text einen gültigen Elementnamen (ungültige Zeichen werden kodiert).
		/// </summary>
		public static string ToCanonizedElementName(string yText)
		{
			string text = StringHelpers.IfNullEmpty(yText).Trim().Replace(' ', '_');
			if (text.Length == 0)
				text = "_";
			return XmlConvert.EncodeLocalName(text);
		}

		#endregion

		#region Namen mit Präfix

		private static string GetNamespaceForName(string yName, XmlNode yNode)
		{
			int colon = yName.IndexOf(':');
			if (colon <= 0 || yNode == null)
				return null;
			string prefix = yName.Substring(0, colon);
			string ns = yNode.GetNamespaceOfPrefix(prefix);
			if (string.IsNullOrEmpty(ns) && yNode.OwnerDocument != null && yNode.OwnerDocument.DocumentElement != null)
				ns = yNode.OwnerDocument.DocumentElement.GetNamespaceOfPrefix(prefix);
			return string.IsNullOrEmpty(ns) ? null : ns;
		}

		private static XmlDocument GetDocument(XmlNode yNode, XmlDocument yDocument)
		{
			return yDocument ?? (yNode as XmlDocument) ?? yNode.OwnerDocument;
		}

		#endregion

		#region Attribute

		private static XmlAttribute GetAttribute(string yName, XmlNode yNode)
		{
			if (yNode == null || yNode.Attributes == null)
				return null;
			return yNode.Attributes[yName];
		}

		/// <summary>
		/// Das Attribut yName des Knotens; es wird angelegt, wenn es fehlt.
		/// </summary>
		public static XmlAttribute EnsureAttribute(string yName, XmlNode yNode, XmlDocument yDocument)
		{
			XmlAttribute attr = GetAttribute(yName, yNode);
			if (attr == null)
			{
				XmlDocument doc = GetDocument(yNode, yDocument);
				string ns = GetNamespaceForName(yName, yNode);
				attr = ns != null ? doc.CreateAttribute(yName, ns) : doc.CreateAttribute(yName);
				yNode.Attributes.Append(attr);
			}
			return attr;
		}

		public static void DeleteAttribute(string yName, XmlNode yNode)
		{
			XmlAttribute attr = GetAttribute(yName, yNode);
			if (attr != null)
				yNode.Attributes.Remove(attr);
		}

		private static string GetAttributeText(string yName, XmlNode yNode)
		{
			XmlAttribute attr = GetAttribute(yName, yNode);
			return attr?.Value;
		}

		private static T GetValue<T>(string yText, T yDefault)
		{
			Type type = yDefault != null ? yDefault.GetType() : typeof(T);
			return (T)ConvertStringToDataType(yText, XMLFormatHint.XmlDefaultFormat, yDefault, type);
		}

		public static string GetAttributeValue(string yName, string yDefault, XmlNode yNode)
		{
			return GetAttributeText(yName, yNode) ?? yDefault;
		}

		/// <summary>
		/// Der Wert des Attributs im Typ des Vorgabewerts (siehe ConvertStringToDataType); ein Enum-Vorgabewert vom
		/// Typ System.Enum ergibt ein Enum, das der Aufrufer in seinen Typ wandelt.
		/// </summary>
		public static T GetAttributeValue<T>(string yName, T yDefault, XmlNode yNode)
		{
			return GetValue(GetAttributeText(yName, yNode), yDefault);
		}

		/// <summary>
		/// Der Wert eines schon gefundenen Attributs im Typ des Vorgabewerts.
		/// </summary>
		public static T GetAttributeValue<T>(T yDefault, XmlAttribute yAttribute)
		{
			return GetValue(yAttribute?.Value, yDefault);
		}

		/// <summary>
		/// Setzt das Attribut (legt es an, wenn es fehlt) auf die Textform des Werts (siehe ConvertToString).
		/// </summary>
		public static void SetAttributeValue(string yName, object yValue, XmlNode yNode, XmlDocument yDocument)
		{
			EnsureAttribute(yName, yNode, yDocument).Value = ConvertToString(yValue);
		}

		/// <summary>
		/// Wie SetAttributeValue, aber nur für einen nicht leeren Wert; ein leerer Wert entfernt das Attribut.
		/// </summary>
		public static void SetAttributeValueEN(string yName, object yValue, XmlNode yNode, XmlDocument yDocument)
		{
			string text = ConvertToString(yValue);
			if (text.Length == 0)
				DeleteAttribute(yName, yNode);
			else
				EnsureAttribute(yName, yNode, yDocument).Value = text;
		}

		public static string GetAttributeValueWithNamespace(string yLocalName, string yNamespace, string yDefault, XmlNode yNode)
		{
			if (yNode == null || yNode.Attributes == null)
				return yDefault;
			XmlAttribute attr = yNode.Attributes[yLocalName, yNamespace ?? string.Empty];
			return attr != null ? attr.Value : yDefault;
		}

		public static void SetAttributeValueWithNamespace(string yLocalName, string yNamespace, object yValue, XmlNode yNode, XmlDocument yDocument)
		{
			XmlAttribute attr = yNode.Attributes[yLocalName, yNamespace ?? string.Empty];
			if (attr == null)
			{
				attr = GetDocument(yNode, yDocument).CreateAttribute(yLocalName, yNamespace);
				yNode.Attributes.Append(attr);
			}
			attr.Value = ConvertToString(yValue);
		}

		#endregion

		#region Unterknoten

		private static bool IsMatch(XmlNode yChild, string yName, string yNamespace)
		{
			if (yChild.NodeType != XmlNodeType.Element)
				return false;
			if (yNamespace == null)
				return yChild.Name == yName || (yChild.LocalName == yName && yName.IndexOf(':') < 0);
			return yChild.LocalName == yName && (yNamespace.Length == 0 || yChild.NamespaceURI == yNamespace);
		}

		/// <summary>
		/// Der erste Unterknoten (Element) mit dem Namen yName, oder null.
		/// </summary>
		public static XmlNode GetSubNode(string yName, XmlNode yNode)
		{
			if (yNode == null)
				return null;
			foreach (XmlNode child in yNode.ChildNodes)
				if (IsMatch(child, yName, null))
					return child;
			return null;
		}

		/// <summary>
		/// Der erste Unterknoten mit lokalem Namen und Namensraum; ein leerer Namensraum passt zu jedem.
		/// </summary>
		public static XmlNode GetSubNode(string yLocalName, string yNamespace, XmlNode yNode)
		{
			return GetSubNodeWithNamespace(yLocalName, yNamespace, yNode);
		}

		public static XmlNode GetSubNodeWithNamespace(string yLocalName, string yNamespace, XmlNode yNode)
		{
			if (yNode == null)
				return null;
			foreach (XmlNode child in yNode.ChildNodes)
				if (IsMatch(child, yLocalName, yNamespace ?? string.Empty))
					return child;
			return null;
		}

		/// <summary>
		/// Legt einen neuen Unterknoten an (auch wenn es schon einen gleichnamigen gibt) und gibt ihn zurück.
		/// </summary>
		public static XmlNode CreateSubNode(string yName, XmlNode yNode, XmlDocument yDocument)
		{
			XmlDocument doc = GetDocument(yNode, yDocument);
			string ns = GetNamespaceForName(yName, yNode);
			XmlNode child = ns != null ? doc.CreateElement(yName, ns) : doc.CreateElement(yName);
			yNode.AppendChild(child);
			return child;
		}

		public static XmlNode CreateSubNodeWithNamespace(string yLocalName, string yNamespace, XmlNode yNode, XmlDocument yDocument)
		{
			XmlNode child = GetDocument(yNode, yDocument).CreateElement(yLocalName, yNamespace);
			yNode.AppendChild(child);
			return child;
		}

		/// <summary>
		/// Der Unterknoten yName; er wird angelegt, wenn es ihn nicht gibt.
		/// </summary>
		public static XmlNode EnsureSubNode(string yName, XmlNode yNode, XmlDocument yDocument)
		{
			return GetSubNode(yName, yNode) ?? CreateSubNode(yName, yNode, yDocument);
		}

		public static XmlNode EnsureSubNodeWithNamespace(string yLocalName, string yNamespace, XmlNode yNode, XmlDocument yDocument)
		{
			return GetSubNodeWithNamespace(yLocalName, yNamespace, yNode) ?? CreateSubNodeWithNamespace(yLocalName, yNamespace, yNode, yDocument);
		}

		/// <summary>
		/// Entfernt den ersten Unterknoten yName.
		/// </summary>
		public static void DeleteSubNode(string yName, XmlNode yNode)
		{
			XmlNode child = GetSubNode(yName, yNode);
			if (child != null)
				yNode.RemoveChild(child);
		}

		/// <summary>
		/// Entfernt alle Unterknoten yName.
		/// </summary>
		public static void DeleteSubNodes(string yName, XmlNode yNode)
		{
			XmlNode child;
			while ((child = GetSubNode(yName, yNode)) != null)
				yNode.RemoveChild(child);
		}

		public static void DeleteSubNodeWithNamespace(string yLocalName, string yNamespace, XmlNode yNode)
		{
			XmlNode child = GetSubNodeWithNamespace(yLocalName, yNamespace, yNode);
			if (child != null)
				yNode.RemoveChild(child);
		}

		/// <summary>
		/// Entfernt alle Unterknoten; die Attribute bleiben.
		/// </summary>
		public static void ClearChildNodes(XmlNode yNode)
		{
			while (yNode.FirstChild != null)
				yNode.RemoveChild(yNode.FirstChild);
		}

		#endregion

		#region Knoteninhalte

		private static string GetNodeText(XmlNode yNode)
		{
			return yNode?.InnerText;
		}

		public static string GetNodeContent(XmlNode yNode, string yDefault)
		{
			return GetNodeText(yNode) ?? yDefault;
		}

		/// <summary>
		/// Der Textinhalt des Knotens im Typ des Vorgabewerts; ein fehlender Knoten ergibt den Vorgabewert.
		/// </summary>
		public static T GetNodeContent<T>(XmlNode yNode, T yDefault)
		{
			return GetValue(GetNodeText(yNode), yDefault);
		}

		/// <summary>
		/// Setzt den Textinhalt des Knotens auf die Textform des Werts.
		/// </summary>
		public static void SetNodeContent(object yValue, XmlNode yNode, XmlDocument yDocument)
		{
			yNode.InnerText = ConvertToString(yValue);
		}

		/// <summary>
		/// Setzt ein Datum als Knoteninhalt; yWithTime false schreibt nur das Datum.
		/// </summary>
		public static void SetNodeContent(DateTime yValue, bool yWithTime, XmlNode yNode, XmlDocument yDocument)
		{
			yNode.InnerText = ConvertToString(yValue, yWithTime ? XMLFormatHint.xsDateTime : XMLFormatHint.DateOnly);
		}

		public static string GetSubNodeContent(string yName, XmlNode yNode, string yDefault)
		{
			return GetNodeText(GetSubNode(yName, yNode)) ?? yDefault;
		}

		public static T GetSubNodeContent<T>(string yName, XmlNode yNode, T yDefault)
		{
			return GetValue(GetNodeText(GetSubNode(yName, yNode)), yDefault);
		}

		/// <summary>
		/// Setzt den Inhalt des Unterknotens yName (wird bei Bedarf angelegt).
		/// </summary>
		public static void SetSubNodeContent(string yName, object yValue, XmlNode yNode, XmlDocument yDocument)
		{
			SetNodeContent(yValue, EnsureSubNode(yName, yNode, yDocument), yDocument);
		}

		public static string GetSubNodeContentWithNamespace(string yLocalName, string yNamespace, XmlNode yNode, string yDefault)
		{
			return GetNodeText(GetSubNodeWithNamespace(yLocalName, yNamespace, yNode)) ?? yDefault;
		}

		public static T GetSubNodeContentWithNamespace<T>(string yLocalName, string yNamespace, XmlNode yNode, T yDefault)
		{
			return GetValue(GetNodeText(GetSubNodeWithNamespace(yLocalName, yNamespace, yNode)), yDefault);
		}

		public static void SetSubNodeContentWithNamespace(string yLocalName, string yNamespace, object yValue, XmlNode yNode, XmlDocument yDocument)
		{
			SetNodeContent(yValue, EnsureSubNodeWithNamespace(yLocalName, yNamespace, yNode, yDocument), yDocument);
		}

		#endregion

		#region IXmlNodeSaveable

		/// <summary>
		/// Schreibt das Objekt in den Unterknoten yName (wird bei Bedarf angelegt).
		/// </summary>
		public static void WriteToSubNode(IXmlNodeSaveable yObject, string yName, XmlNode yNode, XmlDocument yDocument)
		{
			yObject.WriteToXmlNode(EnsureSubNode(yName, yNode, yDocument), yDocument);
		}

		/// <summary>
		/// Wie WriteToSubNode.
		/// </summary>
		public static void PELMETRAWriteToSubNode(IXmlNodeSaveable yObject, string yName, XmlNode yNode, XmlDocument yDocument)
		{
			WriteToSubNode(yObject, yName, yNode, yDocument);
		}

		/// <summary>
		/// Liest das Objekt aus dem Unterknoten yName; fehlt dieser, bleibt das Objekt unverändert.
		/// </summary>
		public static void FillFromSubNode(IXmlNodeSaveable yObject, string yName, XmlNode yNode)
		{
			XmlNode child = GetSubNode(yName, yNode);
			if (child != null)
				yObject.ReadFromXmlNode(child);
		}

		/// <summary>
		/// Liest das Objekt aus dem Wurzelelement des Dokuments.
		/// </summary>
		public static void FillFromDocumentNode(IXmlNodeSaveable yObject, XmlDocument yDocument)
		{
			yObject.ReadFromXmlNode(yDocument.DocumentElement);
		}

		/// <summary>
		/// Liest das Objekt aus einem XML-Dokument in Textform (Gegenstück zu WriteToStringAsXmlDocument).
		/// </summary>
		public static void FillFromStringAsXmlDocument(IXmlNodeSaveable yObject, string yXmlDocument)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.LoadXml(yXmlDocument);
			FillFromDocumentNode(yObject, doc);
		}

		private static XmlDocument WriteToXmlDocument(IXmlNodeSaveable yObject)
		{
			XmlDocument doc = new XmlDocument();
			XmlNode root = doc.CreateElement("Document");
			doc.AppendChild(root);
			yObject.WriteToXmlNode(root, doc);
			return doc;
		}

		/// <summary>
		/// Schreibt das Objekt in ein Dokument mit dem Wurzelelement "Document" und gibt dieses als Text zurück.
		/// </summary>
		public static string WriteToStringAsXmlDocument(IXmlNodeSaveable yObject)
		{
			return WriteToXmlDocument(yObject).OuterXml;
		}

		/// <summary>
		/// Wie oben, mit XML-Deklaration der Kodierung yEncoding; yIndent rückt die Elemente ein.
		/// </summary>
		public static string WriteToStringAsXmlDocument(IXmlNodeSaveable yObject, Encoding yEncoding, bool yIndent)
		{
			XmlDocument doc = WriteToXmlDocument(yObject);
			SetTextEncoding(doc, yEncoding ?? Encoding.UTF8);
			return GetString(doc, yIndent);
		}

		/// <summary>
		/// Das Dokument als Text, bei yIndent eingerückt.
		/// </summary>
		public static string GetString(XmlDocument yDocument, bool yIndent)
		{
			using (StringWriter sw = new StringWriter(CultureInfo.InvariantCulture))
			{
				using (XmlTextWriter xw = new XmlTextWriter(sw))
				{
					xw.Formatting = yIndent ? Formatting.Indented : Formatting.None;
					yDocument.WriteTo(xw);
				}
				return sw.ToString();
			}
		}

		/// <summary>
		/// Schreibt das Objekt als XML-Dokument in eine Datei. Ist die Datei gesperrt, wird bis zu
		/// yRetrySeconds Sekunden lang erneut versucht.
		/// </summary>
		public static void WriteToXmlFile(IXmlNodeSaveable yObject, string yFileName, Encoding yEncoding, int yRetrySeconds)
		{
			XmlDocument doc = WriteToXmlDocument(yObject);
			SetTextEncoding(doc, yEncoding);
			DateTime giveUp = DateTime.Now.AddSeconds(yRetrySeconds);
			while (true)
			{
				try
				{
					using (XmlTextWriter xw = new XmlTextWriter(yFileName, yEncoding))
					{
						xw.Formatting = Formatting.Indented;
						doc.WriteTo(xw);
					}
					return;
				}
				catch (IOException)
				{
					if (DateTime.Now >= giveUp)
						throw;
					Thread.Sleep(250);
				}
			}
		}

		/// <summary>
		/// Kopiert die Daten von ySource über deren XML-Sicherung in yTarget.
		/// </summary>
		public static void ImportDataByXML(IXmlNodeSaveable ySource, IXmlNodeSaveable yTarget)
		{
			yTarget.ReadFromXmlNode(WriteToXmlDocument(ySource).DocumentElement);
		}

		/// <summary>
		/// Erzeugt eine Instanz von yType (auch über einen nicht öffentlichen parameterlosen Konstruktor) und liest
		/// sie aus dem Knoten.
		/// </summary>
		public static object CreateInstanceFromXmlNode(XmlNode yNode, Type yType)
		{
			object instance = Activator.CreateInstance(yType, true);
			((IXmlNodeSaveable)instance).ReadFromXmlNode(yNode);
			return instance;
		}

		/// <summary>
		/// Schreibt jedes IXmlNodeSaveable-Element der Sammlung in einen Unterknoten "Item" mit seinem Typ im
		/// Attribut "Type"; andere Elemente werden übergangen.
		/// </summary>
		public static void WriteCollectionOfXmlNodeSaveableToXmlNode(IEnumerable yCollection, XmlNode yNode, XmlDocument yDocument)
		{
			foreach (object item in yCollection)
			{
				IXmlNodeSaveable saveable = item as IXmlNodeSaveable;
				if (saveable == null)
					continue;
				XmlNode child = CreateSubNode("Item", yNode, yDocument);
				SetAttributeValue("Type", item.GetType().AssemblyQualifiedName, child, yDocument);
				saveable.WriteToXmlNode(child, yDocument);
			}
		}

		/// <summary>
		/// Gegenstück zu WriteCollectionOfXmlNodeSaveableToXmlNode: die Objekte aller "Item"-Unterknoten, deren Typ
		/// sich laden lässt.
		/// </summary>
		public static object[] ReadArrayOfXmlNodeSaveableFromXmlNode(XmlNode yNode)
		{
			List<object> result = new List<object>();
			foreach (XmlNode child in yNode.ChildNodes)
			{
				if (!IsMatch(child, "Item", null))
					continue;
				Type type = Type.GetType(GetAttributeValue("Type", "", child), false);
				if (type != null && typeof(IXmlNodeSaveable).IsAssignableFrom(type))
					result.Add(CreateInstanceFromXmlNode(child, type));
			}
			return result.ToArray();
		}

		#endregion

		#region Dokument

		/// <summary>
		/// Entfernt die XML-Deklaration des Dokuments.
		/// </summary>
		public static void RemoveDeclaration(XmlDocument yDocument)
		{
			if (yDocument.FirstChild is XmlDeclaration)
				yDocument.RemoveChild(yDocument.FirstChild);
		}

		/// <summary>
		/// Setzt die Kodierung in der XML-Deklaration; fehlt diese, wird sie angelegt.
		/// </summary>
		public static void SetTextEncoding(XmlDocument yDocument, Encoding yEncoding)
		{
			XmlDeclaration declaration = yDocument.FirstChild as XmlDeclaration;
			if (declaration == null)
			{
				declaration = yDocument.CreateXmlDeclaration("1.0", yEncoding.WebName, null);
				yDocument.InsertBefore(declaration, yDocument.FirstChild);
			}
			else
				declaration.Encoding = yEncoding.WebName;
		}

		#endregion
	}
}
