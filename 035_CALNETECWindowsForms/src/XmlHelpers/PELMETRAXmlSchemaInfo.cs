/*
 * Describes a document by schema name, optional version and a prefer-attributes flag, all stored
 * as attributes of the root element. The static Has* helpers load a file, a string or a document,
 * read these attributes from the root and compare them. The instance methods exchange the same
 * attributes, writing Version and PreferAttributes only when they differ from the defaults.
 */
using System;
using System.Xml;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.XmlHelpers
{
	[Serializable]
	public class PELMETRAXmlSchemaInfo : IXmlNodeSaveableAndDefaultable
	{
		/// <summary>
		/// Load throws on a missing file or malformed XML; no exception is caught here.
		/// </summary>
		public static bool HasFileDocSchemaInfo(string yFileName, string yName, string yVersion = "")
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.Load(yFileName);
			return PELMETRAXmlSchemaInfo.HasDocSchemaInfo(xmlDocument, yName, yVersion);
		}

		public static bool HasXmlDocSchemaInfo(string yXMLText, string yName, string yVersion = "")
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(yXMLText);
			return PELMETRAXmlSchemaInfo.HasDocSchemaInfo(xmlDocument, yName, yVersion);
		}

		/// <summary>
		/// A descriptor with default values never matches. An empty yVersion accepts any version.
		/// For a root with PELMETRASchema="X" and Version="2", ("X") and ("X","2") return true, and
		/// ("X","1") returns false.
		/// </summary>
		public static bool HasDocSchemaInfo(XmlDocument doc, string yName, string yVersion = "")
		{
			XmlNode documentElement = doc.DocumentElement;
			if (documentElement != null)
			{
				PELMETRAXmlSchemaInfo yValue = new PELMETRAXmlSchemaInfo();
				yValue.ReadFromXmlNode(documentElement);
				if (!yValue.IsDefault && yValue.Name == yName && (yVersion == "" || yValue.Version == yVersion))
				{
					return true;
				}
			}
			return false;
		}

		public PELMETRAXmlSchemaInfo(string yName, string yVersion = "", bool yPreferAttributes = true)
		{
			this._name = yName;
			this._version = yVersion;
			this._preferAttributes = yPreferAttributes;
		}

		public PELMETRAXmlSchemaInfo()
		{
		}

		/// <summary>
		/// Missing attributes fall back to the defaults: an empty name, an empty version and true.
		/// </summary>
		public virtual void ReadFromXmlNode(XmlNode yNode)
		{
			PELMETRAXmlSchemaInfo defaults = new PELMETRAXmlSchemaInfo();
			this._name = XmlHelper.GetAttributeValue("PELMETRASchema", defaults._name, yNode);
			this._version = XmlHelper.GetAttributeValue("Version", defaults._version, yNode);
			this._preferAttributes = XmlHelper.GetAttributeValue("PreferAttributes", defaults._preferAttributes, yNode);
		}

		/// <summary>
		/// The name is always written, even when empty. PreferAttributes is written only when
		/// false, and reading restores true when it is absent.
		/// </summary>
		public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			PELMETRAXmlSchemaInfo defaults = new PELMETRAXmlSchemaInfo();
			XmlHelper.SetAttributeValue("PELMETRASchema", this._name, yNode, yDocument);
			if (this._version != "")
			{
				XmlHelper.SetAttributeValue("Version", this._version, yNode, yDocument);
			}
			if (this._preferAttributes != defaults._preferAttributes)
			{
				XmlHelper.SetAttributeValue("PreferAttributes", this._preferAttributes, yNode, yDocument);
			}
		}

		/// <summary>
		/// True only when all three values are at their defaults.
		/// </summary>
		public virtual bool IsDefault
		{
			get
			{
				return this._name == "" && this._version == "" && this._preferAttributes;
			}
		}

		public string Name
		{
			get
			{
				return this._name;
			}
			set
			{
				this._name = value;
			}
		}

		public string Version
		{
			get
			{
				return this._version;
			}
			set
			{
				this._version = value;
			}
		}

		public bool PreferAttributes
		{
			get
			{
				return this._preferAttributes;
			}
			set
			{
				this._preferAttributes = value;
			}
		}

		private string _name = "";

		private string _version = "";

		private bool _preferAttributes = true;
	}
}
