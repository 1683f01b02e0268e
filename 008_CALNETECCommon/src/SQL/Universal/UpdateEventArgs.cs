/*
 * Carries one name and value for an update event; the name starts as an empty string and both
 * properties can be changed after construction.
 */
using System;

namespace CALNETEC.Common.SQL.Universal;

public class UpdateEventArgs : EventArgs
{
    private object wert;

    private string name = string.Empty;

    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    public object Value
    {
        get
        {
            return wert;
        }
        set
        {
            wert = value;
        }
    }
}
