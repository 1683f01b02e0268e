/*
 * Lists the sorting modes; unnumbered members count up from zero, which makes VersionSort 4.
 */
namespace CALNETEC.ConfigConsole.ConfigConsole
{
    public enum ContentPropertySortingType
    {
        CaseInsensitiveSort = 0,
        CaseSensitiveSort,
        NumericSort,
        DateTimeSort,
        VersionSort,
    }
}
