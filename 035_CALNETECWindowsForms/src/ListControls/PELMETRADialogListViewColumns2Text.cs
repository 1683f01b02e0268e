/*
 * Shows a dialog that turns chosen columns and rows of a list control into delimited text, and can
 * also write them to a file. The user checks and orders columns in the nested column list and
 * picks the row range and separator from label-strip menus. Two toggles decide whether a header
 * line is added and whether repeated lines are dropped. These choices are kept in fields and read
 * again each time the preview is rebuilt or an export starts. Changing a choice does not update
 * the preview until "Daten Einfügen" is clicked again. The column list is bound to the source list
 * only in OnShown, so it stays empty until the dialog is shown.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.ClipBoard;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.RTFTextBoxes;

namespace CALNETEC.Windows.Forms.ListControls
{
  /// <summary>
  /// Dialog window that holds the preview text box, the column chooser and two label strips; every
  /// action starts from a label click or a menu item click.
  /// </summary>
  public class PELMETRADialogListViewColumns2Text : PELMETRADialogWithCloseBox
  {
    [Serializable]
    public enum TextFileType
    {
      Undefiniert,
      CSV,
      TextWithDelimiter,
      TextFixed,
      XMLElementsMin,
      XMLElementsFormatted,
      ExcelXML2003
    }
    /// <summary>
    /// Source list whose rows and column headers are read. It is set only by the parameterised
    /// constructor.
    /// </summary>
    private PELMETRAListControl _listControl;

    /// <summary>
    /// Chains to this() so InitializeComponent has created lsListe and lsText before labels are
    /// added to them; the strips are filled only in run mode.
    /// </summary>
    public PELMETRADialogListViewColumns2Text(
      PELMETRAListControl yListControl
      ) : this()
    {
      _listControl = yListControl;

      if (CALNETECRunMode.Active)
      {
        this.Icon = ImageListStatifier.GetEnsuredIcon(PELMETRAImageNames.TABLE.ExportTXT);

        this.lsListe.PELMETRAAddFlatLabel("", "Wähle Sie Zeilen und Spalten:", "", "", "", PELMETRALabelStripAlignment.Left, PELMETRALabelStripDisplayStyle.ImageAndText);

        {
          // Row-range menu; its caption counts reflect SelectedCount and ItemCount at construction
          // and are not refreshed when the selection changes later.
          var lblm = this.lsListe.PELMETRAAddLabelWithMenu("OUTPUT", "Ausgewählte Zeilen", "", "",
            "", true, PELMETRALabelStripAlignment.Right, PELMETRALabelStripDisplayStyle.ImageAndText);

          lblm.SetDefaultItemOnMenuClick = true;
          lblm.DropDownOnButtonClick = true;

          // The Tag carries the range that r_PELMETRAContextMenuItemClicked reads back. The counts
          // in the captions are taken once, when the dialog is created.
          lblm.PELMETRAAddDefaultItem("SELECTED", string.Format(string.Format("Ausgewählte Zeilen({0})", _listControl.SelectedCount)), Shortcut.None, "", PELMETRASeparator.No).Tag = PELMETRAListViewSelectionRange.SelectedElements;
          lblm.PELMETRAAddItem("ALL", string.Format(string.Format("Alle Zeilen({0})", _listControl.ItemCount)), Shortcut.None, "", PELMETRASeparator.No).Tag = PELMETRAListViewSelectionRange.AllElements;

          // The handler only stores the chosen range in _range; the preview keeps its old text
          // until it is rebuilt.
          lblm.PELMETRAContextMenuItemClicked += new PELMETRAContextMenuItemClickedEventHandler(r_PELMETRAContextMenuItemClicked);
        }
        {
          // The initial caption shows <Tab> to match the default value of _separator.
          var lblm = this.lsText.PELMETRAAddLabelWithMenu("SEPARATOR", string.Format("Separator: <Tab>"), "", "", "", true, PELMETRALabelStripAlignment.Left, PELMETRALabelStripDisplayStyle.ImageAndText);
          lblm.SetDefaultItemOnMenuClick = true;
          lblm.DropDownOnButtonClick = true;
          // The Tag carries the separator string that s_PELMETRAContextMenuItemClicked stores.
          lblm.PELMETRAAddDefaultItem("TAB", string.Format("Separator: <Tab>"), Shortcut.None, "", PELMETRASeparator.No).Tag = "\t";
          lblm.PELMETRAAddItem("SEMI", string.Format("Separator: ';'"), Shortcut.None, "", PELMETRASeparator.No).Tag = ";";
          lblm.PELMETRAAddItem("BLANK", string.Format("Separator: ' '"), Shortcut.None, "", PELMETRASeparator.No).Tag = " ";

          lblm.PELMETRAContextMenuItemClicked += new PELMETRAContextMenuItemClickedEventHandler(s_PELMETRAContextMenuItemClicked);
        }
        // Both toggles start unchecked, matching _columnNames and _distinct being false; the click
        // handler flips the fields instead of reading the label state, so the two must start in
        // step.
        this.lsText.PELMETRAAddCheckedLabel("COLUMNNAMES", "Spaltennamen", false, "");
        this.lsText.PELMETRAAddCheckedLabel("DISTINCT", "Distinct", false, "");
        {

          // Clicking this label builds the preview through lsText_PELMETRALabelClicked, while its
          // single menu item EXPORTTEXT leads to the file export through
          // Lblm_PELMETRAContextMenuItemClicked.
          var lblm = this.lsText.PELMETRAAddLabelWithMenu("INSERTTEXT", "Daten Einfügen", PELMETRAImageNames.DOCUMENT.DraftText, "");
          lblm.Bold = true;
          lblm.PELMETRAAddItem("EXPORTTEXT", "Als Textdatei exportieren", Shortcut.None, PELMETRAImageNames.FILE.ExportCSV, PELMETRASeparator.No);

          lblm.DropDownOnButtonClick = false;
          lblm.HideDropDownImageIfNoMenu = false;
          lblm.SetDefaultItemOnMenuClick = false;

          lblm.PELMETRAContextMenuItemClicked += new PELMETRAContextMenuItemClickedEventHandler(Lblm_PELMETRAContextMenuItemClicked);
        }
        // Copies whatever txtOutput currently holds, so it copies the last built preview rather
        // than building a new one.
        this.lsText.PELMETRAAddLabel("COPYTEXT", "Text Kopieren", PELMETRAImageNames.EDIT.Copy,
          "Text in die Zwischenablage kopieren", "");

        this.lsText.PELMETRALabelClicked += new PELMETRALabelStripEventHandler(lsText_PELMETRALabelClicked);

        PELMETRAControlHelpers.ServeBoldFontConsumer(this);
      }
    }

    /// <summary>
    /// Builds only the controls; without the list-control constructor no labels are added and
    /// _listControl stays unset.
    /// </summary>
    public PELMETRADialogListViewColumns2Text()
    {
      InitializeComponent();

      if (CALNETECRunMode.Active)
      {
        this.Icon = ImageListStatifier.GetEnsuredIcon(PELMETRAImageNames.TABLE.ExportTXT);
      }
    }

    /// <summary>
    /// Column separator used between values in the preview and passed to the export writer; it
    /// starts as a tab character.
    /// </summary>
    private string _separator = @"	";

    /// <summary>
    /// Reads back the PELMETRAListViewSelectionRange stored in the clicked item's Tag.
    /// </summary>
    private void r_PELMETRAContextMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
    {
      _range = e.ClickedItem.GetTagAs<PELMETRAListViewSelectionRange>();
    }
    /// <summary>
    /// Stores the separator string from the clicked item's Tag; the next preview or export uses it.
    /// </summary>
    private void s_PELMETRAContextMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
    {
      _separator = e.ClickedItem.GetTagAs<String>();
    }
    /// <summary>
    /// The null-conditional makes a missing clicked item fall through the switch without effect.
    /// </summary>
    private void Lblm_PELMETRAContextMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
    {
      switch (e.ClickedItem?.Name)
      {
        case "EXPORTTEXT":
          OnHandleExportColumnData();
          break;
      }
    }

    /// <summary>
    /// Starts at SelectedElements to match the default item of the range menu.
    /// </summary>
    private PELMETRAListViewSelectionRange _range = PELMETRAListViewSelectionRange.SelectedElements;

    /// <summary>
    /// Dispatches on the label name: INSERTTEXT rebuilds the preview from the current settings,
    /// COPYTEXT copies it, and the two toggles flip their flags.
    /// </summary>
    private void lsText_PELMETRALabelClicked(object sender, PELMETRALabelStripEventArgs e)
    {
      switch (e.Label.Name)
      {
        case "INSERTTEXT":
          {
            var sb = new StringBuilder();
            // Header line uses the text of the source list's headers, looked up by name, in the
            // order the columns appear in ctlColumns.
            if (_columnNames)
            {
              var head = String.Empty;
              foreach (PELMETRAColumnListViewItem chi in ctlColumns.PELMETRAGetCheckedItems<PELMETRAListViewItem>(CheckState.Checked))
              {
                var ch = this._listControl.ListView.PELMETRAColumnHeaders[chi.CH.Name];
                String val = ch.Text;
                head = head.Append(val, this._separator);
              }
              sb.AppendLine(head);
            }

            // Used as a set of lines already written, so distinct compares the whole joined line:
            // with only column A checked, rows A=x,B=1 and A=x,B=2 both give "x" and only one line
            // is output.
            var dists = new Hashtable();
            foreach (var lvy in _listControl.PELMETRAGetItems<PELMETRAListViewItem>())
            {
              // A row is taken when the range is AllElements, or when it is selected in the source
              // list.
              if (_range == PELMETRAListViewSelectionRange.AllElements || lvy.Selected)
              {
                String lines = "";
                // If no column is checked, lines stays empty and each chosen row adds an empty
                // line; with distinct on, only one empty line is added.
                foreach (PELMETRAColumnListViewItem chi in ctlColumns.PELMETRAGetCheckedItems<PELMETRAListViewItem>(CheckState.Checked))
                {
                  var ch = this._listControl.ListView.PELMETRAColumnHeaders[chi.CH.Name];
                  // ColumnHeaderEffective.Index gives the sub-item position in the source row,
                  // which can differ from the column's place in ctlColumns.
                  var val = lvy.SubItems[ch.ColumnHeaderEffective.Index].Text;
                  // Each value is followed by the separator, so "a" and "b" with ";" give "a;b;";
                  // the next step strips the separator appended after the last value.
                  lines = lines + val + _separator;
                }
                lines = StringHelpers.RemoveTrailingString(lines, _separator);

                if (_distinct)
                {
                  // Checks membership before recording the line, so the first occurrence is
                  // written and later copies are skipped.
                  if (!dists.ContainsKey(lines)) sb.AppendLine(lines);
                  dists[lines] = true;
                }
                else
                  sb.AppendLine(lines);
              }
            }
            // Replaces the whole preview, so earlier output is not kept.
            this.txtOutput.Text = sb.ToString();
          }
          break;
        case "COPYTEXT":
          PELMETRAClipBoard.SetText(txtOutput.Text);
          break;
        case "COLUMNNAMES":
          // Flag only; it takes effect at the next preview build or export.
          this._columnNames = !this._columnNames;
          break;
        case "DISTINCT":
          this._distinct = !this._distinct;
          break;
      }
    }
    private bool _columnNames = false, _distinct = false;

    /// <summary>
    /// The column list reads the source headers here, after construction, so it reflects header
    /// visibility at the moment the dialog is shown.
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);

      this.ctlColumns.SetPELMETRAListControl(this._listControl);
    }

    /// <summary>
    /// Die Spaltenüberschriften und Datensätze bilden die Daten der einzelnen Zeilen.
    /// </summary>
    private PELMETRAListControlExportTabelle CreateExportDatenTabelle(ExceptionListener yListener)
    {
      // The query is deferred and runs at ToArray below; it maps each checked column item back to
      // the source list's header by name, in ctlColumns order.
      var selcolsAsHeaders =
        from col in this.ctlColumns.PELMETRAGetCheckedItems<PELMETRAColumnListViewItem>(CheckState.Checked)
        select this._listControl.ListView.PELMETRAColumnHeaders[col.CH.Name];

      // The name is "Tabelle_" plus the current time in yyyy-MM-dd HH_mm_ss form, which has no
      // colons, and it becomes the default file name in the save dialog.
      var r = new PELMETRAListControlExportTabelle
      (
        String.Format("Tabelle_{0}", DateTime.Now.ToString("yyyy-MM-dd HH_mm_ss")),
        /* Das ListControl wird als Header und als Daten genommen. */
        this._listControl,
        selcolsAsHeaders.ToArray(),
        _range != PELMETRAListViewSelectionRange.AllElements,
        _distinct
      );
      return r;
    }

    /// <summary>
    /// Exports through a writer picked in a save dialog. Errors are collected in a local listener.
    /// They are passed to yListener when one is given; otherwise they are shown in an error dialog
    /// here.
    /// </summary>
    private void OnHandleExportColumnData(ExceptionListener yListener = null)
    {
      ExceptionListener lis = new ExceptionListener("PELMETRADialogListViewColumns2Text.OnHandleExportColumnData");
      try
      {
        using (var sfd = new SaveFileDialog())
        {
          using (var exp = this.CreateExportDatenTabelle(lis))
          {
            var fname = exp.TabellenName;

            // The filter string is built in the same order as writers, so the 1-based FilterIndex
            // maps to writers[FilterIndex - 1]. For example, two writers give "A|*.a|B|*.b", and
            // picking the second filter gives index 1.
            var writers = this._listControl.PELMETRAProvideExportTabelleWriters(PELMETRAListControlExportTabelleWriterBase.RegisteredWriters);

            var lstFilters = new StringBuilder();
            foreach (var writer in writers)
            {
              if (lstFilters.Length > 0) lstFilters.Append("|");
              lstFilters.Append(writer.FileTypeName + @"|*." + writer.FileTypeExtensionNonDotted);
            }
            sfd.Filter = lstFilters.ToString();
            sfd.FilterIndex = 1;
            sfd.RestoreDirectory = true;
            sfd.FileName = fname;

            if (sfd.ShowDialog(this) == DialogResult.OK)
            {
              var iSel = sfd.FilterIndex - 1;
              // Guards the mapping from the filter index to the writer list before indexing.
              if (iSel >= 0 && iSel < writers.Count)
              {
                bool outOk = false;
                var writer = writers[iSel];
                if (writer != null)
                {
                  // Carries the separator and the header-line flag to the writer, and provides the
                  // Progress object that the progress display reads.
                  var pars = new PELMETRAListControlExportTabelleWriterBase.PELMETRAListControlExportTabelleWriteParameters(_separator, _columnNames);

                  using (var pro = new BusyFormProgressSink())
                  {
                    using (var prox = new ProgressSinkWrapperWithPolledCallback(
                        pro, 400, () => pars.Progress
                    ))
                    {
                      pars.Progress.Status = "Bereits Ausgabe vor...";
                      pro.SetProgress(pars.Progress);
                      // The row count of the export table sets the progress maximum before writing
                      // starts.
                      pars.Progress.MaxCountL = exp.CountZeilen();

                      pars.Progress.Status = "Erzeuge Ausgabedatei...";
                      pro.SetProgress(pars.Progress);

                      // Exceptions already collected while the table was built stop the export
                      // here, before File.Create creates or truncates the target file.
                      lis.ThrowIfHasCatchedExceptions();

                      using (FileStream fst = File.Create(sfd.FileName))
                      {
                        writer.WriteToFile(exp, fst, pars, lis);
                        // Checked inside the using block, so any writer error skips outOk = true
                        // and the file is not opened.
                        lis.ThrowIfHasCatchedExceptions();
                      }//using fst
                      outOk = true;

                      // Sets the count to its maximum so the progress display shows completion.
                      pars.Progress.CountL = pars.Progress.MaxCountL;
                      pro.SetProgress(pars.Progress);
                    }//using PRO
                  }//using BusyProgress
                }//writer!=null

                if (outOk)
                {
                  try
                  {
                    // Opens the file with its associated program; any exception falls back to the
                    // Windows Open With dialog for the file.
                    Process.Start(sfd.FileName);
                  }
                  catch
                  {
                    FileHelper.CallWindowsOpenWith(this, sfd.FileName, false);
                  }
                }//outOk
              }//FilterIndex in Bereich
            }
          }//using exp
        }//using sfd
      }
      catch (Exception ex)
      {
        // Any exception from the dialog, the writer or the file is recorded in lis instead of
        // being thrown to the caller.
        lis.AddExceptionInfo(new ExceptionInfo(ex));
      }
      finally
      {
        // Runs even after a failure, so collected exceptions reach yListener when one was passed.
        lis.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
      }
      // Shows the error dialog only when no caller listener takes the exceptions.
      if (yListener == null)
        PELMETRADialogError.ShowIfExceptions(this, "Fehler", lis);
    }

    #region Designer

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Panel panelBase;
    private CALNETEC.Windows.Forms.Panels.PELMETRAPanel panelContent;
    private CALNETEC.Windows.Forms.Panels.PELMETRAPanel panelColumns;
    private PELMETRAListControlColumnListControl ctlColumns;
    private CALNETEC.Windows.Forms.RTFTextBoxes.PELMETRARichTextBox txtOutput;
    private CALNETEC.Windows.Forms.Labels.PELMETRALabelStrip lsText;
    private CALNETEC.Windows.Forms.Labels.PELMETRALabelStrip lsListe;
    private System.Windows.Forms.Splitter splitterListe;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Lays out the columns panel docked left with lsListe above ctlColumns, then a splitter, then
    /// the content panel filling the rest with lsText above the read-only txtOutput.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.panelBase = new System.Windows.Forms.Panel();
      this.panelContent = new CALNETEC.Windows.Forms.Panels.PELMETRAPanel();
      this.txtOutput = new CALNETEC.Windows.Forms.RTFTextBoxes.PELMETRARichTextBox();
      this.lsText = new CALNETEC.Windows.Forms.Labels.PELMETRALabelStrip();
      this.splitterListe = new System.Windows.Forms.Splitter();
      this.panelColumns = new CALNETEC.Windows.Forms.Panels.PELMETRAPanel();
      this.ctlColumns = new PELMETRAListControlColumnListControl();
      this.lsListe = new CALNETEC.Windows.Forms.Labels.PELMETRALabelStrip();
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
      this.panelBase.SuspendLayout();
      this.panelContent.SuspendLayout();
      this.panelColumns.SuspendLayout();
      this.SuspendLayout();
      // 
      // panelBase
      // 
      this.panelBase.Controls.Add(this.panelContent);
      this.panelBase.Controls.Add(this.splitterListe);
      this.panelBase.Controls.Add(this.panelColumns);
      this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelBase.Location = new System.Drawing.Point(0, 0);
      this.panelBase.Name = "panelBase";
      this.panelBase.Size = new System.Drawing.Size(800, 418);
      this.panelBase.TabIndex = 1;
      // 
      // panelContent
      // 
      this.panelContent.Controls.Add(this.txtOutput);
      this.panelContent.Controls.Add(this.lsText);
      this.panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelContent.Location = new System.Drawing.Point(385, 0);
      this.panelContent.Name = "panelContent";
      this.panelContent.Padding = new System.Windows.Forms.Padding(4);
      this.panelContent.Size = new System.Drawing.Size(415, 418);
      this.panelContent.TabIndex = 1;
      // 
      // txtOutput
      // 
      this.txtOutput.BackColor = System.Drawing.Color.White;
      this.txtOutput.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtOutput.BulletIndent = 24;
      this.txtOutput.UsePrivatePELMETRAContextMenuEditText = true;
      this.txtOutput.Dock = System.Windows.Forms.DockStyle.Fill;
      this.cmEventNotifier.SetEventNotification(this.txtOutput, true);
      this.txtOutput.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.txtOutput.Location = new System.Drawing.Point(4, 29);
      this.txtOutput.Name = "txtOutput";
      this.txtOutput.NoneEditRegionBackColor = System.Drawing.Color.Empty;
      this.txtOutput.ReadOnly = true;
      this.txtOutput.Size = new System.Drawing.Size(407, 385);
      this.txtOutput.TabIndex = 1;
      this.txtOutput.Text = "";
      // 
      // lsText
      // 
      this.lsText.Dock = System.Windows.Forms.DockStyle.Top;
      this.lsText.Location = new System.Drawing.Point(4, 4);
      this.lsText.Name = "lsText";
      this.lsText.Size = new System.Drawing.Size(407, 25);
      this.lsText.TabIndex = 2;
      // 
      // splitterListe
      // 
      this.splitterListe.Location = new System.Drawing.Point(382, 0);
      this.splitterListe.Name = "splitterListe";
      this.splitterListe.Size = new System.Drawing.Size(3, 418);
      this.splitterListe.TabIndex = 3;
      this.splitterListe.TabStop = false;
      // 
      // panelColumns
      // 
      this.panelColumns.Controls.Add(this.ctlColumns);
      this.panelColumns.Controls.Add(this.lsListe);
      this.panelColumns.Dock = System.Windows.Forms.DockStyle.Left;
      this.panelColumns.Location = new System.Drawing.Point(0, 0);
      this.panelColumns.Name = "panelColumns";
      this.panelColumns.Padding = new System.Windows.Forms.Padding(4);
      this.panelColumns.Size = new System.Drawing.Size(382, 418);
      this.panelColumns.TabIndex = 0;
      // 
      // ctlColumns
      // 
      this.ctlColumns.Dock = System.Windows.Forms.DockStyle.Fill;
      this.ctlColumns.Location = new System.Drawing.Point(4, 29);
      this.ctlColumns.Name = "ctlColumns";
      this.ctlColumns.Size = new System.Drawing.Size(374, 385);
      this.ctlColumns.TabIndex = 0;
      // 
      // lsListe
      // 
      this.lsListe.Dock = System.Windows.Forms.DockStyle.Top;
      this.lsListe.Location = new System.Drawing.Point(4, 4);
      this.lsListe.Name = "lsListe";
      this.lsListe.Size = new System.Drawing.Size(374, 25);
      this.lsListe.TabIndex = 3;
      // 
      // PELMETRADialogListViewColumns2Text
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.ClientSize = new System.Drawing.Size(800, 450);
      this.Controls.Add(this.panelBase);
      this.Name = "PELMETRADialogListViewColumns2Text";
      this.Text = "Liste-Zeilen/Spalten als Text ausgeben...";
      this.Controls.SetChildIndex(this.panelBase, 0);
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
      this.panelBase.ResumeLayout(false);
      this.panelContent.ResumeLayout(false);
      this.panelColumns.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion

    #region ICExtractable - ELEMENT
    /// <summary>
    /// Checked list showing one item per visible column of the source list. Each item is tagged
    /// with a header object, a checkbox change writes that object's Visible, and the row order of
    /// this list sets the column order of the output.
    /// </summary>
    public class PELMETRAListControlColumnListControl : PELMETRAListControl
    {
      private PELMETRAListControl _listControl; //nur, damit man ggf. die Header bekommt.
      /// <summary>
      /// Header objects that back the items; CheckAll and CheckNone set Visible on them, and the
      /// refresh then sets the check boxes again from Visible.
      /// </summary>
      private List<PELMETRAListViewColumnHeader> _header = new List<PELMETRAListViewColumnHeader>();

      public PELMETRAListControlColumnListControl()
      {
        if (CALNETECRunMode.Active)
        {
          this.ListStyle = PELMETRAListViewStyle.CheckedListView;
          // Hinweis: Der Trick  ist, wenn man irgendeinen Header mit define; da man nachher die equal columns
          // und nicht den hier auslöst und mittels Ref. entscheidet.
          new PELMETRAColumnListViewItem(null).ApplyColumnHeaders(this); // Vorsichtshalber die Signatur feststellen

          // Adding and deleting items are turned off, while moving items is allowed, so the user
          // can only reorder and check the given columns.
          this.PELMETRAConfig.ContextMenuStyle = PELMETRAListControlMenuStyle.Simple;
          this.PELMETRAConfig.Details.Possible = false;
          this.PELMETRAConfig.CustomizePossible = false;
          this.PELMETRAConfig.SimpleToolstripVisible = true;
          this.PELMETRASimpleListContextMenu.biAddNew.Possible = false;
          this.PELMETRASimpleListContextMenu.biDelete.Possible = false;
          this.PELMETRASimpleListContextMenu.biMoveUp.Possible = true;
          this.PELMETRASimpleListContextMenu.biMoveDown.Possible = true;
          this.PELMETRAConfig.SelectOnCheckboxClick = true;
          this.PELMETRASettings.Gridlines = true;

          // CheckAll and CheckNone are inserted before MOVEUP and handled by name in
          // OnPELMETRAContextMenuItemClicked.
          var mi = this.PELMETRASimpleListContextMenu.PELMETRAAddBefore("MOVEUP",
              "CheckAll", "Alle Spalten einblenden", Shortcut.None,
              "CHECKBOX.Checked", PELMETRASeparator.Yes, "");

          mi.PELMETRAHandleToolStripItemAvailability = PELMETRAMenuToolStripItemAvailability.CorrespondAvailAbleAndEnabled;

          mi = this.PELMETRASimpleListContextMenu.PELMETRAAddBefore("MOVEUP", "CheckNone",
            "Alle Spalten ausblenden", Shortcut.None,
            "CHECKBOX.UnChecked", PELMETRASeparator.No, "");

          mi.PELMETRAHandleToolStripItemAvailability = PELMETRAMenuToolStripItemAvailability.CorrespondAvailAbleAndEnabled;
        }//run mode
      }
      /// <summary>
      /// Must run before the list is used, because ReadHeadersFromListControl reads _listControl;
      /// the dialog calls it from OnShown.
      /// </summary>
      public void SetPELMETRAListControl(PELMETRAListControl yListControl)
      {
        this._listControl = yListControl;
        ReadHeadersFromListControl();
      }
      /// <summary>
      /// Sichtbarmachen und Namen zur Referenzierung
      /// </summary>
      public void ReadHeadersFromListControl()
      {
        // Clears the items and then adds headers in display order, so the list starts in the order
        // columns appear on screen. Hidden or null headers are skipped and cannot be chosen here.
        this.PELMETRAClearList();
        var ch = _listControl.ListView.PELMETRAColumnHeaders.GetHeadersByDisplayIndex();

        foreach (var y in ch)
        {
          if (y != null)
          {
            if (y.Visible)
            {
              // Items are tagged with the GetClone result instead of y, so checkbox changes write
              // Visible on that object.
              var z = y.GetClone();  //Wir machen auf jeden Fall eigene Header von unseren!
              _header.Add(z);
              this.PELMETRAAddListViewItem(z);
            }
          }
        }
      }//method
      #endregion

      #region ICExtractable - ELEMENT - BASIS

      /// <summary>
      /// A tag that is not a column header gives an item whose CH is null; such an item gets no
      /// image, state or sub-items on refresh.
      /// </summary>
      public override PELMETRAListViewItemBase OnPELMETRACreateListViewItem(object yTag)
      {
        return new PELMETRAColumnListViewItem(yTag as PELMETRAListViewColumnHeader);
      }
      /// <summary>
      /// The &amp;= only narrows what the base class enabled. Move up stays enabled from row 2
      /// onward and move down from row 1 onward, so with row 1 selected only move down remains.
      /// </summary>
      public override void OnE2KXAbleMenuItems(PELMETRAMenuItemEventArgs e)
      {
        base.OnE2KXAbleMenuItems(e);
        var y = PELMETRAGetFirstSelectedListViewItem() as PELMETRAColumnListViewItem;
        if (y != null)
        {
          PELMETRASimpleListContextMenu.biMoveUp.Enabled &= (y.Index > 1);
          PELMETRASimpleListContextMenu.biMoveDown.Enabled &= (y.Index > 0);
        }
      }
      /// <summary>
      /// Runs the base handling first, then handles the items added or enabled in the constructor
      /// by name.
      /// </summary>
      public override void OnPELMETRAContextMenuItemClicked(PELMETRAContextMenuItemClickedEventArgs e)
      {
        base.OnPELMETRAContextMenuItemClicked(e);
        switch (e.ClickedItem.Name)
        {
          case "CheckAll":
            {
              foreach (var x in _header) x.Visible = true;
              this.PELMETRARefreshList("OnPELMETRAContextMenuItemClicked('CheckAll')");
              break;
            }
          case "CheckNone":
            {
              foreach (var x in _header) x.Visible = false;
              this.PELMETRARefreshList("OnPELMETRAContextMenuItemClicked('CheckNone')");
              break;
            }
          case "MOVEDOWN":
            OnMoveDown();
            break;
          case "MOVEUP":
            OnMoveUp();
            break;
          default:
            break;
        }
      }
      #endregion

      #region Ereignisse

      /// <summary>
      /// Copies each changed item's check state into its header's Visible, so later refreshes keep
      /// the user's choice.
      /// </summary>
      protected override void OnPELMETRAListViewItemsCheckStateChanged(PELMETRAListViewItemsEventArgs e)
      {
        base.OnPELMETRAListViewItemsCheckStateChanged(e);
        foreach (var item in e.GetItems<PELMETRAColumnListViewItem>())
          item.CH.Visible = item.ItemChecked;
      }
      protected override void OnPELMETRAListViewMouseClick(PELMETRAListViewClickEventArgs e)
      {
        base.OnPELMETRAListViewMouseClick(e);
      }
      protected override void OnPELMETRAListViewMouseDoubleClick(PELMETRAListViewClickEventArgs e)
      {
        base.OnPELMETRAListViewMouseDoubleClick(e);
      }

      #endregion

      /// <summary>
      /// Removes the selected item and reinserts it one row lower, so an item at row 2 ends at row
      /// 3. BeginUpdate and EndUpdate sit in try/finally so redrawing resumes even if Insert
      /// throws.
      /// </summary>
      private void OnMoveDown()
      {
        try
        {
          this.ListView.BeginUpdate();
          var y = PELMETRAGetFirstSelectedListViewItem() as PELMETRAColumnListViewItem;
          if (y != null)
          {
            var i = y.Index;
            this.ListView.Items.Remove(y);
            this.ListView.Items.Insert(i + 1, y);
            this.PELMETRARefreshList("PELMETRAListControlColumnListControl.OnMoveDown");
          }
        }
        finally
        {
          this.ListView.EndUpdate();
        }
      }
      /// <summary>
      /// Mirror of OnMoveDown, reinserting at i - 1; with the enabling rule above the lowest target
      /// row is 1.
      /// </summary>
      private
      void OnMoveUp()
      {
        try
        {
          this.ListView.BeginUpdate();
          var y = PELMETRAGetFirstSelectedListViewItem() as PELMETRAColumnListViewItem;
          if (y != null)
          {
            var i = y.Index;
            this.ListView.Items.Remove(y);
            this.ListView.Items.Insert(i - 1, y);
            this.PELMETRARefreshList("PELMETRAListControlColumnListControl.OnMoveUp");
          }
        }
        finally
        {
          this.ListView.EndUpdate();
        }
      }
    }
    /// <summary>
    /// List item for one column; its Tag holds the column header it stands for.
    /// </summary>
    public class PELMETRAColumnListViewItem : PELMETRAListViewItem
    {
      public PELMETRAColumnListViewItem(
        PELMETRAListViewColumnHeader yTag
        ) : base()
      {
        this.Tag = yTag;
      }
      public PELMETRAListViewColumnHeader CH
      {
        get { return this.Tag as PELMETRAListViewColumnHeader; }
      }
      /// <summary>
      /// Sets the column image, then the check state: the header with Index 0 is shown
      /// Indeterminate, and every other header is checked when Visible. After that it adds the
      /// header text and tooltip as the Name and Hilfetext values. CH.Index is the column's index
      /// in the source list, not its row here.
      /// </summary>
      public override bool OnRefreshEffectiveFromTag(
        object yTag, out bool yClearInternalSubItemsAfterwards)
      {
        if (CH != null)
        {
          this.ImageIndex = ImageListStatifier.GetEnsuredImageIndex(PELMETRAImageNames.LISTVIEW.Column);
          if (CH.Index == 0)
          {
            this.ItemCheckState = CheckState.Indeterminate;
          }
          else
          {
            this.ItemCheckState = CH.Visible ? CheckState.Checked : CheckState.Unchecked;
          }
          this.Add(CH.Text);
          this.Add(CH.ToolTipText);
        }
        yClearInternalSubItemsAfterwards = true;
        return true;
      }
      /// <summary>
      /// The three columns match what OnRefreshEffectiveFromTag fills: the check box in the first
      /// column, then CH.Text, then CH.ToolTipText.
      /// </summary>
      public override void ApplyColumnHeaders(PELMETRAListControl yLCB)
      {
        // Eine ListView mit CheckboxAnzeige
        //  3 Spalten:
        //  Einblendungsattr - BOOL
        //  Spaltenname - STRING
        //  Hilfetext - STRING
        yLCB.PELMETRAAddColumnHeader("Visible", "", 40,
            HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None,
            25, 0, PELMETRAListSortType.None, "Soll die Spalte sichtbar sein?");
        yLCB.PELMETRAAddColumnHeader("Column", "Name", 100, //Wenn nachher nix ist, dann 100
            HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None,
            40, 0, PELMETRAListSortType.None, "Spaltenname");
        yLCB.PELMETRAAddColumnHeader("Tooltip", "Hilfetext", 100, //Wenn nachher nix ist, dann 100
            HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView,
            30, 0, PELMETRAListSortType.None, "Hiltetext bei Maus über Spaltenkopf");
      }
    }

  }//class
}//namespace
