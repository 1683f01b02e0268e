using System;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
// ################################################################################################

	/// <summary>
    /// Die <see cref="E2KUDVDefinitionCollection"/> enthält alle <see cref="E2KUDVDefinitionBase"/>
	/// Objekte und wird als XML Dokument geladen und gespeichert.
	/// </summary>
    [Serializable]
    public class E2KUDVDefinitionCollection : E2KUDVGroupDefinition
    {
        /// <summary>
        /// A fixed name and caption mark this object as the root of all definitions.
        /// </summary>
        public E2KUDVDefinitionCollection() : base()
        {
            // Namen und Bezeichnung geben wir im Konstruktor vor, da diese immer gleich sind.
            this.Name = "E2KUDVDefinitionCollection";
            this.Caption = "E2KUDVDefinitionCollection";
        }

        /// <summary>
        /// After loading, the collection is marked as not dirty, so the freshly loaded state counts
        /// as unchanged.
        /// </summary>
        public void LoadFromXML(string yXMLDocumentText)
		{
            XmlHelper.FillFromStringAsXmlDocument(this, yXMLDocumentText);
            this.IsDirty = false;
        }

        public string WriteToXML()
		{
            // Writes the whole tree of definitions as one XML document string.
            return XmlHelper.WriteToStringAsXmlDocument(this);
        }
    }


// ################################################################################################
}
