/*
 * Builds a full-text search condition on a column expression. When the Capabilities include
 * SQLFulltextSearch, it renders as a CONTAINS predicate. Otherwise it renders as a tree of LIKE
 * conditions derived from the contains expression's LIKE strings. SetExpressions links the
 * parameters of the left and contains expressions into this condition's Parameters. Each call to
 * GetConditionExpression or GetDebugString first discards the previously built LIKE tree and
 * unlinks its parameters, then builds and links a new tree in _likeConditions. DependsOnAlias,
 * ShiftAliase and GetUsedAliase also consult that tree, so their answers can differ depending on
 * whether a LIKE rendering has already run.
 */
using System;
using System.Collections;
using System.Xml;

namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	/// <summary>
	/// Bedingung für einen CONTAINS Query
	/// </summary>
	[Serializable()]
	public sealed class UMQDFullTextSearchCondition : UMQDConditionBase
	{
		private UMQDExpressionBase _leftExpression;
		private UMQDFulltextContainsExpressionBase _containsExpression;

		/// <summary>
		/// LIKE tree from the most recent rendering; it is null before any rendering, in CONTAINS
		/// mode and when there is no contains expression.
		/// </summary>
		private UMQDConditionBase _likeConditions;


		/// <summary>
		/// Konstruktor
		/// </summary>
		public UMQDFullTextSearchCondition()
		{
		}


		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="yLeftExpression"></param>
		/// <param name="yFTCExpression"></param>
		public UMQDFullTextSearchCondition(UMQDExpressionBase yLeftExpression, UMQDFulltextContainsExpressionBase yFTCExpression)
		{
			SetExpressions(yLeftExpression, yFTCExpression);
		}


		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="yLeftExpression"></param>
		/// <param name="yContainsString"></param>
		public UMQDFullTextSearchCondition(UMQDExpressionBase yLeftExpression, string yContainsString)
		{
			SetExpressions(yLeftExpression, new UMQDFTCDirectStringExpression(yContainsString));
		}


		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="yColumnName"></param>
		/// <param name="yContainsString"></param>
		public UMQDFullTextSearchCondition(string yColumnName, string yContainsString)
			: this(new UMQDColumnExpression(yColumnName), yContainsString)
		{
		}


		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="yTableAlias"></param>
		/// <param name="yColumnName"></param>
		/// <param name="yContainsString"></param>
		public UMQDFullTextSearchCondition(string yTableAlias, string yColumnName, string yContainsString)
			: this(new UMQDColumnExpression(yTableAlias, yColumnName, ""), yContainsString)
		{
		}


		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="yTableAlias"></param>
		/// <param name="yColumnName"></param>
		/// <param name="yFTCExpression"></param>
		public UMQDFullTextSearchCondition(string yTableAlias, string yColumnName, UMQDFulltextContainsExpressionBase yFTCExpression)
			: this(new UMQDColumnExpression(yTableAlias, yColumnName, ""), yFTCExpression)
		{
		}

		/// <summary>
		/// Ermitteln, ob der Ausdruck von einem bestimmten Alias abhängt.
		/// </summary>
		/// <param name="yAlias"></param>
		/// <returns></returns>
		public override bool DependsOnAlias(string yAlias)
		{
			// Checks the column, then the contains expression, then the cached LIKE tree, and
			// returns true on the first one that uses the alias.
			if (_leftExpression != null && _leftExpression.DependsOnAlias(yAlias))
				return true;

			if (_containsExpression != null && _containsExpression.DependsOnAlias(yAlias))
				return true;

			if (_likeConditions != null && _likeConditions.DependsOnAlias(yAlias))
				return true;
			return false;
		}


		/// <summary>
		/// Alias umbenennen.
		/// </summary>
		/// <param name="yNewByOldKey"></param>
		public override void ShiftAliase(Hashtable yNewByOldKey)
		{
			if (_leftExpression != null)
				_leftExpression.ShiftAliase(yNewByOldKey);

			if (_containsExpression != null)
				_containsExpression.ShiftAliase(yNewByOldKey);

			if (_likeConditions != null)
				_likeConditions.ShiftAliase(yNewByOldKey);
		}

		/// <summary>
		/// Alle verwendeten Aliase eintragen
		/// </summary>
		/// <returns></returns>
		public override string[] GetUsedAliase()
		{
			var lResult = new string[0];
			if (_leftExpression != null)
				lResult = CombineAliases(lResult, _leftExpression.GetUsedAliase());
			if (_containsExpression != null)
				lResult = CombineAliases(lResult, _containsExpression.GetUsedAliase());
			if (_likeConditions != null)
				lResult = CombineAliases(lResult, _likeConditions.GetUsedAliase());
			return lResult;
		}

		/// <summary>
		/// Where- Klausel-Ausdruck erzeugen
		/// </summary>
		/// <param name="yStandardTableName"></param>
		/// <returns></returns>
		public override string GetConditionExpression(string yStandardTableName)
		{
			// Unlinking the previous tree's parameters before rebuilding keeps parameters from
			// earlier calls out of the query's parameter set.
			if (_likeConditions != null)
			{
				Parameters.RemoveSubCollection(_likeConditions.Parameters);
				_likeConditions = null;
			}

			_leftExpression.SetStandardTableName(yStandardTableName);
			// The flag test requires the SQLFulltextSearch bit to be set; other bits in
			// Capabilities do not matter.
			if ((Capabilities & UMQDCapabilities.SQLFulltextSearch) == UMQDCapabilities.SQLFulltextSearch)
				return "CONTAINS(" + _leftExpression.ToWhereSyntax() + ", " + _containsExpression.ToWhereSyntax() + ")";

			string lResult = "(";

			bool lFirst = true;
			// With no contains expression, the fallback result is just "()".
			if (_containsExpression != null)
			{
				// Seed value that is replaced by the first LIKE condition; it remains only when
				// ToLikeStringSyntax yields no strings.
				_likeConditions = new UMQDTautologyCondition();

				// Example: an UMQDFTCAndExpression built from "abc*" and "def" yields "+abc%" and
				// "+def". The prefixes are stripped to "abc%" and "def", and the second condition
				// is combined with the first through And.
				foreach (var likeString in _containsExpression.ToLikeStringSyntax())
				{
					// The first character is the operator prefix that only the function expressions
					// put in front; a direct string has none.
					string lSubLikeString = _containsExpression is UMQDFTCFunctionExpressionBase ? likeString.Substring(1) : likeString;
					// The shown direct string types yield a single string, so for them this
					// character is never consulted.
					char lOperator = likeString[0];

					// Each LIKE condition gets a serialization-based deep clone of the column
					// expression, so the conditions in the tree do not share one expression
					// object.
					var lLikeCondition = new UMQDLikeCondition(
						DeepCloner.CloneWithSerialize<UMQDExpressionBase>(_leftExpression),
						new UMQDParameterExpression("SearchLike", lSubLikeString));

					// The first string becomes the tree root whatever its prefix is. For
					// UMQDFTCAndNotExpression this means the left term is matched positively and
					// only the right term is negated.
					if (lFirst)
					{
						lFirst = false;
						_likeConditions = lLikeCondition;
					}
					else
					{
						// '+' combines with And, '-' with AndNot and '|' with Or. A string
						// starting with any other character is left out of the tree.
						switch (lOperator)
						{
							case '+':
								_likeConditions = _likeConditions.And(lLikeCondition);
								break;
							case '-':
								_likeConditions = _likeConditions.AndNot(lLikeCondition);
								break;
							case '|':
								_likeConditions = _likeConditions.Or(lLikeCondition);
								break;
						}
					}
				}
				// Linked once the tree is built, so that its parameters are bound with the query.
				Parameters.AddSubCollection(_likeConditions.Parameters);
				// The tree is rendered with the same default table name as the column and wrapped
				// in the outer parentheses.
				lResult += _likeConditions.GetConditionExpression(yStandardTableName);
			}
			lResult += ")";
			return lResult;
		}


		/// <summary>
		/// Inhalt in XML-Element schreiben
		/// </summary>
		/// <param name="yNode"></param>
		public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			// The contains expression is stored under the sub-node name ContainsExpression, which
			// ReadFromXmlNode must use as well.
			base.WriteToXmlNode(yNode, yDocument);
			XmlNode lLeftExpressionNode = XmlHelper.EnsureSubNode("LeftExpression", yNode, yDocument);
			_leftExpression.WriteToXmlNode(lLeftExpressionNode, yDocument);
			XmlNode lRightExpressionNode = XmlHelper.EnsureSubNode("ContainsExpression", yNode, yDocument);
			_containsExpression.WriteToXmlNode(lRightExpressionNode, yDocument);
		}


		/// <summary>
		/// Inhalt aus XML-Element lesen
		/// </summary>
		/// <param name="yNode"></param>
		public override void ReadFromXmlNode(XmlNode yNode)
		{
			base.ReadFromXmlNode(yNode);
			XmlNode lLeftExpressionNode = XmlHelper.GetSubNode("LeftExpression", yNode);
			_leftExpression = UMQDExpressionBase.CreateFromXmlNode(lLeftExpressionNode);
			XmlNode lRightExpressionNode = XmlHelper.GetSubNode("ContainsExpression", yNode);
			// The cast with 'as' yields null when the node does not hold a full-text contains
			// expression; SetExpressions accepts that null.
			_containsExpression = UMQDExpressionBase.CreateFromXmlNode(lRightExpressionNode) as UMQDFulltextContainsExpressionBase;
			SetExpressions(_leftExpression, _containsExpression);

		}


		/// <summary>
		/// Tabellennamen für Spalten ohne Tabellen-Angabe setzen
		/// </summary>
		/// <param name="yTableName"></param>
		public override void SetStandardTableName(string yTableName)
		{
			// Only the column side receives the name here; the LIKE tree receives it when it is
			// rendered.
			if (_leftExpression != null)
				_leftExpression.SetStandardTableName(yTableName);
		}


		/// <summary>
		/// Ausdrücke setzen
		/// </summary>
		/// <param name="yLeftExpression"></param>
		/// <param name="yContainsExpression"></param>
		private void SetExpressions(UMQDExpressionBase yLeftExpression, UMQDFulltextContainsExpressionBase yContainsExpression)
		{
			// Parameters of a replaced expression are unlinked only when a different object takes
			// its place.
			if (_leftExpression != null && _leftExpression != yLeftExpression)
				Parameters.RemoveSubCollection(_leftExpression.Parameters);
			if (_containsExpression != null && _containsExpression != yContainsExpression)
				Parameters.RemoveSubCollection(_containsExpression.Parameters);

			_leftExpression = yLeftExpression;
			_containsExpression = yContainsExpression;

			// Subcollections der Expresions in dieses Expression-Objekt verlinken
			Parameters.AddSubCollection(yLeftExpression.Parameters);
			if (yContainsExpression != null)
				Parameters.AddSubCollection(yContainsExpression.Parameters);
		}


		/// <summary>
		/// Debugstring liefern
		/// </summary>
		/// <param name="yIndentLevel"></param>
		/// <returns></returns>
		public override string GetDebugString(int yIndentLevel)
		{
			// Builds the same tree as GetConditionExpression, so calling this also replaces
			// _likeConditions and its linked parameters.
			if (_likeConditions != null)
			{
				Parameters.RemoveSubCollection(_likeConditions.Parameters);
				_likeConditions = null;
			}

			if ((Capabilities & UMQDCapabilities.SQLFulltextSearch) == UMQDCapabilities.SQLFulltextSearch)
				return Indent(yIndentLevel) + "CONTAINS(\r\n" + _leftExpression.GetDebugString(yIndentLevel + 1) +
						", '" + (_containsExpression == null ? "" : _containsExpression.GetDebugString(yIndentLevel + 1)) +
						"'\r\n" + Indent(yIndentLevel) + ")\r\n";

			string lResult = "(";

			bool lFirst = true;
			if (_containsExpression != null)
			{
				_likeConditions = new UMQDTautologyCondition();

				foreach (var likeString in _containsExpression.ToLikeStringSyntax())
				{
					string lSubLikeString = _containsExpression is UMQDFTCFunctionExpressionBase ? likeString.Substring(1) : likeString;
					char lOperator = likeString[0];

					var lLikeCondition = new UMQDLikeCondition(
						DeepCloner.CloneWithSerialize<UMQDExpressionBase>(_leftExpression),
						new UMQDParameterExpression("SearchLike", lSubLikeString));

					if (lFirst)
					{
						lFirst = false;
						_likeConditions = lLikeCondition;
					}
					else
					{
						switch (lOperator)
						{
							case '+':
								_likeConditions = _likeConditions.And(lLikeCondition);
								break;
							case '-':
								_likeConditions = _likeConditions.AndNot(lLikeCondition);
								break;
							case '|':
								_likeConditions = _likeConditions.Or(lLikeCondition);
								break;
						}
					}
				}
				Parameters.AddSubCollection(_likeConditions.Parameters);
				lResult += _likeConditions.GetDebugString(yIndentLevel + 1);
			}
			lResult += ")";
			return lResult;
		}


		/// <summary>
		/// Methode bei Capabilities-Eigenschaftswechsel
		/// </summary>
		protected override void OnCapabilitiesChanged()
		{
			// Only the column expression follows capability changes; the contains expression and
			// the LIKE tree are not updated here.
			if (_leftExpression != null)
				_leftExpression.Capabilities = Capabilities;
		}

	}
}
