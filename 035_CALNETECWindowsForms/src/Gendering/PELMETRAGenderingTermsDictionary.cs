/*
 * Holds the term definitions of one data store in four scope collections and sends each add,
 * remove, lookup and dirty mark to the right one. Public is built in memory from five fixed
 * pronoun definitions and Inherited starts empty in memory. Published and Local are read from the
 * settings store on first access through a PELMETRATermDefinitionCollectionHolder, and
 * WriteToInfoStore writes them back when dirty. Each change raises a
 * PELMETRATermChangedGUIEventArgs through E2KGUIManager.Events.
 */
using System;
using System.Collections.Generic;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Settings;
using CALNETEC.Windows.Forms.GUIEvents;

namespace CALNETEC.Windows.Forms.Gendering
{
	public class PELMETRAGenderingTermsDictionary
	{
		Guid _dataStoreID = Guid.Empty;

		public Guid DataStoreID
		{
			get { return _dataStoreID; }
		}

		public PELMETRAGenderingTermsDictionary(Guid yDataStoreID)
		{
			_dataStoreID = yDataStoreID;
		}
		private PELMETRATermDefinitionCollection _public;
		private PELMETRATermDefinitionCollection _inherited;
		
		[Serializable()]
		public class PELMETRATermDefinitionCollectionHolder : PELMETRASettingsHolder
		{
			public PELMETRATermDefinitionCollection Collection
			{
				get
				{
					return HTSettings["Collection"] as PELMETRATermDefinitionCollection;
				}
			}
		
			public PELMETRATermDefinitionCollectionHolder(string yName)
			{
				// The holder lives at system scope under "TermDefinitionCollection_" plus the
				// given name, so "Published" and "Local" get separate entries; the empty
				// collection registered here is in place before the settings are read.
				SetInfoNodeScopeAndPath(PELMETRAInfoScopeType.System, "TermDefinitionCollection_" + yName);
				this.RegisterObject("Collection", new PELMETRATermDefinitionCollection());
			}
		}

		PELMETRATermDefinitionCollectionHolder _publishedHolder;
		PELMETRATermDefinitionCollectionHolder _localHolder;

		/// <summary>
		/// Only Published and Local are persisted, and only when they were loaded and are dirty;
		/// SaveSettings runs before the holder is handed to the settings manager.
		/// </summary>
		public void WriteToInfoStore()
		{
			if (_publishedHolder != null)
			{
				if (_publishedHolder.Collection.IsDirty)
				{
					_publishedHolder.SaveSettings();
					E2KGUIManager.SettingsStore.Manager.PELMETRAWriteSettingsHolder(_publishedHolder);
				}
			}

			if (_localHolder != null)
			{
				if (_localHolder.Collection.IsDirty)
				{
					_localHolder.SaveSettings();
					E2KGUIManager.SettingsStore.Manager.PELMETRAWriteSettingsHolder(_localHolder);
				}
			}
		}

		/// <summary>
		/// Any scope other than Public, Published or Inherited, All included, maps to Local.
		/// </summary>
		public PELMETRATermDefinitionCollection this[PELMETRATermScopeType yScopeType]
		{
			get
			{
				if (yScopeType == PELMETRATermScopeType.Public)
				{
					return this.Public;
				}
				else if (yScopeType == PELMETRATermScopeType.Published)
				{
					return this.Published;
				}
				else if (yScopeType == PELMETRATermScopeType.Inherited)
				{
					return this.Inherited;
				}
				else
				{
					return this.Local;
				}
			}
		}

		public void SetDirtyAll()
		{
			this.Local.IsDirty = true;
			this.Inherited.IsDirty = true;
			this.Published.IsDirty = true;
			this.Public.IsDirty = true;

			// One event with a null definition and operation Undefined stands for all four scopes.
			E2KGUIManager.Events.RaiseGUIEvent(new PELMETRATermChangedGUIEventArgs(this.GetType().Name,"",DataStoreID,E2KGUIEventItemOperation.Undefined,null));
		}

		public  void SetDirty(PELMETRATermDefinition yTermDefinition, E2KGUIEventItemOperation yOperation)
		{
			this[yTermDefinition.ScopeType].IsDirty = true;
			E2KGUIManager.Events.RaiseGUIEvent(new PELMETRATermChangedGUIEventArgs(this.GetType().Name, "", DataStoreID, yOperation, yTermDefinition));
		}

		/// <summary>
		/// The definition's ScopeType must already hold the new scope and yOriginalScopeType the
		/// old one; for a move from Local to Published, set ScopeType to Published and pass Local.
		/// </summary>
		public void ReArrangeScope(PELMETRATermScopeType yOriginalScopeType, PELMETRATermDefinition yTermDefinition)
		{
			this[yOriginalScopeType].Remove(yTermDefinition);
			this[yTermDefinition.ScopeType].Add(yTermDefinition);
			this.SetDirtyAll();
		}

		/// <summary>
		/// Add and Remove choose the collection by the definition's current ScopeType, then mark
		/// only that collection dirty.
		/// </summary>
		public void Add(PELMETRATermDefinition yTermDefinition)
		{
			this[yTermDefinition.ScopeType].Add(yTermDefinition);
			SetDirty(yTermDefinition, E2KGUIEventItemOperation.AddItem);
		}

		public void Remove(PELMETRATermDefinition yTermDefinition)
		{
			this[yTermDefinition.ScopeType].Remove(yTermDefinition);
			SetDirty(yTermDefinition, E2KGUIEventItemOperation.RemoveItem);
		}

		/// <summary>
		/// A linear filter over GetAllDefinitions, so the results come in Local, Inherited,
		/// Published, Public order.
		/// </summary>
		public PELMETRATermDefinition[] MatchesAnyField(string yText,PELMETRAStringSearchFlags yFlags)
		{
			List<PELMETRATermDefinition> result = new List<PELMETRATermDefinition>();
			foreach(PELMETRATermDefinition td in GetAllDefinitions())
			{
				if(td.MatchesAnyField(yText,yFlags))
				{
					result.Add(td);
				}
			}
			return result.ToArray();
		}

		public PELMETRATermDefinition this[Guid yTermID]
		{
			get
			{
				return this.LookupByID(yTermID);
			}
		}

		/// <summary>
		/// Searches Public, Published, Inherited, then Local, and the first hit wins. This is the
		/// reverse of the GetAllDefinitions order; it returns null when no scope has the ID.
		/// </summary>
		public PELMETRATermDefinition LookupByID(Guid yTermID)
		{
			PELMETRATermDefinition result = null;

			result = Public[yTermID];
			if (result == null)
			{
				result = Published[yTermID];
			}
			if (result == null)
			{
				result = Inherited[yTermID];
			}
			if (result == null)
			{
				result = Local[yTermID];
			}
			return result;
		}

		/// <summary>
		/// Reading Local and Published here loads them from the settings store if they are not
		/// loaded yet.
		/// </summary>
		public IEnumerable<PELMETRATermDefinition> GetAllDefinitions()
		{
			List<PELMETRATermDefinition> result = new List<PELMETRATermDefinition>();

			if (this.Local != null)
			{
				result.AddRange(Local.InternalList);
			}
			if (this.Inherited != null)
			{
				result.AddRange(Inherited.InternalList);
			}
			if (this.Published != null)
			{
				result.AddRange(Published.InternalList);
			}
			if (this.Public != null)
			{
				result.AddRange(Public.InternalList);
			}
			return result.ToArray();
		}

		/// <summary>
		/// The five built-in pronoun definitions are created on first access and never persisted.
		/// </summary>
		public PELMETRATermDefinitionCollection Public
		{
			get
			{
				if (_public == null)
				{
					_public = new PELMETRATermDefinitionCollection();
					_public.Add(new PELMETRATermPersonalPronounDefinition());
					_public.Add(new PELMETRATermDefinitePronounDefinition());
					_public.Add(new PELMETRATermInDefinitePronounDefinition());
					_public.Add(new PELMETRATermPossesiveSinglePronounDefinition());
					_public.Add(new PELMETRATermPossesiveMultiplePronounDefinition());
				}
				return _public;
			}
		}

		/// <summary>
		/// The first access reads the collection from the settings store; later accesses reuse the
		/// holder.
		/// </summary>
		public PELMETRATermDefinitionCollection Published
		{
			get
			{
				if (_publishedHolder == null)
				{
					_publishedHolder = new PELMETRATermDefinitionCollectionHolder("Published");
					E2KGUIManager.SettingsStore.Manager.PELMETRAReadSettingsHolder(_publishedHolder);
				}
				return _publishedHolder.Collection;
			}
		}

		/// <summary>
		/// Kept in memory only; WriteToInfoStore does not write it.
		/// </summary>
		public PELMETRATermDefinitionCollection Inherited
		{
			get
			{
				if (_inherited == null)
				{
					_inherited = new PELMETRATermDefinitionCollection();
				}
				return _inherited;
			}
		}

		public PELMETRATermDefinitionCollection Local
		{
			get
			{
				if (_localHolder == null)
				{
					_localHolder = new PELMETRATermDefinitionCollectionHolder("Local");
					E2KGUIManager.SettingsStore.Manager.PELMETRAReadSettingsHolder(_localHolder);
				}
				return _localHolder.Collection;
			}
		}
	}
}
