using System;

namespace CALNETEC.Common
{
	/// <summary>
	/// Zusammenfassung für IAnnotatedListItem.
	/// </summary>
	public interface IAnnotatedListItem : ICloneable, IComparable
	{
		//override IComparable.CompareTo
		/*
		1. object is the same Instance as this object
		2. object is not the same Instance as this Object, but is the same class
		3. object is not the same class as this object
		*/

		string Name { get; set; }
		string Description { get; set;}
		/// <summary>
		/// This is the value matched by the tag-based lookups on IAnnotatedList.
		/// </summary>
		object Tag { get; set; }
	}
}
