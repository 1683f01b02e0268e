/*
 * Declares delegate types for file-download and web-resource-requested events, each taking a
 * sender and its own event-args type.
 */
using CALNETEC.WebView.Controls.ContentView;

namespace CALNETEC.WebView.Controls
{
    [System.Serializable]
    public delegate void PELMETRAWebView2FileDownloadEventHandler(
        object sender
        , PELMETRAWebView2FileDownloadEventArgs e
        );

    public delegate void PELMETRAWebView2WebResourceRequestedEventHandler(
        object ySender
        , PELMETRAWebView2WebResourceRequestedEventArgs yArgs
        );
}
