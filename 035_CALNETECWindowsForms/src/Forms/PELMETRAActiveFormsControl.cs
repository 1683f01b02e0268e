/*
 * Shows the application's open forms in a list view and lets the user activate, center, close or
 * inspect them from a context menu, a close column and double-clicks. A one-second timer calls
 * ReadFormsList, which clears the list and rebuilds it under a lock from
 * E2KGUIManager.Forms.GetOpenForms. Each row is a PELMETRAFormListViewItem that snapshots the
 * form's state and keeps the form's hash code in its Tag. Selection and later actions find the
 * live form again by that hash code. While the context menu is open, rebuilds are suspended. An
 * optional preview pane below a splitter shows the first selected row.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Previews;
using CALNETEC.Windows.Forms.ToolWindows;

namespace CALNETEC.Windows.Forms.Forms
{
  /// <summary>
  /// Tool-window control. Its list is refreshed by timerCheckForms, and actions on selected rows
  /// are run from the menu, from mouse handlers and from timerOpenForms.
  /// </summary>
  public class PELMETRAActiveFormsControl : PELMETRAToolWindowBaseControl
  {
    /// <summary>
    /// Milliseconds between list refreshes. The tick handler stops the timer while it works and
    /// then restarts it, so the pause is counted from the end of each refresh.
    /// </summary>
    private const int TIMER_CHECKFORMS_INTERVALL = 1000;
    /// <summary>
    /// Delay in milliseconds before selected forms are activated after a double-click or an
    /// editors-only toggle. The timer stops itself on its first tick, so each Start gives a single
    /// activation.
    /// </summary>
    private const int TIMER_OPENFORMS_INTERVALL = 100;

    /// <summary>
    /// Menu item keys. _strCLOSE is also the name of the close column that ApplyColumnHeaders
    /// creates, and the click handler depends on that match.
    /// </summary>
    private const string _strOPEN = "OPEN";
    private const string _strSHOWALL = "SHOWALL";
    private const string _strCENTERSCREEN = "CENTERSCREEN";
    private const string _strE2KONLY = "E2KONLY";
    private const string _strCLOSE = "CLOSE";
    private const string _strCLOSEALL = "CLOSEALL";
    private const string _strSTACKTRACE = "STACKTRACE";
    private const string _strPREVIEW = "PREVIEW";

    private PELMETRAContextMenuStrip ctxListe;

    #region Events

    // ==============================================================================
    // Event ListOfFormsChanged...

    private object _eventKeyListOfFormsEmpty = new object();
    /// <summary>
    /// Keys into the component's Events list, so the two events need no delegate fields.
    /// </summary>
    private object _eventKeyListOfFormsChanged = new object();


    [Category("PELMETRAActiveFormsControl")]
    public event PELMETRAIntSelectedEventHandler ListOfFormsChanged
    {
      add
      {
        Events.AddHandler(_eventKeyListOfFormsChanged, value);
      }
      remove
      {
        Events.RemoveHandler(_eventKeyListOfFormsChanged, value);
      }
    }

    /// <summary>
    /// True while at least one handler is attached to ListOfFormsChanged.
    /// </summary>
    protected bool IsHookedListOfFormsChanged()
    {
      return Events[_eventKeyListOfFormsChanged] != null;
    }

    private void RaiseListOfFormsChanged(object ySender, PELMETRAIntSelectedEventArgs yArgs)
    {
      // Nothing is called when no handler is attached.
      if (Events[_eventKeyListOfFormsChanged] is PELMETRAIntSelectedEventHandler handler)
        handler(ySender, yArgs);
    }

    #endregion

    [Category("PELMETRAActiveFormsControl")]
    public event EventHandler ListOfFormsEmpty
    {
      add
      {
        Events.AddHandler(_eventKeyListOfFormsEmpty, value);
      }
      remove
      {
        Events.RemoveHandler(_eventKeyListOfFormsEmpty, value);
      }
    }

    protected bool IsHookedListOfFormsEmpty()
    {
      return Events[_eventKeyListOfFormsEmpty] != null;
    }

    private void RaiseListOfFormsEmpty(object ySender, EventArgs yArgs)
    {
      if (Events[_eventKeyListOfFormsEmpty] is EventHandler handler)
        handler(ySender, yArgs);
    }


    /// <summary>
    /// Sets the Possible flag of the STACKTRACE menu item each time the menu opens.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public bool ExpertMode
    {
      get => _expertMode;
      set => _expertMode = value;
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public bool ShowPreview
    {
      get => _showPreview;
      // Outside run mode the value is only stored. At runtime the pane visibility and content are
      // updated at once.
      set
      {
        _showPreview = value;
        if (CALNETECRunMode.Active)
        {
          XVisiblePreview();
          RefreshPreview();
        }
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public int PreviewHeight
    {
      get => _previewHeight;
      set
      {
        // Takes effect only through XVisiblePreview, which clamps the stored value.
        _previewHeight = value;
        if (CALNETECRunMode.Active)
          XVisiblePreview();
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public System.Collections.Generic.List<string> FormNamesToExclude => _formNamesToExclude;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public System.Collections.Generic.List<string> FormTypeNamesToExclude => _formTypeNamesToExclude;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public bool PELMETRAEditorsOnly
    {
      get => _pelmetraEditorsOnly;
      set => _pelmetraEditorsOnly = value;
    }

    /// <summary>
    /// Both exclusion lists are copied to arrays on every refresh, so changes apply from the next
    /// timer tick.
    /// </summary>
    private System.Collections.Generic.List<string> _formNamesToExclude = [];

    private System.Collections.Generic.List<string> _formTypeNamesToExclude = [];

    private bool _showPreview = false;
    private bool _expertMode = false;
    private bool _pelmetraEditorsOnly = false;
    /// <summary>
    /// -1 means no height is stored, and XVisiblePreview leaves the pane height alone for any value
    /// that is not positive.
    /// </summary>
    private int _previewHeight = -1;

    public PELMETRAActiveFormsControl()
    {
      InitializeComponent();
      // In design mode, none of the timer intervals, the menu or the handlers are set up.
      if (CALNETECRunMode.Active)
      {
        timerCheckForms.Interval = TIMER_CHECKFORMS_INTERVALL;
        timerOpenForms.Interval = TIMER_OPENFORMS_INTERVALL;

        // Registering with components makes the menu get disposed in Dispose along with the timers
        // and the image list.
        ctxListe = new PELMETRAContextMenuStrip(components);

        ctxListe.PELMETRAAddItem(_strOPEN, "Aktivieren", Shortcut.None, PELMETRAImageNames.FILE.Open, PELMETRASeparator.No, "Dieses Fenster aktivieren!");
        ctxListe.PELMETRAAddItem(_strSHOWALL, "Alle Aktivieren", Shortcut.None, PELMETRAImageNames.VIEW.Tiled, PELMETRASeparator.Yes, "Alle Fenster nach vorne bringen!");
        ctxListe.PELMETRAAddItem(_strCENTERSCREEN, "Zentrieren", Shortcut.None, PELMETRAImageNames.WINDOWS.Computer, PELMETRASeparator.No, "Auf diesem Bildschirm zentrieren!");
        ctxListe.PELMETRAAddItem(_strE2KONLY, "nur PELMETRA-EditorForms anzeigen", Shortcut.None, "", PELMETRASeparator.Yes, "nur CALNETEC-Forms anzeigen");

        ctxListe.PELMETRAAddItem(_strCLOSE, "Schließen", Shortcut.None, PELMETRAImageNames.FILE.Close, PELMETRASeparator.Yes, "Markierten Fenster schließen!");
        ctxListe.PELMETRAAddItem(_strCLOSEALL, "Alle schließen", Shortcut.None, PELMETRAImageNames.FILE.CloseAll, PELMETRASeparator.Yes, "An ALLE Fenster der Liste 'Schließen' senden...");


        ctxListe.PELMETRAAddItem(_strSTACKTRACE, "GetStackTrace", Shortcut.None, PELMETRAImageNames.DIAGNOSTICS.DebugLog, PELMETRASeparator.Yes, "Aktuellen Stacktrace ausgeben");

        ctxListe.PELMETRAAddItem(_strPREVIEW, "Vorschaubereich anzeigen", Shortcut.None, PELMETRAImageNames.COMMON.Properties, PELMETRASeparator.Yes, "Weitere Eigenschaften anzeigen");


        ctxListe.PELMETRABeforePopup += ctxListe_PELMETRABeforePopup;
        ctxListe.PELMETRAMenuItemClicked += ctxListe_PELMETRAMenuItemClicked;
        ctxListe.Closed += ctxListe_Closed;

        lvwForms.SmallImageList = imageList;
        // A dummy item built with a null form supplies the columns. Its constructor skips all form
        // reading when the form is null.
        lvwForms.PELMETRAApplyColumnHeadersFrom(new PELMETRAFormListViewItem(null));
        lvwForms.PELMETRAApplyColumnHeadersToListView();

        lvwForms.PELMETRAListViewMouseClick += lvwForms_PELMETRAListViewMouseClick;
        lvwForms.PELMETRAListViewMouseDoubleClick += lvwForms_PELMETRAListViewMouseDoubleClick;
        lvwForms.SelectedIndexChanged += lvwForms_SelectedIndexChanged;

        this.lvwForms.ContextMenuStrip = ctxListe;
        lvwForms.GridLines = true;

        ctlPreview.SizeChanged += ctlPreview_SizeChanged;

        XVisiblePreview();
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
        components.Dispose();

      base.Dispose(disposing);
    }

    /// <summary>
    /// Keeps _previewHeight equal to the real pane height when the user drags the splitter, so
    /// PreviewHeight reports the current size.
    /// </summary>
    private void ctlPreview_SizeChanged(object sender, EventArgs e)
    {
      _previewHeight = ctlPreview.Height;
    }



    /// <summary>
    /// Marshals itself to the UI thread when needed. The height is limited to half the control and
    /// at least 40. Example: stored 500 with control height 672 gives Min(500, 336) = 336, and
    /// stored 20 gives Max(20, 40) = 40.
    /// </summary>
    private void XVisiblePreview()
    {
      if (InvokeRequired)
      {
        Invoke(new MethodInvoker(XVisiblePreview));
        return;
      }

      splitter.Visible = _showPreview;
      ctlPreview.Visible = _showPreview;
      if (_previewHeight > 0 && _previewHeight != ctlPreview.Height)
        ctlPreview.Height = Math.Max(Math.Min(_previewHeight, this.Height / 2), 40);
    }

    /// <summary>
    /// Does nothing while the preview is hidden. Otherwise it passes the first selected row to the
    /// preview pane.
    /// </summary>
    private void RefreshPreview()
    {
      if (InvokeRequired)
      {
        Invoke(new MethodInvoker(RefreshPreview));
        return;
      }

      if (_showPreview)
      {
        var listItem = lvwForms.PELMETRAGetFirstSelectedListViewItem<PELMETRAFormListViewItem>();
        ctlPreview.PELMETRAShowPreview(listItem, new PELMETRAPreviewContext());
      }
    }


    /// <summary>
    /// Sets the suspend flag so the timer does not rebuild the list under the open menu, and
    /// ctxListe_Closed clears it again. Items that act on one window need exactly one selection,
    /// and the close items need at least one row.
    /// </summary>
    private void ctxListe_PELMETRABeforePopup(object sender, PELMETRAContextMenuBeforePopupEventArgs e)
    {
      _suspendReadFormsList = true;
      ctxListe[_strSTACKTRACE].Possible = ExpertMode;
      ctxListe[_strOPEN].Enabled = lvwForms.SelectedItems.Count == 1;
      ctxListe[_strCENTERSCREEN].Enabled = lvwForms.SelectedItems.Count == 1;
      ctxListe[_strSHOWALL].Enabled = lvwForms.Items.Count > 0;
      ctxListe[_strE2KONLY].Checked = PELMETRAEditorsOnly;
      ctxListe[_strCLOSE].Enabled = lvwForms.SelectedItems.Count > 0;
      ctxListe[_strCLOSEALL].Enabled = lvwForms.Items.Count > 0;

      // The && short-circuits, so the first selected row is only read when exactly one row is
      // selected. Only THX rows offer a stack trace.
      ctxListe[_strSTACKTRACE].Available = lvwForms.SelectedItems.Count == 1 && lvwForms.PELMETRAGetFirstSelectedListViewItem<PELMETRAFormListViewItem>().PELMETRAFormTyp == "THX";
      ctxListe[_strPREVIEW].Checked = _showPreview;
    }



    /// <summary>
    /// True between the menu's BeforePopup and Closed. While it is set, ReadFormsList returns 0
    /// without touching the list.
    /// </summary>
    private bool _suspendReadFormsList;

    private void ctxListe_Closed(object sender, ToolStripDropDownClosedEventArgs e)
    {
      _suspendReadFormsList = false;
    }


    /// <summary>
    /// Dispatches on the clicked item's name, which is one of the key constants given to
    /// PELMETRAAddItem.
    /// </summary>
    private void ctxListe_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
    {
      switch (e.ClickedItem.Name)
      {
        case _strOPEN:
          {
            if (lvwForms.PELMETRAGetFirstSelectedListViewItem() is PELMETRAFormListViewItem i)
              PELMETRABaseForm.PELMETRAActivateThreadSafe(i.Form);
          }
          break;
        case _strCENTERSCREEN:
          {
            if (lvwForms.PELMETRAGetFirstSelectedListViewItem() is PELMETRAFormListViewItem i)
            {
              // Centers the form on the screen under the current mouse position, then brings it to
              // the front.
              PELMETRABaseForm.PELMETRACenterFormInScreen(Screen.FromPoint(new Point(MousePosition.X, MousePosition.Y)), i.Form);
              PELMETRABaseForm.PELMETRAActivateThreadSafe(i.Form);
            }
          }
          break;
        case _strE2KONLY:
          {
            // The list picks up the new filter on the next timer tick. timerOpenForms reactivates
            // the selected forms after 100 ms.
            PELMETRAEditorsOnly = !PELMETRAEditorsOnly;
            timerOpenForms.Start();
          }
          break;
        case _strCLOSE:
          {
            // Rows whose form is no longer in Application.OpenForms return null from Form and are
            // skipped.
            foreach (PELMETRAFormListViewItem i in lvwForms.SelectedItems)
            {
              System.Windows.Forms.Form form = i.Form;
              if (form != null)
                PELMETRACloseFormThreadSafe(form);
            }
          }
          break;
        case _strCLOSEALL:
          {
            // Holding Shift makes each close go through the unconditional path when the form
            // supports it, because PELMETRACloseFormThreadSafe checks the key itself.
            PELMETRASendCloseToAllOpenForms(yUnconditional: E2KGUIManager.IsShiftPressed);
          }
          break;
        case _strSHOWALL:
          {
            foreach (PELMETRAFormListViewItem item in lvwForms.PELMETRAGetItems<PELMETRAFormListViewItem>())
              PELMETRABaseForm.PELMETRAActivateThreadSafe(item.Form);
          }
          break;
        case _strSTACKTRACE:
          {
            if (lvwForms.PELMETRAGetFirstSelectedListViewItem<PELMETRAFormListViewItem>() is PELMETRAFormListViewItem listViewItem && listViewItem.PELMETRAFormTyp == "THX")
            {
              if (listViewItem.Form is FormBase @base)
                E2KGUIManager.Viewers.PlainText.ShowText($"Stacktrace zu: {@base.Name}", @base.GetCurrentStackTrace());
            }
          }
          break;
        case _strPREVIEW:
          {
            // Same effect as setting ShowPreview, without the run-mode check.
            _showPreview = !_showPreview;
            XVisiblePreview();
            RefreshPreview();
          }
          break;
      }
    }

    /// <summary>
    /// Works on the rows from the last refresh. Forms that closed since then resolve to null and
    /// are skipped.
    /// </summary>
    public void PELMETRASendCloseToAllOpenForms(bool yUnconditional = false)
    {
      foreach (PELMETRAFormListViewItem item in lvwForms.Items)
      {
        if (item.Form is { } f)
        {
          PELMETRACloseFormThreadSafe(f);
        }
      }
    }

    /// <summary>
    /// Uses an unconditional close only when Shift is held and the form implements
    /// IE2KFormCloseUnconditional. Every other case gets a normal close.
    /// </summary>
    public void PELMETRACloseFormThreadSafe(System.Windows.Forms.Form yForm)
    {
      if (E2KGUIManager.IsShiftPressed && yForm is IE2KFormCloseUnconditional)
        PELMETRABaseForm.PELMETRATryCloseUnconditionalThreadSafe(yForm);
      else
        PELMETRABaseForm.PELMETRACloseThreadSafe(yForm);
    }

    private void lvwForms_SelectedIndexChanged(object sender, EventArgs e)
    {
      RefreshPreview();
    }

    /// <summary>
    /// A left click in the close column closes that row's form. Clicks in other columns or with
    /// other buttons are ignored.
    /// </summary>
    private void lvwForms_PELMETRAListViewMouseClick(object sender, PELMETRAListViewClickEventArgs e)
    {
      if (e.MouseArgs.Button == MouseButtons.Left && e.ColumnHeader.Name == _strCLOSE)
      {
        if (e.Item is PELMETRAFormListViewItem f)
        {
          System.Windows.Forms.Form form = f.Form;
          if (form != null)
            PELMETRACloseFormThreadSafe(form);
        }
      }
    }

    /// <summary>
    /// Any left double-click defers activation of the selected forms to timerOpenForms, 100 ms
    /// later.
    /// </summary>
    private void lvwForms_PELMETRAListViewMouseDoubleClick(object sender, PELMETRAListViewClickEventArgs e)
    {
      if (e.MouseArgs.Button == MouseButtons.Left)
      {
        switch (e.ColumnHeader.Name)
        {
          default:
            timerOpenForms.Start();
            break;
        }
      }
    }

    /// <summary>
    /// Sizes the columns, fills the list once straight away, and then starts the periodic refresh.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      lvwForms.PELMETRAUpdateSizeOfAutoSizeColumns();
      ReadFormsList();
      timerCheckForms.Start();
    }

    private object _lockObjectReadFormsList = new object();
    private int _lastFormsCount = -1;

    /// <summary>
    /// Returns the number of forms listed, or 0 while suspended, in which case no event is raised.
    /// ListOfFormsChanged fires when the count differs from the row count before clearing, for
    /// example 3 rows before and 4 found gives an event with 4. ListOfFormsEmpty fires on every
    /// refresh that finds nothing, not only when the list first becomes empty.
    /// </summary>
    private int ReadFormsList()
    {
      var result = 0;

      if (_suspendReadFormsList)
        return result;

      lock (_lockObjectReadFormsList)
      {
        int itemCount = lvwForms.ItemCount;

        // Selected Tags are captured before PELMETRAClearList, because clearing the list discards
        // the selection.
        var oSelectedItemIndices = new Hashtable();
        // Tags are form hash codes, so the selection follows the same forms even when their order
        // in the list changes.
        foreach (int i in lvwForms.PELMETRAGetSelectedItemTags<int>())
        {
          oSelectedItemIndices[i] = i;
        }


        // FormListe leeren
        lvwForms.PELMETRAClearList();
        // The icons are cleared with the rows so that each new item's ImageIndex, taken as Count -
        // 1 right after adding its icon, points at its own icon. For example, the third form gets
        // index 2.
        imageList.Images.Clear();

        try
        {
          PELMETRAFormTypeFlags formTypeFlags = PELMETRAFormTypeFlags.All;
          if (PELMETRAEditorsOnly)
            formTypeFlags = PELMETRAFormTypeFlags.AllEditorFormsOrShowInTaskbar;

          // Alle Forms durchsuchen und in Liste schreiben...
          System.Collections.Generic.List<PELMETRAFormListViewItem> Items = [];
          foreach (var frm in E2KGUIManager.Forms.GetOpenForms(ParentForm, formTypeFlags, _formNamesToExclude.ToArray(), _formTypeNamesToExclude.ToArray()))
          {
            var itm = new PELMETRAFormListViewItem(frm);
            imageList.Images.Add(PELMETRABaseForm.PELMETRACreateImageFromIcon(frm.Icon));

            itm.ImageIndex = imageList.Images.Count - 1;

            Items.Add(itm);
            itm.Selected = oSelectedItemIndices.ContainsKey((int) itm.Tag);
            result++;
          }
          // Rows are added in one bulk call after the loop. An exception inside the loop therefore
          // leaves the list cleared until the next tick, and neither event fires.
          lvwForms.PELMETRABulkAddItems(Items.ToArray());
          if (result != itemCount)
            RaiseListOfFormsChanged(this, new PELMETRAIntSelectedEventArgs(result));

          if (result == 0)
            RaiseListOfFormsEmpty(this, EventArgs.Empty);
        }
          catch (Exception Ex)
        {
          var info = new ExceptionInfo(Ex);
          DebugLogE.WriteLine("Fehler in ReadFormsList:\r\n", info);
        }

      }
      return result;
    }


    /// <summary>
    /// Holt aktuelle Liste aller offenen Forms...
    /// </summary>
    private void timerCheckForms_Tick(object sender, EventArgs e)
    {
      // Stopping first keeps ticks from piling up when a refresh takes longer than the interval.
      // Refreshes are skipped while the control is not really visible.
      timerCheckForms.Stop();
      if (PELMETRAControlHelpers.IsReallyVisible(this))
      {
        _lastFormsCount = ReadFormsList();
        RefreshPreview();
      }
      timerCheckForms.Start();
    }

    /// <summary>
    /// Stops itself, so each Start activates once. Only selected forms that have a window handle
    /// and are visible are brought forward.
    /// </summary>
    private void timerOpenForms_Tick(object sender, EventArgs e)
    {
      timerOpenForms.Stop();

      foreach (PELMETRAFormListViewItem i in lvwForms.SelectedItems)
      {
        System.Windows.Forms.Form form = i.Form;
        if (form is { IsHandleCreated: true, Visible: true })
          PELMETRABaseForm.PELMETRAActivateThreadSafe(form);
      }
    }

    #region Designer

    private System.ComponentModel.IContainer components;
    private CALNETEC.Windows.Forms.ListViews.PELMETRAListView lvwForms;
    private System.Windows.Forms.ImageList imageList;
    private System.Windows.Forms.Timer timerCheckForms;
    private System.Windows.Forms.Timer timerOpenForms;
    private PELMETRAActiveFormsPreviewControl ctlPreview;
    private System.Windows.Forms.Splitter splitter;

    /// <summary>
    /// lvwForms is added first, so it docks last and fills the space left by the bottom-docked
    /// splitter and preview pane.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.lvwForms = new CALNETEC.Windows.Forms.ListViews.PELMETRAListView();
      this.imageList = new System.Windows.Forms.ImageList(this.components);
      this.timerCheckForms = new System.Windows.Forms.Timer(this.components);
      this.timerOpenForms = new System.Windows.Forms.Timer(this.components);
      this.ctlPreview = new PELMETRAActiveFormsPreviewControl();
      this.splitter = new System.Windows.Forms.Splitter();
      this.SuspendLayout();
      // 
      // lvwForms
      // 
      this.lvwForms.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lvwForms.FullRowSelect = true;
      this.lvwForms.HideSelection = false;
      this.lvwForms.Location = new System.Drawing.Point(0, 0);
      this.lvwForms.Name = "lvwForms";
      this.lvwForms.Size = new System.Drawing.Size(345, 566);
      this.lvwForms.TabIndex = 0;
      this.lvwForms.UseCompatibleStateImageBehavior = false;
      this.lvwForms.View = System.Windows.Forms.View.Details;
      // 
      // imageList
      // 
      this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
      this.imageList.ImageSize = new System.Drawing.Size(16, 16);
      this.imageList.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // timerCheckForms
      // 
      this.timerCheckForms.Interval = 1000;
      this.timerCheckForms.Tick += new System.EventHandler(this.timerCheckForms_Tick);
      // 
      // timerOpenForms
      // 
      this.timerOpenForms.Tick += new System.EventHandler(this.timerOpenForms_Tick);
      // 
      // ctlPreview
      // 
      this.ctlPreview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.ctlPreview.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.ctlPreview.Location = new System.Drawing.Point(0, 569);
      this.ctlPreview.Name = "ctlPreview";
      this.ctlPreview.Size = new System.Drawing.Size(345, 103);
      this.ctlPreview.TabIndex = 1;
      // 
      // splitter
      // 
      this.splitter.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.splitter.Location = new System.Drawing.Point(0, 566);
      this.splitter.Name = "splitter";
      this.splitter.Size = new System.Drawing.Size(345, 3);
      this.splitter.TabIndex = 2;
      this.splitter.TabStop = false;
      // 
      // PELMETRAActiveFormsControl
      // 
      this.Controls.Add(this.lvwForms);
      this.Controls.Add(this.splitter);
      this.Controls.Add(this.ctlPreview);
      this.Name = "PELMETRAActiveFormsControl";
      this.Size = new System.Drawing.Size(345, 672);
      this.ResumeLayout(false);
    }

    #endregion Designer
  }

  #region GUI

  /// <summary>
  /// One row per form. Its values are read once in the constructor, and the form is located again
  /// through the hash code in Tag.
  /// </summary>
  public class PELMETRAFormListViewItem : PELMETRAListViewItem
  {
    #region Properties

    public Guid FormID
    {
      get => _formID;
      set => _formID = value;
    }

    public string FormText
    {
      get => _formText;
      set => _formText = value;
    }

    public string PELMETRAFormTyp
    {
      get => _formTyp;
      set => _formTyp = value;
    }

    public string FormTypeName
    {
      get => _formTypeName;
      set => _formTypeName = value;
    }

    public int MouseOver
    {
      get => _mouseOver;
      set => _mouseOver = value;
    }

    public Point Location
    {
      get => _location;
      set => _location = value;
    }

    public Size Size
    {
      get => _size;
      set => _size = value;
    }

    public FormWindowState State
    {
      get => _state;
      set => _state = value;
    }

    public bool Visible
    {
      get => _visible;
      set => _visible = value;
    }

    public bool ShowInTaskbar
    {
      get => _showInTaskbar;
      set => _showInTaskbar = value;
    }

    public bool IsActive
    {
      get => _isActive;
      set => _isActive = value;
    }

    public bool TopMost
    {
      get => _topMost;
      set => _topMost = value;
    }

    /// <summary>
    /// Read-only. It is set only in the constructor, and only for FormBase forms.
    /// </summary>
    public bool ContainsFocus => _containsFocus;

    public string OwnerText
    {
      get => _ownerText;
      set => _ownerText = value;
    }

    public string ParentText
    {
      get => _parentText;
      set => _parentText = value;
    }

    public Rectangle RestoreBounds
    {
      get => _restoreBounds;
      set => _restoreBounds = value;
    }

    public int HWnd
    {
      get => _hwnd;
      set => _hwnd = value;
    }

    public int ThreadID
    {
      get => _threadID;
      set => _threadID = value;
    }

    /// <summary>
    /// Searches Application.OpenForms on every access for the form whose hash code equals Tag, and
    /// returns null once that form has closed.
    /// </summary>
    public System.Windows.Forms.Form Form
    {
      get
      {
        foreach (System.Windows.Forms.Form f in Application.OpenForms)
        {
          if (f.GetHashCode() == (int) Tag)
            return f;
        }
        return null;
      }
    }

    #endregion
    private Guid _formID = Guid.Empty;

    private string _formText = "";

    private string _formTyp = "";

    private string _formTypeName = "";

    private int _mouseOver;

    private string _ownerText = "";
    private string _parentText = "";
    private Point _location = Point.Empty;
    private Size _size = Size.Empty;
    private FormWindowState _state;
    private Rectangle _restoreBounds;

    private int _hwnd = 0;
    private int _threadID = 0;
    private bool _visible = false;
    private bool _showInTaskbar = false;
    private bool _topMost = false;
    private bool _isActive = false;
    private bool _containsFocus = false;

    /// <summary>
    /// With a null form, nothing is set, which is how the column-header dummy is built. If reading
    /// fails, the caption is replaced with an error text, and values read before the failure are
    /// kept.
    /// </summary>
    public PELMETRAFormListViewItem(System.Windows.Forms.Form? f)
    {
      if (f is not null)
      {
        Tag = f.GetHashCode();
        try
        {
          // Defaults to the main form thread. Only THX forms overwrite it below.
          ThreadID = E2KGUIManager.MainFormThreadID;
          if (f is PELMETRABaseForm)
          {
            FormID = ((PELMETRABaseForm) f).PELMETRAFormID;
          }

          // An empty caption falls back to ToString() plus the hash code, so untitled forms can
          // still be told apart.
          if (f.Text != "")
            FormText = f.Text;
          else
            FormText = f.ToString() + "(" + f.GetHashCode() + ")";

          // Label/Text gesetzt.

          if (f.IsMdiChild)
          {
            // The checks run in order: MDI child comes before owned form, which comes before
            // FormBase running in an app thread. An MDI child with an owner is therefore "MDI",
            // and forms matching none of these keep an empty type.
            PELMETRAFormTyp = "MDI";
          }
          else if (f.Owner != null)
          {
            PELMETRAFormTyp = "SUB";
          }
          else if (f is FormBase && ((FormBase) f).RunningInAppThread)
          {
            // The STACKTRACE menu item is offered only for rows with this type.
            PELMETRAFormTyp = "THX";
            ThreadID = FormBase.GetManagedThreadID((FormBase) f);
          }

          _formTypeName = f.GetType().Name;
          _location = f.Location;
          _size = f.Size;
          _state = f.WindowState;
          _restoreBounds = f.RestoreBounds;
          _visible = f.Visible;
          _showInTaskbar = f.ShowInTaskbar;
          _topMost = f.TopMost;
          // Compared with the active form at snapshot time. It is shown as "*" in the Akt. column
          // until the next refresh.
          _isActive = f == System.Windows.Forms.Form.ActiveForm;

          if (f is FormBase)
          {
            // HWnd and ContainsFocus are read through FormBase.ThreadSafe. Other forms keep 0 and
            // false.
            _hwnd = ((FormBase)f).ThreadSafe.HWnd;
            _containsFocus = ((FormBase)f).ThreadSafe.ContainsFocus;
          }

          if (f.Owner != null)
          {
            // Uses the owner's caption, or its Name when the caption is empty. The parent follows
            // the same rule below.
            _ownerText = (f.Owner.Text != "") ? f.Owner.Text : f.Owner.Name;
          }
          if (f.Parent != null)
          {
            _parentText = (f.Parent.Text != "") ? f.Parent.Text : f.Parent.Name;
          }
        }
        catch
        {
          FormText = "Fehler beim Auslesen der Caption...";
        }
      }
    }

    /// <summary>
    /// Fills the row in column order: caption as the item text, then type, thread ID, the active
    /// marker and the close image. This order has to match ApplyColumnHeaders.
    /// </summary>
    public override bool OnRefreshEffectiveFromTag(object? yTag, out bool yClearInternalSubItemsAfterwards)
    {
      Text = FormText;
      Add(PELMETRAFormTyp); // Text als Text; PELMETRAFormTyp als SubItem.0. Ohne den Text als Text zu setzen, wird Eintrag nitt angezeigt. Mit Add(Text); kommt der Text doppelt.
      AddIntegerZ(ThreadID, "");
      AddIf(IsActive, "*", "");
      AddImageMouseOver(true);
      yClearInternalSubItemsAfterwards = true;

      return true;
    }

    /// <summary>
    /// Defines five columns. The last one is named "CLOSE" to match _strCLOSE in the click handler,
    /// and it shows a mouse-over image with state images keyed 0 and 1.
    /// </summary>
    public override void ApplyColumnHeaders(PELMETRAListView yListView)
    {
      yListView.PELMETRAAddColumnHeader("NAME", "Fenster", 100, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 40, 0, PELMETRAListSortType.None, "", "");
      yListView.PELMETRAAddColumnHeader("TYP", "Art", 30, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "", "");
      yListView.PELMETRAAddColumnHeader("TID", "TID", 60, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "ThreadID", "");
      yListView.PELMETRAAddColumnHeader("ACTIVE", "Akt.", 30, HorizontalAlignment.Center, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "", "");
      PELMETRAListViewColumnHeader col = yListView.PELMETRAAddColumnHeader("CLOSE", "", 30, HorizontalAlignment.Center, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "Schließen", "");
      col.ColumnTyp = PELMETRAListViewColumnType.MouseOverImage;
      col.AddStateImageKey(0, PELMETRAImageNames.FILE.Close);
      col.AddStateImageKey(1, PELMETRAImageNames.FILE.CloseBig);
    }
  }

  #endregion GUI
}
