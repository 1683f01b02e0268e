/*
 * Header strip for the term popup, with a search box filling the left side and a show-all button
 * docked on the right. A search starts when typing pauses long enough for the box's delayed
 * text-changed event, when the button is pressed (searching for "*"), or when StartTextSearch is
 * called with given text. The box's StartSearchTriggered event is re-raised as SearchTextTriggered
 * with this header as sender, so the actual search is done by whoever listens to the header.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.TextBoxes;

#endregion

namespace CALNETEC.Windows.Forms.Gendering
{
    #region PELMETRATermSelectionDropDownHeaderControl

    public partial class PELMETRATermSelectionDropDownHeaderControl : PELMETRAUserControl
    {
        #region Events

        /// <summary>
        /// Handlers are stored in the component's Events list under this key object and are raised
        /// by RaiseSearchTextTriggered.
        /// </summary>
        private Object _eventKeySearchTextTriggered = new Object();
        [Category("PELMETRATermSelectionDropDownHeaderControl")]
        public event PELMETRASearchTextBoxEventHandler SearchTextTriggered
        {
            add { Events.AddHandler(_eventKeySearchTextTriggered, value); }
            remove { Events.RemoveHandler(_eventKeySearchTextTriggered, value); }
        }
        protected bool IsHookedSearchTextTriggered()
        {
            return (Events[_eventKeySearchTextTriggered] != null);
        }
        /// <summary>
        /// Looks the delegate up at call time; nothing happens when no handler is attached.
        /// </summary>
        private void RaiseSearchTextTriggered(Object ySender, PELMETRASearchTextBoxEventArgs yArgs)
        {
            PELMETRASearchTextBoxEventHandler xEventHandler = (PELMETRASearchTextBoxEventHandler)Events[_eventKeySearchTextTriggered];
            if (xEventHandler != null) xEventHandler(ySender, yArgs);
        }

        private Object _eventKeyPELMETRASettingsChanged = new Object();
        [Category("PELMETRATermSelectionDropDownHeaderControl")]
        public event EventHandler PELMETRASettingsChanged
        {
            add { Events.AddHandler(_eventKeyPELMETRASettingsChanged, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRASettingsChanged, value); }
        }
        protected bool IsHookedPELMETRASettingsChanged()
        {
            return (Events[_eventKeyPELMETRASettingsChanged] != null);
        }
        private void RaisePELMETRASettingsChanged(Object ySender, EventArgs yArgs)
        {
            EventHandler xEventHandler = (EventHandler)Events[_eventKeyPELMETRASettingsChanged];
            if (xEventHandler != null) xEventHandler(ySender, yArgs);
        }

        private Object _eventKeyMenuItemClicked = new Object();
        [Category("PELMETRATermSelectionDropDownHeaderControl")]
        public event PELMETRAStringSelectedEventHandler MenuItemClicked
        {
            add { Events.AddHandler(_eventKeyMenuItemClicked, value); }
            remove { Events.RemoveHandler(_eventKeyMenuItemClicked, value); }
        }
        protected bool IsHookedMenuItemClicked()
        {
            return (Events[_eventKeyMenuItemClicked] != null);
        }
        private void RaiseMenuItemClicked(Object ySender, PELMETRAStringSelectedEventArgs yArgs)
        {
            PELMETRAStringSelectedEventHandler xEventHandler = (PELMETRAStringSelectedEventHandler)Events[_eventKeyMenuItemClicked];
            if (xEventHandler != null) xEventHandler(ySender, yArgs);
        }

        #endregion

        #region Constructor
        /// <summary>
        /// In active run mode the prompt text and search box settings from InitializeComponent are
        /// set again, so the run-time prompt replaces the designer one.
        /// </summary>
        public PELMETRATermSelectionDropDownHeaderControl()
        {
            InitializeComponent();

            if (CALNETECRunMode.Active)
            {
                ctlSearchTextBox.AttachToEditContextMenu = false;

                ctlSearchTextBox.PromptText = "<Suchausdruck (min 3 Zeichen)>";
                ctlSearchTextBox.ClearIconVisible = true;
            }
        }
        #endregion

        #region Browsable Properties

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SearchText
        {
            get { return ctlSearchTextBox.Text; }
            set { ctlSearchTextBox.Text = value; }
        }

        #endregion

        #region Attentions
        /// <summary>
        /// The text is assigned first so that the search started next uses the new text.
        /// </summary>
        public void StartTextSearch(string yText)
        {
            this.SearchText=    yText ;
            this.ctlSearchTextBox.PELMETRAStartSearch();
        }
        public void SearchTextFocus()
        {
            ctlSearchTextBox.Focus();
        }
        public void SearchTextClear()
        {
            ctlSearchTextBox.Clear();
        }
        /// <summary>
        /// Forwards the search box's event args unchanged but with the header as sender, so
        /// listeners see the header rather than the inner text box.
        /// </summary>
        private void ctlSearchTextBox_StartSearchTriggered(object sender, PELMETRASearchTextBoxEventArgs e)
        {
            RaiseSearchTextTriggered(this,e);
        }

        #endregion
        /// <summary>
        /// Fires only after typing pauses for the delay set in InitializeComponent, so a search
        /// starts per pause instead of per keystroke.
        /// </summary>
        private void ctlSearchTextBox_DelayedTextChanged(object sender, EventArgs e)
        {
            this. ctlSearchTextBox.PELMETRAStartSearch();
        }

        /// <summary>
        /// Shows every term by searching for "*"; the search box keeps showing "*" afterwards.
        /// </summary>
        private void btnShowAll_Click(object sender, EventArgs e)
        {
            ctlSearchTextBox.Text = "*";
            this.ctlSearchTextBox.PELMETRAStartSearch();
        }
    }
    #endregion
}
