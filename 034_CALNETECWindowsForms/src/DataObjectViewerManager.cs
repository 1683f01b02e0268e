/*
 * Keeps a set of data object viewers and finds the viewer responsible for a given item ID.
 * Registering and unregistering both run under the collection's SyncRoot lock. Each first changes
 * the set, then raises its event through an EventHandlerList, then calls back every viewer still
 * in the set. Lookup returns the first viewer whose IsResponsible accepts the ID. The activate
 * helper either activates that viewer or drops it when its form is gone and no thread is running
 * for it. Dispose releases only the event list.
 */
using System;
using System.Runtime.Remoting;
using System.ComponentModel;
using System.Collections;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// DataObjectViewerManager verwaltet die registrierten Viewer für Datenobjekte und
	/// ermittelt den Viewer, der für ein bestimmtes Objekt zuständig ist.
	/// </summary>
	public class DataObjectViewerManager : MarshalByRefObject, IDisposable
	{
		public delegate void DataObjectViewerEventHandler(object sender, DataObjectViewerEventArgs e);

		/// <summary>
		/// Each event gets its own key object so both events can share a single EventHandlerList.
		/// </summary>
		private object _eventKeyViewerUnregistered = new object();
		private object _eventKeyViewerRegistered = new object();

		private DataObjectViewerCollection _viewers = new DataObjectViewerCollection();

		private EventHandlerList _events = new EventHandlerList();

		public DataObjectViewerManager()
		{
		}

		protected EventHandlerList Events
		{
			get
			{
				return _events;
			}
		}

		public int Count
		{
			get
			{
				lock (_viewers.SyncRoot)
				{
					return _viewers.Count;
				}
			}
		}

		/// <summary>
		/// Registers the given viewer
		/// </summary>
		public bool RegisterViewer<T>(T yViewer) where T : FormBase, IDataObjectViewer
		{
			// Event handlers and viewer callbacks run while the lock is held, so they can re-enter
			// the manager on the same thread but will block other threads that need the set.
			lock (_viewers.SyncRoot)
			{
				// The set is keyed by viewer, so registering the same viewer twice leaves Count
				// unchanged, although the event and callbacks fire again.
				_viewers.Add(yViewer);

				RaiseViewerRegistered(
					this,
					new DataObjectViewerEventArgs(yViewer));

				// The new viewer is already in the set, so it receives its own ViewerRegistered
				// callback as well.
				foreach (IDataObjectViewer viewer in _viewers)
				{
					viewer.ViewerRegistered(yViewer);
				}

				// True is the only return value; an exception from a handler or callback
				// propagates instead.
				return true;
			}
		}

		public IDataObjectViewer GetResponsibleViewer(Guid yItemID)
		{
			IDataObjectViewer result = null;

			lock (_viewers.SyncRoot)
			{
				// Hashtable order is unspecified, so when several viewers accept the same ID,
				// which one is returned is not defined; the result is null if none accept it.
				foreach (IDataObjectViewer viewer in _viewers)
				{
					if (viewer.IsResponsible(yItemID))
					{
						result = viewer;
						break;
					}
				}
			}

			return result;
		}

		public bool GetExistsResponsibleFormBaseViewerAndActivate(Guid yItemID)
		{
			// Outcomes: for a FormBase with a live handle, the item is activated and the result is
			// true. For a FormBase whose handle is gone but whose thread still runs, the viewer is
			// kept and the result is true without activation. Any other viewer is unregistered and
			// the result is false.
			IDataObjectViewer dataObjectViewer = GetResponsibleViewer(yItemID);

			FormBase formBase = dataObjectViewer as FormBase;
			// Only a FormBase can count as having a running thread; any other viewer type leaves
			// this false.
			bool hasRunningThread = formBase != null && FormBase.FormHasRunningThread(formBase);

			if (formBase != null && formBase.HandleExists)
			{
				dataObjectViewer.ActivateItem(yItemID);
			}
			else if (!hasRunningThread)
			{
				// Example: a FormBase viewer whose window was closed and whose thread has ended
				// gets removed here, so the next lookup for the same ID moves on to other viewers.
				UnregisterViewer(dataObjectViewer);

				dataObjectViewer = null;
			}

			return dataObjectViewer != null;
		}

		/// <summary>
		/// Entfernt den angegeben Viewer aus dem Manager.
		/// </summary>
		public bool UnregisterViewer(IDataObjectViewer yViewer)
		{
			// Any exception, including one thrown by an event handler or a viewer callback, makes
			// this return false, even though the viewer may already have been removed by then.
			try
			{
				lock (_viewers.SyncRoot)
				{
					// Removing a viewer that is not in the set does nothing, but the event and
					// callbacks below still run.
					_viewers.Remove(yViewer);

					RaiseViewerUnregistered(
						this,
						new DataObjectViewerEventArgs(yViewer));

					foreach (IDataObjectViewer viewer in _viewers)
					{
						viewer.ViewerUnregistered(yViewer);
					}
				}
			}
			catch
			{
				return false;
			}

			return true;
		}

		#region ViewerRegistered

		public event DataObjectViewerEventHandler ViewerRegistered
		{
			add
			{
				Events.AddHandler(_eventKeyViewerRegistered, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyViewerRegistered, value);
			}
		}

		protected bool IsHookedViewerRegistered()
		{
			return (Events[_eventKeyViewerRegistered] != null);
		}

		private void RaiseViewerRegistered(object ySender, DataObjectViewerEventArgs yArgs)
		{
			// The list holds the combined delegate for the key, or null when nobody is subscribed.
			DataObjectViewerEventHandler handler = Events[_eventKeyViewerRegistered] as DataObjectViewerEventHandler;

			if (handler != null)
				handler(ySender, yArgs);
		}
		#endregion

		#region ViewerUnregistered

		public event DataObjectViewerEventHandler ViewerUnregistered
		{
			add
			{
				Events.AddHandler(_eventKeyViewerUnregistered, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyViewerUnregistered, value);
			}
		}

		protected bool IsHookedViewerUnregistered()
		{
			return (Events[_eventKeyViewerUnregistered] != null);
		}

		private void RaiseViewerUnregistered(object ySender, DataObjectViewerEventArgs yArgs)
		{
			DataObjectViewerEventHandler handler = Events[_eventKeyViewerUnregistered] as DataObjectViewerEventHandler;

			if (handler != null) 
				handler(ySender, yArgs);
		}
		#endregion

		#region Class DataObjectViewerEventArgs
		[Serializable]
		public class DataObjectViewerEventArgs : EventArgs
		{
			private IDataObjectViewer _viewer;

			public DataObjectViewerEventArgs(IDataObjectViewer yViewer)
			{
				_viewer = yViewer;
			}

			public IDataObjectViewer Viewer
			{
				get
				{
					return _viewer;
				}
			}
		}
		#endregion

		#region Class DataObjectViewerCollection
		[Serializable]
		private class DataObjectViewerCollection : IEnumerable, System.Collections.Generic.IEnumerable<IDataObjectViewer>
		{
			/// <summary>
			/// Used as a set: the viewers are the keys and every value is null, so membership
			/// follows each viewer's Equals and GetHashCode.
			/// </summary>
			private Hashtable _htViewers = new Hashtable();

			#region Constructor
			public DataObjectViewerCollection()
			{
			}
			#endregion

			public void Add(IDataObjectViewer yViewer)
			{
				_htViewers[yViewer] = null;
			}

			public void Remove(IDataObjectViewer yViewer)
			{
				_htViewers.Remove(yViewer);
			}


			public int Count
			{
				get
				{
					return _htViewers.Count;
				}
			}


			public IEnumerator GetEnumerator()
			{
				return _htViewers.Keys.GetEnumerator();
			}

			#region IEnumerable<IDataObjectViewer> Members

			/// <summary>
			/// Wraps the non-generic key enumerator so the set can also be enumerated as
			/// IEnumerable&lt;IDataObjectViewer&gt;.
			/// </summary>
			System.Collections.Generic.IEnumerator<IDataObjectViewer> System.Collections.Generic.IEnumerable<IDataObjectViewer>.GetEnumerator()
			{
				return new TypeCastEnumerator<IDataObjectViewer>(GetEnumerator());
			}

			#endregion

			/// <summary>
			/// The manager locks on the Hashtable's own SyncRoot for every access to the set.
			/// </summary>
			public object SyncRoot
			{
				get
				{
					return _htViewers.SyncRoot;
				}
			}

		}
		#endregion

		#region Dispose

		#region IDisposable interface implementation
		/// <summary>
		/// Only the event list is released; registered viewers are neither notified nor disposed.
		/// </summary>
		public void Dispose()
		{
			_events.Dispose();
		}
		#endregion

		#endregion
	}
}
