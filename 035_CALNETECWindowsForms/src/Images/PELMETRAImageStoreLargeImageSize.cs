/*
 * Names the large image sizes; Size_48x48 has value 0 and so is the default.
 */
#region Using Directives
using System;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
#endregion

namespace CALNETEC.Windows.Forms.Images {
	[Serializable]
	public enum PELMETRAImageStoreLargeImageSize {
		Size_32x32 = 1,
		Size_48x48 = 0,
		Size_64x64 = 3,
	}

}
