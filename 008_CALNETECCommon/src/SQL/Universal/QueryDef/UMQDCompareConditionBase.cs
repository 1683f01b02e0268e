/*
 * Models a binary comparison made of a left expression, an operator that the derived class
 * supplies through CompareOperator, a right expression and an optional suffix from GetAppendix.
 * When a derived class sets ReplacementCondition, GetConditionExpression, GetDebugString and
 * Parameters use that condition instead of the comparison. Alias queries, table-name handling,
 * capability handling and XML still visit the expressions as well. SetExpressions keeps this
 * node's parameter collection in step with the two expressions by adding and removing their sub
 * collections, and the members that use the expressions allow either one to be null.
 */
using System;
using System.Collections;
using System.Xml;
using CALNETEC.Common;


namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	/// <summary>
	/// UMQDCompareConditionBase provides the base class for logical nodes,
	/// which are composed by two subexpressions and use a comparison operator.
	/// A derived class can replace the expression comparison by an alternative condition.
	/// Then all base class methods behave as one would expect from a wrapping condition type.
	/// </summary>
	[Serializable()]
	public abstract class UMQDCompareConditionBase: UMQDConditionBase
	{
		/// <summary>
		/// Either side may be null; the rendered text then leaves that side out but still contains
		/// the operator.
		/// </summary>
		private UMQDExpressionBase _leftExpression = null;
		private UMQDExpressionBase _rightExpression = null;
		/// <summary>
		/// When set, this condition takes the place of the comparison in the SQL text, in the debug
		/// text and in Parameters.
		/// </summary>
		private UMQDConditionBase _replacementCondition = null;

		/// <summary>
		/// Get an overrideable comparison operator.
		/// </summary>
		public abstract string CompareOperator
		{
			get;
		}

		public UMQDCompareConditionBase()
		{
		}

		#region Methoden-Implementationen von UMQDConditionBase

		public override bool DependsOnAlias(string yAlias)
		{
			// The check stops at the first part that depends on the alias, and the replacement is
			// consulted even when expressions are present.
			if (_leftExpression != null && _leftExpression.DependsOnAlias(yAlias))
			{
				return true;
			}
			else if (_rightExpression != null && _rightExpression.DependsOnAlias(yAlias))
			{
				return true;
			}
			else if (_replacementCondition != null && _replacementCondition.DependsOnAlias(yAlias))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		public override void ShiftAliase(Hashtable yNewByOldKey)
		{
			if (_leftExpression != null)
			{
				_leftExpression.ShiftAliase(yNewByOldKey);
			}
			if (_rightExpression != null)
			{
				_rightExpression.ShiftAliase(yNewByOldKey);
			}
			if (_replacementCondition != null)
			{
				_replacementCondition.ShiftAliase(yNewByOldKey);
			}
		}

		public override string[] GetUsedAliase()
		{
			string[] lAliase = new string[0];

			if (_leftExpression != null)
			{
				lAliase = UMQDConditionBase.CombineAliases(lAliase, _leftExpression.GetUsedAliase());
			}
			if (_rightExpression != null)
			{
				lAliase = UMQDConditionBase.CombineAliases(lAliase, _rightExpression.GetUsedAliase());
			}
			if (_replacementCondition != null)
			{
				lAliase = UMQDConditionBase.CombineAliases(lAliase, _replacementCondition.GetUsedAliase());
			}

			return(lAliase);
		}

		#endregion

		public UMQDCompareConditionBase(UMQDExpressionBase yLeftExpression, UMQDExpressionBase yRightExpression)
		{
			SetExpressions(yLeftExpression, yRightExpression);
		}

		/// <summary>
		/// Gibt den SQL-Ausdruck zurück, der den logischen Vergleich beschreibt.
		/// </summary>
		/// <param name="yStandardTableName">Der Name der Tabelle, die als Vorgabe verwendet wird, wenn ein Ausdruck keinen Tabellenbezug enthält.</param>
		public override string GetConditionExpression(string yStandardTableName)
		{
			string lReturn = "";
			
			// The replacement takes precedence: the expressions and GetAppendix are ignored for
			// the SQL text, although the replacement receives the standard table name first.
			if (_replacementCondition != null)
			{
				_replacementCondition.SetStandardTableName(yStandardTableName);
				lReturn += _replacementCondition.GetConditionExpression(yStandardTableName);
			}
			else
			{
				// Both expressions get the standard table name before either is rendered. For a
				// left side rendering L, the operator "=" and a right side rendering R, the result
				// is "L = R" followed by any appendix; with a null left side the text starts with
				// " = ".
				if (_leftExpression != null)
				{
					_leftExpression.SetStandardTableName(yStandardTableName);
				}
				if (_rightExpression != null)
				{
					_rightExpression.SetStandardTableName(yStandardTableName);
				}

				if (_leftExpression != null)
				{
					lReturn += _leftExpression.ToWhereSyntax();
				}
				lReturn += " " + this.CompareOperator + " ";
				if (_rightExpression != null)
				{
					lReturn += _rightExpression.ToWhereSyntax();
				}

				lReturn += GetAppendix();
			}

			return lReturn;
		}

		public override UMQDParameterCollection Parameters
		{
			get
			{
				// Once a replacement is set, callers get its parameters instead. SetExpressions
				// also goes through this property, so with a replacement set it adds to and
				// removes from the replacement's collection.
				if (_replacementCondition == null)
				{
					return base.Parameters;
				}
				else
				{
					return _replacementCondition.Parameters;
				}
			}
		}

		/// <summary>
		/// Schreibt die Condition in einen Xml-Knoten.
		/// </summary>
		/// <param name="yNode">Der übergeordnete Knoten.</param>
		/// <param name="yDocument">Das besitzende XmlDocument-Objekt.</param>
		public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			base.WriteToXmlNode(yNode, yDocument);

			if (_leftExpression != null)
			{
				// Only non-null parts are written, each into its own named sub node, so an absent
				// side leaves no node behind.
				XmlNode lLeftExpressionNode = XmlHelper.EnsureSubNode("LeftExpression", yNode, yDocument);
				_leftExpression.WriteToXmlNode(lLeftExpressionNode, yDocument);
			}

			if (_rightExpression != null)
			{
				XmlNode lRightExpressionNode = XmlHelper.EnsureSubNode("RightExpression", yNode, yDocument);
				_rightExpression.WriteToXmlNode(lRightExpressionNode, yDocument);
			}

			if (_replacementCondition != null)
			{
				XmlHelper.WriteToSubNode(_replacementCondition, "ReplacementCondition", yNode, yDocument);
			}
		}

		/// <summary>
		/// Liest eine Condition aus einem Xml-Knoten.
		/// </summary>
		/// <param name="yNode">Der übergeordnete Knoten.</param>
		public override void ReadFromXmlNode(System.Xml.XmlNode yNode)
		{
			base.ReadFromXmlNode (yNode);

			// A missing sub node is passed on as null to the factory methods; the condition
			// factory returns null for a null node, which leaves the replacement unset.
			XmlNode lLeftExpressionNode = XmlHelper.GetSubNode("LeftExpression", yNode);
			XmlNode lRightExpressionNode = XmlHelper.GetSubNode("RightExpression", yNode);
			XmlNode lReplacementNode = XmlHelper.GetSubNode("ReplacementCondition", yNode);

			_leftExpression = UMQDExpressionBase.CreateFromXmlNode(lLeftExpressionNode);
			_rightExpression = UMQDExpressionBase.CreateFromXmlNode(lRightExpressionNode);
			// The replacement is cleared before SetExpressions, so Parameters points at this
			// node's own collection while the expression parameters are registered; the
			// replacement is read only afterwards.
			_replacementCondition = null;

			SetExpressions(_leftExpression, _rightExpression);
			_replacementCondition = UMQDConditionBase.CreateFromXmlNode(lReplacementNode);
		}

		public override void SetStandardTableName(string yTableName)
		{
			if (_replacementCondition != null)
			{
				_replacementCondition.SetStandardTableName(yTableName);
			}
			if (_leftExpression != null)
			{
				_leftExpression.SetStandardTableName(yTableName);
			}
			if (_rightExpression != null)
			{
				_rightExpression.SetStandardTableName(yTableName);
			}
		}

		/// <summary>
		/// Compares by reference: an old side's parameter sub collection is removed only when a
		/// different object takes its place, and then each non-null new side is added.
		/// </summary>
		protected void SetExpressions(UMQDExpressionBase yLeftExpression, UMQDExpressionBase yRightExpression)
		{
			if (_leftExpression != null && !object.ReferenceEquals(_leftExpression,yLeftExpression))
			{
				this.Parameters.RemoveSubCollection(_leftExpression.Parameters);
			}
			if (_rightExpression != null && !object.ReferenceEquals(_rightExpression,yRightExpression))
			{
				this.Parameters.RemoveSubCollection(_rightExpression.Parameters);
			}

			_leftExpression = yLeftExpression;
			_rightExpression = yRightExpression;

			if (yLeftExpression != null)
			{
				this.Parameters.AddSubCollection(yLeftExpression.Parameters);
			}
			if (yRightExpression != null)
			{
				this.Parameters.AddSubCollection(yRightExpression.Parameters);
			}

		}

		public override string GetDebugString(int yIndentLevel)
		{
			// The layout is an opening parenthesis, the left expression one level deeper ending
			// with a comma, the operator at this level, the right expression, any appendix one
			// level deeper and a closing parenthesis.
			string sReturn = Indent(yIndentLevel) + "(\r\n";

			if (_replacementCondition != null)
			{
				sReturn = sReturn + _replacementCondition.GetDebugString(yIndentLevel + 1) + "\r\n";
			}
			else
			{
				if (_leftExpression != null)
				{
					sReturn = sReturn + _leftExpression.GetDebugString(yIndentLevel + 1) + ",\r\n";
				}
				sReturn = sReturn + Indent(yIndentLevel) + this.CompareOperator + "\r\n";
				if (_rightExpression != null)
				{
					sReturn = sReturn + _rightExpression.GetDebugString(yIndentLevel + 1) + "\r\n";
				}

				string sAppendix = GetAppendix();
				if (!StringHelpers.IsNullOrEmpty(sAppendix))
				{
					sReturn = sReturn + Indent(yIndentLevel + 1) + sAppendix + "\r\n";
				}
			}

			sReturn = sReturn + Indent(yIndentLevel) + ")\r\n";

			return sReturn;
		}

		#region Protected Methoden

		protected override void OnCapabilitiesChanged()
		{
			// Capabilities is copied to the replacement and to both expressions, not only to the
			// part that renders.
			if (_replacementCondition != null)
			{
				_replacementCondition.Capabilities = this.Capabilities;
			}
			if (_leftExpression != null)
			{
				_leftExpression.Capabilities = this.Capabilities;
			}
			if (_rightExpression != null)
			{
				_rightExpression.Capabilities = this.Capabilities;
			}
		}
		#endregion

		#region Protected Properties

		/// <summary>
		/// Derived classes assign this directly without touching any parameter collection, but
		/// Parameters switches to the replacement's collection as soon as it is non-null.
		/// </summary>
		protected UMQDConditionBase ReplacementCondition
		{
			get
			{
				return _replacementCondition;
			}
			set
			{
				_replacementCondition = value;
			}
		}

		/// <summary>
		/// Der Funktion wird die linke Seite des logischen Vergleichs übergeben.
		/// </summary>
		public UMQDExpressionBase LeftExpressionBase
		{
			get
			{
				return _leftExpression;
			}
		}
		/// <summary>
		/// Der Funktion wird die rechte Seite des logischen Vergleichs übergeben.
		/// </summary>
		public UMQDExpressionBase RightExpressionBase
		{
			get
			{
				return _rightExpression;
			}
		}

		#endregion

		#region Virtuelle Methoden

		/// <summary>
		/// Der von der Klasse erzeugte SQL-Ausdruck kann in dieser virtuellen Methode erweitert werden.
		/// </summary>
		protected virtual string GetAppendix()
		{
			// Empty by default, so the SQL text ends right after the right expression and
			// GetDebugString writes no appendix line.
			return "";
		}

		#endregion
	}
}
