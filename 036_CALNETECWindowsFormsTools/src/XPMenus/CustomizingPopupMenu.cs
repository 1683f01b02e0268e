/*
 * Shows a context menu for customizing one toolbar or menu item: reset, delete, rename, choose a
 * paint style, and toggle whether a group begins at that item. Show stores the target item, its
 * container and a drag-and-drop helper, then opens the menu. Before popup the rename box is added
 * or removed depending on whether user renaming is allowed, and on popup the caption and
 * checkmarks are filled in from the target. Choices are applied directly to the item in design
 * mode, and otherwise recorded through the main frame bar manager.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Documentation;

namespace CALNETEC.Windows.Forms.Tools.XPMenus {
  /// <summary>
  /// Internal class for implementation purpose.
  /// </summary>
  [DocumentationExclude, EditorBrowsable(EditorBrowsableState.Never), ToolboxItem(false)]
  public class CustomizingPopupMenu : PopupMenu {
    #region Members
    private TextBoxBarItem nameEditorItem;
    protected ParentBarItem customizationMenu;
    private BarItem deleteItem, defaultPaintStyle, textOnlyAlways, textOnlyInMenus, imageAndText;
    private BarItem beginAGroup;
    private BarItem resetItem;
    /// <summary>
    /// Created per instance; only the customization menu is added to it, so these items are not
    /// added to any application manager.
    /// </summary>
    internal BarManager dummyManager;
    protected IBarItemContainer parentItem;
    protected BarItem selectedItem;
    /// <summary>
    /// Set true while BeforePopup and Popup fill in the menu's own controls, so writing
    /// TextBoxValue or Checked there does not change the selected item.
    /// </summary>
    private bool ignoreEvents = false;
    protected CustomizationDndHelper helper;
    #endregion
    //--------------------------
    #region CTOR
    /// <internalonly/>
    public CustomizingPopupMenu() {
      dummyManager = new BarManager();
      // InitCustomizationMenu is virtual, so an override in a subclass runs before that subclass's
      // constructor body.
      InitCustomizationMenu();
    }
    #endregion
    //--------------------------
    #region Implementation
    /// <internalonly/>
    protected virtual void InitCustomizationMenu() {
      customizationMenu = new ParentBarItem();
      dummyManager.Items.Add(customizationMenu);
      // Makes this popup display the customization menu's items.
      ParentBarItem = customizationMenu;
      deleteItem = new BarItem(SR.GetString("DeleteMenuItemText"));
      defaultPaintStyle = new BarItem(SR.GetString("DefaultMenuItemText"));
      textOnlyAlways = new BarItem(SR.GetString("TextOnlyAlways"));
      textOnlyInMenus = new BarItem(SR.GetString("TextOnlyInMenus"));
      imageAndText = new BarItem(SR.GetString("ImageAndText"));
      nameEditorItem = new TextBoxBarItem(SR.GetString("NameCaption"));
      beginAGroup = new BarItem(SR.GetString("BeginAGroup"));
      resetItem = new BarItem(SR.GetString("ResetBarItem"));
      nameEditorItem.MinWidth = 100;
      resetItem.Click += new EventHandler(CustomizingMenuItemClicked);
      deleteItem.Click += new EventHandler(CustomizingMenuItemClicked);
      nameEditorItem.PropertyChanged += new CALNETEC.ComponentModel.CALNETECPropertyChangedEventHandler(NameEditorValueChanged);
      defaultPaintStyle.Click += new EventHandler(CustomizingMenuItemClicked);
      textOnlyAlways.Click += new EventHandler(CustomizingMenuItemClicked);
      textOnlyInMenus.Click += new EventHandler(CustomizingMenuItemClicked);
      imageAndText.Click += new EventHandler(CustomizingMenuItemClicked);
      beginAGroup.Click += new EventHandler(CustomizingMenuItemClicked);
      // Resulting layout: reset and delete, then the name box, then the four paint styles, then
      // the group toggle, each section started by the BeginGroupAt calls below.
      customizationMenu.Items.AddRange(new BarItem[] {resetItem, deleteItem, nameEditorItem, defaultPaintStyle, textOnlyAlways, textOnlyInMenus, imageAndText, beginAGroup});
      customizationMenu.BeginGroupAt(nameEditorItem);
      customizationMenu.BeginGroupAt(defaultPaintStyle);
      customizationMenu.BeginGroupAt(beginAGroup);
      customizationMenu.BeforePopup += new CancelEventHandler(CustomizeMenuBeforePopup);
      customizationMenu.Popup += new EventHandler(CustomizeMenuPopup);
    }
    /// <internalonly/>
    protected virtual void CustomizingMenuItemClicked(object sender, EventArgs e) {
      if(ignoreEvents) return;
      // ps starts as the current style and only the paint-style entries change it, so the check at
      // the end does nothing after delete, reset or the group toggle.
      PaintStyle ps = selectedItem.PaintStyle;
      if(sender == deleteItem)
        helper.RemoveItem(selectedItem);
      else if(sender == resetItem)
        helper.ResetItem(selectedItem, true);
      else if(sender == defaultPaintStyle) ps = PaintStyle.Default;
      else if(sender == textOnlyAlways) ps = PaintStyle.TextOnly;
      else if(sender == textOnlyInMenus) ps = PaintStyle.TextOnlyInMenus;
      else if(sender == imageAndText) ps = PaintStyle.ImageAndText;
      else if(sender == beginAGroup) {
        bool start = false;
        // Toggles the current state: an item already starting a group has its group removed,
        // otherwise one is started.
        if(!parentItem.IsGroupBeginning(selectedItem)) start = true;
        // Outside design mode the change is recorded by the main frame manager instead of being
        // applied to the container here.
        if(!parentItem.Manager.DesignMode)
          selectedItem.Manager.MainFrameBarManager.RecordModifiedGrouping(selectedItem, start, parentItem);
        else {
          if(start)
            parentItem.BeginGroupAt(selectedItem);
          else
            parentItem.RemoveGroupAt(selectedItem);
        }
      }
      // For example, an item in TextOnly with Image and Text clicked gives ps ImageAndText, which
      // differs and is applied; clicking the already checked style changes nothing.
      if(ps != selectedItem.PaintStyle) {
        if(!parentItem.Manager.DesignMode)
          selectedItem.Manager.MainFrameBarManager.RecordModifiedPaintStyle(selectedItem, ps);
        else
          selectedItem.PaintStyle = ps;
      }
    }
    /// <internalonly/>
    private void NameEditorValueChanged(object sender, CALNETEC.ComponentModel.CALNETECPropertyChangedEventArgs e) {
      if(ignoreEvents) return;
      // Only edits to the text box value rename the item; other property notifications are
      // ignored.
      if(e.PropertyName == "TextBoxValue") {
        string newName = nameEditorItem.TextBoxValue;
        if(!parentItem.Manager.DesignMode)
          selectedItem.Manager.MainFrameBarManager.RecordModifiedCaption(selectedItem, newName);
        else
          selectedItem.Text = newName;
      }
    }
    /// <internalonly/>
    private void CustomizeMenuBeforePopup(object sender, CancelEventArgs e) {
      ignoreEvents = true;
      // At runtime with renaming disallowed the name box is taken out of the menu.
      if(!parentItem.Manager.DesignMode && parentItem.Manager.MainFrameBarManager != null && !parentItem.Manager.MainFrameBarManager.AllowUserRenaming) {
        customizationMenu.Items.Remove(nameEditorItem);
      }
      else {
        // IndexOf returns -1 only when the box was removed earlier; it is reinserted right after
        // delete and its group start is set again.
        if(customizationMenu.Items.IndexOf(nameEditorItem) == -1) {
          customizationMenu.Items.Insert(customizationMenu.Items.IndexOf(deleteItem)+1, nameEditorItem);
          customizationMenu.BeginGroupAt(nameEditorItem);
        }
      }
      ignoreEvents = false;
    }
    /// <internalonly/>
    private void CustomizeMenuPopup(object sender, EventArgs e) {
      ignoreEvents = true;
      // Reset is offered only outside design mode.
      if(parentItem.Manager.DesignMode)
        resetItem.Visible = false;
      else resetItem.Visible = true;
      nameEditorItem.TextBoxValue = selectedItem.Text;
      // All checks are cleared first so only the entry matching the current style ends up checked;
      // a style not listed in the switch leaves none checked.
      defaultPaintStyle.Checked = false;
      textOnlyAlways.Checked = false;
      textOnlyInMenus.Checked = false;
      imageAndText.Checked = false;
      beginAGroup.Checked = false;
      switch(selectedItem.PaintStyle) {
        case PaintStyle.Default:
          defaultPaintStyle.Checked = true;
          break;
        case PaintStyle.TextOnly:
          textOnlyAlways.Checked = true;
          break;
        case PaintStyle.TextOnlyInMenus:
          textOnlyInMenus.Checked = true;
          break;
        case PaintStyle.ImageAndText:
          imageAndText.Checked = true;
          break;
      }
      // Mirrors the container's grouping state, which CustomizingMenuItemClicked toggles.
      if(parentItem.IsGroupBeginning(selectedItem)) beginAGroup.Checked = true;
      ignoreEvents = false;
    }
    #endregion
    //--------------------------
    #region Helpers
    /// <internalonly/>
    public void Show(Control control, Point pos, BarItem selectedItem, IBarItemContainer parent, CustomizationDndHelper helper) {
      // Stand-alone items get no menu, and the stored item, container and helper keep their
      // previous values.
      if(selectedItem is StandAloneBarItem) return;
      this.selectedItem = selectedItem;
      parentItem = parent;
      this.helper = helper;
      Show(control, pos);
    }
    /// <internalonly/>
    public bool IsPopupUI(Control control) {
      // Compares references only; false when no child popup exists.
      if(childMenuUI != null)
        return (object)control == (object)childMenuUI;
      return false;
    }
    /// <internalonly/>
    public override void ChildClosing(IPopupChild childUI, PopupCloseType popupCloseType) {
      // When the menu was opened from a MenuGrid that is still showing, that grid is made the
      // current popup client again before the base class handles the close.
      if(GetPopupParentControl() is MenuGrid) {
        MenuGrid menuGrid = (MenuGrid)GetPopupParentControl();
        if(menuGrid.IsShowing())
          PopupManager.SetCurrentPopupClient(menuGrid, true, false);
      }
      base.ChildClosing (childUI, popupCloseType);
    }
    #endregion    
  }
}
