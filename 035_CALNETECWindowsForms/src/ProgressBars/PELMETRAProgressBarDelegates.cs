/*
 * Declares the choices None, Invoke and BeginInvoke, and the progress bar styles Off, Progress and
 * Marquee.
 */
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.ProgressBars {
    [Serializable]
    public enum PELMETRAInvokeStyle {
        None,

        Invoke,

        BeginInvoke
    }// PELMETRAInvokeStyle

    public enum PELMETRAProgressBarStyle {
        Off,
        Progress,
        Marquee
    }// PELMETRAProgressBarStyle
}
