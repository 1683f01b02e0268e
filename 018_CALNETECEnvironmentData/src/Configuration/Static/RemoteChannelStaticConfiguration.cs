/*
 * Holds remoting channel settings (protocol, name, port, bind address, socket cache policy and
 * timeout) as plain fields that round-trip through XML attributes on one element. The collection
 * writes each entry as a RemoteChannel child element of a given node and reads entries back from
 * such children in document order. Loading does not stop on bad values: missing attributes take
 * defaults, and an unparsable port or policy falls back to 0 or Default.
 */
using System;
using System.Xml;
using System.Collections;
using System.Runtime.Remoting.Channels;
using CALNETEC.Common;

namespace CALNETEC.Environment.Data.Configuration.Static
{
    #region RemoteChannelStaticConfiguration
    [Serializable]
    public class RemoteChannelStaticConfiguration : IChannelConfiguration
    {
        #region private Member
        private string _channelProtocol = "tcp";
        private string _channelName = "";
        private int _portNumber;
        private string _portName = "";
        private string _bindTo = "";
        private SocketCachePolicy _socketCachePolicy;
        private int _socketCacheTimeOutSeconds = -1;
        #endregion

        #region public functions
        public void SaveToNode(System.Xml.XmlNode yNode)
        {
            // SetNamedItem replaces any attribute with the same name and returns the node it
            // added, so the value lands on the stored attribute and saving twice overwrites rather
            // than duplicates.
            yNode.Attributes.SetNamedItem(yNode.OwnerDocument.CreateAttribute("ChannelProtocol")).Value = this._channelProtocol;
            yNode.Attributes.SetNamedItem(yNode.OwnerDocument.CreateAttribute("ChannelName")).Value = this._channelName;
            yNode.Attributes.SetNamedItem(yNode.OwnerDocument.CreateAttribute("PortNumber")).Value = _portNumber.ToString();
            yNode.Attributes.SetNamedItem(yNode.OwnerDocument.CreateAttribute("PortName")).Value = _portName;
            yNode.Attributes.SetNamedItem(yNode.OwnerDocument.CreateAttribute("BindTo")).Value = _bindTo;
            // The enum name written here is what Enum.Parse in LoadFromNode reads back.
            yNode.Attributes.SetNamedItem(yNode.OwnerDocument.CreateAttribute("SocketCachePolicy")).Value = _socketCachePolicy.ToString();
            yNode.Attributes.SetNamedItem(yNode.OwnerDocument.CreateAttribute("SocketCacheTimeOutSeconds")).Value = _socketCacheTimeOutSeconds.ToString();
        }
        public void LoadFromNode(XmlNode yNode)
        {
            _channelProtocol = GetAttributeValue(yNode, "ChannelProtocol", "tcp");
            _channelName = GetAttributeValue(yNode, "ChannelName", "");
            // The port is read as text first so that a non-numeric value can be caught and turned
            // into 0.
            string PortNumber = GetAttributeValue(yNode, "PortNumber", "0");
            try
            {
                _portNumber = Int32.Parse(PortNumber);
            }
            catch
            {
                _portNumber = 0;
            }
            _portName = GetAttributeValue(yNode, "PortName", "");
            _bindTo = GetAttributeValue(yNode, "BindTo", "");
            string socketCachePolicy = GetAttributeValue(yNode, "SocketCachePolicy", "Default");
            try
            {
                // Enum.Parse is case-sensitive here, so a differently cased name lands in the
                // catch and becomes Default.
                _socketCachePolicy = (SocketCachePolicy)Enum.Parse(typeof(SocketCachePolicy), socketCachePolicy);
            }
            catch
            {
                _socketCachePolicy = SocketCachePolicy.Default;
            }
            // The timeout goes through DataHelpers.ConvertToInt with -1 as the fallback.
            _socketCacheTimeOutSeconds = DataHelpers.ConvertToInt(GetAttributeValue(yNode, "SocketCacheTimeOutSeconds", "-1"), -1);
        }

        /// <summary>
        /// Returns yDefault only when the attribute is absent; an attribute that is present but
        /// empty yields an empty string.
        /// </summary>
        private string GetAttributeValue(XmlNode yNode, string yName, string yDefault)
        {
            XmlAttribute Attr = yNode.Attributes[yName];
            string Result = string.Empty;
            if (Attr == null)
                Result = yDefault;
            else
                Result = Attr.Value;
            return Result;
        }

        private int GetAttributeValue(XmlNode yNode, string yName, int yDefault)
        {
            XmlAttribute Attr = yNode.Attributes[yName];
            int Result = yDefault;
            int tempintvalue;
            if (Attr != null)
            {
                if (Int32.TryParse(Attr.Value, out tempintvalue))
                    Result = tempintvalue;
            }
            return Result;
        }

        #endregion

        #region public properties
        public string ChannelName
        {
            set { _channelName = value; }
            get { return _channelName; }
        }
        public string ChannelProtokoll
        {
            set { _channelProtocol = value; }
            get { return _channelProtocol; }
        }
        public int PortNumber
        {
            get { return _portNumber; }
            set { _portNumber = value; }
        }

        /// <summary>
        /// Copies all seven values through the interface, so the target can be any
        /// IChannelConfiguration.
        /// </summary>
        public void CopyToConfig(IChannelConfiguration yOtherConfig)
        {
            yOtherConfig.ChannelName = this.ChannelName;
            yOtherConfig.ChannelProtokoll = this.ChannelProtokoll;
            yOtherConfig.PortNumber = this.PortNumber;
            yOtherConfig.BindTo = this.BindTo;
            yOtherConfig.PortName = this.PortName;
            yOtherConfig.SocketCachePolicy = this.SocketCachePolicy;
            yOtherConfig.SocketCacheTimeOutSeconds = this.SocketCacheTimeOutSeconds;
        }
        public string PortName
        {
            set { _portName = value; }
            get { return _portName; }
        }
        public string BindTo
        {
            set { _bindTo = value; }
            get { return _bindTo; }
        }

        public SocketCachePolicy SocketCachePolicy
        {
            get { return _socketCachePolicy; }
            set { _socketCachePolicy = value; }
        }
        public int SocketCacheTimeOutSeconds
        {
            get { return _socketCacheTimeOutSeconds; }
            set { _socketCacheTimeOutSeconds = value; }
        }
        #endregion
    }
    #endregion

    #region RemoteChannelStaticConfigurationCollection
    [Serializable]
    public class RemoteChannelStaticConfigurationCollection : CollectionBase
    {
        private string _elementName = "RemoteChannel";
        public int Add(RemoteChannelStaticConfiguration yStaticConfig)
        {
            return base.List.Add(yStaticConfig);
        }
        /// <summary>
        /// Only the name is set, and the rest keep their field defaults: tcp protocol, port 0,
        /// empty port name and bind address, timeout -1.
        /// </summary>
        public RemoteChannelStaticConfiguration AddNew(string yChannelName)
        {
            RemoteChannelStaticConfiguration Configuration = new RemoteChannelStaticConfiguration();
            Configuration.ChannelName = yChannelName;
            Add(Configuration);
            return Configuration;
        }

        public void SaveToNodeAsSubNodes(System.Xml.XmlNode yNode)
        {
            // XmlNode.RemoveAll drops the node's children and, on an element, its attributes too,
            // so afterwards the node holds only the entries written here.
            yNode.RemoveAll();
            foreach (RemoteChannelStaticConfiguration subCfg in this.List)
            {
                System.Xml.XmlNode n = yNode.OwnerDocument.CreateElement(_elementName);
                yNode.AppendChild(n);
                subCfg.SaveToNode(n);
            }
        }

        public void LoadFromSubNodes(XmlNode yNode)
        {
            // Replaces the list contents. Only direct children named RemoteChannel are read, and
            // other children are skipped.
            this.List.Clear();
            foreach (System.Xml.XmlNode chNode in yNode.ChildNodes)
            {
                if (chNode.Name == _elementName)
                {
                    RemoteChannelStaticConfiguration Cfg = new RemoteChannelStaticConfiguration();
                    // Adding before loading is fine because the list holds the same object that
                    // LoadFromNode then fills.
                    this.Add(Cfg);
                    Cfg.LoadFromNode(chNode);
                }
            }
        }
    }
    #endregion
}
