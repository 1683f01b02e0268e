/*
 * Event delegate taking an Object sender and PELMETRADocumentTextEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.Viewers
{
	public delegate void PELMETRADocumentTextEventHandler(Object sender, PELMETRADocumentTextEventArgs e);
}
