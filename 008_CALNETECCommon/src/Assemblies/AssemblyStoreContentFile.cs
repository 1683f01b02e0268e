using System;

namespace CALNETEC.Common.Assemblies
{
	/// <summary>
	/// Zusammenfassung für AssemblyStoreContentFile.
	/// </summary>
	[Serializable]
	public class AssemblyStoreContentFile :  MarshalByRefObject, IDisposable
	{
		public AssemblyStoreContentFile() : base() {}
		/// <summary>
		/// The finalizer passes false, so overrides can tell finalization apart from an explicit
		/// Dispose call.
		/// </summary>
		~AssemblyStoreContentFile() { Dispose(false); }


		/// <summary>
		/// Dispose Methode nach außen -> Release.
		/// </summary>
		public void Dispose()
		{
			// Passes true, so overrides may also release managed resources here.
			Dispose(true);
		}


		/// <summary>
		/// Protected Dispose -> Release.
		/// </summary>
		protected virtual void Dispose(bool yInDispose)
		{
		}
	}
}
