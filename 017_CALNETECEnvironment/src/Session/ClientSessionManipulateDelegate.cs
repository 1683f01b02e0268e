/*
 * Callback receiving the client session garbage collector and manipulation arguments.
 */
using System;
using System.Runtime.Remoting;

namespace CALNETEC.Environment.Session
{
  public delegate void ClientSessionManipulateDelegate(ClientSessionGarbageCollector yClientSessionGC, ClientSessionManipulateEventArgs e);
}
