using System;
using System.Collections;
using System.Xml;

// Mapping-Collection
namespace CALNETEC.Common.Mapping
{
  /// <summary>
  /// repräsentiert den Eintrag in einer MappingTable
  /// </summary>
  [Serializable]
  public class MappingEntry : IXmlNodeSaveable
  {
    private string _originalName = "";
    private string _mappedName = "";
    /// <summary>
    /// Konstruktor
    /// </summary>
    public MappingEntry() { }
    /// <summary>
    /// originaler Name
    /// </summary>
    public string OriginalName
    {
      get { return this._originalName; }
      set { this._originalName = value; }
    }
    /// <summary>
    /// gemappter Name
    /// </summary>
    public string MappedName
    {
      get { return this._mappedName; }
      set { this._mappedName = value; }
    }

    /// <summary>
    /// Missing attributes give "" rather than null, so GetKey can be called on entries read from
    /// XML.
    /// </summary>
    public void ReadFromXmlNode(XmlNode yNode)
    {
      this._originalName = XmlHelper.GetAttributeValue("OriginalName", "", yNode);
      this._mappedName = XmlHelper.GetAttributeValue("MappedName", "", yNode);
    }

    public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
    {
      XmlHelper.SetAttributeValue("OriginalName", this._originalName, yNode, yDocument);
      XmlHelper.SetAttributeValue("MappedName", this._mappedName, yNode, yDocument);
    }
  }

  /// <summary>
  /// eine einfache Vergleichsklasse zum Sortieren der MappingEntries in der MappingTable
  /// </summary>
  [Serializable]
  public class MappingEntryComparer : IComparer
  {
    private MappingTable _parentTable;
    private MappingEntryCompareType _compareType = MappingEntryCompareType.MappedName;

    /// <summary>
    /// instanziert den Vergleicher
    /// </summary>
    /// <param name="yParentTable">das MappingEntries beinhaltet</param>
    public MappingEntryComparer(MappingTable yParentTable)
    { this._parentTable = yParentTable; }

    /// <summary>
    /// gibt an, nach welcher Eigenschaft verglichen werden soll
    /// </summary>
    public MappingEntryCompareType CompareType
    {
      get { return this._compareType; }
      set { this._compareType = value; }
    }

    #region IComparer Member
    /// <summary>
    /// vergleicht zwei Objekte
    /// </summary>
    public int Compare(object x, object y)
    {
      MappingEntry e1 = x as MappingEntry;
      MappingEntry e2 = y as MappingEntry;

      if (e1 != null && e2 != null)
      {
        int result = 0;
        switch (_compareType)
        {
          case (MappingEntryCompareType.OringinalName) :
            // Case folding and culture come from the parent table at every call, so changing
            // CaseSensitive or CultureInfo changes the sort order.
            result = string.Compare(e1.OriginalName, e2.OriginalName, !_parentTable.CaseSensitive, this._parentTable.CultureInfo);
            break;
          case (MappingEntryCompareType.MappedName) :
            result = string.Compare(e1.MappedName, e2.MappedName, !_parentTable.CaseSensitive, this._parentTable.CultureInfo);
            break;
        }
            
        if (result == 0) //wenn noch immer zu gleich, nach anderem Name vergleichen
        {
          switch (_compareType)
          {
            case (MappingEntryCompareType.OringinalName) :
              result = string.Compare(e1.MappedName, e2.MappedName, !_parentTable.CaseSensitive, this._parentTable.CultureInfo);
              break;
            case (MappingEntryCompareType.MappedName) :
              result = string.Compare(e1.OriginalName, e2.OriginalName, !_parentTable.CaseSensitive, this._parentTable.CultureInfo);
              break;
          }
        }

        return result;
      }
      else if (e1 != null && e2 == null)
        return 1;
      else if (e1 == null && e2 != null)
        return -1;
      else if (e1 == null)
        return 0;
      else
        return 0;
    }

    #endregion
  }

  /// <summary>
  /// enthält eine Liste von MappingEntries zur Zuordnung von Names
  /// </summary>
  [Serializable]
  public class MappingTable : CollectionBase, IXmlNodeSaveable
  {
    /// <summary>
    /// Name comparisons and upper-casing use German (Austria) culture unless CultureInfo is set.
    /// </summary>
    private System.Globalization.CultureInfo _cultureInfo = new System.Globalization.CultureInfo("de-AT");
    private bool _caseSensitive = true;
    private Hashtable _htMappingEntryByOriginalName = new Hashtable();
    private Hashtable _htMappingEntryByMappedName = new Hashtable();

    /// <summary>
    /// erzeugt eine neue MappingTable
    /// </summary>
    public MappingTable() { }

    /// <summary>
    /// prüft, ob ein originalName enthalten ist
    /// </summary>
    /// <param name="yName">der Name, nach dem gesucht werden soll</param>
    public bool ContainsOriginalName(string yName)
    {
      // Lookups use the same trimmed (and, when not case-sensitive, upper-cased) key as the index,
      // so " A " finds "A".
      string key = this.GetKey(yName);
      return this._htMappingEntryByOriginalName.ContainsKey(key);
    }

    /// <summary>
    /// prüft ob ein MappedName enthalten ist
    /// </summary>
    /// <param name="yName">der nach dem gesucht werden soll</param>
    public bool ContainsMappedName(string yName)
    {
      string key = this.GetKey(yName);
      return this._htMappingEntryByMappedName.ContainsKey(key);
    }


    /// <summary>
    /// eine Mappingeinträge in die Liste aufnehmen
    /// </summary>
    /// <param name="yEntry">des aufzunehmende Eintrag</param>
    public void Add(MappingEntry yEntry)
    {
      // Going through List fires OnInsertComplete, which updates both indexes; changes made to
      // InnerList directly would bypass them.
      this.List.Add(yEntry);
    }

    /// <summary>
    /// mehrere Mappingeinträge in die Liste aufnehmen
    /// </summary>
    /// <param name="yEntries">die aufzunehmenden Einträge</param>
    public void AddRange(MappingEntry[] yEntries)
    {
      foreach (MappingEntry newEntry in yEntries)
      {
        this.List.Add(newEntry);
      }
    }

    /// <summary>
    /// einen MappingEntry an einer bestimmten Stelle einfügen
    /// </summary>
    /// <param name="yIndex">die Stelle an der eingefügt werden soll</param>
    /// <param name="yEntry">der einzufügende Eintrag</param>
    public void Insert(int yIndex, MappingEntry yEntry)
    {
      this.List.Insert(yIndex, yEntry);
    }

    /// <summary>
    /// einen MappingEntry nach seinem OriginalName aus der Liste enthfernen
    /// </summary>
    /// <param name="yOriginalName">der Name des Entries</param>
    public void RemoveByOriginalName(string yOriginalName)
    {
      // Removing from List fires OnRemoveComplete as well, which clears the index slots again only
      // where they still point to this entry.
      string key = this.GetKey(yOriginalName);
      MappingEntry entry = this._htMappingEntryByOriginalName[key] as MappingEntry;

      if (entry != null)
      {
        string mappedKey = this.GetKey(entry.MappedName);
        if (this._htMappingEntryByMappedName[this.GetKey(entry.MappedName)] == entry)
          this._htMappingEntryByMappedName.Remove(mappedKey);
        this._htMappingEntryByOriginalName.Remove(key);

        this.List.Remove(entry);
      }
    }

    /// <summary>
    /// einen MappingEntry nach seinem MappedName aus der Liste entfernen
    /// </summary>
    /// <param name="yMappedName">der gemappte Name des Entries</param>
    public void RemoveByMappedName(string yMappedName)
    {
      string key = this.GetKey(yMappedName);
      MappingEntry entry = this._htMappingEntryByMappedName[key] as MappingEntry;
      if (entry != null)
      {
        string origKey = this.GetKey(entry.OriginalName);
        if (this._htMappingEntryByMappedName[this.GetKey(entry.MappedName)] == entry)
          this._htMappingEntryByMappedName.Remove(key);
        this._htMappingEntryByOriginalName.Remove(origKey);

        this.List.Remove(entry);
      }
    }

    /// <summary>
    /// holt einen MappingEntry anhand seines MappedName
    /// </summary>
    /// <param name="yMappedName">der MappedName des Entries</param>
    /// <returns>der gefundene Entry oder null</returns>
    public MappingEntry GetByMappedName(string yMappedName)
    {
      string key = this.GetKey(yMappedName);
      MappingEntry entry = this._htMappingEntryByMappedName[key] as MappingEntry;
      return entry;
    }

    /// <summary>
    /// holt einen MappingEntry anhand seines OriginalName
    /// </summary>
    /// <param name="yOriginalName">der OriginalName des Entries</param>
    /// <returns>der gefundene Entry oder null</returns>
    public MappingEntry GetByOriginalName(string yOriginalName)
    {
      string key = this.GetKey(yOriginalName);
      MappingEntry entry = this._htMappingEntryByOriginalName[key] as MappingEntry;
      return entry;
    }

    /// <summary>
    /// sortiert die Liste der MappingEntries nach einem bestimmten Kriterium
    /// </summary>
    /// <param name="yCompareType">nach welcher Eigenschaft sortiert werden soll (OriginalName oder MappedName)</param>
    public void Sort(MappingEntryCompareType yCompareType)
    {
      MappingEntryComparer comparer = new MappingEntryComparer(this);
      comparer.CompareType = yCompareType;
      // Sorting changes only the order; the indexes are keyed by name, so they stay valid.
      this.InnerList.Sort(comparer);
    }

    /// <summary>
    /// holt den angegebenen Eintrag in der Liste
    /// </summary>
    new public MappingEntry this[int yIndex]
    {
      get { return this.List[yIndex] as MappingEntry; }
      set { this.List[yIndex] = value; }
    }

    /// <summary>
    /// gibt an, ob die Namen case-sensitiv sind
    /// </summary>
    public bool CaseSensitive
    {
      get { return this._caseSensitive; }
      set { this._caseSensitive = value; }
    }

    /// <summary>
    /// gibt die für Namensvergleiche und Sortierungen zu verwendende CultureInfo an
    /// </summary>
    public System.Globalization.CultureInfo CultureInfo
    {
      get { return this._cultureInfo; }
      set { this._cultureInfo = value; }
    }

    /// <summary>
    /// A null name throws here, so entries must carry non-null names before they are added or
    /// looked up. Example when not case-sensitive: " Abc " becomes "ABC".
    /// </summary>
    private string GetKey(string yText)
    {
      if (this._caseSensitive) return yText.Trim();
      else return yText.Trim().ToUpper(this._cultureInfo);
    }


    #region Housekeeping für die schnelleren HashTables

    /// <summary>
    /// For duplicate keys the last added entry wins the index slot; the earlier entry stays in the
    /// list but can only be reached by index.
    /// </summary>
    private void HandleAdd(object yEntry)
    {
      MappingEntry entry = yEntry as MappingEntry;
      if (entry != null)
      {
        this._htMappingEntryByMappedName[this.GetKey(entry.MappedName)] = entry;
        this._htMappingEntryByOriginalName[this.GetKey(entry.OriginalName)] = entry;
      }
    }

    private void HandleRemove(object yEntry)
    {
      MappingEntry entry = yEntry as MappingEntry;
      if (entry != null)
      {
        string mappedKey = this.GetKey(entry.MappedName);
        // The slot is only cleared when it still holds this entry, so removing an entry that had
        // lost its slot to a duplicate leaves the other entry findable.
        if (this._htMappingEntryByMappedName[mappedKey] == entry)
          this._htMappingEntryByMappedName.Remove(mappedKey);
        string origKey = this.GetKey(entry.OriginalName);
        if (this._htMappingEntryByOriginalName[origKey] == entry)
          this._htMappingEntryByOriginalName.Remove(origKey);
      }
    }
  
    #endregion

    #region interne Behandlung der Hashtables
    protected override void OnClearComplete()
    {
      base.OnClearComplete();
      this._htMappingEntryByMappedName.Clear();
      this._htMappingEntryByOriginalName.Clear();
    }
    protected override void OnInsertComplete(int index, object value)
    {
      base.OnInsertComplete(index, value);
      this.HandleAdd(value);
    }
    /// <summary>
    /// Replacing an entry by index removes the old entry's keys before adding the new one's, so a
    /// replacement with the same name stays indexed.
    /// </summary>
    protected override void OnSetComplete(int index, object oldValue, object newValue)
    {
      base.OnSetComplete(index, oldValue, newValue);
      this.HandleRemove(oldValue);
      this.HandleAdd(newValue);
    }
    protected override void OnRemoveComplete(int index, object value)
    {
      base.OnRemoveComplete(index, value);
      this.HandleRemove(value);
    }

    /// <summary>
    /// synchronisiert die Liste der MappingEntry und die Hashtables
    /// </summary>
    public void ResyncEntries()
    {
      _htMappingEntryByMappedName.Clear();
      _htMappingEntryByOriginalName.Clear();

      foreach (MappingEntry entry in this.List)
      {
        this.HandleAdd(entry);
      }
    }

    #endregion

    #region IXmlNodeSaveable Members

    /// <summary>
    /// Entries are appended to what is already there; the table is not cleared first. Child nodes
    /// with other names are ignored.
    /// </summary>
    public void ReadFromXmlNode(System.Xml.XmlNode yNode)
    {
      foreach (System.Xml.XmlNode node in yNode.ChildNodes)
      {
        if (node.LocalName == "MappingEntry")
        {

          MappingEntry newEntry = new MappingEntry();
          newEntry.ReadFromXmlNode(node);
          this.Add(newEntry);
        }
      }
    }

    /// <summary>
    /// Writes one "MappingEntry" child per entry in current list order, which is the shape
    /// ReadFromXmlNode reads back.
    /// </summary>
    public void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
    {
      foreach (MappingEntry entry in this.List)
      {
        System.Xml.XmlNode entryNode = XmlHelper.CreateSubNode("MappingEntry", yNode, yDocument);
        entry.WriteToXmlNode(entryNode, yDocument);
      }
    }

    #endregion
  }
}
