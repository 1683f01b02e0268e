namespace CALNETEC.Environment.Data.UpdatePackages
{	
	using System;
	using System.IO;
	using System.Collections;

	using CALNETEC.Common;
	using CALNETEC.Common.Packaging;
	using CALNETEC.Common.Exceptions;

	/// <summary>
	/// Dieses Package ist das standardisierte Package für Updates.
	/// Es besteht aus einer Menge von FilePackageFiles. Jede FilePackageFile hat eine untergeordnete Kategorie, 
	/// welche mit der Settingseing "UpdatePackageFileType" angegeben wird.
	/// </summary>
	public class UpdatePackage : FilePackage
	{
		/// <summary>
		/// Lädt ein verschlüsseltes UpdatePackage.
		/// </summary>
		public static UpdatePackage LoadEncryptedUpdatePackage(Stream yStream)
		{
			// Stays null on any failure; callers must check for null, because the caught errors go
			// only to the local listener.
			UpdatePackage package = null;

			ExceptionListener el =  new ExceptionListener("LoadEncryptedUpdatePackage");

			try
			{
				MemoryStream ms = new MemoryStream();
				try
				{
					StreamHelper.WriteStreamToStream(yStream,ms);
					StreamHelper.Rewind(ms);

					byte[] bufin = Crypt.DecodeBytes(ms.ToArray(), el);
					// Decode errors are collected in the listener rather than thrown, so this
					// turns them into an exception before garbage bytes get parsed as a zip.
					el.ThrowIfHasCatchedExceptions();

					MemoryStream ms2 = new MemoryStream();
					ms2.Write(bufin,0,bufin.Length);
					// The stream must be rewound to position 0, or LoadFromZip would start reading
					// at its end.
					StreamHelper.Rewind(ms2);

					package = new UpdatePackage(ms2);
				}
				finally
				{
					ms.Close();
				}
			}
			catch(Exception ex)
			{
				// The exception is swallowed here and the listener is discarded, so a failure
				// shows only as a null result.
				el.AddExceptionInfo(new ExceptionInfo(ex));
			}

			return package;
		}

		/// <summary>
		/// Speichert ein verschlüsseltes UpdatePackage.
		/// </summary>
		public static bool SaveEncryptedUpdatePackage(UpdatePackage yPackage, Stream yStream)
		{
			bool success = false;

			// The same listener name as the load path is used, so failures on saving are reported
			// under the load name.
			ExceptionListener el =  new ExceptionListener("LoadEncryptedUpdatePackage");

			try
			{
				MemoryStream ms = new MemoryStream();
				try
				{
					yPackage.WriteToZip(ms);
					StreamHelper.Rewind(ms);

					byte[] bufin = Crypt.EncodeBytes(ms.ToArray(), el);
					el.ThrowIfHasCatchedExceptions();

					// Writes at the current position of yStream; the caller owns that stream and
					// must position, flush and close it.
					yStream.Write(bufin, 0, bufin.Length);

					success = true;
				}
				finally
				{
					ms.Close();
				}
			}
			catch(Exception ex)
			{
				// Any failure, including a null yPackage, gives false; yStream may already have
				// been partly written.
				el.AddExceptionInfo(new ExceptionInfo(ex));
			}

			return success;

		}

		public UpdatePackage()
		{
		}

		/// <summary>
		/// Paketversion.
		/// </summary>
		public Version UpdatePackageVersion 
		{
			get
			{
				// A missing part reads as 0, so an unversioned package reports 0.0.0.0.
				int major =  (int)Settings["PackageVersionMajor", 0];
				int minor =  (int)Settings["PackageVersionMinor", 0];
				int build =  (int)Settings["PackageVersionBuild", 0];
				int revision =  (int)Settings["PackageVersionRevision", 0];
				return new Version(major,minor,build,revision);
			}
			set
			{
				// Build and Revision are -1 on a Version made with only two or three parts; they are
				// stored as 0, because the getter's new Version(...) rejects -1.
				Settings["PackageVersionMajor"] = value.Major;
				Settings["PackageVersionMinor"] = value.Minor;
				Settings["PackageVersionBuild"] = Math.Max(0, value.Build);
				Settings["PackageVersionRevision"] = Math.Max(0, value.Revision);
			}
		}

		/// <summary>
		/// Versionsstand der einzelnen Teilsysteme.
		/// </summary>
		public UDPVersionPartition[] VersionPartitions 
		{ 
			get
			{
				ArrayList al = new ArrayList();
				// Entries are stored flat as VersionPartitionName0.., VersionPartitionVersion0..,
				// VersionPartitionIsStandard0.., indexed from 0 to count-1.
				int count = (int)Settings["VersionPartitionCount", 0];
				for (int i=0;i<count;i++)
				{
					try
					{
						UDPVersionPartition v = new UDPVersionPartition();
						v.Name =  (String)Settings["VersionPartitionName" + i.ToString(), ""];
						// A missing or unparsable version string throws, so that entry is silently
						// dropped and the array can be shorter than the count.
						v.Version = new Version((String)Settings["VersionPartitionVersion" + i.ToString(), ""]);
						v.IsStandard = (bool)Settings["VersionPartitionIsStandard" + i.ToString(), false];

						al.Add(v);
					}
					catch
					{}
				}
				UDPVersionPartition[] ap = (UDPVersionPartition[])al.ToArray(typeof(UDPVersionPartition));
				return ap;
			}
			set
			{
				// Old entries at or past the new count are not removed, but the getter never reads
				// them.
				Settings["VersionPartitionCount"] = value.Length;
				for (int i=0;i<value.Length;i++)
				{
					UDPVersionPartition v = value[i];
					Settings["VersionPartitionName" + i.ToString()] = v.Name;
					// v.Version must not be null, or this throws after the count has already been
					// updated.
					Settings["VersionPartitionVersion" + i.ToString()] = v.Version.ToString();
					Settings["VersionPartitionIsStandard" + i.ToString()] = v.IsStandard;
				}
			}
		}

		/// <summary>
		/// Kurzbezeichnung der Anwendung, die dieses Paket modifizieren kann.
		/// </summary>
		public Guid ApplicationID 
		{ 
			get
			{
				// A missing or malformed value reads as Guid.Empty, never as an exception.
				string erg = Guid.Empty.ToString();
				try
				{
					erg = (string)Settings["ApplicationID", erg];
					return new Guid(erg);
				}
				catch 
				{
					return new Guid();
				}
			}
			set
			{
				Settings["ApplicationID"] = value.ToString("D");
			}
		}
		
		public UpdatePackage(Stream yStream)
		{
			LoadFromZip(yStream);
		}

		public UpdatePackage(string yPath)
		{
			LoadFromZip(yPath);
		}

		/// <summary>
		/// Fügt ein Datei aus dem Stream oder String als UpdatePoolFile ein.
		/// </summary>
		public FilePackageFile AddUpdatePoolFile(Stream yStream, string yAliasName)
		{
			FilePackageFile pkgFile = AddFile(yStream,yAliasName);
			// Every Add* overload stores the file category in that file's own settings under the
			// shared setting name.
			pkgFile.Settings[UpdatePackageFileTypeNames.UpdatePackageFileTypeSettingName] = UpdatePackageFileTypeNames.UpdatePoolFile;
			return pkgFile;
		}

		/// <summary>
		/// Fügt ein Datei aus dem Stream oder String als UpdatePoolFile ein.
		/// </summary>
		public FilePackageFile AddUpdatePoolFile(string yPath, string yAliasName)
		{
			FilePackageFile pkgFile = AddFile(yPath,yAliasName);
			pkgFile.Settings[UpdatePackageFileTypeNames.UpdatePackageFileTypeSettingName] = UpdatePackageFileTypeNames.UpdatePoolFile;
			return pkgFile;
		}

		/// <summary>
		/// Fügt ein Datei aus dem Stream oder String als FixDataFile ein.
		/// </summary>
		public FilePackageFile AddFixDataFile(Stream yStream, string yAliasName)
		{
			FilePackageFile pkgFile = AddFile(yStream,yAliasName);
			pkgFile.Settings[UpdatePackageFileTypeNames.UpdatePackageFileTypeSettingName] = UpdatePackageFileTypeNames.FixDataFile;
			return pkgFile;
		}

		/// <summary>
		/// Fügt ein Datei aus dem Stream oder String als FixDataFile ein.
		/// </summary>
		public FilePackageFile AddFixDataFile(string yPath, string yAliasName)
		{
			FilePackageFile pkgFile = AddFile(yPath,yAliasName);
			pkgFile.Settings[UpdatePackageFileTypeNames.UpdatePackageFileTypeSettingName] = UpdatePackageFileTypeNames.FixDataFile;
			return pkgFile;
		}

		/// <summary>
		/// Fügt ein Datei aus dem Stream oder String als CoreConfigFile ein.
		/// </summary>
		public FilePackageFile AddCoreConfigFile(Stream yStream, string yAliasName)
		{
			FilePackageFile pkgFile = AddFile(yStream,yAliasName);
			pkgFile.Settings[UpdatePackageFileTypeNames.UpdatePackageFileTypeSettingName] = UpdatePackageFileTypeNames.CoreConfigFile;
			return pkgFile;
		}

		/// <summary>
		/// Fügt ein Datei aus dem Stream oder String als CoreConfigFile ein.
		/// </summary>
		public FilePackageFile AddCoreConfigFile(string yPath, string yAliasName)
		{
			FilePackageFile pkgFile = AddFile(yPath,yAliasName);
			pkgFile.Settings[UpdatePackageFileTypeNames.UpdatePackageFileTypeSettingName] = UpdatePackageFileTypeNames.CoreConfigFile;
			return pkgFile;
		}

		/// <summary>
		/// Fügt ein Datei aus dem Stream oder String als UniversalConfigFile ein.
		/// </summary>
		public FilePackageFile AddUniversalConfigFile(Stream yStream, string yAliasName)
		{
			FilePackageFile pkgFile = AddFile(yStream,yAliasName);
			pkgFile.Settings[UpdatePackageFileTypeNames.UpdatePackageFileTypeSettingName] = UpdatePackageFileTypeNames.UniversalConfigFile;
			return pkgFile;
		}

		/// <summary>
		/// Fügt ein Datei aus dem Stream oder String als UniversalConfigFile ein.
		/// </summary>
		public FilePackageFile AddUniversalConfigFile(string yPath, string yAliasName)
		{
			FilePackageFile pkgFile = AddFile(yPath,yAliasName);
			pkgFile.Settings[UpdatePackageFileTypeNames.UpdatePackageFileTypeSettingName] = UpdatePackageFileTypeNames.UniversalConfigFile;
			return pkgFile;
		}

		public FilePackageFile[] GetUpdatePoolFiles()
		{
			return GetUpdatePackageFiles(UpdatePackageFileTypeNames.UpdatePoolFile);
		}

		public FilePackageFile[] GetCoreConfigFiles()
		{
			return GetUpdatePackageFiles(UpdatePackageFileTypeNames.CoreConfigFile);
		}

		public FilePackageFile[] GetUniversalConfigFiles()
		{
			return GetUpdatePackageFiles(UpdatePackageFileTypeNames.UniversalConfigFile);
		}

		public FilePackageFile[] GetFixDataFiles()
		{
			return GetUpdatePackageFiles(UpdatePackageFileTypeNames.FixDataFile);
		}

		public int CountUpdatePoolFiles
		{
			get{return this.GetCountOfUpdatePackageFiles(UpdatePackageFileTypeNames.UpdatePoolFile);}
		}

		public int CountCoreConfigFiles
		{
			get{return this.GetCountOfUpdatePackageFiles(UpdatePackageFileTypeNames.CoreConfigFile);}
		}

		public int CountUniversalConfigFiles
		{
			get{return this.GetCountOfUpdatePackageFiles(UpdatePackageFileTypeNames.UniversalConfigFile);}
		}

		public int CountFixDataFiles
		{
			get{return this.GetCountOfUpdatePackageFiles(UpdatePackageFileTypeNames.FixDataFile);}
		}

		public UpdatePackageInfo GetUpdatePackageInfo()
		{
			UpdatePackageInfo upi = new UpdatePackageInfo();
			upi.PackageName             = this.PackageName;
			upi.AnzahlCoreConfigFiles   = this.CountCoreConfigFiles;
			upi.AnzahlFixDataPackageFiles = this.CountFixDataFiles;
			upi.AnzahlUniversalConfigFiles = this.CountUniversalConfigFiles;
			upi.AnzahlUpdatePoolFiles   =  this.CountUpdatePoolFiles;
			upi.Beschreibung            =  this.Beschreibung;
			// The version is rebuilt from its string, so the info object does not share the
			// package's Version.
			upi.UpdatePackageVersion    =  new Version(this.UpdatePackageVersion.ToString());
			upi.ApplicationID           =  this.ApplicationID;
			return upi;
		}

		private FilePackageFile[] GetUpdatePackageFiles(string yUpdatePackageFileType)
		{
			ArrayList al = new ArrayList();
			foreach(FilePackageFile fpf in this.PackageFiles)
			{
				// Files without a category count as UpdatePoolFile, and the comparison ignores
				// case.
				if (((String)(fpf.Settings[UpdatePackageFileTypeNames.UpdatePackageFileTypeSettingName,UpdatePackageFileTypeNames.UpdatePoolFile])).ToUpper() == yUpdatePackageFileType.ToUpper())
				{
					al.Add(fpf);
				}
			}
			FilePackageFile[] erg = new FilePackageFile[0];

			if (al.Count > 0)
			{
				erg = new FilePackageFile[al.Count];
				al.CopyTo(erg);
			}

			return erg;
		}

		private int GetCountOfUpdatePackageFiles(string yUpdatePackageFileType)
		{
			int erg = 0;
			foreach(FilePackageFile fpf in this.PackageFiles)
			{
				// Must use the same default and case rule as GetUpdatePackageFiles, so that counts
				// and lists agree.
				if (((String)(fpf.Settings[UpdatePackageFileTypeNames.UpdatePackageFileTypeSettingName,UpdatePackageFileTypeNames.UpdatePoolFile])).ToUpper() == yUpdatePackageFileType.ToUpper())
				{
					erg++;
				}
			}
			return erg;
		}
	}
}
