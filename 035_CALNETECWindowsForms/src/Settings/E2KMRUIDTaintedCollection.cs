/*
 * Keeps a most-recently-used list of entries keyed by Guid and stores it through a
 * PELMETRASettingsHolder under the key "List". The constructors that take a scope and key path
 * register an empty MRUInfoList, set the holder's scope and path, and read the list back from the
 * settings store. Refresh turns an object into an MRUInfo through an overridable hook. It then
 * either moves the matching entry to the front or adds it, and every such change writes the holder
 * back to the store. MRUList depends on the "List" entry that only SetInfoNodeScopeAndPath
 * registers, so the constructors taking just a maximum leave it unregistered unless a subclass
 * calls that method.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using CALNETEC.Windows.Forms.Settings;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Settings
{
	//Just a declaration to get easy access
	namespace Controls { }
	[Serializable]public class E2KMRUIDTaintedCollection
	{
		/// <summary>
		/// Default capacity used by the parameterless constructor and by the scope-and-path
		/// constructor without a maximum.
		/// </summary>
		public static int STANDARD_MAXIMUM_ENTRIES = 20;
		public int MaximumEntries => this._maximumEntries;

		[Serializable]
		public class MRUInfoList : IXmlNodeSaveable
		{
			/// <summary>
			/// Index 0 holds the most recent entry, and entries are found by their ID.
			/// </summary>
			private IDTaintedList<MRUInfo> _liste = new IDTaintedList<MRUInfo>();
			public IDTaintedList<MRUInfo> InnerList => this._liste;

			/// <summary>
			/// Moves an existing entry to index 0 and stamps LastDate with the current time. An
			/// empty Guid or an unknown ID leaves the list unchanged. The entry is fetched before
			/// removal because that same reference is reinserted.
			/// </summary>
			public void SetMostRecentlyUsed(Guid yID)
			{
				if (yID != Guid.Empty)
				{
					if (this._liste.ContainsID(yID))
					{
						var vMRU = this._liste[yID];
						this._liste.RemoveByID(yID);
						vMRU.LastDate = DateTime.Now;
						this._liste.Insert(0, vMRU);
					}
				}
			}
			/// <summary>
			/// Removes any entry with the same ID first, so an ID appears only once. It then drops
			/// entries from the end until the count is below the maximum, and inserts the new entry
			/// at the front. Example: with maximum 20 and 20 entries, adding a new ID removes the
			/// last one (19 left), then the insert makes 20. With a maximum of 0 or less, the loop
			/// empties the list and the item is still inserted, leaving 1.
			/// </summary>
			public void AddItem(MRUInfo yMRUInfo, int yMaximumEntries)
			{
				if (yMRUInfo != null)
				{
					if (this._liste.ContainsID(yMRUInfo.ID))
					{
						this._liste.RemoveByID(yMRUInfo.ID);
					}
					if (this._liste.Count >= yMaximumEntries)
					{
						while (this._liste.Count > 0 && this._liste.Count >= yMaximumEntries)
						{
							this._liste.RemoveAt(this._liste.Count - 1);
						}
					}
					yMRUInfo.LastDate = DateTime.Now;
					this._liste.Insert(0, yMRUInfo);
				}
			}

			/// <summary>
			/// Rebuilds the list from child nodes named "MRUInfo" in document order and ignores any
			/// other children. It uses Add rather than AddItem, so no capacity trimming or
			/// re-dating happens on read.
			/// </summary>
			public virtual void ReadFromXmlNode(XmlNode yNode)
			{
				this._liste.Clear();
				foreach (XmlNode sn in yNode)
				{
					if (sn.LocalName == "MRUInfo")
					{
						MRUInfo m = new MRUInfo();
						m.ReadFromXmlNode(sn);
						this._liste.Add(m);
					}
				}
			}
			/// <summary>
			/// Writes one "MRUInfo" child per entry in list order, so the most-recent-first order
			/// survives a round trip through ReadFromXmlNode.
			/// </summary>
			public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
			{
				foreach (MRUInfo m in this._liste)
				{
					XmlNode s = XmlHelper.CreateSubNode("MRUInfo", yNode, yDocument);
					m.WriteToXmlNode(s, yDocument);
				}
			}
		}

		[Serializable]
		public class MRUInfo : IIDTaintedObject, IXmlNodeSaveable
		{
			private Guid _id = Guid.Empty;
			public MRUInfo() { }
			public MRUInfo(string yName, string yDescription, Guid yID)
			{
				this.ID = yID;
				this.Name = yName;
				this.Description = yDescription;
			}

			public Guid ID
			{
				get { return this._id; }
				set { _id = value; }
			}
			private string _name = "";
			public string Name
			{
				get { return this._name; }
				set { _name = value; }
			}
			private string _description = "";
			public string Description
			{
				get { return this._description; }
				set { _description = value; }
			}
			/// <summary>
			/// Starts as the creation time, then gets replaced on read or whenever the entry is
			/// added or moved to the front.
			/// </summary>
			private DateTime _lastDate = DateTime.Now;
			public DateTime LastDate
			{
				get { return this._lastDate; }
				internal set { this._lastDate = value; }
			}

			public virtual void ReadFromXmlNode(XmlNode yNode)
			{
				this.ID = XmlHelper.GetAttributeValue<Guid>("ID", Guid.Empty, yNode);
				this.Name = XmlHelper.GetAttributeValue("Name", "", yNode);
				this.Description = XmlHelper.GetAttributeValue("Description", "", yNode);
				// A missing attribute yields DateTime.MinValue instead of the current time.
				this.LastDate = XmlHelper.GetAttributeValue("LastDate", DateTime.MinValue, yNode);
			}
			public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
			{
				XmlHelper.SetAttributeValue("ID", this.ID, yNode, yDocument);
				XmlHelper.SetAttributeValue("Name", this.Name, yNode, yDocument);
				XmlHelper.SetAttributeValue("Description", this.Description, yNode, yDocument);
				XmlHelper.SetAttributeValue("LastDate", this.LastDate, yNode, yDocument);
			}
		}
		private PELMETRASettingsHolder _mruInfoHolder = new PELMETRASettingsHolder();
		private int _maximumEntries = STANDARD_MAXIMUM_ENTRIES;

		/// <summary>
		/// Read on every add and passed to MRUInfoList.AddItem, so an override changes the capacity
		/// without touching the field.
		/// </summary>
		protected virtual int OnGetMaximumEntries()
		{
			return this._maximumEntries;
		}
		protected virtual object OnCreateFromMRUInfo(MRUInfo yMRUInfo)
		{ return null; }
		/// <summary>
		/// Returning null makes Refresh&lt;T&gt; do nothing; a subclass overrides this to map its
		/// own objects to entries.
		/// </summary>
		protected virtual MRUInfo OnCreateMRUInfoFrom(object yObject)
		{ return null; }
		protected virtual AnnotatedListItem OnCreateAnnotatedListItem(MRUInfo yMRUInfo)
		{
			return new AnnotatedListItem(yMRUInfo.Name, yMRUInfo.Description, yMRUInfo.ID);
		}
		protected virtual MRUInfo OnCreateFromAnnotatedListItem(AnnotatedListItem yALI)
		{
			// Tag must hold a boxed Guid: any other type throws InvalidCastException, and a null
			// Tag throws NullReferenceException on unboxing.
			return new MRUInfo(yALI.Name, yALI.Description, (Guid)yALI.Tag);
		}

		/// <summary>
		/// Builds a new list on each call, in the same most-recent-first order as the inner list.
		/// </summary>
		public AnnotatedList GetAnnotatedList()
		{
			AnnotatedList AnnotatedList = new AnnotatedList();
			foreach (MRUInfo mruinfo in this.MRUList.InnerList)
			{
				AnnotatedList.Add(this.OnCreateAnnotatedListItem(mruinfo));
			}
			return AnnotatedList;
		}
		public Guid[] GetIDsListe()
		{
			var lAnnotatedList = new List<Guid>();
			foreach (MRUInfo mruinfo in this.MRUList.InnerList)
			{
				lAnnotatedList.Add(mruinfo.ID);
			}
			return lAnnotatedList.ToArray();
		}

		/// <summary>
		/// Returns null if the "List" entry is not an MRUInfoList.
		/// </summary>
		public MRUInfoList MRUList => this._mruInfoHolder.HTSettings["List"] as MRUInfoList;

		public E2KMRUIDTaintedCollection() : this(STANDARD_MAXIMUM_ENTRIES) { }
		public E2KMRUIDTaintedCollection(int yMaximumEntries)
		{
			this._maximumEntries = yMaximumEntries;
		}
		public E2KMRUIDTaintedCollection(PELMETRAInfoScopeType yScopeTyp, string yObjectKeyPath) : this(STANDARD_MAXIMUM_ENTRIES, yScopeTyp, yObjectKeyPath) { }
		public E2KMRUIDTaintedCollection(int yMaximumEntries, PELMETRAInfoScopeType yScopeTyp, string yObjectKeyPath)
			: this(yMaximumEntries)
		{
			SetInfoNodeScopeAndPath(yScopeTyp, yObjectKeyPath);
		}
		/// <summary>
		/// The list is registered before the scope and path are set and the store is read.
		/// </summary>
		protected void SetInfoNodeScopeAndPath(PELMETRAInfoScopeType yScopeTyp, string yObjectKeyPath)
		{
			this._mruInfoHolder.RegisterObject("List", new MRUInfoList());
			this._mruInfoHolder.SetInfoNodeScopeAndPath(yScopeTyp, yObjectKeyPath);
			this.ReadFromSettingsStore();
		}

		public void ReadFromSettingsStore()
		{
			E2KGUIManager.SettingsStore.Manager.PELMETRAReadSettingsHolder(this._mruInfoHolder);
		}
		public void WriteToSettingsStore()
		{
			E2KGUIManager.SettingsStore.Manager.PELMETRAWriteSettingsHolder(this._mruInfoHolder);
		}
		public void Refresh<T>(T yObject)
		{
			MRUInfo info = this.OnCreateMRUInfoFrom(yObject);
			if (info != null)
			{
				this.Refresh(info);
			}
		}
		/// <summary>
		/// An ID already present is only moved to the front, keeping its Name and Description. A
		/// new ID goes through AddItem, which applies the capacity limit.
		/// </summary>
		protected void Refresh(MRUInfo yMRUInfo)
		{
			if (yMRUInfo != null)
			{
				if (this.MRUList.InnerList.ContainsID(yMRUInfo.ID))
				{
					this.SetMostRecentlyUsed(yMRUInfo.ID);
				}
				else
				{
					this.AddItem(yMRUInfo);
				}
			}
		}
		public void AddItem(AnnotatedListItem yItem)
		{
			if (yItem != null)
			{
				this.AddItem(this.OnCreateFromAnnotatedListItem(yItem));
			}
		}
		/// <summary>
		/// Each add writes the whole holder back to the settings store immediately.
		/// </summary>
		protected void AddItem(MRUInfo yMRUInfo)
		{
			if (yMRUInfo != null)
			{
				this.MRUList.AddItem(yMRUInfo, OnGetMaximumEntries());
				this.WriteToSettingsStore();
			}
		}
		/// <summary>
		/// Empty IDs are rejected here too, so no store write happens for them.
		/// </summary>
		protected void SetMostRecentlyUsed(Guid yID)
		{
			if (yID != Guid.Empty)
			{
				this.MRUList.SetMostRecentlyUsed(yID);
				this.WriteToSettingsStore();
			}
		}
	}
}
