/*
 * Describes a CONTAINSTABLE table source in a query. It holds the full-text table name, the
 * searched columns, the contains expression and a language value, and renders them as one
 * CONTAINSTABLE(...) call. The constructor links the contains expression's parameters into this
 * table's Parameters, so the expression must be non-null when the table is created.
 */
using System;
using System.Text;

namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	/// <summary>
	/// CONTAINSTABLE-Ausdruck innerhalb einer Query (Table-Ausdruck).
	/// </summary>
	[Serializable()]
	public sealed class UMQDJoinedFulltextContainsTable : UMQDJoinedFunctionBasedTable
	{
		private UMQDFulltextContainsExpressionBase _fullTextExpression;
		private string _fulltextTableName = "";
		private string[] _fulltextColumns = new string[0];
		private string _language = "";

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="yFullTextTableName"></param>
		/// <param name="yFullTextColumns"></param>
		/// <param name="yFullTextExpression"></param>
		/// <param name="yLanguage"></param>
		public UMQDJoinedFulltextContainsTable(string yFullTextTableName, string[] yFullTextColumns, 
			UMQDFulltextContainsExpressionBase yFullTextExpression, string yLanguage = "1031")
			: base("CONTAINSTABLE")
		{
			_fulltextTableName = yFullTextTableName;
			// The caller's array is stored by reference, so later changes to it show up in the
			// generated syntax.
			_fulltextColumns = yFullTextColumns;
			_fullTextExpression = yFullTextExpression;
			// Inserted verbatim after LANGUAGE; the default comes from the constructor's optional
			// parameter.
			_language = yLanguage;
			Parameters.AddSubCollection(_fullTextExpression.Parameters);
		}

		/// <summary>
		/// Tabellen-Ausdruck
		/// </summary>
		public string FulltextTableName
		{
			get { return _fulltextTableName; }
		}


		/// <summary>
		/// Spalten für die Volltextsuche
		/// </summary>
		public string[] FulltextColumns
		{
			get { return _fulltextColumns; }
		}


		/// <summary>
		/// Fulltext Such-Ausdruck für Contains
		/// </summary>
		public UMQDFulltextContainsExpressionBase FullTextExpression
		{
			get { return _fullTextExpression; }
		}


		/// <summary>
		/// Fulltext Language
		/// </summary>
		public string Language
		{
			get { return _language; }
		}


		/// <summary>
		/// SQL- Syntax zurückgeben
		/// </summary>
		/// <returns></returns>
		public override string GetTableExpressionSyntax()
		{
			StringBuilder lStringBuilder = new StringBuilder();
			lStringBuilder.Append("CONTAINSTABLE(");
			lStringBuilder.Append(UniversalManagerSqlBuilder.EnsureSquareBrackets(_fulltextTableName));
			// An empty column list renders as ",*". Otherwise the columns are bracketed and
			// separated by commas inside ",( ... )"; for example, columns Name and Text give ",("
			// + bracketed Name + "," + bracketed Text + ")".
			lStringBuilder.Append(_fulltextColumns.Length == 0 ? ",*" : ",(");
			for (int i = 0; i < _fulltextColumns.Length; i++)
				lStringBuilder.Append((i > 0 ? "," : "") + UniversalManagerSqlBuilder.EnsureSquareBrackets(_fulltextColumns[i]));
			if (_fulltextColumns.Length > 0)
				lStringBuilder.Append(")");
			// The search term comes from the expression's WHERE syntax.
			lStringBuilder.Append("," + _fullTextExpression.ToWhereSyntax());
			lStringBuilder.Append(", LANGUAGE " + _language);
			// Ends with a trailing space, so the caller can append an alias or further text
			// directly.
			lStringBuilder.Append(") ");
			return lStringBuilder.ToString();
		}

	}
}
