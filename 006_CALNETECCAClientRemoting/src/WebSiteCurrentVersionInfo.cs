/*
 * Holds a set of update-service endpoint URLs and a version string, each with a built-in default,
 * and saves and loads them as attributes of one XML node. An optional child node named
 * "CurrentVersion" is read recursively into another instance, so the XML can hold a chain of
 * nested version records. WebSiteCurrentVersionInfo is the concrete type used for those nested
 * records. AutoUpdateVersion turns the stored string into a Version object without throwing.
 */
using System;
using System.Xml;

using CALNETEC.Common;

namespace CALNETEC.CAClient.Remoting
{
    /// <summary>
    /// The type used for nested records in NextVersionInfo. It adds nothing to its base class.
    /// </summary>
    [Serializable]
    public class WebSiteCurrentVersionInfo: WebSiteCurrentVersionInfoBase
    {
        public WebSiteCurrentVersionInfo()
            : base()
        {
        }
    }

    [Serializable]
    public class WebSiteCurrentVersionInfoBase: IXmlNodeSaveable
    {
        /// <summary>
        /// Null unless ReadFromXmlNode found a "CurrentVersion" child. WriteToXmlNode emits that
        /// child only when this field is set.
        /// </summary>
        private WebSiteCurrentVersionInfo _nextVersionInfo;

        /// <summary>
        /// These initial values match the fallbacks used in ReadFromXmlNode, so a new object and a
        /// node read without these attributes should hold the same values.
        /// </summary>
        private string _mainUrl = "http://www.product-updates.example";
        private string _getIPScriptUrl = "http://www.product-updates.example/getip.php";
        private string _submitIPScriptUrl = "http://www.product-updates.example/php/submitip.php3";

        private string _autoUpdateVersionString = "1.0.0.0";
        private string _autoUpdateBaseUrl = "http://www.product-updates.example/php";
        private string _addLogScriptUrl = "http://www.product-updates.example/php/addLog.php3";
        private string _checkUpdateScriptUrl = "http://www.product-updates.example/php/checkUpdate.php3";

        public WebSiteCurrentVersionInfoBase()
            : base()
        {
        }

        public string MainUrl
        {
            get
            {
                return _mainUrl;
            }
            set
            {
                _mainUrl = value;
            }
        }

        public string GetIPScriptUrl
        {
            get
            {
                return _getIPScriptUrl;
            }
            set
            {
                _getIPScriptUrl = value;
            }
        }

        public string SubmitIPScriptUrl
        {
            get
            {
                return _submitIPScriptUrl;
            }
            set
            {
                _submitIPScriptUrl = value;
            }
        }

        public string AutoUpdateVersionString
        {
            get
            {
                return _autoUpdateVersionString;
            }
            set
            {
                _autoUpdateVersionString = value;
            }
        }

        public Version AutoUpdateVersion
        {
            get
            {
                try
                {
                    return new Version(AutoUpdateVersionString);
                }
                catch
                {
                    return new Version(0, 0, 0, 0);
                }
            }
        }

        public string AutoUpdateBaseUrl
        {
            get
            {
                return _autoUpdateBaseUrl;
            }
            set
            {
                _autoUpdateBaseUrl = value;
            }
        }

        public string AddLogScriptUrl
        {
            get
            {
                return _addLogScriptUrl;
            }
            set
            {
                _addLogScriptUrl = value;
            }
        }

        public string CheckUpdateScriptUrl
        {
            get
            {
                return _checkUpdateScriptUrl;
            }
            set
            {
                _checkUpdateScriptUrl = value;
            }
        }

        /// <summary>
        /// Read-only. Only ReadFromXmlNode can set or clear it.
        /// </summary>
        public WebSiteCurrentVersionInfo NextVersionInfo
        {
            get
            {
                return _nextVersionInfo;
            }
        }

        #region Implementation
        #region IXmlNodeSaveable Members

        /// <summary>
        /// Every attribute is read with its field's initial value as the fallback. A missing
        /// "CurrentVersion" child sets NextVersionInfo to null, which drops any record from an
        /// earlier read.
        /// </summary>
        public void ReadFromXmlNode(XmlNode yNode)
        {
            _mainUrl = XmlHelper.GetAttributeValue("MainUrl", "http://www.product-updates.example", yNode);
            _getIPScriptUrl = XmlHelper.GetAttributeValue("GetIPScriptUrl", "http://www.product-updates.example/getip.php", yNode);
            _submitIPScriptUrl = XmlHelper.GetAttributeValue("SubmitIPScriptUrl", "http://www.product-updates.example/php/submitip.php3", yNode);

            _autoUpdateVersionString = XmlHelper.GetAttributeValue("AutoUpdateVersionString", "1.0.0.0", yNode);
            _autoUpdateBaseUrl = XmlHelper.GetAttributeValue("AutoUpdateBaseUrl", "http://www.product-updates.example/php", yNode);
            _addLogScriptUrl = XmlHelper.GetAttributeValue("AddLogScriptUrl", "http://www.product-updates.example/php/addLog.php3", yNode);
            _checkUpdateScriptUrl = XmlHelper.GetAttributeValue("CheckUpdateScriptUrl", "http://www.product-updates.example/php/checkUpdate.php3", yNode);

            XmlNode tempSubNode = XmlHelper.GetSubNode("CurrentVersion", yNode);
            if (tempSubNode != null)
            {
                _nextVersionInfo = new WebSiteCurrentVersionInfo();
                // The recursion goes as deep as the XML nests "CurrentVersion" nodes, and each
                // level reads its own attributes.
                _nextVersionInfo.ReadFromXmlNode(tempSubNode);
            }
            else
                _nextVersionInfo = null;
        }

        /// <summary>
        /// Uses the same attribute and child names as ReadFromXmlNode, so a write followed by a
        /// read returns the same values. Keep the two lists in step when a field is added or
        /// renamed.
        /// </summary>
        public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.SetAttributeValue("MainUrl", _mainUrl, yNode, yDocument);
            XmlHelper.SetAttributeValue("GetIPScriptUrl", _getIPScriptUrl, yNode, yDocument);
            XmlHelper.SetAttributeValue("SubmitIPScriptUrl", _submitIPScriptUrl, yNode, yDocument);

            XmlHelper.SetAttributeValue("AutoUpdateVersionString", _autoUpdateVersionString, yNode, yDocument);
            XmlHelper.SetAttributeValue("AutoUpdateBaseUrl", _autoUpdateBaseUrl, yNode, yDocument);
            XmlHelper.SetAttributeValue("AddLogScriptUrl", _addLogScriptUrl, yNode, yDocument);
            XmlHelper.SetAttributeValue("CheckUpdateScriptUrl", _checkUpdateScriptUrl, yNode, yDocument);

            // No child node is written when NextVersionInfo is null, so reading the output back
            // leaves NextVersionInfo null as well.
            if (_nextVersionInfo != null)
            {
                XmlNode tempSubNode = XmlHelper.CreateSubNode("CurrentVersion", yNode, yDocument);
                _nextVersionInfo.WriteToXmlNode(tempSubNode, yDocument);
            }
        }
        #endregion
        #endregion
    }
}
