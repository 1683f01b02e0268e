/*
 * Status panel kinds covering custom, lock keys, dates, times, culture and insert state.
 */
namespace CALNETEC.Windows.Forms.Tools
{
	public enum StatusBarAdvPanelType
	{
		Custom, 
		NumLockState,
		CapsLockState,
		ScrollLockState,
		
		LongDate,
		ShortDate,
		LongTime,
		ShortTime,

		CurrentCulture,
		
		InsertKeyState,

	}
}
