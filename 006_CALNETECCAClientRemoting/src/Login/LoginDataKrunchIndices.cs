using System;

namespace CALNETEC.CAClient.Remoting.Login
{
	/// <summary>
	/// Position of each field among the segments that LoginData.CrunchData writes, in its order.
	/// </summary>
	internal enum LoginDataKrunchIndices
	{
		Username = 0,
		Password = 1,
		Mandant = 2,
		Workplace = 3,
		Language = 4,
		Sessiontype = 5
	}
}
