/*
 * Presets a data group control for collapsing: it collapses vertically, shows the collapse label,
 * hides the close label, and uses a dark header border, caption highlighting and restore-last-size
 * expansion. All other behavior comes from PELMETRADataGroupControl.
 */
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using CALNETEC.Windows.Forms.Collapsibles;
using CALNETEC.Windows.Forms.Controls;

namespace CALNETEC.Windows.Forms.GroupControls
{
    public class PELMETRACollapsibleDataGroupControl : PELMETRADataGroupControl
    {
        protected override PELMETRACollapseDirection GetDefaultCollapseDirection()
        {
            return PELMETRACollapseDirection.Vertical;
        }

        protected override bool GetDefaultLabelCloseVisible()
        {
            return false;
        }

        protected override bool GetDefaultLabelCollapseVisible()
        {
            return true;
        }

        protected override Color GetDefaultHeaderBorderColor()
        {
            return System.Drawing.SystemColors.ControlDark;
        }

        protected override PELMETRAExpandMethodStyle GetDefaultExpandMethodStyle()
        {
            return PELMETRAExpandMethodStyle.RestoreLastExpandedSize;
        }

        protected override bool GetDefaultCaptionMouseHighlighting()
        {
            return true;
        }

        #region ControlDesigner
        /// <summary>
        /// Builds on ParentControlDesigner, which lets child controls be placed inside the group at
        /// design time; the property filter only defers to base.
        /// </summary>
        public class PELMETRACollapsibleDataGroupControlDesigner : ParentControlDesigner
        {
            protected override void PreFilterProperties(System.Collections.IDictionary properties)
            {
                base.PreFilterProperties(properties);
            }
        }
        #endregion
    }
}
