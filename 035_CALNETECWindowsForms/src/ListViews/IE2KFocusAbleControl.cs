namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// A control that puts the input focus itself (e.g. into its inner edit control) when asked to.
    /// </summary>
    public interface IE2KFocusAbleControl
    {
        void SetFocus();
    }
}
