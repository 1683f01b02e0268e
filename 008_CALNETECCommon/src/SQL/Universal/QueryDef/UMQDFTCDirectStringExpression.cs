using System;
using System.Xml;

namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	/// <summary>
	/// CONTAINS Suchausdruck, der direkt als Zeichenketee angegeben wird.
	/// </summary>
	[Serializable()]
	public class UMQDFTCDirectStringExpression : UMQDFulltextContainsExpressionBase
	{
		private string _containsString = "";

		/// <summary>
		/// Konstruktor
		/// </summary>
		public UMQDFTCDirectStringExpression()
		{
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="yContainsString"></param>
		public UMQDFTCDirectStringExpression(string yContainsString)
		{
			_containsString = yContainsString;
			// Double quotes are stripped so the term cannot close a quoted phrase in the CONTAINS
			// syntax; a null argument throws here.
			_containsString = _containsString.Replace("\"", "");
		}


		/// <summary>
		/// Abfragesyntax für FULLTEXT-INDEX zurückgeben.
		/// </summary>
		/// <returns></returns>
		public override string ToContainsStringSyntax()
		{
			return _containsString;
		}


		/// <summary>
		/// Abfragesyntax für LIKE-Vergleiche zurückgeben.
		/// </summary>
		/// <returns></returns>
		public override string[] ToLikeStringSyntax()
		{
			string lLikeString = _containsString;
			// The * prefix wildcard of CONTAINS becomes the % wildcard of LIKE, e.g. "Haus*" gives
			// "Haus%".
			lLikeString = lLikeString.Replace("*", "%");
			// The result carries no leading operator character; only the function expressions in
			// UMQDFTCFunctionExpressionBase prepend one.
			return new string[] { lLikeString };
		}


		/// <summary>
		/// Felder aus XML einlesen
		/// </summary>
		/// <param name="yNode"></param>
		public override void ReadFromXmlNode(XmlNode yNode)
		{
			base.ReadFromXmlNode(yNode);

			// A missing attribute yields "". Quotes are not stripped on this path, unlike in the
			// constructor.
			_containsString = XmlHelper.GetAttributeValue("ContainsString", "", yNode);
		}


		/// <summary>
		/// Felder in XML schreiben
		/// </summary>
		/// <param name="yNode"></param>
		/// <param name="yDocument"></param>
		public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			base.WriteToXmlNode(yNode, yDocument);

			XmlHelper.SetAttributeValue("ContainsString", _containsString, yNode, yDocument);
		}

	}
}
