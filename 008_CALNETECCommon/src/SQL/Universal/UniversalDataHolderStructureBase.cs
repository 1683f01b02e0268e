using System;


namespace CALNETEC.Common.SQL.Universal
{
    /// <summary>
    /// Provides for the dynamic data access.
    /// </summary>
    [Serializable()]
    public abstract class UniversalDataHolderStructureBase
    {
        internal abstract UniversalDataHolderDataStore CreateDataStore(UniversalDataHolderBase yDataHolder);
        internal abstract UniversalDataHolderDataStore CreateDataStoreForEditedData(UniversalDataHolderBase yDataHolder);

        /// <summary>
        /// Aufruf, wenn für die Datenhaltung ein Objekt aus einem Serverprozess geholt werden soll:
        /// es kann auch die Angabe der Datenstruktur auf einem entfernten Rechner sein.
        /// </summary>
        public abstract void EnsureFieldNamesInitialization();
        public abstract void DoFieldNamesInitialization();

        /// <summary>
        /// Vergleichsfelder liefert die Namen der Felder, aus denen der HashCode berechnet wird.
        /// </summary>
        /// <returns></returns>
        public abstract string[] GetVergleichsFelderForCompare();
        /// <summary>
        /// Liefert die Namen der Felder mit dem Datum der letzten Änderung.
        /// </summary>
        /// <returns></returns>
        public abstract string[] GetLastChangedDateFields();

        public abstract bool IsLastChangedDateField(string yFieldName);
        /// <summary>
        /// Zeitstempel liefert die Namen der Felder die für Zeitstempel gehalten werden.
        /// </summary>
        /// <returns></returns>
        public abstract string[] GetTimeStampFieldNames();

        public abstract bool IsTimeStampField(string yFieldName);

        /// <summary>
        /// Prüft, alle FeldNames sollten bereits initialisiert sein durch einen vorherigen Aufruf von EnsureFieldNamesInitialization
        /// </summary>
        /// <returns></returns>
        internal abstract bool CheckAllFieldsInitialized(UniversalDataHolderDataStore yDataStore);

        /// <summary>
        /// Liefert alle vorhandenen Feldnamen.
        /// </summary>
        /// <returns></returns>
        internal abstract string[] BaseGetAllExistingNames(UniversalDataHolderDataStore yDataStore);

        internal abstract object[] BaseGetAllValues(UniversalDataHolderDataStore yDataStore);


        public abstract string[] GetOrderFieldNamesByTagName(string yOrderTagName);


        /// <summary>
        /// Returns all names matching the FeldSuche filter except the names fits to the name list in yExcepts.
        /// </summary>
        internal abstract string[] GetNames(UniversalDataHolderDataStore yDataContent, UniversalDataHolderBase.FeldSuche ySuche, string[] yExcepts);


        public abstract bool ShouldSerialize { get; }


        public UniversalDataHolderStructureBase()
            {
            }


        #region optimale Datenablage

        /// <summary>
        /// Averages the hash codes of the comparison fields. Example: three fields with hash codes
        /// 10, 20 and 30 give 60 / 3 = 20. Null names and null values add 0 but still count in the
        /// divisor. The sum is kept in a long so it cannot overflow, and an average of int values
        /// always fits back into an int. Integer division truncates toward zero.
        /// </summary>
        public virtual int GetDataHashCode(UniversalDataHolderBase yDataContent)
            {
            string[] zVergleichsfelderArray = this.GetVergleichsFelderForCompare() ;
            int zcuFix = zVergleichsfelderArray.Length;
            // Without comparison fields the structure object's own hash is used, so every holder
            // sharing this structure instance gets the same value.
            if (zcuFix > 0)
                {
                long yi=0;
                foreach (string zFieldName in zVergleichsfelderArray)
                    {
                    if (zFieldName != null)
                        {
                        object zyhoWert = yDataContent.BaseGet(zFieldName, null);          
                        if (zyhoWert != null)
                            {
                            yi += zyhoWert.GetHashCode();
                            }
                        }
                    }
                return Convert.ToInt32(yi/zcuFix);
            }
            else
                return base.GetHashCode();
            }


        internal virtual void QuickFill(UniversalDataHolderDataStore yDataContent, object[] yData)
            {
            yDataContent.QuickFill(this, yData) ;
            }

        internal virtual void BulkMakeAllNull(UniversalDataHolderDataStore yDataContent)
            {
            yDataContent.BulkMakeAllNull(this) ;
            }
        #endregion optimale Datenablage
        }
}
