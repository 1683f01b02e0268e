using System;
using System.Collections;

namespace CALNETEC.Common
{
	/// <summary>
	/// Liste von <see cref="IAnnotatedListItem"/>s mit Suche nach Tag, Name und Beschreibung.
	/// </summary>
	[Serializable]
	public class AnnotatedList : CollectionBase, IAnnotatedList
	{
		public AnnotatedList()
		{
		}

		/// <summary>
		/// Füllt die Liste aus Zeilen {Name, Beschreibung, Tag}.
		/// </summary>
		public AnnotatedList(object[,] yItems)
		{
			for (int i = 0; i < yItems.GetLength(0); i++)
				Add(new AnnotatedListItem((string) yItems[i, 0], (string) yItems[i, 1], yItems[i, 2]));
		}

		public bool IsReadOnly
		{
			get { return InnerList.IsReadOnly; }
		}

		public bool IsFixedSize
		{
			get { return InnerList.IsFixedSize; }
		}

		#region IList
		public IAnnotatedListItem this[int index]
		{
			get { return (IAnnotatedListItem)List[index]; }
			set { List[index] = value; }
		}

		public int Add(IAnnotatedListItem value)
		{
			return List.Add(value);
		}

		public void Insert(int index, IAnnotatedListItem value)
		{
			List.Insert(index, value);
		}

		public void Remove(IAnnotatedListItem value)
		{
			List.Remove(value);
		}

		public bool Contains(IAnnotatedListItem value)
		{
			return List.Contains(value);
		}

		public int IndexOf(IAnnotatedListItem value)
		{
			return List.IndexOf(value);
		}
		#endregion

		#region IndexOf-Overloads
		/// <summary>
		/// Index des ersten Eintrags mit diesem Tag (Vergleich mit Equals), sonst -1.
		/// </summary>
		public int IndexOf(object yTag)
		{
			for (int i = 0; i < Count; i++)
			{
				if (Equals(this[i].Tag, yTag))
					return i;
			}
			return -1;
		}

		public int IndexOf(Guid yTagID)
		{
			return IndexOf((object)yTagID);
		}

		public int IndexOf(int yTagInt)
		{
			return IndexOf((object)yTagInt);
		}

		public int IndexOf(string yTagString)
		{
			return IndexOf((object)yTagString);
		}

		private int IndexOfName(string yName)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].Name == yName)
					return i;
			}
			return -1;
		}
		#endregion

		#region GetterMethods
		/// <summary>
		/// Name des Eintrags mit diesem Tag, "" wenn es keinen gibt.
		/// </summary>
		public string GetName(object yTag)
		{
			int index = IndexOf(yTag);
			return index < 0 ? "" : this[index].Name;
		}

		public string GetName(Guid yTagID)
		{
			return GetName((object)yTagID);
		}

		public string GetName(int yTagInt)
		{
			return GetName((object)yTagInt);
		}

		public string GetName(string yTagString)
		{
			return GetName((object)yTagString);
		}

		/// <summary>
		/// Beschreibung des Eintrags mit diesem Namen, "" wenn es keinen gibt.
		/// </summary>
		public string GetDescription(string yName)
		{
			int index = IndexOfName(yName);
			return index < 0 ? "" : this[index].Description;
		}

		/// <summary>
		/// Beschreibung des Eintrags mit diesem Tag, "" wenn es keinen gibt.
		/// </summary>
		public string GetDescription(object yTag)
		{
			int index = IndexOf(yTag);
			return index < 0 ? "" : this[index].Description;
		}

		/// <summary>
		/// Tag des Eintrags mit diesem Namen, null wenn es keinen gibt.
		/// </summary>
		public object GetTag(string yName)
		{
			int index = IndexOfName(yName);
			return index < 0 ? null : this[index].Tag;
		}

		/// <summary>
		/// Eintrag mit diesem Tag, null wenn es keinen gibt.
		/// </summary>
		public IAnnotatedListItem GetItemByTag(object yTag)
		{
			return GetItemByTag(yTag, null);
		}

		/// <summary>
		/// Eintrag mit diesem Tag, yDefault wenn es keinen gibt.
		/// </summary>
		public IAnnotatedListItem GetItemByTag(object yTag, IAnnotatedListItem yDefault)
		{
			int index = IndexOf(yTag);
			return index < 0 ? yDefault : this[index];
		}

		/// <summary>
		/// Eintrag mit diesem Namen, null wenn es keinen gibt.
		/// </summary>
		public IAnnotatedListItem GetItemByName(string yName)
		{
			int index = IndexOfName(yName);
			return index < 0 ? null : this[index];
		}
		#endregion

		/// <summary>
		/// Sortiert nach <see cref="IComparable"/> der Einträge (Name).
		/// </summary>
		public void Sort()
		{
			InnerList.Sort();
		}
	}
}
