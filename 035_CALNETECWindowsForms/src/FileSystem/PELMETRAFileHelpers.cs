using System;
using System.IO;
using System.Text;
using System.Xml;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Windows.Forms.FileSystem
{
    /// <summary>
    /// Reading text and XML files for display, and dates for file names.
    /// </summary>
    public static class PELMETRAFileHelpers
    {
        /// <summary>
        /// Reads the file, at most yMaxLines lines (a negative limit reads all of it); without an
        /// encoding StringHelpers.UnserEncoding is used. Reading errors are not caught.
        /// </summary>
        public static string ReadTextFile(string yFileName, Encoding yEncoding = null, int yMaxLines = -1)
        {
            if (yEncoding == null)
                yEncoding = StringHelpers.UnserEncoding;

            using (StreamReader reader = new StreamReader(yFileName, yEncoding))
            {
                if (yMaxLines < 0)
                    return reader.ReadToEnd();

                StringBuilder text = new StringBuilder();
                int lines = 0;
                while (!reader.EndOfStream && lines < yMaxLines)
                {
                    text.AppendLine(reader.ReadLine());
                    lines++;
                }
                return text.ToString();
            }
        }

        /// <summary>
        /// Re-indents the XML with one tab per level; a document that does not parse gives "" and
        /// the exception is logged.
        /// </summary>
        public static string ReadFromXMLReader(TextReader yReader)
        {
            string result = "";
            ExceptionListener listener = new ExceptionListener("ReadFromXMLReader");
            try
            {
                XmlDocument document = new XmlDocument();
                // With no resolver, external DTDs and entities are not fetched while loading.
                document.XmlResolver = null;
                document.Load(yReader);
                using (StringWriter writer = new StringWriter(new StringBuilder()))
                {
                    XmlTextWriter xmlWriter = new XmlTextWriter(writer);
                    xmlWriter.Formatting = Formatting.Indented;
                    xmlWriter.Indentation = 1;
                    xmlWriter.IndentChar = '\t';
                    document.WriteTo(xmlWriter);
                    xmlWriter.Flush();
                    result = writer.ToString();
                }
            }
            catch (Exception exception)
            {
                result = "";
                listener.AddExceptionInfo(new ExceptionInfo(exception));
            }
            listener.DebugLogIfCatchedExceptions();
            return result;
        }

        /// <summary>
        /// The date as yyyyMMdd, with the time appended after ySeparator as HHmm or HHmmss, e.g.
        /// "20240131_1405".
        /// </summary>
        public static string FormatDateForFileUse(DateTime yDate, bool yShowTime = true, bool yShowSeconds = false, string ySeparator = "_")
        {
            string result = yDate.ToString("yyyyMMdd");
            if (yShowTime)
            {
                result += ySeparator + yDate.ToString(yShowSeconds ? "HHmmss" : "HHmm");
            }
            return result;
        }
    }
}
