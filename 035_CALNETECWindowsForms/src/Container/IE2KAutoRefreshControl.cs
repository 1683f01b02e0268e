namespace CALNETEC.Windows.Forms.Container
{
    /// <summary>
    /// Child control of a <see cref="PELMETRAAutoRefreshContainerControl"/> that refreshes itself.
    /// </summary>
    public interface IE2KAutoRefreshControl
    {
        /// <summary>
        /// Called when the control is added to the container.
        /// </summary>
        void HandleAssignParent(PELMETRAAutoRefreshContainerControl yParent);

        /// <summary>
        /// Called on every refresh of the container.
        /// </summary>
        void PerformAutoRefresh(PELMETRAAutoRefreshContainerControl yParent);
    }
}
