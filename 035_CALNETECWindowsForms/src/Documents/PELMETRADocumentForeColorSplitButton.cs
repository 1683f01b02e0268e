/*
 * A toolbar split button that holds a selected color and a selection type, and opens
 * PELMETRADocumentColorPopupForm as its drop-down. Two subclasses fix the type to text color or
 * fill color and set the button image. Assigning SelectedColor raises SelectedColorChanged on
 * every assignment, while ReadSelectedColor stores a color without raising it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Colors;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ToolStrips;

namespace CALNETEC.Windows.Forms.Documents
{
	public abstract class PELMETRADocumentColorSplitButton : PELMETRAToolStripSplitDropDownButton, IE2KDocumentColorSplitButton, IE2KDropDownBase
	{
		/// <summary>
		/// Decides the popup's palette and which system color its top label sends; only the
		/// subclass constructors set it.
		/// </summary>
		private ColorSelectionType _selectionType;

		/// <summary>
		/// Handlers are kept in the component's Events list under a key object owned by this
		/// instance, not in a delegate field.
		/// </summary>
		public event PELMETRAColorSelectedEventHandler SelectedColorChanged
		{
			add { Events.AddHandler( _eventKeySelectedColorChanged, value ); }
			remove { Events.RemoveHandler( _eventKeySelectedColorChanged, value ); }
		}

		/// <summary>
		/// True when at least one handler is attached.
		/// </summary>
		protected bool IsHookedSelectedColorChanged()
		{
			return Events[ _eventKeySelectedColorChanged ] != null;
		}

		/// <summary>
		/// The delegate is read into a local once, so the null check and the call use the same
		/// value.
		/// </summary>
		void RaiseSelectedColorChanged( object ySender, PELMETRAColorSelectedEventArgs yArgs )
		{
			PELMETRAColorSelectedEventHandler h;
			h = ( PELMETRAColorSelectedEventHandler ) Events[ _eventKeySelectedColorChanged ];
			if ( h != null )
			{
				h( ySender, yArgs );
			}
		}

		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public ColorSelectionType SelectionType
		{
			get { return _selectionType; }
			protected set { _selectionType = value; }
		}

		/// <summary>
		/// The selected color.
		/// </summary>
		/// <remarks>
		/// Will trigger event <see cref="SelectedColorChanged"/> 
		/// </remarks>
		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public Color SelectedColor
		{
			get { return _selectedColor; }
			// Raises the event even when the value is unchanged; the popup's swatch and top-label
			// clicks both set the color through here.
			set
			{
				_selectedColor = value;
				RaiseSelectedColorChanged( this, new PELMETRAColorSelectedEventArgs( _selectedColor ) );
			}
		}

		/// <summary>
		/// Ensures that <see cref="SelectedColorChanged"/> will not be triggered due by this function.
		/// </summary>
		/// <param name="yColor">The color.</param>
		public void ReadSelectedColor( Color yColor )
		{
			_selectedColor = yColor;
		}

		/// <summary>
		/// Its identity alone serves as the event key; each button gets its own.
		/// </summary>
		private object _eventKeySelectedColorChanged = new object();
		/// <summary>
		/// Stays Empty until a color is set or read in.
		/// </summary>
		private Color _selectedColor = Color.Empty;

		public PELMETRADocumentColorSplitButton()
		{
			AvailableDropdownSource = PELMETRAToolStripSplitDropDownSource.DropDownButton;
			Text = "";
			DisplayStyle = ToolStripItemDisplayStyle.Image;
		}

		/// <summary>
		/// A new popup is built each time; its constructor reads SelectionType and SelectedColor,
		/// so both must be set before it opens.
		/// </summary>
		protected override PELMETRADropDownPopupFormBase OnPELMETRADropDownCreatePopupForm( PELMETRAToolStripSplitDropDownSource ySource )
		{
			return new PELMETRADocumentColorPopupForm( this );
		}

		[Serializable]
		public enum ColorListType
		{
			Standard = 0,
			KnownColors = 1,
		}

		[Serializable]
		public enum ColorSelectionType
		{
			ForeColor = 0,
			BackColor = 1,
		}
	}

	public class PELMETRADocumentForeColorSplitButton : PELMETRADocumentColorSplitButton
	{
		public PELMETRADocumentForeColorSplitButton()
		{
			// The type must be set here, before any popup is created, because the popup chooses
			// its palette from it.
			SelectionType = ColorSelectionType.ForeColor;
			if ( CALNETECRunMode.Active )
			{
				Image = ImageListStatifier.GetEnsuredImage( PELMETRAImageNames.FORMAT.ForeColor );
			}
		}
	}

	public class PELMETRADocumentBackColorSplitButton : PELMETRADocumentColorSplitButton
	{
		public PELMETRADocumentBackColorSplitButton()
		{
			SelectionType = ColorSelectionType.BackColor;
			if ( CALNETECRunMode.Active )
			{
				Image = ImageListStatifier.GetEnsuredImage( PELMETRAImageNames.FORMAT.BackColor );
			}
		}
	}
}
