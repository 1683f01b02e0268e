/*
 * Supplies the info namespace used for dynamic configuration access. On first read it is obtained
 * from the InfoManager via the configuration path teller for an empty session id, and that
 * instance is reused for every later read.
 */
using System;
using CALNETEC.Infos;
using CALNETEC.Environment.Data.Configuration.Dynamic;

namespace CALNETEC.Environment.Admin.Configuration
{
	public class DynamicConfigurationManagerBase : DynamicConfigurationManagerBaseBase
	{
		private InfoManager _infoManager;
		private InfoNamespace _commonNamespace;

		public DynamicConfigurationManagerBase(InfoManager yInfoManager)
		{
			_infoManager = yInfoManager;
		}

		public override IInfoNamespace InfoNamespace
		{
			get
			{
				if (_commonNamespace == null)
				{
					PathTeller pt = _infoManager.GetConfigurationPathTeller(Guid.Empty);
					_commonNamespace = _infoManager.GetInfoNamespace(pt);
				}
				return _commonNamespace;
			}
		}
	}
}
