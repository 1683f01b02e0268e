/*
 * Bundles settings, configuration and localization namespace groups, plus a connection check.
 */
namespace CALNETEC.Infos
{
    public interface IInfoNamespaceProvider
    {

        IInfoNamespacesSettings Settings { get; }
        IInfoNamespacesConfiguration Configuration { get; }
        IInfoNamespacesLocalization Localization { get; }
        
        bool CheckConnection();
    }
}
