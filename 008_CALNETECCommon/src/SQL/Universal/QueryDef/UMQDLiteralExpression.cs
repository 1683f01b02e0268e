using System;
using System.Collections;
using System.Xml;

namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	/// <summary>
	/// UMQDExpressionBase to be used anywhere where a literal value is allowed,
	/// e.g. numbers, dates etc.
	/// </summary>
	/// <remarks>
	/// UMQDExpressionBase to be used anywhere where a literal value is allowed,
	/// e.g. numbers, dates etc.
	/// </remarks>
	[Serializable]
	public class UMQDLiteralExpression: UMQDExpressionBase
	{
		private string _literal="";

		/// <summary>
		/// Construct the expression with the literal text.
		/// </summary>
		/// <param name="yLiteral">the text we want to be inserted as is.
		/// </param>
		public UMQDLiteralExpression(string yLiteral): this()
		{
			_literal=yLiteral;
		}
		/// <summary>
		/// Construct an empty Where-Expression.
		/// </summary>
		public UMQDLiteralExpression()
		{
		}
		/// <summary>
		/// Ein Literal hängt von keiner Tabelle ab.
		/// </summary>
		/// <param name="yAlias">Tabellenname oder Tabellenalias</param>
		/// <returns>immer false</returns>
		public override bool DependsOnAlias(string yAlias)
		{
			return false;
		}
        /// <summary>
        /// Gibt die in den verwendeten Ausdrücken referenzierten Tabellen zurück.
        /// </summary>
        /// <returns>Die Tabellenliste</returns>
        public override string[] GetUsedAliase()
        {
            return new string[] { };
        }
		/// <summary>
		/// Verschiebt von einer Tabelle abhängige Ausdrücke zu anderen Tabellen
		/// </summary>
		/// <param name="yNewByOldKey">enthält als Schlüssel die Zeichenfolge, die ersetzt werden soll, als Wert den Ersatzwert.</param>
		public override void ShiftAliase(Hashtable yNewByOldKey)
		{
		}
		/// <summary>
		/// Wird aufgerufen, wenn sich die Einstellung für die Fähigkeiten geändert haben.
		/// </summary>
		protected override void OnCapabilitiesChanged()
		{
			// nothing to do
			return;
		}
		/// <summary>
		/// Sets the standard table name for all column expressions without tables.
		/// </summary>
		/// <param name="yTableName">Tabelle zur Darstellung von in Spalten angegebenen Werten, für die keine Tabelle gesetzt ist.</param>
		public override void SetStandardTableName(string yTableName)
		{
			// not related, right now it's a closed enity in itself
			return;
		}

		/// <summary>
		/// Gibt die szenarioabhängige Debug-Infoüberladen.
		/// </summary>
		/// <param name="yIndentLevel">Der Einrückungsgrad.</param>
		/// <returns>Debuginfo als formatierter String</returns>
		public override string GetDebugString(int yIndentLevel)
		{
			// The literal is returned as is, without indenting, so it can be placed inline in a
			// surrounding debug line.
			return _literal; // :-) we don't want to indent
		}

		/// <summary>
		/// Returns the SQL-transferable representation of the Where condition
		/// </summary>
		/// <returns>The literal text.</returns>
		public override string ToWhereSyntax()
		{
			// The text goes into the SQL unchanged, with no quoting or escaping, so the caller
			// must supply valid SQL.
			return _literal;
		}
		/// <summary>
		/// Writes the SQL-Command object to an XmlNode.
		/// </summary>
		/// <param name="yNode">The node to insert the object to.</param>
		/// <param name="yDocument">The document which should be used to create the XmlNode-Data.</param>
		public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			base.WriteToXmlNode(yNode, yDocument);
			// Only the literal text is stored. The base class adds the type name so the object can
			// be rebuilt when read.
			XmlHelper.SetAttributeValue("Literal",_literal,yNode,yDocument);
		}

		/// <summary>
		/// Reads the SQL-Command object from an XmlNode.
		/// </summary>
		/// <param name="yNode">The node to read the object from.</param>
		public override void ReadFromXmlNode(XmlNode yNode)
		{
			base.ReadFromXmlNode(yNode);
			_literal=XmlHelper.GetAttributeValue("Literal","",yNode);
		}
	}
}
