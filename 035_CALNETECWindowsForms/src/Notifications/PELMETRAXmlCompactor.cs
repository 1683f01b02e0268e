using System;
using System.Xml;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.XmlHelpers
{
    /// <summary>
    /// Liest und schreibt benannte Einzelwerte eines Xml-Knotens: als Attribute (PreferAttributes)
    /// oder als Unterknoten mit Textinhalt. Gelesen wird beides, das Attribut zuerst, so dass ein
    /// Wechsel der Schreibweise alte Dateien nicht unlesbar macht.
    /// </summary>
    public class PELMETRAXmlCompactor : IDisposable
    {
        private XmlNode _node;
        private XmlDocument _document;
        private bool _preferAttributes;
        private PELMETRAXmlCompactorObjects _xmlObjects;

        private PELMETRAXmlCompactor(XmlNode yNode, XmlDocument yDocument, bool yPreferAttributes)
        {
            _node = yNode;
            _document = yDocument;
            _preferAttributes = yPreferAttributes;
            _xmlObjects = new PELMETRAXmlCompactorObjects(this);
        }

        public static PELMETRAXmlCompactor GetReader(XmlNode yNode, bool yPreferAttributes = true)
        {
            return new PELMETRAXmlCompactor(yNode, null, yPreferAttributes);
        }

        public static PELMETRAXmlCompactor GetWriter(XmlNode yNode, XmlDocument yDocument, bool yPreferAttributes = true)
        {
            return new PELMETRAXmlCompactor(yNode, yDocument, yPreferAttributes);
        }

        /// <summary>
        /// Lesen und Schreiben ganzer Objekte (<see cref="IXmlNodeSaveable"/>) als Unterknoten.
        /// </summary>
        public PELMETRAXmlCompactorObjects XmlObjects
        {
            get { return _xmlObjects; }
        }

        /// <summary>
        /// Der Text des Werts: das Attribut, sonst der gleichnamige Unterknoten; null, wenn es keinen
        /// gibt.
        /// </summary>
        private string GetText(string yName)
        {
            string text = XmlHelper.GetAttributeValue(yName, null, _node);
            if (text == null)
            {
                XmlNode subNode = XmlHelper.GetSubNode(yName, _node);
                if (subNode != null)
                {
                    text = subNode.InnerText;
                }
            }
            return text;
        }

        /// <summary>
        /// Der Wert im Typ des Vorgabewerts; fehlt er oder ist er nicht lesbar, kommt yDefault zurück.
        /// </summary>
        public T Read<T>(string yName, T yDefault)
        {
            string text = GetText(yName);
            if (text == null)
            {
                return yDefault;
            }
            return (T)XmlHelper.ConvertStringToDataType(text, yDefault);
        }

        /// <summary>
        /// Wie <see cref="Read{T}"/>, der Typ kommt vom aktuellen Wert (null: Text).
        /// yPreferAttributes ist für das Lesen ohne Bedeutung, da beide Formen gelesen werden.
        /// </summary>
        public object ReadObject(string yName, object yCurrent, bool? yPreferAttributes)
        {
            string text = GetText(yName);
            if (text == null)
            {
                return yCurrent;
            }
            return XmlHelper.ConvertStringToDataType(text, yCurrent);
        }

        public void Write(string yName, object yValue)
        {
            WriteObject(yName, yValue, false, null);
        }

        /// <summary>
        /// Schreibt den Wert als Attribut oder Unterknoten; yPreferAttributes null nimmt die
        /// Einstellung des Compactors. Mit ySkipEmpty wird ein leerer Wert nicht geschrieben.
        /// </summary>
        public void WriteObject(string yName, object yValue, bool ySkipEmpty, bool? yPreferAttributes)
        {
            if (ySkipEmpty && XmlHelper.ConvertToString(yValue) == "")
            {
                return;
            }
            if (yPreferAttributes ?? _preferAttributes)
            {
                XmlHelper.SetAttributeValue(yName, yValue, _node, _document);
            }
            else
            {
                XmlHelper.SetSubNodeContent(yName, yValue, _node, _document);
            }
        }

        public void Dispose()
        {
            _node = null;
            _document = null;
        }

        /// <summary>
        /// Objekte eines <see cref="PELMETRAXmlCompactor"/>, die sich selbst in einen Unterknoten
        /// schreiben.
        /// </summary>
        public class PELMETRAXmlCompactorObjects
        {
            private PELMETRAXmlCompactor _parent;

            internal PELMETRAXmlCompactorObjects(PELMETRAXmlCompactor yParent)
            {
                _parent = yParent;
            }

            /// <summary>
            /// Liest das Objekt aus yNode, wenn er selbst yName heisst, sonst aus seinem Unterknoten
            /// yName; false, wenn es keinen solchen Knoten gibt.
            /// </summary>
            public bool ReadSubNode(string yName, IXmlNodeSaveable yObject, XmlNode yNode)
            {
                XmlNode node = (yNode != null && yNode.Name == yName) ? yNode : XmlHelper.GetSubNode(yName, yNode);
                if (node == null)
                {
                    return false;
                }
                yObject.ReadFromXmlNode(node);
                return true;
            }

            /// <summary>
            /// Legt immer einen neuen Unterknoten yName an, so dass mehrere Objekte gleichen Namens
            /// nebeneinander stehen können.
            /// </summary>
            public void WriteNewSubNode(string yName, IXmlNodeSaveable yObject)
            {
                XmlNode node = XmlHelper.CreateSubNode(yName, _parent._node, _parent._document);
                yObject.WriteToXmlNode(node, _parent._document);
            }
        }
    }
}
