/*
 * Event data carrying a set of tag sections and tag descriptors; the filling constructor copies
 * both sequences into its own lists, which callers then read or change through the two properties.
 */
#region USING

using System;
using System.Collections.Generic;

#endregion USING

namespace CALNETEC.Windows.Forms.DocumentTags
{
	/// <summary>
	/// .
	/// </summary>
	[Serializable]
	public class PELMETRADocumentTagListEventArgs
	{
		#region Private variables
		List<PELMETRADocumentTagDescriptor> _tagList = new List<PELMETRADocumentTagDescriptor>();
		List<PELMETRADocumentTagSection> _sectionList = new List<PELMETRADocumentTagSection>();
		#endregion
		#region Constructors
		public PELMETRADocumentTagListEventArgs() { }
		public PELMETRADocumentTagListEventArgs(
			IEnumerable<PELMETRADocumentTagSection> ySections,
			IEnumerable<PELMETRADocumentTagDescriptor> yTags)
		{
			_sectionList.Clear();
			// AddRange copies the items, so later changes to the source sequences do not reach
			// these lists; a null sequence throws ArgumentNullException.
			_sectionList.AddRange(ySections);
			_tagList.Clear();
			_tagList.AddRange(yTags);
		}
		#endregion
		/// <summary>
		/// .
		/// </summary>
		public List<PELMETRADocumentTagSection> SectionList
		{
			get { return _sectionList; }
		}
		/// <summary>
		/// .
		/// </summary>
		public List<PELMETRADocumentTagDescriptor> TagList
		{
			get { return _tagList; }
		}
	}
}
