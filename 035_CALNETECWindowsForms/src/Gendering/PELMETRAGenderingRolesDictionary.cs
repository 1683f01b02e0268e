/*
 * Keeps the role definitions of one data store in four scoped collections and routes adds,
 * removes, lookups and searches to them by each definition's ScopeType. Public and Inherited live
 * only in memory. Published and Local each sit in a holder that is created and read from the
 * settings store on first access, and WriteToInfoStore writes them back only when they exist and
 * are dirty. Every change marks the affected collection dirty and raises a role-changed GUI event
 * carrying the data store ID, so listeners hear of edits before anything is saved.
 */
using System;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Settings;
using System.Collections.Generic;
using CALNETEC.Windows.Forms.GUIEvents;

namespace CALNETEC.Windows.Forms.Gendering
{
	public class PELMETRAGenderingRolesDictionary
	{

		/// <summary>
		/// Settings holder that wraps one role collection under a System-scope info node named
		/// after the scope, e.g. "Local" gives the path "RoleDefinitionCollection_Local".
		/// </summary>
		[Serializable()]
		public class PELMETRARoleDefinitionCollectionHolder : PELMETRASettingsHolder
		{
			public PELMETRARoleDefinitionCollectionHolder(string yName)
			{
				SetInfoNodeScopeAndPath(
				  PELMETRAInfoScopeType.System,
					"RoleDefinitionCollection_" + yName);

        // Registers an empty collection under the key "Collection", the same key the Collection
        // property reads back.
        RegisterObject("Collection", new PELMETRARoleDefinitionCollection());



			}
      public PELMETRARoleDefinitionCollection Collection
			{
				get
				{
          // The as-cast yields null instead of throwing if the registered object is not a role
          // collection.
          return HTSettings["Collection"] as PELMETRARoleDefinitionCollection;
				}
			}
		}





		/// <summary>
		/// Public and Inherited are plain in-memory collections, while Published and Local are
		/// reached only through their holders, which own those collections.
		/// </summary>
		PELMETRARoleDefinitionCollection _public;
    PELMETRARoleDefinitionCollection _inherited;
    PELMETRARoleDefinitionCollectionHolder _publishedHolder;
		PELMETRARoleDefinitionCollectionHolder _localHolder;

    public Guid DataStoreID
    {
      get { return _dataStoreID; }
    }
    /// <summary>
    /// Identifies the data store in every role-changed event raised by this class.
    /// </summary>
    private Guid _dataStoreID = Guid.Empty;

		public PELMETRAGenderingRolesDictionary(Guid yDataStoreID)
		{
			_dataStoreID = yDataStoreID;
		}

    /// <summary>
    /// saves the publishedHolder and the localHolder. 
    /// Each holder only gets written to the infostore, 
    /// if it exists, in this case when it has ever been accessed
    /// we don't want to force every user to save local and published settings
    /// when he does not work with them, we just save them, if they are already 
    /// initialized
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
    /// Selects the collection for a scope; any scope other than Public, Published or Inherited
    /// falls to Local. Reading Published or Local here may create and read its holder.
    /// </summary>
    public PELMETRARoleDefinitionCollection this[PELMETRATermScopeType yScopeType]
		{
			get
			{
				switch (yScopeType) 
				{
          case PELMETRATermScopeType.Public: return this.Public;
          case PELMETRATermScopeType.Published: return this.Published;
          case PELMETRATermScopeType.Inherited: return this.Inherited;
					default: return this.Local;
				}
			}
		}

    /// <summary>
    /// Marks all four collections dirty and raises one event with operation Undefined and no
    /// definition. Touching Local and Published creates and loads both holders, so a later
    /// WriteToInfoStore writes both.
    /// </summary>
    public void SetDirtyAll()
    {
      this.Local.IsDirty = true;
      this.Inherited.IsDirty = true;
      this.Published.IsDirty = true;
      this.Public.IsDirty = true;
      E2KGUIManager.Events.RaiseGUIEvent(
        new PELMETRARoleChangedGUIEventArgs(
        this.GetType().Name,
        "",
        _dataStoreID,
        E2KGUIEventItemOperation.Undefined,
        null));

    }

    /// <summary>
    /// Dirties only the collection matching the definition's current ScopeType and reports the
    /// operation and definition in the event.
    /// </summary>
    public void SetDirty(PELMETRARoleDefinition yRoleDefinition, E2KGUIEventItemOperation yOperation)
    {
      this[yRoleDefinition.ScopeType].IsDirty = true;
      E2KGUIManager.Events.RaiseGUIEvent(
        new PELMETRARoleChangedGUIEventArgs(
        this.GetType().Name,
        "",
        _dataStoreID,
        yOperation,
        yRoleDefinition));

    }

    /// <summary>
    /// The caller must already have set yRoleDefinition.ScopeType to the new scope and pass the old
    /// one separately; e.g. Local to Published removes it from Local, adds it to Published, then
    /// marks every collection dirty.
    /// </summary>
    public void ReArrangeScope(PELMETRATermScopeType yOriginalScopeType, PELMETRARoleDefinition yRoleDefinition)
    {
      this[yOriginalScopeType].Remove(yRoleDefinition);
      this[yRoleDefinition.ScopeType].Add(yRoleDefinition);
      this.SetDirtyAll();
    }

    /// <summary>
    /// Add and Remove pick the collection from ScopeType at call time, so a definition whose
    /// ScopeType was changed without ReArrangeScope is removed from the wrong collection.
    /// </summary>
    public void Add(PELMETRARoleDefinition yRoleDefinition)
    {
      this[yRoleDefinition.ScopeType].Add(yRoleDefinition);
      SetDirty(yRoleDefinition, E2KGUIEventItemOperation.AddItem);
    }

    public void Remove(PELMETRARoleDefinition yRoleDefinition)
    {
      this[yRoleDefinition.ScopeType].Remove(yRoleDefinition);
      SetDirty(yRoleDefinition, E2KGUIEventItemOperation.RemoveItem);
    }

    /// <summary>
    /// Returns matches in GetAllDefinitions order; with no match the result is an empty array.
    /// </summary>
    public PELMETRARoleDefinition[] MatchesAnyField(String yText, PELMETRAStringSearchFlags yFlags) 
		{
			var als = new List<PELMETRARoleDefinition>();
			foreach (PELMETRARoleDefinition d in this.GetAllDefinitions())
			{
        if (d.MatchesAnyField(yText, yFlags)) als.Add(d);
			}
			return als.ToArray();
		}

		public PELMETRARoleDefinition this[Guid yRoleID]
		{
			get { return this.LookupByID(yRoleID); }
		}

		/// <summary>
		/// Searches Public, Published, Inherited, then Local and returns the first hit, or null if
		/// no collection holds the ID; reaching Published or Local loads its holder if needed.
		/// </summary>
		public PELMETRARoleDefinition LookupByID(Guid yRoleID)
		{
				PELMETRARoleDefinition d = null;
        d = this.Public[yRoleID];
				if (d == null) d = Published[yRoleID];
				if (d == null) d = Inherited[yRoleID];
				if (d == null) d = Local[yRoleID];
				return d;
		}

    /// <summary>
    /// Concatenates Local, Inherited, Published and Public in that order, the reverse of
    /// LookupByID, into a new array, so changing the result does not change the collections.
    /// </summary>
    public IEnumerable<PELMETRARoleDefinition> GetAllDefinitions()
		{

			List<PELMETRARoleDefinition> als = new List<PELMETRARoleDefinition>();

			if (Local != null) als.AddRange(Local.InternalList);
			if (Inherited != null) als.AddRange(Inherited.InternalList);
			if (Published != null) als.AddRange(Published.InternalList);
      if (this.Public != null) als.AddRange(this.Public.InternalList);

			return als.ToArray();
		}

    public PELMETRARoleDefinitionCollection Public
    {
      get
      {
        if (_public == null)
        {
          _public = new PELMETRARoleDefinitionCollection();
        }
        return _public;
      }
    }

		/// <summary>
		/// On first access creates the holder and reads it from the settings store; later calls
		/// reuse it. Local works the same way.
		/// </summary>
		public PELMETRARoleDefinitionCollection Published
		{
			get
			{
				if (_publishedHolder == null)
				{
					_publishedHolder = new PELMETRARoleDefinitionCollectionHolder("Published");
					E2KGUIManager.SettingsStore.Manager.PELMETRAReadSettingsHolder(_publishedHolder);
				}
        return _publishedHolder.Collection;
			}
		}

    public PELMETRARoleDefinitionCollection Inherited
    {
      get
      {
        if (_inherited == null)
        {
          _inherited = new PELMETRARoleDefinitionCollection();
        }
        return _inherited;
      }
    }


    public PELMETRARoleDefinitionCollection Local
		{
			get
			{
				if (_localHolder == null)
				{
					_localHolder = new PELMETRARoleDefinitionCollectionHolder("Local");
					E2KGUIManager.SettingsStore.Manager.PELMETRAReadSettingsHolder(_localHolder);
				}
        return _localHolder.Collection;
			}
		}


	}
}
