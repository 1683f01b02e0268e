using System;

namespace CALNETEC.HTML
{
	/// <summary>
	/// Represents a HTML &lt;p&gt; tag.
	/// </summary>
	[Serializable]
	public class HTMLParagraph : HTMLNewLineTag
	{
		public HTMLParagraph() : base("p")
		{
		}
	}

	/// <summary>
	/// Represents a HTML &lt;div&gt; tag.
	/// </summary>
	[Serializable]
	public class HTMLDiv : HTMLNewLineTag
	{
		public HTMLDiv() : base("div")
		{
		}
	}

	/// <summary>
	/// Represents a HTML &lt;h1&gt; tag.
	/// </summary>
	[Serializable]
	public class HTMLHeaderParagraph1 : HTMLNewLineTag
	{
		public HTMLHeaderParagraph1() : base("h1")
		{
		}
	}

	/// <summary>
	/// Represents a HTML &lt;h2&gt; tag.
	/// </summary>
	[Serializable]
	public class HTMLHeaderParagraph2 : HTMLNewLineTag
	{
		public HTMLHeaderParagraph2() : base("h2")
		{
		}
	}

	/// <summary>
	/// Represents a HTML &lt;h3&gt; tag.
	/// </summary>
	[Serializable]
	public class HTMLHeaderParagraph3 : HTMLNewLineTag
	{
		public HTMLHeaderParagraph3() : base("h3")
		{
		}
	}
}
