/*
 * Adds a strip to a rich text box with buttons that step the font size through a fixed list of
 * sizes, and a combo box that picks the font family. It builds the box's font from a cache and
 * raises CurrentFontChanged. The size is kept as an index into the lazily loaded size list, and
 * the constructor sets both the name and the index from the box's current font. Every change,
 * whether from a button or the combo box, goes through SetCurrentFont.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;

using CALNETEC.Windows.Forms.RTFTextBoxes;
using CALNETEC.Windows.Forms.ToolStrips;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Fonts;

namespace CALNETEC.Windows.Forms.Viewers {
/// <summary>
/// ToolStrip Funktionsleiste: Schriftart u. Graduierung zu PELMETRARichTextBox
/// </summary>
public class PELMETRATextViewerFontToolStrip : PELMETRAToolStrip
{

   /// <summary>Gets raised when CurrentFontName and/or CurrentFontSize have been changed</summary>
   [Category("PELMETRATextViewerFontToolStrip")]
   public event EventHandler CurrentFontChanged
   {
      // Handlers are stored in the inherited Events list under the private key object declared
      // below.
      add {	Events.AddHandler(_eventKeyCurrentFontChanged, value);}
      remove	{	Events.RemoveHandler(_eventKeyCurrentFontChanged, value); }
   }

   protected bool IsHookedCurrentFontChanged()
   {
      return (Events[_eventKeyCurrentFontChanged] != null);
   }

   private void RaiseCurrentFontChanged(object ySender, EventArgs yArgs)
   {
      EventHandler d = Events[_eventKeyCurrentFontChanged] as EventHandler;
      if(d != null) d(ySender, yArgs);
   }




   public string CurrentFontName { get { return tscmbFontName.SelectedFont; } }
   /// <summary>
   /// Maps the stored index back to a point size, so the index, not the size, is the state this
   /// strip keeps.
   /// </summary>
   public int CurrentFontSize { get { return PossibleFontSizes[_currentFontSizeIndex];} }

   private object _eventKeyCurrentFontChanged = new object();
   private PELMETRARichTextBox _rtfBox;

   private PELMETRAFontNameToolStripComboBox tscmbFontName;
   private PELMETRAFontCache _fontCache = new PELMETRAFontCache();

   private List<int> _possibleFontSizes;
   private int _currentFontSizeIndex;

   public PELMETRATextViewerFontToolStrip(PELMETRARichTextBox	yRTFBox)
   {        
      _rtfBox = yRTFBox;         
      GripStyle = ToolStripGripStyle.Hidden;

      PELMETRAAddButton("FONT_INCREASE", "Schriftgrad vergrößern", ToolStripItemDisplayStyle.Image, PELMETRAImageNames.FORMAT.FontIncrease, "");
      PELMETRAAddButton("FONT_DECREASE", "Schriftgrad verkleinern", ToolStripItemDisplayStyle.Image, PELMETRAImageNames.FORMAT.FontDecrease, "");
      Items.Add(new ToolStripLabel("Schriftart: "));
      tscmbFontName = new PELMETRAFontNameToolStripComboBox();
      tscmbFontName.FontSelected += new PELMETRAStringSelectedEventHandler(tscmbFontName_FontSelected);
      Items.Add(tscmbFontName);

      PELMETRASetAvailableFontNames(new string[]{"Consolas", "Courier New", "Tahoma", "Verdana"});


      tscmbFontName.SelectedFont = _rtfBox.Font.Name;
      // The box's size is rounded to whole points before it is looked up in the size list, so 9.75
      // becomes 10.
      SetCurrentFontSize((int)Math.Round(_rtfBox.Font.SizeInPoints));
   }

   protected override void Dispose(bool disposing)
   {
      _rtfBox = null;
      if(_fontCache != null)
      {
         _fontCache.Dispose();
         _fontCache = null;
      }
 
      base.Dispose(disposing);
   }

   public override void OnPELMETRAItemClicked(ToolStripItemClickedEventArgs e)
   {
      base.OnPELMETRAItemClicked(e);

      switch(e.ClickedItem.Name)
      {
         case "FONT_DECREASE":
            // The index stops at either end of the list, so a click there changes nothing and
            // raises no event.
            if(_currentFontSizeIndex > 0)
            {
               _currentFontSizeIndex--;
               SetCurrentFont(tscmbFontName.SelectedFont, CurrentFontSize);
            }
            break;
         case "FONT_INCREASE":
            if(_currentFontSizeIndex < this.PossibleFontSizes.Count - 1)
            { 
               _currentFontSizeIndex++;
               SetCurrentFont(tscmbFontName.SelectedFont, CurrentFontSize);
            }    
            break;
      }
   }


   /// <summary>
   /// Names are matched against the installed families case-insensitively and without surrounding
   /// blanks, so " consolas " matches Consolas. Only families with a regular style are kept, under
   /// their installed spelling, and names that are not installed are dropped.
   /// </summary>
   public void PELMETRASetAvailableFontNames(params string[] yFontNames)
   {
      List<string> fonts = new List<string>();
      foreach (string yfn in yFontNames)
      {
         fonts.Add(yfn.Trim().ToUpperInvariant());
      }

      List<string> validFonts = new List<string>();
      foreach(FontFamily fff in FontFamily.Families)
      {
         if(fonts.Contains(fff.Name.Trim().ToUpperInvariant()) && fff.IsStyleAvailable(FontStyle.Regular))
            validFonts.Add(fff.Name);
      }
     
      if(tscmbFontName != null)
      {
         tscmbFontName.SetFontNames(validFonts);
      }
   }
 
   private void tscmbFontName_FontSelected(object sender, PELMETRAStringSelectedEventArgs e)
   {
       SetCurrentFont(tscmbFontName.SelectedFont, this.CurrentFontSize);
   }

   /// <summary>
   /// A size that is not in the list leaves the index at 0, the list's first entry. If a size
   /// appears twice, the later position wins.
   /// </summary>
   private void SetCurrentFontSize(int yFontSize)
   {
      _currentFontSizeIndex = 0;
      int index = 0;
      foreach(int ii in PossibleFontSizes)
      {
         if(ii == yFontSize) _currentFontSizeIndex = index;
         index++;
      }      
   }

   private List<int> PossibleFontSizes
   {
      get
      {
         if(_possibleFontSizes == null)
         {
            _possibleFontSizes = new List<int>(PELMETRAFontSizeInfo.GetListFontSizes());
         }
         return _possibleFontSizes;
      }
   }

   public void SetCurrentFont(string yFontName, int yFontSize)
   {
      tscmbFontName.SelectedFont = yFontName;
      SetCurrentFontSize(yFontSize);
      // gewählte FontStyle beibehalten
      FontStyle fontStyle = FontStyle.Regular;
      // Regular is the zero flag, so the OR just carries the box's current bold or italic style
      // over into the new font.
      if(_rtfBox.Font != null) fontStyle |= _rtfBox.Font.Style;

      _rtfBox.Font = _fontCache.GetFont(yFontName, yFontSize, fontStyle);
      RaiseCurrentFontChanged(this, EventArgs.Empty);
   }
}


}
