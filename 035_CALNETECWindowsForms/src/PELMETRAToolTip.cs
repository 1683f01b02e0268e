/*
 * An extender component that gives each non-form control ToolTipText and ToolTipHeader properties,
 * keeps both per control in _htControls, and passes only the text to one shared WinForms ToolTip.
 * The header reaches the screen in the Popup handler, which copies the stored header into the
 * shared ToolTipTitle just before each tooltip appears. Controls implementing
 * IE2KJITToolTipProvider can supply fresh text at popup time, which is stored and applied again.
 * EnsureNativeToolTip creates the native tooltip in each constructor; when it is called again
 * through RefreshEvents, it replaces the tooltip and replays every stored entry.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// verwaltet ToolTips
	/// </summary>
	/// 

	[ProvideProperty("ToolTipText", typeof(Control))]
	[ProvideProperty("ToolTipHeader", typeof(Control))]
	[Category("PELMETRAToolTip")]
	public class PELMETRAToolTip : Component, IExtenderProvider
	{
		#region ClassE2KJITToolTipInfo definieren
		/// <summary>
		/// Header and text for one control, both starting empty; also used to pass a pair into
		/// SetToolTipHeaderAndText.
		/// </summary>
		[System.Serializable()]
		public class E2KJITToolTipInfo
		{
			private string _toolTipText = "";

			public string ToolTipText
			{
				set { _toolTipText = value; }
				get { return _toolTipText; }
			}

			private string _toolTipHeader = "";

			public string ToolTipHeader
			{
				set { _toolTipHeader = value; }
				get { return _toolTipHeader; }
			}
		}
		#endregion


		/// <summary>
		/// Placeholder that SetToolTipHeaderAndTextJITDummy sets as both header and text; the real
		/// text is fetched in _toolTip_Popup when the control is a JIT provider.
		/// </summary>
		public const string NAME_JIT_DUMMY = "<JIT>";

		#region Ereignisbehandlung NativeToolTipPopup
		/// <summary>
		/// Raised at the start of every native Popup, before this class changes title or text, with
		/// this component as sender.
		/// </summary>
		[Category("PELMETRAToolTip")]
		public event PopupEventHandler NativeToolTipPopup
		{
			add { Events.AddHandler(_eventKeyNativeToolTipPopup, value); }
			remove { Events.RemoveHandler(_eventKeyNativeToolTipPopup, value); }
		}
		protected bool IsHookedNativeToolTipPopup()
		{
			return (Events[_eventKeyNativeToolTipPopup] != null);
		}
		private void RaiseNativeToolTipPopup(object ySender, PopupEventArgs yArgs)
		{
			PopupEventHandler lHandler = Events[_eventKeyNativeToolTipPopup] as PopupEventHandler;
			if (lHandler != null) lHandler(ySender, yArgs);
		}
		private object _eventKeyNativeToolTipPopup = new object();
		#endregion

		#region Eigenschaft NativeToolTip
		/// <summary>
		/// A reference taken from here points to a disposed tooltip after RefreshEvents, which
		/// replaces the instance.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ToolTip NativeToolTip
		{
			get { return _toolTip; }
		}
		#endregion

		#region Eigenschaften des NativeToolTip
		/// <summary>
		/// These delays pass straight through to the native tooltip; the DefaultValue attributes
		/// only tell the designer which values it does not need to serialize.
		/// </summary>
		[DefaultValue(5000)]
		[Category("PELMETRAToolTip")]
		public int AutoPopDelay
		{
			get { return _toolTip.AutoPopDelay; }
			set { _toolTip.AutoPopDelay = value; }
		}

		[DefaultValue(500)]
		[Category("PELMETRAToolTip")]
		public int InitialDelay
		{
			get { return _toolTip.InitialDelay; }
			set { _toolTip.InitialDelay = value; }
		}

		[DefaultValue(100)]
		[Category("PELMETRAToolTip")]
		public int ReshowDelay
		{
			get { return _toolTip.ReshowDelay; }
			set { _toolTip.ReshowDelay = value; }
		}

		/// <summary>
		/// Wie SetToolTipText (Name des ToolTip von Windows.Forms).
		/// </summary>
		public void SetToolTip(Control yControl, string yText)
		{
			// Sets only the text; any stored header stays as it was.
			SetToolTipText(yControl, yText);
		}
		#endregion

		/// <summary>
		/// One native tooltip serves all controls, so its single ToolTipTitle has to be set again
		/// at each popup.
		/// </summary>
		private ToolTip _toolTip;
		/// <summary>
		/// Entries are created on first set and kept until RemoveAll or Dispose, and also after
		/// ClearToolTip.
		/// </summary>
		private HashtableEx<Control, E2KJITToolTipInfo> _htControls = new HashtableEx<Control, E2KJITToolTipInfo>();
		private StatusStack _jitNativeToolTipEvents = new StatusStack();


		public PELMETRAToolTip()
		{
			EnsureNativeToolTip();
		}


		/// <summary>
		/// Adding itself to the container lets the container dispose this component together with
		/// its other components.
		/// </summary>
		public PELMETRAToolTip(System.ComponentModel.IContainer container) 
		{
			///
			/// Erforderlich für die Unterstützung des Windows.Forms-Klassenkompositions-Designers
			///
			container.Add(this);
			EnsureNativeToolTip();
		}

		#region EnsureNativeToolTip
		/// <summary>
		/// On a repeat call the old tooltip is unhooked and disposed, and every stored entry is
		/// replayed into the new one. The keys already exist, so the loop only changes stored
		/// values and adds no entries. Replayed text that already begins with the CR-LF prefix is
		/// not doubled, because SetToolTipHeaderAndText trims it before adding the prefix again.
		/// </summary>
		private void EnsureNativeToolTip()
		{
			if (_toolTip != null)
			{
				_toolTip.Popup -= new PopupEventHandler(_toolTip_Popup);
				_toolTip.Dispose();

				_toolTip = new ToolTip();

				foreach (Control lControl in _htControls.Keys)
				{
					SetToolTipHeaderAndText(lControl, _htControls[lControl].ToolTipHeader, _htControls[lControl].ToolTipText);
				}
			}
			else
			{
				_toolTip = new ToolTip();
			}
			_toolTip.ShowAlways = true;
			_toolTip.Popup += new PopupEventHandler(_toolTip_Popup);
		}
		#endregion

		#region Destruktor
		~PELMETRAToolTip()
		{
			Dispose(false);
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Only an explicit dispose releases the tooltip and the table; from the finalizer
		/// (disposing false) only the base class runs.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if( _toolTip != null )
				{
					_toolTip.Popup -= new PopupEventHandler(_toolTip_Popup);
					_toolTip.Dispose();
				}
				_toolTip = null;

				if (_htControls != null)
				{
					_htControls.Clear();
				}
				_htControls = null;
			}
			base.Dispose( disposing );
		}
		#endregion

		#region ToolTips neu initialisieren
		public void RefreshEvents()
		{
			this.EnsureNativeToolTip();
		}
		#endregion

		#region RemoveAll
		/// <summary>
		/// The null checks let this run after Dispose without throwing.
		/// </summary>
		public void RemoveAll()
		{
			if (_toolTip != null)
			{
				_toolTip.RemoveAll();
			}
			if (_htControls != null)
			{
				_htControls.Clear();
			}
		}
		#endregion

		#region ToolTip löschend trifft noch nicht zu
		/// <summary>
		/// Leaves an entry with empty header and text in the table instead of removing it.
		/// </summary>
		public void ClearToolTip(Control yControl)
		{
			this.SetToolTipHeaderAndText(yControl, "", "");
		}
		#endregion

		#region JIT-ToolTip über Platzhalter anzeigen - langsame Applikationen
		/// <summary>
		/// ToolTip auf Just-In-Time setzen. Der wirklich anzuzeigende Tooltip wird beim Popup-Event ermittelt.
		/// </summary>
		/// <param name="yControl"></param>
		public void SetToolTipHeaderAndTextJITDummy(Control yControl)
		{
			this.SetToolTipHeaderAndText(yControl, NAME_JIT_DUMMY, NAME_JIT_DUMMY);
		}
		#endregion

		#region SetToolTipHeaderAndText
		public void SetToolTipHeaderAndText(Control yControl, E2KJITToolTipInfo yJITToolTipInfo)
		{
			this.SetToolTipHeaderAndText(yControl, yJITToolTipInfo.ToolTipHeader, yJITToolTipInfo.ToolTipText);
		}
		#endregion

		#region SetToolTipHeaderAndText - wegen Konsistenz
		/// <summary>
		/// gleiche Funktion wie SetToolTipHeaderAndText(), nur andere Parameterreihenfolge
		/// </summary>
		/// <param name="yControl">ToolTip für dieses Control soll Header (Titel) und Text erhalten</param>
		/// <param name="yText">Text, der angezeigt werden soll</param>
		/// <param name="yHeader">Header, der zusätzlich angezeigt werden soll</param>
		public void SetToolTipTextAndHeader(Control yControl, string yText, string yHeader)
		{
			this.SetToolTipHeaderAndText(yControl, yHeader, yText);
		}
		#endregion

		#region SetToolTipHeaderAndText
		/// <summary>
		/// ToolTip für das ToolTip-Control extenden und die Texte mit einstellen
		/// </summary>
		/// <param name="yControl">ToolTip für dieses Control soll Header (Titel) und Text erhalten</param>
		/// <param name="yHeader">Header, der zusätzlich angezeigt werden soll</param>
		/// <param name="yText">Text, der angezeigt werden soll</param>
		public void SetToolTipHeaderAndText(Control yControl, string yHeader, string yText)
		{
			// When both parts have content, the text loses its leading spaces, CR and LF and gets
			// exactly one CR-LF in front, so it starts on a new line under the title. For example,
			// header "Save" with text "  Writes the file" becomes CR-LF + "Writes the file".
			// yHeader must not be null because it is trimmed first, and a blank header or text
			// leaves the text unchanged.
			if (yHeader.Trim() != "" && yText.Trim() != "")
			{
				yText = "\r\n" + yText.TrimStart(new char[]{' ', '\r', '\n'});
			}
			// Text goes to the table and, in run mode, to the native tooltip; the header is only
			// stored and appears through Popup.
			this.SetToolTipText(yControl, yText);
			this.SetToolTipHeader(yControl, yHeader);
		}
		#endregion

		#region SetToolTipHeaderAndText für 2 Controls, die denselben FotTip anzeigen sollen
		/// <summary>
		/// ToolTip für die ToolTip-Controls extenden und die Texte mit einstellen
		/// </summary>
		/// <param name="yControl1">ToolTip für dieses Control soll Header (Titel) und Text erhalten</param>
		/// <param name="yControl2">ToolTip für dieses Control soll Header (Titel) und Text erhalten</param>
		/// <param name="yHeader">Header, der zusätzlich angezeigt werden soll</param>
		/// <param name="yText">Text, der angezeigt werden soll</param>
		public void SetToolTipHeaderAndText(Control yControl1, Control yControl2, string yHeader, string yText)
		{
			SetToolTipHeaderAndText(new Control[]{yControl1, yControl2}, yHeader, yText);
		}
		#endregion

		#region SetToolTipHeaderAndText für mehrere Controls, die denselben FotTip anzeigen sollen
		/// <summary>
		/// ToolTip für die ToolTip-Controls extenden und die Texte mit einstellen
		/// </summary>
		/// <param name="yControls"></param>
		/// <param name="yHeader">Header, der zusätzlich angezeigt werden soll</param>
		/// <param name="yText">Text, der angezeigt werden soll</param>
		public void SetToolTipHeaderAndText(Control[] yControls, string yHeader, string yText)
		{
			// Each control gets the same header and text, in array order.
			foreach (Control lControl in yControls)
			{
				SetToolTipHeaderAndText(lControl, yHeader, yText);
			}
		}
		#endregion

		#region SetToolTipText
		[DefaultValue("")]
		[Category("PELMETRAToolTip")]
		[Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string GetToolTipText(Control yControl)        
		{
			// Getter half of the ToolTipText extender property; a control without an entry reads
			// as empty.
			if (_htControls.ContainsKey(yControl))
			{
				return _htControls[yControl].ToolTipText;
			}
			return "";
		}

		[DefaultValue("")]
		[Category("PELMETRAToolTip")]
		[Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public void SetToolTipText(Control yControl, string yText)
		{
			// Creates the entry on first use; the native tooltip is updated only while
			// CALNETECRunMode.Active is true.
			if (_htControls.ContainsKey(yControl) == false)
			{
				_htControls[yControl] = new E2KJITToolTipInfo();
			}
			_htControls[yControl].ToolTipText = yText;
			if (CALNETECRunMode.Active)
			{
				_toolTip.SetToolTip(yControl, yText);
			}
		}
		#endregion

		#region SetToolTipHeader
		[DefaultValue("")]
		[Category("PELMETRAToolTip")]
		[Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string GetToolTipHeader(Control yControl)        
		{
			if (_htControls.ContainsKey(yControl))
			{
				return _htControls[yControl].ToolTipHeader;
			}
			return "";
		}

		[DefaultValue("")]
		[Category("PELMETRAToolTip")]
		[Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public void SetToolTipHeader(Control yControl, string yHeader)
		{
			// Stores the header only; _toolTip_Popup applies it as ToolTipTitle.
			if (_htControls.ContainsKey(yControl) == false)
			{
				_htControls[yControl] = new E2KJITToolTipInfo();
			}
			_htControls[yControl].ToolTipHeader = yHeader;
		}
		#endregion

		#region _toolTip_Popup
		private void _toolTip_Popup(object sender, PopupEventArgs e)
		{
			RaiseNativeToolTipPopup(this, e);

			if (_jitNativeToolTipEvents.Enabled)
			{
				// The using block closes the section on every exit, including the early return
				// below.
				using (_jitNativeToolTipEvents.PushPopSection())
				{
					CALNETEC.Windows.Forms.ToolTips.IE2KJITToolTipProvider lJITProvider = e.AssociatedControl as CALNETEC.Windows.Forms.ToolTips.IE2KJITToolTipProvider;
					if (lJITProvider != null && lJITProvider.UseJITToolTipText)
					{
						if (_htControls.ContainsKey(e.AssociatedControl) == false)
						{
							_htControls[e.AssociatedControl] = new E2KJITToolTipInfo();
						}
						// Leading spaces, CR and LF are ignored on both sides, because stored text
						// may carry the CR-LF prefix added by SetToolTipHeaderAndText. For
						// example, a stored CR-LF + "Save" equals a provider "Save", so nothing is
						// applied again. The header is compared exactly.
						if (_htControls[e.AssociatedControl].ToolTipText.TrimStart(new char[]{' ', '\r', '\n'}) != lJITProvider.GetJITToolTipText().TrimStart(new char[]{' ', '\r', '\n'}) ||
							_htControls[e.AssociatedControl].ToolTipHeader != lJITProvider.GetJITToolTipHeader())
						{
							// Stores the provider's values, then applies them again, which adds
							// the prefix back and updates the native tooltip; the return ends the
							// handler before the title step.
							_htControls[e.AssociatedControl].ToolTipText = lJITProvider.GetJITToolTipText();
							_htControls[e.AssociatedControl].ToolTipHeader = lJITProvider.GetJITToolTipHeader();
							this.SetToolTipHeaderAndText(e.AssociatedControl, _htControls[e.AssociatedControl]);
							return;
						}
					}
				}
			}
			// The lookup passes null as the fallback, so a control without an entry gets an empty
			// title instead of the previous control's header.
			E2KJITToolTipInfo lToolTipInfo = _htControls[e.AssociatedControl, null];
			if (lToolTipInfo != null)
			{
				_toolTip.ToolTipTitle = lToolTipInfo.ToolTipHeader;
			}
			else
			{
				_toolTip.ToolTipTitle = "";
			}
		}
		#endregion

		#region CanExtend
		/// <summary>
		/// Every control except forms gets the two extender properties.
		/// </summary>
		public bool CanExtend(object extendee)
		{
			if (extendee is Form) return false;
			return (extendee is Control);
		}
		#endregion
	}
}
