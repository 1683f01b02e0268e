/*
 * Passes the storing, listing and removal of links between a core name and a Mandant ID straight
 * to the CoreAdminDynamicConfiguration of the provider given to the constructor, with no checks of
 * its own.
 */
using System;
using CALNETEC.Environment.Data.Configuration;
using CALNETEC.Environment.Data.Admin.Licensing;
using CALNETEC.Environment.Admin.Configuration;

namespace CALNETEC.Environment.Admin.Licensing
{
	public class MandantCoreAssignmentManager
	{
		private ICoreAdminDynamicConfigProvider _caConfigProvider = null;
		private CoreAdminDynamicConfigurationManager _caDCManager = null;

		public MandantCoreAssignmentManager(ICoreAdminDynamicConfigProvider yCAConfigProvider,CoreAdminDynamicConfigurationManager yCoreAdminDCManager)
		{
			this._caConfigProvider = yCAConfigProvider;
			this._caDCManager = yCoreAdminDCManager;
		}

		public void RemoveMandantCoreNameAssignment(string yCoreName, Guid yMandantId)
		{
			// CoreAdminDynamicConfiguration is read on every call, so each call uses whatever
			// object the provider exposes at that moment.
			this._caConfigProvider.CoreAdminDynamicConfiguration.RemoveMandantCoreNameAssignments(yCoreName,yMandantId);
		}
		
		public IMandantCoreAssignment[] GetAllMandantCoreNameAssignments()
		{
			return this._caConfigProvider.CoreAdminDynamicConfiguration.GetAllMandantCoreAssignments();
		}

		public void SetMandantCoreNameAssignment(string yCoreName,Guid yMandantId)
		{
			this._caConfigProvider.CoreAdminDynamicConfiguration.AddMandantCoreNameAssignment(yCoreName,yMandantId);
		}

	}
}
