/*
 * Pairs one info namespace with a check of the connection.
 */
namespace CALNETEC.Infos
{
    public interface IInfoSpecificNamespaceProvider
    {
        IInfoNamespace InfoNamespace { get; }
        bool CheckConnection();
    }
}
