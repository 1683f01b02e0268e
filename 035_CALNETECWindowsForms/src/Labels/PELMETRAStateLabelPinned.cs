using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.Labels
{
	/// <summary>
	///     This class offers a label with a standard look&amp;feel 
	///     which acts like a toggle for the pinned attribute
	/// </summary>
	public class PELMETRAStateLabelPinned : PELMETRAStateLabelBase
	{
		/// <summary>
		///     Eventkeys
		/// </summary>
		private object _eventKeyPinnedChanged = new object();

		/// <summary>
		/// Start state is unpinned; the constructor refreshes so the unpinned icon shows at once.
		/// </summary>
		private bool _pinned = false;
		private string _imageKeyNameChecked = PELMETRAImageNames.DOCKING.ThumbOn;
		private string _imageKeyNameUnchecked = PELMETRAImageNames.DOCKING.ThumbOff;
		private PELMETRAStateLabelPinColor _pinColorOn;

		#region Entwicklung: Events

		/// <summary>
		///     Eventhandling: PinnedChanged
		/// </summary>
		[Category("PELMETRAStateLabel")]
		public event System.EventHandler PinnedChanged
		{
			add { this.Events.AddHandler(_eventKeyPinnedChanged, value); }
			remove { this.Events.RemoveHandler(_eventKeyPinnedChanged, value); }
		}

		/// <summary>
		///     Eventhandling: Funktion für <c>HasEventHandlers</c>
		/// </summary>
		protected bool IsHookedPinnedChanged ()
		{
			return (this.Events[_eventKeyPinnedChanged] != null);
		}

		/// <summary>
		///     Eventhandling: Für Framework-EventLogic
		/// </summary>
		private void RaisePinnedChanged ( object ySender, System.EventArgs yArgs )
		{
			EventHandler handler = this.Events[_eventKeyPinnedChanged] as EventHandler;
			if ( handler != null )
			{
				handler ( ySender, yArgs );
			}
		}

		/// <summary>
		///     Eventhandling: Auslösung im Framework
		/// </summary>
		protected virtual void OnPinnedChanged ( System.EventArgs yArgs )
		{
			RaisePinnedChanged ( this, yArgs );
		}

		#endregion Entwicklung: Events

		/// <summary>
		///     Konstruktor
		/// </summary>
		public PELMETRAStateLabelPinned ()
		{
			PELMETRARefresh ();
		}

		/// <summary>
		///     OnSizeChanged - Sicherung der Mindestgröße
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// Reapplied after every size change so the label never shrinks below 16 by 16 pixels.
			this.MinimumSize = new Size(16, 16);
		}

		/// <summary>
		///     Gibt die Aktivierungsfarbe bei Pinned=true an (PELMETRAStateLabelPinColor)
		/// </summary>
		[Category("PELMETRAStateLabel")]
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public PELMETRAStateLabelPinColor PinColorOn
		{
			get
			{
				return (_pinColorOn);
			}
			set
			{
				_pinColorOn = value;
				// Only the pinned icon depends on the colour; the unpinned icon stays the same.
				// Unknown values fall back to the standard icon.
				switch (_pinColorOn)
				{
					case PELMETRAStateLabelPinColor.Orange:
						_imageKeyNameChecked = PELMETRAImageNames.DOCKING.ThumbOnOrange;
						break;
					case PELMETRAStateLabelPinColor.Green:
						_imageKeyNameChecked = PELMETRAImageNames.DOCKING.ThumbOnGreen;
						break;
					case PELMETRAStateLabelPinColor.Blue:
						_imageKeyNameChecked = PELMETRAImageNames.DOCKING.ThumbOnBlue;
						break;
					default :
						_imageKeyNameChecked = PELMETRAImageNames.DOCKING.ThumbOn;
						break;
				}
				PELMETRARefresh();
			}
		}

		/// <summary>
		/// Designer hook found by name: the colour is written only when it differs from the virtual
		/// default.
		/// </summary>
		private bool ShouldSerializePinColorOn ()
		{
			return ( _pinColorOn != GetDefaultPinColorOn ());
		}

		/// <summary>
		/// Designer reset only stores the default colour; unlike the setter it does not swap the
		/// icon key or refresh.
		/// </summary>
		private void ResetPinColorOn ()
		{
			_pinColorOn = GetDefaultPinColorOn ();
		}

		/// <summary>
		///     Gibt wieder, ob das Element pinned ist
		/// </summary>
		[Category("PELMETRAStateLabel")]
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(false)]
		public bool Pinned
		{
			get
			{
				return _pinned;
			}
			set
			{
				bool changed = _pinned != value;
				_pinned = value;
				PELMETRARefresh ();
				if ( changed )
				{
					OnPinnedChanged ( System.EventArgs.Empty );
				}
			}
		}

		/// <summary>
		///     Virtuelle Grundsatzmethode für 
		///     die Implementierung des ImageKeyPath
		///     allgemein - ermöglicht Polymorphie
		/// </summary>
		protected override string OnPELMETRAGetCurrentImageKeyPath ()
		{
			if ( _pinned )
			{
				return ( _imageKeyNameChecked );
			}
			else
			{ 
				return ( _imageKeyNameUnchecked );
			}
		}

		/// <summary>
		///     Virtuelle Grundsatzmethode zentrale Default-Kontext-Zuweisung
		/// </summary>
		protected virtual PELMETRAStateLabelPinColor GetDefaultPinColorOn ()
		{
			return PELMETRAStateLabelPinColor.Standard;
		}

		/// <summary>
		///     Implementiert die OnMouseClick-Mouse-Logik
		/// </summary>
		protected override void OnMouseClick(MouseEventArgs e)
		{
			// Read-only swallows the click, including the base call, so MouseClick subscribers get
			// nothing.
			if ( !ReadOnly )
			{
				if ( e.Button == System.Windows.Forms.MouseButtons.Left )
				{
					Pinned = !Pinned;
				}
				base.OnMouseClick ( e );
			}
		}
	}
}
