/*
 * Keeps the list of published-service entries, stored as ServicePublishingLogEntry child elements.
 * Add appends without a duplicate check, so a caller that needs uniqueness calls Remove first.
 * Remove deletes only the first entry whose host, service name and class name all match, ignoring
 * case.
 */
using System;
using System.Management;
using System.Collections;
using System.Xml;

namespace CALNETEC.Common.WindowsService
{
    /// <summary>
    /// Collection-Klase für die in diesem Log enthaltenen zu veröffentlichtenden Services
    /// </summary>
    [Serializable()]
    public class ServicePublishingLogEntryCollection : CollectionBase, IXmlNodeSaveable
    {
        private const string cServicePublishingLogEntry = "ServicePublishingLogEntry";

        #region Manipulation

        /// <summary>
        /// Default-Implementation der Add-Methode.
        /// </summary>
        public void Add(ServicePublishingLogEntry yEntry)
        {
            List.Add(yEntry);
        }

        /// <summary>
        /// Entfernt einen veröffentlichten Service anhand von Host, Name und Klassenname
        /// </summary>
        /// <param name="yEntry"></param>
        public void Remove(ServicePublishingLogEntry yEntry)
        {
            // nach dem yEntry suchen
            ServicePublishingLogEntry result = null;

            // The search finishes before List.Remove runs, because changing the list inside
            // foreach would invalidate the enumerator.
            foreach (ServicePublishingLogEntry entry in List)
            {
                // A case-insensitive compare of all three fields, e.g. "HOST1" matches "host1"; an
                // entry that differs in class name only is not removed.
                if ( string.Compare(entry.HostName, yEntry.HostName, true) == 0 &&
                    string.Compare(entry.ServiceName, yEntry.ServiceName, true) == 0 &&
                    string.Compare(entry.ServiceClassName, yEntry.ServiceClassName, true) == 0 )
                {
                    result = entry;
                    break;
                }
            }

            // nun entfernen wenn gefunden
            if ( result != null )
            {
                List.Remove(result);
            }
        }

        #endregion

        #region Xml

        public void ReadFromXmlNode(XmlNode yNode)
        {
            // Reading replaces the current contents.
            this.List.Clear();

            foreach (XmlNode childNode in yNode.ChildNodes)
            {
                if (childNode.LocalName == cServicePublishingLogEntry)
                {
                    ServicePublishingLogEntry entry = new ServicePublishingLogEntry();
                    entry.ReadFromXmlNode(childNode);
                    // Every matching child is added, including duplicates and entries with empty
                    // values.
                    this.List.Add(entry);
                }
            }
        }

        public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            foreach (ServicePublishingLogEntry entry in this.List)
            {
                // One sub-node is created per entry, in list order, under the constant element
                // name that ReadFromXmlNode looks for.
                XmlNode childNode = XmlHelper.CreateSubNode(cServicePublishingLogEntry, yNode, yDocument);
                entry.WriteToXmlNode(childNode, yDocument);
            }
        }

        #endregion
    }
}
