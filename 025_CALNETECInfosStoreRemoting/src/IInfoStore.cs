namespace CALNETEC.Infos.Store.Remoting

{
  using System;
  using System.Runtime.Serialization;
  
  using CALNETEC.Common.Exceptions;
  using CALNETEC.Common.SQL;
  
  public interface IInfoStore: IInfoStoreAdditionalFunctions, ITransactionManagerProvider
	{
    /// <summary>
    /// Liest Werte aus der Info Node (Leere Einträge am Ende werden nicht berücksichtigt)
    /// </summary>
    /// <param name="yInfoPath">Der zu parsende Pfad (Achtung Sonderzeichen)</param>
    /// <param name="yListener">Der Exceptionlistener dem der Fehler übergeben wird falls er auftritt</param>
    /// <returns>Der gewünschte Wert oder falls dieser nicht gefunden wird der Wert aus Exlistener</returns>
    string GetInfo(InfoNodePath yInfoPath, string yDefaultValue, ExceptionListener yListener);
    /// <summary>
    /// Liest Werte aus der Info Node (Leere Einträge am Ende werden nicht berücksichtigt)
    /// </summary>
    /// <param name="yInfoPath">Der zu parsende Pfad (Achtung Sonderzeichen)</param>
    /// <param name="myListener">Der Exceptionlistener dem der Fehler übergeben wird falls er auftritt</param>
    /// <returns>Der gewünschte Wert oder falls dieser nicht gefunden wird der Wert aus Exlistener</returns>
    double GetInfo(InfoNodePath yInfoPath, double yDefaultValue, ExceptionListener myListener);
    /// <summary>
    /// Liest Werte aus der Info Node (Leere Einträge am Ende werden nicht berücksichtigt)
    /// </summary>
    /// <param name="yInfoPath">Der zu parsende Pfad (Achtung Sonderzeichen)</param>
    /// <param name="myListener">Der Exceptionlistener dem der Fehler übergeben wird falls er auftritt</param>
    /// <returns>Der gewünschte Wert oder falls dieser nicht gefunden wird der Wert aus Exlistener</returns>
    int GetInfo(InfoNodePath yInfoPath, int yDefaultValue, ExceptionListener myListener);
    /// <summary>
    /// Liest Werte aus der Info Node (Leere Einträge am Ende werden nicht berücksichtigt)
    /// </summary>
    /// <param name="yInfoPath">Der zu parsende Pfad (Achtung Sonderzeichen)</param>
    /// <param name="myListener">Der Exceptionlistener dem der Fehler übergeben wird falls er auftritt</param>
    /// <returns>Der gewünschte Wert oder falls dieser nicht gefunden wird der Wert aus Exlistener</returns>
    bool GetInfo(InfoNodePath yInfoPath, bool yDefaultValue, ExceptionListener myListener);
    /// <summary>
    /// Liest Werte aus der Info Node (Leere Einträge am Ende werden nicht berücksichtigt)
    /// </summary>
    /// <param name="yInfoPath">Der zu parsende Pfad (Achtung Sonderzeichen)</param>
    /// <param name="myListener">Der Exceptionlistener dem der Fehler übergeben wird falls er auftritt</param>
    /// <returns>Der gewünschte Wert oder falls dieser nicht gefunden wird der Wert aus Exlistener</returns>
    decimal GetInfo(InfoNodePath yInfoPath, decimal yDefaultValue, ExceptionListener myListener);

    /// <summary>
    /// Liest Werte aus der Info Node (Leere Einträge am Ende werden nicht berücksichtigt)
    /// </summary>
    /// <param name="yInfoPath">Der zu parsende Pfad (Achtung Sonderzeichen)</param>
    /// <param name="myListener">Der Exceptionlistener dem der Fehler übergeben wird falls er auftritt</param>
    /// <returns>Der gewünschte Wert oder falls dieser nicht gefunden wird der Wert aus Exlistener</returns>
    Guid GetInfo(InfoNodePath yInfoPath, Guid yDefaultValue, ExceptionListener myListener);
    /// <summary>
    /// Liest InfoSettingsCollection aus der Info Node (Leere Einträge am Ende werden nicht berücksichtigt)
    /// </summary>
    /// <param name="yInfoPath">Der zu parsende Pfad (Achtung Sonderzeichen)</param>
    /// <param name="yDefaultValue">Wird zurückgegeben wenn Eintrag nicht gefunden oder NodeContent ungleich InfoNodeContentTypes.ValueOfInfoSettingsCollection bzw. !StrInfoCont.IsInfoSettingsCollection</param>
    /// <param name="yExListener">Der Exceptionlistener dem der Fehler übergeben wird falls er auftritt</param>
    /// <returns>Der gewünschte Wert oder falls dieser nicht gefunden wird der Wert aus Exlistener</returns>
    InfoSettingsCollection GetInfo(InfoNodePath yInfoPath, InfoSettingsCollection yDefaultValue, ExceptionListener yExListener, TransactionProvider yTransactionProvider);
    /// <summary>
    /// Same read as the overload above, taking no transaction provider.
    /// </summary>
    InfoSettingsCollection GetInfo(InfoNodePath yInfoPath, InfoSettingsCollection yDefaultValue, ExceptionListener yExListener);

    /// <summary>
    /// The stored value is returned as ISerializable, with yDefaultValue as the fallback.
    /// </summary>
    ISerializable GetInfo(InfoNodePath yInfoPath, ISerializable yDefaultValue, ExceptionListener yExListener);
    /// <summary>
    /// Reads the raw stored bytes, with yDefaultValue as the fallback.
    /// </summary>
    byte[] GetInfo(InfoNodePath yInfoPath, byte[] yDefaultValue, ExceptionListener yExListener);

    /// <summary>
    /// Setzt Werte in einen NodeÜberschreibt Sie bei bereits vorhandenen automatisch 
    /// löscht v Content falls vorhanden.
    /// </summary>
    /// <param name="yInfoPath">Pfad zum Knoten (UNC\Unterknoten)</param>
    /// <param name="yValue">Object welches in den InfoKnoten gespeichert werden soll</param>
    /// <returns>Gibt true für Erfolg false für Misserfolg zurück</returns>
    bool SetInfo(InfoNodePath yInfoPath, string yValue, Guid ySessionId, ExceptionListener myListener);
    /// <summary>
    /// Setzt Werte in einen NodeÜberschreibt Sie bei bereits vorhandenen automatisch 
    /// löscht v Content falls vorhanden.
    /// </summary>
    /// <param name="yInfoPath">Pfad zum Knoten (UNC\Unterknoten)</param>
    /// <param name="yValue">Object welches in den InfoKnoten gespeichert werden soll</param>
    /// <returns>Gibt true für Erfolg false für Misserfolg zurück</returns>
    bool SetInfo(InfoNodePath yInfoPath, double yValue, Guid ySessionId, ExceptionListener myListener);
    /// <summary>
    /// Setzt Werte in einen NodeÜberschreibt Sie bei bereits vorhandenen automatisch 
    /// löscht v Content falls vorhanden.
    /// </summary>
    /// <param name="yInfoPath">Pfad zum Knoten (UNC\Unterknoten)</param>
    /// <param name="yValue">Object welches in den InfoKnoten gespeichert werden soll</param>
    /// <returns>Gibt true für Erfolg false für Misserfolg zurück</returns>
    bool SetInfo(InfoNodePath yInfoPath, int yValue, Guid ySessionId, ExceptionListener myListener);
    /// <summary>
    /// Setzt Werte in einen NodeÜberschreibt Sie bei bereits vorhandenen automatisch 
    /// löscht v Content falls vorhanden.
    /// </summary>
    /// <param name="yInfoPath">Pfad zum Knoten (UNC\Unterknoten)</param>
    /// <param name="yValue">Object welches in den InfoKnoten gespeichert werden soll</param>
    /// <returns>Gibt true für Erfolg false für Misserfolg zurück</returns>
    bool SetInfo(InfoNodePath yInfoPath, bool yValue, Guid ySessionId, ExceptionListener myListener);
    /// <summary>
    /// Setzt Werte in einen NodeÜberschreibt Sie bei bereits vorhandenen automatisch 
    /// löscht v Content falls vorhanden.
    /// </summary>
    /// <param name="yInfoPath">Pfad zum Knoten (UNC\Unterknoten)</param>
    /// <param name="yValue">Object welches in den InfoKnoten gespeichert werden soll</param>
    /// <returns>Gibt true für Erfolg false für Misserfolg zurück</returns>
    bool SetInfo(InfoNodePath yInfoPath, decimal yValue, Guid ySessionId, ExceptionListener myListener);

    /// <summary>
    /// Setzt Werte in einen NodeÜberschreibt Sie bei bereits vorhandenen automatisch 
    /// löscht v Content falls vorhanden.
    /// </summary>
    /// <param name="yInfoPath">Pfad zum Knoten (UNC\Unterknoten)</param>
    /// <param name="yValue">Object welches in den InfoKnoten gespeichert werden soll</param>
    /// <returns>Gibt true für Erfolg false für Misserfolg zurück</returns>
    bool SetInfo(InfoNodePath yInfoPath, Guid yValue, Guid ySessionId, ExceptionListener myListener);
    /// <summary>
    /// Setzt Werte in einen NodeÜberschreibt Sie bei bereits vorhandenen automatisch 
    /// löscht v Content falls vorhanden.
    /// </summary>
    /// <param name="yInfoPath">Pfad zum Knoten (UNC\Unterknoten)</param>
    /// <param name="yValue">Object welches in den InfoKnoten gespeichert werden soll</param>
    /// <returns>Gibt true für Erfolg false für Misserfolg zurück</returns>
    bool SetInfo(InfoNodePath yInfoPath, InfoSettingsCollection yValue, Guid ySessionId, ExceptionListener yExListener);
    /// <summary>
    /// Writes the collection inside the given transaction, so it can be committed or rolled back
    /// with other operations.
    /// </summary>
    bool SetInfo(InfoNodePath yInfoPath, InfoSettingsCollection yValue, Guid ySessionId, ExceptionListener myListener, TransactionProvider yTransactionProvider);

    /// <summary>
    /// Stores a serializable object; it is read back through the ISerializable GetInfo overload.
    /// </summary>
    bool SetInfo(InfoNodePath yInfoPath, ISerializable yValue, Guid ySessionId, ExceptionListener yExListener);
    /// <summary>
    /// Stores raw bytes, read back through the byte[] GetInfo overload.
    /// </summary>
    bool SetInfo(InfoNodePath yInfoPath, byte[] yValue, Guid ySessionId, ExceptionListener yExListener);

    /// <summary>
    /// Writes several nodes below yRootPath in one call; returns true on success and false on
    /// failure.
    /// </summary>
    bool SetInfoNodes(Guid ySessionID, InfoNodePath yRootPath, InfoNode[] yNodesToSet, ExceptionListener yListener);
    /// <summary>
    /// Same as the overload above, run inside the given transaction.
    /// </summary>
    bool SetInfoNodes(Guid ySessionID, InfoNodePath yRootPath, InfoNode[] yNodesToSet, TransactionProvider yTProvider, ExceptionListener yListener);

    /// <summary>
    /// Returns whether the store can be reached.
    /// </summary>
    bool CheckConnection();
	}
}
