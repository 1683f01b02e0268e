/*
 * Maps scope types to image keys and holds key names, with display texts, for known settings
 * objects. It tells whether a key name belongs to settings whose scope type can vary. It also
 * keeps two lookups of settings holder objects, one by object key name and one by control name.
 * Dispose only clears those lookups.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CALNETEC.Common; //CoreLib
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.Settings
{
    public class PELMETRASettingsManagerUI : IDisposable
    {
        /// <summary>
        /// Any scope type not listed falls back to the same folder image as System.
        /// </summary>
        public static string GetScopeTypeImageKey(PELMETRAInfoScopeType yScopeType)
        {
            switch (yScopeType)
            {
                case PELMETRAInfoScopeType.System:
                    return PELMETRAImageNames.FOLDER.ClosedBlue;
                case PELMETRAInfoScopeType.UserPrivate:
                    return PELMETRAImageNames.SCOPES.User;
                case PELMETRAInfoScopeType.UserWorkstation:
                    return PELMETRAImageNames.SCOPES.UserWorkstation;
                case PELMETRAInfoScopeType.UserPublic:
                    return PELMETRAImageNames.SCOPES.Public;
                case PELMETRAInfoScopeType.UserPublished:
                    return PELMETRAImageNames.SCOPES.Published;
                case PELMETRAInfoScopeType.WorkstationPublic:
                    return PELMETRAImageNames.SCOPES.Workstation;
                default:
                    return PELMETRAImageNames.FOLDER.ClosedBlue;
            }
        }
        public const string NAME_E2KSIDEBARS = "PELMETRASideBarSettings";
        public const string NAME_E2KSIDEBARS_HRI = "Vertikale Navigationsleiste";

        public const string NAME_E2KBOTTONAVIGATIONBAR = "PELMETRANavigationBarSettings";
        public const string NAME_E2KBOTTONAVIGATIONBAR_HRI = "Untere Navigationsleiste";

        public const string NAME_E2KDIALOG_CONFIRMATION = "PELMETRADialogConfirmationSettings";
        public const string NAME_E2KDIALOG_CONFIRMATION_HRI = "Dialogbestätigungen";

        public const string NAME_E2KNOTIFICATION_USERSETTINGS = "PELMETRANotificationSettings";
        public const string NAME_E2KNOTIFICATION_USERSETTINGS_HRI = "Benachrichtigungen";

        public const string NAME_E2KDOCKING_MANAGER = "PELMETRADockingManagerSettings";
        public const string NAME_E2KDOCKING_MANAGER_HRI = "Dockingfenster";

        public const string NAME_E2KDESKTOP_USER_NODES = "Desktop.UserNodes";
        public const string NAME_E2KDESKTOP_USERNODES_HRI = "Arbeitsplatz-Inhalt(Benutzer)";

        public const string NAME_E2KDESKTOP_NODE_NAVIGATOR_HISTORY = "PELMETRADesktopNodeNavigator.History";

        public const string NAME_E2KCLIPBOARD_COLLECTION = "PELMETRAClipboardCollection";
        public const string NAME_E2KCLIPBOARD_COLLECTION_HRI = "Notizen(Benutzer)";

        public const string NAME_E2KGUI_CONFIGURATION = "PELMETRAConfigurationSettings";
        public const string NAME_E2KGUI_CONFIGURATION_HRI = "CALNETEC.net Basis-Einstellungen der Oberfläche(System)";

        public const string NAME_E2KMULTILINE_TEXTCONTROL = "MultiLineTextControl";

        public const string NAME_E2KLISTITEMS_STATE_CACHE = "PELMETRAListItemsStateCache";
        public const string NAME_E2KLISTITEMS_STATE_CACHE_HRI = "Lese-Status von Listeneinträgen";

        /// <summary>
        /// Entries are whole names or fragments, some with leading or trailing dots, because
        /// IsSettingsObjectWithVariableScopeType matches them as substrings.
        /// </summary>
        public static string[] GetObjectKeyNamesWithVariableScopeType() => new List<string>
        {
            NAME_E2KSIDEBARS,
            NAME_E2KNOTIFICATION_USERSETTINGS,
            NAME_E2KDOCKING_MANAGER,
            NAME_E2KDESKTOP_USER_NODES,
            NAME_E2KLISTITEMS_STATE_CACHE,
            "WCNMDIMainForm.bottomNavigation",
            "WindowSettings.",
            ".PreviewSettings.",
            ".ListFilter.Layout"
        }.ToArray();

        /// <summary>
        /// Contains covers every case StartsWith does, so an entry found anywhere in the name
        /// matches. For example, "Orders.ListFilter.Layout" matches ".ListFilter.Layout", and
        /// "WindowSettings.Main" matches "WindowSettings.". A null name throws
        /// NullReferenceException.
        /// </summary>
        public static bool IsSettingsObjectWithVariableScopeType(string yObjectKeyName)
        {
            foreach (var s in new List<string>(GetObjectKeyNamesWithVariableScopeType()))
            {
                if (yObjectKeyName.StartsWith(s)) return true;
                if (yObjectKeyName.Contains(s)) return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true only when the dialog closes with OK; the using block disposes the dialog
        /// either way.
        /// </summary>
        public bool ShowDialogPELMETRAConfiguration(IWin32Window yParent)
        {
            using (var dlg = new PELMETRADialogPELMETRAConfigurationSettings())
            {
                if (dlg.ShowDialog(yParent) == DialogResult.OK) return true;
            }
            return false;
        }

        /// <summary>
        /// Filled only when RegisterSettingsHolder gets a non-empty control name.
        /// </summary>
        private HashtableEx<string, PELMETRASettingsHolderObject> _htxRegisteredByControlName = new HashtableEx<string, PELMETRASettingsHolderObject>();
        private HashtableEx<string, PELMETRASettingsHolderObject> _htxRegisteredByObjectKeyName = new HashtableEx<string, PELMETRASettingsHolderObject>();

        public PELMETRASettingsManagerUI() { }

        public void Dispose()
        {
            _htxRegisteredByControlName.Clear();
            _htxRegisteredByObjectKeyName.Clear();
        }

        /// <summary>
        /// Stores the holder under its ObjectKeyName and, if a control name is given, under that
        /// name as well. A null holder is ignored, and the default empty string skips the
        /// control-name lookup.
        /// </summary>
        public void RegisterSettingsHolder(PELMETRASettingsHolderObject ySettingsHolderObject, string yControlName = "")
        {
            if (ySettingsHolderObject != null)
            {
                _htxRegisteredByObjectKeyName[ySettingsHolderObject.ObjectKeyName] = ySettingsHolderObject;
                if (yControlName != "") _htxRegisteredByControlName[yControlName] = ySettingsHolderObject;
            }
        }

        public PELMETRASettingsHolderObject GetHolderObjectByControlName(string yControlName) => _htxRegisteredByControlName[yControlName];

        public PELMETRASettingsHolderObject GetHolderObjectByObjectKeyName(string yObjectKeyName) => _htxRegisteredByObjectKeyName[yObjectKeyName];

        /// <summary>
        /// These fixed control names only find a holder if the same names were passed to
        /// RegisterSettingsHolder.
        /// </summary>
        public PELMETRASettingsHolderObject BottomNavigationBar => _htxRegisteredByControlName["PELMETRABottomNavigationBar"];

        public PELMETRASettingsHolderObject SideBarLeft => _htxRegisteredByControlName["SideBarSystemLeft"];
        public PELMETRASettingsHolderObject SideBarRight => _htxRegisteredByControlName["SideBarSystemRight"];

        /// <summary>
        /// Taken from E2KGUIManager rather than from the lookups filled by RegisterSettingsHolder.
        /// </summary>
        public PELMETRASettingsHolderObject Docking => E2KGUIManager.Docking.SettingsHolder;
        public PELMETRASettingsHolderObject Notifications => E2KGUIManager.Notifications.Agent.UserSettingsHolder;
    }
}
