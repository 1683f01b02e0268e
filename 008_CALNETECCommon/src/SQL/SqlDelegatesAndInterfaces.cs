//-------------------------------------------------------------
using System;
using System.Data;
using System.Data.SqlClient;
using CALNETEC.Common.Exceptions;

#pragma warning disable 1591
//-------------------------------------------------------------
//------- ACHTUNG: Leerzeichen in Gruppen von jeweils 4 !!! --
//-------------------------------------------------------------
namespace CALNETEC.Common.SQL
{
    #region Delegates
    //---------------------------------------------------------
    /// <summary>
    /// Callback zur Behandlung eines Eintrags aus einem SqlDataReader
    /// </summary>
    public delegate Boolean HandleSqlDataReaderEntryCallback(SqlDataReader yReader, Object[] yStates);
    //---------------------------------------------------------
    /// <summary>
    /// Event zum Laden der Datenbanknamen
    /// </summary>
    public delegate void LoadDataBaseNamesEventHandler(Object ySender, LoadDataBaseNamesEventArgs yArgs);
    //---------------------------------------------------------
    /// <summary>
    /// Verfeinert Verbindungsdaten für einen TransactionProvider
    /// </summary>
    public delegate SqlServerConnectionData RefineConnectionDataForTransactionProviderDelegate(SqlServerConnectionData yConnectionData);
    //---------------------------------------------------------
    /// <summary>
    /// Ermittelt Verbindungsdaten zu einem Alias
    /// </summary>
    public delegate SqlServerConnectionData ResolveConnectionData(String yAlias);
    //---------------------------------------------------------
    /// <summary>
    /// Zeigt Änderung der Verbindungsdaten an
    /// </summary>
    public delegate void SqlServerConnectionDataChangedDelegate(Object sender, EventArgs e);
    //---------------------------------------------------------
    /// <summary>
    /// Prüft Verbindungsdaten
    /// </summary>
    public delegate CheckConnectionResult SqlServerConnectionDataCheckDelegate(SqlServerConnectionData yConnectionData, ExceptionListener yListener);
    //---------------------------------------------------------
    #endregion
    //---------------------------------------------------------
    #region Schnittstellen
    //---------------------------------------------------------
    /// <summary>
    /// Liefert den IsolationLevel
    /// </summary>
    public interface IIsolationLevelTainted
    {
        /// <summary>
        /// This property is get-only, so the isolation level cannot be changed through this
        /// interface.
        /// </summary>
        IsolationLevel IsolationLevel
        {
            get;
        }
    }
    //---------------------------------------------------------
    /// <summary>
    /// Liefert den TransactionManager
    /// </summary>
    public interface ITransactionManagerProvider
    {
        /// <summary>
        /// This property is get-only, so callers read the TransactionManager but cannot replace it
        /// through this interface.
        /// </summary>
        TransactionManager TransactionManager
        {
            get;
        }
    }
    //---------------------------------------------------------
    /// <summary>
    /// Wird über Commit und Rollback einer Transaktion informiert
    /// </summary>
    public interface ITransactionStateHandler
    {
        /// <summary>
        /// This property is read-only through the interface. Only the implementer sets the
        /// committed state.
        /// </summary>
        Boolean IsCommitted
        {
            get;
        }
        /// <summary>
        /// Only this callback receives the TransactionProvider, so work that must still run on that
        /// provider belongs here. HandleCommitted and HandleRollback get no provider to run on.
        /// </summary>
        void HandleCommitting(TransactionProvider yTProvider);
        void HandleCommitted();
        void HandleRollback();
    }
    //---------------------------------------------------------
    #endregion
}
#pragma warning restore 1591
