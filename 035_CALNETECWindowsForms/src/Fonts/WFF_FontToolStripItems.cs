/*
 * Toolbar items for choosing a font: a button that opens the standard font dialog, a drop-down
 * list of family names and a drop-down list of sizes, plus the event arguments that carry a chosen
 * Font. Each of the three controls stores its handlers in the inherited Events list under its own
 * key object and calls them through a private raise method, so an event with no handlers does
 * nothing. The two combo boxes are filled by SetFontNames or SetFontSizes, or by their
 * InitializeSystem wrappers. They raise their event only when the user commits a selection, after
 * storing the choice in SelectedFont or SelectedSize.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Windows.Forms.Forms;
#endregion

namespace CALNETEC.Windows.Forms.Fonts {
  #region class PELMETRAFontDialogToolStripButton

  public class PELMETRAFontDialogToolStripButton: CALNETEC.Windows.Forms.ToolStrips.PELMETRAToolStripButton {
    #region Event Key


    /// <summary>
    /// Per-instance key under which FontSelected handlers are stored in Events; add, remove and
    /// raise must all use this same object.
    /// </summary>
    object _eventKeyFontSelected = new object();
    #endregion

    #region Event FontSelected

    /// <summary>
    /// Event für das Auswählan eines Schriftart.
    /// </summary>
    [System.ComponentModel.Category("PELMETRAFontDialogToolStripButton")]
    public event CALNETEC.Windows.Forms.Fonts.PELMETRAFontSelectionEventHandler FontSelected {
      add { base.Events.AddHandler(_eventKeyFontSelected, value); }
      remove { base.Events.RemoveHandler(_eventKeyFontSelected, value); }
    } // FontSelected()


    protected bool IsHookedFontSelected() {
      return (base.Events[_eventKeyFontSelected] != null);
    } // IsHookedFontSelected()


    /// <summary>
    /// Reads the combined delegate from Events by its key; if no handler is attached, the lookup
    /// gives null and nothing is called.
    /// </summary>
    private void RaiseFontSelected(object ySender, CALNETEC.Windows.Forms.Fonts.PELMETRAFontSelectionEventArgs yArgs) {
      CALNETEC.Windows.Forms.Fonts.PELMETRAFontSelectionEventHandler h = base.Events[_eventKeyFontSelected] as CALNETEC.Windows.Forms.Fonts.PELMETRAFontSelectionEventHandler;
      if(h != null) {
        h(ySender, yArgs);
      } // if
    } // RaiseFontSelected()
    #endregion


    public PELMETRAFontDialogToolStripButton(string yName): base(yName, "Schriftart auwählen", 
      ToolStripItemDisplayStyle.Image, CALNETEC.Windows.Forms.Images.PELMETRAImageNames.FORMAT.Font, "") {
    } // PELMETRAFontDialogToolStripButton()

    /// <summary>
    /// The base click runs first, and then the dialog is shown modally with colour choice enabled.
    /// FontSelected is raised only on OK, so cancelling notifies no one.
    /// </summary>
    protected override void OnClick(EventArgs e) {
      base.OnClick(e);

      using(FontDialog dlg = new FontDialog()) {
        dlg.ShowColor = true;
        if(dlg.ShowDialog() == DialogResult.OK) {
          RaiseFontSelected(this, new PELMETRAFontSelectionEventArgs(dlg.Font));
        } // if
      } // using
    } // OnClick()
  } // class 
  #endregion

  #region class PELMETRAFontSelectionEventArgs

  /// <summary>
  /// Carries the Font picked in the dialog to FontSelected handlers; the setter lets a handler
  /// replace it.
  /// </summary>
  public class PELMETRAFontSelectionEventArgs: EventArgs {

    #region local Variable

    private Font _font;
    #endregion

    public PELMETRAFontSelectionEventArgs(Font yFont) : base() {
      _font = yFont;
    } // PELMETRAFontSelectionEventArgs()

    public Font Font {
      get { return _font; }
      set { _font = value; }
    } // Fonts
  } // class PELMETRAFontSelectionEventArgs
  #endregion

  #region class PELMETRAFontNameToolStripComboBox

  public class PELMETRAFontNameToolStripComboBox: ToolStripComboBox {
    #region local Variable

    /// <summary>
    /// _listFontNames mirrors the names last given to SetFontNames. _selectedFont holds the last
    /// committed or assigned name and is empty until then.
    /// </summary>
    object _eventKeyFontSelected = new object();
    private List<string> _listFontNames = new List<string>();
    private string _selectedFont = "";
    #endregion

    #region Event FontSelected

    /// <summary>
    /// Event für das Auswählan eines Schriftart.
    /// </summary>
    [System.ComponentModel.Category("PELMETRAFontToolStripComboBox")]
    public event CALNETEC.Windows.Forms.PELMETRAStringSelectedEventHandler FontSelected {
      add { base.Events.AddHandler(_eventKeyFontSelected, value); }
      remove { base.Events.RemoveHandler(_eventKeyFontSelected, value); }
    } // FontSelected()


    protected bool IsHookedFontSelected() {
      return (base.Events[_eventKeyFontSelected] != null);
    } // IsHookedFontSelected()


    private void RaiseFontSelected(object ySender, CALNETEC.Windows.Forms.PELMETRAStringSelectedEventArgs yArgs) {
      CALNETEC.Windows.Forms.PELMETRAStringSelectedEventHandler h = base.Events[_eventKeyFontSelected] as CALNETEC.Windows.Forms.PELMETRAStringSelectedEventHandler;
      if(h != null) {
        h(ySender, yArgs);
      } // if
    } // RaiseFontSelected()
    #endregion

    #region Konstruktor

    public PELMETRAFontNameToolStripComboBox()
      : base() {
      // DropDownList limits the choice to listed names, and AutoSize is switched off so the fixed
      // width of 150 is kept.
      DropDownStyle = ComboBoxStyle.DropDownList;
      AutoSize = false;
      Width = 150;
    } // PELMETRAFontNameToolStripComboBox()
    #endregion

    #region Properties

    /// <summary>
    /// Returns the current list object. SetFontNames replaces that object with a new list, so a
    /// reference fetched earlier keeps the old names.
    /// </summary>
    public List<string> ListFontNames { get { return _listFontNames; } }

    /// <summary>
    /// Assigning only stores the name and sets Text. SelectionChangeCommitted follows user choices,
    /// not code, so no FontSelected is raised here.
    /// </summary>
    public string SelectedFont {
      get { return _selectedFont; }
      set { 
        _selectedFont = value;
        Text = value;
      } // set
    } // SelectedFont

    #endregion

    #region Methodes

    /// <summary>
    /// Collects the name of every installed family that supports the regular style, in
    /// FontFamily.Families order, and loads the names through SetFontNames.
    /// </summary>
    public void InitializeSystemFontNames() {
      List<string> lFonts = new List<string>();
      foreach(FontFamily ff in FontFamily.Families) {
        if(ff.IsStyleAvailable(FontStyle.Regular)) {
          Font f = new Font(ff.Name, ff.GetEmHeight(FontStyle.Regular));
          lFonts.Add(ff.Name);
          f.Dispose();
        }
      }
      SetFontNames(lFonts);
    }

    public void SetFontNames(IEnumerable<string> yFontNames) {
      // Copies the names into a new list and then rebuilds Items from the same sequence, so both
      // hold the same names in the same order.
      _listFontNames = new List<string>(yFontNames);
      
      Items.Clear();
      foreach(string s in yFontNames) {
        Items.Add(s);
      }
    }

    #endregion

    #region overrides

    /// <summary>
    /// Runs after the user commits a choice. The name is stored before FontSelected is raised, so
    /// handlers already read the new value from SelectedFont.
    /// </summary>
    protected override void OnSelectionChangeCommitted(EventArgs e) {
      base.OnSelectionChangeCommitted(e);
      // SelectedItem holds the committed item at this point and becomes the new selection.
      _selectedFont = Convert.ToString(SelectedItem);

      RaiseFontSelected(this, new PELMETRAStringSelectedEventArgs(_selectedFont));
    } // OnSelectionChangeCommitted()

		#endregion
  } // class PELMETRAFontNameToolStripComboBox
  #endregion

  #region class PELMETRAFontSizeToolStripComboBox

  public class PELMETRAFontSizeToolStripComboBox: ToolStripComboBox {
    #region local Variable

    /// <summary>
    /// _fontSizes answers the next/previous lookups. _selectedSize is 0 until a size is committed
    /// or assigned.
    /// </summary>
    object _eventKeyFontSizeSelected = new object();
    private PELMETRAFontSizeInfo _fontSizes = new PELMETRAFontSizeInfo();
    private int _selectedSize;
    #endregion

		#region Event FontSizeSelected

		/// <summary>
		/// Event für das Auswählan eines Schriftart.
		/// </summary>
		[System.ComponentModel.Category("PELMETRAFontSizeToolStripComboBox")]
		public event CALNETEC.Windows.Forms.PELMETRAIntSelectedEventHandler FontSizeSelected {
			add { base.Events.AddHandler(_eventKeyFontSizeSelected, value); }
			remove { base.Events.RemoveHandler(_eventKeyFontSizeSelected, value); }
		} // FontSizeSelected()


		protected bool IsHookedFontSizeSelected() {
			return (base.Events[_eventKeyFontSizeSelected] != null);
		} // IsHookedFontSizeSelected()


		private void RaiseFontSizeSelected(object ySender, CALNETEC.Windows.Forms.PELMETRAIntSelectedEventArgs yArgs) {
			CALNETEC.Windows.Forms.PELMETRAIntSelectedEventHandler h = base.Events[_eventKeyFontSizeSelected] as CALNETEC.Windows.Forms.PELMETRAIntSelectedEventHandler;
			if(h != null) {
				h(ySender, yArgs);
			} // if
		} // RaiseFontSizeSelected()
		#endregion

		#region Konstruktor

		public PELMETRAFontSizeToolStripComboBox()
			: base() {
			DropDownStyle = ComboBoxStyle.DropDownList;
			AutoSize = false;
			// The factor is the small icon width divided by 16, for example 1.0 with 16-pixel
			// icons and 1.5 with 24-pixel icons, and it is applied to a base width of 40.
			Width = Common.ScalingHelpers.Scale(40, (SystemInformation.SmallIconSize.Width / 16f));
		} // PELMETRAFontSizeToolStripComboBox()
		#endregion

		#region Properties

		public CALNETEC.Windows.Forms.Fonts.PELMETRAFontSizeInfo FontSizes {
			get { return _fontSizes; }
		} // FontSizes


		/// <summary>
		/// Assigning stores the size and writes its decimal text to Text; as with SelectedFont, no
		/// event is raised.
		/// </summary>
		public int SelectedSize {
			get { return _selectedSize; }
			set {
				_selectedSize = value;
				Text = _selectedSize.ToString();
			} // set
		} // SelectedSize

		#endregion

		#region Methodes

		/// <summary>
		/// All four lookup overloads delegate to FontSizes, so they reflect the sizes last passed
		/// to SetFontSizes.
		/// </summary>
		public int GetNextSizeTo(float ySize) {
			return FontSizes.GetNextSizeTo(ySize);
		} // GetNextSizeTo()

		public int GetNextSizeTo(int ySize) {
			return FontSizes.GetNextSizeTo(ySize);
		} // GetNextSizeTo()


		public int GetPreviousSizeTo(float ySize) {
			return FontSizes.GetPreviousSizeTo(ySize);
		} // GetPreviousSizeTo()

		public int GetPreviousSizeTo(int ySize) {
			return FontSizes.GetPreviousSizeTo(ySize);
		} // GetPreviousSizeTo()


		/// <summary>
		/// Returns a new array on every call: 16 ascending sizes from 8 to 72.
		/// </summary>
		public static int[] GetDefaultFontSizes() {
			return new int[] { 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 };
		} // GetDefaultFontSizes()


		public void InitializeSystemSizes() {
			SetFontSizes(GetDefaultFontSizes());
		} // InitializeSystemSizes()


		/// <summary>
		/// The same sequence feeds FontSizes and Items, so the i-th item shows the i-th size passed
		/// in, written as a decimal string.
		/// </summary>
		public void SetFontSizes(IEnumerable<int> yFontSizes) {
			FontSizes.SetFontSizes(yFontSizes);

			Items.Clear();
			foreach(int v in yFontSizes) {
				Items.Add(v.ToString());
			}
		} // SetFontSizes()
		#endregion

		#region overrides

		/// <summary>
		/// Runs only when the user commits a choice. SelectedSize is updated before
		/// FontSizeSelected is raised, so handlers see the new value.
		/// </summary>
		protected override void OnSelectionChangeCommitted(EventArgs e) {
      base.OnSelectionChangeCommitted(e);
			
      // Items are integers written as strings, so converting SelectedItem back gives the selected size.
      _selectedSize = Common.DataHelpers.ConvertToInt(Convert.ToString(SelectedItem));
      RaiseFontSizeSelected(this, new PELMETRAIntSelectedEventArgs(_selectedSize));
    } // OnSelectionChangeCommitted()

    #endregion

  } // class PELMETRAFontSizeToolStripComboBox
  #endregion
} // namespace CALNETEC.Windows.Forms.Fonts
