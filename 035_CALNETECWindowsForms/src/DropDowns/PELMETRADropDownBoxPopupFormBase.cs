/*
 * A borderless, topmost popup form that a drop-down box shows as its list. It may hold the owning
 * drop-down, and when it does it forwards the opened, closing and closed steps to it through the
 * IE2KDropDownBox interface. The expected order is to construct it with the owner and call
 * PELMETRAShowDropDownFormOnTop, which shows the form, sizes it from the owner through
 * PELMETRADropDownBoxFormLayout, activates it and then tells the owner. Closing goes through
 * OnFormClosing and OnFormClosed, which run the base logic first and the owner second. It also
 * declares a family of events kept in the base Events list, each with its own key object, an
 * IsHooked check and a private Raise helper.
 */
namespace CALNETEC.Windows.Forms.DropDowns
{
    using System.Windows.Forms;
    using System.ComponentModel;
    using System;

    using CALNETEC.Windows.Forms.Forms;

    public class PELMETRADropDownBoxPopupFormBase : PELMETRAPopupFormBase
    {
        private System.ComponentModel.IContainer components;


        /// <summary>
        /// The owning drop-down; only the one-argument constructor sets it. It is the null check
        /// that guards every owner notification, but it is passed unchecked to the layout helper.
        /// </summary>
        protected PELMETRADropDownBoxBaseBase _sourceDropDown = null;

        /// <summary>
        /// Gives access to the owner's interface members such as OnPELMETRAAfterDropDownFormOpened;
        /// null when the parameterless constructor was used.
        /// </summary>
        protected IE2KDropDownBox SourceDropDownViaIFC
        {
            get { return _sourceDropDown; }
        }


        /// <summary>
        /// Handler key used by the ComboKeyUp event further down; for each event, add, remove,
        /// IsHooked and Raise all read the same key field.
        /// </summary>
        private object _eventKeyComboKeyUp = new object();
        [Category("PELMETRADropDown")]
        public event System.Windows.Forms.KeyEventHandler ComboKeyDown
        {
            // AddHandler combines delegates under the key, so several subscribers chain and run in
            // the order they were added.
            add { base.Events.AddHandler(_eventKeyComboKeyDown, value); }
            remove { base.Events.RemoveHandler(_eventKeyComboKeyDown, value); }
        }
        /// <summary>
        /// True when any ComboKeyDown handler is registered.
        /// </summary>
        protected bool IsHookedComboKeyDown()
        {
            return (base.Events[_eventKeyComboKeyDown] != null);
        }
        private void RaiseComboKeyDown(object ySender, System.Windows.Forms.KeyEventArgs yArgs)
        {
            // The 'as' cast yields null if the stored delegate is of another type, and then
            // nothing is invoked; every Raise helper in this class follows this pattern.
            System.Windows.Forms.KeyEventHandler tEventHandler = base.Events[_eventKeyComboKeyDown] as System.Windows.Forms.KeyEventHandler;
            if (tEventHandler != null)
            {
                tEventHandler(ySender, yArgs);
            }
        }
        /// <summary>
        /// Handler key used by ComboKeyDown above; field initializers run before the constructor,
        /// so it exists before any subscription.
        /// </summary>
        private object _eventKeyComboKeyDown = new object();
        [Category("PELMETRADropDown")]
        public event System.Windows.Forms.KeyEventHandler ComboKeyUp
        {
            add { base.Events.AddHandler(_eventKeyComboKeyUp, value); }
            remove { base.Events.RemoveHandler(_eventKeyComboKeyUp, value); }
        }
        protected bool IsHookedComboKeyUp()
        {
            return (base.Events[_eventKeyComboKeyUp] != null);
        }
        private void RaiseComboKeyUp(object ySender, System.Windows.Forms.KeyEventArgs yArgs)
        {
            System.Windows.Forms.KeyEventHandler tEventHandler = base.Events[_eventKeyComboKeyUp] as System.Windows.Forms.KeyEventHandler;
            if (tEventHandler != null)
            {
                tEventHandler(ySender, yArgs);
            }
        }
        /// <summary>
        /// Uses the WinForms PopupEventHandler, so handlers receive PopupEventArgs.
        /// </summary>
        private object _eventKeyToolTipPopup = new object();
        [Category("PELMETRADropDown")]
        public event PopupEventHandler ToolTipPopup
        {
            add { base.Events.AddHandler(_eventKeyToolTipPopup, value); }
            remove { base.Events.RemoveHandler(_eventKeyToolTipPopup, value); }
        }
        protected bool IsHookedToolTipPopup()
        {
            return (base.Events[_eventKeyToolTipPopup] != null);
        }
        private void RaiseToolTipPopup(object ySender, PopupEventArgs yArgs)
        {
            PopupEventHandler tEventHandler = base.Events[_eventKeyToolTipPopup] as PopupEventHandler;
            if (tEventHandler != null)
            {
                tEventHandler(ySender, yArgs);
            }
        }
        /// <summary>
        /// Key and accessors for a plain EventHandler notification about the drop-down style.
        /// </summary>
        private object _eventKeyDropDownStyleChanged = new object();
        [Category("PELMETRADropDown")]
        public event System.EventHandler DropDownStyleChanged
        {
            add { base.Events.AddHandler(_eventKeyDropDownStyleChanged, value); }
            remove { base.Events.RemoveHandler(_eventKeyDropDownStyleChanged, value); }
        }
        protected bool IsHookedDropDownStyleChanged()
        {
            return (base.Events[_eventKeyDropDownStyleChanged] != null);
        }
        private void RaiseDropDownStyleChanged(object ySender, System.EventArgs yArgs)
        {
            System.EventHandler tEventHandler = base.Events[_eventKeyDropDownStyleChanged] as System.EventHandler;
            if (tEventHandler != null)
            {
                tEventHandler(ySender, yArgs);
            }
        }
        /// <summary>
        /// Key and accessors for a plain EventHandler notification about read-only state.
        /// </summary>
        private object _eventKeyReadOnlyChanged = new object();
        [Category("PELMETRADropDown")]
        public event System.EventHandler ReadOnlyChanged
        {
            add { base.Events.AddHandler(_eventKeyReadOnlyChanged, value); }
            remove { base.Events.RemoveHandler(_eventKeyReadOnlyChanged, value); }
        }
        protected bool IsHookedReadOnlyChanged()
        {
            return (base.Events[_eventKeyReadOnlyChanged] != null);
        }
        private void RaiseReadOnlyChanged(object ySender, System.EventArgs yArgs)
        {
            System.EventHandler tEventHandler = base.Events[_eventKeyReadOnlyChanged] as System.EventHandler;
            if (tEventHandler != null)
            {
                tEventHandler(ySender, yArgs);
            }
        }

        /// <summary>
        /// Selection-change notification; it carries no data, so handlers must read the selection
        /// from the sender.
        /// </summary>
        private object _eventKeyPELMETRADropDownSelectionChanged = new object();
        [Category("PELMETRADropDownForm")]
        public event EventHandler PELMETRADropDownSelectionChanged
        {
            add { base.Events.AddHandler(_eventKeyPELMETRADropDownSelectionChanged, value); }
            remove { base.Events.RemoveHandler(_eventKeyPELMETRADropDownSelectionChanged, value); }
        }
        protected bool IsHookedPELMETRADropDownSelectionChanged()
        {
            return (base.Events[_eventKeyPELMETRADropDownSelectionChanged] != null);
        }
        private void RaisePELMETRADropDownSelectionChanged(object ySender, System.EventArgs yArgs)
        {
            System.EventHandler tEventHandler = base.Events[_eventKeyPELMETRADropDownSelectionChanged] as System.EventHandler;
            if (tEventHandler != null)
            {
                tEventHandler(ySender, yArgs);
            }
        }

        /// <summary>
        /// Unlike the closed and opening events, this one carries PELMETRADropDownFormEventArgs.
        /// </summary>
        private object _eventKeyPELMETRAAfterDropDownFormOpened = new object();
        [Category("PELMETRADropDownForm")]
        public event PELMETRADropDownFormEventHandler PELMETRAAfterDropDownFormOpened
        {
            add { base.Events.AddHandler(_eventKeyPELMETRAAfterDropDownFormOpened, value); }
            remove { base.Events.RemoveHandler(_eventKeyPELMETRAAfterDropDownFormOpened, value); }

        }
        protected bool IsHookedPELMETRAAfterDropDownFormOpened()
        {
            return (base.Events[_eventKeyPELMETRAAfterDropDownFormOpened] != null);
        }
        private void RaisePELMETRAAfterDropDownFormOpened(object ySender, PELMETRADropDownFormEventArgs yArgs)
        {
            PELMETRADropDownFormEventHandler tEventHandler = base.Events[_eventKeyPELMETRAAfterDropDownFormOpened] as PELMETRADropDownFormEventHandler;
            if (tEventHandler != null)
            {
                tEventHandler(ySender, yArgs);
            }
        }

        /// <summary>
        /// Also typed with PELMETRADropDownFormEventArgs, matching the opened event.
        /// </summary>
        private object _eventKeyPELMETRABeforeDropDownFormClosing = new object();
        [Category("PELMETRADropDownForm")]
        public event PELMETRADropDownFormEventHandler PELMETRABeforeDropDownFormClosing
        {
            add { base.Events.AddHandler(_eventKeyPELMETRABeforeDropDownFormClosing, value); }
            remove { base.Events.RemoveHandler(_eventKeyPELMETRABeforeDropDownFormClosing, value); }
        }

        protected bool IsHookedPELMETRABeforeDropDownFormClosing()
        {
            return (base.Events[_eventKeyPELMETRABeforeDropDownFormClosing] != null);
        }
        private void RaisePELMETRABeforeDropDownFormClosing(object ySender, PELMETRADropDownFormEventArgs yArgs)
        {
            PELMETRADropDownFormEventHandler tEventHandler = base.Events[_eventKeyPELMETRABeforeDropDownFormClosing] as PELMETRADropDownFormEventHandler;
            if (tEventHandler != null)
            {
                tEventHandler(ySender, yArgs);
            }
        }

        /// <summary>
        /// Plain EventArgs; handlers get no reference to the form except through the sender.
        /// </summary>
        private object _eventKeyPELMETRAAfterDropDownFormClosed = new object();
        [Category("PELMETRADropDownForm")]
        public event EventHandler  PELMETRAAfterDropDownFormClosed
        {
            add { base.Events.AddHandler(_eventKeyPELMETRAAfterDropDownFormClosed, value); }
            remove { base.Events.RemoveHandler(_eventKeyPELMETRAAfterDropDownFormClosed, value); }
        }
        protected bool IsHookedPELMETRAAfterDropDownFormClosed()
        {
            return (base.Events[_eventKeyPELMETRAAfterDropDownFormClosed] != null);
        }
        private void RaisePELMETRAAfterDropDownFormClosed(object ySender, System.EventArgs yArgs)
        {
            System.EventHandler tEventHandler = base.Events[_eventKeyPELMETRAAfterDropDownFormClosed] as System.EventHandler;
            if (tEventHandler != null)
            {
                tEventHandler(ySender, yArgs);
            }
        }

        /// <summary>
        /// Plain EventArgs, like the closed event.
        /// </summary>
        private object _eventKeyPELMETRABeforeDropDownFormOpening = new object();
        [Category("PELMETRADropDownForm")]
        public event EventHandler PELMETRABeforeDropDownFormOpening
        {
            add { base.Events.AddHandler(_eventKeyPELMETRABeforeDropDownFormOpening, value); }
            remove { base.Events.RemoveHandler(_eventKeyPELMETRABeforeDropDownFormOpening, value); }

        }
        protected bool IsHookedPELMETRABeforeDropDownFormOpening()
        {
            return (base.Events[_eventKeyPELMETRABeforeDropDownFormOpening] != null);
        }
        private void RaisePELMETRABeforeDropDownFormOpening(object ySender, System.EventArgs yArgs)
        {
            System.EventHandler tEventHandler = base.Events[_eventKeyPELMETRABeforeDropDownFormOpening] as System.EventHandler;
            if (tEventHandler != null)
            {
                tEventHandler(ySender, yArgs);
            }
        }

        /// <summary>
        /// This constructor runs InitializeComponent through the parameterless constructor and
        /// then stores the owning drop-down.
        /// </summary>
        public PELMETRADropDownBoxPopupFormBase(PELMETRADropDownBoxBaseBase ySourceDropDownBase) : this()
        {
            // Passing null leaves the form in the same state as the parameterless constructor,
            // with all owner notifications skipped.
            _sourceDropDown = ySourceDropDownBase;
        }

        public PELMETRADropDownBoxPopupFormBase()
        {
            // Only the designer setup runs here; _sourceDropDown stays null.
            this.InitializeComponent();
        }

        #region DropDown-Layout
        /// <summary>
        /// Overridable sizing step that hands this form and the owner, which may be null, to the
        /// shared layout helper.
        /// </summary>
        protected virtual void OnDropDownSetSize()
        {
            PELMETRADropDownBoxFormLayout.DropDownSetSize(this, _sourceDropDown);
        }
        #endregion


        /// <summary>
        /// Makes the same layout call as OnDropDownSetSize; PELMETRAShowDropDownFormOnTop calls it
        /// after Show, so sizing happens once the form has a handle.
        /// </summary>
        protected virtual void OnDropDownCheckSize()
        {
            PELMETRADropDownBoxFormLayout.DropDownSetSize(this, _sourceDropDown);
        }


        /// <summary>
        /// Borderless, no control box, not in the taskbar, topmost, with a manual start position so
        /// the caller sets Location; KeyPreview lets the form see keys before its child controls,
        /// and the 1x1 minimum lets layout shrink it freely.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PELMETRADropDownBoxPopupFormBase
            // 
            this.BackColor = System.Drawing.Color.Red;
            this.ClientSize = new System.Drawing.Size(10, 10);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(1, 1);
            this.Name = "PELMETRADropDownBoxPopupFormBase";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.TopMost = true;
            this.ResumeLayout(false);

        }


        protected override void Dispose(bool disposing)
        {
            // Disposes the base first, then the designer component container if one was created.
            base.Dispose(disposing);
            if (this.components != null)
            {
                this.components.Dispose();
            }
        }

        /// <summary>
        /// The order is topmost, show, resize, bring to front, activate, then notify the owner, so
        /// the owner sees a visible, sized and focused form.
        /// </summary>
        public void PELMETRAShowDropDownFormOnTop()
        {
            this.TopMost = true;
            base.Show();


            this.OnDropDownCheckSize();

            this.BringToFront();
            this.Activate();

            // Skipped when the parameterless constructor was used.
            if (_sourceDropDown != null)
            {
                // Wraps this form so the owner can reach it through PopupForm.
                this.SourceDropDownViaIFC.OnPELMETRAAfterDropDownFormOpened(new PELMETRADropDownBoxPopupFormEventArgs(this));
            }

        }

        protected override void OnFormClosed(System.Windows.Forms.FormClosedEventArgs e)
        {
            // The base call raises this form's own FormClosed event before the owner is told.
            base.OnFormClosed(e);
            if (_sourceDropDown != null)
            {
                this.SourceDropDownViaIFC.OnPELMETRADropDownFormClosed(e);
            }
        }

        protected override void OnFormClosing(System.Windows.Forms.FormClosingEventArgs e)
        {
            // The form's own FormClosing handlers run first and may set e.Cancel; the owner then
            // receives the same args object and can read or change Cancel.
            base.OnFormClosing(e);
            if (_sourceDropDown != null)
            {
                this.SourceDropDownViaIFC.OnPELMETRADropDownFormClosing(e);
            }

        }

    }

    /// <summary>
    /// Event args for the popup that expose the wrapped form with its popup type.
    /// </summary>
    public class PELMETRADropDownBoxPopupFormEventArgs : PELMETRAFormEventArgs
    {
        public PELMETRADropDownBoxPopupFormBase PopupForm
        {
            // The 'as' cast returns null if the stored Form is not a popup form base.
            get { return this.Form as PELMETRADropDownBoxPopupFormBase; }
        }

        public PELMETRADropDownBoxPopupFormEventArgs(PELMETRADropDownBoxPopupFormBase yForm) : base(yForm)
        { }
    }



}
