/*
 * A name-to-object table that can be saved to and restored from XML. Values that implement
 * IXmlNodeSaveable are stored in a sub-node named after their key. All other values go through
 * PELMETRAXmlCompactor under their key. Reading only fills keys that already exist in the table,
 * so callers must add every name with a default value before calling ReadFromXmlNode.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using CALNETEC.Common;

using CALNETEC.Windows.Forms.XmlHelpers;

namespace CALNETEC.Windows.Forms.Settings
{
#pragma warning disable 0067

    [Serializable]
    public class PELMETRASettingsHashTable
        : IXmlNodeSaveable
    {
        /// <summary>
        /// Each key is a setting name, and each value is either a plain object or an
        /// IXmlNodeSaveable.
        /// </summary>
        private HashtableEx<string, object> HTValues    = new HashtableEx<string,object>();

        public bool Contains(string yName)
        {
            // This only tests for the key. A key whose value is null still counts as present.
            return HTValues.ContainsKey(yName);
        }

        public object this[string yName]
        {
            get
            {
                return HTValues[yName];
            }
            set
            {
                HTValues[yName] = value;
            }
        }

        public string[] Names
        {
            get
            {
                return HTValues.KeysToArray();
            }
        }

        public PELMETRANameObjectPair[] NameObjectPairs
        {
            get
            {
                // Builds a new array on each call, so a returned array does not follow later
                // changes to the table.
                List<PELMETRANameObjectPair> ny = new List<PELMETRANameObjectPair>();
                foreach (string hk in HTValues.Keys)
                {
                    ny.Add(new PELMETRANameObjectPair(hk, HTValues[hk]));
                }
                return ny.ToArray();
            }
        }

        /// <summary>
        /// The loop runs only over keys that are already in the table, so names in the XML that
        /// have no key here are ignored. A saveable value is updated in place from its sub-node and
        /// keeps its current state if that sub-node is absent. Any other value is replaced by what
        /// the reader returns, with the current value passed in as well.
        /// </summary>
        public virtual void ReadFromXmlNode(XmlNode yNode)
        {
            using (PELMETRAXmlCompactor xReader = PELMETRAXmlCompactor.GetReader(yNode, true))
            {
                foreach (KeyValuePair<string, object> kvp in HTValues)
                {
                    if (kvp.Value is IXmlNodeSaveable)
                    {
                        IXmlNodeSaveable hsv = (IXmlNodeSaveable)kvp.Value;
                        XmlNode subNode = yNode.SELMEREXGetSubNode(kvp.Key);
                        if (subNode != null)
                        {
                            hsv.ReadFromXmlNode(subNode);
                        }
                    }
                    else
                    {
                        HTValues[kvp.Key] = xReader.ReadObject(kvp.Key, kvp.Value, null);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors ReadFromXmlNode key by key. A saveable value gets its own sub-node, and all
        /// other values are written through the compactor.
        /// </summary>
        public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            using (PELMETRAXmlCompactor xWriter = PELMETRAXmlCompactor.GetWriter(yNode, yDocument, true))
            {
                foreach (KeyValuePair<string, object> kvp in HTValues)
                {
                    if (kvp.Value is IXmlNodeSaveable)
                    {
                        XmlHelper.WriteToSubNode((IXmlNodeSaveable)kvp.Value, kvp.Key, yNode, yDocument);
                    }
                    else
                    {
                        xWriter.WriteObject(kvp.Key, kvp.Value, false, null);
                    }
                }
            }
        }
    }
}
