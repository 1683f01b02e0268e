/*
 * Immutable event data that holds one flag, FormIsClosed, which is fixed by the constructor.
 */
using System;

namespace CALNETEC.Windows.Forms;

[Serializable]
public class PELMETRAFormSaveSettingsEventArgs : EventArgs
{
    private bool _formIsClosed;

    public bool FormIsClosed => _formIsClosed;

    public PELMETRAFormSaveSettingsEventArgs(bool yFormIsClosed)
    {
        _formIsClosed = yFormIsClosed;
    }
}
