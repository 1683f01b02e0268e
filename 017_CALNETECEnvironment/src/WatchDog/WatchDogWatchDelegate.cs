/*
 * Callback that maps a string id to a WatchDogReturn value.
 */
using System;

namespace CALNETEC.Environment.WatchDog
{
  public delegate WatchDogReturn WatchDogWatchDelegate(string yID);
}
