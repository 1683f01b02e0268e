/*
 * An ordered list of notes. The list maps to XML with one Entry child node per note, and a factory
 * creates the settings holder in which the clipboard control keeps the list.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Settings;

namespace CALNETEC.Windows.Forms.Notes
{
    [Serializable()]
    public class PELMETRAClipboardEntryCollection : IXmlNodeSaveable
    {

        /// <summary>
        /// Each call returns a new holder for the user-private scope, with an empty collection as
        /// its starting settings.
        /// </summary>
        public static PELMETRASettingsHolderObject GetSettingsHolderObject()
        {
            return new PELMETRASettingsHolderObject("Notizen(Benutzer)", PELMETRAInfoScopeType.UserPrivate, "PELMETRAClipboardCollection", new PELMETRAClipboardEntryCollection());
        }


        public List<PELMETRAClipboardEntry> InnerList
        {
            get { return _liste; }
        }
        private List<PELMETRAClipboardEntry> _liste = new List<PELMETRAClipboardEntry>();

        public PELMETRAClipboardEntryCollection()
        {


        }


        /// <summary>
        /// Only child nodes named Entry are read, and all others are skipped. Entries are appended
        /// to the list, not swapped in, so a caller wanting a replacement clears the list first, as
        /// the XML import does.
        /// </summary>
        public virtual void ReadFromXmlNode(XmlNode yNode)
        {
            foreach (XmlNode node in yNode)
            {
                if (node.LocalName == "Entry")
                {
                    PELMETRAClipboardEntry entry = new PELMETRAClipboardEntry();
                    entry.ReadFromXmlNode(node);
                    _liste.Add(entry);
                }
            }
        }
        /// <summary>
        /// Writes one Entry node per note, in list order, which is the panel order the control
        /// stored.
        /// </summary>
        public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            foreach (PELMETRAClipboardEntry entry in _liste)
            {
                XmlNode node = XmlHelper.CreateSubNode("Entry", yNode, yDocument);
                entry.WriteToXmlNode(node, yDocument);
            }
        }
    }
}
