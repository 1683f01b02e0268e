using System;
using CALNETEC.FileDelivery.Remoting;
using System.Security.Principal;
using CALNETEC.Environment.Data;
using System.Runtime.Serialization;
using System.Diagnostics;
using System.IO;
using CALNETEC.Security.Shared;
using CALNETEC.Common.Exceptions;
using System.Reflection;
using CALNETEC.Common;


namespace CALNETEC.CAClient.Remoting.Delivery
{
    [Serializable]
    public class AssemblyDeliveryFileInfo : FileSetFileInfo
    {
        private string _assemblyShortName = string.Empty;
        public string AssemblyShortName
        {
            get { return _assemblyShortName; }
            set { _assemblyShortName = value; }
        }

        private System.Version _version = new Version();
        public System.Version Version
        {
            get { return _version; }
            set { _version = value; }
        }


        public AssemblyDeliveryFileInfo()
            : base()
        {
        }
    }

    [Serializable]
    public class AssemblyDeliveryFileSet : FileSet
    {
        /// <summary>
        /// Prüft, ob der letzte Versionsstand der Dateien, die im DeliveryFileInfo
        /// stehen schon in yCheckdir am Client in genau dieser Version existiert.
        /// D.h. damit wäre der ZIP-Vorgang nicht erforderlich.
        /// Die Datei wird hierbei nach folgenden Kriterien gecheckt
        /// 1. Assembly-Version, wenn die Datei ein Assembly ist,
        /// 2. Wenn File kein Assembly, dann, FileVersionInfo.GetVersionInfo
        /// </summary>
        /// <param name="yCheckDir"></param>
        /// <returns></returns>
        public bool CheckExistentVersions(string yCheckDir)
        {
            bool bRet = true;
            string strT = "";
            Version vSize = new Version(0, 0, 0, 0);
            
            foreach (AssemblyDeliveryFileInfo fi in this._fileInfos)
            {
                if (fi.Version.CompareTo(new Version(0, 0, 0, 0)) != 0)
                {
                    strT = Path.Combine(yCheckDir, fi.FileName);
                    if (File.Exists(strT))
                    {
                        vSize = new Version(0, 0, 0, 0);
                        bool bCanCheck = false;
                        try
                        {
                            // For .dll and .exe the assembly version is used. If reading it
                            // throws, the Win32 file version is used instead.
                            if (("|.dll|.exe|".IndexOf(System.IO.Path.GetExtension( strT).ToLower()) >= 0))
                            {
                                vSize = System.Reflection.AssemblyName.GetAssemblyName(strT).Version;
                                bCanCheck = false;
                            }
                            else
                            {
                                bCanCheck = true;
                            }
                        }
                        catch
                        {
                            bCanCheck = true;
                        }
                        if (bCanCheck)
                        {
                            try
                            {
                                System.Diagnostics.FileVersionInfo fvi = System.Diagnostics.FileVersionInfo.GetVersionInfo(strT);
                                if (fvi.FileVersion != string.Empty)
                                {
                                    string fileVersion = fvi.FileVersion;
                                    if (!StringHelpers.IsNullOrEmpty(fileVersion))
                                    {
                                        fileVersion = fileVersion.Replace(",", "."); // Komma mal auf .
                                        vSize = new Version(fileVersion);
                                    }
                                }
                            }
                            catch
                            {
                                vSize = new Version(0, 0, 0, 0);
                            }

                        }
                        if (vSize.CompareTo(fi.Version) < 0)
                        {
                            if (fi.Version.CompareTo(new Version(0, 0, 0, 0)) == 0)
                                DebugLog.WriteLine("AssemblyDeliveryFileSet: CheckExistentVersion: Gilt als OK{0}: soll:{1}(d.h. egal) existierend:{2}", strT, fi.Version, vSize);
                            else
                            {
                                DebugLog.WriteLine("AssemblyDeliveryFileSet: CheckExistentVersion: NICHT OK: {0}: soll:{1} existierend:{2}", strT, fi.Version, vSize);
                                bRet = false;
                                break;
                            }
                        }
                        else
                        {
                            DebugLog.WriteLine("AssemblyDeliveryFileSet: CheckExistentVersion: OK: {0}: soll:{1} existierend:{2}", strT, fi.Version, vSize);
                        }
                    }
                    else
                    {
                        bRet = false;
                        break;
                    }
                }
            }
            return bRet;
        }

        /// <summary>
        /// Holt alle Dateinamen
        /// </summary>
        public string[] FileNames
        {
            get
            {
                string[] retfilenames = new string[0] ;
                // For null or empty file infos this returns an empty array, never null.
                if ((_fileInfos != null) && (_fileInfos.Length > 0))
                {
                    retfilenames = new string[_fileInfos.Length];
                    for (int i = 0; i < _fileInfos.Length; i++)
                    {
                            retfilenames[i]= _fileInfos[i].FileName;
                    }

                }
                return retfilenames;
               
            }
        }

           /// <summary>
        /// Wird aufgerufen, wenn eine Datei schon vorhanden ist. Einfach so lassen mit Ueberschreiben
        /// alter file
        /// </summary>
        /// <param name="yFileInfo"></param>
        /// <param name="yDestinationPath"></param>
        /// <returns></returns>
        protected override FileSet.FileExistsResult OnFileExists(FileSetFileInfo yFileInfo, string yDestinationPath)
        {
            // Existing files are always overwritten without asking.
            return FileSet.FileExistsResult.Overwrite;
        }

        /// <summary>
        /// Wird aufgerufen wenn beim Ueberschreiben der Datei ein Fehler auftritt
        /// </summary>
        /// <param name="yFileInfo">FileInfo</param>
        /// <param name="yDestinationPath">Zielverzeichnis</param>
        /// <param name="yExceptionGot">Exception</param>
        /// <returns>Antwort des Timings</returns>
        protected override FileSet.OverwriteErrorResult OnErrorAtFileOverwrite(FileSetFileInfo yFileInfo, string yDestinationPath, Exception yExceptionGot)
        {
            // Forcing is the default. IgnoreNotOk is returned only when that version is older than the
            // expected one.
            FileSet.OverwriteErrorResult retval = FileSet.OverwriteErrorResult.IgnoreOk;
            AssemblyDeliveryFileInfo ai = (AssemblyDeliveryFileInfo)yFileInfo;
            // The file that could not be overwritten is read; without a readable FileVersion it
            // counts as 0.0.0.0, as in CheckExistentVersions.
            Version vSource;
            if (!Version.TryParse(FileVersionInfo.GetVersionInfo(yDestinationPath).FileVersion, out vSource))
                vSource = new Version(0, 0, 0, 0);
            if (vSource.CompareTo(ai.Version) < 0)
            {
                retval = FileSet.OverwriteErrorResult.IgnoreNotOk; //NICHTFORCEN, damit der User aussteigen kann.
            }
            return retval;
        }

         /// <summary>
        /// Constructor
        /// </summary>
        /// <summary>
        /// FileSet über die Assembly-Dateien yFileInfos, die yDeliverer liefert
        /// </summary>
        public AssemblyDeliveryFileSet(IFileChunkDeliverer yDeliverer, AssemblyDeliveryFileInfo[] yFileInfos)
            : base(yDeliverer, yFileInfos)
        {
        }

        protected AssemblyDeliveryFileSet(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
 
    }
}
