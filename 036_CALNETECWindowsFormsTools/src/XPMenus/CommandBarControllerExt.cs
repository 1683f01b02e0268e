/*
 * Extends the command bar controller so that it hands out extended dock bars and reuses one cached
 * persistence wrapper. The wpprCBController field is filled lazily from the base
 * GetPersistanceData. Command bars can be appended to it ahead of time, and each later request
 * re-initialises that same cached object from this controller before returning it. The persistence
 * ID comes from a MainFrameBarManager attached through Manager after construction.
 */
using System.Runtime.Serialization.Formatters.Binary; 
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Tools.XPMenus.Design;
using CALNETEC.Windows.Forms.Tools.XPMenus.SMARTAPP;
using CALNETEC.Windows.Forms.Tools.XPMenus.Persistance;
using CALNETEC.Documentation;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	[ToolboxItem(false), DocumentationExcludeAttribute()]
	public class CommandBarControllerExt : CommandBarController
	{
        private MainFrameBarManager manager;
        private CommandBarManager cbarManager;

        /// <summary>
        /// Returns a CommandDockBarExt bound to this controller, so the dock bar can reach Manager
        /// and CBarManager.
        /// </summary>
        protected override CommandDockBar CreateCommandDockBar()
        {
            CommandDockBar dockBar = new CommandDockBarExt(this); 
            return dockBar;
        }


        public CommandBarControllerExt(CommandBarManager cbarManager)
        {
            this.cbarManager = cbarManager;
        }

        public CommandBarManager CBarManager
        {
            get {return cbarManager;}
        }

        public MainFrameBarManager Manager
        {
            get{return manager;}
            set {manager = value;}
        }

        [DocumentationExcludeAttribute()]
        protected internal override string PersistenceID
        {
            // With no manager attached, the ID is an empty string rather than null.
            get 
            {
                if (manager != null)
                    return manager.PersistenceID;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// A null command bar is ignored; otherwise the cache is created on first use and the bar's
        /// data is added to it.
        /// </summary>
        public void AppendCommandBarInfoForPersistance(CommandBar cbar)
        {
            if (cbar != null)
            {
                if (wpprCBController == null)
                    CreateCachedPersistanceData();
                wpprCBController.AddCommandBarData(cbar);             
            }
        }
        
        protected override CBCtrlrSerializationWrapper GetPersistanceData()
        {
            if (wpprCBController == null)
                CreateCachedPersistanceData();
            // The same cached object is returned on every call, re-initialised from this
            // controller each time.
            wpprCBController.InitSerailizationData(this);
            return wpprCBController;
        }


        private void CreateCachedPersistanceData()
        {
            // Calls the base implementation directly, because going through the override would
            // recurse back into this method.
            wpprCBController = base.GetPersistanceData();
        }

    }
}
