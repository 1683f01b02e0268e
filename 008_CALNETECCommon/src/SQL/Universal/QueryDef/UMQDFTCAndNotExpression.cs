using System;

namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	/// <summary>
	/// AND NOT Suchausdruck
	/// </summary>
	[Serializable()]
	public sealed class UMQDFTCAndNotExpression : UMQDFTCFunctionExpressionBase
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public UMQDFTCAndNotExpression()
		{
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="yLeftExpression"></param>
		/// <param name="yRightExpression"></param>
		public UMQDFTCAndNotExpression(UMQDFulltextContainsExpressionBase yLeftExpression, UMQDFulltextContainsExpressionBase yRightExpression)
			: base(yLeftExpression, yRightExpression)
		{
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="yLeftString"></param>
		/// <param name="yRightString"></param>
		public UMQDFTCAndNotExpression(string yLeftString, string yRightString)
			: base(new UMQDFTCDirectStringExpression(yLeftString), new UMQDFTCDirectStringExpression(yRightString))
		{
		}

		/// <summary>
		/// Schlüsselwort für die Funktion
		/// </summary>
		public override string FunctionKeyword { get { return "AND NOT"; } }


		/// <summary>
		/// Prefix für LIKE-Syntax
		/// </summary>
		public override string LikeSyntaxPrefix { get { return "-"; } }

	}
}
