/*
 * Creates one XmlDocument lazily, loads a file into it and reads each setting from the
 * CALNETECLoginBatchFile node when asked; IsValid combines those settings. The object acts as
 * lease sponsor for itself and for its CoreClientBatchCollection and renews both in five-minute
 * steps until Close. Load must come first. The root node is cached once it has been found, so a
 * later Load leaves the properties reading the node of the first file.
 */
using System;
using System.Runtime.Remoting.Lifetime;
using CALNETEC.Common;
using System.Xml;

namespace CALNETEC.CAClient.Remoting.Login.Batch
{
	/// <summary>
	/// Reads an unattended login file whose settings are attributes on a CALNETECLoginBatchFile
	/// element, and sponsors its own remoting lease so it stays alive until Close is called.
	/// </summary>
	public class LoginBatchFile : MarshalByRefObject, ISponsor
	{
        private XmlDocument _document;
        private CoreClientBatchCollection _coreClientBatches;
        private XmlNode _xnCALNETECLoginBatchFile;
        private bool _loaded;
        private bool _alive = true;

        public LoginBatchFile()
        {
            // InitializeLifetimeService returns this object's lease, and registering this as
            // sponsor makes the lease manager call Renewal before the lease runs out.
            ILease lease = (ILease)this.InitializeLifetimeService();
            lease.Register(this);
        }

        public LoginBatchFile(string yBatchFilePath)
            : this()
        {
        }

        public void Load(string yBatchFilePath)
        {
            this.Document.Load(yBatchFilePath);
            _loaded = true;
        }

        public void Close()
        {
            // From here on Renewal returns zero, so both sponsored leases can expire when they
            // next come up for renewal.
            _alive = false;

            if (_coreClientBatches != null)
                _coreClientBatches.Close();
        }

        public bool IsValid
        {
            get
            {
                // A login needs either a user name or Trusted, plus a parseable MandantID. For
                // example, Trusted="yes" with no UserName and a valid GUID gives true; a UserName
                // with a missing or malformed MandantID gives false.
                if (_loaded && this.XnCALNETECLoginBatchFile != null)
                {
                    if ((this.UserName != "" || this.Trusted) && this.MandantID != Guid.Empty)
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
        }

        public bool Interactive
        {
            get
            {
                if (_loaded)
                {
                    if (this.XnCALNETECLoginBatchFile != null)
                    {
                        string interactive = XmlHelper.GetAttributeValue("Interactive", "false", this.XnCALNETECLoginBatchFile);
                        // A missing attribute defaults to "false". Only the listed words, in any
                        // case, or an empty value mean false; any other text, such as "ja", means
                        // true. Before Load or without the root node, the result is true.
                        if (interactive == "" || string.Compare(interactive, "nein", true) == 0 || string.Compare(interactive, "no", true) == 0 || string.Compare(interactive, "false", true) == 0 || string.Compare(interactive, "falsch", true) == 0 || string.Compare(interactive, "0", true) == 0)
                            return false;
                        else
                            return true;
                    }
                    else
                        return true;
                }
                else
                    return true;
            }
        }

        public string UserName
        {
            get
            {
                // Unlike Trusted and Interactive, this does not check _loaded and simply gives ""
                // when there is no root node.
                if (this.XnCALNETECLoginBatchFile != null)
                    return XmlHelper.GetAttributeValue("UserName", "", this.XnCALNETECLoginBatchFile);
                else
                    return "";
            }
        }

        public string Password
        {
            get
            {
                if (this.XnCALNETECLoginBatchFile != null)
                    return XmlHelper.GetAttributeValue("Password", "", this.XnCALNETECLoginBatchFile);
                else
                    return "";
            }
        }

        public Guid MandantID
        {
            get
            {
                Guid retVal = Guid.Empty;
                if (this.XnCALNETECLoginBatchFile != null)
                {
                    string mandantid = XmlHelper.GetAttributeValue("MandantID", "", this.XnCALNETECLoginBatchFile);
                    // The Guid constructor throws on an empty or malformed string, and that is
                    // mapped to Guid.Empty, which IsValid rejects.
                    try
                    {
                        retVal = new Guid(mandantid);
                    }
                    catch
                    {
                        retVal = Guid.Empty;
                    }
                }
                else
                    return Guid.Empty;
                return retVal;
            }
        }

        public bool Trusted
        {
            get
            {
                if (_loaded)
                {
                    if (this.XnCALNETECLoginBatchFile != null)
                    {
                        string trusted = XmlHelper.GetAttributeValue("Trusted", "false", this.XnCALNETECLoginBatchFile);
                        // Uses the same false words as Interactive, but defaults to false when
                        // nothing is loaded or the node is missing.
                        if (trusted == "" || string.Compare(trusted, "nein", true) == 0 || string.Compare(trusted, "no", true) == 0 || string.Compare(trusted, "false", true) == 0 || string.Compare(trusted, "falsch", true) == 0 || string.Compare(trusted, "0", true) == 0)
                            return false;
                        else
                            return true;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
        }

        public CoreClientBatchCollection CoreClientBatches
        {
            get
            {
                if (_coreClientBatches == null)
                {
                    // Built on the first read from the root node, which is null if nothing has
                    // been loaded. Its lease gets this object as sponsor, later reads return the
                    // same instance, and Close closes it.
                    _coreClientBatches = new CoreClientBatchCollection(this.XnCALNETECLoginBatchFile);
                    ILease lease = (ILease)_coreClientBatches.InitializeLifetimeService();
                    lease.Register(this);
                }
                return _coreClientBatches;
            }
        }

        internal XmlDocument Document
        {
            get
            {
                if (_document == null)
                    _document = new XmlDocument();
                return _document;
            }
        }

        private XmlNode XnCALNETECLoginBatchFile
        {
            get
            {
                // Only a found node is cached; a null result is looked up again on the next read.
                if (_xnCALNETECLoginBatchFile == null)
                    _xnCALNETECLoginBatchFile = XmlHelper.GetSubNode("CALNETECLoginBatchFile", this.Document);
                return _xnCALNETECLoginBatchFile;
            }
        }

        #region ISponsor Member

        TimeSpan ISponsor.Renewal(ILease lease)
        {
            // Five more minutes while alive, zero after Close, for every lease this object
            // sponsors.
            TimeSpan retVal = TimeSpan.Zero;
            if (_alive)
                retVal = TimeSpan.FromMinutes(5);
            return retVal;
        }

        #endregion
    }
}
