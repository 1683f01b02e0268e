/*
 * Provides the subscription manager URL as a read-only string.
 */
namespace CALNETEC.CAClient.Remoting
{
    public interface IUrlInfos
    {
        string SubscriptionManagerUrl { get; }
    }
}
