/*
 * Declares an empty internal class with no members.
 */
namespace CALNETEC.Windows.Forms.Ribbons
{
    internal class PELMETRARibbonButtonTopMost
    {
    }
}
