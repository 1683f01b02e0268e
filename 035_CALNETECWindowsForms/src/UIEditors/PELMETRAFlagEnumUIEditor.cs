using CALNETEC.Windows.Forms.Design;

namespace CALNETEC.Windows.Forms.UIEditors
{
    /// <summary>
    /// Property grid editor for flag enums (a check box per flag); the editing is done by
    /// EnumFlagsEditor of CALNETEC.Windows.Forms.Tools.
    /// </summary>
    public class PELMETRAFlagEnumUIEditor : EnumFlagsEditor
    {
    }
}
