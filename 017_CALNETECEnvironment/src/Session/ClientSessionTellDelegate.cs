/*
 * Event-handler-style callback with a sender and client session tell arguments.
 */
using System;
using System.Runtime.Remoting;

namespace CALNETEC.Environment.Session
{
  public delegate void ClientSessionTellDelegate(object sender, ClientSessionTellEventArgs e);
}
