/*
 * Extension methods that write one typed value as an XML attribute or as a simple element. Each
 * value is first turned into text by XmlHelper.ConvertToString, which also gets a format hint for
 * attributes. That text is then passed to the matching XmlWriter.WriteAttributeString or
 * WriteElementString overload. Every type comes in three overloads: local name only, local name
 * with namespace URI, and prefix with local name and namespace URI. The attribute writers must be
 * called while the writer is inside an element's start tag, that is, after WriteStartElement and
 * before any content.
 */
using System;
using System.Xml;

namespace CALNETEC.Common
{
	/// <summary>
	/// These extension method allow to write attributes to XmlWriter within strict static type context, where it is
	/// needed to pass the value type as a parameter.
	/// </summary>
	public static class XmlWriterExtensions
	{
		/// <summary>
		/// DateTime is the only type whose default hint is xsDateTime; every other attribute writer
		/// defaults to XMLFormatHint.XmlDefaultFormat.
		/// </summary>
		public static void PELMETRAWriteAttributeDateTime(this XmlWriter yWriter, string yLocalName, System.DateTime yWert,
												  XMLFormatHint yFormat = XMLFormatHint.xsDateTime)
		{
			yWriter.WriteAttributeString(yLocalName, XmlHelper.ConvertToString(yWert, yFormat));
		} // PELMETRAWriteAttributeDateTime

		/// <summary>
		/// When only a namespace URI is given, the writer uses a prefix already bound to it in
		/// scope or declares one of its own; an empty URI writes the attribute in no namespace.
		/// </summary>
		public static void PELMETRAWriteAttributeDateTime(this XmlWriter yWriter, string yLocalName, string yNS, System.DateTime yWert,
												  XMLFormatHint yFormat = XMLFormatHint.xsDateTime)
		{
			yWriter.WriteAttributeString(yLocalName, yNS, XmlHelper.ConvertToString(yWert, yFormat));
		} // PELMETRAWriteAttributeDateTime

		/// <summary>
		/// The given prefix is written as is; if it is not yet bound to yNS in scope, the writer
		/// adds the xmlns declaration itself.
		/// </summary>
		public static void PELMETRAWriteAttributeDateTime(this XmlWriter yWriter, string yPrefix, string yLocalName, string yNS, System.DateTime yWert,
													 XMLFormatHint yFormat = XMLFormatHint.xsDateTime)
		{
			// The value is converted before WriteAttributeString runs, so the writer only ever
			// receives the finished string.
			yWriter.WriteAttributeString(yPrefix, yLocalName, yNS, XmlHelper.ConvertToString(yWert, yFormat));
		} // PELMETRAWriteAttributeDateTime

		/// <summary>
		/// PELMETRAReadGuid reads such a value back and passes Guid.Empty as its default to
		/// XmlHelper.ConvertStringToDataType.
		/// </summary>
		public static void PELMETRAWriteAttributeGuid(this XmlWriter yWriter, string yLocalName, System.Guid yWert,
												 XMLFormatHint yFormat = XMLFormatHint.XmlDefaultFormat)
		{
			yWriter.WriteAttributeString(yLocalName, XmlHelper.ConvertToString(yWert, yFormat));
		} // PELMETRAWriteAttributeGuid

		public static void PELMETRAWriteAttributeGuid(this XmlWriter yWriter, string yLocalName, string yNS, System.Guid yWert,
												 XMLFormatHint yFormat = XMLFormatHint.XmlDefaultFormat)
		{
			yWriter.WriteAttributeString(yLocalName, yNS, XmlHelper.ConvertToString(yWert, yFormat));
		} // PELMETRAWriteAttributeGuid

		/// <summary>
		/// Prefix handling is the same as in the three-part DateTime overload.
		/// </summary>
		public static void PELMETRAWriteAttributeGuid(this XmlWriter yWriter, string yPrefix, string yLocalName, string yNS, System.Guid yWert,
												 XMLFormatHint yFormat = XMLFormatHint.XmlDefaultFormat)
		{
			yWriter.WriteAttributeString(yPrefix, yLocalName, yNS, XmlHelper.ConvertToString(yWert, yFormat));
		} // PELMETRAWriteAttributeGuid

		/// <summary>
		/// XMLBoolean and bool have separate overload sets, so the static type of the value decides
		/// which ConvertToString overload is called.
		/// </summary>
		public static void PELMETRAWriteAttributeXMLBoolean(this XmlWriter yWriter, string yLocalName, XMLBoolean yWert,
													   XMLFormatHint yFormat = XMLFormatHint.XmlDefaultFormat)
		{
			yWriter.WriteAttributeString(yLocalName, XmlHelper.ConvertToString(yWert, yFormat));
		} // PELMETRAWriteAttributeXMLBoolean

		public static void PELMETRAWriteAttributeXMLBoolean(this XmlWriter yWriter, string yLocalName, string yNS, XMLBoolean yWert,
													   XMLFormatHint yFormat = XMLFormatHint.XmlDefaultFormat)
		{
			yWriter.WriteAttributeString(yLocalName, yNS, XmlHelper.ConvertToString(yWert, yFormat));
		} // PELMETRAWriteAttributeXMLBoolean

		public static void PELMETRAWriteAttributeXMLBoolean(this XmlWriter yWriter, string yPrefix, string yLocalName, string yNS, XMLBoolean yWert,
													   XMLFormatHint yFormat = XMLFormatHint.XmlDefaultFormat)
		{
			yWriter.WriteAttributeString(yPrefix, yLocalName, yNS, XmlHelper.ConvertToString(yWert, yFormat));
		} // PELMETRAWriteAttributeXMLBoolean

		/// <summary>
		/// A plain bool argument selects this set; the text written for true and false comes from
		/// ConvertToString.
		/// </summary>
		public static void PELMETRAWriteAttributeBoolean(this XmlWriter yWriter, string yLocalName, bool yWert,
													   XMLFormatHint yFormat = XMLFormatHint.XmlDefaultFormat)
		{
			yWriter.WriteAttributeString(yLocalName, XmlHelper.ConvertToString(yWert, yFormat));
		} // PELMETRAWriteAttributeBoolean

		public static void PELMETRAWriteAttributeBoolean(this XmlWriter yWriter, string yLocalName, string yNS, bool yWert,
													   XMLFormatHint yFormat = XMLFormatHint.XmlDefaultFormat)
		{
			yWriter.WriteAttributeString(yLocalName, yNS, XmlHelper.ConvertToString(yWert, yFormat));
		} // PELMETRAWriteAttributeBoolean

		public static void PELMETRAWriteAttributeBoolean(this XmlWriter yWriter, string yPrefix, string yLocalName, string yNS, bool yWert,
													   XMLFormatHint yFormat = XMLFormatHint.XmlDefaultFormat)
		{
			yWriter.WriteAttributeString(yPrefix, yLocalName, yNS, XmlHelper.ConvertToString(yWert, yFormat));
		} // PELMETRAWriteAttributeBoolean

		/// <summary>
		/// On the read side, PELMETRAReadDecimal parses with NumberStyles.Any and the invariant
		/// culture, and returns its default when parsing fails.
		/// </summary>
		public static void PELMETRAWriteAttributeDecimal(this XmlWriter yWriter, string yLocalName, decimal yWert,
													   XMLFormatHint yFormat = XMLFormatHint.XmlDefaultFormat)
		{
			yWriter.WriteAttributeString(yLocalName, XmlHelper.ConvertToString(yWert, yFormat));
		} // PELMETRAWriteAttributeDecimal

		public static void PELMETRAWriteAttributeDecimal(this XmlWriter yWriter, string yLocalName, string yNS, decimal yWert,
													   XMLFormatHint yFormat = XMLFormatHint.XmlDefaultFormat)
		{
			yWriter.WriteAttributeString(yLocalName, yNS, XmlHelper.ConvertToString(yWert, yFormat));
		} // PELMETRAWriteAttributeDecimal

		public static void PELMETRAWriteAttributeDecimal(this XmlWriter yWriter, string yPrefix, string yLocalName, string yNS, decimal yWert,
													   XMLFormatHint yFormat = XMLFormatHint.XmlDefaultFormat)
		{
			yWriter.WriteAttributeString(yPrefix, yLocalName, yNS, XmlHelper.ConvertToString(yWert, yFormat));
		} // PELMETRAWriteAttributeDecimal

		/// <summary>
		/// float values are read back by PELMETRAReadAttributeSingle, which parses the same way as
		/// the decimal reader.
		/// </summary>
		public static void PELMETRAWriteAttributeSingle(this XmlWriter yWriter, string yLocalName, float yWert,
													   XMLFormatHint yFormat = XMLFormatHint.XmlDefaultFormat)
		{
			yWriter.WriteAttributeString(yLocalName, XmlHelper.ConvertToString(yWert, yFormat));
		} // PELMETRAWriteAttributeSingle

		public static void PELMETRAWriteAttributeSingle(this XmlWriter yWriter, string yLocalName, string yNS, float yWert,
													   XMLFormatHint yFormat = XMLFormatHint.XmlDefaultFormat)
		{
			yWriter.WriteAttributeString(yLocalName, yNS, XmlHelper.ConvertToString(yWert, yFormat));
		} // PELMETRAWriteAttributeSingle

		public static void PELMETRAWriteAttributeSingle(this XmlWriter yWriter, string yPrefix, string yLocalName, string yNS, float yWert,
													   XMLFormatHint yFormat = XMLFormatHint.XmlDefaultFormat)
		{
			yWriter.WriteAttributeString(yPrefix, yLocalName, yNS, XmlHelper.ConvertToString(yWert, yFormat));
		} // PELMETRAWriteAttributeSingle

		/// <summary>
		/// PELMETRAReadDouble is the matching reader and returns the caller's default for text that
		/// does not parse.
		/// </summary>
		public static void PELMETRAWriteAttributeDouble(this XmlWriter yWriter, string yLocalName, double yWert,
																		XMLFormatHint yFormat = XMLFormatHint.XmlDefaultFormat)
		{
			yWriter.WriteAttributeString(yLocalName, XmlHelper.ConvertToString(yWert, yFormat));
		} // PELMETRAWriteAttributeDouble

		public static void PELMETRAWriteAttributeDouble(this XmlWriter yWriter, string yLocalName, string yNS, double yWert,
																		XMLFormatHint yFormat = XMLFormatHint.XmlDefaultFormat)
		{
			yWriter.WriteAttributeString(yLocalName, yNS, XmlHelper.ConvertToString(yWert, yFormat));
		} // PELMETRAWriteAttributeDouble

		public static void PELMETRAWriteAttributeDouble(this XmlWriter yWriter, string yPrefix, string yLocalName, string yNS, double yWert,
																				XMLFormatHint yFormat = XMLFormatHint.XmlDefaultFormat)
		{
			yWriter.WriteAttributeString(yPrefix, yLocalName, yNS, XmlHelper.ConvertToString(yWert, yFormat));
		} // PELMETRAWriteAttributeDouble

		/// <summary>
		/// Enum values stored as Int32 come back through PELMETRAReadEnumAsInt32, which casts the
		/// parsed int to the enum type.
		/// </summary>
		public static void PELMETRAWriteAttributeInt32(this XmlWriter yWriter, string yLocalName, int yWert,
												  XMLFormatHint yFormat = XMLFormatHint.XmlDefaultFormat)
		{
			yWriter.WriteAttributeString(yLocalName, XmlHelper.ConvertToString(yWert, yFormat));
		} // PELMETRAWriteAttributeInt32

		public static void PELMETRAWriteAttributeInt32(this XmlWriter yWriter, string yLocalName, string yNS, int yWert,
												  XMLFormatHint yFormat = XMLFormatHint.XmlDefaultFormat)
		{
			yWriter.WriteAttributeString(yLocalName, yNS, XmlHelper.ConvertToString(yWert, yFormat));
		} // PELMETRAWriteAttributeInt32

		public static void PELMETRAWriteAttributeInt32(this XmlWriter yWriter, string yPrefix, string yLocalName, string yNS, int yWert,
												  XMLFormatHint yFormat = XMLFormatHint.XmlDefaultFormat)
		{
			yWriter.WriteAttributeString(yPrefix, yLocalName, yNS, XmlHelper.ConvertToString(yWert, yFormat));
		} // PELMETRAWriteAttributeInt32

		/// <summary>
		/// WriteElementString writes the start tag, the text and the end tag in one call, so the
		/// element cannot carry attributes; ConvertToString is called here without a format hint.
		/// </summary>
		public static void PELMETRAWriteElementInt32(this XmlWriter yWriter, string yLocalName, int yWert)
		{
			yWriter.WriteElementString(yLocalName, XmlHelper.ConvertToString(yWert));
		} // PELMETRAWriteElementInt32

		/// <summary>
		/// Namespace handling matches the attribute overloads: for an unbound URI, the writer
		/// chooses the prefix.
		/// </summary>
		public static void PELMETRAWriteElementInt32(this XmlWriter yWriter, string yLocalName, string yNS, int yWert)
		{
			yWriter.WriteElementString(yLocalName, yNS, XmlHelper.ConvertToString(yWert));
		} // PELMETRAWriteElementInt32

		/// <summary>
		/// The prefix is written as given, and the writer declares it wherever it is not already in
		/// scope.
		/// </summary>
		public static void PELMETRAWriteElementInt32(this XmlWriter yWriter, string yPrefix, string yLocalName, string yNS, int yWert)
		{
			yWriter.WriteElementString(yPrefix, yLocalName, yNS, XmlHelper.ConvertToString(yWert));
		} // PELMETRAWriteElementInt32

		/// <summary>
		/// The value stays Int64 through ConvertToString, so a value such as 5000000000 is written
		/// in full instead of being narrowed to Int32.
		/// </summary>
		public static void PELMETRAWriteElementInt64(this XmlWriter yWriter, string yLocalName, Int64 yWert)
		{
			yWriter.WriteElementString(yLocalName, XmlHelper.ConvertToString(yWert));
		} // PELMETRAWriteElementInt64

		public static void PELMETRAWriteElementInt64(this XmlWriter yWriter, string yLocalName, string yNS, Int64 yWert)
		{
			yWriter.WriteElementString(yLocalName, yNS, XmlHelper.ConvertToString(yWert));
		} // PELMETRAWriteElementInt64

		/// <summary>
		/// PELMETRAReadInt64 and PELMETRAReadEnumAsInt64 read these elements back and fall back to
		/// the caller's default.
		/// </summary>
		public static void PELMETRAWriteElementInt64(this XmlWriter yWriter, string yPrefix, string yLocalName, string yNS, Int64 yWert)
		{
			yWriter.WriteElementString(yPrefix, yLocalName, yNS, XmlHelper.ConvertToString(yWert));
		} // PELMETRAWriteElementInt64
	} // XmlWriterExtensions
} // CALNETEC.Common
