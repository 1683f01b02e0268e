/*
 * Lets the user point at any control of this process on screen and inspect it in a property grid.
 * A timer polls the mouse. When the pointer is outside the form and Scroll Lock is off,
 * WindowFromPoint and Control.FromHandle find the control under it, and the structure list shows
 * its parent chain. Holding Ctrl assigns that control. SetSelectedControl assigns a control and
 * keeps a most-recent-first history menu. The grid's SelectedObjectsChanged handler then syncs
 * _lastControl, the assigned label and whether the operations strip is enabled. Both label strips
 * send clicks to one handler that switches on label names. The structure list's visibility and
 * height are kept in settings and reapplied after form state is applied.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Controls;

namespace CALNETEC.Windows.Forms.Diagnostics
{
   /// <summary>
   /// Screen inspector form. In this file, _lastControl, the property grid's selection and
   /// _historyList are the state that the timer, the menus and the label strips work on together.
   /// </summary>
   public class PELMETRAFormScreenInspector : CALNETEC.Windows.Forms.Forms.PELMETRAFormWithManagedState
   {
      #region Designer-Code
      private Labels.PELMETRALabel lblAssigned;
      /// <summary>
      /// Created in the constructor only in run mode, so it and the other strip labels are null
      /// otherwise.
      /// </summary>
      private Labels.PELMETRAStateLabel slblStructure;
      private Labels.PELMETRAStateLabel slblAllowReAssign;
      private Labels.PELMETRALabelWithMenu lbmHistory;
      private Previews.PELMETRAPreviewTiledListControl previewControl;

      /// <summary>
      /// Erforderliche Designervariable.
      /// </summary>
      private System.ComponentModel.IContainer components;
      private System.Windows.Forms.Panel panelBase;
      private System.Windows.Forms.PropertyGrid ctlPropertyGrid;
      /// <summary>
      /// Drives the mouse polling in timerInfo_Tick. It runs from OnShown to OnFormClosing.
      /// </summary>
      private System.Windows.Forms.Timer timerInfo;
      private CALNETEC.Windows.Forms.Labels.PELMETRALabelStrip lsHeader;
      /// <summary>
      /// Lists either a control's parent chain or its direct children. Each item's tag wraps the
      /// Control it names, and the menus and the preview read that tag.
      /// </summary>
      private CALNETEC.Windows.Forms.ListControls.PELMETRANameValuePairsListControl lstStructure;
      private System.Windows.Forms.Splitter splExtended;
      private System.Windows.Forms.Panel panelStatus;
      private System.Windows.Forms.Label labelInfo;
      private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblScrollLock;
      private Labels.PELMETRALabelStrip lsOps;
      private Label lblMouseOverControl;

      #endregion
      /// <summary>
      /// Returns the handle of the window at a screen point, or IntPtr.Zero. System.Drawing.Point
      /// is two ints and is passed by value, matching the native POINT layout.
      /// </summary>
      [DllImport("user32.dll")]
      private static extern IntPtr WindowFromPoint(Point pnt);

      /// <summary>
      /// Hands the show-or-activate decision for this form type to FormsWatchDog.
      /// </summary>
      internal static void ShowSingleInstanceUsingFormsWatchDog()
      { E2KGUIManager.FormsWatchDog.PELMETRAShowOrActivate<PELMETRAFormScreenInspector>(); }


      /// <summary>
      /// Checks run in order, and `is` also matches derived types, so a LinkLabel gets the Label
      /// key. Null and every other type get the Options key.
      /// </summary>
      public static string GetControlImageKeyName(Control yControl)
      {
         if (yControl != null)
         {
            if (yControl is System.Windows.Forms.Label)
            {
               return Images.PELMETRAImageNames.CONTROLS.Label;
            }
            if (yControl is System.Windows.Forms.TextBox) return Images.PELMETRAImageNames.CONTROLS.TextBox;
            if (yControl is System.Windows.Forms.ComboBox) return Images.PELMETRAImageNames.CONTROLS.ComboBox;
         }
         return Images.PELMETRAImageNames.COMMON.Options;
      }

      /// <summary>
      /// Reads the REASSIGN toggle. The timer consults it only when the grid already holds a
      /// selection.
      /// </summary>
      private bool AllowReAssignIfFilled { get { return slblAllowReAssign.Checked; } }

      /// <summary>
      /// Chains to the parameterless constructor so the layout and, in run mode, the
      /// SelectedObjectsChanged handler exist before the preselection. Any object is accepted. If
      /// it is not a Control, the handler leaves _lastControl null and lsOps disabled.
      /// </summary>
      public PELMETRAFormScreenInspector(object yExamineObject)
        : this()
      {
         this.ctlPropertyGrid.SelectedObject = yExamineObject;
      }

      /// <summary>
      /// Stored under the key "StructureVisible" and defaults to false when missing.
      /// </summary>
      private bool StructureVisible
      {
         get { return PELMETRASettings.HTSettings.GetBoolean("StructureVisible", false); }
         set { PELMETRASettings.HTSettings["StructureVisible"] = value; }
      }
      /// <summary>
      /// Defaults to 104, which is the designer height of lstStructure.
      /// </summary>
      private int StructureHeight
      {
         get { return PELMETRASettings.HTSettings.GetInteger("StructureHeight", 104); }
         set { PELMETRASettings.HTSettings["StructureHeight"] = value; }
      }
      /// <summary>
      /// Holds the selection history, most recent first, with no duplicates because
      /// SetSelectedControl removes an entry before inserting it at index 0. It is never trimmed
      /// and is cleared only in Dispose.
      /// </summary>
      List<Control> _historyList = new List<Control>();
      public PELMETRAFormScreenInspector()
      {
         //
         // Erforderlich für die Windows Form-Designerunterstützung
         //
         InitializeComponent();

         // Label strips, menus and the preview are created only when CALNETECRunMode.Active is
         // set. Without it, the form keeps only the designer layout and fields such as
         // slblStructure stay null.
         if (Common.CALNETECRunMode.Active)
         {
            PELMETRASetCaptionAndIcon("Screen-Inspector: <Ctrl>-Taste, um die Auswahl zum übernehmen...", Images.PELMETRAImageNames.COMMON.CrossHair);

            lsHeader.PELMETRAAddLabelTopMost(true, "TOPMOST");
            // The CheckedValueSet handler wired below reapplies the stored height and visibility
            // whenever this toggle is set.
            slblStructure = lsHeader.PELMETRAAddStateLabel("STRUCTURE", "", "", true, Images.PELMETRAImageNames.VIEW.Empty, Images.PELMETRAImageNames.VIEW.DetailsPreview, "Parent-Hierarchie anzeigen", "", true, Labels.PELMETRALabelStripAlignment.Right, Labels.PELMETRALabelStripDisplayStyle.ImageOnly);
            this.slblStructure.PELMETRACheckedValueSet += new PELMETRABoolValueSetEventHandler(slblStructure_PELMETRACheckedValueSet);
            slblAllowReAssign = lsHeader.PELMETRAAddStateLabel("REASSIGN", "", "", true, Images.PELMETRAImageNames.CURSOR.CursorLock, Images.PELMETRAImageNames.CURSOR.CursorApply, "Re-Assign mit Strg-Taste immer zulassen.", "", true, Labels.PELMETRALabelStripAlignment.Right, Labels.PELMETRALabelStripDisplayStyle.ImageOnly);
            this.slblAllowReAssign.PELMETRACheckedValueSet += new PELMETRABoolValueSetEventHandler(slblAllowReAssign_PELMETRACheckedValueSet);
            slblAllowReAssign.Visible = true;
            lbmHistory = lsHeader.PELMETRAAddLabelWithMenu("HISTORY", "History", Images.PELMETRAImageNames.COMMON.LastSearch, "", "", true, Labels.PELMETRALabelStripAlignment.Left, Labels.PELMETRALabelStripDisplayStyle.ImageAndText);
            this.lbmHistory.PELMETRAContextMenuBeforePopup += new CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuBeforePopupEventHandler(lbmHistory_PELMETRAContextMenuBeforePopup);
            this.lbmHistory.PELMETRAContextMenuItemClicked += new CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuItemClickedEventHandler(lbmHistory_PELMETRAContextMenuItemClicked);
            lbmHistory.DropDownOnButtonClick = true;
            // Stays disabled until SetSelectedControl puts a first entry into the history.
            lbmHistory.Enabled = false;
            lsHeader.PELMETRAAddLabel("REFRESH", "Refresh(F5)", Images.PELMETRAImageNames.VIEW.Refresh, "Daten aktualisieren(F5, wenn Focused)", "", true, Labels.PELMETRALabelStripAlignment.Left, Labels.PELMETRALabelStripDisplayStyle.ImageAndText);
            lsHeader.PELMETRAAddLabel("CLEAR", "Clear(F8)", Images.PELMETRAImageNames.EDIT.DeleteRed, "Zugeordnetes Control löschen(F8, wenn Focused)", "", true, Labels.PELMETRALabelStripAlignment.Left, Labels.PELMETRALabelStripDisplayStyle.ImageAndText);

            lsOps.PELMETRAAddLabel("TOFRONT", "", Images.PELMETRAImageNames.DRAWING.BringToFront, "Bring To Front", "", true, Labels.PELMETRALabelStripAlignment.Left, Labels.PELMETRALabelStripDisplayStyle.ImageOnly);
            lsOps.PELMETRAAddLabel("TOBACK", "", Images.PELMETRAImageNames.DRAWING.SendToBack, "Send To Back", "", true, Labels.PELMETRALabelStripAlignment.Left, Labels.PELMETRALabelStripDisplayStyle.ImageOnly);
            lsOps.PELMETRAAddLabel("INVALIDATE", "", Images.PELMETRAImageNames.VIEW.RefreshSmall, "Invalidate", "", true, Labels.PELMETRALabelStripAlignment.Left, Labels.PELMETRALabelStripDisplayStyle.ImageOnly);
            lsOps.PELMETRAAddLabel("VISIBLE", "", Images.PELMETRAImageNames.VIEW.VisibleMono, "Toggle Visible", "", true, Labels.PELMETRALabelStripAlignment.Left, Labels.PELMETRALabelStripDisplayStyle.ImageOnly);
            lsOps.PELMETRAAddLabel("RESIZE", "", Images.PELMETRAImageNames.SCOPES.Public, "Try Resize", "", true, Labels.PELMETRALabelStripAlignment.Left, Labels.PELMETRALabelStripDisplayStyle.ImageOnly);
            lsOps.PELMETRAAddLabel("UNDOCK", "", Images.PELMETRAImageNames.DOCKING.UnDock, "Try Resize", "", true, Labels.PELMETRALabelStripAlignment.Left, Labels.PELMETRALabelStripDisplayStyle.ImageOnly);
            // Stretches over the rest of lsOps. SelectedObjectsChanged fills it with GetName of
            // the current selection.
            lblAssigned = lsOps.PELMETRAAddFlatLabel("ASSIGNED", "", "", "", "", Labels.PELMETRALabelStripAlignment.Stretch, Labels.PELMETRALabelStripDisplayStyle.ImageAndText);

            // Both strips share one click handler that switches on label names, so names must stay
            // unique across the two strips.
            this.lsHeader.PELMETRALabelClicked += new Labels.PELMETRALabelStripEventHandler(lsHeader_OPs_PELMETRALabelClicked);
            this.lsOps.PELMETRALabelClicked += new Labels.PELMETRALabelStripEventHandler(lsHeader_OPs_PELMETRALabelClicked);


            // Every assignment of the grid goes through this handler, including F8, CLEAR,
            // double-click and SetSelectedControl, so _lastControl and lsOps follow the grid.
            this.ctlPropertyGrid.SelectedObjectsChanged += new System.EventHandler(ctlPropertyGrid_SelectedObjectsChanged);
            this.lstStructure.PELMETRAListViewMouseDoubleClick += new ListViews.PELMETRAListViewClickEventHandler(lstStructure_PELMETRAListViewMouseDoubleClick);

            // Context-Menu Structure
            lstStructure.PELMETRASimpleListContextMenu.PELMETRAAddItem("BACK2PARENT", "Zurück zum Parent", Shortcut.None, Images.PELMETRAImageNames.ARROWS.Left, CALNETEC.Windows.Forms.Menus.PELMETRASeparator.No, "");
            lstStructure.PELMETRASimpleListContextMenu.PELMETRAAddItem("ENUMERATE", "Controls.Collection ausflisten", Shortcut.None, Images.PELMETRAImageNames.VIEW.Float, CALNETEC.Windows.Forms.Menus.PELMETRASeparator.Yes, "");
            // The list is a read-only view of controls, so the add and delete entries of the
            // simple menu are turned off.
            lstStructure.PELMETRASimpleListContextMenu.biAddNew.Possible = false;
            lstStructure.PELMETRASimpleListContextMenu.biDelete.Possible = false;
            lstStructure.PELMETRAConfig.ContextMenuStyle = CALNETEC.Windows.Forms.ListControls.PELMETRAListControlMenuStyle.Simple;

            this.lstStructure.PELMETRAContextMenuBeforePopup += new CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuBeforePopupEventHandler(lstStructure_PELMETRAContextMenuBeforePopup);
            this.lstStructure.PELMETRAContextMenuItemClicked += new CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuItemClickedEventHandler(lstStructure_PELMETRAContextMenuItemClicked);

            previewControl = new CALNETEC.Windows.Forms.Previews.PELMETRAPreviewTiledListControl();
            previewControl.CaptionWidth = 150;
            previewControl.ItemAlignment = ListViewAlignment.Top;
            previewControl.AutoSizeColumns = 1;
            // Fills the bottom details panel for the selected structure item.
            previewControl.PELMETRAHandleShowPreview += new ListControls.PELMETRAPreviewListViewItemEventHandler(pc_PELMETRAHandleShowPreview);

            lstStructure.PELMETRAConfig.Details.Possible = true;
            lstStructure.PELMETRAConfig.Details.RightPossible = false;
            lstStructure.PELMETRAConfig.Details.BottomMinHeight = 50;
            lstStructure.PELMETRAConfig.CustomizePossible = true;
            lstStructure.PELMETRAConfig.CustomizeDetailsPossible = true;
            lstStructure.PELMETRAAddDetailsPreviewControl(this.previewControl);
            lstStructure.PELMETRAShowDetailsPanel(CALNETEC.Windows.Forms.ListControls.PELMETRAListControlDetailsStyle.Bottom, false);
         }
      }
      /// <summary>
      /// Clearing the history drops this form's references to inspected controls. The components
      /// container owns timerInfo, so disposing it also releases the timer.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         _historyList.Clear();
         if (disposing)
         {
            if ((components != null))
            {
               components.Dispose();
            }
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Rebuilds the preview on every call. For name-value items it shows the assembly-qualified
      /// type name and, if present, the assembly's full name, then marks the event handled. Other
      /// item types leave the preview empty and unhandled.
      /// </summary>
      void pc_PELMETRAHandleShowPreview(object sender, CALNETEC.Windows.Forms.ListControls.PELMETRAPreviewListViewItemEventArgs e)
      {
         Previews.PELMETRAPreviewTiledListControl plc = sender as Previews.PELMETRAPreviewTiledListControl;
         if (plc != null)
         {
            plc.PELMETRAClearPreview();
            ListControls.PELMETRANameValuePairListViewItem item = e.Item as ListControls.PELMETRANameValuePairListViewItem;
            if (item != null)
            {
               Type t = item.GetTagAs<Common.PELMETRANameValuePairTagged>().TagAs<Control>().GetType();
               plc.AddItem("Type(qualified):", t.AssemblyQualifiedName);
               if (t.Assembly != null)
               {
                  plc.AddItem("Assembly:", t.Assembly.FullName);
               }
               e.Handled = true;
            }
         }
      }

      void lbmHistory_PELMETRAContextMenuBeforePopup(object sender, CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuBeforePopupEventArgs e)
      {
      }
      /// <summary>
      /// Menu items carry their control in Tag, as set in SetSelectedControl. Picking one reselects
      /// it, refills the parent chain and moves it to the front of the history.
      /// </summary>
      void lbmHistory_PELMETRAContextMenuItemClicked(object sender, CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuItemClickedEventArgs e)
      {
         Control c = e.ClickedItem.Tag as Control;
         if (c != null)
         {
            SetSelectedControl(c, true);
         }
      }
      /// <summary>
      /// Reacts only to the list's simple menu. ENUMERATE needs any selected item. BACK2PARENT
      /// needs a selected control with a parent, so it is disabled for a top-level form.
      /// </summary>
      void lstStructure_PELMETRAContextMenuBeforePopup(object sender, CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuBeforePopupEventArgs e)
      {
         if (e.ContextMenu != lstStructure.PELMETRASimpleListContextMenu) return;

         Common.PELMETRANameValuePairTagged nvp = lstStructure.PELMETRAGetFirstSelectedListViewItemTag<Common.PELMETRANameValuePairTagged>();
         Control c = nvp != null ? nvp.TagAs<Control>() : null;

         e.ContextMenu["ENUMERATE"].Enabled = lstStructure.SelectedCount > 0;
         e.ContextMenu["BACK2PARENT"].Enabled = c != null ? c.Parent != null : false;
      }
      /// <summary>
      /// BACK2PARENT selects the parent and refills the chain starting from it. ENUMERATE replaces
      /// the list with the direct children of the single selected control. For example, with
      /// button1, panel1, Form1 shown and panel1 selected, the list then shows panel1's children.
      /// </summary>
      void lstStructure_PELMETRAContextMenuItemClicked(object sender, CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuItemClickedEventArgs e)
      {
         if (e.ContextMenu != lstStructure.PELMETRASimpleListContextMenu) return;
         Common.PELMETRANameValuePairTagged nvp = lstStructure.PELMETRAGetFirstSelectedListViewItemTag<Common.PELMETRANameValuePairTagged>();
         Control c = nvp.TagAs<Control>();
         switch (e.ClickedItem.Name)
         {
            case "BACK2PARENT":
               if (c != null && c.Parent != null)
                  SetSelectedControl(c.Parent, true);
               break;
            case "ENUMERATE":
               if (lstStructure.SelectedCount == 1 && nvp != null)
               {
                  lstStructure.PELMETRASetNameValuePairs(GetControlsCollectionInfo(c));
                  lstStructure.PELMETRASelectFirstItem(false);
               }
               break;
         }
      }

      /// <summary>
      /// Assigns straight to the grid, bypassing SetSelectedControl, so neither the history nor the
      /// structure list changes. SelectedObjectsChanged still updates _lastControl and the labels.
      /// </summary>
      private void lstStructure_PELMETRAListViewMouseDoubleClick(object sender, ListViews.PELMETRAListViewClickEventArgs e)
      {
         Common.PELMETRANameValuePairTagged nvp = e.Item.GetTagAs<Common.PELMETRANameValuePairTagged>();
         if (nvp != null)
         {
            this.ctlPropertyGrid.SelectedObject = nvp.TagAs<Control>();
         }
      }
      /// <summary>
      /// Reapplies the stored visibility and height whenever the state label is set, including by
      /// OnPELMETRAAfterApplyFormState.
      /// </summary>
      void slblStructure_PELMETRACheckedValueSet(object sender, PELMETRAValueChangedEventArgs e)
      {
         lstStructure.Height = StructureHeight;
         this.splExtended.Visible = StructureVisible;
         this.lstStructure.Visible = StructureVisible;
      }
      void slblAllowReAssign_PELMETRACheckedValueSet(object sender, PELMETRAValueChangedEventArgs e)
      {
      }
      void slblRefillStructure_PELMETRACheckedValueSet(object sender, PELMETRAValueChangedEventArgs e)
      {
      }
      #region Load und Save Formstate
      protected override void OnPELMETRARegisterObjectsBeforeRestoreSettings()
      {
         base.OnPELMETRARegisterObjectsBeforeRestoreSettings();
         // Both stored values are reset to their defaults (hidden, height 104) at this point,
         // before the base restores settings.
         StructureVisible = false;
         StructureHeight = 104;
      }
      protected override void OnPELMETRAAfterApplyFormState()
      {
         base.OnPELMETRAAfterApplyFormState();
         // Sets the toggle from the stored visibility so the toggle and the list agree.
         slblStructure.Checked = StructureVisible;
      }
      #endregion

      /// <summary>
      /// Polling starts only once the form is visible. The WinForms Timer's default interval is 100
      /// ms, and the designer does not change it.
      /// </summary>
      protected override void OnShown(EventArgs e)
      {
         base.OnShown(e);
         this.timerInfo.Start();
      }

      /// <summary>
      /// KeyPreview is set in the designer, so these keys work even when a child control has focus.
      /// KeyData is compared exactly, so Shift+F5 or Ctrl+Esc does nothing here.
      /// </summary>
      protected override void OnKeyUp(KeyEventArgs e)
      {
         base.OnKeyUp(e);
         if (e.KeyData == Keys.Escape) Close();
         else if (e.KeyData == Keys.F5) ctlPropertyGrid.Refresh();
         else if (e.KeyData == Keys.F8) ctlPropertyGrid.SelectedObject = null;
      }

      protected override void OnFormClosed(FormClosedEventArgs e)
      {
         base.OnFormClosed(e);
         // Clears the selection after closing so the grid no longer refers to the inspected
         // control.
         ctlPropertyGrid.SelectedObject = null;
      }

      protected override void OnFormClosing(FormClosingEventArgs e)
      {
         base.OnFormClosing(e);
         this.timerInfo.Stop();
      }

      /// <summary>
      /// Pressing Scroll Lock pauses everything but the indicator. Positions inside this form's own
      /// bounds are skipped, so moving over the inspector never selects its own controls.
      /// </summary>
      private void timerInfo_Tick(object sender, EventArgs e)
      {
         bool scroll = Control.IsKeyLocked(Keys.Scroll);
         this.lblScrollLock.Text = scroll ? "SCRL" : "";
         if (!scroll)
         {
            if (!Bounds.Contains(Control.MousePosition))
            {
               Control over = null;
               Cursor.Current = Cursors.Cross;
               IntPtr ptrWnd = WindowFromPoint(Control.MousePosition);
               if (ptrWnd != IntPtr.Zero)
               {
                  // FromHandle yields null for windows that do not belong to a Control of this
                  // process. Such positions still reset _lastControl to null.
                  over = Control.FromHandle(ptrWnd);
               }
               if (over != null)
               {
                  lblMouseOverControl.Text = "Mouse-Over: " + GetName(over);
                  // The chain is refilled only while nothing is assigned and only when the control
                  // under the mouse changes, so hovering over the same control does not rebuild
                  // the list each tick.
                  if (ctlPropertyGrid.SelectedObject == null && over != _lastControl)
                  {
                     lstStructure.PELMETRASetNameValuePairs(GetExtendedInfo(over));
                     lstStructure.PELMETRASelectFirstItem(false);
                  }
                  // Only Ctrl alone counts, so Ctrl+Shift does nothing. While Ctrl is held, each
                  // tick assigns again, which reorders the history and rebuilds the menu. Without
                  // REASSIGN, the first assignment sticks until CLEAR or F8.
                  if (Control.ModifierKeys == Keys.Control)
                  {
                     // There is no refill here because the list already shows this control's chain
                     // from the hover step above.
                     if (ctlPropertyGrid.SelectedObject == null) SetSelectedControl(over);
                     else if (AllowReAssignIfFilled) SetSelectedControl(over, true);
                  }
               }
               // Updated even when nothing was found, so the next non-null control counts as a
               // change.
               _lastControl = over;
            }
         }
      }

      /// <summary>
      /// yRefillList defaults to false for the timer path, where the list is already filled. The
      /// menu and button paths pass true.
      /// </summary>
      private void SetSelectedControl(Control yControl, bool yRefillList = false)
      {
         this.ctlPropertyGrid.SelectedObject = yControl;
         // History pflegen
         this._historyList.Remove(yControl);
         this._historyList.Insert(0, yControl);
         // The menu is cleared and rebuilt from the whole history on each call, so its order
         // always matches _historyList.
         this.lbmHistory.PELMETRAContextMenu.PELMETRAClearItemsAndDispose();
         foreach (Control c in _historyList)
         {
            this.lbmHistory.PELMETRAContextMenu.PELMETRAAddItem("", c.Name + " - " + c.E2XFullName(), Shortcut.None, GetControlImageKeyName(c), Menus.PELMETRASeparator.No, c.E2XFullName()).Tag = c;
         }
         // This is the point where the History button first becomes enabled.
         this.lbmHistory.Enabled = _historyList.Count > 0;

         if(yRefillList)
         {
            lstStructure.PELMETRASetNameValuePairs(GetExtendedInfo(yControl));
            lstStructure.PELMETRASelectFirstItem(false);
         }
      }
      /// <summary>
      /// The same handler serves header and operations labels. The operation cases act only when
      /// the grid holds a Control.
      /// </summary>
      void lsHeader_OPs_PELMETRALabelClicked(object sender, Labels.PELMETRALabelStripEventArgs e)
      {
         switch (e.Name)
         {
            // Shows or hides the list and its splitter together, then stores the visibility and
            // the list's current height.
            case "STRUCTURE":
               if (slblStructure.Checked)
               {
                  splExtended.Visible = true;
                  lstStructure.Visible = true;
                  StructureVisible = true;
               }
               else
               {
                  lstStructure.Visible = false;
                  splExtended.Visible = false;
                  StructureVisible = false;
               }
               StructureHeight = lstStructure.Height;
               break;
            case "REASSIGN":
               break;
            case "REFILL":
               break;
            case "REFRESH":
               ctlPropertyGrid.Refresh();
               break;
            // SelectedObjectsChanged clears the list too when the selection becomes null. Clearing
            // it here empties the list even when the grid was already empty.
            case "CLEAR":
               ctlPropertyGrid.SelectedObject = null;
               lstStructure.PELMETRAClearList();
               break;
            case "TOFRONT":
               Control ctrlFront = ctlPropertyGrid.SelectedObject as Control;
               if (ctrlFront != null) ctrlFront.BringToFront();
               break;
            case "TOBACK":
               Control ctrlBack = ctlPropertyGrid.SelectedObject as Control;
               if (ctrlBack != null) ctrlBack.SendToBack();
               break;
            case "INVALIDATE":
               Control ctrlInvalidate = ctlPropertyGrid.SelectedObject as Control;
               if (ctrlInvalidate != null) ctrlInvalidate.Invalidate();
               break;
            case "VISIBLE":
               Control ctrlVisibility = ctlPropertyGrid.SelectedObject as Control;
               if (ctrlVisibility != null) ctrlVisibility.Visible = !ctrlVisibility.Visible;
               break;
            case "RESIZE":
               Control ctrlReSize = ctlPropertyGrid.SelectedObject as Control;
               if (ctrlReSize != null) ctrlReSize.Size = ctrlReSize.Size;
               break;
            // Hands the selected control to E2XControlAddDocked on a new 600x600 form named
            // "Sandbox" with DockStyle.Fill, and shows that form without an owner.
            case "UNDOCK":
               Control ctrlUnDock = ctlPropertyGrid.SelectedObject as Control;
               if (ctrlUnDock != null)
               {
                  Form f = new Form();
                  f.Name = "Sandbox";
                  f.Size = new Size(600,600);
                  f.E2XControlAddDocked(ctrlUnDock, DockStyle.Fill);
                  f.Show();
               }
               break;
         }
      }

      /// <summary>
      /// Walks Parent links from the control up to its top-level ancestor. The first entry is the
      /// control itself and the last is the outermost parent. For example, button1 in panel1 in
      /// Form1 yields [button1, panel1, Form1]. Null yields an empty array.
      /// </summary>
      private Common.PELMETRANameValuePair[] GetExtendedInfo(Control yControl)
      {
         List<Common.PELMETRANameValuePairTagged> resultList = new List<Common.PELMETRANameValuePairTagged>();

         Control c = yControl;
         while (c != null)
         {
            // Each entry holds the control name, the full type name and the control itself as tag,
            // which the menus and the preview read back.
            resultList.Add(new Common.PELMETRANameValuePairTagged(c.Name, c.GetType().FullName, c));
            c = c.Parent;
         }

         // The tagged list becomes an array of the base pair type through array covariance, so the
         // tags are kept.
         Common.PELMETRANameValuePair[] result = resultList.ToArray();
         return result;
      }
      /// <summary>
      /// Lists only direct children, in Controls order, without recursion. A control with no
      /// children gives an empty array.
      /// </summary>
      private Common.PELMETRANameValuePair[] GetControlsCollectionInfo(Control yControl)
      {
         List<Common.PELMETRANameValuePairTagged> resultList = new List<Common.PELMETRANameValuePairTagged>();

         foreach(Control c in yControl.Controls)
         {
            resultList.Add(new Common.PELMETRANameValuePairTagged(c.Name, c.GetType().FullName, c));
         }

         Common.PELMETRANameValuePair[] result = resultList.ToArray();
         return result;
      }
      /// <summary>
      /// The null case returns the Ctrl hint, which lblAssigned shows when nothing is assigned.
      /// </summary>
      private string GetName(Control yControl)
      {
         if (yControl != null) return string.Format("{0} ({1})", yControl.Name, yControl.GetType().FullName);
         return "Drücken Sie die <Ctrl>-Taste, um die Auswahl zum übernehmen...";
      }
      /// <summary>
      /// Keeps _lastControl equal to the grid's Control selection, so after an assignment the timer
      /// treats that control as already seen. Empty or non-Control selections clear the list and
      /// disable lsOps.
      /// </summary>
      private void ctlPropertyGrid_SelectedObjectsChanged(object sender, EventArgs e)
      {
         this._lastControl = this.ctlPropertyGrid.SelectedObject as Control;
         lblAssigned.Text = GetName(_lastControl);
         if (_lastControl == null)
         {
            lstStructure.PELMETRAClearList();
            this.lsOps.Enabled = false;
         }
         else
         {
            this.lsOps.Enabled = true;
         }
      }


      /// <summary>
      /// Die zuletzt bestimmte, unter dem Maus-Cursor liegende Control-Instanz
      /// </summary>
      private Control _lastControl = null;
      private Color lastcolor = Color.Empty;



      #region Windows Form-Designer generierter Code

      /// <summary>
      /// Stores the dragged height only while the structure toggle is checked, so a hidden list
      /// keeps its stored height.
      /// </summary>
      private void splExtended_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
      {
         if (slblStructure.Checked)
         {
            StructureHeight = lstStructure.Height;
         }
      }

      /// <summary>
      /// Erforderliche Methode für die Designerunterstützung.
      /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         this.panelBase = new System.Windows.Forms.Panel();
         this.ctlPropertyGrid = new System.Windows.Forms.PropertyGrid();
         this.lsOps = new CALNETEC.Windows.Forms.Labels.PELMETRALabelStrip();
         this.splExtended = new System.Windows.Forms.Splitter();
         this.lstStructure = new CALNETEC.Windows.Forms.ListControls.PELMETRANameValuePairsListControl();
         this.lblMouseOverControl = new System.Windows.Forms.Label();
         this.lsHeader = new CALNETEC.Windows.Forms.Labels.PELMETRALabelStrip();
         this.panelStatus = new System.Windows.Forms.Panel();
         this.labelInfo = new System.Windows.Forms.Label();
         this.lblScrollLock = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
         this.timerInfo = new System.Windows.Forms.Timer(this.components);
         this.panelBase.SuspendLayout();
         this.panelStatus.SuspendLayout();
         this.SuspendLayout();
         // 
         // panelBase
         // 
         this.panelBase.BackColor = System.Drawing.Color.White;
         this.panelBase.Controls.Add(this.ctlPropertyGrid);
         this.panelBase.Controls.Add(this.lsOps);
         this.panelBase.Controls.Add(this.splExtended);
         this.panelBase.Controls.Add(this.lstStructure);
         this.panelBase.Controls.Add(this.lblMouseOverControl);
         this.panelBase.Controls.Add(this.lsHeader);
         this.panelBase.Controls.Add(this.panelStatus);
         this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
         this.panelBase.Location = new System.Drawing.Point(0, 0);
         this.panelBase.Name = "panelBase";
         this.panelBase.Padding = new System.Windows.Forms.Padding(4);
         this.panelBase.Size = new System.Drawing.Size(571, 450);
         this.panelBase.TabIndex = 0;
         // 
         // ctlPropertyGrid
         // 
         this.ctlPropertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
         this.ctlPropertyGrid.Location = new System.Drawing.Point(4, 180);
         this.ctlPropertyGrid.Name = "ctlPropertyGrid";
         this.ctlPropertyGrid.Size = new System.Drawing.Size(563, 238);
         this.ctlPropertyGrid.TabIndex = 29;
         // 
         // lsOps
         // 
         this.lsOps.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
         this.lsOps.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.Bottom;
         this.lsOps.Dock = System.Windows.Forms.DockStyle.Top;
         this.lsOps.Enabled = false;
         this.lsOps.ForeColor = System.Drawing.Color.Black;
         this.lsOps.Location = new System.Drawing.Point(4, 155);
         this.lsOps.Name = "lsOps";
         this.lsOps.Padding = new System.Windows.Forms.Padding(2, 0, 2, 1);
         this.lsOps.Size = new System.Drawing.Size(563, 25);
         this.lsOps.TabIndex = 34;
         // 
         // splExtended
         // 
         this.splExtended.BackColor = System.Drawing.Color.AliceBlue;
         this.splExtended.Dock = System.Windows.Forms.DockStyle.Top;
         this.splExtended.Location = new System.Drawing.Point(4, 152);
         this.splExtended.Name = "splExtended";
         this.splExtended.Size = new System.Drawing.Size(563, 3);
         this.splExtended.TabIndex = 32;
         this.splExtended.TabStop = false;
         this.splExtended.Visible = false;
         this.splExtended.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splExtended_SplitterMoved);
         // 
         // lstStructure
         // 
         this.lstStructure.ColumnHeaderName = "Control.Name";
         this.lstStructure.ColumnHeaderValue = "Type.Fullname";
         this.lstStructure.Dock = System.Windows.Forms.DockStyle.Top;
         this.lstStructure.Location = new System.Drawing.Point(4, 48);
         this.lstStructure.Name = "lstStructure";
         this.lstStructure.Size = new System.Drawing.Size(563, 104);
         this.lstStructure.TabIndex = 31;
         this.lstStructure.Visible = false;
         // 
         // lblMouseOverControl
         // 
         this.lblMouseOverControl.BackColor = System.Drawing.SystemColors.Info;
         this.lblMouseOverControl.Dock = System.Windows.Forms.DockStyle.Top;
         this.lblMouseOverControl.ForeColor = System.Drawing.Color.Maroon;
         this.lblMouseOverControl.Location = new System.Drawing.Point(4, 29);
         this.lblMouseOverControl.Name = "lblMouseOverControl";
         this.lblMouseOverControl.Size = new System.Drawing.Size(563, 19);
         this.lblMouseOverControl.TabIndex = 35;
         this.lblMouseOverControl.Text = "<MouseOverControl>";
         this.lblMouseOverControl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
         // 
         // lsHeader
         // 
         this.lsHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
         this.lsHeader.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.Bottom;
         this.lsHeader.Dock = System.Windows.Forms.DockStyle.Top;
         this.lsHeader.ForeColor = System.Drawing.Color.Black;
         this.lsHeader.Location = new System.Drawing.Point(4, 4);
         this.lsHeader.Name = "lsHeader";
         this.lsHeader.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
         this.lsHeader.Size = new System.Drawing.Size(563, 25);
         this.lsHeader.TabIndex = 30;
         // 
         // panelStatus
         // 
         this.panelStatus.BackColor = System.Drawing.Color.WhiteSmoke;
         this.panelStatus.Controls.Add(this.labelInfo);
         this.panelStatus.Controls.Add(this.lblScrollLock);
         this.panelStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
         this.panelStatus.Location = new System.Drawing.Point(4, 418);
         this.panelStatus.Name = "panelStatus";
         this.panelStatus.Padding = new System.Windows.Forms.Padding(4);
         this.panelStatus.Size = new System.Drawing.Size(563, 28);
         this.panelStatus.TabIndex = 33;
         // 
         // labelInfo
         // 
         this.labelInfo.Dock = System.Windows.Forms.DockStyle.Fill;
         this.labelInfo.ForeColor = System.Drawing.Color.Navy;
         this.labelInfo.Location = new System.Drawing.Point(4, 4);
         this.labelInfo.Name = "labelInfo";
         this.labelInfo.Size = new System.Drawing.Size(507, 20);
         this.labelInfo.TabIndex = 0;
         this.labelInfo.Text = "Verwenden Sie die Scroll-Lock-Taste, um die automatische Aktualisierung zu unterd" +
    "rücken.";
         this.labelInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
         // 
         // lblScrollLock
         // 
         this.lblScrollLock.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
         this.lblScrollLock.Dock = System.Windows.Forms.DockStyle.Right;
         this.lblScrollLock.Location = new System.Drawing.Point(511, 4);
         this.lblScrollLock.Name = "lblScrollLock";
         this.lblScrollLock.Padding = new System.Windows.Forms.Padding(1);
         this.lblScrollLock.Size = new System.Drawing.Size(48, 20);
         this.lblScrollLock.TabIndex = 1;
         this.lblScrollLock.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
         // 
         // timerInfo
         // 
         this.timerInfo.Tick += new System.EventHandler(this.timerInfo_Tick);
         // 
         // PELMETRAFormScreenInspector
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
         this.ClientSize = new System.Drawing.Size(571, 450);
         this.Controls.Add(this.panelBase);
         this.KeyPreview = true;
         this.Name = "PELMETRAFormScreenInspector";
         this.Text = "Examine Properties:";
         this.panelBase.ResumeLayout(false);
         this.panelStatus.ResumeLayout(false);
         this.ResumeLayout(false);

      }


      #endregion
   }
}
