/*
 * Context menu for a multiline text box showing read-only text: copy, select all, font size up and
 * down, and two display toggles that rewrite the shown text. The unmodified text is kept in
 * _workText, captured when a box is attached or ReApplyWorkText is called. RefreshText rebuilds
 * the display from that copy: first it collapses repeated line breaks if enabled, then it marks
 * line breaks if enabled. Before popup, items are enabled from the current selection and text, and
 * the font and line-break items are hidden for single-line boxes. Items are only built when
 * CALNETECRunMode.Active is set.
 */
using System.ComponentModel;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.TextBoxes;

namespace CALNETEC.Windows.Forms.Menus
{
	/// <summary>
	/// Kontextmenü für schreibgeschützte Textfelder
	/// </summary>
	public class PELMETRAContextMenuReadOnlyText : PELMETRAContextMenuStrip
	{
		//names
		public const string NAME_STRIPCRLF="STRIPCRLF";
		public const string NAME_DISPLAYCRLF="DISPLAYCRLF";
		public const string NAME_FONT_INC="FONT_INC";
		public const string NAME_FONT_DEC="FONT_DEC";

		/// <summary>
		/// Source text for RefreshText, separate from what the box shows. Because the toggles never
		/// read the box's current text, switching a toggle off brings back the unaltered lines.
		/// </summary>
		private string _workText="";

		/// <summary>
		/// Call this after the box's text was replaced from outside, so the toggles work on the new
		/// text. It re-captures the box text and applies the current toggles at once.
		/// </summary>
		public void ReApplyWorkText()
		{
			if(_textBox!=null)
			{
				_workText=_textBox.Text;
				this.RefreshText();
			}
		}

		/// <summary>
		/// The menu is removed from the old box before it is set on the new one, so only the
		/// current box uses this menu; passing null just detaches it. The work text is re-captured
		/// even when the same box is passed again.
		/// </summary>
		public void SetTextBox(PELMETRAMultiLineTextBox yTextBox)
		{
			if(_textBox!=yTextBox)
			{
				if(_textBox!=null)
				{
					_textBox.ContextMenuStrip=null;
				}
				_textBox=yTextBox;
				if(_textBox!=null)
				{
					_textBox.ContextMenuStrip=this;
				}
			}
			if(_textBox!=null)
			{
				_workText=yTextBox.Text;
			}
		}

		#region properties
		private PELMETRAMultiLineTextBox _textBox;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAMultiLineTextBox TextBox
		{
			get{return _textBox;}
		}

		private bool _stripMultipleCRLFs=false;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool StripMultipleCRLFs
		{
			get{return _stripMultipleCRLFs;}
			set{_stripMultipleCRLFs=value;}
		}

		private bool _displayCRLFs=false;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool DisplayCRLFs
		{
			get{return _displayCRLFs;}
			set{_displayCRLFs=value;}
		}


		/// <summary>
		/// Copy and select-all are looked up by literal name, which must match the names used in
		/// SetupItems and in the click switch.
		/// </summary>
		public PELMETRAMenuItem biCopy
		{
			get{return this["TEXT_COPY"];}
		}
		public PELMETRAMenuItem biMarkAll
		{
			get{return this["TEXT_MARKALL"];}
		}
		public PELMETRAMenuItem biFontIncrease
		{
			get{return this[PELMETRAContextMenuReadOnlyText.NAME_FONT_INC];}
		}
		public PELMETRAMenuItem biFontDecrease
		{
			get{return this[PELMETRAContextMenuReadOnlyText.NAME_FONT_DEC];}
		}
		public PELMETRAMenuItem biStripCRLF
		{
			get{return this[PELMETRAContextMenuReadOnlyText.NAME_STRIPCRLF];}
		}
		public PELMETRAMenuItem biDisplayCRLF
		{
			get{return this[PELMETRAContextMenuReadOnlyText.NAME_DISPLAYCRLF];}
		}


		#endregion

		#region constructors
		/// <summary>
		/// Standartkonstruktor
		/// </summary>
		/// <param name="container">enthaltender container</param>
		/// <param name="yTextBox">Das Textbox-Control</param>
		public PELMETRAContextMenuReadOnlyText(System.ComponentModel.IContainer container,PELMETRAMultiLineTextBox yTextBox=null):base(container)
		{
			// Outside CALNETECRunMode.Active no items are created and the box is not attached.
			if(CALNETECRunMode.Active)
			{
				_textBox=yTextBox;
				if(_textBox!=null)
				{
					_workText=_textBox.Text;
				}
				SetupItems();
			}
		}

		/// <summary>
		/// Letzte Rettung nur man sollt den Konstruktor mit dem Container nutzen
		/// </summary>
		/// <param name="yTextBox"></param>
		public PELMETRAContextMenuReadOnlyText(PELMETRAMultiLineTextBox yTextBox=null)
		{
			// Same setup as the container constructor, but without registering in a container.
			if(CALNETECRunMode.Active)
			{
				_textBox=yTextBox;
				if(_textBox!=null)
				{
					_workText=_textBox.Text;
				}
				SetupItems();
			}
		}

		/// <summary>
		/// setup all items
		/// </summary>
		private void SetupItems()
		{
			// Copy and select-all get no menu shortcut; only the Ctrl+C and Ctrl+A text is shown
			// next to them.
			if(CALNETECRunMode.Active)
			{
				//copy
				this.PELMETRAAddItem("TEXT_COPY","Kopieren",Shortcut.None,PELMETRAImageNames.EDIT.Copy,PELMETRASeparator.No,"").ShortcutKeyDisplayString=PELMETRAMenuItem.GetShortcutKeysDisplayString(Shortcut.CtrlC);
				//select all
				this.PELMETRAAddItem("TEXT_MARKALL","Alles Markieren",Shortcut.None,"",PELMETRASeparator.Yes,"").ShortcutKeyDisplayString=PELMETRAMenuItem.GetShortcutKeysDisplayString(Shortcut.CtrlA);
				//preferences
				this.PELMETRAAddItem(PELMETRAContextMenuReadOnlyText.NAME_FONT_INC,"Schrift vergrößeren",Keys.Control|Keys.Up,PELMETRAImageNames.FORMAT.FontIncrease,PELMETRASeparator.Yes,"");
				this.PELMETRAAddItem(PELMETRAContextMenuReadOnlyText.NAME_FONT_DEC,"Schrift verkleinern",Keys.Control|Keys.Space|Keys.Back,PELMETRAImageNames.FORMAT.FontDecrease,PELMETRASeparator.No,"");
				//modify text
				this.PELMETRAAddItem(PELMETRAContextMenuReadOnlyText.NAME_STRIPCRLF,"Leerzeilen entfernen",Shortcut.CtrlL,"",PELMETRASeparator.Yes,"Leerzeilen entfernen");
				this.PELMETRAAddItem(PELMETRAContextMenuReadOnlyText.NAME_DISPLAYCRLF,"Zeilenwechsel-Symbole",Shortcut.CtrlS,"",PELMETRASeparator.No,"Zeilenumbrüche durch ¶-Symbole darstellen");

				//attach at the end
				if(_textBox!=null)
				{
					// The menu is attached last, so it is complete before the box can open it.
					_textBox.ContextMenuStrip=this;
				}
			}
		}
		#endregion

		#region overrides
		public override void OnPELMETRABeforePopup(System.ComponentModel.CancelEventArgs e)
		{
			base.OnPELMETRABeforePopup (e);
			if(_textBox!=null)
			{
				// Copy needs a non-empty selection; select all needs any text at all.
				this.biCopy.Enabled=_textBox.SelectedText!="";
				this.biMarkAll.Enabled=_textBox.Text!="";
				// Font and line-break items only apply to multiline boxes. Their check marks are
				// re-synced from the toggle properties each time the menu opens.
				if(_textBox.Multiline)
				{
					this.biFontIncrease.Available=true;
					this.biFontDecrease.Available=true;
					this.biStripCRLF.Available=true;
					this.biDisplayCRLF.Available=true;
					this.biStripCRLF.Checked=this.StripMultipleCRLFs;
					this.biDisplayCRLF.Checked=this.DisplayCRLFs;
				}
				else
				{
					this.biStripCRLF.Available=false;
					this.biDisplayCRLF.Available=false;
					this.biFontIncrease.Available=false;
					this.biFontDecrease.Available=false;
				}
			}
		}

		public override void OnPELMETRAMenuItemClicked(PELMETRAMenuItemClickedEventArgs e)
		{
			// With no box attached, clicks only reach the base handler.
			if(_textBox!=null)
			{
				switch(e.ClickedItem.Name)
				{
					case "TEXT_COPY":
						_textBox.Copy();
						break;
					case "TEXT_MARKALL":
						_textBox.SelectAll();
						break;
					case PELMETRAContextMenuReadOnlyText.NAME_FONT_INC:
						// The shared font cache supplies the next size up from the current font;
						// the case below asks for the previous size.
						_textBox.Font=E2KGUIManager.FontCache.GetFontNextSize(_textBox.Font);
						break;
					case PELMETRAContextMenuReadOnlyText.NAME_FONT_DEC:
						_textBox.Font=E2KGUIManager.FontCache.GetFontPreviousSize(_textBox.Font);
						break;
					case PELMETRAContextMenuReadOnlyText.NAME_STRIPCRLF:
						// After toggling, RefreshText reapplies both toggles from _workText, so
						// the outcome depends only on the current flags, not on the click order.
						StripMultipleCRLFs=!StripMultipleCRLFs;
						this.RefreshText();
						break;
					case PELMETRAContextMenuReadOnlyText.NAME_DISPLAYCRLF:
						DisplayCRLFs=!DisplayCRLFs;
						this.RefreshText();
						break;
				}
			}
			base.OnPELMETRAMenuItemClicked(e);
		}

		#endregion

		/// <summary>
		/// Stripping runs before marking, so marking sees the already collapsed line breaks. The
		/// result goes through SetTextProgrammatically, and _workText itself is never changed here.
		/// </summary>
		private void RefreshText()
		{
			string targetTxt=_workText;
			if(StripMultipleCRLFs)
			{
				targetTxt=PELMETRAStringHelpers.StripMultipleCRLFToSingle(targetTxt);
			}
			if(DisplayCRLFs)
			{
				targetTxt=PELMETRAStringHelpers.DisplayCRLFs(targetTxt);
			}
			
			this._textBox.SetTextProgrammatically(targetTxt);
		}
	}
}
