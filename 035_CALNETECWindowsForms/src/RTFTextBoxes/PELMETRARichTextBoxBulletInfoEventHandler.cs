/*
 * Event delegate taking an Object sender and PELMETRARichTextBoxBulletInfoEventArgs.
 */
using System;


namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
	public delegate void PELMETRARichTextBoxBulletInfoEventHandler(Object sender, PELMETRARichTextBoxBulletInfoEventArgs e);
}
