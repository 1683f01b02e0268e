/*
 * Run mode with explicit values: Normal is 0 and Debug is 1.
 */
using System;

namespace CALNETEC.Environment
{
  public enum RunMode
  {
    Normal = 0,
    Debug = 1,
  }

}
