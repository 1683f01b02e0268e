/*
 * Holds the saved state of one side bar: name, expanded width and flag, auto grouping and a list
 * of per-group settings. It reads and writes this state as XML attributes, with one Group child
 * node per group. GetSettingsHolderObject wraps a fresh instance in a holder keyed by parent form
 * and side bar name. Groups are looked up by name, and the first match wins.
 */
using System.Collections.Generic;
using System.Xml;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Collapsibles;
using CALNETEC.Windows.Forms.Settings;

namespace CALNETEC.Windows.Forms.SideBars
{
    [System.Serializable]
    public class PELMETRASideBarSettings : IXmlNodeSaveable
    {
        private string _name = "";
        /// <summary>
        /// The default width of 250 is also what ReadFromXmlNode uses when the attribute is
        /// missing.
        /// </summary>
        private int _expandedWidth = 250;
        private bool _expanded;
        private List<PELMETRASideBarGroupSettings> _listGroups = new List<PELMETRASideBarGroupSettings>();
        private bool _useAutoGrouping;

        public static PELMETRASettingsHolderObject GetSettingsHolderObject(string yParentFormName, string yName)
        {
            // Example: form "Main" and name "SideBarSystemLeft" give caption "Vertikale
            // Navigationsleiste.Links" and key "PELMETRASideBarSettings.Main.SideBarSystemLeft";
            // any other name gets no caption suffix.
            var systemSideBarLeft = yName == "SideBarSystemLeft";
            var systemSideBarRight = yName == "SideBarSystemRight";

            var name = "";
            name += systemSideBarLeft ? ".Links" : "";
            name += systemSideBarRight ? ".Rechts" : "";

            var s = new PELMETRASettingsHolderObject("Vertikale Navigationsleiste" + name, E2KGUIManager.GUISettings.PELMETRASettingsInfosScopeType, string.Format("PELMETRASideBarSettings.{0}.{1}", yParentFormName, yName), new PELMETRASideBarSettings());
            return s;
        }

        public PELMETRASideBarGroupSettings AddGroupSetting(string yName)
        {
            // Adds unconditionally, while the indexer returns the first entry with a name;
            // EnsureSettings adds only when the name is absent.
            var s = new PELMETRASideBarGroupSettings(yName);
            _listGroups.Add(s);
            return s;
        }

        public PELMETRASideBarGroupSettings this[string yName]
        {
            get
            {
                foreach (var item in _listGroups)
                {
                    if (item.Name == yName)
                        return item;
                }

                return null;
            }
        }

        public void ReadFromXmlNode(XmlNode yNode)
        {
            // A fresh instance supplies the field defaults for any attribute missing from the
            // node.
            var sideBarSettingsDefault = new PELMETRASideBarSettings();
            _name = XmlHelper.GetAttributeValue("Name", sideBarSettingsDefault._name, yNode);
            _expandedWidth = XmlHelper.GetAttributeValue("ExpandedWidth", sideBarSettingsDefault._expandedWidth, yNode);
            _expanded = XmlHelper.GetAttributeValue("Expanded", sideBarSettingsDefault._expanded, yNode);
            _useAutoGrouping = XmlHelper.GetAttributeValue("UseAutoGrouping", sideBarSettingsDefault._useAutoGrouping, yNode);

            // Only child nodes named Group are read, and they are appended to the existing list,
            // which is not cleared first.
            foreach (XmlNode xGroup in yNode)
            {
                if (xGroup.LocalName == "Group")
                {
                    var yGroupSettings = new PELMETRASideBarGroupSettings();
                    yGroupSettings.ReadFromXmlNode(xGroup);
                    _listGroups.Add(yGroupSettings);
                }
            }
        }

        public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.SetAttributeValue("Name", _name, yNode, yDocument);
            XmlHelper.SetAttributeValue("ExpandedWidth", _expandedWidth, yNode, yDocument);
            XmlHelper.SetAttributeValue("Expanded", _expanded, yNode, yDocument);
            XmlHelper.SetAttributeValue("UseAutoGrouping", _useAutoGrouping, yNode, yDocument);

            // Groups are written in list order, and ReadFromXmlNode appends them back in the same
            // order.
            foreach (var item in _listGroups)
            {
                XmlNode xGroup = XmlHelper.CreateSubNode("Group", yNode, yDocument);
                item.WriteToXmlNode(xGroup, yDocument);
            }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public int ExpandedWidth
        {
            get { return _expandedWidth; }
            set { _expandedWidth = value; }
        }

        public bool Expanded
        {
            get { return _expanded; }
            set { _expanded = value; }
        }

        public bool UseAutoGrouping
        {
            get { return _useAutoGrouping; }
            set { _useAutoGrouping = value; }
        }

        public List<PELMETRASideBarGroupSettings> ListGroups
        {
            get { return _listGroups; }
        }

        /// <summary>
        /// Returns the existing entry or creates and appends one, so repeated calls with one name
        /// yield a single entry.
        /// </summary>
        public PELMETRASideBarGroupSettings EnsureSettings(string yName)
        {
            var s = this[yName];
            if (s == null)
            {
                s = new PELMETRASideBarGroupSettings(yName);
                _listGroups.Add(s);
            }

            return s;
        }
    }
}
