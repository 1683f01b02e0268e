/*
 * A design-time designer for ImageListStore components. Initialize links it to its component,
 * hooks handlers onto the host's change, designer, transaction and selection events, and adds one
 * designer verb. Each service property asks the host for its service on first use and caches the
 * result, so the event wiring and any later callers share one instance per service. The verb opens
 * DialogSucheImage modally with the designed ImageListStore handed to it. Initialize must run
 * before anything reads the services, because service lookup goes through the site of the
 * component that Initialize sets up.
 */
using System;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using System.Drawing.Design;
using System.Resources;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Drawing;

namespace CALNETEC.Windows.Forms.Design
{
    /// <summary>
    /// Derives from ComponentDesigner, so it gets the Component, Verbs and GetService members it
    /// uses below. It declares no controls of its own and works only through host services.
    /// </summary>
    public class ImageListStoreDesigner:ComponentDesigner
    {
        /// <summary>
        /// Backing fields for the lazily resolved services below. Each starts null and is filled on
        /// the first read of its property.
        /// </summary>
        private IDesignerHost _designerHost;
        private IComponentChangeService _componentChangeService;
        private IDesignerEventService _designerEventService;
        private ISelectionService _selectionService;
        private IToolboxService _toolboxService;
        private IDesignerFilter _designerFilter;
        private IInheritanceService _inheritanceService;
        /// <summary>
        /// Backing field for the ITypeResolutionService property; the spelling of the field name is
        /// used as it stands.
        /// </summary>
        private ITypeResolutionService _typeResolutionServive;
        private IDesignerSerializationService _designerSerializationService;
        private IDesignerOptionService _optionService;
        private IDictionaryService _dictionaryService;
        private IExtenderListService _extenderListService;
        private IEventBindingService _eventBindingService;
        private IMenuCommandService _menuCommandService;
        private IReferenceService _referenceService;

        public ImageListStoreDesigner() : base()
		{
		}

        /// <summary>
        /// Control initialisieren
        /// </summary>
        /// <param name="component">Component</param>
        public override void Initialize(IComponent component)
        {
            // base.Initialize has to come first: it records the component, and GetService resolves
            // services through that component's Site. Without this step every service property
            // would return null, and no handlers would be hooked.
            base.Initialize(component);
            // Hooks the event handlers once per designer instance; each call adds new delegates,
            // so calling this again would subscribe every handler twice.
            VerlinkeServices();

            // Adds a verb to this designer's verb collection, which the designer surface shows for
            // the component; choosing it calls PerformSucheImage with the standard EventHandler
            // signature.
            Verbs.Add(new DesignerVerb("Image suchen", new EventHandler(PerformSucheImage)));
        }

        #region Services
        /// <summary>
        /// Zugriff auf den DesignerHost
        /// </summary>
        public IDesignerHost IDesignerHost
        {
            // Lazy lookup: the first read calls GetService and stores the result, and later reads
            // return the cached instance. If the host offers no IDesignerHost, the as-cast yields
            // null and nothing is cached, so the next read asks the host again.
            get
            {
                if (_designerHost == null)
                {
                    // The as-cast gives null instead of throwing when the host returns nothing or
                    // an object of another type.
                    _designerHost = this.GetService(typeof(IDesignerHost)) as IDesignerHost;
                }
                return _designerHost;
            }
        }

        /// <summary>
        /// Zugriff auf den ComponentChangeService
        /// </summary>
        public IComponentChangeService IComponentChangeService
        {
            get
            {
                // Same cache-on-first-read pattern; VerlinkeServices reads this property several
                // times in a row, and only the first read reaches GetService.
                if (_componentChangeService == null)
                {
                    _componentChangeService = this.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                }
                return _componentChangeService;
            }
        }

        /// <summary>
        /// Zugriff auf den EventService
        /// </summary>
        public IDesignerEventService IDesignerEventService
        {
            get
            {
                if (_designerEventService == null)
                {
                    _designerEventService = this.GetService(typeof(IDesignerEventService)) as IDesignerEventService;
                }
                return _designerEventService;
            }
        }
        /// <summary>
        /// Zugriff auf den DesignerFilter
        /// </summary>
        public IDesignerFilter IDesignerFilter
        {
            get
            {
                // A null result here is not cached, so repeated reads keep querying the host until
                // it supplies the service.
                if (_designerFilter == null)
                {
                    _designerFilter = this.GetService(typeof(IDesignerFilter)) as IDesignerFilter;
                }
                return _designerFilter;
            }
        }
        /// <summary>
        /// Zugriff auf den ISelectionService
        /// </summary>
        public ISelectionService ISelectionService
        {
            get
            {
                if (_selectionService == null)
                {
                    _selectionService = this.GetService(typeof(ISelectionService)) as ISelectionService;
                }
                return _selectionService;
            }
        }

        /// <summary>
        /// Zugriff auf den Toolbox-Service
        /// </summary>
        public IToolboxService IToolboxService
        {
            get
            {
                if (_toolboxService == null)
                {
                    _toolboxService = this.GetService(typeof(IToolboxService)) as IToolboxService;
                }
                return _toolboxService;
            }
        }
        /// <summary>
        /// Zugriff auf den IInheritanceService
        /// </summary>
        public IInheritanceService IInheritanceService
        {
            get
            {
                if (_inheritanceService == null)
                {
                    _inheritanceService = this.GetService(typeof(IInheritanceService)) as IInheritanceService;
                }
                return _inheritanceService;
            }
        }
        /// <summary>
        /// Zugriff auf den ITypeResolutionService
        /// </summary>
        public ITypeResolutionService ITypeResolutionService
        {
            get
            {
                // Resolved like the others; the field name differs from the property name but
                // holds the same service.
                if (_typeResolutionServive == null)
                {
                    _typeResolutionServive = this.GetService(typeof(ITypeResolutionService)) as ITypeResolutionService;
                }
                return _typeResolutionServive;
            }
        }
        /// <summary>
        /// Zugriff auf den IDesignerSerializationService
        /// </summary>
        public IDesignerSerializationService IDesignerSerializationService
        {
            get
            {
                if (_designerSerializationService == null)
                {
                    _designerSerializationService = this.GetService(typeof(IDesignerSerializationService)) as IDesignerSerializationService;
                }
                return _designerSerializationService;
            }
        }
        /// <summary>
        /// Zugriff auf den IDesignerOptionService
        /// </summary>
        public IDesignerOptionService IDesignerOptionService
        {
            get
            {
                if (_optionService == null)
                {
                    _optionService = this.GetService(typeof(IDesignerOptionService)) as IDesignerOptionService;
                }
                return _optionService;
            }
        }

        /// <summary>
        /// Zugriff auf den IDictionaryService
        /// </summary>
        public IDictionaryService IDictionaryService
        {
            get
            {
                if (_dictionaryService == null)
                {
                    _dictionaryService = this.GetService(typeof(IDictionaryService)) as IDictionaryService;
                }
                return _dictionaryService;
            }
        }

        /// <summary>
        /// Same lazy pattern as the documented properties above: fetched from the host on the first
        /// read and then cached in _menuCommandService.
        /// </summary>
        public IMenuCommandService IMenuCommandService
        {
            get
            {
                if (_menuCommandService == null)
                {
                    _menuCommandService = this.GetService(typeof(IMenuCommandService)) as IMenuCommandService;
                }
                return _menuCommandService;
            }
        }

        /// <summary>
        /// Zugriff auf den IExtenderListService
        /// </summary>
        public IExtenderListService IExtenderListService
        {
            get
            {
                if (_extenderListService == null)
                {
                    _extenderListService = this.GetService(typeof(IExtenderListService)) as IExtenderListService;
                }
                return _extenderListService;
            }
        }
        /// <summary>
        /// Zugriff auf den IEventBindingService
        /// </summary>
        public IEventBindingService IEventBindingService
        {
            get
            {
                if (_eventBindingService == null)
                {
                    _eventBindingService = this.GetService(typeof(IEventBindingService)) as IEventBindingService;
                }
                return _eventBindingService;
            }
        }

        /// <summary>
        /// Zugriff auf den IReferenceService
        /// </summary>
        public IReferenceService IReferenceService
        {
            get
            {
                if (_referenceService == null)
                {
                    _referenceService = this.GetService(typeof(IReferenceService)) as IReferenceService;
                }
                return _referenceService;
            }
        }
        #endregion Services

        /// <summary>
        /// Komponenten Ereignisse verknüpfen
        /// </summary>
        private bool VerlinkeServices()
        {
            // The result is set here and returned unchanged at the end, whichever services were
            // found.
            bool b = true;
            // Each service is optional for a host, so each block subscribes only when its service
            // was found. A missing service just leaves that group of events unhooked and does not
            // stop the others.
            if (IComponentChangeService != null)
            {
                // The change service raises the Adding/Added, Changing/Changed and
                // Removing/Removed pairs around each edit of a component on the design surface,
                // plus ComponentRename when a component's name changes.
                IComponentChangeService.ComponentAdded += new ComponentEventHandler(componentChangeService_ComponentAdded);
                IComponentChangeService.ComponentAdding += new ComponentEventHandler(componentChangeService_ComponentAdding);
                IComponentChangeService.ComponentChanged += new ComponentChangedEventHandler(componentChangeService_ComponentChanged);
                IComponentChangeService.ComponentChanging += new ComponentChangingEventHandler(componentChangeService_ComponentChanging);
                IComponentChangeService.ComponentRemoving += new ComponentEventHandler(componentChangeService_ComponentRemoving);
                IComponentChangeService.ComponentRemoved += new ComponentEventHandler(componentChangeService_ComponentRemoved);
                IComponentChangeService.ComponentRename += new ComponentRenameEventHandler(componentChangeService_ComponentRename);
            }

            if (IDesignerEventService != null)
            {
                // The designer event service reports designer creation, disposal, activation and
                // selection changes across the designers it tracks, not only for this component's
                // designer.
                IDesignerEventService.ActiveDesignerChanged += new ActiveDesignerEventHandler(IDesignerEventService_ActiveDesignerChanged);
                IDesignerEventService.DesignerCreated += new DesignerEventHandler(IDesignerEventService_DesignerCreated);
                IDesignerEventService.DesignerDisposed += new DesignerEventHandler(IDesignerEventService_DesignerDisposed);
                IDesignerEventService.SelectionChanged += new EventHandler(IDesignerEventService_SelectionChanged);
            }

            if (IDesignerHost != null)
            {
                // On the host, TransactionOpening comes before TransactionOpened, and
                // TransactionClosing comes before TransactionClosed. LoadComplete fires when the
                // host has finished loading the designer.
                IDesignerHost.Activated += new EventHandler(designerHost_Activated);
                IDesignerHost.Deactivated += new EventHandler(designerHost_Deactivated);
                IDesignerHost.LoadComplete += new EventHandler(designerHost_LoadComplete);
                IDesignerHost.TransactionClosed += new DesignerTransactionCloseEventHandler(designerHost_TransactionClosed);
                IDesignerHost.TransactionClosing += new DesignerTransactionCloseEventHandler(designerHost_TransactionClosing);
                IDesignerHost.TransactionOpened += new EventHandler(designerHost_TransactionOpened);
                IDesignerHost.TransactionOpening += new EventHandler(designerHost_TransactionOpening);
            }

            if (ISelectionService != null)
            {
                // SelectionChanging is raised before the selection service updates its selection,
                // and SelectionChanged after it.
                ISelectionService.SelectionChanged += new EventHandler(ISelectionService_SelectionChanged);
                ISelectionService.SelectionChanging += new EventHandler(ISelectionService_SelectionChanging);
            }

            // Initialize ignores the returned value.
            return b;
        }

        #region Component Ereignisse
        /// <summary>
        /// Komponente hinzugefügt
        /// </summary>
        private void componentChangeService_ComponentAdded(object sender, ComponentEventArgs e)
        {
        }

        /// <summary>
        /// Komponente wird hinzufügt
        /// </summary>
        private void componentChangeService_ComponentAdding(object sender, ComponentEventArgs e)
        {
        }

        /// <summary>
        /// Komponente geändert
        /// </summary>
        private void componentChangeService_ComponentChanged(object sender, ComponentChangedEventArgs e)
        {
        }
        /// <summary>
        /// Komponente wird geändert
        /// </summary>
        private void componentChangeService_ComponentChanging(object sender, ComponentChangingEventArgs e)
        {
        }

        /// <summary>
        /// Komponente wird entfernt
        /// </summary>
        private void componentChangeService_ComponentRemoving(object sender, ComponentEventArgs e)
        {
        }
        /// <summary>
        /// Komponente wurde entfernt
        /// </summary>
        private void componentChangeService_ComponentRemoved(object sender, ComponentEventArgs e)
        {
        }
        /// <summary>
        /// Komponente namens Änderung
        /// </summary>
        private void componentChangeService_ComponentRename(object sender, ComponentRenameEventArgs e)
        {
        }
        /// <summary>
        /// Host wurde aktiviert
        /// </summary>
        private void designerHost_Activated(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Host wurde deaktiviert
        /// </summary>
        private void designerHost_Deactivated(object sender, EventArgs e)
        {
        }
        private void designerHost_LoadComplete(object sender, EventArgs e)
        {
        }
        private void designerHost_TransactionClosed(object sender, DesignerTransactionCloseEventArgs e)
        {
        }
        private void designerHost_TransactionClosing(object sender, DesignerTransactionCloseEventArgs e)
        {
        }
        private void designerHost_TransactionOpened(object sender, EventArgs e)
        {
        }
        private void designerHost_TransactionOpening(object sender, EventArgs e)
        {
        }
        private void IDesignerEventService_ActiveDesignerChanged(object sender, ActiveDesignerEventArgs e)
        {
        }
        private void IDesignerEventService_DesignerCreated(object sender, DesignerEventArgs e)
        {
        }
        private void IDesignerEventService_DesignerDisposed(object sender, DesignerEventArgs e)
        {
        }
        private void IDesignerEventService_SelectionChanged(object sender, EventArgs e)
        {
        }
        private void ISelectionService_SelectionChanged(object sender, EventArgs e)
        {
        }
        private void ISelectionService_SelectionChanging(object sender, EventArgs e)
        {
        }
        #endregion Component Ereignisse

        /// <summary>
        /// Callback for the verb added in Initialize; sender and e are not read. It runs on the
        /// designer's UI thread when the verb is chosen.
        /// </summary>
        internal void PerformSucheImage(object sender, EventArgs e)
        {
            // Component is the object passed to Initialize. The as-cast gives null when the
            // designer is attached to something that is not an ImageListStore, and then the verb
            // does nothing.
            var store = Component as ImageListStore;

            if (store != null)
            {
                // Suchdialog Image
                using (var dlg = new DialogSucheImage())
                {
                    // The store is assigned before the dialog is shown, so the dialog already has
                    // the designed component when it opens.
                    dlg.Store = store;

                    // ShowDialog blocks until the dialog closes, and its DialogResult is
                    // discarded. A form shown modally is not disposed when it closes, so the using
                    // block disposes it when the block exits.
                    dlg.ShowDialog();
                }
            }
        }
    }
}
