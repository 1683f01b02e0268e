namespace CALNETEC.Common.Duplication
{
    /// <summary>
    /// Callback, der einmal ganz zum Schluss von DuplicationTransformationTable.CheckAllRegistrations gerufen wird.
    /// </summary>
    public delegate void HandleAfterAllRegistrationChecks();
}
