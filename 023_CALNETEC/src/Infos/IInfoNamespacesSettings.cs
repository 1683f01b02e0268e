namespace CALNETEC.Infos
{
    /// <summary>
    /// EInstellungen vom Benutzer
    /// </summary>
    public interface IInfoNamespacesSettings
    {
        /// <summary>
        /// Allgemeine Einstellungen, wenn die Infos nicht nach Mandant, Benutzer, Workstation aufgeteilt sind.
        /// </summary>
        IInfoNamespace Common { get; }
        /// <summary>
        /// Einstellungen nach Benutzer
        /// </summary>
        IInfoNamespace User { get; }
        /// <summary>
        /// Einstellungen nach Benutzer und Arbeitsstation
        /// </summary>
        IInfoNamespace UserWorkstation { get; }
        /// <summary>
        /// Wenn die infos folgende Konfiguration enthält ist der Server verfügbar.
        /// </summary>
        bool CheckConnection();
    }

}
