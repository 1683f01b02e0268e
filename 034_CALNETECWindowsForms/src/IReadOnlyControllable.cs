namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Control whose editing can be switched off as a whole, e.g. by the ReadOnlyController.
	/// </summary>
	public interface IReadOnlyControllable
	{
		bool ReadOnly { get; set; }
	}
}
