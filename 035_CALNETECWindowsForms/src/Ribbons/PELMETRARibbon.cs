/*
 * Implements the selection and check-box behaviour of ribbon tab-group buttons, along with a panel
 * that hosts ribbon tab bars. The filter keeps the tab group's selected buttons in step with a
 * list of their Tag values, and each layout-style base class holds the plain settings that its
 * derived class reads. The check-box class listens to its button's click event, moves its check
 * state, sets the button's Selected flag from that state and raises a change event on the button.
 * The panel pushes GUI layout sets down to its child tab bars, re-entering on the UI thread when
 * needed and skipping repeats of a set it has already applied.
 */
using System;
using System.Collections.Generic;
using CALNETEC.Common;
using System.Windows.Forms;
using System.ComponentModel;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.CheckBoxes;

namespace CALNETEC.Windows.Forms.Ribbons
{
    [Serializable()]
    public class PELMETRARibbonTabGroupFilter : PELMETRARibbonTabGroupFilterLayoutStyle
    {
        /// <summary>
        /// Owning tab group; its Buttons array is the set that every selection and tag operation in
        /// this class walks, so it must be non-null before any of them run.
        /// </summary>
        private PELMETRARibbonTabGroup _tg;
        public PELMETRARibbonTabGroup ParentTabGroup { get { return _tg; } }

        /// <summary>
        /// Holds boxed Tag values of the currently selected buttons; HandleButtonClick and
        /// SetEnumsArray rebuild it, and GetEnumsArray reads it back as a typed array.
        /// </summary>
        private List<object> _enumArray = new List<object>();

        public PELMETRARibbonTabGroupFilter(PELMETRARibbonTabGroup yTG)
        {
            _tg = yTG;
        }
        /// <summary>
        /// Toggles the clicked button, optionally clears the others, then rebuilds the selected-tag
        /// list from every button's Selected flag; a null button changes nothing.
        /// </summary>
        internal void HandleButtonClick(PELMETRARibbonButton yRibbonButton)
        {
            if (yRibbonButton != null)
            {
                yRibbonButton.Selected = !yRibbonButton.Selected;

                // Others are cleared in single-select mode, or in multi-select with modifiers when
                // Ctrl is up; e.g. MultiSelect=true, UseModifiers=true, Ctrl up: clicking B with A
                // selected leaves only B, while with Ctrl down A stays; with UseModifiers=false
                // every click just adds or removes one button.
                if (!MultiSelect || (MultiSelect && UseModifiers && !E2KGUIManager.IsCtrlPressed))
                {
                    foreach (PELMETRARibbonButton _rib in ParentTabGroup.Buttons)
                    {
                        if (_rib != yRibbonButton)
                        {
                            _rib.Selected = false;
                        }
                    }
                }

                // Rebuilt from scratch rather than patched, so the list always mirrors the
                // buttons' current Selected flags, including ones cleared just above.
                _enumArray.Clear();

                foreach (PELMETRARibbonButton _rib in ParentTabGroup.Buttons)
                {
                    if (_rib.Selected)
                    {
                        // Tags are added as they are, so a selected button with a null Tag
                        // contributes a null entry.
                        _enumArray.Add(_rib.Tag);
                    }
                }
            }

        }

        internal void HandleButtonCheckBoxChanged(PELMETRARibbonButton yRibbonButton)
        {
        }


        /// <summary>
        /// Marks the filter active, stores the distinct values and selects exactly the buttons
        /// whose Tag is of type T and is in the list; e.g. values {A, A, C} are stored as {A, C},
        /// and only buttons tagged A or C end up selected.
        /// </summary>
        public void SetEnumsArray<T>(IEnumerable<T> yEnums)
        {
            Active = true;

            _enumArray.Clear();
            foreach (T _enum in yEnums)
            {
                if (!_enumArray.Contains(_enum))
                {
                    _enumArray.Add(_enum);
                }
            }

            foreach (PELMETRARibbonButton _rib in ParentTabGroup.Buttons)
            {

                // A Tag of another type, or a null Tag, fails the pattern match and deselects that
                // button rather than leaving it as it was.
                _rib.Selected = _rib.Tag is T _tag ? _enumArray.Contains(_tag) : false;
            }
        }
        /// <summary>
        /// Each stored object is cast to T by the foreach, so if a click stored Tags of a different
        /// type, this throws InvalidCastException; the result is a new array, so callers cannot
        /// alter the internal list through it.
        /// </summary>
        public IEnumerable<T> GetEnumsArray<T>()
        {
            Active = true;

            List<T> _enums = new List<T>();

            foreach (T _enum in _enumArray)
            {
                _enums.Add(_enum);
            }

            return _enums.ToArray();
        }
        /// <summary>
        /// Assigns tags to buttons by position, stopping at the shorter of the two; e.g. 3 tags and
        /// 5 buttons set buttons 0–2 and leave buttons 3–4 with their old Tags, and 5 tags for 3
        /// buttons drop the last two.
        /// </summary>
        public void SetFilterButtonTags<T>(IEnumerable<T> array)
        {
            Active = true;

            List<T> _tags = new List<T>(array);

            for (int i = 0; i < Math.Min(_tags.Count, ParentTabGroup.Buttons.Length); i++)
            {
                ParentTabGroup.Buttons[i].Tag = _tags[i];
            }
        }
    }

    /// <summary>
    /// Plain settings bag for the filter: Active, MultiSelect and UseModifiers are read by
    /// HandleButtonClick, and ApplyFrom copies all three from another instance.
    /// </summary>
    [Serializable()]
    public class PELMETRARibbonTabGroupFilterLayoutStyle
    {
        private bool _active;
        private bool _multiSelect;
        private bool _useModifiers;

        public PELMETRARibbonTabGroupFilterLayoutStyle()
        {
        }

        /// <summary>
        /// A call with no arguments binds to the parameterless constructor, not this one, by C#
        /// overload rules; both leave every flag false.
        /// </summary>
        public PELMETRARibbonTabGroupFilterLayoutStyle(bool yActive = false, bool yMultiSelect = false, bool yUseModifiers = false)
        {
            _active = yActive;
            _multiSelect = yMultiSelect;
            _useModifiers = yUseModifiers;
        }

        public void ApplyFrom(PELMETRARibbonTabGroupFilterLayoutStyle other)
        {
            Active = other.Active;
            MultiSelect = other.MultiSelect;
            UseModifiers = other.UseModifiers;
        }

        public bool Active { get { return this._active; } set { _active = value; } }
        public bool MultiSelect { get { return this._multiSelect; } set { _multiSelect = value; } }
        public bool UseModifiers { get { return this._useModifiers; } set { _useModifiers = value; } }
    }

    /// <summary>
    /// Turns a ribbon button into a two- or three-state check box whose state starts as
    /// Indeterminate.
    /// </summary>
    [Serializable()]
    public class PELMETRARibbonButtonCheckBox:PELMETRARibbonButtonCheckBoxLayoutStyle
    {
        private PELMETRARibbonButton _rib = null;
        private CheckState _checkState = CheckState.Indeterminate;

        public PELMETRARibbonButtonCheckBox(PELMETRARibbonButton rib)
        {
            _rib = rib;
            // The button's event now references this object, tying its lifetime to the button's.
            _rib.PELMETRAButtonClick += _rib_PELMETRAButtonClick;
        }

        /// <summary>
        /// Copies only the style settings, not the current check state, and invalidates the button
        /// so the new image keys are drawn.
        /// </summary>
        public void ApplyFrom(PELMETRARibbonButtonCheckBoxLayoutStyle other)
        {
            ThreeState = other.ThreeState;
            AutoCheck = other.AutoCheck;
            ImageKeyNameChecked = other.ImageKeyNameChecked;
            ImageKeyNameUnchecked = other.ImageKeyNameUnchecked;
            ImageKeyNameIndeterminate = other.ImageKeyNameIndeterminate;
            _rib.Invalidate();
        }

        /// <summary>
        /// Acts only when AutoCheck is on; three-state mode cycles Checked → Unchecked →
        /// Indeterminate → Checked, and each branch raises the change event after the new state is
        /// stored.
        /// </summary>
        private void _rib_PELMETRAButtonClick(object sender, EventArgs e)
        {
            if (AutoCheck)
            {
                if (ThreeState)
                {
                    switch (_checkState)
                    {
                        case CheckState.Checked:
                            CheckState = CheckState.Unchecked;
                            break;

                        case CheckState.Unchecked:
                            CheckState = CheckState.Indeterminate;
                            break;

                        case CheckState.Indeterminate:
                            CheckState = CheckState.Checked;
                            break;
                    }

                    _rib.RaisePELMETRAButtonCheckBoxChanged(_rib, new PELMETRACheckBoxChangeEventArgs(CheckState));
                }
                else
                {
                    // From Indeterminate, Checked reads false, so the first click in two-state
                    // mode goes to Checked.
                    Checked = !Checked;
                    _rib.RaisePELMETRAButtonCheckBoxChanged(_rib, new PELMETRACheckBoxChangeEventArgs(Checked));
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CheckState CheckState 
        { get 
        { 
            return this._checkState; 
        } 
            set 
        { 
            _checkState = value; 
            // In this setter Selected stays true for both Checked and Unchecked and is false only
            // for Indeterminate, unlike the Checked setter below.
            _rib.Selected = (_checkState != CheckState.Indeterminate);
            _rib.Invalidate();
        } 
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Checked
        {
            get
            {
                return _checkState == CheckState.Checked;
            }
            set
            {
                _checkState = (value ? CheckState.Checked : CheckState.Unchecked);
                // Here the button is selected only when Checked, so Unchecked shows as not
                // selected.
                _rib.Selected = (_checkState ==CheckState.Checked);
                _rib.Invalidate();
            }
        }

    }
    /// <summary>
    /// Default style: two-state, AutoCheck on, and image keys taken from the shared image name
    /// table.
    /// </summary>
    [Serializable()]
    public class PELMETRARibbonButtonCheckBoxLayoutStyle
    {
        private bool _threeState;
        private bool _autoCheck = true;
        private string _imageKeyNameChecked = CALNETEC.Windows.Forms.Images.PELMETRAImageNames.HINTS.CheckedGreen;
        private string _imageKeyNameUnchecked = CALNETEC.Windows.Forms.Images.PELMETRAImageNames.HINTS.CrossedRed;
        private string _imageKeyNameIndeterminate = CALNETEC.Windows.Forms.Images.PELMETRAImageNames.HINTS.Unchecked;
        public PELMETRARibbonButtonCheckBoxLayoutStyle()
        {

        }
        public PELMETRARibbonButtonCheckBoxLayoutStyle(bool yThreeState, bool yAutoCheck = true, 
            string yImageKeyNameChecked = "",
            string yImageKeyNameUnchecked = "",
            string yImageKeyNameIndeterminate = "")
        {
            _threeState = yThreeState;
            _autoCheck = yAutoCheck;
            // An empty argument keeps the default key; only a non-empty value replaces it, so an
            // explicit null is not equal to "" and does replace it.
            if(yImageKeyNameChecked!="")
            {
                _imageKeyNameChecked = yImageKeyNameChecked;
            }
            if (yImageKeyNameUnchecked != "")
            {
                _imageKeyNameUnchecked = yImageKeyNameUnchecked;
            }
            if (yImageKeyNameIndeterminate != "")
            {
                _imageKeyNameIndeterminate = yImageKeyNameIndeterminate;
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ThreeState
        {
            get
            {
                return this._threeState;
            }
            set
            {
                _threeState = value;
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AutoCheck
        {
            get
            {
                return this._autoCheck;
            }
            set
            {
                _autoCheck = value;
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ImageKeyNameChecked { get { return this._imageKeyNameChecked; } set { _imageKeyNameChecked = value;} }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ImageKeyNameUnchecked { get { return this._imageKeyNameUnchecked; } set { _imageKeyNameUnchecked = value; } }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ImageKeyNameIndeterminate { get { return this._imageKeyNameIndeterminate; } set { _imageKeyNameIndeterminate = value; } }
    }

    /// <summary>
    /// Panel that hosts ribbon tab bars filling its area and forwards GUI layout-set changes to
    /// them.
    /// </summary>
    public class PELMETRARibbonTabBarsPanel : System.Windows.Forms.Panel, IE2KGUILayoutSetAwareControl
    {
        #region PELMETRAApplyGUILayoutSet

        private string _lastAppliedGUILayoutSet = "<none>";

        public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            this.OnPELMETRAApplyGUILayoutSet(yRefreshType);
        }
        protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            // Calls from another thread are re-run synchronously on the control's UI thread
            // through Invoke, and the call on the original thread returns without doing more.
            if (this.InvokeRequired)
            {
                this.Invoke(new PELMETRAApplyGUILayoutSetDelegate(OnPELMETRAApplyGUILayoutSet), yRefreshType); return;
            }

            E2KGUIManager.DebugLog.AddIfActive("E2KGUILayout", "PELMETRARibbonTabBarsPanel[{0}].OnPELMETRAApplyGUILayoutSet({1})", this.Name, yRefreshType.ToString());

            // Children are refreshed when the active set name has changed, or always for a
            // LayoutChangedEvent; other refresh types with the same set are skipped.
            if (_lastAppliedGUILayoutSet != E2KGUILayout.CurrentSetName || yRefreshType == E2KGUILayoutSetAwareType.LayoutChangedEvent)
            {
                _lastAppliedGUILayoutSet = E2KGUILayout.CurrentSetName;

                // The cast in the loop throws if this panel ever holds a control that is not a
                // PELMETRARibbonTabBar.
                foreach (PELMETRARibbonTabBar _ctrl in this.Controls)
                {
                    _ctrl.PELMETRAApplyGUILayoutSet(yRefreshType);
                }
            }
        }
        #endregion


        public PELMETRARibbonTabBarsPanel()
        {
            this.Name = "PELMETRARibbonTabBarsPanel";
        }
        /// <summary>
        /// Sizes and docks the bar, applies the layout with BeforeAddToControl before adding it so
        /// it joins already styled, and returns the same instance.
        /// </summary>
        public PELMETRARibbonTabBar PELMETRAAddTabBar(PELMETRARibbonTabBar yTabBar)
        {
            try
            {
                this.SuspendLayout();
                yTabBar.Width = this.Width;
                yTabBar.Dock = DockStyle.Fill;

                yTabBar.PELMETRAApplyGUILayoutSet( E2KGUILayoutSetAwareType.BeforeAddToControl);


                this.Controls.Add(yTabBar);
            }
            finally
            {
                // In a finally block, so layout resumes and a pass is forced even if applying the
                // layout or adding the bar throws.
                this.ResumeLayout(true);
            }

            return yTabBar;
        }
    }
}
