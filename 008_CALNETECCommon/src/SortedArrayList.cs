using System;
using System.Collections;

namespace CALNETEC.Common
{
	/// <summary>
	/// Eine ArrayList welche intern sortiert und wiedersortiert sein kann jederzeit.
	/// </summary>
    [Serializable()]
	public class SortedArrayList : CollectionBase
	{
		private IComparer _comparer;

		/// <summary>Konstruktion ohne eigenen Vergleichsalgorithmus</summary>
		public SortedArrayList()
		{
		}

		/// <summary>Konstruktion mit eigenem Vergleichsalgorithmus</summary>
		/// <param name="yComparer">Vergleichsalgorithmus</param>
		public SortedArrayList(IComparer yComparer)
		{
			_comparer = yComparer;
		}

		/// <summary>Konstruktion und Synchronisierung</summary>
		/// <param name="yCollection">Collection welches übernommen und sortiert werden soll</param>
		/// <param name="yComparer">Vergleichsalgorithmus</param>
		public SortedArrayList(ICollection yCollection, IComparer yComparer)
		{
			_comparer = yComparer;
			foreach(object obj in yCollection)
			{
				InsertSorted(obj);
			}
		}

		/// <summary>
		/// Sortiert die aktuelle SortedArrayList neu
		/// </summary>
		public void Resort()
		{
			this.Resort(_comparer);
		}

		/// <summary>
		/// Sortiert die aktuelle SortedArrayList neu
		/// </summary>
		/// <param name="yComparer">Vergleichsalgorithmus</param>
		public void Resort(IComparer yComparer)
		{
			// The given comparer replaces the stored one and is used by later inserts as well;
			// null falls back to IComparable.
			this._comparer = yComparer;
			if(Count > 0) 
			{
				Object[] helper = new Object[Count];
				List.CopyTo(helper, 0);
				if (_comparer == null)
				{
					// Without a comparer every element must implement IComparable. Array.Sort is
					// not stable, so equal items may change order.
					Array.Sort(helper);
				}
					
				else
				{
					Array.Sort(helper, _comparer);
				}
				// Refilling through List runs CollectionBase's insert hooks for every item.
				List.Clear();
				foreach(Object item in helper)
				{
					List.Add(item);
				}
			}
		}

		/// <summary>
		/// Vergleichsalgorithmus zur internen Verwendung
		/// </summary>
		public IComparer Comparer
		{
			get
			{
				return _comparer;
			}
			set
			{
				this._comparer = value;
			}
		}

		private int _bubbleSortThresHold = 2;

		/// <summary>
		/// Bubble-Sort-Threshold
		/// </summary>
		public int BubbleSortThresHold
		{
			get
			{
				return _bubbleSortThresHold;
			}
			set
			{
				_bubbleSortThresHold = value;
				// Values below 1 are raised to 1.
				if (_bubbleSortThresHold < 1)
					_bubbleSortThresHold = 1;
			}
		}
		
		/// <summary>
		/// Fügt ein Objekt in der internen ArrayList sortiert ein
		/// </summary>
		/// <param name="yItem">einzufügendes Objekt</param>
		/// <returns>ArrayList-Index des eingefügten Objektes</returns>
		public int InsertSorted(Object yItem)
		{
			// On an empty list there is nothing to compare with.
			if(Count < 1) 
				return List.Add(yItem);
			else
				return InsertSortedByQuickSort(yItem);
		}

		/// <summary>
		/// Entfernt ein Objekt aus der internen ArrayList
		/// </summary>
		/// <param name="yObject">zu entfernendes Objekt</param>
		public void Remove(Object yObject)
		{
			List.Remove(yObject);
		}

		/// <summary>
		/// Schnelles ansprechen eines indizierten Wertes in der Liste
		/// </summary>
		/// <param name="yIndex">Index des ansprechenden Wertes</param>
		/// <returns>indiziertes Objekt</returns>
		public Object this[int yIndex] 
		{
			get 
			{
				return List[yIndex];
			}
		}

		/// <summary>
		/// Fugt einen Bereich sortiert in die interne ArrayList ein.
		/// </summary>
		/// <param name="yList">einzufügender Bereich</param>
		public void AddRange(IList yList)
		{
			// Items are inserted one by one, so their order in yList does not matter.
			foreach(Object item in yList)
				InsertSorted(item);
		}

		/// <summary>
		/// Fügt einen im Intervall yMinIndex - yMaxIndex in einer interne ArrayList
		/// sortiert ein, indem er jedes Element des Intervalls mit Vergleich den Einfügeort
		/// feststellt.
		/// </summary>
		/// <param name="yItem">einzufügendes Objekt</param>
		/// <param name="yMinIndex">Minimalindex des Intervalls</param>
		/// <param name="yMaxIndex">Maximalindex des Intervalls</param>
		/// <returns>Einfüeordnungsindex</returns>
		private int InsertSortedByBubble(Object yItem, int yMinIndex, int yMaxIndex)
		{
			// -1 means no element in the range is greater than yItem.
			int insertOrdinal = -1;
			for(int index = yMinIndex; index <= yMaxIndex; index++)
			{
				// A positive result means the existing element is greater, so the item goes before
				// the first greater one and after any equal ones; equal items keep insertion
				// order.
				if(CompareToIndex(yItem, index) > 0)
				{
					List.Insert(index, yItem);
					insertOrdinal = index;
					break;
				}
			}
			// insertOrdinal == -1 Element soll als letztes eingefügt werden.
			return insertOrdinal;
		}

		/// <summary>
		/// Fügt einen Item quicksortiert in eine interne ArrayList ein, indem es einen
		/// Bereich festlegt und diesen mittels InsertSortedByBubble, bei zu geringer
		/// Grösser ohne Quicksortbasis arbeitet.
		/// </summary>
		/// <param name="yItem">einzufügendes Item</param>
		/// <returns>Einfügeindex</returns>
		private int InsertSortedByQuickSort(Object yItem)
		{
			int insertOrdinal = InsertSortedByQuickSort(yItem, 0, Count - 1);
			// -1 from the whole range means no element is greater, so the item is appended.
			if(insertOrdinal == -1)
				insertOrdinal = List.Add(yItem);
			return insertOrdinal;
		}

		/// <summary>
		/// Fügt einen Item quicksortiert in eine interne ArrayList ein, indem er die Aufigabe
		/// bei einer zu kleinen Grösser an InsertSortedByBubble delegiert und so steigend
		/// vergleicht.
		/// </summary>
		/// <param name="yItem">einzufügendes Item</param>
		/// <param name="yMinIndex">Minimalindex des aktuellen Bereiches</param>
		/// <param name="yMaxIndex">Maximalindex des aktuellen Bereiches</param>
		/// <returns>Einfügeindex</returns>
		private int InsertSortedByQuickSort(Object yItem, int yMinIndex, int yMaxIndex)
		{
			int insertOrdinal = -1;
			// Ranges of at most _bubbleSortThresHold elements are scanned linearly; with the
			// default 2 that is one or two elements.
			if(yMaxIndex - yMinIndex < _bubbleSortThresHold)
			{
				insertOrdinal = InsertSortedByBubble(yItem, yMinIndex, yMaxIndex);
			}
			else
			{
				// insertOrdinal == -1 Element soll als letztes eingefügt werden.
				if(CompareToIndex(yItem, yMaxIndex) < 0)
				{
					insertOrdinal = -1;
				}
				else
				{
					// Example: min 0, max 9 gives median 4; 0..4 is searched first, and 5..9 only
					// if that returned -1.
					int median = ((yMaxIndex - yMinIndex) / 2) + yMinIndex;
					int subInsertOrdins;
					subInsertOrdins = InsertSortedByQuickSort(yItem, yMinIndex, median);
					if(subInsertOrdins == -1)
					{
						subInsertOrdins = InsertSortedByQuickSort(yItem, median+1, yMaxIndex);
					}
					insertOrdinal = subInsertOrdins;
				}
			}
			return insertOrdinal;
		}

		/// <summary>
		/// Vergleicht Item mit dem Wert im internen Arrayliste an Stelle yIndex.
		/// </summary>
		/// <param name="yItem">Objekt mit dem verglichen werden soll</param>
		/// <param name="yIndex">Index des Objektes mit dem verglichen werden soll</param>
		/// <returns>-1/0/1 für kleiner/gleich/größer</returns>
		private int CompareToIndex(Object yItem, int yIndex)
		{
			// The existing element comes first and the item second, so a positive result means the
			// existing element is larger. Without a comparer, the stored elements must implement
			// IComparable.
			if(_comparer != null)
				return _comparer.Compare(List[yIndex], yItem);
			else
				return ((IComparable)List[yIndex]).CompareTo(yItem);
		}

		/// <summary>
		/// Kopiert die sortierte Liste in ein Array
		/// </summary>
		/// <param name="yArray">Array in welches kopiert werden soll</param>
		public void CopyTo(Array yArray)
		{
			CopyTo(yArray, 0);
		}

		/// <summary>
		/// Kopiert die sortierte Liste ab einem bestimmten Index in ein Array
		/// </summary>
		/// <param name="yArray">Array in welches kopiert werden soll</param>
		/// <param name="yStartIndex">Startkopierindex</param>
		public void CopyTo(Array yArray, int yStartIndex)
		{
			int index = yStartIndex;
			foreach(Object item in List)
			{
				// SetValue throws if yArray is too short for Count items from yStartIndex or
				// cannot hold the element type.
				yArray.SetValue(item, index);
				index++;
			}
		}

		/// <summary>
		/// Methode um die Liste als spezifiziertes Object-array zu bekommen
		/// </summary>
		/// <param name="yType">spezifizierter Typ</param>
		/// <returns>Liste als spezifiziertes Object-Array</returns>
		public Object[] ToArray(Type yType)
		{
			Array target = Array.CreateInstance(yType, Count);
			CopyTo(target);

			// as object[] gives null for value-type arrays such as int[]; arrays of reference
			// types convert through array covariance.
			return target as object[];
		}

		/// <summary>
		/// Methode um die Liste als Object-array zu bekommen
		/// </summary>
		/// <returns>Liste als Object-Array</returns>
		public Object[] ToArray()
		{
			return this.ToArray(typeof(Object));
		}
	}
}
