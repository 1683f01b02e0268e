/*
 * Text formats 0 to 3, where Undefined (0) is the default value.
 */
using System;

namespace CALNETEC.Windows.Forms.Viewers
{
	[Serializable]
	public enum PELMETRADocumentTextFormat
	{
		Undefined		= 0,
		PlainText		= 1, 
		RichText		= 2,
		PELMETRADocument		= 3
	}
}
