/*
 * Exposes a single namespace provider through its Infos property.
 */
namespace CALNETEC.Infos
{
    public interface IInfoNamespaceProviderProvider
    {
        IInfoNamespaceProvider Infos { get; }
    }
}
