namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Tells a layout aware control why PELMETRAApplyGUILayoutSet is called.
    /// </summary>
    public enum E2KGUILayoutSetAwareType
    {
        InitializeComponent,
        OnHandleCreated,
        OnLoad,
        OnParentChanged,
        BeforeAddToControl,
        CreateControlJIT,
        ApplyToControlNow,
        LayoutChangedEvent,
        LayoutEnabledChanged
    }

    public delegate void PELMETRAApplyGUILayoutSetDelegate(E2KGUILayoutSetAwareType yRefreshType);

    /// <summary>
    /// A control that takes its colours and fonts from the current E2KGUILayoutSet.
    /// </summary>
    public interface IE2KGUILayoutSetAwareControl
    {
        void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType);
    }
}
