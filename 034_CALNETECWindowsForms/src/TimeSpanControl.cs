/*
 * Defines the time span control's enums: combinable flags that filter interval units, the target
 * time direction, and a single interval unit.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
    [Serializable]
    [Flags]
    public enum TimeSpanControlIntervallFilterTyp
    {
        Sekunden = 1,
        Minuten  = 2,
        Stunden  = 4,
        Tage     = 8,
        Wochen   = 16
    }
    
    [Serializable]
    public enum TimeSpanControlZielZeitModus
    {
        Undefiniert  = 0,
        Zukunft      = 1,
        Vergangenheit = 2
    }

    [Serializable]
    public enum TimeSpanControlIntervallTyp
    {
        /// <summary>
        /// Shares its numeric values with the TimeSpanControlIntervallFilterTyp members of the same
        /// name.
        /// </summary>
        Sekunden = 1,
        Minuten  = 2,
        Stunden  = 4,
        Tage     = 8,
        Wochen   = 16
    }
}
