//--------------------------------------------------------------
using System;
//--------------------------------------------------------------
namespace CALNETEC.Common.Performance
{
    #region Enumerations
    /// <summary>
    /// Optionen eines Diagnosezählers
    /// </summary>
    [Serializable()][Flags()]
    public enum DiagnoseCounterOptions
    {
        /// <summary>
        /// Each option is its own bit, so options combine; for example AutoDebuglog | SummenCounter
        /// is 1 + 4 = 5. Keine (0) means no option is set.
        /// </summary>
        Keine = 0,
        AutoDebuglog = 1,
        ExcludeFromSumme = 2,
        SummenCounter = 4
    }
    #endregion
}
