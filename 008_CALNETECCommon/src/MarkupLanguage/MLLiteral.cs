using System;

namespace CALNETEC.Common.MarkupLanguage
{
	#region MLLiteral

	/// <summary>
	/// MLLiteral (Textbestandteil)
	/// </summary>
	[Serializable]
	public class MLLiteral : MLNode
	{
		String _innerText = "";
		/// <summary>
		/// MLKnoten
		/// </summary>
		protected MLLiteral()
		{
		}
		/// <summary>
		/// MLLiteral
		/// </summary>
		/// <param name="yLiteralText">Text des Literals</param>
		/// <param name="yParent">Eltern</param>
		/// <param name="yDocument">Dokument</param>
		public MLLiteral(string yLiteralText, MLNode yParent, MLDocument yDocument)
			: base(MLNodeTyp.Literal, yParent, yDocument)
		{
			// The text is stored as given. The parser also creates literals from an empty buffer,
			// so empty literals are common.
			this._innerText = yLiteralText;
		}

		/// <summary>
		/// Ges. InnerText
		/// </summary>
		public override string InnerText
		{
			get
			{
				return this._innerText;
			}
		}
		/// <summary>
		/// Ges. OuterML
		/// </summary>
		public override string OuterML
		{
			get
			{
				// Literal text is emitted as it is, without escaping, so the source text comes
				// back unchanged.
				return this.InnerText;
			}
		}
	}
	#endregion
}
