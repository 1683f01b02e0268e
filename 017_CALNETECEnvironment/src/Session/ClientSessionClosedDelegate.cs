/*
 * Callback for a closed client session, receiving its id and an abnormal-abort indicator.
 */
using System;
using System.Runtime.Remoting;
using CALNETEC.Environment.Data.Session;

namespace CALNETEC.Environment.Session
{
  public delegate void ClientSessionClosedDelegate(Guid ySessionID, SessionAbortedAbnormal yAbnormal);
}
