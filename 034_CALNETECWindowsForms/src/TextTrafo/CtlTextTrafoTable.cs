/*
 * Edits a TextTrafoTable of import-text/transformed-text pairs inside a WinForms user control: a
 * sorted ListView lists the rows, and the panel below shows one row in text boxes, or in a
 * drop-down when a value domain is set. Assigning Table subscribes to the table's row events, and
 * the handlers mirror added, removed and changed rows into the list. The edit fields are bound to
 * one row at a time (_linkedZeile), and their text is written back only when another row is linked
 * (selection change, list reload, unlinking) or WriteData runs. New, remove and import change the
 * table, export writes it to a file, and ChangedNotification tells the host about changes.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using CALNETEC.Common;
using CALNETEC.Common.TextTrafo;
using CALNETEC.Windows.Forms.TextTrafo;

namespace CALNETEC.Windows.Forms.TextTrafo
{
  /// <summary>
  /// Implements IChangedNotifier through ChangedNotification and IReadOnlyControllable through
  /// ReadOnly, which XAbleGUI turns into enabled and read-only states of the child controls.
  /// </summary>
  public class CtlTextTrafoTable : PELMETRAUserControl, IChangedNotifier, IReadOnlyControllable
  {
    private System.Windows.Forms.ListView lvZeilen;
    private System.Windows.Forms.Panel   panListe;
    private System.Windows.Forms.Panel   panEdit;
    private System.Windows.Forms.Button  btNeu;
    private System.Windows.Forms.Label   lbImportText;
    private System.Windows.Forms.Label   lbTransformiert;
    private System.Windows.Forms.Button  btEntfernen;
    private System.Windows.Forms.ColumnHeader colImportText;
    private System.Windows.Forms.ColumnHeader colTransText;
    private System.Windows.Forms.TextBox txtImportText;
    private System.Windows.Forms.TextBox txtTransformiert;
    private System.Windows.Forms.LinkLabel llExport;
    private System.Windows.Forms.LinkLabel llImport;
    private System.Windows.Forms.SaveFileDialog saveFileDialog;
    private System.Windows.Forms.OpenFileDialog openFileDialog;

    /// <summary>
    /// Set only through the Table property, so that event subscriptions stay paired with the shown
    /// table.
    /// </summary>
    private TextTrafoTable _table;
    private System.Windows.Forms.Panel panManipulation;
    private System.Windows.Forms.Panel panLinkLabels;
    private System.Windows.Forms.Panel panTextCaptions;
    private System.ComponentModel.Container components = null;
    /// <summary>
    /// Key under which ChangedNotification handlers are stored in the component's Events list.
    /// </summary>
    private object _eventKeyChangedNotification = new object();
    /// <summary>
    /// Used as a set: a table is a key here exactly while this control is subscribed to its events,
    /// which keeps VerlinkeTable from subscribing twice.
    /// </summary>
    private System.Collections.Hashtable _htLinkedTables = new System.Collections.Hashtable();
    /// <summary>
    /// Row whose values the edit fields currently show; null disables the fields. Edits reach this
    /// row only through WriteZeile.
    /// </summary>
    private TextTrafoZeile _linkedZeile;

    /// <summary>
    /// When non-null, the transformed text is picked from lddTrafoText instead of being typed into
    /// txtTransformiert.
    /// </summary>
    private AnnotatedList _trafoTextWerteDomaene;
    private ListViewDropDown lddTrafoText;
    private bool _readOnly;
    private bool _trafoTextVisible = true;



    /// <summary>
    /// Handlers of table and list events do nothing while this stack is not Enabled; WriteData
    /// pushes a disable around its own table writes.
    /// </summary>
    private StatusStack _eventStack = new StatusStack();
    private System.Windows.Forms.LinkLabel llImportUpdate;
    /// <summary>
    /// Matches the designer width of panTextCaptions.
    /// </summary>
    private int _textCaptionWidth = 88;


    public CtlTextTrafoTable()
    {
      InitializeComponent();

      // Sets the starting state: there is no table and no linked row yet, so editing, New, Remove,
      // import and export start disabled.
      XAbleGUI();
    }

    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
        // Unlinking unsubscribes from the table's events, so the table no longer calls into this
        // disposed control, and it first writes pending edits to the linked row.
        if (_table != null)
          EntlinkeTable(_table);
        _table = null;
      }
      base.Dispose( disposing );
    }

    #region Komponenten-Designer generierter Code
    /// <summary>
    /// Erforderliche Methode für die Designerunterstützung. 
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
      this.lvZeilen = new System.Windows.Forms.ListView();
      this.colImportText = new System.Windows.Forms.ColumnHeader();
      this.colTransText = new System.Windows.Forms.ColumnHeader();
      this.panListe = new System.Windows.Forms.Panel();
      this.panEdit = new System.Windows.Forms.Panel();
      this.panManipulation = new System.Windows.Forms.Panel();
      this.txtTransformiert = new System.Windows.Forms.TextBox();
      this.txtImportText = new System.Windows.Forms.TextBox();
      this.btNeu = new System.Windows.Forms.Button();
      this.btEntfernen = new System.Windows.Forms.Button();
      this.panTextCaptions = new System.Windows.Forms.Panel();
      this.lbImportText = new System.Windows.Forms.Label();
      this.lbTransformiert = new System.Windows.Forms.Label();
      this.panLinkLabels = new System.Windows.Forms.Panel();
      this.llImport = new System.Windows.Forms.LinkLabel();
      this.llExport = new System.Windows.Forms.LinkLabel();
      this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
      this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
      this.llImportUpdate = new System.Windows.Forms.LinkLabel();
      this.lddTrafoText = new CALNETEC.Windows.Forms.ListViewDropDown();
      this.panListe.SuspendLayout();
      this.panEdit.SuspendLayout();
      this.panManipulation.SuspendLayout();
      this.panTextCaptions.SuspendLayout();
      this.panLinkLabels.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.lddTrafoText)).BeginInit();
      this.SuspendLayout();
      // 
      // lvZeilen
      // 
      this.lvZeilen.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                               this.colImportText,
                                                                               this.colTransText});
      this.lvZeilen.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lvZeilen.FullRowSelect = true;
      this.lvZeilen.HideSelection = false;
      this.lvZeilen.Location = new System.Drawing.Point(0, 0);
      this.lvZeilen.MultiSelect = false;
      this.lvZeilen.Name = "lvZeilen";
      this.lvZeilen.Size = new System.Drawing.Size(336, 96);
      this.lvZeilen.Sorting = System.Windows.Forms.SortOrder.Ascending;
      this.lvZeilen.TabIndex = 0;
      this.lvZeilen.UseCompatibleStateImageBehavior = false;
      this.lvZeilen.View = System.Windows.Forms.View.Details;
      this.lvZeilen.SelectedIndexChanged += new System.EventHandler(this.lvZeilen_SelectedIndexChanged);
      // 
      // colImportText
      // 
      this.colImportText.Text = "Import-Text";
      this.colImportText.Width = 150;
      // 
      // colTransText
      // 
      this.colTransText.Text = "Transformierter Text";
      this.colTransText.Width = 150;
      // 
      // panListe
      // 
      this.panListe.Controls.Add(this.lvZeilen);
      this.panListe.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panListe.Location = new System.Drawing.Point(0, 0);
      this.panListe.Name = "panListe";
      this.panListe.Size = new System.Drawing.Size(336, 96);
      this.panListe.TabIndex = 0;
      // 
      // panEdit
      // 
      this.panEdit.Controls.Add(this.panManipulation);
      this.panEdit.Controls.Add(this.panTextCaptions);
      this.panEdit.Controls.Add(this.panLinkLabels);
      this.panEdit.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panEdit.Location = new System.Drawing.Point(0, 96);
      this.panEdit.Name = "panEdit";
      this.panEdit.Size = new System.Drawing.Size(336, 96);
      this.panEdit.TabIndex = 1;
      // 
      // panManipulation
      // 
      this.panManipulation.Controls.Add(this.lddTrafoText);
      this.panManipulation.Controls.Add(this.txtTransformiert);
      this.panManipulation.Controls.Add(this.txtImportText);
      this.panManipulation.Controls.Add(this.btNeu);
      this.panManipulation.Controls.Add(this.btEntfernen);
      this.panManipulation.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panManipulation.Location = new System.Drawing.Point(88, 0);
      this.panManipulation.Name = "panManipulation";
      this.panManipulation.Size = new System.Drawing.Size(248, 69);
      this.panManipulation.TabIndex = 7;
      // 
      // txtTransformiert
      // 
      this.txtTransformiert.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
      this.txtTransformiert.Location = new System.Drawing.Point(1, 40);
      this.txtTransformiert.Name = "txtTransformiert";
      this.txtTransformiert.Size = new System.Drawing.Size(154, 20);
      this.txtTransformiert.TabIndex = 3;
      // 
      // txtImportText
      // 
      this.txtImportText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
      this.txtImportText.Location = new System.Drawing.Point(1, 8);
      this.txtImportText.Name = "txtImportText";
      this.txtImportText.Size = new System.Drawing.Size(154, 20);
      this.txtImportText.TabIndex = 1;
      // 
      // btNeu
      // 
      this.btNeu.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btNeu.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btNeu.Location = new System.Drawing.Point(162, 6);
      this.btNeu.Name = "btNeu";
      this.btNeu.Size = new System.Drawing.Size(80, 23);
      this.btNeu.TabIndex = 4;
      this.btNeu.Text = "Neu";
      this.btNeu.Click += new System.EventHandler(this.btNeu_Click);
      // 
      // btEntfernen
      // 
      this.btEntfernen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btEntfernen.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btEntfernen.Location = new System.Drawing.Point(162, 38);
      this.btEntfernen.Name = "btEntfernen";
      this.btEntfernen.Size = new System.Drawing.Size(80, 23);
      this.btEntfernen.TabIndex = 5;
      this.btEntfernen.Text = "Entfernen";
      this.btEntfernen.Click += new System.EventHandler(this.btEntfernen_Click);
      // 
      // panTextCaptions
      // 
      this.panTextCaptions.Controls.Add(this.lbImportText);
      this.panTextCaptions.Controls.Add(this.lbTransformiert);
      this.panTextCaptions.Dock = System.Windows.Forms.DockStyle.Left;
      this.panTextCaptions.Location = new System.Drawing.Point(0, 0);
      this.panTextCaptions.Name = "panTextCaptions";
      this.panTextCaptions.Size = new System.Drawing.Size(88, 69);
      this.panTextCaptions.TabIndex = 9;
      // 
      // lbImportText
      // 
      this.lbImportText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
      this.lbImportText.Location = new System.Drawing.Point(0, 1);
      this.lbImportText.Name = "lbImportText";
      this.lbImportText.Size = new System.Drawing.Size(88, 32);
      this.lbImportText.TabIndex = 0;
      this.lbImportText.Text = "Import-Text:";
      this.lbImportText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // lbTransformiert
      // 
      this.lbTransformiert.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
      this.lbTransformiert.Location = new System.Drawing.Point(0, 32);
      this.lbTransformiert.Name = "lbTransformiert";
      this.lbTransformiert.Size = new System.Drawing.Size(88, 32);
      this.lbTransformiert.TabIndex = 2;
      this.lbTransformiert.Text = "Transformiert:";
      this.lbTransformiert.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // panLinkLabels
      // 
      this.panLinkLabels.Controls.Add(this.llImportUpdate);
      this.panLinkLabels.Controls.Add(this.llImport);
      this.panLinkLabels.Controls.Add(this.llExport);
      this.panLinkLabels.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panLinkLabels.Location = new System.Drawing.Point(0, 69);
      this.panLinkLabels.Name = "panLinkLabels";
      this.panLinkLabels.Size = new System.Drawing.Size(336, 27);
      this.panLinkLabels.TabIndex = 8;
      // 
      // llImport
      // 
      this.llImport.Location = new System.Drawing.Point(88, 6);
      this.llImport.Name = "llImport";
      this.llImport.Size = new System.Drawing.Size(80, 16);
      this.llImport.TabIndex = 6;
      this.llImport.TabStop = true;
      this.llImport.Text = "Importieren...";
      this.llImport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llImport_LinkClicked);
      // 
      // llExport
      // 
      this.llExport.Location = new System.Drawing.Point(6, 6);
      this.llExport.Name = "llExport";
      this.llExport.Size = new System.Drawing.Size(80, 16);
      this.llExport.TabIndex = 6;
      this.llExport.TabStop = true;
      this.llExport.Text = "Exportieren...";
      this.llExport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llExport_LinkClicked);
      // 
      // saveFileDialog
      // 
      this.saveFileDialog.Filter = "XML-Dateien|*.xml|CSV-Dateien|*.csv|HTML-Dateien|*.html|Excel Dateien|*.xls";
      // 
      // openFileDialog
      // 
      this.openFileDialog.Filter = "XML-Dateien|*.xml|CSV-Dateien|*.csv";
      // 
      // llImportUpdate
      // 
      this.llImportUpdate.Location = new System.Drawing.Point(162, 6);
      this.llImportUpdate.Name = "llImportUpdate";
      this.llImportUpdate.Size = new System.Drawing.Size(111, 16);
      this.llImportUpdate.TabIndex = 6;
      this.llImportUpdate.TabStop = true;
      this.llImportUpdate.Text = "Importieren(Update)...";
      this.llImportUpdate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llImportUpdate_LinkClicked);
      // 
      // lddTrafoText
      // 
      this.lddTrafoText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
      this.lddTrafoText.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.lddTrafoText.FlatStyle = CALNETEC.Windows.Forms.Tools.ComboFlatStyle.Flat;
      this.lddTrafoText.Location = new System.Drawing.Point(0, 39);
      this.lddTrafoText.Name = "lddTrafoText";
      this.lddTrafoText.NothingSelectedItemVisible = true;
      this.lddTrafoText.Size = new System.Drawing.Size(154, 21);
      this.lddTrafoText.TabIndex = 6;
      this.lddTrafoText.Visible = false;
      // 
      // CtlTextTrafoTable
      // 
      this.Controls.Add(this.panListe);
      this.Controls.Add(this.panEdit);
      this.Name = "CtlTextTrafoTable";
      this.Size = new System.Drawing.Size(336, 192);
      this.panListe.ResumeLayout(false);
      this.panEdit.ResumeLayout(false);
      this.panManipulation.ResumeLayout(false);
      this.panManipulation.PerformLayout();
      this.panTextCaptions.ResumeLayout(false);
      this.panLinkLabels.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.lddTrafoText)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion




    #region Public Properties

    /// <summary>
    /// Zu bearbeitende Tabelle
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public TextTrafoTable Table
    {
      get{ return _table; }
      set
      {
        // Assigning the same table again does nothing, so ReadData with the current table does not
        // reload the list.
        if( _table != value )
        {
          // Alte Tabelle entlinken
          if( _table != null )
            EntlinkeTable(_table);

          _table = value;

          // Neue Tabelle verlinken
          if( _table != null )
            VerlinkeTable(_table);
        }
      }
    }



    /// <summary>
    /// Markierte Zeile
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public TextTrafoZeile SelectedZeile
    {
      get
      {
        // MultiSelect is off, so at most one item is selected; that item's Tag is the row.
        foreach( ListViewItem lvi in lvZeilen.SelectedItems )
          return lvi.Tag as TextTrafoZeile;
        return null;
      }
      set
      {
        if( value == null )
        {
          lvZeilen.SelectedItems.Clear();
        }
        else
        {
          // Rows are matched by reference on Tag; if the row is not in the list, the current
          // selection stays unchanged.
          foreach( ListViewItem lvi in lvZeilen.Items )
          {
            if( lvi.Tag == value )
            {
              lvi.Selected = true;
              lvi.Focused = true;
              break;
            }
          }
        }
      }
    }



    /// <summary>
    /// Beschriftung am Importfeld
    /// </summary>
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Appearance")]
    public string ImportTextCaption
    {
      get{ return colImportText.Text; }
      set
      {
        // The label gets a trailing colon and the column header does not: setting "Code" gives the
        // label "Code:" and the header "Code".
        lbImportText.Text   = value + ":";
        colImportText.Text  = value;
      }
    }


    /// <summary>
    /// Soll der transformierte Text bearbeitet werden können?
    /// </summary>
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Appearance")]
    [System.ComponentModel.DefaultValue(true)]
    public bool TrafoTextVisible
    {
      get{ return _trafoTextVisible; }
      set
      {
        // Changing it reruns XAbleGUI, which hides the editors and removes the transformed-text
        // column from the list.
        if (_trafoTextVisible != value)
        {
          _trafoTextVisible = value;
          XAbleGUI();
        }
      }
    } 
    /// <summary>
    /// Beschriftung am transformierten Textfeld
    /// </summary>
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Appearance")]
    public string TrafoTextCaption
    {
      get{ return colTransText.Text; }
      set
      {
        lbTransformiert.Text  = value + ":";
        colTransText.Text     = value;
      }
    }



    /// <summary>
    /// Breite der Beschriftung
    /// </summary>
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Appearance")]
    [System.ComponentModel.DefaultValue(88)]
    public int TextCaptionWidth
    {
      get{ return _textCaptionWidth; }
      set
      {
        _textCaptionWidth       = value;
        // panTextCaptions is docked left, so panManipulation, docked to fill, takes the remaining
        // width.
        panTextCaptions.Width   = value;
      }
    }


    /// <summary>
    /// Optionale Domäne, welche die möglichen Werte des transformierten Textes aufzählt.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public AnnotatedList TrafoTextWerteDomaene
    {
      get{ return _trafoTextWerteDomaene; }
      set
      {
        // Only the editor choice and the drop-down items change here; the linked row's text is
        // loaded into the newly visible editor the next time a row is read.
        _trafoTextWerteDomaene    = value;
        lddTrafoText.DataSource   = _trafoTextWerteDomaene;             
        XAbleGUI();
      }
    }


    /// <summary>
    /// Read-only keeps the text fields selectable but not editable, disables the drop-down, New,
    /// Remove and both imports, and still allows export.
    /// </summary>
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Behavior")]
    [DefaultValue(false)]
    public bool ReadOnly
    {
      get{ return _readOnly; }
      set
      {
        if( _readOnly != value )
        {
          _readOnly = value;
          XAbleGUI();
        }
      }
    }
    #endregion



    #region Data Handling Methods

    /// <summary>
    /// Schreibt die Daten der Controls in ein Transformation-Objekt
    /// </summary>
    public void WriteData(TextTrafoTable yTable)
    {
      // Disabling the event stack keeps the Clear and Add calls below from being mirrored back
      // into the list view, which is the source being read.
      _eventStack.PushDisable();
      try
      {
        // Pending edits in the fields are flushed first, so the target gets the latest values of
        // the linked row.
        if (_linkedZeile != null)
        {
          WriteZeile(_linkedZeile);
        }

        // Writing into the shown table reuses the same row objects and re-adds them in list order,
        // which is ascending by import text; any other target gets clones, so the two tables share
        // no rows.
        bool yWriteDirect = yTable == _table;
        yTable.Clear();
        foreach( ListViewItem lvi in lvZeilen.Items )
        {
          TextTrafoZeile zeile = lvi.Tag as TextTrafoZeile;
          if( !yWriteDirect )
            zeile = zeile.Clone();

          if( zeile != null )
            yTable.Add(zeile);
        }
      }
      finally
      {
        _eventStack.PopDisable();
      }
    }
      


    /// <summary>
    /// Liest Daten aus einem Tabellen-Objekt in die Controls
    /// </summary>
    /// <param name="yTable">Quellobjekt</param>
    public void ReadData(TextTrafoTable yTable)
    {
      // Shares the table rather than copying it: edits are written into rows of yTable itself.
      this.Table = yTable;
    }

    #endregion



    #region Helper methods

    private void VerlinkeTable(TextTrafoTable yTable)
    {
      // The guard keeps repeated linking from adding a second set of handlers.
      if( !_htLinkedTables.ContainsKey(yTable) )
      {
        _htLinkedTables[yTable] = null;
        yTable.ListeChanged += new EventHandler(yTable_ListeChanged);
        yTable.ZeileAdded += new TextTrafoZeileEventHandler(yTable_ZeileAdded);
        yTable.ZeileRemoved += new TextTrafoZeileEventHandler(yTable_ZeileRemoved);
        yTable.ZeileChanged += new TextTrafoZeileEventHandler(yTable_ZeileChanged);
        yTable.ListeCleared += new EventHandler(yTable_ListeCleared);

        // Builds the list from scratch and links a row to the edit fields.
        LoadTableToListView();
      }
    }


    private void EntlinkeTable(TextTrafoTable yTable)
    {
      // Passing null writes the fields back to the current row and then clears them, before the
      // table's handlers are removed.
      if( _linkedZeile != null )
        HandleCurrentZeileChanged(null);

      if( _htLinkedTables.ContainsKey(yTable) )
      {
        _htLinkedTables.Remove(yTable);
        // Removing a freshly created delegate works because delegates compare equal by target and
        // method.
        yTable.ListeChanged -= new EventHandler(yTable_ListeChanged);
        yTable.ZeileAdded -= new TextTrafoZeileEventHandler(yTable_ZeileAdded);
        yTable.ZeileRemoved -= new TextTrafoZeileEventHandler(yTable_ZeileRemoved);
        yTable.ZeileChanged -= new TextTrafoZeileEventHandler(yTable_ZeileChanged);
        yTable.ListeCleared -= new EventHandler(yTable_ListeCleared);
      }
    }


    private void LoadTableToListView()
    {
      // The using block closes the section even if filling the list throws.
      using( _eventStack.PushPopSection() )
      {
        // Taken before the list is cleared, so the same row can be selected again after the
        // reload.
        TextTrafoZeile selZeile = this.SelectedZeile;
        
        lvZeilen.Items.Clear();

        TextTrafoZeile lastZeile = null;
        if( _table != null )
        {
          foreach( TextTrafoZeile zeile in _table )
          {
            ListViewItem lvi = CreateListViewItem(zeile);
            lvZeilen.Items.Add(lvi);
            lastZeile = zeile;
          }
        }

        // Wenn die Selektion nicht zurückgestellt wurde, wird irgendwas selektiert
        if( selZeile == null )
          selZeile = lastZeile;
        // Worked case: with nothing selected before and rows A, B, C, row C is selected; if the
        // previously selected row is no longer in the table, the setter finds no item and nothing
        // is selected.
        this.SelectedZeile = selZeile;

        // Links the edit fields to whatever ended up selected, writing the previously linked row
        // back first.
        HandleCurrentZeileChanged(this.SelectedZeile);

        XAbleGUI();
      }
    }


    private void HandleCurrentZeileChanged(TextTrafoZeile yNewZeile)
    {
      // Linking the row that is already linked does nothing, so text typed into the fields is not
      // overwritten.
      if( yNewZeile != _linkedZeile )
      {
        // Zuvor die vorherige Zeile abspeichern
        WriteZeile(_linkedZeile);
        // Dann die neue Zeile verlinken
        ReadZeile(yNewZeile);
      }
    }


    /// <summary>
    /// Copies the field contents into yZeile; null is ignored, which lets callers pass _linkedZeile
    /// without checking it.
    /// </summary>
    private void WriteZeile(TextTrafoZeile yZeile)
    {
      if (yZeile != null)
      {
        yZeile.ImportText = txtImportText.Text;

        // The value is read from whichever editor XAbleGUI shows for the current domain setting.
        if (_trafoTextWerteDomaene != null)
        {
          yZeile.TrafoText = lddTrafoText.Text;
        }
        else 
        {
          yZeile.TrafoText = txtTransformiert.Text;
        }
      }
    }


    private void ReadZeile(TextTrafoZeile yZeile)
    {
      // Linked before the fields are filled, so XAbleGUI below sees the new row.
      _linkedZeile = yZeile;

      if (yZeile != null)
      {
        txtImportText.Text = _linkedZeile.ImportText;

        if (_trafoTextWerteDomaene != null)
        {
          lddTrafoText.Text = _linkedZeile.TrafoText;
        }
        else
        {
          txtTransformiert.Text = _linkedZeile.TrafoText;
        }
      }
      else
      {
        // With no row the fields are emptied, and XAbleGUI then disables them.
        txtImportText.Text = "";

        if (_trafoTextWerteDomaene != null)
        {
          lddTrafoText.Text = "";
        }
        else 
        {
          txtTransformiert.Text = "";
        }
      }

      XAbleGUI();
    }


    #region Bedienelemente-Verwaltung

    /// <summary>
    /// Recomputes all enabled, read-only and visible states from _linkedZeile, _table, _readOnly,
    /// _trafoTextVisible and the domain; it is called again after any of them changes.
    /// </summary>
    private void XAbleGUI()
    {
      txtImportText.Enabled  = _linkedZeile != null;
      txtImportText.ReadOnly = _readOnly;
      txtTransformiert.Enabled  = _linkedZeile != null;
      txtTransformiert.ReadOnly = _readOnly;
      // The drop-down has no read-only mode, so read-only disables it instead.
      lddTrafoText.Enabled      = (_linkedZeile != null && !_readOnly);

      btEntfernen.Enabled = (_linkedZeile != null && !_readOnly);
      btNeu.Enabled = (_table != null && !_readOnly);

      llExport.Enabled    = _table != null;
      llImport.Enabled    = _table != null && !_readOnly;
      llImportUpdate.Enabled = _table != null && !_readOnly;

      // The text box and the drop-down are never visible together: the domain decides which one
      // shows, and TrafoTextVisible false hides both.
      txtTransformiert.Visible  = _trafoTextVisible && _trafoTextWerteDomaene == null;
      lddTrafoText.Visible      = _trafoTextVisible && _trafoTextWerteDomaene != null;
      lbTransformiert.Visible   = _trafoTextVisible;

      XAbleTrafoTextColumn();
    }


    private void XAbleTrafoTextColumn()
    {
      // Bedienelemente für ListView-Columns verwalten
      if (_trafoTextVisible)
      {
        // The Contains checks keep the column from being added twice or removed when it is absent.
        if (!lvZeilen.Columns.Contains(colTransText))
          lvZeilen.Columns.Add(colTransText);
      }
      else
      {
        if (lvZeilen.Columns.Contains(colTransText))
          lvZeilen.Columns.Remove(colTransText);
      }
    }
    #endregion
    #endregion



    private void RefreshListViewItem(ListViewItem yItem, TextTrafoZeile yZeile)
    {
      yItem.Text = yZeile.ImportText;

      if( _trafoTextVisible )
      {
        // Pads the subitems so index 1 exists even on a fresh item; when the transformed text is
        // hidden, subitem 1 is left as it was.
        while( yItem.SubItems.Count < 2 )
          yItem.SubItems.Add("");

        yItem.SubItems[1].Text = yZeile.TrafoText;
      }

      // Tag holds the row itself; the selection code and the table event handlers find items by
      // comparing Tag references.
      yItem.Tag = yZeile;
    }


    private ListViewItem CreateListViewItem(TextTrafoZeile yZeile)
    {
      ListViewItem lvi = new ListViewItem();
      RefreshListViewItem(lvi, yZeile);

      return lvi;
    }


    private void PerformImport(bool yUpdate)
    {
      if (_table == null)
        return;

      try
      {
        if (openFileDialog.ShowDialog(this) == DialogResult.OK)
        {
          // The file is read into a separate table first, so a read or parse error leaves _table
          // untouched.
          TextTrafoTable inTrafoTab = new TextTrafoTable();

          // Laden anhand der Dateierweiterung ausführen
          string fileExt = System.IO.Path.GetExtension(openFileDialog.FileName).Trim().ToUpper();
          // The extension is trimmed and uppercased, so "data.csv" and "DATA.CSV" both take the
          // CSV path.
          if (fileExt == ".CSV")
          {
            inTrafoTab.ReadFromCSV(openFileDialog.FileName, false);
          }
          else // in allen anderen Fällen nehmen wir an, dass es sich um XML handelt
          {
            // Codepage UTF8 verwenden
            System.IO.StreamReader r = new System.IO.StreamReader(openFileDialog.FileName, System.Text.Encoding.UTF8, true);
            // The reader is closed in finally whether or not parsing fails; its last argument lets
            // a byte order mark override UTF-8.
            try
            {
              string xmlContent = r.ReadToEnd();
              XmlHelper.FillFromStringAsXmlDocument(inTrafoTab, xmlContent);
            }
            finally
            {
              r.Close();
            }
          }

          if (yUpdate)
          {
            // (Update) Einzeln überschreiben
            foreach (TextTrafoZeile zeile in inTrafoTab)
              _table.Add(zeile.ImportText, zeile.TrafoText);
          }
          else
          {
            // Komplette Tabelle austauschen
            _table.ImportFrom(inTrafoTab);
          }

          // Ansicht aktualisieren
          LoadTableToListView();
          // In either mode the list is rebuilt explicitly afterwards, and the host is notified
          // once for the whole import.
          OnChangedNotification();
        }
      }
      catch( Exception e )
      {
        // Any failure while reading, parsing or applying the file is logged and shown to the user
        // instead of propagating out of the click handler.
        DebugLog.WriteLine("Fehler:\r\n{0}", new CALNETEC.Common.Exceptions.ExceptionInfo(e));
        MessageBox.Show(this, e.Message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }




    #region EventHandler
    /// <summary>
    /// Not guarded by the event stack, so table-level changes are reported even during WriteData or
    /// a reload.
    /// </summary>
    private void yTable_ListeChanged(object sender, EventArgs e)
    {
      OnChangedNotification();
    }


    /// <summary>
    /// A cleared table is shown by rebuilding the whole list.
    /// </summary>
    private void yTable_ListeCleared(object sender, EventArgs e)
    {
      if (_eventStack.Enabled)
      {
        LoadTableToListView();
      }
    }


    private void yTable_ZeileAdded(object ySender, TextTrafoZeileEventArgs yArgs)
    {
      if (_eventStack.Enabled)
      {
        // Inserted at the row's index in the table; selecting the item moves the edit fields to
        // the new row through lvZeilen_SelectedIndexChanged.
        ListViewItem lvi = CreateListViewItem(yArgs.Zeile);
        lvZeilen.Items.Insert(yArgs.Index, lvi);
        lvi.Selected = true;
        lvi.Focused = true;
        OnChangedNotification();
      }
    }


    private void yTable_ZeileRemoved(object ySender, TextTrafoZeileEventArgs yArgs)
    {
      if (_eventStack.Enabled)
      {
        // Iterates over a copy, because removing from lvZeilen.Items while enumerating it would
        // break the enumeration.
        foreach (ListViewItem lvi in new System.Collections.ArrayList(lvZeilen.Items))
        {
          if (lvi.Tag == yArgs.Zeile)
            lvZeilen.Items.Remove(lvi);
        }
        OnChangedNotification();
      }
    }


    private void yTable_ZeileChanged(object ySender, TextTrafoZeileEventArgs yArgs)
    {
      if (_eventStack.Enabled)
      {
        // Every item tagged with the changed row is refreshed.
        foreach (ListViewItem lvi in new System.Collections.ArrayList(lvZeilen.Items))
        {
          if (lvi.Tag == yArgs.Zeile)
            RefreshListViewItem(lvi, yArgs.Zeile);
        }
        OnChangedNotification();
      }
    }


    private void lvZeilen_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Ignored while the stack is disabled, for example during WriteData.
      if (_eventStack.Enabled)
      {
        TextTrafoZeile selZeile = this.SelectedZeile;
        HandleCurrentZeileChanged(selZeile);
      }
    }


    private void btNeu_Click(object sender, System.EventArgs e)
    {
      if (_table == null)
        return;

      // The row keyed by the empty import text is looked up first, so New adds a blank row only
      // when none exists yet; otherwise nothing happens.
      TextTrafoZeile zeile = _table[""];
      if (zeile == null)
      {
        zeile = new TextTrafoZeile();
        // This method adds no list item itself; items appear through yTable_ZeileAdded.
        _table.Add(zeile);
        OnChangedNotification();
      }
    }


    private void btEntfernen_Click(object sender, System.EventArgs e)
    {
      if (_table == null)
        return;

      // Index des zu entfernenden Eintrags ermitteln
      int index = lvZeilen.SelectedIndices[0];

      // Den markierten Eintrag in der Tabelle entfernen
      TextTrafoZeile selZeile = this.SelectedZeile;
      if (selZeile != null)
        _table.Remove(selZeile);

      // Den Eintrag an derselben Stelle wieder auf markieren
      if (index < 0)
        index = 0;
      // Clamps to the shortened list: removing the last of three items (index 2) leaves two, so
      // index 1 is selected; an empty list gives -1 and nothing is selected.
      if (index >= lvZeilen.Items.Count)
        index = lvZeilen.Items.Count - 1;
      if (index >= 0)
      {
        lvZeilen.Items[index].Selected = true;
        lvZeilen.Items[index].Focused = true;
      }
      OnChangedNotification();
    }


    private void llExport_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
    {
      if (_table == null)
        return;

      try
      {
        // Only the first export proposes a default; later exports start from the last chosen file
        // name.
        if (saveFileDialog.FileName == "")
        {
          // Default-Speicherort im "Eigene Dateien" - Ordner vorgeben
          saveFileDialog.FileName = System.IO.Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Liste.CSV");
        }

        if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
        {
          // Speichern anhand der Dateierweiterung ausführen
          string fileExt = System.IO.Path.GetExtension(saveFileDialog.FileName);
          // The comparison ignores case, so .csv, .html and .xls are recognised in any spelling;
          // everything else, including .xml, is written as XML.
          if (fileExt.Trim().ToUpper() == ".CSV")
          {
            _table.WriteToCSV(saveFileDialog.FileName);
          }
          else
          if (fileExt.Trim().ToUpper() == ".HTML" || fileExt.Trim().ToUpper() == ".XLS")
          {
            // HTML and XLS exports are built from lvZeilen, not from _table, so they contain the
            // list's visible columns in its ascending order.
            CALNETEC.HTML.Data.ExportListViewHTMLArgs eargs =
              new CALNETEC.HTML.Data.ExportListViewHTMLArgs(this.lvZeilen);
            eargs.FilePath = saveFileDialog.FileName;
            eargs.OnlySelectedListViewItems = false;
            eargs.OpenAfterwardsInShell = true;
            eargs.Prompt = false;
            eargs.ShowBusy = false;
            eargs.ShowDateTime = true;
            // Title example: the captions "Code" and "Text" give Liste "Code" zu "Text".
            eargs.Title = string.Format("Liste \"{0}\" zu \"{1}\"", this.ImportTextCaption, this.TrafoTextCaption);
            CALNETEC.HTML.Data.ExportToHTMLHelper.ExportListViewToHTMLFile(eargs);
          }
          else // in allen anderen Fällen nehmen wir an, dass es sich um XML handelt
          {
            XmlHelper.WriteToXmlFile(_table, saveFileDialog.FileName, System.Text.Encoding.UTF8, 30);
          }
        }
      }
      catch (Exception ex)
      {
        DebugLog.WriteLine("Fehler:\r\n{0}", new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
        MessageBox.Show(this, ex.Message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }


    private void llImport_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
    {
      this.PerformImport(false);
    }

    private void llImportUpdate_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
    {
      this.PerformImport(true);
    }
    #endregion



    #region IChangedNotifier Members

    public event EventHandler ChangedNotification
    {
      // Handlers are kept in the component's Events list under _eventKeyChangedNotification rather
      // than in a delegate field.
      add{ this.Events.AddHandler(_eventKeyChangedNotification, value); }
      remove{ this.Events.RemoveHandler(_eventKeyChangedNotification, value); }
    }


    protected bool IsHookedChangedNotification()
    {
      // True when at least one handler is attached.
      return (this.Events[_eventKeyChangedNotification] != null);
    }


    protected virtual void OnChangedNotification()
    {
      // Raised synchronously with this control as sender; with no handler attached nothing
      // happens.
      EventHandler e = this.Events[_eventKeyChangedNotification] as EventHandler;
      if( e != null )
        e(this, EventArgs.Empty);
    }

    #endregion
  }
}
