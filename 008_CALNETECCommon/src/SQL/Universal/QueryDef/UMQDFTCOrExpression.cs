using System;

namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	/// <summary>
	/// OR Suchausdruck
	/// </summary>
	[Serializable()]
	public sealed class UMQDFTCOrExpression : UMQDFTCFunctionExpressionBase
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public UMQDFTCOrExpression()
		{
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="yLeftExpression"></param>
		/// <param name="yRightExpression"></param>
		public UMQDFTCOrExpression(UMQDFulltextContainsExpressionBase yLeftExpression, UMQDFulltextContainsExpressionBase yRightExpression)
			: base(yLeftExpression, yRightExpression)
		{
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="yLeftString"></param>
		/// <param name="yRightString"></param>
		public UMQDFTCOrExpression(string yLeftString, string yRightString)
			: base(new UMQDFTCDirectStringExpression(yLeftString), new UMQDFTCDirectStringExpression(yRightString))
		{
		}

		/// <summary>
		/// Schlüsselwort für die Funktion
		/// </summary>
		public override string FunctionKeyword { get { return "OR"; } }


		/// <summary>
		/// Prefix für LIKE-Syntax
		/// </summary>
		public override string LikeSyntaxPrefix { get { return "|"; } }
	}
}
