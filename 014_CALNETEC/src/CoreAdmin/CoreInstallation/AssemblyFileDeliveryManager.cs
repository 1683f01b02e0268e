using System;
using System.IO;
using CALNETEC.CAClient.Remoting.Delivery;
using CALNETEC.Common.Exceptions;
using CALNETEC.FileDelivery.Remoting;

namespace CALNETEC.CoreAdmin.CoreInstallation
{
	/// <summary>
	/// Stellt die FileSets für die Auslieferung von Assemblies (Client, Login, Agent, CopyHook) zusammen:
	/// die Dateien werden über Remoting stückweise aus einem Verzeichnis (dem UpdatePool) gelesen.
	/// </summary>
	public class AssemblyFileDeliveryManager
	{
		/// <summary>
		/// FileSet über yFileInfos, deren Dateinamen (ohne Pfad) in yDirectory liegen.
		/// </summary>
		public AssemblyDeliveryFileSet GetFileSet(AssemblyDeliveryFileInfo[] yFileInfos, string yDirectory)
		{
			return new AssemblyDeliveryFileSet(new DirectoryFileChunkDeliverer(yDirectory), yFileInfos);
		}
	}
}
