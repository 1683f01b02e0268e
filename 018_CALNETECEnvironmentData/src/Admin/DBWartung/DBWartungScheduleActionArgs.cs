/*
 * Scheduling arguments for the database maintenance action: the constructor binds the args to
 * DBWartungScheduleAction by assembly and class name, and the properties keep the database names
 * and three task flags as strings through the inherited indexer. An editor control in the admin
 * client is named for editing them.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace CALNETEC.Environment.Data.Admin.DBWartung
{
	[System.ComponentModel.Category("Datenbankwartung")]
	[System.ComponentModel.Description("Diese Aktion kann Aufgaben zur Datenbankwartung durchführen.")]
	[Serializable]
	public class DBWartungScheduleActionArgs : CALNETEC.Environment.Data.Admin.Scheduling20.ScheduleActionArgs
	{	
		public DBWartungScheduleActionArgs()
		{
			// Hier die Aktion ableiten
			System.Type aType = typeof(DBWartungScheduleAction);
			this.ActionDefintion.AssemblyName = aType.Assembly.GetName().Name;
			this.ActionDefintion.FullClassName = aType.FullName;
			// Default-Parameter festlegen			
			this.ActionDefintion.ThreadCulture = "de-AT";
			this.ActionDefintion.ThreadPriority = System.Threading.ThreadPriority.Normal;
		}

		#region Wartungsaufgaben/DBUN's auf den zu warten ist
		public string[] DBUNNames
		{
			get			
			{
				// Names are kept as a count under DBUNCount plus one entry per index, DBUName0,
				// DBUName1 and so on; the getter skips empty entries, so a count of 3 with
				// DBUName1 empty yields two names.
				int iFTCCount = int.Parse(	this["DBUNCount", "0"]);
				ArrayList ftcs = new ArrayList();
			
				for (int i = 0; i < iFTCCount; i++)
				{
					string sFTCName = this["DBUName" + i.ToString(), ""];
					if (sFTCName != "")
					{
						ftcs.Add(sFTCName);						
					}
				}

				return ftcs.ToArray(typeof(string)) as string[];
			}
			set
			{
				// Setting a shorter array only lowers the count; entries at higher indexes stay
				// stored but are no longer read.
				this["DBUNCount"] = value.Length.ToString();
				for (int i=0; i<value.Length; i++)
				{
					this["DBUName" + i.ToString()] = value[i];
				}
			}
		}

		public bool CheckChangeTracking
		{
			get
			{
				return this.GetBoolean("CheckChangeTracking", false);
			}
			set 
			{
				this["CheckChangeTracking"] = value.ToString();
			}
		}
		public bool StartIncrementalBuild
		{
			get
			{
				return this.GetBoolean("StartIncrementalBuild", false);
			}
			set 
			{
				this["StartIncrementalBuild"] = value.ToString();
			}
		}

		public bool StartCheckDB
		{
			get
			{
				return this.GetBoolean("StartCheckDB", false);
			}
			set 
			{
				this["StartCheckDB"] = value.ToString();
			}
		}
		#endregion

		#region Spezielle Editierung des Aktions-Args

		public override bool UseTypeSafeControl
		{
			get{return true;}
		}
		public override string TypeSafeControlAssemblyName
		{
			get{return "CALNETEC.AdminClient.Client";}
		}
		public override string TypeSafeControlFullClassName
		{
			get{return "CALNETEC.AdminClient.Client.ScheduleActionArgsControls.CtlEditDBWartungScheduleActionArgs";}
		}
		#endregion
	}
}
