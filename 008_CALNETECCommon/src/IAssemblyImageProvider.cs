using System;

namespace CALNETEC.Common
{
	/// <summary>
	/// Zusammenfassung für IAssemblyImageProvider.
	/// </summary>
	public interface IAssemblyImageProvider
	{
		/// <summary>
		/// Image and version are looked up with the same three arguments.
		/// </summary>
		byte[] GetImage(string yAppDomainName, string yAssemblyName, bool yTakeLongName);
		Version GetVersion(string yAppDomainName, string yAssemblyName, bool yTakeLongName);
	}

	public interface IAssemblyImageProviderProvider
	{
		IAssemblyImageProvider AssemblyImageProvider { get; }
	}
}
