/*
 * A serializable history entry holding a date, a multi-line text and a comment, with a typed
 * collection of such entries. It writes itself to one XML node and reads itself back, using the
 * same names for both directions. The date property drops the time of day, so only the calendar
 * day is kept and written.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.ListControls
{
    [Serializable]
    public class PELMETRAHistoryListDataHolder : IE2KHistoryDataHolder, IXmlNodeSaveable
    {
        private DateTime _date = DateTime.MinValue;
        private string _text = "";
        private string _comment = "";

        public PELMETRAHistoryListDataHolder() { }

        public PELMETRAHistoryListDataHolder(DateTime yDate, string yText, string yComment = "")
        {
            Date = yDate;
            Text = yText;
            // The date goes through the property, so its time is dropped; the comment is stored in
            // the field as given.
            _comment = yComment;
        }

        /// <summary>
        /// Setting 14:30 on a day stores midnight of that day.
        /// </summary>
        public DateTime Date { get { return _date.Date; } set { _date = value.Date; } }
        public string Text { get { return _text; } set { _text = value; } }
        public string Comment { get { return _comment; } set { _comment = value; } }

        public virtual void ReadFromXmlNode(System.Xml.XmlNode yNode)
        {
            // Defaults come from a fresh instance, so missing attributes give DateTime.MinValue
            // and empty strings.
            var defV = new PELMETRAHistoryListDataHolder();

            Date = XmlHelper.GetAttributeValue("Date", defV.Date, yNode);
            // Text uses the multi-line helper, unlike Date and Comment, so writing must use the
            // matching setter.
            Text = PELMETRAXmlHelper.GetMultiLineString("Text", defV.Text, yNode);
            Comment = XmlHelper.GetAttributeValue("Comment", defV.Comment, yNode);
        }

        public virtual void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
        {
            XmlHelper.SetAttributeValue("Date", Date, yNode, yDocument);
            PELMETRAXmlHelper.SetMultiLineString("Text", Text, yNode, yDocument);
            XmlHelper.SetAttributeValue("Comment", Comment, yNode, yDocument);
        }
    }

    [Serializable]
    public class PELMETRAHistoryListDataHolderCollection : PELMETRAListDataHolderCollection<PELMETRAHistoryListDataHolder>
    {
        public PELMETRAHistoryListDataHolderCollection() { }
    }
}
