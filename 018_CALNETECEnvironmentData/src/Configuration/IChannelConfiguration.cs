/*
 * Declares the settings of one remoting channel, such as name, protocol, port, bind address and
 * socket cache behaviour.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using CALNETEC.Common;

namespace CALNETEC.Environment.Data.Configuration
{
    public interface IChannelConfiguration
    {
        string ChannelName { get; set; }
        string ChannelProtokoll { get; set; }
        int PortNumber { get; set; }
        string PortName { get; set; }
        string BindTo { get; set; }
        SocketCachePolicy SocketCachePolicy { get; set; }
        int SocketCacheTimeOutSeconds { get; set; }
        /// <summary>
        /// Takes any other implementation of this interface, so settings can move between two
        /// channel configurations of different types.
        /// </summary>
        void CopyToConfig(IChannelConfiguration yOtherConfig);
    }
}
