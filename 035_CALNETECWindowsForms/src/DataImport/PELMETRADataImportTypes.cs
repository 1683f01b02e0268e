using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using CALNETEC.Common;


namespace CALNETEC.Windows.Forms.DataImport
{
  /// <summary>
  /// Event-Argumente mit einer Eingabe-Definition.
  /// </summary>
  public class PELMETRADataImportFieldDefinitionEventArgs : EventArgs
  {
    /// <summary>
    /// Holds the reference that was passed in; no copy is made here.
    /// </summary>
    private PELMETRADataImportFieldDefinition _definition = null;
    /// <summary>
    /// Konstruktor.
    /// </summary>
    /// <param name="yDefinition">Parametername.</param>
    public PELMETRADataImportFieldDefinitionEventArgs(PELMETRADataImportFieldDefinition yDefinition)
    {
      _definition = yDefinition;
    }
    /// <summary>
    /// Definition.
    /// </summary>
    public PELMETRADataImportFieldDefinition Definition { get { return _definition; } }
  }

  /// <summary>
  /// List order is the order used for SourceIndex, XML output and all lookups.
  /// </summary>
  [Serializable]
  public class PELMETRADataImportFieldDefinitionCollection : IXmlNodeSaveable, IEnumerable
  {
    List<PELMETRADataImportFieldDefinition> _list = new List<PELMETRADataImportFieldDefinition>();

    /// <summary>
    /// Get Enumerator.
    /// </summary>
    /// <returns>Enumerator für die Liste.</returns>
    public IEnumerator GetEnumerator()
    {
      // Non-generic enumerator over the live list; changing the list while enumerating makes the
      // enumerator throw.
      return _list.GetEnumerator();
    }

    /// <summary>
    /// Liefert die DAEN-Definition zum CAPTION-Namen.
    /// Über die Liste.
    /// </summary>
    /// <param name="yColumnName">CAPTION-Name.</param>
    /// <returns>DAEN-Definition oder null, wenn der Name nicht gefunden wird.</returns>
    public PELMETRADataImportFieldDefinition this[string yColumnName]
    {
      get
      {
        return GetDefinition(yColumnName);
      }
    }

    /// <summary>
    /// Liefert die DAEN-Definition zum Index.
    /// Durch alle Instanzen laufend.
    /// </summary>
    /// <param name="yIndex">Index.</param>
    /// <returns>DAEN-Definition zum Index.</returns>
    public PELMETRADataImportFieldDefinition this[int yIndex]
    {
      get
      {
        // A position outside 0..Count-1 throws ArgumentOutOfRangeException.
        return InnerList[yIndex];
      }
    }

    private List<PELMETRADataImportFieldDefinition> InnerList
    {
      get
      {
        return _list;
      }
    }

    /// <summary>
    /// Liefert die Anzahl Eingabefelder.
    /// </summary>
    public int Count
    {
      get
      {
        return _list.Count;
      }
    }

    /// <summary>
    /// Löscht die DAEN-Liste.
    /// </summary>
    public void ClearList()
    {
      _list.Clear();
    }

    /// <summary>
    /// Fügt einzelne Einträge zur DAEN hinzu.
    /// </summary>
    public void AddRange(IEnumerable<PELMETRADataImportFieldDefinition> yDefs)
    {
      _list.AddRange(yDefs);
    }

    public void SetRange(IEnumerable<PELMETRADataImportFieldDefinition> yDefs)
    {
      _list.SetRange(yDefs);
    }

    /// <summary>
    /// Returns a snapshot array, so the collection can be changed while enumerating this; the
    /// definition objects are still shared.
    /// </summary>
    public IEnumerable<PELMETRADataImportFieldDefinition> Definitions { get { return _list.ToArray(); } }

    /// <summary>
    /// Liefert die DAEN-Definition zu einem CAPTION-Namen und/oder InstanzName.
    /// </summary>
    /// <param name="yColumnName">CAPTION-Name.</param>
    /// <param name="yInstanceName">Instanz-Name.. Bei Angabe einer nicht leeren Zeichenfolge wird zusätzlich auf die Instanz getestet.</param>
    /// <returns>DAEN-Definition oder null, wenn der Name nicht gefunden wird.</returns>
    public PELMETRADataImportFieldDefinition GetDefinition(string yColumnName, string yInstanceName = "")
    {
      foreach (PELMETRADataImportFieldDefinition DEF in InnerList)
      {
        // An empty instance name matches every instance; the first match in list order wins.
        if (yInstanceName != "" && DEF.InstanceName != yInstanceName)
          continue;

        if (DEF.ColumnName == yColumnName)
          return DEF;
      }

      return null;
    }

    /// <summary>
    /// Liefert die DAEN-Definition zum ColumnIndex einer importierten Datei.
    /// </summary>
    /// <param name="yColumnIndex">ColumnIndex.</param>
    /// <returns>DAEN-Definition oder null, wenn der ColumnIndex nicht gefunden wird.</returns>
    public PELMETRADataImportFieldDefinition GetDefinitionByColumnIndex(int yColumnIndex)
    {
      // The first match in list order is returned. Searching for -1 finds the first definition
      // that has no import column.
      foreach (PELMETRADataImportFieldDefinition DEF in InnerList)
      {
        if (DEF.ColumnIndex == yColumnIndex)
          return DEF;
      }

      return null;
    }

    /// <summary>
    /// Liefert den CAPTION-Namen einer ColumnIndex-DAEN-Definition.
    /// </summary>
    /// <param name="yColumnIndex">ColumnIndex.</param>
    /// <returns>CAPTION-Name oder leere Zeichenfolge.</returns>
    public string GetColumnNameByColumnIndex(int yColumnIndex)
    {
      foreach (PELMETRADataImportFieldDefinition DEF in InnerList)
      {
        if (DEF.ColumnIndex == yColumnIndex)
          return DEF.ColumnName;
      }

      // An empty string means no definition has this column index.
      return "";
    }


    public void RenumberSourceIndex()
    {
      // Renumbers SourceIndex to 0..n-1 in list order, overwriting any earlier values.
      int iSourceIndex = 0;
      foreach (PELMETRADataImportFieldDefinition DEF in InnerList)
      {
        DEF.SourceIndex = iSourceIndex++;
      }
    }

    /// <summary>
    /// Liefert die Listen- Position der DAEN-Definition zu einem CAPTION-Namen und/oder InstanzName.
    /// </summary>
    /// <param name="yColumnName">CAPTION-Name.</param>
    /// <param name="yInstanceName">Instanz-Name.. Bei Angabe einer nicht leeren Zeichenfolge wird zusätzlich auf die Instanz getestet.</param>
    /// <returns>Listen-Position oder -1, wenn der Name nicht gefunden wird.</returns>
    public int GetIndex(string yColumnName, string yInstanceName = "")
    {
      int r = -1;
      foreach (PELMETRADataImportFieldDefinition DEF in InnerList)
      {
        // r is counted before the instance filter, so it stays the position in the whole list even
        // when entries are skipped.
        r++;
        if (yInstanceName != "" && DEF.InstanceName != yInstanceName)
          continue;

        if (DEF.ColumnName == yColumnName)
          return r;
      }

      return -1;
    }

    /// <summary>
    /// Liefert die Listen- Position der DAEN-Definition zu einem CAPTION-Namen und/oder InstanzName.
    /// </summary>
    /// <param name="yDefinition">DAEN-Definition, deren CAPTION-Name und Instanz-Name gesucht werden.</param>
    /// <returns>Listen-Position oder -1, wenn der Name nicht gefunden wird.</returns>
    public int GetIndex(PELMETRADataImportFieldDefinition yDefinition)
    {
      // The definition's own instance name is used, so an empty instance name matches a definition
      // of any instance with the same column name.
      return GetIndex(yDefinition.ColumnName, yDefinition.InstanceName);
    }

    /// <summary>
    /// Erzeugt eine Datenquelle für ListView oder ComboBox.
    /// </summary>
    public AnnotatedList GetDataSource()
    {
      AnnotatedList DS = new AnnotatedList();

      foreach (var DEF in this.Definitions)
      {
        // Each item uses the column name as its key and as its display text.
        DS.Add(new AnnotatedListItem(DEF.ColumnName, "", DEF.ColumnName));
      }

      return DS;
    }

    /// <summary>
    /// Liefert die Spaltennamen aller Definitionen.
    /// </summary>
    public string[] GetColumnNamesList()
    {
      List<string> L = new List<string>();
      foreach (var DEF in this.Definitions)
        L.Add(DEF.ColumnName);
      return L.ToArray();
    }

    /// <summary>
    /// Sorgt dafür, dass alle Definitionen einen SotrIndex nach Sortierreihenfolge haben.
    /// </summary>
    public void EnsureSourceIndizes()
    {
      // ---   ---   ---   ---   ---   ---   ---   ---   ---   ---   ---   ---
      // fix distinct SortPositions
      int si = 0;
      // Runs on every add, so SourceIndex always equals the list position. Example: adding a third
      // definition gives it 2 and resets the first two to 0 and 1.
      foreach (var DEF in this.Definitions)
        DEF.SourceIndex = si++;
    }

    /// <summary>
    /// Fügt einen neueb Datensatz zur Collection hinzu.
    /// </summary>
    /// <param name="yDefinition">PELMETRADataImportFieldDefinition.</param>
    /// <returns>Die hinzugefügte Definition.</returns>
    public PELMETRADataImportFieldDefinition AddDefinition(PELMETRADataImportFieldDefinition yDefinition)
    {
      // The same instance is stored and its SourceIndex is overwritten by the renumbering, even if
      // it also belongs to another collection.
      _list.Add(yDefinition);
      EnsureSourceIndizes();
      return yDefinition;
    }

    /// <summary>
    /// Fügt der Collection einen neuen Boolean-Eintrag hinzu.
    /// </summary>
    /// <param name="yInstanceName">Interne Instanz-Bezeichnung für Gruppierung.</param>
    /// <param name="yColumnName">Name des Eingabe-Datenfeldes.</param>
    /// <param name="yMandatory">Muss Eingabe ausgefüllt sein?</param>
    public PELMETRADataImportFieldDefinition AddBoolean(string yInstanceName, string yColumnName, bool yDefaultValue, bool yMandatory = false)
    {
      // A Boolean default is stored as "J" or "N".
      var DEF = new PELMETRADataImportFieldDefinition(yInstanceName, yColumnName, PELMETRADataImportFieldDataType.Boolean, yDefaultValue ? "J" : "N", yMandatory, "", "");
      return AddDefinition(DEF);
    }

    /// <summary>
    /// Fügt der Collection einen neuen String-Eintrag hinzu.
    /// </summary>
    /// <param name="yInstanceName">Interne Instanz-Bezeichnung für Gruppierung.</param>
    /// <param name="yColumnName">Name des Eingabe-Datenfeldes.</param>
    /// <param name="yDefaultValue">Default-Wert.</param>
    /// <param name="yMandatory">Muss Eingabe ausgefüllt sein?</param>
    /// <param name="yMinLength">Min. Länge in Zeichen.</param>
    /// <param name="yMaxLength">Max. Länge in Zeichen.</param>
    public PELMETRADataImportFieldDefinition AddString(string yInstanceName, string yColumnName, string yDefaultValue = "", bool yMandatory = false, Int32 yMinLength = 0, Int32 yMaxLength = 0)
    {
      // Minimum and maximum are stored as text; 0 is the default for both.
      var DEF = new PELMETRADataImportFieldDefinition(yInstanceName, yColumnName, PELMETRADataImportFieldDataType.String, yDefaultValue, yMandatory, yMinLength.E2XToStringZ(), yMaxLength.E2XToStringZ());
      return AddDefinition(DEF);
    }

    /// <summary>
    /// Fügt der Collection einen neuen Integer-Eintrag hinzu.
    /// </summary>
    /// <param name="yInstanceName">Interne Instanz-Bezeichnung für Gruppierung.</param>
    /// <param name="yColumnName">Name des Eingabe-Datenfeldes.</param>
    /// <param name="yDefaultValue">Default-Wert.</param>
    /// <param name="yMandatory">Muss Eingabe ausgefüllt sein?</param>
    /// <param name="yMinimum">Min. zulässiger Wert.</param>
    /// <param name="yMaximum">Max. zulässiger Wert.</param>
    public PELMETRADataImportFieldDefinition AddInteger(string yInstanceName, string yColumnName, Int32 yDefaultValue = 0, bool yMandatory = false, Int32 yMinimum = 0, Int32 yMaximum = 0)
    {
      var DEF = new PELMETRADataImportFieldDefinition(yInstanceName, yColumnName, PELMETRADataImportFieldDataType.Integer, yDefaultValue.E2XToStringZ(), yMandatory, yMinimum.E2XToStringZ(), yMaximum.E2XToStringZ());
      return AddDefinition(DEF);
    }

    /// <summary>
    /// Fügt der Collection einen neuen LongInteger-Eintrag hinzu.
    /// </summary>
    /// <param name="yInstanceName">Interne Instanz-Bezeichnung für Gruppierung.</param>
    /// <param name="yColumnName">Name des Eingabe-Datenfeldes.</param>
    /// <param name="yDefaultValue">Default-Wert.</param>
    /// <param name="yMandatory">Muss Eingabe ausgefüllt sein?</param>
    /// <param name="yMinimum">Min. zulässiger Wert.</param>
    /// <param name="yMaximum">Max. zulässiger Wert.</param>
    public PELMETRADataImportFieldDefinition AddLongInteger(string yInstanceName, string yColumnName, long yDefaultValue = 0, bool yMandatory = false, long yMinimum = 0, long yMaximum = 0)
    {
      var DEF = new PELMETRADataImportFieldDefinition(yInstanceName, yColumnName, PELMETRADataImportFieldDataType.LongInteger, yDefaultValue.E2XToStringZ(), yMandatory, yMinimum.E2XToStringZ(), yMaximum.E2XToStringZ());
      return AddDefinition(DEF);
    }

    /// <summary>
    /// Fügt der Collection einen neuen Decimal-Eintrag hinzu.
    /// </summary>
    /// <param name="yInstanceName">Interne Instanz-Bezeichnung für Gruppierung.</param>
    /// <param name="yColumnName">Name des Eingabe-Datenfeldes.</param>
    /// <param name="yDefaultValue">Default-Wert.</param>
    /// <param name="yMandatory">Muss Eingabe ausgefüllt sein?</param>
    /// <param name="yMinimum">Min. zulässiger Wert.</param>
    /// <param name="yMaximum">Max. zulässiger Wert.</param>
    public PELMETRADataImportFieldDefinition AddDecimal(string yInstanceName, string yColumnName, Decimal yDefaultValue = 0, bool yMandatory = false, Decimal yMinimum = 0, Decimal yMaximum = 0)
    {
      var DEF = new PELMETRADataImportFieldDefinition(yInstanceName, yColumnName, PELMETRADataImportFieldDataType.Decimal, yDefaultValue.E2XToStringZ(), yMandatory, yMinimum.E2XToStringZ(), yMaximum.E2XToStringZ());
      return AddDefinition(DEF);
    }

    /// <summary>
    /// Fügt der Collection einen neuen Double-Eintrag hinzu.
    /// </summary>
    /// <param name="yInstanceName">Interne Instanz-Bezeichnung für Gruppierung.</param>
    /// <param name="yColumnName">Name des Eingabe-Datenfeldes.</param>
    /// <param name="yDefaultValue">Default-Wert.</param>
    /// <param name="yMandatory">Muss Eingabe ausgefüllt sein?</param>
    /// <param name="yMinimum">Min. zulässiger Wert.</param>
    /// <param name="yMaximum">Max. zulässiger Wert.</param>
    public PELMETRADataImportFieldDefinition AddDouble(string yInstanceName, string yColumnName, Double yDefaultValue = 0, bool yMandatory = false, Double yMinimum = 0, Double yMaximum = 0)
    {
      var DEF = new PELMETRADataImportFieldDefinition(yInstanceName, yColumnName, PELMETRADataImportFieldDataType.Double, yDefaultValue.E2XToStringZ(), yMandatory, yMinimum.E2XToStringZ(), yMaximum.E2XToStringZ());
      return AddDefinition(DEF);
    }

    /// <summary>
    /// Fügt der Collection einen neuen Datums-Eintrag hinzu.
    /// </summary>
    /// <param name="yInstanceName">Interne Instanz-Bezeichnung für Gruppierung.</param>
    /// <param name="yColumnName">Name des Eingabe-Datenfeldes.</param>
    /// <param name="yMandatory">Muss Eingabe ausgefüllt sein?</param>
    public PELMETRADataImportFieldDefinition AddDate(string yInstanceName, string yColumnName, bool yMandatory = false)
    {
      // Date and Guid entries get no default and no limits.
      var DEF = new PELMETRADataImportFieldDefinition(yInstanceName, yColumnName, PELMETRADataImportFieldDataType.DateTime, "", yMandatory, "", "");
      return AddDefinition(DEF);
    }

    /// <summary>
    /// Fügt der Collection einen neuen Guid-Eintrag hinzu.
    /// </summary>
    /// <param name="yInstanceName">Interne Instanz-Bezeichnung für Gruppierung.</param>
    /// <param name="yColumnName">Name des Eingabe-Datenfeldes.</param>
    /// <param name="yMandatory">Muss Eingabe ausgefüllt sein?</param>
    public PELMETRADataImportFieldDefinition AddGuid(string yInstanceName, string yColumnName, bool yMandatory = false)
    {
      var DEF = new PELMETRADataImportFieldDefinition(yInstanceName, yColumnName, PELMETRADataImportFieldDataType.Guid, "", yMandatory, "", "");
      return AddDefinition(DEF);
    }


    /// <summary>
    /// Konstruktor.
    /// </summary>
    public PELMETRADataImportFieldDefinitionCollection()
    {
    }
    /// <summary>
    /// Konstruktor.
    /// </summary>
    public PELMETRADataImportFieldDefinitionCollection(IEnumerable<PELMETRADataImportFieldDefinition> yInitial)
    {
      // The given definitions are taken as they are; SourceIndex is not renumbered here.
      this.SetRange(yInitial);
    }

    /// <summary>
    /// Lädt die DAEN- Daten aus einem XmlNode.
    /// </summary>
    /// <param name="yNode">XmlNode.</param>
    public void ReadFromXmlNode(XmlNode yNode)
    {
      // The list is cleared first, so reading replaces the content. Child nodes not named
      // "FieldDefinition" are ignored, and SourceIndex is kept as read, not renumbered.
      InnerList.Clear();

      foreach (XmlNode Node in yNode.ChildNodes)
      {
        if (Node.LocalName == "FieldDefinition")
        {
          PELMETRADataImportFieldDefinition DEF = new PELMETRADataImportFieldDefinition();
          DEF.ReadFromXmlNode(Node);
          InnerList.Add(DEF);
        }
      }
    }

    /// <summary>
    /// Speichert die DAEN- Daten in einem XmlNode.
    /// </summary>
    /// <param name="yNode">XmlNode.</param>
    /// <param name="yDocument">XmlDocumet.</param>
    public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
    {
      foreach (PELMETRADataImportFieldDefinition DEF in InnerList)
      {
        // One "FieldDefinition" child per definition, in list order, so reading it back gives the
        // same order.
        XmlNode Node = XmlHelper.CreateSubNode("FieldDefinition", yNode, yDocument);
        DEF.WriteToXmlNode(Node, yDocument);
      }
    }

  }
}
