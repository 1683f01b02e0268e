/*
 * Lets a designer attach two extra properties, ValidScopes and HandleScope, to any Control, and
 * enables or disables those controls when CurrentScope changes. Per-control values live in two
 * Hashtables that store only non-default entries, so a missing key means All or false. Assigning a
 * different CurrentScope calls HandleScopeChanged. While Enabled is true, it checks each handled
 * control's valid scopes against the new scope through SettingInheritage.IsValidScope. Before
 * applying the result it raises ControlEnabledStateChanging, whose handlers may overwrite the
 * proposed state, and then passes the final value to ControlHelpers.SetEnabled.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common.Settings;
using System.Collections;
using System.Drawing.Design;

namespace CALNETEC.Windows.Forms
{
    [ProvideProperty("ValidScopes", typeof(System.Windows.Forms.Control))]
    [ProvideProperty("HandleScope", typeof(System.Windows.Forms.Control))]
    public class ScopeDependendEnableController : System.ComponentModel.Component, System.ComponentModel.IExtenderProvider
    {
        /// <summary>
        /// Scope last assigned through CurrentScope; holds the default value of
        /// SettingInheritageScope until it is first set.
        /// </summary>
        private SettingInheritageScope _currentScope;

        /// <summary>
        /// Keyed by Control; holds a SettingInheritageValidScope only for controls whose value is
        /// not All.
        /// </summary>
        private Hashtable _htValidScopesByControl = new Hashtable();
        /// <summary>
        /// Keyed by Control; holds true only for controls with HandleScope set, and its keys are
        /// the set HandleScopeChanged walks.
        /// </summary>
        private Hashtable _htEnabledByControl = new Hashtable();

        /// <summary>
        /// Unique key under which ControlEnabledStateChanging handlers are stored in the inherited
        /// Events list.
        /// </summary>
        private object _eventKeyControlEnabledStateChanging = new object();
        
        private bool _enabled = true;

        private System.ComponentModel.Container components = null;

        public ScopeDependendEnableController(System.ComponentModel.IContainer container)
		{
			//
			// Erforderlich f?r die Unterstützung des Windows.Forms-Klassenkompositions-Designers
			//
			container.Add(this);
			InitializeComponent();
		}

		public ScopeDependendEnableController()
		{
			//
			// Erforderlich f?r die Unterstützung des Windows.Forms-Klassenkompositions-Designers
			//
			InitializeComponent();
		}

		/// <summary> 
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
                _htValidScopesByControl.Clear();
			}
			base.Dispose(disposing);
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion


        public event SettingInheritageScopeDependendEnabledStateChangingEventHandler ControlEnabledStateChanging
        {
            add
            {
                this.Events.AddHandler(this._eventKeyControlEnabledStateChanging, value);
            }
            remove
            {
                this.Events.RemoveHandler(this._eventKeyControlEnabledStateChanging, value);
            }
        }

        protected virtual void OnControlEnabledStateChanging(SettingInheritageScopeDependendEnabledStateChangingEventArgs yArgs)
        {
            // Looks up the combined delegate by key; it is null when nobody has subscribed, and
            // then nothing is raised.
            SettingInheritageScopeDependendEnabledStateChangingEventHandler handler = this.Events[_eventKeyControlEnabledStateChanging] as SettingInheritageScopeDependendEnabledStateChangingEventHandler;
            if (handler != null)
            {
                handler(this, yArgs);
            }
        }

        [Browsable(true)]
        [DefaultValue(SettingInheritageValidScope.All)]
        [Editor(typeof (CALNETEC.Windows.Forms.Design.EnumFlagsEditor), typeof (System.Drawing.Design.UITypeEditor))]
        public SettingInheritageValidScope GetValidScopes(Control yControl)
        {
            // Hashtable returns null for an absent key, which fails the type test and yields the
            // All default.
            object value = _htValidScopesByControl[yControl];
            if (value is SettingInheritageValidScope)
            {
                return (SettingInheritageValidScope)value;
            }
            return SettingInheritageValidScope.All;
        }

        [Browsable(true)]
        [DefaultValue(SettingInheritageValidScope.All)]
        [Editor(typeof(CALNETEC.Windows.Forms.Design.EnumFlagsEditor), typeof(UITypeEditor))]
        public void SetValidScopes(Control yControl, SettingInheritageValidScope yScope)
        {
            // Setting All removes the entry instead of storing it. For example, Set(c, All)
            // followed by Get(c) returns All through the fallback, and the table stays limited to
            // restricted controls.
            if (yScope != SettingInheritageValidScope.All)
            {
                _htValidScopesByControl[yControl] = yScope;                
            }
            else
            {
                if (_htValidScopesByControl.ContainsKey(yControl))
                {
                    _htValidScopesByControl.Remove(yControl);
                }
            }
        }

        [DefaultValue(false)]
        public bool GetHandleScope(Control yControl)
        {
            object value = _htEnabledByControl[yControl];
            if (value is bool)
            {
                return (bool)value;
            }
            return false;
        }

        [DefaultValue(false)]
        public void SetHandleScope(Control yControl, bool yHandleScope)
        {
            // Same scheme as SetValidScopes: true is stored and false removes the key, so the
            // default false needs no entry.
            if (yHandleScope)
            {
                _htEnabledByControl[yControl] = true;
            }
            else
            {
                if (_htEnabledByControl.ContainsKey(yControl))
                {
                    _htEnabledByControl.Remove(yControl);
                }
            }
        }

        [System.ComponentModel.Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SettingInheritageScope CurrentScope
        {
            get
            {
                return _currentScope;
            }
            set
            {
                // Reassigning the same scope does nothing, so control states are only recomputed
                // on an actual change.
                if (_currentScope != value)
                {
                    _currentScope = value;
                    HandleScopeChanged();
                }
            }
        }

        [Category("Behavior")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(true)]
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                // Only stored; toggling it does not reapply states, which next happens when
                // CurrentScope changes again.
                _enabled = value;
            }
        }

        private void HandleScopeChanged()
        {
            // When disabled, the scope change is still recorded in _currentScope but no control is
            // touched.
            if (this.Enabled == true)
            {
                foreach (System.Windows.Forms.Control obj in this._htEnabledByControl.Keys)
                {
                    if (this.GetHandleScope(obj) == true)
                    {
                        SettingInheritageValidScope validScopes = this.GetValidScopes(obj);
                        // The proposed state starts enabled and turns false only when the
                        // control's valid scopes do not admit the current scope; a control without
                        // an entry is checked against All.
                        bool enabled = true;

                        if (SettingInheritage.IsValidScope(validScopes, this._currentScope) == false)
                        {
                            enabled = false;
                        }

                        SettingInheritageScopeDependendEnabledStateChangingEventArgs args = new SettingInheritageScopeDependendEnabledStateChangingEventArgs(obj, this._currentScope, enabled);
                        // Handlers may change args.ControlEnabledState; the value read back after
                        // the call is what gets applied.
                        OnControlEnabledStateChanging(args);
                        ControlHelpers.SetEnabled(obj, args.ControlEnabledState);
                    }
                }
            }
        }
        public bool CanExtend(object extendee)
        {
            // Every Control, and only a Control, receives the two provided properties.
            if (extendee is System.Windows.Forms.Control)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    public delegate void SettingInheritageScopeDependendEnabledStateChangingEventHandler(object sender, SettingInheritageScopeDependendEnabledStateChangingEventArgs e);

    /// <summary>
    /// Carries one control, the scope being applied and a writable enabled flag through
    /// ControlEnabledStateChanging.
    /// </summary>
    public class SettingInheritageScopeDependendEnabledStateChangingEventArgs : System.EventArgs
    {
        private SettingInheritageScope _newScope;
        private Control _control;
        private bool _enabledState = false;

        public SettingInheritageScopeDependendEnabledStateChangingEventArgs(Control yControl, SettingInheritageScope yScope, bool yEnabledState)
        {
		    this._control = yControl;
            this._newScope = yScope;
            this._enabledState = yEnabledState;
        }

        public SettingInheritageScope NewScope
        {
            get
            {
		        return this._newScope;
            }
        }

        public Control Control
        {
            get
            {
                return this._control;
            }
        }

        public bool ControlEnabledState
        {
            get
            {
                return this._enabledState;
            }
            set
            {
                this._enabledState = value;
            }
        }
    }
}
