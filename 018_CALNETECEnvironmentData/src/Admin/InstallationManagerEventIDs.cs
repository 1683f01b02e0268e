#region Using Directives

using System;
using System.Windows.Forms;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;

using CALNETEC.Common;
using CALNETEC.Environment.Data.Configuration;
using CALNETEC.Subscriptions;
using System.ServiceProcess;
using System.IO.Compression;

#endregion // Using Directives

namespace CALNETEC.Environment.Data.Admin
{
	#region Infrastructure Elements

	#region Main

	#region Struct Declarations

	#region Constants

	#endregion // Constants

	#region Classes

	#region Event IDs for Application Event Log

	/// <summary>
	/// 300-399 are for the hosting environment
	/// </summary>
	public class InstallationManagerEventIDs
	{
		#region ce'tor

		/// <summary>
		/// Silent Constructor
		/// </summary>
		public InstallationManagerEventIDs()
		{
		}
		#endregion

		#region Event Ids

		/// <summary>
		/// Event Id 317 - CoreService started
		/// </summary>
		public static int CoreStarted = 317;

		/// <summary>
		/// Event Id 318 - could not start CoreService 
		/// </summary>
		public static int CoreStartingError = 318;

		/// <summary>
		/// Event Id 320 - CoreService installed
		/// </summary>
		public static int CoreServiceInstalled = 320;

		/// <summary>
		/// Event Id 321 - could not install CoreService
		/// </summary>
		public static int CoreServiceInstallingError = 321;

		/// <summary>
		/// Event Id 330 - CoreService deinstalled
		/// </summary>
		public static int CoreServiceDeInstalled = 330;

		/// <summary>
		/// Event Id 331 - could not deinstall CoreService
		/// </summary>
		public static int CoreServiceDeInstallingError = 331;

		#endregion // Event Ids

	}

	#endregion // Event IDs for Application Event Log

	#endregion // Classes


	#endregion // Struct Declarations

	#endregion // Main

	#endregion // Infrastructure Elements

} // end of root namespace element
