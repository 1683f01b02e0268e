/*
 * Two event-argument types that let handlers answer a document control. Both inherit the Handled
 * flag from HandledEventArgs. The information event starts empty, and a handler fills it through
 * SetDocumentInformation, which sets Handled at the same moment. The capabilities event starts
 * with a full set of allowed menu, GUI, status, sidebar and text-style elements. Every value has a
 * public setter, so handlers can replace what the raiser reads back afterwards.
 */
using System;
using System.ComponentModel;
using CALNETEC.Common.Document;
using CALNETEC.Windows.Forms.RTFTextBoxes;

namespace CALNETEC.Windows.Forms.Documents
{
	[Serializable()]
	public class PELMETRADocumentInformationEventArgs : HandledEventArgs 
	{
		/// <summary>
		/// Stays null until a handler calls SetDocumentInformation.
		/// </summary>
		private PELMETRADocumentInformation _documentInformation;

		public PELMETRADocumentInformationEventArgs() 
		{
		}

		/// <summary>
		/// Storing the information and setting Handled together means a raiser can test Handled
		/// alone to know whether DocumentInformation was supplied. Calling this again replaces the
		/// earlier value, and Handled stays true.
		/// </summary>
		public void SetDocumentInformation(PELMETRADocumentInformation yDocumentInformation)
		{
			this._documentInformation = yDocumentInformation;
			this.Handled = true;
		}

		public PELMETRADocumentInformation DocumentInformation
		{
			get { return _documentInformation; }
		}

	}
	/// <summary>
	/// Unlike the information event, nothing in this class sets Handled. Any handler that wants to
	/// mark the event as handled must set it itself.
	/// </summary>
	[Serializable()]
	public class PELMETRADocumentGUICapabilitiesEventArgs : HandledEventArgs 
	{
		#region Private Member Variables

        private PELMETRADocumentGUIAvailableElements _avaliableGUIElements;
        private PELMETRADocumentMenuAvailableElements _avaliableMenuElements;
        private PELMETRADocumentMenuExtendedElements _avaliableExtendedMenuElements;
        private PELMETRADocumentStatusAvailableElements _avaliableStatusElements;
        private PELMETRADocumentSideBarElements _availableSideBarElements;
        private PELMETRARichTextBoxFontStyles _availAbleFontStyles;
        private PELMETRARichTextBoxAlignmentStyles _availAbleAlignmentStyles;
		private PELMETRARichTextBoxExtendedStyles _availAbleExtendedStyles;

		#endregion	
	
		
		/// <summary>
		/// The parameters put alignment styles before font styles, while the fields and properties
		/// list fonts first. Each argument is stored unchanged in the field of its own type.
		/// </summary>
		public PELMETRADocumentGUICapabilitiesEventArgs(
			PELMETRADocumentGUIAvailableElements yAvailableGUIElements,
			PELMETRADocumentMenuAvailableElements yAvailableMenuElements,
            PELMETRADocumentMenuExtendedElements yExtendedMenuElements,
			PELMETRADocumentStatusAvailableElements yAvailableStatusElements,
            PELMETRADocumentSideBarElements yAvailableSideBarElements,
			PELMETRARichTextBoxAlignmentStyles yAligmentStyles,
			PELMETRARichTextBoxFontStyles yFontStyles ,
			PELMETRARichTextBoxExtendedStyles yExtendedStyles) 
		{
            _avaliableGUIElements = yAvailableGUIElements;
            _avaliableMenuElements = yAvailableMenuElements;
            _avaliableExtendedMenuElements = yExtendedMenuElements;
            _avaliableStatusElements = yAvailableStatusElements;
            _availableSideBarElements = yAvailableSideBarElements;
            _availAbleAlignmentStyles = yAligmentStyles;
            _availAbleFontStyles = yFontStyles;
            _availAbleExtendedStyles = yExtendedStyles;
		}
		
		/// <summary>
		/// Each property below is a plain read/write wrapper around its field. A handler changes
		/// what the raiser sees by assigning a new value.
		/// </summary>
		public PELMETRADocumentGUIAvailableElements AvaliableGUIElements
		{
			get { return _avaliableGUIElements; }
			set	{ _avaliableGUIElements  = value; }
		}
		
		public PELMETRADocumentMenuAvailableElements AvaliableMenuElements
		{
			get { return _avaliableMenuElements; }
			set	{ _avaliableMenuElements  = value; }
		}

        public PELMETRADocumentMenuExtendedElements AvaliableExtendedMenuElements
        {
            get { return _avaliableExtendedMenuElements; }
            set { _avaliableExtendedMenuElements = value; }
        }
		
		public PELMETRADocumentStatusAvailableElements AvaliableStatusElements
		{
			get { return _avaliableStatusElements; }
			set	{ _avaliableStatusElements  = value; }
		}

        public PELMETRADocumentSideBarElements AvailableSideBarElements
        {
            get { return _availableSideBarElements; }
            set { _availableSideBarElements = value; }
        }

        public PELMETRARichTextBoxFontStyles AvailAbleFontStyles
		{
            get { return _availAbleFontStyles; }
            set { _availAbleFontStyles = value; }
		}

        public PELMETRARichTextBoxAlignmentStyles AvailAbleAlignmentStyles
		{
            get { return _availAbleAlignmentStyles; }
            set { _availAbleAlignmentStyles = value; }
		}

        public PELMETRARichTextBoxExtendedStyles AvailAbleExtendedStyles
		{
            get { return _availAbleExtendedStyles; }
            set { _availAbleExtendedStyles = value; }
		}
	}
}
