using System.Collections.Generic;

namespace CALNETEC.Common
{
    /// <summary>
    /// Generische List, deren Elemente ein Name besitzen.
    /// </summary>
    public class INamedObjectList<T> : List<T> where T : INamedObject
    {
        /// <summary>
        /// Gibt den Index des Eintrages mit dem gewünschten Namen zurück, ansonsten -1
        /// </summary>
        public int IndexOf(string yName)
        {
            // Position is counted by hand because List<T>.IndexOf(T) takes an element, not a name;
            // the first match wins, so duplicate names shadow later entries.
            int index = 0;

            foreach (var item in this)
            {
                // Ordinal string equality: the match is case-sensitive, and a null name matches
                // only an item whose Name is null.
                if (item.Name == yName)
                {
                    return index;
                }

                index += 1;
            }

            return -1;
        }

        /// <summary>
        /// Gibt (wenn es gibt) den Eintrag mit den gewünschten Namen zurück, ansonsten null
        /// </summary>
        public T this[string yName]
        {
            get
            {
                int index = IndexOf(yName);
                if (index >= 0)
                {
                    return this[index];
                }

                // For reference types this is null; for a value-type T it is a default instance
                // that cannot be told apart from a real hit.
                return default(T);
            }
        }

        /// <summary>
        /// Erzeugt den gewünschten Eintrag, falls er noch nicht existiert. Gibt das Ergebnis zurück.
        /// </summary>
        /// <param name="yName">der gewünschte Name</param>
        /// <param name="yDefault">Objekt falls zu erzeugen ist</param>
        public T Ensure(string yName, T yDefault)
        {
            // An existing entry wins and yDefault is discarded; it is added as given, without
            // checking that its own Name equals yName.
            int index = IndexOf(yName);
            if (index >= 0)
            {
                return this[index];
            }

            Add(yDefault);
            return yDefault;
        }

        /// <summary>
        /// Nothing in this class locks on it; callers that share the list must take this lock
        /// themselves.
        /// </summary>
        public object SyncRoot = new object();
    }
}
