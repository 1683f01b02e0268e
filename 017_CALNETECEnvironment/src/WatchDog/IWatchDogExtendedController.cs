/*
 * Declares stopping, restarting and status checks for a watchdog, plus a delayed core admin
 * delivery that reports success.
 */
using System;

namespace CALNETEC.Environment.WatchDog
{
  public interface IWatchDogExtendedController
  {
    void StopWatchDog();
    void ReStartWatchDog();
    bool WatchDogUpAndRunning();

    bool InitiateCoreAdminDelivery(TimeSpan yWaitBefore);
  }
}
