/*
 * Declares remote calls that return assembly delivery file sets, chosen by session, architecture
 * or assembly name, plus queries for delivery and assembly versions. GetLoginAssemblyFileSet has
 * overloads for no, one or several architectures.
 */
using System;

namespace CALNETEC.CAClient.Remoting.Delivery
{
	public interface IClientDeliveryManager
	{
		AssemblyDeliveryFileSet GetClientAssemblyFileSet(Guid ySessionId);
		AssemblyDeliveryFileSet GetCopyHookAssemblyFileSet();
        AssemblyDeliveryFileSet GetCALNETECAgentAssemblyFileSet(System.Reflection.ProcessorArchitecture yArchitecture);
        AssemblyDeliveryFileSet GetLoginAssemblyFileSet();
        AssemblyDeliveryFileSet GetLoginAssemblyFileSet(System.Reflection.ProcessorArchitecture yArchitecture);
        AssemblyDeliveryFileSet GetLoginAssemblyFileSet(System.Reflection.ProcessorArchitecture[] yArchitecture);
        AssemblyDeliveryFileSet GetAssemblyFileSet(System.Reflection.ProcessorArchitecture[] yArchitecture, string yAssemblyName);
        DateTime GetClientDeliveryVersion();

        Version GetAssemblyVersion(string yAssemblyFileName);
    }
}
