/*
 * Carries one Color as read-only event data, fixed at construction. The label and the selection
 * panel raise it with the chosen color.
 */
using System;
using System.Drawing;

namespace CALNETEC.Windows.Forms.Colors;
[Serializable]
public class PELMETRAColorSelectedEventArgs : EventArgs
{
    private Color _color = Color.Empty;

    public PELMETRAColorSelectedEventArgs(Color yColor)
    {
        _color = yColor;
    }

    public Color Color
    {
        get { return _color; }
    }
}
