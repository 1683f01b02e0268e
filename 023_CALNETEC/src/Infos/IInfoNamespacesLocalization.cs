namespace CALNETEC.Infos
{
    /// <summary>
    /// Localization scopes: Culture and CultureLanguage, each with its own info namespace and
    /// connection check.
    /// </summary>
    public interface IInfoNamespacesLocalization
    {
        IInfoNamespace Culture { get; }
        IInfoNamespace CultureLanguage { get; }

        /// <summary>
        /// Wenn die infos folgende Konfiguration enthält ist der Server verfügbar.
        /// </summary>
        bool CheckConnection();
    }

}
