/*
 * Shows a scrollable stack of notification items, one child control per message, inside a popup
 * form, and turns user actions into confirm, open or operation requests. New messages come from
 * the notification queue through FillFromQueuedNotification and AddNotificationListItem, which
 * replaces any item that has the same ItemID. Double-clicks and context menu choices call the
 * OnNotify methods, which store a request in timerNotification's Tag and start it. The tick passes
 * the request to E2KGUIManager.Notifications, removes what it reports as confirmed, and hides the
 * viewer once the list is empty. Public entry points re-invoke themselves on the UI thread when
 * called from another thread.
 */
namespace CALNETEC.Windows.Forms.Notifications
{
  // --- using's ---

  using System;
  using System.Drawing;
  using System.Windows.Forms;
  using System.Collections.Generic;
  using System.Linq;
  using System.ComponentModel;

  using CALNETEC.Common;

  using CALNETEC.Windows.Forms.Menus;
  using CALNETEC.Windows.Forms.Images;


  /// <summary>
  /// Selection follows MultiSelect (false by default), and while the mouse is over an item or the
  /// context menu is open, the parent popup's auto-hide timer is paused.
  /// </summary>
  public class PELMETRANotificationListControl : PELMETRABorderedControl, IE2KGUILayoutSetAwareControl
  {
    // --- IMPLEMENTATION OF IE2KGUILayoutAwareControl ---
    #region IE2KGUILayoutAwareControl Members

    public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
    {
      // Forwards the layout set to child controls that implement the layout interface, after
      // switching to the UI thread if needed.
      this.OnPELMETRAApplyGUILayoutSet(yRefreshType);
    }

    protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
    {
      if (InvokeRequired)
      {
        // Invoke blocks until the UI thread has run the same method, so children are only touched
        // on their own thread.
        this.Invoke(new PELMETRAApplyGUILayoutSetDelegate(OnPELMETRAApplyGUILayoutSet), new object[] { yRefreshType });
        return;
      }

      foreach (Control tmpControl in this.ControlsArray)
      {
        IE2KGUILayoutSetAwareControl layoutAwareControl = tmpControl as IE2KGUILayoutSetAwareControl;
        if (layoutAwareControl != null)
        {
          layoutAwareControl.PELMETRAApplyGUILayoutSet(yRefreshType);
        }
      }
    }

    #endregion

    // --- parent viewer 

    private IE2KNotificationViewer ParentViewer
    {
      get
      {
        // Null when the control is not hosted in a form that implements IE2KNotificationViewer.
        return this.ParentForm as IE2KNotificationViewer;
      }
    }

    // --- MULTI SELECT ---

    #region MultiSelect

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("PELMETRANotificationList")]
    [DefaultValue(false)]
    public bool MultiSelect 
    {
      get
      {
        return _multiSelect;
      }
      set
      {
        _multiSelect = value;
      }
    }
    private bool _multiSelect = false;

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool SingleSelect
    {
      get
      {
        return !this.MultiSelect;
      }
    }

    #endregion

    // --- TOOLTIP ---

    internal PELMETRAToolTip ToolTip
    {
      get
      {
        return this.toolTip;
      }
    }

    // --- ContextMenu Visible Info ---

    #region ContextMenu Visible Info

    private PELMETRANotificationControlPopupMenu ctxMenu;
    /// <summary>
    /// Message that was under the mouse when the context menu opened; click handlers use it because
    /// MouseOverItem is cleared on MouseLeave once the pointer moves onto the menu.
    /// </summary>
    private PELMETRANotificationMessage _lastMessage = null;

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool IsContextMenuShowing
    {
      get
      {
        // False when the menu was never created, which is the case outside run mode.
        return this.ctxMenu != null && this.ctxMenu.Visible;
      }
    }

    #endregion

    // --- ITEMS ---

    #region Items

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int Count
    {
      get
      {
        // Counts only notification items, because Items skips other child controls.
        return this.Items.Length;
      }
    }

    private PELMETRANotificationListItem[] Items
    {
      get
      {
        // Builds a new array on each call, so callers can remove controls from Controls while
        // looping over the result.
        List<PELMETRANotificationListItem> result = new List<PELMETRANotificationListItem>();
        foreach (Control ctrl in Controls)
        {
          if (ctrl is PELMETRANotificationListItem)
          {
            result.Add(ctrl as PELMETRANotificationListItem);
          }
        }

        return result.ToArray();
      }
    }

    private PELMETRANotificationListItem GetItemByID(Guid yID)
    {
      foreach (Control ctrl in Controls)
      {
        PELMETRANotificationListItem item = ctrl as PELMETRANotificationListItem;
        if (item != null)
        {
          if (item.NotificationMessage.ID == yID)
          {
            return item;
          }
        }
      }

      return null;
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    private PELMETRANotificationListItem GetItemByItemID(Guid yItemID)
    {
      foreach (Control ctrl in this.Controls)
      {
        PELMETRANotificationListItem item = ctrl as PELMETRANotificationListItem;
        if (item != null)
        {
          if (item.NotificationMessage.ItemID == yItemID)
          {
            return item;
          }
        }
      }

      return null;
    }

    #endregion

    #region MouseOver

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    internal PELMETRANotificationListItem MouseOverItem 
    {
      get
      {
        return this._mouseOverItem;
      }
      set
      {
        this._mouseOverItem = value;
      }
    }
    private PELMETRANotificationListItem _mouseOverItem = null;

    #endregion

    // --- Get Messages ---

    private PELMETRANotificationMessage[] GetMessages()
    {
      // Collects the message of every notification item, in child control order.
      List<PELMETRANotificationMessage> results = new List<PELMETRANotificationMessage>();
      foreach (Control ctrl in this.Controls)
      {
        PELMETRANotificationListItem item = ctrl as PELMETRANotificationListItem;
        if (item != null)
        {
          results.Add(item.NotificationMessage);
        }
      }

      return results.ToArray();
    }

    private PELMETRANotificationMessage[] GetMessages(string[] yMessageTypeNames)
    {
      // Keeps only items whose Message.MessageTypeName is in the given list; an empty list gives
      // an empty result.
      List<string> typeNames = new List<string>(yMessageTypeNames);
      List<PELMETRANotificationMessage> results = new List<PELMETRANotificationMessage>();
      foreach (Control ctrl in this.Controls)
      {
        PELMETRANotificationListItem item = ctrl as PELMETRANotificationListItem;
        if (item != null)
        {
          if (typeNames.Contains(item.Message.MessageTypeName))
          {
            results.Add(item.NotificationMessage);
          }
        }
      }

      return results.ToArray();
    }

    // --- CONSTRUCTOR ---

    public PELMETRANotificationListControl()
    {
      // The context menu is built only in run mode, so at design time ctxMenu stays null and items
      // get no context menu.
      InitializeComponent();

      if (CALNETECRunMode.Active)
      {
        this.ctxMenu = new PELMETRANotificationControlPopupMenu(this.components);
        this.ctxMenu.PELMETRAHandleMenuOperation += new PELMETRAContextMenuHandleOperationEventHandler(ctxMenu_PELMETRAHandleMenuOperation);
        this.ctxMenu.Opened += new EventHandler(ctxMenu_Opened);
        this.ctxMenu.Closed += new ToolStripDropDownClosedEventHandler(ctxMenu_Closed); 
      }
    }

    #region Mouse

    protected override void OnMouseClick(MouseEventArgs e)
    {
      base.OnMouseClick(e);

      // A click on the list's own surface, outside any item, clears the selection in single-select
      // mode.
      if (this.SingleSelect)
      {
        this.PELMETRAClearSelectedItems();
      }
    }

    internal void OnContainsMouse(PELMETRANotificationListItem yMouseOverItem)
    {
      // The auto-hide timer runs only when no item is under the mouse; while the menu is open it
      // is left paused, because ctxMenu_Opened stopped it and ctxMenu_Closed restarts it.
      this._mouseOverItem = yMouseOverItem;
      if (!this.IsContextMenuShowing)
      {
        PELMETRAFormNotificationPopup popup = this.ParentForm as PELMETRAFormNotificationPopup;
        if (popup != null)
        {
          popup.SetAutoHideTimerActive(this._mouseOverItem == null);
        }
      }
    }

    private void ctxMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
    {
      PELMETRAFormNotificationPopup popup = this.ParentForm as PELMETRAFormNotificationPopup;
      if (popup != null)
      {
        // Closing the menu restarts auto-hide even if the pointer is still over an item.
        popup.SetAutoHideTimerActive(true);
      }
    }

    private void ctxMenu_Opened(object sender, EventArgs e)
    {
      PELMETRAFormNotificationPopup popup = this.ParentForm as PELMETRAFormNotificationPopup;
      if (popup != null)
      {
        popup.SetAutoHideTimerActive(false);
      }
    }

    /// <summary>
    /// BeforePopup fits the menu to the message under the mouse and stores it in _lastMessage;
    /// MenuItemClick then acts on that stored message, and most branches clear it afterwards.
    /// </summary>
    private void ctxMenu_PELMETRAHandleMenuOperation(object sender, PELMETRAContextMenuHandleOperationEventArgs e)
    {
      // Get messageType from who triggered the context menus. 
      PELMETRANotificationMessage item = null;
      if (this.MouseOverItem != null)
      {
        item = this.MouseOverItem.Message;
      }

      switch (e.OperationTyp)
      {
        case PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.BeforePopup:

          foreach (PELMETRAMenuItem tmpItem in this.ctxMenu.PELMETRAGetItemsArray())
          {
            // Extra operation items from the previous popup are recognised by their Tag and
            // removed, so items from an earlier message do not pile up.
            if (tmpItem.Tag is PELMETRANotificationMessageAdditionalOperation)
            {
              this.ctxMenu.PELMETRARemoveMenuItem(tmpItem);
            }
          }

          bool showOpenItem;
          this._lastMessage = item;
          if (item != null)
          {
            showOpenItem = true;
            // An empty OperationText hides the Open entry for this message.
            if (item.OperationText == "") { showOpenItem = false; }

            this.ctxMenu.biOpen.Text = item.OperationText;
            this.ctxMenu.biOpen.ImageKeyPath = item.OperationImagKeyPath;

            if (item.AdditionalOperations.Count > 0)
            {
              foreach (PELMETRANotificationMessageAdditionalOperation tmpOp in item.AdditionalOperations)
              {
                // Each additional operation is inserted before the CONFIRM entry and tagged with
                // its operation, so the default click branch can find it again.
                PELMETRAMenuItem tmpMenuItem = this.ctxMenu.PELMETRAAddBefore("CONFIRM", tmpOp.OperationKeyName, tmpOp.Text, Shortcut.None, tmpOp.OperationImagKeyPath, tmpOp.Separator ? PELMETRASeparator.No : PELMETRASeparator.Yes, tmpOp.ToolTipText);
                tmpMenuItem.Tag = tmpOp;
              }
            }
          }
          else
          {
            showOpenItem = true;
            this.ctxMenu.biOpen.Text = @"Öffnen";
            this.ctxMenu.biOpen.ImageKeyPath = PELMETRAImageNames.NOTIFICATIONS.Apply;
          }

          this.ctxMenu.biOpen.Visible = (this.MouseOverItem != null) && showOpenItem;
          this.ctxMenu.biConfirm.Enabled = (this.MouseOverItem != null);
          // Confirm all depends only on the list not being empty, not on the mouse position.
          this.ctxMenu.biConfirmAll.Enabled = (this.Count > 0);
          break;
        case PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.MenuItemClick:
          switch (e.ClickedMenuItem.Name)
          {
            case "OPEN":
              if (this._lastMessage != null)
              {
                this.OnNotifyItemOpen(this._lastMessage);
              }
              this._lastMessage = null;
              break;
            case "CONFIRM":
              if (this._lastMessage != null)
              {
                this.OnNotifyItemConfirmed(this._lastMessage);
              }
              this._lastMessage = null;
              break;
            case "CONFIRMALL":
              this.OnNotifyAllItemsConfirmed(false);
              // After confirming everything the viewer is hidden, whether or not any item is left.
              this.ParentViewer.DoHide(); // hier wird nach Bearbeitung alles weg gemacht.
              break;
            case "CLOSE":
              this.ParentViewer.DoHide();
              break;
            default:
              // Any entry other than the four fixed ones is handled only if its Tag holds an
              // additional operation.
              if (e.ClickedMenuItem.Tag is PELMETRANotificationMessageAdditionalOperation)
              {
                if (this._lastMessage != null)
                {
                  this.OnNotifyItemOperation(this._lastMessage, e.ClickedMenuItem.Tag as PELMETRANotificationMessageAdditionalOperation);
                }
                this._lastMessage = null;
              }
              break;
          }

          break;
      }
    }

    // --- TIMER ---

    private void timerNotification_Tick(object sender, EventArgs e)
    {
      // The timer is stopped first, so each start gives exactly one tick.
      this.StopNotificationTimer();

      PELMETRANotificationMessageHandleEventArgs args = this.timerNotification.Tag as PELMETRANotificationMessageHandleEventArgs;

      if (this._uiEvents.Enabled)
      {
        // The handler fills in args.ConfirmResult, which decides what is removed from the list
        // below.
        E2KGUIManager.Notifications.OnPELMETRAHandleNotificationMessageEvent(args);

        if (args.ConfirmResult.ConfirmedAndRemoved)
        {
          this.OnRemoveListItem(args.Message.ID);
          // A confirm can also cover other message types; items of those types are removed too, by
          // type name.
          if (args.ConfirmResult.AdditionalConfirmedMessageTypeNames.Length > 0)
          {
            this.OnRemoveItemsByType(args.ConfirmResult.AdditionalConfirmedMessageTypeNames.ToArray());
          }
        }
      }

      // Runs even when UI events are disabled, so an empty list always ends with the viewer
      // hidden.
      if (this.Count == 0)
      {
        this.ParentViewer.DoHide();
      }
    }

    private void StartNotificationTimer(PELMETRANotificationMessageHandleEventArgs yArgs)
    {
      // Re-invokes itself on the UI thread and returns if a thread switch was needed.
      if (this.InvokeOnlyIfRequired(() => { this.StartNotificationTimer(yArgs); })) { return; }

      // Stopping before setting Tag means a second request that arrives before the tick replaces
      // the pending one, so only the latest request is handled.
      this.timerNotification.Stop();
      // The interval is 100 ms, so the request is handled shortly after the click or menu event
      // has finished, not inside it.
      this.timerNotification.Interval = 100; // as fast a possible close the form 
      this.timerNotification.Tag = yArgs;
      this.timerNotification.Start();
    }

    private void StopNotificationTimer()
    {
      if (this.InvokeOnlyIfRequired(() => { this.StopNotificationTimer(); })) { return; }

      this.timerNotification.Stop();
    }


    #endregion

    #region Actions which can be triggered on time

    internal void OnNotifyItemOpen(PELMETRANotificationMessage yMessage)
    {
      if (this.InvokeOnlyIfRequired(() =>{this.OnNotifyItemOpen(yMessage);})) { return; }

      if (this._uiEvents.Enabled)
      {
        // Opening a message also confirms it: the request carries both the Confirm and Open flags.
        this.StartNotificationTimer(new PELMETRANotificationMessageHandleEventArgs(yMessage, PELMETRANotificationActionType.Confirm | PELMETRANotificationActionType.Open, null));
      }
    }

    private void OnNotifyItemConfirmed(PELMETRANotificationMessage yMessage)
    {
      if (this.InvokeOnlyIfRequired(() => { this.OnNotifyItemConfirmed(yMessage); })) { return; }

      if (this._uiEvents.Enabled)
      {
        this.StartNotificationTimer(new PELMETRANotificationMessageHandleEventArgs(yMessage, PELMETRANotificationActionType.Confirm, null));
      }
    }

    internal void OnNotifyItemOperation(PELMETRANotificationMessage yMessage, PELMETRANotificationMessageAdditionalOperation yOperation)
    {
      if (this.InvokeOnlyIfRequired(() => { this.OnNotifyItemOperation(yMessage, yOperation); })) { return; }

      if (this._uiEvents.Enabled)
      {
        // Confirm is added unless the operation sets SuppressConfirm; for example, with
        // SuppressConfirm true only StartOperation is sent and the item stays unless the handler
        // reports it removed.
        PELMETRANotificationActionType actionType = PELMETRANotificationActionType.StartOperation;
        if (!yOperation.SuppressConfirm)
        {
          actionType = actionType | PELMETRANotificationActionType.Confirm;
        }

        this.StartNotificationTimer(new PELMETRANotificationMessageHandleEventArgs(yMessage, actionType, yOperation));
      }
    }

    private void OnNotifyAllItemsConfirmed(bool yIsAutoConfirm)
    {
      if (this.InvokeOnlyIfRequired(() =>{this.OnNotifyAllItemsConfirmed(yIsAutoConfirm);})) { return; }

      // If auto confirm remove also from popup. 
      if (this._uiEvents.Enabled)
      {
        // Duplicate groups overwrites 
        List<Guid> deferredIDs = new List<Guid>();
        // Sends all messages in one call; only the IDs it returns are removed from this list, and
        // yIsAutoConfirm is false from the menu and true from PELMETRAAutoConfirmAllMessages.
        deferredIDs.AddRange(E2KGUIManager.Notifications.PELMETRAConfirmNotificationMessages(this.GetMessages(), yIsAutoConfirm, true));

        this.OnRemoveItems(deferredIDs.ToArray());
      }
    }

    private void OnNotifyItemsConfirmedByType(string yMessageTypeName, bool yIsAutoConfirm)
    {
      if (this.InvokeOnlyIfRequired(() => { this.OnNotifyItemsConfirmedByType(yMessageTypeName, yIsAutoConfirm); })) { return; }

      // If auto confirm remove also from popup. 
      if (this._uiEvents.Enabled)
      {
        // Duplicate groups overwrites 
        List<Guid> deferredIDs = new List<Guid>();
        // Same flow as confirming all, limited to messages of one type; the single name is wrapped
        // into an array for GetMessages.
        deferredIDs.AddRange(E2KGUIManager.Notifications.PELMETRAConfirmNotificationMessages(this.GetMessages(yMessageTypeName.PELMETRAToOneArray(false)), yIsAutoConfirm, true));

        this.OnRemoveItems(deferredIDs.ToArray());
      }
    }

    private void OnRemoveListItem(Guid yID)
    {
      // Removes and disposes only the first item with this message ID; the popup is resized only
      // if something was removed.
      if (this.InvokeOnlyIfRequired(() => { this.OnRemoveListItem(yID); })) { return; }

      using (this._uiEvents.PushPopSection())
      {
        bool resize = false;

        // Items is a fresh array, so removing from Controls inside this loop does not disturb the
        // loop.
        foreach (PELMETRANotificationListItem item in this.Items)
        {
          if (item.Message.ID == yID)
          {
            base.Controls.Remove(item);
            item.Dispose();
            resize = true;
            break;
          }
        }

        if (resize)
        {
          PELMETRAFormNotificationPopup popup = this.ParentForm as PELMETRAFormNotificationPopup;
          if (popup != null)
          {
            popup.DoResizeAndReposition();
          }
        }
      }
    }

    private void OnRemoveItems(Guid[] yIDs)
    {
      if (this.InvokeOnlyIfRequired(() =>{this.OnRemoveItems(yIDs);})) { return; }

      using (this._uiEvents.PushPopSection())
      {
        bool resize = false;

        foreach (PELMETRANotificationListItem item in this.Items)
        {
          // Unlike OnRemoveListItem, every item whose ID is in yIDs is removed; an empty array
          // removes nothing and skips the resize.
          if (yIDs.Contains(item.Message.ID))
          {
            base.Controls.Remove(item);
            item.Dispose();
            resize = true;
          }
        }

        if (resize)
        {
          PELMETRAFormNotificationPopup popup = this.ParentForm as PELMETRAFormNotificationPopup;
          if (popup != null)
          {
            popup.DoResizeAndReposition();
          }
        }
      }
    }

    private void OnRemoveItemsByType(string[] yMessageTypeNames)
    {
      if (this.InvokeOnlyIfRequired(() =>{this.OnRemoveItemsByType(yMessageTypeNames);})) { return; }

      using (this._uiEvents.PushPopSection())
      {
        List<string> typeNames = new List<string>(yMessageTypeNames);

        bool resize = false;
        foreach (PELMETRANotificationListItem item in this.Items)
        {
          // Removes every item whose message type is in the list, then resizes the popup once.
          if (typeNames.Contains(item.Message.MessageTypeName))
          {
            base.Controls.Remove(item);
            item.Dispose();
            resize = true;
          }
        }

        if (resize)
        {
          PELMETRAFormNotificationPopup popup = this.ParentForm as PELMETRAFormNotificationPopup;
          if (popup != null)
          {
            popup.DoResizeAndReposition();
          }
        }
      }
    }

    private void OnRemoveAllItems()
    {
      if (this.InvokeOnlyIfRequired(() => { this.OnRemoveAllItems(); })) { return; }

      using (this._uiEvents.PushPopSection())
      {
        // Clears all child controls and always resizes the popup, even when the list was already
        // empty.
        base.Controls.Clear();
        PELMETRAFormNotificationPopup popup = this.ParentForm as PELMETRAFormNotificationPopup;
        if (popup != null)
        {
          popup.DoResizeAndReposition();
        }
      }
    }

    /// <summary>
    /// Trigger eine einach Confirm wo alle Auto bestätigten Messages weg gemacht werden. 
    /// Wird um den handle aufgerufen wenn die Meldungen anstehen :-). Dann aber erst die 
    /// die anstehenden ausgeführt. 
    /// </summary>
    public void PELMETRAAutoConfirmAllMessages()
    {
      // Uses Invoke directly, so a caller on another thread waits until the confirm has run on the
      // UI thread.
      if (this.InvokeRequired)
      {
        this.Invoke(new MethodInvoker(this.PELMETRAAutoConfirmAllMessages));
        return;
      }

      this.OnNotifyAllItemsConfirmed(true);
    }

    #endregion

    #region Fill

    /// <summary>
    /// Die nicht bestätigten Meldungen können nach den noch nicht angezeigten Meldungen 
    /// befragt werden. 
    /// </summary>
    public PELMETRANotificationMessage[] FillFromQueuedNotification()
    {
      // Takes the queued messages from the notification manager, adds an item for each, and
      // returns them to the caller.
      PELMETRANotificationMessage[] messages = E2KGUIManager.Notifications.PELMETRAFillFromNotificationQueue();
      if (messages.Length > 0)
      {
        PELMETRANotificationMessage firstMessage = messages[0];
        // The debug log records the count and only the first message's caption.
        E2KGUIManager.DebugLog.AddIfActive("E2KGUINotifications", String.Format("Popup.AddNotifications [{0}] -{1} ", messages.Length, firstMessage.Caption));
        foreach (PELMETRANotificationMessage tmpMessage in messages)
        {
          this.AddNotificationListItem(tmpMessage);
        }

        // The sound plays at most once per batch, chosen by the first message's type.
        if (E2KGUIManager.Notifications.UserSettings.PlaySound)
        {
          E2KGUIManager.Notifications.PlaySound(firstMessage.MessageTypeName);
        }
      }
      else
      {
        E2KGUIManager.DebugLog.AddIfActive("E2KGUINotifications", String.Format("Popup.AddNotifications [{0}] - KEINE MESSAGES", messages.Length));
      }

      return messages;
    }

    private PELMETRANotificationListItem AddNotificationListItem(PELMETRANotificationMessage yMessage)
    {
      // From another thread the call runs on the UI thread and the item it creates is returned.
      if (this.InvokeRequired)
      {
        return this.InvokeIfRequired(() => { return this.AddNotificationListItem(yMessage); });
      }

      // Group by ID 
      PELMETRANotificationListItem item = GetItemByItemID(yMessage.ItemID);
      // A message with an ItemID that is already shown replaces the old item: for example, two
      // messages with the same ItemID leave one item, showing the second message.
      if (item != null)
      {
        this.OnRemoveListItem(item.Message.ID);
      }

      item = new PELMETRANotificationListItem();
      // Every item shares the one context menu, so right-clicking an item opens it with that item
      // as MouseOverItem.
      item.ContextMenuStrip = this.ctxMenu;
      item.Click += item_Click;
      item.DoubleClick += item_DoubleClick;
      item.MouseDown += item_MouseDown;
      item.MouseUp += item_MouseUp;
      item.MouseEnter += item_MouseEnter;
      item.MouseLeave += item_MouseLeave;
      item.SelectionChanged += item_SelectionChanged;
      base.Controls.Add(item);
      // The message is set after the item is added to Controls.
      item.SetMessage(yMessage);

      return item;
    }

    private void item_MouseLeave(object sender, EventArgs e)
    {
      // Leaving an item clears MouseOverItem, which may restart auto-hide.
      this.OnContainsMouse(null);
    }

    private void item_MouseEnter(object sender, EventArgs e)
    {
      this.OnContainsMouse((PELMETRANotificationListItem)sender);
    }

    private void item_MouseDown(object sender, MouseEventArgs e)
    {
      PELMETRANotificationListItem item = sender as PELMETRANotificationListItem;
      if (item != null)
      {
        // Selection happens on mouse down, so an item is already selected when the context menu
        // opens on it.
        this.PELMETRASelectItem(item);
      }
    }

    private void item_MouseUp(object sender, MouseEventArgs e)
    {
    }

    private void item_Click(object sender, EventArgs e)
    {
      PELMETRANotificationListItem item = sender as PELMETRANotificationListItem;
      if (item != null)
      {
        this.PELMETRASelectItem(item);
      }
    }

    private void item_DoubleClick(object sender, EventArgs e)
    {
      PELMETRANotificationListItem item = sender as PELMETRANotificationListItem;
      if (item != null)
      {
        this.PELMETRASelectItem(item);

        this.OnNotifyItemOpen(item.Message);
      }
    }

    private void item_SelectionChanged(object sender, PELMETRABoolSelectedEventArgs e)
    {
      // In single-select mode, an item that selects itself makes the list deselect all the others.
      if (e.Changed && this.SingleSelect && e.Selected)
      {
        this.PELMETRASelectItem((PELMETRANotificationListItem)sender);
      }
    }

    #endregion

    #region Selection

    public void PELMETRAClearSelectedItems()
    {
      if (this.InvokeOnlyIfRequired(() => { this.PELMETRAClearSelectedItems(); })) { return; }

      // Every child is cast directly, so this relies on the list holding only notification items.
      foreach (Control control in this.Controls)
      {
        ((PELMETRANotificationListItem)control).PELMETRASetSelected(false, true, false);
      }
    }

    public void PELMETRASelectedAllItems()
    {
      if (this.InvokeOnlyIfRequired(() => { this.PELMETRASelectedAllItems(); })) { return; }

      // Does nothing in single-select mode.
      if (this.MultiSelect)
      {
        foreach (Control control in this.Controls)
        {
          ((PELMETRANotificationListItem)control).PELMETRASetSelected(true, true, false);
        }
      }
    }

    public void PELMETRAClearSelectItem(PELMETRANotificationListItem yItem)
    {
      if (this.InvokeOnlyIfRequired(() =>{this.PELMETRAClearSelectItem(yItem);})) { return; }

      if (yItem == null) { return; }

      // In single-select mode this clears every item, not only yItem.
      if (this.SingleSelect)
      {
        PELMETRAClearSelectedItems();
      }
      else
      {
        yItem.PELMETRASetSelected(false, true, false);
      }
    }

    public void PELMETRASelectItem(PELMETRANotificationListItem yItem)
    {
      if (this.InvokeOnlyIfRequired(() =>{this.PELMETRASelectItem(yItem);})) { return; }

      if (yItem == null) { return; }

      if (this.SingleSelect)
      {
        // Each item ends up selected only if it is yItem, so exactly one stays selected.
        foreach (PELMETRANotificationListItem control in this.Controls)
        {
          control.PELMETRASetSelected((control == yItem), true, false);
        }
      }
      else
      {
        // In multi-select mode other selections are kept.
        yItem.PELMETRASetSelected(true, true, false);
      }
    }

    #endregion

    public int GetHeight()
    {
      if (this.InvokeRequired)
      {
        return this.InvokeIfRequired(() => { return this.GetHeight(); });
      }

      // Height is the vertical padding plus every child's height; for example padding 4 top and 4
      // bottom with items of 40 and 50 gives 98.
      int result = this.Padding.Vertical;
      foreach (Control control in this.Controls)
      {
        result = result + control.Height;
      }
      return result;
    }

    // ----------------------------- designer -----

    private IContainer components;
    private System.Windows.Forms.Timer timerNotification;

    protected override void Dispose(bool disposing)
    {
      // Disposing components also disposes timerNotification, which was created in that container.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Sets up the timer whose tick handles pending requests, and makes the list white and
    /// scrollable with a 16-pixel horizontal scroll margin.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.timerNotification = new System.Windows.Forms.Timer(this.components);
      this.SuspendLayout();
      // timerNotification
      this.timerNotification.Tick += new System.EventHandler(this.timerNotification_Tick);
      // PELMETRANotificationListControl
      this.AutoScroll = true;
      this.AutoScrollMargin = new System.Drawing.Size(16, 0);
      this.BackColor = System.Drawing.Color.White;
      this.Size = new System.Drawing.Size(305, 116);
      this.ResumeLayout(false);
    }

    #endregion


    // ----------------------------- context menu -----

    public class PELMETRANotificationControlPopupMenu : PELMETRAContextMenuStrip
    {
      /// <summary>
      /// Builds four fixed entries whose keys (OPEN, CONFIRM, CONFIRMALL, CLOSE) are the names the
      /// click handler switches on; Open is set as the default entry.
      /// </summary>
      public PELMETRANotificationControlPopupMenu(IContainer yContainer)
        : base(yContainer)
      {
        // --- MenuItems---
        this.PELMETRAAddItem("OPEN", "Öffnen", Shortcut.None, "", PELMETRASeparator.Yes, "");
        this.PELMETRAAddItem("CONFIRM", "Bestätigen", Shortcut.None, PELMETRAImageNames.NOTIFICATIONS.Commit, PELMETRASeparator.Yes, "");
        this.PELMETRAAddItem("CONFIRMALL", "Alle Bestätigen", Shortcut.None, PELMETRAImageNames.NOTIFICATIONS.CommitAll, PELMETRASeparator.Yes, "");
        this.PELMETRAAddItem("CLOSE", "Schließen", Shortcut.None, PELMETRAImageNames.FILE.Close, PELMETRASeparator.Yes, "");

        SetDefaultItem(this.biOpen);
      }

      public PELMETRAMenuItem biOpen
      {
        get
        {
          // Looks the entry up by key on each access, so it reflects changes to the menu item.
          return this["OPEN"];
        }
      }

      public PELMETRAMenuItem biConfirm
      {
        get
        {
          return this["CONFIRM"];
        }
      }

      public PELMETRAMenuItem biConfirmAll
      {
        get
        {
          return this["CONFIRMALL"];
        }
      }

      public PELMETRAMenuItem biClose
      {
        get
        {
          return this["CLOSE"];
        }
      }
    }
  }
}
