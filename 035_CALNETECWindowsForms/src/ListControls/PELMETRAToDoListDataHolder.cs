/*
 * A serializable to-do entry with a checked flag, a date and a multi-line text, plus a collection
 * for such entries. It reads itself from and writes itself to one XML node under the same names.
 * Only the day part of the date is exposed.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;
using System;
using System.Windows.Forms;
using System.Xml;

namespace CALNETEC.Windows.Forms.ListControls
{
    [Serializable]
    public class PELMETRAToDoListDataHolder : IE2KToDoListDataHolder, IXmlNodeSaveable
    {
        private bool _checked;
        private DateTime _date = DateTime.MinValue;
        private string _text = "";

        public PELMETRAToDoListDataHolder() { }

        /// <summary>
        /// The date is stored in the field as given, but the Date getter still returns only its day
        /// part.
        /// </summary>
        public PELMETRAToDoListDataHolder(string yText, DateTime yDate, bool yChecked = false)
        {
            _text = yText;
            _date = yDate;
            _checked = yChecked;
        }

        public bool Checked { get { return _checked; } set { _checked = value; } }
        public DateTime Date { get { return _date.Date; } set { _date = value.Date; } }
        public string Text { get { return _text; } set { _text = value; } }

        public virtual void ReadFromXmlNode(XmlNode yNode)
        {
            // A fresh instance supplies the defaults for missing attributes: unchecked,
            // DateTime.MinValue and empty text.
            var defV = new PELMETRAToDoListDataHolder();

            Checked = XmlHelper.GetAttributeValue("Checked", defV.Checked, yNode);
            Date = XmlHelper.GetAttributeValue("Date", defV.Date, yNode);
            Text = PELMETRAXmlHelper.GetMultiLineString("Text", defV.Text, yNode);
        }

        public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.SetAttributeValue("Checked", Checked, yNode, yDocument);
            XmlHelper.SetAttributeValue("Date", Date, yNode, yDocument);
            PELMETRAXmlHelper.SetMultiLineString("Text", Text, yNode, yDocument);
        }
    }

    /// <summary>
    /// The collection's element type is the interface, so it can hold any IE2KToDoListDataHolder,
    /// not only this class.
    /// </summary>
    [Serializable]
    public class PELMETRAToDoListDataHolderCollection : PELMETRAListDataHolderCollection<IE2KToDoListDataHolder>
    {
        public PELMETRAToDoListDataHolderCollection() { }
    }
}
