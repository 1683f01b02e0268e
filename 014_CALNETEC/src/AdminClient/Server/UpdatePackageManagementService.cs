/*
 * Receives fix data packages and update packages from a client, checks them, stores or registers
 * them through injected manager objects, and also lists, applies and processes packages already
 * known to the server. Each package operation first checks the caller's session. All three rights
 * checks ask the session manager the same question: whether the session belongs to the system
 * mandant. Uploaded files arrive either as a FileSet, whose first file is delivered into a
 * temporary stream, or as a raw stream copied with progress reporting. Most failures are written
 * to DebugLog and returned as null, false or an empty collection rather than thrown.
 */
using System;

namespace CALNETEC.AdminClient.Server
{
	using System.IO;

	using CALNETEC.Common;
	using CALNETEC.Common.Exceptions;
	using static CALNETEC.Common.DebugLog;
	using CALNETEC.Common.Net;
	using CALNETEC.Common.Packaging;

	using CALNETEC.AdminClient.Server;

	using CALNETEC.Environment.Data.FixData;
	using CALNETEC.Environment.UpdatePackages;
	using CALNETEC.Environment.FixData;

	using CALNETEC.CoreAdmin;
	using CALNETEC.CoreAdmin.CoreInstallation;

	using CALNETEC.Infos.Store.Remoting;

	using CALNETEC.Environment.Data.UpdatePackages;
	using CALNETEC.AdminClient.Remoting;

	using CALNETEC.FileDelivery.Remoting;

	using CALNETEC.Environment.Session;


	public class UpdatePackageManagementService : MarshalByRefObjectEverlasting, IUpdatePackageManagementService, IFixDataPackageManagement, IUpdatePackageManagement, IRemoteManager
	{
		/// <summary>
		/// Collaborators set once by the constructor and never reassigned, so every call of this
		/// instance works against the same manager objects.
		/// </summary>
		private KnownFixDataManager _fixKnownDataManager = null;
		private FixDataManager _fixDataManager = null;
		private AppliedFixDataPackageManager _appliedFixDataManager = null;
		private UpdatePackageManager _updatePackageManager = null;
		private CoreAdminDirectories _coreAdminDirectories = null;
		private CoreInstallationManager _cim = null;
		private ClientSessionManager _sessionManager = null;

		/// <summary>
		/// Stores the references without null checks; a null manager only fails when a method that
		/// uses it is called.
		/// </summary>
		public UpdatePackageManagementService(
			KnownFixDataManager  yKnownFixDataManager ,
			FixDataManager yFixDataManager, 
			AppliedFixDataPackageManager yAppliedFixDataManager,
			UpdatePackageManager yUpdatePackagemanager, 
			CoreAdminDirectories yDirectories,
			CoreInstallationManager yCIM,
			ClientSessionManager ySessionManager)
		{
			_fixKnownDataManager = yKnownFixDataManager;
			_fixDataManager = yFixDataManager;
			_appliedFixDataManager = yAppliedFixDataManager;
			_updatePackageManager = yUpdatePackagemanager;
			_coreAdminDirectories = yDirectories;
			_cim = yCIM;
			_sessionManager = ySessionManager;
		}

		/// <summary>
		/// Exposes the injected known fix data manager; SetFixDataPackageKnown and
		/// GetKnownFixDataPackages reach it through this property.
		/// </summary>
		public KnownFixDataManager KnownFDManager
		{
			get {return _fixKnownDataManager;}
		}

		public FixDataManager FixDataManager
		{
			get	{return _fixDataManager;}
		}

		#region IFixDataPackageManagement Member

		/// <summary>
		/// Delivers the first file of the set into a temporary stream, loads it as a zip package
		/// and checks that it is valid. If an identical package is already known, the existing
		/// entry is returned and nothing is stored. Otherwise the stream is written into the fix
		/// data directory under a new name and registered. Returns null on missing rights, an
		/// unloadable or invalid package, a lookup or registration error, or any exception.
		/// </summary>
		public KnownFixDataPackInfo DeliverFixDataPackageFile(FileSet yFileSet, ClientDeliveryProgressTeller yTeller, Guid ySessionId)
		{
			ExceptionListener wListener = new ExceptionListener("SetKnownFixDataPackInfo");

			KnownFixDataPackInfo wKnownFixDataPackInfo = null;

			#region Rechte Prüfung
			// The cast reaches the same public method, because the interface member is implemented
			// implicitly.
			if(!((IUpdatePackageManagementService)this).CheckSessionRightsPackageImport(ySessionId))
			{
				DebugLog.WriteLine(
					string.Format("UpdatePackageManagementService: Die Session {0} hat nicht die nötigen Rechte um ein FixDatenPackage auszuliefern!",
					ySessionId.ToString())
					); 
				return null;
			}
			#endregion

			try
			{
				// Null when the file set is empty or the delivery failed.
				Stream wFileStream = GetFileStreamOfFirstFile(yFileSet, yTeller);

				FixDataPackage wFDP = new FixDataPackage(); 

				if(wFDP.LoadFromZip(wFileStream))
				{
					if(wFDP.IsValid)
					{
						FixDataPackageInfo wFDPInfo = wFDP.GetPackageInfo();

						//Prüfen ob das FDP schon in der FixdataDir vorhanden ist.
						ExceptionListener wSubL = wListener.NewSubListener("ExactFixDatapackInfoExists");
						// Lookup errors are collected in a sub-listener instead of being thrown.
						KnownFixDataPackInfo wKFDPInfoExists = this._fixKnownDataManager.GetExactFixDatapackInfo(wFDPInfo, wSubL);
						// A "node not found" exception counts as "not known yet" and lets the
						// store branch run. Any other recorded error skips both branches, and the
						// result stays null.
						if(!wSubL.HasCatchedExceptions || wSubL.LastExceptionInfo.TypeName == typeof(InfoNodeNotFoundException).FullName)
						{
							if(wKFDPInfoExists != null) //wenn doch dann raus
							{
								wKnownFixDataPackInfo = wKFDPInfoExists;
							}
							else //ansonsten
							{
								// A fresh GUID in "D" format (hyphenated, 36 characters) plus
								// ".fdp" gives a file name that cannot clash with packages already
								// stored.
								string wFileName = Guid.NewGuid().ToString("D") + ".fdp";
								string wPath = System.IO.Path.Combine(_coreAdminDirectories.FixDataDirectory, wFileName);

								try
								{ 
									// Rewinds so the file is written from the first byte, whatever
									// position loading the package left the stream at.
									wFileStream.Seek(0, SeekOrigin.Begin);
									StreamHelper.WriteStreamToFile(wFileStream, wPath);
								
									// The info is registered under the bare file name, not the
									// full path; the file itself is found through
									// FixDataDirectory.
									_fixKnownDataManager.SetKnownFixDataPackInfo(wFileName, wFDPInfo, ySessionId, wListener);

									// A result is built only when the listener holds no exception,
									// so a failed registration returns null.
									if(!wListener.HasCatchedExceptions)
									{
										wKnownFixDataPackInfo = new KnownFixDataPackInfo();
										wKnownFixDataPackInfo.Import(wFDPInfo);
										wKnownFixDataPackInfo.PackageFileName = wFileName;
									}
								}
								catch(Exception e)
								{
									DebugLog.WriteLine ("UPDATEPACKAGEMANAGEMENTSERVICE: Fehler beim Kopieren der Datei des FixDatenPackages:" +
										"\r\n" + new CALNETEC.Common.Exceptions.ExceptionInfo(e)?.ToString());
									//Fehler ignorieren und so tuen als ob gar nix passiert waer
								}
							}
						}
					}
					else
					{
						wKnownFixDataPackInfo = null;
					}
				}
				else
				{
					wKnownFixDataPackInfo = null;
				}

				wFDP.Close();

				wFileStream.Close();
			}
			catch(Exception e)
			{
				DebugLog.WriteLine ("UpdatePackageManagementService: Fehler beim Applizieren des FixDataPackages:\r\n" + new ExceptionInfo(e)?.ToString());
				wKnownFixDataPackInfo = null;
			}

			return wKnownFixDataPackInfo;
		}


		/// <summary>
		/// Registers a package file that is already stored under the given name. A recorded
		/// exception, detected through LastExceptionInfo, turns the result into false, as missing
		/// rights do.
		/// </summary>
		public bool SetFixDataPackageKnown (string yFilename, FixDataPackageInfo yFDPInfo, Guid ySessionId)
		{
			ExceptionListener wListener = new ExceptionListener("SetFixDataPackageKnown");

			bool wOk = true;
			
			#region Rechte Prüfung
			if(!((IUpdatePackageManagementService)this).CheckSessionRightsPackageImport(ySessionId))
			{
				DebugLog.WriteLine(
					string.Format("UpdatePackageManagementService: Die Session {0} hat nicht die nötigen Rechte um FixDatenPackageInfos als bekannt einzutragen!",
					ySessionId.ToString())
					); 
				return false;
			} 
			#endregion

			KnownFDManager.SetKnownFixDataPackInfo(yFilename, yFDPInfo, ySessionId, wListener);

			if(wListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine (string.Format("UpdatePackageManagementService: Beim Eintragen des FixDatenPackages {0} ist ein Fehler aufgetreten! \r\n Fehler : \r\n {1}",yFDPInfo.PartitionName.Name, wListener.LastExceptionInfo.ToString()));	
				wOk = false;
			}

			return wOk;
		
		}


		/// <summary>
		/// Returns an empty collection when the session lacks read rights.
		/// </summary>
		public KnownFixDataPackInfoCollection GetKnownFixDataPackages(Guid ySessionId)
		{
			ExceptionListener wListener = new ExceptionListener("GetKnownFixDataPackages");

			KnownFixDataPackInfoCollection wInfoColl = new KnownFixDataPackInfoCollection();
			
			#region Rechte Prüfung
			if(!((IUpdatePackageManagementService)this).CheckSessionRightsPackageRead(ySessionId))
			{
				DebugLog.WriteLine(
					string.Format("UpdatePackageManagementService: Die Session {0} hat nicht die nötigen Rechte um FixDatenPackageInfos auszulesen!",
					ySessionId.ToString())
					);
				
				return wInfoColl;
			} 
			#endregion

			// hole alle FixDatenPackages für die Partition
			PunctatedFixDataPartitionName wName = new PunctatedFixDataPartitionName ("CALNETEC");
			// Queries only one fixed partition name. On a recorded error the failure is logged,
			// but the collection the manager returned is still passed back.
			wInfoColl = this.KnownFDManager.GetFixDataPackInfo(wName, wListener);

			if(wListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine (
					"UpdatePackageManagementService: Beim Ermitteln der FixDatenPackagesInfo ist ein Fehler aufgetreten! \r\n Fehler : \r\n {0}",
					wListener.LastExceptionInfo.ToString());
			}

			return wInfoColl;
		}


		/// <summary>
		/// Delegates to FixDataManager. The result is false if the manager returns false or if it
		/// recorded any exception, even when it returned true.
		/// </summary>
		public bool ApplyFixDataPackageForDB(string yDBUniqueName, KnownFixDataPackInfoCollection yPackageInfos, Guid ySessionId)
		{
			bool wOk = true;

			ExceptionListener wListener = new ExceptionListener("ApplyFixDataPackageForDB");
			
			#region Rechte Prüfung
			if(!((IUpdatePackageManagementService)this).CheckSessionRightsPackageImport(ySessionId))
			{
				DebugLog.WriteLine(
					string.Format("UpdatePackageManagementService: Die Session {0} hat nicht die nötigen Rechte um " +
					"FixDatenPackage(s) für die DBUniqueName {1} zu applizieren!",ySessionId.ToString(), yDBUniqueName));
				return false;
			} 
			#endregion

			wOk = this.FixDataManager.ApplyFDPsInDB(yDBUniqueName, yPackageInfos, ySessionId, wListener);

			if(wListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine (string.Format("UpdatePackageManagementService: Beim Applizieren der FixDatenPackages ist ein Fehler aufgetreten! \r\n Fehler : \r\n {0}",wListener.LastExceptionInfo.ToString()));
				wOk = false;
			}
			
			return wOk;
		}

		/// <summary>
		/// Returns the packages the database still needs for the given culture and partition. On a
		/// recorded error a fresh empty collection replaces whatever the manager returned.
		/// </summary>
		public KnownFixDataPackInfoCollection GetNeededFixDataPackagesForDB(
			string yDBUniqueName,
			string yApplicationCulture,
			PunctatedFixDataPartitionName yNeededPartitionName, 
			Guid ySessionId)
		{
			KnownFixDataPackInfoCollection wFDPInfos = new KnownFixDataPackInfoCollection();

			ExceptionListener wListener = new ExceptionListener("KnownFixDataPackInfoCollection");
			
			#region Rechte Prüfung
			if(!((IUpdatePackageManagementService)this).CheckSessionRightsPackageRead(ySessionId))
			{
				DebugLog.WriteLine(
					string.Format("UpdatePackageManagementService: Die Session {0} hat nicht die nötigen Rechte um " +
					"FixDatenPackage(s) für den DBUnique Namen {1} auszulesen!",ySessionId.ToString(), yDBUniqueName));
				return new KnownFixDataPackInfoCollection();
			} 
			#endregion

			wFDPInfos = this.FixDataManager.GetNeededFDPsOfDB(yDBUniqueName, yApplicationCulture, yNeededPartitionName, wListener);

			if(wListener.LastExceptionInfo != null)
			{
				DebugLog.WriteLine (string.Format("UpdatePackageManagementService: Beim ermitteln der FixDatenPackages für den DBUnique Namen {0} ist ein Fehler aufgetreten! \r\n Fehler : \r\n {1}", yDBUniqueName, wListener.LastExceptionInfo.ToString()));
				wFDPInfos = new KnownFixDataPackInfoCollection();
			}

			return wFDPInfos;
		}

	
		/// <summary>
		/// Returns an empty collection on missing rights or on an exception from the manager.
		/// </summary>
		public AppliedFixDataPackInfoCollection GetAppliedFDPsForDB(string yDBUniqueName, Guid ySessionId)
		{
			AppliedFixDataPackInfoCollection wAppInfos = new AppliedFixDataPackInfoCollection();
			
			#region Rechte Prüfung
			if(!((IUpdatePackageManagementService)this).CheckSessionRightsPackageRead(ySessionId))
			{
				DebugLog.WriteLine ("UpdatePackageManagementService: Session durfte keine FDPs lesen.");
				return 	wAppInfos;
			} 
			#endregion


			ExceptionListener wListener = new ExceptionListener("GetAFDPs");

			try
			{
				wAppInfos = _appliedFixDataManager.GetAppliedFDPInfos(yDBUniqueName, wListener);
			}
			catch(Exception e)
			{
				wListener.AddExceptionInfo(new ExceptionInfo(e));
				DebugLog.WriteLine ("UpdatePackageManagementService: Beim Ermitteln der AppliedFixDatenPackagesInfo sind Fehler aufgetreten! \r\n Fehler : \r\n {0}"	,wListener.ToString())	;	
			}

			return wAppInfos;
		}

		#endregion

		#region IUpdatePackageManagementService Member
		/// <summary>
		/// Unlike the other operations, this one takes the caller's listener. Exceptions go into a
		/// sub-listener of it, so the caller can inspect them. Missing rights return false without
		/// recording anything.
		/// </summary>
		public bool CleanUpOldFixDataEntries(Guid ySessionID, IProgressSink ySink, Common.Progress yProgress,ExceptionListener yListener	)
		{
			bool wOk = false;

			if(!CheckSessionRightsPackageCleanup(ySessionID))
				return false;

			ExceptionListener wE = yListener.NewSubListener("CleanUpOldFixDataEntries");
			try
			{
				// The result stays false when the manager throws.
				wOk = this._fixKnownDataManager.CleanUpOldEntries(ySink, yProgress, wE);
			}
			catch(Exception e)
			{
				wE.AddExceptionInfo(new ExceptionInfo(e));
			}

			return wOk;
		}

		
		/// <summary>
		/// Copies the caller's stream into a temporary stream while reporting progress, then loads,
		/// validates and fully checks the package before registering it as known. Returns null on
		/// missing rights, a null stream, any failed check or any exception.
		/// </summary>
		public KnownUpdatePackageInfo AnalyzeAndDeliverUpdatePackage(System.IO.Stream yStream, string yFileName, IProgressSinkEx ySink, Guid ySessionId)
		{
			KnownUpdatePackageInfo rKupi = null;

			#region Rechte Prüfung
			if(!CheckSessionRightsPackageImport(ySessionId))
			{
				DebugLog.WriteLine (
					"UpdatePackageManagementService: Session darf keine UpdatePackages auf den Server kopieren.");
				return null;
			}
			#endregion

			try
			{
				if(yStream != null)
				{
					// The temporary stream lives only for this block, so registration must finish
					// before it is disposed.
					using (TempFileStream wNewStream = new TempFileStream())
					{
						// The worker is disposed right after copying, before the temporary stream
						// is read.
						using(UpdatePackageCopyWorker wCoreCopyWorker = new UpdatePackageCopyWorker(yStream, wNewStream, string.Format("Lade {0}...", yFileName), ySink))
						{
							wCoreCopyWorker.CopySourceToDest();
						}
						// The copy leaves the position at the end, so the stream is rewound before
						// loading.
						StreamHelper.Rewind(wNewStream);

						UpdatePackage wUP = new UpdatePackage();

						if(wUP.LoadFromZip(wNewStream))
						{
							if(wUP.IsValid)
							{
								// According to the log message below, this is the CRC check of the
								// whole package, and it uses the temp root directory. A failure is
								// only logged, and the result stays null.
								if(wUP.CheckWholePackage(_coreAdminDirectories.TempDirRoot))
								{
									KnownUpdatePackageInfo wKUPI = _updatePackageManager.SetUpdatePackageAsKnown(wNewStream);

									if(wKUPI != null)
									{
										rKupi = wKUPI;
									}
								}
								else
								{
									DebugLog.WriteLine("UpdatePackageManagementService: Das UpdatePackage {0} hat die CRC-Prüfung nicht bestanden.", yFileName);
								}
							}
							else
								DebugLog.WriteLine (string.Format("UpdatePackageManagementService: Es handelt sich um kein gültiges UpdatePackage {0}", yFileName));
						}
						else
						{
							DebugLog.WriteLine ("UpdatePackageManagementService: Konnte das Updatepackage nicht laden!");
						}
					}
				}
				else
					DebugLog.WriteLine ("UpdatePackageManagementService: Der UpdatePackage Stream ist NULL!!! Ist File vielleicht nicht zugreifbar?");

			}
			catch(Exception e)
			{
				DebugLog.WriteLine ("UpdatePackageManagementService: Fehler beim Behandeln des UpdatePackages:\r\n{0}", new ExceptionInfo(e));
			}

			return rKupi;
		}


		/// <summary>
		/// Same validation chain as the stream overload, but the source is the first file of the
		/// set and there is no copy step. There is no try block here, so exceptions from loading or
		/// registration reach the caller.
		/// </summary>
		public KnownUpdatePackageInfo AnalyzeAndDeliverUpdatePackage(FileSet yFileSet, ClientDeliveryProgressTeller yTeller, Guid ySessionId)
		{
			KnownUpdatePackageInfo rKupi = null;

			#region Rechte Prüfung
			if(!CheckSessionRightsPackageImport(ySessionId))
			{
				DebugLog.WriteLine (
					"UpdatePackageManagementService: Session darf keine UpdatePackages auf den Server kopieren.");
				return null;
			}
			#endregion

			System.IO.Stream wNewStream = GetFileStreamOfFirstFile(yFileSet, yTeller);

			if(wNewStream != null)
			{
				UpdatePackage wUP = new UpdatePackage();

				if(wUP.LoadFromZip(wNewStream))
				{
					if(wUP.IsValid)
					{
						if(wUP.CheckWholePackage(_coreAdminDirectories.TempDirRoot))
						{
							KnownUpdatePackageInfo wKUPI = _updatePackageManager.SetUpdatePackageAsKnown(wNewStream);

							if(wKUPI != null)
							{
								rKupi = wKUPI;
							}
						}
						else
						{
							// A non-null stream implies the set had at least one file, so Names[0]
							// exists here.
							DebugLog.WriteLine("UpdatePackageManagementService: Das UpdatePackage {0} hat die CRC-Prüfung nicht bestanden.", yFileSet.Names[0]);
						}
					}
					else
						DebugLog.WriteLine (string.Format("UpdatePackageManagementService: Es handelt sich um kein gültiges UpdatePackage {0}", yFileSet.Names[0]));
				}
				else
				{
					DebugLog.WriteLine ("UpdatePackageManagementService: Konnte das Updatepackage nicht laden!");
				}	

			
			}
			else
				DebugLog.WriteLine ("UpdatePackageManagementService: Der UpdatePackage Stream ist NULL!!! Ist File vielleicht nicht zugreifbar?");

			// The delivered stream is closed on every path that reaches this point.
			if(wNewStream != null)
				wNewStream.Close();

			return rKupi;

		}

		/// <summary>
		/// Returns unprocessed packages first, followed by the processed ones. The processed
		/// entries are added into the collection object the manager returned for the unprocessed
		/// ones.
		/// </summary>
		public KnownUpdatePackageInfoCollection GetAllUpdatePackages(Guid ySessionId)
		{
			KnownUpdatePackageInfoCollection rKupic = new KnownUpdatePackageInfoCollection();

			#region Rechte Prüfung
			if(!CheckSessionRightsPackageRead(ySessionId))
			{
				DebugLog.WriteLine ("UpdatePackageManagementService: Session durfte keine UpdatePackageInfoCollection auslesen.");
				return rKupic;
			}
			#endregion
			rKupic = this._updatePackageManager.GetNotYetProcessedUpdatePackages();

			KnownUpdatePackageInfoCollection wProcUP =  this._updatePackageManager.GetProcessedUpdatePackages();
			foreach (object o in wProcUP)
			{
				rKupic.Add ((KnownUpdatePackageInfo)o);
			}

			return	rKupic;
		}

		public KnownUpdatePackageInfoCollection GetNotYetProcessedUpdatePackages(Guid ySessionId)
		{
			KnownUpdatePackageInfoCollection rKupic = new KnownUpdatePackageInfoCollection();

			#region Rechte Prüfung
			if(!CheckSessionRightsPackageRead(ySessionId))
			{
				DebugLog.WriteLine ("UpdatePackageManagementService: Session durfte keine KnownUpdatePackageInfoCollection auslesen.");
				return rKupic;
			}
			#endregion
			rKupic = this._updatePackageManager.GetNotYetProcessedUpdatePackages();	

			return rKupic;
		}

		public KnownUpdatePackageInfoCollection GetProcessedUpdatePackages(Guid ySessionId)
		{
			KnownUpdatePackageInfoCollection rKupic = new KnownUpdatePackageInfoCollection();

			#region Rechte Prüfung
			if(!CheckSessionRightsPackageRead(ySessionId))
			{
				DebugLog.WriteLine ("UpdatePackageManagementService: Session durfte keine KnownUpdatePackageInfoCollection auslesen.");
				return rKupic;
			}
			#endregion
			rKupic = this._updatePackageManager.GetProcessedUpdatePackages();

			return	rKupic;
		}

		/// <summary>
		/// The result starts as (false, false). CaNeedsReplace is queried only after processing
		/// succeeded, so it stays false on failure.
		/// </summary>
		public ProcessUpdatePackageResult ProcessUpdatePackage(KnownUpdatePackageInfo yKnownUpdatePackageInfo, Guid ySessionId)
		{
			ProcessUpdatePackageResult wResult = new ProcessUpdatePackageResult(false,false);

			#region Rechte Prüfung
			if(!CheckSessionRightsPackageImport(ySessionId))
			{
				DebugLog.WriteLine ("UpdatePackageManagementService: Session darf keine UpdatePackages ausführen.");
				return wResult;
			}
			#endregion
			wResult.Ok = this._updatePackageManager.ProcessUpdatePackage(yKnownUpdatePackageInfo, ySessionId);
			if (wResult.Ok)
				wResult.CaNeedsReplace = this._cim.CoreAdminNeedsDelivery();

			return	wResult;
		}

		/// <summary>
		/// All three rights checks perform the identical test: whether the session belongs to the
		/// system mandant.
		/// </summary>
		public bool CheckSessionRightsPackageImport(Guid ySessionId)
		{
			return _sessionManager.IsSessionOfSystemMandant(ySessionId);
		}

		public bool CheckSessionRightsPackageCleanup(Guid ySessionId)
		{
			return _sessionManager.IsSessionOfSystemMandant(ySessionId);
		}


		public bool CheckSessionRightsPackageRead(Guid ySessionId)
		{
			return _sessionManager.IsSessionOfSystemMandant(ySessionId);
		}

		/// <summary>
		/// Returns true unconditionally, with no session check.
		/// </summary>
		public bool CheckConnection()
		{
			return true;
		}

		#endregion

		#region Private Member

		/// <summary>
		/// Returns a temporary stream positioned at its start that holds only the first file of the
		/// set. Any further names are ignored. Returns null when the set is empty, or when delivery
		/// fails, in which case the temporary stream is closed first.
		/// </summary>
		private Stream GetFileStreamOfFirstFile(FileSet yFileSet, ClientDeliveryProgressTeller yTeller)
		{
			Stream wFileStream = null;
			
			// Auslieferung der Datei:
			//
			if(yFileSet.Count > 0)
			{
				wFileStream = new TempFileStream();

				string wName = yFileSet.Names[0];
				if(yFileSet.DeliverSingleFileToStream(wFileStream, wName, new FileSetDeliveryProgressDelegate(yTeller.TellProgress), 16, 1))
				{
					wFileStream.Seek(0, SeekOrigin.Begin);
				}
				else
				{
					wFileStream.Close();
					wFileStream = null;
				}
			}
			
			return wFileStream;
		}

		/// <summary>
		/// Copies a source stream into a destination through a StreamWrapper. Each PositionChanged
		/// event of the wrapper pushes the copied byte count to the progress sink.
		/// </summary>
		private class UpdatePackageCopyWorker : IDisposable
		{
			private Stream _sourceStream;
			private IProgressSinkEx _progressSink;
			private Stream _destStream;

			private StreamWrapper _destWrapper;

			private Progress _progress = new Progress(); /// Variable zur Uebergabe der Synchronisationsdaten an den ProgressSink
      
			public UpdatePackageCopyWorker(Stream ySourceStream, Stream yDestStream, string yStatus, IProgressSinkEx yProgressSink)
			{
				_sourceStream = ySourceStream;
				_destStream = yDestStream;
				_progressSink = yProgressSink;
      
				// The maximum is the source length as an int. The source must support Length, and
				// a source longer than Int32.MaxValue bytes makes Convert.ToInt32 throw
				// OverflowException in the constructor.
				_progress.MaxCount = Convert.ToInt32(_sourceStream.Length);
				_progress.Count = 0;
				_progress.Status = yStatus;

				_destWrapper = new StreamWrapper(yDestStream);
				// The caller goes on reading the destination after the worker is disposed, so the
				// wrapper is set not to auto-close.
				_destWrapper.AutoClose = false;

				_destWrapper.PositionChanged += new EventHandler(_wrapper_PositionChanged);        
			}

      
			/// <summary>
			/// After the copy, the count is forced to the maximum so the final report shows
			/// completion even if the last position event was missed. That report is sent with the
			/// second argument true, and sink errors are ignored.
			/// </summary>
			public void CopySourceToDest()
			{
				StreamHelper.WriteStreamToStream(_sourceStream, _destWrapper, null, null, false);

				_progress.Count = _progress.MaxCount;    
        
				try {if (_progressSink != null) _progressSink.SetProgress(_progress, true);}  // Blockierender Forcesend
				catch {}
			}
      

			/// <summary>
			/// Exceptions from the conversion or the sink are swallowed, so progress reporting
			/// cannot abort the copy.
			/// </summary>
			private void _wrapper_PositionChanged(object sender, EventArgs e)
			{
				try
				{
					_progress.Count = Convert.ToInt32(_destWrapper.Position);
					if (_progressSink != null) _progressSink.SetProgress(_progress);
				}
				catch {}
			}


			#region IDisposable Member

			/// <summary>
			/// Only the wrapper is disposed. The source and destination are merely dropped, since
			/// the caller owns them. Repeated calls are harmless because the wrapper is nulled.
			/// </summary>
			public void Dispose()
			{
				if(_destWrapper != null)
				{
					_destWrapper.Dispose();
					_destWrapper = null;
				}	

				this._sourceStream = null;
				this._destStream = null;
				this._progressSink = null;
			}

			#endregion
		}
		#endregion
	}
}
