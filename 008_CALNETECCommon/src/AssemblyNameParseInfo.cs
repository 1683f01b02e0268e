using System;
using System.Collections;
using System.Xml;

namespace CALNETEC.Common
{
    public struct AssemblyNameParseInfo : IXmlNodeSaveable
    {
        private string _fullName;
        private string _shortName;
        private string _cultureInfo;
        private Version _version;
        private byte[] _publicKeyToken;
        private bool _hasVersion;

        /// <summary>
        /// Splits on commas, trims each part and drops empty ones, so "A,,B" and "A, B" give the
        /// same parts. The first remaining part becomes the short name and every later part is read
        /// as KEY=value with the key uppercased.
        /// </summary>
        public AssemblyNameParseInfo(string yFullAssemblyName)
        {
            _fullName = yFullAssemblyName;
            ArrayList splitted = new ArrayList();
            string[] splittedArray = yFullAssemblyName.Split(',');
            _shortName = "";
            _cultureInfo = "";
            _version = new Version(0, 0, 0, 0);
            _hasVersion = false;
            _publicKeyToken = null;
            for (int i = 0; i < splittedArray.Length; i++)
            {
                string part = splittedArray[i];
                part = part.Trim();
                if (part != "")
                {
                    splitted.Add(part);
                }
            }
            

            for (int i = 0; i < splitted.Count; i++)
            {
                string currentPart = splitted[i] as string;
                if (i == 0)
                {
                    _shortName = currentPart;
                }
                else 
                {
                    int indexOfEquals = currentPart.IndexOf("=");
                    // A value greater than 0 skips parts without '=' and parts that start with
                    // '='. Keys other than CULTURE, VERSION and PUBLICKEYTOKEN are ignored.
                    if (indexOfEquals > 0)
                    {
                        string key = currentPart.Substring(0, indexOfEquals).Trim().ToUpper();
                        string value = currentPart.Substring(indexOfEquals + 1).Trim();
                        // Surrounding double quotes are stripped: "de" in quotes gives de. A lone
                        // quote character or an empty pair of quotes gives an empty value.
                        if (value.StartsWith("\"") && value.EndsWith("\""))
                        {
                            if (value.Length <= 2)
                            {
                                value = "";
                            }
                            else
                            {
                                value = value.Substring(1, value.Length - 2);
                            }
                        }

                        if (key == "CULTURE")
                        {
                            _cultureInfo = value;
                        }
                        else if (key == "VERSION")
                        {
                            // new Version throws on a malformed value, so a bad Version entry
                            // makes the whole constructor throw.
                            _version = new Version(value);
                            _hasVersion = true;
                        }
                        else if (key == "PUBLICKEYTOKEN")
                        {
                            // The word null, in any letter case, means no token. Otherwise each
                            // pair of hex digits becomes one byte, e.g. 0a1b gives {0x0A, 0x1B},
                            // and an odd number of digits makes Substring throw.
                            if (String.Compare(value, "null", true) == 0)
                            {
                                _publicKeyToken = null;
                            }
                            else
                            {
                                ArrayList arrTokenBytes = new ArrayList();
                                for (int x = 0; x < value.Length; x += 2)
                                {
                                    arrTokenBytes.Add(byte.Parse(value.Substring(x, 2)
                                        , System.Globalization.NumberStyles.HexNumber
                                        , System.Globalization.CultureInfo.InvariantCulture));
                                }
                                _publicKeyToken = arrTokenBytes.ToArray(typeof(byte)) as byte[];
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A struct constructor must assign every field before it can call an instance method,
        /// which is why all six fields are set before ReadFromXmlNode runs.
        /// </summary>
        public AssemblyNameParseInfo(XmlNode yNode)
        {
            _fullName = "";
            _shortName = "";
            _cultureInfo = "";
            _version = new Version();
            _publicKeyToken = null;
            _hasVersion = false;
            this.ReadFromXmlNode(yNode);
        }

        public bool HasVersion
        {
            get { return _hasVersion; }
        }

        public string ShortName
        {
            get { return _shortName; }
        }

        public string CultureInfo
        {
            get { return _cultureInfo; }
        }

        public Version Version
        {
            get { return _version; }
        }

        public byte[] PublicKeyToken
        {
            get { return _publicKeyToken; }
        }

        /// <summary>
        /// Only the short name changes; FullName still returns the name the original was built
        /// from.
        /// </summary>
        public AssemblyNameParseInfo CreateRenamedClone(string yNewAssemblyShortName)
        {
            AssemblyNameParseInfo fResult = Clone();
            fResult._shortName = yNewAssemblyShortName;
            return fResult;
        }

        /// <summary>
        /// Returning this from a struct yields a field-by-field copy; the PublicKeyToken array is
        /// shared with the copy, not duplicated.
        /// </summary>
        public AssemblyNameParseInfo Clone()
        {
            return this;
        }

        public string FullName
        {
            get { return _fullName; }
        }

        #region IXmlNodeSaveable Member

        public void ReadFromXmlNode(XmlNode yNode)
        {
            _fullName = XmlHelper.GetAttributeValue("FullName", "", yNode);
            _shortName = XmlHelper.GetAttributeValue("ShortName", "", yNode);
            _cultureInfo = XmlHelper.GetAttributeValue("CultureInfo", "", yNode);
            string sVersion = XmlHelper.GetAttributeValue("Version", "", yNode);
            // An empty or missing Version attribute leaves the version that the constructor
            // already set.
            if (sVersion != "")
            {
                _version = new Version(sVersion);
            }
            // An empty token array is turned back into null, matching the empty array that
            // WriteToXmlNode writes for a null token.
            _publicKeyToken = XmlHelper.GetAttributeValue("PublicKeyToken", new byte[0], yNode);
            if (_publicKeyToken.Length == 0)
            {
                _publicKeyToken = null;
            }
            _hasVersion = XmlHelper.GetAttributeValue("HasVersion", false, yNode);
        }

        public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.SetAttributeValue("FullName", _fullName, yNode, yDocument); 
            XmlHelper.SetAttributeValue("ShortName", _shortName, yNode, yDocument);
            XmlHelper.SetAttributeValue("CultureInfo", _cultureInfo, yNode, yDocument);
            // Version is written even when HasVersion is false, so readers must check the
            // HasVersion attribute to know whether a version was given.
            XmlHelper.SetAttributeValue("Version", _version.ToString(), yNode, yDocument);
            if (_publicKeyToken != null)
            {
                XmlHelper.SetAttributeValue("PublicKeyToken", _publicKeyToken, yNode, yDocument);
            }
            else
            {
                XmlHelper.SetAttributeValue("PublicKeyToken", new byte[0], yNode, yDocument);
            }
            XmlHelper.SetAttributeValue("HasVersion", _hasVersion, yNode, yDocument);
        }

        #endregion
    }
}
