using System;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;

namespace CALNETEC.Infos
{
	/// <summary>
	/// Thrown by a PathTeller constructor when the directory name of its ApplicationInfo could not
	/// be read or created in the infos.
	/// </summary>
	[Serializable]
	public class CouldNotExamineApplicationInfoSpecificNamespaceException : EngineException
	{
		public CouldNotExamineApplicationInfoSpecificNamespaceException(ApplicationInfo yApplicationInfo)
			: base(string.Format("Der Namespace der ApplicationInfo {0} ({1}) konnte nicht ermittelt werden.", yApplicationInfo.Name, yApplicationInfo.ID)) { }
	}

	/// <summary>
	/// Thrown by a PathTeller constructor when the directory name of its Mandant could not be read
	/// or created in the infos.
	/// </summary>
	[Serializable]
	public class CouldNotExamineMandantenSpecificNamespaceException : EngineException
	{
		public CouldNotExamineMandantenSpecificNamespaceException(MandantenInfo yMandant)
			: base(string.Format("Der Namespace des Mandanten {0} ({1}) konnte nicht ermittelt werden.", yMandant.Name, yMandant.ID)) { }
	}

	/// <summary>
	/// Thrown by a PathTeller constructor when the directory name of its workstation could not be
	/// read or created in the infos.
	/// </summary>
	[Serializable]
	public class CouldNotExamineWorkstationSpecificNamespaceException : EngineException
	{
		public CouldNotExamineWorkstationSpecificNamespaceException(WorkstationInfo yWorkstation)
			: base(string.Format("Der Namespace der Arbeitsstation {0} ({1}) konnte nicht ermittelt werden.", yWorkstation.Name, yWorkstation.ID)) { }
	}

	/// <summary>
	/// Thrown by a PathTeller constructor when the directory name of its user could not be read or
	/// created in the infos.
	/// </summary>
	[Serializable]
	public class CouldNotExamineUserSpecificNamespaceException : EngineException
	{
		public CouldNotExamineUserSpecificNamespaceException(UserData yUser)
			: base(string.Format("Der Namespace des Benutzers {0} ({1}) konnte nicht ermittelt werden.", yUser.Name, yUser.ID)) { }
	}
}
