using CALNETEC.Common.Exceptions;
using System;
using System.Data;

namespace CALNETEC.Common.SQL.Universal
{
    /// <summary> 
    /// A collection that stores <see cref="UniversalDataSet"/> objects.
    /// </summary>
    [Serializable]
    public class UniversalDataSetCollection : System.Collections.CollectionBase
    {
        /// <summary>
        /// Name of the target virtual <see cref="DataSet"/> that distributes it's values
        /// to one or many real <see cref="DataSet"/>s.
        /// </summary>
        public static readonly string ResultingDataSetName = "FormularDaten";
        #region Constructors
        public UniversalDataSetCollection()
        { }
        #endregion Constructors

        #region Properties
        /// <summary> 
        /// Use this to access an <see cref="UniversalDataSet"/> by it's <see cref="Guid"/>
        /// </summary>
        public UniversalDataSet this[Guid yUDSId]
        {
            get
            {
                UniversalDataSet RetVal = null;
                lock (this.List)
                {
                    // Matching does not stop at the first hit, so with duplicate IDs the entry
                    // found last in list order is returned.
                    foreach (UniversalDataSet uds in this.List)
                    {
                        if (uds.DataSetID == yUDSId)
                            RetVal = uds;
                    }
                }
                return RetVal;
            }
        }

        /// <summary> 
        /// Use this to access an <see cref="UniversalDataSet"/> by it's name
        /// </summary>
        public UniversalDataSet this[string yUDSName]
        {
            get
            {
                UniversalDataSet RetVal = null;
                lock (this.List)
                {
                    object EnumObj = StringHelpers.EnumerationLookup(yUDSName, this.List, false, "Name");
                    // Anything the lookup returns that is not a UniversalDataSet, including null,
                    // leaves the result null.
                    if (EnumObj is UniversalDataSet)
                        RetVal = (UniversalDataSet)EnumObj;
                }
                return RetVal;
            }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Adds an <see cref="UniversalDataSet"/> to the collection. If a DataSet with 
        /// the same name is already included, it is replaced.
        /// </summary>
        /// <param name="yUniversalDataSet"></param>
        public void Add(UniversalDataSet yUniversalDataSet)
        {
            // The indexers lock the same List again; Monitor locks are re-entrant, so this nesting
            // does not deadlock.
            lock (this.List)
            {
                // A null argument throws NullReferenceException here, before anything is changed.
                // An entry with the same name is removed so the new one takes its place.
                UniversalDataSet AlreadyInCollection = (this[yUniversalDataSet.Name]);
                if (AlreadyInCollection == null)
                    AlreadyInCollection = (this[yUniversalDataSet.DataSetID]);
                else
                    this.Remove(AlreadyInCollection);
                // This keeps the same entry from appearing twice in the list.
                if (!this.Contains(yUniversalDataSet))
                    this.List.Add(yUniversalDataSet);
            }
        }

        /// <summary>
        /// Adds all <see cref="UniversalDataSet"/>s of an enumeration to the collection.
        /// A DataSet with the same name that is already included is replaced.
        /// </summary>
        /// <param name="yUniversalDataSetCollection"></param>
        public void ImportFromCollection(System.Collections.IEnumerable yUniversalDataSetCollection)
        {
            // Each element is cast to UniversalDataSet, so an element of another type throws
            // InvalidCastException. Elements added before it stay in the collection.
            foreach (UniversalDataSet UDSet in yUniversalDataSetCollection)
            {
                this.Add(UDSet);
            }
        }

        /// <summary>
        /// Tests whther the collection contains a certain <see cref="UniversalDataSet"/>
        /// </summary>
        /// <param name="yUniversalDataSet">The DataSet to test for membership</param>
        public bool Contains(UniversalDataSet yUniversalDataSet)
        {
            return this.List.Contains(yUniversalDataSet);
        }

        /// <summary>
        /// Removes an <see cref="UniversalDataSet"/> from the collection.
        /// </summary>
        /// <param name="yUniversalDataSet"></param>
        public void Remove(UniversalDataSet yUniversalDataSet)
        {
            this.List.Remove(yUniversalDataSet);
        }

        /// <summary>
        /// Creates a new <see cref="DataSet"/> that includes all the data of all containing 
        /// <see cref="UniversalDataSet"/>s in this collection.
        /// </summary>
        /// <returns>A <see cref="DataSet"/> with the merged data of all containing 
        /// <see cref="UniversalDataSet"/>s.</returns>
        public DataSet GetResultDataSet(ExceptionListener yListener)
        {
            DataSet RetVal = new DataSet(ResultingDataSetName);

            foreach (UniversalDataSet ud in this.List)
            {
                // Each merge gets its own sub-listener, so LastExceptionInfo reflects only that
                // merge. yListener is only used when the collection is not empty.
                ExceptionListener myListener = yListener.NewSubListener("MergeOf" + ud.Name);
                // A merge counts as failed if it returns false or records an exception. It is
                // logged and the loop goes on, so the result may hold only part of the data.
                if (ud.MergeTo(RetVal, myListener) == false ||
                    myListener.LastExceptionInfo != null)
                    DebugLogE.WriteLine("Fehler beim Merge des DataSets {0}:\r\n{1}",
                        ud.Name, myListener);
            }

            return RetVal;
        }

        /// <summary>
        /// This method ensures, that all <see cref="UniversalDataSet"/>s in the collection
        /// are of the same type.
        /// <para>If the collection contains no <see cref="UniversalDataSet"/> of the type
        /// of yDataSet, the yDataSet is added to the collection and returned.</para>
        /// </summary>
        /// <param name="yDataSet"></param>
        /// <returns></returns>
        public UniversalDataSet EnsureDataSetSameType(UniversalDataSet yDataSet)
        {
            // A null argument searches for the base type, so any first entry is returned. If the
            // collection is empty, null is returned and nothing is added.
            Type DesiredType = typeof(UniversalDataSet);
            if (yDataSet != null)
                DesiredType = yDataSet.GetType();
            UniversalDataSet RetVal =
                this.GetFirstDataSetFromType(DesiredType);
            if (RetVal == null)
            {
                if (yDataSet != null)
                    this.Add(yDataSet);
                RetVal = yDataSet;
            }
            return RetVal;
        }

        /// <summary>
        /// Gets the first <see cref="UniversalDataSet"/> from a desired <see cref="Type"/>
        /// </summary>
        /// <param name="yDesiredType">The desired Type of the DataSet</param>
        /// <returns>An <see cref="UniversalDataSet"/> from the requested Type</returns>
        public UniversalDataSet GetFirstDataSetFromType(Type yDesiredType)
        {
            // First means first in collection order, and subclasses of the type also match.
            UniversalDataSet[] RetVal =
                this.GetObjectsFromType(yDesiredType, yDesiredType);
            if (RetVal.Length > 0)
                return RetVal[0];
            else
                return null;
        }

        /// <summary>
        /// Gets all <see cref="UniversalDataSet"/>s from a desired <see cref="Type"/>
        /// </summary>
        /// <param name="yDesiredType">The desired Type of the DataSets</param>
        /// <returns>An array of <see cref="UniversalDataSet"/>s from the requested Type</returns>
        public UniversalDataSet[] GetDataSetFromType(Type yDesiredType)
        {
            return this.GetObjectsFromType(yDesiredType, yDesiredType);
        }

        /// <summary>
        /// Gets all <see cref="UniversalDataSet"/>s or heirs from a desired <see cref="Type"/>
        /// </summary>
        /// <param name="yArrayType">Array type of the desired <see cref="UniversalDataSet"/>s 
        /// to return.</param>
        /// <param name="yDesiredTypes">Desired classes of <see cref="UniversalDataSet"/>s.</param>
        /// <returns>Array of <paramref name="yArrayType">Array type</paramref> with requested 
        /// <see cref="UniversalDataSet"/>.</returns>
        public UniversalDataSet[] GetObjectsFromType(
            Type yArrayType, params Type[] yDesiredTypes)
        {
            System.Collections.ArrayList Valids =
                new System.Collections.ArrayList();
            // An entry matching several of yDesiredTypes is added once per match. If no types are
            // given, the array is empty.
            foreach (UniversalDataSet ud in this)
                if (ud != null)
                    foreach (Type dt in yDesiredTypes)
                        if (ud.GetType() == dt ||
                            ud.GetType().IsSubclassOf(dt))
                            Valids.Add(ud);
            // The array type falls back to UniversalDataSet so the 'as' cast below cannot yield
            // null. ToArray throws InvalidCastException if a matched entry is not assignable to
            // yArrayType.
            Type yReturnType = yArrayType;
            if (yReturnType != typeof(UniversalDataSet) &&
                !yReturnType.IsSubclassOf(typeof(UniversalDataSet)))
                yReturnType = typeof(UniversalDataSet);
            return Valids.ToArray(yReturnType) as UniversalDataSet[];
        }
        #endregion Methods
    }
}
