/*
 * Holds one user record as a Hashtable of named values, with typed properties over fixed keys, and
 * builds such records from directory user nodes. Records come either from the directory reader
 * here or from the CSV line filler, and they sort by login name and then by full name. The indexer
 * and the typed properties share the same table, so raw writes through the indexer are seen by the
 * properties.
 */
using System;
using System.Collections;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Net.DirectoryServices;

namespace CALNETEC.Security.Shared.Data
{
	/// <summary>
	/// Summary description for UserPhysicalData.
	/// </summary>
	[Serializable]
	public class UserPhysicalData : System.IComparable
	{
		/// <summary>
		/// Backs every typed property; the keys are "ID", "Name", "Password", "Description",
		/// "FullName", "LastSession", "LastModified", "SID", "ADID", "DefaultMandantID" and
		/// "Properties".
		/// </summary>
		private Hashtable _htData = new Hashtable();

		public UserPhysicalData()
		{
			// Seeds every key except Description, so dfID and the string properties, which cast
			// without checks, have values; dfDescription reads null until it is set.
			dfID					= Guid.Empty;
			dfName					= "";
			dfPasswordHash			= "";
			dfFullName				= "";
			dfLastSession			= Guid.Empty;
			dfLastModified			= DateTime.MinValue;
			dfSID					= "";
			dfADID					= Guid.Empty;
			dfProperties			= 0;
			dfDefaultMandantID	= Guid.Empty;
		}

		/// <summary>
		/// Reads every user node below yEntry, taking login, full name and description from
		/// sAMAccountName, name and description. Errors are reported to yListener, and the users
		/// read before a failure are still returned.
		/// </summary>
		public static UserPhysicalData[] CreateFromDirectoryEntry(System.DirectoryServices.DirectoryEntry yEntry, ExceptionListener yListener)
		{
			ArrayList lAllUsers = new ArrayList();
			ExceptionListener lListener = new ExceptionListener("CreateFromDirectoryEntry");

			try
			{
				System.DirectoryServices.DirectoryEntry[] lUserEntries = ActiveDirectoryHelper.SearchForUserNodes(yEntry, lListener);
				// Turns errors gathered during the search into an exception, so the loop is
				// skipped and the catch below reports them.
				lListener.ThrowIfHasCatchedExceptions();

				foreach(System.DirectoryServices.DirectoryEntry lUserEntry in lUserEntries)
				{
					string lName = GetPropertyValue(lUserEntry,"sAMAccountName");
					string lFullName = GetPropertyValue(lUserEntry,"name");
					string lDescription = GetPropertyValue(lUserEntry,"description");

					// DataRecords
					UserPhysicalData lUserData = new UserPhysicalData();
					
					lUserData.dfName = lName;
					lUserData.dfFullName = lFullName;
					lUserData.dfDescription = lDescription;

					// UserPrincipal
					string lMailAddress = GetPropertyValue(lUserEntry,"userPrincipalName");
					// A SID is looked up only for entries with a userPrincipalName; the ID and
					// password hash keep their constructor defaults.
					if(lMailAddress != "")
					{
						string lSID=WindowsSecurity.GetSIDByName(lMailAddress);
						lUserData.dfSID = lSID;
					}
					
					lAllUsers.Add(lUserData);
				}
				ActiveDirectoryHelper.DisposeEntries(lUserEntries);
			}
			catch(Exception e)
			{
				if(yListener != null)
				{
					yListener.AddExceptionInfo(new ExceptionInfo(e));
				}
			}

			return lAllUsers.ToArray(typeof(UserPhysicalData)) as UserPhysicalData[];
		}

		private static string GetPropertyValue(System.DirectoryServices.DirectoryEntry yEntry, string yPropName)
		{
			string lResult = "";
			if(yEntry.Properties.Contains(yPropName))
			{
				System.DirectoryServices.PropertyValueCollection lValues = yEntry.Properties[yPropName];
				// Absent properties, and values that are not a single string
				// (PropertyValueCollection.Value is an array when several values exist), give "".
				if(lValues.Value is string)
				{
					lResult = (string)lValues.Value;
				}
			}
			return lResult;
		}

		public object this[string yFieldName]
		{
			// Returns null for keys that were never written; any key can be stored, not just the
			// ones used by the typed properties.
			get {return _htData[yFieldName];}
			set {_htData[yFieldName]=value;}
		}


		#region Felder

		// Fields
		public Guid		dfID
		{
			get
			{
				// Unboxes without a check, so the stored value must be a Guid; the constructor
				// ensures this until the indexer overwrites it.
				return (Guid) this["ID"];
			}
			set
			{
				this["ID"] = value;
			}

		}
		public string	dfName
		{
			get
			{
				return (string) this["Name"];
			}
			set
			{
				this["Name"] = value;
			}
		}
		public string	dfPasswordHash
		{
			get
			{
				return (string) this["Password"];
			}
			set
			{
				this["Password"] = value;
			}
		}
		public string dfDescription
		{
			get
			{
				return (string)this["Description"];
			}
			set
			{
				this["Description"] = value;
			}
		}
		public string	dfFullName
		{
			get
			{
				return (string) this["FullName"];
			}
			set
			{
				this["FullName"] = value;
			}
		}
		public Guid		dfLastSession
		{
			get
			{
				// Falls back to Guid.Empty when the key is missing or holds another type; dfSID,
				// dfADID, dfDefaultMandantID and dfProperties use the same guard.
				object lValue = this["LastSession"];
				if(lValue is Guid)
				{
					return (Guid) lValue;
				}
				else
				{
					return Guid.Empty;
				}
			}
			set
			{
				this["LastSession"] = value;
			}
		}
		public DateTime	dfLastModified
		{
			get
			{
				// The table holds the DataHelpers SQL form of the date, which is converted back on
				// each read.
				return DataHelpers.SqlToDateTime(this["LastModified"]);
			}
			set
			{
				this["LastModified"] = DataHelpers.DateTimeToSql(value);
			}
		}
		public string	dfSID
		{
			get
			{
				object lValue = this["SID"];
				if(lValue is string)
				{
					return (string) lValue;
				}
				else
				{
					return "";
				}
			}
			set
			{
				this["SID"] = value;
			}
		}
		public Guid	dfADID
		{
			get
			{
				object lValue = this["ADID"];
				if(lValue is Guid)
				{
					return (Guid) lValue;
				}
				else
				{
					return Guid.Empty;
				}
			}
			set
			{
				this["ADID"] = value;
			}
		}
		public Guid	dfDefaultMandantID
		{
			get
			{
				object lValue = this["DefaultMandantID"];
				if(lValue is Guid)
				{
					return (Guid) lValue;
				}
				else
				{
					return Guid.Empty;
				}
			}
			set
			{
				this["DefaultMandantID"] = value;
			}
		}
		public int dfProperties
		{
			get
			{
				object lValue = this["Properties"];
				if(lValue is int)
				{
					return (int) lValue;
				}
				else
				{
					return 0;
				}
			}
			set
			{
				this["Properties"] = value;
			}
		}
		#endregion

		#region IComparable Members

		public int CompareTo(object obj)
		{
			int lResult = 0;
			UserPhysicalData lOtherUser = obj as UserPhysicalData;
			if(lOtherUser != null)
			{
				// Orders by login name, then by full name; e.g. "ann"/"Ann Alt" comes before
				// "ann"/"Ann Berg". Objects of other types compare as equal (0).
				lResult = dfName.CompareTo(lOtherUser.dfName);
				if(lResult == 0)
				{
					lResult = dfFullName.CompareTo(lOtherUser.dfFullName);
				}
			}
			return lResult;
		}

		#endregion
	}

}
