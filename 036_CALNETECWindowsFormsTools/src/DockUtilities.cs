/*
 * Gathers DockHostController objects under a controller by walking its children depth-first, in
 * child index order, into a caller-supplied list.
 */
using System.Collections;
using CALNETEC.Documentation;

namespace CALNETEC.Windows.Forms.Tools {
	[DocumentationExclude]
	class DockUtilities {
		public DockUtilities() {
		}

		public static void RecGetChildControllers(DockControllerBase dc,
			ArrayList alchildren) {
			// A host is added without searching its own children, so hosts nested beneath it are
			// never collected.
			if(dc is DockHostController) {
				alchildren.Add(dc);
				return;
			}
			for(int i=0; i<dc.ChildCount; i++)
				RecGetChildControllers(dc.GetChildAt(i),alchildren);
		}
	}
}
