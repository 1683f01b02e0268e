/*
 * Applies a zipped fix-data package from a configured directory to a database and, if it succeeds,
 * builds a record of that application. ApplySingleFDPToDB resolves the file and hands it to
 * InternApplyFDPToDB, which loads and validates the package and then applies its files one after
 * another. For each file an EDTManager is created for the connection, a consistency check reads
 * the file's stream, and only if that check passes does a second read import the data. Errors are
 * gathered in ExceptionListener instances instead of being thrown, and results flow back as
 * booleans. The final result is an AppliedFixDataPackInfo on success and null otherwise.
 */
using System;
using System.IO;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Common.Packaging;

using CALNETEC.FRD;

using CALNETEC.DataTransfer;
using CALNETEC.DataTransfer.Actors;
using CALNETEC.Infos;
using CALNETEC.Infos.Store;
using CALNETEC.FRD.Data;
using CALNETEC.Environment.Data;
using CALNETEC.Environment.Data.FixData;

namespace CALNETEC.Environment.FixData
{
	public class FixDataManagerSql
	{
		private DebugLog.LogChannel _logChannel;

		/// <summary>
		/// Base directory for package files, combined with KnownFixDataPackInfo.PackageFileName on
		/// every apply call. If that file name is rooted, Path.Combine returns it unchanged and
		/// this directory is ignored.
		/// </summary>
		private string _fdDirectory = string.Empty;

		public FixDataManagerSql(string yFixDataDirectory,DebugLog.LogChannel yLogChannel)
		{
			_fdDirectory = yFixDataDirectory;
			_logChannel = yLogChannel;
		}

		#region apply fds

		/// <summary>
		/// Returns null if the file is missing, the package fails to load or validate, any
		/// contained file fails, or an exception lands in the "ApplyFDs" sub-listener. The boolean
		/// result is combined with HasCatchedExceptions, so any forwarded error counts as a
		/// failure.
		/// </summary>
		public AppliedFixDataPackInfo ApplySingleFDPToDB(string yAppliedDBUniqueName,SerializableTProvider yTProvider,KnownFixDataPackInfo yKnownFDP,Guid ySessionId,ExceptionListener yListener,FixDataManager.TellReasonDelegate yTellReason)
		{
			AppliedFixDataPackInfo myApplidFDPInfo = null;

			bool bApplyOK = false;
			try
			{
				string fdpFile = Path.Combine(_fdDirectory,yKnownFDP.PackageFileName);

				DebugLog.WriteLine(_logChannel,"Spiele nun FDP aus File {0} in DB {1} ein...",fdpFile,yTProvider.ConnectionData);

				if (File.Exists(fdpFile))
				{
					// A separate sub-listener lets this call test and log only the errors raised
					// while applying this package, apart from entries already in yListener.
					ExceptionListener appliedFDLIstener = yListener.NewSubListener("ApplyFDs");

					if (InternApplyFDPToDB(fdpFile,yTProvider,appliedFDLIstener,yTellReason) && !appliedFDLIstener.HasCatchedExceptions)
					{
						bApplyOK = true;
						DebugLog.WriteLine(_logChannel,"FDP aus File {0} in DB {1} erfolgreich eingespielt.",fdpFile,yTProvider.ConnectionData);
					}
					else
					{
						DebugLog.WriteLine(_logChannel,"FDP aus File {0} in DB {1} NICHT erfolgreich eingespielt.",fdpFile,yTProvider.ConnectionData);
						if (appliedFDLIstener.HasCatchedExceptions)
						{
							DebugLog.WriteLine(_logChannel,"Fehler beim Einspielen des FDP aus File {0} in DB {1}:\r\n{2}",fdpFile,yTProvider.ConnectionData,appliedFDLIstener);
						}
					}
				}
				else
				{
					DebugLog.WriteLine(_logChannel,"FixDataManager: Datei {0} wurde nicht gefunden.",fdpFile);
					// A missing file is reported as a FileNotFoundException entry rather than
					// thrown, and bApplyOK stays false, so null is returned.
					yListener.AddExceptionInfo(new ExceptionInfo(new FileNotFoundException("Die Datei "+fdpFile+" wurde nicht gefunden.",fdpFile)));
				}
			}
			catch (Exception ex)
			{
				// Any unexpected exception is recorded here instead of propagating, which also
				// leads to a null result.
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
				DebugLog.WriteLine(_logChannel,"Fehler beim Einspielen in DB {0}:\r\n{1}",yTProvider.ConnectionData,new ExceptionInfo(ex));
			}

			if (bApplyOK)
			{
				myApplidFDPInfo = new AppliedFixDataPackInfo();

				// Fields are taken over from yKnownFDP through Import. Then the session id, the
				// local time of application and the target DB name are added.
				myApplidFDPInfo.Import(yKnownFDP);

				myApplidFDPInfo.AppliingSession = ySessionId;
				myApplidFDPInfo.Applied = DateTime.Now;
				myApplidFDPInfo.DbUniqueName = yAppliedDBUniqueName;
			}
			else
			{
				myApplidFDPInfo = null;
			}

			return myApplidFDPInfo;
		}

		/// <summary>
		/// A load exception or IsValid being false means no file is applied and false is returned.
		/// Otherwise files run in enumeration order and the loop stops at the first failure.
		/// </summary>
		private bool InternApplyFDPToDB(string yFDPFileName,SerializableTProvider  yTProvider,ExceptionListener yListener,FixDataManager.TellReasonDelegate yTellReason)
		{
			DebugLog.WriteLine(_logChannel,"Appliziere FDP aus File {0}...",yFDPFileName);

			bool bPackageOK = false;

			FixDataPackage myFDPackage = new FixDataPackage();

			try
			{
				myFDPackage.LoadFromZip(yFDPFileName);
				bPackageOK = myFDPackage.IsValid;
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine(_logChannel,"Fehler beim Laden der FixDataPackage-Datei {0}:\r\n{1}",yFDPFileName,new ExceptionInfo(ex));
				bPackageOK = false;
			}

			if (bPackageOK)
			{
				DebugLog.WriteLine(_logChannel,"Geladendes FDP: {0}: {1}, Version={2}, AppCulture={3}",myFDPackage.PackageName,myFDPackage.PartitionName,myFDPackage.PackageVersion,myFDPackage.ApplicationCulture);
				DebugLog.WriteLine(_logChannel,"Files in FDP: {0}",CommaSeparated.GetList(myFDPackage.PackageFiles,"Name"));

				// Files applied before a failing one are not undone by this method, so a package
				// can be left partly applied.
				foreach (FilePackageFile myPackageFile in myFDPackage.PackageFiles)
				{
					DebugLog.WriteLine(_logChannel,"Appliziere File {0} des FDP {1} ...",myPackageFile.Name,yFDPFileName);

					if (!InternApplySingleFDPFileToDB(myFDPackage,myPackageFile,yTProvider,yListener,yTellReason))
					{
						DebugLog.WriteLine(_logChannel,"Konnte File {0} des FDP {1} nicht applizieren.",myPackageFile.Name,yFDPFileName);
						bPackageOK = false;
						break;
					}
					else
					{
						DebugLog.WriteLine(_logChannel,"File {0} des FDP {1} appliziert.",myPackageFile.Name,yFDPFileName);
					}
				}
			}

			DebugLog.WriteLine(_logChannel,"Applizieren des FDP {0} abgeschlossen, Status OK={1}",yFDPFileName,bPackageOK);
			
			return bPackageOK;
		}


		/// <summary>
		/// An exception here is only logged, not added to yListener, and the method returns false.
		/// </summary>
		private bool InternApplySingleFDPFileToDB(
			FixDataPackage yPackage,
			FilePackageFile yPackageFile,
			SerializableTProvider yTProvider,
			ExceptionListener yListener,
			FixDataManager.TellReasonDelegate yTellReason)
		{
			bool bApplyOk = false;

			try
			{
				// yTellReason is optional, and null skips the progress message.
				if (yTellReason != null)
				{
					yTellReason(String.Format(
						"Bitte warten spiele '{0}'['{1}'] aus \r\nFDP {2}[{3}] ein...",
						yPackageFile.Name,yPackage.PartitionName,
						yPackage.PackageName,yPackage.PackageVersion));
				}

					// A new EDTManager is built for each package file, and the same instance goes
					// to both steps. Because && short-circuits, the import runs only if the check
					// returns true.
					EDTManager myEdtManager = new EDTManager(yTProvider.ConnectionData);;

					if (InternCheckEDTStream(yPackageFile,yTProvider,yListener,ref myEdtManager) &&
						InternImportEDTStream(yPackageFile,yTProvider,yListener,ref myEdtManager))
					{
						bApplyOk = true;
					}
			} 
			catch (Exception ex)
			{
				DebugLog.WriteLine(_logChannel,"Fehler beim Importieren des FDPFiles {0}:\r\n{1}",yPackageFile.Name,new ExceptionInfo(ex));
				bApplyOk = false;
			}

			return bApplyOk;
		}

		/// <summary>
		/// Validates the file's EDT data against the database without importing it. Returns true
		/// only if CheckEDTData succeeds and the local listener caught nothing.
		/// </summary>
		private bool InternCheckEDTStream(
			FilePackageFile yPackageFile,
			SerializableTProvider yTProvider,
			ExceptionListener yListener,
			ref EDTManager yEdtManager)
		{
			DebugLog.WriteLine(_logChannel,"Prüfe nun das PackageFile {0} auf Konsistenz...",yPackageFile.Name);

			ExceptionListener myCheckListener = new ExceptionListener("Check"+yPackageFile.Name);

			try
			{
				bool bCloseStream = false;
				// GetStream reports through bCloseStream whether this method must close the
				// stream. The stream is closed in the inner finally only in that case.
				Stream myStream = yPackageFile.GetStream(ref bCloseStream);
				try
				{
					using (StreamWrapper stream = new StreamWrapper(myStream,false))
					{
						using (StreamReader reader = new StreamReader(stream))
						{
							using (EDTDataReader edtReader = new EDTDataReader(reader,true))
							{
								if (yEdtManager.CheckEDTData(_logChannel,edtReader,yTProvider,myCheckListener) &&
									!myCheckListener.HasCatchedExceptions)
								{
									return true;
								}
								else
								{
									DebugLog.WriteLine(_logChannel,"PackageFile {0} hat Konsistenzprüfung NICHT erfüllt!!!",yPackageFile.Name);

									if (myCheckListener.HasCatchedExceptions)
									{
										DebugLog.WriteLine(_logChannel,"PackageFile {0}: Fehler bei Konsistenzprüfung:\r\n{1}",yPackageFile.Name,myCheckListener);
									}
								}
							}
						}
					}
				}
				finally
				{
					if (bCloseStream)
					{
						myStream.Close();
					}
				}
			}
			catch (Exception ex)
			{
				myCheckListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				// This finally runs even after return true. It forwards the collected exceptions
				// to yListener only when there are any, so a passed check adds nothing.
				myCheckListener.WriteToRemoteSubListenerIfHasExceptions(yListener,true);
			}

			return false;
		}

		/// <summary>
		/// Performs the actual import. Like the check it returns true only if ImportData succeeds
		/// with no caught exceptions, and it forwards any errors to yListener in finally.
		/// </summary>
		private bool InternImportEDTStream(
			FilePackageFile yPackageFile,
			SerializableTProvider yTProvider,
			ExceptionListener yListener,
			ref EDTManager yEdtManager)
		{
			ExceptionListener myCheckListener = new ExceptionListener("ImportData"+yPackageFile.Name);
			try
			{
				bool bCloseStream = false;
				// A fresh stream is requested rather than reusing the one read by the check pass.
				Stream myStream = yPackageFile.GetStream(ref bCloseStream);
				try
				{
					using (StreamWrapper stream = new StreamWrapper(myStream,false))
					{
						using (StreamReader reader = new StreamReader(stream))
						{
							using (EDTDataReader edtReader = new EDTDataReader(reader,true))
							{
								if (yEdtManager.ImportData(edtReader,yTProvider,_logChannel,myCheckListener) &&
									!myCheckListener.HasCatchedExceptions)
								{
									return true;
								}
								else
								{
									DebugLog.WriteLine(_logChannel,"Fehler beim Importieren aus PackageFile {0}:\r\n{1}",yPackageFile.Name,myCheckListener);
								}
							}
						}
					}
				}
				finally
				{
					if (bCloseStream)
					{
						myStream.Close();
					}
				}
			}
			catch (Exception ex)
			{
				myCheckListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				myCheckListener.WriteToRemoteSubListenerIfHasExceptions(yListener,true);
			}

			return false;
		}
		#endregion

		#region getters and setters
		/// <summary>
		/// Changing this value affects path resolution on later ApplySingleFDPToDB calls only.
		/// </summary>
		public string FdDirectory
		{
			get	{ return _fdDirectory; }
			set	{ _fdDirectory = value; }
		}
		#endregion
	}

}
