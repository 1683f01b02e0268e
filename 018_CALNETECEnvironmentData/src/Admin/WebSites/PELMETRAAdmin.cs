#region Using Directives

using CALNETEC.Common;
using System;
using System.Collections.Generic;
using System.Xml;

#endregion // Using Directives

namespace CALNETEC.Environment.Data.Admin.WebSites
{
	#region Enums

	#endregion // Enums

	#region Structures and Base Classes

	#region PELMETRAWebResource

	/// <summary>
	/// All the resources (files) in a web site are stored under a common root directory.
	/// The RelativePath is always related to that root directory of the web site a resource belongs to.
	/// </summary>
	[Serializable()]
	public class PELMETRAWebResource : IXmlNodeSaveable
	{
		#region Fields and Properties

		/// <summary>
		/// Guid.Empty until assigned or read from XML.
		/// </summary>
		private Guid _webSiteID = Guid.Empty;
        /// <summary>
        /// Web Site ID
        /// </summary>
        public Guid WebSiteID
        {
            get { return _webSiteID; }
            set { _webSiteID = value; }
        }

		private string _relativePath = "";
        /// <summary>
        /// Relative path under web site root
        /// </summary>
        public string RelativePath
        {
            get { return _relativePath; }
            set { _relativePath = value; }
        }
        /// <summary>
        /// Relative in rootfolder of webspace Path with '\' separators for Files
        /// </summary>
        public string RelativeFilePath { get { return _relativePath.Replace('/', '\\'); } }
		/// <summary>
        /// Relative in rootfolder of webspace Path with '/'  separators for web access
		/// </summary>
        public string RelativeWebPath { get { return _relativePath.Replace('\\', '/'); } }
		#endregion // Fields and Properties


		#region IXmlNodeSaveable Members

		/// <summary>
		/// Fill the structure using this method from the XmlNode
		/// </summary>
		public void ReadFromXmlNode(System.Xml.XmlNode yNode)
		{
			// Only attributes present on the node are applied. If WebSiteID is absent, the current
			// value is kept, and unknown attributes are ignored.
			foreach (System.Xml.XmlAttribute xa in yNode.Attributes)
			{
				switch (xa.LocalName)
				{
					case "WebSiteID":
                        // Guid.Empty is passed as the fallback for an unreadable WebSiteID value.
                        _webSiteID = XmlHelper.GetAttributeValue<Guid>(Guid.Empty, xa);						
						break;
					default:
						break;
				}
			}

			// If several RelativePath children exist, the last one wins. Other child elements are
			// ignored.
			foreach (System.Xml.XmlNode xn in yNode.ChildNodes)
			{
				switch (xn.LocalName)
				{
					case "RelativePath":
						_relativePath = XmlHelper.GetNodeContent(xn, "");
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Write the class- or structure-member datas to an XmlNode
		/// </summary>
		public void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
		{
			// WebSiteID is written as an attribute and RelativePath as a child element, the same
			// split ReadFromXmlNode expects. Renaming either side breaks round-tripping.
			XmlHelper.SetAttributeValueEN("WebSiteID", _webSiteID, yNode, yDocument);

			System.Xml.XmlNode NodeRelativePath = XmlHelper.CreateSubNode("RelativePath", yNode, yDocument);
			XmlHelper.SetNodeContent(_relativePath, NodeRelativePath, yDocument);
		}



		#endregion
	}

	#endregion // PELMETRAWebResource

	#region PELMETRAWebSite

	/// <summary>
	/// eXdialog2 Web Site class. Core Module WebApps provides a
    /// Hosting Environment for ASP.NET based Web Sites, or Web Services
    /// with an additional HTTP listener in addition ressource management capabilities.
	/// </summary>
	[Serializable()]
	public class PELMETRAWebSite : IIDTaintedObject, IXmlNodeSaveable
	{
		#region Fields and Properties
        private bool _aktiv = false;
        /// <summary>
        /// Set to false will differ the web aktivation
        /// </summary>
        public bool Aktiv
        {
            get { return _aktiv; }
            set { _aktiv = value; }
        }

		/// <summary>
		/// A new site gets a fresh ID. ReadFromXmlNode replaces it only when an ID attribute is
		/// present.
		/// </summary>
		private Guid _id = Guid.NewGuid();
        /// <summary>
        /// Web Sites Id
        /// </summary>
        public Guid ID { get { return _id; } }

		/// <summary>
		/// The port arrays start empty rather than null, so a new site writes no port elements.
		/// </summary>
		private int[] _portNumbersHttp = new int[0];
		/// <summary>
		/// The Port Numbers of the HTTP listeners for this PELMETRA Web Site
		/// </summary>
		public int[] PortNumbersHttp
		{
            get { return _portNumbersHttp; }
            set { _portNumbersHttp = value; }
		}

		private int[] _portNumbersHttps = new int[0];
		/// <summary>
		/// The Port Numbers of the HTTPs listeners for this PELMETRA Web Site
		/// </summary>
		public int[] PortNumbersHttps
		{
            get { return _portNumbersHttps; }
            set { _portNumbersHttps = value; }
		}

        private string _name = "";
        /// <summary>
        /// A name for this entry or configuration.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

		private string _beschreibung = "";
		/// <summary>
		/// A description for this entry or configuration.
		/// </summary>
		public string Beschreibung
		{
            get { return _beschreibung; }
            set { _beschreibung = value; }
		}

		private string _coreName = "";
        /// <summary>
        /// The Core Name the web site belongs to
        /// </summary>
        public string CoreName
        {
            get { return _coreName; }
            set { _coreName = value; }
        }

        private Guid _mandantID = Guid.Empty;
        /// <summary>
        /// The Mandant which the web site belongs to
        /// </summary>
        public Guid MandantID
        {
            get { return _mandantID; }
            set { _mandantID = value; }
        }

		#endregion // Fields and Properties

		#region IXmlNodeSaveable Members

		/// <summary>
		/// Fill the structure using this method from the XmlNode
		/// </summary>
		public void ReadFromXmlNode(System.Xml.XmlNode yNode)
		{
			foreach (System.Xml.XmlAttribute xa in yNode.Attributes)
			{
				switch (xa.LocalName)
				{
					case "ID":
                        _id = XmlHelper.GetAttributeValue<Guid>(Guid.Empty, xa);
						break;
                    case "CoreName":
                        _coreName = XmlHelper.GetAttributeValue<string>("", xa);
                        break;                      
                    case "MandantID":
                        _mandantID = XmlHelper.GetAttributeValue<Guid>(Guid.Empty, xa);
                        break;
                    case "Name":
                        _name = XmlHelper.GetAttributeValue<string>("", xa);
                        break;
                    case "Aktiv":
                        _aktiv = XmlHelper.GetAttributeValue<bool>(false, xa);
                        break;
					default:
						break;
				}
			}

            // Ports are gathered into fresh lists and assigned at the end. Reading therefore
            // replaces the previous port arrays rather than appending, and a node without port
            // elements yields empty arrays.
            System.Collections.Generic.List<int> plHTTP = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<int> plHTTPS = new System.Collections.Generic.List<int>();
			foreach (System.Xml.XmlNode xn in yNode.ChildNodes)
			{
				switch (xn.LocalName)
				{
					case "PortHTTP":
                        int setPortHTTP = XmlHelper.GetNodeContent<int>(xn, 0);
						// Zero, negative or unreadable values (fallback 0) are dropped. Example:
						// PortHTTP 8080, 0, -1 gives [8080]. Duplicates are kept.
						if (setPortHTTP <= 0)
							break;
                        plHTTP.Add(setPortHTTP);
						break;
                    case "PortHTTPS":
                        int setPortHTTPS = XmlHelper.GetNodeContent<int>(xn, 0);
						if (setPortHTTPS <= 0)
							break;
                        plHTTPS.Add(setPortHTTPS);
						break;

					// Beschreibung is stored as a child element, unlike Name, which is an
					// attribute.
					case "Beschreibung":
						_beschreibung = XmlHelper.GetNodeContent(xn, "");
                        break;
					default:
						break;
				}
			}

            _portNumbersHttp = plHTTP.ToArray();
            _portNumbersHttps = plHTTPS.ToArray();
		}

		/// <summary>
		/// Write the class- or structure-member datas to an XmlNode
		/// </summary>
		public void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
		{
            // Attribute names here must match the cases in ReadFromXmlNode, or values are silently
            // lost on reload.
            XmlHelper.SetAttributeValueEN("ID", _id, yNode, yDocument);
            XmlHelper.SetAttributeValueEN("CoreName", _coreName, yNode, yDocument);
            XmlHelper.SetAttributeValueEN("MandantID", _mandantID, yNode, yDocument);
            XmlHelper.SetAttributeValueEN("Name", _name, yNode, yDocument);
            XmlHelper.SetAttributeValueEN("Aktiv", _aktiv, yNode, yDocument);
			// One PortHTTP element per port, in array order, so reading back restores the same
			// order.
			foreach (int port in _portNumbersHttp)
			{
                System.Xml.XmlNode NodePortHTTP = XmlHelper.CreateSubNode("PortHTTP", yNode, yDocument);
                XmlHelper.SetNodeContent(port, NodePortHTTP, yDocument);
			}
            foreach (int port in _portNumbersHttps)
            {
                System.Xml.XmlNode NodePortHTTPS = XmlHelper.CreateSubNode("PortHTTPS", yNode, yDocument);
                XmlHelper.SetNodeContent(port, NodePortHTTPS, yDocument);
            }
			{
				System.Xml.XmlNode NodeNode = XmlHelper.CreateSubNode("Beschreibung", yNode, yDocument);
				XmlHelper.SetNodeContent(_beschreibung, NodeNode, yDocument);
			}
		}



		#endregion
	}

	#endregion // PELMETRAWebSite

	#endregion // Structures and Base Classes
}
