namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Kind of an operation on a data element (see PELMETRAOperations).
    /// </summary>
    public enum PELMETRAOperationType
    {
        Add,
        Change,
        Delete
    }
}
