/*
 * Represents a SQL BETWEEN condition made of three expressions: the tested value, the lower bound
 * and the upper bound. SetExpressions stores the three expressions and links each one's parameter
 * collection into this condition's Parameters, so the bound values travel with the condition.
 * Alias checks, alias renaming, default table names and capability changes are passed on to each
 * expression that is not null. SQL generation, debug output and XML writing call all three
 * expressions directly, so all three must be set first. XML round trips rely on the sub-node names
 * LeftExpression, LowerExpression and UpperExpression matching between WriteToXmlNode and
 * ReadFromXmlNode.
 */
using System;
using System.Collections;
using System.Xml;

namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	/// <summary>
	/// Bedingung für einen WHERE ... BETWEEN ... AND ... Ausdruck
	/// </summary>
	[Serializable()]
	public sealed class UMQDBetweenCondition : UMQDConditionBase
	{
		/// <summary>
		/// Value being tested, rendered before BETWEEN.
		/// </summary>
		private UMQDExpressionBase _leftExpression;
		/// <summary>
		/// Lower bound, rendered between BETWEEN and AND.
		/// </summary>
		private UMQDExpressionBase _lowerExpression;
		private UMQDExpressionBase _upperExpression;


		/// <summary>
		/// Konstruktor
		/// </summary>
		public UMQDBetweenCondition()
		{
		}


		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="yLeftExpression"></param>
		/// <param name="yLowerExpression"></param>
		/// <param name="yUpperCondition"></param>
		public UMQDBetweenCondition(UMQDExpressionBase yLeftExpression, UMQDExpressionBase yLowerExpression, UMQDExpressionBase yUpperCondition)
		{
			// The string-based constructors route here with a column expression and two parameter
			// expressions named after the column, e.g. column "Preis" gives parameters
			// "SuchVonPreis" and "SuchBisPreis".
			SetExpressions(yLeftExpression, yLowerExpression, yUpperCondition);
		}


		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="yColumnName"></param>
		/// <param name="yLowerValue"></param>
		/// <param name="yUpperValue"></param>
		public UMQDBetweenCondition(string yColumnName, object yLowerValue, object yUpperValue)
			: this(new UMQDColumnExpression(yColumnName),
						 new UMQDParameterExpression("SuchVon" + yColumnName, yLowerValue),
						 new UMQDParameterExpression("SuchBis" + yColumnName, yUpperValue))
		{
		}


		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="yTableName"></param>
		/// <param name="yColumnName"></param>
		/// <param name="yLowerValue"></param>
		/// <param name="yUpperValue"></param>
		public UMQDBetweenCondition(string yTableName, string yColumnName, object yLowerValue, object yUpperValue)
			: this(new UMQDColumnExpression(yTableName, yColumnName, ""),
						 new UMQDParameterExpression("SuchVon" + yColumnName, yLowerValue),
						 new UMQDParameterExpression("SuchBis" + yColumnName, yUpperValue))
		{
		}

		/// <summary>
		/// Ermitteln, ob der Ausdruck von einem bestimmten Alias abhängt.
		/// </summary>
		/// <param name="yAlias"></param>
		/// <returns></returns>
		public override bool DependsOnAlias(string yAlias)
		{
			// The condition depends on an alias as soon as any one of its three parts does, so the
			// checks stop at the first match.
			if (_leftExpression != null && _leftExpression.DependsOnAlias(yAlias))
				return true;

			if (_lowerExpression != null && _lowerExpression.DependsOnAlias(yAlias))
				return true;

			if (_upperExpression != null && _upperExpression.DependsOnAlias(yAlias))
				return true;

			// Reached when every part is null or none of them uses the alias.
			return false;
		}


		/// <summary>
		/// Alias umbenennen.
		/// </summary>
		/// <param name="yNewByOldKey"></param>
		public override void ShiftAliase(Hashtable yNewByOldKey)
		{
			// Renaming is done in place on each part, so the condition keeps its expression
			// objects and their linked parameter collections.
			if (_leftExpression != null)
				_leftExpression.ShiftAliase(yNewByOldKey);

			if (_lowerExpression != null)
				_lowerExpression.ShiftAliase(yNewByOldKey);

			if (_upperExpression != null)
				_upperExpression.ShiftAliase(yNewByOldKey);
		}

		/// <summary>
		/// Alle verwendeten Aliase eintragen
		/// </summary>
		/// <returns></returns>
		public override string[] GetUsedAliase()
		{
			// Starts from an empty array so that a condition whose parts are all null returns no
			// aliases rather than null.
			var lResult = new string[0];
			if (_leftExpression != null)
				lResult = CombineAliases(lResult, _leftExpression.GetUsedAliase());
			if (_lowerExpression != null)
				lResult = CombineAliases(lResult, _lowerExpression.GetUsedAliase());
			if (_upperExpression != null)
				lResult = CombineAliases(lResult, _upperExpression.GetUsedAliase());
			return lResult;
		}

		/// <summary>
		/// Where- Klausel-Ausdruck erzeugen
		/// </summary>
		/// <param name="yTableName"></param>
		/// <returns></returns>
		public override string GetConditionExpression(string yTableName)
		{
			// The default table name is pushed into all three parts before rendering, so
			// unqualified columns in the bounds are qualified in the same way as the tested value.
			_leftExpression.SetStandardTableName(yTableName);
			_lowerExpression.SetStandardTableName(yTableName);
			_upperExpression.SetStandardTableName(yTableName);

			// Produces the form "<left> BETWEEN <lower> AND <upper>" from each part's own WHERE
			// syntax.
			return _leftExpression.ToWhereSyntax() + " BETWEEN " + _lowerExpression.ToWhereSyntax() + " AND " + _upperExpression.ToWhereSyntax();
		}


		/// <summary>
		/// Debugstring liefern
		/// </summary>
		/// <param name="yIndentLevel"></param>
		/// <returns></returns>
		public override string GetDebugString(int yIndentLevel)
		{
			return Indent(yIndentLevel) + "(" + _leftExpression.GetDebugString(0) + " BETWEEN:\r\n" +
			_lowerExpression.GetDebugString(yIndentLevel + 1) + ",\r\n" + _upperExpression.GetDebugString(yIndentLevel + 1) + ")\r\n" + 
			Indent(yIndentLevel) + ")";
		}


		/// <summary>
		/// Inhalt in XML-Element schreiben
		/// </summary>
		/// <param name="yNode"></param>
		public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			// The base content is written first, then each expression goes into its own named
			// sub-node, which EnsureSubNode creates or reuses.
			base.WriteToXmlNode(yNode, yDocument);
			XmlNode lLeftExpressionNode = XmlHelper.EnsureSubNode("LeftExpression", yNode, yDocument);
			XmlNode lLowerExpressionNode = XmlHelper.EnsureSubNode("LowerExpression", yNode, yDocument);
			XmlNode lUpperExpressionNode = XmlHelper.EnsureSubNode("UpperExpression", yNode, yDocument);
			_leftExpression.WriteToXmlNode(lLeftExpressionNode, yDocument);
			_lowerExpression.WriteToXmlNode(lLowerExpressionNode, yDocument);
			_upperExpression.WriteToXmlNode(lUpperExpressionNode, yDocument);
		}


		/// <summary>
		/// Inhalt aus XML-Element lesen
		/// </summary>
		/// <param name="yNode"></param>
		public override void ReadFromXmlNode(XmlNode yNode)
		{
			base.ReadFromXmlNode(yNode);
			XmlNode lLeftExpressionNode = XmlHelper.GetSubNode("LeftExpression", yNode);
			XmlNode lLowerExpressionNode = XmlHelper.GetSubNode("LowerExpression", yNode);
			XmlNode lUpperExpressionNode = XmlHelper.GetSubNode("UpperExpression", yNode);
			// Each expression is rebuilt by CreateFromXmlNode from the sub-node with the same name
			// that WriteToXmlNode used.
			_leftExpression = UMQDExpressionBase.CreateFromXmlNode(lLeftExpressionNode);
			_lowerExpression = UMQDExpressionBase.CreateFromXmlNode(lLowerExpressionNode);
			_upperExpression = UMQDExpressionBase.CreateFromXmlNode(lUpperExpressionNode);
			// The fields already hold the new objects at this point, so SetExpressions sees old
			// and new as equal, removes nothing and only links the parameter collections of the
			// freshly read expressions.
			SetExpressions(_leftExpression, _lowerExpression, _upperExpression);
		}


		/// <summary>
		/// Tabellennamen für Spalten ohne Tabellen-Angabe setzen
		/// </summary>
		/// <param name="yTableName"></param>
		public override void SetStandardTableName(string yTableName)
		{
			if (_leftExpression != null)
				_leftExpression.SetStandardTableName(yTableName);
			if (_lowerExpression != null)
				_lowerExpression.SetStandardTableName(yTableName);
			if (_upperExpression != null)
				_upperExpression.SetStandardTableName(yTableName);
		}


		/// <summary>
		/// Ausdrücke setzen
		/// </summary>
		/// <param name="yLeftExpression"></param>
		/// <param name="yLowerExpression"></param>
		/// <param name="yUpperCondition"></param>
		private void SetExpressions(UMQDExpressionBase yLeftExpression, UMQDExpressionBase yLowerExpression, 
			UMQDExpressionBase yUpperCondition)
		{
			// A previously held expression's parameters are unlinked only when it is being
			// replaced by a different object; passing the same object again keeps its link in
			// place.
			if (_leftExpression != null && _leftExpression != yLeftExpression)
				Parameters.RemoveSubCollection(_leftExpression.Parameters);
			if (_lowerExpression != null && _lowerExpression != yLowerExpression)
				Parameters.RemoveSubCollection(_lowerExpression.Parameters);
			if (_upperExpression != null && _upperExpression != yUpperCondition)
				Parameters.RemoveSubCollection(_upperExpression.Parameters);

			// AddSubCollection below is called without null checks, so all three arguments must be
			// non-null.
			_leftExpression = yLeftExpression;
			_lowerExpression = yLowerExpression;
			_upperExpression = yUpperCondition;

			// Subcollections der Expresions in dieses Expression-Objekt verlinken
			Parameters.AddSubCollection(_leftExpression.Parameters);
			Parameters.AddSubCollection(_lowerExpression.Parameters);
			Parameters.AddSubCollection(_upperExpression.Parameters);
		}

		/// <summary>
		/// Methode bei Capabilities-Eigenschaftswechsel
		/// </summary>
		protected override void OnCapabilitiesChanged()
		{
			// Keeps all three parts on the same capability set as the condition itself.
			if (_leftExpression != null)
				_leftExpression.Capabilities = Capabilities;
			if (_lowerExpression != null)
				_lowerExpression.Capabilities = Capabilities;
			if (_upperExpression != null)
				_upperExpression.Capabilities = Capabilities;
		}

	}
}
