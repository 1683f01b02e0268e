using System;
using System.Collections.Generic;
using System.IO;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
namespace CALNETEC.CAClient.Remoting.Client
{
    /// <summary>
    /// Running-File eines laufenden Clients im Temp-Verzeichnis.
    /// </summary>
    [Serializable]
    public class CoreClientRunningFile : MarshalByRefWithLifetimeManagement
    {
        /// <summary>
        /// Maximums the running file count.
        /// </summary>
        public const int MaxRunningFileCount = 20;

        /// <summary>
        /// The _client
        /// </summary>
        private CoreClientBase _client;
        /// <summary>
        /// The _file stream
        /// </summary>
        private FileStream _fileStream = null;

        #region Running-Files
        /// <summary>
        /// Returns a path to running file for the given counter value.
        /// </summary>
        /// <param name="yCounter"></param>
        /// <returns>System.String.</returns>
        public static string GetRunningFilePath(int yCounter)
        {
            // The result of this call is discarded.
            System.IO.Path.GetTempPath();
            // Example: counter 3 gives "<temp>\CALNETECClientRunningFile3.lck".
            return System.IO.Path.Combine(System.IO.Path.GetTempPath(), string.Format("CALNETECClientRunningFile{0}.lck", yCounter));
        }

        /// <summary>
        /// Determines the running files contents.
        /// </summary>
        /// <returns>FileStream[].</returns>
        public static System.IO.FileStream[] DetermineRunningFileContents()
        {
            List<System.IO.FileStream> vCoreClientRemotingInfosList = new List<System.IO.FileStream>();
            // Only counters 0 to 19 are scanned, while the constructor may claim up to 100; files
            // above 19 are never found here.
            for (int i = 0; i < CoreClientRunningFile.MaxRunningFileCount; i++)
            {
                // Returned streams stay open; the caller owns and must dispose each of them.
                System.IO.FileStream vStream = CoreClientRunningFile.OpenLivingRunningFile(i);
                if (vStream != null)
                {
                    vCoreClientRemotingInfosList.Add(vStream);
                }
            }
            return vCoreClientRemotingInfosList.ToArray();


        }

        /// <summary>
        /// Determines the running client remoting infos.
        /// </summary>
        /// <param name="yListener">The y listener.</param>
        /// <returns>CoreClientRemotingInfos[].</returns>
        public static CoreClientRemotingInfos[] DetermineRunningClientRemotingInfos(ExceptionListener yListener = null)
        {
            List<CoreClientRemotingInfos> vCoreClientRemotingInfosList = new List<CoreClientRemotingInfos>();
            ExceptionListener vListener = new ExceptionListener("DetermineRunningClientRemotingInfos");
            try
            {
                for (int i = 0; i < CoreClientRunningFile.MaxRunningFileCount; i++)
                {
                    CoreClientRemotingInfos vInfos = CoreClientRunningFile.ReadLivingRunningClientRemotingInfo(i);
                    if (vInfos != null)
                    {
                        vCoreClientRemotingInfosList.Add(vInfos);
                    }
                }
            }
            catch (Exception ex)
            {
                vListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                vListener.WriteToRemoteSubListenerIfHasExceptions(yListener);
            }
            return vCoreClientRemotingInfosList.ToArray();
        } 
 
        /// <summary>
        /// Reads the living running client remoting info.
        /// </summary>
        /// <param name="yCounter">The y counter.</param>
        /// <param name="yListener">The y listener.</param>
        /// <returns>CoreClientRemotingInfos.</returns>
        private static CoreClientRemotingInfos ReadLivingRunningClientRemotingInfo(int yCounter, ExceptionListener yListener = null)
        {
            CoreClientRemotingInfos vInfos = null;
            ExceptionListener vListener = new ExceptionListener("ReadLivingRunningClientRemotingInfo");
            try
            {
                // The stream is disposed after reading, so the read lock is held only briefly.
                using (System.IO.FileStream vStream = CoreClientRunningFile.OpenLivingRunningFile(yCounter))
                {
                    if (vStream != null)
                    {
                        CoreClientRemotingInfos vRemotingInfos = new CoreClientRemotingInfos();
                        if (vRemotingInfos.ReadFrom(vStream))
                        {
                            vInfos = vRemotingInfos;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                vListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                vListener.WriteToRemoteSubListenerIfHasExceptions(yListener);
            }
            return vInfos;
        }
        /// <summary>
        /// Öffnet das angegebene Running-File (löscht die Datei ggf., wenn sie nicht mehr von einem laufenden Client gesperrt ist).
        /// </summary>
        /// <param name="yCounter">The y counter.</param>
        /// <returns>FileStream.</returns>
        private static FileStream OpenLivingRunningFile(int yCounter)
        {
            // Liveness test: a file a running client still holds open cannot be deleted; a
            // successful delete means its owner is gone, which also removes stale files.
            string vFileName = CoreClientRunningFile.GetRunningFilePath(yCounter);

            bool vFileExits = false;
            if (System.IO.File.Exists(vFileName))
            {
                try
                {
                    System.IO.File.Delete(vFileName);
                }
                catch
                {
                    vFileExits = true;
                }
            }

            if (vFileExits)
            {
                try
                {
                    // Opened read-only with ReadWrite sharing because the owner holds it with
                    // write access; any failure is logged and yields null.
                    return System.IO.File.Open(vFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                }
                catch(Exception ex)
                {
                    DebugLogE.WriteLine("Fehler beim Öffnen des Running-Files \"{0}\":\r\n{1}", vFileName, new ExceptionInfo(ex));
                }
            }
            return null;
        } 
        #endregion

        /// <summary>
        /// Creates a new instance of the <see cref="CoreClientRunningFile"/> class.
        /// </summary>
        /// <param name="yClient">The y client.</param>
        public CoreClientRunningFile(CoreClientBase yClient)
            : base()
        {
            this._client = yClient;

            // Claims the first counter whose file can be created; if all 101 attempts fail,
            // _fileStream stays null.
            for (int i = 0; i <= 100; i++)
            { 
                if(this.TryOpenRunningFile(i))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Gibt die von dieser Instanz verwendeten Ressourcen frei.
        /// </summary>
        /// <param name="yInDispose">if set to <c>true</c> [y in dispose].</param>
        protected override void Dispose(bool yInDispose)
        {
            base.Dispose(yInDispose);
            // Disposing the stream releases the file so other instances' scans can delete it.
            if (this._fileStream != null)
            {
                this._fileStream.Dispose();
            }
            this._fileStream = null;
        }

        #region internal Methods
        /// <summary>
        /// Tries the open running file.
        /// </summary>
        /// <param name="yCounter">The y counter.</param>
        /// <returns><c>true</c> if [try open running file] [the specified y counter]; otherwise, <c>false</c>.</returns>
        private bool TryOpenRunningFile(int yCounter)
        {
            try
            {
                // FileMode.Create truncates an unowned file; FileShare.Read lets others read but
                // blocks deletion, which marks this client as alive.
                FileStream vStream = System.IO.File.Open(CoreClientRunningFile.GetRunningFilePath(yCounter), FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                this._fileStream = vStream;
                return true;
            }
            catch
            { }
            return false;
        }

        /// <summary>
        /// Gets the file stream.
        /// </summary>
        /// <value>The file stream.</value>
        public FileStream FileStream
        {
            get
            {
                return this._fileStream;
            }
        }
        #endregion
    }

}
