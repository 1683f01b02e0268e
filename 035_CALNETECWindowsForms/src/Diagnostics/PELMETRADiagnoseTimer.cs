using System;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Diagnostics
{
    /// <summary>
    /// Diagnose-Timer: each StartTimer begins a new round and closes a running one first; Dispose
    /// closes the last round. With AutoLog each closed round is written to the debug log.
    /// </summary>
    [Serializable()]
    public class PELMETRADiagnoseTimer : PELMETRADiagnoseTimerData, IDisposable
    {
        /// <summary>
        /// Timer, der bei jedem Stop logged.
        /// </summary>
        public static PELMETRADiagnoseTimer GetAutoLogTimer(string yName, PELMETRADiagnoseTimerOptions yOptions)
        {
            return new PELMETRADiagnoseTimer(yName, yOptions | PELMETRADiagnoseTimerOptions.AutoLog);
        }

        public PELMETRADiagnoseTimer(string yName, PELMETRADiagnoseTimerOptions yOptions)
            : base()
        {
            _name = yName;
            _options = yOptions;
        }

        /// <summary>
        /// Timer starten.
        /// </summary>
        public void StartTimer(string yDescription)
        {
            if (_running)
                StopTimer();

            _startDescription = yDescription;
            _stopDescription = "";
            _start = DateTime.Now;
            _stop = DateTime.MinValue;
            if (_firstStart == DateTime.MinValue)
                _firstStart = _start;
            _running = true;
            _countStarts++;
        }

        /// <summary>
        /// Timer stoppen; a timer not running is left as it is.
        /// </summary>
        public void StopTimer()
        {
            if (!_running)
                return;

            _running = false;
            _stop = DateTime.Now;
            _lastStop = _stop;
            _elapsedLast = _stop - _start;
            _elapsedTotal = _elapsedTotal + _elapsedLast;

            if (IsAutoLog)
                DebugLog.WriteLine(GetFormatted());
        }

        public void Dispose()
        {
            StopTimer();
        }
    }
}
