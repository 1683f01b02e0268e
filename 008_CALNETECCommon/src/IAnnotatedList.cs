using System;
using System.Collections;

namespace CALNETEC.Common
{
	/// <summary>
	/// This is a collection of annotated items. Beyond the IList-like members typed to
	/// IAnnotatedListItem, it adds lookup by tag, name and description.
	/// </summary>
	public interface IAnnotatedList : ICollection
	{
		bool IsReadOnly { get; }

		#region IList
		IAnnotatedListItem this[int index] { get; set; }
		void RemoveAt(int index);
		void Insert(int index, IAnnotatedListItem value);
		void Remove(IAnnotatedListItem value);
		bool Contains(IAnnotatedListItem value);
		void Clear();
		int IndexOf(IAnnotatedListItem value);
		#endregion

		#region Own enhancements
		#region IndexOf-Overloads
		/// <summary>
		/// Because typed overloads exist, IndexOf(5) binds to the int form and IndexOf("x") to the
		/// string form, not to object.
		/// </summary>
		int IndexOf(object yTag);
		int IndexOf(System.Guid yTagID);
		int IndexOf(int yTagInt);
		int IndexOf(string yTagString);
		#endregion
		#region GetterMethods
		string GetName(object yTag);
		string GetName(System.Guid yTagID);
		string GetName(int yTagInt);
		string GetName(string yTagString);
		string GetDescription(string yName);
		string GetDescription(object yTag);
		object GetTag(string yName);
		#endregion
		#endregion
		#region Row-Dependant Methods
		//It is _not_ guaranteed that only elements of type IAnnotatedListItem are added.
		int Add(IAnnotatedListItem value);
		bool IsFixedSize { get; }
		void Sort();
		#endregion
	}
}
