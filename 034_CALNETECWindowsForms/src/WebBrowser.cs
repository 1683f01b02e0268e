/*
 * Declares the web browser control's event handler delegates for before and after navigation, new
 * windows, and native new windows.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using SHDocVw;
using Microsoft.Win32;

namespace CALNETEC.Windows.Forms
{
    [Serializable]
    public delegate void WebBrowserAfterNavigateHandler(object sender, WebBrowserAfterNavigateEventArgs e);
    [Serializable]
    public delegate void WebBrowserBeforeNavigateHandler(object sender, WebBrowserBeforeNavigateEventArgs e);
    /// <summary>
    /// Unlike the other three delegates here, this one carries no Serializable attribute.
    /// </summary>
    public delegate void WebBrowserNativeNewWindowEventHandler(object sender, WebBrowserNativeNewWindowEventArgs e);
    [Serializable]
    public delegate void WebBrowserNewWindowHandler(object sender, WebBrowserNewWindowEventArgs e);
}
