using System;

namespace CALNETEC.Windows.Forms.Tools
{
	// Data of events of further controls (sorting list, button edit, calendar, brush and
	// graphics providers, splash, task bar), named by the event handler delegates of this
	// library. These controls are not in the product, so none of the events carries data here.

	public class BeforeSortEventArgs : EventArgs
	{
	}

	public class ButtonClickedEventArgs : EventArgs
	{
	}

	public class DateCellQueryInfoEventArgs : EventArgs
	{
	}

	public class ProvideBrushEventArgs : EventArgs
	{
	}

	public class ProvideGraphicsItemsEventArgs : EventArgs
	{
	}

	public class SplashClosedEventArgs : EventArgs
	{
	}

	public class XPTaskBarItemClickArgs : EventArgs
	{
	}

	/// <summary>
	/// A calendar of the date time picker.
	/// </summary>
	public interface IDateTimePickerAdvCalendar
	{
	}

	/// <summary>
	/// A button of a button edit control; it behaves as a Windows Forms button.
	/// </summary>
	public class ButtonEditChildButton : System.Windows.Forms.Button
	{
	}
}
