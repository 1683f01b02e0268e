using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace CALNETEC.Tests
{
	/// <summary>
	/// Starts the SQL Server stand-in (stubs/sqlserver) on a free port with a temporary folder (its data in
	/// Folder/data, room for backups in Folder), and stops it and deletes the folder on Dispose.
	/// </summary>
	internal sealed class SqlServerStandIn : IDisposable
	{
		public const string User = "calnetec";
		public const string Password = "Geheim-7";
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "sqlstandin_" + Guid.NewGuid().ToString("N"));
		public readonly int Port;
		private readonly Process _process;

		public SqlServerStandIn()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			string root = AppDomain.CurrentDomain.BaseDirectory;
			while (!Directory.Exists(Path.Combine(root, "stubs", "sqlserver")))
				root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
			string script = Path.Combine(root, "stubs", "sqlserver", "sqlserver.py");
			ProcessStartInfo start = new ProcessStartInfo("python3", string.Format("\"{0}\" --port {1} --data \"{2}\" --user {3} --password {4}",
				script, Port, Path.Combine(Folder, "data"), User, Password));
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			_process = Process.Start(start);
			if (_process.StandardOutput.ReadLine() == null)
				throw new InvalidOperationException("The SQL Server stand-in did not start.");
		}

		/// <summary>The server as the programs take it.</summary>
		public string Server => "127.0.0.1," + Port;

		public string UserArg => "UserName=" + User;

		public string PasswordArg => "Password=" + Password;

		/// <summary>Runs one statement in yDatabase, with parameters given as name, value, name, value ...</summary>
		public int Execute(string yDatabase, string ySql, params object[] yNamesAndValues)
		{
			using (SqlConnection connection = Open(yDatabase))
			using (SqlCommand command = new SqlCommand(ySql, connection))
			{
				for (int i = 0; i < yNamesAndValues.Length; i += 2)
					command.Parameters.AddWithValue((string)yNamesAndValues[i], yNamesAndValues[i + 1]);
				return command.ExecuteNonQuery();
			}
		}

		/// <summary>The rows of a query, each as its values joined by "|".</summary>
		public List<string> Rows(string yDatabase, string ySql)
		{
			List<string> rows = new List<string>();
			using (SqlConnection connection = Open(yDatabase))
			using (SqlDataReader reader = new SqlCommand(ySql, connection).ExecuteReader())
			{
				while (reader.Read())
				{
					object[] values = new object[reader.FieldCount];
					reader.GetValues(values);
					rows.Add(string.Join("|", values));
				}
			}
			return rows;
		}

		/// <summary>Creates yDatabase with a table Kunde of three rows, through SqlClient.</summary>
		public void MakeFilledDatabase(string yDatabase)
		{
			Execute("master", "CREATE DATABASE [" + yDatabase + "]");
			Execute(yDatabase, "CREATE TABLE Kunde (Id int NOT NULL PRIMARY KEY, Name nvarchar(50) NOT NULL, Seit datetime NULL)");
			for (int id = 1; id <= 3; id++)
				Execute(yDatabase, "INSERT INTO Kunde (Id, Name, Seit) VALUES (@Id, @Name, @Seit)",
					"@Id", id, "@Name", "Kunde " + id, "@Seit", new DateTime(2020, id, 1, 8, 30, 0));
		}

		private SqlConnection Open(string yDatabase)
		{
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
			builder.DataSource = Server;
			builder.InitialCatalog = yDatabase;
			builder.UserID = User;
			builder.Password = Password;
			builder.Pooling = false;
			SqlConnection connection = new SqlConnection(builder.ConnectionString);
			connection.Open();
			return connection;
		}

		public void Dispose()
		{
			try { _process.Kill(); _process.WaitForExit(); }
			catch (InvalidOperationException) { }
			// A later stand-in may get the same port; the pooled connections to this one are dead by then.
			SqlConnection.ClearAllPools();
			try { Directory.Delete(Folder, true); }
			catch { }
		}
	}
}
