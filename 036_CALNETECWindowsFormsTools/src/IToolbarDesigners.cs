/*
 * Declares one SetDirty call, and the interface is marked DocumentationExclude.
 */
using CALNETEC.Documentation;

namespace CALNETEC.Windows.Forms.Tools
{
    [DocumentationExclude]
    public interface IToolbarDesigners
    {
        void SetDirty();
    }
}
