/*
 * Declares a single method that installs the watchdog and starts it.
 */
using System;
using CALNETEC.Common;

namespace CALNETEC.Environment.WatchDog
{
  public interface IWatchDogInstallerProvider
  {
    void DoInstallAndStartWatchDog();
  }

}
