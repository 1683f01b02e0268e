namespace CALNETEC.Windows.Forms.DataObjects
{
    /// <summary>
    /// Was mit dem Vorschau-Panel geschieht, wenn sein Form geöffnet wird.
    /// </summary>
    public enum DashboardHandleOpenFormType
    {
        /// <summary>
        /// Das Panel bleibt im Dashboard stehen.
        /// </summary>
        LeavePanel = 0,
        /// <summary>
        /// Das Panel wird entfernt und beim nächsten Minimieren neu angelegt.
        /// </summary>
        RemovePanel = 1
    }
}
