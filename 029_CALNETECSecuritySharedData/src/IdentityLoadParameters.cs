using System;

namespace CALNETEC.Security.Shared.Data
{
	#region IdentityLoadParameters
	/// <summary>
	/// Suchparameter für ISecurityIdentityReader.LoadIdentities. Ohne FetchAll im LoadMode
	/// werden nur die SuchIDs geladen; ExcludeIDs werden in jedem Fall übergangen.
	/// </summary>
	[Serializable]
	public class IdentityLoadParameters
	{
		private Guid _sessionID=Guid.Empty;
		private IdentityLoadMode _loadMode=IdentityLoadMode.Nothing;
		private Guid[] _suchIDs=new Guid[0];
		private Guid[] _excludeIDs=new Guid[0];

		public IdentityLoadParameters(Guid ySessionID, IdentityLoadMode yLoadMode)
		{
			_sessionID=ySessionID;
			_loadMode=yLoadMode;
		}

		/// <summary>
		/// SessionID des anfragenden Benutzers
		/// </summary>
		public Guid SessionID
		{
			get
			{
				return _sessionID;
			}
		}

		public IdentityLoadMode LoadMode
		{
			get
			{
				return _loadMode;
			}
		}

		/// <summary>
		/// IDs der zu ladenden Benutzer und Gruppen
		/// </summary>
		public Guid[] SuchIDs
		{
			get
			{
				return _suchIDs;
			}
			set
			{
				_suchIDs=value;
			}
		}

		/// <summary>
		/// IDs, die nicht mitgeladen werden; nie null
		/// </summary>
		public Guid[] ExcludeIDs
		{
			get
			{
				return _excludeIDs;
			}
		}
	}
	#endregion
}
