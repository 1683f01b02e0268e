/*
 * A grouped collection whose grouping rule comes from outside. InSameGroup passes each pair of
 * items, together with the State object, to the RequestInSameGroup handlers. With several
 * handlers, the last handler's result decides. With no handler, no pair matches, so every item
 * starts its own group.
 */
using System;
using System.Collections;

namespace CALNETEC.Common
{
	[Serializable]
	public class EventDrivenGroupedCollectionBase : GroupedCollectionBase
	{
		/// <summary>
		/// Not serialized, so a deserialized instance has no handler and places each newly added
		/// item in a new group until handlers are attached again.
		/// </summary>
		[NonSerialized()]
		private RequestInSameGroupDelegate _requestDelegate;

		private object _state;
		public EventDrivenGroupedCollectionBase() : base()
		{
		}

		public EventDrivenGroupedCollectionBase(object yState) : this()
		{
			_state = yState;
		}


		public event RequestInSameGroupDelegate RequestInSameGroup
		{
			add
			{
				_requestDelegate += value;
			}
			remove
			{
				_requestDelegate -= value;
			}
		}
		public object State
		{
			get{
				return _state;
			}
			set{
				_state = value;
			}
		}
		protected override bool InSameGroup(object yObject1, object yObject2)
		{
			if (_requestDelegate == null) return false;
			return _requestDelegate(_state, yObject1, yObject2);
		}


		public int Add(object yObject)
		{
			return List.Add(yObject);
		}

		public void AddRange(ICollection yCollection)
		{
			foreach(object o2a in yCollection)
			{
				List.Add(o2a);
			}
		}
		public void Remove(object yObject)
		{
			List.Remove(yObject);
		}

		public object this[int yIndex]
		{
			get
			{
				return List[yIndex];
			}
			set
			{
				List[yIndex] = value;
			}
		}
	}
}
