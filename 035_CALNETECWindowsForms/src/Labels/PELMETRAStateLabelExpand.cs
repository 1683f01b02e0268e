using System;
using System.Windows.Forms;
using System.ComponentModel;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.Labels
{
	/// <summary>
	///     This class offers a label with a standard look&amp;feel 
	///     which acts like a toggle for the expanded attribute
	/// </summary>
	public class PELMETRAStateLabelExpand : PELMETRAStateLabelBase
	{
		/// <summary>
		///     Eventkeys
		/// </summary>
		private object _eventKeyExpandedChanged = new object();

		/// <summary>
		/// Start state is collapsed; the constructor refreshes so the collapsed icon shows at once.
		/// </summary>
		private bool _expanded = false;
		private string _imageKeyNameExpanded = PELMETRAImageNames.LISTVIEW.NodeExpanded;
		private string _imageKeyNameCollapsed = PELMETRAImageNames.LISTVIEW.NodeCollapsed;

		#region Entwicklung: Events

		/// <summary>
		///     Eventhandling: ExpandedChanged
		/// </summary>
		[Category("PELMETRAStateLabel")]
		public event System.EventHandler ExpandedChanged
		{
			add { this.Events.AddHandler(_eventKeyExpandedChanged, value); }
			remove { this.Events.RemoveHandler(_eventKeyExpandedChanged, value); }
		}

		/// <summary>
		///     Eventhandling: Funktion für <c>HasEventHandlers</c>
		/// </summary>
		protected bool IsHookedExpandedChanged()
		{
			return (this.Events[_eventKeyExpandedChanged] != null);
		}

		/// <summary>
		///     Eventhandling: Für Framework-EventLogic
		/// </summary>
		private void RaiseExpandedChanged(object ySender, System.EventArgs yArgs)
		{
			EventHandler handler = this.Events[_eventKeyExpandedChanged] as EventHandler;
			if (handler != null)
			{
				handler(ySender, yArgs);
			}
		}

		/// <summary>
		///     Eventhandling: Auslösung im Framework
		/// </summary>
		protected virtual void OnExpandedChanged(System.EventArgs yArgs)
		{
			RaiseExpandedChanged(this, yArgs);
		}

		#endregion Entwicklung: Events

		/// <summary>
		///     Konstruktor
		/// </summary>
		public PELMETRAStateLabelExpand()
		{
			PELMETRARefresh();
		}

		/// <summary>
		///     Gibt wieder, ob das Element expanded ist
		/// </summary>
		[Category("PELMETRAStateLabel")]
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(false)]
		public bool Expanded
		{
			get
			{
				return _expanded;
			}
			set
			{
				// The change flag is taken before assignment so ExpandedChanged fires only on a
				// real transition, after the refresh.
				bool changed = _expanded != value;
				_expanded = value;
				PELMETRARefresh();
				if (changed)
				{
					OnExpandedChanged(System.EventArgs.Empty);
				}
			}
		}

		/// <summary>
		///     Gibt für collapsed und expanded die jeweils gültigen Icons an
		///     (expanded True/False - collapsed True/False)
		/// </summary>
		[Category("PELMETRAStateLabel")]
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue("LISTVIEW.NodeExpanded")]
		public string ImageKeyNameExpanded
		{
			get
			{
				return _imageKeyNameExpanded;
			}
			set
			{
				// Changing the key refreshes at once, so a new icon for the current state shows
				// without a state change.
				_imageKeyNameExpanded = value;
				PELMETRARefresh();
			}
		}

		/// <summary>
		///     Gibt für collapsed und expanded die jeweils gültigen Icons an
		///     (collapsed True/False - Expanded False/True)
		/// </summary>
		[Category("PELMETRAStateLabel")]
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue("LISTVIEW.NodeCollapsed")]
		public string ImageKeyNameCollapsed
		{
			get
			{
				return _imageKeyNameCollapsed;
			}
			set
			{
				_imageKeyNameCollapsed = value;
				PELMETRARefresh();
			}
		}

		/// <summary>
		///     Virtuelle Grundsatzmethode für 
		///     die Implementierung des ImageKeyPath
		///     allgemein - ermöglicht Polymorphie
		/// </summary>
		protected override string OnPELMETRAGetCurrentImageKeyPath()
		{
			if (_expanded)
			{
				return (_imageKeyNameExpanded);
			}
			else
			{
				return (_imageKeyNameCollapsed);
			}
		}

		/// <summary>
		///     Implementiert die Click-Mouse-Logik
		/// </summary>
		protected override void OnClick(EventArgs e)
		{
			if ( !ReadOnly )
			{
				// Clicks that arrive without mouse data do not toggle; only a left-button mouse
				// click does.
				MouseEventArgs args = e as MouseEventArgs;
				if (args != null)
				{
					if (args.Button == System.Windows.Forms.MouseButtons.Left)
					{
						Expanded = !Expanded;
					}
				}
			}
			// The base handler runs even when read-only, unlike the Linked and Pinned labels, so
			// Click subscribers are always notified.
			base.OnClick(e);
		}
	}
}
