/*
 * Discovers, registers and applies update packages (.udp archives) held in an incoming directory
 * and a processed directory. Listing methods scan one of the directories and describe every valid
 * package they can open, while SetUpdatePackageAsKnown saves a package from a stream into the
 * incoming directory under a fresh GUID name. ProcessUpdatePackage loads a listed package and
 * installs its pool files into the pool destination directory under a lock file, then its fix-data
 * files into the fix-data directory. Each file copy is retried and, on failure, the files written
 * so far are deleted again. Only when both install steps succeed is a not-yet-processed package
 * moved into the processed directory.
 */
namespace CALNETEC.Environment.UpdatePackages
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using System.Xml.Schema;

	using CALNETEC.Environment.Data;

	using CALNETEC.Common;
	using CALNETEC.Common.Exceptions;
	using CALNETEC.Environment.Data.FixData;
	using CALNETEC.Environment.Data.UpdatePackages;
	using CALNETEC.Environment.FixData;
	using CALNETEC.Common.Packaging;

	/// <summary>
	/// Derives from MarshalByRefObject, so callers in another application domain or remoting
	/// context use this instance by reference rather than receiving a copy.
	/// </summary>
	public class UpdatePackageManager : MarshalByRefObject 	
	{
		/// <summary>
		/// Records fix-data packages as known and answers whether an identical fix-data package is
		/// already registered.
		/// </summary>
		private KnownFixDataManager _knownFixDataManager;
		/// <summary>
		/// Its admin pool manager is told about every pool file written by a successful install.
		/// </summary>
		private IAdminPoolAssemblyInfoManagerProvider _poolManager;
		/// <summary>
		/// Receives the switch that turns deletion of existing PDB files in the runtime
		/// configuration on or off after a pool install.
		/// </summary>
		private ICARuntimeEnvironmentConnector _caRuntimeEnvironmentConnector;

		/// <summary>
		/// Incoming packages live here; package FileName values are combined with this directory or
		/// the processed one.
		/// </summary>
		private string _updatePackageDir = string.Empty ;
		private string _updatePackageProcessedDir = string.Empty ;

		/// <summary>
		/// Pool files are written here, and the LockFile that serialises pool installs is created
		/// for this directory.
		/// </summary>
		private string _poolFileDestinationDirectory = string.Empty;
		/// <summary>
		/// Fix-data files are written here under GUID-based .fdp names.
		/// </summary>
		private string _fixDataDir = string.Empty;
		
		private DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("UpdatePackageManager");

		#region KonstructorUndInitialisierung
		/// <summary>
		/// Only stores the references and paths; nothing is checked or created here, so missing
		/// directories show up later as empty listings or failed copies.
		/// </summary>
		public UpdatePackageManager(IAdminPoolAssemblyInfoManagerProvider yAdminAssemblyInfoManager
			,KnownFixDataManager yKnownFixDataManager
			,string yUpdatePackageDir
			,string yUpdatePackageProcessedDir
			,string yPoolFileDestinationDirectory
			,string yFixDataDir
			,ICARuntimeEnvironmentConnector yCARuntimeEnvironmentConnector)
		{
			_poolManager = yAdminAssemblyInfoManager;
			_knownFixDataManager = yKnownFixDataManager;
			_updatePackageProcessedDir = yUpdatePackageProcessedDir;
			_updatePackageDir = yUpdatePackageDir;
			_fixDataDir = yFixDataDir;
			_poolFileDestinationDirectory = yPoolFileDestinationDirectory;
			_caRuntimeEnvironmentConnector = yCARuntimeEnvironmentConnector;

		}


		#endregion KonstructorUndInitialisierung

		/// <summary>
		/// Packages that can't be opened or are invalid are left out, and a missing or unreadable
		/// directory gives an empty collection rather than an exception.
		/// </summary>
		public KnownUpdatePackageInfoCollection GetNotYetProcessedUpdatePackages()
		{
			KnownUpdatePackageInfoCollection list = new KnownUpdatePackageInfoCollection();
			FillKUpInfos(_updatePackageDir, list);
			return list;
		}

		/// <summary>
		/// Keeps, per ApplicationID, the entry with the highest UpdatePackageVersion. For versions
		/// 1, 3 and 2 of one application, 1 is stored first, then 3 replaces it, and 2 is ignored.
		/// On equal versions the first one read stays, because the comparison is strict. The output
		/// order follows the Hashtable and is not defined.
		/// </summary>
		public ProcessedKnownUpdatePackageInfoCollection GetLastestVersionsOfProcessedUpdatePackages()
		{
			Hashtable latestProcessedUpDatePackTable = new Hashtable();
			
			 foreach(ProcessedKnownUpdatePackageInfo procInf in  GetProcessedUpdatePackages())
			 {
				ProcessedKnownUpdatePackageInfo savedProcInf 
					= latestProcessedUpDatePackTable[procInf.ApplicationID] as ProcessedKnownUpdatePackageInfo;

				if( savedProcInf == null )
				{
					latestProcessedUpDatePackTable[procInf.ApplicationID] = procInf;
					continue;
				}
				if( procInf.UpdatePackageVersion	> savedProcInf.UpdatePackageVersion )
				{
					latestProcessedUpDatePackTable[procInf.ApplicationID] = procInf;
				}

			 }	// of foreach

			 ProcessedKnownUpdatePackageInfoCollection exitColl = new ProcessedKnownUpdatePackageInfoCollection();
			 foreach(ProcessedKnownUpdatePackageInfo procInf in latestProcessedUpDatePackTable.Values)
			 {
				 exitColl.Add(procInf);
			 }
			 return exitColl; 
		}

		/// <summary>
		/// Passing the Processed collection type makes FillKUpInfos create
		/// ProcessedKnownUpdatePackageInfo entries, which ProcessUpdatePackage later recognises as
		/// already processed.
		/// </summary>
		public ProcessedKnownUpdatePackageInfoCollection GetProcessedUpdatePackages()
		{
			ProcessedKnownUpdatePackageInfoCollection list = new ProcessedKnownUpdatePackageInfoCollection();
			FillKUpInfos(_updatePackageProcessedDir, list);
			return list;
		}

		/// <summary>
		/// Despite its name, anyError holds the result: it starts true and is set false on every
		/// failure path, so true means the package was applied. A failed move into the processed
		/// directory is only logged and still returns true.
		/// </summary>
		public bool ProcessUpdatePackage(KnownUpdatePackageInfo yKnownUpdatepackageInfo, Guid ySessionId)
		{			
			bool anyError = true;
			bool allreadyProcessed = false; 
			
			DebugLog.WriteLine(_logChannel,"Session {0}: Beginne damit UpdatePackage ({1}) einzuspielen({2})!"
				,ySessionId
				,yKnownUpdatepackageInfo.FileName,yKnownUpdatepackageInfo);
			ExceptionListener exList = new ExceptionListener("DeliverUpdatePackage");
			try
			{
				UpdatePackage  package = new UpdatePackage();
				string filepath = Path.Combine(_updatePackageDir,yKnownUpdatepackageInfo.FileName);
				// The exact runtime type decides where the file is read from: a
				// ProcessedKnownUpdatePackageInfo is re-applied from the processed directory and
				// is never moved.
				if(yKnownUpdatepackageInfo.GetType() == typeof(ProcessedKnownUpdatePackageInfo))
				{
					filepath = Path.Combine(_updatePackageProcessedDir,yKnownUpdatepackageInfo.FileName);
					allreadyProcessed = true;
				}
				string packageBaseDir = allreadyProcessed ? _updatePackageProcessedDir : _updatePackageDir;
				// A FileName such as ..\other.udp or a rooted path resolves outside the base
				// directory, so it is rejected before anything is loaded.
				if(! IsPathInsideDirectory(packageBaseDir, filepath) )
				{
					anyError = false;
					DebugLog.WriteLine(_logChannel,"Der Dateiname des UpdatePackages ({0}) verweist nicht in das Verzeichnis {1}"
						,yKnownUpdatepackageInfo.FileName
						,packageBaseDir);
				}
				else if(! package.LoadFromZip(filepath) )
				{
					anyError = false;
					DebugLog.WriteLine(_logChannel,"Fehler beim Versuch, das UpdatePackage ({0}) einzulesen",filepath);
				}
				else if( package.IsValid )
				{
					//Daten verarbeiten
					bool poolFilesOk = ProcessUpdatePoolFiles(yKnownUpdatepackageInfo,package );
					// A failed pool or fix-data install keeps the package where it is and
					// returns false.
					bool fixDataOk = ProcessFixDataFiles(yKnownUpdatepackageInfo,package,ySessionId);

					foreach( FilePackageFile file in package.GetCoreConfigFiles() )
					{
					}

					foreach( FilePackageFile file in package.GetUniversalConfigFiles() )
					{
					}

					//File verschieben nach "processed"
					if(! poolFilesOk || ! fixDataOk )
					{
						// Both install steps have already run at this point, so one of them may
						// have completed even though the result is false.
						anyError = false;
						DebugLog.WriteLine(_logChannel,"Fehler beim Einspielen der Dateien des UpdatePackages {0}."
							,yKnownUpdatepackageInfo.FileName);
					}
					else if(! allreadyProcessed )
					{
						try
						{
                            string sourcePath = Path.Combine(_updatePackageDir, yKnownUpdatepackageInfo.FileName);
                            string targetPath = Path.Combine(_updatePackageProcessedDir, yKnownUpdatepackageInfo.FileName);

							DebugLog.WriteLine(_logChannel,"Das File {0} wird nun, da es soeben behandelt wurde nach {1} verschoben."
								,sourcePath
								,targetPath);

							// File.Move throws if the target exists, so a processed copy with the
							// same name is deleted first.
							if( System.IO.File.Exists(targetPath) )
							{
								System.IO.File.Delete(targetPath);
							}
							System.IO.File.Move(sourcePath, targetPath);
						}
						catch(Exception ex)
						{
							// The installed files stay in place, and the package remains in the
							// incoming directory, where it will be listed again as not yet
							// processed.
							DebugLog.WriteLine(_logChannel,"Fehler beim Verschieben des Processed UDPs:\r\n{0}"
								,new ExceptionInfo(ex));
						}
					}
					else
					{
						//nix tun, das File wurde bereits an seinen Bestimmungsort gelegt.
						string sourcePath = Path.Combine(_updatePackageDir,yKnownUpdatepackageInfo.FileName);
						DebugLog.WriteLine(_logChannel,"Das File {0} ist ein bereits abgearbeitetes Package und muß daher nicht verschoben werden."
							,sourcePath);
					}

				}
				else
				{
					anyError = false;
					DebugLog.WriteLine(_logChannel,"Es handelt sich beim UpdatePackage {0} um kein gültiges UpdatePackage!"
						,yKnownUpdatepackageInfo.FileName);
				}

				package.Close();
			}
			catch(Exception ex)
			{
				DebugLog.WriteLine(_logChannel,"Fehler beim Einspielen des UpdatePackages {0}...\r\n Fehler: {1} "
					, yKnownUpdatepackageInfo.FileName
                    , new ExceptionInfo(ex));

				anyError = false;
			}
			return anyError;

		}
		
		/// <summary>
		/// Only reads package information without checking IsValid or writing anything. The result
		/// is null when the archive can't be loaded or an exception occurs.
		/// </summary>
		public UpdatePackageInfo AnalyzeUpDatePackage(Stream yStream)
		{
			UpdatePackageInfo retInfo = null;
			try
			{
				UpdatePackage posiblyUpdatepackage = new UpdatePackage();
				if (posiblyUpdatepackage.LoadFromZip(yStream))
				{
					retInfo = posiblyUpdatepackage.GetUpdatePackageInfo();
				}
				posiblyUpdatepackage.Close();
			}
			catch(Exception ex)
			{
				DebugLog.WriteLine(_logChannel,"Fehler beim Laden des UpdatePackages aus dem übergebenen Stream:\r\n" + new ExceptionInfo(ex) );
			}
			return retInfo;
		}


		/// <summary>
		/// Requires a seekable stream, because the stream is rewound after loading. Returns null
		/// when loading fails, the package is invalid or saving throws; otherwise the file is named
		/// from a new GUID in "D" format plus .udp.
		/// </summary>
		public KnownUpdatePackageInfo SetUpdatePackageAsKnown(Stream yStream)
		{
			KnownUpdatePackageInfo retInfo = null;
			try
			{
				UpdatePackage posiblyUpdatePackage = new UpdatePackage();
				if (!posiblyUpdatePackage.LoadFromZip(yStream))
				{
					DebugLog.WriteLine(_logChannel,"Fehler beim Versuch das UpdatePackage aus einem Stream einzulesen!");
					return retInfo;
				}
				if( posiblyUpdatePackage.IsValid )
				{
					string fileName = Guid.NewGuid().ToString("D") + ".udp";
					try
					{
						UpdatePackageInfo selfAnalyzedInfo = posiblyUpdatePackage.GetUpdatePackageInfo();
						// LoadFromZip has already read from the stream, so it is rewound to make
						// the saved file contain the whole archive.
						yStream.Seek(0,SeekOrigin.Begin);
						StreamHelper.WriteStreamToFile(yStream,Path.Combine(_updatePackageDir,fileName));

						retInfo  = KnownUpdatePackageInfo.FromUpdatePackageInfo(selfAnalyzedInfo,fileName);

						DebugLog.WriteLine(_logChannel,"Der Stream wurde erfolgreich nach {0} gespeichert! (KUPI={1})"
                            , Path.Combine(_updatePackageDir, fileName)
                            , retInfo);
					}
					catch(Exception ex)
					{
						DebugLog.WriteLine(_logChannel,"Fehler beim Versuch das UpdatePackage nach {0}  zu speichern! \r\n Fehler:"
							,Path.Combine(_updatePackageDir,fileName)
							,new ExceptionInfo(ex));
						// Ensures that any exception in this block yields null, even if the file
						// was partly or fully written.
						retInfo = null;
					}
				}
				else
				{
					DebugLog.WriteLine(_logChannel,"Es handelt sich beim übergebenen UpdatePackage um kein gültiges UpdatePackage!"); 
				}
				posiblyUpdatePackage.Close();
			}
			catch(Exception ex)
			{
				DebugLog.WriteLine(_logChannel,"Fehler beim Einlesen des übergebennen Streams:\r\n" + new ExceptionInfo(ex) );
			}
			return retInfo;
		}


		/// <summary>
		/// The runtime type of the collection decides whether plain or Processed entries are
		/// created. Only the file name, without its directory, is stored, and ProcessUpdatePackage
		/// combines it with the matching directory again.
		/// </summary>
		private void FillKUpInfos(string yDirectoryName, KnownUpdatePackageInfoCollection yKUPIColl )
		{
			bool addsAsProcessingPackage = false;
			if(yKUPIColl.GetType() == typeof(ProcessedKnownUpdatePackageInfoCollection))
				addsAsProcessingPackage = true;
			
			//Dateien, die wir beackern wollen:
			string[] fileArray;
			try
			{
				fileArray = Directory.GetFiles(yDirectoryName,"*.udp");
			}
			catch
			{
				// Any failure to enumerate, such as a missing directory, is treated as "no
				// packages".
				fileArray = new String[0];
			}
			foreach(string filename in fileArray)
			{
				// Guards against a file that disappeared between the directory listing and this
				// point.
				if(! System.IO.File.Exists(filename))
				{
					continue;
				}
				try
				{
					UpdatePackage package = new UpdatePackage(filename);

					if(package.IsValid)
					{	
						//INFO zu besorgen
						try
						{
							UpdatePackageInfo upPackInfo= package.GetUpdatePackageInfo();
							KnownUpdatePackageInfo knownPackInfo = new KnownUpdatePackageInfo();
							
							if(addsAsProcessingPackage)
							{
								knownPackInfo = new ProcessedKnownUpdatePackageInfo();
							}
							knownPackInfo.Import(upPackInfo);

							knownPackInfo.FileName = Path.GetFileName(filename);
							yKUPIColl.Add(knownPackInfo);
						}
						catch(Exception ex)
						{
							DebugLog.WriteLine(_logChannel,"Fehler beim befüllen der KnownUpdatePackageInfo! \r\n Fehler: {0}"
								,new ExceptionInfo(ex));
						}
					}
					package.Close();
				}
				catch(Exception ex)
				{
					DebugLog.WriteLine(_logChannel,"Fehler beim Öffnen des UpdatePackages " + filename + ":\r\n" + new ExceptionInfo(ex));
					continue;
				}

			}
		
		}

		//gibt true zurück, wenn das gesamte Processing (also alle Files) ohne Fehler einwandfrei lief
		private bool ProcessUpdatePoolFiles(KnownUpdatePackageInfo yKnownPackageInfo, UpdatePackage yPackage )
		{
			// Stays false if an exception escapes before the lock block sets it to true.
			bool retVal = false ;
			try
			{
			
			DebugLog.WriteLine(_logChannel,"Verarbeite UpdatePoolfiles des Packages " + yKnownPackageInfo.FileName + "...");
			FilePackageFile[] backupSaveArray = yPackage.GetUpdatePoolFiles();

			bool pdbFilePresent = false;
			bool deleteFlagHasBeenSet = false;

			ArrayList names = new ArrayList();
			foreach(FilePackageFile file in backupSaveArray)
			{
				names.Add(file.Name);
			}
			DebugLog.WriteLine(_logChannel,"Es sollen nun folgende {0} Files in den UpdatePool gestellt werden:\r\n{1}"
				,names.Count, CommaSeparated.GetList(names));
			// jetzt alle als CurrentUpdatePackages in den UpdatePool stellen

			LockFile  updateLockFile = new LockFile(_poolFileDestinationDirectory);
			// The lock is held for the whole install, including the PDB setting and the
			// registration with the pool manager, and is released when the using block ends.
			using(updateLockFile)
			{
				// Holds the pool files written so far: on failure they are deleted, on success
				// each is registered as dirty. Temporary transition files are swapped out of or
				// removed from this list before the end of each iteration.
				ArrayList transitionFileList = new ArrayList();
				retVal = true;
				foreach(FilePackageFile file in backupSaveArray)
				{
					try
					{
						//vollen Pfadnamen gewinnen
						string fullUpdatepoolLocationPath = Path.Combine(_poolFileDestinationDirectory,file.Name);
						// The first file name that escapes the pool directory stops the loop, and
						// every file written before it is rolled back.
						if(! IsPathInsideDirectory(_poolFileDestinationDirectory, fullUpdatepoolLocationPath) )
						{
							DebugLog.WriteLine(_logChannel,"Der Dateiname {0} verweist nicht in das UpdatePool-Verzeichnis {1}."
								,file.Name
								,_poolFileDestinationDirectory);
							retVal = false;
							break;
						}
						// Suchen nach pdb-Files im Payload
						try
						{
							// Set once any file passes the path check, so an empty package, or one
							// whose first name is rejected, leaves the PDB setting unchanged.
							deleteFlagHasBeenSet = true; //ab hier versucht er einzuspielen...
							string ext = System.IO.Path.GetExtension(fullUpdatepoolLocationPath);
							// The comparison is case-insensitive, so a.PDB also counts.
							if( (! pdbFilePresent) && !StringHelpers.IsNullOrEmpty(ext)
								&& ext.ToLower() == ".pdb" )
							{
								pdbFilePresent = true;
							}
						
						}	
						catch
						{
						}
						
						

						// An existing pool file is replaced only through a GUID-named transition
						// file, and only if the new file version is not lower.
						if(System.IO.File.Exists(fullUpdatepoolLocationPath) )
						{
							//Transitionfile unter eindeutigem Namen erstellen
							string transitionPath = Path.Combine(_poolFileDestinationDirectory,
								Guid.NewGuid().ToString());

							// Once an earlier file has failed (for example through the catch
							// further down), the copy is skipped here and the loop breaks.
							retVal = retVal && CopyPackageFileToFileAndCheckCRC(file,transitionPath);

							if(retVal)
							{
								transitionFileList.Add(transitionPath);
								try
								{
									try
									{
										// Versionen vergleichen: eine neuere vorhandene Datei wird nicht überschrieben
										FileVersionInfo existingVersionInfo = FileVersionInfo.GetVersionInfo(fullUpdatepoolLocationPath);
										FileVersionInfo newVersionInfo = FileVersionInfo.GetVersionInfo(transitionPath);

										Version existingVersion;
										if(StringHelpers.IsNullOrEmptyTrimmed(existingVersionInfo.FileVersion))
										{
											existingVersion = new Version(0,0,0,0);
										}
										else
										{
											// Version(string) throws on text that isn't purely
											// numeric, such as "1.0 beta". The catch below then
											// only logs, retVal stays true, and the existing file
											// is kept.
											existingVersion = new Version(StringHelpers.IfNullEmpty(existingVersionInfo.FileVersion));
										}

										Version newVersion;
										if(StringHelpers.IsNullOrEmptyTrimmed(newVersionInfo.FileVersion))
										{
											newVersion = new Version(0,0,0,0);
										}
										else
										{
											newVersion = new Version(StringHelpers.IfNullEmpty(newVersionInfo.FileVersion));
										}

										if(newVersion.CompareTo(existingVersion) < 0)
										{
											System.IO.File.Delete(transitionPath);
											DebugLog.WriteLine(_logChannel,
												"Die vorhandene Datei {0} ist neuer ({1}) als die einzuspielende ({2}). Daher wird die vorhandene Datei nicht überschrieben."
												,fullUpdatepoolLocationPath
												,existingVersion
												,newVersion);
										}
										else
										{
											// alte Datei löschen, Transitionfile umbenennen und neue "anmelden" als bereitgestellt!
											try
											{
												// After the move, the final pool path replaces the
												// transition path in the list, so rollback and
												// registration act on the real file.
												System.IO.File.Delete(fullUpdatepoolLocationPath);
												System.IO.File.Move(transitionPath,fullUpdatepoolLocationPath);
												if(transitionFileList.Contains(transitionPath))
												{
													transitionFileList.Remove(transitionPath);
												}
												transitionFileList.Add(fullUpdatepoolLocationPath);
											}
											catch(Exception ex)
											{
												DebugLog.WriteLine(_logChannel,
													"Fehler beim Überschreiben der vohandenen Datei {0}:\r\n{1}"
													,fullUpdatepoolLocationPath
													,new ExceptionInfo(ex));
												// The loop does not break here; the next file's copy
												// is skipped by the retVal check and then breaks.
												retVal = false;
											}
										}
									}
									catch(Exception ex)
									{
										DebugLog.WriteLine(_logChannel,
											"Fehler beim Prüfen der Version der vorhandenen Datei {0}:\r\n{1}"
											,fullUpdatepoolLocationPath
											,new ExceptionInfo(ex));
									}
								}
								finally
								{
									// Runs on every outcome: the transition path never stays in
									// the list, and a leftover transition file (version lower,
									// version check failed) is deleted.
									transitionFileList.Remove(transitionPath);
									try
									{
										if( System.IO.File.Exists(transitionPath) )
										{
											System.IO.File.Delete(transitionPath);
										}
									}
									catch
									{
									}
								}
							}
							else
							{
								break;
							}
							
						}
						else
						{
							//jetzt gesicherte Datei in den UpdatePool als "CurrentUpdatePackage" positionieren
							retVal = retVal &&  CopyPackageFileToFileAndCheckCRC(file,fullUpdatepoolLocationPath);
							// A new file is written straight to its final name, so a failure here
							// leaves nothing at that path, because the copy helper deletes it.
							if(retVal)
							{
								transitionFileList.Add(fullUpdatepoolLocationPath);
							}
							else
							{
								break;
							}
						}

					}
					catch(Exception ex)
					{
						DebugLog.WriteLine(_logChannel,"Fehler beim Behandeln einer Datei:\r\n{0}"
							,new ExceptionInfo(ex));
						// An exception marks the install as failed without stopping the loop; the
						// next file's copy is skipped and the loop breaks.
						retVal = false;
					}
				}	

				// erst anmelden, wenn alle dateioperationen erfolgreich liefen
				if(retVal == false)
				{
					//Error, alle Files in der TransitionList löschen
					foreach(string filepath in transitionFileList)
					{
						// Up to 10 delete attempts, 100 ms apart; the loop ends at the first
						// success or when the file no longer exists.
						for(int t = 0; t<10; t++)
						{
							try
							{
								if( System.IO.File.Exists(filepath) )
								{
									System.IO.File.Delete(filepath);	
									DebugLog.WriteLine(_logChannel,"Die Datei {0} wurde aufgrund Fehlerfall-Rollbacks gelöscht.",filepath);
								}
								break;
							}
							catch(Exception ex)
							{
								DebugLog.WriteLine(_logChannel,"Fehler beim Löschen der Datei {0} (Versuch {1}) aufgrund Fehlerfall-RollBacks:\r\n{2}"
									,filepath,t,new ExceptionInfo(ex));
								//kurz warten, falls noch ein Lock auf der Datei liegt
								System.Threading.Thread.Sleep(100);
							}
						}

					}
				}
				else
				{
					// falls das PackageFile PDBs beinhaltet, muß unbedingt das Löschen vorhandener PDBs
					// im eilig zustande gebrachtem, nicht konfigurierbaren CA.exe.config aktiviert werden
					//oder eben deaktiviert werden.
					if(deleteFlagHasBeenSet)
					{
						// Files present in the package switch PDB deletion off; a package without
						// .pdb files switches it on.
						if(pdbFilePresent)
						{
							DebugLog.WriteLine(_logChannel,"Es sind PDBs in UpdatePackage, deaktiviere daher Löschung vorhandener PDB-Files !!!");
							_caRuntimeEnvironmentConnector.SetDeletePDBsInConfig(false);
						}
						else
						{
							DebugLog.WriteLine(_logChannel,"Es sind KEINE PDBs in UpdatePackage, aktiviere daher Löschung vorhandener PDB-Files !!!");
							_caRuntimeEnvironmentConnector.SetDeletePDBsInConfig(true);
						}
					}

					// Only files actually written are registered; files kept because the existing
					// version was newer are not in the list.
					foreach(string filepath in transitionFileList)
					{
						// Remoting-Container beim Admin-Pool anmelden
						_poolManager.PxyAdminPoolManager.SetFileDirty(filepath);
					}

				}

			}// using Lockfile

			}
			catch(Exception ex)
			{
				// retVal keeps its last value here, so an exception raised after it was set to
				// true, for example while registering files, still returns true.
				DebugLog.WriteLine(_logChannel,"Allgemeiner Fehler:\r\n{0}"
					,new ExceptionInfo(ex));
			}
			DebugLog.WriteLine(_logChannel,"Verarbeitung der UpdatePoolfiles des Packages " + yKnownPackageInfo 
				+ " abgeschlossen, Ergebnis OK={0}",retVal);
			return retVal;
		}

		/// <summary>
		/// Registers the file by its bare name in the fix-data directory. A failure is only logged
		/// and is not returned, so the caller still counts the file as installed.
		/// </summary>
		private void SetFixDataPackageKnown(FixDataPackage yPackage, Guid ySessionId)
		{
			FixDataPackageInfo info = yPackage.GetPackageInfo();

			ExceptionListener exList = new ExceptionListener("SetKnownFixDataPackInfo");
			string fileName = Path.GetFileName(yPackage.FileNameLoadedFrom);

			if( _knownFixDataManager.SetKnownFixDataPackInfo(fileName,info,ySessionId,exList)			
			  && !exList.HasCatchedExceptions )
			{
				DebugLog.WriteLine(_logChannel,"Das FixDataFile {0} wurde erfolgreich bekanntgemacht!"
					,yPackage.FileNameLoadedFrom);
			}
			else
			{
				DebugLog.WriteLine(_logChannel,"Fehler beim Eintragen des FixDataPackages als bekannt:\r\n{0}"
					,exList);
			}
		}

		/// <summary>
		/// Returns null for an invalid package or on an exception; the result of LoadFromZip is
		/// ignored and IsValid alone decides.
		/// </summary>
		private FixDataPackage LoadFixDataPackage(string yFullPath)
		{
			FixDataPackage retVal = null;
			try
			{
				FixDataPackage package = new FixDataPackage(); 
				package.LoadFromZip(yFullPath);
				
				if(package.IsValid)
				{
					retVal = package;
				}
			}
			catch(Exception ex)
			{
				DebugLog.WriteLine(_logChannel,"Fehler beim Laden des FixDataPackages aus " + yFullPath + ":\r\n" + new ExceptionInfo(ex));
			}

			return retVal;			
		}

		/// <summary>
		/// True means "skip this package": an exact match is already known, or the lookup reported
		/// exceptions.
		/// </summary>
		private bool FixDataPackageIsAlreadyKnown(FixDataPackage yFixDataPackage)
		{
			bool retVal = false;
			FixDataPackageInfo info = yFixDataPackage.GetPackageInfo();
			ExceptionListener exList = new ExceptionListener("GetPackageInfoListener");
			if(_knownFixDataManager.GetExactFixDatapackInfo(info, exList) != null 
			  || exList.HasCatchedExceptions )
			{
				// known...or something went wrong - don't process at all
				retVal = true;
			}
			
			return retVal;
		}

		//Gibt nur true, wenn alle Files problemlos eingespielt wurden!
		private bool ProcessFixDataFiles(KnownUpdatePackageInfo yKnownPackageInfo,  UpdatePackage yPackage, Guid ySessionId)
		{
			bool retVal = false;

			// Files holen
			FilePackageFile[] filePackageArray = yPackage.GetFixDataFiles();
			// Set to true so that the first copy runs; any copy failure turns it false and stops
			// the loop.
			retVal = true;
			//Plan
			//ich will ALLE File vorher erstmal irgendwo sammeln, wenn Fehler enstehen, dann wird alles aufgeräumt

			ArrayList transferedFilePaths = new ArrayList();
			foreach(FilePackageFile file in filePackageArray)
			{
				try
				{

					// eindeutigen Filename erzeugen
					string fileName = Guid.NewGuid().ToString() + ".fdp";
					string fullPath = Path.Combine(_fixDataDir,fileName);
					
					retVal = retVal && CopyPackageFileToFileAndCheckCRC(file,fullPath);
					if(retVal)
					{
						transferedFilePaths.Add(fullPath);
						// A file that copied but isn't a valid fix-data package stays on disk, is
						// not registered, and still counts as success.
						FixDataPackage package = LoadFixDataPackage(fullPath);
						if( package != null )
						{
							// The package is closed before its file is deleted, because it was
							// loaded from that file.
							if(FixDataPackageIsAlreadyKnown(package) )
							{
								DebugLog.WriteLine(_logChannel,"Das Package in File {0} ist bereits bekannt, daher wird das File wieder gelöscht."
									,fullPath);

								package.Close();
								try
								{
									System.IO.File.Delete(fullPath);

								}
								catch(Exception ex)
								{
									DebugLog.WriteLine(_logChannel,"Fehler beim Löschen des PackageFiles {0}:\r\n{1}"
										,fullPath,new ExceptionInfo(ex));
								}

								// The deleted path stays in transferedFilePaths, so a later
								// rollback relies on its File.Exists check to skip it.
								continue;
							}


							SetFixDataPackageKnown(package,ySessionId);
							package.Close();
						}
					}
					else
					{
						//Irgendwo ist ein Fehler aufgetreten, daher 
						break;
					}


				}
				catch(Exception ex)
				{
					// An exception leaves retVal unchanged, so processing continues with the next
					// file.
					DebugLog.WriteLine(_logChannel,"Fehler beim Eintragen des FilePackageFiles:\r\n{0}",new ExceptionInfo(ex));
				}

			} // of foreach

			// Rollback deletes every file copied in this call, including ones already registered
			// as known.
			if(retVal == false)
			{
				//Wir müssen alle alle Ziel-Files aufräumen
				foreach(string filepath in transferedFilePaths)
				{

					// Up to 10 immediate delete attempts per file, with no pause between them.
					for(int t = 0; t<10; t++)
					{
						try
						{
							if( System.IO.File.Exists(filepath) )
							{
								System.IO.File.Delete(filepath);	
								DebugLog.WriteLine(_logChannel,"Die Datei {0} wurde aufgrund Fehlerfall-Rollback gelöscht.",filepath);
							}
							break;
						}
						catch(Exception ex)
						{
							DebugLog.WriteLine(_logChannel,"Fehler beim Löschen der Datei {0} aufgrund Fehlerfall-Rollbacks (Versuch {1}):\r\n{2}"
								,filepath,t,new ExceptionInfo(ex));
						}
					}

				}
				
			}


			return retVal;
		}


		/// <summary>
		/// The base directory gets a trailing separator so that a sibling directory doesn't pass.
		/// With base C:\Pool, C:\Pool\a.dll passes, C:\PoolOld\a.dll fails, and C:\Pool\..\x.dll
		/// resolves to C:\x.dll and fails. An empty base means the current directory, and the
		/// comparison ignores case. GetFullPath can throw on invalid path characters; the callers
		/// catch that.
		/// </summary>
		private static bool IsPathInsideDirectory(string yBaseDirectory, string yPath)
		{
			string baseFull = Path.GetFullPath(StringHelpers.IsNullOrEmpty(yBaseDirectory) ? "." : yBaseDirectory);
			if(! baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				baseFull += Path.DirectorySeparatorChar;
			}
			string full = Path.GetFullPath(yPath);
			return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
		}

		//Gibt nur true, wenn das File mit übereinstimmender CRC geschrieben wurde...
		private bool CopyPackageFileToFileAndCheckCRC(FilePackageFile yPackageFile, string yDestinationPath)
		{
			// Success requires WriteToFile to report true and the file to exist afterwards. There
			// are up to 20 attempts with a 200 ms pause after each failure, so about 4 seconds of
			// waiting before giving up.
			bool retVal = false;

			//einige Versuche durchführen
			int maxTry = 20;
			for(int actualTry = 0; actualTry < maxTry; ++ actualTry)
			{
				try
				{
					retVal = yPackageFile.WriteToFile(yDestinationPath,true);
					if(retVal)
					{
						//Nachsehen, ob die Datei noch da ist!
						if(System.IO.File.Exists(yDestinationPath) )
						{
							DebugLog.WriteLine(_logChannel,"FilePackageFile {0} in Datei {1} geschrieben.",yPackageFile.Name,yDestinationPath);
							break;
						}
						else
						{
							DebugLog.WriteLine(_logChannel,"Aus irgendeinem Grund war Datei {0} nach dem erfolgreichen Schreiben nicht mehr da. Überprüfen Sie Ihre Festplatte auf eventuelle Löcher, wo was reinfallen kann..."
								,yDestinationPath);
							retVal = false; 
						}

					}

					if(!retVal)
					{
						// actualTry is zero-based, so the log reads attempt 0 to 19 of 20.
						DebugLog.WriteLine(_logChannel,"Konnte FilePackageFile {0} NICHT in Datei {1} schreiben (Versuch {2} von {3})."
							,yPackageFile.Name,yDestinationPath,actualTry,maxTry);
						System.Threading.Thread.Sleep(200);		
							
					}
				}
				catch(Exception ex)
				{
					DebugLog.WriteLine(_logChannel,"Fehler beim Schreiben des FilePackageFiles {0} in Datei {1} (Versuch {2} von {3}):\r\n{4}"
						,yPackageFile.Name,yDestinationPath,actualTry,maxTry,new ExceptionInfo(ex));
					System.Threading.Thread.Sleep(200);				
				}
			}// of try maxTry

			// On failure the destination is deleted, so callers never keep a half-written file at
			// that path.
			if(retVal == false)
			{
				// im Erfolgsfall ist die Datei ohnehin bereits fertig und mit korrekter CRC, daher "Aufräumen" nur bei Fehler nötig
				try
				{
					//Uralt-Datei löschen...
					if( System.IO.File.Exists(yDestinationPath) )
					{
						System.IO.File.Delete(yDestinationPath);
						DebugLog.WriteLine(_logChannel,"Datei {0} aufgrund Fehlerfall-Rollbacks gelöscht.",yDestinationPath);
					}
					
				}
				catch(Exception ex)
				{
					DebugLog.WriteLine(_logChannel,"Fehler beim Löschen der Datei {0} aufgrund Fehlerfall-Rollbacks:\r\n{1}"
						,yDestinationPath,new ExceptionInfo(ex));
				}
			}
			return retVal;
		}

	}
}
