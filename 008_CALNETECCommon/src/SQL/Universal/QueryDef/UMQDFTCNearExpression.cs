using System;

namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	/// <summary>
	/// NEAR Suchausdruck
	/// </summary>
	[Serializable()]
	public sealed class UMQDFTCNearExpression : UMQDFTCFunctionExpressionBase
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public UMQDFTCNearExpression()
		{
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="yLeftExpression"></param>
		/// <param name="yRightExpression"></param>
		public UMQDFTCNearExpression(UMQDFulltextContainsExpressionBase yLeftExpression, UMQDFulltextContainsExpressionBase yRightExpression)
			: base(yLeftExpression, yRightExpression)
		{
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="yLeftString"></param>
		/// <param name="yRightString"></param>
		public UMQDFTCNearExpression(string yLeftString, string yRightString)
			: base(new UMQDFTCDirectStringExpression(yLeftString), new UMQDFTCDirectStringExpression(yRightString))
		{
		}

		/// <summary>
		/// Schlüsselwort für die Funktion
		/// </summary>
		public override string FunctionKeyword { get { return "NEAR"; } }


		/// <summary>
		/// Prefix für LIKE-Syntax
		/// </summary>
		public override string LikeSyntaxPrefix { get { return "+"; } }

	}
}
