using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.SQL
{

	/// <summary>
	/// Stellt Funktionen für logische Dateien zur Verfügung.
	/// </summary>
	public class SqlLogicalFileInfos
	{
		/// <summary>
		/// Diskriminator für die Systemdatenbank "Master" der Datenbankserver
		/// </summary>
		public static String	_masterDbName	 = "master";


		/// <summary>
		/// Liefert alle DB-Namen zurück.
		/// </summary>
		/// <param name="yConnectionData"> Datenbankverindungsdaten </param>
		/// <param name="yListener"> Zum Stapeln von Exceptions. Wird im Fehlerfall eine Exception geworfen</param>
		/// <returns>Die Namen der Datenbanken, oder bei Fehler die bis dahin gelesenen Namen </returns>
		public static String[] GetDatabaseNames( SqlServerConnectionData	yConnectionData, 
		                                         ExceptionListener		yListener)
		{
			var		myListener	= yListener.NewSubListener("GetDatabaseNames");

			// The caller's connection data object is changed in place, so after this call its
			// Database is "master" for any later use by the caller.
			yConnectionData.Database = _masterDbName;

			//Den sicheren und getesteten Provider anlegen
			var		myTProvider		= new SerializableTProvider(yConnectionData, 
			                                                            System.Data.IsolationLevel.Serializable);

			//Hier speichern wir die Daten, die wir ermittelt haben
			var	myDatabaseNames	= new System.Collections.ArrayList();

			SqlCommand		myCommand	= null;
			try 
			{
				// Names come back sorted by name and trimmed; NULL names are skipped, so the array
				// may be shorter than the row count.
				myCommand = new SqlCommand( "select name from sysdatabases order by name" );

				//Die für die TA gültige Datenbank muss master sein. Wir verwenden die Daten der TA im Command
				myTProvider.ApplyToSQLCommand( myCommand );

				// Logische Dateien "holen"
				SqlDataReader	myInfos	= myCommand.E2XExecuteReader();
				while ( myInfos.Read() )
				{
					if (!myInfos.IsDBNull(0))
						myDatabaseNames.Add( myInfos.GetString (0).Trim());
				}
				myInfos.Close();
			}
			catch (System.Exception E) 
			{
				// On failure the names read so far are still returned, and the error is only
				// recorded in the listener.
				myListener.AddExceptionInfo (new ExceptionInfo( E, myCommand ));
			}
			finally
			{
				// Rollback always runs because the provider only serves the read; no change is
				// meant to be kept.
				myTProvider.Rollback();
			}

			// An empty result is a zero-length array, never null, so callers can loop without a
			// null check.
			var	myResultStrings = new String[0];
			//TYP String
			if ( myDatabaseNames.Count > 0 )
			{
				myResultStrings = new String[ myDatabaseNames.Count ];
				myDatabaseNames.CopyTo( myResultStrings );
			}
			return myResultStrings;
		}


		/// <summary>
		/// Liefert Liste der LogicalFileInfos eines Datenbanknamens
		/// </summary>
		/// <param name="yDatabaseName"> Der Name der Datenbank </param>
		/// <param name="yTProvider"> Der Transaktionsprovider - Muss auf der gewünschten Datenbank laufen</param>
		/// <param name="yListener"> Zum Stapeln von Exceptions. Wird im Fehlerfall eine Exception geworfen</param>
		/// <returns> Die Dateien der Datenbank, oder ein Array der Länge 0 im Fehlerfall</returns>
		public static LogicalFileInfo[] GetLogicalFilesOfDb(	String					yDatabaseName,
		                                                    TransactionProvider		yTProvider,
		                                                    ExceptionListener		yListener)
		{	
			return InternGetLogicalFilesOfDb( yDatabaseName, null, yTProvider, null, yListener);
		}

		/// <summary>
		/// Liefert Liste der LogicalFileInfos eines Datenbanknamens
		/// </summary>
		/// <param name="yDatabaseName"> Der Name der Datenbank </param>
		/// <param name="yConnectionData"> Die Verbindungsdaten zur Datenbank</param>
		/// <param name="yListener"> Zum Stapeln von Exceptions. Wird im Fehlerfall eine Exception geworfen</param>
		/// <returns> Die Dateien der Datenbank, oder ein Array der Länge 0 im Fehlerfall</returns>
		public static LogicalFileInfo[] GetLogicalFilesOfDb(	String						yDatabaseName,
		                                                    SqlServerConnectionData		yConnectionData,
		                                                    ExceptionListener			yListener)
		{	
			return InternGetLogicalFilesOfDb( yDatabaseName, null, null, yConnectionData, yListener );
		}

		/// <summary>
		/// Liefert Liste der LogicalFileInfos eines Datenbanknamens
		/// </summary>
		/// <param name="yDatabaseName"> Der Name der Datenbank </param>
		/// <param name="yConnection"> Die Verbindung zur Datenbank</param>
		/// <param name="yListener"> Zum Stapeln von Exceptions. Wird im Fehlerfall eine Exception geworfen</param>
		/// <returns> Die Dateien der Datenbank, oder ein Array der Länge 0 im Fehlerfall</returns>
		public static LogicalFileInfo[] GetLogicalFilesOfDb(	String				yDatabaseName,
		                                                    SqlConnection		yConnection,
		                                                    ExceptionListener	yListener )
		{	
			return InternGetLogicalFilesOfDb( yDatabaseName, yConnection, null, null, yListener);
		}

		/// <summary>
		/// Liefert Liste aller LogicalFileInfos eines Server
		/// </summary>
		/// <param name="yConnectionData"> Die Verbindungsdaten zum Datenbankserver </param>
		/// <param name="yListener"> Zum Stapeln von Exceptions. Wird im Fehlerfall eine Exception geworfen</param>
		/// <returns> Die Dateien der Datenbank, oder ein Array der Länge 0 im Fehlerfall</returns>
		public static LogicalFileInfo[] GetAllLogicalFileInfos( SqlServerConnectionData		yConnectionData,
		                                                        ExceptionListener			yListener )
		{
			var		myListener			= yListener.NewSubListener("GetAllLogicalFileInfos");

			//Holen der Datenbanknamen
			String[]		myDatabaseNames		= GetDatabaseNames( yConnectionData, myListener );

			//Hier speichern wir die Daten, die wir ermittelt haben
			var	myLogicalFiles	= new ArrayList();

			// If reading the names failed, this loop sees only the names read so far, or none.
			foreach ( String myDBName in myDatabaseNames )
			{
				// The outer listener is passed here, not the sub-listener, so per-database errors
				// are recorded beside the name-lookup errors; one failing database does not stop
				// the others.
				LogicalFileInfo[]	myLogicalFilesOfDB	= GetLogicalFilesOfDb( myDBName, yConnectionData, yListener );
				myLogicalFiles.AddRange( myLogicalFilesOfDB);
			}

			var	myResultStrings = new LogicalFileInfo[0];
			if ( myLogicalFiles.Count > 0 )
			{
				myResultStrings = new LogicalFileInfo[ myLogicalFiles.Count ];
				myLogicalFiles.CopyTo( myResultStrings );
			}
			return myResultStrings;
		}

		/// <summary>
		/// Liefert Liste der LogicalFileInfos eines Datenbanknamens
		/// </summary>
		/// <param name="yDatabaseName"> Der Name der Datenbank </param>
		/// <param name="yConnection"> Die Verbindung zur Datenbank</param>
		/// <param name="yTransactionProvider"> Der Transaktionsprovider - Muss auf der gewünschten Datenbank laufen</param>
		/// <param name="yConnectionDatas"> Die Verbindungsdaten zur Datenbank</param>
		/// <param name="yListener"> Zum Stapeln von Exceptions. Wird im Fehlerfall eine Exception geworfen</param>
		/// <returns> Die Dateien der Datenbank, oder ein Array der Länge 0 im Fehlerfall</returns>
		private static LogicalFileInfo[] InternGetLogicalFilesOfDb(	String						yDatabaseName,
		                                                           SqlConnection				yConnection,
		                                                           TransactionProvider			yTransactionProvider,
		                                                           SqlServerConnectionData	yConnectionDatas,
		                                                           ExceptionListener			yListener )
		{
			// Exactly one of connection, transaction provider and connection data is expected; the
			// provider takes precedence over a given connection.
			var		myListener			= yListener.NewSubListener("GetLogicalFilesOfDb");

			//Hier speichern wir die Daten, die wir ermittelt haben
			var			myLogicalFiles	= new ArrayList();

			SqlCommand		myCommand		= null;

			//Wenn keine Transaktionsverbindung aktiv ist, dann erstellen wir eine Verbindung auf der nötigen Datenbank und schließen diese
			//am Ende auch selbst wieder.
			SqlConnection	myConnection	= null;

			//Wenn keine Transaktion gegeben ist, so wird eine Verbindung verwendet bzw. intern geöffnet
			if ( yTransactionProvider == null )
			{
				//Wir haben keine Transaktion, arbeiten aber auf einer gegebenen Verbindung
				if ( yConnection != null )
				{
					//Verbindung vorhanden, können wir gleich verwenden
					myConnection	= yConnection;
				}
				else
				{
					//Wir haben weder eine Transaktion, noch eine Verbindung, sondern nur Verbindungsdaten
					var		myConnDatas		= yConnectionDatas.Clone() as SqlServerConnectionData;

					//Bedienung von "Pooling=no" gem. http://support.microsoft.com/KB/q328306
					myConnDatas.Database	= yDatabaseName;
					// Pooling is switched off so the physical connection really closes and holds
					// no lock on the database, which matters before a detach.
					myConnection			= new SqlConnection( myConnDatas.ConnectionString + ";Pooling=no");
				}
			}

			try
			{
				String			myCurrentDBName	= "";
				bool			myDoneOK		= false;

				//Wenn eine Connection da ist, dann brauchen wir nur zu öffnen
				if ( myConnection != null )
				{
					//Kann auch bereits offen sein, je nach Verwendung!
					if ( myConnection.State != ConnectionState.Open )
					{
						myConnection.Open();
					}
					// A connection that is already open is used as it is.
					myDoneOK = true;
				}
				//Wir verwenden nun die TA
				else if ( yTransactionProvider != null )
				{
					//DB ändern -
					//wenn wir nicht die gewünschte DB haben, diese erst ändern,  sonst kann der TAM nicht ran
					myCurrentDBName = SQL.Schema.SQLDatabaseInfo.GetCurrentDBName( yTransactionProvider, myListener );
					myListener.ThrowIfHasCatchedExceptions();

					//Wenn der gewünschte Name abweicht müssen wir den Kontext temporär anpassen
					if ( String.Compare( myCurrentDBName, yDatabaseName, true ) != 0 )
					{
						myDoneOK = SQL.Schema.SQLDatabaseInfo.SetCurrentDBName( yDatabaseName, yTransactionProvider, myListener );
						myListener.ThrowIfHasCatchedExceptions();
					}
					else
					{
						myDoneOK = true;
					}
				}


				if ( myDoneOK )
				{
					
					// Logische Dateien "holen"
					myCommand = new SqlCommand(	"select a.name,a.filename,a.fileid,a.groupid,b.groupname," +
					                           "a.growth,a.status,a.size,a.maxsize " +
					                           "from sysfiles a left join sysfilegroups b " +
					                           "on a.groupid=b.groupid order by a.name");
					// This finally switches the database back even when the read fails, so the
					// provider is left as the caller gave it.
					try
					{
						//Die für die TA gültige Datenbank muss die richtige sein.
						//Wir verwenden die Daten der TA im Command, wenn eine TA vorhanden ist
						if ( yTransactionProvider != null )
						{
							yTransactionProvider.ApplyToSQLCommand( myCommand );
						}
						else
						{
							myCommand.Connection = myConnection;
						}

						SqlDataReader	myInfos	= myCommand.E2XExecuteReader();
						try
						{
							while ( myInfos.Read() )
							{
								// Infos holen
								var		myInfo	= new LogicalFileInfo();
								// Columns are read by position, so the select list order must not
								// change.
								myInfo.Name     = myInfos.GetString(0).Trim();
								myInfo.Pfad     = myInfos.GetString(1).Trim();
								myInfo.FileId   = myInfos.GetInt16(2);
								myInfo.GroupId	= myInfos.GetInt16(3);

								var		myGroupName	= String.Empty;
								// The left join yields NULL groupname for files without a
								// filegroup; these get an empty GroupName.
								if ( false == myInfos.IsDBNull(4) )
								{
									myGroupName = myInfos.GetString(4).Trim();
								}
								myInfo.GroupName	= myGroupName;
								// Size and MaxSize come in 8 KB pages: 128 pages give 128 * 8 *
								// 1024 = 1048576 bytes. The 8L operand forces long arithmetic, so
								// large files do not overflow Int32.
								myInfo.Growth		= myInfos.GetSqlInt32(5).Value;
								myInfo.Status		= (LogicalFileStatusType)myInfos.GetSqlInt32(6).Value;
								myInfo.Size			= myInfos.GetSqlInt32(7).Value * 8L * 1024L; //in 8k-Blocks, mal 8 * 1024 um Byte darzustellen
								myInfo.MaxSize		= myInfos.GetSqlInt32(8).Value * 8L * 1024L; //in 8k-Blocks, mal 8 * 1024 um Byte darzustellen

								myLogicalFiles.Add ( myInfo );
							}
						}
						finally
						{
							myInfos.Close();
						}
					}
					finally
					{
						//Wenn wir temporär den Namen der DB geändert haben dann setzen wir ihn hier wieder auf seinen Ursprung zurück
						if ( yTransactionProvider != null && myCurrentDBName  != String.Empty && 
						     String.Compare( myCurrentDBName, yDatabaseName, true ) != 0 )
						{
							SQL.Schema.SQLDatabaseInfo.SetCurrentDBName( myCurrentDBName, yTransactionProvider, myListener );

							myListener.ThrowIfHasCatchedExceptions();
						}
					}
				}
			}
			catch (System.Exception E) 
			{
				myListener.AddExceptionInfo (new ExceptionInfo( E, myCommand ));
			}
			finally
			{
				//Wenn wir die Verbindung selbst erstellt haben, dann schließen wir diese auch wieder
				if ( myConnection != null && yConnection == null )
				{
					try
					{
						// A failure while closing is swallowed so it cannot hide the result.
						myConnection.Close();
					}
					catch
					{
					}
				}
			}

			//Dateien
			return myLogicalFiles.ToArray(typeof(LogicalFileInfo)) as LogicalFileInfo[];
		}
	} 
} 
