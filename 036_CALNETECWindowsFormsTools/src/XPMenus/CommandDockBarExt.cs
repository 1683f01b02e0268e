/*
 * A dock bar that lets a MainFrameBarManager paint its background and sends Alt-key mnemonics on
 * the top edge to the command bar manager. It also drops its active control when it receives
 * focus. The constructor sets a high tab index once outside design time, and the empty
 * ResetTabIndex keeps that value from being reset. GetMainMenuBar finds the main-menu command bar
 * among the child controls.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using CALNETEC.Windows.Forms.Tools.XPMenus.SMARTAPP;
using CALNETEC.Documentation;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	[ToolboxItem(false), DocumentationExcludeAttribute()]	
    public class CommandDockBarExt:CommandDockBar
	{
        private CommandBarControllerExt controllerExt;
		public CommandDockBarExt(CommandBarControllerExt controller):base(controller)
		{
            controllerExt = controller; 
            // Outside the designer and when not running inside devenv.exe, the tab index becomes
            // 10000. A null controller also takes this path, and the short-circuit then skips
            // reading CBarManager.
            if(controller == null || (!controller.CBarManager.BarManager.DesignMode && Application.ExecutablePath.ToLower().IndexOf("devenv.exe") < 0))
                TabIndex = 10000;          
		}


        protected override void OnPaintBackground(PaintEventArgs e)
        {
            bool painted = false; 
            // The manager's handler returns true when it drew the background; otherwise, or when
            // no manager is attached, the default painting runs.
            if(controllerExt.Manager != null)
            {
                painted = controllerExt.Manager.OnDrawDockBarBackground(
                    new DockBarPaintEventArgs( e, DockBorder, this.ClientRectangle));
            }
            if(!painted)
                base.OnPaintBackground (e);            
        }

        /// <summary>
        /// Maps the Dock style to the matching border; Fill and None both give
        /// CommandBarDockBorder.None.
        /// </summary>
        private CommandBarDockBorder DockBorder
        {
            get
            {
                if(this.Dock == DockStyle.Left)
                    return CommandBarDockBorder.Left;
                else if(this.Dock == DockStyle.Top)
                    return CommandBarDockBorder.Top;
                else if(this.Dock == DockStyle.Bottom)
                    return CommandBarDockBorder.Bottom;
                else if(this.Dock == DockStyle.Right)
                    return CommandBarDockBorder.Right;
                return CommandBarDockBorder.None;
            }
        }
        private const int WM_SETFOCUS = 0x0007;
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_SETFOCUS)
            {
                //to hide the evil focus rectangle when the F10 key is pressed to activate
                //the client area
                this.ActiveControl = null; 
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Overriden so that the tab indexes are not reset; the tab index is set only once.
        /// </summary>
        protected override void ResetTabIndex()
        {
        }

        public CommandBarExt GetMainMenuBar()
        {
            foreach (Control ctrlr in this.Controls)
            {
                if (ctrlr is CommandBarExt)
                {
                    // Tests the MainMenu flag bit, so a bar whose style combines MainMenu with
                    // other flags still matches. The first matching child wins, and null is
                    // returned if none matches.
                    if ((((CommandBarExt)ctrlr).Bar.BarStyle & BarStyle.MainMenu) > 0)
                        return (ctrlr as CommandBarExt);
                }
            }
            return null;
        }

       
        protected override bool ProcessMnemonic(char charCode)
        {
            bool retVal = false; 
            // Only a bar docked at the top, and only while Alt is held, gives the character to the
            // command bar manager first. When that returns false, or in any other case, the base
            // mnemonic handling runs.
            if (this.DockBorder == CommandBarDockBorder.Top)
            {
                //Process with WinForms main menu only when the alt key is pressed
                //This allows to render the office XP main menu mnemonic behaviour
                if((ModifierKeys & System.Windows.Forms.Keys.Alt) > 0)
                  retVal = controllerExt.CBarManager.ProcessShortcut(charCode);
            }
            if(!retVal)
                return base.ProcessMnemonic (charCode);
            return true;
        }

        
    }
}
