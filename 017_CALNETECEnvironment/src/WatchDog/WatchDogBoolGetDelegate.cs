/*
 * Callback with no arguments that returns a bool result.
 */
using System;

namespace CALNETEC.Environment.WatchDog
{
  public delegate bool WatchDogBoolGetDelegate();
}
