/*
 * Names the three layers passed to the login checks: rich client, web-service transport,
 * web-service application.
 */
using System;

namespace CALNETEC.Security.Shared.Data
{
  [Serializable]
  public enum SecurityLayerType
  {
    RichClientApplication = 0,
    WebServiceTransport   = 1,
    WebServiceApplication = 2
  }
}
