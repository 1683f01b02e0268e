/*
 * Declares a lookup of the core names configured for an application, and a per-session automatic
 * core configuration that returns a string.
 */
using System;
using CALNETEC.Environment;
using CALNETEC.Common.Infos;

namespace CALNETEC.Environment.Admin.Configuration
{
	public interface ICoreAutoConfigManager
	{
    string[] GetCoreNameWhichIsConfiguredForApplication(ApplicationInfo yApplicationInfo);
    string DoCoreAutoConfigForApplication(ApplicationInfo yApplicationInfo, Guid ySessionId);
	}
}
