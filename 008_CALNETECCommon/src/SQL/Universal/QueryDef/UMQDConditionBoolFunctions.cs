/*
 * Defines the concrete condition nodes of a query definition. The boolean combinators (AND and OR
 * chains, binary AND and OR, and NOT) only pass their operator keyword and operands to base
 * classes. The tautology condition references nothing and yields an empty expression. Most
 * column-based comparisons differ only in the operator string that CompareOperator returns. The
 * custom condition keeps its operator in a field and round-trips it through an XML attribute after
 * the base XML handling. The LIKE condition can add an ESCAPE clause, and its static helper turns
 * a user search term with * and ? wildcards into a LIKE pattern.
 */
using System;
using System.Collections;
using System.Xml;

namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	#region Chained conditions

	[Serializable]
	public sealed class UMQDAndChainCondition : UMQDChainedConditionBoolFunctionBase
	{
		public UMQDAndChainCondition()
			: this(new UMQDConditionBase[0]) {}
		public UMQDAndChainCondition(params UMQDConditionBase[] yConditions)
			: base(yConditions, "AND") {}
	}

	[Serializable]
	public sealed class UMQDAndCondition : UMQDConditionBoolFunctionBase
	{
		public UMQDAndCondition() {}
		public UMQDAndCondition(UMQDConditionBase yConditionA, UMQDConditionBase yConditionB)
			: base(yConditionA, yConditionB, "AND") {}
	}

	[Serializable]
	public sealed class UMQDOrChainCondition : UMQDChainedConditionBoolFunctionBase
	{
		public UMQDOrChainCondition()
			: this(new UMQDConditionBase[0]) {}
		public UMQDOrChainCondition(params UMQDConditionBase[] yConditions)
			: base(yConditions, "OR") {}
	}

	[Serializable]
	public sealed class UMQDOrCondition : UMQDConditionBoolFunctionBase
	{
		public UMQDOrCondition() {}
		public UMQDOrCondition(UMQDConditionBase yConditionA, UMQDConditionBase yConditionB)
			: base(yConditionA, yConditionB, "OR") {}
	}

	[Serializable]
	public sealed class UMQDNotCondition : UMQDConditionBoolFunctionBase
	{
		public UMQDNotCondition() {}
		public UMQDNotCondition(UMQDConditionBase yCondition)
			: base(null, yCondition, "NOT") {}
	}

	#endregion


	#region Tautology

	[Serializable]
	public sealed class UMQDTautologyCondition : UMQDConditionBase
	{
		public UMQDTautologyCondition() {}

		/// <summary>
		/// Nothing to rename, since this condition references no table or column; for the same
		/// reason it depends on no alias and reports none.
		/// </summary>
		public override void SetStandardTableName(string yTableName) {}

		public override bool DependsOnAlias(string yAlias)
		{
			return false;
		}

		public override string[] GetUsedAliase()
		{
			return new string[0];
		}

		public override void ShiftAliase(Hashtable yNewByOldKey) {}

		public override string GetConditionExpression(string yTableName)
		{
			// Yields an empty expression rather than a predicate.
			return "";
		}

		public override string GetDebugString(int yIndentLevel)
		{
			return Indent(yIndentLevel) + "(Tautologie)";
		}

		protected override void OnCapabilitiesChanged() {}
	}

	#endregion


	#region Custom compare conditions: CustomCompare; IsNull; IsNotNull

	// ReSharper disable once PossibleInfiniteInheritance
	[Serializable]
	public sealed class UMQDCustomCondition : UMQDColumnBasedCompareConditionBase
	{
		/// <summary>
		/// Starts empty, so a parameterless instance reports an empty operator rather than null.
		/// </summary>
		private string _compareOperator = string.Empty;

		public UMQDCustomCondition() {}
		public UMQDCustomCondition(UMQDExpressionBase yLeftExpression, string yCompareOperator,
			UMQDExpressionBase yRightExpression)
			: base(yLeftExpression, yRightExpression)
		{
			// Set after the base constructor has stored both sides; the operator text is used
			// verbatim, with no checking.
			SetCompareOperator(yCompareOperator);
		}

		public UMQDCustomCondition(string yColumnName, string yCompareOperator, object yValue) : base(yColumnName, yValue)
		{
			SetCompareOperator(yCompareOperator);
		}

		public UMQDCustomCondition(string yTableName, string yColumnName, string yCompareOperator, object yValue)
			: base(yTableName, yColumnName, yValue)
		{
			SetCompareOperator(yCompareOperator);
		}

		public override string CompareOperator
		{
			get { return _compareOperator; }
		}


		public void SetCompareOperator(string yOperator)
		{
			_compareOperator = yOperator;
		}

		public override void ReadFromXmlNode(XmlNode yNode)
		{
			base.ReadFromXmlNode(yNode);

			// Read after the base fields; if the attribute is absent the operator falls back to an
			// empty string.
			_compareOperator = XmlHelper.GetAttributeValue("CustomCompareOperator", string.Empty, yNode);
		}

		public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			base.WriteToXmlNode(yNode, yDocument);

			// Stored under the same attribute name that ReadFromXmlNode reads, so a written node
			// restores the operator.
			XmlAttribute attribute = XmlHelper.EnsureAttribute("CustomCompareOperator", yNode, yDocument);
			attribute.Value = _compareOperator;
		}
	}

	[Serializable]
	public sealed class UMQDIsNullCondition : UMQDColumnBasedCompareConditionBase
	{
		public UMQDIsNullCondition() {}
		/// <summary>
		/// The right side is null because the test needs no value; the whole postfix, including its
		/// leading space, serves as the operator text.
		/// </summary>
		public UMQDIsNullCondition(UMQDExpressionBase yLeftExpression) : base(yLeftExpression, null) {}
		public UMQDIsNullCondition(string yColumnName) : base(yColumnName, null) {}
		public UMQDIsNullCondition(string yTableName, string yColumnName) : base(yTableName, yColumnName, null) {}

		public override string CompareOperator
		{
			get { return " is null"; }
		}
	}

	[Serializable]
	public sealed class UMQDIsNotNullCondition : UMQDColumnBasedCompareConditionBase
	{
		public UMQDIsNotNullCondition() {}
		public UMQDIsNotNullCondition(UMQDExpressionBase yLeftExpression) : base(yLeftExpression, null) {}
		public UMQDIsNotNullCondition(string yColumnName) : base(yColumnName, null) {}
		public UMQDIsNotNullCondition(string yTableName, string yColumnName) : base(yTableName, yColumnName, null) {}

		public override string CompareOperator
		{
			get { return " is not null"; }
		}
	}

	#endregion


	#region BasicCompareConditions
	[Serializable]
	public sealed class UMQDEqualCondition : UMQDColumnBasedCompareConditionBase
	{
		public UMQDEqualCondition() {}
		public UMQDEqualCondition(UMQDExpressionBase yLeftExpression, UMQDExpressionBase yRightExpression)
			: base(yLeftExpression, yRightExpression) {}
		public UMQDEqualCondition(string yColumnName, object yValue) : base(yColumnName, yValue) {}
		public UMQDEqualCondition(string yTableName, string yColumnName, object yValue)
			: base(yTableName, yColumnName, yValue) {}

		public override string CompareOperator
		{
			get { return "="; }
		}
	}

	[Serializable]
	public sealed class UMQDLikeCondition : UMQDColumnBasedCompareConditionBase
	{
		/// <summary>
		/// An empty value means no ESCAPE clause is added.
		/// </summary>
		private string _escapeChar = "";

		public UMQDLikeCondition() {}
		public string EscapeChar { get { return _escapeChar; } set { _escapeChar = value; } }

		public UMQDLikeCondition(UMQDExpressionBase yLeftExpression, UMQDExpressionBase yRightExpression)
			: base(yLeftExpression, yRightExpression) {}
		public UMQDLikeCondition(string yColumnName, object yValue) : base(yColumnName, yValue) {}
		public UMQDLikeCondition(string yTableName, string yColumnName, object yValue)
			: base(yTableName, yColumnName, yValue) {}

		public override string CompareOperator
		{
			get { return "LIKE"; }
		}

		protected override string GetAppendix()
		{
			string result = base.GetAppendix();

			// Added only when set; e.g. EscapeChar "!" appends " ESCAPE '!'" after whatever the
			// base appendix returns.
			if (!StringHelpers.IsNullOrEmpty(_escapeChar))
			{
				result += string.Format(" ESCAPE '{0}'", _escapeChar);
			}

			return result;
		}

		#region Suchbegriff für Like vorbereiten

		/// <summary>
		/// Vorherige Funktion mit exakt derselben Signatur
		/// (rückwärts-kompatibel, kann in allen Fällen gleichermaßen eingesetzt werden)
		/// </summary>
		public static string PrepareSuchbegriffForLike(string ySuchbegriff)
		{
			// Same as the three-argument overload with yAutoAppendPercent true, so a trailing
			// percent is added unless the term ends with a pipe; the wildcard flag is discarded.
			bool dummy;
			return PrepareSuchbegriffForLike(ySuchbegriff, out dummy, true);
		}

		/// <summary>
		/// Turns a search term into a LIKE pattern. * becomes %, ? becomes _, the LIKE
		/// metacharacters %, [ and _ are bracketed so they match themselves, and a backslash makes
		/// the next *, ? or backslash literal. E.g. "ab*c" becomes "ab%c", then gets a trailing %,
		/// giving "ab%c%" with yHasWildCards true. "50%|" becomes "50[%]", with no percent added
		/// and yHasWildCards false.
		/// </summary>
		public static string PrepareSuchbegriffForLike(string ySuchbegriff, out bool yHasWildCards, bool yAutoAppendPercent = true)
		{
			yHasWildCards = false;
			// Checked on the trimmed input before conversion; the pipe itself passes through the
			// loop as an ordinary character and is cut off after the result is trimmed.
			bool autoWildcardAn = ySuchbegriff.Trim().EndsWith("|");

			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			// Set by a single backslash and cleared by the next character, so a backslash reaches
			// the output only when doubled: "\\" gives "\".
			bool ignoreNext = false;
			for (int x = 0; x < ySuchbegriff.Length; x++)
			{
				char chr = ySuchbegriff[x];
				switch (chr)
				{
					case '\\':
						if (ignoreNext)
						{
							sb.Append(chr);
							ignoreNext = false;
						}
						else
						{
							ignoreNext = true;
						}
						break;

					case '%':
					case '[':
					case '_':
						// Bracketed whether escaped or not, so these always match literally; a
						// preceding backslash is simply consumed.
						sb.AppendFormat("[{0}]", chr);
						if (ignoreNext)
						{
							ignoreNext = false;
						}
						break;

					case ']':
						// Kept as is; a pending backslash before it is dropped.
						sb.Append(chr);
						ignoreNext = false;
						break;

					case '*':
						if (ignoreNext)
						{
							sb.Append(chr);
							ignoreNext = false;
						}
						else
						{
							// An unescaped * is the any-length wildcard; "\*" yields a literal *.
							sb.Append("%");
							yHasWildCards = true;
						}
						break;

					case '?':
						if (ignoreNext)
						{
							sb.Append(chr);
							ignoreNext = false;
						}
						else
						{
							// An unescaped ? matches exactly one character; "\?" yields a literal
							// ?.
							sb.Append("_");
							yHasWildCards = true;
						}
						break;

					default:
						// A backslash before any other character is dropped: "\a" gives "a".
						sb.Append(chr);
						if (ignoreNext)
						{
							ignoreNext = false;
						}
						break;
				}
			}

			string result = sb.ToString();
			// Trimmed after conversion, so leading and trailing spaces never reach the pattern; a
			// lone trailing backslash leaves no trace.
			result = result.Trim();

			if (autoWildcardAn)
			{
				// Drops exactly the one trailing pipe character; anything before it stays, so "abc
				// |" gives "abc " with its space.
				result = StringHelpers.Left(result, result.Length - "|".Length);
			}
			else if (yAutoAppendPercent)
			{
				// Without a pipe, a trailing % makes the term a prefix match: "abc" gives "abc%".
				result += "%";
				yHasWildCards = true;
			}

			// Doppelt gemoppelte wieder auf einfache zusammenziehen
			while (result.IndexOf("%%") >= 0)
			{
				// Repeated because Replace handles non-overlapping pairs: "a**" becomes "a%%%",
				// one pass leaves "a%%", and the next leaves "a%".
				result = result.Replace("%%", "%");
			}

			return result;
		}

		#endregion
	}

	[Serializable]
	public sealed class UMQDGreaterThanCondition : UMQDColumnBasedCompareConditionBase
	{
		public UMQDGreaterThanCondition() {}
		public UMQDGreaterThanCondition(UMQDExpressionBase yLeftExpression, UMQDExpressionBase yRightExpression)
			: base(yLeftExpression, yRightExpression) {}
		public UMQDGreaterThanCondition(string yColumnName, object yValue) : base(yColumnName, yValue) {}
		public UMQDGreaterThanCondition(string yTableName, string yColumnName, object yValue)
			: base(yTableName, yColumnName, yValue) {}

		public override string CompareOperator
		{
			get { return ">"; }
		}
	}

	[Serializable]
	public sealed class UMQDLessThanCondition : UMQDColumnBasedCompareConditionBase
	{
		public UMQDLessThanCondition() {}
		public UMQDLessThanCondition(UMQDExpressionBase yLeftExpression, UMQDExpressionBase yRightExpression)
			: base(yLeftExpression, yRightExpression) {}
		public UMQDLessThanCondition(string yColumnName, object yValue) : base(yColumnName, yValue) {}
		public UMQDLessThanCondition(string yTableName, string yColumnName, object yValue)
			: base(yTableName, yColumnName, yValue) {}

		public override string CompareOperator
		{
			get { return "<"; }
		}
	}

	[Serializable]
	public sealed class UMQDGreaterThanOrEqualCondition : UMQDColumnBasedCompareConditionBase
	{
		public UMQDGreaterThanOrEqualCondition() {}
		public UMQDGreaterThanOrEqualCondition(UMQDExpressionBase yLeftExpression, UMQDExpressionBase yRightExpression)
			: base(yLeftExpression, yRightExpression) {}
		public UMQDGreaterThanOrEqualCondition(string yColumnName, object yValue) : base(yColumnName, yValue) {}
		public UMQDGreaterThanOrEqualCondition(string yTableName, string yColumnName, object yValue)
			: base(yTableName, yColumnName, yValue) {}

		public override string CompareOperator
		{
			get { return ">="; }
		}
	}

	[Serializable]
	public sealed class UMQDLessThanOrEqualCondition : UMQDColumnBasedCompareConditionBase
	{
		public UMQDLessThanOrEqualCondition() {}
		public UMQDLessThanOrEqualCondition(UMQDExpressionBase yLeftExpression, UMQDExpressionBase yRightExpression)
			: base(yLeftExpression, yRightExpression) {}
		public UMQDLessThanOrEqualCondition(string yColumnName, object yValue) : base(yColumnName, yValue) {}
		public UMQDLessThanOrEqualCondition(string yTableName, string yColumnName, object yValue)
			: base(yTableName, yColumnName, yValue) {}

		public override string CompareOperator
		{
			get { return "<="; }
		}
	}

	[Serializable]
	public sealed class UMQDNotEqualCondition : UMQDColumnBasedCompareConditionBase
	{
		public UMQDNotEqualCondition() {}
		public UMQDNotEqualCondition(UMQDExpressionBase yLeftExpression, UMQDExpressionBase yRightExpression)
			: base(yLeftExpression, yRightExpression) {}
		public UMQDNotEqualCondition(string yColumnName, object yValue) : base(yColumnName, yValue) {}
		public UMQDNotEqualCondition(string yTableName, string yColumnName, object yValue)
			: base(yTableName, yColumnName, yValue) {}

		public override string CompareOperator
		{
			get { return "!="; }
		}
	}

	[Serializable]
	public sealed class UMQDNotGreaterThanCondition : UMQDColumnBasedCompareConditionBase
	{
		public UMQDNotGreaterThanCondition() {}
		public UMQDNotGreaterThanCondition(UMQDExpressionBase yLeftExpression, UMQDExpressionBase yRightExpression)
			: base(yLeftExpression, yRightExpression) {}
		public UMQDNotGreaterThanCondition(string yColumnName, object yValue) : base(yColumnName, yValue) {}
		public UMQDNotGreaterThanCondition(string yTableName, string yColumnName, object yValue)
			: base(yTableName, yColumnName, yValue) {}

		public override string CompareOperator
		{
			get { return "!>"; }
		}
	}

	[Serializable]
	public sealed class UMQDNotLessThanCondition : UMQDColumnBasedCompareConditionBase
	{
		public UMQDNotLessThanCondition() {}
		public UMQDNotLessThanCondition(UMQDExpressionBase yLeftExpression, UMQDExpressionBase yRightExpression)
			: base(yLeftExpression, yRightExpression) {}
		public UMQDNotLessThanCondition(string yColumnName, object yValue) : base(yColumnName, yValue) {}
		public UMQDNotLessThanCondition(string yTableName, string yColumnName, object yValue)
			: base(yTableName, yColumnName, yValue) {}

		public override string CompareOperator
		{
			get { return "!<"; }
		}
	}

	#endregion
}
