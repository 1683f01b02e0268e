/*
 * Builds and edits an in-memory XML configuration tree rooted at a configuration element, and
 * saves it to disk as tab-indented UTF-8. Subclasses decide whether an app domain needs a config
 * or license file, write those files to streams, and may add their own sections through the
 * helpers here. Every node getter looks its node up again on each read and creates it when
 * missing, so reading a property can change the document. New children are placed in a set order:
 * configSections first, appSettings after it, and runtime after the last of its listed siblings
 * that is present. LoadStructuredConfigFile should run before the getters, or they build the tree
 * from an empty document.
 */
using System;
using System.IO;
using System.Xml;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.CAClient.Remoting.Client
{
	[Serializable()]
	public abstract class ClientAppDomainPreRequisiteBase : MarshalByRefObject
	{
        /// <summary>
        /// Subclasses give these answers and write the file content to the given stream; what the
        /// bool result of each write means is up to the subclass.
        /// </summary>
        public abstract bool NeedAppDomainConfigFile { get; }
        public abstract bool NeedAppDomainLicenseFile { get; }
        public abstract bool WriteAppDomainConfigFileToStream(Stream yStream);
        public abstract bool WriteAppDomainLicenseFileToStream(Stream yStream);

        /// <summary>
        /// The one document that every member reads and changes; it starts empty, and loading a
        /// file replaces its content.
        /// </summary>
        private XmlDocument _document = new XmlDocument();

        public ClientAppDomainPreRequisiteBase()
        {
        }

        /// <summary>
        /// The base needs no structured completion and leaves the document untouched; an override
        /// can use the ensure helpers below on the shared document.
        /// </summary>
        public virtual bool NeedAppDomainConfigFileStructuredComplete { get { return false; } }
        public virtual bool CompleteStructuredConfigFile(ExceptionListener yListener)
        {
            return false;
        }
        public void LoadStructuredConfigFile(string yFilePath)
        {
            // XmlDocument.Load throws on a missing file or malformed XML and replaces any tree
            // built so far.
            _document.Load(yFilePath);
        }
        public void SaveStructuredConfigFile(string yFilePath)
        {
            // The writer creates or overwrites the file, and closing it in finally releases the
            // file even when saving throws.
            XmlTextWriter writer = new XmlTextWriter(yFilePath, System.Text.Encoding.UTF8);
            try
            {
                XmlHelper.RemoveDeclaration(_document);
                XmlHelper.SetTextEncoding(_document, System.Text.Encoding.UTF8);
                
                // One tab per nesting level.
                writer.Indentation = 1;
                writer.IndentChar = '\t';
                writer.Formatting = System.Xml.Formatting.Indented;
                _document.Save(writer);
            }
            finally
            {
                writer.Close();
            }
        }
        public XmlNode XNConfiguration
        {
            get
            {
                // A missing root is created under the document itself, so any getter that goes
                // through here can add the root as a side effect.
                XmlNode xnConfiguration = XmlHelper.GetSubNode("configuration", _document);
                if (xnConfiguration == null)
                    xnConfiguration = XmlHelper.CreateSubNode("configuration", _document, _document);
                return xnConfiguration;
            }
        }
        public XmlNode XNConfigSections
        {
            get
            {
                // configSections goes before the current first child of configuration, or is
                // appended when configuration is empty.
                XmlNode xnConfigSections = XmlHelper.GetSubNode("configSections", this.XNConfiguration);
                if (xnConfigSections == null)
                {
                    xnConfigSections = _document.CreateElement("configSections");
                    if (this.XNConfiguration.FirstChild != null)
                        this.XNConfiguration.InsertBefore(xnConfigSections, this.XNConfiguration.FirstChild);
                    else
                        this.XNConfiguration.AppendChild(xnConfigSections);
                }
                return xnConfigSections;
            }
        }
        public XmlNode XNAppSettings
        {
            get
            {
                XmlNode xnAppSettings = XmlHelper.GetSubNode("appSettings", this.XNConfiguration);
                if (xnAppSettings == null)
                {
                    xnAppSettings = _document.CreateElement("appSettings");
                    // The lookup uses GetSubNode and not XNConfigSections, so that reading
                    // appSettings never creates configSections.
                    XmlNode xnConfigSections = XmlHelper.GetSubNode("configSections", this.XNConfiguration);
                    if (xnConfigSections != null)
                        this.XNConfiguration.InsertAfter(xnAppSettings, xnConfigSections);
                    else if (this.XNConfiguration.FirstChild != null)
                        this.XNConfiguration.InsertBefore(xnAppSettings, this.XNConfiguration.FirstChild);
                    else
                        this.XNConfiguration.AppendChild(xnAppSettings);
                }
                return xnAppSettings;
            }
        }
        public XmlNode XNRunTime
        {
            get
            {
                // runtime goes after the last listed name that is present; for example, when only
                // configSections and appSettings exist, it is inserted right after appSettings.
                return this.EnsureConfigSectionNodeAfterwards(new string[] { "configSections", "appSettings", "connectionStrings", "mscorlib" }, "runtime");
            }
        }
        public XmlNode EnsureConfigSectionNodeAfterwards(string[] yAfterwardsNodes, string yConfigSectionNodeName)
        {
            return this.EnsureXmlNodeAfterwards(this.XNConfiguration, yAfterwardsNodes, yConfigSectionNodeName);
        }
        /// <summary>
        /// An existing child is returned where it is and is never moved. A new element is made from
        /// _document, so yParentNode must belong to that document or the insert throws.
        /// </summary>
        public XmlNode EnsureXmlNodeAfterwards(XmlNode yParentNode, string[] yAfterwardsNodes, string yConfigSectionNodeName)
        {
            XmlNode xn = XmlHelper.GetSubNode(yConfigSectionNodeName, yParentNode);
            if (xn == null)
            {
                xn = _document.CreateElement(yConfigSectionNodeName);
                System.Collections.Generic.List<XmlNode> afterwardsNodes = new System.Collections.Generic.List<XmlNode>();
                // The found siblings are kept in array order, not document order, and the new node
                // goes after the last one in the array that is present.
                for (int i = 0; i < yAfterwardsNodes.Length; i++)
                {
                    XmlNode xnafterwards = XmlHelper.GetSubNode(yAfterwardsNodes[i], yParentNode);
                    if (xnafterwards != null)
                        afterwardsNodes.Add(xnafterwards);
                }
                if (afterwardsNodes.Count > 0)
                {
                    yParentNode.InsertAfter(xn, afterwardsNodes[afterwardsNodes.Count - 1]);
                }
                else
                {
                    // When none of the listed siblings exists, the new node becomes the first
                    // child, or the only one.
                    if (yParentNode.FirstChild != null)
                        yParentNode.InsertBefore(xn, yParentNode.FirstChild);
                    else
                        yParentNode.AppendChild(xn);
                }
            }
            return xn;
        }
        /// <summary>
        /// The type attribute is always overwritten. An empty optional argument leaves any existing
        /// attribute as it is rather than removing it. For example, a second call with only a new
        /// handler type keeps allowLocation="false" and replaces type.
        /// </summary>
        public void EnsureConfigSettingsHandler(string yConfigSectionName, string yHandlerTypeName, string yAllowDefinition = "", string yAllowLocation = "", string yRestartOnExternalChanges = "")
        {
            XmlNode xnConfigSectionDefinition = this.GetConfigSectionDefinitionNode(this.XNConfigSections, yConfigSectionName);

            if (xnConfigSectionDefinition == null)
            {
                xnConfigSectionDefinition = XmlHelper.CreateSubNode("section", this.XNConfigSections, _document);
                XmlHelper.SetAttributeValue("name", yConfigSectionName, xnConfigSectionDefinition, _document);
            }
            XmlHelper.SetAttributeValue("type", yHandlerTypeName, xnConfigSectionDefinition, _document);
            if (!StringHelpers.IsNullOrEmpty(yAllowDefinition))
                XmlHelper.SetAttributeValue("allowDefinition", yAllowDefinition, xnConfigSectionDefinition, _document);
            if (!StringHelpers.IsNullOrEmpty(yAllowLocation))
                XmlHelper.SetAttributeValue("allowLocation", yAllowLocation, xnConfigSectionDefinition, _document);
            if (!StringHelpers.IsNullOrEmpty(yRestartOnExternalChanges))
                XmlHelper.SetAttributeValue("restartOnExternalChanges", yRestartOnExternalChanges, xnConfigSectionDefinition, _document);
        }
        /// <summary>
        /// Searches depth-first through nested sectionGroup elements and returns the first section
        /// whose name matches exactly and with case; a section with no name attribute reads as "".
        /// </summary>
        private XmlNode GetConfigSectionDefinitionNode(XmlNode yNode, string yConfigSectionName)
        {
            XmlNode xnRetVal = null;
            foreach (XmlNode xn in yNode.ChildNodes)
            {
                if (xn.LocalName == "section")
                {
                    if (XmlHelper.GetAttributeValue("name", "", xn) == yConfigSectionName)
                    {
                        xnRetVal = xn;
                        break;
                    }
                }
                else if (xn.LocalName == "sectionGroup")
                {
                    xnRetVal = this.GetConfigSectionDefinitionNode(xn, yConfigSectionName);
                    if (xnRetVal != null)
                        break;
                }
            }
            return xnRetVal;
        }
        /// <summary>
        /// Matches direct children of configuration by local name only; a new section is added
        /// through CreateSubNode, with no ordering like the one runtime gets.
        /// </summary>
        public XmlNode EnsureConfigSectionNode(string yConfigSection)
        {
            XmlNode xn = this.GetSectionNode(this.XNConfiguration, yConfigSection);
            if (xn == null)
                xn = XmlHelper.CreateSubNode(yConfigSection, this.XNConfiguration, _document);
            return xn;
        }
        private XmlNode GetSectionNode(XmlNode yNode, string yName)
        {
            XmlNode xnRetVal = null;
            foreach (XmlNode xn in yNode.ChildNodes)
            {
                if (xn.LocalName == yName)
                {
                    xnRetVal = xn;
                    break;
                }
            }
            return xnRetVal;
        }
        /// <summary>
        /// Only the first add element with a matching key is updated; later duplicates keep their
        /// values. Keys are compared with case.
        /// </summary>
        public void SetAddKeyNode(string yKeyName, string yValue)
        {
            XmlNode xnAdd = null;
            foreach (XmlNode xn in this.XNAppSettings.ChildNodes)
            {
                if (xn.LocalName == "add" && XmlHelper.GetAttributeValue("key", "", xn) == yKeyName)
                {
                    xnAdd = xn;
                    break;
                }
            }
            // A missing key gets a new add element under appSettings, and appSettings is created
            // first if needed.
            if (xnAdd == null)
            {
                xnAdd = XmlHelper.CreateSubNode("add", this.XNAppSettings, _document);
                XmlHelper.SetAttributeValue("key", yKeyName, xnAdd, _document);
            }
            XmlHelper.SetAttributeValue("value", yValue, xnAdd, _document);
        }
    }
}
