/*
 * Edits one XML configuration document held in memory: Load reads a file into it, the getters and
 * Ensure/Set methods find or create elements under the configuration root, and Save writes it back
 * as indented UTF-8. The property getters are not read-only, since each creates its element when
 * absent, so merely reading XNAppSettings or XNRunTime can change the document. New elements are
 * placed by rule: configSections first, appSettings right after it, and other sections after the
 * last listed sibling that exists. Every method works on the one _document field, so Load must
 * come before editing an existing file.
 */
using System;
using System.Text;
using System.Xml;

using CALNETEC.Common;
using CALNETEC.Environment.Data.Configuration.Dynamic;

namespace CALNETEC.Environment.Data.Configuration.Static
{
	[Serializable]
	public class CoreConfigEditManager : MarshalByRefObject
	{
		private CoreDynamicConfiguration _coreConfig;
		/// <summary>
		/// Starts empty; Load replaces its content, so edits made before Load are lost.
		/// </summary>
		private XmlDocument _document = new XmlDocument();



		public CoreConfigEditManager(CoreDynamicConfiguration yCoreConfig)
		{
			_coreConfig = yCoreConfig;
		}


		public CoreDynamicConfiguration CoreConfig {get{return _coreConfig;}}



		public XmlNode XNConfiguration
		{
			get
			{
				// Looked up afresh on every access, and the other getters call this repeatedly, so
				// it always refers to the current root even after Load.
				XmlNode res = XmlHelper.GetSubNode("configuration", _document); // maybe there's an element: configuration
				if(res == null) // couldn't get element: configuration?
				{
					// create a new sub-node: configuration
					res = XmlHelper.CreateSubNode("configuration", _document, _document);
				}
				return res; // return the element: configuration
			}
		}

		public XmlNode XNConfigSections
		{
			get
			{
				XmlNode res = XmlHelper.GetSubNode("configSections", XNConfiguration); // maybe there's an element: configSections
				if(res == null)
				{
					// Inserted before any existing child so that configSections stays the first
					// element of configuration.
					res = this._document.CreateElement("configSections");
					if(XNConfiguration.FirstChild != null)
					{
						XNConfiguration.InsertBefore(res, XNConfiguration.FirstChild); // added as first sub-node ==> very save doesn't harm
					}
					else
					{
						XNConfiguration.AppendChild(res);
					}
				}
				return res;
			}
		}

		public XmlNode XNAppSettings
		{
			get
			{
				XmlNode res = XmlHelper.GetSubNode("appSettings", XNConfiguration); // maybe there's an element: appSettings
				if(res == null)
				{
					// Placement order: directly after configSections when present, otherwise as
					// first child, otherwise as the only child.
					res = this._document.CreateElement("appSettings");
					// nach configSections, falls vorhanden
					XmlNode nConfigSections = XmlHelper.GetSubNode("configSections", XNConfiguration);
					if(nConfigSections != null)
					{
						XNConfiguration.InsertAfter(res, nConfigSections);
					}
					else if(XNConfiguration.FirstChild != null)
					{
						XNConfiguration.InsertBefore(res, XNConfiguration.FirstChild); // added as first sub-node ==> very save doesn't harm
					}
					else
					{
						XNConfiguration.AppendChild(res);
					}
				}
				return res;
			}
		}

		public XmlNode XNRunTime
		{
			get
			{
				// Runtime goes after the last of these names that exists, taken in list order;
				// e.g. with configSections and connectionStrings present it lands right after
				// connectionStrings.
				string[] afterwardsNodes = new string[4] {"configSections", "appSettings", "connectionStrings", "mscorlib"};
				return EnsureConfigSectionNodeAfterwards(afterwardsNodes, "runtime");
			}
		}


                                            


		public XmlNode EnsureConfigSectionNodeAfterwards(string[] yAfterwardsNodes, string yConfigSectionNodeName)
		{
			return EnsureXmlNodeAfterwards(XNConfiguration, yAfterwardsNodes, yConfigSectionNodeName);
		}
		/// <summary>
		/// An existing child of that name is returned unchanged; only a missing one is created and
		/// positioned, so repeated calls never add a duplicate.
		/// </summary>
		public XmlNode EnsureXmlNodeAfterwards(XmlNode yParentNode, string[] yAfterwardsNodes, string yConfigSectionNodeName)
		{
			XmlNode res = XmlHelper.GetSubNode(yConfigSectionNodeName, yParentNode);
			if(res == null) 
			{
				res = this._document.CreateElement(yConfigSectionNodeName);
				System.Collections.Generic.List<XmlNode> nodeAfters = new System.Collections.Generic.List<XmlNode>();
				for(int i=0; i<yAfterwardsNodes.Length; i++)
				{
					XmlNode nodeAfter = XmlHelper.GetSubNode(yAfterwardsNodes[i], yParentNode);
					if(nodeAfter != null)
					{
						nodeAfters.Add(nodeAfter);
					}
				}
				// No listed sibling exists: insert as first child, or as the sole child of an
				// empty parent.
				if(nodeAfters.Count <= 0)
				{
					if(yParentNode.FirstChild != null)
					{
						yParentNode.InsertBefore(res, yParentNode.FirstChild); // added as first sub-node ==> very save doesn't harm
					}
					else
					{
						yParentNode.AppendChild(res);
					}
				}
				else
				{
					// nodeAfters follows yAfterwardsNodes order, not document order, so the last
					// name found in the array decides the position even if another listed node
					// sits later in the document.
					yParentNode.InsertAfter(res, nodeAfters[nodeAfters.Count - 1]);
				}
			}

			return res;
		}






		
		// configSections enthaelt die Deklarationen der App-Settings:
		// <section name="CALNETEC.Environment.WindowsServerHost.Properties.Settings" type="System.Configuration.ClientSettingsSection" allowDefinition="MachineToApplication" allowLocation="true" restartOnExternalChanges="true/false" />
		public void EnsureConfigSettingsHandler(string yConfigSectionName, string yHandlerTypeName, string yAllowDefinition = "", string yAllowLocation = "", string yRestartOnExternalChanges = "")
		{
			// The search covers nested sectionGroups, but a missing definition is created directly
			// under configSections.
			XmlNode nConfigSectionDefinition = GetConfigSectionDefinitionNode(XNConfigSections, yConfigSectionName);
			if(nConfigSectionDefinition == null)
			{
				nConfigSectionDefinition = XmlHelper.CreateSubNode("section", XNConfigSections, _document);
				XmlHelper.SetAttributeValue("name", yConfigSectionName, nConfigSectionDefinition, _document);
			}
			// type is overwritten on every call; the optional attributes are written only when
			// StringHelpers.IsNullOrEmpty is false for the argument, so existing values survive an
			// empty argument.
			XmlHelper.SetAttributeValue("type", yHandlerTypeName, nConfigSectionDefinition, _document);
			if(!StringHelpers.IsNullOrEmpty(yAllowDefinition))
			{
				XmlHelper.SetAttributeValue("allowDefinition", yAllowDefinition, nConfigSectionDefinition, _document);
			}
			if(!StringHelpers.IsNullOrEmpty(yAllowLocation))
			{
				XmlHelper.SetAttributeValue("allowLocation", yAllowLocation, nConfigSectionDefinition, _document);
			}
			if(!StringHelpers.IsNullOrEmpty(yRestartOnExternalChanges))
			{
				XmlHelper.SetAttributeValue("restartOnExternalChanges", yRestartOnExternalChanges, nConfigSectionDefinition, _document);
			}
		}

		private XmlNode GetConfigSectionDefinitionNode(XmlNode yNode, string yConfigSectionName)
		{
			XmlNode yRes = null;

			// Depth-first: a match directly here or inside an earlier sectionGroup is found before
			// later siblings, and the first match is returned.
			foreach(XmlNode n in yNode.ChildNodes)
			{
				if(n.LocalName == "section") // z.B. <section name="CALNETEC.Environment.WindowsServerHost.Properties.Settings" type="System.Configuration.ClientSettingsSection" allowDefinition="MachineToApplication" allowLocation="true" restartOnExternalChanges="false" />
				{
					if(XmlHelper.GetAttributeValue("name", "", n) == yConfigSectionName)
					{
						yRes = n;
						break;
					}
				}
				else if(n.LocalName == "sectionGroup") // z.B. <sectionGroup name="userSettings"> 	<section name="CALNETEC.Environment.AdminConsoleCore.Properties.Settings" type="System.Configuration.ClientSettingsSection" allowDefinition="MachineToApplication" allowLocation="true" restartOnExternalChanges="true" />	</sectionGroup>
				{
					yRes = GetConfigSectionDefinitionNode(n, yConfigSectionName);
					if(yRes != null)
					{
						break;
					}
				}
			}

			return yRes;
		}





		// fuer direkte config sections, z.B.: mscorlib
		public XmlNode EnsureConfigSectionNode(string yConfigSection)
		{
			// Only direct children of configuration are matched by local name; unlike section
			// definitions, no nested groups are searched.
			XmlNode res = GetSectionNode(XNConfiguration, yConfigSection);
			if(res == null)
			{
				res = XmlHelper.CreateSubNode(yConfigSection, XNConfiguration, _document);
			}
			return res;
		}
		private XmlNode GetSectionNode(XmlNode yNode, string yName)
		{
			XmlNode yRes = null;
          
            foreach(XmlNode n in yNode.ChildNodes)
            {
				if(n.LocalName == yName)
				{
					yRes = n;
				    break;
				}
            }

			return yRes;
		}






		// appSettings/add
		public void SetAddKeyNode(string yKeyName, string yValue)
		{
			XmlNode nAppKey = null;
			// The first add element with a matching key wins and gets its value overwritten; a
			// missing key gets a new add element with key, then value.
			foreach(XmlNode n in XNAppSettings.ChildNodes)
			{
				if((n.LocalName == "add") && (XmlHelper.GetAttributeValue("key", "", n) == yKeyName))
				{
					nAppKey = n;
					break;
				}
			}
			if(nAppKey == null)
			{
				nAppKey = XmlHelper.CreateSubNode("add", XNAppSettings, _document);
				XmlHelper.SetAttributeValue("key", yKeyName, nAppKey, _document);
			}
			XmlHelper.SetAttributeValue("value", yValue, nAppKey, _document);
		}





		public void Load(string yFilePath)
		{
			_document.Load(yFilePath);
		}

		public void Save(string yFilePath)
		{
			// The writer is closed in finally so the file handle is released even when saving
			// throws.
			XmlTextWriter w = new XmlTextWriter(yFilePath, Encoding.UTF8);
			try
			{
				XmlHelper.RemoveDeclaration(_document);
				XmlHelper.SetTextEncoding(_document, Encoding.UTF8);
				// Output is indented with one tab character (char 9) per nesting level.
				w.Indentation = 1;
				w.IndentChar = (char)9;
				w.Formatting = Formatting.Indented;
				_document.Save(w);
			}
			finally
			{
				w.Close();
			}
		}
	}
}
