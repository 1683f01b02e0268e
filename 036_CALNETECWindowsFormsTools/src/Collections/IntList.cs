using System;
using System.Collections;

namespace CALNETEC.Collections
{
	/// <summary>
	/// A list of int values.
	/// </summary>
	[Serializable]
	public class IntList : CollectionBase
	{
		public IntList()
		{
		}

		public int this[int index]
		{
			get { return (int)List[index]; }
			set { List[index] = value; }
		}

		public int Add(int value)
		{
			return List.Add(value);
		}

		public void AddRange(int[] values)
		{
			foreach(int value in values)
				List.Add(value);
		}

		public void Insert(int index, int value)
		{
			List.Insert(index, value);
		}

		public bool Contains(int value)
		{
			return List.Contains(value);
		}

		public int IndexOf(int value)
		{
			return List.IndexOf(value);
		}

		/// <summary>
		/// Removes the first occurrence of the value; a value that is not in the list is ignored.
		/// </summary>
		public void Remove(int value)
		{
			int index = List.IndexOf(value);
			if(index >= 0)
				List.RemoveAt(index);
		}
	}
}
