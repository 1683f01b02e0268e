/*
 * Locates the configuration files, and reads and writes single values in the XML layout they
 * share. File paths are built from the location of the calling assembly, or from a set physical
 * path in web application mode, and a global file at the drive root is preferred over one in the
 * program directory. Values live under InfoDocument, in a Konfiguration element chosen by name,
 * then in one element per path section, and are stored in an InfoWert attribute. The typed
 * accessors convert to and from that string, fall back to a default when a node or attribute is
 * missing or cannot be parsed, and leave saving the document to the caller.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Management;
using System.Net.Sockets;
using System.Reflection;

namespace CALNETEC.Common
{
	[Serializable]
	public class KonfigurationFiles
	{
		#region Programmverzeichnisoperationen
		/// <summary>
		/// When WebAppMode is set, WebAppPhysicalPath is used in place of the assembly location, so
		/// a directory and a root must be derivable from it.
		/// </summary>
		public static bool WebAppMode = false;
		public static string WebAppPhysicalPath = "";
		public static String CallingAssemblyLocation
		{
			get
			{
				String retVal = WebAppPhysicalPath;
				if (!WebAppMode)
				{
					// GetCallingAssembly gives the assembly of the code that called this getter.
					retVal = System.Reflection.Assembly.GetCallingAssembly().Location;
				}
				return retVal;
			}
		}

		public static string GlobalConfigFileName = "Global.config";

		/// <summary>
		/// Versucht, die globale Konfigurationsdatei zu ermitteln
		/// </summary>
		public static string GlobalConfigFile
		{
			get
			{
				// Search order is the file under the drive root, then the one next to the
				// assembly. When neither exists, the root path is still returned, so callers may
				// get a path to a file that does not exist yet.
				string retVal = AbsoluteGlobalConfigFile;
				if (!File.Exists(retVal))
				{
					retVal = Path.GetDirectoryName(CallingAssemblyLocation) + "\\" + GlobalConfigFileName;
					if (!File.Exists(retVal))
					{
						retVal = AbsoluteGlobalConfigFile;
					}
				}
				return retVal;
			}
		}

		public static string AbsoluteGlobalConfigFile
		{
			get
			{
				// For example, an assembly on "C:\app\x.dll" gives
				// "C:\CALNETEC.NET\Global.config".
				return Path.GetPathRoot(CallingAssemblyLocation) + @"CALNETEC.NET\" + GlobalConfigFileName;
			}
		}

		private static string globalKonfigurationName = "";
		public static string GlobalKonfigurationName
		{
			get
			{
				// An empty name, including one set explicitly, falls back to "Default" on the next
				// read.
				if (globalKonfigurationName.Equals(""))
				{
					globalKonfigurationName = DefaultGlobalKonfigurationName;
				}
				return globalKonfigurationName;
			}
			set
			{
				globalKonfigurationName = value;
			}
		}

		public static string DefaultGlobalKonfigurationName
		{
			get
			{
				return "Default";
			}
		}

		/// <summary>
		/// The default branch covers every type without its own case and gives "&lt;assembly
		/// directory&gt;\&lt;yName&gt;.e2kconfig"; AnyConfigFile returns an empty string.
		/// </summary>
		public static string GetSpecialConfigFile(SpecialConfigFile yDateiTyp, string yName)
		{
			string retVal = "";
			switch (yDateiTyp)
			{
				case SpecialConfigFile.AbsoluteGlobalConfigFile:
					retVal = AbsoluteGlobalConfigFile;
					break;
				default:
					retVal = Path.GetDirectoryName(CallingAssemblyLocation) + "\\" + yName + ".e2kconfig";
					break;
				case SpecialConfigFile.GlobalConfigFile:
					retVal = GlobalConfigFile;
					break;
				case SpecialConfigFile.ProgramDirectoryBasedGlobalConfigFile:
					retVal = Path.GetDirectoryName(CallingAssemblyLocation) + "\\" + GlobalConfigFileName;
					break;
				case SpecialConfigFile.GlobalOrProgramDirectoryBasedConfigFile:
					// Unlike GlobalConfigFile, this checks only the root file and otherwise
					// returns the program-directory path without checking that it exists.
					// GetServerConfigFile uses this case, while GetClientConfigFile uses
					// GlobalConfigFile.
					if (File.Exists(AbsoluteGlobalConfigFile))
					{
						retVal = AbsoluteGlobalConfigFile;
					}
					else
					{
						retVal = GetSpecialConfigFile(SpecialConfigFile.ProgramDirectoryBasedGlobalConfigFile);
					}
					break;
				case SpecialConfigFile.AnyConfigFile:
					retVal = "";
					break;
			}
			return retVal;
		}

		public static string GetServerConfigFile()
		{
			return GetSpecialConfigFile(SpecialConfigFile.GlobalOrProgramDirectoryBasedConfigFile);
		}
		public static string GetClientConfigFile()
		{
			return GetSpecialConfigFile(SpecialConfigFile.GlobalConfigFile);
		}

		/// <summary>
		/// Passes the calling assembly's file name with its extension, so for "x.dll" the default
		/// case yields "x.dll.e2kconfig" beside it.
		/// </summary>
		public static string GetSpecialConfigFile(SpecialConfigFile yDateiTyp)
		{
			string retVal = "";
			retVal = CallingAssemblyLocation;
			retVal = Path.GetFileName(retVal);
			return GetSpecialConfigFile(yDateiTyp, retVal);
		}

		public static string EntryAssemblyConfigFile
		{
			get
			{
				return Assembly.GetEntryAssembly().Location + ".e2kconfig";
			}
		}
		#endregion

		#region XmlInfo

		/// <summary>
		/// Walks the chain InfoDocument, Konfiguration[KonfigurationsName], then one child per path
		/// section, and returns the last node; with yCreate it builds any missing nodes. Without
		/// yCreate it returns null at the first missing level. For sections Client and Server, the
		/// result is Konfiguration/Client/Server.
		/// </summary>
		private static XmlNode GetInfoNode(string yXmlInfoNameAbsolutePath, string yKonfigurationName, XmlDocument yDocument, bool yCreate)
		{
			XmlPath p = new XmlPath(yXmlInfoNameAbsolutePath, XmlPathType.AbsolutePath);
			ArrayList ps = p.GetSectionList();
			
			string konfigurationNode = "Konfiguration";
			XmlNode konfiguration = null;
			XmlNode informationDocument = yDocument.SelectSingleNode("InfoDocument");
			if (informationDocument == null & yCreate)
			{
				informationDocument = yDocument.CreateElement("InfoDocument");
				yDocument.AppendChild(informationDocument);
			}
			if (informationDocument == null)
			{
				return null;
				
			}
			XmlNodeList informations = informationDocument.SelectNodes(konfigurationNode);
			foreach(XmlNode konfigurationsItem in informations)
			{
				XmlAttribute kninhalt = konfigurationsItem.Attributes["KonfigurationsName"];
				// Names are compared case-insensitively and the loop does not stop at a match, so
				// if several sections match, the last one is used.
				if (kninhalt != null && kninhalt.Value.ToUpperInvariant().Equals(yKonfigurationName.ToUpperInvariant()))
				{
					konfiguration = konfigurationsItem;
				}
			}
			if (konfiguration == null & yCreate)
			{
				konfiguration = yDocument.CreateElement(konfigurationNode);
				konfiguration.Attributes.Append(yDocument.CreateAttribute("KonfigurationsName"));
				konfiguration.Attributes["KonfigurationsName"].Value = yKonfigurationName;
				informationDocument.AppendChild(konfiguration);
			}
			if (konfiguration != null)
			{
				foreach(string sn in ps)
				{
					// Each section is used as an XPath step relative to the current node, so it
					// must be a plain element name.
					XmlNode ychild = konfiguration.SelectSingleNode(sn);
					if (ychild == null & yCreate)
					{
						ychild = yDocument.CreateElement(sn);
						konfiguration.AppendChild(ychild);
					}
					if (ychild != null)
					{
						konfiguration = ychild;
					}
					else
					{
						return null;
					}
				}
				// Der XmlNode ist jetzt der information node
				return konfiguration;
			}
			else 
			{
				return null;
			}
			
		}

		public static void InsertXmlInfo(XmlPath yPath, string yKonfigurationsName, bool yContent, XmlDocument yDocument)
		{
			string cont = yContent.ToString();
			InsertXmlInfo(yPath.FullPath, yKonfigurationsName, cont, yDocument);
		}

		public static void InsertXmlInfo(XmlPath yPath, string yKonfigurationsName, double yContent, XmlDocument yDocument)
		{
			// Numbers are formatted with the current culture and parsed back the same way, so 1.5
			// is stored as "1,5" under German culture. A file written under one culture may then
			// not parse under another, and GetXmlInfo returns the default.
			string cont = yContent.ToString();
			InsertXmlInfo(yPath.FullPath, yKonfigurationsName, cont, yDocument);
		}

		
		public static void InsertXmlInfo(XmlPath yPath, string yKonfigurationsName, int yContent, XmlDocument yDocument)
		{
			string cont = yContent.ToString();
			InsertXmlInfo(yPath.FullPath, yKonfigurationsName, cont, yDocument);
		}

		public static void InsertXmlInfo(XmlPath yPath, string yKonfigurationsName, string yInfoContent, XmlDocument yDocument)
		{
			InsertXmlInfo(yPath.FullPath, yKonfigurationsName, yInfoContent, yDocument);
		}

		public static void InsertXmlInfo(string yXmlInfoNameAbsolutePath, string yKonfigurationName, double yInfoContent, XmlDocument yDocument)
		{
			string cont = yInfoContent.ToString();
			InsertXmlInfo(yXmlInfoNameAbsolutePath, yKonfigurationName, cont, yDocument);
		}

		public static void InsertXmlInfo(string yXmlInfoNameAbsolutePath, string yKonfigurationName, int yInfoContent, XmlDocument yDocument)
		{
			string cont = yInfoContent.ToString();
			InsertXmlInfo(yXmlInfoNameAbsolutePath, yKonfigurationName, cont, yDocument);
		}

		public static void InsertXmlInfo(string yXmlInfoNameAbsolutePath, string yKonfigurationName, string yInfoContent, XmlDocument yDocument)
		{
			XmlNode information = GetInfoNode(yXmlInfoNameAbsolutePath, yKonfigurationName, yDocument, true);
			// Appending an attribute whose name is already present replaces the old one, so
			// repeated inserts overwrite InfoWert instead of adding a duplicate.
			information.Attributes.Append(yDocument.CreateAttribute("InfoWert"));
			information.Attributes["InfoWert"].Value = yInfoContent;
			// das Speichern ist nun Aufgabe der aufrufenden Funktion: yDocument.Save(ki)
		}

		public static bool GetXmlInfo(XmlPath yPath, string yKonfigurationsName, bool yDefaultInfoContent, XmlDocument yDocument)
		{
			return GetXmlInfo(yPath.FullPath, yKonfigurationsName, yDefaultInfoContent, yDocument);
		}

		public static double GetXmlInfo(XmlPath yPath, string yKonfigurationsName, double yDefaultInfoContent, XmlDocument yDocument)
		{
			return GetXmlInfo(yPath.FullPath, yKonfigurationsName, yDefaultInfoContent, yDocument);
		}

		public static int GetXmlInfo(XmlPath yPath, string yKonfigurationsName, int yDefaultInfoContent, XmlDocument yDocument)
		{
			return GetXmlInfo(yPath.FullPath, yKonfigurationsName, yDefaultInfoContent, yDocument);
		}

		public static string GetXmlInfo(XmlPath yPath, string yKonfigurationsName, string yDefaultInfoContent, XmlDocument yDocument)
		{
			return GetXmlInfo(yPath.FullPath, yKonfigurationsName, yDefaultInfoContent, yDocument);
		}

        public static bool GetXmlInfo(string yXmlInfoNameAbsolutePath, string yKonfigurationName, bool yDefaultInfoContent, XmlDocument yDocument)
		{
			// The default is passed to the string lookup as text; a missing value, or one that
			// bool.Parse rejects, leaves the default.
			string s = GetXmlInfo(yXmlInfoNameAbsolutePath, yKonfigurationName, yDefaultInfoContent.ToString(), yDocument);
			bool retVal = yDefaultInfoContent;
			try
			{
				retVal = bool.Parse(s);
			}
			catch
			{}
			return retVal;
		}

		public static double GetXmlInfo(string yXmlInfoNameAbsolutePath, string yKonfigurationName, double yDefaultInfoContent, XmlDocument yDocument)
		{
			string s = GetXmlInfo(yXmlInfoNameAbsolutePath, yKonfigurationName, yDefaultInfoContent.ToString(), yDocument);
			double retVal = yDefaultInfoContent;
			try
			{
				retVal = double.Parse(s);
			}
			catch
			{}
			return retVal;
		}

		public static int GetXmlInfo(string yXmlInfoNameAbsolutePath, string yKonfigurationName, int yDefaultInfoContent, XmlDocument yDocument)
		{
			int retVal = yDefaultInfoContent;
			string s = GetXmlInfo(yXmlInfoNameAbsolutePath, yKonfigurationName, yDefaultInfoContent.ToString(), yDocument);
			try
			{
				retVal = int.Parse(s);
			}
			catch
			{}
			return retVal;
		}

		public static string GetXmlInfo(string yXmlInfoNameAbsolutePath, string yKonfigurationName, string yDefaultInfoContent, XmlDocument yDocument)
		{
			// Looks up without creating nodes, so reading never changes the document.
			XmlNode information = GetInfoNode(yXmlInfoNameAbsolutePath, yKonfigurationName, yDocument, false);
			if (information != null)
			{
				XmlAttribute attr = information.Attributes["InfoWert"];
				if (attr != null)
				{
					return attr.Value;
				}
			}
			return yDefaultInfoContent;
		}

		/// <summary>
		/// Returns true only when the file loads as XML and has an InfoDocument root; any load
		/// error is written to DebugLogE and gives false.
		/// </summary>
		public static bool IsXmlInfoFile(string yDateiname)
		{
			bool retVal = false;
			try
			{ 
				XmlDocument doc = new XmlDocument();
				doc.Load(yDateiname);
				if (doc.SelectSingleNode("InfoDocument") != null)
				{ 
					retVal = true;
				}
			}
			catch(Exception ex)
			{
				DebugLogE.WriteLine(ex.Message);
			}
			return retVal;
		}

		#endregion
	}
}
