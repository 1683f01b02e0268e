namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Target of a PELMETRAMouseEventsProvider: receives the mouse events the provider redirects
    /// from the controls it extends.
    /// </summary>
    public interface IE2KMouseEventsConsumer
    {
        void PerformMouseClick(object sender, PELMETRARedirectionMouseEventArgs e);

        void PerformMouseDoubleClick(object sender, PELMETRARedirectionMouseEventArgs e);

        void PerformMouseMove(object sender, PELMETRARedirectionMouseEventArgs e);

        void PerformMouseEnter(object sender, PELMETRARedirectionEventArgs e);

        void PerformMouseLeave(object sender, PELMETRARedirectionEventArgs e);
    }
}
