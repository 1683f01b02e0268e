using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Documentation;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	// IBarControl is the glorified windowstool, so anything goes in here subject to
	// need
	[DocumentationExclude]
	public interface IBarControl : IThemedControl
	{
		/// <summary>
		/// Called when something that affects the bar's bounds has changed, so layout can be
		/// redone.
		/// </summary>
		void OnBarBoundsAffected();

		void OnRepaint(System.Drawing.RectangleF affectedRect);

		/// <summary>
		/// Callers obtain a Graphics from this method; who disposes it is not stated here.
		/// </summary>
		System.Drawing.Graphics GetGraphics();
        Control GetControl();
        bool DesignMode { get; }
		bool ShouldPreProcessTab();
		/// <summary>
		/// Lets the control claim a key before normal key handling.
		/// </summary>
		bool NeedKey(System.Windows.Forms.Keys key);
		bool UseControlForeColor { get; }

		ThemedToolBarDrawing ThemedDrawing { get; }

	  	bool LargeIcons { get; }

		// some adapters, for properties that are a part of ToolWindowManager and are needed
		// by many components
		bool RequiresActiveFormForMouseTrack();
		/// <summary>
		/// When themed, the bar may let its parent paint the background.
		/// </summary>
		bool ShouldDelegateBGDrawingToParentWhenThemed();

		IBarHost BarHost { get; }

		// Style
		VisualStyle Style { get; set; }
	}
}
