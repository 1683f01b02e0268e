/*
 * Immutable event data that pairs a form's current window state with its previous one. Both are
 * set only by the constructor, so handlers can compare them.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms;

public class PELMETRAFormWindowStateEventArgs : EventArgs
{
    private FormWindowState _windowState;

    private FormWindowState _lastWindowState;

    public FormWindowState WindowState => _windowState;

    public FormWindowState LastWindowState => _lastWindowState;

    public PELMETRAFormWindowStateEventArgs(FormWindowState yWindowState, FormWindowState yLastWindowState)
    {
        _windowState = yWindowState;
        _lastWindowState = yLastWindowState;
    }
}
