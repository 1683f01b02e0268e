/*
 * Shows a MappingTable in a two-column virtual grid. Column 1 lists each entry's original name
 * read-only, and column 2 offers an editable drop-down of names from DataSourceMapped. The grid
 * holds no data of its own: its QueryRowCount and QueryCellInfo handlers read Mappings on demand,
 * and SaveCellInfo writes edits straight back into the entries. Assigning Mappings adds an entry
 * for every original name the table lacks, so DataSourceOriginal must be set before Mappings for
 * those rows to appear.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common.Mapping;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Grid;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms.Mapping
{
  public class CtlEditMapping : CALNETEC.Common.PELMETRAUserControl
  {
    private string _captionOriginal = "Original";
    private string _captionMapped = "Zugeordnet";
    private CALNETEC.Common.AnnotatedList _dataSourceOriginal = new AnnotatedList();
    private CALNETEC.Common.AnnotatedList _dataSourceMapped = new AnnotatedList();
    private string[] _checkedDataSourceMapped = new string[0]; // sorted list in DataSourceMapped that exists definetly as IAnnotatedListItem.Name
    private CALNETEC.Common.Mapping.MappingTable _mappings = new MappingTable();
    CALNETEC.Windows.Forms.Grid.GridControl gridMappings;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    public CtlEditMapping()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.gridMappings = new CALNETEC.Windows.Forms.Grid.GridControl();
      CALNETEC.Windows.Forms.Grid.GridBaseStyle gridBaseStyle1 = new CALNETEC.Windows.Forms.Grid.GridBaseStyle();
      CALNETEC.Windows.Forms.Grid.GridBaseStyle gridBaseStyle2 = new CALNETEC.Windows.Forms.Grid.GridBaseStyle();
      CALNETEC.Windows.Forms.Grid.GridBaseStyle gridBaseStyle3 = new CALNETEC.Windows.Forms.Grid.GridBaseStyle();
      CALNETEC.Windows.Forms.Grid.GridBaseStyle gridBaseStyle4 = new CALNETEC.Windows.Forms.Grid.GridBaseStyle();
      CALNETEC.Windows.Forms.Grid.GridBaseStyle gridBaseStyle5 = new CALNETEC.Windows.Forms.Grid.GridBaseStyle();
      CALNETEC.Windows.Forms.Grid.GridBaseStyle gridBaseStyle6 = new CALNETEC.Windows.Forms.Grid.GridBaseStyle();
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CtlEditMapping));
      ((System.ComponentModel.ISupportInitialize)(this.gridMappings)).BeginInit();
      this.SuspendLayout();
      // 
      // gridMappings
      // 
      gridBaseStyle1.Name = "TextReadOnly";
      gridBaseStyle1.StyleInfo.CellValueType = typeof(string);
      gridBaseStyle1.StyleInfo.ReadOnly = true;
      gridBaseStyle1.StyleInfo.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
      gridBaseStyle2.Name = "Header";
      gridBaseStyle2.StyleInfo.Borders.Bottom = new CALNETEC.Windows.Forms.Grid.GridBorder(CALNETEC.Windows.Forms.Grid.GridBorderStyle.Solid);
      gridBaseStyle2.StyleInfo.Borders.Left = new CALNETEC.Windows.Forms.Grid.GridBorder(CALNETEC.Windows.Forms.Grid.GridBorderStyle.Solid);
      gridBaseStyle2.StyleInfo.Borders.Right = new CALNETEC.Windows.Forms.Grid.GridBorder(CALNETEC.Windows.Forms.Grid.GridBorderStyle.Solid);
      gridBaseStyle2.StyleInfo.Borders.Top = new CALNETEC.Windows.Forms.Grid.GridBorder(CALNETEC.Windows.Forms.Grid.GridBorderStyle.Solid);
      gridBaseStyle2.StyleInfo.CellType = "Header";
      gridBaseStyle2.StyleInfo.Font.Bold = true;
      gridBaseStyle2.StyleInfo.Interior = new CALNETEC.Drawing.BrushInfo(System.Drawing.SystemColors.Control);
      gridBaseStyle2.StyleInfo.VerticalAlignment = CALNETEC.Windows.Forms.Grid.GridVerticalAlignment.Middle;
      gridBaseStyle3.Name = "Column Header";
      gridBaseStyle3.StyleInfo.BaseStyle = "Header";
      gridBaseStyle3.StyleInfo.HorizontalAlignment = CALNETEC.Windows.Forms.Grid.GridHorizontalAlignment.Right;
      gridBaseStyle3.StyleInfo.Interior = new CALNETEC.Drawing.BrushInfo(System.Drawing.SystemColors.Control);
      gridBaseStyle4.Name = "Row Header";
      gridBaseStyle4.StyleInfo.BaseStyle = "Header";
      gridBaseStyle4.StyleInfo.HorizontalAlignment = CALNETEC.Windows.Forms.Grid.GridHorizontalAlignment.Left;
      gridBaseStyle4.StyleInfo.Interior = new CALNETEC.Drawing.BrushInfo(System.Drawing.SystemColors.Control);
      gridBaseStyle5.Name = "Standard";
      gridBaseStyle5.StyleInfo.Font.Facename = "Tahoma";
      gridBaseStyle5.StyleInfo.Interior = new CALNETEC.Drawing.BrushInfo(System.Drawing.SystemColors.Window);
      gridBaseStyle6.Name = "CbTextEdit";
      gridBaseStyle6.StyleInfo.CellType = "ComboBox";
      gridBaseStyle6.StyleInfo.CellValueType = typeof(string);
      gridBaseStyle6.StyleInfo.DropDownStyle = CALNETEC.Windows.Forms.Grid.GridDropDownStyle.Editable;
      gridBaseStyle6.StyleInfo.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
      this.gridMappings.BaseStylesMap.AddRange(new CALNETEC.Windows.Forms.Grid.GridBaseStyle[] {
                                                                                                 gridBaseStyle1,
                                                                                                 gridBaseStyle2,
                                                                                                 gridBaseStyle3,
                                                                                                 gridBaseStyle4,
                                                                                                 gridBaseStyle5,
                                                                                                 gridBaseStyle6});
      this.gridMappings.ColCount = 2;
      this.gridMappings.ColWidths = ((CALNETEC.Windows.Forms.Grid.GridModelRowColSizeIndexer)(resources.GetObject("gridMappings.ColWidths")));
      this.gridMappings.Dock = System.Windows.Forms.DockStyle.Fill;
      this.gridMappings.Location = new System.Drawing.Point(0, 0);
      this.gridMappings.Name = "gridMappings";
      this.gridMappings.Size = new System.Drawing.Size(504, 320);
      this.gridMappings.TabIndex = 0;
      this.gridMappings.ThemesEnabled = true;
      this.gridMappings.QueryColCount += new CALNETEC.Windows.Forms.Grid.GridRowColCountEventHandler(this.gridMappings_QueryColCount);
      this.gridMappings.QueryRowCount += new CALNETEC.Windows.Forms.Grid.GridRowColCountEventHandler(this.gridMappings_QueryRowCount);
      this.gridMappings.QueryCellInfo += new CALNETEC.Windows.Forms.Grid.GridQueryCellInfoEventHandler(this.gridMappings_QueryCellInfo);
      this.gridMappings.SaveCellInfo += new CALNETEC.Windows.Forms.Grid.GridSaveCellInfoEventHandler(this.gridMappings_SaveCellInfo);
      // 
      // CtlEditMapping
      // 
      this.Controls.Add(this.gridMappings);
      this.Name = "CtlEditMapping";
      this.Size = new System.Drawing.Size(504, 320);
      ((System.ComponentModel.ISupportInitialize)(this.gridMappings)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

    [
    DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible),
    Browsable(true),
    Category("Appearance"),
    ]
    public string CaptionOriginal
    {
      get
      {
        return _captionOriginal;
      }
      set
      {
        if (_captionOriginal != value)
        {
          _captionOriginal = value;
          // Refreshes only on a real change, so the header text is queried again.
          RefreshGrid();
        }
      }
    }

    [
    DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible),
    Browsable(true),
    Category("Appearance"),
    ]
    public string CaptionMapped
    {
      get
      {
        return _captionMapped;
      }
      set { _captionMapped = value; }
    }

    [
    DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
    Browsable(false),
    ]
    public CALNETEC.Common.Mapping.MappingTable Mappings
    {
      set
      {
        SetMappings(value);
      }
      get { return _mappings; }
    }

    [
    DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
    Browsable(false),
    ]
    public CALNETEC.Common.AnnotatedList DataSourceOriginal
    {
      set { _dataSourceOriginal = value; }
      get { return _dataSourceOriginal; }
    }

    [
    DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
    Browsable(false),
    ]
    public CALNETEC.Common.AnnotatedList DataSourceMapped
    {
      set
      {
        _dataSourceMapped = value;
        // Rebuilds the sorted drop-down array from the new source.
        CheckDataSourceMapped();
      }
      get { return _dataSourceMapped; }
    }

    public void SetMappings(CALNETEC.Common.Mapping.MappingTable yMappings)
    {
      if (_mappings != yMappings)
      {
        _mappings = yMappings;
      }
      // A null table is replaced by an empty one so the grid handlers can always read Mappings.
      if (_mappings == null)
      {
        _mappings = new MappingTable();
      }
      CheckZuordnungen();
      RefreshGrid();
    }

    /// <summary>
    /// Only adds entries: those whose original name is absent from DataSourceOriginal stay in the
    /// table. With names A and B and a table holding only A, an entry for B is added with just its
    /// OriginalName set.
    /// </summary>
    private void CheckZuordnungen()
    {
      foreach (IAnnotatedListItem item in DataSourceOriginal)
      {
        if (!Mappings.ContainsOriginalName(item.Name))
        {
          MappingEntry zuordnung = new MappingEntry();
          zuordnung.OriginalName = item.Name;
          Mappings.Add(zuordnung);
        }
      }
    }

    private void RefreshGrid()
    {
      // The drop-down array is rebuilt first; the grid then drops its cached cell data and
      // repaints so the query handlers supply fresh values.
      CheckDataSourceMapped();
      gridMappings.ResetVolatileData();
      gridMappings.Refresh();
    }

    private void CheckDataSourceMapped()
    {
      ArrayList ar = new ArrayList();
      foreach (IAnnotatedListItem item in DataSourceMapped)
      {
        ar.Add(item.Name);
      }
      ar.Sort();
      _checkedDataSourceMapped = ar.ToArray(typeof(string)) as string[];
    }

    private void gridMappings_QueryColCount(object sender, GridRowColCountEventArgs e)
    {
      // Fixed at the original and mapped columns.
      e.Count = 2;
      e.Handled = true;
    }

    private void gridMappings_QueryRowCount(object sender, GridRowColCountEventArgs e)
    {
      // One data row per mapping entry; row 0 is the header row.
      e.Count = Mappings.Count;
      e.Handled = true;
    }

    private void gridMappings_QueryCellInfo(object sender, GridQueryCellInfoEventArgs e)
    {
      if (e.ColIndex > 0)
      {
        // Row 0 and below show the captions; column 0 is left to the grid's default.
        if (e.RowIndex <= 0)
        {
          switch (e.ColIndex)
          {
            case 1:
              e.Style.Text = CaptionOriginal;
              e.Handled = true;
              break;
            case 2:
              e.Style.Text = CaptionMapped;
              e.Handled = true;
              break;
          }
        }
        else if (e.RowIndex > 0 && e.RowIndex <= Mappings.Count)
        {
          // Data rows start at 1 below the header, so row r shows entry r - 1.
          MappingEntry zuordnung = Mappings[e.RowIndex - 1];
          switch (e.ColIndex)
          {
            case 1:
              e.Style.BaseStyle = "TextReadOnly";
              e.Style.Text = zuordnung.OriginalName;
              e.Handled = true;
              break;
            case 2:
              e.Style.BaseStyle = "CbTextEdit";
              e.Style.Text = zuordnung.MappedName;
              // The choices come from the sorted name array, but the editable style also lets a
              // name outside it be typed.
              e.Style.DataSource = _checkedDataSourceMapped;
              e.Handled = true;
              break;
          }
        }
      }
    }

    private void gridMappings_SaveCellInfo(object sender, GridSaveCellInfoEventArgs e)
    {
      if (e.ColIndex > 0 && e.RowIndex > 0)
      {
        // Edits land directly in the MappingEntry, so Mappings reflects them without a separate
        // save step.
        MappingEntry zuordnung = Mappings[e.RowIndex - 1];
        switch (e.ColIndex)
        {
          case 1:
            zuordnung.OriginalName = e.Style.Text;
            e.Handled = true;
            break;
          case 2:
            zuordnung.MappedName = e.Style.Text;
            e.Handled = true;
            break;
        }
      }
    }
  }
}
