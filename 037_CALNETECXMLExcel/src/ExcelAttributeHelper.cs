/*
 * Converts between the Excel enum values and the strings stored in spreadsheet XML attributes.
 * Eight static Hashtables each map a boxed enum value to its attribute text. Each table is built
 * on first use by its property and then kept. GetAttributWertFromEnum reads a table forward when
 * an attribute is written, and GetEnumFromAttributWert scans it backward when one is parsed; both
 * fall back to a default the caller gives. ExcelBorder uses the border position and line style
 * tables this way.
 */
using System;
using System.Collections;
using CALNETEC.Common;

namespace CALNETEC.XML.Excel
{
	public class ExcelAttributeHelper
	{
		/// <summary>
		/// Each table field stays null until its property is first read; the getter then fills it
		/// and returns the same instance on every later call, so a caller that changes a returned
		/// table changes it for all later lookups.
		/// </summary>
		private static Hashtable _htAttributeValueByExcelHorizontalAlignment;
		private static Hashtable _htAttributeValueByExcelVerticalAlignment;
		private static Hashtable _htAttributeValueByExcelBorderPosition;
		private static Hashtable _htAttributeValueByExcelLineStyle;
		private static Hashtable _htAttributeValueByExcelUnderlineStyle;
		private static Hashtable _htAttributeValueByExcelTextVerticalAlignType;
		private static Hashtable _htAttributeValueByExcelPatternType;
		private static Hashtable _htAttributeValueByExcelLayoutOrientationType;

		/// <summary>
		/// Looks up the attribute string for an enum value. A missing key returns yDefault, but a
		/// key that is present with a null or non-string value returns null, because the default is
		/// used only when the cast gives null and the key is also absent. Keys are boxed enums, so
		/// the value must be of the table's own enum type: a boxed int with the same number is not
		/// equal and falls to the default.
		/// </summary>
		public static string GetAttributWertFromEnum(object yEnum, Hashtable yHT, string yDefault)
		{
			string sAttributeValue = yHT[yEnum] as string;
			if ((sAttributeValue == null) && (!yHT.ContainsKey(yEnum)))
				return yDefault;
			return sAttributeValue;
		}
		
		/// <summary>
		/// Reverse lookup by a linear scan over every entry. The comparison ignores case, so
		/// "center" or "CENTER" both return ExcelHorizontalAlignment.Center from the horizontal
		/// table. Entries whose value is not a string are skipped. If nothing matches, including
		/// when yAttributwert is null, yDefault is returned. Hashtable enumeration order is not
		/// defined, so if two keys shared a string either could come back; the shown tables use
		/// distinct strings.
		/// </summary>
		public static object GetEnumFromAttributWert(string yAttributwert, Hashtable yHashtable, object yDefault)
		{
			foreach (DictionaryEntry de in yHashtable)
			{
				string sAttributeHT = de.Value as string;
				if (sAttributeHT == null)
					continue;
				if (string.Compare(sAttributeHT,yAttributwert, true)==0)
					return de.Key;
			}
			return yDefault;
		}

		/// <summary>
		/// Horizontal alignment table; each string is spelled the same as its enum member.
		/// </summary>
		public static Hashtable HTAttributeValueByExcelHorizontalAlignment
		{
			get
			{
				if (_htAttributeValueByExcelHorizontalAlignment == null)
				{
					_htAttributeValueByExcelHorizontalAlignment = new Hashtable();
					_htAttributeValueByExcelHorizontalAlignment[ExcelHorizontalAlignment.Automatic] = "Automatic";
					_htAttributeValueByExcelHorizontalAlignment[ExcelHorizontalAlignment.Center] = "Center";
					_htAttributeValueByExcelHorizontalAlignment[ExcelHorizontalAlignment.CenterAcrossSelection] = "CenterAcrossSelection";
					_htAttributeValueByExcelHorizontalAlignment[ExcelHorizontalAlignment.Distributed] = "Distributed";
					_htAttributeValueByExcelHorizontalAlignment[ExcelHorizontalAlignment.Fill] = "Fill";
					_htAttributeValueByExcelHorizontalAlignment[ExcelHorizontalAlignment.Justify] = "Justify";
					_htAttributeValueByExcelHorizontalAlignment[ExcelHorizontalAlignment.JustifyDistributed] = "JustifyDistributed";
					_htAttributeValueByExcelHorizontalAlignment[ExcelHorizontalAlignment.Left] = "Left";
					_htAttributeValueByExcelHorizontalAlignment[ExcelHorizontalAlignment.Right] = "Right";
				}
				return _htAttributeValueByExcelHorizontalAlignment;
			}
		}

		public static Hashtable HTAttributeValueByExcelVerticalAlignment
		{
			get
			{
				if (_htAttributeValueByExcelVerticalAlignment == null)
				{
					_htAttributeValueByExcelVerticalAlignment = new Hashtable();
					_htAttributeValueByExcelVerticalAlignment[ExcelVerticalAlignment.Automatic] = "Automatic";
					_htAttributeValueByExcelVerticalAlignment[ExcelVerticalAlignment.Center] = "Center";
					_htAttributeValueByExcelVerticalAlignment[ExcelVerticalAlignment.Distributed] = "Distributed";
					_htAttributeValueByExcelVerticalAlignment[ExcelVerticalAlignment.Justify] = "Justify";
					_htAttributeValueByExcelVerticalAlignment[ExcelVerticalAlignment.JustifyDistributed] = "JustifyDistributed";
					_htAttributeValueByExcelVerticalAlignment[ExcelVerticalAlignment.Bottom] = "Bottom";
					_htAttributeValueByExcelVerticalAlignment[ExcelVerticalAlignment.Top] = "Top";
				}
				return _htAttributeValueByExcelVerticalAlignment;
			}
		}

		/// <summary>
		/// Border position strings; ExcelBorder parses ss:Position through this table and writes it
		/// back with "Left" as the fallback text.
		/// </summary>
		public static Hashtable HTAttributeValueByExcelBorderPosition
		{
			get
			{
				if (_htAttributeValueByExcelBorderPosition == null)
				{
					_htAttributeValueByExcelBorderPosition = new Hashtable();
					_htAttributeValueByExcelBorderPosition[ExcelBorderPosition.Left] = "Left";
					_htAttributeValueByExcelBorderPosition[ExcelBorderPosition.Right] = "Right";
					_htAttributeValueByExcelBorderPosition[ExcelBorderPosition.Top] = "Top";
					_htAttributeValueByExcelBorderPosition[ExcelBorderPosition.Bottom] = "Bottom";
					_htAttributeValueByExcelBorderPosition[ExcelBorderPosition.DiagonalLeft] = "DiagonalLeft";
					_htAttributeValueByExcelBorderPosition[ExcelBorderPosition.DiagonalRight] = "DiagonalRight";
				}
				return _htAttributeValueByExcelBorderPosition;
			}
		}

		/// <summary>
		/// Line style table, used by ExcelBorder.LineStyle in both directions; Continuous is stored
		/// here as "Continuous".
		/// </summary>
		public static Hashtable HTAttributeValueByExcelLineStyle
		{
			get
			{
				if (_htAttributeValueByExcelLineStyle == null)
				{
					_htAttributeValueByExcelLineStyle = new Hashtable();
					_htAttributeValueByExcelLineStyle[ExcelLineStyle.None] = "None";
					_htAttributeValueByExcelLineStyle[ExcelLineStyle.Continuous] = "Continuous";
					_htAttributeValueByExcelLineStyle[ExcelLineStyle.Dash] = "Dash";
					_htAttributeValueByExcelLineStyle[ExcelLineStyle.DashDot] = "DashDot";
					_htAttributeValueByExcelLineStyle[ExcelLineStyle.DashDotDot] = "DashDotDot";
					_htAttributeValueByExcelLineStyle[ExcelLineStyle.Dot] = "Dot";
					_htAttributeValueByExcelLineStyle[ExcelLineStyle.Double] = "Double";
					_htAttributeValueByExcelLineStyle[ExcelLineStyle.SlantDashDot] = "SlantDashDot";
				}
				return _htAttributeValueByExcelLineStyle;
			}
		}

		public static Hashtable HTAttributeValueByExcelUnderlineStyle
		{
			get
			{
				if (_htAttributeValueByExcelUnderlineStyle == null)
				{
					_htAttributeValueByExcelUnderlineStyle = new Hashtable();
					_htAttributeValueByExcelUnderlineStyle[ExcelUnderlineStyle.None] = "None";
					_htAttributeValueByExcelUnderlineStyle[ExcelUnderlineStyle.Double] = "Double";
					_htAttributeValueByExcelUnderlineStyle[ExcelUnderlineStyle.DoubleAccounting] = "DoubleAccounting";
					_htAttributeValueByExcelUnderlineStyle[ExcelUnderlineStyle.Single] = "Single";
					_htAttributeValueByExcelUnderlineStyle[ExcelUnderlineStyle.SingleAccounting] = "SingleAccounting";
				}
				return _htAttributeValueByExcelUnderlineStyle;
			}
		}

		/// <summary>
		/// Sub- and superscript alignment; None has its own entry, so it converts to "None" rather
		/// than to a caller's default.
		/// </summary>
		public static Hashtable HTAttributeValueByExcelTextVerticalAlignType
		{
			get
			{
				if (_htAttributeValueByExcelTextVerticalAlignType == null)
				{
					_htAttributeValueByExcelTextVerticalAlignType = new Hashtable();
					_htAttributeValueByExcelTextVerticalAlignType[ExcelTextVerticalAlignType.None] = "None";
					_htAttributeValueByExcelTextVerticalAlignType[ExcelTextVerticalAlignType.Subscript] = "Subscript";
					_htAttributeValueByExcelTextVerticalAlignType[ExcelTextVerticalAlignType.Superscript] = "Superscript";
				}
				return _htAttributeValueByExcelTextVerticalAlignType;
			}
		}

		/// <summary>
		/// Nineteen entries, the largest table, so a reverse lookup may compare against all
		/// nineteen before falling back to the default.
		/// </summary>
		public static Hashtable HTAttributeValueByExcelPatternType
		{
			get
			{
				if (_htAttributeValueByExcelPatternType == null)
				{
					_htAttributeValueByExcelPatternType = new Hashtable();
					_htAttributeValueByExcelPatternType[ExcelPatternType.None] = "None";
					_htAttributeValueByExcelPatternType[ExcelPatternType.Solid] = "Solid";
					_htAttributeValueByExcelPatternType[ExcelPatternType.Gray75] = "Gray75";
					_htAttributeValueByExcelPatternType[ExcelPatternType.Gray50] = "Gray50";
					_htAttributeValueByExcelPatternType[ExcelPatternType.Gray25] = "Gray25";
					_htAttributeValueByExcelPatternType[ExcelPatternType.Gray125] = "Gray125";
					_htAttributeValueByExcelPatternType[ExcelPatternType.Gray0625] = "Gray0625";
					_htAttributeValueByExcelPatternType[ExcelPatternType.HorzStripe] = "HorzStripe";
					_htAttributeValueByExcelPatternType[ExcelPatternType.VertStripe] = "VertStripe";
					_htAttributeValueByExcelPatternType[ExcelPatternType.ReverseDiagStripe] = "ReverseDiagStripe";
					_htAttributeValueByExcelPatternType[ExcelPatternType.DiagStripe] = "DiagStripe";
					_htAttributeValueByExcelPatternType[ExcelPatternType.DiagCross] = "DiagCross";
					_htAttributeValueByExcelPatternType[ExcelPatternType.ThickDiagCross] = "ThickDiagCross";
					_htAttributeValueByExcelPatternType[ExcelPatternType.ThinHorzStripe] = "ThinHorzStripe";
					_htAttributeValueByExcelPatternType[ExcelPatternType.ThinVertStripe] = "ThinVertStripe";
					_htAttributeValueByExcelPatternType[ExcelPatternType.ThinReverseDiagStripe] = "ThinReverseDiagStripe";
					_htAttributeValueByExcelPatternType[ExcelPatternType.ThinDiagStripe] = "ThinDiagStripe";
					_htAttributeValueByExcelPatternType[ExcelPatternType.ThinHorzCross] = "ThinHorzCross";
					_htAttributeValueByExcelPatternType[ExcelPatternType.ThinDiagCross] = "ThinDiagCross";
				}
				return _htAttributeValueByExcelPatternType;
			}
		}

		/// <summary>
		/// Only two orientations are mapped; any other attribute text parsed through this table
		/// yields the caller's default.
		/// </summary>
		public static Hashtable HTAttributeValueByExcelLayoutOrientationType
		{
			get
			{
				if (_htAttributeValueByExcelLayoutOrientationType == null)
				{
					_htAttributeValueByExcelLayoutOrientationType = new Hashtable();
					_htAttributeValueByExcelLayoutOrientationType[ExcelLayoutOrientationType.Portrait] = "Portrait";
					_htAttributeValueByExcelLayoutOrientationType[ExcelLayoutOrientationType.Landscape] = "Landscape";
				}
				return _htAttributeValueByExcelLayoutOrientationType;
			}
		}
	}
}
