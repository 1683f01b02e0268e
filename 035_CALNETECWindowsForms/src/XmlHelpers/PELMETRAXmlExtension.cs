#region Imports

using System;
using System.Xml;

using CALNETEC.Common;

#endregion

namespace CALNETEC.Windows.Forms.XmlHelpers
{
    /// <summary>
    /// Stellt Erweiterungsmethoden für Xml-Auswertungen bereit.
    /// </summary>
    public static class PELMETRAXmlExtension
    {
        #region Public Methoden
        /// <summary>
        /// Sucht nach einem untergeordneten Knoten.
        /// </summary>
        /// <param name="yNode">Aktueller Xml-Knoten.</param>
        /// <param name="yName">Name des unter geordneten Knotens.</param>
        /// <returns>
        /// Gefundenen Knoten, wenn der Knoten existiert, sonst null;
        /// </returns>
        public
          static XmlNode SELMEREXGetSubNode(this XmlNode yNode, String yName)
        {
            // Only direct children are searched, in document order, and the first node whose name
            // matches exactly (case-sensitive) wins. If none match, the result is null.
            foreach (XmlNode child in yNode.ChildNodes)
            {
                if (child.Name == yName)
                {
                    return child;
                } // if (child.Name == yName)
            } // foreach (XmlNode child in yNode.ChildNodes)

            return null;
        } // SELMEREXGetSubNode

        /// <summary>
        /// Erstellt eine Kopie einer <see cref="IXmlNodeSaveable"/>-Instanz durch die 
        /// Xml-Sicherung.
        /// </summary>
        /// <typeparam name="T">
        /// Beliebiger Wert-/Referenztyp, solange er <see cref="IXmlNodeSaveable"/> implementiert.
        /// </typeparam>
        /// <param name="yObject">
        /// <see cref="IXmlNodeSaveable"/>-Instanz, die geklont werden soll.
        /// </param>
        /// <returns>
        /// Kopie der <see cref="IXmlNodeSaveable"/>-Instanz.
        /// </returns>
        public
          static T SELMEREXCloneByXML<T>(this T yObject) where T : IXmlNodeSaveable, new()
        {
            T result;

            // The new() constraint is needed so a fresh target can be built before the data is
            // copied into it; types without a public parameterless constructor cannot be cloned
            // this way.
            result = new T();
            // The copy is only as complete as the type's XML save format; state that is not saved
            // there keeps whatever the new instance's constructor set.
            XmlHelper.ImportDataByXML(yObject, result);

            return result;
        } // SELMEREXCloneByXML

        /// <summary>
        /// Kopiert die Daten einer anderen <see cref="IXmlNodeSaveable"/>-Instanz in diese 
        /// hinein mit Xml-Sicherung. Das Verfahren stellt die XML-Sicherung bereit.
        /// </summary>
        /// <typeparam name="T">
        /// Beliebiger Wert-/Referenztyp, solange er <see cref="IXmlNodeSaveable"/> implementiert.
        /// </typeparam>
        /// <param name="yObject">
        /// <see cref="IXmlNodeSaveable"/>-Instanz, die geklont werden soll.
        /// </param>
        /// <param name="yOther">
        /// <see cref="IXmlNodeSaveable"/>-Instanz, aus der die Daten kopiert werden sollen.
        /// </param>
        public
          static void SELMEREXImportByXML<T>(this T yObject, T yOther) where T : IXmlNodeSaveable
        {
            // The argument order is the reverse of the parameter order on purpose: yOther is the
            // source and yObject is the target that gets overwritten.
            XmlHelper.ImportDataByXML(yOther, yObject);
        } // SELMEREXImportByXML
        #endregion
    } // PELMETRAXmlExtension
} // namespace CALNETEC.Windows.Forms.XmlHelpers
