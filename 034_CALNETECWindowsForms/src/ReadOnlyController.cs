/*
 * Extender provider that gives text boxes, up-down controls, DataGrids and IReadOnlyControllable
 * implementers a ReadOnlyControllable flag, stored per control in a hashtable. Setting
 * GlobalReadOnly pushes its value to the ReadOnly property of every flagged control. Setting a
 * flag later does not apply the current global value; that happens only on the next GlobalReadOnly
 * assignment.
 */
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Drawing;

namespace CALNETEC.Windows.Forms
{
    [ToolboxBitmap(typeof(ReadOnlyController), "ToolboxBitmaps.ReadOnlyController.bmp")]
    [ProvideProperty("ReadOnlyControllable", typeof(System.Windows.Forms.Control))]
    public class ReadOnlyController: System.ComponentModel.Component, IExtenderProvider
    {

        private System.ComponentModel.Container components;
        private bool _globalReadOnly;
        /// <summary>
        /// Maps Control to bool; entries are only removed when Dispose clears the table.
        /// </summary>
        private Hashtable _targetEnabledTable = new Hashtable();

        public ReadOnlyController(System.ComponentModel.IContainer container)
        {

            container.Add(this);
            InitializeComponent();
        }

        public ReadOnlyController()
        {
            InitializeComponent();
        }


        /// <summary> 
        /// Ressourcen der verwendeten Ressourcen freigeben.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                if (_targetEnabledTable != null)
                    _targetEnabledTable.Clear();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }


        /// <summary>
        /// Hidden from the designer and not serialised, so it takes effect only when set in code at
        /// runtime.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public bool GlobalReadOnly
        {
            get
            {
                return _globalReadOnly;
            }
            set
            {
                _globalReadOnly = value;
                SetReadOnly();
            }
        }

        /// <summary>
        /// Controls whose flag is false are left as they are, even if an earlier call made them
        /// read-only. The type checks run in order, and the first match wins.
        /// </summary>
        private void SetReadOnly()
        {
            foreach (Control control in _targetEnabledTable.Keys)
            {
                if ((bool)_targetEnabledTable[control])
                {
                    if (control is TextBoxBase)
                    {
                        ((control as TextBoxBase)).ReadOnly = _globalReadOnly;
                    }
                    else if (control is UpDownBase)
                    {
                        ((control as UpDownBase)).ReadOnly = _globalReadOnly;
                    }
                    else if (control is DataGrid)
                    {
                        ((control as DataGrid)).ReadOnly = _globalReadOnly;
                    }
                    else if (control is IReadOnlyControllable)
                    {
                        (control as IReadOnlyControllable).ReadOnly = _globalReadOnly;
                    }
                }
            }
        }


        #region IExtenderProvider Members

        [DefaultValue(false)]
        public bool GetReadOnlyControllable(Control yControl)
        {
            bool retValue = false;
            // An unregistered control yields null here and so reports false, matching the
            // DefaultValue.
            if (_targetEnabledTable[yControl] != null)
                retValue = (bool)_targetEnabledTable[yControl];
            return retValue;
        }

        [DefaultValue(false)]
        public void SetReadOnlyControllable(Control yControl, bool yEnableReadOnlyControl)
        {
            _targetEnabledTable[yControl] = yEnableReadOnlyControl;
        }

        /// <summary>
        /// Accepts the same four kinds of control that SetReadOnly handles, so the designer offers
        /// the property only on controls that can use it.
        /// </summary>
        public bool CanExtend(object extendee)
        {
            bool retValue = false;
            try
            {
                if (extendee is TextBoxBase || extendee is UpDownBase || extendee is DataGrid || extendee is IReadOnlyControllable)
                { retValue = true; }
            }
            catch
            {
                retValue = false;
            }
            return retValue;
        }

        #endregion
    }
}
