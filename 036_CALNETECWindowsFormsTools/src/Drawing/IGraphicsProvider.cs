namespace CALNETEC.Drawing
{
	/// <summary>
	/// Provides the Graphics on which layouts are measured.
	/// </summary>
	public interface IGraphicsProvider
	{
	}
}
