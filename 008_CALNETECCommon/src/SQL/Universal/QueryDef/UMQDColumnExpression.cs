using System;
using System.Collections;
using System.Xml;

namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	/// <summary>
	/// UMQDExpressionBase for all queries, loosely modelled after a column in the
	/// select clause of a SQL-SELECT statement.
	/// </summary>
	/// <remarks><p>UMQDExpressionBase for all queries, loosely modelled after a column in the
	/// select clause of a SQL-SELECT statement.
	/// Changed by introducing a behaviour enumeration which is used in UMQDJoinedTable.</p></remarks>
	[Serializable]
	public sealed class UMQDColumnExpression: UMQDExpressionBase
	{
		/// <summary>
		/// Behaviour of the table name at string generation.
		/// </summary>
		public enum TableNameBehaviour
		{
			/// <summary>
			/// The table name can be changed, also by SetStandardTableName
			/// </summary>
			TableNameReadWrite = 0,
			/// <summary>
			/// It's read only, the table name is not changed by SetStandardTableName
			/// </summary>
			TableNameReadOnly = 1
		}

		// when this is set to ReadOnly, the table name is not effected by standard names

		private TableNameBehaviour _tableNameBehaviour=TableNameBehaviour.TableNameReadWrite;

		private string _columnName=String.Empty;
		private string _tableName=String.Empty;

		private string _columnAlias=String.Empty;

		/// <summary>
		/// Construcs an empty UMQDColumnExpression.
		/// </summary>
		public  UMQDColumnExpression()
		{
		}
		/// <summary>
		/// Construcs a UMQDColumnExpression without an Alias.
		/// </summary>
		/// <param name="yColumnName">Column name.</param>
		public  UMQDColumnExpression(string yColumnName)
		{
			_columnName=yColumnName;
			_tableNameBehaviour=TableNameBehaviour.TableNameReadWrite;
		}
		/// <summary>
		/// Construcs a UMQDColumnExpression with Alias.
		/// </summary>
		/// <param name="yColumnName">Name of the column.</param>
		/// <param name="yColumnAlias">Alias which should be used for the column.</param>
		/// <param name="yDummyInt">Dummy Argument to access the overladed function. Use a constant like 0.</param>
		public  UMQDColumnExpression(string yColumnName, string yColumnAlias, int yDummyInt):
			this(yColumnName)
		{
			// The integer only selects this overload; its value is ignored.
			yDummyInt = 0; // Kopie der Variable vermeiden, überflüssige Warnings/
							// outputs verhindern
			_columnAlias = yColumnAlias;
		}
		/// <summary>
		/// Construcs a UMQDColumnExpression without an column Alias but with a TableName and a read only tablename behaviour.
		/// </summary>
		/// <param name="yTableName">Name of the table containing the Column.</param>
		/// <param name="yColumnName">Name of the column.</param>
		/// <param name="yColumnAlias">Alias which should be used for the column.</param>
		public UMQDColumnExpression(string yTableName,string yColumnName,string yColumnAlias):
			this(yColumnName, yColumnAlias, 0)
		{
			// Passing a table name makes it fixed, so a later SetStandardTableName does not
			// replace it.
			this._tableName=yTableName;
			this._tableNameBehaviour=TableNameBehaviour.TableNameReadOnly;
		}

		/// <summary>
		/// Prüft, ob von einer Tabelle abhängig
		/// </summary>
		/// <param name="yAlias">Tabellenname oder Tabellenalias</param>
		/// <returns>eine Zuordnung des yAlias zu einem Parameter gefunden wurde.</returns>
		public override bool DependsOnAlias(string yAlias)
		{
			// Am Tablename testen
			return TableName!="" && String.Compare(TableName,yAlias,true)==0;
		}
		/// <summary>
		/// Verschiebt von einer Tabelle abhängige Ausdrücke zu anderen Tabellen
		/// </summary>
		/// <param name="yNewByOldKey">enthält als Schlüssel die Zeichenfolge, die ersetzt werden soll, als Wert den Ersatzwert.</param>
		public override void ShiftAliase(Hashtable yNewByOldKey)
		{
			// Keys are looked up trimmed and upper-cased, so the map must be built with upper-case
			// keys. A column without a match keeps its table name.
			string newAlias = yNewByOldKey[TableName.Trim().ToUpper()] as string;
			if (newAlias!=null)
				_tableName=newAlias;
		}
        /// <summary>
        /// Gibt die in den verwendeten Ausdrücken referenzierten Tabellen zurück.
        /// </summary>
        /// <returns>Die Tabellenliste</returns>
        public override string[] GetUsedAliase()
        {
            // An unqualified column returns an array that holds one empty string, not an empty
            // array.
            return new string[] { TableName };
        }

		/// <summary>
		/// Name of the Column being used in the query.
		/// </summary>
		public string ColumnName
		{
			get
			{
				return _columnName;
			}
			set
			{
				_columnName=value;
			}
		}

		/// <summary>
		/// Name or Alias of the table containing the column.
		/// </summary>
		public string TableName
		{
			get
			{
				return _tableName;
			}
			set
			{
				if (_tableNameBehaviour==TableNameBehaviour.TableNameReadWrite)
					_tableName=value;
			}
		}

		/// <summary>
		/// Returns the SQL-transferable representation of the Column Expression.
		/// </summary>
		/// <returns>The bracketed column, optionally qualified by the table and followed by the alias.</returns>
		public override string ToWhereSyntax()
		{
			string result=null;
			string columnName=this._columnName;

			// The names are put in square brackets, for example "[t].[Name]", and only the name
			// inside is trimmed. The alias is not trimmed.
			if (_tableName==string.Empty) 
				result= String.Format("[{0}]",columnName.Trim());
			else 
				result = String.Format("[{0}].[{1}]",TableName.Trim(),columnName.Trim());

			if (_columnAlias!=string.Empty)
				result+= string.Format(" AS [{0}]",_columnAlias);
			
			return result;
		}

		/// <summary>
		/// Gibt die Column Expression als Debugbaren string zurück.
		/// </summary>
		/// <param name="yIndentLevel">Der Einrückungsgrad.</param>
		/// <returns>Zur Debug-Ausgabe geeignete Repräsentation der Column Expression.</returns>
		public override string GetDebugString(int yIndentLevel)
		{
			return Indent(yIndentLevel)+ToWhereSyntax();
		}
		/// <summary>
		/// Setzt die zugrundegelegte Sicht / Tabelle für alle Ausdrücke, die nicht mit Tabellen qualifiziert sind.
		/// </summary>
		/// <param name="yTableName">Tabelle zur Darstellung von in Spalten angegebenen Werten, für die keine Tabelle gesetzt ist.</param>
		public override void SetStandardTableName(string yTableName)
		{
			// This goes through the property, so a column that already has a fixed table keeps it.
			// In both cases the column becomes read-only afterwards, so only the first standard
			// table name takes effect.
			TableName=yTableName;
			_tableNameBehaviour=TableNameBehaviour.TableNameReadOnly;
		}

		/// <summary>
		/// Column Expressions don't have parameters.
		/// </summary>
		public override UMQDParameterCollection Parameters
		{
			get
			{
				return base.Parameters;
			}
		}

		/// <summary>
		/// property to see or set if the table name can be changed with SetStandardTableName.
		/// </summary>
		public TableNameBehaviour PropertyTableNameBehaviour
		{
			get
			{
				return _tableNameBehaviour;
			}
			set
			{
				_tableNameBehaviour=value;
			}
		}
		/// <summary>
		/// Reads the Expression from an XmlNode.
		/// </summary>
		/// <param name="yNode">The node to read the Expression from.</param>
		public override void ReadFromXmlNode(XmlNode yNode)
		{
			base.ReadFromXmlNode (yNode);
			_columnAlias=XmlHelper.GetAttributeValue("ColumnAlias","",yNode);
			_columnName=XmlHelper.GetAttributeValue("ColumnName","",yNode);
			_tableName=XmlHelper.GetAttributeValue("TableName","",yNode);
			// The behaviour is stored by name and read back with EnumWalker; what it returns for a
			// missing or unknown name depends on EnumWalker.
			string strBeh = XmlHelper.GetAttributeValue("TableNameBehaviour","",yNode);
			EnumWalker  ew = new EnumWalker(typeof(TableNameBehaviour));
			_tableNameBehaviour = (TableNameBehaviour)ew.GetValueFromName(strBeh);
		}
		/// <summary>
		/// Writes the Expression to an XmlNode.
		/// </summary>
		/// <param name="yNode">The node to insert the Expression to.</param>
		/// <param name="yDocument">The document which should be used to create the XmlNode-Data.</param>
		public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			base.WriteToXmlNode (yNode, yDocument);
			XmlHelper.EnsureAttribute("ColumnAlias",yNode,yDocument).Value=this._columnAlias;
			XmlHelper.EnsureAttribute("ColumnName",yNode,yDocument).Value=_columnName;
			XmlHelper.EnsureAttribute("TableName",yNode,yDocument).Value=_tableName;
			XmlHelper.EnsureAttribute("TableNameBehaviour",yNode,yDocument).Value=
				_tableNameBehaviour.ToString();
		}

		/// <summary>
		/// Wird aufgerufen, wenn sich die Einstellung für die Fähigkeiten geändert haben.
		/// </summary>
		protected override void OnCapabilitiesChanged()
		{
			// nothing to do here in event handling
			return;
		}
		/// <summary>
		/// alias, which will be at the place where normally the column name will be written
		/// in an sql statement
		/// </summary>
		public string ColumnAlias
		{
			get
			{
				return _columnAlias;
			}
		}
	}
}
