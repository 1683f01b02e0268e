/*
 * Describes one named debug category and whether it is switched on. The name is fixed when the
 * category is constructed, while the Active flag can be toggled at any time. Instances order
 * themselves by name, so a list of them can be sorted.
 */
using System;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Marked serializable, so both fields, the name and the Active flag, are written out when the
    /// object goes through the formatter-based serializers.
    /// </summary>
    [Serializable]
    public class PELMETRADebugClass :
        IComparable<PELMETRADebugClass>
    {
        /// <summary>
        /// Category names used as keys in PELMETRADebugClassCollection. Names compare
        /// case-sensitively, so spelling must match exactly, including the mixed prefixes.
        /// </summary>
        public const string E2KBOTTOM_NAVIGATION = @"PELMETRABottomNavigation";

        public const string E2KCONTEXT_MENUS = @"PELMETRAContextMenus";
        public const string E2KCONTEXT_MENU_TEXT = @"PELMETRAContextMenuText";
        public const string E2KMENUITEMS = @"PELMETRAMenuItems";
        
        public const string E2KSETTINGS = @"PELMETRASettings";

        public const string E2KBASEFORM = @"PELMETRABaseForm";
        public const string E2KBUSYFORM = @"PELMETRABusyForm";
        public const string E2KFORMEDITBASE = @"PELMETRAFormEditBase";

        public const string E2KDIALOGS = @"E2Dialogs";

        public const string E2KGUIEVENTS = @"E2KGUIEvents";
        
        public const string E2KGUILAYOUT = @"E2KGUILayout";

        public const string E2KSIDEBARS = @"PELMETRASidebars";

        public const string E2KDIAGNOSETIMER = @"PELMETRADiagnoseTimer";

        public const string E2KMDIMAINFORM = @"E2KMDIMainForm";
        public const string E2KMDICHILDFORM = @"E2KMDIChildForm";
        public const string E2KMDITABMANAGER = @"E2KMDITabManager";

        public const string E2KRIBBONS = @"PELMETRARibbons";

        public const string E2KLISTVIEWS = @"PELMETRAListViews";
        public const string E2KPREVIEWS= @"PELMETRAPreviews";
        public const string E2KTREEVIEWS = @"PELMETRATreeViews";

        public const string E2KBASECONTROLS = @"PELMETRABaseControls";
        public const string E2KLABELS = @"PELMETRALabels";
        public const string E2KLISTCONTROLS = @"PELMETRAListControls";
        public const string E2KLISTNAVIGATOR = @"PELMETRAListNavigator";

        public const string E2KDRAGDROP = @"PELMETRADragDrop";
        public const string E2KDOCKING = @"PELMETRADocking";
        public const string E2KTOOLWINDOWS = @"PELMETRAToolWindows";
        public const string E2KTEXTBOXES = @"E2TextBoxes";

        public const string E2KRICHTEXTBOX = @"PELMETRARichTextBox";

        public const string E2KLISTVIEW_EDITOR = @"PELMETRAListViewEditor";

        public const string E2KDATAOBJECT_MONITOR = @"PELMETRADataObjectMonitor";

        public const string E2KDESKTOP = @"PELMETRADesktop";
        public const string E2KDOCUMENT = @"PELMETRADokument";
        public const string E2KDOCUMENTTAGS = @"PELMETRADokumentTags";
        public const string E2KDROPDOWNS = @"PELMETRADropDowns";

        public const string E2KGUINOTIFICATIONS = @"E2KGUINotifications";
        public const string E2KEVENT_NOTIFICATION_CONTROLLER = @"PELMETRAEventNotificationController";

        public const string E2KSCHEDULER = @"PELMETRAScheduler";

        #region Constructors and Destructors
        /// <summary>
        /// Runs the private parameterless constructor first, then stores the name and flag. Because
        /// yActive defaults to false, a category created without the flag starts switched off.
        /// </summary>
        public PELMETRADebugClass(string yClassName, bool yActive = false) :
            this()
        {
            _name = yClassName;
            _active = yActive;
        }


        
        #endregion Constructors and Destructors

        #region DebugClass Members

        /// <summary>
        /// Name has no setter, so changing a category's key means creating a new instance. The
        /// collection keys entries by this value whether it registers or removes by name or by
        /// instance.
        /// </summary>
        private string _name = "";
        private bool _active;

        #endregion DebugClass Members

        #region Properties

        #region Property Wrapper

        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Active is the only mutable state. Toggling it on an instance that is already registered
        /// changes what IsActive reports for that name, with no need to register again.
        /// </summary>
        public bool Active
        {
            get { return _active; }
            set { _active = value; }
        }

        #endregion Property Wrapper

        #endregion Properties

        #region Constructors and Destructors

        /// <summary>
        /// Private, so outside code cannot create a category without giving it a name; the public
        /// constructor reaches it through this().
        /// </summary>
        PELMETRADebugClass()
        {
            
        }
        #endregion Constructors and Destructors

        #region IComparable<PELMETRADebugClass> Members

        /// <summary>
        /// Implemented explicitly, so it is reachable only through
        /// IComparable&lt;PELMETRADebugClass&gt;, which is the interface List&lt;T&gt;.Sort uses
        /// when no comparer is given. Ordering comes from string.CompareTo on Name, a
        /// culture-sensitive comparison: "PELMETRALabels" sorts before "PELMETRARibbons" because
        /// the two names first differ at 'L' versus 'R'.
        /// </summary>
        int IComparable<PELMETRADebugClass>.CompareTo(PELMETRADebugClass other)
        {
            return Name.CompareTo(other.Name);
        }

        #endregion
    }
}
