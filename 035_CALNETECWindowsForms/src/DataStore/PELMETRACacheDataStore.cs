/*
 * A process-wide string-keyed object store that raises one static change event whenever entries
 * are added, removed or cleared. AddObject does nothing while Active is false, but RemoveObject
 * and ClearAllObjects act whether or not the store is active. Each event carries an event type and
 * a name. An added value is passed either as the object itself with its full type name, or, when
 * the value is a Func<object>, as a getter the subscriber can call later. Readers fetch entries
 * untyped, as their runtime Type, or cast to T with a default when the key is missing or the type
 * does not match.
 */
namespace CALNETEC.Windows.Forms.DataStore
{
	using CALNETEC.Common;
	using System;

	/// <summary>
	/// Every raise in this store passes null as the sender, so handlers must rely on the event args
	/// alone.
	/// </summary>
	public delegate void PELMETRACacheDataStoreEventHandler(object yObject, PELMETRACacheDataStoreEventArgs ye);

	public static class PELMETRACacheDataStore
	{
		public static event PELMETRACacheDataStoreEventHandler PELMETRACacheDataStoreObjectChanged;

		static HashtableEx<string, object> _HTObjects = new HashtableEx<string, object>();
		/// <summary>
		/// Starts false, so AddObject is ignored until Active is set to true.
		/// </summary>
		private static bool _active = false;
		public static bool Active
		{
			get { return _active; }
            set { _active = value; }
        }

        /// <summary>
        /// Assigning through the indexer replaces an existing entry under the same name, and a New
        /// event is still raised. A Func&lt;object&gt; value reaches subscribers through
        /// GetObjectOnDemand rather than Object.
        /// </summary>
        public static void AddObject(string yName, object yObject)
        {
            if (!_active) { return; }

            _HTObjects[yName] = yObject;

            // The null check is needed because the event field is null while nobody is subscribed.
            if (PELMETRACacheDataStoreObjectChanged != null)
            {
                PELMETRACacheDataStoreObjectChanged(null, new PELMETRACacheDataStoreEventArgs(PELMETRACacheDataStoreEventType.New, yName, yObject));
            }

        }

        /// <summary>
        /// Not gated by Active. The Removed event is raised without checking whether the name was
        /// present.
        /// </summary>
        public static void RemoveObject(string yName)
        {
            _HTObjects.Remove(yName);

            if (PELMETRACacheDataStoreObjectChanged != null)
            {
                PELMETRACacheDataStoreObjectChanged(null, new PELMETRACacheDataStoreEventArgs(PELMETRACacheDataStoreEventType.Removed, yName));
            }
        }

        public static void ClearAllObjects()
        {
            _HTObjects.Clear();

            if (PELMETRACacheDataStoreObjectChanged != null)
            {
                // ClearAll is reported with an empty name and no object.
                PELMETRACacheDataStoreObjectChanged(null, new PELMETRACacheDataStoreEventArgs(PELMETRACacheDataStoreEventType.ClearAll, ""));
            }
        }

        public static object GetObject(string yName)
        {
            return _HTObjects[yName, null];
        }

        public static Type GetTypeOfObject(string yName)
        {
            if (_HTObjects.ContainsKey(yName))
                return (_HTObjects[yName]).GetType();
            else
                return null;
        }

		/// <summary>
		/// Returns default(T) when the name is missing or the stored value is not a T. `is T` is
		/// false for a stored null. It is also false for a boxed int requested as long, so that
		/// case returns 0.
		/// </summary>
		public static T GetObjectAs<T>(string yName)
		{
			T xResult = default(T);
			if (_HTObjects.ContainsKey(yName) && _HTObjects[yName] is T)
			{
				xResult = ((T)_HTObjects[yName]);
			}
			return xResult;
		}

		/// <summary>
		/// Same lookup as above, but yDefault replaces default(T) as the fallback.
		/// </summary>
		public static T GetObjectAs<T>(string yName, T yDefault)
		{
			T xResult = yDefault;
			if (_HTObjects.ContainsKey(yName) && _HTObjects[yName] is T)
			{
				xResult = ((T)_HTObjects[yName]);
			}
			return xResult;
		}
    }

    public class PELMETRACacheDataStoreEventArgs : EventArgs
    {
        PELMETRACacheDataStoreEventType _eventType;
        object _object;
        Func<object> _getObjectOnDemand;
        string _name = "";
        string _typeName = "";

        /// <summary>
        /// A Func&lt;object&gt; is kept only as the on-demand getter, leaving Object null and
        /// TypeName empty. Any other non-null value fills Object and TypeName. A null value leaves
        /// all three empty.
        /// </summary>
        public PELMETRACacheDataStoreEventArgs(PELMETRACacheDataStoreEventType yEventType, string yName, object yObject = null)
        {
            _eventType = yEventType;
            _name = yName;
            if (yObject != null)
            {
                Func<object> xFunc = yObject as Func<object>;
                if (xFunc != null)
                {
                    _getObjectOnDemand = xFunc;
                }
                else
                {
                    _object = yObject;
                    _typeName = _object.GetType().FullName;
                }
            }
        }

        public PELMETRACacheDataStoreEventType EventType
        {
            get
            {
                return _eventType;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }
        public string TypeName
        {
            get
            {
                return _typeName;
            }
        }

        public object Object
        {
            get { return _object; }
        }
        public Func<object> GetObjectOnDemand
        {
            get { return _getObjectOnDemand; }
        }
    }
}
