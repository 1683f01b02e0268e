/*
 * Adds an extension that colors a PELMETRALabel from a group header layout set by passing the
 * set's label colors and image color style to the label's own PELMETRAApplyColorSet.
 */
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
namespace CALNETEC.Windows.Forms.GUILayout
{
    public static class E2KGUILayoutExtensions
    {
        public static void E2XApplyColorSet(
                            this PELMETRALabel yLabel,
                            PELMETRAGroupHeaderLayoutSet yHeader)
        {
            yLabel.PELMETRAApplyColorSet(yHeader.Labels,
                                    yHeader.ImageColorStyle);
        }
    }
}
