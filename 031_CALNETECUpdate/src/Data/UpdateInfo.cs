#region using directives

using System;
using System.Data.SqlClient;
using System.Reflection;
using System.Security.Policy;
using System.Xml.Serialization;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Update.Shared;

#endregion

namespace CALNETEC.Update.Data
{
	/// <summary>
	/// stellt in einem ~Info-Objekt alle Informationen zu einem Update bereit
	/// </summary>
	[Serializable]
	public class UpdateInfo
	{
		#region Methods

		/// <summary>
		/// Die einzige Möglichkeit, um die UpdateInfo-Instanz zu bekommen
		/// </summary>
		/// <remarks>Nachdem die Instanz erstellt wurde, sind darauf keine Setzer-Aufrufe mehr möglich
		/// also behind Constructor 2004-10-18</remarks>
		/// <returns></returns>
		public static UpdateInfo CreateUpdateInfo(
			Guid yUpdateId,
			Guid yModulId,
			int yFolgeNr,
			string yName,
			string yAssemblyName,
			string yClassName, 
			string yAlias)
		{
			UpdateInfo ret = new UpdateInfo();
			ret._assemblyName = yAssemblyName;
			ret._modulId = yModulId;
			ret._className = yClassName;
			ret._name = yName;
			ret._updateId = yUpdateId;
			ret._folgeNr = yFolgeNr;
			ret._alias = yAlias;
			return ret;
		}

		/// <summary>
		/// Versucht, ein Update, welches in der Update-Info beschrieben ist,
		/// auszuführen.
		/// </summary>
		/// <param name="yUpdateEnvironment">Umgebung, in der das Update ausgeführt wird</param>
		/// <param name="yNonTransactional">ob das Update ohne Transaktion ausgeführt wird</param>
		/// <param name="yAssemblyPath">Pfad des ausführenden Assemblies</param>
		/// <returns>der Erfolg des Updates, sowie ggf. Logg-Meldungen</returns>
		public UpdatePerformResult PerformUpdate(
			UpdateEnvironment yUpdateEnvironment,
			bool yNonTransactional,
			string yAssemblyPath
			)
		{
			// 2004-12-15 leider muss ich (wieder) eine Referenz auf das "ausführende" Assembly
			// berücksichtigen

			UpdatePerformResult ret = new UpdatePerformResult();
			// The result always refers back to this info, whatever the outcome.
			ret.UpdateInfo = this;

			try
			{
				// Assembly instanzieren
				object obj = 
					AppDomain.
					CurrentDomain.
					CreateInstanceAndUnwrap(
					AssemblyName,
					ClassName,
					true,
					System.Reflection.BindingFlags.CreateInstance,
					null,
					new object[] {},
					null,
					new object[] {},
					null);

				// Errors from here on count as Error; an error while creating the instance, caught
				// by the outer handler, counts as OK.
				try
				{
					if (obj != null)
					{
						if (obj.GetType().IsSubclassOf(typeof (UpdateActionBase)))
						{
							UpdateActionBase updateInstance = (UpdateActionBase) obj;

							// Stays null when the type has no RunUpdateAttribute; the check below
							// then fails and the update is reported as OK without running.
							UpdateInfo updateInfoInstance = null;
							try
							{
								// Dieses Objekt nochmal instanzieren, um alle Attribute zum jetzigen
								// Zeitpunkt zur Verfügung zu haben
								
								foreach(object attrib in updateInstance.GetType().GetCustomAttributes(typeof(RunUpdateAttribute), true))
								{
									// When several attributes are found, the last one decides.
									if(attrib is RunUpdateAttribute)
									{
										RunUpdateAttribute curValues = attrib as RunUpdateAttribute;
										updateInfoInstance = 
											CreateUpdateInfo(
											curValues.UpdateId, curValues.ModulId, curValues.FolgeNr,
											curValues.Name, "", "", curValues.DatabaseAlias);
									}
								}
							}
							catch(Exception ex)
							{
								ret.Messages += 
									String.Format("Fehler beim Untersuchen der momentanen Info der UpdateAction: {0}\r\n",
									ex.ToString());
							}

							// Prüfung, ob noch der gleiche UpdateTyp wie bei Creation dieser Instanz vorliegt
							if(updateInstance.UpdateId==this.UpdateId 
								&& updateInfoInstance!=null && this.Alias==updateInfoInstance.Alias)
							{
								// The caller decides whether the update runs with or without a
								// transaction.
								if(yNonTransactional)
									ret.Status = updateInstance.UpdateManagerPerformNonTransactionalUpdateAction(yUpdateEnvironment);
								else
									ret.Status = updateInstance.UpdateManagerPerformUpdateAction(yUpdateEnvironment);

								// Abschließende Nachrichten erstellen
								if (ret.Status == UpdateSuccessStatus.OK)
									ret.Messages += "Update erfolgreich durchgeführt ("
										+ DateTime.Now.ToShortDateString() + " "
										+ DateTime.Now.ToLongTimeString() + ")";
								else
									ret.Messages += "Update mit Status " + ret.Status.ToString() + " durchgeführt ("
										+ DateTime.Now.ToShortDateString() + " "
										+ DateTime.Now.ToLongTimeString() + ")";
							}
							else
							{
								// A mismatch of id or alias between the stored definition and the
								// loaded class is logged and treated as success, so the update is
								// not run again.
								ret.Messages +=
									String.Format("Das Update {0} liegt nun in einer anderen Version vor (gewünschte UpdateID {1}, tatsächliche ID {2}), der Fehler wird als Erfolg gewertet!!",
									this.Name, this.UpdateId, updateInstance.UpdateId);
								ret.Status = UpdateSuccessStatus.OK;
							}
						}
						else
						{
							// A type that does not derive from UpdateActionBase is reported as
							// Error.
							ret.Messages +=
								"Update " + _name + "(" + _updateId.ToString() +
								") konnte zwar instanziert werden, leitet jedoch nicht von UpdateActionBase ab!!";
							ret.Status = UpdateSuccessStatus.Error;
						}
					}
					else
					{
						// The status is left as set by the UpdatePerformResult constructor in this
						// branch.
						ret.Messages +=
							"Update " + _name + "(" + _updateId.ToString()
							+ ") konnte nicht instanziert werden !";
					}
				}
				catch (Exception E)
				{
					DebugLog.WriteLine(_logChannel,
						"Fehler beim Durchführen des Updates " + _name + "(" + _updateId.ToString() + "):"+(new ExceptionInfo(E)).ToString());
					ret.Status = UpdateSuccessStatus.Error;
					// Assigned, not appended, so messages collected before the exception are lost.
					ret.Messages =
						"Fehler beim Durchführen des Updates(" + DateTime.Now.ToShortDateString() + " "
						+ DateTime.Now.ToLongTimeString() + ")\r\n" + (new ExceptionInfo(E)).ToString();
				}
			}
			catch (Exception E)
			{
				// A class that cannot be loaded or created is logged and counted as OK.
				string strMessage =
					"Fehler beim Instanzieren des Updates " + _name + "(" + _updateId.ToString()
					+ ", der Fehler wird ignoriert):" + (new ExceptionInfo(E)).ToString();
				DebugLog.
					WriteLine(_logChannel, strMessage);
				ret.Messages += strMessage + "\r\n";
				ret.Status = UpdateSuccessStatus.OK;
			}

			// The result status is also stored in memory for this database, whatever the outcome.
			Success.SetUpdateSuccessInDB(yUpdateEnvironment.DBUniqueName, System.DateTime.Now, ret.Status);

			return ret;

		}

		#endregion


		#region Member

		/// <summary>
		/// die eindeutige Identifizierung
		/// </summary>
		private Guid _updateId = Guid.Empty;

		/// <summary>
		/// zur Gruppierung von verschiedenen Updates
		/// </summary>
		private Guid _modulId = Guid.Empty;

		/// <summary>
		/// der Name für den Benutzer
		/// </summary>
		private string _name = String.Empty;

		/// <summary>
		/// Name der Assembly, in der die Updateklasse sich befindet
		/// </summary>
		private string _assemblyName = String.Empty;

		/// <summary>
		/// Name der Updateklasse
		/// </summary>
		private string _className = String.Empty;

		/// <summary>
		/// Gültigkeit für eine bestimmte Datenbank - leer -> jede
		/// </summary>
		private string _alias = String.Empty;

		/// <summary>
		/// Speicherung von Informationen über die benötigten Voraussetzung
		/// </summary>
		/// <remarks>
		/// wie bisher
		/// </remarks>
		private UpdateDependencyInfoCollection _dependencies = new UpdateDependencyInfoCollection();

		/// <summary>
		/// Speicherung von Informationen über den Erfolg auf Datenbanken
		/// </summary>
		/// <remarks>
		/// wie bisher
		/// </remarks>
		private UpdateSuccessInfoCollection _success = new UpdateSuccessInfoCollection();

		/// <summary>
		/// Reihenfolge der Ausführung
		/// </summary>
		private int _folgeNr = 0;

		/// <summary>
		/// für das Loging
		/// </summary>
		private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("UpdateInfo");

		#endregion


		#region Constructor

		/// <summary>
		/// privater Konstruktor - Instanzen werden ausschließlich über CreateUpdateInfo erzeugt
		/// </summary>
		private UpdateInfo()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Eindeutiger Bezeichner für das Update
		/// </summary>
		public Guid UpdateId
		{
			get { return _updateId; }
			// !! OHNE SET !! 
		}

		/// <summary>
		/// Name für des Update, wird dem Benutzer angezeigt, versumbolische Identifizierung, aber eindeutig
		/// </summary>
		public string Name
		{
			get { return _name; }
			// !! OHNE SET !! 
		}

		/// <summary>
		/// Name der Assembly, wo die Updateklasse hinterlegt ist
		/// </summary>
		public string AssemblyName
		{
			get { return _assemblyName; }
			// !! OHNE SET !! 
		}

		/// <summary>
		/// Name der Updateklasse, die ausgeführt werden soll
		/// </summary>
		public string ClassName
		{
			get { return _className; }
			// !! OHNE SET !! 
		}

		public UpdateDependencyInfoCollection Dependencies
		{
			get { return _dependencies; }
		}

		public UpdateSuccessInfoCollection Success
		{
			get { return _success; }
		}

		public int FolgeNr
		{
			get
			{
				return _folgeNr;
			}
		}

		public Guid ModulId
		{
			get
			{
				return this._modulId;
			}
		}

		/// <summary>
		/// null bzw. String.Empty -> alle Datenbanken
		/// </summary>
		public string Alias
		{
			get
			{
				return this._alias;
			}
		}

		#endregion


		/// <summary>
		/// equals, welche nur die Eigenschaften des Updates, nicht aber den Success-Status der in Datenbanken vorhandenen hinterlegten Wert
		/// überprüft
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public bool EqualsWithoutSuccess(object obj)
		{
			// Like Equals but without the success collection; the alias is compared
			// case-insensitively and the other strings case-sensitively.
			if(obj is UpdateInfo)
			{
				UpdateInfo info = (UpdateInfo)obj;
				return true
				&& this._assemblyName==info._assemblyName
				&& this._className==info._className
				&& this._folgeNr==info._folgeNr
				&& this._modulId==info._modulId
				&& this._name==info._name
				&& string.Compare(this._alias, info._alias, true)==0
				&& this._updateId==info._updateId
				&& this._dependencies.Equals(info._dependencies)
				;
			}
			else
				return base.Equals (obj);
		}

		/// <summary>
		/// Standard
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// Per-instance hash while Equals compares values, so equal infos usually hash
			// differently.
			return base.GetHashCode ();
		}

		/// <summary>
		/// überprüft, ob das übergebeben Objekt equals dieser Instanz ist
		/// </summary>
		/// <param name="obj">zu untersuchendes Objekt</param>
		/// <returns>ob es equals ist (true) oder nicht (false!)</returns>
		/// <remarks>
		/// überprüft, ob es sich um ein UpdateInfo-Objekt handelt und vergleicht alle Eigenschaften
		/// einschließlich "Success"
		/// </remarks>
		public override bool Equals(object obj)
		{
			// Non-UpdateInfo objects fall back to reference equality.
			if(obj is UpdateInfo)
			{
				UpdateInfo info = (UpdateInfo)obj;
				return true
				&& this._assemblyName==info._assemblyName
				&& this._className==info._className
				&& this._folgeNr==info._folgeNr
				&& this._modulId==info._modulId
				&& this._name==info._name
				&& string.Compare(this._alias, info._alias, true)==0
				&& this._updateId==info._updateId
				&& this._dependencies.Equals(info._dependencies)
				&& this._success.Equals(info._success);
			}
			else
				return base.Equals (obj);
		}

	}
}
