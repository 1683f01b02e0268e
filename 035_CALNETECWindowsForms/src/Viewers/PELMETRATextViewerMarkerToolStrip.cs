/*
 * Adds a strip to a rich text box for highlighting every occurrence of a search text and stepping
 * between them, handing the search and selection to a marker object bound to the box. After each
 * action the strip re-enables its items from the marker's state, so PREVIOUS and NEXT are usable
 * only while the marker reports a mark in that direction. Marking runs on the MARK button, on
 * Enter, and when the combo box loses focus.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.RTFTextBoxes;
using CALNETEC.Windows.Forms.ToolStrips;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Fonts;
using CALNETEC.Common.Delegates;

namespace CALNETEC.Windows.Forms.Viewers {
/// <summary>
/// ToolStrip Funktionsleiste: Textsuche zu einer PELMETRARichTextBox
/// </summary>
public class PELMETRATextViewerMarkerToolStrip : PELMETRAToolStrip
{
   private ToolStripComboBox tscmbMark;

   private E2KRTFBoxTextMarker _marker;
   [Browsable(false)]
   [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
   public E2KRTFBoxTextMarker Marker
   {
      get	{	return _marker;	}
   }

   /// <summary>
   /// Disposes any earlier marker before binding a new one. A null box leaves the strip without a
   /// marker, which disables the combo box and its three buttons.
   /// </summary>
   public void SetRTFBox(PELMETRARichTextBox yRTFBox)
   {
      if(_marker != null)
      {
         _marker.Dispose();
         _marker = null;
      }
      if(yRTFBox != null)
         _marker = new E2KRTFBoxTextMarker(yRTFBox);


      XAbleMenuItems();
   }


   /// <summary>
   /// The combo box and buttons must exist before SetRTFBox runs, because the enablement update
   /// reads the combo box field and looks the buttons up by name.
   /// </summary>
   public PELMETRATextViewerMarkerToolStrip(PELMETRARichTextBox yRTFBox)
   {         
      GripStyle   = ToolStripGripStyle.Hidden;

      PELMETRAAddButton("MARK", "Markieren:", ToolStripItemDisplayStyle.ImageAndText, PELMETRAImageNames.FORMAT.BackColor, "");

      tscmbMark = AddComboBox("CMBTEXT", "", 200, ComboBoxStyle.DropDown, "");
      tscmbMark.KeyUp += new KeyEventHandler(tscmbMark_KeyUp);
      tscmbMark.Leave += new EventHandler(tscmbMark_Leave);
      tscmbMark.TextChanged += new EventHandler(tscmbMark_TextChanged);

      PELMETRAAddButton("PREVIOUS", "zum letzten Auftreten", ToolStripItemDisplayStyle.Image, PELMETRAImageNames.ARROWS.MovePrevious, "");
      PELMETRAAddButton("NEXT", "zum nächsten Auftreten", ToolStripItemDisplayStyle.Image, PELMETRAImageNames.ARROWS.MoveNext, "");
 
      SetRTFBox(yRTFBox);
   }
   protected override void Dispose(bool disposing)
   {
      if(_marker != null)
      {
         _marker.Dispose();
         _marker = null;
      }
      base.Dispose(disposing);
   }

   private void XAbleMenuItems()
   {
      tscmbMark.Enabled = this.Marker != null;
      this["MARK"].Enabled = this.Marker != null;
 
      this["PREVIOUS"].Enabled = this.Marker != null && this.Marker.CanSelectPreviousMark();
      this["NEXT"].Enabled = this.Marker != null && this.Marker.CanSelectNextMark();
   }

   public override void OnPELMETRAItemClicked(ToolStripItemClickedEventArgs e)
   {
      base.OnPELMETRAItemClicked(e);

      switch(e.ClickedItem.Name)
      {
         case "MARK":
            MarkAllSearchResults(tscmbMark.Text.Trim());
            break;
         case "PREVIOUS":
            SelectPreviousMark();
            break;
         case "NEXT":
            SelectNextMark();
            break;
      }
   }




   /// <summary>
   /// A call from another thread is re-run on the strip's UI thread through Invoke before the
   /// marker is touched.
   /// </summary>
   private void SelectNextMark()
   {
      if(_marker == null) return;

      if(this.InvokeRequired)
      {
         this.Invoke(new MethodInvoker(SelectNextMark));
         return;
      }

      Marker.SelectNextMark();
      XAbleMenuItems();
   }

   private void SelectPreviousMark()
   {
      if(_marker == null) return;

      if(this.InvokeRequired)
      {
         this.Invoke(new MethodInvoker(SelectPreviousMark));
         return;
      }

      Marker.SelectPreviousMark();
      XAbleMenuItems();
   }




   /// <summary>
   /// Editing the search text resets the marker's current mark and refreshes which step buttons are
   /// enabled.
   /// </summary>
   private void tscmbMark_TextChanged(object sender, EventArgs e)
   {
      if(_marker == null) return;

      Marker.ResetCurrentMark();
      XAbleMenuItems();
   }


   private void tscmbMark_Leave(object sender, EventArgs e)
   {
      if(_marker == null) return;

      string searchText = tscmbMark.Text.Trim();

      MarkAllSearchResults(searchText);
      // Only a non-empty text is added to the drop-down list, and only after it has been marked.
      if(searchText != "") tscmbMark.Items.Add(searchText);
   }

   /// <summary>
   /// Enter marks at once, without waiting for the combo box to lose focus.
   /// </summary>
   private void tscmbMark_KeyUp(object sender, KeyEventArgs e)
   {
      if(e.KeyCode == Keys.Return)
      {
         // nochmal sicherheitshalber
         MarkAllSearchResults(tscmbMark.Text.Trim());
      }
   }


   private void SelectCurrentMark()
   {
      if(_marker == null) return;

      if(this.InvokeRequired)
      {
         this.Invoke(new MethodInvoker(SelectCurrentMark));
         return;
      }

      Marker.SelectCurrentMark();
      XAbleMenuItems();
   }

   /// <summary>
   /// Trimmed text from all three triggers ends up here, and the strip's state is refreshed after
   /// the marker has searched.
   /// </summary>
   private void MarkAllSearchResults(string ySearchText)
   {
      if(_marker == null) return;

      if(this.InvokeRequired)
      {
         this.Invoke(new StringTellerDelegate(MarkAllSearchResults), new object[]{ySearchText});
         return;
      }

      Marker.MarkAllSearchResults(ySearchText);
      XAbleMenuItems();
   }

}
}
