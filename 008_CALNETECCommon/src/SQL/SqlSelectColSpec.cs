using System;
using System.Collections.Generic;


namespace CALNETEC.Common.SQL
{
	/// <summary>
	/// Basisklasse für Tabellenspaltenangaben
	/// </summary>
	[Serializable]
	public abstract class SqlSelectColSpecBase
	{
		/// <summary>
		/// Liefert die durch die Tabellenspalte (genutzten) Tabellenalias-Namen
		/// </summary>
		public abstract String[]	Aliase	{ get; }

		/// <summary>
		/// Liefert den SQL-Ausdruck der Spalte zur DIrektverwendung in einem SQL-Select
		/// </summary>
		public abstract String	Expression	{ get; }

		/// <summary>
		/// Liefert den Typ der ColSpecs
		/// </summary>
		public abstract SqlSelectColSpecType	Type	{ get; }

		/// <summary>
		/// Liefert die verwendeten Aliase als String-Array zur Verwendung in einer SQL-Anweisung
		/// </summary>
		/// <param name="yColSpecs">Die abzufragenden ColSPecs</param>
		/// <returns>Alle Aliase die mindestens einmal vorkommen. Dabei wird ein
		///						  case-insensitiven Vergleich durchgeführt.</returns>
		public static String[]	GetNeededAliaseForColSpecs( IEnumerable<SqlSelectColSpecBase>	yColSpecs)
		{
			//Die Elemente in einer HT suchen, 
			var	myAliase	= new System.Collections.Hashtable();
			foreach ( var myColSpec in yColSpecs )
			{
				foreach ( var myAlias in myColSpec.Aliase )
				{
					// The lower-cased key merges aliases differing only in case; the spelling seen
					// last is kept.
					myAliase[myAlias.ToLowerInvariant()] = myAlias;
				}
			}
			var	myResult	= new List<String>();
			foreach ( String myAlias in myAliase.Values)
			{
				myResult.Add( myAlias );
			}
			// Sorting gives a stable order, since the hashtable order is undefined.
			myResult.Sort();
			return myResult.ToArray();
		}

		/// <summary>
		/// Factory-Method: Liefert die Select-DB-Spalte
		/// </summary>
		/// <param name="yAlias">Der Alias - muss nicht leer sein</param>
		/// <param name="yColumn">Die Spalte - muss angegeben werden</param>
		/// <returns>Die angeforderte Spalte</returns>
		public static SqlSelectColumnColSpec	ForSqlColumn ( String yAlias, String yColumn )
		{
			return 	new SqlSelectColumnColSpec (yAlias, yColumn);
		}

		/// <summary>
		/// Factory-Method: Tabellenspalte-Zum ordnen der Ergebnisse
		/// </summary>
		/// <param name="yTableAlias">Der Tabellenalias - kann auch der Name sein</param>
		/// <param name="yColumn">Der Spaltenname</param>
		/// <param name="yDescending"></param>
		/// <returns>Die Spaltenspezifikation</returns>
		public static SqlOrderColumnColSpec ForOrderByColumnName(String yTableAlias, String yColumn, Boolean yDescending = false)
		{
			return new	SqlOrderColumnColSpec (yTableAlias, yColumn, yDescending);
		}


		/// <summary>
		/// Factory-Method: Sonstiger Ausdruck für GROUP-By oder für Anzeige
		/// </summary>
		/// <param name="yExpression"> Nötiges SQL-Statement (kann mit * agieren)</param>
		/// <param name="yAliase">Die Aliase aus denen der Select sich zusammensetzt. </param>
		/// <returns>Die Spaltenspezifikation</returns>
		public static SqlSelectCalculatedExpressionColSpec	ForExpression (String yExpression, params String[] yAliase)
		{
			return new SqlSelectCalculatedExpressionColSpec (yExpression, yAliase);
		}
	}

	/// <summary>
	/// Spaltenangabe als einfache Spalte in einer Tabelle
	/// </summary>
	[Serializable] 
	public class SqlSelectColumnColSpec : SqlSelectColSpecBase
	{
		// Felder
		private	String	_tableAlias		= "";
		private String 	_column			= "";
		private	String	_columnAlias	= "";

		/// <summary>
		/// CTor: No-Arg
		/// </summary>
		public SqlSelectColumnColSpec ()
		{
		}

		/// <summary>
		/// CTor: Einfache Konstruktion ohne ColumnAlias
		/// </summary>
		/// <param name="yTableAlias"></param>
		/// <param name="yColumn"></param>
		public SqlSelectColumnColSpec (String	yTableAlias, String yColumn ) : this (yTableAlias, yColumn, "")
		{
		}

		/// <summary>
		/// CTor: All-Arg
		/// </summary>
		/// <param name="yTableAlias"></param>
		/// <param name="yColumn"></param>
		/// <param name="yColumnAlias"></param>
		public SqlSelectColumnColSpec (String	yTableAlias,  String yColumn, String yColumnAlias )
		{
			this._tableAlias	= yTableAlias;
			this._column		= yColumn;
			this._columnAlias	= yColumnAlias;
		}

		/// <summary>
		/// Tabellenalias/Name. Optional!
		/// </summary>
		public String	TableAlias
		{
			get { return this._tableAlias; }
			set { this._tableAlias = value; }
		}
		/// <summary>
		/// Name der Tabellenspalte in der Quelltabelle
		/// </summary>
		public String	Column
		{
			get { return this._column; }
			set { this._column = value; }
		}

		/// <summary>
		/// Optional Spaltenalias der Tabellenspalte im gelieferten Resultset
		/// </summary>
		public String	ColumnAlias
		{
			get { return this._columnAlias; }
			set { this._columnAlias = value; }
		}

		/// <summary>
		/// SQL-Spaltenangabe
		/// </summary>
		public override String	Expression	
		{ 
			get
			{
				// Empty values are compared by equality, not trimmed; a null table alias is not
				// empty and yields "[].[column]"-like text.
				if ( this._columnAlias == String.Empty )
				{
					if ( this._tableAlias == String.Empty )
					{
						return String.Format("[{0}]", this._column);
					}
					else
					{
						return String.Format("[{0}].[{1}]",  this._tableAlias, this._column);
					}
				}
				else
				{
					if ( this._tableAlias == String.Empty )
					{
						return String.Format("[{0}] as [{1}]", this._column, this._columnAlias);
					}
					else
					{
						return String.Format("[{0}].[{1}] as [{2}]", this._tableAlias, this._column, this._columnAlias);
					}
				}
			}
		}

		/// <summary>
		/// Der Spaltentyp - TableColumn
		/// </summary>
		public override SqlSelectColSpecType	Type
		{
			get { return SqlSelectColSpecType.TableColumn; }
		}

		/// <summary>
		/// Liefert die durch die Tabellenspalte (genutzten) Tabellenalias-Namen
		/// </summary>
		public override String[]	Aliase
		{
			get
			{
				// The table alias is returned even when empty, unlike the order column spec.
				return new String[]{ this._tableAlias };
			}
		}
	}


	/// <summary>
	/// Steuert das Ordnen der Ergebnisse
	/// </summary>
	[Serializable]
	public class SqlOrderColumnColSpec : SqlSelectColSpecBase
	{
		// Felder
		private Boolean	_descending			= false;
		private	String	_tableAlias			= "";
		private String 	_column				= "";

		/// <summary>
		/// CTor: No-Arg
		/// </summary>
		public SqlOrderColumnColSpec()
		{
		}

		/// <summary>
		/// CTor: Einfache Konstruktion 
		/// </summary>
		/// <param name="yTableAlias"></param>
		/// <param name="yColumn"></param>
		/// <param name="yDescending"></param>
		public SqlOrderColumnColSpec ( String yTableAlias, String yColumn, Boolean yDescending = false)
		{
			this._tableAlias	= yTableAlias;
			this._column		= yColumn;
			this._descending	= yDescending;
		}

		/// <summary>
		/// Tabellenalias/Name. Optional!
		/// </summary>
		public String	TableAlias
		{
			get { return this._tableAlias; }
			set { this._tableAlias = value; }
		}
		/// <summary>
		/// Name der Tabellenspalte in der Quelltabelle
		/// </summary>
		public String	Column
		{
			get { return this._column; }
			set { this._column = value; }
		}

		/// <summary>
		/// Absteigende Sortierung für die Spalte
		/// </summary>
		public Boolean	Descending
		{
			get { return this._descending; }
			set { this._descending = value; }
		}

		/// <summary>
		/// SQL-Spaltenangabe
		/// </summary>
		public override String	Expression	
		{ 
			get
			{
				String	myDescending = "";
				if ( this._descending )
				{
					// Descending order is marked with a leading "-" in the expression, not with
					// DESC.
					myDescending = "-";
				}
				// Here a whitespace-only alias counts as no alias.
				if ( this._tableAlias.IsNullOrEmptyTrimmed() )
				{
					return myDescending + "[" + this._column + "]";
				}
				else
				{
					return myDescending + "[" +this._tableAlias + "].[" + this._column + "]";
				}
			}
		}

		/// <summary>
		/// Spaltentyp - OrderByColumn
		/// </summary>
		public override SqlSelectColSpecType	Type
		{
			get { return SqlSelectColSpecType.OrderByColumn; }
		}


		/// <summary>
		/// Liefert die durch die Tabellenspalte (genutzten) Tabellenalias-Namen
		/// </summary>
		public override String[] Aliase
		{
			get
			{
				if ( !this._tableAlias.IsNullOrEmptyTrimmed() )
				{
					return new String[]{ this._tableAlias };
				}
				return new String[]{};
			}
		}
	}

	/// <summary>
	/// Spaltenangabe für sonstige - immer berechnete - Ausdrücke wie z.B. Group-By
	/// </summary>
	[Serializable]
	public class SqlSelectCalculatedExpressionColSpec : SqlSelectColSpecBase
	{
		private String[]	_aliase			= new String[0];
		private String		_expression		= "";

		/// <summary>
		/// ALL-ARG-CTor
		/// </summary>
		/// <param name="yExpression">Der SQL-Ausdruck</param>
		/// <param name="yAliase">Verwendete Aliase in diesem Ausdruck</param>
		public SqlSelectCalculatedExpressionColSpec ( String yExpression, params String[]	yAliase)
		{
			this._expression	= yExpression;
			// The array is kept as given, so later changes to it show through Aliase.
			this._aliase		= yAliase;
		}

		/// <summary>
		/// Liefert die durch die Tabellenspalte (genutzten) Tabellenalias-Namen
		/// </summary>
		public override String[]	Aliase
		{
			get
			{
				return this._aliase;
			}
		}

		/// <summary>
		/// Berechneter SQL-Ausdruck - direkt
		/// </summary>
		public override String	Expression	
		{ 
			get
			{
				return this._expression;
			}
		}

		/// <summary>
		/// Liefert CalculatedExpressions
		/// </summary>
		public override SqlSelectColSpecType	Type
		{
			get { return SqlSelectColSpecType.CalculatedExpression; }
		}
	}
}
