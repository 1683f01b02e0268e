/*
 * Declares a serializable delegate for data-changed notifications that carry a sender and
 * DataChangedEventArgs.
 */
namespace CALNETEC.Common.SQL.Universal
{
	using System;
	using System.Data.SqlClient;
	using System.Security.Permissions;
	using System.Security;

	using CALNETEC.Common.SQL.Universal.QueryDef;
	using System.Runtime.CompilerServices;

	[Serializable]
	public delegate void UniversalDataHolderDataChangedDelegate
		(object sender, DataChangedEventArgs e);
}
