/*
 * Declares a hook that receives a CoreDynamicConfiguration to adjust and returns nothing.
 */
using System;
using CALNETEC.Environment.Data.Configuration.Dynamic;

namespace CALNETEC.Environment.Admin.Configuration
{
	public interface ICoreDynamicConfigurationRefiner
	{
    void RefineConfig(CoreDynamicConfiguration yConfig);
	}
}
