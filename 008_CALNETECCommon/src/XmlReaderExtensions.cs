using System;
using System.Globalization;
using System.Xml;

namespace CALNETEC.Common
{
	/// <summary>
	/// Extension helpers on XmlReader: callback-driven walking of an element's children and typed
	/// reads of the current attribute or element content.
	/// </summary>
	public static class XmlReaderExtensions
	{
		/// <summary>
		/// Liest zu einem gegebenen XmlElement (Reader) die XML-Struktur ihrer untergeordneten Elemente XmlElements
		/// (und "ignoriert" alle Elemente, die nicht von den IXmlReaderDeserializable Elementen erkannt werden).
		/// 
		/// Wichtiger Hinweis in Bezug auf Namespaces:
		/// Der Abgleich, ob ein zu behandelndes Element oder ein Attribut von dem übergebene Deserializer (IXmlReaderDeserializable)
		/// erkannt wird, erfolgt aufgrund des LocalName und des NamespaceURI, die mit aus dem LocalName als auch dem NamespaceURI
		/// zusammengesetzten XmlQualifiedName an den Deserializer uebergeben werden.
		/// Ebenfalls arbeiten alle IXmlReaderDeserializable Methoden mit dieser Art von Parameterübergabe.
		/// Sinn daran ist, dass anderenfalls der Namespace unberücksichtigt und ignoriert wird, was in eine
		/// Lesertragödie führt, falls die zu lesende XML-Datei mit nichtdefaultNamespaces arbeitet.
		/// </summary>
		/// <param name="yReader">Das XmlElement, für das alle untergeordneten XML-Elements behandelt werden sollen.</param>
		/// <param name="yDeserializable">Den Deserializer (IXmlReaderDeserializable), der weiß, welche XML-Elemente und Attribute behandlet werden soll.</param>
		public static void PELMETRAPerformReadDaten(this XmlReader yReader, IXmlReaderDeserializable yDeserializable)
		{
			XmlQualifiedName CreateQName() => new XmlQualifiedName(yReader.LocalName, yReader.NamespaceURI);

			// Attributes are handed to the deserializer before the children; MoveToElement puts
			// the reader back so IsEmptyElement and Depth refer to the element again.
			if (yReader.NodeType == XmlNodeType.Element && yReader.HasAttributes && yDeserializable != null)   //Element mit Attributen erkannt?
			{
				if (yReader.MoveToFirstAttribute())
				{
					do
					{
						yDeserializable.DeserializeAttribute(yReader, CreateQName());
					}
					while (yReader.MoveToNextAttribute());
					yReader.MoveToElement(); //Back to the element containing the attributes
				}
			}

			// An empty element has no end tag, so the loop below must not run or it would read
			// past the element.
			if (yReader.IsEmptyElement) //Element ist "<Element />"
			{
				if (yDeserializable != null) //Element ist als <THISElement ... /> dem yDeserializable bekannt
				{
					yDeserializable.DeserializeEmptyElement(yReader, CreateQName());
				}
				return;
			}

			// Depth of the element being read; a nested handler that stops on an end tag at or
			// above this depth sends control back through the inner loop.
			var aRecursionSlot = yReader.Depth;

			while (yReader.Read())   //For the first pass this would probably be "LATGXmlDefinition"
			{
				bool aWorkOnStartElement = true;

				// The inner loop repeats without calling Read when a handler has already moved the
				// reader onto the next node, so that node is not skipped.
				while (aWorkOnStartElement)
				{
					aWorkOnStartElement = false;

					if (yReader.NodeType == XmlNodeType.Element)
					{
						// Position and emptiness of the child before the handler runs, to tell whether the handler moved on
						bool aWasEmpty = yReader.IsEmptyElement;
						long aPosition = GetLinePosition(yReader);
						// Aufgrund Rückgabewert wird entschieden, wie mit einem delegierten Elementelement zu verfahren ist
						if (yDeserializable == null || !yDeserializable.DeserializeElement(yReader, CreateQName()))  //shall one element be skipped? (the handler didn't proceed while returning false)
						{
							// Recursing with a null deserializer consumes the whole unknown
							// subtree, including its end tag.
							PELMETRAPerformReadDaten(yReader, null);  //Skip element: Pass a null-handler for performing skipping of unknown elements
						}
						else if ((yReader.NodeType == XmlNodeType.EndElement) || yReader.IsEmptyElement)
						{
							if (yReader.Depth <= aRecursionSlot) //> LatG-Kontext Element
							{
								aWorkOnStartElement = true;
							}
							else if (yReader.IsEmptyElement && yReader.Depth == aRecursionSlot + 1
								&& (!aWasEmpty || aPosition != GetLinePosition(yReader))) //empty sibling reached by the handler
							{
								aWorkOnStartElement = true;
							}
						}
						else if (!yReader.IsEmptyElement)
						{
							aWorkOnStartElement = true;
						}
					}
					else if (yReader.NodeType == XmlNodeType.EndElement) //May occur when an element without attributes was prior read
					{
						// The end tag of the element being read ends this call, so a caller sees
						// the reader positioned on that end tag.
						return;
					}
				} //while aWorkOnStartElement
			} //while
		} //PELMETRAPerformReadDaten


		/// <summary>
		/// Same walk as the deserializer version, but matching on LocalName only, so namespaces are
		/// ignored.
		/// </summary>
		public static void PELMETRAPerformReadDaten(this XmlReader yReader, Action<string> yAttributeHandler = null, Func<string, bool> yElementHandler = null)
		{
			if (yReader.NodeType == XmlNodeType.Element && yReader.HasAttributes && yAttributeHandler != null)   //Element mit Attributen erkannt?
			{
				if (yReader.MoveToFirstAttribute())
				{
					do
					{
						yAttributeHandler(yReader.LocalName);
					}
					while (yReader.MoveToNextAttribute());
					yReader.MoveToElement(); //Back to the element containing the attributes
				}
			}

			if (yReader.IsEmptyElement) //Element ist "<Element />"
			{
				return;
			}

			var aRecursionSlot = yReader.Depth;

			while (yReader.Read())   //For the first pass this would probably be "LATGXmlDefinition"
			{
				bool aWorkOnElement = true;

				while (aWorkOnElement)
				{
					aWorkOnElement = false;

					if (yReader.NodeType == XmlNodeType.Element)
					{
						// Position and emptiness of the child before the handler runs, to tell whether the handler moved on
						bool aWasEmpty = yReader.IsEmptyElement;
						long aPosition = GetLinePosition(yReader);
						if ((yElementHandler == null) || (!yElementHandler(yReader.LocalName)))   //shall one element be skipped? (the handler didn't proceed while returning false)
						{
							// The handler that always returns false makes the recursion skip every
							// child of the unknown element.
							PELMETRAPerformReadDaten(yReader, null, s => false);  //Skip element: Pass a dummy-handler for performing skipping of unknown elements
						}
						else if ((yReader.NodeType == XmlNodeType.EndElement) || yReader.IsEmptyElement)
						{
							if (yReader.Depth <= aRecursionSlot) //> LatG-Kontext Element
							{
								aWorkOnElement = true;
							}
							else if (yReader.IsEmptyElement && yReader.Depth == aRecursionSlot + 1
								&& (!aWasEmpty || aPosition != GetLinePosition(yReader))) //empty sibling reached by the handler
							{
								aWorkOnElement = true;
							}
						}
						else if (!yReader.IsEmptyElement)
						{
							aWorkOnElement = true;
						}
					}
					else if (yReader.NodeType == XmlNodeType.EndElement) //May occur when an element without attributes was prior read
					{
						return;
					}
				} //while aWorkOnStartElements
			} //while
		} //PELMETRAPerformReadDaten

		/// <summary>
		/// Line and column of the reader in one value, 0 for a reader without line info.
		/// </summary>
		private static long GetLinePosition(XmlReader yReader)
		{
			IXmlLineInfo aLineInfo = yReader as IXmlLineInfo;
			return aLineInfo == null ? 0 : ((long)aLineInfo.LineNumber << 32) | (uint)aLineInfo.LinePosition;
		}

		public static Double? PELMETRAReadDouble_(this XmlReader yRdr)
		{
			Double? aDouble = null;
			// NumberStyles.Any with the invariant culture accepts "." as the decimal point and
			// allows grouping, currency and exponents; any failure gives null.
			if (Double.TryParse(yRdr.PELMETRAReadString(""), NumberStyles.Any, CultureInfo.InvariantCulture, out double aRes))
			{
				aDouble = aRes;
			}
			return aDouble;
		}

		public static Double PELMETRAReadDouble(this XmlReader yRdr, Double yDefault)
		{
			Double aDouble = yDefault;
			if (Double.TryParse(yRdr.PELMETRAReadString(""), NumberStyles.Any, CultureInfo.InvariantCulture, out double aRes))
			{
				aDouble = aRes;
			}
			return aDouble;
		}

		public static Single? PELMETRAReadAttributeSingle_(this XmlReader yRdr)
		{
			Single? aSingle = null;
			if (Single.TryParse(yRdr.PELMETRAReadString(""), NumberStyles.Any, CultureInfo.InvariantCulture, out float aRes))
			{
				aSingle = aRes;
			}
			return aSingle;
		} // PELMETRAReadAttributeSingle_

		public static Single PELMETRAReadAttributeSingle(this XmlReader yRdr, Single yDefault)
		{
			Single aSingle = yDefault;
			if (Single.TryParse(yRdr.PELMETRAReadString(""), NumberStyles.Any, CultureInfo.InvariantCulture, out float aRes))
			{
				aSingle = aRes;
			}
			return aSingle;
		} // PELMETRAReadAttributeSingle

		public static Decimal? PELMETRAReadDecimal_(this XmlReader yRdr)
		{
			Decimal? aDecimal = null;
			if (Decimal.TryParse(yRdr.PELMETRAReadString(""), NumberStyles.Any, CultureInfo.InvariantCulture, out decimal aRes))
			{
				aDecimal = aRes;
			}
			return aDecimal;
		}

		public static decimal PELMETRAReadDecimal(this XmlReader yRdr, decimal yDefault)
		{
			Decimal aDecimal = yDefault;
			if (Decimal.TryParse(yRdr.PELMETRAReadString(""), NumberStyles.Any, CultureInfo.InvariantCulture, out decimal aRes))
			{
				aDecimal = aRes;
			}
			return aDecimal;
		}

		/// <summary>
		/// On an attribute the reader stays put; on an element ReadElementContentAsString moves
		/// past the end tag, so callers must not Read again afterwards.
		/// </summary>
		public static string PELMETRAReadString(this XmlReader yRdr, string yDefault = "")
		{
			if (yRdr.NodeType == XmlNodeType.Attribute)
			{
				return yRdr.Value ?? yDefault;
			}
			else
			{
				return yRdr.ReadElementContentAsString() ?? yDefault;
			}
		} // PELMETRAReadString

		public static DateTime PELMETRAReadDateTime(this XmlReader yRdr, DateTime? yDefault = null,
			XMLFormatHint yFormatHint = XMLFormatHint.xsDateTime)
		{
			var aDefaultValue = yDefault ?? DateTime.MinValue;
			return (DateTime)XmlHelper.ConvertStringToDataType(yRdr.PELMETRAReadString(""), aDefaultValue);
		} // PELMETRAReadDateTime

		public static Guid PELMETRAReadGuid(this XmlReader yRdr)
		{
			return (Guid)(XmlHelper.ConvertStringToDataType(yRdr.PELMETRAReadString(""), Guid.Empty));
		} // PELMETRAReadGuid

		public static int PELMETRAReadInt32(this XmlReader yRdr, int yDefaultValue)
		{
			return (int)XmlHelper.ConvertStringToDataType(yRdr.PELMETRAReadString(""), yDefaultValue);
		}

		public static Int64 PELMETRAReadInt64(this XmlReader yRdr, Int64 yDefaultValue)
		{
			return (Int64)XmlHelper.ConvertStringToDataType(yRdr.PELMETRAReadString(""), yDefaultValue);
		}

		public static T PELMETRAReadEnumAsInt32<T>(this XmlReader yRdr, T yDefaultValue) where T : struct, IConvertible
		{
			int aDefInt32 = Convert.ToInt32(yDefaultValue);
			// The int is boxed and unboxed as T, which works only when the underlying type of T is
			// int; for other underlying types the cast throws.
			return (T)(object)PELMETRAReadInt32(yRdr, aDefInt32);
		}

		public static T PELMETRAReadEnumAsInt64<T>(this XmlReader yRdr, T yDefaultValue) where T : struct, IConvertible
		{
			Int64 aDefInt64 = Convert.ToInt64(yDefaultValue);
			return (T)(object)PELMETRAReadInt64(yRdr, aDefInt64);
		}

		public static void E2XReadBase64ToStream(this XmlReader yReader, TransferStream yTFS)
		{
			yTFS.ClearContent();
			// 85000 bytes is close to the threshold at which .NET places arrays on the large
			// object heap.
			byte[] aBufBytes = new byte[85000];
			int aRead = 0;
			do
			{
				// ReadElementContentAsBase64 returns 0 once the content is exhausted, which ends
				// the loop and leaves the reader after the element.
				aRead = yReader.ReadElementContentAsBase64(aBufBytes, 0, aBufBytes.Length);
				if (aRead > 0)
				{
					yTFS.Write(aBufBytes, 0, aRead);
				}
			}
			while (aRead > 0);
			// The stream is rewound so that the consumer reads from the first decoded byte.
			yTFS.Rewind(); //set position of transmission stream to beginning
		} // E2XReadBase64ToStream
	} // XmlReaderExtensions
} // CALNETEC.Common
