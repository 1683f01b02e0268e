using CALNETEC.WebView.Controls.ContentView;

namespace CALNETEC.WebView.Controls
{
    [System.Serializable]
    public delegate void PELMETRAWebView2AvoidExternalUrlEventHandler(
        object sender
        , PELMETRAWebView2AvoidExternalUrlEventArgs e
        );

    [System.Serializable]
    public delegate void PELMETRAWebView2BeforeNavigateEventHandler(
          object sender
        , PELMETRAWebView2BeforeNavigateEventArgs e
        );

    /// <summary>
    /// Ist vorhanden, wenn im HTML-Inhalt nach dem PageLoadedEvent noch Resourcen nachgeladen werden.
    /// z.B: Bilder, Dateien via ajax page..
    /// </summary>
    public delegate void PELMETRAWebView2DOMContentLoadedEventHandler(object sender, PELMETRAWebView2DOMContentLoadedEventArgs e);

    [System.Serializable]
    public delegate void PELMETRAWebView2NewWindowEventHandler(
        object sender
        , PELMETRAWebView2NewWindowEventArgs e
        );

    /// <summary>
    /// This and the DOMContentLoaded handler lack the Serializable attribute carried by the other
    /// window-handling delegates.
    /// </summary>
    public delegate void PELMETRAWebView2AfterNavigateEventHandler(
        object sender
               , PELMETRAWebView2AfterNavigateEventArgs e
        );
}
