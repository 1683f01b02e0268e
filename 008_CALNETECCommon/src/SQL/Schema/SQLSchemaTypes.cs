//-------------------------------------------------------------
using System;
//-------------------------------------------------------------
//------- ACHTUNG: wg. DBCodegen Leerzeichen in Gruppen zu 4 ---
//-------------------------------------------------------------
//-------------------------------------------------------------

namespace CALNETEC.Common.SQL.Schema
{
    #region enum
    /// <summary>
    /// Eigenschaften eines Index
    /// </summary>
    [Flags()]
    public enum IndexAttributes
    {
        /// <summary>
        /// These are single bits. For example, Clustered | Unique | PrimaryKey = 21.
        /// </summary>
        Clustered       = 1,
        Nonclustered    = 2,
        Unique          = 4,
        /// <summary>
        /// Ein XML-Index
        /// </summary>
        Xml             = 8,
        PrimaryKey      = 16
    }
    //---------------------------------------------------------
    /// <summary>
    /// Art eines Datenbankobjekts mit Zeilenmenge
    /// </summary>
    public enum SQLRowSetInfoType
    {
        /// <summary>
        /// Members are numbered implicitly from 0. NotYetSet is last, so a default
        /// SQLRowSetInfoType is SQLTableInfo, not NotYetSet.
        /// </summary>
        SQLTableInfo,
        SQLViewInfo,
        SQLSPInfo,
        SQLTriggerInfo,
        SQLUserDefinedFunction,
        NotYetSet
    }
    //---------------------------------------------------------
    /// <summary>
    /// Datentypen des SQL-Servers
    /// </summary>
    [Serializable()]
    public enum SQLTypes
    {
        /// <summary>
        /// The values are implicit 0 to 25 in alphabetical order. sqlBigint is the default, and
        /// inserting a type renumbers every type after it.
        /// </summary>
        sqlBigint,
        sqlBinary,
        sqlBit,
        sqlChar,
        sqlDatetime,
        sqlDecimal,
        sqlFloat,
        sqlImage,
        sqlInt,
        sqlMoney,
        sqlNchar,
        sqlNtext,
        sqlNumeric,
        sqlNvarchar,
        sqlReal,
        sqlSmalldatetime,
        sqlSmallint,
        sqlSmallmoney,
        sqlSql_variant,
        sqlSysname,
        sqlText,
        sqlTimestamp,
        sqlTinyint,
        sqlUniqueidentifier,
        sqlVarbinary,
        sqlVarchar
    }
    //---------------------------------------------------------
    #endregion
}
