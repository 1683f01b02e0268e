/*
 * Extender component that gives every Control a ShowToolTipForm flag and, at run time, pops up a
 * form below a flagged control when the mouse hovers over it. The form is not built here: a hover
 * raises RetrieveToolTopFom and shows whatever PELMETRAToolTipBaseForm a handler puts in the event
 * args. One form and one associated control are tracked at a time. The form reference is dropped
 * when the form closes, and the form is closed when the user clicks on or leaves the control while
 * the cursor is outside the form.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Common;
using System.ComponentModel;
using System.Drawing;

namespace CALNETEC.Windows.Forms.ToolTips
{
    /// <summary>
    /// Este componente muestra un formulario sobre el control que le asignemos a través de la
    /// propiedad 'ShowToolTipForm'.
    /// El formulario se debe retornar a través del evento RetrieveToolTopFom que crearemos desde el cliente.
    /// </summary>
    [ProvideProperty("ShowToolTipForm", typeof(Control))]
    [Category("PELMETRAToolTipForm")]
    public class PELMETRAToolTipFormController : Component, IExtenderProvider
    {
        /// <summary>
        /// Holds the open form, or null; the FormClosed handler resets it, so the next hover asks
        /// the handlers for a fresh form.
        /// </summary>
        private PELMETRAToolTipBaseForm _toolTipForm;
        private Control _associatedControl;

        /// <summary>
        /// Handlers are kept in Component.Events under a private key object instead of a delegate
        /// field.
        /// </summary>
        public event PELMETRARetrieveToolTipFormEventHandler RetrieveToolTopFom
        {
            add
            {
                this.Events.AddHandler(_eventKeyRetrieveToolTopFom, value);
            }

            remove
            {
                this.Events.RemoveHandler(_eventKeyRetrieveToolTopFom, value);
            }
        }

        protected bool IsHookedRetrieveToolTopFom()
        {
            return this.Events[_eventKeyRetrieveToolTopFom] != null;
        }

        private void RaiseRetrieveToolTopFom(object ySender, PELMETRARetrieveToolTipFormEventArgs yArgs)
        {
            PELMETRARetrieveToolTipFormEventHandler eh = Events[_eventKeyRetrieveToolTopFom] as PELMETRARetrieveToolTipFormEventHandler;
            if (eh != null)
            {
                eh(ySender, yArgs);
            }
        }

        /// <summary>
        /// Define si un determinado control mostrará el formulario de 'tooltip'
        /// </summary>
        [DefaultValue(false)]
        [Category("PELMETRAToolTipFormProvider")]
        public bool GetShowToolTipForm(Control yControl)
        {
            // Controls never passed to SetShowToolTipForm report false.
            return (_htControls.ContainsKey(yControl)? _htControls[yControl] : false);
        }

        /// <summary>
        /// Determina si un control tendrá o no la posibilidad de mostrar un 'tooltip' a través de este componente.
        /// </summary>
        [DefaultValue(false)]
        [Category("PELMETRAToolTipFormProvider")]
        public void SetShowToolTipForm(Control yControl, bool yValue)
        {
            _htControls[yControl] = yValue;
            if (CALNETEC.Common.CALNETECRunMode.Active)
            {
                // Removing the handler first stops repeated calls with true from attaching it
                // twice; with false the control ends up with no hover handler. Outside run mode
                // only the flag is stored.
                yControl.MouseHover -= new EventHandler(yControl_MouseHover);
                if (yValue)
                    yControl.MouseHover += new EventHandler(yControl_MouseHover);
            }
        }

        private Object _eventKeyRetrieveToolTopFom = new Object();
        private HashtableEx<Control, bool> _htControls = new HashtableEx<Control, bool>();

        public PELMETRAToolTipFormController()
        {
        }

        public PELMETRAToolTipFormController(IContainer container)
        {
            // Registering with the container makes the container dispose this component along with
            // it.
            container.Add(this);
        }

        ~PELMETRAToolTipFormController()
        {
            // Dispose(false) skips all the managed cleanup below.
            Dispose(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_toolTipForm != null)
                {
                    _toolTipForm.Close();
                    _toolTipForm = null;
                }
                if (_associatedControl != null)
                {
                    _associatedControl.MouseClick -= _associatedControl_MouseClick;
                    _associatedControl.MouseLeave -= _associatedControl_MouseLeave;
                    _associatedControl = null;
                }
                if (_htControls != null)
                    _htControls.Clear();
                // After disposal the map is null, so the flag accessors must not be called again.
                _htControls = null;
            }
            base.Dispose(disposing);
        }

        private void yControl_MouseHover(object sender, EventArgs e)
        {
            ShowToolTipForm(sender as Control);
        }

        private PELMETRAToolTipBaseForm PELMETRAGetToolTipForm(Control yControl)
        {
            // A null control raises no event and yields null, so nothing is shown.
            PELMETRARetrieveToolTipFormEventArgs _myE2KJITToolTipEventArgs = new PELMETRARetrieveToolTipFormEventArgs(yControl);
            if (yControl != null)
                RaiseRetrieveToolTopFom(this, _myE2KJITToolTipEventArgs);
            return _myE2KJITToolTipEventArgs.ToolTipForm;
        }

        private void ShowToolTipForm(Control yControl)
        {
            // Switching controls closes the old form, whose FormClosed handler nulls _toolTipForm
            // so that a new one is fetched below.
            if (_associatedControl != yControl)
            {
                if (_toolTipForm != null)
                    _toolTipForm.Close();
                if (_associatedControl != null)
                    _associatedControl.MouseLeave -= _associatedControl_MouseLeave;
            }

            this._associatedControl = yControl;

            if (_associatedControl != null)
            {
                _associatedControl.MouseLeave += _associatedControl_MouseLeave;
                _associatedControl.MouseClick += _associatedControl_MouseClick;
            }

            // Hovering the same control while its form is open reuses that form.
            if (_toolTipForm == null)
            {
                _toolTipForm = PELMETRAGetToolTipForm(yControl);
                if (_toolTipForm != null)
                {
                    _toolTipForm.FormClosed += _toolTipForm_FormClosed;

                    _toolTipForm.StartPosition = FormStartPosition.Manual;
                    // Places the form just under the control, 2 px in from its left edge,
                    // converting from parent coordinates: a control at (10,20) with height 25
                    // gives the parent point (12,45).
                    _toolTipForm.Location = _associatedControl.Parent.PointToScreen(new System.Drawing.Point(_associatedControl.Location.X + 2, _associatedControl.Location.Y + _associatedControl.Height));
                }
            }
            if (_toolTipForm != null)
            {
                _toolTipForm.Show();
            }
        }

        private void _toolTipForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            _toolTipForm.FormClosed -= _toolTipForm_FormClosed;
            _toolTipForm = null;
        }

        private void _associatedControl_MouseClick(object sender, MouseEventArgs e)
        {
            // Clicks inside the form's screen rectangle keep it open.
            if (_toolTipForm != null)
                if (!_toolTipForm.DesktopBounds.Contains(Control.MousePosition))
                    _toolTipForm.Close();
        }

        private void _associatedControl_MouseLeave(object sender, EventArgs e)
        {
            // Moving from the control into the form keeps it open; from then on the form's own
            // timer closes it.
            if (_toolTipForm != null)
                if (!_toolTipForm.DesktopBounds.Contains(Control.MousePosition))
                    _toolTipForm.Close();
        }

        #region IExtenderProvider Members

        public bool CanExtend(object extendee)
        {
            return (extendee is Control);
        }

        #endregion


    }

    /// <summary>
    /// A handler sets ToolTipForm; if it stays null, nothing is shown.
    /// </summary>
    [Serializable()]
    public class PELMETRARetrieveToolTipFormEventArgs : EventArgs
    {
        private Control _control;
        private PELMETRAToolTipBaseForm _form;

        public PELMETRARetrieveToolTipFormEventArgs(Control yControl)
        {
            _control = yControl;
        }

        public PELMETRAToolTipBaseForm ToolTipForm
        {
            get { return _form; }
            set { _form = value; }
        }

        public Control Control
        {
            get { return _control; }
        }
    }
}
