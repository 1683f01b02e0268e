using System.Web;

namespace CALNETEC.Common.MarkupLanguage
{
	/// <summary>
	///  Repräsentiert ein XML-Attribut  
	/// </summary>
	[System.Serializable]
	public sealed class MLAttribute : MLNode
	{
		private string	_value;

		private MLAttribute()
		{
		}
		
		public MLAttribute(MLNode yParent, MLDocument yDocument)
			:	base(MLNodeTyp.Attribut, yParent, yDocument)
		{
		}

		public override string OuterML
		{
			get
			{
				// A null value renders the bare name, such as " checked". An empty string renders
				// as name="". Example: value a<b gives ` title="a&lt;b"`.
				if (_value != null)
				{
					return string.Format(" {0}=\"{1}\"", TagName, HttpUtility.HtmlEncode(_value));
				}
				return string.Format(" {0}", TagName);
			}
		}

		public override string InnerText
		{
			get
			{
				return "";
			}
		}

		public override string Value
		{
			get
			{
				return _value;
			}
			set
			{
				_value	= value;
			}
		}

		/// <summary>
		/// Lower-cased so that lookups in the collection ignore case, while TagName keeps its
		/// spelling.
		/// </summary>
		public string Name
		{
			get
			{
				if (TagName != null)
				{
					return TagName.ToLowerInvariant();
				}
				return null;
			}
		}
	}
}
