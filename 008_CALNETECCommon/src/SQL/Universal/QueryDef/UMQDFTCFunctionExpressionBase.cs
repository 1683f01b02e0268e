using System;
using System.Collections;
using System.Xml;

namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	/// <summary>
	/// CONTAINS Suchausdruck, der indirekt definiert wird.
	/// </summary>
	[Serializable()]
	public abstract class UMQDFTCFunctionExpressionBase : UMQDFulltextContainsExpressionBase
	{
		private UMQDFulltextContainsExpressionBase _leftExpressionBase;
		private UMQDFulltextContainsExpressionBase _rightExpressionBase;


		/// <summary>
		/// Konstruktor
		/// </summary>
		public UMQDFTCFunctionExpressionBase()
		{
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="yLeftExpression"></param>
		/// <param name="yRightExpression"></param>
		public UMQDFTCFunctionExpressionBase(UMQDFulltextContainsExpressionBase yLeftExpression, UMQDFulltextContainsExpressionBase yRightExpression)
		{
			SetExpressions(yLeftExpression, yRightExpression);
		}


		/// <summary>
		/// Abfragesyntax für FULLTEXT-INDEX zurückgeben.
		/// </summary>
		/// <returns></returns>
		public override string ToContainsStringSyntax()
		{
			// Either side may be null; the keyword is still written, e.g. FORMSOF has no left side
			// and gives " FORMSOF( INFLECTIONAL, "Haus")".
			string lResult = "";
			if (_leftExpressionBase != null)
				lResult += _leftExpressionBase.ToContainsStringSyntax();
			lResult += " " + FunctionKeyword + " ";
			if (_rightExpressionBase != null)
				lResult += _rightExpressionBase.ToContainsStringSyntax();
			// The postfix closes the keyword when it opens a bracket, as with FORMSOF and ")".
			if (PostFix != null && PostFix != "")
				lResult += " " + PostFix + " ";
			return lResult;
		}


		/// <summary>
		/// Abfragesyntax für LIKE-Vergleiche zurückgeben.
		/// </summary>
		/// <returns></returns>
		public override string[] ToLikeStringSyntax()
		{
			// Each LIKE string gets a one-character operator prefix (+ and, - and not, | or) that
			// the search condition reads back off.
			ArrayList lLikeStrings = new ArrayList();
			// With an empty prefix no strings are produced at all, so a subclass must supply a
			// prefix to take part in LIKE matching.
			if (_leftExpressionBase != null && LikeSyntaxPrefix != "")
				foreach (string lLikeString in _leftExpressionBase.ToLikeStringSyntax())
				{
					// Nested expressions keep their inner prefixes, so a child string may start
					// with two operator characters; only the first is read as the operator.
					string lPrefixedLike = LikeSyntaxPrefix + lLikeString;
					lLikeStrings.Add(lPrefixedLike);
				}
			if (_rightExpressionBase != null && LikeSyntaxPrefix != "")
				foreach (string lLikeString in _rightExpressionBase.ToLikeStringSyntax())
				{
					string lPrefixedLike = LikeSyntaxPrefix + lLikeString;
					lLikeStrings.Add(lPrefixedLike);
				}
			return lLikeStrings.ToArray(typeof(string)) as string[];
		}

		/// <summary>
		/// Schlüsselwort für die Funktion
		/// </summary>
		public abstract string FunctionKeyword { get; }


		/// <summary>
		/// Endsyntax
		/// </summary>
		public virtual string PostFix { get { return ""; } }


		/// <summary>
		/// Prefix für LIKE-Syntax
		/// </summary>
		public abstract string LikeSyntaxPrefix { get; }


		/// <summary>
		/// Felder aus XML einlesen
		/// </summary>
		/// <param name="yNode"></param>
		public override void ReadFromXmlNode(XmlNode yNode)
		{
			base.ReadFromXmlNode(yNode);

			UMQDFulltextContainsExpressionBase lLeftExpression = null;
			UMQDFulltextContainsExpressionBase lRightExpression = null;

			XmlNode lLeftNode = XmlHelper.GetSubNode("LeftExpression", yNode);
			if (lLeftNode != null)
				lLeftExpression = UMQDExpressionBase.CreateFromXmlNode(lLeftNode) as UMQDFulltextContainsExpressionBase;

			XmlNode lRightNode = XmlHelper.GetSubNode("RightExpression", yNode);
			if (lRightNode != null)
				lRightExpression = UMQDExpressionBase.CreateFromXmlNode(lRightNode) as UMQDFulltextContainsExpressionBase;
			// SetExpressions also relinks the parameter collections, so assigning the fields
			// directly would lose the child parameters.
			SetExpressions(lLeftExpression, lRightExpression);
		}


		/// <summary>
		/// Felder in XML schreiben
		/// </summary>
		/// <param name="yNode"></param>
		/// <param name="yDocument"></param>
		public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			base.WriteToXmlNode(yNode, yDocument);

			// Removing the node on null keeps an old subtree in a reused node from being read back
			// later.
			if (_leftExpressionBase == null)
				XmlHelper.DeleteSubNode("LeftExpression", yNode);
			else
			{
				XmlNode lLeftNode = XmlHelper.EnsureSubNode("LeftExpression", yNode, yDocument);
				_leftExpressionBase.WriteToXmlNode(lLeftNode, yDocument);
			}

			if (_rightExpressionBase == null)
				XmlHelper.DeleteSubNode("RightExpression", yNode);
			else
			{
				XmlNode lRightNode = XmlHelper.EnsureSubNode("RightExpression", yNode, yDocument);
				_rightExpressionBase.WriteToXmlNode(lRightNode, yDocument);
			}
		}


        /// <summary>
        /// Setzt die Ausdrücke beider Seiten, wobei die Parameter-Ausdrücke der bisherigen Objekte 
        /// wieder raus genommen werden 
        /// </summary>
        /// <param name="yLeftExpression">Links stehender Ausdruck</param>
        /// <param name="yRightExpression">Rechts stehender Ausdruck</param>
        protected void SetExpressions(UMQDFulltextContainsExpressionBase yLeftExpression, UMQDFulltextContainsExpressionBase yRightExpression)
		{
            // The old child's parameters are unlinked first so the same object can be passed again
            // without being removed or added twice.
            if (_leftExpressionBase != null && _leftExpressionBase != yLeftExpression)
                Parameters.RemoveSubCollection(_leftExpressionBase.Parameters);
            if (_rightExpressionBase != null && _rightExpressionBase != yRightExpression)
                Parameters.RemoveSubCollection(_rightExpressionBase.Parameters);

            _leftExpressionBase = yLeftExpression;
			_rightExpressionBase = yRightExpression;

			// Subcollections der Expresions in dieses Expression-Objekt verlinken
			if (_leftExpressionBase != null)
				Parameters.AddSubCollection(_leftExpressionBase.Parameters);
			if (_rightExpressionBase != null)
				Parameters.AddSubCollection(_rightExpressionBase.Parameters);
		}

	}
}
