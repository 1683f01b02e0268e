namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// A form that takes its colours and fonts from the current E2KGUILayoutSet, like
    /// IE2KGUILayoutSetAwareControl; E2KGUILayoutSetEnabled switches the layout on or off.
    /// </summary>
    public interface IE2KGUILayoutSetAwareForm : IE2KGUILayoutSetAwareControl
    {
        bool E2KGUILayoutSetEnabled { get; set; }
    }
}
