using System;

namespace CALNETEC.Windows.Forms.TreeViews
{
	/// <summary>
	/// Decorates PELMETRATaggedObject
	/// </summary>
	/// <remarks>
	/// Allow storage of TagName and ToolTipText with object tag 
	/// </remarks>
	[Serializable()]
	public class PELMETRATreeNodeDescriptor : PELMETRATaggedObject
	{

		/// <summary>
		/// Create and set tag 
		/// </summary>
		public PELMETRATreeNodeDescriptor(string yTagName, object yTag, string yToolTipText) : this(yTagName, yToolTipText)
		{
			// Chains to the two-argument constructor first, so the name and tooltip are set before
			// the tag.
			Tag = yTag;
		}
		private string _tagName = string.Empty;
		private string _toolTipText = string.Empty;
		/// <summary>
		/// URLs stay empty until the tree fills them in through GetTreeNodeDescriptor.
		/// </summary>
		private string _URL = "";
		private string _URLExtended = "";

		public PELMETRATreeNodeDescriptor(string yTagName, string yToolTipText)
		{
			_tagName = yTagName;
			_toolTipText = yToolTipText;
		}

		/// <summary>
		/// TagName
		/// </summary>
		/// <remarks>
		/// This will be part of URL
		/// </remarks>
		public string TagName
		{
			get
			{
				return _tagName;
			}
			set
			{
				_tagName = value;
			}
		}
		public string ToolTipText
		{
			get
			{
				return _toolTipText;
			}
			set
			{
				_toolTipText = value;
			}
		}

		/// <summary>
		/// Compound of TagNames of a node and its parents
		/// </summary>
		/// <remarks>
		///  Set by PELMETRAFilterTreeView only
		/// </remarks>
		public string URL
		{
			get
			{
				return _URL;
			}
		}

		/// <summary>
		/// Compound of all TagNames of a node and its parents
		/// </summary>
		/// <remarks>
		/// TagNames representing assigned objects' Tag are extended by Tag commands 
		///  
		///  Set by PELMETRAFilterTreeView
		/// </remarks>
		public string URLExtended
		{
			get
			{
				return _URLExtended;
			}
		}
		internal void SetURLs(string yURL, string yURLExtended)
		{
			_URL = yURL;
			_URLExtended = yURLExtended;
		}

		/// <summary>
		/// Simple dependency of URL read from path by PELMETRATreeView
		/// </summary>
		/// <remarks>
		///  Construct ExtendedURL before for more sophisticated lookups
		/// </remarks>
		public bool IsResponsibleForURLPortion(string yURLPortion)
		{
			// Adding a leading dot to both sides means a portion can match only at the start of a
			// segment, e.g. "ORDERS" matches ".Root.Orders[42]" but "RDERS" does not; matching
			// ignores case.
			string url = URLExtended.ToUpper();
			if (!url.StartsWith("."))
				url = "." + url;

			if (!yURLPortion.StartsWith("."))
				yURLPortion = "." + yURLPortion;

			// This is a substring test with no trailing boundary, so "ORD" also matches a segment
			// "Orders".
			return url.IndexOf(yURLPortion.ToUpper()) >= 0;
		}
	}

}
