/*
 * Wraps the themed-control drawing base so that toolbar renderers can paint a theme part in a
 * given state into a rectangle.
 */
namespace CALNETEC.Windows.Forms.Tools.XPMenus 
{
	using System.Windows.Forms;
	using System.Drawing;
	
	/// <exclude/>
	[CALNETEC.Documentation.DocumentationExclude]
	public class ThemedToolBarDrawing : CALNETEC.Windows.Forms.ThemedControlDrawing 
	{
		public ThemedToolBarDrawing(BarControlInternal control, string classNames) : base(classNames)
		{
		}


		public void DrawButton(Graphics g, int part, int state, Rectangle rect)
		{
			this.DrawThemeBackground(g, part, state, rect);
		}
	}
}
