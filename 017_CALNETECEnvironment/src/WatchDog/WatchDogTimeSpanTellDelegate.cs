/*
 * Callback taking a time span and three binary paths, returning bool.
 */
using System;

namespace CALNETEC.Environment.WatchDog
{
  public delegate bool WatchDogTimeSpanTellDelegate(TimeSpan yTimeSpan, string yBinNewPath, string yBinPath, string yBinOldPath);
}
