using System;
using System.Collections;
using System.Xml;

namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	/// <summary>
	/// Models a ADO.NET Parameter.
	/// </summary>
	[Serializable]
	public sealed class UMQDParameterExpression: UMQDParametrizedExpressionBase
	{
		/// <summary>
		/// Construcs an empty ExpressionBase
		/// </summary>
		public  UMQDParameterExpression()
		{
		}
		/// <summary>
		/// Prüft, ob von einer Tabelle abhängig
		/// </summary>
		/// <param name="yAlias">Tabellenname oder Tabellenalias</param>
		/// <returns>eine Zuordnung des yAlias zu einem Parameter gefunden wurde.</returns>
		public override bool DependsOnAlias(string yAlias)
		{
			// Nein davon hängen wir nicht ab, bei den Suchbedingungen sowieso nicht.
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
			// Es gäbe nichts zu verschieben
		}
		/// <summary>
		/// Construcs an Expression with a value parameter 
		/// </summary>
		/// <param name="yParameterName">Name des Parameters innerhalb der Kollektion.</param>
		/// <param name="yValue">Value of the parameter</param>
		public  UMQDParameterExpression(string yParameterName, object yValue):
			base("",yParameterName,"",yValue)
		{
		}
		/// <summary>
		/// Sets the standard table name for all column expressions without tables.
		/// </summary>
		/// <param name="yTableName">Tabelle, zu der sich die ParameterExpressions nicht beziehen können.</param>
		public override void SetStandardTableName(string yTableName)
		{
			// Keine Aktion nötig, da sich ParameterExpressions auf keine Tabelle beziehen.
		}

		/// <summary>
		/// Reads the Expression from an XmlNode.
		/// </summary>
		/// <param name="yNode">The node to read the Expression from.</param>
		public override void ReadFromXmlNode(XmlNode yNode)
		{
			base.ReadFromXmlNode (yNode);
		}
		/// <summary>
		/// Writes the Expression to an XmlNode.
		/// </summary>
		/// <param name="yNode">The node to insert the Expression to.</param>
		/// <param name="yDocument">The document which should be used to create the XmlNode-Data.</param>
		public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			base.WriteToXmlNode (yNode, yDocument);
		}

		/// <summary>
		/// Wird aufgerufen, wenn sich die Einstellung für die Fähigkeiten geändert haben.
		/// </summary>
		protected override void OnCapabilitiesChanged()
		{
			// nothing to do with parameters
			return;
		}
	}
}
