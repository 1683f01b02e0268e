/*
 * Declares two event-handler delegates following the sender-plus-arguments pattern, one for row
 * events and one for row replacement.
 */
using System;

namespace CALNETEC.Security.Shared.Data
{
  [Serializable]
  public delegate void SecurityControlRowEventHandler(object sender, SecurityControlRowEventArgs e);

  [Serializable]
  public delegate void SecurityControlRowReplacedEventHandler(object sender, SecurityControlRowReplacedEventArgs e);
}
