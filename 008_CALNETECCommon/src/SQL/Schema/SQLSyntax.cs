using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;

namespace CALNETEC.Common.SQL.Schema
{
    /// <summary>
    /// SQL-Datentypen mit Attributen
    /// </summary>
    public class SqlTypeSyntax
    {
        #region Methoden

        public static string FromType(SQLTypes yType)
        {
            string str = yType.ToString();
            // The prefix is compared in upper case, and removed only if something follows it.
            // Example: sqlInt becomes "Int"; a name that is only "sql" stays as it is.
            if ((str.ToUpper().StartsWith("SQL")) && (str.Length > 3))
            {
                str = str.Substring(3);
            }
            return (str);
        }
        public static SQLTypes FromString(string yTypeString)
        {
            // The input is trimmed, set to lower case and given the prefix "sql", for example "
            // INT " becomes "sqlint". Whether the enum name matches depends on EnumWalker.
            string str = "sql" + yTypeString.Trim().ToLower();
            EnumWalker ew = new EnumWalker(typeof(SQLTypes));
            SQLTypes type = (SQLTypes)ew.GetValueFromName(str);
            return (type);
        }

        public static SqlDbType SqlDbTypeFromType(SQLTypes yType)
        {
            switch (yType)
            {
                case SQLTypes.sqlBigint:
                    return SqlDbType.BigInt;
                case SQLTypes.sqlBinary:
                    return SqlDbType.Binary;
                case SQLTypes.sqlBit:
                    return SqlDbType.Bit;
                case SQLTypes.sqlChar:
                    return SqlDbType.Char;
                case SQLTypes.sqlDatetime:
                    return SqlDbType.DateTime;
                case SQLTypes.sqlDecimal:
                    return SqlDbType.Decimal;
                case SQLTypes.sqlFloat:
                    return SqlDbType.Float;
                case SQLTypes.sqlImage:
                    return SqlDbType.Image;
                case SQLTypes.sqlInt:
                    return SqlDbType.Int;
                case SQLTypes.sqlMoney:
                    return SqlDbType.Money;
                case SQLTypes.sqlNchar:
                    return SqlDbType.NChar;
                case SQLTypes.sqlNtext:
                    return SqlDbType.NText;
                // numeric is mapped to Decimal, because SqlDbType has no type of its own for
                // numeric.
                case SQLTypes.sqlNumeric:
                    return SqlDbType.Decimal;
                case SQLTypes.sqlNvarchar:
                    return SqlDbType.NVarChar;
                case SQLTypes.sqlReal:
                    return SqlDbType.Real;
                case SQLTypes.sqlSmalldatetime:
                    return SqlDbType.SmallDateTime;
                case SQLTypes.sqlSmallint:
                    return SqlDbType.SmallInt;
                case SQLTypes.sqlSmallmoney:
                    return SqlDbType.SmallMoney;
                // sysname is mapped to NVarChar.
                case SQLTypes.sqlSysname:
                    return SqlDbType.NVarChar;
                case SQLTypes.sqlText:
                    return SqlDbType.Text;
                case SQLTypes.sqlTimestamp:
                    return SqlDbType.Timestamp;
                case SQLTypes.sqlTinyint:
                    return SqlDbType.TinyInt;
                case SQLTypes.sqlUniqueidentifier:
                    return SqlDbType.UniqueIdentifier;
                case SQLTypes.sqlVarbinary:
                    return SqlDbType.VarBinary;
                case SQLTypes.sqlVarchar:
                    return SqlDbType.VarChar;
                // Any type not listed, including values added to SQLTypes later, becomes Variant
                // and does not throw.
                default:
                    return SqlDbType.Variant;
            }
        }

        #endregion //Methoden
    }
    /// <summary>
    /// Schema-Informationsbasisklasse für Informationen über Spalten
    /// </summary>
    [Serializable()]
    public class SQLColumnInfo : SQLDatabaseObject
    {

        #region Member

        /// <summary> Name des Tabellenobjekts </summary>
        private string _tableOwner = String.Empty;

        /// <summary> Name der anzulegenden Tabelle </summary>
        private string _tableName = String.Empty;

        /// <summary> Datentyp der anzulegende Spalte </summary>
        private SQLTypes _columnTyp = SQLTypes.sqlNvarchar;

        /// <summary> Genauigkeit des Datatyps (Ziffernanzahl vor und nach dem. )</summary>
        private int _columnPrecision = 0;

        /// <summary> Laenge der Spalte ( char(1)..char(255) ) </summary>
        private int _columnLaenge = 0;

        /// <summary> Ziffernanzahl nach dem Komma (Gegenstueck zu Columnelength) </summary>
        private int _columnScale = 0;

        /// <summary> Numerische Basis der anzulegenden Spalte</summary>
        private int _columnRadix = 0;

        /// <summary> Defaultwert, falls beim Anlegen kein Wert angegeben ist </summary>
        private string _columnDefaultWert = String.Empty;
        private string _columnDefaultWertConstraintName = String.Empty;

        /// <summary> SQL-Standardisierter Datentyp </summary>
        private int _columnSqlDataType = 0;

        /// <summary> SQL-Datetime-Subtype </summary>
        private int _columnSqlDateTime = 0;

        /// <summary> Numerischer SQL-Typ </summary>
        private int _columnMaxLaenge = 0;

        /// <summary> Nullwerte in dieser Spalte sind zugelaessig </summary>
        private SQLColumnNullable _columnIsnullable = SQLColumnNullable.NotNullable;

        /// <summary> Beschreibung der Tabelle </summary>
        private string _description = String.Empty;

        /// <summary> DataType des Columns (SQL-Server) </summary>
        private int _ssDataType = 0;

        private Hashtable _htExtendedProperties = new Hashtable();

        /// <summary>
        /// Kennzeichen, ob die Spalte eine Identity-Spalte ist
        /// </summary>
        private bool _identity = false;

        private object _defaultConstraintTag = null;

        #endregion // Member
        #region Konstruktor

        /// <summary>
        /// Standard-Konstuktor
        /// </summary>
        /// <param name="yDBInfo">Datenbank-Info in der die Information liegt und majorisiert wird.</param>
        public SQLColumnInfo(SQLDatabaseInfo yDBInfo)
            : base(yDBInfo)
        {
        }

        /// <summary>
        /// Standard-Konstuktor
        /// </summary>
        /// <param name="yDBInfo">Datenbank-Info in der die Information liegt und majorisiert wird.</param>
        public SQLColumnInfo(string yColumnName, SQLTypes yType, int yPrecision, int yScale, SQLColumnNullable yNullAble, SQLDatabaseInfo yDBInfo)
            : base(yDBInfo)
        {
            this.Name = yColumnName;
            this._columnTyp = yType;
            // Zero counts as "not given" for precision and scale, so 0 leaves the field default,
            // which is also 0.
            if (yPrecision != 0)
            {
                this._columnPrecision = yPrecision;
            }
            if (yScale != 0)
            {
                this._columnScale = yScale;
            }
            // NotNullable is already the default, so only a different value needs to be set.
            if (yNullAble != SQLColumnNullable.NotNullable)
            {
                this._columnIsnullable = yNullAble;
            }
        }

        #endregion //Konstruktor
        #region Properties


        /// <summary>
        /// Liefert oder setzt den Namen des Tabellenobjekts
        /// </summary>
        public string TableOwner
        {
            get { return _tableOwner; }
            set { this._tableOwner = value; }
        }


        /// <summary>
        /// Liefert oder setzt den Namen der Tabelle
        /// </summary>
        public string ColTableName
        {
            get { return _tableName; }
            set { this._tableName = value; }
        }


        /// <summary>
        /// Liefert oder setzt den Namen der Spalte
        /// </summary>
        public string ColumnName
        {
            get { return this.Name; }
            set { this.Name = value;}
        }

        /// <summary>
        /// Liefert oder setzt den Datentyp der Spalte
        /// </summary>
        public SQLTypes ColumnTyp
        {
            get { return _columnTyp; }
            set { this._columnTyp = value; }
        }


        /// <summary>
        /// Liefert oder setzt die Genauigkeit des Datatyps 
        /// (Ziffernanzahl vor und nach dem  Komma).
        /// </summary>
        public int ColumnPrecision
        {
            get { return _columnPrecision; }
            set { this._columnPrecision = value; }
        }


        /// <summary>
        /// Liefert oder setzt die Laenge der Spalte ( char(1)..char(255) )
        /// </summary>
        public int ColumnLaenge
        {
            get
            {
                return _columnLaenge;
            }
            set { this._columnLaenge = value; }
        }


        /// <summary>
        /// Liefert oder setzt die Ziffernanzahl nach dem Komma (Gegenstueck zu Columnelength)
        /// </summary>
        public int ColumnScale
        {
            get { return _columnScale; }
            set { this._columnScale = value; }
        }


        /// <summary>
        /// Liefert oder setzt die Numerische Basis der anzulegenden Spalte.
        /// </summary>
        public int ColumnRadix
        {
            get { return _columnRadix; }
            set { this._columnRadix = value; }
        }


        /// <summary>
        /// Liefert oder setzt den Defaultwert, falls beim Anlegen kein Wert angegeben ist
        /// </summary>
        public string ColumnDefaultWert
        {
            get { return _columnDefaultWert; }
            set { this._columnDefaultWert = value; }
        }

        /// <summary>
        /// Liefert oder setzt den Namen des DefaultConstraint, falls eines vorhanden ist.
        /// </summary>
        public string ColumnDefaultWertConstraintName
        {
            get { return this._columnDefaultWertConstraintName; }
            set { this._columnDefaultWertConstraintName = value; }
        }
        
        
        /// <summary>
        /// Liefert oder setzt den SQL-Standardisierten Datentyp.
        /// </summary>
        public int ColumnSqlDataType
        {
            get { return _columnSqlDataType; }
            set { this._columnSqlDataType = value; }
        }


        /// <summary>
        /// Liefert oder setzt den SQL-Datetime-Subtype .
        /// </summary>
        public int ColumnSqlDateTime
        {
            get { return _columnSqlDateTime; }
            set { this._columnSqlDateTime = value; }
        }


        /// <summary>
        /// Liefert oder setzt den Numerischen SQL-Typ
        /// </summary>
        public int ColumnMaxLaenge
        {
            get { return _columnMaxLaenge; }
            set { this._columnMaxLaenge = value; }
        }


        /// <summary>
        /// Liefert oder setzt, ob die Spalte auch NULL-Werte annehmen kann.
        /// </summary>
        public SQLColumnNullable ColumnIsNullAble
        {
            get { return _columnIsnullable; }
            set { this._columnIsnullable = value; }
        }


        /// <summary>
        /// Liefert oder setzt die Beschreibung der Spalte.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { this._description = value; }
        }

        /// <summary>
        /// Liefert oder setzt den DataType des Columns (SQL-Server). Kommt von der SYSCOLUMNS.xtyp.
        /// </summary>
        public int SSDataType
        {
            get { return _ssDataType; }
            set { _ssDataType = value; }
        }
        public object DefaultConstraintTag
        {
            get
            {
                return this._defaultConstraintTag;
            }
            set
            {
                this._defaultConstraintTag = value;
            }
        }

        /// <summary>
        /// Keys are stored in upper case, so the lookup ignores case. A stored null gives yDefault,
        /// the same as a missing key.
        /// </summary>
        public object GetPropertyValue(string yPropertyName, object yDefault)
        {
            object oRetVal = yDefault;
            if (this._htExtendedProperties.ContainsKey(yPropertyName.ToUpper()))
            {
                object oValue = this._htExtendedProperties[yPropertyName.ToUpper()];
                if (oValue != null)
                {
                    oRetVal = oValue;
                }
            }
            return oRetVal;
        }

        /// <summary>
        /// Liefert oder setzt, ob die Spalte eine Identity-Spalte ist.
        /// </summary>
        public bool IsIdentityColumn
        {
            get
            {
                return _identity;
            }
            set
            {
                _identity = value;
            }
        }
        #endregion //Properties

        #region Methoden
        /// <summary>
        /// Erstellt eine Kopie des Objektes
        /// </summary>
        /// <returns>Kopie</returns>
        public override SQLDatabaseObject Clone(SQLDatabaseInfo yNewDatabaseInfo)
        {
            SQLColumnInfo cloneObj = new SQLColumnInfo(yNewDatabaseInfo);
            this.CloneIntern(cloneObj);
            return (cloneObj);
        }


        /// <summary>
        /// Erstellt eine Kopie der SQLColumnInfo
        /// </summary>
        /// <param name="yNewObject">Ziel-Objekt das gefuellt wird</param>
        protected override void CloneIntern(SQLDatabaseObject yNewObject)
        {
            base.CloneIntern(yNewObject);

            SQLColumnInfo cloneObj = (SQLColumnInfo)yNewObject;

            cloneObj._columnDefaultWert = String.Copy(this._columnDefaultWert);
            cloneObj._columnDefaultWertConstraintName = String.Copy(this._columnDefaultWertConstraintName);
            cloneObj._columnIsnullable = this._columnIsnullable;
            cloneObj._columnLaenge = this._columnLaenge;
            cloneObj._columnMaxLaenge = this._columnMaxLaenge;
            cloneObj._columnPrecision = this._columnPrecision;
            cloneObj._columnRadix = this._columnRadix;
            cloneObj._columnScale = this._columnScale;

            cloneObj._columnSqlDataType = this._columnSqlDataType;
            cloneObj._columnSqlDateTime = this._columnSqlDateTime;
            cloneObj._columnTyp = this._columnTyp;

            cloneObj._description = String.Copy(this._description);

            cloneObj._ssDataType = this._ssDataType;

            cloneObj._tableName = String.Copy(this._tableName);
            cloneObj._tableOwner = String.Copy(this._tableOwner);

            // The tag object is shared by reference, not copied.
            cloneObj._defaultConstraintTag = this._defaultConstraintTag;
            
            cloneObj._identity = this._identity;

            // Extended properties are copied entry by entry; the value objects stay shared by
            // reference. Entries already in the target are overwritten, not removed.
            foreach (DictionaryEntry de in this._htExtendedProperties)
            {
                cloneObj._htExtendedProperties[de.Key] = de.Value;
            }
        }

        #endregion //Methoden
    }
}
