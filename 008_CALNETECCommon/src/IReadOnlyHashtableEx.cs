using System.Collections.Generic;
using System.Collections;

namespace CALNETEC.Common
{
    public interface IReadOnlyHashtableEx<TKey, TValue> : IEnumerable<KeyValuePair<TKey,TValue>>
    {
        ICollection<TKey> Keys { get; }
        ICollection<TValue> Values { get; }
        object SyncRoot { get; }

        bool ContainsKey(TKey yKey);
        bool ContainsValue(TValue yValue);

        /// <summary>
        /// Adds the pairs into an existing collection rather than into an array.
        /// </summary>
        void CopyTo(ICollection<KeyValuePair<TKey, TValue>> yCollection);

        int Count { get; }

        TKey[] KeysToArray();
        TValue[] ValuesToArray();

        TValue this[TKey yKey] { get; }
        /// <summary>
        /// Returns yDefaultValue instead of failing when yKey is absent.
        /// </summary>
        TValue this[TKey yKey, TValue yDefaultValue] { get; }

        /// <summary>
        /// Returns the keys found in both tables. The value types of the two tables may differ.
        /// </summary>
        TKey[] ExtractSameKeys<TValue2>(IReadOnlyHashtableEx<TKey, TValue2> yOtherHTEx);
        /// <summary>
        /// Returns the keys of yOtherHTEx that this table lacks.
        /// </summary>
        TKey[] ExtractKeysNotInMe<TValue2>(IReadOnlyHashtableEx<TKey, TValue2> yOtherHTEx);
    }
}
