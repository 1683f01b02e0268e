//--------------------------------------------------------
#pragma warning disable 1591
//--------------------------------------------------------
namespace CALNETEC.Common.Parallelism
{
    //----------------------------------------------------------
    /// <summary>
    /// Argumentobjekt zur Ausführung eines Elements
    /// </summary>
    public class ParallelExecutorArgs<T>
        where T : class
    {
        private T _item;

        public ParallelExecutorArgs(T yItem)
        {
            _item = yItem;
        }

        /// <summary>
        /// Das auszuführende Element
        /// </summary>
        public T Item
        {
            get { return _item; }
        }
    }
    //----------------------------------------------------------
    /// <summary>
    /// Argumentobjekt zur Bestimmung der Exclusion eines Elements; die Anwendung setzt Excluded.
    /// </summary>
    public class ParallelExecutorCheckExclusionArgs<T> : ParallelExecutorArgs<T>
        where T : class
    {
        private bool _excluded = false;

        public ParallelExecutorCheckExclusionArgs(T yItem)
            : base(yItem)
        {
        }

        /// <summary>
        /// true: das Element wird nicht ausgeführt
        /// </summary>
        public bool Excluded
        {
            get { return _excluded; }
            set { _excluded = value; }
        }
    }
    //----------------------------------------------------------
}
#pragma warning restore 1591
