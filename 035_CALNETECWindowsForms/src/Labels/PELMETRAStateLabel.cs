using System;
using System.Windows.Forms;
using System.ComponentModel;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.Labels
{
	/// <summary>
	///     This class offers a label with a standard look&amp;feel
	///     which acts like a toggle button (Images, Text, Hover- and Click-Effect
	/// </summary>
	public class PELMETRAStateLabel : PELMETRAStateLabelBase
	{
		/// <summary>
		///     Eventkeys
		/// </summary>
		private object _eventKeyCheckedChanged = new object();
		/// <summary>
		/// Separate key for the value-set event, which fires on every assignment of Checked, not
		/// just on change.
		/// </summary>
		private object _eventKeyPELMETRACheckedValueSet = new object();

		/// <summary>
		///     Eventhandling: CheckedChanged
		/// </summary>
		[Category("PELMETRAStateLabel")]
		public event System.EventHandler CheckedChanged
		{
			add { this.Events.AddHandler(_eventKeyCheckedChanged, value); }
			remove { this.Events.RemoveHandler(_eventKeyCheckedChanged, value); }
		}

		/// <summary>
		///     Eventhandling: Funktion für <c>HasEventHandlers</c>
		/// </summary>
		protected bool IsHookedCheckedChanged()
		{
			return (this.Events[_eventKeyCheckedChanged] != null);
		}

		/// <summary>
		///     Eventhandling: Für Framework-EventLogic
		/// </summary>
		private void RaiseCheckedChanged(object ySender, System.EventArgs yArgs)
		{
			EventHandler handler = this.Events[_eventKeyCheckedChanged] as EventHandler;
			if (handler != null)
			{
				handler(ySender, yArgs);
			}
		}

		#region Entwicklung: Events

		/// <summary>
		///     Eventhandling: Value-Changed-Event
		/// </summary>
		[Category("PELMETRAStateLabel")]
		public event PELMETRABoolValueSetEventHandler PELMETRACheckedValueSet
		{
			add { this.Events.AddHandler(_eventKeyPELMETRACheckedValueSet, value); }
			remove { this.Events.RemoveHandler(_eventKeyPELMETRACheckedValueSet, value); }
		}

		/// <summary>
		///     Eventhandling: Funktion für <c>HasEventHandlers</c>
		/// </summary>
		protected bool IsHookedPELMETRACheckedValueSet()
		{
			return (this.Events[_eventKeyPELMETRACheckedValueSet] != null);
		}

		/// <summary>
		///     Eventhandling: Für Framework-EventLogic
		/// </summary>
		private void RaisePELMETRACheckedValueSet(object ySender, PELMETRABoolValueSetEventArgs yArgs)
		{
			PELMETRABoolValueSetEventHandler handler = this.Events[_eventKeyPELMETRACheckedValueSet] as PELMETRABoolValueSetEventHandler;
			if (handler != null)
			{
				handler(ySender, yArgs);
			}
		}

		#endregion Entwicklung: Events

		#region M E M B E R S

		private string _textChecked = "";
		private string _textUnchecked = "";
		private string _imageKeyNameChecked = "";
		private string _imageKeyNameUnchecked = "";
		private bool _autoToggle = true;

		#endregion M E M B E R S
		#region P R O P E R T I E S


		/// <summary>
		///     Konstruktor
		/// </summary>
		public PELMETRAStateLabel()
		{
		}

		/// <summary>
		///     Initialisiert den State
		/// </summary>
		public void PELMETRAInitCheckStateAndImages(bool yChecked, string yImageNameUnchecked, string yImageNameChecked)
		{
			// Keys are stored first so the refresh inside the Checked setter already uses the new
			// icons.
			_imageKeyNameUnchecked = yImageNameUnchecked;
			_imageKeyNameChecked = yImageNameChecked;
			// Goes through Checked, so the value-set event always fires and CheckedChanged fires
			// if the state differs.
			Checked = yChecked;
		}

		/// <summary>
		///     Gibt wieder, ob das Element standardmässig getoggelt wird
		/// </summary>
		[Category("PELMETRAStateLabel")]
		[Browsable(true)
		, DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(false)]
		public bool Checked
		{
			get
			{ 
				// The checked state is kept in the inherited Selected flag, not in a field of its
				// own.
				return Selected; 
			}
			set
			{
				// Taken before assignment: the value-set event gets this flag, and CheckedChanged
				// is raised only when it is true.
				bool changed = Selected != value;
				Selected = value;
				PELMETRARefresh();
				// Raised on every set, even with the same value, so listeners can react to
				// repeated assignments.
				OnPELMETRACheckedValueSet(new PELMETRABoolValueSetEventArgs(value, changed));
				if (changed)
				{
					RaiseCheckedChanged(this, System.EventArgs.Empty);
				}
			}
		}

		/// <summary>
		///     Gibt wieder, ob das Element standardmässig getoggelt wird
		/// </summary>
		[Category("PELMETRAStateLabel")]
		[DefaultValue(true)
		, Browsable(true)
		, DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool AutoToggle
		{
			get
			{
				return _autoToggle;
			}
			set
			{
				// Only read in OnClick; setting Checked in code still works when this is false.
				_autoToggle = value; 
			}
		}

		/// <summary>
		///     Liefert das Setzen des Values ohne Events (NoEventOnPropertyChange)
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Browsable(true)]
		public bool CheckedNoEvent
		{
			set
			{ 
				// Same state and refresh as Checked but raises neither the value-set event nor
				// CheckedChanged.
				Selected = value;
				PELMETRARefresh ();
			}
		}

		/// <summary>
		///     Virtuelle Grundsatzmethode für Benutzersteuerung im Value-Changed-Event
		/// </summary>
		protected virtual void OnPELMETRACheckedValueSet(PELMETRABoolValueSetEventArgs e)
		{
			RaisePELMETRACheckedValueSet(this, e);
		}

		#region Entwicklung: Eigenschaften für verschiedene Eventsituationen


		/// <summary>
		///     Gibt für checked und unchecked die jeweils gültigen Icons an
		///     (checked True/False - Unchecked False/True)
		/// </summary>
		[Category("PELMETRAStateLabel")]
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue("")]
		public string ImageKeyNameChecked
		{
			get
			{
				return _imageKeyNameChecked;
			}
			set
			{
				_imageKeyNameChecked = value;
				PELMETRARefresh();
			}
		}


		/// <summary>
		///     Gibt für checked und unchecked die jeweils gültigen Icons an
		///     (checked True/False - Unchecked False/True)
		/// </summary>
		[Category("PELMETRAStateLabel")]
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue("")]
		public string ImageKeyNameUnchecked
		{
			get
			{
				return _imageKeyNameUnchecked;
			}
			set
			{
				_imageKeyNameUnchecked = value;
				PELMETRARefresh();
			}
		}

		/// <summary>
		///     Gibt den jeweils gültigen Text für checked und unchecked an
		///     (checked True oder unchecked False)
		/// </summary>
		[Category("PELMETRAStateLabel")]
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue("")]
		public string TextChecked
		{
			get
			{
				return _textChecked;
			}
			set
			{
				_textChecked = value;
				PELMETRARefresh();
			}
		}

		/// <summary>
		///     Gibt den jeweils gültigen Text für checked und unchecked an
		///     (checked True oder unchecked False)
		/// </summary>
		[Category("PELMETRAStateLabel")]
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue("")]
		public string TextUnchecked
		{
			get
			{
				return _textUnchecked;
			}
			set
			{
				_textUnchecked = value;
				PELMETRARefresh();
			}
		}

		#endregion Entwicklung: Eigenschaften für verschiedene Eventsituationen

		public string GetStatedText()
		{
			// Both texts must be non-empty; with only one set, the plain Text is used. Example:
			// "Aus" and "An" give "Aus oder An".
			if ((_textChecked != "") && (_textUnchecked != ""))
			{
				return (string.Format("{0} oder {1}", _textUnchecked, _textChecked));
			}
			else
			{
				return (Text);
			}
		}

		#endregion P R O P E R T I E S

		#region E V E N T S



		/// <summary>
		///     Virtuelle Grundsatzmethode für die Implementierung des Text
		/// </summary>
		protected override string OnPELMETRAGetCurrentLabelText()
		{
			// Same rule as GetStatedText: both texts must be set, otherwise the plain Text shows.
			// The chosen text is trimmed.
			if ((_textChecked != "") && (_textUnchecked != ""))
			{
				if (Checked)
				{
					return (_textChecked.Trim());
				}
				else
				{
					return (_textUnchecked.Trim());
				}
			}
			else
			{
				return (Text);
			}
		}

		/// <summary>
		///     Virtuelle Grundsatzmethode für 
		///     die Implementierung des ImageKeyPath
		///     allgemein - ermöglicht Polymorphie
		/// </summary>
		protected override string OnPELMETRAGetCurrentImageKeyPath()
		{
			if (Checked)
			{
				return (_imageKeyNameChecked);
			}
			else
			{
				return (_imageKeyNameUnchecked);
			}
		}

		/// <summary>
		///     Implementiert die Click-Mouse-Logik
		/// </summary>
		protected override void OnClick(EventArgs e)
		{
			if ( !ReadOnly )
			{
				MouseEventArgs args = e as MouseEventArgs;
				// Unlike the expand label, a click without mouse data also toggles here; only
				// non-left mouse buttons are ignored.
				if (args == null || args.Button == System.Windows.Forms.MouseButtons.Left)
				{
					if (AutoToggle)
					{
						Checked = !Checked;
					}
				}
			}
			base.OnClick(e);
		}

		#endregion E V E N T S
	}
}
