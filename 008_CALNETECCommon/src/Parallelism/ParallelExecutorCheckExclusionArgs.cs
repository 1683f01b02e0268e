//--------------------------------------------------------
using CALNETEC.Common.Exceptions;
#pragma warning disable 1591
//--------------------------------------------------------
//--------------------------------------------------------
//--------------------------------------------------------
//--------------------------------------------------------
//--------------------------------------------------------
namespace CALNETEC.Common.Parallelism
{
    //----------------------------------------------------------
    // Delegat geht in bewährte einschichtige Delegaten-Arg-Hierarchie
    /// <summary>
    /// Delegat muss von Anwendung implmentiert werden, um Exclusion zu bestimmen
    /// für einen Ausführungsthread (Nach Start)
    /// </summary>
    public delegate void ParallelExecutorCheckExclusionDelegate<T>
    (
     ParallelExecutorCheckExclusionArgs<T> yArgs
    )
        where T : class;
    //----------------------------------------------------------
    /// <summary>
    /// Delegat zur Ausführung eines Elements mit Argumentobjekt
    /// </summary>
    public delegate void ParallelExecutorDelegate<T>
    (
     ParallelExecutorArgs<T> yArgs
    )
        where T : class;
    //----------------------------------------------------------
    /// <summary>
    /// Delegat zur Ausführung eines einzelnen Elements
    /// </summary>
    public delegate void ParallelExecutorSimpleDelegate<T>
    (
     T yItem
    )
        where T : class;
    //----------------------------------------------------------
}
#pragma warning restore 1591
