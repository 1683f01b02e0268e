/*
 * Persists the user's desktop node tree as XML through a settings holder keyed "Desktop.UserNodes"
 * with user-private scope. ReadSettingsFromInfoStore loads a fresh holder and takes its root.
 * SaveSettingsToInfoStore puts this root into the holder's settings object, writes it, then raises
 * a NodeSettingsDirty GUI event so listeners such as the folder dialog can reload. In XML the tree
 * is a single RootNode child element.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.GUIEvents;
using CALNETEC.Windows.Forms.Settings;
using System.Xml;


namespace CALNETEC.Windows.Forms.Controls.Desktop
{
    public class PELMETRADesktopNodesSettings : IXmlNodeSaveable
    {
        public static PELMETRASettingsHolderObject GetSettingsHolderObject()
        {
            // Every call builds a new holder around a new empty settings object, so nothing is
            // shared between calls.
            return new PELMETRASettingsHolderObject("Arbeitsplatz-Inhalt(Benutzer)", PELMETRAInfoScopeType.UserPrivate, "Desktop.UserNodes",
                new PELMETRADesktopNodesSettings());
        }

        public PELMETRADesktopRootNode RootNode
        {
            get { return _rootNode; }
        }

        public void ReadSettingsFromInfoStore()
        {
            PELMETRASettingsHolderObject soholder = GetSettingsHolderObject();
            soholder.ReadFromSettingsStore();
            PELMETRADesktopNodesSettings settings = soholder.GetSettingsAs<PELMETRADesktopNodesSettings>();
            _rootNode = settings.RootNode;
        }

        public void SaveSettingsToInfoStore()
        {
            PELMETRASettingsHolderObject soholder = GetSettingsHolderObject();
            PELMETRADesktopNodesSettings settings = soholder.GetSettingsAs<PELMETRADesktopNodesSettings>();
            // The root reference itself is handed to the holder's settings object before the
            // holder writes.
            settings._rootNode = RootNode;
            soholder.WriteToSettingsStore();

            PELMETRADesktopGUIEventArgs eva = new PELMETRADesktopGUIEventArgs("PELMETRADesktopNodesSettings", "", PELMETRADesktopGUIEventType.NodeSettingsDirty);
            // The event follows the write, so a listener that reads the store on receiving it gets
            // the saved tree.
            E2KGUIManager.Events.RaiseGUIEvent(eva);
        }

        public void ReadFromXmlNode(XmlNode yNode)
        {
            // Starting from a new empty root means an element with no RootNode child reads as an
            // empty tree; only the first RootNode child is read.
            _rootNode = new PELMETRADesktopRootNode();

            foreach (XmlNode node in yNode.ChildNodes)
            {
                if (node.LocalName == "RootNode")
                {
                    _rootNode.ReadFromXmlNode(node);
                    return;
                }
            }
        }

        public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlNode node = XmlHelper.CreateSubNode("RootNode", yNode, yDocument);
            _rootNode.WriteToXmlNode(node, yDocument);
        }

        PELMETRADesktopRootNode _rootNode = new PELMETRADesktopRootNode();
    }
}
