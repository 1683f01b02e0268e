using System;
using System.Data.SqlClient;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.SQL
{
	/// <summary>
	/// Stellt Funktionen zum Detachen, Attachen und Umbenennen von Datenbanken zur Verfügung.
	/// </summary>
	public class SqlManaging
	{
		/// <summary>
		/// Das Timeout der SQL-Aufrufe für Detach/Attach etc. 
		/// in Sekunden.
		/// </summary>
		public static int	_commandTimeOutSeconds	= 120;

		/// <summary>
		/// Detacht die gegebene Datenbank vom Server
		/// </summary>
		/// <param name="yDatabaseName"> Der Name der zu detachenden Datenbank </param>
		/// <param name="yConnectionData"> Die Verbindungsdaten </param>
		/// <param name="yListener"> Zum Stapeln von Exceptions. Wird im Fehlerfall eine Exception geworfen</param>
		/// <returns> true, genau dann wenn das Detach erfolgreich war </returns>
		public static Boolean DetachDB( String						yDatabaseName,
		                                SqlServerConnectionData	yConnectionData,
		                                ExceptionListener			yListener )
		{	
			//Clone der Daten um DBName zu erzwingen
			var			myConnData	= (SqlServerConnectionData)yConnectionData.Clone();

			// No database is set, so the connection does not hold the database being detached
			// open.
			myConnData.Database = "";

			Boolean		myDoneOK	= true;
			//
			//Wir öffnen die Verbindung
			//
			SqlConnection	myConnection	= null;

			try
			{
				myConnection = new SqlConnection( myConnData.ConnectionString );
				myConnection.Open();
			}
			catch ( Exception E )
			{
				var		myListener	= yListener.NewSubListener ("OpenConnection");
				myListener.AddExceptionInfo(new ExceptionInfo( E ));
				DebugLogE.WriteLine(String.Format("SQLMANAGING: DetachDB: Fehler beim Öffnen der Verbindung:\r\n{0}",
				                                  new ExceptionInfo( E )));
				myConnection = null;
				myDoneOK = false;
			}

			if ( myConnection != null )
			{
				SqlCommand	myCommand	= null;

				try
				{
					myCommand				= new SqlCommand();
					myCommand.Connection	= myConnection;
					myCommand.CommandTimeout= _commandTimeOutSeconds;
					myCommand.CommandText	= "sp_detach_db";
					myCommand.CommandType	= System.Data.CommandType.StoredProcedure;
					SqlHelpers.AddSqlParameterWithValue( myCommand.Parameters, "@dbname", yDatabaseName);
					SqlHelpers.AddSqlParameterWithValue( myCommand.Parameters, "@skipchecks", "FALSE");
				}
				catch ( Exception E )
				{
					var		myListener	= yListener.NewSubListener ("CreateSQLCommand");
					myListener.AddExceptionInfo(new ExceptionInfo( E ));
					DebugLogE.WriteLine(String.Format( "SQLMANAGING: DetachDB: Fehler beim Erzeugen des SQL-Commands:\r\n{0}",
					                                   new ExceptionInfo( E )));
					myDoneOK = false;
				}

				if ( myDoneOK &&
				     myCommand != null )
				{
					var		myListener	= yListener.NewSubListener ("PerformDetachCommand");

					try
					{
						// Any non-negative Int32 result is treated as failure; a null or non-Int32
						// scalar counts as success.
						Object	myCmdResult	= myCommand.E2XExecuteScalar();
						if ( myCmdResult is Int32 &&
						     (Int32)myCmdResult >= 0)
						{
							myDoneOK = false;
						}
					}
					catch ( Exception E )
					{
						DebugLogE.WriteLine(String.Format( "SQLMANAGING: DetachDB: Fehler beim Ausführen des Detach-Commands:\r\n{0}",
						                                   new ExceptionInfo( E )));
						myDoneOK = false;
						myListener.AddExceptionInfo(new ExceptionInfo( E ));
					}
				}
				else
				{
					myDoneOK = false;
				}
			}

			if ( myConnection != null )
			{
				try
				{
					myConnection.Close();
				}
				catch
				{
				}
			}

			return myDoneOK;
		}


		/// <summary>
		/// (Re-)Attacht eine mit DetachDB vom Server geholte Datenbank wieder an den Server
		/// </summary>
		/// <param name="yNewDatabaseName">Der Name unter dem die Datenbank attacht werden soll</param>
		/// <param name="yFilePathsToAttach">Die Pfade der zu attachenden Dateien, beginnend mit der primären Datendatei.
		///											 Sie werden als @filename1, @filename2, ... übergeben.</param>
		/// <param name="yConnectionData"> Die SQL-Server Verbindungsdaten </param>
		/// <param name="yListener"> Zum Stapeln von Exceptions. Wird im Fehlerfall eine Exception geworfen</param>
		/// <returns> true, genau dann wenn das Attach erfolgreich war </returns>
		public static Boolean AttachDB(	String						yNewDatabaseName,
		                                String[]					yFilePathsToAttach,
		                                SqlServerConnectionData		yConnectionData,
		                                ExceptionListener			yListener )
		{	
			//Clone der Daten um DBName zu erzwingen
			var			myConnData	= (SqlServerConnectionData)yConnectionData.Clone();

			// No database is set because the database to attach does not exist on the server yet.
			myConnData.Database = "";
			Boolean		myDoneOK	= true;

			//
			//Wir öffnen die Verbindung
			//
			SqlConnection	myConnection	= null;

			try
			{
				myConnection = new SqlConnection( myConnData.ConnectionString );
				myConnection.Open();
			}
			catch ( Exception E )
			{
				myConnection = null;
				//Nicht nur in Debuglog sondern auch zum User tracen
				var	myListener	= yListener.NewSubListener ("OpenConnection");
				myListener.AddExceptionInfo(new ExceptionInfo( E ));

				DebugLogE.WriteLine(String.Format( "SQLMANAGING: DetachDB: Fehler beim Öffnen der Verbindung:\r\n{0}",
				                                   new ExceptionInfo( E )));
				myDoneOK = false;
			}

			if ( myConnection != null )
			{
				var		myListener	= yListener.NewSubListener ("CreateSqlCommand");
				SqlCommand	myCommand	= null;
				try
				{
					myCommand				= new SqlCommand();
					myCommand.CommandTimeout= _commandTimeOutSeconds;
					myCommand.Connection	= myConnection;
					myCommand.CommandText	= "sp_attach_db";
					myCommand.CommandType	= System.Data.CommandType.StoredProcedure;
					SqlHelpers.AddSqlParameterWithValue( myCommand.Parameters, "@dbname", yNewDatabaseName);
					Int32	myFilePathIndex	= 1;
					// Parameters are numbered from @filename1 in array order, so the primary data
					// file must come first.
					foreach ( String	myFilePath in yFilePathsToAttach )
					{
						SqlHelpers.AddSqlParameterWithValue( myCommand.Parameters, "@filename" + myFilePathIndex, myFilePath);
						myFilePathIndex++;
					}
				}
				catch ( Exception E )
				{
					DebugLogE.WriteLine(String.Format( "SQLMANAGING: AttachDB: Fehler beim Erzeugen des SQL-Commands:\r\n{0}",
					                                   new ExceptionInfo( E )));
					myDoneOK = false;
					//Nicht nur in Debuglog sondern auch zum User tracen
					myListener.AddExceptionInfo(new ExceptionInfo( E ));
				}

				if ( myDoneOK &&
				     myCommand != null )
				{
					var		myListenerPerform	= yListener.NewSubListener ("PerformAttachDB");

					try
					{
						myCommand.E2XExecuteNonQuery();
					}
					catch ( Exception E )
					{
						DebugLogE.WriteLine(String.Format( "SQLMANAGING: AttachDB: Fehler beim Durchführen des Attach-Commands:\r\n{0}",
						                                   new ExceptionInfo( E )));
						myDoneOK = false;
						//Nicht nur in Debuglog sondern auch zum User tracen
						myListenerPerform.AddExceptionInfo(new ExceptionInfo( E ));
					}
				}
				else
				{
					myDoneOK = false;
				}
			}

			if ( myConnection != null )
			{
				try
				{
					myConnection.Close();
				}
				catch
				{
				}
			}

			return myDoneOK;
		}


		/// <summary>
		/// Ändert den Namen der Datenbank - optional auch die Dateinamen
		/// </summary>
		/// <param name="yOldDBName">Der bisherige Name der Datenbank</param>
		/// <param name="yNewDBName">Der neue Name der Datenbank</param>
		/// <param name="yUseOtherFileNames"> False->Alte Dateinamen weiterverwenden
		///											True ->Verzeichnis der Datei + neuer Datenbankname + "_Filen" + bisherige Endung
		///											Achtung! Man beachte, dass bei True ein Verschieben der LDF Datei zu Problemen führen kann!</param>
		/// <param name="ySQLConnectionData"> Die SQL-Server Verbindungsdaten </param>
		/// <param name="yListener"> Zum Stapeln von Exceptions. Wird im Fehlerfall eine Exception geworfen</param>
		/// <returns> true, genau dann wenn das Umbenennen erfolgreich war </returns>
		public static bool	RenameDB( string				yOldDBName,
		                              string				yNewDBName,
		                              bool					yUseOtherFileNames,
		                              SqlServerConnectionData	ySQLConnectionData,
		                              ExceptionListener		yListener )
		{
			//Clone der Daten um DBName zu entfernen
			var	myConnectionData = (SqlServerConnectionData)ySQLConnectionData.Clone();

			// The file list is read before the detach because afterwards the database no longer
			// exists on the server.
			myConnectionData.Database = "";
			bool	myDoneOK = false;

			//Die DB-Files holen
			var		myListenerGetLogicalFile	= yListener.NewSubListener("GetLogicalFilesBeforeDetach");
			LogicalFileInfo[]	myDBFiles			= SqlLogicalFileInfos.GetLogicalFilesOfDb(	yOldDBName, 
			                                                                                       myConnectionData, 
			                                                                                       myListenerGetLogicalFile );
			// Nothing is detached unless the file list is complete and error-free, so the paths
			// for the reattach are known.
			if ( myDBFiles != null &&
			     myDBFiles.Length > 0 &&
			     false == myListenerGetLogicalFile.HasCatchedExceptions )
			{
				var		myListenerCutAndAttach	= yListener.NewSubListener("DetachAndReAttachDBListener");
				//Datenbank detachen
				if ( DetachDB( yOldDBName, myConnectionData, myListenerCutAndAttach ) )
				{
					//Dateinamen ermitteln, bei Bedarf auch mit neuem Namen
					var		myNewFilePaths		= new String[ myDBFiles.Length ];
					var		myFileIndex			= 0;
					bool	myMoveFailed		= false;

					foreach ( LogicalFileInfo myFile in myDBFiles )
					{
						String	myFilePath = myFile.Pfad;

						//Umbenennung der Datei(en)
						if ( yUseOtherFileNames )
						{
							String	myOldFilePath	= myFilePath;
							String	myDir			= System.IO.Path.GetDirectoryName( myFilePath );
							String	myExtension		= System.IO.Path.GetExtension( myFilePath );
							// New name is directory + new database name + "_File" + index + old
							// extension, e.g. D:\Data\Sales.mdf as file 0 for "Shop" becomes
							// D:\Data\Shop_File0.mdf.
							myFilePath = System.IO.Path.Combine( myDir, yNewDBName ) + "_File" + myFileIndex + myExtension;
							// If a move fails, the file keeps its old path and the database is
							// reattached under its old name.
							try
							{
								System.IO.File.Move( myOldFilePath, myFilePath );
							}
							catch ( Exception E )
							{
								DebugLogE.WriteLine(String.Format( "SQLMANAGING: RenameDB: Fehler beim Verschieben der Datei:\r\n{0}",
								                                   new ExceptionInfo( E )));
								myListenerCutAndAttach.AddExceptionInfo(new ExceptionInfo( E ));
								myFilePath = myOldFilePath;
								myMoveFailed = true;
							}
						}

						myNewFilePaths[myFileIndex] = myFilePath;
						myFileIndex++;
					}

					//Datenbank unter neuem Namen attachen
					if ( AttachDB( myMoveFailed ? yOldDBName : yNewDBName, myNewFilePaths,
					               myConnectionData, myListenerCutAndAttach ) &&
					     false == myListenerCutAndAttach.HasCatchedExceptions )
					{
						myDoneOK = true;
					}
				}
			}
			return myDoneOK;
		}
	} 
} 
