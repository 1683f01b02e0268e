namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Marks a form that is an edit form without deriving from PELMETRAFormEditBase; the forms
    /// manager counts it under the PELMETRAFormEditBase flag.
    /// </summary>
    public interface IE2KFormEditBase
    {
    }
}
