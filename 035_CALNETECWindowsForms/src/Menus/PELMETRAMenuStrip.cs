using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace CALNETEC.Windows.Forms.Menus
  {
  /// <summary>
  /// Erweiterte Menüleiste, deren Mitglieder von PELMETRAMenuItem abgeleitet sind.
  /// </summary>
  public class PELMETRAMenuStrip : MenuStrip, IE2KMenuEventsHandler, CALNETEC.Common.IIDTaintedObject
    {
    /// <summary>
    /// Konstruktor
    /// </summary>
    public PELMETRAMenuStrip()
      {
      }

    /// <summary>
    /// Each event gets its own key object, so handlers are stored apart in the control's Events
    /// list; a shared key would merge the two handler chains.
    /// </summary>
    private object _eventKeyPELMETRABeforePopup        = new object();
    private object _eventKeyPELMETRAMenuItemClicked = new object();

    /// <summary>
    /// Color.Empty means no border is drawn; any other colour makes OnPaint draw a frame in that
    /// colour.
    /// </summary>
    private Color _borders = Color.Empty;

    /// <summary>
    /// Event PELMETRAMenuItemClicked eines Menüelementes wird durchgereicht.
    /// </summary>
    public event PELMETRAMenuItemClickedEventHandler PELMETRAMenuItemClicked
      {
      add
        {
        this.Events.AddHandler(_eventKeyPELMETRAMenuItemClicked, value);
        }
      remove
        {
        this.Events.RemoveHandler(_eventKeyPELMETRAMenuItemClicked, value);
        }
      }

    /// <summary>
    /// Abfrage, ob spezielles Event benutzt wird.
    /// </summary>
    protected bool IsHookedPELMETRAMenuItemClicked()
      {
      return Events[_eventKeyPELMETRAMenuItemClicked] != null;
      }

    /// <summary>
    /// Auslöser für spezielles Event
    /// </summary>
    /// <param name="ySender">Objekt, welches das Event ausgelöst hat.</param>
    /// <param name="yArgs">Argumente.</param>
    private void RaisePELMETRAMenuItemClicked(object ySender, PELMETRAMenuItemClickedEventArgs yArgs)
      {      
      // The handler is read into a local once, so the delegate checked for null is the same one
      // that is called, even if handlers are removed in between.
      PELMETRAMenuItemClickedEventHandler aHandler = Events[_eventKeyPELMETRAMenuItemClicked] as PELMETRAMenuItemClickedEventHandler;
      if (aHandler != null)
        {
        aHandler(ySender, yArgs);
        }
      }

    /// <summary>
    /// Event, welches aufgetreten die sein könnte, wenn das Kontextmenü erscheinen soll. Kontextmenü kann durch rufendes Programm
    /// unterdrückt werden, da PELMETRAMenuItem:OnPELMETRABeforePopUp ausgelöst wird.
    /// </summary>
    public event CancelEventHandler PELMETRABeforePopup 
      {
      add
        {
        this.Events.AddHandler(_eventKeyPELMETRABeforePopup, value);
        }
      remove
        {
        this.Events.RemoveHandler(_eventKeyPELMETRABeforePopup , value);
        }
      }

    /// <summary>
    /// Abfrage, ob spezielles Event benutzt wird.
    /// </summary>
    protected bool IsHookedPELMETRABeforePopup()
      {
      return Events[_eventKeyPELMETRABeforePopup] != null;
      }

    /// <summary>
    /// Auslöser für spezielles Event
    /// </summary>
    /// <param name="ySender">Objekt, welches das Event ausgelöst hat.</param>
    /// <param name="yArgs">Argumente.</param>
    private void RaisePELMETRABeforePopup(object ySender, System.ComponentModel.CancelEventArgs yArgs)
      {      
      System.ComponentModel.CancelEventHandler aHandler = Events[_eventKeyPELMETRABeforePopup] as System.ComponentModel.CancelEventHandler;
      if (aHandler != null)
        {
        aHandler(ySender, yArgs);
        }
      }

    /// <summary>
    /// Returning null marks this strip as the top of the event chain, with no further owner to
    /// forward to.
    /// </summary>
    IE2KMenuEventsHandler IE2KMenuEventsHandler.PELMETRAEventsOwner
      {
      get
        {
        return null;
        }
      }

    /// <summary>
    /// Event, welches aufgetreten die sein könnte, wenn auf das Element geklickt wird.
    /// </summary>
    /// <param name="e">Events Parameter.</param>
    public virtual void OnPELMETRAMenuItemClicked(PELMETRAMenuItemClickedEventArgs e)
      {
      E2KGUIManager.DebugLog.AddIfActive("PELMETRAContextMenus", "PELMETRAMenuStrip.MenuItem.OnPELMETRAMenuItemClicked in {0}({1}): {2}({3}) - {4}", this.Name, this.ID, e.ClickedItem.Name, e.ClickedItem.ID, e.RethrowFromContextMenu);
      // While Locked, the click is only logged and no subscriber is notified.
      if (!Locked)
        {
        RaisePELMETRAMenuItemClicked(this, e);
        }
      }

    /// <summary>
    /// Event, welches aufgetreten die sein könnte, wenn das Kontextmenü erscheinen soll.
    /// </summary>
    /// <param name="e">Events Parameter.</param>
    public virtual void OnPELMETRABeforePopup(CancelEventArgs e)
      {    
      E2KGUIManager.DebugLog.AddIfActive("PELMETRAContextMenus", "PELMETRAMenuStrip.MenuItem.OnPELMETRABeforePopup in {0}({1})", this.Name, this.ID);
      // When locked, Cancel is forced to true so the popup never shows. Unlocked, subscribers
      // decide, and the caller's own Cancel value stays as it was unless a handler changes it.
      if (!Locked)
        {
        RaisePELMETRABeforePopup(this, e);
        }
      else
        {
        e.Cancel = true;
        }
      }

    /// <summary>
    /// Event, welches aufgetreten die sein könnte, wenn das Kontextmenü erscheinen soll.
    /// </summary>
    /// <param name="e">Events Parameter.</param>
    public virtual void OnE2KXAbleMenuItems(PELMETRAMenuItemEventArgs e)
      {
      E2KGUIManager.DebugLog.AddIfActive("PELMETRAContextMenus", "PELMETRAMenuStrip.MenuItem.OnE2KXAbleMenuItems in {0}({1})", this.Name, this.ID);
      // Assigning Enabled to itself runs the property setter again without changing the value.
      Enabled = Enabled;
      // Only PELMETRAMenuItem entries are passed on; separators and plain ToolStrip items are
      // skipped.
      foreach (PELMETRAMenuItem aItem in PELMETRAGetItemsArray())
        {
        aItem.OnE2KXAbleMenuItems(e);
        }
      }

    /// <summary>
    /// Gibt ein bestimmtes PELMETRAMenuItem zurück.
    /// </summary>
    /// <param name="yName">Name des Items.</param>
    /// <returns>PELMETRAMenuItem</returns>
    public PELMETRAMenuItem this[string yName]
      {
      get
        {
        return PELMETRAGetItem(yName);
        }
      }

    /// <summary>
    /// Gibt ein bestimmtes PELMETRAMenuItem zurück.
    /// </summary>
    /// <param name="yName">Name des Items.</param>
    /// <returns>PELMETRAMenuItem</returns>
    public PELMETRAMenuItem PELMETRAGetItem(string yName)
      {
      // Items[key] finds the first item with that Name. It returns null if no item has that name,
      // or if the match is not a PELMETRAMenuItem.
      return Items[yName] as PELMETRAMenuItem;
      }

    /// <summary>
    /// Gibt ein Array mit allen PELMETRAMenuItems zurück.
    /// </summary>    
    /// <returns>PELMETRAMenuItem[]</returns>
    public PELMETRAMenuItem[] PELMETRAGetItemsArray()
      {
      // A snapshot array lets callers add or remove strip items while they loop over the result.
      List<PELMETRAMenuItem> aItems = new List<PELMETRAMenuItem>();

      foreach (ToolStripItem aItem in Items)
        {
        PELMETRAMenuItem aMenuItem = aItem as PELMETRAMenuItem;
        if (aMenuItem != null)
          {
          aItems.Add(aMenuItem);
          }
        }

      return aItems.ToArray();        
      }

    /// <summary>
    /// A new Guid is made once for each instance and cannot be set, so it is not kept across
    /// restarts or designer serialisation.
    /// </summary>
    private Guid _id = Guid.NewGuid();
    /// <summary>
    /// Guid Schlüssel des Kontextmenüs.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Guid ID
      {
      get { return _id; }
      }

    private bool _locked = false;
    /// <summary>
    /// Menü gesperrt - keine Events werden ausgelöst wenn gesetzt. Nur lokal! Nicht in der Datenbank speicherbar!.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool Locked
      {
      get
        {
        return _locked;
        }
      set
        {
        _locked = value;
        }
      }

    /// <summary>
    /// Fügt ein neues Menüelement vom Typ Separator zu dem Kontextmenü hinzu.
    /// </summary>
    /// <param name="yName">Name des Elementes.</param>
    public ToolStripSeparator AddSeparator(string yName)
      {
      ToolStripSeparator aItem = new ToolStripSeparator();
      aItem.Name = yName;
      Items.Add(aItem);
      return aItem;
      }

    /// <summary>
    /// Fügt ein Item hinzu.
    /// </summary>
    /// <param name="yItem">einzufügendes Item.</param>
    public ToolStripMenuItem AddItem(ToolStripMenuItem yItem)
      {
      Items.Add(yItem);
      return yItem;
      }

    /// <summary>
    /// Fügt ein Item an einem bestimmten Index ein.
    /// </summary>
    /// <param name="yIndex">Index des einzufügenden Item.</param>
    /// <param name="yItem">einzufügendes Item.</param>
    public ToolStripMenuItem InsertItem(int yIndex, ToolStripMenuItem yItem)
      {
      Items.Insert(yIndex, yItem);
      return yItem;
      }

    /// <summary>
    /// Fügt ein Item vor dem Name bestimmten Item ein (nicht rekursiv!).
    /// </summary>
    /// <param name="yBeforeName">Name des vorherigen Items.</param>
    /// <param name="yItem">einzufügendes Item.</param>
    public ToolStripMenuItem AddItemBefore(string yBeforeName, ToolStripMenuItem yItem)
      {
      // IndexOfKey searches only the top level of Items. If no item has that name, yItem is
      // returned without being added.
      int aIndex = Items.IndexOfKey(yBeforeName);
      if (aIndex >= 0)
        {
        InsertItem(aIndex, yItem);
        }
      return yItem;
      }

    /// <summary>
    /// Fügt ein Item nach dem Name bestimmten Item ein (nicht rekursiv!).
    /// </summary>
    /// <param name="yAfterName">Name des Items nach welchem eingefügt werden soll.</param>
    /// <param name="yItem">einzufügendes Item.</param>
    public ToolStripMenuItem AddItemAfter(string yAfterName, ToolStripMenuItem yItem)
      {
      // Adding 1 puts the new item right after the match. If the match is the last item, the index
      // equals Count, which Insert accepts as an append.
      int aIndex = Items.IndexOfKey(yAfterName);
      if (aIndex >= 0)
        {
        InsertItem(aIndex + 1, yItem);
        }
      return yItem;
      }


    /// <summary>
    /// Fügt ein Item vor dem Name bestimmten Item ein (nicht rekursiv!).
    /// </summary>
    /// <param name="yBeforeName">Name des vorherigen Items.</param>
    /// <param name="yItem">einzufügendes Item.</param>
    public PELMETRAMenuItem PELMETRAAddBefore(string yBeforeName, PELMETRAMenuItem yItem)
      {
      AddItemBefore(yBeforeName, yItem);
      return yItem;
      }

    /// <summary>
    /// Fügt ein Item nach dem Name bestimmten Item ein (nicht rekursiv!).
    /// </summary>
    /// <param name="yAfterName">Name des Items nach welchem eingefügt werden soll.</param>
    /// <param name="yItem">einzufügendes Item.</param>
    public PELMETRAMenuItem PELMETRAAddAfter(string yAfterName, PELMETRAMenuItem yItem)
      {
      AddItemAfter(yAfterName, yItem);
      return yItem;
      }

    /// <summary>
    /// Fügt ein Item hinzu.
    /// </summary>
    /// <param name="yItem">einzufügendes Item.</param>
    public PELMETRAMenuItem PELMETRAAddItem(PELMETRAMenuItem yItem)
      {
      Items.Add(yItem);
      return yItem;
      }

    /// <summary>
    /// Fügt ein Item an Position ein.
    /// </summary>
    /// <param name="yIndex">Index des einzufügenden Item.</param>
    /// <param name="yItem">einzufügendes Item.</param>
    public PELMETRAMenuItem PELMETRAInsertItem(int yIndex, PELMETRAMenuItem yItem)
      {
      Items.Insert(yIndex, yItem);
      return yItem;
      }

    /// <summary>
    /// Fügt ein neues Item zu den Bestand hinzu.
    /// </summary>
    /// <param name="yName">Name des Elements.</param>
    /// <param name="yText">gewünschter Anzeigetext.</param>
    /// <param name="yShortcut">KeyboardShortcut.</param>
    /// <param name="yImageKeyPath">Bild.</param>    
    /// <param name="yToolTipText">Anzeigtext bzw. ToolTip des Menüelementes.</param>
    public PELMETRAMenuItem PELMETRAAddItem(string yName, string yText, Shortcut yShortcut, string yImageKeyPath, string yToolTipText)
      {
      PELMETRAMenuItem aItem = new PELMETRAMenuItem(yName, yText, yShortcut, yImageKeyPath, PELMETRASeparator.No, yToolTipText);
      PELMETRAAddItem(aItem);      
      return aItem;
      }

    /// <summary>
    /// Fügt ein neues Item zu den Bestand hinzu.
    /// </summary>
    /// <param name="yName">Name des Elements.</param>
    /// <param name="yText">gewünschter Anzeigetext.</param>
    /// <param name="yShortcutKeys">Tastenkürzel.</param>
    /// <param name="yImageKeyPath">Bild.</param>    
    /// <param name="yToolTipText">Anzeigtext bzw. ToolTip des Menüelementes.</param>
    public PELMETRAMenuItem PELMETRAAddItem(string yName, string yText, Keys yShortcutKeys, string yImageKeyPath, string yToolTipText)
      {
      PELMETRAMenuItem aItem = new PELMETRAMenuItem(yName, yText, yShortcutKeys, yImageKeyPath, PELMETRASeparator.No, yToolTipText);
      PELMETRAAddItem(aItem);      
      return aItem;
      }

    /// <summary>
    /// Entfernt alle Menüelemente und gibt sie frei.
    /// </summary>
    public void PELMETRAClearItemsAndDispose()
      {
      try
        {
        // The items are copied first, because disposing a ToolStripItem can remove it from its
        // owner's collection, and that would change Items during the loop.
        List<ToolStripItem> aItems = new List<ToolStripItem>();
        foreach (ToolStripItem aItem in Items)
          {
          aItems.Add(aItem);
          }
        foreach (ToolStripItem aItem in aItems)
          {
          aItem.Dispose();
          }
        // Items.Clear then removes anything still left after the disposals.
        Items.Clear();
        }
      catch (Exception ex)
        {
        // A failure is only logged, so the strip may be left partly cleared.
        CALNETEC.Common.DebugLogE.WriteLine(new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
        }
      }

    /// <summary>
    /// Entfernt alle Menüelemente, die mit gesuchter Zeichenkette beginnen und gibt sie frei.
    /// </summary>
    public void PELMETRAClearItemsAndDisposeWithNamePrefix(string yNamePrefix)
      {
      try
        {
        // The loop walks forward by index. After RemoveAt the next item moves into slot i, so i is
        // decreased to check that slot again. A null prefix makes StartsWith throw; the catch
        // below logs the error and ends the cleanup.
        for (int i = 0; i < Items.Count; i++)
          {
          ToolStripItem aItem = Items[i];
          if (aItem.Name.StartsWith(yNamePrefix))
            {
            // The item is removed before Dispose, so the index changes only through this removal.
            Items.RemoveAt(i);
            i--;
            aItem.Dispose();
            }
          }
        }
      catch (Exception ex)
        {
        CALNETEC.Common.DebugLogE.WriteLine(new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
        }
      }

    /// <summary>
    /// Importiert ein Item in die Leiste.
    /// </summary>
    /// <param name="yMenuItem">Das zu importierende Item.</param>
    /// <param name="yClone">true, wenn ein Klon importiert werden soll.</param>
    /// <param name="yTrapEvents">true, wenn Events gefangen werden sollen.</param>
    public void PELMETRAImportFromMenuItem(PELMETRAMenuItem yMenuItem, bool yClone, bool yTrapEvents)
      {
      // The strip takes its Name and Text from the source item before any items change, even when
      // the source has no children.
      this.Name = yMenuItem.Name;
      this.Text = yMenuItem.Text;

      PELMETRAMenuItem aMenuItem;
      if (yClone)
        {
        // With yClone false, the source item's own children are moved. Adding a ToolStripItem to
        // this strip takes it away from its earlier owner.
        aMenuItem = yMenuItem.PELMETRACloneFull(yTrapEvents);
        }
      else
        {
        aMenuItem = yMenuItem;
        }

      // The existing items are disposed before the import, so items held from an earlier import
      // cannot be used afterwards.
      PELMETRAClearItemsAndDispose();
      // The array is a snapshot, which keeps the loop safe while each child leaves aMenuItem as it
      // is added here.
      foreach (PELMETRAMenuItem aItem in aMenuItem.PELMETRAGetItemsArray())
        {
        PELMETRAAddItem(aItem);
        }
      }

    /// <summary>
    /// Zusätzliche Zeichenbehandlung - der Rand der Leiste wird gemäß Borders mit einem Rahmen gezeichnet.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnPaint(PaintEventArgs e)
      {
      base.OnPaint(e);
      // The border is drawn after base painting so that it sits on top of the rendered items.
      if (_borders != Color.Empty)
        {
        // Bounds is given in the parent's coordinates, while e.Graphics uses the strip's own
        // client coordinates, so the frame moves by the strip's Location.
        PELMETRAGraphics.DrawRectangle(e.Graphics, _borders, this.Bounds);
        }
      }

    /// <summary>
    /// Zusätzliche Zeichenbehandlung des Hintergrunds.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnPaintBackground(PaintEventArgs e)
      {
      base.OnPaintBackground(e);
      }
    }
  }
