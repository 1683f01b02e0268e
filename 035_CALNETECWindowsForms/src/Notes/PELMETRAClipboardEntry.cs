/*
 * One note, holding its timestamp and text, saved to and read from an XML node as the attributes
 * Datum and Text.
 */
using System;
using System.Xml;
using CALNETEC.Common;


namespace CALNETEC.Windows.Forms.Notes
{
    [Serializable()]
    public class PELMETRAClipboardEntry : IXmlNodeSaveable
    {

        private DateTime _datum = DateTime.MinValue;
        private string _text = "";

        public PELMETRAClipboardEntry()
        {

        }
        public PELMETRAClipboardEntry(DateTime yDatum, string yText)
        {
            _datum = yDatum;
            _text = yText;
        }

        public DateTime Datum
        {
            get { return _datum; }
            set { _datum = value; }
        }
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }


        /// <summary>
        /// The defaults come from a fresh entry, so a missing attribute gives DateTime.MinValue or
        /// an empty string rather than keeping the entry's current value.
        /// </summary>
        public virtual void ReadFromXmlNode(XmlNode yNode)
        {
            PELMETRAClipboardEntry tmpAttributeValues = new PELMETRAClipboardEntry(); // Übergabe nur als Vorbelegungswert

            _datum = XmlHelper.GetAttributeValue("Datum", tmpAttributeValues._datum, yNode);
            _text = XmlHelper.GetAttributeValue("Text", tmpAttributeValues._text, yNode);
        }
        public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.SetAttributeValue("Datum", _datum, yNode, yDocument);
            XmlHelper.SetAttributeValue("Text", _text, yNode, yDocument);
        }
    }
}
