/*
 * Callback that receives a WatchDogClientRemoteObject as its only argument.
 */
using System;
using CALNETEC.Common;

namespace CALNETEC.Environment.WatchDog
{
  public delegate void WatchDogClientToldDelegate(WatchDogClientRemoteObject yWatchDog);
}
