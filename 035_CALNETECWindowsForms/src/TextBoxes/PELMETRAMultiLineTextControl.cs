/*
 * Wraps a multi-line text box in a composite editor that adds a label-strip toolbar, a ruler
 * panel, a status panel and a search box. Most public properties store their value in a
 * PELMETRAMultiLineTextControlSettings object, copy it onto the inner text box and then resync the
 * toolbar's selected and enabled states. Toolbar clicks and the Ctrl keyboard shortcuts both go
 * through lbsTop_PELMETRALabelClicked, so each action has a single implementation. Every text
 * change is checked against the line and column limits from the correction settings before the
 * line/column status labels are updated. Font, tab width, word wrap and status-strip choices are
 * written to the settings store only after OnLoad has created the layout-settings holder, which
 * happens only when the control sits inside a form.
 */
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.ClipBoard;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.Viewers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	/// <summary>
	/// Also implements the edit-text context-menu contract, mostly by forwarding each member to the
	/// inner text box exposed as MTX.
	/// </summary>
	public class PELMETRAMultiLineTextControl : PELMETRABorderedControl, IE2KEditTextContextMenuMember, IE2KMultiLineTextControl, IE2KMultiLineTextBox
	{
		/// <summary>
		/// Host control registered through SetParentTextPopupControl. When it is null, OnLoad
		/// applies control visibility itself. It is also the source of the document-tag menu
		/// provider used when the context menu changes.
		/// </summary>
		private Control _parentControl;
		/// <summary>
		/// Stays null until OnLoad runs inside a form. While it is null, XWriteToLayoutSettings
		/// does nothing, so a popup never saves layout.
		/// </summary>
		private PELMETRAMultiLineTextLayoutSettings _layoutSettings;
		/// <summary>
		/// Character index where the next Ctrl+Enter search starts. It moves one past each hit, and
		/// after a miss it goes from -1 back to 0, so the search wraps to the start.
		/// </summary>
		private int _lastSearch;
		/// <summary>
		/// Text last passed to SetMultiLineText. The ORI_TEXT label action shows it with its
		/// control characters made visible.
		/// </summary>
		private string _oriText = "";
		/// <summary>
		/// Its Enabled state gates the settings write-back and the font-combo handler. OnLoad reads
		/// the stored layout inside a section of this lock.
		/// </summary>
		private StatusStack _settingsLock = new StatusStack();
		/// <summary>
		/// Backing store for nearly every public property. The inner text box only receives copies
		/// of these values.
		/// </summary>
		private PELMETRAMultiLineTextControlSettings _mtxControlSettings = new PELMETRAMultiLineTextControlSettings();

		/// <summary>
		/// The NAME_* constants are both the keys used to look up items in lbsTop and the case
		/// labels in lbsTop_PELMETRALabelClicked, so the two must match.
		/// </summary>
		public const string NAME_VERTICAL_RULER = "LINE_NUMBERS";
		public const string NAME_HORIZONTAL_RULER = "RULERS";
		public const string NAME_STATUS_STRIP = "STATUS_STRIP";
		public const string NAME_DEC_FONT = "DEC_FONT";
		public const string NAME_INC_FONT = "INC_FONT";
		public const string NAME_DEC_TAB_INDENT = "DEC_INDENT";
		public const string NAME_INC_TAB_INDENT = "INC_INDENT";
		public const string NAME_WORD_WRAP = "WORD_WRAP";

		/// <summary>
		/// Label names for showing the original text and for the auto-correct action.
		/// </summary>
		public const string NAME_ORI_TEXT = "ORI_TEXT";
		public const string NAME_CORRECT_TEXT = "CORRECT_TEXT";

		/// <summary>
		/// Win32 edit-control message that sets the tab stops. SetTabWidth sends it with a count of
		/// one, so the single value applies to every tab position.
		/// </summary>
		private const int EM_SETTABSTOPS = 0x00CB;

		/// <summary>
		/// Direct user32 SendMessage declaration whose lParam is an int array. This is how the
		/// tab-stop array reaches the native edit control.
		/// </summary>
		[DllImport("User32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr SendMessage(IntPtr h, int msg, int wParam, int[] lParam);

		/// <summary>
		/// Converts a tab width in characters into the unit EM_SETTABSTOPS expects. The width of
		/// "M" is measured in the box's font at regular style and stands in for one character.
		/// </summary>
		public void SetTabWidth(int yTabWidthInChars)
		{
			// A Graphics object is needed to measure text. Both it and the derived font are
			// disposed by the using blocks.
			using (var curGraphics = mtxTextBox.CreateGraphics())
			{
				SizeF curCharSize = SizeF.Empty;
				using (var curTabIndentFont = new System.Drawing.Font(mtxTextBox.Font, System.Drawing.FontStyle.Regular))
				{
					try
					{
						// If measuring fails, curCharSize stays empty and the native tab stop is
						// left unchanged.
						curCharSize = curGraphics.MeasureString("M", curTabIndentFont);
					}
					catch { } // ignore any problems in CreateGraphics and MeasureString
				}
				// Only sends the message when a measurement came back. The stored width is updated
				// in either case, so the toolbar arithmetic keeps working.
				if (curCharSize != SizeF.Empty)
				{
					int curDefaultTab = Convert.ToInt32(curCharSize.Width);
					// EM_SETTABSTOPS reads dialog template units, where a quarter of the character
					// width is one unit. Example: 8 characters with an "M" 12 pixels wide gives 8
					// * 12 / 4 = 24.
					SendMessage(mtxTextBox.Handle, EM_SETTABSTOPS, 1, new int[] { (yTabWidthInChars * curDefaultTab) / 4 });
				}
				_tabWidthInChars = yTabWidthInChars;
			}
		}

		//*******************************************************************************

		internal int _tabWidthInChars = 8;

		//*******************************************************************************

		public PELMETRAMultiLineTextControl()
		{
			// Creates the inner box, rulers, toolbar strip and status panel. The toolbar labels,
			// font combo and search box below are added only in run mode, so design mode never
			// creates them.
			InitializeComponent();

			// Outside run mode only the visibility pass runs. No handlers are wired and no toolbar
			// items are added.
			if (CALNETECRunMode.Active)
			{
				lbsTop.PELMETRALabelClicked += new PELMETRALabelStripEventHandler(lbsTop_PELMETRALabelClicked);
				lbsTop.VisibleChanged += new EventHandler(lbsTop_VisibleChanged);

				// Starts with a tab width of 4, which replaces the field's initial 8. The
				// tab-indent buttons then step by 2 within the range 2 to 16.
				SetTabWidth(4);
				// ToolBar - Basis
				PELMETRALabel curLblToogleStatusStrip = lbsTop.PELMETRAAddLabel(NAME_STATUS_STRIP, "", PELMETRAImageNames.VIEW.StatusStrip, "Statuszeile anzeigen", "",
									  true, PELMETRALabelStripAlignment.Left, PELMETRALabelStripDisplayStyle.ImageAndText);
				curLblToogleStatusStrip.Margin = new Padding(0);
				curLblToogleStatusStrip.EnableMouseHighLighting = true;

				PELMETRALabel curLblToogleVerticalRuler = lbsTop.PELMETRAAddLabel(NAME_VERTICAL_RULER, "", PELMETRAImageNames.VIEW.VRuler, "Zeilenummern/Vertikales Lineal", "",
									  true, PELMETRALabelStripAlignment.Left, PELMETRALabelStripDisplayStyle.ImageAndText);
				curLblToogleVerticalRuler.Margin = new Padding(0);
				curLblToogleVerticalRuler.EnableMouseHighLighting = true;

				PELMETRALabel curLblToogleHorizontalRuler = lbsTop.PELMETRAAddLabel(NAME_HORIZONTAL_RULER, "", PELMETRAImageNames.VIEW.HRuler, "Horizontales Lineal", "",
									  true, PELMETRALabelStripAlignment.Left, PELMETRALabelStripDisplayStyle.ImageAndText);
				curLblToogleHorizontalRuler.Margin = new Padding(0);
				curLblToogleHorizontalRuler.EnableMouseHighLighting = true;

				PELMETRALabel curLblToogleWordWrap = lbsTop.PELMETRAAddLabel(NAME_WORD_WRAP, "", PELMETRAImageNames.SPECIALCHARS.NewLine, "Text-Umbruch", "",
									  true, PELMETRALabelStripAlignment.Left, PELMETRALabelStripDisplayStyle.ImageAndText);
				curLblToogleWordWrap.Margin = new Padding(0);
				curLblToogleWordWrap.EnableMouseHighLighting = true;

				PELMETRALabel curLblIncTabIndent = lbsTop.PELMETRAAddLabel(NAME_INC_TAB_INDENT, "", PELMETRAImageNames.FORMAT.IndentIncrease, "Tab-Einzug vergrößern", "",
									  true, PELMETRALabelStripAlignment.Left, PELMETRALabelStripDisplayStyle.ImageAndText);
				curLblIncTabIndent.Margin = new Padding(0);
				curLblIncTabIndent.EnableMouseHighLighting = true;

				PELMETRALabel curLblDecTabIndent = lbsTop.PELMETRAAddLabel(NAME_DEC_TAB_INDENT, "", PELMETRAImageNames.FORMAT.IndentDecrease, "Tab-Einzug verkleinern", "",
									  true, PELMETRALabelStripAlignment.Left, PELMETRALabelStripDisplayStyle.ImageAndText);
				curLblDecTabIndent.Margin = new Padding(0);
				curLblDecTabIndent.EnableMouseHighLighting = true;

				PELMETRALabel curLblIncFont = lbsTop.PELMETRAAddLabel(NAME_INC_FONT, "", PELMETRAImageNames.FORMAT.FontIncrease, "Schrift vergrößern (Strg+'+')", "",
									  true, PELMETRALabelStripAlignment.Left, PELMETRALabelStripDisplayStyle.ImageAndText);
				curLblIncFont.Margin = new Padding(0);
				curLblIncFont.EnableMouseHighLighting = true;

				PELMETRALabel curLblDecFont = lbsTop.PELMETRAAddLabel(NAME_DEC_FONT, "", PELMETRAImageNames.FORMAT.FontDecrease, "Schrift verkleinern (Strg+'-')", "",
									  true, PELMETRALabelStripAlignment.Left, PELMETRALabelStripDisplayStyle.ImageAndText);
				curLblDecFont.Margin = new Padding(0);
				curLblDecFont.EnableMouseHighLighting = true;

				// Font
				cmbFont = new PELMETRAComboListBox();
				cmbFont.Width = 80;
				cmbFont.PELMETRASetListDataSource(PELMETRAMultiLineTextHelpers.GetMultiLineFonts(true), PELMETRADropDownSetDataSourceFlags.None);
				cmbFont.SelectedIndexChanged += new EventHandler(cmbFont_SelectedIndexChanged);
				lbsTop.PELMETRAAddControl<PELMETRAComboListBox>(cmbFont, "cmbFont", -1, "", PELMETRALabelStripAlignment.Left);

				// SearchText
				txtSearch = new PELMETRATextBox();
				txtSearch.PromptText = "<Suche mit Strg-Enter>";
				txtSearch.Width = 120;
				txtSearch.KeyUp += new KeyEventHandler(txtSearch_KeyUp);
				lbsTop.PELMETRAAddControl<PELMETRATextBox>(txtSearch, "txtSearch", -1, "", PELMETRALabelStripAlignment.Left);

				// CorrectText
				PELMETRALabel curLblCorrectText = lbsTop.PELMETRAAddLabel(NAME_CORRECT_TEXT, "Korrigieren", PELMETRAImageNames.STATES.Validate, "Textfehler beheben", "",
									  true, PELMETRALabelStripAlignment.Left, PELMETRALabelStripDisplayStyle.ImageAndText);
				curLblCorrectText.Margin = new Padding(0);
				curLblCorrectText.EnableMouseHighLighting = true;

				// The status panel draws its border only on the right and bottom edges.
				panelStatus.Borders = PELMETRABorderStyle.Right | PELMETRABorderStyle.Bottom;

				// Font, size, text, scroll, mouse and key events all end in XShowPanelStatus, so
				// the line/column labels follow the caret.
				mtxTextBox.FontChanged += new EventHandler(mtxTextBox_FontChanged);
				mtxTextBox.SizeChanged += new EventHandler(mtxTextBox_SizeChanged);
				mtxTextBox.TextChanged += new EventHandler(mtxTextBox_TextChanged);
				mtxTextBox.ScrollPositionChanged += new EventHandler(mtxTextBox_ScrollPositionChanged);
				mtxTextBox.MouseMove += new MouseEventHandler(mtxTextBox_MouseMove);
				mtxTextBox.KeyDown += new KeyEventHandler(mtxTextBox_KeyDown);
				mtxTextBox.MouseUp += new MouseEventHandler(mtxTextBox_MouseUp);
				mtxTextBox.MouseHover += mtxTextBox_MouseHover;
				mtxTextBox.Enter += new EventHandler(mtxTextBox_Enter);
				mtxTextBox.Leave += new EventHandler(mtxTextBox_Leave);
				// Whenever a new context menu is assigned, the handler re-attaches the
				// document-tag entries.
				mtxTextBox.ContextMenuStripChanged += mtxTextBox_ContextMenuStripChanged;

				// Notifications from the inner box raised through cmEventNotifier are passed on as
				// this control's data-changed notification.
				cmEventNotifier.SetParentForDebug(this, PELMETRANotificationStartFromType.Immediately);
				cmEventNotifier.PELMETRAEventOccurred += new PELMETRANotificationEventHandler(cmEventNotifier_PELMETRAEventOccurred);
			}
			else
			{
				// Design-time path: applies ruler and toolbar visibility from the current
				// settings.
				XShowAllControlsVisibility();
			}
		}

		//*******************************************************************************

		void cmEventNotifier_PELMETRAEventOccurred(object sender, PELMETRANotificationEventArgs e)
		{
			// Forwards the notification only while _uiEvents is enabled. Otherwise the event is
			// dropped.
			if (_uiEvents.Enabled)
			{
				OnPELMETRADataChangedNotification(e);
			}
		}

		/// <summary>
		/// Attaches the document-tag menu only when all three hold: the new menu is a
		/// PELMETRAContextMenuEditText, UseDocumentTagContextProvider is on, and the host
		/// implements the provider interface.
		/// </summary>
		void mtxTextBox_ContextMenuStripChanged(object sender, EventArgs e)
		{ // Provider will be added, as soon as the menu has been changed
			if ((mtxTextBox.ContextMenuStrip as PELMETRAContextMenuEditText != null) && UseDocumentTagContextProvider)
			{
				var dtProvider = _parentControl as IE2KMultiLineTextOpenDocumentTagMenuProvider;
				if (dtProvider != null)
				{
					dtProvider.AttachOpenDocumentTagToContextMenu(mtxTextBox.ContextMenuStrip);
				}
			}
		}

		void cmbFont_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The lock keeps the combo from writing TextFont back while settings are being read or
			// the combo is being set from code.
			if (_settingsLock.Enabled)
			{
				// Falls back to Tahoma when the selected item carries no usable tag.
				TextFont = cmbFont.PELMETRAGetSelectedItemTag<PELMETRAMultiLineFonts>(PELMETRAMultiLineFonts.Tahoma);
				XWriteToLayoutSettings();
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			if (CALNETECRunMode.Active)
			{
				// Creates and reads the layout holder only once, and only when there is a parent
				// form. A popup without a form never gets one, so its changes are not stored.
				if (_layoutSettings == null && this.ParentForm != null)
				{ // don't save layout settings in a popup
					// Reading the stored layout runs inside a _settingsLock section. That is the
					// lock whose Enabled state gates XWriteToLayoutSettings and the font-combo
					// handler.
					using (_settingsLock.PushPopSection())
					{
						_layoutSettings = new PELMETRAMultiLineTextLayoutSettings(this);
						E2KGUIManager.SettingsStore.Manager.PELMETRAReadSettingsHolder(_layoutSettings);
					}
				}
				// A standalone control applies its own visibility here. With a host control this
				// step is skipped.
				if (_parentControl == null)
				{
					XShowAllControlsVisibility();
				}
			}
			base.OnLoad(e);
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
		}

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			// Focus entering or leaving the composite re-evaluates the auto-hide toolbar, because
			// XVisibleToolStrip tests ContainsFocus.
			XVisibleToolStrip();
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			XVisibleToolStrip();
		}

		/// <summary>
		/// Same re-evaluation when focus moves within the composite to or from the inner box.
		/// </summary>
		void mtxTextBox_Leave(object sender, EventArgs e)
		{
			XVisibleToolStrip();
		}

		void mtxTextBox_Enter(object sender, EventArgs e)
		{
			XVisibleToolStrip();
		}

		void txtSearch_KeyUp(object sender, KeyEventArgs e)
		{
			// Searches only on Ctrl+Enter with non-empty search text. Plain Enter and other keys
			// are ignored.
			if ((e.KeyData == (Keys.Control | Keys.Enter)) && (txtSearch.Text != ""))
			{
				// Example: with text "abcabc", the search "bc" and _lastSearch at 0, the first hit
				// is 1 and the next search starts at 2. That finds 4, and the search after that
				// starts at 5 and misses, giving -1.
				_lastSearch = mtxTextBox.Text.IndexOfCI(txtSearch.Text, _lastSearch);
				// On a hit, the match is selected and scrolled into view. On a miss the selection
				// is left alone.
				if (_lastSearch >= 0)
				{
					mtxTextBox.SelectionStart = _lastSearch;
					mtxTextBox.SelectionLength = txtSearch.Text.Length;
					mtxTextBox.ScrollToCaret();
					XShowPanelStatus();
				}
				// Moves one past a hit, or from -1 back to 0 after a miss, so the next Ctrl+Enter
				// continues or restarts from the top.
				_lastSearch++;
			}
		}

		void lbsTop_PELMETRALabelClicked(object sender, PELMETRALabelStripEventArgs e)
		{
			// Shared dispatcher for toolbar clicks and the keyboard shortcuts in
			// mtxTextBox_KeyDown. The shortcuts build event arguments carrying only the name.
			switch (e.Name)
			{
				case NAME_VERTICAL_RULER:
					this.ShowVerticalRuler = !this.ShowVerticalRuler;
					break;
				case NAME_HORIZONTAL_RULER:
					this.ShowHorizontalRuler = !this.ShowHorizontalRuler;
					break;
				case NAME_STATUS_STRIP:
					this.ShowStatusStrip = !this.ShowStatusStrip;
					break;
				case NAME_WORD_WRAP:
					this.WordWrap = !this.WordWrap;
					break;
				case NAME_DEC_FONT:
					// The size change is guarded by the limits, but the toolbar refresh below
					// always runs so the button enabled states stay current.
					if (CanDecreaseFontSize())
					{
						// Changes the box's font directly, then copies the resulting face and size
						// into the settings without going through the TextFont setters.
						mtxTextBox.Font = E2KGUIManager.FontCache.GetFontPreviousSize(mtxTextBox.Font);
						ReadTextFontAndSizeFromFont();
						XWriteToLayoutSettings();
					}
					XRefreshToolbarItems();
					break;
				case NAME_INC_FONT:
					if (CanIncreaseFontSize())
					{
						mtxTextBox.Font = E2KGUIManager.FontCache.GetFontNextSize(mtxTextBox.Font);
						ReadTextFontAndSizeFromFont();
						XWriteToLayoutSettings();
					}
					XRefreshToolbarItems();
					break;
				case NAME_DEC_TAB_INDENT:
					// Steps down by 2 but never below 2. For example 4 becomes 2, and a further
					// click does nothing.
					if (_tabWidthInChars > 2)
					{
						_tabWidthInChars -= 2;
						SetTabWidth(_tabWidthInChars);
						XWriteToLayoutSettings();
					}
					break;
				case NAME_INC_TAB_INDENT:
					// Steps up by 2 but never above 16. For example 14 becomes 16, and a further
					// click does nothing.
					if (_tabWidthInChars < 16)
					{
						_tabWidthInChars += 2;
						SetTabWidth(_tabWidthInChars);
						XWriteToLayoutSettings();
					}
					break;
				case NAME_CORRECT_TEXT:
					{
						bool anyCorrected;
						// Raises a forced notification and re-validates only when auto-correction
						// actually changed something.
						mtxTextBox.PELMETRAAutoCorrectText(true, out anyCorrected);
						if (anyCorrected)
						{
							this.PELMETRADataChangedNotification(PELMETRANotificationEventType.ForcedNotification);
							this.PELMETRAValidateTextViaCheckErrors();
						}
						break;
					}
				case NAME_ORI_TEXT:
					{
						// Makes control characters visible: a tab becomes "\t" followed by the
						// tab, CR becomes "\r", and LF becomes "\n" followed by the line break.
						// The viewer keeps the original line layout but shows the markers.
						string tmp = _oriText;
						tmp = tmp.Replace("\t", "\\t\t");
						tmp = tmp.Replace("\r", "\\r");
						tmp = tmp.Replace("\n", "\\n\n");
						E2KGUIManager.Viewers.PlainText.ShowText("Übergebener Originaltext:", tmp);
						break;
					}
			}
		}

		void lblOpenToolStrip_CheckedChanged(object sender, EventArgs e)
		{
			// Only acts in AutoHide mode. The open label's checked state then shows or hides the
			// toolbar strip.
			if (this.ToolBarVisible.HasFlag(PELMETRAMultiLineTextToolbarVisibility.AutoHide))
			{
				if (lblOpenToolStrip.Checked)
				{
					lbsTop.Visible = true;
					// Sending a docked control to the back makes it dock first, which keeps the
					// strip at the very top above the other docked children.
					lbsTop.SendToBack();
				}
				else
				{
					lbsTop.Visible = false;
				}
			}
		}

		void lbsTop_VisibleChanged(object sender, EventArgs e)
		{
			// Mirrors the strip's visibility into the open label's checked state, so the label
			// matches the strip however it was shown or hidden.
			if (lblOpenToolStrip != null)
			{
				lblOpenToolStrip.CheckedNoEvent = lbsTop.Visible;
			}
		}

		void mtxTextBox_MouseMove(object sender, MouseEventArgs e)
		{
			// With AutoHideOpenLabel, the open label sits behind the text box and is only brought
			// to the front while the strip is open or the mouse is over its bounds.
			if (this.ToolBarVisible.HasFlag(PELMETRAMultiLineTextToolbarVisibility.AutoHideOpenLabel))
			{
				if (lbsTop.Visible)
				{
					lblOpenToolStrip.BringToFront();
				}
				else
				{
					// The mouse position is converted to this control's coordinates, because
					// lblOpenToolStrip.Bounds is relative to this control.
					Point curPos = PointToClient(MousePosition);
					if (lblOpenToolStrip.Bounds.Contains(curPos))
					{
						lblOpenToolStrip.BringToFront();
					}
					else
					{
						lblOpenToolStrip.SendToBack();
					}
				}
			}
			// While dragging with the left button the selection end moves, so the line/column
			// labels are refreshed.
			if (e.Button == MouseButtons.Left)
			{
				XShowPanelStatus();
			}
		}

		void mtxTextBox_MouseHover(object sender, EventArgs e)
		{
		}

		void mtxTextBox_TextChanged(object sender, EventArgs e)
		{
			// Limits are enforced only when the correction mode includes Validate or AutoCorrect.
			// Validate alone only shows the message, while AutoCorrect also rewrites the text.
			PELMETRAMultiLineTextCorrectionSettings curSettings = this.MTXCorrectionSettings;
			// Because we are the real owner of the Text, which may be internally
			// changed by code, beyond the control of the MTX, we must double-check
			// any setting with impact to text!
			if (curSettings.CorrectionMode.HasFlag(PELMETRAMultiLineTextCorrectionMode.Validate) ||
				curSettings.CorrectionMode.HasFlag(PELMETRAMultiLineTextCorrectionMode.AutoCorrect))
			{
				string[] curLines = null; // caching for optimization
				// The lines are fetched from the box at most once per change, and only if one of
				// the limit checks needs them.
				Action EnsureLinesCachedForOptimization = () =>
				{
					if (curLines == null)
					{
						curLines = mtxTextBox.Lines;
					}
				};

				if (curSettings.LimitMaxLines > 0)
				{
					EnsureLinesCachedForOptimization();
					if (curLines.Length >= curSettings.LimitMaxLines)
					{
						ShowStatusMessage("Max: {0} Zeilen erlaubt!", curSettings.LimitMaxLines);
						StartClearStatusMessage();
						if ((curLines.Length > curSettings.LimitMaxLines) && curSettings.CorrectionMode.HasFlag(PELMETRAMultiLineTextCorrectionMode.AutoCorrect))
						{
							List<string> tmpLines = new List<string>();
							for (int i = 0; i < curSettings.LimitMaxLines; i++)
							{
								tmpLines.Add(curLines[i]);
							}
							mtxTextBox.Lines = tmpLines.ToArray();
							// After the text is rewritten, the caret goes to the end.
							mtxTextBox.SelectionStart = mtxTextBox.TextLength;
						}
					}
				}
				if (curSettings.LimitMaxColumns > 0)
				{
					EnsureLinesCachedForOptimization();
					// A limit of 0 or less disables the column check. Otherwise the longest line
					// is compared with the limit, for example 14 characters against a limit of 10
					// triggers it.
					if (GetLineMaxLength(curLines) > curSettings.LimitMaxColumns)
					{
						ShowStatusMessage("Max: {0} Zeichen/Zeile erlaubt!", curSettings.LimitMaxColumns);
						StartClearStatusMessage();
						if (curSettings.CorrectionMode.HasFlag(PELMETRAMultiLineTextCorrectionMode.AutoCorrect))
						{
							// Under AutoCorrect the whole text is rebuilt by
							// SplitToLinesOfFixedLength at the column limit. TrimEnd is always
							// passed, and NoBlankLines is added when the settings ask for it.
							SplitToLinesOptions curOpts = SplitToLinesOptions.TrimEnd;
							if (curSettings.NoBlankLines)
							{
								curOpts |= SplitToLinesOptions.NoBlankLines;
							}
							mtxTextBox.Lines = StringHelpers.SplitToLinesOfFixedLength(mtxTextBox.Text, curSettings.LimitMaxColumns, curOpts);
							mtxTextBox.SelectionStart = mtxTextBox.TextLength;
						}
					}
				}
			}
			// Runs on every text change, whether or not the limit checks apply.
			XShowPanelStatus();
		}

		/// <summary>
		/// Returns the length of the longest line. An empty array gives 0, which never exceeds a
		/// positive limit.
		/// </summary>
		int GetLineMaxLength(string[] yLines)
		{
			int curLengthMax = 0;
			foreach (string line in yLines)
			{
				if (line.Length > curLengthMax)
				{
					curLengthMax = line.Length;
				}
			}
			return curLengthMax;
		}

		void mtxTextBox_SizeChanged(object sender, EventArgs e)
		{
			XShowPanelStatus();
		}

		void mtxTextBox_FontChanged(object sender, EventArgs e)
		{
			XShowPanelStatus();
		}

		void mtxTextBox_ScrollPositionChanged(object sender, EventArgs e)
		{
			XShowPanelStatus();
		}

		void mtxTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			// Shortcuts and auto-hide handling apply only when the toolbar is not set to No.
			// Otherwise keys go to the box untouched.
			if (this.ToolBarVisible != PELMETRAMultiLineTextToolbarVisibility.No)
			{
				if (e.KeyData == (Keys.Control | Keys.Oemplus))
				{
					// Handled and SuppressKeyPress together stop the text box from also processing
					// the key, so Ctrl+'+' changes the font size without inserting anything.
					e.Handled = true;
					e.SuppressKeyPress = true;
					lbsTop_PELMETRALabelClicked(this,
						new PELMETRALabelStripEventArgs(NAME_INC_FONT, null, null));
					return;
				}
				else if (e.KeyData == (Keys.Control | Keys.OemMinus))
				{
					e.Handled = true;
					e.SuppressKeyPress = true;
					lbsTop_PELMETRALabelClicked(this,
						new PELMETRALabelStripEventArgs(NAME_DEC_FONT, null, null));
					return;
				}
				else if (e.KeyData == (Keys.Control | Keys.S))
				{
					e.Handled = true;
					e.SuppressKeyPress = true;
					// Ctrl+S, Ctrl+R and Ctrl+L toggle the status strip, the horizontal ruler and
					// the vertical ruler through the same dispatcher as the toolbar labels.
					lbsTop_PELMETRALabelClicked(this,
						new PELMETRALabelStripEventArgs(NAME_STATUS_STRIP, null, null));
					return;
				}
				else if (e.KeyData == (Keys.Control | Keys.R))
				{
					e.Handled = true;
					e.SuppressKeyPress = true;
					lbsTop_PELMETRALabelClicked(this,
						new PELMETRALabelStripEventArgs(NAME_HORIZONTAL_RULER, null, null));
					return;
				}
				else if (e.KeyData == (Keys.Control | Keys.L))
				{
					e.Handled = true;
					e.SuppressKeyPress = true;
					lbsTop_PELMETRALabelClicked(this,
						new PELMETRALabelStripEventArgs(NAME_VERTICAL_RULER, null, null));
					return;
				}
				else if (e.KeyData == (Keys.Control | Keys.M))
				{
					e.Handled = true;
					e.SuppressKeyPress = true;
					// Ctrl+M clicks the open label, which toggles its checked state and so shows
					// or hides the toolbar strip in AutoHide mode.
					lblOpenToolStrip.PerformClick();
					return;
				}
				// Any other key while typing hides an auto-hidden toolbar.
				if (this.ToolBarVisible.HasFlag(PELMETRAMultiLineTextToolbarVisibility.AutoHide))
				{
					lbsTop.Visible = false;
				}
				XShowPanelStatus();
			}
		}

		void mtxTextBox_MouseUp(object sender, MouseEventArgs e)
		{
			if (this.ToolBarVisible != PELMETRAMultiLineTextToolbarVisibility.No)
			{
				// A mouse click in the text also hides an auto-hidden toolbar.
				if (this.ToolBarVisible.HasFlag(PELMETRAMultiLineTextToolbarVisibility.AutoHide))
				{
					lbsTop.Visible = false;
				}
				XShowPanelStatus();
			}
		}

		/// <summary>
		/// Updates the labels only in run mode and only while the status strip is shown. Line and
		/// column are one-based.
		/// </summary>
		void XShowPanelStatus()
		{
			if (CALNETECRunMode.Active)
			{
				// CurrentLine is read before the ShowStatusStrip check, so it is computed even
				// when the labels are not updated.
				int curLine = this.CurrentLine;
				if (this.ShowStatusStrip)
				{
					lblLine.Text = string.Format("Z {0}", curLine);
					lblColumn.Text = string.Format("S {0}", this.CurrentColumn);
				}
			}
		}

		//*******************************************************************************

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAMultiLineTextControlSettings MTXControlSettings
		{
			get
			{
				return _mtxControlSettings;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAMultiLineTextBox MTX
		{
			get
			{
				return mtxTextBox;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRALabelStrip NativeLabelStrip
		{
			get
			{
				return lbsTop;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		new public Color TextForeColor
		{
			get
			{
				return mtxTextBox.ForeColor;
			}
			set
			{
				mtxTextBox.ForeColor = value;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		new public Color TextBackColor
		{
			get
			{
				return mtxTextBox.BackColor;
			}
			set
			{
				mtxTextBox.BackColor = value;
			}
		}

		//*******************************************************************************

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int CurrentLine
		{
			get
			{
				// GetLineFromCharIndex is zero-based, hence the +1. A caret on the first line
				// gives 1.
				int curLineNumber = mtxTextBox.GetLineFromCharIndex(mtxTextBox.SelectionStart) + 1;
				return curLineNumber;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int CurrentColumn
		{
			get
			{
				// One-based offset from the start of the caret's line. Example: the line starts at
				// index 20 and the caret is at 23, giving 23 - 20 + 1 = 4.
				int curColumnNumber = mtxTextBox.SelectionStart - mtxTextBox.GetFirstCharIndexOfCurrentLine() + 1;
				return curColumnNumber;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string MultiLineText
		{
			get
			{
				return mtxTextBox.Text;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override String Text
		{
			// Text is redirected to the inner box. Assigning it goes through SetMultiLineText,
			// which also records the original text.
			get
			{
				return this.MultiLineText;
			}
			set
			{
				this.SetMultiLineText(value);
			}
		}

		//*******************************************************************************

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("PELMETRAMultiLineTextControl")]
		public PELMETRAMultiLineTextCorrectionSettings MTXCorrectionSettings
		{
			get
			{
				return this.MTXControlSettings.MTXCorrectionSettings;
			}
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("PELMETRAMultiLineTextControl")]
		public PELMETRAMultiLineTextEditorFormSettings MTXEditorFormSettings
		{
			get
			{
				return mtxTextBox.MTXEditorFormSettings;
			}
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRAMultiLineTextControl")]
		[DefaultValue(false)]
		public override bool ReadOnly
		{
			// Keeps base.ReadOnly as the stored value and copies the result onto the inner box.
			get
			{
				return base.ReadOnly;
			}
			set
			{
				base.ReadOnly = value;
				mtxTextBox.ReadOnly = this.ReadOnly;
			}
		}

		//*******************************************************************************

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRAMultiLineTextControl")]
		[DefaultValue(PELMETRAMultiLineTextToolbarVisibility.AutoHide)]
		public PELMETRAMultiLineTextToolbarVisibility ToolBarVisible
		{
			get
			{
				return this.MTXControlSettings.ToolBarVisible;
			}
			// Changing the mode reapplies item visibility only. The strip itself is re-evaluated
			// on the next focus change or in XShowAllControlsVisibility.
			set
			{
				this.MTXControlSettings.ToolBarVisible = value;
				XVisibleToolbarItems();
			}
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRAMultiLineTextControl")]
		[DefaultValue(PELMETRAMultiLineTextToolBarItems.Standard)]
		[Editor(typeof(Windows.Forms.UIEditors.PELMETRAFlagEnumUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public PELMETRAMultiLineTextToolBarItems ToolBarItemsVisible
		{
			get
			{
				return this.MTXControlSettings.ToolBarItemsVisible;
			}
			set
			{
				// Flag set that selects which toolbar items are visible. The value is applied
				// immediately through XVisibleToolbarItems.
				this.MTXControlSettings.ToolBarItemsVisible = value;
				XVisibleToolbarItems();
			}
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRAMultiLineTextControl")]
		[DefaultValue(false)]
		public bool ShowVerticalRuler
		{
			get
			{
				return this.MTXControlSettings.ShowVerticalRuler;
			}
			set
			{
				this.MTXControlSettings.ShowVerticalRuler = value;
				XShowVerticalRuler();
			}
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRAMultiLineTextControl")]
		[DefaultValue(false)]
		public bool ShowHorizontalRuler
		{
			get
			{
				return this.MTXControlSettings.ShowHorizontalRuler;
			}
			set
			{
				this.MTXControlSettings.ShowHorizontalRuler = value;
				XShowHorizontalRuler();
			}
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRAMultiLineTextControl")]
		[DefaultValue(false)]
		public bool ShowStatusStrip
		{
			get
			{
				return this.MTXControlSettings.ShowStatusStrip;
			}
			set
			{
				this.MTXControlSettings.ShowStatusStrip = value;
				XShowStatusStrip();
			}
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRAMultiLineTextControl")]
		[DefaultValue("")]
		public string PromptText
		{
			get
			{
				return this.MTXControlSettings.PromptText;
			}
			set
			{
				this.MTXControlSettings.PromptText = value;
				mtxTextBox.PromptText = value;
			}
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRAMultiLineTextControl")]
		[DefaultValue(PELMETRAMultiLineFonts.Tahoma)]
		public PELMETRAMultiLineFonts TextFont
		{
			get
			{
				return this.MTXControlSettings.TextFont;
			}
			set
			{
				// The face and the current size are applied together, so changing only the face
				// keeps the size.
				this.MTXControlSettings.TextFont = value;
				XApplyNewTextFont(this.TextFont, this.TextFontSize);
			}
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRAMultiLineTextControl")]
		[DefaultValue(8)]
		public int TextFontSize
		{
			get
			{
				return this.MTXControlSettings.TextFontSize;
			}
			set
			{
				this.MTXControlSettings.TextFontSize = value;
				XApplyNewTextFont(this.TextFont, this.TextFontSize);
			}
		}

		/// <summary>
		/// Sets face and size before applying, so only one font object is fetched from the cache
		/// instead of one per property setter.
		/// </summary>
		public void SetTextFontAndSize(PELMETRAMultiLineFonts yTextFont, int yTextFontSize)
		{
			this.MTXControlSettings.TextFont = yTextFont;
			this.MTXControlSettings.TextFontSize = yTextFontSize;
			XApplyNewTextFont(this.TextFont, this.TextFontSize);
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRAMultiLineTextControl")]
		public int MaxLength
		{
			get
			{
				return this.MTXControlSettings.MaxLength;
			}
			set
			{
				this.MTXControlSettings.MaxLength = value;
				mtxTextBox.MaxLength = value;
			}
		}
		/// <summary>
		/// Designer serialization pair for a property without DefaultValue: 32767 is treated as the
		/// default and is not written.
		/// </summary>
		private bool ShouldSerializeMaxLength()
		{
			return this.MaxLength != 32767;
		}
		private void ResetMaxLength()
		{
			this.MaxLength = 32767;
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRAMultiLineTextControl")]
		[DefaultValue(false)]
		public bool SelectOnEnter
		{
			get
			{
				return this.MTXControlSettings.SelectOnEnter;
			}
			set
			{
				this.MTXControlSettings.SelectOnEnter = value;
				mtxTextBox.SelectOnEnter = value;
			}
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRAMultiLineTextControl")]
		[DefaultValue(true)]
		public bool AcceptsTab
		{
			get
			{
				return this.MTXControlSettings.AcceptsTab;
			}
			set
			{
				this.MTXControlSettings.AcceptsTab = value;
				mtxTextBox.AcceptsTab = value;
			}
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRAMultiLineTextControl")]
		[DefaultValue(true)]
		public bool AcceptsReturn
		{
			get
			{
				return this.MTXControlSettings.AcceptsReturn;
			}
			set
			{
				this.MTXControlSettings.AcceptsReturn = value;
				mtxTextBox.AcceptsReturn = value;
			}
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRAMultiLineTextControl")]
		[DefaultValue(ScrollBars.Vertical)]
		new public ScrollBars ScrollBars
		{
			get
			{
				return this.MTXControlSettings.ScrollBars;
			}
			set
			{
				this.MTXControlSettings.ScrollBars = value;
				mtxTextBox.ScrollBars = value;
			}
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRAMultiLineTextControl")]
		[DefaultValue(true)]
		new public bool WordWrap
		{
			get
			{
				return this.MTXControlSettings.WordWrap;
			}
			// Word wrap is the one shown property setter that also writes the layout settings
			// directly. The status strip does so through XShowStatusStrip.
			set
			{
				this.MTXControlSettings.WordWrap = value;
				mtxTextBox.WordWrap = value;
				XRefreshToolbarItems();
				XWriteToLayoutSettings();
			}
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRAMultiLineTextControl")]
		[DefaultValue(true)]
		public bool AttachToEditContextMenu
		{
			get
			{
				return this.MTXControlSettings.AttachToEditContextMenu;
			}
			set
			{
				this.MTXControlSettings.AttachToEditContextMenu = value;
				mtxTextBox.AttachToEditContextMenu = value;
			}
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRAMultiLineTextControl")]
		[DefaultValue(false)]
		public bool UsePrivatePELMETRAContextMenuEditText
		{
			get
			{
				return this.MTXControlSettings.UsePrivatePELMETRAContextMenuEditText;
			}
			set
			{
				this.MTXControlSettings.UsePrivatePELMETRAContextMenuEditText = value;
				mtxTextBox.UsePrivatePELMETRAContextMenuEditText = value;
			}
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRAMultiLineTextControl")]
		[DefaultValue(PELMETRATextBoxContextMenuStyle.Edit)]
		public PELMETRATextBoxContextMenuStyle UsePrivatePELMETRAContextMenuTextStyle
		{
			get
			{
				return this.MTXControlSettings.UsePrivatePELMETRAContextMenuTextStyle;
			}
			set
			{
				this.MTXControlSettings.UsePrivatePELMETRAContextMenuTextStyle = value;
				mtxTextBox.UsePrivatePELMETRAContextMenuTextStyle = value;
			}
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRAMultiLineTextControl")]
		[DefaultValue(false)]
		public bool UseTextDragDropHandling
		{
			get
			{
				return this.MTXControlSettings.UseTextDragDropHandling;
			}
			set
			{
				this.MTXControlSettings.UseTextDragDropHandling = value;
				mtxTextBox.UseTextDragDropHandling = value;
			}
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRAMultiLineTextControl")]
		[DefaultValue(false)]
		public bool UseDocumentTagContextProvider
		{
			get
			{
				return this.MTXControlSettings.UseDocumentTagContextProvider;
			}
			set
			{
				// Only stored here. It is read when the context menu changes, in
				// mtxTextBox_ContextMenuStripChanged.
				this.MTXControlSettings.UseDocumentTagContextProvider = value;
			}
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRAMultiLineTextControl")]
		public Color ReadOnlyForeColor
		{
			get
			{
				return this.MTXControlSettings.ReadOnlyForeColor;
			}
			set
			{
				this.MTXControlSettings.ReadOnlyForeColor = value;
				mtxTextBox.ReadOnlyForeColor = value;
			}
		}
		/// <summary>
		/// The read-only colours count as unset when they are Color.Empty. Only other values are
		/// serialized, and a reset returns to Empty.
		/// </summary>
		private bool ShouldSerializeReadOnlyForeColor()
		{
			return this.ReadOnlyForeColor != Color.Empty;
		}
		private void ResetReadOnlyForeColor()
		{
			this.ReadOnlyForeColor = Color.Empty;
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRAMultiLineTextControl")]
		public Color ReadOnlyBackColor
		{
			get
			{
				return this.MTXControlSettings.ReadOnlyBackColor;
			}
			set
			{
				this.MTXControlSettings.ReadOnlyBackColor = value;
				mtxTextBox.ReadOnlyBackColor = value;
			}
		}
		private bool ShouldSerializeReadOnlyBackColor()
		{
			return this.ReadOnlyBackColor != Color.Empty;
		}
		private void ResetReadOnlyBackColor()
		{
			this.ReadOnlyBackColor = Color.Empty;
		}

		//*******************************************************************************

		public void XShowAllControlsVisibility()
		{
			// Applies rulers, toolbar item visibility and the auto-hide state in one pass. It runs
			// from the constructor in design mode and from OnLoad when there is no host.
			XShowVerticalRuler();
			XShowHorizontalRuler();
			XVisibleToolbarItems();
			XVisibleToolStrip();
		}

		void XWriteToLayoutSettings()
		{
			// Writes only when a layout holder exists and the lock is enabled. Changes before
			// OnLoad, or during the settings read itself, are not stored.
			if ((_layoutSettings != null) && _settingsLock.Enabled)
			{
				E2KGUIManager.SettingsStore.Manager.PELMETRAWriteSettingsHolder(_layoutSettings);
			}
		}

		void XShowStatusStrip()
		{
			// The status panel's visibility follows the setting, and the toolbar toggle and stored
			// layout are updated with it.
			panelStatus.Visible = this.ShowStatusStrip;
			XRefreshToolbarItems();
			XWriteToLayoutSettings();
		}

		void XShowVerticalRuler()
		{
			// The ruler panel draws the rulers for the inner box assigned as its ManagedTextBox in
			// InitializeComponent.
			panelRulers.ShowVerticalRuler = this.ShowVerticalRuler;
			XRefreshToolbarItems();
		}

		void XShowHorizontalRuler()
		{
			panelRulers.ShowHorizontalRuler = this.ShowHorizontalRuler;
			XRefreshToolbarItems();
		}

		void XVisibleToolbarItems()
		{
			// The toolbar items exist only in run mode, so lbsTop[...] lookups are skipped
			// otherwise.
			if (CALNETECRunMode.Active)
			{
				lbsTop[NAME_STATUS_STRIP].Visible = this.ToolBarItemsVisible.HasFlag(PELMETRAMultiLineTextToolBarItems.StatusStrip);

				lbsTop[NAME_VERTICAL_RULER].Visible = this.ToolBarItemsVisible.HasFlag(PELMETRAMultiLineTextToolBarItems.VerticalRuler);
				lbsTop[NAME_HORIZONTAL_RULER].Visible = this.ToolBarItemsVisible.HasFlag(PELMETRAMultiLineTextToolBarItems.HorizontalRuler);

				lbsTop[NAME_WORD_WRAP].Visible = this.ToolBarItemsVisible.HasFlag(PELMETRAMultiLineTextToolBarItems.WordWrap);

				// Both tab-indent buttons share the ChangeTabSize flag, and both font-size buttons
				// share ChangeFontSize.
				lbsTop[NAME_INC_TAB_INDENT].Visible = this.ToolBarItemsVisible.HasFlag(PELMETRAMultiLineTextToolBarItems.ChangeTabSize);
				lbsTop[NAME_DEC_TAB_INDENT].Visible = this.ToolBarItemsVisible.HasFlag(PELMETRAMultiLineTextToolBarItems.ChangeTabSize);

				lbsTop[NAME_INC_FONT].Visible = this.ToolBarItemsVisible.HasFlag(PELMETRAMultiLineTextToolBarItems.ChangeFontSize);
				lbsTop[NAME_DEC_FONT].Visible = this.ToolBarItemsVisible.HasFlag(PELMETRAMultiLineTextToolBarItems.ChangeFontSize);

				// Disables a font button when its next step would leave the allowed font size
				// range.
				lbsTop[NAME_INC_FONT].Enabled = CanIncreaseFontSize();
				lbsTop[NAME_DEC_FONT].Enabled = CanDecreaseFontSize();

				txtSearch.Visible = this.ToolBarItemsVisible.HasFlag(PELMETRAMultiLineTextToolBarItems.SearchTextBox);
				cmbFont.Visible = this.ToolBarItemsVisible.HasFlag(PELMETRAMultiLineTextToolBarItems.TextFontCombo);

				lbsTop[NAME_CORRECT_TEXT].Visible = this.ToolBarItemsVisible.HasFlag(PELMETRAMultiLineTextToolBarItems.CorrectText);

				XRefreshToolbarItems();
			}
		}

		/// <summary>
		/// Compares against the font-height bounds. A size already at the maximum disables the
		/// increase button and makes the click a no-op.
		/// </summary>
		bool CanIncreaseFontSize()
		{
			return this.TextFontSize < PELMETRAFontHeightInfo.MaximumFontSize;
		}

		bool CanDecreaseFontSize()
		{
			return this.TextFontSize > PELMETRAFontHeightInfo.MinimumFontSize;
		}

		/// <summary>
		/// Syncs the toggle labels' selected state with the settings and the font buttons' enabled
		/// state with the size limits. It does not change which items are visible.
		/// </summary>
		void XRefreshToolbarItems()
		{
			if (CALNETECRunMode.Active)
			{
				lbsTop[NAME_VERTICAL_RULER].Selected = this.ShowVerticalRuler;
				lbsTop[NAME_STATUS_STRIP].Selected = this.ShowStatusStrip;
				lbsTop[NAME_HORIZONTAL_RULER].Selected = this.ShowHorizontalRuler;
				lbsTop[NAME_WORD_WRAP].Selected = this.WordWrap;
				lbsTop[NAME_INC_FONT].Enabled = CanIncreaseFontSize();
				lbsTop[NAME_DEC_FONT].Enabled = CanDecreaseFontSize();
			}
		}

		internal void ReadTextFontAndSizeFromFont()
		{
			// Copies back the face and size the box actually uses, which can differ from what was
			// requested after a cache step. This writes the settings fields directly and so does
			// not re-apply the font.
			this.MTXControlSettings.TextFont = PELMETRAMultiLineTextHelpers.GetMultiLineTextFont(mtxTextBox.Font);
			this.MTXControlSettings.TextFontSize = PELMETRAFontInfo.GetIntSize(new PELMETRAFontInfo(mtxTextBox.Font).Size);
		}

		internal void XApplyNewTextFont(PELMETRAMultiLineFonts yTextFont, int yFontSize, bool yFromSettings = false)
		{
			// A font coming from stored settings is ignored when the font combo is hidden, so that
			// setup keeps its font.
			if (yFromSettings && !(this.ToolBarItemsVisible.HasFlag(PELMETRAMultiLineTextToolBarItems.TextFontCombo)))
			{
				return;
			}

			string curFontName = PELMETRAMultiLineTextHelpers.GetMultiLineFontName(yTextFont);
			int curFontSize = yFontSize;
			try
			{
				// The font comes from the shared cache at regular style. When loaded from
				// settings, the real face and size are then read back into the settings.
				mtxTextBox.Font = E2KGUIManager.FontCache.GetFont(curFontName, curFontSize, FontStyle.Regular);
				if (yFromSettings)
				{
					ReadTextFontAndSizeFromFont();
				}
				// Selects the matching combo entry. Failures are logged and the toolbar refresh
				// still runs.
				cmbFont.PELMETRASetSelectedItemTag<PELMETRAMultiLineFonts>(this.TextFont);
			}
			catch (Exception exc)
			{
				DebugLogE.WriteLine(new ExceptionInfo(exc));
				// ignore Exception, because we want to be able to set fonts that are 
				// not included in PELMETRAFonts.Fonts if slected from Form-Designer.
			}
			XRefreshToolbarItems();
		}

		public void SetMultiLineText(string yText)
		{
			// Keeps a copy of the text as passed in, for the ORI_TEXT viewer, before handing it to
			// the inner box.
			_oriText = yText;
			mtxTextBox.SetMultiLineText(yText);
		}

		public void SetMultiLineTextProgrammatically(string yText)
		{
			// Unlike SetMultiLineText, this leaves _oriText unchanged.
			mtxTextBox.SetTextProgrammatically(yText);
		}

		public void ShowStatusMessage(string yMessage, params object[] yValues)
		{
			// The message is a composite format string. For example "Max: {0} Zeilen erlaubt!"
			// with 3 shows the limit 3.
			lblMessage.Text = string.Format(yMessage, yValues);
		}

		public void ClearStatusMessage()
		{
			lblMessage.Text = "";
		}

		public void StartClearStatusMessage()
		{
			// Re-dispatches itself on the UI thread, because the WinForms timer must be started
			// there.
			if (this.InvokeRequired)
			{
				this.Invoke((MethodInvoker)StartClearStatusMessage);
				return;
			}
			// The message is cleared about 2 seconds later. The Tick handler stops the timer, so
			// it fires only once.
			timerClearStatus.Interval = 2000;
			timerClearStatus.Start();
		}

		void timerClearStatus_Tick(object sender, EventArgs e)
		{
			timerClearStatus.Stop();
			ClearStatusMessage();
		}

		void XVisibleToolStrip()
		{
			// In AutoHide mode the strip is hidden unless focus is inside the control, and the
			// open label is always visible. With AutoHideOpenLabel it goes behind the text box
			// until hovered.
			if (this.ToolBarVisible.HasFlag(PELMETRAMultiLineTextToolbarVisibility.AutoHide))
			{
				if (!this.ContainsFocus)
				{
					lbsTop.Visible = false;
				}
				lblOpenToolStrip.Visible = true;
				if (this.ToolBarVisible.HasFlag(PELMETRAMultiLineTextToolbarVisibility.AutoHideOpenLabel))
				{
					lblOpenToolStrip.SendToBack();
				}
				else
				{
					lblOpenToolStrip.BringToFront();
				}
			}
			else if (this.ToolBarVisible.HasFlag(PELMETRAMultiLineTextToolbarVisibility.Always))
			{
				lbsTop.Visible = true;
				lbsTop.SendToBack();
				lblOpenToolStrip.Visible = false;
			}
			else if (this.ToolBarVisible.HasFlag(PELMETRAMultiLineTextToolbarVisibility.No))
			{
				lbsTop.Visible = false;
				lblOpenToolStrip.Visible = false;
			}
		}

		//*******************************************************************************

		protected internal void OnPELMETRAAfterMTXControlSettingsApplied()
		{
		}

		protected internal void OnPELMETRAAfterMTXCorrechtionSettingsApplied()
		{
			// The status panel shows the short form of the correction settings, the tooltip shows
			// the full form, and the label becomes visible from then on.
			lblCorrFlags.PELMETRASetText(this.MTXCorrectionSettings.GetFormattedShort());
			toolTip.SetToolTipText(lblCorrFlags, this.MTXCorrectionSettings.GetFormatted());
			lblCorrFlags.Visible = true;
			// With DelayedValidate, the inner box's delayed text-changed interval is set to 250.
			if (this.MTXCorrectionSettings.CorrectionMode.HasFlag(PELMETRAMultiLineTextCorrectionMode.DelayedValidate))
			{
				mtxTextBox.TextChangedDelayIntervall = 250;
			}
		}

		internal void SetParentTextPopupControl(IE2KDialogEditMultiLineTextHostControl yParentControl)
		{
			// Keeps the host only if it is a Control. Any other implementation leaves the field
			// null.
			_parentControl = yParentControl as Control;
		}

		public void PELMETRAValidateTextViaCheckErrors(bool yForceValidation = false)
		{
			// Validates when forced or when the mode includes Validate or DelayedValidate.
			// Otherwise the call does nothing.
			if (yForceValidation ||
				this.MTXCorrectionSettings.CorrectionMode.HasFlag(PELMETRAMultiLineTextCorrectionMode.Validate) ||
				this.MTXCorrectionSettings.CorrectionMode.HasFlag(PELMETRAMultiLineTextCorrectionMode.DelayedValidate))
			{
				mtxTextBox.PELMETRAValidateTextViaCheckErrors();
			}
		}

		public PELMETRAMultiLineTextErrors PELMETRACheckTextErrors(CheckErrorListener yListener = null)
		{
			// A null listener is replaced with a fresh CheckErrorListener, so callers may omit it.
			return mtxTextBox.PELMETRACheckTextErrors(yListener ?? new CheckErrorListener());
		}

		//#############################################################################################################

		#region IE2KEditTextContextMenuMember implementations

		string IE2KEditTextContextMenuMember.Text
		{
			get
			{
				return this.Text;
			}
			// Goes through this control's Text property, so a text set from the context menu also
			// updates _oriText.
			set
			{
				this.Text = value;
			}
		}

		string IE2KEditTextContextMenuMember.SelectedText
		{
			get
			{
				return this.MTX.SelectedText;
			}
			set
			{
				this.MTX.SelectedText = value;
			}
		}

		bool IE2KEditTextContextMenuMember.CanOpen
		{
			get
			{
				return this.MTX.ProvideTextEditor;
			}
		}

		void IE2KEditTextContextMenuMember.Open()
		{
			this.MTX.PELMETRAShowDialogTextEditor();
		}

		bool IE2KEditTextContextMenuMember.CanUndo
		{
			get
			{
				return this.MTX.CanUndo;
			}
		}

		/// <summary>
		/// Always reports false here, and Redo below does nothing.
		/// </summary>
		bool IE2KEditTextContextMenuMember.CanRedo
		{
			get
			{
				return false;
			}
		}

		bool IE2KEditTextContextMenuMember.CanSelect
		{
			get
			{
				return this.MTX.CanSelect;
			}
		}

		bool IE2KEditTextContextMenuMember.Multiline
		{
			get
			{
				return true;
			}
		}

		void IE2KEditTextContextMenuMember.Undo()
		{
			this.MTX.Undo();
		}

		void IE2KEditTextContextMenuMember.Redo()
		{ // .NET does not provide a Redo wit TextBoxBase or something, used by everything...
		}

		void IE2KEditTextContextMenuMember.Copy()
		{
			this.MTX.Copy();
		}

		void IE2KEditTextContextMenuMember.Cut()
		{
			this.MTX.Cut();
		}

		void IE2KEditTextContextMenuMember.Clear()
		{
			this.MTX.Clear();
		}

		void IE2KEditTextContextMenuMember.Delete()
		{
			this.MTX.Delete();
		}

		void IE2KEditTextContextMenuMember.Paste()
		{
			// Paste inserts the text read through PELMETRAClipBoard.GetText rather than using the
			// box's own clipboard paste.
			this.MTX.Paste(PELMETRAClipBoard.GetText());
		}

		bool IE2KEditTextContextMenuMember.Focus()
		{
			return this.MTX.Focus();
		}

		void IE2KEditTextContextMenuMember.Select()
		{
			this.MTX.Select();
		}

		void IE2KEditTextContextMenuMember.SelectAll()
		{
			this.MTX.SelectAll();
		}

		bool IE2KEditTextContextMenuMember.CanTrimMultiLine
		{
			get
			{
				return MTX.Multiline;
			}
		}

		/// <summary>
		/// Passes the box's own Multiline flag through, which is the same value CanTrimMultiLine
		/// reports.
		/// </summary>
		void IE2KEditTextContextMenuMember.TrimMultiLines()
		{
			this.MTX.E2XTrimMultiLines(MTX.Multiline);
		}

		#endregion

		//#############################################################################################################

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The container owns the timer and the notification controller created with it, so
				// disposing it releases both.
				if (components != null) components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Designer generierter Code

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Timer timerClearStatus;
		private PELMETRALabelStrip lbsTop;
		private PELMETRATextBox txtSearch;
		private PELMETRAComboListBox cmbFont;
		PELMETRAMultiLineTextBox mtxTextBox;
		PELMETRAPanel panelStatus;
		PELMETRALabel lblLine;
		PELMETRALabel lblColumn;
		PELMETRALabel lblMessage;
		PELMETRAEventNotificationController cmEventNotifier;
		PELMETRAStateLabel lblOpenToolStrip;
		PELMETRAMultiLineTextRulerPanel panelRulers;
		PELMETRALabel lblCorrFlags;

		/// <summary>
		/// Builds the fixed layout: status panel at the bottom, strip at the top, and rulers and
		/// text box filling the rest, with the open label anchored top-right. The run-mode toolbar
		/// items are added later by the constructor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.timerClearStatus = new System.Windows.Forms.Timer(this.components);
			this.lblOpenToolStrip = new CALNETEC.Windows.Forms.Labels.PELMETRAStateLabel();
			this.mtxTextBox = new CALNETEC.Windows.Forms.TextBoxes.PELMETRAMultiLineTextBox();
			this.panelRulers = new CALNETEC.Windows.Forms.TextBoxes.PELMETRAMultiLineTextRulerPanel();
			this.lbsTop = new CALNETEC.Windows.Forms.Labels.PELMETRALabelStrip();
			this.panelStatus = new CALNETEC.Windows.Forms.Panels.PELMETRAPanel();
			this.lblMessage = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblCorrFlags = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblLine = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblColumn = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.cmEventNotifier = new PELMETRAEventNotificationController(this.components);
			((System.ComponentModel.ISupportInitialize)(this.panelRulers)).BeginInit();
			this.panelStatus.SuspendLayout();
			this.SuspendLayout();
			// 
			// timerClearStatus
			// 
			this.timerClearStatus.Tick += new System.EventHandler(this.timerClearStatus_Tick);
			// 
			// lblOpenToolStrip
			// 
			this.lblOpenToolStrip.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblOpenToolStrip.ImageKeyNameChecked = "DOCKING.DockBottom";
			this.lblOpenToolStrip.ImageKeyNameUnchecked = "DOCKING.DockTop";
			this.lblOpenToolStrip.Location = new System.Drawing.Point(311, 3);
			this.lblOpenToolStrip.Name = "lblOpenToolStrip";
			this.lblOpenToolStrip.Size = new System.Drawing.Size(16, 16);
			this.lblOpenToolStrip.TabIndex = 3;
			this.lblOpenToolStrip.LocalToolTipText = "Menu anzeigen/verbergen";
			this.lblOpenToolStrip.Visible = false;
			this.lblOpenToolStrip.CheckedChanged += new System.EventHandler(this.lblOpenToolStrip_CheckedChanged);
			// 
			// mtxTextBox
			// 
			this.cmEventNotifier.SetEventNotification(this.mtxTextBox, true);
			this.mtxTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mtxTextBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.mtxTextBox.HideSelection = false;
			this.mtxTextBox.Location = new System.Drawing.Point(0, 24);
			this.mtxTextBox.Name = "mtxTextBox";
			this.mtxTextBox.Size = new System.Drawing.Size(346, 261);
			this.mtxTextBox.TabIndex = 1;
			// 
			// panelRulers
			// 
			this.panelRulers.BackColor = System.Drawing.Color.White;
			this.panelRulers.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelRulers.Location = new System.Drawing.Point(0, 24);
			this.panelRulers.ManagedTextBox = this.mtxTextBox;
			this.panelRulers.Name = "panelRulers";
			this.panelRulers.Size = new System.Drawing.Size(346, 261);
			this.panelRulers.TabIndex = 4;
			// 
			// lbsTop
			// 
			this.lbsTop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.lbsTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.lbsTop.ForeColor = System.Drawing.Color.Black;
			this.lbsTop.Location = new System.Drawing.Point(0, 0);
			this.lbsTop.Margin = new System.Windows.Forms.Padding(0);
			this.lbsTop.Name = "lbsTop";
			this.lbsTop.Padding = new System.Windows.Forms.Padding(1);
			this.lbsTop.Size = new System.Drawing.Size(346, 24);
			this.lbsTop.TabIndex = 0;
			// 
			// panelStatus
			// 
			this.panelStatus.BackColor = System.Drawing.SystemColors.Control;
			this.panelStatus.Controls.Add(this.lblMessage);
			this.panelStatus.Controls.Add(this.lblCorrFlags);
			this.panelStatus.Controls.Add(this.lblLine);
			this.panelStatus.Controls.Add(this.lblColumn);
			this.panelStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelStatus.Location = new System.Drawing.Point(0, 285);
			this.panelStatus.Name = "panelStatus";
			this.panelStatus.Padding = new System.Windows.Forms.Padding(1);
			this.panelStatus.Size = new System.Drawing.Size(346, 20);
			this.panelStatus.TabIndex = 2;
			// 
			// lblMessage
			// 
			this.lblMessage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblMessage.Location = new System.Drawing.Point(1, 1);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(112, 18);
			this.lblMessage.TabIndex = 2;
			this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblCorrFlags
			// 
			this.lblCorrFlags.AutoWidthRespectImage = true;
			this.lblCorrFlags.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.Left;
			this.lblCorrFlags.Dock = System.Windows.Forms.DockStyle.Right;
			this.lblCorrFlags.Location = new System.Drawing.Point(113, 1);
			this.lblCorrFlags.Name = "lblCorrFlags";
			this.lblCorrFlags.Size = new System.Drawing.Size(100, 18);
			this.lblCorrFlags.TabIndex = 3;
			this.lblCorrFlags.Text = "<Corr>";
			this.lblCorrFlags.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblCorrFlags.Visible = false;
			// 
			// lblLine
			// 
			this.lblLine.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.Left;
			this.lblLine.Dock = System.Windows.Forms.DockStyle.Right;
			this.lblLine.Location = new System.Drawing.Point(213, 1);
			this.lblLine.Name = "lblLine";
			this.lblLine.Size = new System.Drawing.Size(66, 18);
			this.lblLine.TabIndex = 1;
			this.lblLine.Text = "Z";
			this.lblLine.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblColumn
			// 
			this.lblColumn.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.Left;
			this.lblColumn.Dock = System.Windows.Forms.DockStyle.Right;
			this.lblColumn.Location = new System.Drawing.Point(279, 1);
			this.lblColumn.Name = "lblColumn";
			this.lblColumn.Size = new System.Drawing.Size(66, 18);
			this.lblColumn.TabIndex = 0;
			this.lblColumn.Text = "S";
			this.lblColumn.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// PELMETRAMultiLineTextControl
			// 
			this.Controls.Add(this.mtxTextBox);
			this.Controls.Add(this.panelRulers);
			this.Controls.Add(this.lblOpenToolStrip);
			this.Controls.Add(this.lbsTop);
			this.Controls.Add(this.panelStatus);
			this.Name = "PELMETRAMultiLineTextControl";
			this.Size = new System.Drawing.Size(346, 305);
			((System.ComponentModel.ISupportInitialize)(this.panelRulers)).EndInit();
			this.panelStatus.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}


		/// <summary>
		/// Name and Enabled for the context-menu contract map straight onto this control's own
		/// properties.
		/// </summary>
		string IE2KEditTextContextMenuMember.Name
		{
			get
			{
				return this.Name;
			}
			set
			{
				this.Name = value;
			}
		}

		bool IE2KEditTextContextMenuMember.Enabled
		{
			get
			{
				return this.Enabled;
			}
			set
			{
				this.Enabled = value;
			}
		}

		#endregion

	}
}
