/*
 * Side-bar form of the group panel that changes only defaults and designer exposure: vertical
 * collapsing with tree-node icons, a left-docked collapse label, a hidden close label and caption
 * mouse highlighting. Layout sets go to the header first and then to the panel. The caption
 * refresh goes through the caption's rotation context when one exists.
 */
using System.ComponentModel;
using System.Drawing;
using CALNETEC.Windows.Forms.GroupControls;
using CALNETEC.Windows.Forms.Collapsibles;
using CALNETEC.Windows.Forms.UIEditors;

namespace CALNETEC.Windows.Forms.GroupControls
{
    [Designer(typeof(System.Windows.Forms.Design.ParentControlDesigner))]
    public class PELMETRASideBarGroupControlBase : PELMETRAGroupControlBase
    {
        #region IE2KGUILayoutSetAwareControl Member
        /// <summary>
        /// Hands the header part of the set to PanelHeader.OnApplyLayoutSet and then colors the
        /// panel itself with cs.Panel.
        /// </summary>
        protected internal virtual void OnApplyLayoutSet(PELMETRAGroupStripLayoutSet cs)
        {
            this.PanelHeader.OnApplyLayoutSet(cs.Header);
            PELMETRAApplyColorSet(cs.Panel);
        }
        #endregion
        /// <summary>
        /// Vertical together with the Treeview icon style below makes the header show collapsed or
        /// expanded node images for the Up and Down directions instead of dock arrows.
        /// </summary>
        protected override PELMETRACollapseDirection GetDefaultCollapseDirection()
        {
            return PELMETRACollapseDirection.Vertical;
        }

        protected override PELMETRACollapsibleIconStyle GetDefaultCollapseIconStyle()
        {
            return PELMETRACollapsibleIconStyle.Treeview;
        }

        protected override bool GetDefaultCaptionMouseHighlighting()
        {
            return true;
        }

        protected override bool GetDefaultLabelCloseVisible()
        {
            return false;
        }

        protected override bool GetDefaultLabelCollapseVisible()
        {
            return true;
        }

        protected override PELMETRACollapsibleDockAlign GetDefaultLabelCloseDockAlign()
        {
            return PELMETRACollapsibleDockAlign.Right;
        }

        protected override PELMETRACollapsibleDockAlign GetDefaultLabelCollapseDockAlign()
        {
            return PELMETRACollapsibleDockAlign.Left;
        }

        #region Properties with ExpandedSize and State
        /// <summary>
        /// These overrides pass straight through to the base and only change the designer
        /// attributes, making the properties visible and serialized.
        /// </summary>
        [Browsable(true), ReadOnly(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAGroupControl Collapsible")]
        public override Size ExpandedSize
        {
            get { return base.ExpandedSize; }
            set { base.ExpandedSize = value; }
        }

        /// <summary>
        /// The designer finds ShouldSerializeExpandedSize and ResetExpandedSize by name. Returning
        /// true always writes ExpandedSize to code, while a reset copies the current Size only
        /// while expanded and leaves a collapsed panel's stored value alone.
        /// </summary>
        private bool ShouldSerializeExpandedSize()
        {
            return true;
        }

        private void ResetExpandedSize()
        {
            if (this.IsExpanded)
                this.ExpandedSize = this.Size;
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAGroupControl")]
        [DefaultValue(PELMETRACollapsibleState.Expanded)]
        public override PELMETRACollapsibleState WakeUpState
        {
            get { return base.WakeUpState; }
            set { base.WakeUpState = value; }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Editor(typeof(PELMETRAFlagEnumUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DefaultValue(PELMETRACollapsiblePersistFlags.None)]
        [Category("PELMETRAGroupControl Collapsible")]
        [Description("Persistiere die State/ExpandedSize in den PELMETRAFormSettings")]
        public override CALNETEC.Windows.Forms.Collapsibles.PELMETRACollapsiblePersistFlags PersistSettingsFlags
        {
            get
            {
                return base.PersistSettingsFlags;
            }
            set
            {
                base.PersistSettingsFlags = value;
            }
        }
        #endregion

        public PELMETRASideBarGroupControlBase() : base() { }

        /// <summary>
        /// With a rotation context, the caption is refreshed through it from the group definition's
        /// caption and image key; otherwise the base refresh runs.
        /// </summary>
        protected override void OnPELMETRARefreshCaptionAndImageByGroupDefinition()
        {
            if (NativeLabelCaption.RotationContext != null)
            {
                NativeLabelCaption.RotationContext.RefreshFrom(this.PELMETRAGroupDefinition.Caption, this.PELMETRAGroupDefinition.ImageKeyName);
            }
            else
                base.OnPELMETRARefreshCaptionAndImageByGroupDefinition();
        }
    }
}
