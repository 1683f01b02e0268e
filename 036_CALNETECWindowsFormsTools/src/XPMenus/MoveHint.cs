/*
 * Move hints numbered from zero, so the default is moveNext.
 */
using CALNETEC.Documentation;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	[DocumentationExclude]
	public enum MoveHint
	{
		moveNext, movePrevious, moveFirst, moveLast
	}
}
