/*
 * Event signature taking SplitterHostEventArgs, and it is marked DocumentationExclude.
 */
using CALNETEC.Documentation;

namespace CALNETEC.Windows.Forms.Tools
{
	[DocumentationExclude]
	public delegate void SplitterHostEventHandler(object sender, SplitterHostEventArgs e);
}
