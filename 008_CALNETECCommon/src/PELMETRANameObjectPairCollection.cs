/*
 * Keeps PELMETRANameObjectPair entries in a HashtableEx keyed by each pair's Name, so lookups are
 * by name rather than by position. Every add path (AddEntry, AddRange and LoadFromArray) stores an
 * entry through the indexer under its name. GetValue combines Contains with the pair's ValueAs so
 * that a missing name yields default(T). The key is taken when the entry is added, so renaming a
 * stored pair with SetName later does not re-key it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALNETEC.Common
{
    [System.Serializable()]
    public class PELMETRANameObjectPairCollection
    {
        private HashtableEx<string, PELMETRANameObjectPair> _htxCollection = new HashtableEx<string, PELMETRANameObjectPair>();

        public PELMETRANameObjectPairCollection()
        {

        }

        public PELMETRANameObjectPairCollection(System.Array yArray)
        {
            LoadFromArray(yArray);
        }

        /// <summary>
        /// Clears first, then reads from index 0 up to the upper bound of dimension 0. A
        /// one-dimensional array gives names with null values. A two-dimensional array needs at
        /// least two columns: column 0 is the name and column 1 is the value, and any further
        /// columns are ignored. A one-column rank-2 array adds nothing.
        /// </summary>
        public void LoadFromArray(System.Array yArray)
        {
            Clear();
            for (Int32 i = 0; i <= yArray.GetUpperBound(0); i++)
            {
                if (yArray.Rank == 1)
                {
                    AddEntry(new PELMETRANameObjectPair(yArray.GetValue(i).ToString(), null));
                }
                else if (yArray.GetUpperBound(1) >= 1)
                {
                    AddEntry(new PELMETRANameObjectPair(yArray.GetValue(i, 0).ToString(), yArray.GetValue(i, 1)));
                }
            }
        }

        public void Clear()
        {
            _htxCollection.Clear();
        }


        /// <summary>
        /// Exposes the live table, so changes made through it bypass AddEntry and affect this
        /// collection directly.
        /// </summary>
        public HashtableEx<string, PELMETRANameObjectPair> InnerList
        {
            get { return _htxCollection; }
        }

        public PELMETRANameObjectPair[] ToArray()
        {
            return _htxCollection.ValuesToArray();
        }

        public PELMETRANameObjectPair[] GetElements()
        {
            return ToArray();
        }

        /// <summary>
        /// Builds new pair objects that share the same Value references. This is shallow, unlike
        /// GetClone. Each copy gets a fresh, empty HTXContext rather than the original's context.
        /// </summary>
        public PELMETRANameObjectPair[] CloneElements()
        {
            List<PELMETRANameObjectPair> list = new List<PELMETRANameObjectPair>();
            foreach (var e in _htxCollection.ValuesToArray())
                list.Add(new PELMETRANameObjectPair(e.Name, e.Value));

            return list.ToArray();
        }

        public int Count
        {
            get { return _htxCollection.Count; }
        }

        public List<string> Names
        {
            get
            {
                List<string> values = new List<string>();
                values.AddRange(_htxCollection.KeysToArray());
                return values;
            }
        }

        public void AddRange(IEnumerable<PELMETRANameObjectPair> yEntries)
        {
            foreach (var entry in yEntries)
                _htxCollection[entry.Name] = entry;
        }

        public PELMETRANameObjectPair this[string yName]
        {
            get { return _htxCollection[yName]; }
        }

        /// <summary>
        /// If the name is absent, returns default(T). If it is present, the cast rules of ValueAs
        /// apply, so a type mismatch throws instead of returning the default.
        /// </summary>
        public T GetValue<T>(string yName)
        {
            if (Contains(yName))
                return this[yName].ValueAs<T>();

            return default(T);
        }

        public PELMETRANameObjectPair AddEntry(PELMETRANameObjectPair yEntry)
        {
            _htxCollection[yEntry.Name] = yEntry;
            return yEntry;
        }

        public PELMETRANameObjectPair AddEntry(string yName, object yValue)
        {
            var entry = new PELMETRANameObjectPair(yName, yValue);
            _htxCollection[yName] = entry;
            return entry;
        }

        public void RemoveEntry(string yName)
        {
            _htxCollection.Remove(yName);
        }

        public bool Contains(string yName)
        {
            return _htxCollection.ContainsKey(yName);
        }
    }

}
