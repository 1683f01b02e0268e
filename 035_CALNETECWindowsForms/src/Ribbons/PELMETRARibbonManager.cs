/*
 * Sealed MarshalByRefObject that holds only a reference to a PELMETRARibbonBand, so it is reached
 * by reference across application domain boundaries.
 */
using System;

namespace CALNETEC.Windows.Forms.Ribbons
{
    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/11s5eb1f(v=vs.100).aspx
    /// </summary>
    public sealed class PELMETRARibbonManager : MarshalByRefObject
    {
        private PELMETRARibbonBand _ribbon;

        public PELMETRARibbonBand Band { get => _ribbon; set => _ribbon = value; }
    }
}
