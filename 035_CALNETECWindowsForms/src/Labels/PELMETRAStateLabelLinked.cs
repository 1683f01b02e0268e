using System;
using System.Windows.Forms;
using System.ComponentModel;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.Labels
{
	/// <summary>
	///     This class offers a label with a standard look&amp;feel 
	///     which acts like a toggle for the linked attribute
	/// </summary>
	public class PELMETRAStateLabelLinked : PELMETRAStateLabelBase
	{
		/// <summary>
		///     Eventkeys
		/// </summary>
		private object _eventKeyLinkedChanged = new object();

		/// <summary>
		/// Start state is unlinked; the constructor refreshes so the unlinked icon shows before any
		/// property is set.
		/// </summary>
		private bool _linked = false;
		private string _imageKeyNameChecked = PELMETRAImageNames.COMMON.Link;
		private string _imageKeyNameUnchecked = PELMETRAImageNames.COMMON.Hand;
		private bool _suppressLinked = false;
		private bool _suppressUnlinked = false;

		#region Entwicklung: Events

		/// <summary>
		///     Eventhandling: LinkedChanged
		/// </summary>
		[Category("PELMETRAStateLabel")]
		public event System.EventHandler LinkedChanged
		{
			// Handlers live in the inherited Events list under a private key object, so each
			// instance keeps its own subscriptions.
			add { this.Events.AddHandler(_eventKeyLinkedChanged, value); }
			remove { this.Events.RemoveHandler(_eventKeyLinkedChanged, value); }
		}

		/// <summary>
		///     Eventhandling: Funktion für <c>HasEventHandlers</c>
		/// </summary>
		protected bool IsHookedLinkedChanged ()
		{
			return (this.Events[_eventKeyLinkedChanged] != null);
		}

		/// <summary>
		///     Eventhandling: Für Framework-EventLogic
		/// </summary>
		private void RaiseLinkedChanged ( object ySender, System.EventArgs yArgs )
		{
			EventHandler handler = this.Events[_eventKeyLinkedChanged] as EventHandler;
			if ( handler != null )
			{
				handler ( ySender, yArgs );
			}
		}

		/// <summary>
		///     Eventhandling: Auslösung im Framework
		/// </summary>
		protected virtual void OnLinkedChanged ( System.EventArgs yArgs )
		{
			RaiseLinkedChanged ( this, yArgs );
		}

		#endregion Entwicklung: Events

		/// <summary>
		///     Konstruktor
		/// </summary>
		public PELMETRAStateLabelLinked ()
		{
			PELMETRARefresh ();
		}

		/// <summary>
		///     Gibt wieder, ob das Element linked ist
		/// </summary>
		[Category("PELMETRAStateLabel")]
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(false)]
		public bool Linked
		{
			get
			{
				return _linked;
			}
			set
			{
				// Compare before assigning, because the change event must fire only on a real
				// transition, while the refresh runs on every set.
				bool changed = _linked != value;
				_linked = value;
				// Refresh comes before the event so handlers already see the new icon.
				PELMETRARefresh ();
				if ( changed )
				{
					OnLinkedChanged ( System.EventArgs.Empty );
				}
			}
		}

		/// <summary>
		///     Gibt an, ob das Symbol im linked-Zustand unterdrückt wird
		/// </summary>
		[Category("PELMETRAStateLabel")]
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(false)]
		public bool SuppressLinked
		{
			get
			{
				return _suppressLinked;
			}
			set
			{
				_suppressLinked = value;
				PELMETRARefresh ();
			}
		}

		/// <summary>
		///     Gibt an, ob das Symbol im nicht-linked-Zustand unterdrückt wird
		/// </summary>
		[Category("PELMETRAStateLabel")]
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(false)]
		public bool SuppressUnLinked
		{
			get
			{
				return _suppressUnlinked;
			}
			set
			{
				_suppressUnlinked = value;
				PELMETRARefresh ();
			}
		}

		/// <summary>
		///     Virtuelle Grundsatzmethode für 
		///     die Implementierung des ImageKeyPath
		///     allgemein - ermöglicht Polymorphie
		/// </summary>
		protected override string OnPELMETRAGetCurrentImageKeyPath ()
		{
			// An empty key stands for no icon; the suppress flags pick it per state instead of the
			// state icon.
			if ( _linked )
			{
				if ( _suppressLinked )
				{
					return "";
				}
				else
				{
					return ( _imageKeyNameChecked );
				}
			}
			else
			{ 
				if ( _suppressUnlinked )
				{
					return "";
				}
				else
				{
					return ( _imageKeyNameUnchecked );
				}
			}
		}

		/// <summary>
		///     Implementiert die OnMouseClick-Mouse-Logik
		/// </summary>
		protected override void OnMouseClick(MouseEventArgs e)
		{
			// When read-only the click is swallowed completely: base.OnMouseClick is not called,
			// so MouseClick subscribers get nothing.
			if ( !ReadOnly )
			{
				if ( e.Button == System.Windows.Forms.MouseButtons.Left )
				{
					// Only the left button toggles; other buttons still pass on to the base
					// handler.
					Linked = !Linked;
				}
				base.OnMouseClick ( e );
			}
		}
	}
}
