/*
 * Handler for events that pass a PELMETRAFolderNodeEventArgs along with their sender.
 */
using System;

namespace CALNETEC.Windows.Forms.Controls.Folders
{
	public delegate void PELMETRAFolderNodeEventHandler(object sender, PELMETRAFolderNodeEventArgs e);
}
