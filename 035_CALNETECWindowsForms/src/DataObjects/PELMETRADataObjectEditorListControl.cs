/*
 * Shows every registered data-object editor descriptor in a single-select list, and lets the user
 * bring an editor to the front, close it, or unregister its data object. Each list refresh
 * rebuilds all rows from PELMETRADataObjectMonitor.Objects, so the control keeps no state beyond
 * those rows. The open, close and delete actions all read the descriptor stored as the first
 * selected row's tag. Open and close do something only while that descriptor's editor form has a
 * live window handle and is not being disposed. All configuration happens in the constructor, and
 * only when CALNETECRunMode.Active is true.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Dialogs;


namespace CALNETEC.Windows.Forms.DataObjects
{
	/// <summary>
	/// Summary description for PELMETRADataObjectEditorListControl.
	/// </summary>
	public class PELMETRADataObjectEditorListControl : PELMETRAListControl
	{


    #region EventHandlings
    protected override void OnPELMETRAHandleRefreshList(PELMETRAListViewRefreshListEventArgs e)
    {
      base.OnPELMETRAHandleRefreshList (e);

      // The list is cleared before it is rebuilt, so a refresh never duplicates rows; rows are
      // collected first and then added in one bulk call.
      this.PELMETRAClearList();
      List<PELMETRADataObjectEditorListViewItem> lItems = new List<PELMETRADataObjectEditorListViewItem>();

      // Each descriptor becomes one row and stays reachable as that row's tag, which the menu,
      // open and delete handlers read back.
      foreach(PELMETRADataObjectEditorDescriptor oItem in PELMETRADataObjectMonitor.Objects.GetDataObjectEditorDescriptors(true))
        lItems.Add(new PELMETRADataObjectEditorListViewItem(oItem));

      this.PELMETRABulkAddItems(lItems.ToArray());
    }

    // Contextmenu support
    public override void OnPELMETRAContextMenuBeforePopup(PELMETRAContextMenuBeforePopupEventArgs e)
    {
      base.OnPELMETRAContextMenuBeforePopup (e);

      if (e.ContextMenu == this.PELMETRAListContextMenu)
      {
        PELMETRADataObjectEditorDescriptor oItem = this.PELMETRAGetFirstSelectedListViewItemTag<PELMETRADataObjectEditorDescriptor>();
        // Both entries are enabled only for a live editor: a descriptor is selected, HasEditor is
        // set, the window handle exists, and the form is neither disposing nor disposed. With no
        // selection oItem is null and both entries stay disabled.
        bool bEditor = oItem != null && oItem.HasEditor && oItem.Editor.IsHandleCreated == true && oItem.Editor.Disposing == false && oItem.Editor.IsDisposed == false;
        this.PELMETRAListContextMenu.biOpen.Enabled = bEditor;
        this.PELMETRAListContextMenu["CLOSE"].Enabled = bEditor;
      }
    }
    
    public override void OnPELMETRAContextMenuItemClicked(PELMETRAContextMenuItemClickedEventArgs e)
    {
      base.OnPELMETRAContextMenuItemClicked (e);
      if (e.ContextMenu == this.PELMETRAListContextMenu)
      {
        switch (e.ClickedItem.Name)
        {
          case "CLOSE":
            {
              // The live-editor test is repeated here because the editor can close between the
              // menu opening and the click.
              PELMETRADataObjectEditorDescriptor oItem = this.PELMETRAGetFirstSelectedListViewItemTag<PELMETRADataObjectEditorDescriptor>();
              if (oItem != null && oItem.HasEditor && oItem.Editor.IsHandleCreated == true && oItem.Editor.Disposing == false && oItem.Editor.IsDisposed == false)
                PELMETRABaseForm.PELMETRACloseThreadSafe(oItem.Editor);
            }
            break;
        }
      }
    }

    protected override void OnPELMETRAListViewOpenSelectedItems(PELMETRAListViewSelectedItemsEventArgs e)
    {
      base.OnPELMETRAListViewOpenSelectedItems (e);

      // Only the first selected row counts; the constructor turns MultiSelect off, so there is at
      // most one.
      PELMETRADataObjectEditorDescriptor oItem = e.PELMETRAGetFirstSelectedItemTag<PELMETRADataObjectEditorDescriptor>();
      if (oItem != null && oItem.HasEditor && oItem.Editor.IsHandleCreated == true && oItem.Editor.Disposing == false && oItem.Editor.IsDisposed == false)
        PELMETRABaseForm.PELMETRABringToFrontThreadSafe(oItem.Editor);
    }

    protected override void OnPELMETRAListViewDeleteSelectedItems(PELMETRAListViewSelectedItemsEventArgs e)
    {
      base.OnPELMETRAListViewDeleteSelectedItems (e);

      PELMETRADataObjectEditorDescriptor oItem = e.PELMETRAGetFirstSelectedItemTag<PELMETRADataObjectEditorDescriptor>();
      // The dialog asks whether to unregister the data object and warns that it can no longer be
      // saved afterwards; only a Yes answer removes it. This dialog replaces the base delete
      // warning, which the constructor switches off.
      if (oItem != null && PELMETRADialogQuestion.Show(this, string.Format("Wollen Sie die Registrierung des Datenobjekts:\r\n'{0}' wirklich aufheben?" +
        "\r\n\r\nVORSICHT: Dieses Datenobjekt kann dann nicht mehr gespeichert werden!", oItem.DataTypeName), false) == DialogResult.Yes)
      {
        PELMETRADataObjectMonitor.Objects.RemoveDataObject(oItem.ID, true);
        // The list is rebuilt right away so the removed descriptor's row disappears.
        this.PELMETRARefreshList("DOD_DELETED");
      }
    }




    #endregion

    public PELMETRADataObjectEditorListControl()
    {
      // Outside run mode all of the setup below is skipped, leaving a bare list control.
      if (CALNETEC.Common.CALNETECRunMode.Active == true)
      {
        this.UseImageCache = true;
        this.MultiSelect = false;

        this.PELMETRAConfig.DoubleClickBehaviour = PELMETRAListControlDoubleClickBehaviour.SingleSelect;
        this.PELMETRAConfig.ContextMenuStyle = PELMETRAListControlMenuStyle.Standard;
        this.PELMETRAConfig.CustomizePossible = true;
        this.PELMETRAConfig.Details.Possible = false;



        this.PELMETRAListContextMenu.biOpen.Possible = true;
        this.PELMETRAListContextMenu.biOpen.Text = "Aktivieren";
        this.PELMETRAListContextMenu.biOpen.ImageKeyPath = CALNETEC.Windows.Forms.Images.PELMETRAImageNames.FILE.Open;

        // Adds CLOSE right after OPEN; its Enabled state is set in
        // OnPELMETRAContextMenuBeforePopup.
        PELMETRAListContextMenu.PELMETRAAddAfter("OPEN", "CLOSE", "Schließen", Shortcut.None, PELMETRAImageNames.FILE.Close, PELMETRASeparator.Yes, "");

        // Turned off because OnPELMETRAListViewDeleteSelectedItems asks its own confirmation
        // question.
        this.PELMETRAConfig.SingleSelectManipulations.Delete.Warning = false;
        this.PELMETRAListContextMenu.biDelete.Possible = true;
        this.PELMETRAListContextMenu.biDelete.Text = "Registierung aufheben";

      // Column headers are taken from a row built with a null descriptor, which serves only as a
      // template for the column layout.
      this.PELMETRAApplyColumnHeadersFrom(new PELMETRADataObjectEditorListViewItem(null), true);
      this.PELMETRAShowGridlines(true, true);
      }
    }
  }
}
