/*
 * Keeps a list of name/value overrides plus a Visible flag, and moves them between a definition
 * tree and XML. ImportFromDefinitions walks the definitions recursively and records each one that
 * has a default whose current value differs from it. ApplyDefaultsToDefinitions later looks up
 * each recorded name and writes the stored text back into that definition's value. The XML form
 * keeps the flag as an attribute and each entry as a child "Default" node. Both import methods
 * clear the list first, but reading from XML only appends.
 */
using CALNETEC.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
// ################################################################################################
    [Serializable]
	public class E2KUDVDefaultValuesCollection : IXmlNodeSaveable
	{
// ------------------------------------------------------------------------------------------------

#region Attributes

        private List<E2KUDVDefaultValue> _defaults = new List<E2KUDVDefaultValue>();
        /// <summary>
        /// Stored as the "Visible" attribute, and its read fallback comes from a fresh
        /// E2KUDVDefinitionCollection rather than from this initializer.
        /// </summary>
        private bool _visible = true;

#endregion


// ================================================================================================

		public E2KUDVDefaultValuesCollection()
		{ 
		}

		#region  Variables

        /// <summary>
        /// Exposes the live list, so entries added here are the ones WriteToXmlNode writes.
        /// </summary>
        public List<E2KUDVDefaultValue> InnerList
        {
            get { return _defaults; }
        }

        public IEnumerable<E2KUDVDefaultValue> Defaults
        {
            // Returns a copy made by ToArray, so enumerating it is not disturbed by changes to the
            // list during the loop.
            get { return _defaults.ToArray(); }
        }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        public int Count
        {
            get { return _defaults.Count; }
        }
		#endregion

// ------------------------------------------------------------------------------------------------

        public void ClearDefaults()
        {
            _defaults.Clear();
        }

        public void ImportFrom(E2KUDVDefinitionBase yAnother)
        {
            this.ClearDefaults();
            // Clearing first matters because ReadFromXmlNode only appends entries and would
            // otherwise add to the old ones.
            XmlHelper.ImportDataByXML(yAnother, this);
        }

		public void ImportFromDefinitions(E2KUDVDefinitionCollection yDefinitionCollection)
		{
			this.ClearDefaults();

			foreach (E2KUDVDefinitionBase tDefinition in yDefinitionCollection.GetDefinitionsRecursive(false))
			{
				// An entry is kept only when a default exists and the current value differs from
				// it. For example, default "10" with value "12" adds an entry with the name and
				// "12", while value "10" adds nothing.
				if ( tDefinition.HasDefaultValue() && (tDefinition.Value.Value != tDefinition.DefaultValue) )
				{
                    this.InnerList.Add(new E2KUDVDefaultValue(tDefinition));
				}
			}
		}

		public void ApplyDefaultsToDefinitions(E2KUDVDefinitionCollection yDefinitionCollection)
		{
			foreach (E2KUDVDefaultValue tDefault in this.Defaults)
			{
				// Names with no matching definition, and definitions without a default, are
				// skipped without notice. Otherwise the stored text replaces the current value.
				E2KUDVDefinitionBase tDefinition = yDefinitionCollection.GetDefinitionByName(tDefault.Name);
				if ((tDefinition != null) && (tDefinition.HasDefaultValue()))
				{
                    tDefinition.Value.Value = tDefault.Default;
				}
			}
		}



// ================================================================================================
		#region IXmlNodeSaveable Members

		public virtual void ReadFromXmlNode(XmlNode yNode)
		{
            E2KUDVDefinitionCollection tStd = new E2KUDVDefinitionCollection();

            _visible = XmlHelper.GetAttributeValue("Visible", tStd.Visible, yNode);

            foreach (XmlNode tChildNode in yNode.ChildNodes)
			{
                E2KUDVDefaultValue tDefaultValue = null;
                // Only child nodes named "Default" become entries, and all other children are
                // ignored. New entries are appended to whatever the list already holds.
                if (tChildNode.LocalName == "Default")
                {
                    tDefaultValue = new E2KUDVDefaultValue();
                    tDefaultValue.ReadFromXmlNode(tChildNode);
                    this.InnerList.Add(tDefaultValue);
                }
			}
		}

		public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
            E2KUDVDefinitionCollection tStd = new E2KUDVDefinitionCollection();

            XmlHelper.SetAttributeValue("Visible", _visible, yNode, yDocument);

            foreach (E2KUDVDefaultValue tDefaultValue in _defaults)
			{
                // Each entry gets its own "Default" sub-node, which is the name ReadFromXmlNode
                // looks for.
                XmlNode tDefaultNode = XmlHelper.CreateSubNode("Default", yNode, yDocument);
                tDefaultValue.WriteToXmlNode(tDefaultNode, yDocument);
            }
        }
		#endregion
	}

// ################################################################################################

}
