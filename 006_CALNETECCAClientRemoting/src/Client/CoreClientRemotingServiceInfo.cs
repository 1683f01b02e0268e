using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Xml;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.CAClient.Remoting.Client
{
    /// <summary>
    /// Klasse enthält Informationen über einen Remoting-Service und seine URLs.
    /// </summary>
    [Serializable]
    public class CoreClientRemotingServiceInfo : IXmlNodeSaveable
    {
        /// <summary>
        /// Shared static Random, used to spread connections across a service's URLs; Random is not
        /// thread-safe, so concurrent calls share its state.
        /// </summary>
        private static Random _randy = new Random();
        private string _serviceTypeFullName = "";
        private string _serviceTypeAssembylName = "";
        private List<string> _serviceURLs = new List<string>();

        /// <summary>
        /// Creates a new instance of the <see cref="CoreClientRemotingServiceInfo"/> class.
        /// </summary>
        public CoreClientRemotingServiceInfo()
            : base()
        { 
        }
        #region Properties
        /// <summary>
        /// Gets or sets the service type full name.
        /// </summary>
        /// <value>The service type full name.</value>
        public string ServiceTypeFullName
        {
            get
            {
                return _serviceTypeFullName;
            }
            set
            {
                _serviceTypeFullName = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the service type assemby.
        /// </summary>
        /// <value>The name of the service type assemby.</value>
        public string ServiceTypeAssembylName
        {
            get
            {
                return _serviceTypeAssembylName;
            }
            set
            {
                _serviceTypeAssembylName = value;
            }
        }

        /// <summary>
        /// Gets the service UR ls.
        /// </summary>
        /// <value>The service UR ls.</value>
        public List<string> ServiceURLs
        {
            get
            {
                return _serviceURLs;
            }
        }
        #endregion
        #region IXmlNodeSaveable-Members
        /// <summary>
        /// Reads the XML.
        /// </summary>
        /// <param name="yNode">The y node.</param>
        public void ReadFromXmlNode(XmlNode yNode)
        {
            // Only the URL list is cleared; the type names keep old values when their nodes are
            // missing.
            _serviceURLs.Clear();
            foreach (XmlNode vSubNode in yNode.ChildNodes)
            {
                switch (vSubNode.LocalName)
                {
                    case "ServiceTypeFullName":
                        _serviceTypeFullName = XmlHelper.GetNodeContent(vSubNode, "");
                        break;
                    case "ServiceTypeAssembylName":
                        _serviceTypeAssembylName = XmlHelper.GetNodeContent(vSubNode, "");
                        break;
                    case "ServiceURL":
                        string vUrl = XmlHelper.GetNodeContent(vSubNode, "");
                        if (!vUrl.IsNullOrEmptyTrimmed())
                        {
                            this._serviceURLs.Add(vUrl);
                        }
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
            XmlHelper.SetSubNodeContent("ServiceTypeFullName", this._serviceTypeFullName, yNode, yDocument);
            XmlHelper.SetSubNodeContent("ServiceTypeAssembylName", this._serviceTypeAssembylName, yNode, yDocument);

            foreach (string vUrl in this._serviceURLs)
            {
                XmlNode vSubNode = XmlHelper.CreateSubNode("ServiceURL", yNode, yDocument);
                XmlHelper.SetNodeContent(vUrl, vSubNode, yDocument);
            }
        }
        #endregion

        #region Methoden

        /// <summary>
        /// Connects to the service at a random Uri.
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
                string vUrl = "";
                if (this.ServiceURLs.Count > 0)
                {
                    // Next's upper bound is exclusive, so with 3 URLs the index is 0, 1 or 2, each
                    // chosen at random per call.
                    vUrl = this.ServiceURLs[CoreClientRemotingServiceInfo._randy.Next(0, this.ServiceURLs.Count)];
                }
                // With no URLs vUrl stays empty and no connection is attempted, returning
                // default(T).
                if (!vUrl.IsNullOrEmptyTrimmed())
                {
                    // RemotingServices.Connect creates a proxy without contacting the endpoint, so
                    // an unreachable URL surfaces later on the first call, not here.
                    vService = (T)RemotingServices.Connect(typeof(T), vUrl);
                }
            }
            catch(Exception ex)
            {
                vListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                vListener.WriteToRemoteSubListenerIfHasExceptions(yListener);
            }
            return vService;
        } 
        #endregion
    }
}
