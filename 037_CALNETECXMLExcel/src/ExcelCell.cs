/*
 * Wraps one spreadsheet Cell element and reads and writes its ss: attributes and its Data child
 * directly in the DOM, so every setter changes the document at once. The column position lives in
 * ss:Index. It is cached in _index and written to the XML only while IndexExplicite is true.
 * ExcelCellCollection assigns implicit positions on load and decides before saving which cells
 * need the attribute. Values go through DataValue or DataValueZ, which map ss:Type and the Data
 * text to and from .NET types, and the typed Get helpers wrap those two with fallbacks.
 */
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using System;
using System.Globalization;
using System.Xml;

namespace CALNETEC.XML.Excel
{
	public class ExcelCell : IXMLNodeBasedObject
	{

		/// <summary>
		/// The Cell element given to the constructor; all attribute and Data access goes through
		/// it.
		/// </summary>
		private XmlNode _xnNode = null;
		/// <summary>
		/// Cached Data child; stays null until a lookup finds one or GetEnsuredDataNode creates it,
		/// and DataValueZ clears it again when it removes the element.
		/// </summary>
		private XmlNode _xnData = null;

		public ExcelCell(XmlNode yNode)
		{
			_xnNode = yNode;
		}

		/// <summary>
		/// True when ss:Index was present on load or a caller asked for it; while false, Index
		/// changes stay in memory only.
		/// </summary>
		private bool _indexExplicite = false;

		/// <summary>
		/// -1 means ss:Index has not been read yet, so the getter keeps rereading the attribute
		/// until a value is assigned.
		/// </summary>
		private int _index = -1;

		#region Attrs

		/// <summary>
		/// Turning it on writes the current position through the Index setter (Index = Index);
		/// turning it off removes ss:Index, leaving the position implicit in the cell's place
		/// within the row.
		/// </summary>
		public bool IndexExplicite
		{
			get { return _indexExplicite; }
			set
			{
				_indexExplicite = value;
				if (_indexExplicite)
				{
					Index = Index;
				}
				else
				{
					XmlHelper.DeleteAttribute("ss:Index", Node);
				}
			}
		}

		/// <summary>
		/// The first read loads ss:Index with -1 as fallback and marks the cell explicit when the
		/// stored value is positive, e.g. ss:Index="4" gives 4 and IndexExplicite true.
		/// </summary>
		public int Index
		{
			get
			{
				if (_index < 0)
				{
					_index = XmlHelper.GetAttributeValue("ss:Index", -1, Node);
					if (_index > 0)
					{
						_indexExplicite = true;
					}
				}
				return _index;
			}
			set
			{
				if (_index < 0)
				{
					// Reading the stored ss:Index first marks a loaded cell as explicit.
					_index = Index;
				}
				_index = value;
				// Implicit positions assigned by the collection leave the XML untouched.
				if (_indexExplicite)
				{
					XmlHelper.SetAttributeValue("ss:Index", _index, Node, Node.OwnerDocument);
				}
			}
		}

		/// <summary>
		/// The text attributes share one rule: the getter returns "" when the attribute is absent,
		/// and setting "" deletes it rather than storing an empty value.
		/// </summary>
		public string ArrayRange
		{
			get
			{
				return XmlHelper.GetAttributeValue("ss:ArrayRange", "", Node);
			}
			set
			{
				if (value == "")
				{
					XmlHelper.DeleteAttribute("ss:ArrayRange", Node);
					return;
				}
				XmlHelper.SetAttributeValue("ss:ArrayRange", value, Node, Node.OwnerDocument);
			}
		}

		public string Formula
		{
			get
			{
				return XmlHelper.GetAttributeValue("ss:Formula", "", Node);
			}
			set
			{
				if (value == "")
				{
					XmlHelper.DeleteAttribute("ss:Formula", Node);
					return;
				}
				XmlHelper.SetAttributeValue("ss:Formula", value, Node, Node.OwnerDocument);
			}
		}

		public string HRef
		{
			get
			{
				return XmlHelper.GetAttributeValue("ss:HRef", "", Node);
			}
			set
			{
				if (value == "")
				{
					XmlHelper.DeleteAttribute("ss:HRef", Node);
					return;
				}
				XmlHelper.SetAttributeValue("ss:HRef", value, Node, Node.OwnerDocument);
			}
		}

		public string HRefScreenTip
		{
			get
			{
				return XmlHelper.GetAttributeValue("ss:HRefScreenTip", "", Node);
			}
			set
			{
				if (value == "")
				{
					XmlHelper.DeleteAttribute("ss:HRefScreenTip", Node);
					return;
				}
				XmlHelper.SetAttributeValue("ss:HRefScreenTip", value, Node, Node.OwnerDocument);
			}
		}

		/// <summary>
		/// Merge counts read as 0 when absent; 0 or any negative value removes the attribute.
		/// </summary>
		public int MergeAcross
		{
			get
			{
				return XmlHelper.GetAttributeValue("ss:MergeAcross", 0, Node);
			}
			set
			{
				if (value <= 0)
				{
					XmlHelper.DeleteAttribute("ss:MergeAcross", Node);
					return;
				}
				XmlHelper.SetAttributeValue("ss:MergeAcross", value, Node, Node.OwnerDocument);
			}
		}

		public int MergeDown
		{
			get
			{
				return XmlHelper.GetAttributeValue("ss:MergeDown", 0, Node);
			}
			set
			{
				if (value <= 0)
				{
					XmlHelper.DeleteAttribute("ss:MergeDown", Node);
					return;
				}
				XmlHelper.SetAttributeValue("ss:MergeDown", value, Node, Node.OwnerDocument);
			}
		}

		public string StyleID
		{
			get
			{
				return XmlHelper.GetAttributeValue("ss:StyleID", "", Node);
			}
			set
			{
				if (value == "")
				{
					XmlHelper.DeleteAttribute("ss:StyleID", Node);
					return;
				}
				XmlHelper.SetAttributeValue("ss:StyleID", value, Node, Node.OwnerDocument);
			}
		}

		#endregion

		#region Data

		/// <summary>
		/// Looks up the Data child without creating it; a miss is not cached, so later calls search
		/// again.
		/// </summary>
		private XmlNode DataNode
		{
			get
			{
				if (_xnData == null)
				{
					_xnData = XmlHelper.GetSubNodeWithNamespace(
						"Data",
						"urn:schemas-microsoft-com:office:spreadsheet",
						Node);
				}
				return _xnData;
			}
		}

		/// <summary>
		/// Used by the write paths: returns the Data child, creating it in the spreadsheet
		/// namespace when missing.
		/// </summary>
		private XmlNode GetEnsuredDataNode()
		{
			if (_xnData == null)
			{
				_xnData = XmlHelper.EnsureSubNodeWithNamespace(
					"Data",
					"urn:schemas-microsoft-com:office:spreadsheet",
					Node,
					Node.OwnerDocument);
			}
			return _xnData;
		}

		/// <summary>
		/// A missing Data element or ss:Type reads as String; any type name other than the four
		/// known ones reads as Error.
		/// </summary>
		public ExcelDataType DataType
		{
			get
			{
				String s = "String";
				if (DataNode != null)
				{
					s = XmlHelper.GetAttributeValue("ss:Type", "String", DataNode);
				}
				switch (s)
				{
					case "String":
						return ExcelDataType.String;
					case "DateTime":
						return ExcelDataType.DateTime;
					case "Boolean":
						return ExcelDataType.Boolean;
					case "Number":
						return ExcelDataType.Number;
					default:
						return ExcelDataType.Error;
				}
			}
			set
			{
				// Enum values outside the four handled cases are written as "Error".
				String s = "Error";
				switch (value)
				{
					case ExcelDataType.Boolean:
						s = "Boolean";
						break;
					case ExcelDataType.String:
						s = "String";
						break;
					case ExcelDataType.DateTime:
						s = "DateTime";
						break;
					case ExcelDataType.Number:
						s = "Number";
						break;
				}
				// GetEnsuredDataNode() is evaluated before DataNode.OwnerDocument, so the Data
				// element exists and is cached by the time its owner document is read.
				XmlHelper.SetAttributeValue("ss:Type", s, GetEnsuredDataNode(), DataNode.OwnerDocument);
			}
		}

		public object DataValue
		{
			get
			{
				// Only the first text child of Data counts; with no Data element the text stays
				// "".
				string sRead = "";
				XmlNode xnWert = XmlHelper.GetSubNodeWithNamespace(
					"Data", "urn:schemas-microsoft-com:office:spreadsheet", Node);
				if (xnWert != null)
				{
					foreach (XmlNode xnChild in xnWert.ChildNodes)
					{
						if (xnChild is XmlText)
						{
							sRead = xnChild.Value;
							break;
						}
					}
				}
				switch (this.DataType)
				{
					case ExcelDataType.DateTime:
						try
						{
							// The text must match one of the listed invariant formats, with or
							// without Z and with zero to three fraction digits; anything else,
							// including empty text, yields DateTime.MinValue.
							return DateTime.ParseExact(sRead,
								new String[] {
											"yyyy-MM-ddTHH:mm:ssZ",
											"yyyy-MM-ddTHH:mm:ss",
											"yyyy-MM-ddTHH:mm:ss.fZ",
											"yyyy-MM-ddTHH:mm:ss.f",
											"yyyy-MM-ddTHH:mm:ss.ffZ",
											"yyyy-MM-ddTHH:mm:ss.ff",
											"yyyy-MM-ddTHH:mm:ss.fffZ",
											"yyyy-MM-ddTHH:mm:ss.fff",
											"yyyy-MM-ddTHH:mmZ",
											"yyyy-MM-ddTHH:mm"
										},
								CultureInfo.InvariantCulture,
								DateTimeStyles.None);
						}
						catch
						{
							return DateTime.MinValue;
						}
					case ExcelDataType.Boolean:
						// Only "1" after trimming is true; "true" or "0" give false.
						return sRead.Trim() == "1";
					case ExcelDataType.Number:
						// Parsed with invariant culture, so "1.5E+001" gives 15; empty or
						// malformed text makes Double.Parse throw, which the typed Get helpers
						// catch.
						return Double.Parse(sRead, NumberStyles.Any, CultureInfo.InvariantCulture);
					default:
						// String and Error cells return their raw text.
						return sRead;
				}
			}
			set
			{
				// The runtime type decides ss:Type first, and the switch below formats by the type
				// just stored, so type and text stay consistent.
				if (value is String)
				{
					DataType = ExcelDataType.String;
				}
				else if (value is DateTime)
				{
					DataType = ExcelDataType.DateTime;
				}
				else if (value is Boolean)
				{
					DataType = ExcelDataType.Boolean;
				}
				else if ((value is SByte)
					|| (value is Int16)
					|| (value is Int32)
					|| (value is Int64)
					|| (value is Byte)
					|| (value is UInt16)
					|| (value is UInt32)
					|| (value is UInt64)
					|| (value is Char)
					|| (value is Single)
					|| (value is Decimal)
					|| (value is Double))
				{
					DataType = ExcelDataType.Number;
				}
				else
				{
					// Any other object is stored with type Error and its ToString text.
					DataType = ExcelDataType.Error;
				}
				String sWrite = "";
				switch (this.DataType)
				{
					case ExcelDataType.DateTime:
						try
						{
							DateTime objWert = (DateTime)value;
							// Written with three fraction digits, a format the getter's list
							// accepts again.
							sWrite = objWert.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture);
						}
						catch
						{
							DateTime objWert = DateTime.MinValue;
							sWrite = objWert.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture);
						}
						break;
					case ExcelDataType.Boolean:
						try
						{
							sWrite = (Boolean)value ? "1" : "0";
						}
						catch
						{
							sWrite = "0";
						}
						break;
					case ExcelDataType.Number:
						if (value is Decimal)
						{
							Decimal nWert = (Decimal)value;
							try
							{
								// Decimals keep exactly four fraction digits, so 12.34567m is
								// written as "12.3457".
								sWrite = nWert.ToString("0.0000", CultureInfo.InvariantCulture);
							}
							catch
							{
								sWrite = "0";
							}
						}
						else
						{
							try
							{
								// Other numbers are converted to double and written in exponent
								// form with 15 fraction digits, e.g. 42 becomes
								// "4.200000000000000E+001".
								sWrite = Convert.ToDouble(value).ToString("E15", CultureInfo.InvariantCulture);
							}
							catch
							{
								sWrite = "0";
							}
						}
						break;
					default:
						sWrite = value.ToString();
						break;
				}
				if (sWrite == null)
				{
					sWrite = "";
				}
				// The first existing text child is reused so other children of Data stay in place;
				// a text node is appended only when none exists.
				XmlNode xnWert = GetEnsuredDataNode();
				XmlText xnText = null;
				foreach (XmlNode xnChild in xnWert.ChildNodes)
				{
					if (xnChild is XmlText)
					{
						xnText = xnChild as XmlText;
						break;
					}
				}
				if (xnText == null)
				{
					xnText = xnWert.OwnerDocument.CreateTextNode(sWrite);
					xnWert.AppendChild(xnText);
				}
				else
				{
					xnText.Value = sWrite;
				}
			}
		}

		/// <summary>
		/// Nullable counterpart of DataValue: null when there is no Data element or no text, the
		/// typed value when the text parses, and otherwise the raw string instead of a default.
		/// </summary>
		public object DataValueZ
		{
			get
			{
				String sRead = null;
				XmlNode xnWert = XmlHelper.GetSubNodeWithNamespace(
					"Data", "urn:schemas-microsoft-com:office:spreadsheet", Node);
				if (xnWert != null)
				{
					foreach (XmlNode xnChild in xnWert.ChildNodes)
					{
						if (xnChild is XmlText)
						{
							sRead = xnChild.Value;
							break;
						}
					}
				}
				if (sRead != null)
				{
					switch (this.DataType)
					{
						case ExcelDataType.DateTime:
							if (DateTime.TryParseExact(sRead,
								new String[] {
											"yyyy-MM-ddTHH:mm:ssZ",
											"yyyy-MM-ddTHH:mm:ss",
											"yyyy-MM-ddTHH:mm:ss.fZ",
											"yyyy-MM-ddTHH:mm:ss.f",
											"yyyy-MM-ddTHH:mm:ss.ffZ",
											"yyyy-MM-ddTHH:mm:ss.ff",
											"yyyy-MM-ddTHH:mm:ss.fffZ",
											"yyyy-MM-ddTHH:mm:ss.fff",
											"yyyy-MM-ddTHH:mmZ",
											"yyyy-MM-ddTHH:mm"
										},
								CultureInfo.InvariantCulture,
								DateTimeStyles.None, out DateTime dtResult))
							{
								return dtResult;
							}
							// A date that fails to parse leaves the switch and comes back as its
							// raw string.
							break;
						case ExcelDataType.Boolean:
							if (!StringHelpers.IsNullOrEmptyTrimmed(sRead))
							{
								return sRead.Trim() == "1";
							}
							// Blank Boolean text is returned as that blank string rather than
							// false.
							break;
						case ExcelDataType.Number:
							if (sRead != null)
							{
								if (Double.TryParse(sRead, NumberStyles.Any, CultureInfo.InvariantCulture, out Double dResult))
								{
									return dResult;
								}
							}
							break;
						default:
							return sRead;
					}
				}
				return sRead;
			}
			set
			{
				String sWrite = null;
				// null is recorded as String but leaves sWrite null, which removes the Data
				// element below.
				if (value == null)
				{
					DataType = ExcelDataType.String;
				}
				else if (value is String)
				{
					DataType = ExcelDataType.String;
				}
				else if (value is DateTime)
				{
					DataType = ExcelDataType.DateTime;
				}
				else if (value is Boolean)
				{
					DataType = ExcelDataType.Boolean;
				}
				else if ((value is SByte)
					|| (value is Int16)
					|| (value is Int32)
					|| (value is Int64)
					|| (value is Byte)
					|| (value is UInt16)
					|| (value is UInt32)
					|| (value is UInt64)
					|| (value is Char)
					|| (value is Single)
					|| (value is Decimal)
					|| (value is Double))
				{
					DataType = ExcelDataType.Number;
				}
				else
				{
					DataType = ExcelDataType.Error;
				}

				switch (this.DataType)
				{
					case ExcelDataType.DateTime:
						try
						{
							DateTime objWert = (DateTime)value;
							sWrite = objWert.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture);
						}
						catch
						{
							DateTime objWert = DateTime.MinValue;
							sWrite = objWert.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture);
						}
						break;
					case ExcelDataType.Boolean:
						try
						{
							sWrite = (Boolean)value ? "1" : "0";
						}
						catch
						{
							sWrite = "0";
						}
						break;
					case ExcelDataType.Number:
						if (value is Decimal)
						{
							Decimal nWert = (Decimal)value;
							try
							{
								sWrite = nWert.ToString("0.0000", CultureInfo.InvariantCulture);
							}
							catch
							{
								sWrite = "0";
							}
						}
						else
						{
							try
							{
								sWrite = Convert.ToDouble(value).ToString("E15", CultureInfo.InvariantCulture);
							}
							catch
							{
								sWrite = "0";
							}
						}
						break;
					default:
						if (value != null)
						{
							sWrite = value.ToString();
						}
						break;
				}
				// Removes the whole Data element, including one the DataType assignment above just
				// created, and clears the cache so later lookups search again.
				if (sWrite == null)
				{
					XmlNode xnWert = XmlHelper.GetSubNodeWithNamespace(
						"Data", "urn:schemas-microsoft-com:office:spreadsheet", Node);
					if (xnWert != null)
					{
						Node.RemoveChild(xnWert);
						_xnData = null;
					}
				}
				else
				{
					XmlNode xnWert = GetEnsuredDataNode();
					XmlText xnText = null;
					foreach (XmlNode xnChild in xnWert.ChildNodes)
					{
						if (xnChild is XmlText)
						{
							xnText = xnChild as XmlText;
							break;
						}
					}
					if (xnText == null)
					{
						xnText = xnWert.OwnerDocument.CreateTextNode(sWrite);
						xnWert.AppendChild(xnText);
					}
					else
					{
						xnText.Value = sWrite;
					}
				}
			}
		}

		/// <summary>
		/// Raw text of the first text child regardless of ss:Type, or "" when there is none.
		/// </summary>
		public string GetStringDataValue()
		{
			string sRead = "";
			XmlNode xnWert = XmlHelper.GetSubNodeWithNamespace(
				"Data", "urn:schemas-microsoft-com:office:spreadsheet", Node);
			if (xnWert != null)
			{
				foreach (XmlNode xnChild in xnWert.ChildNodes)
				{
					if (xnChild is XmlText)
					{
						sRead = xnChild.Value;
						break;
					}
				}
			}
			return sRead;
		}

		/// <summary>
		/// Each typed getter goes through DataValue and returns a default when the cast or
		/// conversion throws, e.g. a String cell read here gives DateTime.MinValue.
		/// </summary>
		public DateTime GetDateTimeDataValue()
		{
			try
			{
				return (DateTime)DataValue;
			}
			catch
			{
				return DateTime.MinValue;
			}
		}

		public Boolean GetBooleanDataValue()
		{
			try
			{
				return (Boolean)DataValue;
			}
			catch
			{
				return false;
			}
		}

		public double GetDoubleDataValue()
		{
			try
			{
				return Convert.ToDouble(DataValue);
			}
			catch
			{
				return 0.0;
			}
		}

		public decimal GetDecimalDataValue()
		{
			try
			{
				return Convert.ToDecimal(DataValue);
			}
			catch
			{
				return Decimal.Zero;
			}
		}

		public Int64 GetInt64DataValue()
		{
			try
			{
				// Rounded to zero decimals first, so 2.6 gives 3; a value outside the Int64 range
				// makes Convert throw and returns 0.
				return Convert.ToInt64(DataHelpers.Round(GetDoubleDataValue(), 0));
			}
			catch
			{
				return 0;
			}
		}

		public Int32 GetInt32DataValue()
		{
			try
			{
				// Same as GetInt64DataValue, with anything outside the Int32 range returning 0.
				return Convert.ToInt32(DataHelpers.Round(GetDoubleDataValue(), 0));
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// The Z getters return null instead of a default whenever DataValueZ has no value of the
		/// needed kind or a conversion throws.
		/// </summary>
		public DateTime? GetDateTimeZDataValue()
		{
			try
			{
				object oWert = DataValueZ;
				if (oWert is DateTime)
				{
					DateTime dWert = (DateTime)oWert;
					return dWert;
				}
			}
			catch { }
			return null;
		}

		public Boolean? GetBooleanDataValueZ()
		{
			try
			{
				object oWert = DataValueZ;
				if (oWert is Boolean)
				{
					Boolean bWert = (Boolean)oWert;
					return bWert;
				}
			}
			catch { }
			return null;
		}

		public Double? GetDoubleDataValueZ()
		{
			try
			{
				// DataValueZ is read twice, reparsing the XML each time; a raw string left over
				// from a failed parse may still convert here, otherwise the result is null.
				if (DataValueZ != null)
				{
					return Convert.ToDouble(DataValueZ);
				}
			}
			catch { }
			return null;
		}

		public Decimal? GetDecimalDataValueZ()
		{
			try
			{
				if (DataValueZ != null)
				{
					return Convert.ToDecimal(DataValueZ);
				}
			}
			catch { }
			return null;
		}

		public Int64? GetInt64DataValueZ()
		{
			try
			{
				Double? dWert = GetDoubleDataValueZ();
				if (dWert.HasValue)
				{
					// Rounds like GetInt64DataValue, but an out-of-range value yields null rather
					// than 0.
					return Convert.ToInt64(DataHelpers.Round(dWert.Value, 0));
				}
			}
			catch { }
			return null;
		}

		public Int32? GetInt32DataValueZ()
		{
			try
			{
				Double? dWert = GetDoubleDataValueZ();
				if (dWert.HasValue)
				{
					return Convert.ToInt32(DataHelpers.Round(dWert.Value, 0));
				}
			}
			catch { }
			return null;
		}

		#endregion

		public XmlNode Node
		{
			get { return _xnNode; }
		}

		/// <summary>
		/// Nothing to tidy per cell; ExcelCellCollection.CleanUpBeforeSave decides which cells keep
		/// ss:Index.
		/// </summary>
		public void CleanUpBeforeSave()
		{

		}
	}
}
