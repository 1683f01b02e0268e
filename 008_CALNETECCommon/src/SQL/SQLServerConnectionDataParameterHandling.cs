namespace CALNETEC.Common.SQL
{
	using System;

	using CALNETEC.Common;
	using CALNETEC.Common.ParameterHandling;

	/// <summary>
	/// Die Klasse enthält Funktionen um die <see cref="SqlServerConnectionData"/> über Parameter für alle Server-Programme
	/// zu initialisieren.
	/// </summary>
	public class SQLServerConnectionDataParameterHandling
	{
		/// <summary>
		/// SQL Server Connection initialisieren
		/// </summary>
		/// <param name="yParser">der zupflegende Parser</param>
		public void AddParameterDefinitionsToParameterParser(ParameterParser yParser)
		{
			// The server defaults to "." and everything else to empty. With no parameters, the
			// database stays empty and the fill method returns false.
			yParser.NamedValues.Add("SQLServer", ".");
			yParser.NamedValues.Add("InstanceName", "");
			yParser.NamedValues.Add("Database", "");
			yParser.NamedValues.Add("UserName", "");
			yParser.NamedValues.Add("Password", "");

			yParser.Switches.Add("UseWindowsSecurity");
		}

		/// <summary>
		/// Ermitteln der SQL Server Connection
		/// </summary>
		/// <param name="yConnectionData">befüllung</param>
		/// <returns>Parameter gefunden?</returns>
		public bool FillConnectionDataWithParameterValues(SqlServerConnectionData yConnectionData, ParameterParser yParser)
		{
			bool found = false;
			yConnectionData.ServerName = yParser.NamedValues["SQLServer"];
			string s = yParser.NamedValues["InstanceName"];
			// An empty instance parameter leaves any InstanceName already on the object unchanged.
			if (s != String.Empty)
			{
				yConnectionData.InstanceName = s;
			}

			yConnectionData.Database = yParser.NamedValues["Database"];

			// With the switch set, user name and password are not read, and the object keeps its
			// existing values for them.
			if (!yParser.Switches["UseWindowsSecurity"])
			{
				yConnectionData.UserName = yParser.NamedValues["UserName"];
				yConnectionData.Password = yParser.NamedValues["Password"];
			}
			else
			{
				yConnectionData.IntegratedSecurity = true;
			}
			// If no user name is given and the switch is absent, Windows sign-in is used, so
			// missing credentials alone never make the result false.
			if (yConnectionData.UserName == String.Empty && !yConnectionData.IntegratedSecurity)
			{
				yConnectionData.IntegratedSecurity = true;
			}

			// The result is true only if both server and database are non-empty.
			found = true;
			if (!yConnectionData.IntegratedSecurity && yConnectionData.UserName == "")
			{
				found = false;
			}
			if (yConnectionData.Database == "")
			{
				found = false;
			}
			if (yConnectionData.ServerName == "")
			{
				found = false;
			}
			return found;
		}
	}
}
