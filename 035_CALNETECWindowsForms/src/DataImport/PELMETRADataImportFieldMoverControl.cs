using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListControls;


namespace CALNETEC.Windows.Forms.DataImport
{
  /// <summary>
  /// Steuerung für Datensatz-Eingabe
  /// </summary>
  public class PELMETRADataImportFieldMoverControl : PELMETRAListViewItemMoverControl
  {
    /// <summary>
    /// Key object for this event in the inherited Events list, so handlers live there and not in a
    /// delegate field of this class.
    /// </summary>
    object _eventKeyDefinitionSelected = new object();
    /// <summary>
    /// Meldung bei Auslösung von DefinitionSelected.
    /// </summary>
    public event PELMETRADataImportFieldDefinitionEventHandler DefinitionSelected
    {
      add { Events.AddHandler(_eventKeyDefinitionSelected, value); }
      remove { Events.RemoveHandler(_eventKeyDefinitionSelected, value); }
    }

    /// <summary>
    /// Ermittelt, ob der Event {0} genutzt wird.
    /// </summary>
    /// <returns>Ausgabe</returns>
    protected bool IsHookedDefinitionSelected()
    {
      // True as soon as at least one handler is attached to DefinitionSelected.
      return (Events[_eventKeyDefinitionSelected] != null);
    }

    /// <summary>
    /// Löst den Event ::aus::
    /// </summary>
    private void RaiseDefinitionSelected(object ySender, PELMETRADataImportFieldDefinitionEventArgs yArgs)
    {
      // The handler is read from the Events list at raise time, so handlers added or removed
      // before this call are honoured.
      PELMETRADataImportFieldDefinitionEventHandler handler = Events[_eventKeyDefinitionSelected] as PELMETRADataImportFieldDefinitionEventHandler;
      if (handler != null)
        handler(ySender, yArgs);
    }


    /// <summary>
    /// Separate key object, so DefinitionRemoved handlers are kept apart from DefinitionSelected
    /// handlers.
    /// </summary>
    object _eventKeyDefinitionRemoved = new object();
    /// <summary>
    /// Meldung bei Auslösung von DefinitionRemoved.
    /// </summary>
    public event PELMETRADataImportFieldDefinitionEventHandler DefinitionRemoved
    {
      add { Events.AddHandler(_eventKeyDefinitionRemoved, value); }
      remove { Events.RemoveHandler(_eventKeyDefinitionRemoved, value); }
    }

    /// <summary>
    /// Ermittelt, ob der Event {0} genutzt wird.
    /// </summary>
    /// <returns>Ausgabe</returns>
    protected bool IsHookedDefinitionRemoved()
    {
      return (Events[_eventKeyDefinitionRemoved] != null);
    }

    /// <summary>
    /// Löst den Event ::aus::
    /// </summary>
    private void RaiseDefinitionRemoved(object ySender, PELMETRADataImportFieldDefinitionEventArgs yArgs)
    {
      PELMETRADataImportFieldDefinitionEventHandler handler = Events[_eventKeyDefinitionRemoved] as PELMETRADataImportFieldDefinitionEventHandler;
      if (handler != null)
        handler(ySender, yArgs);
    }

    /// <summary>
    /// Hidden from the designer and never written into form code; the value is rebuilt from the
    /// selection list on every read.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PELMETRADataImportFieldDefinition[] SelectedDefinitions
    {
      // Tags of the items in the selection list, in the order they appear in that list.
      get { return NativeSelectionList.PELMETRAGetItemTags<PELMETRADataImportFieldDefinition>(); }
    }

    public void SetSelectedDefinitions(IEnumerable<PELMETRADataImportFieldDefinition> yDefinitions)
    {
      // The selection is cleared first, so the result holds only the given definitions and not a
      // union with the previous selection.
      PELMETRAResetSelection();
      MoveItemsToSelection(yDefinitions);
    }

    public void SetupListLiewItemSource(PELMETRADataImportFieldDefinitionCollection yCollection)
    {
      // One list item per definition; the item's Tag is the definition instance itself.
      List<PELMETRADataImportFieldMoverListViewItem> LVIC = new List<PELMETRADataImportFieldMoverListViewItem>();
      foreach (var DEF in yCollection.Definitions)
        LVIC.Add(new PELMETRADataImportFieldMoverListViewItem(DEF));
      PELMETRASetListLiewItemSource(LVIC.ToArray());
    }


    /// <summary>
    /// Konstruktor.
    /// </summary>
    public PELMETRADataImportFieldMoverControl()
    {
      Name = "PELMETRADataImportFieldMoverControl";
      // Bulk operations are switched off only at run time; in the designer the base setting stays.
      if (CALNETECRunMode.Active)
      {
        AllowBulkOperations = false;
      }
    }

    /// <summary>
    /// Lädt die Auswahlliste ( Where-Bedingung ) aus dem übergebenen XML-Text.
    /// </summary>
    /// <param name="yXMLText">XML-Text.</param>
    protected override void OnPELMETRALoadSelectionFromXML(string yXMLText)
    {
      base.OnPELMETRALoadSelectionFromXML(yXMLText);

      // The XML is parsed into a fresh collection; only its column indexes and identity are used
      // to pick items from the source list.
      var DEFS = new PELMETRADataImportFieldDefinitionCollection();
      XmlHelper.FillFromStringAsXmlDocument(DEFS, yXMLText);

      // The selection is reset before moving, otherwise items from an earlier load would remain
      // selected.
      PELMETRAResetSelection();
      MoveItemsToSelection(DEFS.Definitions);
    }

    private void MoveItemsToSelection(IEnumerable<PELMETRADataImportFieldDefinition> yDefinitions)
    {
      foreach (var DEF in yDefinitions)
      {
        MoveItemToSelection(DEF);
      }
    }

    /// <summary>
    /// Verschiebt einen Eintrag von der Liste zurück in die Auswahl.
    /// </summary>
    /// <param name="def">Eingabe-Definition.</param>
    public void MoveItemToSelection(PELMETRADataImportFieldDefinition def)
    {
      // The item is looked up in the source list only, so a definition that is unknown or already
      // selected yields null and is skipped without error.
      var LVI = NativeSourceList.PELMETRAGetItemByTag<PELMETRADataImportFieldMoverListViewItem>(def);
      if (LVI == null)
        return;
      // The column index is copied from the given definition onto the item's own definition, which
      // may be a different instance (for example one read from XML), so the assigned import column
      // survives the move.
      LVI.DEF.ColumnIndex = def.ColumnIndex;
      PELMETRAMoveItemToSelection(LVI);
    }

    /// <summary>
    /// Nach dem hinzufügen des Eintrags zur Auswahl.
    /// </summary>
    /// <param name="e">Eventargs.</param>
    protected override void OnPELMETRAItemMovedToSelection(CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemEventArgs e)
    {

      base.OnPELMETRAItemMovedToSelection(e);


      // Only items tagged with a definition are refreshed and reported; other items just get the
      // base behaviour.
      var DEF = e.Item.Tag as PELMETRADataImportFieldDefinition;
      if (DEF != null)
      {
        // This item tot selection
        e.Item.RefreshEffective();
        RaiseDefinitionSelected(this, new PELMETRADataImportFieldDefinitionEventArgs(DEF));
      }
    }

    /// <summary>
    /// Verschiebt einen Eintrag von der Auswahl in die Quelle zurück.
    /// </summary>
    /// <param name="def">Eingabe-Definition.</param>
    public void RemoveItemFromSelection(PELMETRADataImportFieldDefinition def)
    {
      var LVI = NativeSelectionList.PELMETRAGetItemByTag<PELMETRADataImportFieldMoverListViewItem>(def);
      if (LVI == null)
        return;
      PELMETRARemoveItemFromSelection(LVI);
    }

    /// <summary>
    /// Ermittelt den Index, an den der [yItem] wieder in die Liste einzufügen ist.
    /// </summary>
    /// <param name="yItem">Aktuelles Item.</param>
    /// <returns>Ausgbe.</returns>
    protected override int OnPELMETRAGetIndexForReAddItemToSource(CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItem yItem)
    {
      // Definitions go back to the position given by their SourceIndex, so the source list keeps
      // its original order.
      var DEF = yItem.Tag as PELMETRADataImportFieldDefinition;

      if (DEF != null)
        return GetListViewItemIndexAfterSourceIndex(DEF.SourceIndex);

      return base.OnPELMETRAGetIndexForReAddItemToSource(yItem);
    }

    /// <summary>
    /// Nach dem entfernen des Eintrags von der Auswahl.
    /// </summary>
    /// <param name="e">Eventargs.</param>
    protected override void OnPELMETRAItemRemovedFromSelection(CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemEventArgs e)
    {
      base.OnPELMETRAItemRemovedFromSelection(e);


      var DEF = e.Item.Tag as PELMETRADataImportFieldDefinition;
      if (DEF != null)
      {
        // The clone is taken before ColumnIndex is reset, so handlers receive the column index the
        // definition had while it was selected.
        var ClonedDEF = DeepCloner.Clone(DEF) as PELMETRADataImportFieldDefinition;

        // This item removed from selection
        DEF.ColumnIndex = -1;
        e.Item.RefreshEffective();
        RaiseDefinitionRemoved(this, new PELMETRADataImportFieldDefinitionEventArgs(ClonedDEF));
      }
    }

    /// <summary>
    /// Returns the list position of the first source item whose SourceIndex is greater than ix, or
    /// -1 if there is none. Example: with source items having SourceIndex 0, 2 and 5 and ix = 3,
    /// the result is 2, the position of the item with 5.
    /// </summary>
    private int GetListViewItemIndexAfterSourceIndex(int ix)
    {
      var LVIs = NativeSourceList.PELMETRAGetItems<PELMETRADataImportFieldMoverListViewItem>();
      foreach (var LVI in LVIs)
      {
        if (LVI.DEF.SourceIndex > ix)
          return LVI.Index;
      }
      return -1;
    }


    /// <summary>
    /// Speichern der Liste als XML.
    /// </summary>
    protected override string OnPELMETRASaveSelectionToXML()
    {
      var DEFS = new PELMETRADataImportFieldDefinitionCollection();
      // AddDefinition renumbers SourceIndex on the definition objects themselves, so the selected
      // definitions get 0..n-1 in selection order.
      foreach (var DEF in NativeSelectionList.PELMETRAGetItemTags<PELMETRADataImportFieldDefinition>())
        DEFS.AddDefinition(DEF);

      // An empty selection is saved as an empty string and not as an empty XML document.
      if (DEFS.Count > 0)
        return XmlHelper.WriteToStringAsXmlDocument(DEFS);
      else
        return "";
    }

  }
}
