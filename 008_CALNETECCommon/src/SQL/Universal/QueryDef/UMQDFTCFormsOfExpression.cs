using System;

namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	/// <summary>
	/// FORMSOF Suchausdruck mit INFLECTIONAL-Prefix
	/// </summary>
	[Serializable()]
	public sealed class UMQDFTCFormsOfExpression : UMQDFTCFunctionExpressionBase
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public UMQDFTCFormsOfExpression()
		{
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="yFormsString"></param>
		public UMQDFTCFormsOfExpression(string yFormsString)
			: base(null, new UMQDFTCPrefixStringExpression(yFormsString))
		{
		}

		/// <summary>
		/// Schlüsselwort für die Funktion
		/// </summary>
		public override string FunctionKeyword { get { return "FORMSOF( INFLECTIONAL,"; } }


		/// <summary>
		/// Endsyntax
		/// </summary>
		public override string PostFix { get { return ")"; } }


		/// <summary>
		/// Prefix für LIKE-Syntax
		/// </summary>
		public override string LikeSyntaxPrefix { get { return "+"; } }

	}
}
