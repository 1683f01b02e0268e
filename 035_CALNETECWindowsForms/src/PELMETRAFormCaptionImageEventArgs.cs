/*
 * Event data that carries a caption and an image key name, which handlers may replace or cancel.
 * It records whether either value was reassigned, so the code that raised the event can tell.
 */
using System;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms;

[Serializable]
public class PELMETRAFormCaptionImageEventArgs : CancelEventArgs
{
    private bool _modified = false;

    private string _caption = "";

    private string _imageKeyName = "";

    public string Caption
    {
        get
        {
            return _caption;
        }
        set
        {
            _caption = value;
            // Any assignment sets the flag, even one with the same value, and nothing here clears
            // it again.
            _modified = true;
        }
    }

    public string ImageKeyName
    {
        get
        {
            return _imageKeyName;
        }
        set
        {
            _imageKeyName = value;
            _modified = true;
        }
    }

    public bool Modified => _modified;

    public PELMETRAFormCaptionImageEventArgs(string yCaption, string yImageKeyName)
    {
        // The constructor assigns the fields directly, so Modified stays false until a handler
        // uses a setter.
        _caption = yCaption;
        _imageKeyName = yImageKeyName;
    }
}
