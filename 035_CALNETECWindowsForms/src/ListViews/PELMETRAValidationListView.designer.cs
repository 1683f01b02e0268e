using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

using CALNETEC.Windows.Forms.ClipBoard;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.TextBoxes;

namespace CALNETEC.Windows.Forms.ListViews
{
	public partial class PELMETRAValidationListView
	{
    private System.ComponentModel.IContainer components;
    private CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuStrip ctxMenu;


    #region Hilfe für Entwickler
		/*=====================================================================================================================*/

						[Serializable]
						public enum PELMETRASymbolSet
						{
							Small,
							Big
						}

		/*=====================================================================================================================*/
    #endregion

    #region Eigene Methoden
		/*=====================================================================================================================*/

		protected override void Dispose(bool disposing)
		{
		  if ( disposing && components != null )
		  {
			  components.Dispose();
		  }
		  base.Dispose(disposing);
		}

		/*=====================================================================================================================*/
    #endregion

    #region Hier wird der Designer eingeklinkt
		/*=====================================================================================================================*/

    public const string COLUMN_ICON     = "ICON";
    public const string COLUMN_DATETIME = "DATETIME";
    public const string COLUMN_MESSAGE  = "MESSAGE";

    public const string NAME_COPY      = "COPY";
    public const string NAME_MARKALL   = "MARKALL";

    [Browsable(true)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
			[DefaultValue(PELMETRASymbolSet.Small)]
			[Category("PELMETRAValidationListView")]
			public PELMETRASymbolSet SymbolSet
			{
        get { return _symbolSet; }
				set { _symbolSet = value; }
			}
      private PELMETRASymbolSet _symbolSet = PELMETRASymbolSet.Small;


      [Browsable(true)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
			[DefaultValue(false)]
			[Category("PELMETRAValidationListView")]
			public bool UseCheckBoxes
			{
        get { return _useCheckBoxes; }
				set { _useCheckBoxes = value; }
			}
      private bool _useCheckBoxes = false;

			[Browsable(true)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
			[DefaultValue(true)]
			[Category("PELMETRAValidationListView")]
			public bool DateTimeVisible
			{
				get { return _dateTimeVisible; }
				set { _dateTimeVisible = value; }
			}
      private bool _dateTimeVisible = true;

 
      public PELMETRAValidationListView()
		    : base()
     {
      if ( CALNETECRunMode.Active )
      {
        components = new System.ComponentModel.Container();
        ctxMenu = new CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuStrip(components, "VALIDATION", "Validierung");
        ctxMenu.PELMETRAAddItem(NAME_COPY     , "Kopieren"       , Shortcut.CtrlC, CALNETEC.Windows.Forms.Images.PELMETRAImageNames.EDIT.Copy, PELMETRASeparator.Yes, "Inhalt der markierten Zeilen kopieren");
        ctxMenu.PELMETRAAddItem(NAME_MARKALL  , "Alle auswählen" , Shortcut.CtrlA, ""                                                      , PELMETRASeparator.Yes, "");
        ctxMenu.PELMETRABeforePopup += ctxMenu_PELMETRABeforePopup;
        ctxMenu.PELMETRAMenuItemClicked += ctxMenu_PELMETRAMenuItemClicked;
        this.ContextMenuStrip = ctxMenu;
       }
     }

    void ctxMenu_PELMETRABeforePopup(object sender, PELMETRAContextMenuBeforePopupEventArgs e)
    {
      e.ContextMenu[NAME_COPY].Enabled   = this.SelectedItems.Count > 0;
      e.ContextMenu[NAME_MARKALL].Enabled = this.Items.Count > 0;
    }

    void ctxMenu_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
    {
      switch ( e.ClickedItem.Name )
      {
        case NAME_MARKALL:
          PELMETRASelectAllItems(false);
          break;
        case NAME_COPY:
          System.Text.StringBuilder sb = new System.Text.StringBuilder();
          int primarySortIndex = this.PELMETRAColumnHeaders[PELMETRAValidationListView.COLUMN_MESSAGE].Index;
          foreach ( PELMETRAListViewItem lviRow in this.PELMETRAGetSelectedItems<PELMETRAListViewItem>() )
          {
            sb.AppendLine(lviRow.SubItems[primarySortIndex].Text);
          }
          PELMETRAClipBoard.SetText(sb.ToString());
          break;
      }
    }


   
    public void BeginInit()
    {
    }
    public void EndInit()
    {
      if (CALNETECRunMode.Active)
      {
        if (UseCheckBoxes)
        {
          // Alle 3 Spalten anzeigen
          ListStyle = PELMETRAListViewStyle.CheckedListView;
          PELMETRAAddColumnHeader(COLUMN_ICON    , ""               , 40 ,   HorizontalAlignment.Left, true             , PELMETRAListAutoSizeType.None     , 40 ,  40, PELMETRAListSortType.None    , "Zeile auswählen", "");
          PELMETRAAddColumnHeader(COLUMN_DATETIME, "Datum/Uhrzeit"  , 120,   HorizontalAlignment.Left, DateTimeVisible  , PELMETRAListAutoSizeType.None     , 100,   0, PELMETRAListSortType.DateTime, "Datum/Uhrzeit", "");
          PELMETRAAddColumnHeader(COLUMN_MESSAGE , "Meldung"         , 40 ,   HorizontalAlignment.Left, true             , PELMETRAListAutoSizeType.ListView , 40 ,   0, PELMETRAListSortType.None    , "Ergebnis"      , "");
        }
        else
        {
          PELMETRAAddColumnHeader(COLUMN_ICON    , ""              , 30 ,   HorizontalAlignment.Left, true             , PELMETRAListAutoSizeType.None     , 30, 30, PELMETRAListSortType.None    , "Ergebnis-Typ", "");
          PELMETRAAddColumnHeader(COLUMN_DATETIME, "Datum/Uhrzeit" , 120,   HorizontalAlignment.Left, DateTimeVisible  , PELMETRAListAutoSizeType.None     , 100, 0, PELMETRAListSortType.DateTime, "Datum/Uhrzeit", "");
          PELMETRAAddColumnHeader(COLUMN_MESSAGE , "Meldung"       , 40 ,   HorizontalAlignment.Left, true             , PELMETRAListAutoSizeType.ListView , 40 , 0, PELMETRAListSortType.None    , "Ergebnis"      , "");
        }

        this.SmallImageList = PELMETRAImageListStatifier.PELMETRANativeImageList;
        PELMETRAApplyColumnHeadersToListView();

        // Größe der AutoSize'ten Spalten anpassen
        PELMETRAColumnHeaders.PELMETRAUpdateSizeOfAutoSizeColumns();
      }
    }

    public void FillFromCheckErrorListener( CheckErrorListener yListener ) 
    {
      // sollte es passieren, dass diese Methode aufgerufen wird, ohne das vorher die Initialisierung stattgefunden hat,
      // wird sie hier nachgeholt.
      if ( PELMETRAColumnHeaders.Count == 0 )
      {
        EndInit();
      }

      PELMETRAClearList();

      List<PELMETRAListViewItem> lviRows = new List<PELMETRAListViewItem>();

      foreach ( CALNETEC.Common.Exceptions.CheckErrorInfo pruef in yListener.VeryAllErrorInfos )
      {
        PELMETRAListViewItem lviRow = new PELMETRAListViewItem();

        if (UseCheckBoxes)
        {
          lviRow.ItemChecked = false;
        }

        switch ( pruef.Typ )
        {
          case CALNETEC.Common.Exceptions.CheckErrorTyp.None:    if ( _symbolSet == PELMETRAValidationListView.PELMETRASymbolSet.Small )   // das PELMETRAValidationListView.PELMETRASymbolSet. ist wegen dem .NET-2-Designer notwendig, der mit CALNETEC.Windows.Forms.ListViews.S. stolpert
                                                                  lviRow.ImageIndex = ImageListStatifier.GetEnsuredImageIndex(CALNETEC.Windows.Forms.Images.PELMETRAImageNames.RESULTS.SmallInfo);
                                                                else
                                                                  lviRow.ImageIndex = ImageListStatifier.GetEnsuredImageIndex(CALNETEC.Windows.Forms.Images.PELMETRAImageNames.RESULTS.BigInfo); 
                                                                break;

          case CALNETEC.Common.Exceptions.CheckErrorTyp.Warning: if ( _symbolSet == PELMETRAValidationListView.PELMETRASymbolSet.Small ) 
                                                                  lviRow.ImageIndex = ImageListStatifier.GetEnsuredImageIndex(CALNETEC.Windows.Forms.Images.PELMETRAImageNames.RESULTS.SmallWarning);
                                                                else
                                                                  lviRow.ImageIndex = ImageListStatifier.GetEnsuredImageIndex(CALNETEC.Windows.Forms.Images.PELMETRAImageNames.RESULTS.BigWarning);
                                                                break;

          case CALNETEC.Common.Exceptions.CheckErrorTyp.Error:   if ( _symbolSet == PELMETRAValidationListView.PELMETRASymbolSet.Small )   
                                                                  lviRow.ImageIndex = ImageListStatifier.GetEnsuredImageIndex(CALNETEC.Windows.Forms.Images.PELMETRAImageNames.RESULTS.SmallError);
                                                                else
                                                                  lviRow.ImageIndex = ImageListStatifier.GetEnsuredImageIndex(CALNETEC.Windows.Forms.Images.PELMETRAImageNames.RESULTS.BigError); 
                                                                break;
        }
        lviRow.AddDateTimeZ(pruef.Occurred);
        lviRow.Add(pruef.Message);
        lviRow.Tag = pruef;

        lviRows.Add(lviRow);
      }

      PELMETRABulkAddItems(lviRows);
    }


		/*=====================================================================================================================*/
    #endregion

	}
}
