namespace CALNETEC.Infos
{
    /// <summary>
    /// Konfiguration
    /// </summary>
    public interface IInfoNamespacesConfiguration
    {
        /// <summary>
        /// Allgemeine Konfiguration gültig für alle Anwendungen, Applikaitionen, Arbeitsstationene, ....
        /// andere Konfigurationen gehören nicht dazu.
        /// </summary>
        IInfoNamespace Common { get; }
        /// <summary>
        /// Konfiguration auf Anwendungsebene (Anwendungssets)
        /// </summary>
        IInfoNamespace Application { get; }
        /// <summary>
        /// Konfiguration auf Arbeitsstationsebene
        /// </summary>
        IInfoNamespace Workstation { get; }
        /// <summary>
        /// Konfiguration auf Mandantebene
        /// </summary>
        IInfoNamespace Mandant { get; }
        /// <summary>
        /// Konfiguration für die die auf einem PC eingeloggt ist. = Mandant * Workstation
        /// </summary>
        IInfoNamespace MandantWorkstation { get; }
        /// <summary>
        /// Konfiguration für organisatorische Einheiten (bzw. für Objekte die olNode implementieren - Warengruppenliste zb.)
        /// </summary>
        IInfoNamespace OrganizationalUnitNamespace { get; }
        /// <summary>
        /// Wenn die infos folgende Konfiguration enthält ist der Server verfügbar.
        /// </summary>
        bool CheckConnection();
    }

}
