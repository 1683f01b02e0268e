namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Method taking a notification, e.g. to pass the call on to the UI thread with Invoke.
    /// </summary>
    public delegate void PELMETRANotificationEventDelegate(PELMETRANotificationEventArgs e);
}
