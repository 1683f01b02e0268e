/*
 * Inspector window that collects each UniversalDataSet published through PELMETRACacheDataStore
 * and shows its tables and rows. Creating the form switches the cache store on and subscribes to
 * its change event. Each published data set is stored by name in _htDataSets and the name combo is
 * refilled; selecting a name loads that set's tables into ctlTablesList, and picking one table
 * shows its rows in ctlContents. Closing the form, like the Clear Cache button, empties all lists,
 * drops the collected sets, clears the cache store and forces a garbage collection; closing also
 * switches the store off again.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlClient;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Common.SQL.Universal;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.DataTables;

namespace CALNETEC.Windows.Forms.DataStore
{
  /// <summary>
  /// Editor zum Anzeigen der Inhalte von DataSets mit Hilfe von PELMETRADataTableListControl
  /// </summary>
  public class PELMETRAFormDataSetInspector : PELMETRAFormWithManagedState
  {
    /// <summary>
    /// yASync chooses the watchdog's in-app-thread show call instead of the direct one.
    /// </summary>
    internal static void ShowInspectorForm(bool yASync = false)
    {
      if (yASync == true)
        E2KGUIManager.FormsWatchDog.PELMETRAShowOrActivateInAppThread<PELMETRAFormDataSetInspector>();
      else
        E2KGUIManager.FormsWatchDog.PELMETRAShowOrActivate<PELMETRAFormDataSetInspector>();
    }

    private PELMETRADataTableListControl ctlContents;
    private Splitter splitter1;
    private PELMETRASelectionListControl ctlTablesList;
    /// <summary>
    /// Maps the names from cache change events to their data sets; a later set with the same name
    /// replaces the earlier one.
    /// </summary>
    private HashtableEx<string, UniversalDataSet> _htDataSets = new(); // wenn wir nur ein dataset wollen, dann brauchen wirs nicht, die Hashtable..
    /// <summary>
    /// The data set whose tables are listed; it is set by the change event and then again by the
    /// combo selection.
    /// </summary>
    private UniversalDataSet _dataSet = null;
    private bool _showPreview = false;
    /// <summary>
    /// Row source for ctlTablesList, rebuilt from scratch each time the tables are filled.
    /// </summary>
    private PELMETRAListDataSource _dstables = new();
    private Panel panelBase;
    private Panel panelTop;
    private ComboBox cmbDataSets;
    private System.ComponentModel.IContainer components;
    private CheckBox chkNurBefuellteTables;
    private CheckBox chkSortColumnHeaders;
    private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblRefresh;
    private Button btnClearCache;
    private CALNETEC.Windows.Forms.Labels.PELMETRALabelStrip lsTop;

    public PELMETRAFormDataSetInspector()
    {
      InitializeComponent();

      if (CALNETECRunMode.Active == true)
      {
        this.PELMETRASetCaptionAndIcon("Dataset-Inspector", PELMETRAImageNames.GLASSES.Table);
        this.lsTop.PELMETRAAddLabelTopMost(true, "TOPMOST");
        lsTop.PELMETRALabelClicked += new CALNETEC.Windows.Forms.Labels.PELMETRALabelStripEventHandler(lsTop_PELMETRALabelClicked);

        // The cache store is active only while this form is open; OnFormClosed switches it off.
        PELMETRACacheDataStore.Active = true;
        PELMETRACacheDataStore.PELMETRACacheDataStoreObjectChanged += new PELMETRACacheDataStoreEventHandler(PELMETRACacheDataStore_PELMETRACacheDataStoreObjectChanged);
        cmbDataSets.SelectedIndexChanged += new EventHandler(cmbDataSets_SelectedIndexChanged);

        chkNurBefuellteTables.Click += new EventHandler(chkNurBefuellteTables_Click);
      }
    }

    private void lsTop_PELMETRALabelClicked(object sender, CALNETEC.Windows.Forms.Labels.PELMETRALabelStripEventArgs e)
    {
    }

    private void cmbDataSets_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Looks up the set by the combo text; the combo is filled only from the keys of this
      // hashtable.
      _dataSet = _htDataSets[cmbDataSets.Text];
      FillDataTablesFromCurrentDataSet();
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      PELMETRACacheDataStore.Active = false;
      // Unsubscribing with a new delegate works because delegates for the same method and target
      // compare equal.
      PELMETRACacheDataStore.PELMETRACacheDataStoreObjectChanged -= new PELMETRACacheDataStoreEventHandler(PELMETRACacheDataStore_PELMETRACacheDataStoreObjectChanged);

      this.ClearAllObjectsAndGCCollect();
      base.OnFormClosed(e);
    }

    private void PELMETRACacheDataStore_PELMETRACacheDataStoreObjectChanged(object sender, PELMETRACacheDataStoreEventArgs e)
    {
      // Objects that are not a UniversalDataSet are not collected, but they still trigger a refill
      // of the combo.
      UniversalDataSet yDataSet = e.Object as UniversalDataSet;

      if (yDataSet != null)
      {
        _htDataSets[e.Name] = yDataSet;
        _dataSet = yDataSet;
      }

      this.PELMETRACacheDataStoreObjectChanged();
    }

    private void PELMETRACacheDataStoreObjectChanged()
    {
      // The change event can arrive on another thread, so the refill is re-run on the form's
      // thread.
      if (this.InvokeRequired == true) { this.Invoke(new MethodInvoker(this.PELMETRACacheDataStoreObjectChanged)); return; }

      // Enabled on each cache change and disabled again when a table is selected, so it marks data
      // that arrived since the last table pick.
      this.lblRefresh.Enabled = true;
      this.cmbDataSets.Items.Clear();
      cmbDataSets.Items.AddRange(this._htDataSets.KeysToArray());

      // Clearing the items also clears the selection, so setting index 0 fires
      // SelectedIndexChanged. That loads the first listed set, which is not necessarily the set
      // that just arrived.
      if (cmbDataSets.Items.Count > 0)  // Immer das erste Dataset anzeigen
        cmbDataSets.SelectedIndex = 0;
      else
        cmbDataSets.SelectedIndex = -1;
    }


    private void FillDataTablesFromCurrentDataSet()
    {
      this.ctlContents.PELMETRAClearList();

      // With no current set, only the contents list is cleared; the table list keeps its old rows.
      if (_dataSet != null)
      {
        this._dstables = new PELMETRAListDataSource();

        foreach (UniversalDataTable dt in _dataSet)
        {
          // Example: with the filter checked, a table with 0 rows is skipped and a table with 12
          // rows is listed with the text "12".
          if (chkNurBefuellteTables.Checked == false || dt.Count > 0)  // wenn nur Gefüllte Tabellen aktiviert.. dann nur die Füllen  // Count sollte auch bei Column-Mode funktionieren
          {
            // The table itself is stored as the row tag, and FillCurrentTableToContentsControl
            // reads it back from there.
            this._dstables.AddItem(dt.Name, dt.Count.ToString(), dt, PELMETRAImageNames.TABLE.Table);
          }
        }

        this.ctlTablesList.PELMETRASetDataSourceAndRefreshList(this._dstables, 0);
      }
    }

    private void ctlTablesList_PELMETRAListViewItemsSelected(object sender, PELMETRAListViewSelectedItemsEventArgs e)
    {
      lblRefresh.Enabled = false;
      this.FillCurrentTableToContentsControl();
    }

    private void FillCurrentTableToContentsControl()
    {
      // Nothing happens unless exactly one table row is selected, so zero or several selected rows
      // leave the contents unchanged.
      if (this.ctlTablesList.SelectedCount == 1)
      {
        PELMETRASelectionListViewItem sSel = this.ctlTablesList.PELMETRAGetFirstSelectedListViewItem<PELMETRASelectionListViewItem>();
        var curTable = sSel.SDI.GetTagAs<UniversalDataTable>();

        // The sort checkbox is read only at fill time; chkSortColumnHeaders_Click refills the
        // contents to apply a change.
        this.ctlContents.PELMETRASetUniversalDataTable(curTable, this.chkSortColumnHeaders.Checked, true);

        if (_showPreview == true)
        {
          ctlContents.PELMETRAShowDetailsPanel(PELMETRAListControlDetailsStyle.Bottom);  // bei selektieren soll die Preview eingeschaltet werden..
          ctlContents.PELMETRASelectFirstItem(true);
        }
      }

    }


    private void chkNurBefuellteTables_Click(object sender, EventArgs e)
    {
      // Rebuilds the table list so the filled-only filter takes effect at once.
      FillDataTablesFromCurrentDataSet();
    }


    private void chkSortColumnHeaders_Click(object sender, EventArgs e)
    {
      FillCurrentTableToContentsControl();
    }

    private void lblRefresh_Click(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Used both on close and by the Clear Cache button. After the button, the cache subscription
    /// stays active, so newly published sets still appear.
    /// </summary>
    private void ClearAllObjectsAndGCCollect()
    {
      this.ctlContents.PELMETRAClearList();
      this.ctlTablesList.PELMETRAClearList();
      this.cmbDataSets.Items.Clear();
      // A fresh hashtable replaces the old one, and together with ClearAllObjects the next change
      // event starts from an empty collection.
      this._htDataSets = new();
      this._dataSet = null;

      PELMETRACacheDataStore.ClearAllObjects();


      // Sonst bleibt die Anzeige bestehen, weil Garbage-Collector nicht aufgerufen wird
      System.GC.Collect();
    }

    private void btnClearCache_Click(object sender, EventArgs e)
    {
      this.ClearAllObjectsAndGCCollect();


    }

    #region Vom Designer erzeugter Code

    /// <summary>
    /// Erforderliche Methode für die Designerunterstützung. 
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
      this.panelBase = new System.Windows.Forms.Panel();
      this.ctlContents = new CALNETEC.Windows.Forms.DataTables.PELMETRADataTableListControl();
      this.splitter1 = new System.Windows.Forms.Splitter();
      this.ctlTablesList = new CALNETEC.Windows.Forms.ListControls.PELMETRASelectionListControl();
      this.panelTop = new System.Windows.Forms.Panel();
      this.btnClearCache = new System.Windows.Forms.Button();
      this.lblRefresh = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
      this.chkSortColumnHeaders = new System.Windows.Forms.CheckBox();
      this.chkNurBefuellteTables = new System.Windows.Forms.CheckBox();
      this.cmbDataSets = new System.Windows.Forms.ComboBox();
      this.lsTop = new CALNETEC.Windows.Forms.Labels.PELMETRALabelStrip();
      this.panelBase.SuspendLayout();
      this.panelTop.SuspendLayout();
      this.SuspendLayout();
      // 
      // panelBase
      // 
      this.panelBase.Controls.Add(this.ctlContents);
      this.panelBase.Controls.Add(this.splitter1);
      this.panelBase.Controls.Add(this.ctlTablesList);
      this.panelBase.Controls.Add(this.panelTop);
      this.panelBase.Controls.Add(this.lsTop);
      this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelBase.Location = new System.Drawing.Point(0, 0);
      this.panelBase.Name = "panelBase";
      this.panelBase.Padding = new System.Windows.Forms.Padding(4);
      this.panelBase.Size = new System.Drawing.Size(874, 450);
      this.panelBase.TabIndex = 0;
      // 
      // ctlContents
      // 
      this.ctlContents.Dock = System.Windows.Forms.DockStyle.Fill;
      this.ctlContents.Location = new System.Drawing.Point(254, 59);
      this.ctlContents.Name = "ctlContents";
      this.ctlContents.Size = new System.Drawing.Size(616, 387);
      this.ctlContents.TabIndex = 2;
      // 
      // splitter1
      // 
      this.splitter1.Location = new System.Drawing.Point(251, 59);
      this.splitter1.Name = "splitter1";
      this.splitter1.Size = new System.Drawing.Size(3, 387);
      this.splitter1.TabIndex = 1;
      this.splitter1.TabStop = false;
      // 
      // ctlTablesList
      // 
      this.ctlTablesList.Dock = System.Windows.Forms.DockStyle.Left;
      this.ctlTablesList.Location = new System.Drawing.Point(4, 59);
      this.ctlTablesList.Name = "ctlTablesList";
      this.ctlTablesList.Size = new System.Drawing.Size(247, 387);
      this.ctlTablesList.TabIndex = 0;
      this.ctlTablesList.PELMETRAListViewItemsSelected += new CALNETEC.Windows.Forms.ListViews.PELMETRAListViewSelectedItemsEventHandler(this.ctlTablesList_PELMETRAListViewItemsSelected);
      // 
      // panelTop
      // 
      this.panelTop.Controls.Add(this.btnClearCache);
      this.panelTop.Controls.Add(this.lblRefresh);
      this.panelTop.Controls.Add(this.chkSortColumnHeaders);
      this.panelTop.Controls.Add(this.chkNurBefuellteTables);
      this.panelTop.Controls.Add(this.cmbDataSets);
      this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
      this.panelTop.Location = new System.Drawing.Point(4, 29);
      this.panelTop.Name = "panelTop";
      this.panelTop.Size = new System.Drawing.Size(866, 30);
      this.panelTop.TabIndex = 3;
      // 
      // btnClearCache
      // 
      this.btnClearCache.Location = new System.Drawing.Point(477, 3);
      this.btnClearCache.Name = "btnClearCache";
      this.btnClearCache.Size = new System.Drawing.Size(94, 23);
      this.btnClearCache.TabIndex = 88;
      this.btnClearCache.Text = "Clear Cache";
      this.btnClearCache.UseVisualStyleBackColor = true;
      this.btnClearCache.Click += new System.EventHandler(this.btnClearCache_Click);
      // 
      // lblRefresh
      // 
      this.lblRefresh.BackColor = System.Drawing.Color.Transparent;
      this.lblRefresh.Borders = PELMETRABorderStyle.All;
      this.lblRefresh.Enabled = false;
      this.lblRefresh.EnableMouseHighLighting = true;
      this.lblRefresh.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblRefresh.ImageKeyName = "VIEW.Refresh";
      this.lblRefresh.Location = new System.Drawing.Point(4, 4);
      this.lblRefresh.Name = "lblRefresh";
      this.lblRefresh.Size = new System.Drawing.Size(21, 21);
      this.lblRefresh.TabIndex = 87;
      this.lblRefresh.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblRefresh.Click += new System.EventHandler(this.lblRefresh_Click);
      // 
      // chkSortColumnHeaders
      // 
      this.chkSortColumnHeaders.AutoSize = true;
      this.chkSortColumnHeaders.Location = new System.Drawing.Point(699, 7);
      this.chkSortColumnHeaders.Name = "chkSortColumnHeaders";
      this.chkSortColumnHeaders.Size = new System.Drawing.Size(142, 17);
      this.chkSortColumnHeaders.TabIndex = 2;
      this.chkSortColumnHeaders.Text = "Sortiere ColumnHeaders";
      this.chkSortColumnHeaders.UseVisualStyleBackColor = true;
      this.chkSortColumnHeaders.Click += new System.EventHandler(this.chkSortColumnHeaders_Click);
      // 
      // chkNurBefuellteTables
      // 
      this.chkNurBefuellteTables.AutoSize = true;
      this.chkNurBefuellteTables.Location = new System.Drawing.Point(577, 8);
      this.chkNurBefuellteTables.Name = "chkNurBefuellteTables";
      this.chkNurBefuellteTables.Size = new System.Drawing.Size(116, 17);
      this.chkNurBefuellteTables.TabIndex = 1;
      this.chkNurBefuellteTables.Text = "Nur befüllte Tables";
      this.chkNurBefuellteTables.UseVisualStyleBackColor = true;
      // 
      // cmbDataSets
      // 
      this.cmbDataSets.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbDataSets.FormattingEnabled = true;
      this.cmbDataSets.Location = new System.Drawing.Point(30, 4);
      this.cmbDataSets.Name = "cmbDataSets";
      this.cmbDataSets.Size = new System.Drawing.Size(441, 21);
      this.cmbDataSets.TabIndex = 0;
      // 
      // lsTop
      // 
      this.lsTop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
      this.lsTop.Dock = System.Windows.Forms.DockStyle.Top;
      this.lsTop.ForeColor = System.Drawing.Color.Black;
      this.lsTop.Location = new System.Drawing.Point(4, 4);
      this.lsTop.Name = "lsTop";
      this.lsTop.Size = new System.Drawing.Size(866, 25);
      this.lsTop.TabIndex = 7;
      // 
      // PELMETRAFormDataSetInspector
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.BackColor = System.Drawing.Color.White;
      this.ClientSize = new System.Drawing.Size(874, 450);
      this.Controls.Add(this.panelBase);
      this.Name = "PELMETRAFormDataSetInspector";
      this.Text = "FormShowDataSet";
      this.panelBase.ResumeLayout(false);
      this.panelTop.ResumeLayout(false);
      this.panelTop.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion
  }
}
