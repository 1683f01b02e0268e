using System;
using System.Data;
using System.Data.SqlClient;

using CALNETEC.Common.Exceptions;
using static CALNETEC.Common.DebugLog;
using CALNETEC.Common.SQL;
using CALNETEC.Common.SQL.Schema;
using CALNETEC.Common;

using CALNETEC.Environment.Data.FixData;
using CALNETEC.Update.Shared;

namespace CALNETEC.Environment.FixData
{
	/// <summary>
	/// Manager für alle übergreifenden Funktionen um Einspielung von FixDaten
	/// </summary>
	public class FixDataManager
	{
		/// <summary>
		/// ConnectionManager der Umgebung.
		/// </summary>
		private INamedDBConnectionManager _dbcManager;
		/// <summary>
		/// Manager für die bereits eingespielten FixDaten
		/// </summary>
		private AppliedFixDataPackageManager _appliedFixDataManager;

		/// <summary>
		/// Manager für die bekannten FixDaten
		/// </summary>
		private KnownFixDataManager _knownFixDataManager;

		/// <summary>
		/// Zuständig für das Wiedereinspielen der FixDaten.
		/// </summary>
		private FixDataManagerSql _managerSql;

		/// <summary>
		/// Der LogChannel für diesen FixDataManager.
		/// </summary>
		private LogChannel _logChannel = CALNETEC.Common.DebugLog.LogChannel.GetLogChannel("FixDataManager");

		/// <summary>
		/// Das Root-Verzeichnis der FixDatenPackages für diese Umgebung
		/// </summary>
		private string _fixDataDirectory = string.Empty;


		/// <summary>
		/// Konstruktor für den FixDataManager.
		/// </summary>
		public FixDataManager(KnownFixDataManager yKnownFDPM, AppliedFixDataPackageManager yAppliedFDPM, 
			INamedDBConnectionManager yConnectionManager, string yFixDataDirectory)
		{
			_dbcManager = yConnectionManager;
			_fixDataDirectory = yFixDataDirectory;
			_appliedFixDataManager = yAppliedFDPM;
			_knownFixDataManager = yKnownFDPM;
			_managerSql = new FixDataManagerSql(_fixDataDirectory, _logChannel);
		}

		/// <summary>
		/// Liefert eine KnownFixDataPackInfoCollection an KnownFixDataPackInfos für die die gegebene DB die nachzuspielenden
		/// KnownFixDataPackInfos. Geprüft wird anhand der AppliedFixDataPackInfos, welche KnownFixDataPackInfos für die gegebene
		/// DBUniqueName angewendet werden müssen.
		/// </summary>
		public KnownFixDataPackInfoCollection GetNeededFDPsOfDB(string yDBUniqueName, string yApplicationCulture, PunctatedFixDataPartitionName[] yNeededPartitionNames, ExceptionListener yListener) 
		{
			KnownFixDataPackInfoCollection vReturn = new KnownFixDataPackInfoCollection();
			// Packages are collected per partition without removing duplicates, so overlapping
			// partition names can return the same package twice.
			foreach (PunctatedFixDataPartitionName vPartitionName in yNeededPartitionNames)
			{
				foreach (KnownFixDataPackInfo vFolderInfo in GetNeededFDPsOfDB(yDBUniqueName, yApplicationCulture, vPartitionName, yListener))
				{
					vReturn.Add(vFolderInfo);
				}
			}
			return vReturn;
		}
		
		/// <summary>
		/// Liefert eine KnownFixDataPackInfoCollection an KnownFixDataPackInfos für die die gegebene DB die nachzuspielenden
		/// KnownFixDataPackInfos. Geprüft wird anhand der AppliedFixDataPackInfos, welche KnownFixDataPackInfos für die gegebene
		/// DBUniqueName angewendet werden müssen.
		/// </summary>
		public KnownFixDataPackInfoCollection GetNeededFDPsOfDB(string yDBUniqueName, string yApplicationCulture, PunctatedFixDataPartitionName yNeededPartitionName, ExceptionListener yListener) 
		{
			KnownFixDataPackInfoCollection vReturn = new KnownFixDataPackInfoCollection();
			DebugLog.WriteLine(_logChannel, "Ermittle benötigte FixDataPartitionNames für vorgegebenen PartitionName {0} und DB {1}...", yNeededPartitionName.Name, yDBUniqueName);
			// The known packages are loaded for one culture and partition, and then compared
			// against the highest applied versions for the same filter.
			KnownFixDataPackInfoCollection yKnownFixDataCollection = _knownFixDataManager.GetFixDataPackInfo(yApplicationCulture, yNeededPartitionName, yListener);

			AppliedFixDataPackInfoCollection vAppliedFixDataPackInfos = _appliedFixDataManager.GetMaximumVersions(yDBUniqueName, yNeededPartitionName, yApplicationCulture, yListener);		
			foreach (KnownFixDataPackInfo vKnownFixDataPackInfo in yKnownFixDataCollection)
			{
				bool yCopy = true;
				foreach (AppliedFixDataPackInfo semiEingespFDPInfo in vAppliedFixDataPackInfos)
				{
					// The partition names are matched case-insensitively, but the culture must
					// match exactly.
					if (semiEingespFDPInfo.ApplicationCulture == vKnownFixDataPackInfo.ApplicationCulture
						&& semiEingespFDPInfo.PartitionName.Name.ToUpper() == vKnownFixDataPackInfo.PartitionName.Name.ToUpper())
					{
						// A known package is dropped when any applied version for its key is equal
						// or higher. Because the maximum list may hold several rows per key, a
						// single sufficient row is enough to skip it.
						if (semiEingespFDPInfo.Version.CompareTo(vKnownFixDataPackInfo.Version) >= 0  )
						{
							DebugLog.WriteLine(_logChannel, "In DB {0} wurde Partition {1} mit Version {2} eingespielt, ist ausreichend.", yDBUniqueName, semiEingespFDPInfo.PartitionName, semiEingespFDPInfo.Version.ToString());
							yCopy = false;
						}
						else
						{
							DebugLog.WriteLine(_logChannel, "In DB {0} wurde Partition {1} mit Version {2} eingespielt, ist NICHT ausreichend.", yDBUniqueName, semiEingespFDPInfo.PartitionName, semiEingespFDPInfo.Version.ToString());
						}
					}
				}
				if(yCopy == true)
				{
					vReturn.Add(vKnownFixDataPackInfo);
				}
			}
			DebugLog.WriteLine(_logChannel, "{0} FixData-Packages bekannt, davon müssen noch {1} eingespielt werden.", yKnownFixDataCollection.Count, vReturn.Count);
			return vReturn;
		}
						
		public bool ApplyFDPsInDB(string yDBUniqueName, KnownFixDataPackInfoCollection yPackageInfos, Guid ySessionId, ExceptionListener yListener) 
		{
			return ApplyFDPsInDB(yDBUniqueName, yPackageInfos, ySessionId, yListener, null);
		}

		/// <summary>
		/// Reapplied die in der gegebenen Collection verlinkten FixDatenPackages in die gegebene Datenbank.
		/// </summary>
		public bool ApplyFDPsInDB(string yDBUniqueName, KnownFixDataPackInfoCollection yPackageInfos, Guid ySessionId, ExceptionListener yListener, TellReasonDelegate yTellReason) 
		{
			DebugLog.WriteLine(_logChannel, "Spiele Daten der FixDaten ein für Session {0}, ZielDBUniqueName {1} ...", ySessionId, yDBUniqueName);
			bool vReturn = true;
			// Every package is attempted even after one fails, and failures only clear the
			// combined result. The packages are applied in the order of the collection.
			foreach (KnownFixDataPackInfo vKnownFDP in yPackageInfos)
			{
				DebugLog.WriteLine(_logChannel, "Spiele nun KnownFixDatenPackage {0} ein...", vKnownFDP);
				ExceptionListener vListener = yListener.NewSubListener("ApplySingleFDP");
				// A package counts as failed if it returned false or if its sub-listener caught
				// any exception, even one that was only logged.
				if ((ApplySingleFDPToDBAndSetApplied(yDBUniqueName, vKnownFDP, ySessionId, vListener, yTellReason)) && !vListener.HasCatchedExceptions)
				{
					DebugLog.WriteLine(_logChannel, "KnownFixDatenPackage {0} erfolgreich eingespielt.", vKnownFDP);
				}
				else
				{
					DebugLog.WriteLine(_logChannel, "KnownFixDatenPackage {0} NICHT erfolgreich eingespielt.", vKnownFDP);
					vReturn = false;
				}
			}
			if (vReturn)
			{
				DebugLog.WriteLine(_logChannel, "FixDaten für Session {0}, ZielDBUniqueName {1} erfolgreich eingespielt.",  ySessionId, yDBUniqueName);
			}
			else
			{
				DebugLog.WriteLine(_logChannel, "Fehler beim Einspielen der FixDaten für Session {0}, ZielDBUniqueName {1}:\r\n{2}", ySessionId, yDBUniqueName, yListener);
			}
			return vReturn;
		}

		/// <summary>
		/// Versucht das Osiris-FixDatenPackage, wenn es noch nicht eingespielt wurde, in die gegebene DB einzuspielen.
		/// </summary>
		/// <param name="yDBUniqueName">Der UniqueName der aktuellen DB.</param>
		/// <param name="yKnownFDP">Das KnownFixDataPackInfo, das beim erfolgreichen anwenden auf die DB in AppliedFDPs eingetragen werden soll.</param>
		/// <param name="ySessionId">Die SessionID</param>
		/// <param name="yListener">Eine aufrufendem Methode zugeordneter ExceptionListener.</param>
		/// <param name="yTellReason">Eine Methode, der eine Information zum Fortschritt des Einspielens zugeliefert wird.</param>
		/// <returns>True, wenn die Datenbank erfolgreich auf den neuen Stand gebracht wurde bzw. bereits aktuell war.</returns>
		private bool ApplySingleFDPToDBAndSetApplied(string yDBUniqueName, KnownFixDataPackInfo yKnownFDP, Guid ySessionId, ExceptionListener yListener, TellReasonDelegate yTellReason)
		{
			bool vReturn = false;
			// Loading the package and recording it as applied are two separate transactions. Data
			// is committed first, then recorded, so a failed SetApplied leaves the package loaded
			// but marked as still needed.
			ExceptionListener vFDPListener = yListener.NewSubListener("ApplyFDP");
			AppliedFixDataPackInfo vAppliedFDP = InternApplySingleFDPToDB(yDBUniqueName, yKnownFDP, ySessionId, vFDPListener, yTellReason);
			if ((vAppliedFDP != null) && !vFDPListener.HasCatchedExceptions)
			{
				vReturn = true;
				ExceptionListener vAFDPSubListener = vFDPListener.NewSubListener("SetApplied");
				if (!_appliedFixDataManager.SetApplied(vAppliedFDP, vAFDPSubListener) 
					|| vAFDPSubListener.HasCatchedExceptions)
				{
					vReturn = false;
				}
			}
			else
			{
				DebugLog.WriteLine(_logChannel, "InternApplySingleFDPToDB gab keine AppliedFixDataPackInfo zurück!!!");
			}
			return vReturn;
		}

		/// <summary>
		/// Versucht das Osiris-FixDatenPackage in die gegebene DB einzuspielen.
		/// </summary>
		/// <returns>Die AppliedFixDataPackInfo, wenn die Datenbank erfolgreich auf den neuen Stand gebracht wurde, sonst null.</returns>
		/// <param name="yDBUniqueName">Der UniqueName der aktuellen DB.</param>
		/// <param name="yKnownFDP">Das KnownFixDataPackInfo, das beim erfolgreichen anwenden auf die DB in AppliedFDPs eingetragen werden soll.</param>
		/// <param name="ySessionId">Die SessionID</param>
		/// <param name="yListener">Eine aufrufendem Methode zugeordneter ExceptionListener.</param>
		/// <param name="yTellReason">Eine Methode, der eine Information zum Fortschritt des Einspielens zugeliefert wird.</param>
		private AppliedFixDataPackInfo InternApplySingleFDPToDB(string yDBUniqueName, KnownFixDataPackInfo yKnownFDP, Guid ySessionId, ExceptionListener yListener, TellReasonDelegate yTellReason)
		{
			//Ok, wir arbeiten mir ZielDB
			SqlServerConnectionData vDBData = _dbcManager.GetDBConnectionData(yDBUniqueName);
			DebugLog.WriteLine(_logChannel, "Für DBUN {0} ermittelte ConnectionData: {1}", yDBUniqueName, vDBData);
			// Each package gets its own Serializable transaction, which is committed only when
			// ApplySingleFDPToDB returns an info.
			SerializableTProvider vSharpTProvider = new SerializableTProvider(vDBData, IsolationLevel.Serializable);
			try
			{
				AppliedFixDataPackInfo vReturn = _managerSql.ApplySingleFDPToDB(yDBUniqueName, vSharpTProvider, yKnownFDP, ySessionId, yListener, yTellReason);
				if (vReturn != null)
				{
					vSharpTProvider.Commit();
				}
				else
				{
					vSharpTProvider.Rollback();
				}
				return vReturn;
			}
			catch (Exception e)
			{
				yListener.AddExceptionInfo(new ExceptionInfo (e));
				// A rollback failure is swallowed so that the original exception, already added to
				// the listener, remains the reported cause.
				try
				{
					vSharpTProvider.Rollback();
				}
				catch
				{
				}
				return null;
			}
		}
		/// <summary>
		/// Dieser Delegat dient zum melden des Fortschritts einem FixData-Packages zur übergebenen Session an eine andere Stelle.
		/// </summary>
		/// <param name="yReason"></param>
		public delegate void TellReasonDelegate(string yReason);
	}
}
