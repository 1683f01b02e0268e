/*
 * Event delegate taking an Object sender and PELMETRASplitterEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.Splitters
{
	public delegate void PELMETRASplitterEventHandler(Object sender, PELMETRASplitterEventArgs e);
}
