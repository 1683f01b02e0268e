#region Using Directives

using CALNETEC.Common;
using static CALNETEC.Common.Crypt;
using CALNETEC.Environment.Data.Admin.Authentication;
using CALNETEC.Environment.Data.Configuration.Static;
using System;
using System.Linq;
using System.Xml;
using System.IdentityModel.Tokens;
using System.Security.Cryptography;
using System.Security.Principal;

#endregion // Using Directives

namespace CALNETEC.Environment.Data.CACore
{
	#region Structures and Base Classes

	/// <summary>
	/// Base class for providers of the private key and the credentials used to connect to a CACore.
	/// A derived class can e.g. open the certificate store and retrieve the private key from it,
	/// so the client does not have to keep its private key in the config file.
	/// </summary>
	public abstract class KeyProviderBase : MarshalByRefObject
	{
		#region ce'tor
		public KeyProviderBase()
		{
		}
		#endregion

		#region methods
		/// <summary>
		/// Get the private key to be used.
		/// </summary>
		/// <returns>The Private Key to be used eventually.</returns>
		public abstract PrivateRSAKey GetPrivateKey();

		/// <summary>
		/// Get the credentials to be used with the FRD.
		/// </summary>
		/// <returns>The credentials to be used to connect to a CACore.</returns>
		public abstract CoreCredentials GetCredentials();

		/// <summary>
		/// Emulate CoreMain configuring at CoreApp if not actually working as server for all things FRD, such as seamless webs
		/// </summary>
		public virtual void AddSpecialConfigEntries(CoreConfigEditManager yCoreConfigEditManager)
		{
			// Acts only when the manager and its config exist and UseServerGC is explicitly set.
			// XMLBoolean.NULL leaves the runtime section untouched.
			if (yCoreConfigEditManager != null && yCoreConfigEditManager.CoreConfig != null && yCoreConfigEditManager.CoreConfig.UseServerGC != XMLBoolean.NULL)
			{
				// The gcServer node under XNRunTime is obtained before the value is inspected. The
				// switch below only sets its enabled attribute.
				System.Xml.XmlNode EnableGCServerNode = yCoreConfigEditManager.EnsureXmlNodeAfterwards(yCoreConfigEditManager.XNRunTime, new string[0], "gcServer");
				switch (yCoreConfigEditManager.CoreConfig.UseServerGC)
				{
					case XMLBoolean.TRUE:
						XmlHelper.SetAttributeValue("enabled", "true", EnableGCServerNode, yCoreConfigEditManager.XNRunTime.OwnerDocument);
						break;
					case XMLBoolean.FALSE:
						XmlHelper.SetAttributeValue("enabled", "false", EnableGCServerNode, yCoreConfigEditManager.XNRunTime.OwnerDocument);
						break;
					// Any other XMLBoolean value leaves the enabled attribute as it was.
					default:
						break;
				}
			}
		}
		#endregion


	}
	#endregion
} // end of root namespace element
