/*
 * Looks up Active Directory objects over LDAP. The default naming context read from RootDSE forms
 * the base of each search, user and computer names are escaped before they go into a search
 * filter, and the DNS domain is derived from the local host's names. The lookups are static, share
 * no state and bind anew on each call.
 */
using System;
using System.DirectoryServices;
using System.Collections;
using System.Net;
using System.Security.Principal;
using System.Text;

namespace CALNETEC.Common
{
	[Serializable]
	public class ActiveDirectoryZugriff
	{
		//------------------------------------------
		// Utility routine to query Active Directory
		//------------------------------------------
		public static string GetNamingContext()
		{
			DirectoryEntry rootDSE = 
				new DirectoryEntry("LDAP://RootDSE");
		    
			return rootDSE.Properties["defaultNamingContext"].Value.ToString();
		}

		/// <summary>
		/// Returns the text after the first dot of the host name or, failing that, of the first
		/// alias that has one; for example "pc1.corp.local" gives "corp.local". When no name
		/// contains a dot, the result is an empty string.
		/// </summary>
		public static string GetActiveDirectoryDomainName()
		{
			string retVal = "";
			System.Net.IPHostEntry my = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
			ArrayList names = new ArrayList();
			names.Add(my.HostName);
			names.AddRange(my.Aliases);
			foreach (string name in names)
			{
				int i = name.IndexOf(".");
				if (i >= 0)
				{
					retVal = name.Substring(i+1);
					break;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Die Funktion sucht in der gesamten Domain über <b>LDAP</b> nach einem User mit yUserName
		/// </summary>
		/// <param name="yUserName"></param>
		/// <returns>Wenn der User nicht existiert, wird null zurückgegeben.</returns>
		public static DirectoryEntry GetUserEntry(String yUserName)
		{
			string nc = GetNamingContext();
			
			// Users-Container binden
			DirectoryEntry parent = new DirectoryEntry(String.Format("LDAP://CN=Users,{0}", nc));
			DirectoryEntry retVal = null;
			try
			{
				// Suchen nach dem User in Active Directory
				DirectorySearcher searcher = new DirectorySearcher();
				// Only the CN=Users container and its subtree are searched, matching on the name
				// attribute; FindOne returns the first match.
				searcher.SearchRoot = parent;
				searcher.Filter = "(&(objectClass=user)" + 
					"(name=" + EscapeLdapFilterValue(yUserName) + "))";
				searcher.SearchScope = SearchScope.Subtree;
				SearchResult result = searcher.FindOne();

				if (result != null)
				{
					retVal = result.GetDirectoryEntry();
				}
			}
			finally
			{
				// The bound container is closed even if the search throws.
				parent.Close();
			}
			return retVal;
		}

		public static DirectoryEntry GetComputerEntry(String yHostName)
		{
			string nc = GetNamingContext();
			
			// Computers-Container binden
			DirectoryEntry parent = new DirectoryEntry(String.Format("LDAP://CN=Computers,{0}", nc));
			DirectoryEntry retVal = null;
			// Suchen nach dem Computer in Active Directory			
			DirectorySearcher searcher = new DirectorySearcher();
			searcher.SearchRoot = parent;
			searcher.Filter = "(&(objectClass=computer)" + 
				"(name=" + EscapeLdapFilterValue(yHostName) +  "))";
			searcher.SearchScope = SearchScope.Subtree;
			SearchResult result = searcher.FindOne();

			if (result != null)
			{
				retVal = result.GetDirectoryEntry();
			}
			else
			{
				// Domain controllers are kept in their own OU rather than in CN=Computers, so a
				// miss in the first container is retried there with the same filter; the result is
				// null only if both searches miss.
				parent = new DirectoryEntry(String.Format("LDAP://OU=Domain Controllers,{0}", nc));
				// Suchen nach dem Computer in Active Directory			
				searcher = new DirectorySearcher();
				searcher.SearchRoot = parent;
				searcher.Filter = "(&(objectClass=computer)" + 
					"(name=" + EscapeLdapFilterValue(yHostName) +  "))";
				searcher.SearchScope = SearchScope.Subtree;
				result = searcher.FindOne();

				if (result != null)
				{
					retVal = result.GetDirectoryEntry();
				}
			}
			return retVal;
		}

		public static SearchResult GetServiceConnectionPoints()
		{
			return null;
		}

		/// <summary>
		/// Writes each character that has a meaning in an LDAP filter value as a backslash and two
		/// hex digits, so the name is matched literally and not read as a wildcard or as grouping;
		/// for example "a*b(1)" becomes "a\2ab\281\29".
		/// </summary>
		private static string EscapeLdapFilterValue(string yValue)
		{
			if (yValue == null)
			{
				return null;
			}
			StringBuilder sb = new StringBuilder();
			foreach (char ch in yValue)
			{
				switch (ch)
				{
					case '\\':
						sb.Append(@"\5c");
						break;
					case '*':
						sb.Append(@"\2a");
						break;
					case '(':
						sb.Append(@"\28");
						break;
					case ')':
						sb.Append(@"\29");
						break;
					case '\0':
						sb.Append(@"\00");
						break;
					default:
						sb.Append(ch);
						break;
				}
			}
			return sb.ToString();
		}
	}
}
