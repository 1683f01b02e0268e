/*
 * Collapsible group control that takes its header colors from the current GUI layout set and gives
 * the base class its defaults: vertical collapsing, a collapse label but no close label, a light
 * header with a bottom border, caption highlighting, and expansion that restores the last expanded
 * size. The constructor applies the layout set when the run mode is active. The layout override
 * moves itself onto the control's UI thread before it colors the header panel, caption label and
 * collapse label. Several inherited properties are redeclared only to change their designer
 * attributes, and PELMETRACollapseAndHide collapses the control before hiding it.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;   // UITypeEditor
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
namespace CALNETEC.Windows.Forms.GroupControls
{
    public class PELMETRACollapsibleGroupControl : PELMETRAGroupControlBase
    {
        protected override void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            // Off the UI thread, the same method is re-entered through Invoke with the same
            // refresh type, and the current call returns so the coloring below runs only on the UI
            // thread.
            if (InvokeRequired)
            {
                this.Invoke(new PELMETRAApplyGUILayoutSetDelegate(OnPELMETRAApplyGUILayoutSet), new object[] { yRefreshType });
                return;
            }

            // All three header parts read from one CollapsibleGroups entry of the current set, so
            // a layout change recolors them together.
            PELMETRACollapsibleGroupLayoutSet vLayout = E2KGUILayout.CurrentSet.CommonColors.CollapsibleGroups;

            PanelHeader.PELMETRAApplyColorSet(vLayout.PanelHeader);

            NativeLabelCaption.PELMETRAApplyColorSet(vLayout.LabelHeader);
            // The collapse label takes its colors from the set's LabelClose entry.
            NativeLabelCollapse.PELMETRAApplyColorSet(vLayout.LabelClose);
        }

        //---------------------------------------------------------------------

        #region Defaults

        protected override Collapsibles.PELMETRACollapseDirection GetDefaultCollapseDirection()
        {
            // These overrides are the values the base class falls back to; RestoreLastExpandedSize
            // works together with ExpandedSize, which is always written by the designer.
            return Collapsibles.PELMETRACollapseDirection.Vertical;
        }

        protected override bool GetDefaultLabelCloseVisible()
        {
            return false;
        }


        protected override bool GetDefaultLabelCollapseVisible()
        {
            return true;
        }


        protected override Color GetDefaultHeaderBackColor()
        {
            return SystemColors.ControlLight;
        }

        protected override Color GetDefaultHeaderBorderColor()
        {
            return SystemColors.ControlDark;
        }

        protected override PELMETRABorderStyle GetDefaultHeaderBorders()
        {
            return PELMETRABorderStyle.Bottom;
        }

        protected override PELMETRAExpandMethodStyle GetDefaultExpandMethodStyle()
        {
            return PELMETRAExpandMethodStyle.RestoreLastExpandedSize;
        }
        protected override bool GetDefaultCaptionMouseHighlighting()
        {
            return true;
        }

        #endregion  // Defaults
        //--------------------------------------------------------------------

        #region Properties

        [Browsable(true)]
        [ReadOnly(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
         Category("PELMETRAGroupControl Collapsible")]
        public override Size ExpandedSize
        {
            get
            {
                // The getter and setter only forward to the base; the override differs from it
                // only in the designer attributes above.
                return base.ExpandedSize;
            }
            set
            {
                base.ExpandedSize = value;
            }
        }

        private bool ShouldSerializeExpandedSize()
        {
            // Windows Forms calls this ShouldSerialize method by naming convention; returning true
            // makes the designer always write ExpandedSize, even when it matches a default.
            return true;
        }

        private void ResetExpandedSize()
        {

            // The designer's Reset copies the current size only while expanded; when collapsed,
            // Size is the collapsed size, so ExpandedSize is left unchanged.
            if (IsExpanded)
            {
                this.ExpandedSize = this.Size;
            }

        }

        /// <summary>
        /// WakeUpState - Aufzuwachender Zustand
        /// </summary>
        [Browsable(true),
         DefaultValue(Collapsibles.PELMETRACollapsibleState.Expanded),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
         Category("PELMETRAGroupControl")]
        public override Collapsibles.PELMETRACollapsibleState WakeUpState
        {
            get
            {
                // Only forwards to the base; with DefaultValue Expanded the designer writes this
                // property only when it holds another state.
                return base.WakeUpState;
            }
            set
            {
                base.WakeUpState = value;
            }
        }

        /// <summary>
        /// PersistSettingsFlags
        /// </summary>
        [Browsable(true),
        DefaultValue(Collapsibles.PELMETRACollapsiblePersistFlags.None),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        Category("PELMETRAGroupControl Collapsible"),
        Description("Persistiere die State/ExpandedSize in den PELMETRAFormSettings"),
        Editor(typeof(Windows.Forms.UIEditors.PELMETRAFlagEnumUIEditor), typeof(UITypeEditor))]
        public override Collapsibles.PELMETRACollapsiblePersistFlags PersistSettingsFlags
        {
            get
            {
                // Only forwards to the base; the flag enum editor lets several flags be picked in
                // the designer, and None is the value the designer does not write.
                return base.PersistSettingsFlags;
            }
            set
            {
                base.PersistSettingsFlags = value;
            }
        }

        #endregion  // Properties
        //--------------------------------------------------------------------

        #region Konstruktoren

        public PELMETRACollapsibleGroupControl()
        {
            if (CALNETECRunMode.Active)
            {
                // The InitializeComponent refresh type marks this as the apply made during
                // construction.
                PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.InitializeComponent);
            }
        }

        #endregion  // Konstruktoren
        //--------------------------------------------------------------------

        #region PELMETRA-Stuff

        public void PELMETRACollapseAndHide()
        {
            // The lambda re-enters this method; a true result from InvokeOnlyIfRequired ends the
            // current call and leaves the remaining steps to that re-entered call.
            if (this.InvokeOnlyIfRequired(() =>
            {
                this.PELMETRACollapseAndHide();
            }))
            {
                return;
            }

            // Collapsing comes before hiding, so the control is already in its collapsed state if
            // it is shown again.
            this.PELMETRASetCollapsed(true);

            this.Visible = false;
        }

        #endregion  // PELMETRA-Stuff
        //--------------------------------------------------------------------
    }
}
