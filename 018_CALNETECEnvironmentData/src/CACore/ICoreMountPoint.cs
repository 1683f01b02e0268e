using System;

using CALNETEC.Common;
using CALNETEC.Common.Infos;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Environment.Data.Admin.Scheduling20;
using CALNETEC.Environment.Data.Configuration.Dynamic;

namespace CALNETEC.Environment.Data.CACore
{
	/// <summary>
	/// Keeps one mount point per core name.
	/// </summary>
	public interface ICoreMountPointManager
	{
		/// <summary>
		/// Registers the mount point of a core; GetCoreMountPoint then returns it by the same core
		/// name.
		/// </summary>
		void RegisterMountPoint(string yCoreName, CoreMountPoint yMountPoint);
		/// <summary>
		/// Returns the registered mount point without starting the core.
		/// </summary>
		CoreMountPoint GetCoreMountPoint(string yCoreName);
		/// <summary>
		/// Starts the core if needed and waits up to yTimeOutAfterStart for it to register its
		/// mount point.
		/// </summary>
		CoreMountPoint StartCoreAndWaitForMountPoint(string yCoreName, Guid yMandantID, TimeSpan yTimeOutAfterStart, bool yEnsureCheckedInstallation);
	}

	/// <summary>
	/// Connection to a running core. It is IDisposable, so the holder disposes it when done.
	/// </summary>
	public interface ICoreMountPoint : IDisposable
	{
        /// <summary>
        /// Tests whether the core can still be reached.
        /// </summary>
        bool CheckConnection();
		/// <summary>
		/// Runs an action of the named core module and returns its result.
		/// </summary>
		ActionResult PerformAction(string yCoreModuleName, CoreModuleActionArgs yParameters, ExceptionListener yListener);
		/// <summary>
		/// Liefert für die übergebene Url zurück, ob diese Url gehostet wird.
		/// </summary>
		/// <param name="yUrlString">Die zu untersuchende Url.</param>
		/// <returns>Wahr, falls diese Url gehostet wird, ansonsten falsch.</returns>
		bool IsWebServiceHosted(String yUrlString);

		/// <summary>
		/// Liefert die <see cref="WebServiceInfo"/> für gegebene Uri.
		/// </summary>
		/// <param name="yUrl">Die zu untersuchende Url.</param>
		/// <returns>Die WebServiceInfo dieser Url.</returns>
		WebServiceInfo GetCoreWebServiceInfoForUrl(System.Uri yUrl);

		/// <summary>
		/// Liefert die WebServiceVersion für gegebene Uri.
		/// </summary>
		/// <param name="yUrlString">Die zu untersuchende Url.</param>
		/// <returns>Die WebServiceVersion dieser Url.</returns>
		Version GetWebServiceVersionForUrlString(String yUrlString);

		/// <summary>
		/// Liefert die WebServiceVersion für gegebene Uri.
		/// </summary>
		/// <param name="yUrl">Die zu untersuchende Url.</param>
		/// <returns>Die WebServiceVersion dieser Url.</returns>
		Version GetWebServiceVersionForExpandedUrl(System.Uri yUrl);
	}
}
