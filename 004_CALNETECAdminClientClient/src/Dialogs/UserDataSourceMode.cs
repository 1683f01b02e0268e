/*
 * Serializable sources for user data; Undefiniert is the zero default.
 */
using System;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	[Serializable]
	public enum UserDataSourceMode
	{
		Undefiniert = 0,
		OtherCALNETECAdmin,
		CSVFile,
		ActiveDirectory
	}
}
