namespace CALNETEC.Common.Exceptions
{
	using System;

	/// <summary>
	/// All equals Warning | Error, i.e. 0x0003; None leaves both bits clear.
	/// </summary>
	[Serializable, Flags]
	public enum CheckErrorTyp
	{
		None,
		/// <summary>
		/// Es sind nur die angefallenen Warnings zu melden.
		/// </summary>
		Warning = 0x0001,
		/// <summary>
		/// Es sind nur die angefallenen Fehler zu melden.
		/// </summary>
		Error = 0x0002,
		/// <summary>
		/// Es sind alle angefallenen Fehlermeldungen zu melden.
		/// </summary>
		All = Warning | Error
	}
}
