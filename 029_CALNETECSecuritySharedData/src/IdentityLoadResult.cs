/*
 * Holds the identities of one load and derives the users and the groups from them on each access,
 * filtering by runtime type. Each property call builds a new array; entries that are neither User
 * nor Group, or null, show up only in LoadedIdentities.
 */
using System;
using System.Collections;
using CALNETEC.Common.Infos;

namespace CALNETEC.Security.Shared.Data
{
	#region IdentityLoadResult
	/// <summary>
	/// Ergebnis von ISecurityIdentityReader.LoadIdentities: alle geladenen Identities und
	/// daraus getrennt die Benutzer und die Gruppen.
	/// </summary>
	[Serializable]
	public class IdentityLoadResult
	{
		private SecurityIdentity[] _loadedIdentities;

		public IdentityLoadResult(SecurityIdentity[] yLoadedIdentities)
		{
			// A null input becomes an empty array, so both filters below can loop without a null
			// check.
			_loadedIdentities=yLoadedIdentities!=null ? yLoadedIdentities : new SecurityIdentity[0];
		}

		public SecurityIdentity[] LoadedIdentities
		{
			get
			{
				return _loadedIdentities;
			}
		}

		public User[] LoadedUsers
		{
			get
			{
				ArrayList arr=new ArrayList();
				foreach (SecurityIdentity item in _loadedIdentities)
				{
					if (item is User)
					{
						arr.Add(item);
					}
				}
				// ToArray with the element type gives a real User[]; with no users it is empty,
				// not null.
				return arr.ToArray(typeof(User)) as User[];
			}
		}

		public Group[] LoadedGroups
		{
			get
			{
				ArrayList arr=new ArrayList();
				foreach (SecurityIdentity item in _loadedIdentities)
				{
					if (item is Group)
					{
						arr.Add(item);
					}
				}
				return arr.ToArray(typeof(Group)) as Group[];
			}
		}
	}
	#endregion
}
