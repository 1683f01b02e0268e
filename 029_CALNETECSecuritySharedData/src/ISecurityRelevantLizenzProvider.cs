/*
 * Declares a single yes/no check over an array of licence item IDs.
 */
using System;

namespace CALNETEC.Security.Shared.Data
{
  public interface ISecurityRelevantLizenzProvider
  {
    bool HasAnyLizenz(Guid[] yLizenzItemsIDs);
  }
}
