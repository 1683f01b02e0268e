using System;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Direction of a PELMETRAGradient. One direction flag may be combined with Reverse and
    /// Center (see PELMETRALinearGradientStyle); None (= Empty) draws no gradient, Auto lets the
    /// painting control choose.
    /// </summary>
    [Flags]
    public enum PELMETRAGradientDirection
    {
        None = 0,
        Empty = None,
        Horizontal = 1,
        Vertical = 2,
        ForwardDiagonal = 4,
        BackwardDiagonal = 8,
        Reverse = 16,
        Center = 32,
        Auto = 64
    }
}
