using System;
using System.Web;

namespace CALNETEC.Common.MarkupLanguage
{
	#region MLElement

	/// <summary>
	/// ML-Element
	/// </summary>
	[Serializable]
	public class MLElement : MLNode
	{
        string _value = "";
        /// <summary>
        /// MLKnoten
        /// </summary>
        protected MLElement()
        {
        }
        /// <summary>
        /// MLElement
        /// </summary>
        /// <param name="yParent">Eltern</param>
        /// <param name="yDocument">Dokument</param>
        public MLElement(MLNode yParent, MLDocument yDocument)
            : base(MLNodeTyp.Element, yParent, yDocument)
        {
        }
		/// <summary>
		/// Ges. InnerML
		/// </summary>
		public override string InnerText
		{
			get
			{
				// With children, the inner text is their markup and Value is ignored. Without
				// children, it is the HTML-encoded Value, e.g. "a<b" gives "a&lt;b".
				if (this.ChildNodes.Count > 0)
                    return base.InnerText;
                else
                    return System.Web.HttpUtility.HtmlEncode(_value);
			}
		}
        public override string Value
        {
            get { return _value; }
            set { _value = value; }
        }
        /// <summary>
		/// Ges. Name (TagName in LowerCase)
		/// </summary>
		public string Name
        {
            get
            {
                // Name is the invariant lower-case form of TagName, which keeps its original case.
                // Lookups by Name therefore need lower-case search names.
                if (base.TagName != null)
                    return base.TagName.ToLowerInvariant();
                return null;
            }
        }
    }
	#endregion
}
