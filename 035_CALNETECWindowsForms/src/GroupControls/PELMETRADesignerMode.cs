using System;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Where a control finds itself: at run time or in the designer, with or without a site and a
	/// parent, on a designer frame (Deriving: an inherited control is designed).
	/// </summary>
	[Flags]
	public enum PELMETRADesignerMode
	{
		Runtime = 0x0001,
		Designer = 0x0002,
		HasSite = 0x0004,
		NoSite = 0x0008,
		HasParent = 0x0010,
		NoParent = 0x0020,
		DesignerFrame = 0x0040,
		Deriving = 0x0080
	}
}
