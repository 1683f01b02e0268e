/*
 * Lists the kinds of content a view can show, with Undefiniert as 0.
 */
using System;

namespace CALNETEC.WebView.Controls.ContentView
{
    [Serializable]
    public enum PELMETRAContentViewType
    {
        Undefiniert = 0,
        ImageContent = 1,
        VideoContent = 2,
        AudioContent = 3,
    }
}
