using System;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Diagnostics
{
    /// <summary>
    /// The diagnose timers of the GUI by name (<see cref="E2KGUIManager.DiagnoseTimers"/>); Dispose stops
    /// every running timer and empties the table.
    /// </summary>
    public class PELMETRADiagnoseTimers : HashtableEx<string, PELMETRADiagnoseTimer>, IDisposable
    {
        public void Dispose()
        {
            foreach (PELMETRADiagnoseTimer yTimer in ValuesToArray())
            {
                yTimer.Dispose();
            }
            Clear();
        }
    }
}
