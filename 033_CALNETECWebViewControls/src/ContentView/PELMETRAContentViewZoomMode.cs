/*
 * Zoom modes for PELMETRAContentViewModeSettings, which defaults to FitPage. Their numbers are
 * stored in XML, and Zoom is 9.
 */
using System;

namespace CALNETEC.WebView.Controls.ContentView
{
    [Serializable]
    public enum PELMETRAContentViewZoomMode
    {
        Undefiniert = 0,
        ActualSize = 1,
        FitWidth = 2,
        FitHeight = 3,
        FitPage = 4,
        Zoom = 9,
    }
}
