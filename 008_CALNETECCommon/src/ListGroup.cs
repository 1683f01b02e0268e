using System;
using System.Collections;

namespace CALNETEC.Common
{
	/// <summary>
	/// Collection-Klasse zur Aufnahme von beliebigen Objektgruppen,
	/// die zur Darstellung gefaßt werden sollen. Hier sind die Kopfzeilen in der
	/// <see cref="ListGroup{T}.GroupHeader"/>-Eigenschaft der vorliegenden Klasse verstaut.
	/// </summary>
    [Serializable]
    public class ListGroup<T> : CollectionBaseEx
        where T : class
    {
        #region Konstruktions- und Initialisierungsarbeiten
        /// <summary>
        /// Standardkonstruktor.
        /// </summary>
        public ListGroup()
        {
        }
        #endregion

		#region Methoden
		/// <summary>
		/// Diese Methode fügt ein neues Element der aktuellen Liste hinzu.
		/// </summary>
		/// <param name="yObject">Das Objekt welches hinzugefügt werden soll</param>
        internal void Add(T yObject)
		{
			this.List.Add(yObject);
		}

		/// <summary>
        /// Entfernt das gewünschte Objekt aus dieser Gruppe.
		/// </summary>
        /// <param name="yObject">Das Objekt, welches entfernt werden soll</param>
        internal void Remove(T yObject)
		{
            // Removes only the first occurrence of yObject.
            this.List.Remove(yObject);
		}
		#endregion

        #region Eigenschaften
        /// <summary>
        /// Holt das kopfElement dieser Gruppe, indem es einfach das erste Element heraus holt
        /// </summary>
        public T GroupHeader
        {
            get
            {
                if (this.List.Count > 0)
                {
                    // The header is whatever sits at index 0, so adding, removing or sorting can
                    // change it. An empty group gives null.
                    return this.List[0] as T;
                }

                return default(T);
            }
        }

 		#endregion

        #region Sortiermethoden
        /// <summary>
        /// Über diese Methode ist die Group sortierbar nach der <see cref="IComparable"/>-Methode,
        /// die von dem Element geerbt wird. Es wird also <see cref="IComparable.CompareTo"/> benutzt.
        /// </summary>
        public void Sort()
        {
            // Elements must implement IComparable. After sorting, the smallest element becomes
            // GroupHeader.
            this.InnerList.Sort();
        }

        /// <summary>
        /// Über diese Methode ist die Liste sortierbar nach einem gegebene Comparer. Es wird die
        /// in <see cref="IComparer"/> implementierte Methode benutzt.
        /// </summary>
        /// <param name="yComparer">Vergleichsdelegat, der die zum Vergleich benutzte Methode
        /// enthält.</param>
        public void Sort(IComparer yComparer)
        {
            // After sorting, the first element by yComparer becomes GroupHeader.
            this.InnerList.Sort(yComparer);
        }
        #endregion
	}
}
