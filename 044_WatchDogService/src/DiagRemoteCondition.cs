/*
 * Lists three conditions; Undefined comes first, so it is the zero default.
 */
namespace WatchDogService
{
    public enum DiagRemoteCondition
    {
        Undefined,
        Running,
        Breakdown
    }
}
