using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using System.Text;
using System.Xml;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.CAClient.Remoting.Client
{
    /// <summary>
    /// Enhält Informationen für einen laufenden <see cref="CoreClientBase"/>.
    /// </summary>
    [Serializable]
    public class CoreClientRemotingInfos : IXmlNodeSaveable
    {
        /// <summary>
        /// The _process id
        /// </summary>
        private int _processId = 0;

        /// <summary>
        /// The _display name
        /// </summary>
        private string _displayName = "";
        /// <summary>
        /// The _mandant ID
        /// </summary>
        private Guid _mandantID = Guid.Empty;
        /// <summary>
        /// The _session ID
        /// </summary>
        private Guid _sessionID = Guid.Empty;
        /// <summary>
        /// The _user ID
        /// </summary>
        private Guid _userID = Guid.Empty;
        /// <summary>
        /// The _application ID
        /// </summary>
        private Guid _applicationID = Guid.Empty;
        /// <summary>
        /// The _user name
        /// </summary>
        private string _userName = "";

        /// <summary>
        /// The _channel UR ls
        /// </summary>
        private List<string> _channelURLs = new List<string>();

        /// <summary>
        /// The _services
        /// </summary>
        private List<CoreClientRemotingServiceInfo> _services = new List<CoreClientRemotingServiceInfo>();
        /// <summary>
        /// Creates a new instance of the <see cref="CoreClientRemotingInfos"/> class.
        /// </summary>
        public CoreClientRemotingInfos()
            : base()
        { 
        }
        
        #region Properties
        /// <summary>
        /// Gets the channel URLs.
        /// </summary>
        /// <value>The channel UR ls.</value>
        public List<string> ChannelURLs
        {
            get
            {
                return _channelURLs;
            }
        }

        /// <summary>
        /// Gets the services.
        /// </summary>
        /// <value>The services.</value>
        public List<CoreClientRemotingServiceInfo> Services
        {
            get
            {
                return _services;
            }
        } 
        #endregion
        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
            }
        }

        /// <summary>
        /// Gets or sets the mandant ID.
        /// </summary>
        /// <value>The mandant ID.</value>
        public Guid MandantID
        {
            get
            {
                return _mandantID;
            }
            set
            {
                _mandantID = value;
            }
        }

        /// <summary>
        /// Gets or sets the user ID.
        /// </summary>
        /// <value>The user ID.</value>
        public Guid UserID
        {
            get
            {
                return _userID;
            }
            set
            {
                _userID = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>The name of the user.</value>
        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
            }
        }

        /// <summary>
        /// Gets or sets the process id.
        /// </summary>
        /// <value>The process id.</value>
        public int ProcessId
        {
            get
            {
                return _processId;
            }
            set
            {
                _processId = value;
            }
        }
        /// <summary>
        /// Gets or sets the session ID.
        /// </summary>
        /// <value>The session ID.</value>
        public Guid SessionID
        {
            get
            {
                return _sessionID;
            }
            set
            {
                _sessionID = value;
            }
        }

        /// <summary>
        /// Gets or sets the application ID.
        /// </summary>
        /// <value>The application ID.</value>
        public Guid ApplicationID
        {
            get
            {
                return _applicationID;
            }
            set
            {
                _applicationID = value;
            }
        }
        #region IXmlNodeSaveable-Members
        /// <summary>
        /// Reads the XML.
        /// </summary>
        /// <param name="yNode">The y node.</param>
        public void ReadFromXmlNode(XmlNode yNode)
        {
            // Both lists are cleared first so reading into a reused instance replaces rather than
            // appends; scalar fields keep their previous values if their node is absent.
            _channelURLs.Clear();
            _services.Clear();

            // Unknown element names are ignored, so files written with extra elements still load.
            foreach (XmlNode vSubNode in yNode.ChildNodes)
            {
                switch (vSubNode.LocalName)
                {
                    case "DisplayName":
                        _displayName = XmlHelper.GetNodeContent(vSubNode, "");
                        break;
                    case "MandantID":
                        _mandantID = XmlHelper.GetNodeContent(vSubNode, Guid.Empty);
                        break;
                    case "UserID":
                        _userID = XmlHelper.GetNodeContent(vSubNode, Guid.Empty);
                        break;
                    case "SessionID":
                        _sessionID = XmlHelper.GetNodeContent(vSubNode, Guid.Empty);
                        break;
                    case "ApplicationID":
                        _applicationID = XmlHelper.GetNodeContent(vSubNode, Guid.Empty);
                        break;
                    case "UserName":
                        _userName = XmlHelper.GetNodeContent(vSubNode, "");
                        break;
                    case "ProcessId":
                        _processId = XmlHelper.GetNodeContent(vSubNode, 0);
                        break;
                    case "ChannelURL":
                        string vUrl = XmlHelper.GetNodeContent(vSubNode, "");
                        // Blank or whitespace-only ChannelURL entries are dropped instead of being
                        // stored as empty endpoints.
                        if (!vUrl.IsNullOrEmptyTrimmed())
                        {
                            this._channelURLs.Add(vUrl);
                        }
                        break;
                    // Each Service element becomes its own entry; repeated services are kept as
                    // duplicates, in file order.
                    case "Service":
                        CoreClientRemotingServiceInfo vServiceInfo = new CoreClientRemotingServiceInfo();
                        vServiceInfo.ReadFromXmlNode(vSubNode);
                        this._services.Add(vServiceInfo);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Writes to XML.
        /// </summary>
        /// <param name="yNode">The y node.</param>
        /// <param name="yDocument">The y document.</param>
        public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.SetSubNodeContent("DisplayName", this._displayName, yNode, yDocument);
            XmlHelper.SetSubNodeContent("MandantID", this._mandantID, yNode, yDocument);
            XmlHelper.SetSubNodeContent("UserID", this._userID, yNode, yDocument);
            XmlHelper.SetSubNodeContent("SessionID", this._sessionID, yNode, yDocument);
            XmlHelper.SetSubNodeContent("ApplicationID", this._applicationID, yNode, yDocument);
            XmlHelper.SetSubNodeContent("UserName", this._userName, yNode, yDocument);
            XmlHelper.SetSubNodeContent("ProcessId", this._processId, yNode, yDocument);
            // Lists are written as repeated sibling elements, matching the per-element reading in
            // ReadFromXmlNode.
            foreach (string vUrl in this._channelURLs)
            {
                XmlNode vSubNode = XmlHelper.CreateSubNode("ChannelURL", yNode, yDocument);
                XmlHelper.SetNodeContent(vUrl, vSubNode, yDocument);
            }
            foreach (CoreClientRemotingServiceInfo vService in this._services)
            {
                XmlNode vSubNode = XmlHelper.CreateSubNode("Service", yNode, yDocument);
                vService.WriteToXmlNode(vSubNode, yDocument);
            }
        }

        /// <summary>
        /// Saves the given item To stream.
        /// </summary>
        /// <param name="yStream">The y stream.</param>
        public void SaveTo(System.IO.Stream yStream)
        {
            System.Xml.XmlDocument vDoc = new XmlDocument();
            // The root element is named CoreClientRunningInfo; ReadFrom accepts any root, since it
            // only reads the document element's children.
            System.Xml.XmlNode vDocNode = XmlHelper.CreateSubNode("CoreClientRunningInfo", vDoc, vDoc);
            XmlHelper.SetTextEncoding(vDoc, System.Text.Encoding.UTF8);
            this.WriteToXmlNode(vDocNode, vDoc);

            // Rewinding and truncating before saving makes the stream hold only the new document,
            // so a shorter write leaves no trailing bytes from an older, longer one.
            yStream.PELMETRARewind();
            yStream.SetLength(0);

            vDoc.Save(yStream);
            yStream.Flush();
            // Rewound again so a reader of the same stream starts at the document start.
            yStream.PELMETRARewind();
        }

        /// <summary>
        /// Loads the given item from given stream.
        /// </summary>
        /// <param name="yStream">The y stream.</param>
        /// <returns><c>true</c> if [read from] [the specified y stream]; otherwise, <c>false</c>.</returns>
        public bool ReadFrom(System.IO.Stream yStream)
        {
            // Returns false for null or empty streams and for any load or parse failure; all
            // exceptions are swallowed, so partially read fields may remain set.
            bool vRetval = false;
            try
            {
                if (yStream != null && yStream.Length > 0)
                {
                    yStream.PELMETRARewind();
                    System.Xml.XmlDocument vDoc = new XmlDocument();
                    vDoc.Load(yStream);
                    if (vDoc.DocumentElement != null)
                    {
                        this.ReadFromXmlNode(vDoc.DocumentElement);
                        vRetval = true;
                    }
                }
            }
            catch
            {
            }
            return vRetval;
        }
        #endregion

        /// <summary>
        /// Connects to an matching service.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="yListener">The y listener.</param>
        /// <returns>T.</returns>
        public T ConnectToService<T>(ExceptionListener yListener = null)
        {
            T vService = default(T);
            ExceptionListener vListener = new ExceptionListener("ConnectToService");
            try
            {
                Type ttt = typeof(T);
                // Matches on the full type name only, not the assembly; FirstOrDefault stops at
                // the first matching service, and default(T) is returned if none match or the
                // connect fails.
                vService = this.Services.Where(svc => svc.ServiceTypeFullName == ttt.FullName).Select(svc => svc.ConnectToService<T>()).FirstOrDefault();
            }
            catch (Exception ex)
            {
                // Errors are collected and forwarded to yListener only if it is given; otherwise
                // they are dropped and the caller just sees default(T).
                vListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                vListener.WriteToRemoteSubListenerIfHasExceptions(yListener);
            }
            return vService;
        }
    }
}
