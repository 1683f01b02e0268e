#region Using Directives
using System;
using System.Windows.Forms;
using CALNETEC.Common;
#endregion

namespace CALNETEC.Windows.Forms.DropDowns {
	/// <summary>
	/// The DropDownBase interface is used for PELMETRADropDownBox Extendee Controls, like PELMETRAMultiLineTextbox and PELMETRATreeBox
	/// </summary>
	public interface IE2KDropDownBase {

		/// <summary>
		/// Called by the drop-down box around the popup's lifetime: opened, then closing, then
		/// closed.
		/// </summary>
		void OnHandlePELMETRADropDownFormOpened( PELMETRADropDownFormEventArgs e );
		void OnHandlePELMETRADropDownFormClosing( PELMETRADropDownFormEventArgs e );
		void OnHandlePELMETRADropDownFormClosed( EventArgs e );

		/// <summary>
		/// Raised when the selection inside the popup changes, which may happen while the popup
		/// stays open.
		/// </summary>
		void OnHandlePELMETRADropDownSelectionChanged();

		/// <summary>
		/// Size limits the popup layout reads. Minimums should not be larger than the matching
		/// maximums.
		/// </summary>
		int DropDownTextBoxWidth { get; }
		int DropDownWidth { get; }
		int DropDownHeight { get; }
		int DropDownMaximumHeight { get; }
		int DropDownMinimumHeight { get; }
		int DropDownMaximumWidth { get; }
		int DropDownMinimumWidth { get; }

		/// <summary>
		/// When true, the popup width is bounded by CurrentParentWidth.
		/// </summary>
		bool LimitPopupToParentWidth { get; }
		int CurrentParentWidth { get; }
	}

	/// <summary>
	/// The DropDownBox interface is used mainly for PELMETRADropDownBox internal use
	/// </summary>
	public interface IE2KDropDownBox {
		#region Extendee Stuff for Drop Down Behaviour
		/// <summary>
		/// Hooks for controls that host the popup. Opening raises Before and then After, and
		/// closing raises Closing and then Closed.
		/// </summary>
		bool IsDropDownOpen();
		PELMETRADropDownBoxFormLayout DropDownFormLayout { get; }

		/// <summary>
		/// These are methods here, while IE2KDropDownBase exposes the same names as properties.
		/// </summary>
		int CurrentParentWidth();
		int DropDownTextBoxWidth();

		void OnPELMETRABeforeDropDownFormOpening( PELMETRADropDownBoxPopupFormEventArgs e );
		void OnPELMETRAAfterDropDownFormOpened( PELMETRADropDownBoxPopupFormEventArgs e );
		void OnPELMETRADropDownFormClosing( System.Windows.Forms.FormClosingEventArgs e );
		void OnPELMETRADropDownFormClosed( System.Windows.Forms.FormClosedEventArgs e );
		void OnPELMETRADropDownSelectionChanged();
		#endregion
	}

	/// <summary>
	/// The IE2KDropDownPopupFormBase is used for internal DropDown Form usage
	/// </summary>
	public interface IE2KDropDownPopupFormBase {
		/// <summary>
		/// Stack of states that decides whether the popup closes when it loses focus. Pushing a
		/// state keeps it open during nested work.
		/// </summary>
		StatusStack CloseOnLeave { get; }
	}

}
