/*
 * A tree node for settings switches. A node is either a header, carrying an image key, or a
 * property, carrying a checked flag. AddSwitch gives each child a dotted path made from its
 * parent's path and its own name. GetSwitch finds a property by that path. The XML methods save
 * and restore only names and checked states, recursing into children whose names match.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Settings
{
#pragma warning disable 0067

    [Serializable]
    public class PELMETRASettingsSwitch :
        IXmlNodeSaveable
    {
        private bool                    _checked;
        private bool                    _header;
        private string                  _imageKeyPath       = "";
        private string                  _path               = "";
        private string                  _name               = "";
        private string                  _description        = "";
        /// <summary>
        /// Child nodes, kept in insertion order. Lookups return the first match.
        /// </summary>
        private List<PELMETRASettingsSwitch> _switches           = new List<PELMETRASettingsSwitch>();

        public PELMETRASettingsSwitch()
        {
        }

        /// <summary>
        /// Creates a property node. It has no image key and its path stays empty until a parent
        /// adds it.
        /// </summary>
        public PELMETRASettingsSwitch(string yName, string yDescription, bool yChecked)
        {
            _header                 = false;
            _name                   = yName;
            _description            = yDescription;
            _checked                = yChecked;
        }

        /// <summary>
        /// Creates a header node. It differs from the property constructor only in that its third
        /// argument is a string rather than a bool, so a literal true or false selects the property
        /// form.
        /// </summary>
        public PELMETRASettingsSwitch(string yName, string yDescription, string yImageKeyPath)
        {
            _header                 = true;
            _name                   = yName;
            _description            = yDescription;
            _imageKeyPath           = yImageKeyPath;
        }
        public List<PELMETRASettingsSwitch> Switches
        {
            get
            {
                return _switches;
            }
        }

        public PELMETRASettingsSwitch AddHeader(string yName, string yDescription, string yImageKeyPath)
        {
            PELMETRASettingsSwitch ess = new PELMETRASettingsSwitch(yName, yDescription, yImageKeyPath);
            return AddSwitch(ess);
        }

        public PELMETRASettingsSwitch AddSwitch(string yName, string yDescription, bool yChecked)
        {
            PELMETRASettingsSwitch ess = new PELMETRASettingsSwitch(yName, yDescription, yChecked);
            return AddSwitch(ess);
        }

        public PELMETRASettingsSwitch AddSwitch(PELMETRASettingsSwitch ySwitch)
        {
            // The path is fixed at the moment the node is added. For example, the root has path
            // "", its child "A" gets "A", and a grandchild "B" added under "A" gets "A.B".
            // Children added to a node before that node is itself added keep their old prefix.
            ySwitch.Path            = Path + (Path == "" ? "" : ".") + ySwitch.Name;
            _switches.Add(ySwitch);
            return ySwitch;
        }

        public bool ContainsName(string yName)
        {
            foreach (PELMETRASettingsSwitch essw in Switches)
            {
                // Only direct children are compared, not the whole subtree.
                if (essw.Name == yName) return true;
            }
            return false;
        }

        public PELMETRASettingsSwitch GetByName(string yName)
        {
            foreach (PELMETRASettingsSwitch essw in Switches)
            {
                if (essw.Name == yName) return essw;
            }
            return null;
        }

        public bool IsHeader
        {
            get
            {
                return _header;
            }
        }

        public bool IsProperty
        {
            get
            {
                return !_header;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        public string ImageKeyPath
        {
            get
            {
                return _imageKeyPath;
            }
            set
            {
                _imageKeyPath = value;
            }
        }
        public string Path
        {
            get
            {
                return _path;
            }
            set
            {
                _path = value;
            }
        }
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }
        public bool Checked
        {
            get
            {
                return _checked;
            }
            set
            {
                _checked = value;
            }
        }

        public PELMETRASettingsSwitch this[string yPath]
        {
            get
            {
                return GetSwitch(yPath);
            }
        }

        /// <summary>
        /// Searches depth-first: this node first, then each child's subtree in order. Headers never
        /// match themselves, even when their path equals yPath. For example, "A.B" is found only if
        /// "B" is a property, and the search returns null if no property has that path.
        /// </summary>
        public PELMETRASettingsSwitch GetSwitch(string yPath)
        {
            if (IsProperty && Path == yPath)
            {
                return this;
            }
            foreach (PELMETRASettingsSwitch s in Switches)
            {
                PELMETRASettingsSwitch gs = s.GetSwitch(yPath);
                if (gs != null)
                {
                    return gs;
                }
            }
            return null;
        }

        public virtual void ReadFromXmlNode(XmlNode yNode)
        {
            // A freshly built instance supplies the fallback values, "" for Name and false for
            // Checked, when an attribute is missing.
            PELMETRASettingsSwitch esswDefaults = new PELMETRASettingsSwitch();
            _name                           = XmlHelper.GetAttributeValue("Name", esswDefaults._name, yNode);
            _checked                        = XmlHelper.GetAttributeValue("Checked", esswDefaults._checked, yNode);
            foreach (XmlNode node in yNode.ChildNodes)
            {
                // Child elements are matched to existing children by local name. Unknown elements
                // are skipped and no new children are created, so the tree shape always comes from
                // code, not from the XML.
                PELMETRASettingsSwitch ess = GetByName(node.LocalName);
                if (ess != null)
                {
                    ess.ReadFromXmlNode(node);
                }
            }
        }

        public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            // Only Name and Checked are saved. Path, description, image key and the header flag
            // come from the code that builds the tree.
            XmlHelper.SetAttributeValue("Name",   _name,    yNode, yDocument);
            XmlHelper.SetAttributeValue("Checked", _checked, yNode, yDocument);
            foreach (PELMETRASettingsSwitch ess in _switches)
            {
                // Each child is written to a sub-node named after the child. ReadFromXmlNode later
                // matches that name through GetByName.
                XmlNode subNode             = XmlHelper.CreateSubNode(ess.Name, yNode, yDocument);
                ess.WriteToXmlNode(subNode, yDocument);
            }
        }
    }
}
