/*
 * Combines many query, save, update and delete handlers into one handler by forwarding each
 * callback to every entry in list order. A process-wide static collection is created on first
 * access, and every other collection holds it as its first entry, so static handlers run before
 * instance handlers. Each method passes its arguments unchanged; an exception from one handler
 * propagates and skips the handlers after it.
 */
using System.Collections;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.Universal.QueryDef;

namespace CALNETEC.Common.SQL.Universal;

/// <summary>
/// Entries are themselves handlers, so a collection can also be added to another collection.
/// </summary>
public class UniversalDataholderManipulationHandlerCollection : CollectionBase, IUniversalDataholderManipulationHandler
{
    /// <summary>
    /// Created the first time StaticHandlers is read.
    /// </summary>
    private static UniversalDataholderManipulationHandlerCollection _staticHandlers;

    public static UniversalDataholderManipulationHandlerCollection StaticHandlers
    {
        get
        {
            if (_staticHandlers == null)
            {
                // Built with yStatic set so that it does not add itself as its own entry.
                _staticHandlers = new UniversalDataholderManipulationHandlerCollection(true);
            }

            return _staticHandlers;
        }
    }

    internal UniversalDataholderManipulationHandlerCollection(bool yStatic)
    {
        // Non-static collections start with the static collection as entry 0, which is why static
        // handlers run first.
        if (!yStatic)
        {
            List.Add(StaticHandlers);
        }
    }

    public UniversalDataholderManipulationHandlerCollection() : this(false)
    {
    }

    /// <summary>
    /// Handlers run in the order they were added, after the static entry.
    /// </summary>
    public void Add(IUniversalDataholderManipulationHandler yHandler)
    {
        List.Add(yHandler);
    }

    /// <summary>
    /// Removes the first entry equal to the handler, if any.
    /// </summary>
    public void Remove(IUniversalDataholderManipulationHandler yHandler)
    {
        List.Remove(yHandler);
    }

    /// <summary>
    /// Forwards the callback, its state and the shared handler-state dictionary to each handler in
    /// turn.
    /// </summary>
    public void BeforeQueryRecordsWithCallback(UniversalDataHolderBase yCloneTemplate,
        UniversalManagerQueryDef yQueryDef, UniversalManagerSql.HandleDataHolderAtQueryDelegate yCallback, object yState,
        IDictionary yHandlerState, TransactionProvider yTProvider, ExceptionListener yListener)
    {
        foreach (object item in List)
        {
            ((IUniversalDataholderManipulationHandler)item).BeforeQueryRecordsWithCallback(yCloneTemplate, yQueryDef,
                yCallback, yState, yHandlerState, yTProvider, yListener);
        }
    }

    /// <summary>
    /// Same forwarding for the callback variant, after the query.
    /// </summary>
    public void AfterQueryRecordsWithCallback(UniversalDataHolderBase yCloneTemplate,
        UniversalManagerQueryDef yQueryDef, UniversalManagerSql.HandleDataHolderAtQueryDelegate yCallback, object yState,
        IDictionary yHandlerState, TransactionProvider yTProvider, ExceptionListener yListener)
    {
        foreach (object item in List)
        {
            ((IUniversalDataholderManipulationHandler)item).AfterQueryRecordsWithCallback(yCloneTemplate, yQueryDef,
                yCallback, yState, yHandlerState, yTProvider, yListener);
        }
    }

    /// <summary>
    /// Sink variant; every handler receives the same sink and handler-state dictionary.
    /// </summary>
    public void BeforeQueryRecordsWithSink(UniversalDataHolderBase yCloneTemplate,
        UniversalManagerQueryDef yQueryDef, IUniversalDataHolderSink ySink, IDictionary yHandlerState,
        TransactionProvider yTProvider, ExceptionListener yListener)
    {
        foreach (object item in List)
        {
            ((IUniversalDataholderManipulationHandler)item).BeforeQueryRecordsWithSink(yCloneTemplate, yQueryDef, ySink,
                yHandlerState, yTProvider, yListener);
        }
    }

    /// <summary>
    /// Sink variant after the query.
    /// </summary>
    public void AfterQueryRecordsWithSink(UniversalDataHolderBase yCloneTemplate,
        UniversalManagerQueryDef yQueryDef, IUniversalDataHolderSink ySink, IDictionary yHandlerState,
        TransactionProvider yTProvider, ExceptionListener yListener)
    {
        foreach (object item in List)
        {
            ((IUniversalDataholderManipulationHandler)item).AfterQueryRecordsWithSink(yCloneTemplate, yQueryDef, ySink,
                yHandlerState, yTProvider, yListener);
        }
    }

    /// <summary>
    /// Each handler receives the clone template and query definition before the query runs.
    /// </summary>
    public void BeforeQueryRecords(UniversalDataHolderBase yCloneTemplate, UniversalManagerQueryDef yQueryDef,
        TransactionProvider yTProvider, ExceptionListener yListener)
    {
        foreach (object item in List)
        {
            ((IUniversalDataholderManipulationHandler)item).BeforeQueryRecords(yCloneTemplate, yQueryDef, yTProvider,
                yListener);
        }
    }

    /// <summary>
    /// Passes the queried holders array to each handler; later handlers see any changes earlier
    /// ones made to it.
    /// </summary>
    public void AfterQueryRecords(UniversalDataHolderBase yCloneTemplate, UniversalDataHolderBase[] yQueriedDataholders,
        UniversalManagerQueryDef yQueryDef, TransactionProvider yTProvider, ExceptionListener yListener)
    {
        foreach (object item in List)
        {
            ((IUniversalDataholderManipulationHandler)item).AfterQueryRecords(yCloneTemplate, yQueriedDataholders,
                yQueryDef, yTProvider, yListener);
        }
    }

    /// <summary>
    /// Forwards the holders about to be written to each handler.
    /// </summary>
    public void BeforeSetRecords(UniversalDataHolderBase[] yDataHolders, TransactionProvider yTProvider,
        ExceptionListener yListener)
    {
        foreach (object item in List)
        {
            ((IUniversalDataholderManipulationHandler)item).BeforeSetRecords(yDataHolders, yTProvider, yListener);
        }
    }

    public void AfterSetRecords(UniversalDataHolderBase[] yDataHolders, TransactionProvider yTProvider,
        ExceptionListener yListener)
    {
        foreach (object item in List)
        {
            ((IUniversalDataholderManipulationHandler)item).AfterSetRecords(yDataHolders, yTProvider, yListener);
        }
    }

    /// <summary>
    /// Forwards the search template and the single-record flag to each handler.
    /// </summary>
    public void BeforeGetRecords(UniversalDataHolderBase ySuchTemplate, bool yOnlyOneRecord,
        TransactionProvider yTProvider, ExceptionListener yListener)
    {
        foreach (object item in List)
        {
            ((IUniversalDataholderManipulationHandler)item).BeforeGetRecords(ySuchTemplate, yOnlyOneRecord, yTProvider,
                yListener);
        }
    }

    public void AfterGetRecords(UniversalDataHolderBase ySuchTemplate, UniversalDataHolderBase[] yFoundDataHolders,
        TransactionProvider yTProvider, ExceptionListener yListener)
    {
        foreach (object item in List)
        {
            ((IUniversalDataholderManipulationHandler)item).AfterGetRecords(ySuchTemplate, yFoundDataHolders, yTProvider,
                yListener);
        }
    }

    /// <summary>
    /// Forwards the sink and handler-state dictionary before the sink-based fetch.
    /// </summary>
    public void BeforeGetRecordsWithSink(UniversalDataHolderBase ySuchTemplate, IUniversalDataHolderSink ySink,
        IDictionary yHandlerState, TransactionProvider yTProvider, ExceptionListener yListener)
    {
        foreach (object item in List)
        {
            ((IUniversalDataholderManipulationHandler)item).BeforeGetRecordsWithSink(ySuchTemplate, ySink,
                yHandlerState, yTProvider, yListener);
        }
    }

    public void AfterGetRecordsWithSink(UniversalDataHolderBase ySuchTemplate, IUniversalDataHolderSink ySink,
        IDictionary yHandlerState, TransactionProvider yTProvider, ExceptionListener yListener)
    {
        foreach (object item in List)
        {
            ((IUniversalDataholderManipulationHandler)item).AfterGetRecordsWithSink(ySuchTemplate, ySink, yHandlerState,
                yTProvider, yListener);
        }
    }

    /// <summary>
    /// Forwards the update templates to each handler before the partial update.
    /// </summary>
    public void BeforePartialUpdateRecords(UniversalDataHolderBase[] yUpdateTemplates, TransactionProvider yTProvider,
        ExceptionListener yListener)
    {
        foreach (object item in List)
        {
            ((IUniversalDataholderManipulationHandler)item).BeforePartialUpdateRecords(yUpdateTemplates, yTProvider,
                yListener);
        }
    }

    public void AfterPartialUpdateRecords(UniversalDataHolderBase[] yUpdateTemplates, TransactionProvider yTProvider,
        ExceptionListener yListener)
    {
        foreach (object item in List)
        {
            ((IUniversalDataholderManipulationHandler)item).AfterPartialUpdateRecords(yUpdateTemplates, yTProvider,
                yListener);
        }
    }

    /// <summary>
    /// yPrefetch passes by reference through the chain, so each handler sees the value left by the
    /// one before, and the caller gets the last value.
    /// </summary>
    public void BeforePreDeleteRecords(UniversalDataHolderBase yDeleteTemplate, ref bool yPrefetch,
        TransactionProvider yTProvider, ExceptionListener yListener)
    {
        foreach (object item in List)
        {
            ((IUniversalDataholderManipulationHandler)item).BeforePreDeleteRecords(yDeleteTemplate, ref yPrefetch,
                yTProvider, yListener);
        }
    }

    /// <summary>
    /// Forwards the holders selected for deletion to each handler before they are deleted.
    /// </summary>
    public void BeforeDeleteRecords(UniversalDataHolderBase yDeleteTemplate,
        UniversalDataHolderBase[] yDataHoldersToDelete, TransactionProvider yTProvider, ExceptionListener yListener)
    {
        foreach (object item in List)
        {
            ((IUniversalDataholderManipulationHandler)item).BeforeDeleteRecords(yDeleteTemplate, yDataHoldersToDelete,
                yTProvider, yListener);
        }
    }

    /// <summary>
    /// Forwards the same template and holders after the deletion.
    /// </summary>
    public void AfterDeleteRecords(UniversalDataHolderBase yDeleteTemplate,
        UniversalDataHolderBase[] yDataHoldersToDelete, TransactionProvider yTProvider, ExceptionListener yListener)
    {
        foreach (object item in List)
        {
            ((IUniversalDataholderManipulationHandler)item).AfterDeleteRecords(yDeleteTemplate, yDataHoldersToDelete,
                yTProvider, yListener);
        }
    }
}
