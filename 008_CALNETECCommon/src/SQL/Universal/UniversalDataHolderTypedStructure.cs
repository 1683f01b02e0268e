using System;
using System.Data;
using System.Collections;
using System.Reflection ;

using CALNETEC.Common.Exceptions ;
using CALNETEC.Common.SQL;
using System.Collections.Generic;


namespace CALNETEC.Common.SQL.Universal
{
    /// <summary>
    /// Basisklasse für alle DataHolder-Definitionen mit fest verdrahteten Feldnamen.
    /// Zusammen mit der Datenablage UniversalDataHolderBase ist das die Struktur, die den DataHolder als ganzes ausmacht.
    /// </summary>
    [Serializable()]
    public abstract class UniversalDataHolderTypedStructure : UniversalDataHolderStructureBase
    {
        private string[] _fieldNames ;

		/// <summary>
		/// Indizes je Feldname, Feldnamen ist im Upper-Case und Trim erwartet
		/// </summary>
		private Hashtable _htIndizesByUpperFieldName = new Hashtable() ;
		/// <summary>
		/// Vergleichsfelder sind die Felder, die im HashCode bzw. im Gleichheitsvergleich verwendet werden.
		/// </summary>
		private string[] _equalFieldNames ;

        protected abstract string[] GetFieldNames() ;
        protected abstract string[] GetEqualFieldNames() ;

        public UniversalDataHolderTypedStructure()
            {
			// Feldnamenverwaltung
			_htIndizesByUpperFieldName.Clear() ;

			// GetFieldNames is a virtual call from the base constructor. It runs before the
			// derived constructor body, so overrides may rely only on field initializers or static
			// data. It must return a non-null array without null entries.
			_fieldNames = GetFieldNames() ;
			for (int z=0; z<_fieldNames.Length; z++)
				{
				// Keys are trimmed and upper-cased invariantly. Names that become equal after that
				// keep the last index.
				_htIndizesByUpperFieldName[_fieldNames[z].Trim().ToUpperInvariant()] = z ;
				}

			_equalFieldNames = GetEqualFieldNames() ;
			}

        public string[] FieldNames
            {
            get {return _fieldNames;}
            }       

        public string[] EqualFieldNames
            {
            get {return _equalFieldNames;}
            }        
        public int Count {get{return FieldNames.Length;}}

		public int GetIndexOfField(string yFieldName)
			{
			// The lookup only upper-cases and does not trim, so names with surrounding blanks
			// return -1. A null name throws.
			object zIdx = _htIndizesByUpperFieldName[yFieldName.ToUpperInvariant()] ;
			if (zIdx != null)
				return (int) zIdx ;
			return -1 ;
			}


        internal override UniversalDataHolderDataStore CreateDataStore(UniversalDataHolderBase yDataHolder)
            {
            return new UniversalDataHolderArrayDataStore(yDataHolder, this) ;
            }


        internal override UniversalDataHolderDataStore CreateDataStoreForEditedData(UniversalDataHolderBase yDataHolder)
            {
            return new UniversalDataHolderArrayDataStore(this) ;
            }


        /// <summary>
        /// Aufruf, wenn für die Datenhaltung ein Objekt aus einem Serverprozess geholt werden soll:
        /// es kann auch die Angabe der Datenstruktur auf einem entfernten Rechner sein.
        /// </summary>
        public override void EnsureFieldNamesInitialization()
        {
            // nicht erforderlich: die Werte sind in der Assembly fest verdrahtet.
        }


        public override void DoFieldNamesInitialization()
        {
            // nicht erforderlich: die Werte sind in der Assembly fest verdrahtet.
        }


        /// <summary>
        /// An empty or missing list of equal fields falls back to all fields, so hashing and
        /// comparison then use every field.
        /// </summary>
        public override string[] GetVergleichsFelderForCompare()
            {
            string[] zVergleichsfelderArray = this.EqualFieldNames ;
            if (zVergleichsfelderArray == null || zVergleichsfelderArray.Length == 0)
                zVergleichsfelderArray = this.FieldNames ;
            return zVergleichsfelderArray;
            }


        /// <summary>
        /// Prüft, alle FeldNames sollten bereits initialisiert sein durch einen vorherigen Aufruf von EnsureFieldNamesInitialization
        /// </summary>
        /// <returns></returns>
        internal override bool CheckAllFieldsInitialized(UniversalDataHolderDataStore yDataStore)
            {
            // Requires an UniversalDataHolderArrayDataStore. Any other store makes the cast return
            // null and the call fail.
            return (yDataStore as UniversalDataHolderArrayDataStore).GetIsAllInitialized(this) ;
            }


        /// <summary>
        /// Liefert die initialisierten Feldnamen.
        /// </summary>
        /// <returns></returns>
        internal override string[] BaseGetAllExistingNames(UniversalDataHolderDataStore yDataStore)
            {
            return this.FieldNames ;
            }


        internal override object[] BaseGetAllValues(UniversalDataHolderDataStore yDataStore)
            {
            return (yDataStore as UniversalDataHolderArrayDataStore).GetData(this) ;
            }


        public override string[] GetOrderFieldNamesByTagName(string yOrderTagName)
            {
            // nur ohne Tag bzw. mit USEEQUALFIELDNAMES gibt es eine Reihenfolge: die Vergleichsfelder

            if (yOrderTagName == null || yOrderTagName.ToUpperInvariant() == "USEEQUALFIELDNAMES")
                return this.EqualFieldNames ;
            else
                return new string[]{};
            }


		/// <summary>
		/// Wenn ySuche=Null, Liste aller Felder, deren Inhalte 
		/// in der Instanz null sind.
		/// 
		/// Wenn ySuche=NotNull, Liste aller Felder, deren Inhalt nicht null ist.
		/// 
		/// Wenn ySuche=Egal und yExcepts leer ist, wird die statische Struktur verwendet,
		/// ansonsten wird die Struktur abzüglich yExcepts zurück geliefert
		/// </summary>
        internal override string[] GetNames(UniversalDataHolderDataStore yDataContent, UniversalDataHolderBase.FeldSuche ySuche, string[] yExcepts)
			{
			// Die Exceptliste in einen Hashtable transportieren
			Hashtable htExcepts = new Hashtable() ;
			// Except names are matched case-insensitively. A null entry throws on
			// ToUpperInvariant.
			if (yExcepts != null)
				{
				foreach (string zFieldName in yExcepts)
					{
					htExcepts[zFieldName.ToUpperInvariant()] = null ;
					}
				}

			switch (ySuche)
				{
                case UniversalDataHolderBase.FeldSuche.Null :
                    {
                    // As in CheckAllFieldsInitialized, the data store must be an array store;
                    // indices follow FieldNames.
                    UniversalDataHolderArrayDataStore zDataStore = yDataContent as UniversalDataHolderArrayDataStore ;
                
                    List<string> zList = new List<string>() ;

                    for (int idx=0; idx<this.FieldNames.Length; idx++)
                        {
                        if (zDataStore.GetArrayData(idx, this) == null)
                            {
                            string zFieldName = this.FieldNames[idx] ;
                            if (!htExcepts.ContainsKey(zFieldName.ToUpperInvariant()))
                                zList.Add(zFieldName);
                            }
                        }

                    return zList.ToArray() ;
                    }

                case UniversalDataHolderBase.FeldSuche.NotNull :
                    {
                    UniversalDataHolderArrayDataStore zDataStore = yDataContent as UniversalDataHolderArrayDataStore ;

                    List<string> zList = new List<string>() ;

                    for (int idx=0; idx<this.FieldNames.Length; idx++)
                        {
                        if (zDataStore.GetArrayData(idx, this) != null)
                            {
                            string zFieldName = this.FieldNames[idx] ;
                            if (!htExcepts.ContainsKey(zFieldName.ToUpperInvariant()))
                                zList.Add(zFieldName);
                            }
                        }

                    return zList.ToArray() ;
                    }

                case UniversalDataHolderBase.FeldSuche.Egal :
                default :
		            if (yExcepts != null && yExcepts.Length > 0)
		                {
		                List<string> zList = new List<string>() ;

		                for (int idx=0; idx<this.FieldNames.Length; idx++)
		                    {
		                    string zFieldName = this.FieldNames[idx] ;
		                    if (!htExcepts.ContainsKey(zFieldName.ToUpperInvariant()))
		                        zList.Add(zFieldName);
		                    }

		                return zList.ToArray() ;
		                }
		            else
		                {
		                // Returns the structure's own array, not a copy. Changing it changes
		                // FieldNames for every holder of this structure.
		                return this.FieldNames ;
		                }
                }
			}
        
        
        public override bool ShouldSerialize
            {
            get{return false;}
            }

        public override bool IsTimeStampField(string yFieldName)
            {
            bool zIsTimeStampField = false ;
            string[] zfields = this.GetTimeStampFieldNames() ;
            foreach (string zfield in zfields)
                {
                // Case-insensitive comparison under the current culture. GetTimeStampFieldNames
                // must not return null.
                if (String.Compare(zfield, yFieldName, true) == 0)
                    {
                    zIsTimeStampField = true ;
                    break;
                    }
                }
            return zIsTimeStampField ;
            }


        public override bool IsLastChangedDateField(string yFieldName)
            {
            bool zIsLastChangedDateField = false ;
            string[] zfields = this.GetLastChangedDateFields() ;
            foreach (string zfield in zfields)
                {
                // The same rule applies here: GetLastChangedDateFields must not return null.
                if (String.Compare(zfield, yFieldName, true) == 0)
                    {
                    zIsLastChangedDateField = true ;
                    break;
                    }
                }
            return zIsLastChangedDateField ;
            }
        }
}
