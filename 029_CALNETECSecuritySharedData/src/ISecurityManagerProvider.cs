/*
 * Exposes one ISecurityManager through a read-only property.
 */
namespace CALNETEC.Security.Shared.Data
{
  public interface ISecurityManagerProvider
  {
    ISecurityManager SecurityManager { get; }
  }
}
