#region Using Directives

using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CALNETEC.Common;
using CALNETEC.Environment.Data.Admin.Scheduling20;
using CALNETEC.Environment.Data.Admin.Authentication;
using System.IO.Compression;
using CALNETEC.Common.Exceptions;

#endregion // Using Directives

namespace CALNETEC.Environment.Data.CACore
{       
    #region Specific Action + Argument classes
    #region Core Actions
    #region Core-Modul Installation Check
    /// <summary>
    /// Defines the Scheduling Args Parameters for the Core-Modul Installation Check Action
    /// </summary>
    [Serializable()]
    [Category("Core-Modul Installation Check"), Description("Diese Aktion prüft ob Datenbankstruktur und Fixdaten für den nächsten Start eines bestimmten Core-Modul angepasst bzw. eingespielt wurden.\r\nDanach wird der zugehörige Core gestartet.")]
    public class CoreModuleInstallationCheckActionArgs : CoreModuleActionArgs
	{
        #region ce'tor
        /// <summary>
        /// Constructor to init the ActionDefintion part with the action class to be executed
        /// </summary>
        public CoreModuleInstallationCheckActionArgs()
		{
			// The action is identified by its assembly name and full class name. Renaming or
			// moving CoreModuleInstallationCheckAction changes these stored values.
			Type ThisType = typeof(CoreModuleInstallationCheckAction);
			base.ActionDefintion.AssemblyName = ThisType.Assembly.GetName().Name;
			base.ActionDefintion.FullClassName = ThisType.FullName;

			// Set Action Defaults

			base.ActionDefintion.ThreadCulture = "de-AT";
			// The defaults set here apply to every new instance; the editing control may change
			// them afterwards.
			base.ActionDefintion.ThreadPriority = System.Threading.ThreadPriority.Normal;
			// Installation checking is on by default for new action arguments.
			EnsureCheckedInstallation			= true;

			// Set the compatable action class at scheduling action system
			this.MethodName = "";
		}
		#endregion // ce'tor

		#region overrided properties
		/// <summary>
		/// Set this to true, if you only want methods which are available via UpdateAction class
		/// </summary>
		public override bool LimitToPossibleMethodNames
		{
			get
			{
				// Always true, so MethodName is restricted to PossibleMethodNames.
				return true;
			}
		}

		/// <summary>
		/// Get the methods which can be choosen to call within a Class 
		/// The MethodName can be choosen from one list or typed own
		/// NOTE: Only One Method Name Currently Implemented
		/// </summary>
		/// <example>
		/// public override string[] PosibleMethodNames { get { return  new string[]{"InitSupportDump", "CleanupDump2Files"}; } }
		/// </example>
		public override string[] PossibleMethodNames
		{
			// The only allowed method name is the empty string, matching the MethodName set in the
			// constructor.
			get { return new string[] { "" }; }
		}

		/// <summary>
		/// use typesafe control
		/// </summary>
		public override bool UseTypeSafeControl
		{
			get
			{
				return true;
			}
		}
		/// <summary>
		/// Defines the assemblyname where the user control for this scheduling action
		/// can be found. The assembly must be a assembly placed into the client's main assembly output directory.
		/// </summary>
		/// <example>
		/// public override string TypeSafeControlAssemblyName { get { return "CALNETEC.Core.Actions"; } }
		/// </example>
		public override string TypeSafeControlAssemblyName
		{
			get
			{
				// Plain string, not checked at compile time. It must name an assembly in the
				// client's main output directory.
				return "CALNETEC.AdminClient.Client";
			}
		}

		/// <summary>
		/// Defines the full classname of the user control for this scheduling action
		/// </summary>
		/// <example>
		/// public override string TypeSafeControlFullClassName { get { return "CALNETEC.Core.Actions.ClientControls.CtlEditInitSupportDumpActionArgs"; } }
		/// </example>
		public override string TypeSafeControlFullClassName
		{
			get
			{
				// Must match the full name of the control class in the assembly named above, or
				// the type-safe editor cannot be found.
				return "CALNETEC.AdminClient.Client.ScheduleActionArgsControls.CtlEditCoreModuleInstallationCheckActionArgs";
			}
		}
		#endregion // overrided properties

		#region overrided methods

		#endregion // overrided methods
	}
	#endregion // Core-Modul Installation Check
	#endregion // Actions Utils

    #region Actions
    /// <summary>
	/// The Core-Modul Installation Check Action check, that the corresponding core module is necessarry to restart, because database scripts changes
	/// and starts the coremodul
	/// </summary>
    public class CoreModuleInstallationCheckAction : CoreModuleActionScheduleAction
	{
        #region ce'tor
        /// <summary>
        /// Silent Constructor
        /// </summary>
        public CoreModuleInstallationCheckAction()
		{
		}
		#endregion // ce'tor
	}
	#endregion // Actions
	#endregion // Specific Action + Argument classes
}
