using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.DropDowns;

namespace CALNETEC.Windows.Forms.Help
{
	public class PELMETRAHelpImageLabel : Label
	{
		private IE2KHelpProvider _control;
		
		public IE2KHelpProvider AssociatedControl
		{
			get
			{
				return _control;
			}
			set
			{
				_control = value;
				// Drop-downs report keys through ComboKeyUp, so they get their own subscription;
				// other controls use KeyUp. Setting the property again subscribes again without
				// removing the earlier handler.
				if (_control is PELMETRADropDownBase)
					((PELMETRADropDownBase)_control).ComboKeyUp += this.AssociatedControl_KeyUp;
				else if (_control is Control)
					((Control)_control).KeyUp += this.AssociatedControl_KeyUp;
			}
		}
		
		private void AssociatedControl_KeyUp(object sender, KeyEventArgs e)
		{
			// KeyData includes modifiers, so Shift+F1 or Ctrl+F1 do not open help.
			if (e.KeyData == Keys.F1)
			{
				this.ShowQuickHelp();
			}
		}
		
		public PELMETRAHelpImageLabel() : 
				base()
		{
			this.InitializeComponent();
		}
		
		protected override void Dispose(bool disposing)
		{
			if (_control != null)
			{
				if (_control is PELMETRADropDownBase)
					((PELMETRADropDownBase)_control).ComboKeyUp -= this.AssociatedControl_KeyUp;
				else if (_control is Control)
					((Control)_control).KeyUp -= this.AssociatedControl_KeyUp;
				
				// Unsubscribes the same way it subscribed and closes this field's help window, so
				// the field no longer holds this label through the handler.
				PELMETRAHelpManager.CloseForm(_control.HelpFormID);
			}
			_control = null;
			base.Dispose(disposing);
		}
		
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// Bei groesser Bauart kleinere Images nicht skalieren:
			this.Size = SystemInformation.SmallIconSize + new Size(2, 2);
		}
		
		private void InitializeComponent()
		{
			global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(PELMETRAHelpImageLabel));
			this.SuspendLayout();
			//
			//clHelp
			//
			this.Cursor = Cursors.Hand;
			this.Image = ((global::System.Drawing.Image)(resources.GetObject("$this.Image")));
			this.ResumeLayout(false);
		}
		
		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			
			ShowQuickHelp();
		}
		
		private void ShowQuickHelp()
		{
			// Without an explicit association, the nearest ancestor that implements
			// IE2KHelpProvider is used and remembered for later calls.
			if (_control == null)
			{
				// Get the associated control from parent (as close as possible):
				Control ctl = this.Parent;
				while (ctl != null)
				{
					IE2KHelpProvider regFormulaInput = ctl as IE2KHelpProvider;
					if (regFormulaInput != null)
					{
						this.AssociatedControl = regFormulaInput;
						break;
					}
					if (ctl != null)
						ctl = ctl.Parent;
				}
			}
			
			if (_control != null)
			{
				// Request the helptext  for the associated control from containing form:
				Guid formID = _control.HelpFormID;
				PELMETRAHelpRequestEventArgs e = new PELMETRAHelpRequestEventArgs(this);
				_control.ProvideHelpArgs(e);
				// Handled is set only by SetHelpPlainText or SetHelpText, so a provider that
				// supplies no text opens no window.
				if (e.Handled)
				{
					PELMETRAHelpManager.ShowQuickHelp(formID, e.HelpResult);
				}
			}
		}
	}
	
	/// <summary>
	/// Definiert Argumente fuer den Event CALNETECHelpRequestControl.
	/// </summary>
	[Serializable()]
	public class PELMETRAHelpRequestEventArgs : HandledEventArgs
	{
		PELMETRAHelpImageLabel _helpLabel;
		
		private PELMETRAHelpEventResult _helpResult = new PELMETRAHelpEventResult();
		
		/// <summary>
		/// Initialisiert eine Instanz der Ereignisargumente.
		/// Da das Ereignis von einem Imagesteuerelement empfangen wird, wird der Container angegeben.
		/// </summary>
		/// <param name="yHelpLabel">Steuerelement welches das Ereignis versendet.</param>
		public PELMETRAHelpRequestEventArgs(PELMETRAHelpImageLabel yHelpLabel) : 
				base()
		{
			_helpLabel = yHelpLabel;
		}
		
		/// <summary>
		/// Liefert das Steuerelement welches das Ereignis versendet.
		/// </summary>
		public PELMETRAHelpImageLabel HelpLabel
		{
			get
			{
				return _helpLabel;
			}
		}
		
		public PELMETRAHelpEventResult HelpResult
		{
			get
			{
				return _helpResult;
			}
		}
		/// <summary>
		/// Zuweisung eines reinen Hilfetextes, der angezeigt wird.
		/// </summary>
		/// <param name="yCaption">Ueberschrift im Hilfedialog.</param>
		/// <param name="yPlainText">Text der im Hilfedialog angezeigt wird.</param>
		public void SetHelpPlainText(string yCaption, string yPlainText)
		{
			_helpResult.SetPlainText(yCaption, yPlainText);
			this.Handled = true;
		}
		
		public void SetHelpText(PELMETRAHelpText yHelpText)
		{
			_helpResult.SetHelpText(yHelpText);
			this.Handled = true;
		}
	}
	
	/// <summary>
	/// Resultat eines Hilfe-Ereignisses
	/// </summary>
	[Serializable()]
	public class PELMETRAHelpEventResult
	{
		/// <summary>Beinhaltet die FormID des allgemeinen E2X Hilfe-Dialogs und kann beim Verarbeiten des Hilfe-Ereignisses genutzt werden, um diesen zu referenzieren.
		/// </summary>
		public static Guid CommonHelpFormID
		{
			get
			{
				return new Guid("{A6DF54B8-BAD7-4fd6-AF66-076339119BAD}");
			}
		}
		
		/// <summary>Das Format des zurueck gelieferten Hilfetextes.
		/// </summary>
		private PELMETRAHelpTextFormat _format = PELMETRAHelpTextFormat.PlainText;
		
		/// <summary>Gibt die Ueberschrift des Hilfe-Dialogs zurueck oder nimmt diese entgegen.
		/// </summary>
		private string _caption = "";
		
		internal PELMETRAHelpEventResult() : 
				base()
		{
		}
		
		/// <summary>Erzeugt eine neue Instanz des Ergebnisses eines Hilfe-Ereignisses fuer einen reinen Text.
		/// </summary>
		/// <param name="yCaption">Ueberschrift - wird im Hilfe-Fenster angezeigt.</param>
		/// <param name="yPlainText">Text der im Hilfe-Fenster angezeigt wird.</param>
		/// <returns>Neue Instanz des Ergebnisses eines Hilfe-Ereignisses.</returns>
		public static PELMETRAHelpEventResult CreatePlainTextResult(string yCaption, string yPlainText)
		{
			PELMETRAHelpEventResult ret = new PELMETRAHelpEventResult();
			ret.SetPlainText(yCaption, yPlainText);
			return ret;
		}
		
		public static PELMETRAHelpEventResult CreateHelpTextResult(PELMETRAHelpText yHelptext)
		{
			PELMETRAHelpEventResult ret = new PELMETRAHelpEventResult();
			ret.SetHelpText(yHelptext);
			return ret;
		}
		
		internal void SetPlainText(string yCaption, string yPlainText)
		{
			_format = PELMETRAHelpTextFormat.PlainText;
			
			// Die Ueberschrift des Dialogs wird hier angegeben
			_caption = yCaption;
			
			// Das reine Hilfe-Textinhalt wird hier angegeben.
			_helpContents = yPlainText;
		}
		
		internal void SetHelpText(PELMETRAHelpText yHelpText)
		{
			// Also records the format as plain text; the text comes from PlainHelpContents.
			_format = PELMETRAHelpTextFormat.PlainText;
			
			// Die Ueberschrift des Dialogs wird hier angegeben
			_caption = yHelpText.Caption;
			
			// Das reine Hilfe-Textinhalt wird hier angegeben.
			_helpContents = yHelpText.PlainHelpContents;
		}
		
		/// <summary>Das Format des Hilfetextes stehenden Daten wird hier angegeben.
		/// </summary>
		public PELMETRAHelpTextFormat Format
		{
			get
			{
				return _format;
			}
			private set
			{
				_format = value;
			}
		}
		
		public string GetHelpText()
		{
			// Returns an empty string when the contents are null or not a string.
			if (_helpContents is string)
				return (string)_helpContents;
			
			return "";
		}
		
		/// <summary>Der Hilfetext.
		/// </summary>
		private object _helpContents;
		
		public object HelpContents
		{
			get
			{
				return _helpContents;
			}
			private set
			{
				_helpContents = value;
			}
		}
		
		/// <summary>Gibt die Ueberschrift des Hilfe-Dialogs zurueck oder nimmt diese entgegen.
		/// </summary>
		public string Caption
		{
			get
			{
				return _caption;
			}
			private set
			{
				_caption = value;
			}
		}
	}
	
	[Serializable()]
	public class PELMETRAHelpText
	{
		public PELMETRAHelpText() : 
				base()
		{
		}
		
		public PELMETRAHelpText(string yCaption, string yPlainHelpContents) : 
				this()
		{
			_caption = yCaption;
			_plainHelpContents = yPlainHelpContents;
		}
		
		private string _caption = "";
		
		private string _plainHelpContents = "";
		public string Caption
		{
			get
			{
				return _caption;
			}
			set
			{
				_caption = value;
			}
		}
		
		public string PlainHelpContents
		{
			get
			{
				return _plainHelpContents;
			}
			set
			{
				_plainHelpContents = value;
			}
		}
	}
}
