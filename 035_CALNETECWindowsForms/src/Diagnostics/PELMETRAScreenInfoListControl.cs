/*
 * List control for screen items, with double-click set to open, no context menu, no customization
 * or details pane, and columns taken from a template item built without a screen.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListControls;
using PELMETRADataSet = CALNETEC.Windows.Forms.DataStore;
using PELMETRAObject = CALNETEC.Windows.Forms.DataObjects;
namespace CALNETEC.Windows.Forms.Diagnostics
{
    public class PELMETRAScreenInfoListControl : PELMETRAListControl
    {
        public PELMETRAScreenInfoListControl()
        {
            if (CALNETECRunMode.Active)
            {
                PELMETRAConfig.DoubleClickBehaviour = PELMETRAListControlDoubleClickBehaviour.Open;
                PELMETRAConfig.ContextMenuStyle = PELMETRAListControlMenuStyle.None;
                PELMETRAConfig.UsePreviewTimer = true;
                PELMETRAConfig.CustomizePossible = false;
                PELMETRAConfig.Details.Possible = false;

                UseImageCache = true;
                // The template item with a null screen is used only to declare its column headers.
                PELMETRAApplyColumnHeadersFrom(new PELMETRAScreenInfoListViewItem(null), true);
            }
        }
    }
}
