using System;
using System.Collections;
using System.Data;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Globalization;
using System.IO;


using CALNETEC.Infos.Store;
using CALNETEC.Infos.Store.SQL;
using CALNETEC.Infos.Store.Remoting;
using CALNETEC.Infos.Store.Remoting.SQL;

using CALNETEC.Subscriptions;

using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;


namespace CALNETEC.Infos.Store{
  /// <summary>
  /// Der InfoStore dient der allgemeinen Informationsablage in einer Datenbanktabelle.
  /// Mit diesem Objekt lassen sich geschachtelte Informationen in einer Baumstruktur
  /// ablegen und in diesem wieder abrufen. Auf diese Art realisiert TradeBook z.B.
  /// das Optionssystem.
  /// </summary>
  public class InfoStore:MarshalByRefObject,Remoting.IInfoStore, Remoting.IInfoStoreAdditionalFunctions, CALNETEC.Subscriptions.ISubscriptionManagerProvider, CALNETEC.Common.SQL.ITransactionManagerProvider, IDisposable
  {
    /// <summary>
    /// One format provider is shared by every numeric SetInfo and GetInfo. Numbers are stored as
    /// text, and writing and parsing with the same provider keeps them readable regardless of the
    /// thread culture of the writer or the reader.
    /// </summary>
    static IFormatProvider _stringToNumberConverter = new CultureInfo("");

    // Instance for the logging of database Actions:
    private SqlActionLogger _sqlActionLogger = new SqlActionLogger();

    /// <summary>
    /// Objekt für den Zugriff auf den SQL Server
    /// </summary>
    private SQL.InfoStoreSql myInfos;

    private CALNETEC.Subscriptions.SubscriptionManager _subscriptionManager;

    private TransactionManager _tman;

    /// <summary>
    /// Gets the sql info store.
    /// </summary>
    /// <value>The info store SQL.</value>
    internal SQL.InfoStoreSql InfoStoreSql {
      get
      {
        return myInfos;
      }
    }
		/// <summary>
		/// Generiert ein Objekt vom Typ InfoStore
		/// </summary>
    /// <param name="yTransactionManager"></param>
		public InfoStore(TransactionManager yTransactionManager, CALNETEC.Subscriptions.SubscriptionManager ySubscriptionManager):base()
		{
      _tman = yTransactionManager;
      _subscriptionManager = ySubscriptionManager;
      // The store passes itself twice. This class implements both provider interfaces, and both
      // fields they rely on are assigned just above, before InfoStoreSql is built.
      myInfos = new CALNETEC.Infos.Store.SQL.InfoStoreSql(this, this);
		}

    #region IDisposable Members

    /// <summary>
    /// Disposes the Instance
    /// </summary>
    public void Dispose(){
      // The null check makes a second Dispose call a no-op for the SQL layer.
      if(myInfos != null)
        this.myInfos.Dispose();

      // After Dispose, every member that reaches myInfos or _tman throws NullReferenceException,
      // so the instance cannot be reused.
      this.myInfos = null;

      this._sqlActionLogger = null;
      this._tman = null;
      this._subscriptionManager = null;
    }

    #endregion

    #region ITransactionManagerProvider Members

    /// <summary>
    /// Erzeugt einen neuen *Serialisierbaren* TransactionsProvider auf den 
    /// von TransactionManager verwalteten Infostore
    /// </summary>
    /// <param name="yDescription">Beschreibung der Transaction</param>
    /// <returns>Der TransactionProvider</returns>
    public TransactionProvider GetSerializableTransactionProvider(string yDescription) {
      return this._tman.GetSerializableTransactionProviderWithDescription(yDescription);
    }

    /// <summary>
    /// Erzeugt einen neuen *Repeatable Read*  TransactionsProvider auf den 
    /// von TransactionManager verwalteten Infostore
    /// </summary>
    /// <param name="yDescription">Beschreibung der Transaction</param>
    /// <returns>Der TransactionProvider</returns>
    public TransactionProvider GetRepeatableReadTransactionProvider(string yDescription) {
      return this._tman.GetRepeatableReadTransactionProviderWithDescription(yDescription);
    }

    /// <summary>
    /// Erzeugt einen neuen *Read Committed*  TransactionsProvider auf den 
    /// von TransactionManager verwalteten Infostore
    /// </summary>
    /// <param name="yDescription">Beschreibung der Transaction</param>
    /// <returns>Der TransactionProvider</returns>
    public TransactionProvider GetReadCommittedTransactionProvider(string yDescription) {
      return this._tman.GetReadCommittedTransactionProviderWithDescription(yDescription);
    }

    #endregion

    #region Cache Informationen

    /// <summary>
    /// Setzt einen Cache-Hinweis für einen Knoten im InfoStore
    /// </summary>
    /// <param name="yInfoPath">Der Pfad</param>
    /// <param name="myListener">Der lokale Exceptionlistener</param>
    /// <returns>Wurde der Cache-Hinweis erfolgreich gesetzt?</returns>
    public bool SetCacheHint(InfoNodePath yInfoPath, ExceptionListener myListener) {
      SqlWorkerSetCacheHint myWorker;
      myWorker = new SqlWorkerSetCacheHint(yInfoPath, this.TransactionManager, this);
      // This succeeds only when the worker run recorded no error and the hint was actually set.
      return myWorker.DoWork(myListener) && myWorker.WorkerReturnWert;
    }

    /// <summary>
    /// Setzt einen Cache-Hinweis für einen Knoten im InfoStore
    /// </summary>
    /// <param name="yInfoPath">Der Pfad</param>
    /// <param name="yTProvider">Der TransactionProvider</param>
    /// <param name="myListener">Der lokale Exceptionlistener</param>
    /// <returns>Wurde der Cache-Hinweis erfolgreich gesetzt?</returns>
    public bool SetCacheHint(InfoNodePath yInfoPath, TransactionProvider yTProvider, ExceptionListener myListener) {
      // A null listener gets a fresh root listener; errors then stay there and are not visible to
      // the caller.
      if(myListener == null)
        myListener = new ExceptionListener("SetCacheHint");
      else
        myListener = myListener.NewSubListener("SetCacheHint");

      bool tReturn = false;

      try{
        tReturn = this.myInfos.SetCacheHint(yInfoPath, yTProvider, myListener);
        // Any error recorded during the call overrides a true result from the SQL layer. The
        // sub-listener is new, so only errors from this call count.
        if(myListener.LastExceptionInfo != null)
          tReturn = false;
      }catch(Exception ex){
        myListener.AddExceptionInfo(new ExceptionInfo(ex));
      }

      return tReturn;
    }

    #endregion

    #region Knotenbasierte Methoden


    /// <summary>
    /// Kopiert einen Knoten samt Inhalt und Kindknoten an einen neuen Pfad im InfoStore.
    /// Gibt TRUE zurück, wenn dabei keine Fehler aufgetreten sind.
    /// </summary>
    /// <param name="ySource">Die Quelle, deren auszulesenden Inhalt anzeigt.</param>
    /// <param name="yDestination">Der Zielpfad, wo das Modul abgelegt werden soll.</param>
    /// <returns></returns>
    public bool CopyNodeToNode(InfoNodePath ySource, InfoNodePath yDestination, Guid ySessionId, ExceptionListener yExListener){
      bool tReturn = false;
      ExceptionInfo myEx = null;

      // There are up to four attempts (i = 0 to 3), each a separate worker run. 100 ms are slept
      // after every failed attempt, so four failures wait 400 ms in total before the result is
      // reported.
      for (int i = 0; i <= 3; i++){
        // Each attempt gets an unlinked listener, so errors from attempts that are later retried
        // do not reach yExListener.
        ExceptionListener extListener = yExListener.NewExceptionListenerNotLinked("CopyNode");

        bool tSuccess = this.CopyNodeToNodeIntern(ySource, yDestination, ySessionId, extListener);
        extListener.RemoveIfNotLinked();

        if (tSuccess){
          tReturn = true; 
          break;
        }
        myEx = extListener.LastExceptionInfo;
        System.Threading.Thread.Sleep(100);
      }
 

      // Only the error of the final attempt is reported; earlier attempts leave no trace on the
      // caller's listener.
      if (!tReturn) 
        yExListener.AddExceptionInfo(myEx);

      return tReturn;
    }



    /// <summary>
    /// Kopiert einen Knoten samt Inhalt und Kindknoten an einen neuen Pfad im InfoStore.
    /// Gibt TRUE zurück, wenn dabei keine Fehler aufgetreten sind.
    /// </summary>
    /// <param name="ySource">Die Quelle, deren auszulesenden Inhalt anzeigt.</param>
    /// <param name="yDestination">Der Zielpfad, wo das Modul abgelegt werden soll.</param>
    /// <returns></returns>
    private bool CopyNodeToNodeIntern(InfoNodePath ySource, InfoNodePath yDestination, Guid ySessionId, ExceptionListener yExListener){
      SqlWorkerCopyNodeToNodeIntern myWorker;
      myWorker = new SqlWorkerCopyNodeToNodeIntern(ySource, yDestination, ySessionId, this.TransactionManager, this);
      return myWorker.DoWork(yExListener) && myWorker.WorkerReturnWert;
    }

    /// <summary>
    /// Kopiert einen Knoten samt Inhalt und Kindknoten an einen neuen Pfad im InfoStore.
    /// Gibt TRUE zurück, wenn dabei keine Fehler aufgetreten sind.
    /// </summary>
    /// <param name="ySource">Die Quelle, deren auszulesenden Inhalt anzeigt.</param>
    /// <param name="yDestination">Der Zielpfad, wo das Modul abgelegt werden soll.</param>
    /// <returns></returns>
    private bool CopyNodeToNodeIntern(InfoNodePath ySource, InfoNodePath yDestination, Guid ySessionId, TransactionProvider yTProvider, ExceptionListener yExListener){
      bool tReturn = false;

      try{
        // Argument order picks the overload. Listener before provider is the recursive copy below;
        // provider before listener is this wrapper. Swapping the two arguments here would make the
        // method call itself without end.
        tReturn = this.CopyNodeToNodeIntern(ySource, yDestination, ySessionId, yExListener, yTProvider);
      }catch(Exception ex){
        yExListener.AddExceptionInfo(new ExceptionInfo(ex));
      }

      return tReturn;
    }

    /// <summary>
    /// Kopiert einen Knoten samt Inhalt und Kindknoten an einen neuen Pfad im InfoStore.
    /// Gibt TRUE zurück, wenn dabei keine Fehler aufgetreten sind.
    /// </summary>
    /// <param name="ySource">Die Quelle, deren auszulesenden Inhalt anzeigt.</param>
    /// <param name="yDestination">Der Zielpfad, wo das Modul abgelegt werden soll.</param>
    /// <returns></returns>
    private bool CopyNodeToNodeIntern(InfoNodePath ySource, InfoNodePath yDestination, Guid ySessionId, ExceptionListener yExListener, TransactionProvider yTransactionProvider){
      bool tReturn = false;
      ExceptionListener extListener = yExListener.NewSubListener("CopyNode");

      System.Guid tGuid = this.myInfos.GetNodeIdFromFullPath(ySource, yTransactionProvider, extListener);
      // The copy only proceeds when the source exists and the lookup recorded no error; otherwise
      // the method returns false and creates nothing.
      if(tGuid != System.Guid.Empty && extListener.LastExceptionInfo == null){
        InfoNodeContentType tNodeContentType = this.myInfos.GetNodeContentType(tGuid, yTransactionProvider, extListener);
        if(extListener.LastExceptionInfo == null){
          byte[] tNodeContent = null;
          // Content is read only for nodes that have it. The type read above is reused when
          // writing the copy.
          if(tNodeContentType != InfoNodeContentTypes.NoContent)
            tNodeContent = this.myInfos.GetNodeContent(tGuid, tNodeContentType, yTransactionProvider, extListener);


          // den Knoten erneuern damit manche Elternknoten auch neu werden.
          System.Guid tNewGuid = this.myInfos.CreateNode(yDestination, ySessionId, SQL.CheckIfExists.On, yTransactionProvider, extListener);

          // Nothing below runs unless the destination node was found or created.
          if(tNewGuid != System.Guid.Empty){
            if(tNodeContentType != InfoNodeContentTypes.NoContent)
              this.myInfos.SetNodeContent(tNewGuid, tNodeContent, tNodeContentType, yTransactionProvider, extListener);
          
            InfoNodeShortInfo[] mySubNodes = this.myInfos.GetSubNodeShortInfos(tGuid, yTransactionProvider, extListener);
            // Success is set once the destination exists. A failing child turns it false, yet the
            // remaining children are still copied.
            tReturn = true;

            for(int i = 0; i < mySubNodes.Length; i++){
              // Children keep their names: source/child is copied to destination/child,
              // recursively for the whole subtree.
              if(!this.CopyNodeToNodeIntern(new InfoNodePath(ySource, mySubNodes[i].Name), new InfoNodePath(yDestination, mySubNodes[i].Name), ySessionId, extListener, yTransactionProvider))
                tReturn = false;
            }
          }
        }
      }

      return tReturn;
    }

    /// <summary>
    /// Befreit einen bestehenden Knoten von seinem Inhalt.
    /// </summary>
    /// <param name="yNodePath">Der Pfad des zu leerenden Objekts.</param>
    public bool ClearNodeContent(InfoNodePath yNodePath, ExceptionListener yListener){
      SqlWorkerClearNodeContent myWorker;
      myWorker = new SqlWorkerClearNodeContent(yNodePath, this.TransactionManager, this);
      return myWorker.DoWork(yListener) && myWorker.WorkerReturnWert;
    }

    /// <summary>
    /// Befreit einen bestehenden Knoten von seinem Inhalt.
    /// </summary>
    /// <param name="yNodePath">Der Pfad des zu leerenden Objekts.</param>
    public bool ClearNodeContent(InfoNodePath yNodePath, TransactionProvider yTProvider, ExceptionListener yListener){
      bool tReturn = false;
      ExceptionListener myExceptionListener = yListener.NewSubListener("ClearNodeContent");

      try{
        System.Guid tNodeId = this.myInfos.GetNodeIdFromFullPath(yNodePath, yTProvider, myExceptionListener);
        // A path that yields no id returns false without clearing anything.
        if(tNodeId != System.Guid.Empty && myExceptionListener.LastExceptionInfo == null){
          if(this.myInfos.DeleteNotUsedChunks(tNodeId, -1, yTProvider, myExceptionListener))
            tReturn = true;
        }
      }catch(Exception ex){
        myExceptionListener.AddExceptionInfo(new ExceptionInfo(ex));
      }

      return tReturn;
    }

    /// <summary>
    /// Verschiebt einen Knoten an einen neuen absoluten Pfad.
    /// </summary>
    /// <param name="ySource">Der Pfad des Quellknotens</param>
    /// <param name="yNewNodePath">Der neue Pfad des Knotens</param>
    /// <param name="ySessionId">Die Session</param>
    /// <param name="yExListener">Der Listener</param>
    /// <returns>TRUE - Verschieben erfolgreich</returns>
    public bool MoveNodeTo(InfoNodePath ySource, InfoNodePath yNewNodePath, Guid ySessionId, ExceptionListener yExListener){
      bool tReturn = false;
      ExceptionInfo myEx = null;

      // This uses the same retry scheme as CopyNodeToNode: four attempts, 100 ms apart, and only
      // the last error is reported.
      for (int i = 0; i <= 3; i++){
        ExceptionListener extListener = yExListener.NewExceptionListenerNotLinked("MoveNode");

        bool tSuccess = this.MoveNodeAbsoluteIntern(ySource, yNewNodePath, ySessionId, extListener);
        extListener.RemoveIfNotLinked();

        if (tSuccess){
          tReturn = true; 
          break;
        }
        myEx = extListener.LastExceptionInfo;
        System.Threading.Thread.Sleep(100);
      }

      if (!tReturn) 
        yExListener.AddExceptionInfo(myEx);

      return tReturn;
    }

    /// <summary>
    /// Gibt die NodeId des Knotens zurück, oder Guid.Empty, wenn der Knoten nicht vorhanden ist.
    /// </summary>
    /// <param name="yInfoPath">Nodepath des Elements.</param>
    /// <returns>Die NodeId des Knotens.</returns>
    public System.Guid GetInfoNodeId(InfoNodePath yInfoPath, ExceptionListener yListener ){
      System.Guid tReturn;
      SqlWorkerGetInfoNodeId myWorker;
      myWorker = new SqlWorkerGetInfoNodeId(yInfoPath, this.TransactionManager, this);
      if(myWorker.DoWork(yListener)) 
        tReturn = myWorker.WorkerReturnWert;
      else 
        tReturn = System.Guid.Empty;
      return tReturn;
    }

    /// <summary>
    /// Gibt die NodeId des Knotens zurück, oder Guid.Empty, wenn der Knoten nicht vorhanden ist.
    /// </summary>
    /// <param name="yInfoPath">Nodepath des Elements.</param>
    /// <returns>Die NodeId des Knotens.</returns>
    public System.Guid GetInfoNodeId(InfoNodePath yInfoPath, TransactionProvider yTProvider, ExceptionListener yListener){
      if(yListener == null)
        yListener = new ExceptionListener("GetInfoNodeId");

      ExceptionListener myListener = yListener.NewSubListener("GetInfoNodeId");

      System.Guid tReturn = System.Guid.Empty;
      try {
        InfoNodePath myPath = yInfoPath;
        Guid tNodeId = System.Guid.Empty;

        tNodeId = this.myInfos.GetNodeIdFromFullPath(myPath, yTProvider, myListener);
        // An error recorded during the lookup discards any id, so Guid.Empty means either not
        // found or failed.
        if(myListener.HasCatchedExceptions == false && tNodeId != Guid.Empty)
          tReturn = tNodeId;
      }catch(Exception ex){
        myListener.AddExceptionInfo(new ExceptionInfo(ex));
      }

      return tReturn;
    }


    /// <summary>
    /// Gibt ein Array aus allen im Infostore gültigen Kindern zurück, die auf der angegebenen Ebene existieren,
    /// </summary>
    /// <param name="yNodeInfo">Wurzel des Objektbaums</param>
    /// <returns>Ein Array aus InfoNodeInfoClasses, welche die Informationen liefern, welche Kinder unter der angegebenen Wurzel existieren.</returns>
    public CALNETEC.Infos.Store.Remoting.InfoNodeInfo[] GetSubNodesFromInfoNode(CALNETEC.Infos.Store.Remoting.InfoNodeInfo yNodeInfo, ExceptionListener myListener){
      return GetSubNodesFromInfoNode(yNodeInfo.Path, myListener);
    }
    /// <summary>
    /// Gibt ein Array aus allen im Infostore gültigen Kindern zurück, die auf der angegebenen Ebene existieren,
    /// </summary>
    /// <param name="yPath">Wurzelknoten des Objektbaums.</param>
    /// <returns>Ein Array aus InfoNodeInfoClasses, welche die Informationen liefern, welche Kinder unter der angegebenen Wurzel existieren.</returns>
    public CALNETEC.Infos.Store.Remoting.InfoNodeInfo[] GetSubNodesFromInfoNode(CALNETEC.Infos.Store.Remoting.InfoNodePath yPath, ExceptionListener yListener){
      SqlWorkerGetSubNodesFromInfoNode myWorker;
      myWorker = new SqlWorkerGetSubNodesFromInfoNode(yPath, this.TransactionManager, this);
      if(myWorker.DoWork(yListener)) 
        return myWorker.WorkerReturnWert;
      return new CALNETEC.Infos.Store.Remoting.InfoNodeInfo[0];
    }


    /// <summary>
    /// Gibt ein Array aus allen im Infostore gültigen Kindern zurück, die auf der angegebenen Ebene existieren,
    /// </summary>
    /// <param name="yPath">Wurzelknoten des Objektbaums.</param>
    /// <returns>Ein Array aus InfoNodeInfoClasses, welche die Informationen liefern, welche Kinder unter der angegebenen Wurzel existieren.</returns>
    public CALNETEC.Infos.Store.Remoting.InfoNodeInfo[] GetSubNodesFromInfoNode(CALNETEC.Infos.Store.Remoting.InfoNodePath yPath, TransactionProvider yTProvider, ExceptionListener yListener){
      if( yListener == null)
        yListener = new ExceptionListener("GetSubNodesFromInfoNode");

      ExceptionListener myListener = yListener.NewSubListener("GetSubNodesFromInfoNode");

      System.Collections.ArrayList tReturn = new ArrayList();
      try{
        System.Guid tGuid;

        // The full root path is not looked up; Guid.Empty is used as the parent id to list the
        // top-level nodes.
        if(yPath.IsFullPath == true && yPath.NodePath == InfoNodePath.RootString)
          tGuid = Guid.Empty;
        else
          tGuid = this.myInfos.GetNodeIdFromFullPath(yPath, yTProvider, myListener);


        if(myListener.LastExceptionInfo == null){
          // && binds tighter than ||, so this reads as "a node was found, or the path is the full
          // root".
          if(tGuid != System.Guid.Empty || yPath.IsFullPath == true && yPath.NodePath == InfoNodePath.RootString){
            InfoNodeShortInfo[] tSubNodes = this.myInfos.GetSubNodeShortInfos(tGuid, yTProvider, myListener);
            if(tSubNodes.Length > 0 && myListener.LastExceptionInfo == null){

              foreach(InfoNodeShortInfo aNode in tSubNodes){
                InfoNodeInfo tInfoNodeInfo = new InfoNodeInfo();
                tInfoNodeInfo.ImportFromShortInfo(aNode);

                // Each child's path is yPath extended by the child's name, so it is built here
                // rather than read from the database.
                InfoNodePath tReturnPath = yPath + new InfoNodePath(tInfoNodeInfo.Name);
                tInfoNodeInfo.Path = tReturnPath;
                tReturn.Add(tInfoNodeInfo);
              }
            }
          }
        }
      }catch(Exception ex){
        myListener.AddExceptionInfo(new ExceptionInfo(ex));
      }

      CALNETEC.Infos.Store.Remoting.InfoNodeInfo[] retInfoNodeInfo;

      // Any error, even after some children were collected, yields an empty array. The result is
      // never null.
      if(myListener.HasCatchedExceptions == false && tReturn.Count > 0){
        retInfoNodeInfo = new CALNETEC.Infos.Store.Remoting.InfoNodeInfo[tReturn.Count];
        tReturn.CopyTo(retInfoNodeInfo);
      }else
        retInfoNodeInfo = new CALNETEC.Infos.Store.Remoting.InfoNodeInfo[0];

      return retInfoNodeInfo;
    }

    /// <summary>
    /// Liest den Knoteninhalts-Typ des Infos aus dem InfoStore aus. 
    /// </summary>
    /// <param name="yPath"></param>
    /// <returns></returns>
    public CALNETEC.Infos.Store.Remoting.InfoNodeContentType GetNodeContentType(CALNETEC.Infos.Store.Remoting.InfoNodePath yPath, ExceptionListener yListener){
      SqlWorkerGetNodeContentType myWorker;
      myWorker = new SqlWorkerGetNodeContentType(yPath, this.TransactionManager, this);
      if(myWorker.DoWork(yListener)) 
        return myWorker.WorkerReturnWert;
      return null;
    }

    /// <summary>
    /// Liest den Knoteninhalts-Typ des Infos aus dem InfoStore aus. 
    /// </summary>
    /// <param name="yPath"></param>
    /// <returns></returns>
    public CALNETEC.Infos.Store.Remoting.InfoNodeContentType GetNodeContentType(CALNETEC.Infos.Store.Remoting.InfoNodePath yPath, TransactionProvider yTProvider, ExceptionListener yListener){
      CALNETEC.Infos.Store.Remoting.InfoNodeContentType tReturn = CALNETEC.Infos.Store.Remoting.InfoNodeContentTypes.UndefinedContent;

      if( yListener == null)
        yListener = new ExceptionListener("GetSubNodesFromInfoNode");

      ExceptionListener myListener = yListener.NewSubListener("GetSubNodesFromInfoNode");

      try{
        System.Guid tGuid = this.myInfos.GetNodeIdFromFullPath(yPath, yTProvider, myListener);
        if(tGuid != System.Guid.Empty && myListener.LastExceptionInfo == null){
          // A separate listener is used, so only errors from the type query decide whether its
          // result is taken.
          ExceptionListener myNodeContentTypeListener = myListener.NewSubListener("GetNodeContentType");
          CALNETEC.Infos.Store.Remoting.InfoNodeContentType tContentType = this.myInfos.GetNodeContentType(tGuid, yTProvider, myNodeContentTypeListener);
          if(myNodeContentTypeListener.LastExceptionInfo == null)
            tReturn = tContentType;
        }
        // A missing node records InfoNodeNotFoundException and returns UndefinedContent, never
        // null. The worker treats only null as a failed result, so the recorded error is what
        // makes its run fail.
        if(tGuid == Guid.Empty){
          myListener.AddExceptionInfo(new ExceptionInfo(new CALNETEC.Infos.Store.Remoting.InfoNodeNotFoundException(yPath)));
        }
      }catch(Exception ex){
        myListener.AddExceptionInfo(new ExceptionInfo(ex));
        tReturn = CALNETEC.Infos.Store.Remoting.InfoNodeContentTypes.UndefinedContent;
      }
      return tReturn;
    }

    /// <summary>
    /// Gibt den Inhalt eines InfoNodes zurück. Hierbei kann man sich die 
    /// Information geben lassen, welcher Typ (BYTE[], double, int, bool, 
    /// decimal, int64, guid, ISerializable Object oder DataSet) im Datenfeld 
    /// gespeichert ist.
    /// </summary>
    /// <param name="yInfoPath"></param>
    public CALNETEC.Infos.Store.Remoting.InfoNodeContent GetInfo(CALNETEC.Infos.Store.Remoting.InfoNodePath yInfoPath, ExceptionListener yExListener ){

      SqlWorkerGetInfo myWorker;
      myWorker = new SqlWorkerGetInfo(yInfoPath, this.TransactionManager, this);
      if(myWorker.DoWork(yExListener)) 
        return myWorker.WorkerReturnWert;
      return null;
    }

    /// <summary>
    /// Gibt den Inhalt eines InfoNodes zurück. Hierbei kann man sich die 
    /// Information geben lassen, welcher Typ (BYTE[], double, int, bool, 
    /// decimal, int64, guid, ISerializable Object oder DataSet) im Datenfeld 
    /// gespeichert ist.
    /// </summary>
    /// <param name="yInfoPath"></param>
    public CALNETEC.Infos.Store.Remoting.InfoNodeContent GetInfo(CALNETEC.Infos.Store.Remoting.InfoNodePath yInfoPath, TransactionProvider yTProvider, ExceptionListener yListener ){
      CALNETEC.Infos.Store.Remoting.InfoNodeContent tInfoNodeContent = null;

      ExceptionListener myListener = yListener.NewSubListener("GetInfo");
      try{
        ExceptionListener myListenerGetNodeIdFromFullPath = myListener.NewSubListener("GetInfoNodeId");
        Guid tNodeId = this.myInfos.GetNodeIdFromFullPath(yInfoPath, yTProvider, myListenerGetNodeIdFromFullPath);
        
        // Only the id is checked here; errors from the lookup itself stay on their own
        // sub-listener.
        if (tNodeId != Guid.Empty){
          ExceptionListener myListenerGetInfoStoreSqlNodeContent = myListener.NewSubListener("GetInfoStoreSqlNodeContent");
          InfoStoreSql.InfoStoreSqlNodeContent tNodeContent = this.myInfos.GetInfoStoreSqlNodeContent(tNodeId, yTProvider, myListenerGetInfoStoreSqlNodeContent);

          if(myListenerGetInfoStoreSqlNodeContent.HasCatchedExceptions == false){
            // A node with zero chunks has no content: InfoNodeNoContentException is recorded and
            // null is returned.
            if(tNodeContent.Chunks > 0){
              ExceptionListener myListenerGetContentFromBytes = myListener.NewSubListener("GetContentFromBytes");
              object tObject = CALNETEC.Infos.Store.Remoting.InfoNodeContent.GetContentFromBytes(tNodeContent.Content, tNodeContent.ContentType, myListenerGetContentFromBytes);

              if(myListenerGetContentFromBytes.HasCatchedExceptions == false){
                tInfoNodeContent = new CALNETEC.Infos.Store.Remoting.InfoNodeContent(tObject, tNodeContent.ContentType, tNodeContent.ByteLen, tNodeContent.Chunks);
              }
            }else{
              Exception ex = new CALNETEC.Infos.Store.Remoting.InfoNodeNoContentException(tNodeId);
              myListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
          }
        }else{
          Exception ex = new CALNETEC.Infos.Store.Remoting.InfoNodeNotFoundException(yInfoPath);
          myListener.AddExceptionInfo(new ExceptionInfo(ex));
        }


      }catch(Exception ex){
        myListener.AddExceptionInfo(new ExceptionInfo(ex));
      }

      // null is returned on every failure path, so a non-null result always has at least one
      // chunk.
      return tInfoNodeContent;
    }

    /// <summary>
    /// Löscht einen Node per NodeId
    /// </summary>
    /// <param name="yNodeId">NodeId des zu löschenden Knotens</param>
    /// <param name="yExListener">Meldungen beim Löschen</param>
    /// <returns>TRUE - Löschen erfolgreich</returns>
    public bool DeleteNode(Guid yNodeId, ExceptionListener yExListener){
      SqlWorkerDeleteNodeByNodeId myWorker;
      myWorker = new SqlWorkerDeleteNodeByNodeId(yNodeId, this.TransactionManager, this);
      return myWorker.DoWork(yExListener) && myWorker.WorkerReturnWert;
    }

    /// <summary>
    /// Privater Aufrufer
    /// </summary>
    private bool DeleteNodeByNodeId(Guid yNodeId, TransactionProvider yTProvider, ExceptionListener yExListener){
      bool tReturn = false;


      ExceptionListener extListener = yExListener.NewSubListener("DeleteNode");
      // DeleteNode(Guid, listener, provider) is the checking delete inside yTProvider. The (Guid,
      // listener) overload would start a separate worker instead.
      if(this.DeleteNode(yNodeId, extListener, yTProvider) && extListener.LastExceptionInfo == null)
          tReturn = true;
      else
          tReturn = false;

      return tReturn;
    }

    /// <summary>
    /// Löscht einen InfoNode aus dem InfoStore. Existiert der Knoten nicht, 
    /// so wird false geliefert.
    /// </summary>
    /// <param name="yNodePath">NodePath des zu löschenden Objekts</param>
    /// <returns>True, wenn der Knoten gelöscht werden konnte, false wenn nicht. 
    /// Hat der Knoten noch Kinder, so kann er auch nicht gelöscht werden. Er 
    /// muss also Kinderlos sein.</returns>
    public bool DeleteNode(InfoNodePath yNodePath, ExceptionListener yExListener){
      SqlWorkerDeleteNode myWorker;
      myWorker = new SqlWorkerDeleteNode(yNodePath, this.TransactionManager, this);
      return myWorker.DoWork(yExListener) && myWorker.WorkerReturnWert;
    }


    /// <summary>
    /// Aufrufer mit TransactionProvider
    /// </summary>
    public bool DeleteNode(InfoNodePath yNodePath, TransactionProvider yTProvider, ExceptionListener yExListener){
      bool tReturn = false;


      ExceptionListener extListener = yExListener.NewSubListener("DeleteNode");
      // The same argument-order rule applies here. (path, listener, provider) is the overload that
      // looks up and deletes. Passing the provider before the listener would call this method
      // again.
      if(this.DeleteNode(yNodePath, extListener, yTProvider) && extListener.LastExceptionInfo == null)
          tReturn = true;
      else
          tReturn = false;

      return tReturn;
    }

    /// <summary>
    /// Löscht einen InfoNode aus dem InfoStore. Existiert der Knoten nicht, 
    /// so wird false geliefert.
    /// </summary>
    /// <param name="yNodeId">NodeId des zu löschenden Objekts</param>
    /// <returns>True, wenn der Knoten gelöscht werden konnte, false wenn nicht</returns>
    public bool DeleteNode(System.Guid yNodeId, ExceptionListener yExListener, TransactionProvider yTransactionProvider){
      ExceptionListener myListener = yExListener.NewSubListener("DeleteNode");
      bool tReturn = false;

      try{
        // A node that still has sub-nodes is refused with InfoNodeSubNodesExistException;
        // DeleteNodeWithSubNodes removes a whole subtree.
        if(!this.myInfos.SubNodesExist(yNodeId, yTransactionProvider, myListener) && myListener.LastExceptionInfo == null){
          // Chunks are removed before the node itself. Each step runs only if the previous one
          // succeeded without an error entry.
          if(this.myInfos.DeleteNotUsedChunks(yNodeId, -1, yTransactionProvider, myListener) && myListener.LastExceptionInfo == null){
            if(this.myInfos.DeleteNode(yNodeId, yTransactionProvider, myListener) && myListener.LastExceptionInfo == null)
              tReturn = true;
          }
        }else{
          myListener.AddExceptionInfo(new ExceptionInfo(new CALNETEC.Infos.Store.Remoting.InfoNodeSubNodesExistException(yNodeId)));
        }
      }catch(Exception ex){
        myListener.AddExceptionInfo(new ExceptionInfo(ex));
      }
      return tReturn;
    }


    /// <summary>
    /// Löscht einen InfoNode aus dem InfoStore. Existiert der Knoten nicht, 
    /// so wird false geliefert.
    /// </summary>
    /// <param name="yNodePath">NodePath des zu löschenden Objekts</param>
    /// <returns>True, wenn der Knoten gelöscht werden konnte, false wenn nicht</returns>
    public bool DeleteNode(InfoNodePath yNodePath, ExceptionListener yExListener, TransactionProvider yTransactionProvider){
      ExceptionListener myListener = yExListener.NewSubListener("DeleteNode");
      bool tReturn = false;

      try{
        Guid tNodeId = this.myInfos.GetNodeIdFromFullPath(yNodePath, yTransactionProvider, myListener);
        // Only a found node is passed on; a missing path returns false.
        if(tNodeId != System.Guid.Empty && myListener.LastExceptionInfo == null){
          if(this.DeleteNode(tNodeId, myListener, yTransactionProvider) && myListener.LastExceptionInfo == null)
            tReturn = true;
        }
      }catch(Exception ex){
        myListener.AddExceptionInfo(new ExceptionInfo(ex));
      }
      return tReturn;
    }

    /// <summary>
    /// Löscht einen InfoNode aus dem InfoStore. Dabei wird der angegebene Knoten
    /// auch gelöscht, wenn er Kinder besitzt.
    /// </summary>
    /// <param name="yNodePath">NodePath des zu löschenden Objekts</param>
    /// <returns>True, wenn der Knoten gelöscht werden konnte, false wenn nicht. 
    /// Hier wird alles gelöscht, was mit diesem Knoten zu tun hatte.</returns>
    public bool DeleteNodeWithSubNodes(InfoNodePath yNodePath, ExceptionListener yListener){
      SqlWorkerDeleteNodeWithSubNodes myWorker;
      myWorker = new SqlWorkerDeleteNodeWithSubNodes(yNodePath, this.TransactionManager, this);
      return myWorker.DoWork(yListener) && myWorker.WorkerReturnWert;
    }



    /// <summary>
    /// Löscht einen InfoNode aus dem InfoStore. Dabei wird der angegebene Knoten
    /// auch gelöscht, wenn er Kinder besitzt.
    /// </summary>
    /// <param name="yNodePath">NodePath des zu löschenden Objekts</param>
    /// <returns>True, wenn der Knoten gelöscht werden konnte, false wenn nicht. 
    /// Hier wird alles gelöscht, was mit diesem Knoten zu tun hatte.</returns>
    public bool DeleteNodeWithSubNodes(InfoNodePath yNodePath, TransactionProvider yTProvider, ExceptionListener yListener){
      bool tReturn = false;

      ExceptionListener myListener = yListener.NewSubListener("DeleteNodeWithSubNodes");
      try{
        Guid tGuid = this.InfoStoreSql.GetNodeIdFromFullPath(yNodePath, yTProvider, myListener);
        // A recorded lookup error is turned into an exception, so it skips the delete and ends in
        // the catch.
        myListener.ThrowIfHasCatchedExceptions();

        // A missing path is not an error here; tReturn simply stays false.
        if(tGuid != Guid.Empty){
          tReturn = this.DeleteNodeWithSubNodesByID(tGuid, yTProvider, myListener);
        }
      }catch(Exception ex){
        myListener.AddExceptionInfo(new ExceptionInfo(ex));
      }

      // Errors recorded anywhere below force false, even if a step reported success.
      if(myListener.HasCatchedExceptions)
        tReturn = false;

      return tReturn;
    }
    /// <summary>
    /// Löscht einen InfoNode aus dem InfoStore. Dabei wird der angegebene Knoten
    /// auch gelöscht, wenn er Kinder besitzt.
    /// </summary>
    /// <param name="yNodeID">NodeID des zu löschenden Objekts und der direkten Kinder</param>
    /// <returns>True, wenn der Knoten gelöscht worden ist. Hier wird alles gelöscht.</returns>
    public bool DeleteNodeWithSubNodesByID(System.Guid yNodeID, ExceptionListener yListener){
      SqlWorkerDeleteNodeWithSubNodesByID myWorker;
      myWorker = new SqlWorkerDeleteNodeWithSubNodesByID(yNodeID, this.TransactionManager, this);
      return myWorker.DoWork(yListener) && myWorker.WorkerReturnWert;
    }

    /// <summary>
    /// Löscht einen InfoNode aus dem InfoStore. Dabei wird der angegebene Knoten
    /// auch gelöscht, wenn er Kinder besitzt.
    /// </summary>
    /// <param name="yNodeID">NodeID des zu löschenden Objekts und der direkten Kinder</param>
    /// <returns>True, wenn der Knoten gelöscht worden ist. Hier wird alles gelöscht.</returns>
    public bool DeleteNodeWithSubNodesByID(System.Guid yNodeID, TransactionProvider yTProvider, ExceptionListener yListener){
      // Guid.Empty stands for the root here. GetSubNodesFromInfoNode passes Guid.Empty to
      // GetSubNodeShortInfos to list the top-level nodes. Without this guard, an empty id would
      // list those nodes and recurse into each of them. An empty id returns false without
      // recording anything on the listener.
      if(yNodeID == System.Guid.Empty)
        return false;

      bool tReturn = false;

      ExceptionListener myListener = yListener.NewSubListener("DeleteNodeWithSubNodes");
      try{
        // The local array named myInfos hides the field of the same name. In this method SQL calls
        // therefore go through the InfoStoreSql property, and myInfos.X resolves to the array.
        InfoNodeShortInfo[] myInfos = this.InfoStoreSql.GetSubNodeShortInfos(yNodeID, yTProvider, myListener);
        myListener.ThrowIfHasCatchedExceptions();

        // Erst die Kinder entfernen, danach den Knoten selbst
        tReturn = true;
        foreach(InfoNodeShortInfo myInfo in myInfos){
            // Children are deleted depth-first before their parent, because DeleteNode(Guid, ...)
            // refuses a node that still has sub-nodes. Once tReturn is false, the && skips the
            // remaining recursive calls, so later siblings stay in place.
            tReturn = tReturn && DeleteNodeWithSubNodesByID(myInfo.ID, yTProvider, myListener);
            // A recorded error is turned into an exception, so the loop stops at the first failing
            // child. The catch below records it, and the check after it forces false.
            myListener.ThrowIfHasCatchedExceptions();
        };

        // This is the checking overload. It runs SubNodesExist, chunk removal and node deletion in
        // that order, so it only succeeds when every child above was removed.
        tReturn = tReturn && this.DeleteNode(yNodeID, myListener, yTProvider);
      }catch(Exception ex){
        myListener.AddExceptionInfo(new ExceptionInfo(ex));
      }

      if(myListener.HasCatchedExceptions)
        tReturn = false;


      return tReturn;
    }


    /// <summary>
    /// Ändert den Namen des Knoten
    /// </summary>
    /// <param name="ySource">Der Pfad des Quellknotens</param>
    /// <param name="yNewNodeName">Der neue Name des Knoten</param>
    /// <param name="yExListener">Der Listener</param>
    /// <returns>TRUE - Umbenennung erfolgreich</returns>
    public bool RenameNode(InfoNodePath ySource, string yNewNodeName, ExceptionListener yExListener){
      SqlWorkerRenameNode myWorker;
      myWorker = new SqlWorkerRenameNode(ySource, yNewNodeName, this.TransactionManager, this);
      return myWorker.DoWork(yExListener) && myWorker.WorkerReturnWert;
    }

    /// <summary>
    /// Ändert den Namen des Knoten
    /// </summary>
    /// <param name="ySource">Der Pfad des Quellknotens</param>
    /// <param name="yNewNodeName">Der neue Name des Knoten</param>
    /// <param name="yExListener">Der Listener</param>
    /// <param name="yTransactionProvider">TransactionProvider</param>
    /// <returns>TRUE - Umbenennung erfolgreich</returns>
    public bool RenameNode(InfoNodePath ySource, string yNewNodeName, ExceptionListener yExListener, TransactionProvider yTransactionProvider){
      bool tReturn = false;
      try{
        ExceptionListener myExceptionListener = yExListener.NewSubListener("RenameNode");
        System.Guid tSourceGuid = this.myInfos.GetNodeIdFromFullPath(ySource, yTransactionProvider, myExceptionListener);

        if(myExceptionListener.LastExceptionInfo == null && tSourceGuid != System.Guid.Empty){
          // The new name is checked among the siblings first. A node already at parent plus new
          // name blocks the rename with InfoNodeAlreadyExistsException.
          System.Guid tDestGuid = this.myInfos.GetNodeIdFromFullPath(ySource.ParentNodePath + yNewNodeName, yTransactionProvider, myExceptionListener);
          if(tDestGuid == System.Guid.Empty && myExceptionListener.LastExceptionInfo == null){

            if(this.myInfos.RenameNode(tSourceGuid, yNewNodeName, yTransactionProvider, myExceptionListener) && myExceptionListener.LastExceptionInfo == null)
              tReturn = true;
          }else if(tDestGuid != System.Guid.Empty)
            yExListener.AddExceptionInfo(new ExceptionInfo(new InfoNodeAlreadyExistsException(ySource.ParentNodePath + yNewNodeName)));
        }
      }catch(Exception ex){
        yExListener.AddExceptionInfo(new ExceptionInfo(ex));
      }
      return tReturn;
    }


    /// <summary>
    /// Liefert den aktuell ausgelesenen InfoNode vollständig zurück. Auch Kinderknoten
    /// müssen mit dieser Selektion gelesen werden, womit diese Abfrage recht komplex ausfällt.
    /// </summary>
    /// <param name="yPath">Der Infopath. Wird kein RootKnoten angegeben, so wird kein Inhalt zurückgeliefert</param>
    /// <param name="yListener">Der Exceptionlistener</param>
    /// <returns>Der angeforderte InfoNode</returns>
    public CALNETEC.Infos.Store.Remoting.InfoNode GetInfoNode(CALNETEC.Infos.Store.Remoting.InfoNodePath yPath, CALNETEC.Common.Exceptions.ExceptionListener yListener){
      SqlWorkerGetInfoNode myWorker;
      myWorker = new SqlWorkerGetInfoNode(yPath, this.TransactionManager, this);
      if(myWorker.DoWork(yListener)) 
        return myWorker.WorkerReturnWert;
      return null;
    }


    /// <summary>
    /// Liefert den aktuell ausgelesenen InfoNode vollständig zurück. Auch Kinderknoten
    /// müssen mit dieser Selektion gelesen werden, womit diese Abfrage recht komplex ausfällt.
    /// </summary>
    /// <param name="yPath">Der Infopath. Wird kein RootKnoten angegeben, so wird kein Inhalt zurückgeliefert</param>
    /// <param name="yListener">Der Exceptionlistener</param>
    /// <returns>Der angeforderte InfoNode</returns>
    public CALNETEC.Infos.Store.Remoting.InfoNode GetInfoNode(CALNETEC.Infos.Store.Remoting.InfoNodePath yPath, TransactionProvider yTProvider, ExceptionListener yListener){
      CALNETEC.Infos.Store.Remoting.InfoNode tReturn = null;

      ExceptionListener myListener = yListener.NewSubListener("GetNodeIdFromFullPath");
      try{
        Guid tSelfId = this.myInfos.GetNodeIdFromFullPath(yPath, yTProvider, myListener);

        // The same root rule applies: for the root path an empty id is accepted, and the tree
        // below the root is read.
        if((tSelfId != Guid.Empty || yPath.NodePath == InfoNodePath.RootPath.NodePath) && myListener.HasCatchedExceptions == false){

          ExceptionListener myListenerNodeTreeWithContent = yListener.NewSubListener("GetNodeTreeWithContent");
          // One call fetches the node with all descendants and their content. FillNodeTree then
          // builds the InfoNode objects without further database access.
          NodeInfoWithContent myNodeWithContent = this.myInfos.GetNodeTreeWithContent(tSelfId, yTProvider, myListenerNodeTreeWithContent);

          if(myNodeWithContent != null && myListenerNodeTreeWithContent.HasCatchedExceptions == false){
            tReturn = new CALNETEC.Infos.Store.Remoting.InfoNode();

            // um die Inhalt aus den Infos wieder auszulesen, müssen wir eine Rekursive Funktion aufrufen. Allerdings ist 
            // hier der Listener von Bedeutung. Deshalb den programmflussbedingten Listener neu basteln
            ExceptionListener myFillTreeExListener = yListener.NewSubListener("FillTree");
            this.FillNodeTree(tReturn, myNodeWithContent, yPath, myFillTreeExListener);

            // An error anywhere in the tree discards the whole result instead of returning a
            // partial tree.
            if(myFillTreeExListener.HasCatchedExceptions == true)
              tReturn = null;

          }
        }else{
          // Not-found is recorded directly on the caller's listener, not on the lookup
          // sub-listener.
          Exception ex = new CALNETEC.Infos.Store.Remoting.InfoNodeNotFoundException(yPath);
          yListener.AddExceptionInfo(new ExceptionInfo(ex));
        }
      }catch(Exception ex){
        myListener.AddExceptionInfo(new ExceptionInfo(ex));
      }

      return tReturn;
    }

    /// <summary>
    /// Delegiert die Daten in die InfoStore-Struktur
    /// </summary>
    /// <param name="yPath">Der Absolutpfad wohin die Daten gelegt werden sollen.</param>
    /// <param name="yNode">Die auszulegenden Daten</param>
    /// <returns>TRUE - das Schreiben verlief erfolgreich</returns>
    public bool SetInfoNode(CALNETEC.Infos.Store.Remoting.InfoNodePath yPath, CALNETEC.Infos.Store.Remoting.InfoNode yNode, Guid ySessionId, CALNETEC.Common.Exceptions.ExceptionListener yListener){
      SqlWorkerSetInfoNode myWorker;
      myWorker = new SqlWorkerSetInfoNode(yPath, yNode, ySessionId, this.TransactionManager, this);
      return myWorker.DoWork(yListener) && myWorker.WorkerReturnWert;
    }

    /// <summary>
    /// Delegiert die Daten in die InfoStore-Struktur
    /// </summary>
    /// <param name="yPath">Der Absolutpfad wohin die Daten gelegt werden sollen.</param>
    /// <param name="yNode">Die auszulegenden Daten</param>
    /// <returns>TRUE - das Schreiben verlief erfolgreich</returns>
    public bool SetInfoNode(CALNETEC.Infos.Store.Remoting.InfoNodePath yPath, CALNETEC.Infos.Store.Remoting.InfoNode yNode, Guid ySessionId, TransactionProvider yTProvider, ExceptionListener yListener){
      bool tReturn = false;

      try{
        // Content is turned into bytes by the converter matching its type before the node is
        // written.
        byte[] tBytes = InfoNodeContent.SetContentToBytes(yNode.Content.Content, yNode.Content.Type, yListener);
        tReturn = this.SetInfoIntern(yPath, tBytes, yNode.Content.Type, ySessionId, yListener, yTProvider);

        CALNETEC.Infos.Store.Remoting.InfoNode myNode;
        CALNETEC.Infos.Store.Remoting.InfoNodePath myNodePath;

        // then recursively add the other nodes
        foreach(CALNETEC.Infos.Store.Remoting.InfoNode aNode in yNode.SubNodes){
          myNode = aNode;
          // Sub-node paths are relative: each one is appended to yPath.
          myNodePath = yPath + myNode.Path;
          // A failing sub-node sets false, but its siblings are still written.
          if(!this.SetInfoNode(myNodePath, myNode, ySessionId, yTProvider, yListener))
            tReturn = false;
        }
      }catch(Exception ex){
        yListener.AddExceptionInfo(new ExceptionInfo(ex));
        tReturn = false;
      }

      return tReturn;
    }

    /// <summary>
    /// Befüllt den Infonode
    /// </summary>
    /// <param name="yNode">Der zu befüllende Knoten</param>
    /// <param name="yNodeWithContent">Der Content</param>
    /// <param name="yPath">Der Pfad des Knoten</param>
    /// <param name="yListener">Der Exceptionlistener</param>
    private void FillNodeTree(CALNETEC.Infos.Store.Remoting.InfoNode yNode, CALNETEC.Infos.Store.Remoting.SQL.NodeInfoWithContent yNodeWithContent, CALNETEC.Infos.Store.Remoting.InfoNodePath yPath, CALNETEC.Common.Exceptions.ExceptionListener yListener){
      ExceptionListener myListener = yListener.NewSubListener("FillNodeTree");

      // als erstes mal den Pfad holen
      yNode.Path = yPath;

      InfoNodeContentType tNodeContentType;
      // jetzt noch Content einfüllen
      if(yNodeWithContent.Content != null && yNodeWithContent.ContentType != InfoNodeContentTypes.NoContent.Type){
        object tContentObject;
        tContentObject = InfoNodeContent.GetContentFromBytes(yNodeWithContent.Content,new InfoNodeContentType(yNodeWithContent.ContentType), myListener);
        if(tContentObject != null && myListener.HasCatchedExceptions == false){
          int tChunksLen = 0;
          int tChunks = 0;

          // The reported size is summed over the content chunks. For example, chunks of 8000 and
          // 200 bytes give a length of 8200 and a chunk count of 2.
          foreach(NodeInfoContent myContent in yNodeWithContent.ContentCollection){
            tChunks ++;
            tChunksLen += myContent.Content.Length;
          }

          tNodeContentType = new InfoNodeContentType(yNodeWithContent.ContentType);
          yNode.Content = new InfoNodeContent(tContentObject, tNodeContentType, tChunksLen, tChunks);
        }
      }else{
        // Nodes without content get an explicit NoContent object with zero length and zero chunks,
        // so Content is set for them too.
        yNode.Content = new InfoNodeContent(null, CALNETEC.Infos.Store.Remoting.InfoNodeContentTypes.NoContent, 0, 0);
      }

      // jetzt noch die Guid festsetzen
      yNode.NodeId = yNodeWithContent.NodeId;

      // nun für jeden Kindknoten eine Kinstruktur erstellen
      foreach(NodeInfoWithContent aNode in yNodeWithContent.SubNodes){
        CALNETEC.Infos.Store.Remoting.InfoNode mySubNode = new CALNETEC.Infos.Store.Remoting.InfoNode();

        // den Kindknoten zu den Kindknoten des vorherigen hinzufügen
        yNode.SubNodes.Add(mySubNode);

        // Child paths are built from the parent path and the child's name.
        CALNETEC.Infos.Store.Remoting.InfoNodePath myPath = new InfoNodePath(yPath, aNode.Name);

        // The sub-listener is passed down, so errors nest one level per tree depth below
        // "FillNodeTree".
        this.FillNodeTree(mySubNode,aNode,myPath, myListener);
      }
    }
    #endregion

    #region Settings Methoden
    /// <summary>
    /// Liest einen Datenstring aus der InfoStore Datenbank aus. steht kein Datensatz in der Datenbank, so wird der
    /// als Parameter 2 angegebenen Datenstring zurückgegeben.  
    /// </summary>
    /// <param name="yInfoPath">Der Pfad der den anzufragenden Datensatz festlegt.</param>
    /// <param name="yDefaultValue">Der zurückzugebende Wert, falls kein Datensatz gefunden wird.</param>
    /// <returns>Der Wert des in der InfoStore Datenbank stehenden Datenstrings, falls einer vorhanden ist.</returns>
    public string GetInfo(InfoNodePath yInfoPath, string yDefaultValue, ExceptionListener yListener){
      ExceptionListener myListener = yListener.NewSubListener("GetInfoString");
      // The default goes through the same UTF-16 encoding as stored content, so a missing node
      // decodes back to yDefaultValue.
      byte[] tInfoValue = System.Text.Encoding.Unicode.GetBytes(yDefaultValue);
      byte[] tInfoResult = this.GetInfoInternal(yInfoPath, InfoNodeContentTypes.StringContent, tInfoValue, myListener);

      string tReturn = string.Empty;

      // The one-byte array {0} is the marker that SetInfo(string) writes for an empty value. It
      // cannot be real text: UTF-16 uses two bytes per character, so every stored character takes
      // at least two bytes.
      if(tInfoResult != null && tInfoResult.Length == 1 && tInfoResult[0] == 0 && myListener.LastExceptionInfo == null)
        tReturn = String.Empty;
      else
        tReturn = System.Text.Encoding.Unicode.GetString(tInfoResult);

      return tReturn;
    }

    /// <summary>
    /// Dient dem Schreiben eines neuen typisierten string Wertes in die InfoStore Datenbank.
    /// </summary>
    /// <param name="yInfoPath">Der Pfad des neuen Datensatzes.</param>
    /// <param name="yValue">Der zu schreibende OriginalWert.</param>
    /// <param name="myListener">Der lokale Exceptionlistener</param>
    /// <returns>TRUE, wenn die Aktion erfolgreich abgeschlossen wurde.</returns>
    public bool SetInfo(InfoNodePath yInfoPath, string yValue, Guid ySessionId, ExceptionListener myListener){
      if(myListener == null)
        myListener = new ExceptionListener("SetInfo");

      byte[] tInfoValue = System.Text.Encoding.Unicode.GetBytes(yValue);

      // leerer String benötigt sonst Fehler
      if(yValue == String.Empty){
        // One zero byte is stored in place of an empty string, and GetInfo(string) maps it back to
        // String.Empty. For example, "ab" is stored as four bytes, while an empty value is stored
        // as {0}.
        tInfoValue = new byte[1];
        tInfoValue[0] = 0;
      }

      return this.SetInfo(yInfoPath, tInfoValue, InfoNodeContentTypes.StringContent, ySessionId, myListener);
    }


    /// <summary>
    /// Liest einen binären Datenstrom aus der InfoStore Datenbank aus. steht kein Datensatz in der Datenbank, so wird der
    /// als Parameter 2 angegebene binäre Datenstrom zurückgegeben.  
    /// </summary>
    /// <param name="yInfoPath">Der Pfad der den anzufragenden Datensatz festlegt.</param>
    /// <param name="yDefaultValue">Der zurückzugebende Wert, falls kein Datensatz gefunden wird.</param>
    /// <returns>Der Wert des in der InfoStore Datenbank stehenden Datenstrings, falls einer vorhanden ist.</returns>
    public byte[] GetInfo(InfoNodePath yInfoPath, byte[] yDefaultValue, ExceptionListener yListener){
      ExceptionListener myListener = yListener.NewSubListener("GetInfoString");

      byte[] tInfoValue = yDefaultValue;
      // For a missing node, the yDefaultValue array itself is returned, not a copy of it.
      byte[] tInfoResult = this.GetInfoInternal(yInfoPath, InfoNodeContentTypes.ByteArrayContent, tInfoValue, myListener);

      return tInfoResult;
    }

    /// <summary>
    /// Dient dem Schreiben eines neuen typisierten byte[] Wertes in die InfoStore Datenbank.
    /// </summary>
    /// <param name="yInfoPath">Der Pfad des neuen Datensatzes.</param>
    /// <param name="yValue">Der zu schreibende OriginalWert.</param>
    /// <param name="myListener">Der lokale Exceptionlistener</param>
    /// <returns>TRUE, wenn die Aktion erfolgreich abgeschlossen wurde.</returns>
    public bool SetInfo(InfoNodePath yInfoPath, byte[] yValue, Guid ySessionId, ExceptionListener myListener){
      if(myListener == null)
        myListener = new ExceptionListener("SetInfo");

      byte[] tInfoValue = yValue;

      return this.SetInfo(yInfoPath, tInfoValue, InfoNodeContentTypes.ByteArrayContent, ySessionId, myListener);
    }

    /// <summary>
    /// Liest einen double            - Wert aus der InfoStore Datenbank aus. steht kein Datensatz in der Datenbank, so wird der
    /// als Parameter 2 angegebene Wert zurückgegeben.  
    /// </summary>
    /// <param name="yInfoPath">Der Pfad der den anzufragenden Datensatz festlegt.</param>
    /// <param name="yDefaultValue">Der zurückzugebende Wert, falls kein Datensatz gefunden wird.</param>
    /// <returns>Der Wert des in der InfoStore Datenbank stehenden Datenstrings, falls einer vorhanden ist.</returns>
    public double GetInfo(InfoNodePath yInfoPath, double yDefaultValue, ExceptionListener myListener){
      if(myListener == null)
        myListener = new ExceptionListener("GetInfo");

      double tReturn = yDefaultValue;

      try{
        // The default is formatted with the same provider used for parsing, so a missing node
        // parses back to yDefaultValue. Numbers are stored as UTF-16 text, not in binary form.
        string tDefaultValue = Convert.ToString(yDefaultValue, InfoStore._stringToNumberConverter);
        byte[] tInfoValue = System.Text.Encoding.Unicode.GetBytes(tDefaultValue);
        // For a missing node, GetInfoInternal hands back these default bytes, but an
        // InfoNodeNotFoundException is still recorded below the caller's listener.
        byte[] tInfoResult = this.GetInfoInternal(yInfoPath, InfoNodeContentTypes.DoubleContent, tInfoValue, myListener);

        // Any parse failure lands in the catch and yields yDefaultValue, including content that
        // was written under another type.
        tReturn = double.Parse(System.Text.Encoding.Unicode.GetString(tInfoResult), InfoStore._stringToNumberConverter);
      }catch(Exception ex){
        myListener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
        tReturn = yDefaultValue;
      }
      return tReturn;
    }

    /// <summary>
    /// Dient dem Schreiben eines neuen typisierten double            Wertes in die InfoStore Datenbank.
    /// </summary>
    /// <param name="yInfoPath">Der Pfad des neuen Datensatzes.</param>
    /// <param name="yValue">Der zu schreibende OriginalWert.</param>
    /// <param name="myListener">Der lokale Exceptionlistener</param>
    /// <returns>TRUE, wenn die Aktion erfolgreich abgeschlossen wurde.</returns>
    public bool SetInfo(InfoNodePath yInfoPath, double yValue, Guid ySessionId, ExceptionListener myListener){
      if(myListener == null)
        myListener = new ExceptionListener("SetInfo");

      try{
        // This must use the same provider as GetInfo(double); otherwise text written under one
        // culture may not parse under another.
        string tValue = Convert.ToString(yValue, InfoStore._stringToNumberConverter);
        byte[] tInfoValue = System.Text.Encoding.Unicode.GetBytes(tValue);
        return this.SetInfo(yInfoPath, tInfoValue, InfoNodeContentTypes.DoubleContent, ySessionId, myListener);
      }catch(Exception ex){
        myListener.AddExceptionInfo(new ExceptionInfo(ex));
        return false;
      }
    }

    /// <summary>
    /// Liest einen int               - Wert aus der InfoStore Datenbank aus. steht kein Datensatz in der Datenbank, so wird der
    /// als Parameter 2 angegebene Wert zurückgegeben.  
    /// </summary>
    /// <param name="yInfoPath">Der Pfad der den anzufragenden Datensatz festlegt.</param>
    /// <param name="yDefaultValue">Der zurückzugebende Wert, falls kein Datensatz gefunden wird.</param>
    /// <returns>Der Wert des in der InfoStore Datenbank stehenden Datenstrings, falls einer vorhanden ist.</returns>
    public int GetInfo(InfoNodePath yInfoPath, int yDefaultValue, ExceptionListener myListener){
      if(myListener == null)
        myListener = new ExceptionListener("GetInfo");

      int tReturn = yDefaultValue;
      try{
        string tDefaultValue = Convert.ToString(yDefaultValue, InfoStore._stringToNumberConverter);
        byte[] tInfoValue = System.Text.Encoding.Unicode.GetBytes(tDefaultValue);

        byte[] tInfoResult = this.GetInfoInternal(yInfoPath, InfoNodeContentTypes.Int32Content, tInfoValue, myListener);

        // For example, 42 is stored as the text "42", four bytes in UTF-16. Formatting and parsing
        // share _stringToNumberConverter, so the round trip does not depend on the thread culture.
        tReturn = int.Parse(System.Text.Encoding.Unicode.GetString(tInfoResult), InfoStore._stringToNumberConverter);
      }catch(Exception ex){
        myListener.AddExceptionInfo(new ExceptionInfo(ex));
        tReturn = yDefaultValue;
      }
      return tReturn;
    }

    /// <summary>
    /// Dient dem Schreiben eines neuen typisierten int                Wertes in die InfoStore Datenbank.
    /// </summary>
    /// <param name="yInfoPath">Der Pfad des neuen Datensatzes.</param>
    /// <param name="yValue">Der zu schreibende OriginalWert.</param>
    /// <param name="myListener">Der lokale Exceptionlistener</param>
    /// <returns>TRUE, wenn die Aktion erfolgreich abgeschlossen wurde.</returns>
    public bool SetInfo(InfoNodePath yInfoPath, int yValue, Guid ySessionId, ExceptionListener myListener){
      if(myListener == null)
        myListener = new ExceptionListener("SetInfo");

      try{
        string tValue = Convert.ToString(yValue, InfoStore._stringToNumberConverter);
        byte[] tInfoValue = System.Text.Encoding.Unicode.GetBytes(tValue);
        return this.SetInfo(yInfoPath, tInfoValue, InfoNodeContentTypes.Int32Content, ySessionId, myListener);
      }catch(Exception ex){
        myListener.AddExceptionInfo(new ExceptionInfo(ex));
        return false;
      }
    }

  /// <summary>
    /// Liest einen bool              - Wert aus der InfoStore Datenbank aus. steht kein Datensatz in der Datenbank, so wird der
    /// als Parameter 2 angegebene Wert zurückgegeben.  
    /// </summary>
    /// <param name="yInfoPath">Der Pfad der den anzufragenden Datensatz festlegt.</param>
    /// <param name="yDefaultValue">Der zurückzugebende Wert, falls kein Datensatz gefunden wird.</param>
    /// <returns>Der Wert des in der InfoStore Datenbank stehenden Datenstrings, falls einer vorhanden ist.</returns>
    public bool GetInfo(InfoNodePath yInfoPath, bool yDefaultValue, ExceptionListener myListener){
      if(myListener == null)
        myListener = new ExceptionListener("GetInfo");

      try{
        // A boolean is one byte, 1 for true and 0 for false. The default is encoded the same way,
        // so a missing node returns it.
        byte[] tInfoValue = (yDefaultValue)?new byte[]{1}:new byte[]{0};
        byte[] tInfoResult = this.GetInfoInternal(yInfoPath, InfoNodeContentTypes.BoolContent, tInfoValue, myListener);

        // Any other length or byte value is not treated as a boolean and yields yDefaultValue.
        if(tInfoResult.Length == 1){
          if(tInfoResult[0] == 1)
            return true;
          if(tInfoResult[0] == 0)
            return false;
          return yDefaultValue;
        }
        return yDefaultValue;
      }catch(Exception ex){
        myListener.AddExceptionInfo(new ExceptionInfo(ex));
        return yDefaultValue;
      }
    }

    /// <summary>
    /// Dient dem Schreiben eines neuen typisierten bool               Wertes in die InfoStore Datenbank.
    /// </summary>
    /// <param name="yInfoPath">Der Pfad des neuen Datensatzes.</param>
    /// <param name="yValue">Der zu schreibende OriginalWert.</param>
    /// <param name="myListener">Der lokale Exceptionlistener</param>
    /// <returns>TRUE, wenn die Aktion erfolgreich abgeschlossen wurde.</returns>
    public bool SetInfo(InfoNodePath yInfoPath, bool yValue, Guid ySessionId, ExceptionListener myListener){
      if(myListener == null)
        myListener = new ExceptionListener("SetInfo");

      try{
        byte[] tInfoValue = (yValue)?new byte[]{1}:new byte[]{0};
        return this.SetInfo(yInfoPath, tInfoValue, InfoNodeContentTypes.BoolContent, ySessionId, myListener);
      }catch(Exception ex){
        myListener.AddExceptionInfo(new ExceptionInfo(ex));
        return false;
      }
    }

    /// <summary>
    /// Liest einen decimal           - Wert aus der InfoStore Datenbank aus. steht kein Datensatz in der Datenbank, so wird der
    /// als Parameter 2 angegebene Wert zurückgegeben.  
    /// </summary>
    /// <param name="yInfoPath">Der Pfad der den anzufragenden Datensatz festlegt.</param>
    /// <param name="yDefaultValue">Der zurückzugebende Wert, falls kein Datensatz gefunden wird.</param>
    /// <returns>Der Wert des in der InfoStore Datenbank stehenden Datenstrings, falls einer vorhanden ist.</returns>
    public decimal GetInfo(InfoNodePath yInfoPath, decimal yDefaultValue, ExceptionListener myListener){
      if(myListener == null)
        myListener = new ExceptionListener("GetInfo");

      decimal tReturn = yDefaultValue;
      try{
        string tDefaultValue = Convert.ToString(yDefaultValue, InfoStore._stringToNumberConverter);
        byte[] tInfoValue = System.Text.Encoding.Unicode.GetBytes(tDefaultValue);

        byte[] tInfoResult = this.GetInfoInternal(yInfoPath, InfoNodeContentTypes.DecimalContent, tInfoValue, myListener);

        // Decimals take the same text path as int and double. Formatting and parsing share one
        // provider, so a value written by SetInfo(decimal) parses back unchanged.
        tReturn = decimal.Parse(System.Text.Encoding.Unicode.GetString(tInfoResult), InfoStore._stringToNumberConverter);
      }catch(Exception ex){
        myListener.AddExceptionInfo(new ExceptionInfo(ex));
        tReturn = yDefaultValue;
      }
      return tReturn;
    }

    /// <summary>
    /// Dient dem Schreiben eines neuen typisierten decimal           Wertes in die InfoStore Datenbank.
    /// </summary>
    /// <param name="yInfoPath">Der Pfad des neuen Datensatzes.</param>
    /// <param name="yValue">Der zu schreibende OriginalWert.</param>
    /// <param name="myListener">Der lokale Exceptionlistener</param>
    /// <returns>TRUE, wenn die Aktion erfolgreich abgeschlossen wurde.</returns>
    public bool SetInfo(InfoNodePath yInfoPath, decimal yValue, Guid ySessionId, ExceptionListener myListener){
      if(myListener == null)
        myListener = new ExceptionListener("SetInfo");

      try{
        string tValue = Convert.ToString(yValue, InfoStore._stringToNumberConverter);
        byte[] tInfoValue = System.Text.Encoding.Unicode.GetBytes(tValue);
        return this.SetInfo(yInfoPath, tInfoValue, InfoNodeContentTypes.DecimalContent, ySessionId, myListener);
      }catch(Exception ex){
        myListener.AddExceptionInfo(new ExceptionInfo(ex));
        return false;
      }
    }

    /// <summary>
    /// Liest einen Guid              - Wert aus der InfoStore Datenbank aus. steht kein Datensatz in der Datenbank, so wird der
    /// als Parameter 2 angegebene Wert zurückgegeben.  
    /// </summary>
    /// <param name="yInfoPath">Der Pfad der den anzufragenden Datensatz festlegt.</param>
    /// <param name="yDefaultValue">Der zurückzugebende Wert, falls kein Datensatz gefunden wird.</param>
    /// <returns>Der Wert des in der InfoStore Datenbank stehenden Datenstrings, falls einer vorhanden ist.</returns>
    public Guid GetInfo(InfoNodePath yInfoPath, Guid yDefaultValue, ExceptionListener myListener){
      if(myListener == null)
        myListener = new ExceptionListener("GetInfo");

      Guid tReturn = yDefaultValue;
      try{
        // A Guid is stored as its 36-character text form, which is 72 bytes in UTF-16, not as its
        // 16 raw bytes.
        string tDefaultValue = yDefaultValue.ToString();

        byte[] tInfoValue = System.Text.Encoding.Unicode.GetBytes(tDefaultValue);
        byte[] tInfoResult = this.GetInfoInternal(yInfoPath, InfoNodeContentTypes.GuidContent, tInfoValue, myListener);

        string tStringGuid = System.Text.Encoding.Unicode.GetString(tInfoResult);

        // Unparsable text throws here, and the catch returns yDefaultValue.
        tReturn = new System.Guid(tStringGuid);
      }catch(Exception ex){
        myListener.AddExceptionInfo(new ExceptionInfo(ex));
        tReturn = yDefaultValue;
      }
      return tReturn;
    }

    /// <summary>
    /// Dient dem Schreiben eines neuen typisierten Guid              Wertes in die InfoStore Datenbank.
    /// </summary>
    /// <param name="yInfoPath">Der Pfad des neuen Datensatzes.</param>
    /// <param name="yValue">Der zu schreibende OriginalWert.</param>
    /// <param name="myListener">Der lokale Exceptionlistener</param>
    /// <returns>TRUE, wenn die Aktion erfolgreich abgeschlossen wurde.</returns>
    public bool SetInfo(InfoNodePath yInfoPath, System.Guid yValue, Guid ySessionId, ExceptionListener myListener){
      if(myListener == null)
        myListener = new ExceptionListener("SetInfo");

      try{
        // This is the same text form that GetInfo(Guid) reads. Writing the raw bytes on one side
        // only would make every stored Guid unreadable on the other.
        string tValue = yValue.ToString();
        byte[] tInfoValue = System.Text.Encoding.Unicode.GetBytes(tValue);
        return this.SetInfo(yInfoPath, tInfoValue, InfoNodeContentTypes.GuidContent, ySessionId, myListener);
      }catch(Exception ex){
        myListener.AddExceptionInfo(new ExceptionInfo(ex));
        return false;
      }
    }


    /// <summary>
    /// Methode, wo die lesende Datenbankkommunikation stattfindet, da Teile davon weiter oben (im Vorgänger) schon stattfindet.
    /// </summary>
    private object GetInfoObject(InfoNodePath yInfoPath, object yDefaultObject, InfoNodeContentType yType, ExceptionListener myListener, TransactionProvider yTransactionProvider){
      if(myListener == null)
        myListener = new ExceptionListener("GetInfoObject");

      object tReturn = yDefaultObject;

      // herausfinden, ob der Defaultwert als Ergebnis geliefert wird
      Guid tGuid = System.Guid.NewGuid();
      // The 16 bytes of a fresh Guid are passed as the default. If exactly these bytes come back,
      // no content was read and yDefaultObject is returned. Stored content would have to match
      // this random value to be mistaken for it.
      byte[] tGuidBytes = tGuid.ToByteArray();

      byte[] tInfoResult = this.GetInfoInternal(yInfoPath, yType, tGuidBytes, myListener, yTransactionProvider);

      try{
        // The length check must come first, because new Guid(byte[]) throws unless it gets exactly
        // 16 bytes. Only a result equal to the marker counts as "nothing stored"; anything else is
        // treated as serialized data.
        if(tInfoResult != null && tInfoResult.Length == 16 && tGuid == new System.Guid(tInfoResult))
          tReturn = yDefaultObject;
        else{
          MemoryStream MStream = new MemoryStream();
          MStream.Write(tInfoResult, 0, tInfoResult.Length);
          MStream.Seek(0,SeekOrigin.Begin);
          try{
            BinaryFormatter BFormatter = new BinaryFormatter();
            // Type resolution during deserialization goes through the InfoNodeContent binder
            // instead of the default lookup.
            BFormatter.Binder = new CALNETEC.Infos.Store.Remoting.InfoNodeContent.DeserializationBinder();
            // The Simple assembly style matches SetInfoObject, which serializes with the same
            // setting, so assembly names are matched without their version.
            BFormatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
            try{
              // An empty result leaves tReturn at yDefaultObject. BinaryFormatter throws on a
              // zero-length stream.
              if(MStream.Length > 0)
                tReturn = BFormatter.Deserialize(MStream);
            }catch(Exception ex){
              tReturn = yDefaultObject;
              // Deserialization failures are wrapped in InfoNodeDeserializationException. This
              // keeps them apart from errors in setting up the formatter, which the outer catch
              // records unwrapped.
              myListener.AddExceptionInfo(new ExceptionInfo(new CALNETEC.Infos.Store.Remoting.InfoNodeDeserializationException(ex)));
            }
          }catch(Exception ex){
            tReturn = yDefaultObject;
            myListener.AddExceptionInfo(new ExceptionInfo(ex));
          }
          MStream.Close();
        }
      }catch(Exception ex){
        myListener.AddExceptionInfo(new ExceptionInfo(ex));
      }
      return tReturn;
    }


    /// <summary>
    /// Interne Methode, welche die schreibende Datenbankkommunikation durchführt.
    /// </summary>
    /// <param name="yInfoPath"></param>
    /// <param name="yValue"></param>
    /// <param name="yType"></param>
    /// <param name="myListener"></param>
    /// <returns></returns>
    private bool SetInfoObject(InfoNodePath yInfoPath, object yValue, InfoNodeContentType yType, Guid ySessionId, ExceptionListener myListener, TransactionProvider yTransactionProvider){
      if(myListener == null)
        myListener = new ExceptionListener("SetInfoObject");

      bool tReturn = false;

      MemoryStream tMStream = new MemoryStream();

      try{
        BinaryFormatter BFormatter = new BinaryFormatter();
        BFormatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;

        BFormatter.Serialize(tMStream, yValue);
        // The stream is rewound before reading; otherwise Read starts at the end of what Serialize
        // wrote and returns nothing.
        tMStream.Seek(0,SeekOrigin.Begin);
        // The whole serialized stream is copied into one array. A stream longer than
        // Int32.MaxValue bytes makes Convert.ToInt32 throw, and the catch turns that into false.
        byte[] tValue = new byte[Convert.ToInt32(tMStream.Length)];
        tMStream.Read(tValue, 0, Convert.ToInt32(tMStream.Length));
        tReturn = this.SetInfo(yInfoPath, tValue, yType, ySessionId, myListener, yTransactionProvider);

      }catch(Exception ex){
        tReturn = false;
        myListener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
      }
      tMStream.Close();
      return tReturn;
    }


    /// <summary>
    /// Liest einen Statesammler - Wert aus der InfoStore Datenbank aus. steht kein Datensatz in der Datenbank, so wird der
    /// als Parameter 2 angegebene Wert zurückgegeben.  
    /// </summary>
    /// <param name="yInfoPath">Der Pfad der den anzufragenden Datensatz festlegt.</param>
    /// <param name="yDefaultValue">Der zurückzugebende Wert, falls kein Datensatz gefunden wird.</param>
    /// <returns>Der Wert des in der InfoStore Datenbank stehenden Datenstrings, falls einer vorhanden ist.</returns>
    public CALNETEC.Infos.Store.Remoting.InfoSettingsCollection GetInfo(CALNETEC.Infos.Store.Remoting.InfoNodePath yInfoPath, CALNETEC.Infos.Store.Remoting.InfoSettingsCollection yDefaultValue, ExceptionListener yExListener, TransactionProvider yTransactionProvider){
      ExceptionListener myListener;
      if(yExListener == null)
        myListener = new ExceptionListener("GetInfo");
      else
        myListener = yExListener.NewSubListener("GetInfo");


      CALNETEC.Infos.Store.Remoting.InfoSettingsCollection tReturn = yDefaultValue;

      try{
        // The cast throws when the node holds another serializable type, and the catch then
        // returns yDefaultValue.
        tReturn = (CALNETEC.Infos.Store.Remoting.InfoSettingsCollection) GetInfoObject(yInfoPath, yDefaultValue, InfoNodeContentTypes.SettingsCollection, myListener, yTransactionProvider);
      }catch(Exception ex){
        myListener.AddExceptionInfo(new ExceptionInfo(ex));
        tReturn = yDefaultValue;
      }
      return tReturn;
    }

    /// <summary>
    /// Liest einen Statesammler - Wert aus der InfoStore Datenbank aus. steht kein Datensatz in der Datenbank, so wird der
    /// als Parameter 2 angegebene Wert zurückgegeben.  
    /// </summary>
    /// <param name="yInfoPath">Der Pfad der den anzufragenden Datensatz festlegt.</param>
    /// <param name="yDefaultValue">Der zurückzugebende Wert, falls kein Datensatz gefunden wird.</param>
    /// <returns>Der Wert des in der InfoStore Datenbank stehenden Datenstrings, falls einer vorhanden ist.</returns>
    public CALNETEC.Infos.Store.Remoting.InfoSettingsCollection GetInfo(CALNETEC.Infos.Store.Remoting.InfoNodePath yInfoPath, CALNETEC.Infos.Store.Remoting.InfoSettingsCollection yDefaultValue, ExceptionListener yExListener){
      SqlWorkerGetInfoSettingsCollection myWorker;
      myWorker = new SqlWorkerGetInfoSettingsCollection(yInfoPath, yDefaultValue, this.TransactionManager, this);
      if(myWorker.DoWork(yExListener)) 
        return myWorker.WorkerReturnWert;
      // A failed worker run returns null here, not yDefaultValue.
      return null;
    }

    /// <summary>
    /// Liest einen Statesammler - Wert aus der InfoStore Datenbank aus. steht kein Datensatz in der Datenbank, so wird der
    /// als Parameter 2 angegebene Wert zurückgegeben.  
    /// </summary>
    /// <param name="yInfoPath">Der Pfad der den anzufragenden Datensatz festlegt.</param>
    /// <param name="yDefaultValue">Der zurückzugebende Wert, falls kein Datensatz gefunden wird.</param>
    /// <returns>Der Wert des in der InfoStore Datenbank stehenden Datenstrings, falls einer vorhanden ist.</returns>
    public CALNETEC.Infos.Store.Remoting.InfoSettingsCollection GetInfoSettingsCollection(CALNETEC.Infos.Store.Remoting.InfoNodePath yInfoPath, CALNETEC.Infos.Store.Remoting.InfoSettingsCollection yDefaultValue, TransactionProvider yTProvider, ExceptionListener yExListener){

      ExceptionListener myListener;
      if(yExListener == null)
        myListener = new ExceptionListener("GetInfo");
      else
        myListener = yExListener.NewSubListener("GetInfo");

      // The provider goes last here, because the settings GetInfo overload takes the listener
      // before the provider.
      return this.GetInfo(yInfoPath, yDefaultValue, myListener, yTProvider);
    }

    /// <summary>
    /// Dient dem Schreiben eines neuen typisierten Statesammler       Wertes in die InfoStore Datenbank.
    /// </summary>
    /// <param name="yInfoPath">Der Pfad des neuen Datensatzes.</param>
    /// <param name="yValue">Der zu schreibende OriginalWert.</param>
    /// <param name="yExListener">Der lokale Exceptionlistener</param>
    /// <returns>TRUE, wenn die Aktion erfolgreich abgeschlossen wurde.</returns>
    public bool SetInfo(CALNETEC.Infos.Store.Remoting.InfoNodePath yInfoPath, CALNETEC.Infos.Store.Remoting.InfoSettingsCollection yValue, Guid ySessionId, ExceptionListener yExListener){
      if(yExListener == null)
        new ExceptionListener("SetInfo");
      else
        yExListener.NewSubListener("SetInfo");

      SqlWorkerSetInfo myWorker;
      myWorker = new SqlWorkerSetInfo(yInfoPath, yValue, ySessionId, this.TransactionManager, this);
      return myWorker.DoWork(yExListener) && myWorker.WorkerReturnWert;
    }

    /// <summary>
    /// Dient dem Schreiben eines neuen typisierten Statesammler       Wertes in die InfoStore Datenbank.
    /// </summary>
    /// <param name="yInfoPath">Der Pfad des neuen Datensatzes.</param>
    /// <param name="yValue">Der zu schreibende OriginalWert.</param>
    /// <param name="yListener">Der lokale Exceptionlistener</param>
    /// <returns>TRUE, wenn die Aktion erfolgreich abgeschlossen wurde.</returns>
    public bool SetInfo(CALNETEC.Infos.Store.Remoting.InfoNodePath yInfoPath, CALNETEC.Infos.Store.Remoting.InfoSettingsCollection yValue, Guid ySessionId, ExceptionListener yListener, TransactionProvider yTransactionProvider){
      if(yListener == null)
        yListener = new ExceptionListener("SetInfo");

      ExceptionListener myListener = yListener.NewSubListener("SetInfo");

      try{
        return this.SetInfoObject(yInfoPath, yValue, InfoNodeContentTypes.SettingsCollection, ySessionId, myListener, yTransactionProvider);
      }catch(Exception ex){
        myListener.AddExceptionInfo(new ExceptionInfo(ex));
        return false;
      }
    }



    /// <summary>
    /// Liest einen ISerializable     - Wert aus der InfoStore Datenbank aus. steht kein Datensatz in der Datenbank, so wird der
    /// als Parameter 2 angegebene Wert zurückgegeben.  
    /// </summary>
    /// <param name="yInfoPath">Der Pfad der den anzufragenden Datensatz festlegt.</param>
    /// <param name="yDefaultValue">Der zurückzugebende Wert, falls kein Datensatz gefunden wird.</param>
    /// <returns>Der Wert des in der InfoStore Datenbank stehenden Datenstrings, falls einer vorhanden ist.</returns>
    public ISerializable GetInfo(InfoNodePath yInfoPath, ISerializable yDefaultValue, ExceptionListener yExListener){
      SqlWorkerGetInfoWithDefaultValue myWorker;
      myWorker = new SqlWorkerGetInfoWithDefaultValue(yInfoPath, yDefaultValue, this.TransactionManager, this);
      if(myWorker.DoWork(yExListener)) 
        return myWorker.WorkerReturnWert;
      // A failed worker run returns null here, not yDefaultValue.
      return null;
    }

    /// <summary>
    /// Liest einen ISerializable     - Wert aus der InfoStore Datenbank aus. steht kein Datensatz in der Datenbank, so wird der
    /// als Parameter 2 angegebene Wert zurückgegeben.  
    /// </summary>
    /// <param name="yInfoPath">Der Pfad der den anzufragenden Datensatz festlegt.</param>
    /// <param name="yDefaultValue">Der zurückzugebende Wert, falls kein Datensatz gefunden wird.</param>
    /// <returns>Der Wert des in der InfoStore Datenbank stehenden Datenstrings, falls einer vorhanden ist.</returns>
    private ISerializable GetInfoWithDefaultValue(InfoNodePath yInfoPath, ISerializable yDefaultValue, TransactionProvider yTProvider, ExceptionListener yExListener){
      ExceptionListener myListener;
      if(yExListener == null)
        myListener = new ExceptionListener("GetInfoWithDefaultValue");
      else
        myListener = yExListener.NewSubListener("GetInfoWithDefaultValue");


      ISerializable tReturn = yDefaultValue;

      try{
        // As with the settings read, a stored object that is not ISerializable fails the cast and
        // yDefaultValue is returned.
        tReturn = (ISerializable) GetInfoObject(yInfoPath, yDefaultValue, InfoNodeContentTypes.ISerializableObject, myListener, yTProvider);
      }catch(Exception ex){
        myListener.AddExceptionInfo(new ExceptionInfo(ex));
        tReturn = yDefaultValue;
      }
      return tReturn;
    }
    /// <summary>
    /// Dient dem Schreiben eines neuen typisierten ISerializable     Wertes in die InfoStore Datenbank.
    /// </summary>
    /// <param name="yInfoPath">Der Pfad des neuen Datensatzes.</param>
    /// <param name="yValue">Der zu schreibende OriginalWert.</param>
    /// <param name="yExListener">Der lokale Exceptionlistener</param>
    /// <returns>TRUE, wenn die Aktion erfolgreich abgeschlossen wurde.</returns>
    public bool SetInfo(InfoNodePath yInfoPath, ISerializable yValue, Guid ySessionId, ExceptionListener yExListener){
      SqlWorkerSetInfoWithValue myWorker;
      myWorker = new SqlWorkerSetInfoWithValue(yInfoPath, yValue, ySessionId, this.TransactionManager, this);
      return myWorker.DoWork(yExListener) && myWorker.WorkerReturnWert;
    }


    /// <summary>
    /// Dient dem Schreiben eines neuen typisierten ISerializable     Wertes in die InfoStore Datenbank.
    /// </summary>
    /// <param name="yInfoPath">Der Pfad des neuen Datensatzes.</param>
    /// <param name="yValue">Der zu schreibende OriginalWert.</param>
    /// <param name="yExListener">Der lokale Exceptionlistener</param>
    /// <returns>TRUE, wenn die Aktion erfolgreich abgeschlossen wurde.</returns>
    public bool SetInfoWithValue(CALNETEC.Infos.Store.Remoting.InfoNodePath yInfoPath, ISerializable yValue, Guid ySessionId, TransactionProvider yTProvider, ExceptionListener yExListener){
      ExceptionListener myListener;
      if(yExListener == null)
        myListener = new ExceptionListener("SetInfo");
      else
        myListener = yExListener.NewSubListener("SetInfo");

      bool tReturn = false;

      try{
        tReturn = SetInfoObject(yInfoPath, yValue, InfoNodeContentTypes.ISerializableObject, ySessionId, myListener, yTProvider);
      }catch(Exception ex){
        myListener.AddExceptionInfo(new ExceptionInfo(ex));
        tReturn = false;
      }
      return tReturn;
    }

    #endregion

    #region Lesende/Schreibende Info - Methoden
    /// <summary>
    /// Reine Lesefunktion der InfoStore Datenbank. wird vom Guid und Decimal Interface aufgerufen.
    /// </summary>
    /// <param name="yInfoPath"></param>
    /// <param name="yType"></param>
    /// <param name="yDefaultValue"></param>
    /// <param name="yListener"></param>
    /// <returns></returns>
    internal byte[] GetInfoInternal(InfoNodePath yInfoPath, InfoNodeContentType yType, byte[] yDefaultValue, ExceptionListener yListener){
      SqlWorkerGetInfoInternal myWorker;
      myWorker = new SqlWorkerGetInfoInternal(yInfoPath, yType, yDefaultValue, this._tman, this);
      if(myWorker.DoWork(yListener)) 
        return myWorker.WorkerReturnWert;
      // A failed worker run returns the default bytes, which is how the typed GetInfo methods fall
      // back to their defaults.
      return yDefaultValue;

    }

    /// <summary>
    /// Reine Lesefunktion der InfoStore Datenbank. wird vom Guid und Decimal Interface aufgerufen.
    /// </summary>
    /// <param name="yInfoPath">Der InfoPath</param>
    /// <param name="yType">Der Typ des Knoten</param>
    /// <param name="yDefaultValue">Der DefaultValue bei Fehlern</param>
    /// <param name="yExceptionListener">Der Exceptionlistener</param>
    /// <param name="yTransactionProvider">Der TransactionProvider</param>
    /// <returns>Der Wert in Binärform oder im Fehlerfall den DefaultWert</returns>
    internal byte[] GetInfoInternal(CALNETEC.Infos.Store.Remoting.InfoNodePath yInfoPath, InfoNodeContentType yType, byte[] yDefaultValue, ExceptionListener yExceptionListener, TransactionProvider yTransactionProvider){
      return this.GetInfoIntern(yInfoPath, yType, yDefaultValue, yExceptionListener, yTransactionProvider);
    }


    /// <summary>
    /// Internes Schreiben der Informationen in den InfoStore. wird vom Guid - Schreibmodul verwendet.
    /// </summary>
    /// <param name="yInfoPath">Probiert, einen Knoten im Infostore zu erstellen</param>
    /// <param name="yValue">Der zu schreibende Inhalt in binärer Form</param>
    /// <param name="yContentType">Der InfoNodecontenttyp</param>
    /// <param name="yExListener">Der Listener für die Exceptions</param>
    /// <returns><c>TRUE</c>, wenn der Knoten erfolgreich angelegt wurde, sonst <c>FALSE</c></returns>
    internal bool SetInfo(InfoNodePath yInfoPath, byte[] yValue, InfoNodeContentType yContentType, Guid ySessionId, ExceptionListener yExListener){
      SqlWorkerSetInfoIntern myWorker;
      myWorker = new SqlWorkerSetInfoIntern(yInfoPath, yValue, yContentType, ySessionId, this._tman, this);
      return myWorker.DoWork(yExListener) && myWorker.WorkerReturnWert;
    }

    /// <summary>
    /// Internes Schreiben der Informationen in den InfoStore. wird vom Guid - Schreibmodul verwendet.
    /// </summary>
    /// <param name="yInfoPath">Probiert, einen Knoten im Infostore zu erstellen</param>
    /// <param name="yValue">Der zu schreibende Inhalt in binärer Form</param>
    /// <param name="yContentType">Der InfoNodecontenttyp</param>
    /// <param name="yListener">Der Exceptionlistener</param>
    /// <param name="yTransactionProvider">Der TransactionProvider</param>
    /// <returns><c>TRUE</c>, wenn die Aktion erfolgreich abgeschlossen wurde, sonst <c>FALSE</c></returns>
    internal bool SetInfo(InfoNodePath yInfoPath, byte[] yValue, InfoNodeContentType yContentType, Guid ySessionId, ExceptionListener yListener, TransactionProvider yTransactionProvider){
      return this.SetInfoIntern(yInfoPath, yValue, yContentType, ySessionId, yListener, yTransactionProvider);
    }

    /// <summary>
    /// Schreibt bzw. löscht mehrere Knoten unterhalb eines Wurzelpfades.
    /// </summary>
    /// <param name="ySessionID">Die Session</param>
    /// <param name="yRootPath">Der Wurzelpfad, kann null sein</param>
    /// <param name="yNodesToSet">Die zu schreibenden bzw. zu löschenden Knoten</param>
    /// <param name="yListener">Der Exceptionlistener</param>
    /// <returns>TRUE, wenn die Aktion erfolgreich abgeschlossen wurde.</returns>
    public bool SetInfoNodes(Guid ySessionID, CALNETEC.Infos.Store.Remoting.InfoNodePath yRootPath, CALNETEC.Infos.Store.Remoting.InfoNode[] yNodesToSet, ExceptionListener yListener){
      SqlWorkerSetInfoNodes myWorker;
      myWorker = new SqlWorkerSetInfoNodes(ySessionID, yRootPath, yNodesToSet, this.TransactionManager, this);
      return myWorker.DoWork(yListener) && myWorker.WorkerReturnWert;
    }

    /// <summary>
    /// Schreibt bzw. löscht mehrere Knoten unterhalb eines Wurzelpfades.
    /// Zuerst werden die zu entfernenden Knoten gelöscht, danach die übrigen geschrieben.
    /// </summary>
    public bool SetInfoNodes(Guid ySessionID, CALNETEC.Infos.Store.Remoting.InfoNodePath yRootPath, CALNETEC.Infos.Store.Remoting.InfoNode[] yNodesToSet, TransactionProvider yTProvider, ExceptionListener yListener){
      bool tReturn = false;
      ExceptionListener myListener = yListener.NewSubListener("SetInfoNodes");

      try{
        ArrayList tNodesToRemove = new ArrayList();
        ArrayList tNodesToSet = new ArrayList();

        foreach(CALNETEC.Infos.Store.Remoting.InfoNode aNode in yNodesToSet){
          // Nodes are split first, so the order of yNodesToSet does not matter: all removals run
          // before any write.
          if(aNode.RemoveNode)
            tNodesToRemove.Add(aNode);
          else
            tNodesToSet.Add(aNode);
        }

        // Because removals run before writes, a path that is both removed and written in the same
        // array ends up written, not deleted.
        tReturn = true;
        foreach(CALNETEC.Infos.Store.Remoting.InfoNode aNode in tNodesToRemove){
          // A known NodeId takes precedence over the path. yRootPath only applies to nodes removed
          // by path.
          if(aNode.NodeId != Guid.Empty){
            // tReturn comes first, so once a removal has failed the later removals are skipped.
            // The writes below still run.
            tReturn = tReturn && this.DeleteNodeWithSubNodesByID(aNode.NodeId, yTProvider, myListener);
          }else{
            CALNETEC.Infos.Store.Remoting.InfoNodePath tPath = aNode.Path;
            if(yRootPath != null)
              tPath = yRootPath + tPath;
            tReturn = tReturn && this.DeleteNodeWithSubNodes(tPath, yTProvider, myListener);
          }
        }

        foreach(CALNETEC.Infos.Store.Remoting.InfoNode aNode in tNodesToSet){
          CALNETEC.Infos.Store.Remoting.InfoNodePath tPath = aNode.Path;
          if(yRootPath != null)
            tPath = yRootPath + tPath;
          // The write stands before &&, so every node is written even after an earlier failure.
          tReturn = this.SetInfoNode(tPath, aNode, ySessionID, yTProvider, myListener) && tReturn;
        }
      }catch(Exception ex){
        myListener.AddExceptionInfo(new ExceptionInfo(ex));
      }

      return tReturn;
    }

    /// <summary>
    /// Liest den Inhalt eines Knotens. Existiert der Knoten nicht oder tritt ein Fehler auf, 
    /// so wird der DefaultWert geliefert.
    /// </summary>
    private byte[] GetInfoIntern(CALNETEC.Infos.Store.Remoting.InfoNodePath yInfoPath, InfoNodeContentType yType, byte[] yDefaultValue, ExceptionListener yExListener, TransactionProvider yTransactionProvider){
      ExceptionListener myListener = yExListener.NewSubListener("GetInfoIntern");
      byte[] tReturn = yDefaultValue;

      try{
        Guid tNodeId = this.myInfos.GetNodeIdFromFullPath(yInfoPath, yTransactionProvider, myListener);
        if(myListener.LastExceptionInfo == null){
          if(tNodeId != Guid.Empty){
            byte[] tContent = this.myInfos.GetNodeContent(tNodeId, yType, yTransactionProvider, myListener);
            // Content is taken only if reading it recorded no error; otherwise the default stays.
            if(myListener.LastExceptionInfo == null)
              tReturn = tContent;
          }else{
            // A missing node is reported as InfoNodeNotFoundException while tReturn keeps the
            // default bytes, so the caller gets a usable value and an error entry together.
            myListener.AddExceptionInfo(new ExceptionInfo(new CALNETEC.Infos.Store.Remoting.InfoNodeNotFoundException(yInfoPath)));
          }
        }
      }catch(Exception ex){
        myListener.AddExceptionInfo(new ExceptionInfo(ex));
      }

      return tReturn;
    }

    /// <summary>
    /// Schreibt den Inhalt eines Knotens. Existiert der Knoten noch nicht, so wird er angelegt.
    /// </summary>
    private bool SetInfoIntern(CALNETEC.Infos.Store.Remoting.InfoNodePath yInfoPath, byte[] yValue, InfoNodeContentType yContentType, Guid ySessionId, ExceptionListener yExListener, TransactionProvider yTransactionProvider){
      ExceptionListener myListener = yExListener.NewSubListener("SetInfoIntern");
      bool tReturn = false;

      try{
        Guid tNodeId = this.myInfos.GetNodeIdFromFullPath(yInfoPath, yTransactionProvider, myListener);
        // An error during the lookup skips the creation as well as the write.
        if(myListener.LastExceptionInfo != null){
          tNodeId = Guid.Empty;
        }else if(tNodeId == Guid.Empty){
          // A missing node is created first. An error from the lookup or from the creation leaves
          // tNodeId empty, and nothing is written.
          tNodeId = this.myInfos.CreateNode(yInfoPath, ySessionId, SQL.CheckIfExists.On, yTransactionProvider, myListener);
          if(myListener.LastExceptionInfo != null)
            tNodeId = Guid.Empty;
        }

        // A node without content (no bytes) is only created; there is nothing to write into it.
        if(tNodeId != Guid.Empty && (yValue == null || this.myInfos.SetNodeContent(tNodeId, yValue, yContentType, yTransactionProvider, myListener)))
          tReturn = true;
      }catch(Exception ex){
        tReturn = false;
        myListener.AddExceptionInfo(new ExceptionInfo(ex));
      }

      return tReturn;
    }

    /// <summary>
    /// Verschiebt einen Knoten an einen neuen absoluten Pfad.
    /// </summary>
    private bool MoveNodeAbsoluteIntern(CALNETEC.Infos.Store.Remoting.InfoNodePath ySource, CALNETEC.Infos.Store.Remoting.InfoNodePath yNewNodePath, Guid ySessionId, ExceptionListener yExListener){
      SqlWorkerMoveNodeAbsoluteIntern myWorker;
      myWorker = new SqlWorkerMoveNodeAbsoluteIntern(ySource, yNewNodePath, ySessionId, this.TransactionManager, this);
      return myWorker.DoWork(yExListener) && myWorker.WorkerReturnWert;
    }

    /// <summary>
    /// Verschiebt einen Knoten an einen neuen absoluten Pfad.
    /// </summary>
    private bool MoveNodeAbsoluteIntern(CALNETEC.Infos.Store.Remoting.InfoNodePath ySource, CALNETEC.Infos.Store.Remoting.InfoNodePath yNewNodePath, Guid ySessionId, TransactionProvider yTProvider, ExceptionListener yExListener){
      ExceptionListener myListener = yExListener.NewSubListener("MoveNodeIntern");
      bool tReturn = false;

      try{
        tReturn = this.MoveNodeAbsoluteIntern(ySource, yNewNodePath, ySessionId, myListener, yTProvider);
      }catch(Exception ex){
        yExListener.AddExceptionInfo(new ExceptionInfo(ex));
      }

      return tReturn;
    }

    /// <summary>
    /// Verschiebt einen Knoten an einen neuen absoluten Pfad. Der neue Elternknoten wird 
    /// bei Bedarf angelegt, ein abweichender Name wird per Umbenennung gesetzt.
    /// </summary>
    private bool MoveNodeAbsoluteIntern(CALNETEC.Infos.Store.Remoting.InfoNodePath ySource, CALNETEC.Infos.Store.Remoting.InfoNodePath yNewNodePath, Guid ySessionId, ExceptionListener yExListener, TransactionProvider yTransactionProvider){
      bool tReturn = false;
      ExceptionListener myListener = yExListener.NewSubListener("CopyNode");

      Guid tSourceGuid = this.myInfos.GetNodeIdFromFullPath(ySource, yTransactionProvider, myListener);
      // The parent of the target path decides where the node goes. The last segment of
      // yNewNodePath is only used for the rename below.
      CALNETEC.Infos.Store.Remoting.InfoNodePath tNewParentPath = yNewNodePath.ParentNodePath;

      if(tSourceGuid != Guid.Empty && myListener.LastExceptionInfo == null){
        Guid tParentGuid = this.myInfos.GetNodeIdFromFullPath(tNewParentPath, yTransactionProvider, myListener);
        if(myListener.LastExceptionInfo != null){
          tParentGuid = Guid.Empty;
          tReturn = false;
        }else if(tParentGuid == Guid.Empty && !Object.ReferenceEquals(tNewParentPath, InfoNodePath.RootPath)){
          tParentGuid = this.myInfos.CreateNode(tNewParentPath, ySessionId, SQL.CheckIfExists.On, yTransactionProvider, myListener);
          if(myListener.LastExceptionInfo != null){
            tParentGuid = Guid.Empty;
            tReturn = false;
          }
        }

        // An empty parent id gets past here only for the root. A failed lookup or creation of any
        // other parent leaves tParentGuid empty, and the move is not attempted.
        if(tParentGuid != Guid.Empty || Object.ReferenceEquals(tNewParentPath, InfoNodePath.RootPath)){
          // The listener is checked again, because a parent lookup that recorded an error for the
          // root path still passes the test above.
          if(myListener.LastExceptionInfo == null && this.myInfos.SetNewParentNode(tSourceGuid, tParentGuid, yTransactionProvider, myListener) && myListener.LastExceptionInfo == null){
            // Moving only changes the parent. A different last segment is applied afterwards by a
            // rename: moving A/x to B/y first yields B/x, then renames it to y.
            if(ySource.Name != yNewNodePath.Name){
              CALNETEC.Infos.Store.Remoting.InfoNodePath tMovedPath = tNewParentPath + ySource.Name;
              // The four-argument RenameNode runs inside yTransactionProvider; the three-argument
              // one would start its own worker. The moved node is found under its old name at the
              // new parent, then renamed.
              if(this.RenameNode(tMovedPath, yNewNodePath.Name, myListener, yTransactionProvider) && myListener.LastExceptionInfo == null)
                tReturn = true;
            }else{
              tReturn = true;
            }
          }
        }
      }

      return tReturn;
    }

    #endregion

    /// <summary>
    /// Der Logger für die Datenbankaktionen
    /// </summary>
    public SqlActionLogger SqlActionLogger {
      get{ return this._sqlActionLogger; }
      set{ this._sqlActionLogger = value; }
    }

    /// <summary>
    /// This is exposed only through the interface, so code holding an InfoStore reference must cast
    /// to ISubscriptionManagerProvider to reach it.
    /// </summary>
    CALNETEC.Subscriptions.SubscriptionManager CALNETEC.Subscriptions.ISubscriptionManagerProvider.SubscriptionManager {
      get{ return this._subscriptionManager; }
    }

    /// <summary>
    /// Der TransactionManager des InfoStore
    /// </summary>
    public TransactionManager TransactionManager {
      get{ return this._tman; }
    }

    /// <summary>
    /// Confirms the property.
    /// </summary>
    /// <returns>True.</returns>
    public bool CheckConnection(){
      // This does not touch the database; it returns true whenever the call reaches this instance.
      return true;
		}

    #region SqlWorkers

    /// <summary>
    /// Each worker wraps one call. The public overload builds it with the call's arguments, DoWork
    /// runs the matching TransactionProvider overload, and the result is read back through
    /// WorkerReturnWert. Reading workers ask for ReadCommitted or RepeatableRead; most writing
    /// workers ask for Serializable with the deadlock detector on.
    /// </summary>
    class SqlWorkerGetInfoSettingsCollection: SqlWorkerBase{
      private CALNETEC.Infos.Store.Remoting.InfoNodePath _yInfoPath;
      private CALNETEC.Infos.Store.Remoting.InfoSettingsCollection _yDefaultValue;
      private CALNETEC.Infos.Store.Remoting.InfoSettingsCollection _workerReturnWert;
      InfoStore _parentManager;
      public SqlWorkerGetInfoSettingsCollection(CALNETEC.Infos.Store.Remoting.InfoNodePath yyInfoPath, CALNETEC.Infos.Store.Remoting.InfoSettingsCollection yyDefaultValue, TransactionManager yTMan, InfoStore yParentManager)
        : base(yTMan){
          this._yInfoPath = yyInfoPath;
          this._yDefaultValue = yyDefaultValue;
          this._parentManager = yParentManager;
      }
      public override IsolationLevel IsolationLevelToTake {
        get{ return IsolationLevel.ReadCommitted; }
      }
      public CALNETEC.Infos.Store.Remoting.InfoSettingsCollection WorkerReturnWert {
        get{ return this._workerReturnWert; }
      }
      public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener){
        ExceptionListener myListener = yListener.NewSubListener("SqlWorkerGetInfoSettingsCollection");
        this._workerReturnWert = this._parentManager.GetInfoSettingsCollection(this._yInfoPath, this._yDefaultValue, yTProvider, myListener);
        // Success depends only on the listener; returning the default collection is a normal
        // result.
        return ! myListener.HasCatchedExceptions ;
      }
    }

    class SqlWorkerGetInfoWithDefaultValue: SqlWorkerBase{
      private CALNETEC.Infos.Store.Remoting.InfoNodePath _yInfoPath;
      private ISerializable _yDefaultValue;
      private ISerializable _workerReturnWert;
      InfoStore _parentManager;
      public SqlWorkerGetInfoWithDefaultValue(CALNETEC.Infos.Store.Remoting.InfoNodePath yyInfoPath, ISerializable yyDefaultValue, TransactionManager yTMan, InfoStore yParentManager)
        : base(yTMan){
        this._yInfoPath = yyInfoPath;
        this._yDefaultValue = yyDefaultValue;
        this._parentManager = yParentManager;
      }
      public override IsolationLevel IsolationLevelToTake {
        get{ return IsolationLevel.ReadCommitted; }
      }
      public ISerializable WorkerReturnWert {
        get{ return this._workerReturnWert; }
      }
      public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener){
        ExceptionListener myListener = yListener.NewSubListener("SqlWorkerGetInfoWithDefaultValue");
        this._workerReturnWert = this._parentManager.GetInfoWithDefaultValue(this._yInfoPath, this._yDefaultValue, yTProvider, myListener);
        return ! myListener.HasCatchedExceptions ;
      }
    }

    class SqlWorkerClearNodeContent: SqlWorkerBase{
      private CALNETEC.Infos.Store.Remoting.InfoNodePath _yNodePath;
      private bool _workerReturnWert;
      InfoStore _parentManager;
      public SqlWorkerClearNodeContent(CALNETEC.Infos.Store.Remoting.InfoNodePath yyNodePath, TransactionManager yTMan, InfoStore yParentManager)
        : base(yTMan){
        this._yNodePath = yyNodePath;
        this._parentManager = yParentManager;
        // Clearing content runs under RepeatableRead, not Serializable like the deleting workers.
        this.UseDeadLockDetector = true;
      }
      public override IsolationLevel IsolationLevelToTake {
        get{ return IsolationLevel.RepeatableRead; }
      }
      public bool WorkerReturnWert {
        get{ return this._workerReturnWert; }
      }
      public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener){
        ExceptionListener myListener = yListener.NewSubListener("SqlWorkerClearNodeContent");
        this._workerReturnWert = this._parentManager.ClearNodeContent(this._yNodePath, yTProvider, myListener);
        // Success needs both an error-free run and a true result, so the caller sees false even
        // when nothing was recorded.
        return ! myListener.HasCatchedExceptions && this._workerReturnWert;
      }
    }

    class SqlWorkerGetInfoNode: SqlWorkerBase{
      private CALNETEC.Infos.Store.Remoting.InfoNodePath _yPath;
      private CALNETEC.Infos.Store.Remoting.InfoNode _workerReturnWert;
      InfoStore _parentManager;
      public SqlWorkerGetInfoNode(CALNETEC.Infos.Store.Remoting.InfoNodePath yyPath, TransactionManager yTMan, InfoStore yParentManager)
        : base(yTMan){
        this._yPath = yyPath;
        this._parentManager = yParentManager;
      }
      public override IsolationLevel IsolationLevelToTake {
        get{ return IsolationLevel.RepeatableRead; }
      }
      public CALNETEC.Infos.Store.Remoting.InfoNode WorkerReturnWert {
        get{ return this._workerReturnWert; }
      }
      public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener){
        ExceptionListener myListener = yListener.NewSubListener("SqlWorkerGetInfoNode");
        this._workerReturnWert = this._parentManager.GetInfoNode(this._yPath, yTProvider, myListener);
        return ! myListener.HasCatchedExceptions;
      }
    }

    class SqlWorkerSetCacheHint: SqlWorkerBase{
      private CALNETEC.Infos.Store.Remoting.InfoNodePath _yInfoPath;
      private bool _workerReturnWert;
      InfoStore _parentManager;
      public SqlWorkerSetCacheHint(CALNETEC.Infos.Store.Remoting.InfoNodePath yyInfoPath, TransactionManager yTMan, InfoStore yParentManager)
        : base(yTMan){
          this._yInfoPath = yyInfoPath;
          this._parentManager = yParentManager;
          this.UseDeadLockDetector = true;
      }
      public override IsolationLevel IsolationLevelToTake {
        get{ return IsolationLevel.RepeatableRead; }
      }
      public bool WorkerReturnWert {
        get{ return this._workerReturnWert; }
      }
      public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener){
        ExceptionListener myListener = yListener.NewSubListener("SqlWorkerSetCacheHint");
        this._workerReturnWert = this._parentManager.SetCacheHint(this._yInfoPath, yTProvider, myListener);
        return ! myListener.HasCatchedExceptions && this._workerReturnWert;
      }
    }

    class SqlWorkerRenameNode: SqlWorkerBase{
      private CALNETEC.Infos.Store.Remoting.InfoNodePath _ySource;
      private string _yNewNodeName;
      private bool _workerReturnWert;
      InfoStore _parentManager;
      public SqlWorkerRenameNode(CALNETEC.Infos.Store.Remoting.InfoNodePath yySource, string yyNewNodeName, TransactionManager yTMan, InfoStore yParentManager)
        : base(yTMan){
        this._ySource = yySource;
        this._yNewNodeName = yyNewNodeName;
        this._parentManager = yParentManager;
        this.UseDeadLockDetector = true;
      }
      public override IsolationLevel IsolationLevelToTake {
        get{ return IsolationLevel.RepeatableRead; }
      }
      public bool WorkerReturnWert {
        get{ return this._workerReturnWert; }
      }
      public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener){
        ExceptionListener myListener = yListener.NewSubListener("SqlWorkerRenameNode");
        this._workerReturnWert = this._parentManager.RenameNode(this._ySource, this._yNewNodeName, myListener, yTProvider);
        return ! myListener.HasCatchedExceptions && this._workerReturnWert;
      }
    }

    class SqlWorkerSetInfoNode: SqlWorkerBase{
      private CALNETEC.Infos.Store.Remoting.InfoNodePath _yPath;
      private CALNETEC.Infos.Store.Remoting.InfoNode _yNode;
      private Guid _ySessionId;
      private bool _workerReturnWert;
      InfoStore _parentManager;
      public SqlWorkerSetInfoNode(CALNETEC.Infos.Store.Remoting.InfoNodePath yyPath, CALNETEC.Infos.Store.Remoting.InfoNode yyNode, Guid yySessionId, TransactionManager yTMan, InfoStore yParentManager)
        : base(yTMan){
        this._yPath = yyPath;
        this._yNode = yyNode;
        this._ySessionId = yySessionId;
        this._parentManager = yParentManager;
        this.UseDeadLockDetector = true;
      }
      public override IsolationLevel IsolationLevelToTake {
        get{ return IsolationLevel.Serializable; }
      }
      public bool WorkerReturnWert {
        get{ return this._workerReturnWert; }
      }
      public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener){
        ExceptionListener myListener = yListener.NewSubListener("SqlWorkerSetInfoNode");
		this._workerReturnWert = this._parentManager.SetInfoNode(this._yPath , this._yNode, this._ySessionId, yTProvider, myListener);
        return ! myListener.HasCatchedExceptions && this._workerReturnWert;
      }
    }

    class SqlWorkerMoveNodeAbsoluteIntern: SqlWorkerBase{
      private CALNETEC.Infos.Store.Remoting.InfoNodePath _ySource;
      private CALNETEC.Infos.Store.Remoting.InfoNodePath _yNewNodePath;
      private Guid _ySessionId;
      private bool _workerReturnWert;
      InfoStore _parentManager;
      public SqlWorkerMoveNodeAbsoluteIntern(CALNETEC.Infos.Store.Remoting.InfoNodePath yySource, CALNETEC.Infos.Store.Remoting.InfoNodePath yyNewNodePath, Guid yySessionId, TransactionManager yTMan, InfoStore yParentManager)
        : base(yTMan){
        this._ySource = yySource;
        this._yNewNodePath = yyNewNodePath;
        this._ySessionId = yySessionId;
        this._parentManager = yParentManager;
        this.UseDeadLockDetector = true;
      }
      public override IsolationLevel IsolationLevelToTake {
        get{ return IsolationLevel.Serializable; }
      }
      public bool WorkerReturnWert {
        get{ return this._workerReturnWert; }
      }
      public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener){
        ExceptionListener myListener = yListener.NewSubListener("SqlWorkerMoveNodeAbsoluteIntern");
        this._workerReturnWert = this._parentManager.MoveNodeAbsoluteIntern(this._ySource, this._yNewNodePath, this._ySessionId, yTProvider, myListener);
        return ! myListener.HasCatchedExceptions && this._workerReturnWert;
      }
    }

    class SqlWorkerCopyNodeToNodeIntern: SqlWorkerBase{
      private CALNETEC.Infos.Store.Remoting.InfoNodePath _ySource;
      private CALNETEC.Infos.Store.Remoting.InfoNodePath _yDestination;
      private Guid _ySessionId;
      private bool _workerReturnWert;
      InfoStore _parentManager;
      public SqlWorkerCopyNodeToNodeIntern(CALNETEC.Infos.Store.Remoting.InfoNodePath yySource, CALNETEC.Infos.Store.Remoting.InfoNodePath yyDestination, Guid yySessionId, TransactionManager yTMan, InfoStore yParentManager)
        : base(yTMan){
        this._ySource = yySource;
        this._yDestination = yyDestination;
        this._ySessionId = yySessionId;
        this._parentManager = yParentManager;
        this.UseDeadLockDetector = true;
      }
      public override IsolationLevel IsolationLevelToTake {
        get{ return IsolationLevel.Serializable; }
      }
      public bool WorkerReturnWert {
        get{ return this._workerReturnWert; }
      }
      public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener){
        ExceptionListener myListener = yListener.NewSubListener("SqlWorkerCopyNodeToNodeIntern");
        this._workerReturnWert = this._parentManager.CopyNodeToNodeIntern(this._ySource, this._yDestination, this._ySessionId, yTProvider, myListener);
        return ! myListener.HasCatchedExceptions && this._workerReturnWert;
      }
    }

    class SqlWorkerSetInfoWithValue: SqlWorkerBase{
      private CALNETEC.Infos.Store.Remoting.InfoNodePath _yInfoPath;
      private ISerializable _yValue;
      private Guid _ySessionId;
      private bool _workerReturnWert;
      InfoStore _parentManager;
      public SqlWorkerSetInfoWithValue(CALNETEC.Infos.Store.Remoting.InfoNodePath yyInfoPath, ISerializable yyValue, Guid yySessionId, TransactionManager yTMan, InfoStore yParentManager)
        : base(yTMan){
        this._yInfoPath = yyInfoPath;
        this._yValue = yyValue;
        this._ySessionId = yySessionId;
        this._parentManager = yParentManager;
        this.UseDeadLockDetector = true;
      }
      public override IsolationLevel IsolationLevelToTake {
        get{ return IsolationLevel.Serializable; }
      }
      public bool WorkerReturnWert {
        get{ return this._workerReturnWert; }
      }
      public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener){
        ExceptionListener myListener = yListener.NewSubListener("SqlWorkerSetInfoWithValue");
        this._workerReturnWert = this._parentManager.SetInfoWithValue(this._yInfoPath , this._yValue, this._ySessionId, yTProvider, myListener);
        return ! myListener.HasCatchedExceptions && this._workerReturnWert;
      }
    }

    class SqlWorkerDeleteNodeByNodeId: SqlWorkerBase{
      private Guid _yNodeId;
      private bool _workerReturnWert;
      InfoStore _parentManager;
      public SqlWorkerDeleteNodeByNodeId(Guid yyNodeId, TransactionManager yTMan, InfoStore yParentManager)
        : base(yTMan){
        this._yNodeId = yyNodeId;
        this._parentManager = yParentManager;
        this.UseDeadLockDetector = true;
      }
      public override IsolationLevel IsolationLevelToTake {
        get{ return IsolationLevel.Serializable; }
      }
      public bool WorkerReturnWert {
        get{ return this._workerReturnWert; }
      }
      public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener){
        ExceptionListener myListener = yListener.NewSubListener("SqlWorkerDeleteNodeByNodeId");
        // This calls DeleteNodeByNodeId, which adds the no-error check on top of DeleteNode(Guid,
        // listener, provider).
        this._workerReturnWert = this._parentManager.DeleteNodeByNodeId(this._yNodeId, yTProvider, myListener);
        return ! myListener.HasCatchedExceptions && this._workerReturnWert;
      }
    }

    class SqlWorkerSetInfo: SqlWorkerBase{
      private CALNETEC.Infos.Store.Remoting.InfoNodePath _yInfoPath;
      private CALNETEC.Infos.Store.Remoting.InfoSettingsCollection _yValue;
      private Guid _ySessionId;
      private bool _workerReturnWert;
      InfoStore _parentManager;
      public SqlWorkerSetInfo(CALNETEC.Infos.Store.Remoting.InfoNodePath yyInfoPath, CALNETEC.Infos.Store.Remoting.InfoSettingsCollection yyValue, Guid yySessionId, TransactionManager yTMan, InfoStore yParentManager)
        : base(yTMan){
        this._yInfoPath = yyInfoPath;
        this._yValue = yyValue;
        this._ySessionId = yySessionId;
        this._parentManager = yParentManager;
        this.UseDeadLockDetector = true;
      }
      public override IsolationLevel IsolationLevelToTake {
        get{ return IsolationLevel.Serializable; }
      }
      public bool WorkerReturnWert {
        get{ return this._workerReturnWert; }
      }
      public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener){
        ExceptionListener myListener = yListener.NewSubListener("SqlWorkerSetInfo");
        // The five-argument SetInfo with the listener before the provider is the in-transaction
        // variant. The four-argument one would start another worker from inside this one.
        this._workerReturnWert = this._parentManager.SetInfo(this._yInfoPath , this._yValue, this._ySessionId, myListener, yTProvider);
        return ! myListener.HasCatchedExceptions && this._workerReturnWert;
      }
    }

    class SqlWorkerDeleteNode: SqlWorkerBase{
      private CALNETEC.Infos.Store.Remoting.InfoNodePath _yNodePath;
      private bool _workerReturnWert;
      InfoStore _parentManager;
      public SqlWorkerDeleteNode(CALNETEC.Infos.Store.Remoting.InfoNodePath yyNodePath, TransactionManager yTMan, InfoStore yParentManager)
        : base(yTMan){
        this._yNodePath = yyNodePath;
        this._parentManager = yParentManager;
        this.UseDeadLockDetector = true;
      }
      public override IsolationLevel IsolationLevelToTake {
        get{ return IsolationLevel.Serializable; }
      }
      public bool WorkerReturnWert {
        get{ return this._workerReturnWert; }
      }
      public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener){
        ExceptionListener myListener = yListener.NewSubListener("SqlWorkerDeleteNode");
        this._workerReturnWert = this._parentManager.DeleteNode(this._yNodePath , yTProvider, myListener);
        return ! myListener.HasCatchedExceptions && this._workerReturnWert;
      }
    }

    class SqlWorkerGetInfo: SqlWorkerBase{
      private CALNETEC.Infos.Store.Remoting.InfoNodePath _yInfoPath;
      private CALNETEC.Infos.Store.Remoting.InfoNodeContent _workerReturnWert;
      InfoStore _parentManager;
      public SqlWorkerGetInfo(CALNETEC.Infos.Store.Remoting.InfoNodePath yyInfoPath, TransactionManager yTMan, InfoStore yParentManager)
        : base(yTMan){
        this._yInfoPath = yyInfoPath;
        this._parentManager = yParentManager;
      }
      public override IsolationLevel IsolationLevelToTake {
        get{ return IsolationLevel.ReadCommitted; }
      }
      public CALNETEC.Infos.Store.Remoting.InfoNodeContent WorkerReturnWert {
        get{ return this._workerReturnWert; }
      }
      public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener){
        ExceptionListener myListener = yListener.NewSubListener("SqlWorkerGetInfo");
        this._workerReturnWert = this._parentManager.GetInfo(this._yInfoPath , yTProvider, myListener);
        return ! myListener.HasCatchedExceptions;
      }
    }

    class SqlWorkerGetNodeContentType: SqlWorkerBase{
      private CALNETEC.Infos.Store.Remoting.InfoNodePath _yPath;
      private CALNETEC.Infos.Store.Remoting.InfoNodeContentType _workerReturnWert;
      InfoStore _parentManager;
      public SqlWorkerGetNodeContentType(CALNETEC.Infos.Store.Remoting.InfoNodePath yyPath, TransactionManager yTMan, InfoStore yParentManager)
        : base(yTMan){
        this._yPath = yyPath;
        this._parentManager = yParentManager;
      }
      public override IsolationLevel IsolationLevelToTake {
        get{ return IsolationLevel.ReadCommitted; }
      }
      public CALNETEC.Infos.Store.Remoting.InfoNodeContentType WorkerReturnWert {
        get{ return this._workerReturnWert; }
      }
      public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener){
        ExceptionListener myListener = yListener.NewSubListener("SqlWorkerGetNodeContentType");
        this._workerReturnWert = this._parentManager.GetNodeContentType(this._yPath, yTProvider, myListener);
        // A null content type counts as a failed run, and the public overload then returns null.
        return ! myListener.HasCatchedExceptions && this._workerReturnWert != null;
      }
    }

    class SqlWorkerGetSubNodesFromInfoNode: SqlWorkerBase{
      private CALNETEC.Infos.Store.Remoting.InfoNodePath _yPath;
      private CALNETEC.Infos.Store.Remoting.InfoNodeInfo[] _workerReturnWert;
      InfoStore _parentManager;
      public SqlWorkerGetSubNodesFromInfoNode(CALNETEC.Infos.Store.Remoting.InfoNodePath yyPath, TransactionManager yTMan, InfoStore yParentManager)
        : base(yTMan){
        this._yPath = yyPath;
        this._parentManager = yParentManager;
      }
      public override IsolationLevel IsolationLevelToTake {
        get{ return IsolationLevel.ReadCommitted; }
      }
      public CALNETEC.Infos.Store.Remoting.InfoNodeInfo[] WorkerReturnWert {
        get{ return this._workerReturnWert; }
      }
      public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener){
        ExceptionListener myListener = yListener.NewSubListener("SqlWorkerGetSubNodesFromInfoNode");
        this._workerReturnWert = this._parentManager.GetSubNodesFromInfoNode(this._yPath, yTProvider, myListener);
        return ! myListener.HasCatchedExceptions;
      }
    }

    class SqlWorkerGetInfoNodeId: SqlWorkerBase{
      private CALNETEC.Infos.Store.Remoting.InfoNodePath _yInfoPath;
      private Guid _workerReturnWert;
      InfoStore _parentManager;
      public SqlWorkerGetInfoNodeId(CALNETEC.Infos.Store.Remoting.InfoNodePath yyInfoPath, TransactionManager yTMan, InfoStore yParentManager)
        : base(yTMan){
        this._yInfoPath = yyInfoPath;
        this._parentManager = yParentManager;
      }
      public override IsolationLevel IsolationLevelToTake {
        get{ return IsolationLevel.ReadCommitted; }
      }
      public Guid WorkerReturnWert {
        get{ return this._workerReturnWert; }
      }
      public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener){
        ExceptionListener myListener = yListener.NewSubListener("SqlWorkerGetInfoNodeId");
        this._workerReturnWert = this._parentManager.GetInfoNodeId(this._yInfoPath, yTProvider, myListener);
        // A missing node counts as a failed run here, and GetInfoNodeId then returns Guid.Empty.
        return ! myListener.HasCatchedExceptions && this._workerReturnWert != Guid.Empty;
      }
    }

    class SqlWorkerSetInfoNodes: SqlWorkerBase{
      private Guid _ySessionID;
      private CALNETEC.Infos.Store.Remoting.InfoNode[] _yNodesToSet;
      private bool _workerReturnWert;
      InfoStore _parentManager;
      private CALNETEC.Infos.Store.Remoting.InfoNodePath _yRootPath;
      public SqlWorkerSetInfoNodes(Guid yySessionID, CALNETEC.Infos.Store.Remoting.InfoNodePath yyRootPath, CALNETEC.Infos.Store.Remoting.InfoNode[] yyNodesToSet, TransactionManager yTMan, InfoStore yParentManager)
        : base(yTMan){
        this._ySessionID = yySessionID;
        this._yNodesToSet = yyNodesToSet;
        this._yRootPath = yyRootPath;
        this._parentManager = yParentManager;
        this.UseDeadLockDetector = true;
      }
      public override IsolationLevel IsolationLevelToTake {
        get{ return IsolationLevel.Serializable; }
      }
      public bool WorkerReturnWert {
        get{ return this._workerReturnWert; }
      }
      public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener){
        ExceptionListener myListener = yListener.NewSubListener("SqlWorkerSetInfoNodes");
        this._workerReturnWert = this._parentManager.SetInfoNodes(this._ySessionID, this._yRootPath, this._yNodesToSet , yTProvider, myListener);
        // The result of SetInfoNodes is not part of success here; the public overload ANDs it with
        // WorkerReturnWert.
        return ! myListener.HasCatchedExceptions;
      }
    }

    class SqlWorkerDeleteNodeWithSubNodesByID: SqlWorkerBase{
      private Guid _yNodeID;
      private bool _workerReturnWert;
      InfoStore _parentManager;
      public SqlWorkerDeleteNodeWithSubNodesByID(Guid yyNodeID, TransactionManager yTMan, InfoStore yParentManager)
        : base(yTMan){
        this._yNodeID = yyNodeID;
        this._parentManager = yParentManager;
        this.UseDeadLockDetector = true;
      }
      public override IsolationLevel IsolationLevelToTake {
        get{ return IsolationLevel.Serializable; }
      }
      public bool WorkerReturnWert {
        get{ return this._workerReturnWert; }
      }
      public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener){
        ExceptionListener myListener = yListener.NewSubListener("SqlWorkerDeleteNodeWithSubNodesByID");
        this._workerReturnWert = this._parentManager.DeleteNodeWithSubNodesByID(this._yNodeID, yTProvider, myListener);
        // Only the listener decides success; the public overload ANDs the delete result with
        // WorkerReturnWert.
        return ! myListener.HasCatchedExceptions;
      }
    }

    class SqlWorkerDeleteNodeWithSubNodes: SqlWorkerBase{
      private CALNETEC.Infos.Store.Remoting.InfoNodePath _yNodePath;
      private bool _workerReturnWert;
      InfoStore _parentManager;
      public SqlWorkerDeleteNodeWithSubNodes(CALNETEC.Infos.Store.Remoting.InfoNodePath yyNodePath, TransactionManager yTMan, InfoStore yParentManager)
        : base(yTMan){
        this._yNodePath = yyNodePath;
        this._parentManager = yParentManager;
        this.UseDeadLockDetector = true;
      }
      public override IsolationLevel IsolationLevelToTake {
        get{ return IsolationLevel.Serializable; }
      }
      public bool WorkerReturnWert {
        get{ return this._workerReturnWert; }
      }
      public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener){
        ExceptionListener myListener = yListener.NewSubListener("SqlWorkerDeleteNodeWithSubNodes");
        this._workerReturnWert = this._parentManager.DeleteNodeWithSubNodes(this._yNodePath , yTProvider, myListener);
        return ! myListener.HasCatchedExceptions ;
      }
    }

    class SqlWorkerSetInfoIntern: SqlWorkerBase{
      private CALNETEC.Infos.Store.Remoting.InfoNodePath _yInfoPath;
      private byte[] _yValue;
      private CALNETEC.Infos.Store.Remoting.InfoNodeContentType _yContentType;
      private Guid _ySessionId;
      private bool _workerReturnWert;
      InfoStore _parentManager;
      public SqlWorkerSetInfoIntern(CALNETEC.Infos.Store.Remoting.InfoNodePath yyInfoPath, byte[] yyValue, InfoNodeContentType yyContentType, Guid yySessionId, TransactionManager yTMan, InfoStore yParentManager)
        : base(yTMan){
        this._yInfoPath = yyInfoPath;
        this._yValue = yyValue;
        this._yContentType = yyContentType;
        this._ySessionId = yySessionId;
        this._parentManager = yParentManager;
        // RetryAlways is set only on this worker and on SqlWorkerGetInfoInternal. These are the
        // two that every string, byte[], number, bool and Guid overload of SetInfo and GetInfo
        // goes through.
        this.RetryMode = SqlWorkerRetryMode.RetryAlways;
        this.UseDeadLockDetector = true;
      }
      public override IsolationLevel IsolationLevelToTake {
        get{ return IsolationLevel.Serializable; }
      }
      public bool WorkerReturnWert {
        get{ return this._workerReturnWert; }
      }
      public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener){
        ExceptionListener myListener = yListener.NewSubListener("SqlWorkerSetInfoIntern");
        this._workerReturnWert = this._parentManager.SetInfoIntern(this._yInfoPath , this._yValue, this._yContentType, this._ySessionId, myListener, yTProvider);
        return ! myListener.HasCatchedExceptions;
      }
    }

    class SqlWorkerGetInfoInternal: SqlWorkerBase{
      private CALNETEC.Infos.Store.Remoting.InfoNodePath _yInfoPath;
      private InfoNodeContentType _yType;
      private byte[] _yDefaultValue;
      private byte[] _workerReturnWert;
      InfoStore _parentManager;
      public SqlWorkerGetInfoInternal(CALNETEC.Infos.Store.Remoting.InfoNodePath yyInfoPath, CALNETEC.Infos.Store.Remoting.InfoNodeContentType yyType, byte[] yyDefaultValue, TransactionManager yTMan, InfoStore yParentManager)
        : base(yTMan){
        this._yInfoPath = yyInfoPath;
        this._yType = yyType;
        this._yDefaultValue = yyDefaultValue;
        this._parentManager = yParentManager;
        this.RetryMode = SqlWorkerRetryMode.RetryAlways;
      }
      public override IsolationLevel IsolationLevelToTake {
        get{ return IsolationLevel.ReadCommitted; }
      }
      public byte[] WorkerReturnWert {
        get{ return this._workerReturnWert; }
      }
      public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener){
        ExceptionListener myListener = yListener.NewSubListener("SqlWorkerGetInfo");
        // This calls the five-argument GetInfoInternal, which reads directly with yTProvider
        // instead of starting another worker.
        this._workerReturnWert = this._parentManager.GetInfoInternal(this._yInfoPath , this._yType, this._yDefaultValue, myListener, yTProvider);
        return ! myListener.HasCatchedExceptions;
      }
    }
    #endregion
  }
}
