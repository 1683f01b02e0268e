using System;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// When a data control validates its data by itself after a change: not at all, at once, or
    /// after the input has paused for PELMETRAAutoValidateDelayMS.
    /// </summary>
    [Serializable]
    public enum PELMETRAAutoValidateMode
    {
        None,
        Immediate,
        Delayed
    }
}
