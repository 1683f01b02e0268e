/*
 * Holds a named record of ID, short name and description, plus one built-in system record with a
 * fixed ID. Unlike ApplicationInfo, an existing instance may be refilled from XML attributes, and
 * it writes the same three attributes back out.
 */
using System;
using System.Xml;

namespace CALNETEC.Common.Infos
{
    /// <summary>
    /// Zusammenfassung für Mandanten.
    /// </summary>
    [Serializable()]
    public class MandantenInfo : IXmlNodeSaveable
    {
        #region Statics

        /// <summary>
        /// Stays null until SystemMandant is first read; after that, every read returns this one
        /// instance.
        /// </summary>
        private static MandantenInfo _systemMandant;
        /// <summary>
        /// SystemMandant.
        /// </summary>
        public static MandantenInfo SystemMandant
        {
            get
            {
                if (_systemMandant == null)
                {
                    // The lazy creation has no locking. Each later read reuses the stored
                    // instance, so its ID and names are fixed.
                    _systemMandant = new MandantenInfo(new Guid("{DAFEA684-F8F9-4920-924B-CE5BEBDA6045}"), "System - CALNETEC", "System-Mandant CALNETEC");
                }
                return _systemMandant;
            }
        }
        #endregion

        #region private members

        private Guid _id = Guid.Empty;
        private string _name = string.Empty;
        private string _bezeichnung = string.Empty;
        #endregion

        #region ctor
        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="yID"></param>
        /// <param name="yName"></param>
        /// <param name="yBezeichnung"></param>
        public MandantenInfo(Guid yID, string yName, string yBezeichnung)
        {
            _id = yID;
            _name = yName;
            _bezeichnung = yBezeichnung;
        }
        #endregion

        #region public members

        /// <summary>
        /// Name.
        /// </summary>
        public String Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Bezeichnung.
        /// </summary>
        public String Bezeichnung
        {
            get { return _bezeichnung; }
        }

        /// <summary>
        /// ID.
        /// </summary>
        public Guid ID
        {
            get { return _id; }
        }

        /// <summary>
        /// to string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Shows only the short name, not the ID or description.
            return _name;
        }
        #endregion

        #region IXmlNodeSaveable Members

        /// <summary>
        /// ReadFromXmlNode.
        /// </summary>
        /// <param name="yNode"></param>
        void IXmlNodeSaveable.ReadFromXmlNode(XmlNode yNode)
        {
            // Overwrites all three fields. A missing ID attribute becomes Guid.Empty, and a
            // missing name or description becomes an empty string.
            _id = XmlHelper.GetAttributeValue("ID", Guid.Empty, yNode);
            _name = XmlHelper.GetAttributeValue("Name", string.Empty, yNode);
            _bezeichnung = XmlHelper.GetAttributeValue("Bezeichnung", string.Empty, yNode);
        }
        /// <summary>
        /// WriteToXmlNode.
        /// </summary>
        /// <param name="yNode"></param>
        /// <param name="yDocument"></param>
        void IXmlNodeSaveable.WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            // Uses the attribute names that ReadFromXmlNode expects, so a written node reads back
            // to the same values.
            XmlHelper.SetAttributeValue("ID", _id, yNode, yDocument);
            XmlHelper.SetAttributeValue("Name", _name, yNode, yDocument);
            XmlHelper.SetAttributeValue("Bezeichnung", _bezeichnung, yNode, yDocument);
        }

        #endregion
    }
}
