/*
 * Stores SQL Server connection settings under unique database names. The names sit in numbered
 * "Names/DB0", "Names/DB1", ... settings counted by "Count", and each connection's fields sit
 * under "<name>/<field>" keys. Lookups match names case-insensitively and then use the spelling
 * already stored, so GetExistentName resolves a caller's name before any read or removal. Saving a
 * connection first removes any existing entry with that name, then appends it at the end of the
 * list.
 */
using System;
using System.Collections;

using CALNETEC.Common;
using CALNETEC.Common.SQL;

namespace CALNETEC.Environment.Data.Configuration.Dynamic
{
    public class DBDynamicConfigCollection : DynamicConfigurationBase
	{
		public DBDynamicConfigCollection(DynamicConfigurationBase yParentConfig,string yName)
			:base(yParentConfig,yName)
		{

		}

		#region IDynamicConfiguration Members

		override public void InitDefaultSettings()
		{
			
		}

		override public void InitializeChildMembers()
		{
			
		}


		override public void RemoveSettings()
		{
			// DataBaseUniqueNames is read once before the loop, so each removal rewriting the list
			// does not affect the iteration. Count is then stored as 0 rather than removed.
			foreach (string uniquename in this.DataBaseUniqueNames)
			{
				this.RemoveDBConnectionData(uniquename);
			}
			
			this.SetCount(0);
		}

		#endregion

		#region DBCount

		public int Count
		{				
			get
			{
				// Casts the stored value directly to int; a missing setting reads as 0.
				return (int)this["Count",0];
			}
		}
		
		private void SetCount(int yCount)
		{
			this["Count"] = yCount;
		}
		#endregion
		
		#region DataBaseUniqueNames

		public string[] DataBaseUniqueNames
		{
			get
			{
				ArrayList namesList = new ArrayList();
				// Empty slots are skipped, so the result can be shorter than Count.
				for (int i=0;i<this.Count;i++)
				{
					string uniquename = (string)this["Names/DB"+i.ToString(),""];
					if(uniquename!=string.Empty)
					{
						namesList.Add(uniquename);
					}
				}
				return (string[])namesList.ToArray(System.Type.GetType("System.String"));
			}
		}
		#endregion

		#region Remove and Set DB

		public void RemoveDBConnectionData(string yDBUniqueName)
		{
			// Every key below uses the stored spelling, not the caller's; an unknown name leaves
			// everything untouched.
			string existentName = this.GetExistentName(yDBUniqueName);

			if(existentName!=string.Empty)
			{
				this.RemoveNameEntry(existentName);

				this.RemoveSetting(existentName+"/"+"ApplicationName");
				this.RemoveSetting(existentName+"/"+"ConnectionLifetime");
				this.RemoveSetting(existentName+"/"+"ConnectionReset");
				this.RemoveSetting(existentName+"/"+"ConnectionTimeOut");
				this.RemoveSetting(existentName+"/"+"CurrentWorkstation");
				this.RemoveSetting(existentName+"/"+"Database");
				this.RemoveSetting(existentName+"/"+"Enlist");
				this.RemoveSetting(existentName+"/"+"InstanceName");
				this.RemoveSetting(existentName+"/"+"IntegratedSecurity");
				this.RemoveSetting(existentName+"/"+"MaxPoolSize");
				this.RemoveSetting(existentName+"/"+"MinPoolSize");
				this.RemoveSetting(existentName+"/"+"NetworkType");
				this.RemoveSetting(existentName+"/"+"PacketSize");
				this.RemoveSetting(existentName+"/"+"Password");
				this.RemoveSetting(existentName+"/"+"ServerName");
				this.RemoveSetting(existentName+"/"+"UserName");

				this.RemoveSetting(existentName+"/"+"ConnectionString");
			}
		}

        public void SetDBConnectionData(string yDBUniqueName,SqlServerConnectionData yConnectionData)
		{
			// Removing first keeps one list entry per name regardless of case. For example, with
			// names {X,Y} and a call with "x", X is dropped, Y moves to slot 0 and Count becomes
			// 1. Then "x" is written to slot 1 and Count becomes 2, so the new spelling replaces
			// the old.
			this.RemoveDBConnectionData(yDBUniqueName);

			this["Names/DB"+this.Count.ToString()] = yDBUniqueName;

			this[yDBUniqueName+"/"+"ApplicationName"] = yConnectionData.ApplicationName;
			this[yDBUniqueName+"/"+"ConnectionTimeOut"] = yConnectionData.ConnectionTimeOut;
			this[yDBUniqueName+"/"+"CurrentWorkstation"] = yConnectionData.CurrentWorkstation;
			this[yDBUniqueName+"/"+"Database"] = yConnectionData.Database;
			this[yDBUniqueName+"/"+"InstanceName"] = yConnectionData.InstanceName;
			this[yDBUniqueName+"/"+"IntegratedSecurity"] = yConnectionData.IntegratedSecurity;
			this[yDBUniqueName+"/"+"NetworkType"] = yConnectionData.NetworkType.ToString();
			this[yDBUniqueName+"/"+"PacketSize"] = yConnectionData.PacketSize;
			this[yDBUniqueName+"/"+"Password"] = yConnectionData.Password;
			this[yDBUniqueName+"/"+"ServerName"] = yConnectionData.ServerName;
			this[yDBUniqueName+"/"+"UserName"] = yConnectionData.UserName;
			
			// Count is raised only after the slot at the old Count has been written.
			this.SetCount(this.Count+1);
		}

        public SqlServerConnectionData GetDBConnectionData(string yDBUniqueName)
		{
            SqlServerConnectionData ret = null;

			string existentName = this.GetExistentName(yDBUniqueName);

			// Returns null when no stored name matches.
			if(existentName!=string.Empty)
			{
                ret = new SqlServerConnectionData();

				ret.ApplicationName = (string)this[existentName+"/"+"ApplicationName",""];
				// Missing fields fall back to defaults: 15 for the timeout, 8192 for the packet
				// size, and empty strings or false elsewhere.
				ret.ConnectionTimeOut = (int)this[existentName+"/"+"ConnectionTimeOut",15];
				ret.CurrentWorkstation = (string)this[existentName+"/"+"CurrentWorkstation",""];
				ret.Database = (string)this[existentName+"/"+"Database",""];
				ret.InstanceName = (string)this[existentName+"/"+"InstanceName",""];
				ret.IntegratedSecurity = (bool)this[existentName+"/"+"IntegratedSecurity",false];
				
				// NetworkType is stored as the enum member name and turned back into the enum
				// through EnumWalker, defaulting to Auto.
				string netType = (string)this[existentName+"/"+"NetworkType",SqlConnectionNetworkType.Auto.ToString()];
				var myEnum = new EnumWalker(typeof(SqlConnectionNetworkType));
                ret.NetworkType = (SqlConnectionNetworkType)myEnum.GetValueFromName(netType);
				
				ret.PacketSize = (int)this[existentName+"/"+"PacketSize",8192];
				ret.Password = (string)this[existentName+"/"+"Password",""];
				ret.ServerName = (string)this[existentName+"/"+"ServerName",""];
				ret.UserName = (string)this[existentName+"/"+"UserName",""];
			}
			return ret;
		}

		/// <summary>
		/// Clears every slot from 0 to the number of listed names, rewrites the remaining names
		/// from slot 0, and sets Count to match. Names compare trimmed and case-insensitively.
		/// </summary>
		private void RemoveNameEntry(string yDBUniqueName)
		{
			string [] allNames = this.DataBaseUniqueNames;
            ArrayList newNameList = new ArrayList();
			int newCount=0;

			for(int i=0;i<allNames.Length;i++)
			{
				this.RemoveSetting("Names/DB"+i.ToString());
				string uniquename = allNames[i];
				if(uniquename.Trim().ToUpper()!=yDBUniqueName.Trim().ToUpper())
				{
					newNameList.Add(uniquename);
					newCount++;
				}
			}

			for(int i=0;i<newNameList.Count;i++)
			{
				this["Names/DB"+i.ToString()] = (string)newNameList[i];
			}

			this.SetCount(newNameList.Count);
		}

		/// <summary>
		/// Compares in upper case without trimming and returns the first stored name that matches,
		/// or an empty string.
		/// </summary>
		private string GetExistentName(string yDBUniqueName)
		{
			string existentName=string.Empty;

			string [] allNames = this.DataBaseUniqueNames;

			foreach (string name in allNames)
			{
				if(name.ToUpper()==yDBUniqueName.ToUpper())
				{
					existentName = name;
					break;
				}
			}
			return existentName;
		}
		#endregion
	}
}
