/*
 * Node positions numbered from zero, so the default value is First.
 */
namespace CALNETEC.Windows.Forms.Tools
{
	public enum NodePositions
	{
		First,
		Last,
		Previous,
		Next
	}
}
