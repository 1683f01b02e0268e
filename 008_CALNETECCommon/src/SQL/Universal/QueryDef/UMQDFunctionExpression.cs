using System;
using System.Collections;
using System.Xml;

namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	/// <summary>
	/// Represent a database function with parameters in the sql dialect.
	/// </summary>
	/// <remarks>Represent a database function with parameters in the language dialect.</remarks>
	[System.Serializable]
	public class UMQDFunctionExpression:UMQDExpressionBase
	{
		string _functionName="";
		UMQDExpressionBase[] _innerExpressions=new UMQDExpressionBase[]{};

		/// <summary>
		/// Construct an empty Where-Expression.
		/// </summary>
		public UMQDFunctionExpression()
		{
		}

		/// <summary>
		/// Prüft, ob von einer Tabelle abhängig
		/// </summary>
		/// <param name="yAlias">Tabellenname oder Tabellenalias</param>
		/// <returns>eine Zuordnung des yAlias zu einem Parameter gefunden wurde.</returns>
		public override bool DependsOnAlias(string yAlias)
		{
			// Check in expressions
			foreach (UMQDExpressionBase ube in _innerExpressions)
			{
				// The function depends on a table as soon as any one of its arguments does.
				if (ube.DependsOnAlias(yAlias))
					return true;
			}
			return false;
		}
		/// <summary>
		/// Verschiebt von einer Tabelle abhängige Ausdrücke zu anderen Tabellen
		/// </summary>
		/// <param name="yNewByOldKey">enthält als Schlüssel die Zeichenfolge, die ersetzt werden soll, als Wert den Ersatzwert.</param>
		public override void ShiftAliase(Hashtable yNewByOldKey)
		{
			// ask all subdependants to change aliases
			foreach (UMQDExpressionBase ube in _innerExpressions)
			{
				ube.ShiftAliase(yNewByOldKey);
			}
		}
        /// <summary>
        /// Gibt die in den verwendeten Ausdrücken referenzierten Tabellen zurück.
        /// </summary>
        /// <returns>Die Tabellenliste</returns>
        public override string[] GetUsedAliase()
        {
            // The aliases of all arguments are merged; an empty argument list gives an empty
            // array.
            string[] result = new string[] { };
            foreach (UMQDExpressionBase ube in _innerExpressions)
            {
                result = UMQDConditionBase.CombineAliases(result, ube.GetUsedAliase());
            }			
			return result;
        }
		/// <summary>
		/// Wird aufgerufen, wenn sich die Einstellung für die Fähigkeiten geändert haben.
		/// </summary>
		protected override void OnCapabilitiesChanged()
		{
			if (_innerExpressions!=null)
				foreach(UMQDExpressionBase ube in _innerExpressions)
					ube.Capabilities=Capabilities;
		}

		/// <summary>
		/// Construct a function call expression with the given argument expressions.
		/// </summary>
		/// <param name="yFunctionName">Function call name in target language.</param>
		/// <param name="yExpressions">Expressions passed as arguments to the function.</param>
		public UMQDFunctionExpression(string yFunctionName, params UMQDExpressionBase[] yExpressions)
		{
			_functionName=yFunctionName;
			// The array is kept as passed, not copied, so later changes to it by the caller show
			// up in this expression. With no arguments the call renders as "NAME()".
			_innerExpressions=yExpressions;
		}
		/// <summary>
		/// Sets the standard table name for all column expressions without tables.
		/// </summary>
		/// <param name="yTableName">Tabelle zur Darstellung von in Spalten angegebenen Werten, für die keine Tabelle gesetzt ist.</param>
		public override void SetStandardTableName(string yTableName)
		{
			// redirect call to operands
			if (_innerExpressions!=null)
			{
				foreach(UMQDExpressionBase ube in _innerExpressions)
				{
					ube.SetStandardTableName(yTableName);
				}
			}
		}

		/// <summary>
		/// Gibt die szenarioabhängige Debug-Infoüberladen.
		/// </summary>
		/// <param name="yIndentLevel">Der Einrückungsgrad.</param>
		/// <returns>Debuginfo als formatierter String</returns>
		public override string GetDebugString(int yIndentLevel)
		{
			System.Text.StringBuilder sb=new System.Text.StringBuilder();
			if(_innerExpressions!=null)
			{
				bool first=true;
				foreach(UMQDExpressionBase ube in _innerExpressions)
				{
					if (!first)
					{
						sb.Append(", ");					
					}
					else
						first=false;

					// Arguments get the function's indent level, but the function name itself is
					// not indented.
					sb.Append(ube.GetDebugString(yIndentLevel));
				}
			}
			return _functionName+"("+sb.ToString()+")";
		}

		/// <summary>
		/// Returns the SQL-transferable representation of the Where-Expression
		/// </summary>
		/// <returns>The function call with its comma separated arguments.</returns>
		public override string ToWhereSyntax()
		{
			System.Text.StringBuilder sb=new System.Text.StringBuilder();
			if(_innerExpressions!=null)
			{
				bool first=true;
				foreach(UMQDExpressionBase ube in _innerExpressions)
				{
					if (!first)
					{
						sb.Append(", ");					
					}
					else
						first=false;

					sb.Append(ube.ToWhereSyntax());
				}
			}

			return string.Format("{0}({1})",_functionName,sb.ToString());
		}
		/// <summary>
		/// Writes the expression to an XmlNode
		/// </summary>
		/// <param name="yNode">The node to add the additional element.</param>
		/// <param name="yDocument">The document which should be used to create the XmlNode-Data.</param>
		public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			base.WriteToXmlNode (yNode, yDocument);

			if(_innerExpressions!=null)
			{
				foreach(UMQDExpressionBase ube in _innerExpressions)
				{
					// Each argument gets its own "InnerExpression" node in order; reading them
					// back in document order keeps the argument order.
					XmlNode newNode=XmlHelper.CreateSubNode("InnerExpression",yNode,yDocument);
					ube.WriteToXmlNode(newNode,yDocument);
				}
			}
	
			XmlHelper.SetAttributeValue("FunctionName",_functionName,yNode, yDocument);
		}
		/// <summary>
		/// Reads the Expression from an XmlNode.
		/// </summary>
		/// <param name="yNode">The node with additional element.</param>
		public override void ReadFromXmlNode(XmlNode yNode)
		{
			base.ReadFromXmlNode (yNode);

			System.Collections.ArrayList arr=new ArrayList();

			// Read InnerExpressions
			foreach(XmlNode xn in yNode.ChildNodes)
			{
				if (xn.LocalName=="InnerExpression")
				{
					// An argument whose type cannot be rebuilt comes back as null and is left
					// out of the array.
					UMQDExpressionBase innerExpr=UMQDExpressionBase.CreateFromXmlNode(xn);
					if (innerExpr!=null)
						arr.Add(innerExpr);
				}
			}
			_innerExpressions=arr.ToArray(typeof(UMQDExpressionBase)) as UMQDExpressionBase[];
			_functionName=XmlHelper.GetAttributeValue("FunctionName","",yNode);
		}

		/// <summary>
		/// Die Argumentausdrücke der Funktion.
		/// </summary>
		public UMQDExpressionBase[] InnerExpressions
		{
			get { return _innerExpressions; }
		}
	}
}
