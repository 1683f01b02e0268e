using System;

namespace CALNETEC.Windows.Forms.Diagnostics
{
    /// <summary>
    /// Optionen eines Diagnose-Timers; single bits, so they combine.
    /// </summary>
    [Serializable()]
    [Flags]
    public enum PELMETRADiagnoseTimerOptions
    {
        None = 0,
        AutoLog = 0x01,
        ExcludeFromSumme = 0x02,
        UsingSection = 0x04,
        DebugLog = 0x08,
        TraceLog = 0x10,
        AutoDispose = 0x20,
        StopAppIdle = 0x40,
    }
}
