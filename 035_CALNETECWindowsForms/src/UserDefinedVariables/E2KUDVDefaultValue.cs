/*
 * Holds one name/default-text pair and stores it as XML, with the name as the "Name" attribute and
 * the text through the multi-line string helper under "Default". A fresh instance supplies the
 * fallback values on read and the comparison value on write, so an empty default is not written
 * and reads back as empty. Instances are built empty for reading, from a definition's current
 * value, or from an explicit pair.
 */
using CALNETEC.Common;
using System;
using System.Xml;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
// ################################################################################################
    [Serializable]
	public class E2KUDVDefaultValue : IXmlNodeSaveable
	{
// ------------------------------------------------------------------------------------------------

#region Attributes

        private string _name = "";
        private string _default = "";

#endregion


// ================================================================================================

		public E2KUDVDefaultValue()
		{ 
		}

        /// <summary>
        /// Copies the definition's name and its current Value.Value, not its declared default.
        /// E2KUDVDefaultValuesCollection uses this to capture values that differ from the default.
        /// </summary>
        public E2KUDVDefaultValue(E2KUDVDefinitionBase yDefinition)
		{
            _name = yDefinition.Name;
            _default = yDefinition.Value.Value;
		}

        public E2KUDVDefaultValue(string yName, string yDefault)
		{
            _name = yName;
            _default = yDefault;
		}

		#region  Variables
        
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Default
        {
            get { return _default; }
            set { _default = value; }
        }

		#endregion


// ================================================================================================
		#region IXmlNodeSaveable Members

		public virtual void ReadFromXmlNode(XmlNode yNode)
		{
            // The new instance only provides fallbacks, so a missing attribute or element yields
            // the empty strings from the field initializers.
            E2KUDVDefaultValue tStd = new E2KUDVDefaultValue();

            _name = XmlHelper.GetAttributeValue("Name", tStd._name, yNode);
            _default = PELMETRAXmlHelper.GetMultiLineString("Default", tStd._default, yNode);
		}

		public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
            E2KUDVDefaultValue tStd = new E2KUDVDefaultValue();

            XmlHelper.SetAttributeValue("Name", _name, yNode, yDocument);
            // Default is written only when it differs from the empty initial value, and
            // ReadFromXmlNode passes that same empty value as its fallback.
            if (_default != tStd._default) { PELMETRAXmlHelper.SetMultiLineString("Default", _default, yNode, yDocument); }
        }
		#endregion
	}

// ################################################################################################

}
