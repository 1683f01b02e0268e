namespace CALNETEC.Common.SQL
{
	using System;
	using System.Collections;

	using System.Data.SqlClient;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.Security.Cryptography;
	using System.Data;

	/// <summary>
	/// Zusammenfassung für SqlServerTools.
	/// </summary>
	public class SqlServerTools
	{
		//Declaré les fonctions dllimports
		[DllImport("odbc32.dll")]
		private static extern short SQLAllocHandle(short hType,
			IntPtr inputHandle, out IntPtr outputHandle);

		/// <summary>
		/// The constant values below are the handle types, attribute and return codes defined by
		/// the ODBC API.
		/// </summary>
		[DllImport("odbc32.dll")]
		private static extern short SQLSetEnvAttr(IntPtr henv,
			int attribute, IntPtr valuePtr, int strLength);
 
		[DllImport("odbc32.dll")]
		private static extern short SQLFreeHandle(short hType, IntPtr handle);
 
		[DllImport("odbc32.dll", CharSet=CharSet.Ansi)]
		private static extern short SQLBrowseConnect(IntPtr hconn,
			StringBuilder inString, short inStringLength,
			StringBuilder outString, short outStringLength,
			out short outLengthNeeded);
 
		private const short SQL_HANDLE_ENV =     1;
		private const short SQL_HANDLE_DBC =     2;
		private const int SQL_ATTR_ODBC_VERSION = 200;
		private const int SQL_OV_ODBC3 = 3;
		private const short SQL_SUCCESS = 0;
		private const short SQL_NEED_DATA = 99;
		private const short DEFAULT_RESULT_SIZE = 1024;
		private const string SQL_DRIVER_STR = "DRIVER=SQL SERVER";
 
		/// <summary>
		/// lister les serveurs Sql
		/// </summary>
		/// <returns>la liste des noms des serveurs qui exécutent SQL</returns>
		public static string[] GetSqlServers()
		{
			// Elapsed time is logged in the outer finally, so it is written even when an exception
			// escapes.
			DateTime start = DateTime.Now;
			try
			{
				string[] serverNames = null;
 
				//La liste des serveurs qui sera retourner par la fonction
 
				string serverNamesStr = String.Empty;
				//Handles declaration
				IntPtr henv = IntPtr.Zero;
				IntPtr hconn = IntPtr.Zero;
  
				//Chaine de connexion
				StringBuilder inString = new StringBuilder(SQL_DRIVER_STR);
 
				//Chaine de connexion de retour

				StringBuilder outString = new
					StringBuilder(DEFAULT_RESULT_SIZE);
  
				// The nested calls below stop at the first step that does not succeed.
				// serverNamesStr then stays empty and an empty array is returned.
				short inStringLength = (short)(inString.Length);
				short lengthNeeded;

				try
				{
					//Allocation du handle et initalialisation de protocole ODBC V.3

					if(SQLAllocHandle(SQL_HANDLE_ENV, henv, out
						henv)==SQL_SUCCESS)
							if(SQLSetEnvAttr(henv, SQL_ATTR_ODBC_VERSION, new
								IntPtr(SQL_OV_ODBC3), 0)==SQL_SUCCESS)
								if(SQLAllocHandle(SQL_HANDLE_DBC, henv, out
									hconn)==SQL_SUCCESS)
									if(SQL_NEED_DATA == SQLBrowseConnect(hconn,
										inString, inStringLength, outString,
										DEFAULT_RESULT_SIZE, out lengthNeeded))
									{
										//si le data retourné est superieur à la taille defaut
										//On allonge la taille de buffer et on réenvoi le requête SQLBrowseConnect
										if(DEFAULT_RESULT_SIZE < lengthNeeded)
										{
											//Modifier la taille du buffer

											outString.Capacity = lengthNeeded;

											// This retries with the buffer set to the size the
											// driver reported. It must again return SQL_NEED_DATA,
											// otherwise the list counts as unavailable.
											if(SQL_NEED_DATA != SQLBrowseConnect(hconn, inString, inStringLength, outString, lengthNeeded, out lengthNeeded))
											{
												// This is caught by the handler below, so the caller
												// only gets an empty array and a log entry.
												throw new ApplicationException("Kann die Liste der SQL Server nicht vom ODBC-Treiber holen.");
											}
										}

										serverNamesStr = outString.ToString();

										//Extraire la liste des noms, les noms sont dans la forme
										//"ODBC:{LOCALSERVER,NETSERVER,L1},{LANSERVER,N1},{WEBSERVER,N2}"
										int startIndex = serverNamesStr.IndexOf("{") + 1;
										// This is the length of the first brace group, not an end
										// position. For "X={A,B}", '{' is at 2 and '}' is at 6, so
										// startIndex is 3, the length is 3 and the result is
										// "A,B". Later groups are ignored.
										int endIndex = serverNamesStr.IndexOf("}") - startIndex;

										//Extraire par la suite :
										//LOCALSERVER,NETSERVER,L1
										if(startIndex > 0 && endIndex > 0)
										{
											serverNamesStr = serverNamesStr.Substring(startIndex, endIndex);
										}
										else
										{
											serverNamesStr = String.Empty;
										}
									}
				}
				catch(Exception ex)
				{
					DebugLogE.WriteLine(ex.ToString());
					serverNamesStr = String.Empty;
				}
				finally
				{
					//Libérer la mémoire dans tous les cas
					if(henv != IntPtr.Zero)
					{
						// Handles still at IntPtr.Zero were never allocated and are skipped.
						SQLFreeHandle(SQL_HANDLE_ENV, henv);
					}

					if(hconn != IntPtr.Zero)
					{
						SQLFreeHandle(SQL_HANDLE_DBC, hconn);
					}
				}

				if(serverNamesStr.Length > 0)
				{
					// Names are split on commas with no trimming or removal of duplicates.
					serverNames = serverNamesStr.Split(',');
				}
				else
				{
					//on retourne un tableau vide
					serverNames = new string[0];
				}

				return serverNames;
			}
			finally
			{
				DateTime end = DateTime.Now;
				TimeSpan span = end.Subtract(start);
				DebugLogI.WriteLine("Liste der SQL-Server eingelesen in {0} ms",
					StringHelpers.FormatValueToNeededFractionDigits(System.Globalization.CultureInfo.CurrentCulture, span.TotalMilliseconds));
			}
		}



		/// <summary>
		/// lister les bases de données sur un serveur donné
		/// </summary>
		/// <param name="yServerName">le nom du serveur</param>
		/// <param name="yUserName">le nom d'utilisateur</param>
		/// <param name="yPassword">mot de passe</param>
		/// <returns>la liste des noms des bases de données du serveur</returns>
		public static string[] GetSqlDatabases(string yServerName, string yUserName, string yPassword)
		{
			string[] dbNames = null;

			ArrayList dbNamesArrayList = new ArrayList();

			try
			{
				// se connecter au serveur

				SqlConnectionStringBuilder csBuilder = new SqlConnectionStringBuilder();
				// Only a SQL login is configured here, not Windows sign-in. Null arguments become
				// empty strings because the builder's setters do not accept null.
				csBuilder.DataSource = yServerName ?? String.Empty;
				csBuilder.UserID = yUserName ?? String.Empty;
				csBuilder.Password = yPassword ?? String.Empty;
				SqlConnection conn = new SqlConnection(csBuilder.ConnectionString);
				conn.Open();

				// The first column of the sp_databases result holds the database name.
				SqlCommand cmd = new SqlCommand("sp_databases", conn);
				cmd.CommandType = CommandType.StoredProcedure;

				// exécuter la commande
				SqlDataReader reader = cmd.E2XExecuteReader();

				while (reader.Read())
				{
					dbNamesArrayList.Add(reader.GetString(0));
				}
				reader.Close();
				conn.Close();
			}
			catch(Exception ex)
			{
				DebugLogE.WriteLine(ex.ToString());
				// On any error, names read so far are dropped. An empty result therefore means
				// either no databases or a failure, and only the log tells which.
				dbNamesArrayList.Clear();
			}

			if(dbNamesArrayList.Count > 0)
			{
				dbNames = new string[dbNamesArrayList.Count] ;
				dbNamesArrayList.CopyTo(dbNames);
				dbNamesArrayList.Clear();
			}
			else
			{
				//on retourne un tableau vide
				dbNames = new string[0];
			}
			return dbNames;
		}

		/// <summary>
		/// lister les tables sur un serveur et une base de données donnée
		/// </summary>
		/// <param name="yServerName">le nom du serveur</param>
		/// <param name="yUserName">le nom d'utilisateur</param>
		/// <param name="yPassword">mot de passe</param>
		/// <param name="yDatabase">la BD</param>
		/// <returns>la liste des noms des tables de la base de données</returns>
		public static string[] GetSqlTables(string yServerName, string yUserName, string yPassword, string yDatabase)
		{
			string[] tabNames = null;

			ArrayList tabNamesArrayList = new ArrayList();

			try
			{
				// se connecter au serveur

				SqlConnectionStringBuilder csBuilder = new SqlConnectionStringBuilder();
				csBuilder.DataSource = yServerName ?? String.Empty;
				csBuilder.UserID = yUserName ?? String.Empty;
				csBuilder.Password = yPassword ?? String.Empty;
				csBuilder.InitialCatalog = yDatabase ?? String.Empty;
				SqlConnection conn = new SqlConnection(csBuilder.ConnectionString);

				conn.Open();

				SqlCommand cmd = new SqlCommand("sp_tables", conn);
				cmd.CommandType = CommandType.StoredProcedure;
				// Column 2 of the sp_tables result is the table name. The owner is not collected,
				// so equal names under different owners appear twice.
				SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@table_type", "'TABLE'");

				// exécuter la commande
				SqlDataReader reader = cmd.E2XExecuteReader();

				while (reader.Read())
				{
					tabNamesArrayList.Add(reader.GetString(2));
				}
				reader.Close();
				conn.Close();
			}
			catch(Exception ex)
			{
				DebugLogE.WriteLine(ex.ToString());
				// As with the database list, a failure yields an empty array and only a log entry.
				tabNamesArrayList.Clear();
			}

			if(tabNamesArrayList.Count > 0)
			{
				tabNames = new string[tabNamesArrayList.Count] ;
				tabNamesArrayList.CopyTo(tabNames);
				tabNamesArrayList.Clear();
			}
			else
			{
				//on retourne un tableau vide
				tabNames = new string[0];
			}
			return tabNames;
		}
	}
}
