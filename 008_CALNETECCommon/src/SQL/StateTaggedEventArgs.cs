using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace CALNETEC.Common.SQL
{
	/// <summary>
	/// EventHandler, dessen Args den beim Registrieren angegebenen State mitbringen
	/// </summary>
	public delegate void StateTaggedEventHandler(object sender, StateTaggedEventArgs e);

	/// <summary>
	/// EventArgs mit einem State. Der State wird je Besitzer, Event-Key und Ziel des Handlers
	/// registriert und beim Auslösen wieder abgefragt.
	/// </summary>
	public class StateTaggedEventArgs : EventArgs
	{
		private object _state;

		public StateTaggedEventArgs(object yState)
		{
			_state = yState;
		}

		/// <summary>
		/// Der beim Registrieren des Handlers angegebene State, oder null
		/// </summary>
		public object State
		{
			get { return _state; }
		}

		#region State-Registrierung
		/// <summary>
		/// Schlüssel aus Besitzer, Event-Key und Handler-Ziel; verglichen wird über die Referenzen.
		/// </summary>
		private struct StateKey : IEquatable<StateKey>
		{
			public readonly object Owner;
			public readonly object EventKey;
			public readonly object Target;

			public StateKey(object yOwner, object yEventKey, object yTarget)
			{
				Owner = yOwner;
				EventKey = yEventKey;
				Target = yTarget;
			}

			public bool Equals(StateKey yOther)
			{
				return ReferenceEquals(Owner, yOther.Owner) && ReferenceEquals(EventKey, yOther.EventKey) && ReferenceEquals(Target, yOther.Target);
			}

			public override bool Equals(object obj)
			{
				return obj is StateKey && Equals((StateKey)obj);
			}

			public override int GetHashCode()
			{
				return RuntimeHelpers.GetHashCode(Owner) ^ (RuntimeHelpers.GetHashCode(EventKey) * 31) ^ (RuntimeHelpers.GetHashCode(Target) * 17);
			}
		}

		private static readonly object _syncRoot = new object();
		private static readonly Dictionary<StateKey, object> _states = new Dictionary<StateKey, object>();

		/// <summary>
		/// Merkt sich den State für Handler mit dem Ziel yTarget am Event yEventKey von yOwner.
		/// </summary>
		public static void RegisterState(object yOwner, object yEventKey, object yTarget, object yState)
		{
			lock (_syncRoot)
			{
				_states[new StateKey(yOwner, yEventKey, yTarget)] = yState;
			}
		}

		/// <summary>
		/// Vergißt den State, wenn er der registrierte ist.
		/// </summary>
		public static void UnRegisterState(object yOwner, object yEventKey, object yTarget, object yState)
		{
			lock (_syncRoot)
			{
				StateKey key = new StateKey(yOwner, yEventKey, yTarget);
				object state;
				if (_states.TryGetValue(key, out state) && ReferenceEquals(state, yState))
					_states.Remove(key);
			}
		}

		/// <summary>
		/// Liefert den registrierten State oder null.
		/// </summary>
		public static object GetState(object yOwner, object yEventKey, object yTarget)
		{
			lock (_syncRoot)
			{
				object state;
				_states.TryGetValue(new StateKey(yOwner, yEventKey, yTarget), out state);
				return state;
			}
		}

		/// <summary>
		/// Vergißt alle States von yOwner.
		/// </summary>
		public static void HandleDispose(object yOwner)
		{
			lock (_syncRoot)
			{
				List<StateKey> toRemove = new List<StateKey>();
				foreach (StateKey key in _states.Keys)
				{
					if (ReferenceEquals(key.Owner, yOwner))
						toRemove.Add(key);
				}
				foreach (StateKey key in toRemove)
					_states.Remove(key);
			}
		}
		#endregion
	}
}
