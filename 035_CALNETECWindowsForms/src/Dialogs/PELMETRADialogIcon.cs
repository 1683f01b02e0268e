namespace CALNETEC.Windows.Forms.Dialogs
{
    /// <summary>
    /// The icon a PELMETRA dialog shows beside its message.
    /// </summary>
    public enum PELMETRADialogIcon
    {
        None,
        Info,
        Question,
        Warning,
        Error
    }
}
