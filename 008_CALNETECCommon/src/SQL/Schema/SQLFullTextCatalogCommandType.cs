//-------------------------------------------------------------
using System;
using System.Data.SqlClient;

using CALNETEC.Common.Exceptions;
//-------------------------------------------------------------
//-------------------------------------------------------------
//-------------------------------------------------------------
//--- ACHTUNG: Leerzeichen; immer Vierergruppen ---
//-------------------------------------------------------------
//-------------------------------------------------------------
//-------------------------------------------------------------
//-------------------------------------------------------------
namespace CALNETEC.Common.SQL.Schema
{
    //---------------------------------------------------------
    /// <summary>
    /// Unterscheidet die Art der Kataloge im System
    /// Achtung: Die Zahlenreihenfolge nicht ohne SqlServer-Doku ändern
    /// </summary>
    [Serializable()]
    public enum SQLFullTextCatalogStatus
    {
        /// <summary>
        /// Leerlauf through BefehlAuffuellenAnhalten take the implicit values 0 to 10 in the order
        /// they are declared. Inserting or reordering a member shifts every number that follows it.
        /// </summary>
        Leerlauf,
        VollstaendigesAuffuellenWirdAusgefuehrt,
        Angehalten,
        Gedrosselt,
        WirdWiederhergestellt,
        Herunterfahren,
        InkrementellesAuffuellenWirdAusgefuehrt,
        DerIndexWirdErstellt,
        DatentraegerIstVollAngehalten,
        Aenderungsprotokollierung,
        BefehlAuffuellenAnhalten,
        /// <summary>
        /// StatusNULL (97), GibtsNicht (98) and Error (99) are set apart from the 0 to 10 range.
        /// Adding one more implicit member after BefehlAuffuellenAnhalten would give 11, which does
        /// not collide with them.
        /// </summary>
        StatusNULL = 97,
        GibtsNicht = 98,
        Error = 99
    }
    //---------------------------------------------------------
    [Serializable()]
    public enum SQLFullTextCatalogCommandType
    {
        /// <summary>
        /// The command values are implicit, from 0 for Create to 8 for StopFilling. Create is the
        /// default, and StartFullFilling, for example, is 4.
        /// </summary>
        Create,
        CreateDefault,
        Rebuild,
        DeleteIfExists,
        StartFullFilling,
        StartIncrementalFilling,
        StartChangeTrackingAndUpdatingIndex,
        StopChangeTrackingAndUpdatingIndex,
        /// <summary>
        /// Appending a command after StopFilling gives 9 and keeps all existing numbers unchanged.
        /// </summary>
        StopFilling
    }
    //---------------------------------------------------------
}
