/*
 * Keeps a registry of fix data package files in an InfoStore tree under a fixed base path, keyed
 * by application culture, partition and version, and checks it against the files in a fix data
 * directory. The tree has one node per culture, below that one per partition name, and below that
 * one per version. A version node holds the package file name and may have BecomeKnown and
 * AffectedTableNames child nodes. SetKnownFixDataPackInfo writes these entries, the
 * GetFixDataPackInfo overloads read back the newest usable version of each matching partition, and
 * GetExactFixDatapackInfo filters that result. CleanUpOldEntries removes outdated or dangling
 * entries and then deletes every directory file that no kept entry refers to, with store errors
 * mostly collected in the ExceptionListener objects passed in.
 */
using

	System;
using
	System.Collections;
using
	System.IO;
using
	System.Text.RegularExpressions;
using
	System.Xml;

using
	CALNETEC.Common;
using
	CALNETEC.Common.Exceptions;
using
	CALNETEC.Environment.Data.FixData;
using
	CALNETEC.Infos.Store;
using
	CALNETEC.Infos.Store.Remoting;

namespace CALNETEC.Environment.FixData
{

    /// <summary>
    /// KnownFixDataManager kümmert sich um alle bekannten FDP-Informationen.
    /// Für jede AppCulture, Partition und Version gibtz es einen Eintrag im KnownFixDataManager.
    /// </summary>
    public class KnownFixDataManager : System.MarshalByRefObject
    {
        #region Private Fields

        /// <summary>
        /// Store holding the known-partition tree; every read, write and delete in this class goes
        /// through it.
        /// </summary>
        private InfoStore _infoStore;
        /// <summary>
        /// Culture used whenever a culture string is empty after trimming, both when packages are
        /// registered and when they are looked up.
        /// </summary>
        private string _defaultCulture = "AT";
        /// <summary>
        /// Directory holding the package files; stored file names are combined with it to check
        /// that files exist and to delete them.
        /// </summary>
        private string _fixDataDirectory = string.Empty;

        /// <summary>
        /// Root of the tree: its children are culture nodes, their children are partition nodes,
        /// and theirs are version nodes.
        /// </summary>
        private InfoNodePath _basePath = new InfoNodePath(@"\\configuration\common\FixData\KnownPartitions");

        private DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("KnownFixDataManager");

        #endregion

        #region KnownFixDataManager

        /// <summary>
        /// Kapselt den Zugriff auf die bekannten Partitionen.
        /// </summary>
        /// <param name="yInfoStore">Datenhaltung für die Partitionsinformationen</param>
        /// <param name="yFixDataDirectory">Pfad unter dem sich die Partiotionsdaten befinden</param>
        public KnownFixDataManager( InfoStore yInfoStore, string yFixDataDirectory )
        {
            this._infoStore = yInfoStore;
            this._fixDataDirectory = yFixDataDirectory;
        }

        #endregion

        #region Suche nach einem bestimmten Paket

        /// <summary>
        /// Sucht ein FDP(FixDataPackage) nach einer FixDataPackageInfo
        /// </summary>
        public KnownFixDataPackInfo GetExactFixDatapackInfo( FixDataPackageInfo yFixDataPackageInfo, ExceptionListener yListener )
        {
            // Stays null when no candidate matches, and that null is what the caller receives.
            KnownFixDataPackInfo krnFixDataPackageInfo = null;

            PunctatedFixDataPartitionName partName = new PunctatedFixDataPartitionName( yFixDataPackageInfo.PartitionName.Name );
            string appCult = yFixDataPackageInfo.ApplicationCulture;

            ExceptionListener listener = yListener.NewSubListener( "GetFixDataPackInfos" );
            // The candidates hold only the newest usable version of each sub-partition of the
            // requested name, so a request for an older version finds nothing even if its entry
            // still exists in the store.
            foreach ( KnownFixDataPackInfo krnFDPInfo in GetFixDataPackInfo( appCult, partName, listener ) )
            {
                // Partition and culture are compared case-insensitively and versions by their
                // string form, so for System.Version values "1.2" and "1.2.0" do not match; the
                // package file must also still exist when the check runs, and the first candidate
                // that passes is returned.
                if (
                        ( krnFDPInfo.PartitionName.Name.ToUpper() == partName.Name.ToUpper() ) &&
                        ( krnFDPInfo.Version.ToString() == yFixDataPackageInfo.Version.ToString() ) &&
                        ( krnFDPInfo.ApplicationCulture.ToUpper() == yFixDataPackageInfo.ApplicationCulture.ToUpper() ) &&
                        File.Exists( Path.Combine( _fixDataDirectory, krnFDPInfo.PackageFileName ) )
                    )
                {
                    krnFixDataPackageInfo = krnFDPInfo;
                    break;
                }
            }
            return krnFixDataPackageInfo;
        }
        #endregion

        #region Alle Partitionen

        /// <summary>
        /// Liefert die Liste aller in Frage kommenden FixDataPackInfos nach
        /// - Culture
        /// - PartitionName
        /// zurück.
        /// </summary>
        public KnownFixDataPackInfoCollection GetFixDataPackInfo( PunctatedFixDataPartitionName yPartitionName, ExceptionListener yListener )
        {
            KnownFixDataPackInfoCollection fixDataPackInfoCollection = new KnownFixDataPackInfoCollection();

            // Created unlinked so it can either be dropped or attached to the caller's listener,
            // depending on which error occurred.
            ExceptionListener listener = yListener.NewExceptionListenerNotLinked( "GetCultures" );
            InfoNodeInfo[] appCultNodes = _infoStore.GetSubNodesFromInfoNode( _basePath, listener );
            // Any exception discards the culture list, so the result is an empty collection.
            if ( listener.HasCatchedVeryAnyExceptions )
            {
                appCultNodes = null;
                // Only the first exception's type is checked; a missing base node just means
                // nothing has been registered yet, so it is not reported, while any other error is
                // attached to the caller's listener.
                if ( listener.FirstExceptionInfo.TypeName == typeof( InfoNodeNotFoundException ).FullName )
                {
                    listener.RemoveIfNotLinked();
                }
                else
                {
                    yListener.SubExceptionListeners.Add( listener );
                }
            }
            else
            {
                listener.RemoveIfNotLinked();
            }

            if ( appCultNodes != null )
            {
                // Each culture gets its own sub-listener named after it, and the per-culture
                // results are concatenated in the order the store returns the culture nodes.
                foreach ( InfoNodeInfo appCultNodeInfo in appCultNodes )
                {
                    string appCult = appCultNodeInfo.Name;
                    ExceptionListener subListener = yListener.NewSubListener( "GetFixDataPackInfo" + appCult );

                    KnownFixDataPackInfoCollection fixDataPackInfos = GetFixDataPackInfo( appCult, yPartitionName, subListener );
                    fixDataPackInfoCollection.AddRange( fixDataPackInfos );
                }
            }

            return fixDataPackInfoCollection;
        }

        #endregion

        #region Für eine Culture

        /// <summary>
        /// Liefert die Liste aller in Frage kommenden FixDataPackInfos nach
        /// - Culture
        /// - PartitionName
        /// zurück.
        /// </summary>
        public KnownFixDataPackInfoCollection GetFixDataPackInfo(
            string yApplicationCulture, PunctatedFixDataPartitionName yPartitionName,
            ExceptionListener yListener )
        {
            DebugLog.WriteLine( this._logChannel, "Ermittle FixDataPackages für AppCulture {0} und Partition {1}...", yApplicationCulture, yPartitionName.Name );

            ExceptionListener listener = yListener.NewSubListener( "GetKnownFixDataPackInfo" );
            KnownFixDataPackInfoCollection fixDataPackInfos = new KnownFixDataPackInfoCollection();

            // Culture node names are written upper-case and trimmed by SetKnownFixDataPackInfo, so
            // the argument is normalized the same way; for example " de " becomes "DE".
            string appCult = yApplicationCulture.ToUpper().Trim();
            if ( appCult == string.Empty )
            {
                appCult = _defaultCulture;
                DebugLog.WriteLine( _logChannel, "AppCult war leer, nehme daher Default-Culture {0}.", appCult );
            }

            InfoNodePath appCultNodePath = new InfoNodePath( this._basePath, appCult );

            // Read errors are attached under this method's listener; if no node comes back,
            // nothing is added to the result and only a log line is written.
            ExceptionListener getInfoNodeListener = yListener.NewExceptionListenerNotLinked( "GetInfo" );
            InfoNode appCultNode = _infoStore.GetInfoNode( appCultNodePath, getInfoNodeListener );
            if ( getInfoNodeListener.HasCatchedExceptions )
            {
                listener.SubExceptionListeners.Add( getInfoNodeListener );
            }
            else
            {
                getInfoNodeListener.RemoveIfNotLinked();
            }

            if ( appCultNode != null )
            {

                DebugLog.WriteLine( _logChannel, "Der Knoten der AppCulture {0} hat {1} bekannte Partitionen.", appCult, appCultNode.SubNodes.Count );

                foreach ( InfoNode partitionNameNode in appCultNode.SubNodes )
                {
                    PunctatedFixDataPartitionName partitionName = new PunctatedFixDataPartitionName( partitionNameNode.Path.Name );
                    // Only partitions that are sub-partitions of the requested name are examined;
                    // the matching rule itself is in PunctatedFixDataPartitionName.
                    if ( partitionName.IsSubPartitionOf( yPartitionName ) )
                    {
                        DebugLog.WriteLine( _logChannel, "Die Partition {0} ist eine Unterpartition der geforderten Partition {1} und wird nun untersucht...", partitionName.Name, yPartitionName.Name );

                        // Placeholder with no version and an empty file name; it is added to the
                        // result only if the version loop leaves a file name in it.
                        KnownFixDataPackInfo bestFixDataPackInfo = new KnownFixDataPackInfo();
                        bestFixDataPackInfo.PartitionName.Name = partitionName.Name;
                        bestFixDataPackInfo.Version = null;
                        bestFixDataPackInfo.PackageFileName = string.Empty;
                        bestFixDataPackInfo.BecomeKnown = DateTime.MinValue;
                        bestFixDataPackInfo.ApplicationCulture = appCult;

                        DebugLog.WriteLine( _logChannel, "Untersuche nun die {0} Versionen, in denen die Partition {1} bekannt ist ...", partitionNameNode.SubNodes.Count, partitionName.Name );
                        foreach ( InfoNode versionNode in partitionNameNode.SubNodes )
                        {
                            // Version node names that do not parse as a Version are skipped.
                            Version version = null;
                            try
                            {
                                version = new Version( versionNode.Path.Name );
                            }
                            catch
                            {
                                version = null;
                            }
                            if ( version != null )
                            {
                                // Versions compare field by field, so between "1.2" and "1.10" the
                                // latter wins because 10 > 2; a version only becomes the best one
                                // if its node content is a string.
                                if ( ( bestFixDataPackInfo.Version == null )
                                    || ( bestFixDataPackInfo.Version.CompareTo( version ) < 0 ) )
                                {
                                    if ( versionNode.Content.Content is string )
                                    {
                                        bestFixDataPackInfo.Version = version;
                                        bestFixDataPackInfo.PackageFileName = ( string )versionNode.Content.Content;
                                        // Cleared whenever a version becomes the best one, so table
                                        // names from one version are never carried over to another.
                                        bestFixDataPackInfo.AffectedTableNames = new string[ 0 ];

                                        // Version stays set even when the file is missing. The
                                        // partition therefore appears in the result only if the
                                        // file of its highest parsable version with string content
                                        // exists, and an older version whose file exists does not
                                        // take its place.
                                        if ( !File.Exists( Path.Combine( _fixDataDirectory, bestFixDataPackInfo.PackageFileName ) ) )
                                        {
                                            bestFixDataPackInfo.PackageFileName = string.Empty;
                                        }
                                        else if ( versionNode.SubNodes.Count > 0 )
                                        {
                                            foreach ( InfoNode subVersionNode in versionNode.SubNodes )
                                            {
                                                // A child named AffectedTableNames, matched
                                                // case-insensitively, supplies the comma-separated
                                                // table list; empty or blank content leaves the
                                                // empty array.
                                                if ( StringHelpers.EqualsCI( subVersionNode.Path.Name, "AffectedTableNames" ) )
                                                {
                                                    string affectedTableNamesList = subVersionNode.Content.Content as string;
                                                    if ( !affectedTableNamesList.IsNullOrEmptyTrimmed() )
                                                    {
                                                        bestFixDataPackInfo.AffectedTableNames = CommaSeparated.ParseList( affectedTableNamesList );
                                                    }
                                                }

                                                // Every child with string content is tried as a
                                                // date, not only BecomeKnown. Values that fail to
                                                // convert are ignored, and the latest date found is
                                                // kept, starting from DateTime.MinValue.
                                                if ( subVersionNode.Content.Content is string )
                                                {
                                                    string becomeKnownStr = ( string )subVersionNode.Content.Content;
                                                    DateTime becomeKnown = DateTime.MinValue;
                                                    try
                                                    {
                                                        becomeKnown = ( DateTime )XmlHelper.ConvertStringToDataType(
                                                            becomeKnownStr, XMLFormatHint.DateTime, DateTime.MinValue
                                                            );
                                                    }
                                                    catch
                                                    { }
                                                    if ( becomeKnown > bestFixDataPackInfo.BecomeKnown )
                                                    {
                                                        bestFixDataPackInfo.BecomeKnown = becomeKnown;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        DebugLog.WriteLine( _logChannel, "Die neueste bekannte Version der Partition {0} hat die Version {1} und liegt im File {2}.", bestFixDataPackInfo.PartitionName, bestFixDataPackInfo.Version, bestFixDataPackInfo.PackageFileName );
                        // Partitions without an existing package file are left out of the result.
                        if ( bestFixDataPackInfo.PackageFileName != string.Empty )
                        {
                            fixDataPackInfos.Add( bestFixDataPackInfo );
                        }
                        else
                        {
                            DebugLog.WriteLine( _logChannel, "Zu Partition {0} ist kein FileName bekannt, daher wird die Partition nicht in die Ergebnismenge aufgenommen.", partitionName.Name );
                        }
                    }
                    else
                    {
                        DebugLog.WriteLine( _logChannel, "Die Partition {0} ist KEINE Unterpartition der geforderten Partition {1} und wird nun übersprungen.", partitionName.Name, yPartitionName.Name );
                    }
                }
            }
            else
            {
                DebugLog.WriteLine( _logChannel, "Der InfoNode für die Culture {0} war nicht vorhanden.", appCult );
            }

            return fixDataPackInfos;
        }

        #endregion

        #region Einkippen eines FDPs

        /// <summary>
        /// Informiert den KnownFixDataManagers über das Hinzufügen eines
        /// neuen FDPs.
        /// </summary>
        /// <param name="yPackageFileName">Dateiname des FDPs</param>
        /// <param name="yFixDataPackInfo">Die Infos</param>
        /// <returns>
        /// Boolean: Ergebnis.<br />
        /// Liefert TRUE, falls das FDP als bekanntes FDP zugeordnet wurde. Das heißt es ist ein noch
        /// neueres FDP zuvor in die Datenbank eingekippt worden.<br />/
        /// Wird FALSE zurückgeliefert, so war bereits ein neueres Paket bekannt und das übergebene Paket muss daher
        /// nicht zugeordnet werden.
        /// </returns>
        public bool SetKnownFixDataPackInfo( string yPackageFileName, FixDataPackageInfo yFixDataPackInfo, Guid ySessionId, ExceptionListener yListener )
        {
            ExceptionListener listener = yListener.NewSubListener( "SetKnownFixDataPackInfo" );

            DebugLog.WriteLine( _logChannel, "Trage FDP " + yFixDataPackInfo + " aus Datei " + yPackageFileName + " als bekanntes FixDatenPackage ein..." );

            string appCult;

            #region AppCult prüfen und setzen

            // Same normalization as the readers (trim, upper-case, default culture when empty), so
            // entries written here are found by GetFixDataPackInfo.
            appCult = yFixDataPackInfo.ApplicationCulture.Trim().ToUpper();
            if ( appCult == string.Empty )
            {
                appCult = _defaultCulture;
            }

            #endregion

            #region setze PartitionName

            // An empty partition name is stored under "Common".
            string partitionName = yFixDataPackInfo.PartitionName.Name;
            if ( partitionName == string.Empty )
            {
                partitionName = "Common";
            }
            #endregion

            #region Hole den PartitionExtentsNode

            // Path of the partition node below the culture node; the version node is created
            // beneath it.
            InfoNodePath myNodePath = new InfoNodePath( new InfoNodePath( _basePath, appCult ), partitionName );

            ExceptionListener listenerAppCult = yListener.NewExceptionListenerNotLinked( "GetPartitionInfo" );
            InfoNode myNodeWithContent = _infoStore.GetInfoNode( myNodePath, listenerAppCult );

            InfoNode myNodeWithoutContent = null;
            bool add = true;
            // A partition node that is missing or has no content counts as never registered: the
            // lookup errors are dropped and a new entry is written.
            if ( listenerAppCult.HasCatchedVeryAnyExceptions &&
                listenerAppCult.GetCatchedExceptionInfosOfTypes( new Type[] { typeof( InfoNodeNotFoundException ), typeof( InfoNodeNoContentException ) } ).Length != 0 )
            {
                DebugLog.WriteLine( _logChannel, "Knoten " + myNodePath.NodePath + " ist nicht vorhanden." );
                // Knoten wurde noch nie eingekippt...
                add = true;
                myNodeWithContent = null;
                listenerAppCult.RemoveIfNotLinked();
            }
            else
            {
                // Other lookup errors are attached to the method's listener but do not stop the
                // registration.
                if ( listenerAppCult.HasCatchedExceptions )
                {
                    DebugLog.WriteLine( _logChannel, "Fehler beim Abrufen des Nodes " + myNodePath.NodePath + ":\r\n{0}", listenerAppCult );
                    listener.SubExceptionListeners.Add( listenerAppCult );
                }
                else
                {
                    listenerAppCult.RemoveIfNotLinked();
                }
            }

            #endregion
            #region Prüfe Package-SubNode

            // Searches the partition's version nodes for one whose content equals the package file
            // name, ignoring case; only the stored value is trimmed, and the first hit is used.
            if ( myNodeWithContent != null && myNodeWithContent.SubNodes.Count > 0 )
            {
                // Nodes durchsehen, ob nicht schon das File bekannt ist...
                foreach ( InfoNode myNodeWithoutContentFDS in myNodeWithContent.SubNodes )
                {
                    if (
                            myNodeWithoutContentFDS.Content.Content is string &&
                            ( ( string )myNodeWithoutContentFDS.Content.Content ).ToUpper().Trim() == yPackageFileName.ToUpper()
                        )
                    {
                        myNodeWithoutContent = myNodeWithoutContentFDS;
                        add = false; // Bereits bekannt
                        break;
                    }
                }
            }

            #endregion

            #region Prüfe VersionSubNode

            // Only the version node that points to the same file is compared; versions pointing to
            // other files are not consulted here.
            if ( myNodeWithoutContent != null )
            {
                Version searchedVersion = null;

                try
                {
                    searchedVersion = new Version( myNodeWithoutContent.Path.Name );
                }
                catch
                {
                    searchedVersion = null;
                }

                // If the stored version name does not parse, or the incoming version is equal or
                // newer, the old node and its children are deleted and written again. For example,
                // stored 1.0 with incoming 1.0 re-registers, while stored 2.0 with incoming 1.5 is
                // left alone and false is returned.
                if ( ( searchedVersion == null ) || ( yFixDataPackInfo.Version.CompareTo( searchedVersion ) >= 0 ) )
                {
                    add = true;
                    DebugLog.WriteLine( "Knoten " + myNodeWithContent.Path.NodePath + " beinhaltet eine ältere oder gleiche Version (" + searchedVersion + ") und wird daher gelöscht." );
                    // Delete errors go to a standalone listener and are only logged, so they never
                    // reach the caller.
                    ExceptionListener listenerDelete = new ExceptionListener( "DeleteNode" );
                    _infoStore.DeleteNodeWithSubNodesByID( myNodeWithoutContent.NodeId, listenerDelete );
                    if ( listenerDelete.HasCatchedExceptions )
                    {
                        DebugLog.WriteLine( "Fehler beim Löschen von Knoten " + myNodeWithContent.Path.NodePath + ":\r\n" + listenerDelete );
                    }
                }
                else
                {
                    add = false;
                    DebugLog.WriteLine( "Knoten " + myNodeWithContent.Path.NodePath + " beinhaltet eine neuere Version (" + searchedVersion.ToString() + ") und wird daher nicht ersetzt." );
                }
            }
            #endregion
            #region anlegen - durchführen

            // Reached with add true when no node for this file existed or the old one was just
            // deleted.
            if ( add )
            {
                string versionStr = yFixDataPackInfo.Version.ToString();
                if ( versionStr == string.Empty )
                {
                    versionStr = "NullVersion";
                }
                InfoNodePath myNodePathByVersion = new InfoNodePath( myNodePath, versionStr );
                ExceptionListener listenerSetInfo = listener.NewSubListener( "SetInfo" );
                // The version node is written first with the file name as content, then its
                // BecomeKnown child (current local time in XML date format) and AffectedTableNames
                // child (comma-joined list), all under the same session id and listener.
                _infoStore.SetInfo( myNodePathByVersion, yPackageFileName, ySessionId, listenerSetInfo );

                InfoNodePath myNodePathBecomeKnownByVersion = InfoNodePath.CombinePath( myNodePathByVersion, "BecomeKnown" );
                _infoStore.SetInfo( myNodePathBecomeKnownByVersion, XmlHelper.ConvertToString( DateTime.Now, XMLFormatHint.DateTime ), ySessionId, listenerSetInfo );

                InfoNodePath myNodePathTableNamesByVersion = InfoNodePath.CombinePath( myNodePathByVersion, "AffectedTableNames" );
                _infoStore.SetInfo( myNodePathTableNamesByVersion, CommaSeparated.GetList( yFixDataPackInfo.AffectedTableNames ), ySessionId, listenerSetInfo );

                DebugLog.WriteLine( "FDP " + yFixDataPackInfo + " wurde eingespielt." );
            }
            else
            {
                DebugLog.WriteLine( "FDP " + yFixDataPackInfo + " wird nicht eingespielt." );
            }
            #endregion

            // True means an entry was written for the package.
            return add;
        }

        #endregion

        #region Bereinigung von veralteten Einträgen

        /// <summary>
        /// Returns true only if both phases finish without an exception and the listener holds no
        /// errors. Store read errors become exceptions through ThrowIfHasCatchedExceptions and end
        /// the run early, while failed file deletions are only logged.
        /// </summary>
        public bool CleanUpOldEntries( IProgressSink ySink, Progress yProgress, ExceptionListener yListener )
        {
            bool success = false;
            ExceptionListener listener = yListener.NewSubListener( "CleanUpOldEntries" );
            try
            {
                // Provisional range shown while the culture list is loading.
                yProgress.MaxCount = 1000;
                yProgress.Count = 0;
                yProgress.Status = "Lade FixData-Informationen...";
                ySink.SetProgress( yProgress );

                #region Lese die Appcults aus der Datenbank aus

                InfoNodeInfo[] appCultNodes = _infoStore.GetSubNodesFromInfoNode( _basePath, listener );
                listener.ThrowIfHasCatchedExceptions();
                // The two counts before the push match the two phases below; each phase is closed
                // by PopProgressAndIncrement in a finally block, so the progress level is restored
                // even when a phase throws.
                yProgress.MaxCount = 2;
                yProgress.Count = 0;
                yProgress.PushProgress();
                ySink.SetProgress( yProgress );

                #endregion

                // Keys are the trimmed, upper-case full paths of package files referenced by kept
                // entries, and the values are unused; phase two deletes every directory file that
                // is not a key.
                Hashtable fileToFdp = new Hashtable();

                try
                {
                    yProgress.MaxCount = appCultNodes.Length;
                    yProgress.Count = 0;
                    ySink.SetProgress( yProgress );

                    #region Prüfe die Appcults auf veraltete Einträge

                    foreach ( InfoNodeInfo appCultNodeInfo in appCultNodes )
                    {
                        // Each culture and each partition pushes a nested progress level, which is
                        // popped and counted after its loop.
                        yProgress.PushProgressAndSetMinMaxPercent( true );
                        yProgress.Status = "Prüfe ApplicationCulture [" + appCultNodeInfo.Name + "]...";
                        ySink.SetProgress( yProgress );

                        InfoNodeInfo[] parititionNodes = _infoStore.GetSubNodesFromInfoNode( appCultNodeInfo.Path, listener );
                        listener.ThrowIfHasCatchedExceptions();
                        yProgress.MaxCount = parititionNodes.Length;
                        yProgress.Count = 0;
                        ySink.SetProgress( yProgress );
                        foreach ( InfoNodeInfo partitionNodeInfo in parititionNodes )
                        {
                            yProgress.PushProgressAndSetMinMaxPercent( true );
                            yProgress.Status = string.Format( "Prüfe Partition {0}[{1}]", partitionNodeInfo.Name, appCultNodeInfo.Name );
                            ySink.SetProgress( yProgress );

                            #region Lies die Versions aus

                            InfoNodeInfo[] versionNodes = _infoStore.GetSubNodesFromInfoNode( partitionNodeInfo.Path, listener );
                            listener.ThrowIfHasCatchedExceptions();
                            yProgress.MaxCount = versionNodes.Length;
                            yProgress.Count = 0;

                            Version maxVersion = new Version( 0, 0, 0, 0 );
                            // One unparsable version name disables version-based removal for the
                            // whole partition, though entries whose file is missing are still
                            // removed.
                            bool noVersionSortingPossible = false;
                            foreach ( InfoNodeInfo versionNodeInfo in versionNodes )
                            {
                                try
                                {
                                    Version nodeVersion = new Version( versionNodeInfo.Name );
                                    if ( maxVersion.CompareTo( nodeVersion ) < 0 )
                                    {
                                        maxVersion = nodeVersion;
                                    }
                                }
                                catch
                                {
                                    noVersionSortingPossible = true;
                                    DebugLog.WriteLine( _logChannel, "Die Versionsbezeichnung \"{0}\" ist ungültig. Daher kann die Partition \"{1}\" nicht versionsbereinigt werden.", versionNodeInfo.Name, partitionNodeInfo.Name );
                                }
                            }

                            #endregion

                            #region Durchsuche die Versionen nach veralteten FixDataPackages

                            foreach ( InfoNodeInfo versionNodeInfo in versionNodes )
                            {
                                string fileName = _infoStore.GetInfo( versionNodeInfo.Path, "", listener );
                                listener.ThrowIfHasCatchedExceptions();

                                bool delete = false;
                                bool deleteFile = false;

                                if ( !noVersionSortingPossible )
                                {
                                    try
                                    {
                                        Version nodeVersion = new Version( versionNodeInfo.Name );
                                        // Only versions strictly below the maximum are marked;
                                        // entries equal to it are kept.
                                        if ( nodeVersion.CompareTo( maxVersion ) < 0 )
                                        {
                                            delete = true;
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }

                                // Prüfe, ob das FDP bei diesem Paket überhaupt vorhanden ist...
                                string fullfilename = Path.Combine( _fixDataDirectory, fileName );
                                // An entry whose file is missing is removed whatever its version,
                                // and an older entry whose file exists is removed together with
                                // its file. With 1.0, 1.5 and 2.0 all present, the entries and
                                // files of 1.0 and 1.5 go, and 2.0 is recorded as needed.
                                if ( !File.Exists( fullfilename ) )
                                {
                                    delete = true;
                                }
                                else if ( delete )
                                {
                                    DebugLog.WriteLine( _logChannel, "Eintrag zu FDP {0} ist gültig, jedoch die Version {1} ist nicht die aktuelle Version {2}. Das FDP {2} wird gelöscht.", fileName, versionNodeInfo.Name, maxVersion, fullfilename );
                                    deleteFile = true;
                                }
                                else
                                {
                                    DebugLog.WriteLine( _logChannel, "Eintrag zu FDP {0} ist gültig.", fileName );
                                    fileToFdp[ fullfilename.Trim().ToUpper() ] = null;
                                }

                                if ( delete )
                                {
                                    // The full node is loaded so DeleteNodeTree can remove its
                                    // children, such as BecomeKnown and AffectedTableNames, before
                                    // the version node itself.
                                    InfoNode versionNode = _infoStore.GetInfoNode( versionNodeInfo.Path, listener );
                                    listener.ThrowIfHasCatchedExceptions();
                                    DeleteNodeTree( versionNode, listener );
                                    DebugLog.WriteLine( _logChannel, "Eintrag zu FDP {0} gelöscht: {1}", fileName, versionNodeInfo.Path.NodePath );
                                }

                                if ( deleteFile )
                                {
                                    try
                                    {
                                        // A failed delete is logged and the loop carries on with
                                        // the next version.
                                        File.Delete( fullfilename );
                                    }
                                    catch ( Exception ex )
                                    {
                                        DebugLog.WriteLine( _logChannel, "Fehler beim Loschen des Files \"{0}\":\r\n{1}", fullfilename, new ExceptionInfo( ex ) );
                                    }
                                }

                                yProgress.Status = string.Format( "Prüfe Partition {0}[{1}], {2}", partitionNodeInfo.Name, appCultNodeInfo.Name, versionNodeInfo.Name );
                                yProgress.IncrementCount();
                                ySink.SetProgress( yProgress );
                            }
                            #endregion

                            yProgress.PopProgressAndIncrement();
                        }
                        yProgress.PopProgressAndIncrement();
                    }
                    #endregion
                }
                finally
                {
                    yProgress.PopProgressAndIncrement();
                    ySink.SetProgress( yProgress );
                }

                #region Lösche veraltete FixDataPackages, die nicht verwieden sind

                // Phase two: sweep the directory against the paths recorded in phase one.
                yProgress.PushProgress();
                try
                {
                    // Every file in the fix data directory is examined, not only package files,
                    // and any file whose normalized path was not recorded is deleted.
                    string[] fdpFileNames = Directory.GetFiles( _fixDataDirectory );
                    yProgress.MaxCount = fdpFileNames.Length;
                    yProgress.Count = 0;

                    yProgress.Status = "Lösche nicht verwiesene FDPs...";

                    foreach ( string fdpFileName in fdpFileNames )
                    {
                        string fullfilename = Path.Combine( _fixDataDirectory, fdpFileName );
                        // Normalized to the same trimmed, upper-case form as the keys, so the
                        // match ignores case.
                        if ( fileToFdp.ContainsKey( fullfilename.Trim().ToUpper() ) )
                        {
                            DebugLog.WriteLine( _logChannel, "Das FDP {0} wird benötigt.", fdpFileName );
                        }
                        else
                        {
                            DebugLog.WriteLine( _logChannel, "Das FDP {0} wird NICHT benötigt und daher gelöscht!", fdpFileName );

                            try
                            {
                                File.Delete( fullfilename );
                            }
                            catch ( Exception ex )
                            {
                                DebugLog.WriteLine( _logChannel, "Fehler beim Loschen des Files \"{0}\":\r\n{1}", fullfilename, new ExceptionInfo( ex ) );
                            }
                        }

                        yProgress.IncrementCount();
                        ySink.SetProgress( yProgress );
                    }
                }
                finally
                {
                    yProgress.PopProgressAndIncrement();
                    ySink.SetProgress( yProgress );
                }
                #endregion

                success = true;
            }
            catch ( Exception ex )
            {
                // Exceptions from either phase are stored in the listener, and the check below
                // then turns the result into false.
                listener.AddExceptionInfo( new ExceptionInfo( ex ) );
            }
            if ( listener.HasCatchedExceptions )
            {
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Deletes depth-first, children before their parent, each by its path; a null node does
        /// nothing, and errors are added to the listener without stopping the recursion.
        /// </summary>
        private void DeleteNodeTree( InfoNode yNode, ExceptionListener yListener )
        {
            if ( yNode == null )
            {
                return;
            }

            foreach ( InfoNode subNode in yNode.SubNodes )
            {
                DeleteNodeTree( subNode, yListener );
            }
            _infoStore.DeleteNode( yNode.Path, yListener );
        }

        #endregion
    }
}
