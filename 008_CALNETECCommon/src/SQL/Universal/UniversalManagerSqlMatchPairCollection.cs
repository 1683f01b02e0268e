using System;
using System.Collections;

namespace CALNETEC.Common.SQL.Universal
{
    /// <summary>
    /// Ein Paar aus Feldname und Wert, auf das ein DataHolder passen soll.
    /// </summary>
    [Serializable]
    public class UniversalManagerSqlMatchPair
    {
        private string _fieldName;
        private object _value;

        public UniversalManagerSqlMatchPair(string yFieldName, object yValue)
        {
            _fieldName = yFieldName;
            _value = yValue;
        }

        public string FieldName
        {
            get { return _fieldName; }
        }

        public object Value
        {
            get { return _value; }
        }

        /// <summary>
        /// null und DBNull gelten als gleich, andere Werte werden mit Equals verglichen.
        /// </summary>
        public bool MatchesDataHolder(UniversalDataHolderBase yDataHolder)
        {
            object dhValue = yDataHolder[_fieldName];
            bool dhIsNull = (dhValue == null) || (dhValue is DBNull);
            bool myIsNull = (_value == null) || (_value is DBNull);
            if (dhIsNull || myIsNull)
                return dhIsNull == myIsNull;
            return _value.Equals(dhValue);
        }
    }

    /// <summary>
    /// Die Feld/Wert-Paare, auf die DataHolder passen sollen (Suchkriterien bzw. Filter).
    /// </summary>
    [Serializable]
    public class UniversalManagerSqlMatchPairCollection : CollectionBase
    {
        public UniversalManagerSqlMatchPair this[int yIndex]
        {
            get { return (UniversalManagerSqlMatchPair)List[yIndex]; }
        }

        public UniversalManagerSqlMatchPair Add(string yFieldName, object yValue)
        {
            UniversalManagerSqlMatchPair pair = new UniversalManagerSqlMatchPair(yFieldName, yValue);
            List.Add(pair);
            return pair;
        }

        /// <summary>
        /// Der DataHolder passt, wenn er alle Paare erfüllt; eine leere Collection passt immer.
        /// </summary>
        public bool MatchesDataHolder(UniversalDataHolderBase yDataHolder)
        {
            foreach (UniversalManagerSqlMatchPair pair in List)
            {
                if (!pair.MatchesDataHolder(yDataHolder))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Setzt die Felder des DataHolders auf die Werte der Paare, so dass er danach passt.
        /// </summary>
        public void MakeMatching(UniversalDataHolderBase yDataHolder)
        {
            foreach (UniversalManagerSqlMatchPair pair in List)
            {
                yDataHolder[pair.FieldName] = pair.Value;
            }
        }
    }
}
