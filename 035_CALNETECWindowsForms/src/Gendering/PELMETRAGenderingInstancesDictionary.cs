/*
 * Keeps the term instances of one data store in a single "Local" collection, loaded lazily from
 * the settings store and written back only when dirty. The Local property creates the holder on
 * first access and reads its saved content. Add, Remove, the lookups and the listings all go
 * through Local, so the first of them triggers that read. Add and Remove change the collection and
 * then call SetDirty, which marks it dirty and raises an instance-changed GUI event carrying this
 * data store's ID. WriteToInfoStore does nothing until Local has been loaded and changed.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Gendering;
using CALNETEC.Windows.Forms.Settings;
using CALNETEC.Windows.Forms.GUIEvents;

namespace CALNETEC.Windows.Forms.Gendering
{
	public class PELMETRAGenderingInstancesDictionary
	{
		public Guid DataStoreID
		{
			get
			{
				return this._dataStoreID;
			}
		}

		public PELMETRAGenderingInstancesDictionary(Guid yDataStoreID)
		{
			this._dataStoreID = yDataStoreID;
		}

		/// <summary>
		/// If Local was never read, _localHolder is null and nothing is written. SaveSettings runs
		/// before the holder is handed to the settings store.
		/// </summary>
		public void WriteToInfoStore()
		{
			if (this._localHolder != null && this._localHolder.Collection.IsDirty)
			{
				this._localHolder.SaveSettings();
				E2KGUIManager.SettingsStore.Manager.PELMETRAWriteSettingsHolder(this._localHolder);
			}
		}

		public PELMETRATermInstanceCollection Local
		{
			get
			{
				if (this._localHolder == null)
				{
					// The holder name "Local" yields the settings path
					// "TermInstanceCollection_Local".
					this._localHolder = new PELMETRAGenderingInstancesDictionary.PELMETRATermInstanceCollectionHolder("Local");
					E2KGUIManager.SettingsStore.Manager.PELMETRAReadSettingsHolder(this._localHolder);
				}
				return this._localHolder.Collection;
			}
		}

		/// <summary>
		/// The scope type is ignored; every scope returns the Local collection.
		/// </summary>
		public PELMETRATermInstanceCollection this[PELMETRATermScopeType yScopeType]
		{
			get
			{
				return this.Local;
			}
		}

		public void SetDirtyAll()
		{
			this[PELMETRATermScopeType.Local].IsDirty = true;
			// Uses operation Undefined and no instance, meaning "everything changed". The sender
			// is this object's runtime type name and the receiver is empty.
			E2KGUIManager.Events.RaiseGUIEvent(new PELMETRAInstanceChangedGUIEventArgs(base.GetType().Name, "", this._dataStoreID, E2KGUIEventItemOperation.Undefined, null));
		}

		public void SetDirty(PELMETRATermInstance yTermInstance, E2KGUIEventItemOperation yOperation)
		{
			this[PELMETRATermScopeType.Local].IsDirty = true;
			E2KGUIManager.Events.RaiseGUIEvent(new PELMETRAInstanceChangedGUIEventArgs(base.GetType().Name, "", this._dataStoreID, yOperation, yTermInstance));
		}

		/// <summary>
		/// The collection's Add already sets IsDirty. SetDirty sets it again and also raises the
		/// change event with AddItem.
		/// </summary>
		public void Add(PELMETRATermInstance yTermInstance)
		{
			this[PELMETRATermScopeType.Local].Add(yTermInstance);
			this.SetDirty(yTermInstance, E2KGUIEventItemOperation.AddItem);
		}

		public void Remove(PELMETRATermInstance yTermInstance)
		{
			this[PELMETRATermScopeType.Local].Remove(yTermInstance);
			this.SetDirty(yTermInstance, E2KGUIEventItemOperation.RemoveItem);
		}

		/// <summary>
		/// Linear scan over a snapshot of all instances, keeping those whose fields match yText
		/// under yFlags.
		/// </summary>
		public PELMETRATermInstance[] MatchesAnyField(string yText, PELMETRAStringSearchFlags yFlags)
		{
			List<PELMETRATermInstance> list = new List<PELMETRATermInstance>();
			foreach (PELMETRATermInstance instance in this.GetInstances())
			{
				if (instance.MatchesAnyField(yText, yFlags))
				{
					list.Add(instance);
				}
			}
			return list.ToArray();
		}

		public PELMETRATermInstance LookupByID(Guid yInstanceID)
		{
			return this.Local[yInstanceID];
		}

		/// <summary>
		/// Returns an array copy, so callers may add or remove instances while iterating it.
		/// </summary>
		public IEnumerable<PELMETRATermInstance> GetInstances()
		{
			List<PELMETRATermInstance> list = new List<PELMETRATermInstance>();
			if (this.Local != null)
			{
				list.AddRange(this.Local.InternalList);
			}
			return list.ToArray();
		}

		/// <summary>
		/// Sorting is deferred but runs over the copied list. OrderBy is stable, so instances with
		/// equal Index keep their stored order.
		/// </summary>
		public IEnumerable<PELMETRATermInstance> GetInstancesSorted()
		{
			List<PELMETRATermInstance> list = new List<PELMETRATermInstance>();
			if (this.Local != null)
			{
				list.AddRange(this.Local.InternalList);
			}
			return from instance in list
			orderby instance.Index
			select instance;
		}

		/// <summary>
		/// Orders by negated Index, so Index values 3, 10 and 7 come out as 10, 7, 3.
		/// </summary>
		public IEnumerable<PELMETRATermInstance> GetInstancesReverse()
		{
			List<PELMETRATermInstance> list = new List<PELMETRATermInstance>();
			if (this.Local != null)
			{
				list.AddRange(this.Local.InternalList);
			}
			return from instance in list
			orderby -instance.Index
			select instance;
		}

		private PELMETRAGenderingInstancesDictionary.PELMETRATermInstanceCollectionHolder _localHolder;

		private Guid _dataStoreID = Guid.Empty;

		/// <summary>
		/// Settings holder for one collection. It registers a fresh collection under the key
		/// "Collection" at System scope, and Collection reads it back from HTSettings.
		/// </summary>
		[Serializable]
		public class PELMETRATermInstanceCollectionHolder : PELMETRASettingsHolder
		{
			public PELMETRATermInstanceCollection Collection
			{
				get
				{
					return base.HTSettings["Collection"] as PELMETRATermInstanceCollection;
				}
			}

			public PELMETRATermInstanceCollectionHolder(string yName)
			{
				base.SetInfoNodeScopeAndPath(PELMETRAInfoScopeType.System, "TermInstanceCollection_" + yName);
				base.RegisterObject("Collection", new PELMETRATermInstanceCollection());
			}
		}
	}
}
