/*
 * Extends the standard masked text box with a grey prompt label, a read-only overlay label, paste
 * events that can be cancelled, and entry to a shared edit context menu. The prompt label is built
 * in InitializeComponent and is shown or hidden by ShowPromptText whenever text, focus, Enabled or
 * ReadOnly change. The overlay label is created only on first use and mirrors Text while ReadOnly
 * and UseWriteProtection are both set. The methods that touch these labels marshal themselves onto
 * the UI thread before doing any work. Text-change notifications can be held back through the
 * _uiEvents status stack.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.EditForms;
using CALNETEC.Windows.Forms.Errors;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	public class PELMETRAMaskedTextBox : MaskedTextBox, IE2KEditTextContextMenuMember, IE2KFormEditBaseTextContextMenuMember, IE2KGUILayoutSetAwareControl
	{
		#region ' EventRaising '
		/// <summary>
		/// Keys into the Control.Events handler list; each event's add, remove and raise calls must
		/// use the same key object.
		/// </summary>
		private object _eventKeyPELMETRAAfterPasteText					= new object();
		[Category("PELMETRAMaskedTextBox")]
		public event CancelEventHandler PELMETRABeforePasteText 		  {add {Events.AddHandler(_eventKeyPELMETRABeforePasteText, value);}		remove {Events.RemoveHandler(_eventKeyPELMETRABeforePasteText, value);}}
		protected bool IsHookedPELMETRABeforePasteText()                         {return Events[_eventKeyPELMETRABeforePasteText] != null;}
		/// <summary>
		/// Calls the combined handler list stored under the key, so every subscriber sees the same
		/// CancelEventArgs and any of them can set Cancel.
		/// </summary>
		private void RaisePELMETRABeforePasteText(object ySender, CancelEventArgs yArgs)
		{
			if (Events[_eventKeyPELMETRABeforePasteText] is CancelEventHandler e) e(ySender, yArgs);
		}
		//******
		private object _eventKeyPELMETRABeforePasteText					= new object();
		[Category("PELMETRAMaskedTextBox")]
		public event EventHandler PELMETRAAfterPasteText					  {add {Events.AddHandler(_eventKeyPELMETRAAfterPasteText, value);}		remove {Events.RemoveHandler(_eventKeyPELMETRAAfterPasteText, value);}}
		protected bool IsHookedPELMETRAAfterPasteText()                          {return Events[_eventKeyPELMETRAAfterPasteText] != null;}
		private void RaisePELMETRAAfterPasteText(object ySender, EventArgs yArgs)
		{
			if (Events[_eventKeyPELMETRAAfterPasteText] is EventHandler e) e(ySender, yArgs);
		}
		//******
		public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
		{
			OnPELMETRAApplyGUILayoutSet(yRefreshType);
		}
		/// <summary>
		/// Can be called from a worker thread; Invoke reruns it on the UI thread and the early
		/// return stops the body running twice. It only stores the color, and the label picks it up
		/// on the next SetPromptText or ShowPromptText.
		/// </summary>
		protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
		{
			if (InvokeRequired)
			{
				Invoke( new PELMETRAApplyGUILayoutSetDelegate( OnPELMETRAApplyGUILayoutSet ), new object[] { yRefreshType } );
				return;
			}
			_textboxPromptColor = E2KGUILayout.CurrentSet.CommonColors.TextboxPromptColor.ForeColor;
			
		}
		//******
		#endregion	
		#region ' IE2KFormEditBaseTextContextMenuMember '
		bool IE2KFormEditBaseTextContextMenuMember.PELMETRAShouldAttachToFormEditBaseTextContextMenu
		{
			get {return AttachToEditContextMenu;}
		}
		//********
		void IE2KFormEditBaseTextContextMenuMember.PELMETRAAttachToFormEditBaseTextContextMenu(IE2KEditTextContextMenuOwner yParent)
		{
			// Attaches only when the member allows it and no menu strip is set yet, so a menu
			// assigned elsewhere is never replaced.
			if (_attachToEditContextMenu == true && ContextMenuStrip == null)
			{
				yParent.PELMETRAEditTextContextMenu.PELMETRASetContextMenuStripAndTrapEvents(this, true);
				// A tooltip is applied only when the parent has one; the text defaults to empty
				// and is null only if set so explicitly.
				if (yParent.PELMETRAToolTip != null && _toolTipText != null)
				{
					yParent.PELMETRAToolTip.SetToolTip( this, _toolTipText );
				}
			}
		}
		//********
		private IE2KEditTextContextMenu PELMETRAEditContextMenu
		{
			// Gives null both when no strip is set and when the strip does not implement the edit
			// menu interface.
			get
			{
				if (ContextMenuStrip != null)
					return ContextMenuStrip as IE2KEditTextContextMenu;
				return null;
			}
		}
		/// <summary>
		/// Open, Redo and multi-line trimming are reported as unavailable, so their methods do
		/// nothing.
		/// </summary>
		bool IE2KEditTextContextMenuMember.CanOpen
		{
			get {return false;}
		}
		void IE2KEditTextContextMenuMember.Open()
		{
		}
		bool IE2KEditTextContextMenuMember.CanRedo
		{
			get {return false;}
		}
		void IE2KEditTextContextMenuMember.Redo()
		{
		}
		bool IE2KEditTextContextMenuMember.CanTrimMultiLine
		{
			get {return false;}
		}
		void IE2KEditTextContextMenuMember.TrimMultiLines()
		{
		}
		/// <summary>
		/// Replaces the current selection with an empty string; with no selection the text is
		/// unchanged.
		/// </summary>
		public void Delete()
		{
			SelectedText = "";
		}
		#endregion
		#region ' Kontrollelemente '
		private System.Windows.Forms.Label lblPromptText;
 		private PELMETRALabel lblWriteProtected;
		private PELMETRAErrorProvider _errorProviderJIT;
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAErrorProvider ErrorProviderJIT
		{
			get
			{
				// Created on first access, so controls that never show an error never allocate a
				// provider.
				if (_errorProviderJIT == null) _errorProviderJIT = new PELMETRAErrorProvider();
				return _errorProviderJIT;
			}
		}
		#endregion
		#region '  Konstruktor/Destruktor '
		/// <summary>
		/// Gates text-change notifications: while it is not Enabled, OnTextChanged and
		/// OnPELMETRADataChangedNotification do not pass changes on to subscribers.
		/// </summary>
		protected CALNETEC.Windows.Forms.StatusStack	_uiEvents				    = new StatusStack();
		public PELMETRAMaskedTextBox()
		{
			InitializeComponent();
			MaskInputRejected += new MaskInputRejectedEventHandler(PELMETRAMaskedTextBox_MaskInputRejected);
		}
		void PELMETRAMaskedTextBox_MaskInputRejected(object sender, MaskInputRejectedEventArgs e)
		{
			OnPELMETRAMaskInputRejected(e);
		}
		/// <summary>
		/// Builds a German user message from a rejection hint. The position is turned from
		/// zero-based to one-based, so position 0 with DigitExpected gives "Position: 1 Nur Zahlen
		/// erlaubt!". Hints that are not errors (Success, NoEffect, SideEffect, CharacterEscaped)
		/// and any value not listed give an empty string.
		/// </summary>
		public static string GetRejectionHintText(System.Int32 yPosition, MaskedTextResultHint yHint)
		{
			string s = "";
			yPosition++;
			switch (yHint)
			{
				case MaskedTextResultHint.PositionOutOfRange:
					s = string.Format("Position: {0} ausserhalb des gültigen Bereichs!", yPosition);
					break;
				case MaskedTextResultHint.NonEditPosition:
					s = string.Format("Position: {0} kann nicht bearbeitet werden!", yPosition);
					break;
				case MaskedTextResultHint.UnavailableEditPosition:
					s = string.Format("Position: {0} Ungültige Bearbeitungsposition!", yPosition);
					break;
				case MaskedTextResultHint.PromptCharNotAllowed:
					s = string.Format("Position: {0} Das Eingabeaufforderungszeichen ist nicht als Zeichenerlaubt!", yPosition);
					break;
				case MaskedTextResultHint.InvalidInput:
					s = string.Format("Position: {0} Ungültiges Zeichen", yPosition);
					break;
				case MaskedTextResultHint.SignedDigitExpected:
					s = string.Format("Position: {0} Nur Zahlen oder Vorzeichen erlaubt!", yPosition);
					break;
				case MaskedTextResultHint.LetterExpected:
					s = string.Format("Position: {0} Nur Buchstaben erlaubt!", yPosition);
					break;
				case MaskedTextResultHint.DigitExpected:
					s = string.Format("Position: {0} Nur Zahlen erlaubt!", yPosition);
					break;
				case MaskedTextResultHint.AlphanumericCharacterExpected:
					s = string.Format("Position: {0} Nur Alphanumerische Zeichen erlaubt!", yPosition);
					break;
				case MaskedTextResultHint.AsciiCharacterExpected:
					s = string.Format("Position: {0} Nur Ascii Zeichen erlaubt!", yPosition);
					break;
				case MaskedTextResultHint.Unknown:
					s = string.Format("Position: {0}Unbekannt", yPosition);
					break;
				case MaskedTextResultHint.CharacterEscaped:
					s = "";
					break;
				case MaskedTextResultHint.NoEffect:
					s = "";
					break;
				case MaskedTextResultHint.SideEffect:
					s = "";
					break;
				case MaskedTextResultHint.Success:
					s = "";
					break;
			}
			return s;
		}
		/// <summary>
		/// Hook for subclasses; receives every MaskInputRejected event through the handler wired in
		/// the constructor and does nothing by default.
		/// </summary>
		protected virtual void OnPELMETRAMaskInputRejected(MaskInputRejectedEventArgs e)
		{
		}
		/// <summary>
		/// Can run again from SetPromptText or ShowPromptText after Dispose has cleared the field,
		/// which builds a fresh label and adds it to Controls.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblPromptText = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblPromptText
			// 
			this.lblPromptText.AutoSize = true;
			this.lblPromptText.Location = new System.Drawing.Point(0, 2);
			this.lblPromptText.Name = "lblPromptText";
			this.lblPromptText.Size = new System.Drawing.Size(100, 18);
			this.lblPromptText.TabIndex = 0;
			this.lblPromptText.Click += new System.EventHandler(this.lblPromptText_Click);
			// 
			// PELMETRAMaskedTextBox
			// 
			this.Controls.Add(this.lblPromptText);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		/// <summary>
		/// Disposes the lazily created error provider and both labels whatever the value of
		/// disposing, and nulls them so later checks see them as gone.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (_errorProviderJIT != null)
			{
				_errorProviderJIT.Dispose();
				_errorProviderJIT = null;
			}
			if (lblPromptText != null)
			{
				lblPromptText.Dispose();
				lblPromptText = null;
			}
			if (lblWriteProtected != null)
			{
				lblWriteProtected.Dispose();
				lblWriteProtected = null;
			}
				
			base.Dispose (disposing);
		}

		#region ' Notifications (Behandlung von Änderungsereignissen) '
		/// <summary>
		/// Calls base.OnTextChanged directly, which skips this class's override, so subscribers are
		/// told without the prompt or overlay being refreshed. Forced notifications always pass and
		/// suppressed ones never do. Any other type passes only while _uiEvents is Enabled, and
		/// then only for ControlTextChange or TimerTextChange; for example TimerTextChange passes
		/// when Enabled and is dropped when disabled.
		/// </summary>
		protected virtual void OnPELMETRADataChangedNotification(PELMETRANotificationEventType yNotification)
		{
			// Suppress Notification wird nie weitergegeben
			//
			// Forced Notification wird immer sofort verarbeitet 
			// 
			// alle anderen dürfen documentenweit unterdrückt sein
			 switch(yNotification)
			 {
				case PELMETRANotificationEventType.SuppressNotification:
				{
					return;
				}
				case PELMETRANotificationEventType.ForcedNotification:
				{
					break;
				}
				default :
				{
					if (_uiEvents.Enabled)
					{
						switch(yNotification)
						{
							case PELMETRANotificationEventType.ControlTextChange:
							{
								break;
							}
							case PELMETRANotificationEventType.TimerTextChange: 
							{
								break;
							}
							default:
							{
								return;
							}
						}
					}
					else
						return;
					break;	 
				}
			 }
			base.OnTextChanged(EventArgs.Empty);
		}
		#endregion

		#region ' Prompttext '
		/// <summary>
		/// Whitespace-only text counts as empty, so the prompt still shows over blank spaces.
		/// </summary>
		protected virtual bool IsEmpty()
		{
			return (Text.Trim() == "");
		}
		private void SetPromptText()
		{
			if (this.InvokeRequired)
			{
				this.Invoke( new MethodInvoker( this.SetPromptText)  );
				return;
			}
			// An empty prompt hides any existing label and never creates one.
			if (_promptText != "")
			{
				if (lblPromptText == null) 
					InitializeComponent();
				lblPromptText.Text = PromptText;
				lblPromptText.ForeColor = _textboxPromptColor;
			}
			else
			{
				if (lblPromptText != null) lblPromptText.Visible = false;
			}
		}
		private void ShowPromptText()
		{
			if (this.InvokeRequired)
			{
				this.Invoke( new MethodInvoker( this.ShowPromptText)  );
				return;
			}
			if (_promptText != "")
			{
				if (lblPromptText == null) 
					InitializeComponent();
				lblPromptText.BackColor = BackColor;
				lblPromptText.ForeColor = _textboxPromptColor;
				// The prompt shows only when the box is unfocused, enabled, has a prompt text and
				// empty content, and is not covered by the write-protection overlay. For example,
				// ReadOnly true with UseWriteProtection false still shows it, but ReadOnly true
				// with UseWriteProtection true hides it.
				lblPromptText.Visible = (Focused == false && Enabled == true && PromptText != "" && IsEmpty() && (ReadOnly == false || UseWriteProtection == false));
			}
			else
			{
				if (lblPromptText != null) lblPromptText.Visible = false;
			}
		}
		#endregion
		/// <summary>
		/// The prompt is refreshed even while _uiEvents is disabled; only the forwarding to
		/// subscribers is held back.
		/// </summary>
		protected override void OnTextChanged(EventArgs e)
		{
			ShowPromptText();
			if (_uiEvents.Enabled)
			{
				base.OnTextChanged(e);
			}
			if (_useWriteProtection)
			{
				if (ReadOnly)
				{
					// While ReadOnly and UseWriteProtection are both set, the overlay copies the
					// current text, so each text change must refresh it here.
					LabelWriteProtectedJIT.NormalColor = new PELMETRAColorPair(SystemColors.WindowText, SystemColors.Window);
					LabelWriteProtectedJIT.Text = Text;
					LabelWriteProtectedJIT.Visible = true;
					LabelWriteProtectedJIT.BringToFront();
				}
				else
				{
					// Checks the field rather than the property so a label is not created just to
					// be hidden.
					if (lblWriteProtected != null)
					{
						LabelWriteProtectedJIT.Visible = false;
						LabelWriteProtectedJIT.SendToBack();
					}
				}
			}
			else
			{
				if (lblWriteProtected != null)
				{
					LabelWriteProtectedJIT.Visible = false;
					LabelWriteProtectedJIT.SendToBack();
				}
			}
		}
		/// <summary>
		/// A click on the prompt label would otherwise land on the label, not the box, so focus is
		/// moved to the box, which then hides the prompt.
		/// </summary>
		private void lblPromptText_Click(object sender, System.EventArgs e)
		{
			Focus();
			ShowPromptText();
		}
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus (e);
			ShowPromptText();
		}
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus (e);
			// Clearing this flag lets the next click after refocusing select all text again.
			_onClickFiredAfterGotFocus = false;
			ShowPromptText();
		}
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);
		}
		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged (e);
			ShowPromptText();
		}

		/// <summary>
		/// Repeats the overlay logic of OnTextChanged, because switching ReadOnly changes whether
		/// the overlay covers the box without any text change.
		/// </summary>
		protected override void OnReadOnlyChanged(EventArgs e)
		{
			base.OnReadOnlyChanged (e);
			ShowPromptText();
			if (_useWriteProtection)
			{
				if (ReadOnly)
				{
					LabelWriteProtectedJIT.NormalColor = new PELMETRAColorPair(SystemColors.WindowText, SystemColors.Window);
					LabelWriteProtectedJIT.Text = Text;
					LabelWriteProtectedJIT.Visible = true;
					LabelWriteProtectedJIT.BringToFront();
				}
				else
				{
					if (lblWriteProtected != null)
					{
						LabelWriteProtectedJIT.Visible = false;
						LabelWriteProtectedJIT.SendToBack();
					}
				}
			}
		}
		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
		}
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave (e);
			// Leaving with the mouse also resets the flag, so a later click selects all text again
			// when SelectOnEnter is set.
			_onClickFiredAfterGotFocus = false;
		}
		protected override void OnClick(EventArgs e)
		{
			base.OnClick (e);
			// Selects all text only on the first click after focus or mouse leave, so later clicks
			// can still place the caret. Multiline boxes are excluded.
			if (!_onClickFiredAfterGotFocus)
			{
				if (_selectOnEnter && !Multiline)
				{
					SelectionStart = 0;
					SelectionLength = Text.Length;
				}
				_onClickFiredAfterGotFocus = true;
			}
		}
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			// Swallows Return and sends Tab instead, so focus moves to the next control rather
			// than the key reaching the box.
			if (e.KeyData == Keys.Return && _transformEnterToTab)
			{
				e.Handled = true;
				e.SuppressKeyPress = true;
				SendKeys.Send ("{TAB}");
			}
			// This exact key combination is swallowed and replaced with Ctrl+Right.
			if (e.KeyData == (Keys.LButton | Keys.Back | Keys.Control))
			{
				e.Handled = true;
				e.SuppressKeyPress = true;
				SendKeys.Send("^{RIGHT}");
			}
		}
		/// <summary>
		/// Hides the base method, so only calls made through this type raise the paste events. The
		/// after-event fires even when a handler cancelled the paste.
		/// </summary>
		public new void Paste()
		{
			CancelEventArgs ce = new CancelEventArgs();
			OnPELMETRABeforePasteText( ce );
			if (ce.Cancel == false)
			{
				base.Paste();
			}
			EventArgs ea = EventArgs.Empty;
			OnPELMETRAAfterPasteText( ea );
		}
		public virtual void OnPELMETRABeforePasteText(CancelEventArgs e)
		{
			RaisePELMETRABeforePasteText(this, e);
		}
		public virtual void OnPELMETRAAfterPasteText(EventArgs e)
		{
			RaisePELMETRAAfterPasteText(this, e);
		}
		#region Properties
		[BrowsableAttribute( true ),DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible),DefaultValue("")]
		[Category("PELMETRATextBox"), Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
		public string ToolTipText {get {return _toolTipText;}set{string s = _toolTipText;_toolTipText = value;if (s != value){OnToolTipTextChanged();}}}
		protected virtual void OnToolTipTextChanged()
		{
		}

		private string _promptText = "";
		private bool _attachToEditContextMenu = true;
		[BrowsableAttribute( true ),DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible),DefaultValueAttribute( true )]
		[CategoryAttribute("PELMETRATextBox"), DescriptionAttribute("Soll diese Textbox das EditContextMenu der FormEditBase triggern?")]
		public bool AttachToEditContextMenu 	{get{return _attachToEditContextMenu;}	set	{_attachToEditContextMenu = value;}}
		
		private string _toolTipText = "";
		private bool _selectOnEnter = false;
		private bool _onClickFiredAfterGotFocus = false;
		[BrowsableAttribute( true ),DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible),DefaultValueAttribute( false )]
		[CategoryAttribute("PELMETRATextBox")]
		public bool SelectOnEnter {get {return _selectOnEnter;} set	{_selectOnEnter = value;}}

		private Color	_textboxPromptColor = SystemColors.ControlDark;
		private bool _transformEnterToTab = false;
		[BrowsableAttribute( true ),DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible),DefaultValueAttribute( false )]
		[CategoryAttribute("PELMETRATextBox")]
		public bool TransformEnterToTab {get {return _transformEnterToTab;} set{_transformEnterToTab = value;}}
		
		[BrowsableAttribute( false ),DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public new string Mask {get {return base.Mask;}set{base.Mask = value;}}
		
		[BrowsableAttribute( true ),DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible),Category("PELMETRATextBox")]
		public string MaskText {get {return this.Mask;}set{this.Mask = value;}}
		/// <summary>
		/// Designer serialization hooks found by name: MaskText is written only when it differs
		/// from GetDefaultMaskText, and Reset brings it back to that default.
		/// </summary>
		private bool ShouldSerializeMaskText()	{return this.Mask != this.GetDefaultMaskText();}
		private void ResetMaskText()			{this.Mask = this.GetDefaultMaskText();}
		protected virtual string GetDefaultMaskText()	{return "";}
		
		[CategoryAttribute("PELMETRATextBox")]
		[BrowsableAttribute( true), DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
		public string PromptText {get {return _promptText;}set{_promptText = value; SetPromptText(); ShowPromptText();}}
		/// <summary>
		/// Same serialization pattern as MaskText, with GetDefaultPromptText as the default.
		/// </summary>
		private bool ShouldSerializePromptText()	{return this.PromptText != this.GetDefaultPromptText();}
		private void ResetPromptText()				{this.PromptText = this.GetDefaultPromptText();}
		protected virtual string GetDefaultPromptText()	{return "";}
		
		private bool _useWriteProtection = false;
		[BrowsableAttribute( true ),DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible),DefaultValueAttribute( false )]
		[CategoryAttribute("PELMETRATextBox"), DescriptionAttribute("Soll diese TextBox im Falle von ReadOnly ein Label drüberblenden?")]
		public bool UseWriteProtection 
		{
			get{return _useWriteProtection;}	
			set	
			{
				_useWriteProtection = value;
			}
		}
		#endregion

		/// <summary>
		/// Created on first use, docked to fill the box and brought to the front so it covers the
		/// editor. Its copy-text context menu lets a read-only value still be copied.
		/// </summary>
		private PELMETRALabel LabelWriteProtectedJIT
		{
			get
			{
				if (lblWriteProtected == null)
				{
					lblWriteProtected = new PELMETRALabel();
					lblWriteProtected.Name = "lbl_" + this.Name;
					lblWriteProtected.Dock = DockStyle.Fill;
					lblWriteProtected.TextAlign = ContentAlignment.MiddleLeft;
					lblWriteProtected.Cursor = Cursors.Arrow;
					lblWriteProtected.UseContextMenuCopyText = true;
					Controls.Add(lblWriteProtected);
					lblWriteProtected.BringToFront();
				}
				return lblWriteProtected;
			}
		}

		#endregion	
		#region '    IE2KEditTextContextMenuMember    ' 
		/// <summary>
		/// The explicit interface members forward to the control's own members so the shared edit
		/// menu can drive this box.
		/// </summary>
		string IE2KEditTextContextMenuMember.Name
		{
			get {return Name;}
			set {Name = value;}
		}
		bool IE2KEditTextContextMenuMember.Enabled
		{
			get {return Enabled;}
			set {Enabled = value;}
		}
		bool IE2KEditTextContextMenuMember.ReadOnly
		{
			get {return ReadOnly;}
			set {ReadOnly = value;}
		}
		bool IE2KEditTextContextMenuMember.CanUndo
		{
			get {return CanUndo;}
		}
		bool IE2KEditTextContextMenuMember.CanSelect
		{
			get {return CanSelect;}
		}
		void IE2KEditTextContextMenuMember.Undo()
		{
			Undo();
		}
		void IE2KEditTextContextMenuMember.Copy()
		{
			Copy();
		}
		void IE2KEditTextContextMenuMember.Cut()
		{
			Cut();
		}
		void IE2KEditTextContextMenuMember.Clear()
		{
			Clear();
		}
		bool IE2KEditTextContextMenuMember.Focus()
		{
			return Focus();
		}
		/// <summary>
		/// Calls the base parameterless Select so the interface method does not call back into
		/// itself.
		/// </summary>
		void IE2KEditTextContextMenuMember.Select()
		{
			base.Select();
		}
		void IE2KEditTextContextMenuMember.SelectAll()
		{
			SelectAll();
		}
		#endregion '    IE2KEditTextContextMenuMember    ' 
	}
}
