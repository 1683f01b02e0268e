/*
 * Models SQL Server schema metadata as collections that fill themselves from the database when
 * first used. SQLDatabaseInfoCollection lists a server's databases. It takes them either from the
 * entries it already holds or, when built with connection data, from one sp_databases call whose
 * result it caches; a name lookup that misses adds a new entry. SQLDatabaseObject and
 * SQLDatabaseObjectCollection are the bases for per-database items: a collection fills on first
 * access by calling its subclass's FillListFromDBInfo, which queries through the SQLDatabaseInfo's
 * transaction provider and commits or rolls back depending on whether reading finished. The data
 * type and foreign key collections read systypes and sp_fkeys this way. The objects and
 * collections derived from the two bases can be cloned onto another SQLDatabaseInfo.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Data;
using System.Data.SqlTypes;
using System.Security;
using System.Management;
using Microsoft.Win32;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.Universal;

namespace CALNETEC.Common.SQL.Schema
{
    /// <summary>
    /// Collection des beinhaltenden SQLDatabaseInfo Objekten
    /// </summary>
    [Serializable()]
    public class SQLDatabaseInfoCollection : CollectionBase
    {
        /// <summary>
        /// Der instanziierende Server
        /// </summary>
        private SqlServerConnectionData _connectionData = null;

        /// <summary>
        /// Flag ob Fulltextsearch, wenn bereits bekannt, ansonsten null
        /// </summary>
        private Object _fulltextInstalled = null;

        /// <summary>
        /// Filled only on the SQL path. Names taken from the list are rebuilt on every read.
        /// </summary>
        private string[] _databaseNames = null;
        /// <summary>
        /// Die Namen der existierenden Datenbanken
        /// </summary>
        public string[] DatabaseNames
        {
            // With connection data, the first read queries the server and later reads reuse that
            // array, so databases created or dropped afterwards are not seen. Without connection
            // data, the names come from the entries currently held, a list that grows whenever the
            // string indexer misses.
            get
            {
                if (_databaseNames == null)
                {
                    if (_connectionData == null)
                    {
                        // Not stored in the cache, so each call reflects entries the string
                        // indexer has added since the last read.
                        return GetDatabaseNamesFromList();
                    }
                    else
                    {

                        _databaseNames = GetDatabaseNamesFromSQL();
                    }
                }

                return _databaseNames;
            }
        }

        /// <summary>
        /// Collects the Name of each held entry in list order; an empty collection yields an empty
        /// array.
        /// </summary>
        private string[] GetDatabaseNamesFromList()
        {
            ArrayList dbNames = new ArrayList();
            foreach (SQLDatabaseInfo dbInfo in List)
            {
                dbNames.Add(dbInfo.Name);
            }

            // ToArray(typeof(string)) builds a typed string array, so the as-cast always succeeds
            // here.
            return dbNames.ToArray(typeof(string)) as string[];

        }

        /// <summary>
        /// Runs sp_databases in a read-committed transaction and returns each row's Database_name,
        /// trimmed, in the order the server returns them.
        /// </summary>
        private string[] GetDatabaseNamesFromSQL()
        {
            TransactionProvider provider = new TransactionProvider(_connectionData, IsolationLevel.ReadCommitted);

            ArrayList databaseNames = new ArrayList();

            SqlCommand command = new SqlCommand();
            try
            {
                // Binds the command to the provider's connection and transaction before the text
                // is set and the command is executed.
                provider.ApplyToSQLCommand(command);
                command.CommandText = "EXEC sp_databases";

                SqlDataReader reader = command.E2XExecuteReader();
                try
                {
                    while (reader.Read())
                    {
                        string databaseName = reader["Database_name"].ToString();
                        // Trim strips surrounding whitespace from each name before it is stored.
                        databaseNames.Add(databaseName.Trim());
                    }
                }
                finally
                {
                    // The reader is closed before the outer finally disposes the command and rolls
                    // back, because a connection with an open data reader cannot run other
                    // commands.
                    reader.Close();
                }

            }
            finally
            {
                // Rolled back in every case since only reads took place; the names are already
                // held in the local list, so nothing is lost.
                provider.Rollback();
                TransactionProvider.DisposeIfNotNull(command);
            }
            // Yields an empty array when sp_databases returns no rows.
            return databaseNames.ToArray(typeof(string)) as string[];
        }


        /// <summary>
        /// Der statische SQLSchema Log-Kanal
        /// </summary>
        protected static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("SQLSchema");


        /// <summary>
        /// Eine gegebene Databaseproperty ermitteln
        /// </summary>
        /// <param name="yPropertyName">der Propertyname</param>
        /// <param name="yDBName">der DBName</param>
        /// <param name="yTProvider">der Transaction Provider</param>
        /// <param name="yListener">der ExceptionListener</param>
        /// <returns>der Wert der Property</returns>
        public static Object GetDBProperty(string yPropertyName, string yDBName, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            // Stays null when the query throws, so the caller receives null together with a
            // recorded exception.
            Object name = null;
            try
            {
                // Both names go in as parameters rather than into the SQL text; a null name is
                // replaced by an empty string.
                SqlParameter[] parameters = new SqlParameter[]
                {
                    new SqlParameter("@dbName", yDBName ?? string.Empty),
                    new SqlParameter("@propertyName", yPropertyName ?? string.Empty)
                };
                // The scalar from DATABASEPROPERTYEX is returned uncast, so the caller converts it
                // to whatever type the requested property has.
                name = UniversalManagerSql.GetSQLScalar("SELECT DATABASEPROPERTYEX( @dbName , @propertyName )", parameters, yTProvider, yListener);
            }
            catch (Exception ex)
            {
                // Failures are recorded in the listener instead of being thrown, so a null result
                // alone cannot tell a failed lookup apart from a property without a value.
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            return name;
        }

        /// <summary>
        /// Ermittelt die Tabellen Property einer gegebenen Datenbank
        /// </summary>
        /// <param name="yPropertyName">der Propertyname</param>
        /// <param name="yDBName">der Datenbankname</param>
        /// <param name="yConnection">die Connection</param>
        /// <param name="yListener">der ExceptionListener</param>
        /// <returns>der Wert der Property</returns>
        public static Object GetDBProperty(string yPropertyName, string yDBName, SqlConnection yConnection, ExceptionListener yListener)
        {
            Object name = null;
            try
            {
                SqlParameter[] parameters = new SqlParameter[]
                {
                    new SqlParameter("@dbName", yDBName ?? string.Empty),
                    new SqlParameter("@propertyName", yPropertyName ?? string.Empty)
                };
                // Same query as the provider overload, but run on an existing connection passed by
                // the caller.
                name = UniversalManagerSql.GetSQLScalar("SELECT DATABASEPROPERTYEX( @dbName , @propertyName )", parameters, yConnection, yListener);
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            return name;
        }

        /// <summary>
        /// Nach dem Namen einer Datenbank indizieren
        /// </summary>
        public SQLDatabaseInfo this[string yDatabaseName]
        {
            get
            {
                SQLDatabaseInfo myDatabaseInfo = null;

                // The loop does not break, so if several entries match, the last one wins. The
                // comparison upper-cases both sides, so "master" finds an entry named "MASTER".
                foreach (SQLDatabaseInfo dbinfo in List)
                {
                    // yDatabaseName must not be null, because ToUpper is called on it directly.
                    if (dbinfo.Name.ToUpper().Equals(yDatabaseName.ToUpper()))
                    {
                        myDatabaseInfo = dbinfo;
                    }
                }
                // A lookup that finds no entry adds a new one for the requested database.
                if (myDatabaseInfo == null)
                {
                    // The new entry is built from the requested name alone, spelled as the caller
                    // passed it.
                    myDatabaseInfo = new SQLDatabaseInfo(yDatabaseName);
                    Add(myDatabaseInfo);
                }
                return myDatabaseInfo;


            }
        }

        /// <summary>
        /// Nach Index indizieren
        /// </summary>
        public SQLDatabaseInfo this[int i]
        {
            get
            {
                // Plain position lookup with no name query or entry creation; an index outside
                // 0..Count-1 makes the CollectionBase list throw ArgumentOutOfRangeException.
                return (SQLDatabaseInfo)List[i];
            }
        }

        /// <summary>
        /// Erzeugt eine neue DatabaseInfoCollection
        /// </summary>
        /// <param name="yConnection">die Verbindungsdaten des Servers</param>
        public SQLDatabaseInfoCollection(SqlServerConnectionData yConnection)
            : base()
        {
            // Non-null connection data makes DatabaseNames and IsFulltextInstalled query the
            // server instead of using local state.
            _connectionData = yConnection;
        }

        /// <summary>
        /// Erzeugt eine neue DatabaseInfoCollection
        /// </summary>
        public SQLDatabaseInfoCollection()
            : base()
        {
        }

        /// <summary>
        /// fügt eine Datenbankinformation in diese Collection
        /// </summary>
        /// <param name="yDBINFO">die Datenbankinformation</param>
        private void Add(SQLDatabaseInfo yDBINFO)
        {
            // Private, so entries can only appear through the string indexer.
            List.Add(yDBINFO);
        }

        /// <summary>
        /// erzeugt einen Enumerator
        /// </summary>
        /// <returns>der Enumerator</returns>
        public new IEnumerator GetEnumerator()
        {
            // Before enumeration starts, every known name goes through the string indexer so each
            // database has an entry. The looked-up value is discarded; only the indexer's side
            // effect of adding missing entries matters here.
            foreach (string name in DatabaseNames)
            {
                SQLDatabaseInfo dbInfo = this[name];
            }
            // This method hides CollectionBase.GetEnumerator instead of overriding it, so the name
            // pass runs only for calls made through this type. Calls through a CollectionBase or
            // IEnumerable reference enumerate the entries as they stand.
            return base.GetEnumerator();
        }

        /// <summary>
        /// Prüft über SQLFullText, ob die Sqlserver Fulltext Installation vorhanden ist.
        /// </summary>
        public bool IsFulltextInstalled
        {
            get
            {
                // The cache holds a boxed bool after the first lookup; null means not yet
                // determined.
                if (_fulltextInstalled == null)
                {
                    if (_connectionData == null)
                    {
                        // Without connection data the answer is false, and nothing is cached.
                        return false;
                    }

                    ExceptionListener messages = new ExceptionListener("IsFulltextInstalled");


                    // The result is cached even when the listener recorded errors, so later reads
                    // never query again.
                    _fulltextInstalled =
                    SQLFullText.GetIsFulltextInstalled(_connectionData, messages);

                    if (messages.HasCatchedExceptions)
                    {
                        // Errors are only logged to the SQLSchema channel, never thrown to the
                        // caller.
                        DebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", messages);
                    }
                }
                // The unboxing cast requires that the cached value is a bool.
                return (bool)_fulltextInstalled;
            }
        }
    }

    /// <summary>
    ///beinhaltet die Informationen zu einem SQLDatabaseObjekt
    /// </summary>
    [Serializable()]
    public abstract class SQLDatabaseObject
    {
        /// <summary>
        /// der statische SQLSchema Log-Kanal
        /// </summary>
        protected static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("SQLSchema");

        /// <summary>
        /// The owning database info. CloneIntern keeps a value already given to a clone's
        /// constructor and copies this one only when that is null.
        /// </summary>
        private SQLDatabaseInfo databaseInfo;
        /// <summary>
        /// Shared numeric id; SQLDataTypeInfo maps its TypeID onto this field.
        /// </summary>
        private long id;

        /// <summary>
        /// Each subclass returns a copy attached to yNewDatabaseInfo, built through its constructor
        /// and then CloneIntern.
        /// </summary>
        public abstract SQLDatabaseObject Clone(SQLDatabaseInfo yNewDatabaseInfo);

        public SQLDatabaseInfo DatabaseInfo
        {
            get { return databaseInfo; }
        }

        /// <summary>
        /// der aktuelle Name des Objekts
        /// </summary>
        public virtual string Name
        {
            // Backed by the name field, which starts as an empty string.
            get { return name; }
            set { name = value; }
        }

        public long ID
        {
            get { return id; }
            set { id = value; }
        }

        #region Tag

        /// <summary>
        /// der Tag
        /// </summary>
        private object _tag;

        /// <summary>
        /// der TagNotice
        /// </summary>
        private string _tagNotice;

        /// <summary>
        /// liefert/setzt Name des Objekts
        /// </summary> 
        private string name = String.Empty;
        /// <summary>
        /// erzeugt ein neues SQLDatabaseObjekte
        /// </summary>
        /// <param name="yDBInfo">das beinhaltende SQLDatabaseInfo</param>
        public SQLDatabaseObject(SQLDatabaseInfo yDBInfo)
            : base()
        {
            // Stored as given. Null is accepted here, but members such as DefaultSPName
            // dereference it later.
            databaseInfo = yDBInfo;
        }

        /// <summary>
        /// liefert/setzt den Tag
        /// </summary>
        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }

        /// <summary>
        /// liefert/setzt die Notiz zum Tag
        /// </summary>
        public string TagNotice
        {
            get
            {
                return _tagNotice;
            }
            set
            {
                _tagNotice = value;
            }
        }

        /// <summary>
        /// kopiert alle internen Felder an yNewObject
        /// </summary>
        /// <param name="yNewObject">das Zielobjekt</param>
        protected virtual void CloneIntern(SQLDatabaseObject yNewObject)
        {
            // The target keeps a database info it already has; only a null one is replaced by this
            // object's. Clone(null) therefore yields a copy still tied to the original database.
            yNewObject.databaseInfo = yNewObject.databaseInfo ?? databaseInfo;
            // The tag is copied by reference, so the clone and the original share the same tag
            // object.
            yNewObject._tag = _tag;
            yNewObject._tagNotice = _tagNotice;
            yNewObject.id = id;
            // Writes the field directly, bypassing any override of the virtual Name property.
            yNewObject.name = name;
        }

        #endregion

    }

    /// <summary>
    /// Eine Collection von SQLDatabaseObjects
    /// </summary>
    [Serializable()]
    public abstract class SQLDatabaseObjectCollection : CollectionBase, IEnumerable
    {
        /// <summary>
        /// der statische SQLSchema Log-Kanal
        /// </summary>
        protected static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("SQLSchema");

        /// <summary>
        /// Flag ob die Liste bereits gefüllt ist
        /// </summary>
        private bool _listFilled;

        /// <summary>
        /// Each subclass builds an empty instance for yNewDatabaseInfo and lets CloneIntern copy
        /// the entries into it.
        /// </summary>
        public abstract SQLDatabaseObjectCollection Clone(SQLDatabaseInfo yNewDatabaseInfo);

        /// <summary>
        /// Der Count der Liste
        /// </summary>
        public new int Count
        {
            get
            {
                // Count hides CollectionBase.Count so the list is filled before counting. Calls
                // through a CollectionBase reference count without filling.
                this.EnsureListFilledFromDBInfo();

                return this.InnerList.Count;
            }
        }

        /// <summary>
        /// Das beinhaltende SQLDatabaseInfo
        /// </summary>
        protected SQLDatabaseInfo databaseInfo;

        /// <summary>
        /// setzt interne Information, daß die Liste einem Refresh unterliegt
        /// </summary>
        public void SetNotFilled()
        {
            // The next access that calls EnsureListFilledFromDBInfo runs FillListFromDBInfo again,
            // which clears and re-reads the list.
            _listFilled = false;
        }

        /// <summary>
        /// setzt interne Information, daß die Liste nicht einem Refresh unterliegt
        /// </summary>
        public void SetFilled()
        {
            // Marks the current contents as complete, so no later access triggers a database read.
            _listFilled = true;
        }

        /// <summary>
        /// Erzeugt eine neue SQLDatabaseObjectCollection
        /// </summary>
        /// <param name="yDBInfo">das beinhaltende SQLDatabaseInfo</param>
        public SQLDatabaseObjectCollection(SQLDatabaseInfo yDBInfo)
            : base()
        {
            // The base constructor does not fill the list; the data type and foreign key
            // subclasses start the fill in their own constructors.
            this.databaseInfo = yDBInfo;
        }

        /// <summary>
        /// stellt sicher, daß die Liste gefüllt ist
        /// </summary>
        public void EnsureFilled()
        {
            // Public entry point to the lazy fill, for callers that want the database read to
            // happen now.
            EnsureListFilledFromDBInfo();
        }

        /// <summary>
        /// liefert das beinhaltende SQLDatabaseInfo
        /// </summary>
        public SQLDatabaseInfo DatabaseInfo
        {
            get { return databaseInfo; }
        }

        /// <summary>
        /// erweitert den Indexer um die Suche nach Namen
        /// </summary>
        public SQLDatabaseObject this[string yDBObjectName]
        {
            get
            {
                // Fills first, then returns the first entry whose Name matches case-insensitively,
                // or null when none matches. For example, "CUSTOMER" finds an entry named
                // "Customer".
                EnsureListFilledFromDBInfo();
                SQLDatabaseObject dbObject = null;
                foreach (SQLDatabaseObject aDBObject in List)
                {
                    if (String.Compare(aDBObject.Name, yDBObjectName, true) == 0)
                    {
                        dbObject = aDBObject;
                        break;
                    }
                }
                return dbObject;
            }
        }

        /// <summary>
        /// erweitert die Indexer/by Index
        /// </summary>
        public SQLDatabaseObject this[int i]
        {
            get
            {
                // Fills before the position lookup, so indexes refer to the loaded contents.
                EnsureListFilledFromDBInfo();
                return (SQLDatabaseObject)List[i];
            }
        }

        /// <summary>
        /// fügt diese Collection ein SQLDatabaseObject hinzu
        /// </summary>
        /// <param name="yDBObject">das hinzuzufügende Objekt</param>
        protected virtual void Add(SQLDatabaseObject yDBObject)
        {
            // Protected; the typed subclasses expose public Add methods that accept only their own
            // element type.
            List.Add(yDBObject);
        }

        /// <summary>
        /// entfernt ein SQLDatabaseObject aus der Liste
        /// </summary>
        /// <param name="yDBObject">das zu entfernende Objekt</param>
        protected virtual void Remove(SQLDatabaseObject yDBObject)
        {
            // Removes by reference, through CollectionBase's list.
            List.Remove(yDBObject);
        }
        /// <summary>
        /// liefert die Namen der Liste
        /// </summary>
        protected virtual string[] GetNames()
        {
            // Explicit fill; the foreach below would also trigger one through this class's
            // GetEnumerator.
            EnsureListFilledFromDBInfo();

            ArrayList nameList = new ArrayList();
            // foreach over this binds to the hiding GetEnumerator of this class, not to
            // CollectionBase's.
            foreach (SQLDatabaseObject dbObject in this)
            {
                nameList.Add(dbObject.Name);
            }
            // Returns an empty array rather than null when the list holds no entries.
            string[] returnArray = new string[0];
            if (nameList.Count > 0)
            {
                returnArray = new string[nameList.Count];
                nameList.CopyTo(returnArray);
            }
            return returnArray;
        }

        /// <summary>
        /// kopiert die internen Felder nach yNewCollection
        /// </summary>
        /// <param name="yNewCollection">die Ziel-Collection</param>
        protected virtual void CloneIntern(SQLDatabaseObjectCollection yNewCollection)
        {
            // Same rule as for single objects: the target keeps its own database info and inherits
            // this one only when its own is null.
            yNewCollection.databaseInfo = yNewCollection.databaseInfo ?? databaseInfo;

            // The source is filled before copying, so the clone holds the loaded entries, unless
            // the source has no database info or is offline.
            EnsureListFilledFromDBInfo();

            // Clears the target first, discarding whatever the target's own constructor loaded.
            yNewCollection.List.Clear();

            foreach (Object dbObject in List)
            {
                // Each element is cloned against the target's database info, so the copies point
                // to the new database.
                SQLDatabaseObject newDBObject = ((SQLDatabaseObject)dbObject).Clone(yNewCollection.databaseInfo);
                yNewCollection.List.Add(newDBObject);
            }
            // Copying the flag means an unfilled source yields an unfilled clone that can still
            // load itself later.
            yNewCollection._listFilled = this._listFilled;
        }

        /// <summary>
        /// Stellt sicher, dass die Liste gefüllt ist
        /// </summary>
        protected virtual void EnsureListFilledFromDBInfo()
        {
            // Skips the fill in three cases: the list is already filled, there is no database
            // info, or the database info reports OffLine.
            if (_listFilled || DatabaseInfo == null || DatabaseInfo.OffLine)
            {
                return;
            }
            // A false result leaves the flag unset, so the next access tries again. An exception
            // from the fill propagates and leaves the flag unchanged.
            _listFilled = FillListFromDBInfo();
        }

        /// <summary>
        /// Methode zum Füllen der Liste vom DBInfo.
        /// </summary>
        protected abstract bool FillListFromDBInfo();

        /// <summary>
        /// erzeugt einen Enumerator
        /// </summary>
        /// <returns>der Enumerator</returns>
        public new IEnumerator GetEnumerator()
        {
            // Fills before enumerating the inner list. Because the class lists IEnumerable again,
            // interface calls also map to this method; only calls through a CollectionBase
            // reference reach the base enumerator without filling.
            this.EnsureListFilledFromDBInfo();

            return this.InnerList.GetEnumerator();
        }
    }

    /// <summary>
    /// Beinhaltet allgemeine Informationen zum verwendeten DataType
    /// </summary>
    public class SQLDataTypeInfo : SQLDatabaseObject
    {
        private short _length;
        /// <summary>
        /// Object ids for the type's default and its rule; DefaultSPName and RegelSPName turn them
        /// into names.
        /// </summary>
        private long _defaultSP;
        private long _regelSP;
        private bool _variabel;
        private byte _dezimalstellen;
        private int _genauigkeit;

        /// <summary>
        /// der SQLDataType
        /// </summary>
        public int TypeID
        {
            get
            {
                // TypeID lives in the inherited long ID; Convert.ToInt32 throws OverflowException
                // if ID lies outside the int range.
                return Convert.ToInt32(ID);
            }
            set
            {
                // Widens the int into the shared long ID.
                ID = Convert.ToInt64(value);
            }
        }

        /// <summary>
        /// die Länge des Feldes
        /// </summary>
        public short Length
        {
            get
            {
                return _length;
            }
            set
            {
                _length = value;
            }
        }

        /// <summary>
        /// der Default-Stored-Prozedure-Name
        /// </summary>
        public string DefaultSPName
        {
            get
            {
                // Resolves the id through DatabaseInfo.GetObjectNameFromID on every read, so
                // DatabaseInfo must not be null.
                return DatabaseInfo.GetObjectNameFromID(_defaultSP);
            }
        }

        /// <summary>
        /// der Regel-Stored-Procedure-Name
        /// </summary>
        public string RegelSPName
        {
            get
            {
                // Same lookup as DefaultSPName, applied to the rule id.
                return DatabaseInfo.GetObjectNameFromID(_regelSP);
            }
        }

        /// <summary>
        /// ob das Feld variables Datenformat hat
        /// </summary>
        public bool Variabel
        {
            get
            {
                return _variabel;
            }
            set
            {
                _variabel = value;
            }
        }

        /// <summary>
        /// die Dezimalstellen
        /// </summary>
        public byte DezimalStellen
        {
            get
            {
                return _dezimalstellen;
            }
            set
            {
                _dezimalstellen = value;
            }
        }

        /// <summary>
        /// die entsprechende Genauigkeit
        /// </summary>
        public int Genauigkeit
        {
            get
            {
                return _genauigkeit;
            }
            set
            {
                _genauigkeit = value;
            }
        }

        /// <summary>
        /// der DefaultSP
        /// </summary>
        public long DefaultSP
        {
            get
            {
                return _defaultSP;
            }
            set
            {
                _defaultSP = value;
            }
        }

        /// <summary>
        /// der RegelSP
        /// </summary>
        public long RegelSP
        {
            get
            {
                return _regelSP;
            }
            set
            {
                _regelSP = value;
            }
        }

        /// <summary>
        /// erzeugt ein neues SQLDataTypeInfo mit gegebenen Name
        /// </summary>
        /// <param name="yDBInfo">das beinhaltende SQLDatabaseInfo</param>
        /// <param name="yName">der Tabellen-Name</param>
        /// <param name="yTypeID">der TypeID</param>
        public SQLDataTypeInfo(SQLDatabaseInfo yDBInfo, string yName, int yTypeID)
            : base(yDBInfo)
        {
            // Set through the properties, so the type id ends up in the inherited ID.
            Name = yName;
            TypeID = yTypeID;
        }

        public override SQLDatabaseObject Clone(SQLDatabaseInfo yNewDatabaseInfo)
        {
            // The constructor attaches yNewDatabaseInfo; CloneIntern then copies the remaining
            // fields. If yNewDatabaseInfo is null, the base rule keeps the original database.
            SQLDataTypeInfo newInfo = new SQLDataTypeInfo(yNewDatabaseInfo, Name, TypeID);
            CloneIntern(newInfo);
            return newInfo;
        }

        protected override void CloneIntern(SQLDatabaseObject yNewObject)
        {
            // The base part is copied first. The cast throws InvalidCastException if the target is
            // not an SQLDataTypeInfo.
            base.CloneIntern(yNewObject);
            SQLDataTypeInfo newInfo = (SQLDataTypeInfo)yNewObject;
            newInfo._defaultSP = _defaultSP;
            newInfo._dezimalstellen = _dezimalstellen;
            newInfo._genauigkeit = _genauigkeit;
            newInfo._length = _length;
            newInfo._regelSP = _regelSP;
            newInfo._variabel = _variabel;
        }
    }

    /// <summary>
    /// Collection von den StrukturInfos von SQLDataType
    /// </summary>
    public class SQLDataTypeInfoCollection : SQLDatabaseObjectCollection
    {
        /// <summary>
        /// Indizierer-Fix mit Typecast
        /// </summary>
        public new SQLDataTypeInfo this[string yDataType]
        {
            get
            {
                // Case-insensitive name lookup with a typed result; a miss still returns null.
                return (SQLDataTypeInfo)base[yDataType];
            }
        }

        /// <summary>
        /// fügt dieser Liste ein SQLDataTypeInfo hinzu
        /// </summary>
        /// <param name="yDataType">das hinzuzufügende SQLDataTypeInfo</param>
        public void Add(SQLDataTypeInfo yDataType)
        {
            // Accepts only SQLDataTypeInfo, so the casts in the indexers never meet another type.
            base.Add(yDataType);
        }

        /// <summary>
        /// erweitert den indexer um eine Type-Cast zu SQLDataTypeInfo
        /// </summary>
        public new SQLDataTypeInfo this[int i]
        {
            get
            {
                // Position lookup after the base class has filled the list.
                return (SQLDataTypeInfo)base[i];
            }
        }

        /// <summary>
        /// liefert das SQLDataTypeInfo zur übergebenen TypeID
        /// </summary>
        public SQLDataTypeInfo this[short yTypeID]
        {
            get
            {
                // Searches by type id without calling EnsureListFilledFromDBInfo, and the last
                // match wins. An int literal selects the position indexer instead: list[(short)56]
                // finds type id 56, while list[56] returns the 57th entry.
                SQLDataTypeInfo myDataType = null;

                foreach (SQLDataTypeInfo dataType in List)
                {
                    if (dataType.TypeID == yTypeID)
                    {
                        myDataType = dataType;
                    }
                }
                return myDataType;
            }
        }

        /// <summary>
        /// erzeugt eine SQLDataTypeInfoCollection anhand eines SQLDatabaseinfoObjekts
        /// </summary>
        /// <param name="yDBInfo">das beinhaltende SQLDatabaseInfo</param>
        public SQLDataTypeInfoCollection(SQLDatabaseInfo yDBInfo)
            : base(yDBInfo)
        {
            // Fills at construction, so the database is queried at once unless the database info
            // is null or offline.
            this.EnsureListFilledFromDBInfo();
        }

        /// <summary>
        /// füllt die Liste vom DatenbankInfo
        /// </summary>
        protected override bool FillListFromDBInfo()
        {
            // Stays false unless reading finishes; that value decides between commit and rollback.
            bool result = false;

            // The transaction comes from the owning database info, not from a connection opened
            // here.
            TransactionProvider provider = DatabaseInfo.GetTransactionProvider();

            SqlCommand command = null;
            try
            {
                command = new SqlCommand();


                provider.ApplyToSQLCommand(command);

                // The reader below accesses columns by ordinal, so this column order must not
                // change.
                command.CommandText = "SELECT name,xusertype,length,tdefault,domain,prec,scale,variable FROM systypes";
                SqlDataReader reader = command.E2XExecuteReader();
                try
                {
                    // Cleared only after the query has opened a reader, so a query that fails to
                    // execute leaves the old entries in place.
                    List.Clear();

                    while (reader.Read())
                    {
                        string name = reader.GetString(0);
                        // xusertype is a smallint, read as Int16 and widened to the int type id.
                        int typeID = reader.GetInt16(1);
                        Int16 length = reader.GetInt16(2);
                        // The tdefault and domain ids are read as SqlInt32 and widened to long for
                        // the DefaultSP and RegelSP properties.
                        long defaultSP = Convert.ToInt64(reader.GetSqlInt32(3).Value);
                        long regelSP = Convert.ToInt64(reader.GetSqlInt32(4).Value);
                        // prec and scale are read as nullable SQL types so that NULL can be
                        // detected below.
                        SqlInt16 genauigkeit = reader.GetSqlInt16(5);
                        SqlByte dezimalstellen = reader.GetSqlByte(6);
                        bool variabel = reader.GetBoolean(7);

                        SQLDataTypeInfo dbInfo = new SQLDataTypeInfo(DatabaseInfo, name, typeID);


                        dbInfo.Length = length;
                        dbInfo.DefaultSP = defaultSP;
                        dbInfo.RegelSP = regelSP;

                        // For NULL values the properties keep their default of 0.
                        if (!genauigkeit.IsNull)
                        {
                            dbInfo.Genauigkeit = genauigkeit.Value;
                        }
                        if (!dezimalstellen.IsNull)
                        {
                            dbInfo.DezimalStellen = dezimalstellen.Value;
                        }
                        dbInfo.Variabel = variabel;
                        // Resolves to the typed Add of this class; entries are appended in the
                        // order the reader returns them.
                        Add(dbInfo);
                    }
                }
                finally
                {
                    reader.Close();
                }
                // Reached only when the whole reader loop finishes without an exception.
                result = true;
            }
            finally
            {
                // The command is disposed before the transaction is ended.
                TransactionProvider.DisposeIfNotNull(command);

                // The transaction is ended here only when
                // DatabaseInfo.TransactionProviderCommittable is true; otherwise it is left as it
                // is.
                if (DatabaseInfo.TransactionProviderCommittable)
                {
                    // Commits after a complete read and rolls back otherwise; an exception from
                    // the try block still propagates after this.
                    provider.IfTrueCommitElseRollback(result);
                }
            }
            return result;
        }


        public override SQLDatabaseObjectCollection Clone(SQLDatabaseInfo yNewDatabaseInfo)
        {
            // The constructor already fills from the new database; CloneIntern then clears that
            // list and replaces it with clones of this collection's entries.
            SQLDataTypeInfoCollection newInfo = new SQLDataTypeInfoCollection(yNewDatabaseInfo);
            CloneIntern(newInfo);
            return newInfo;
        }
    }

    /// <summary>
    /// Klasse für FK-Informationen
    /// </summary>
    public class SQLForeignKeyInfo : SQLDatabaseObject
    {
        /// <summary>
        /// Der Name des FK-Feldes
        /// </summary>
        public string FKColumnName
        {
            get
            {
                return _fkColumnName;
            }
            set
            {
                _fkColumnName = value;
            }
        }

        /// <summary>
        /// Der FKKeyName
        /// </summary>
        public string FKKeyName
        {
            get
            {
                return _fkkeyName;
            }
            set
            {
                _fkkeyName = value;
            }
        }

        /// <summary>
        /// der PK TableQualifier
        /// </summary>
        public string PKTableQualifier
        {
            get
            {
                return _pkTableQualifier;
            }
            set
            {
                _pkTableQualifier = value;
            }
        }

        /// <summary>
        /// der PKTableOwner
        /// </summary>
        public string PKTableOwner
        {
            get
            {
                return _pkTableOwner;
            }
            set
            {
                _pkTableOwner = value;
            }
        }

        /// <summary>
        /// der PKTableName
        /// </summary>
        public string PKTableName
        {
            get
            {
                return _pkTableName;
            }
            set
            {
                _pkTableName = value;
            }
        }

        /// <summary>
        /// der PK ColumnName
        /// </summary>
        public string PKColumnName
        {
            get
            {
                return _pkColumnName;
            }
            set
            {
                _pkColumnName = value;
            }
        }

        /// <summary>
        /// der FKTableQualifier
        /// </summary>
        public string FKTableQualifier
        {
            get
            {
                return _fkTableQualifier;
            }
            set
            {
                _fkTableQualifier = value;
            }
        }

        /// <summary>
        /// der FKTableOwner
        /// </summary>
        public string FKTableOwner
        {
            get
            {
                return _fkTableOwner;
            }
            set
            {
                _fkTableOwner = value;
            }
        }

        /// <summary>
        /// der FKTableName
        /// </summary>
        public string FKTableName
        {
            get
            {
                return _fkTableName;
            }
            set
            {
                _fkTableName = value;
            }
        }

        /// <summary>
        /// der PK KeySequenz
        /// </summary>
        public int PKKeySequenz
        {
            get
            {
                return _pkKeySeq;
            }
            set
            {
                _pkKeySeq = value;
            }
        }

        /// <summary>
        /// der UpdateRegel
        /// </summary>
        public int UpdateRule
        {
            get
            {
                return _updateRule;
            }
            set
            {
                _updateRule = value;
            }
        }

        /// <summary>
        /// der DeleteRegel
        /// </summary>
        public int DeleteRule
        {
            get
            {
                return _deleteRule;
            }
            set
            {
                _deleteRule = value;
            }
        }

        /// <summary>
        /// der PK KeyName
        /// </summary>
        public string PKKeyName
        {
            get
            {
                return _pkKeyName;
            }
            set
            {
                _pkKeyName = value;
            }
        }
        /// <summary>
        /// The string fields start empty, so sp_fkeys columns skipped as NULL read back as ""
        /// rather than null.
        /// </summary>
        private string _fkkeyName = String.Empty;
        private string _fkColumnName = String.Empty;
        private string _pkTableQualifier = string.Empty;
        private string _pkTableOwner = string.Empty;
        private string _pkTableName = string.Empty;
        private string _pkColumnName = string.Empty;
        private string _fkTableQualifier = string.Empty;
        private string _fkTableOwner = string.Empty;
        private string _fkTableName = string.Empty;
        /// <summary>
        /// Position of the column within a multi-column key, taken from KEY_SEQ.
        /// </summary>
        private int _pkKeySeq;
        /// <summary>
        /// der PKKeyName
        /// </summary>
        private string _pkKeyName = String.Empty;
        /// <summary>
        /// Update and delete rule codes, stored exactly as sp_fkeys returns them.
        /// </summary>
        private int _updateRule;
        private int _deleteRule;


        /// <summary>
        /// Only the database info is set here; the fill loop assigns every other field through the
        /// properties.
        /// </summary>
        public SQLForeignKeyInfo(SQLDatabaseInfo yDBInfo)
            : base(yDBInfo)
        {
        }

        public override SQLDatabaseObject Clone(SQLDatabaseInfo yNewDatabaseInfo)
        {
            // The constructor attaches the new database info; CloneIntern copies all key details.
            SQLForeignKeyInfo newInfo = new SQLForeignKeyInfo(yNewDatabaseInfo);
            CloneIntern(newInfo);
            return newInfo;
        }

        protected override void CloneIntern(SQLDatabaseObject yNewObject)
        {
            // The shared fields are copied first; the cast requires the target to be an
            // SQLForeignKeyInfo.
            base.CloneIntern(yNewObject);
            SQLForeignKeyInfo newInfo = (SQLForeignKeyInfo)yNewObject;
            newInfo._deleteRule = _deleteRule;
            // string.Copy gives the clone separate string instances with equal content.
            newInfo._fkColumnName = string.Copy(_fkColumnName);
            newInfo._fkkeyName = string.Copy(_fkkeyName);
            newInfo._fkTableName = string.Copy(_fkTableName);
            newInfo._fkTableOwner = string.Copy(_fkTableOwner);
            newInfo._fkTableQualifier = string.Copy(_fkTableQualifier);
            newInfo._pkColumnName = string.Copy(_pkColumnName);
            newInfo._pkKeyName = string.Copy(_pkKeyName);
            newInfo._pkKeySeq = _pkKeySeq;
            newInfo._pkTableName = string.Copy(_pkTableName);
            newInfo._pkTableOwner = string.Copy(_pkTableOwner);
            newInfo._pkTableQualifier = string.Copy(_pkTableQualifier);
            newInfo._updateRule = _updateRule;
        }
    }

    /// <summary>
    /// Collection von FKInformationen
    /// von CALNETEC.Common.SQL.Schema.SQLDatabaseObjectCollection abgeleitet, 
    /// damit sind alle FKInformationen zur Liste vorhanden,indizierbar,...
    /// </summary>
    public class SQLForeignKeyInfoCollection : SQLDatabaseObjectCollection
    {
        /// <summary>
        /// Name der Tabelle die zur FK-Überprüfung herangezogen wird (Parent)
        /// </summary>
        public string RowSetName
        {
            get
            {
                return _rowSetName;
            }
        }
        /// <summary>
        /// Name of the primary key table whose referencing foreign keys are loaded; set once in the
        /// constructor or by CloneIntern.
        /// </summary>
        private string _rowSetName = String.Empty;

        /// <summary>
        /// erzeugt eine FKInfoCollection
        /// </summary>
        /// <param name="yDBInfo">das beinhaltende SQLDatabaseInfo</param>
        /// <param name="yRowSetName">der Name der Tabelle, deren Fremdschlüssel ermittelt werden sollen</param>
        public SQLForeignKeyInfoCollection(SQLDatabaseInfo yDBInfo, string yRowSetName): base(yDBInfo)
        {
            // Must be assigned before the fill below, because FillListFromDBInfo passes it as
            // @pktable_name.
            _rowSetName = yRowSetName;
            EnsureListFilledFromDBInfo();
        }
        /// <summary>
        /// Indizierer speziell für SQLFKInfo
        /// </summary>
        public new SQLForeignKeyInfo this[string yTName]
        {
            get
            {
                // Case-insensitive lookup by Name with a typed result; null on a miss.
                return (SQLForeignKeyInfo)base[yTName];
            }
        }

        /// <summary>
        /// fügt diese Collection ein SQLFKInfoObjekt hinzu
        /// </summary>
        /// <param name="yKeyInfo">die hinzuzufügende FK-Information</param>
        public void Add(SQLForeignKeyInfo yKeyInfo)
        {
            // Typed Add, which keeps the indexers' casts valid.
            base.Add(yKeyInfo);
        }

        /// <summary>
        /// Indizierer
        /// </summary>
        public new SQLForeignKeyInfo this[int i]
        {
            get
            {
                // Position lookup after the base class has filled the list.
                return (SQLForeignKeyInfo)base[i];
            }
        }
        protected override void CloneIntern(SQLDatabaseObjectCollection yNewCollection)
        {
            // Entries and database info are copied by the base first; the table name is copied
            // afterwards.
            base.CloneIntern(yNewCollection);

            (yNewCollection as SQLForeignKeyInfoCollection)._rowSetName = this._rowSetName;
        }

        public override SQLDatabaseObjectCollection Clone(SQLDatabaseInfo yNewDatabaseInfo)
        {
            // The constructor fills from the new database for the same table; CloneIntern then
            // replaces those rows with clones of this collection's entries.
            SQLForeignKeyInfoCollection newInfo = new SQLForeignKeyInfoCollection(yNewDatabaseInfo, string.Copy(_rowSetName));
            CloneIntern(newInfo);
            return newInfo;
        }

        /// <summary>
        /// holt alle FKInfos von der Datenbank.
        /// ACHTUNG!!!! Diese prozedure ist nur indirekt 
        /// direkt aufrufbar, da sie protected ist
        /// </summary>
        /// <returns>true, wenn die Liste gefüllt wurde</returns>
        protected override bool FillListFromDBInfo()
        {
            // Stays false unless reading finishes, which selects rollback in the finally block.
            bool result = false;

            TransactionProvider provider = DatabaseInfo.GetTransactionProvider();


            SqlCommand command = null;
            try
            {
                command = new SqlCommand();

                provider.ApplyToSQLCommand(command);
                // sp_fkeys called with only the primary key table name returns the foreign keys
                // that reference that table, one row per key column.
                command.CommandText = "EXEC sp_fkeys @pktable_name";
                // The table name goes in as a parameter, not into the SQL text.
                command.Parameters.AddWithValue("@pktable_name", _rowSetName);

                SqlDataReader reader = command.E2XExecuteReader();
                try
                {
                    // Cleared only after the reader has opened, so an execution failure leaves the
                    // previous entries in place.
                    List.Clear();

                    while (reader.Read())
                    {
                        // Name is not assigned here, so each entry keeps the empty default Name
                        // that the string indexer compares against.
                        SQLForeignKeyInfo keyInfo = new SQLForeignKeyInfo(DatabaseInfo);

                        keyInfo.FKColumnName = reader["FKCOLUMN_NAME"].ToString();
                        keyInfo.PKTableOwner = reader["PKTABLE_OWNER"].ToString();
                        keyInfo.PKTableName = reader["PKTABLE_NAME"].ToString();
                        keyInfo.PKColumnName = reader["PKCOLUMN_NAME"].ToString();
                        keyInfo.FKTableOwner = reader["FKTABLE_OWNER"].ToString();
                        keyInfo.FKTableName = reader["FKTABLE_NAME"].ToString();
                        keyInfo.FKColumnName = reader["FKCOLUMN_NAME"].ToString();
                        // KEY_SEQ, UPDATE_RULE and DELETE_RULE are converted to int through their
                        // string form.
                        keyInfo.PKKeySequenz = Convert.ToInt32(reader["KEY_SEQ"].ToString());
                        keyInfo.UpdateRule = Convert.ToInt32(reader["UPDATE_RULE"].ToString());
                        keyInfo.DeleteRule = Convert.ToInt32(reader["DELETE_RULE"].ToString());

                        // These four columns can be NULL; each is copied only when present, so
                        // absent values leave the empty-string default.
                        if (reader["PK_NAME"] != DBNull.Value)
                        {
                            keyInfo.PKKeyName = reader["PK_NAME"].ToString();
                        }
                        if (reader["FKTABLE_QUALIFIER"] != DBNull.Value)
                        {
                            keyInfo.FKTableQualifier = reader["FKTABLE_QUALIFIER"].ToString();
                        }
                        if (reader["PKTABLE_QUALIFIER"] != DBNull.Value)
                        {
                            keyInfo.PKTableQualifier = reader["PKTABLE_QUALIFIER"].ToString();
                        }
                        if (reader["FK_NAME"] != DBNull.Value)
                        {
                            keyInfo.FKKeyName = reader["FK_NAME"].ToString();
                        }
                        Add(keyInfo);
                    }
                }
                finally
                {
                    reader.Close();
                }
                // Reached only when every row has been read without an exception.
                result = true;
            }
            finally
            {
                // The command is disposed before the transaction is ended, as in the data type
                // fill.
                TransactionProvider.DisposeIfNotNull(command);

                if (DatabaseInfo.TransactionProviderCommittable)
                {
                    // Commits on success and rolls back otherwise, but only when
                    // DatabaseInfo.TransactionProviderCommittable allows it.
                    provider.IfTrueCommitElseRollback(result);
                }
            }
            return result;
        }
    }
}
