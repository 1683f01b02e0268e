/*
 * Carries a clicked link's name from the preview grid to its handlers; the grid fills it from the
 * link cell's Tag.
 */
namespace CALNETEC.Windows.Forms.Previews;

[global::System.Serializable]
public class PELMETRAPreviewGridLinkClickedEventArgs : global::System.EventArgs
{
    private string _linkName = "";

    public PELMETRAPreviewGridLinkClickedEventArgs(string yLinkName)
    {
        _linkName = yLinkName;
    }

    public string LinkName
    {
        get { return _linkName; }
        set { _linkName = value; }
    }
}
