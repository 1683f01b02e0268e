#region Using Directives

using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Tools;
using CALNETEC.Windows.Forms.Settings;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.DragDrop;

#endregion

namespace CALNETEC.Windows.Forms.Previews
{
/// <summary>
/// Holds the user settings of preview controls.
/// </summary>
public class PELMETRAPreviewSettingsHolder : PELMETRASettingsHolder
{
    /// <summary>
    /// All storage logic comes from PELMETRASettingsHolder; this type gives preview settings their
    /// own holder type.
    /// </summary>
    public PELMETRAPreviewSettingsHolder()
        : base()
    {

    }
}
}
