/*
 * Adds two designer properties to TextBox and ComboBox controls on a form. One turns an unmodified
 * Enter key into a Tab so focus moves to the next control; the other selects the whole text when
 * the control is entered. Each property is kept in a hash table that holds only the enabled
 * controls, and the setter adds or removes the entry and subscribes or unsubscribes the matching
 * event handler in the same step. Disposing with disposing set to true walks both tables and
 * switches every control off, so no control keeps a handler pointing at this component.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Collections;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// ProvideProperty makes the designer show KeyTransformation and SelectOnEnter on each
    /// extendable control and route them to the Get/Set method pairs below.
    /// </summary>
    [ProvideProperty ("KeyTransformation", typeof (Control))]
    [ProvideProperty ("SelectOnEnter", typeof (Control))]
    [ToolboxBitmap (typeof (KeyTransformController), "ToolboxBitmaps.KeyTransformController.bmp")]
    public class KeyTransformController : Component, IExtenderProvider {
        #region Properties

        /// <summary>
        /// Keys are controls; a key is present only while the feature is enabled, and its value is
        /// then always true.
        /// </summary>
        private Hashtable _keyTransformationEnabledTable = new Hashtable ();
        private Hashtable _selectOnEnterEnabledTable = new Hashtable ();

        #endregion


        /// <summary>
        /// Erstellt einen neuen "KeyTransform"-Controller, dem Kontrollen mitgegeben werden können,
        /// die dann für die Tastaturanwendung spezielle Funktionen haben kann.
        /// 
        /// Da Tastaturanwendungsfunktionen erfordern, dass alle entsprechenden Steuerelemente verpackt werden,
        /// handelt es sich bei der Steuerung um ein Erweiterungsanbietersteuerelement.
        /// </summary>
        public KeyTransformController (IContainer container) {
            // Registering with the container lets the form's container dispose this component,
            // which in turn detaches the handlers.
            container.Add (this);
            InitializeComponent ();
        }

        public KeyTransformController () {
            InitializeComponent ();
        }

       

        private System.ComponentModel.Container components = null;

        protected override void Dispose (bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose ();
                }
                if (_keyTransformationEnabledTable != null) {
                    // The keys are copied first because SetKeyTransformation removes entries, and
                    // changing a Hashtable while enumerating it would throw.
                    ArrayList tKeyArrayList = new ArrayList (_keyTransformationEnabledTable.Keys);
                    foreach (Control tCtl in tKeyArrayList) {
                        SetKeyTransformation (tCtl, false);
                    }
                    _keyTransformationEnabledTable.Clear ();
                }
                if (_selectOnEnterEnabledTable != null) {
                    ArrayList tKeyArrayList = new ArrayList (_selectOnEnterEnabledTable.Keys);
                    foreach (Control tCtl in tKeyArrayList) {
                        SetSelectOnEnter (tCtl, false);
                    }
                    _selectOnEnterEnabledTable.Clear ();
                }
            }
            base.Dispose (disposing);
        }

        ~KeyTransformController () {
            Dispose (false);
        }


        #region Component Designer generated code
        private void InitializeComponent () {
            this.components = new System.ComponentModel.Container ();
        }
        #endregion



        #region Extender Provider Methods

        [DefaultValue (false)]
        [Description ("Wenn TRUE, wird ein Druck auf die Enter-Taste in ein Tab umgewandelt.")]
        public bool GetKeyTransformation (Control yControl) {
            // A control that was never enabled has no entry, so the lookup returns null and the
            // result stays false.
            bool tKeyTransformed = false;
            object tEnableObj = _keyTransformationEnabledTable [yControl];
            if (tEnableObj is bool) {
                tKeyTransformed = (bool)tEnableObj;
            }
            return tKeyTransformed;
        }


        [DefaultValue (false)]
        [Description ("Wenn TRUE, wird ein Druck auf die Enter-Taste in ein Tab umgewandelt.")]
        public void SetKeyTransformation (Control yControl, bool yEnableKeyTransformation) {
            if (yEnableKeyTransformation) {
                // The ContainsKey check keeps a second enable from attaching Control_KeyDown
                // twice, which would send two Tabs per Enter.
                if (!(_keyTransformationEnabledTable.ContainsKey (yControl))) {
                    _keyTransformationEnabledTable [yControl] = yEnableKeyTransformation;
                    yControl.KeyDown += new KeyEventHandler (Control_KeyDown);
                }
            }
            else {
                if (_keyTransformationEnabledTable.ContainsKey (yControl)) {
                    _keyTransformationEnabledTable.Remove (yControl);
                    // A new delegate for the same instance method compares equal, so this detaches
                    // the handler added when enabling.
                    yControl.KeyDown -= new KeyEventHandler (Control_KeyDown);
                }
            }
        }

        [DefaultValue (false)]
        [Description ("Wenn TRUE, wird das Control beim eintreten selektiert.")]
        public bool GetSelectOnEnter (Control yControl) {
            bool tKeyTransformed = false;
            object tEnableObj = _selectOnEnterEnabledTable [yControl];
            if (tEnableObj is bool) {
                tKeyTransformed = (bool)tEnableObj;
            }
            return tKeyTransformed;
        }


        [DefaultValue (false)]
        [Description ("Wenn TRUE, wird das Control beim eintreten selektiert.")]
        public void SetSelectOnEnter (Control yControl, bool yEnableSelectOnEnter) {
            if (yEnableSelectOnEnter) {
                // As with key transformation, only the first enable subscribes to the Enter event.
                if (!(_selectOnEnterEnabledTable.ContainsKey (yControl))) {
                    _selectOnEnterEnabledTable [yControl] = yEnableSelectOnEnter;
                    yControl.Enter += new EventHandler (Control_Enter);
                }
            }
            else {
                if (_selectOnEnterEnabledTable.ContainsKey (yControl)) {
                    _selectOnEnterEnabledTable.Remove (yControl);
                    yControl.Enter -= new EventHandler (Control_Enter);
                }
            }
        }

        #endregion



        #region Interface IExtenderProvider

        public bool CanExtend (object extendee) {
            bool tCanExtend = false;
            try {
                // The is checks also accept subclasses of TextBox and ComboBox; every other
                // control gets neither property.
                if (extendee is TextBox) {
                    tCanExtend = true;
                }
                else if (extendee is ComboBox) {
                    tCanExtend = true;
                }
            }
            catch {
                tCanExtend = false;
            }
            return tCanExtend;
        }

        #endregion



        #region Event Handler

        void Control_KeyDown (object sender, KeyEventArgs e) {
            // Only Enter pressed without Alt, Ctrl or Shift is converted; Shift+Enter, for
            // instance, reaches the control unchanged.
            if (!e.Alt && !e.Control && !e.Shift && e.KeyCode == Keys.Return) {
                SendKeys.Send ("{TAB}");
                // Marking the event handled tells the control and later handlers that this Enter
                // key has been dealt with.
                e.Handled = true;
            }
        }

        void Control_Enter (object sender, EventArgs e) {
            // Selecting from 0 over the text length marks all text, e.g. "abc" gives start 0 and
            // length 3, so typing replaces it.
            if (sender is TextBox) {
                (sender as TextBox).SelectionStart = 0;
                (sender as TextBox).SelectionLength = (sender as TextBox).Text.Length;
            }
            if (sender is ComboBox) {
                (sender as ComboBox).SelectionStart = 0;
                (sender as ComboBox).SelectionLength = (sender as ComboBox).Text.Length;
            }
        }

        #endregion
    }
}
