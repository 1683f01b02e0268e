using System;

namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	/// <summary>
	/// CONTAINS Suchausdruck, der in Anführungszeichen gesetzt wird.
	/// </summary>
	[Serializable()]
	public sealed class UMQDFTCPrefixStringExpression : UMQDFTCDirectStringExpression
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public UMQDFTCPrefixStringExpression()
		{
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="yContainsString"></param>
		public UMQDFTCPrefixStringExpression(string yContainsString)
			: base(yContainsString)
		{
		}


		/// <summary>
		/// Abfragesyntax für FULLTEXT-INDEX zurückgeben.
		/// </summary>
		/// <returns></returns>
		public override string ToContainsStringSyntax()
		{
			// Wraps the term as a quoted phrase, e.g. Haus* gives "Haus*", which the FORMSOF
			// expression needs as its argument.
			return "\"" + base.ToContainsStringSyntax() + "\"";
		}


		/// <summary>
		/// Abfragesyntax für LIKE-Vergleiche zurückgeben.
		/// </summary>
		/// <returns></returns>
		public override string[] ToLikeStringSyntax()
		{
			// Only the first element of the base result is used; the base always returns exactly
			// one.
			return new string[] { base.ToLikeStringSyntax()[0] };
		}

	}
}
