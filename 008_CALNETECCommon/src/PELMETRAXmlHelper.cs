/*
 * Converts common values to and from XmlNode attributes and moves IXmlNodeSaveable objects through
 * whole XML documents, files or strings. Attribute helpers come in Get/Set pairs. Each getter
 * takes a default or returns an empty list, while lists are flattened into one attribute, either
 * comma-separated through CommaSeparated or joined with a chosen separator. The document-level
 * methods wrap the object in a root "Document" element. They catch exceptions into an
 * ExceptionListener and log them through DebugLogE instead of throwing. The file methods build on
 * the string and document methods and report success as a bool.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Drawing;
using System.Collections;

namespace CALNETEC.Common
{
    public static class PELMETRAXmlHelper
    {
        public const string DEFAULT_SPLIT_STRING = "¶";

        public static string GetMultiLineString(string yAttributeName, string yDefault, XmlNode yNode)
        {
            return XmlHelper.GetAttributeValue(yAttributeName, yDefault, yNode).Replace(DEFAULT_SPLIT_STRING, "\r\n");
        }

        public static void SetMultiLineString(string yAttributeName, string yValue, XmlNode yNode, XmlDocument yDocument)
        {
            string wert = yValue.Replace("\r\n", DEFAULT_SPLIT_STRING);
            XmlHelper.SetAttributeValue(yAttributeName, wert, yNode, yDocument);
        }

        /// <summary>
        /// T must be an enum whose underlying type is int, because the boxed default is unboxed to
        /// int and the read int is unboxed back to T. A long-based enum throws InvalidCastException
        /// here and needs GetLongEnum.
        /// </summary>
        public static T GetEnum<T>(string yAttributeName, T yDefault, XmlNode yNode)
        {
            return (T)(object)XmlHelper.GetAttributeValue(yAttributeName, (int)(object)yDefault, yNode);
        }

        public static T GetLongEnum<T>(string yAttributeName, T yDefault, XmlNode yNode)
        {
            return (T)(object)XmlHelper.GetAttributeValue(yAttributeName, (Int64)(object)yDefault, yNode);
        }

        /// <summary>
        /// Each comma-separated item goes through ConvertToInt with 0 as the default argument and
        /// is then unboxed to T, so T must be an int-based enum or int itself. A missing attribute
        /// reads as "" and is handed to ParseList.
        /// </summary>
        public static IEnumerable<T> GetEnumList<T>(string yAttributeName, XmlNode yNode)
        {
            string[] stringList = CommaSeparated.ParseList(XmlHelper.GetAttributeValue(yAttributeName, "", yNode));
            List<T> result = new List<T>();
            foreach (string s in stringList)
            {
                T value = (T)(object)DataHelpers.ConvertToInt(s, 0);
                result.Add(value);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Each item goes to the Guid constructor, so one malformed item throws FormatException and
        /// no list is returned.
        /// </summary>
        public static IEnumerable<Guid> GetGuidList(string yAttributeName, XmlNode yNode)
        {
            string[] stringList = CommaSeparated.ParseList(XmlHelper.GetAttributeValue(yAttributeName, "", yNode));
            List<Guid> result = new List<Guid>();
            foreach (string s in stringList)
                result.Add(new Guid(s));
            return result.ToArray();
        }

        public static IEnumerable<int> GetIntegerList(string yAttributeName, XmlNode yNode)
        {
            string[] stringList = CommaSeparated.ParseList(XmlHelper.GetAttributeValue(yAttributeName, "", yNode));
            List<int> result = new List<int>();
            foreach (string s in stringList)
                result.Add(DataHelpers.ConvertToInt(s, 0));
            return result.ToArray();
        }

        public static IEnumerable<string> GetCommaSeparatedStringList(string yAttributeName, XmlNode yNode)
        {
            return CommaSeparated.ParseList(XmlHelper.GetAttributeValue(yAttributeName, "", yNode));
        }

        public static void SetStringList(string yAttributeName, string ySeparator, IEnumerable yList, XmlNode yNode, XmlDocument yDocument)
        {
            var wert = PELMETRAXmlHelper.GetListString(yList, ySeparator);
            XmlHelper.SetAttributeValue(yAttributeName, wert, yNode, yDocument);
        }

        /// <summary>
        /// Items are joined with no escaping, and o.ToString() is called for each item. For
        /// example, [1, 2, 3] with ";" gives "1;2;3", and an empty list gives "". Text that already
        /// contains the separator splits into extra items when read back.
        /// </summary>
        public static string GetListString(IEnumerable yList, string ySeparator)
        {
            StringBuilder sb = new StringBuilder();
            foreach (object o in yList)
            {
                if (sb.Length > 0)
                    sb.Append(ySeparator);
                sb.Append(o.ToString());
            }
            return sb.ToString();
        }

        public static string GetListString(IEnumerable yList)
        {
            return GetListString(yList, DEFAULT_SPLIT_STRING);
        }

        /// <summary>
        /// An empty string gives an empty array rather than one empty item, so an empty list
        /// survives a round trip. StringSplitOptions.None keeps empty pieces, so "a¶¶b" gives "a",
        /// "", "b".
        /// </summary>
        public static string[] SplitListString(string yValue, string ySeparator)
        {
            if (yValue == "")
                return new string[] { };
            else
                return yValue.Split(new string[] { ySeparator }, StringSplitOptions.None);
        }

        public static string[] SplitListString(string yValue)
        {
            return SplitListString(yValue, DEFAULT_SPLIT_STRING);
        }

        public static IEnumerable<string> GetStringList(string yAttributeName, string ySeparator, XmlNode yNode)
        {
            return SplitListString(XmlHelper.GetAttributeValue(yAttributeName, "", yNode), ySeparator);
        }

        public static void SetCommaSeparatedStringList(string yAttributeName, IEnumerable yList, XmlNode yNode, XmlDocument yDocument)
        {
            string s = CommaSeparated.GetList(yList);
            XmlHelper.SetAttributeValue(yAttributeName, s, yNode, yDocument);
        }

        /// <summary>
        /// Every item must be a boxed int; anything else, including an enum value, throws
        /// InvalidCastException while the list is built.
        /// </summary>
        public static void SetIntegerList(string yAttributeName, IEnumerable yList, XmlNode yNode, XmlDocument yDocument)
        {
            List<int> rlist = new List<int>();
            foreach (object o in yList)
                rlist.Add((int)o);
            string s = CommaSeparated.GetList(rlist);
            XmlHelper.SetAttributeValue(yAttributeName, s, yNode, yDocument);
        }

        /// <summary>
        /// Every item must be a boxed Guid, or the cast throws before anything is written.
        /// </summary>
        public static void SetGuidList(string yAttributeName, IEnumerable yList, XmlNode yNode, XmlDocument yDocument)
        {
            List<Guid> rlist = new List<Guid>();
            foreach (object o in yList)
                rlist.Add((Guid)o);
            string s = CommaSeparated.GetList(rlist);
            XmlHelper.SetAttributeValue(yAttributeName, s, yNode, yDocument);
        }

        public static void SetEnum<T>(string yAttributeName, T yValue, XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.SetAttributeValue(yAttributeName, (int)(object)yValue, yNode, yDocument);
        }

        public static void SetLongEnum<T>(string yAttributeName, T yValue, XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.SetAttributeValue(yAttributeName, (Int64)(object)yValue, yNode, yDocument);
        }

        /// <summary>
        /// Expects "x;y" after trimming, and the text is split around ";" by StringHelpers. "10;-5"
        /// gives Point(10, -5). An empty value, no ";", or either side not being an int returns
        /// yDefault rather than throwing.
        /// </summary>
        public static Point GetPoint(string yAttributeName, Point yDefault, XmlNode yNode)
        {
            string svalue = XmlHelper.GetAttributeValue(yAttributeName, "", yNode).Trim();
            if (svalue == "" || (!svalue.Contains(";")))
                return yDefault;

            int x;
            if (!int.TryParse(StringHelpers.LeftUntil(svalue, ";"), out x))
                return yDefault;

            int y;
            if (!int.TryParse(StringHelpers.RightFrom(svalue, ";"), out y))
                return yDefault;

            return new Point(x, y);
        }

        public static void SetPoint(string yAttributeName, Point yValue, XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.SetAttributeValue(yAttributeName, string.Format("{0};{1}", yValue.X, yValue.Y), yNode, yDocument);
        }

        public static Size GetSize(string yAttributeName, Size yDefault, XmlNode yNode)
        {
            string svalue = XmlHelper.GetAttributeValue(yAttributeName, "", yNode).Trim();
            if (svalue == "" || (!svalue.Contains(";")))
                return yDefault;

            int x;
            if (!int.TryParse(StringHelpers.LeftUntil(svalue, ";"), out x))
                return yDefault;

            int y;
            if (!int.TryParse(StringHelpers.RightFrom(svalue, ";"), out y))
                return yDefault;

            return new Size(x, y);
        }

        public static void SetSize(string yAttributeName, Size yValue, XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.SetAttributeValue(yAttributeName, string.Format("{0};{1}", yValue.Width, yValue.Height), yNode, yDocument);
        }

        /// <summary>
        /// Discards the loaded XML text that the three-argument overload returns.
        /// </summary>
        public static bool ReadFromXMLFile(IXmlNodeSaveable yObject, string yFileName)
        {
            string xmlString = "";
            return ReadFromXMLFile(yObject, yFileName, out xmlString);
        }

        /// <summary>
        /// Serialises to a string first and then reparses it into a fresh document to save it. If
        /// WriteToXMLDocumentString failed and returned "", LoadXml throws. That exception is
        /// caught here, so the method returns false rather than throwing.
        /// </summary>
        public static bool WriteToXMLFile(IXmlNodeSaveable yObject, string yFileName)
        {
            bool result = false;
            var exceptionListener = new Exceptions.ExceptionListener("WriteToXMLFile");
            string documentString = WriteToXMLDocumentString(yObject, exceptionListener);
            XmlDocument document = new XmlDocument();

            try
            {
                document.LoadXml(documentString);
                document.Save(yFileName);
                result = true;
            }
            catch (Exception ex)
            {
                exceptionListener.AddExceptionInfo(new Exceptions.ExceptionInfo(ex));
            }

            if (exceptionListener.HasCatchedExceptions)
            {
                result = false;
                DebugLogE.WriteLine("Fehler: Bei Speichern in Datei: {0}!\r\n{1}", yFileName, exceptionListener);
            }
            return result;
        }

        /// <summary>
        /// XmlResolver is set to null, so loading does not resolve external DTDs or entities.
        /// yXMLString is filled from the loaded document before its contents are handed to the
        /// object, so it holds text even if reading the object later fails.
        /// </summary>
        public static bool ReadFromXMLFile(IXmlNodeSaveable yObject, string yFileName, out string yXMLString)
        {
            bool result = false;
            var exceptionListener = new Exceptions.ExceptionListener("ReadFromXMLFile");
            yXMLString = "";
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;

            try
            {
                document.Load(yFileName);
                yXMLString = XmlHelper.GetString(document, true);
                ReadFromXMLDocument(yObject, document, exceptionListener);
                result = true;
            }
            catch (Exception ex)
            {
                exceptionListener.AddExceptionInfo(new Exceptions.ExceptionInfo(ex));
            }

            if (exceptionListener.HasCatchedExceptions)
            {
                result = false;
                DebugLogE.WriteLine("Fehler: Bei Lesen aus der Datei: {0}!\r\n{1}", yFileName, exceptionListener);
            }

            return result;
        }


        /// <summary>
        /// Builds a document whose single root is "Document" and lets the object write into that
        /// root. On any exception the error goes to a sub-listener of yListener, is logged, and ""
        /// is returned.
        /// </summary>
        public static string WriteToXMLDocumentString(IXmlNodeSaveable yObject, Exceptions.ExceptionListener yListener)
        {
            var exceptionListener = yListener.NewSubListener("WriteToXMLDocumentString");
            string result = "";

            try
            {
                XmlDocument document = new XmlDocument();
                XmlNode node = document.CreateElement("Document");
                document.AppendChild(node);

                yObject.WriteToXmlNode(node, document);

                result = XmlHelper.GetString(document, true);
            }
            catch (Exception e)
            {
                exceptionListener.AddExceptionInfo(new Exceptions.ExceptionInfo(e));
            }

            if (exceptionListener.HasCatchedExceptions)
            {
                DebugLogE.WriteLine("Fehler: Bei Schreiben in den Dokumentstring!\r\n{0}", exceptionListener);
            }

            return result;
        }

        /// <summary>
        /// Parses the string with no resolver and hands the "Document" subnode to the object.
        /// Exceptions are caught and logged only, so yObject may be left partly read.
        /// </summary>
        public static void ReadFromXMLDocumentString(IXmlNodeSaveable yObject, string yDokumentString, Exceptions.ExceptionListener yListener)
        {
            var exceptionListener = yListener.NewSubListener("ReadFromXMLDocumentString");
            try
            {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.LoadXml(yDokumentString);
                XmlNode node = XmlHelper.GetSubNode("Document", document);
                yObject.ReadFromXmlNode(node);
            }
            catch (Exception e)
            {
                exceptionListener.AddExceptionInfo(new Exceptions.ExceptionInfo(e));
            }

            if (exceptionListener.HasCatchedExceptions)
            {
                DebugLogE.WriteLine("Fehler: Bei Lesen aus Dokumentstring!\r\n{0}", exceptionListener);
            }
        }


        /// <summary>
        /// Uses the same "Document" root as the writer. Errors are only recorded on a sub-listener
        /// of yListener and logged, never rethrown.
        /// </summary>
        public static void ReadFromXMLDocument(IXmlNodeSaveable yObject, XmlDocument yDokument, Exceptions.ExceptionListener yListener)
        {
            var exceptionListener = yListener.NewSubListener("ReadFromXMLDocument");
            try
            {
                XmlNode node = XmlHelper.GetSubNode("Document", yDokument);
                yObject.ReadFromXmlNode(node);
            }
            catch (Exception e)
            {
                exceptionListener.AddExceptionInfo(new Exceptions.ExceptionInfo(e));
            }

            if (exceptionListener.HasCatchedExceptions)
            {
                DebugLogE.WriteLine("Fehler: Bei Lesen aus Dokument!\r\n{0}", exceptionListener);
            }
        }

    }

}
