/*
 * Carries one PELMETRAColorPair as read-only event data, fixed when the instance is constructed.
 */
using System;

namespace CALNETEC.Windows.Forms.Colors;
[Serializable]
public class PELMETRAColorPairSelectedEventArgs : EventArgs
{
    private PELMETRAColorPair _colorPair = PELMETRAColorPair.Empty;

    public PELMETRAColorPairSelectedEventArgs(PELMETRAColorPair yColorPair)
    {
        _colorPair = yColorPair;
    }

    public PELMETRAColorPair ColorPair
    {
        get { return _colorPair; }
    }
}
