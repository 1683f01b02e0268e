/*
 * Declares a serializable two-state switch, Off or On, for checking whether client sessions are
 * deactive.
 */
using System;

using CALNETEC.Common;
using CALNETEC.Common.Net;
using CALNETEC.Common.Infos;
using static CALNETEC.Common.Crypt;
using CALNETEC.Environment.Data.Configuration.Dynamic;

namespace CALNETEC.Environment.Data.Session
{
	[Serializable]
	public enum CheckClientSessionDeactive
	{
		Off,
		On
	}
}
