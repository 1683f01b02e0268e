using System;
using System.Collections.Generic;
using System.Xml;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Settings
{
	/// <summary>
	/// Most recently used names (paths, URLs, search texts), newest first. Like
	/// E2KMRUIDTaintedCollection, but the entries are told apart by their name. Without a scope
	/// and path the list is only kept in memory.
	/// </summary>
	[Serializable]public class E2KMRUNamesCollection
	{
		public static int STANDARD_MAXIMUM_ENTRIES = 20;
		public int MaximumEntries => this._maximumEntries;

		[Serializable]
		public class MRUInfoList : IXmlNodeSaveable
		{
			private List<MRUInfo> _liste = new List<MRUInfo>();
			public List<MRUInfo> InnerList => this._liste;

			public int IndexOfName(string yName)
			{
				return this._liste.FindIndex(m => m.Name == yName);
			}

			/// <summary>
			/// A repeated name is taken out first so that it appears only once, at the front; the
			/// list keeps at most yMaximumEntries items.
			/// </summary>
			public void AddItem(MRUInfo yMRUInfo, int yMaximumEntries)
			{
				if (yMRUInfo != null)
				{
					int index = this.IndexOfName(yMRUInfo.Name);
					if (index >= 0)
					{
						this._liste.RemoveAt(index);
					}
					while (this._liste.Count > 0 && this._liste.Count >= yMaximumEntries)
					{
						this._liste.RemoveAt(this._liste.Count - 1);
					}
					yMRUInfo.LastDate = DateTime.Now;
					this._liste.Insert(0, yMRUInfo);
				}
			}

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
		public class MRUInfo : IXmlNodeSaveable
		{
			public MRUInfo() { }
			public MRUInfo(string yName, string yDescription)
			{
				this.Name = yName;
				this.Description = yDescription;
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
			private DateTime _lastDate = DateTime.Now;
			public DateTime LastDate
			{
				get { return this._lastDate; }
				internal set { this._lastDate = value; }
			}

			public virtual void ReadFromXmlNode(XmlNode yNode)
			{
				this.Name = XmlHelper.GetAttributeValue("Name", "", yNode);
				this.Description = XmlHelper.GetAttributeValue("Description", "", yNode);
				this.LastDate = XmlHelper.GetAttributeValue("LastDate", DateTime.MinValue, yNode);
			}
			public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
			{
				XmlHelper.SetAttributeValue("Name", this.Name, yNode, yDocument);
				XmlHelper.SetAttributeValue("Description", this.Description, yNode, yDocument);
				XmlHelper.SetAttributeValue("LastDate", this.LastDate, yNode, yDocument);
			}
		}

		private PELMETRASettingsHolder _mruInfoHolder = null;
		private MRUInfoList _mruList = new MRUInfoList();
		private int _maximumEntries = STANDARD_MAXIMUM_ENTRIES;

		public MRUInfoList MRUList => this._mruList;

		public int Count => this._mruList.InnerList.Count;

		public E2KMRUNamesCollection() : this(STANDARD_MAXIMUM_ENTRIES) { }
		public E2KMRUNamesCollection(int yMaximumEntries)
		{
			this._maximumEntries = yMaximumEntries;
		}
		public E2KMRUNamesCollection(PELMETRAInfoScopeType yScopeTyp, string yObjectKeyPath) : this(STANDARD_MAXIMUM_ENTRIES, yScopeTyp, yObjectKeyPath) { }
		public E2KMRUNamesCollection(int yMaximumEntries, PELMETRAInfoScopeType yScopeTyp, string yObjectKeyPath)
			: this(yMaximumEntries)
		{
			this._mruInfoHolder = new PELMETRASettingsHolder();
			this._mruInfoHolder.RegisterObject("List", this._mruList);
			this._mruInfoHolder.SetInfoNodeScopeAndPath(yScopeTyp, yObjectKeyPath);
			this.ReadFromSettingsStore();
		}

		/// <summary>
		/// Without a settings holder (no scope and path given) there is nothing to read or write.
		/// </summary>
		public void ReadFromSettingsStore()
		{
			if (this._mruInfoHolder != null)
			{
				E2KGUIManager.SettingsStore.Manager.PELMETRAReadSettingsHolder(this._mruInfoHolder);
			}
		}
		public void WriteToSettingsStore()
		{
			if (this._mruInfoHolder != null)
			{
				E2KGUIManager.SettingsStore.Manager.PELMETRAWriteSettingsHolder(this._mruInfoHolder);
			}
		}

		public string[] GetNamesListe()
		{
			var lNames = new List<string>();
			foreach (MRUInfo mruinfo in this._mruList.InnerList)
			{
				lNames.Add(mruinfo.Name);
			}
			return lNames.ToArray();
		}

		/// <summary>
		/// The newest name, or "" when the list is empty.
		/// </summary>
		public string GetFirstEntryName()
		{
			return this.Count > 0 ? this._mruList.InnerList[0].Name : "";
		}

		public AnnotatedList GetAnnotatedList()
		{
			AnnotatedList lAnnotatedList = new AnnotatedList();
			foreach (MRUInfo mruinfo in this._mruList.InnerList)
			{
				lAnnotatedList.Add(new AnnotatedListItem(mruinfo.Name, mruinfo.Description, mruinfo.Name));
			}
			return lAnnotatedList;
		}

		/// <summary>
		/// Puts the name in front and writes the list to the store straight away.
		/// </summary>
		public void AddItem(string yName, string yDescription)
		{
			this._mruList.AddItem(new MRUInfo(yName, yDescription), this._maximumEntries);
			this.WriteToSettingsStore();
		}
		public void AddItem(AnnotatedListItem yItem)
		{
			if (yItem != null)
			{
				this.AddItem(yItem.Name, yItem.Description);
			}
		}
	}
}
