/*
 * Supplies the Visual Studio design-time support for image list stores, their partitions and key
 * paths. A component designer base fetches host services on demand and hooks their events to empty
 * virtual handlers, which the partition designer overrides to keep a partition's Name in line with
 * its site and to add edit and search verbs. A CodeDom serializer reuses the base type's
 * serializer and appends a registration statement to the generated code. Two modal property
 * editors wrap their dialogs in a designer transaction with change notifications. Type converters
 * turn key paths to and from strings and offer partition names and image keys as drop-down values.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Collections.Generic;
using System.CodeDom;

namespace CALNETEC.Windows.Forms.Design
{
	/// <summary>
	/// Base designer that caches host services and subscribes to their events once Initialize has
	/// run. Derived designers react to designer activity by overriding the protected virtual
	/// handlers, which are all empty here.
	/// </summary>
	public class ImageListStoreDesignerBase : System.ComponentModel.Design.ComponentDesigner
	{
		/// <summary>
		/// Each service field starts null and is filled by its matching property on first use; a
		/// null lookup is not cached, so the next access asks GetService again.
		/// </summary>
		private IDesignerHost _designerHost;
		private IComponentChangeService _componentChangeService;
		private IDesignerEventService _designerEventService;
		private ISelectionService _selectionService;
		private IToolboxService _toolboxService;
		private IDesignerFilter _designerFilter;
		private IInheritanceService _inheritanceService;
		private ITypeResolutionService _typeResolutionServive;
		private IDesignerSerializationService _designerSerializationService;
		private IDesignerOptionService _optionService;
		private IDictionaryService _dictionaryService;
		private IExtenderListService _extenderListService;
		private IEventBindingService _eventBindingService;
		private IMenuCommandService _menuCommandService;
		private IReferenceService _referenceService;
		private IResourceService _resourceService;
		public ImageListStoreDesignerBase() : base()
		{
		}
		/// <summary>
		/// base.Initialize must run first, because GetService only reaches the host's services once
		/// the component is attached and sited.
		/// </summary>
		public override void Initialize(System.ComponentModel.IComponent component)
		{
			base.Initialize(component);
			VerlinkeServices();
		}
		/// <summary>
		/// Every service property below follows the same pattern: look up the service once, keep it
		/// in its field, and return null when the host does not provide it.
		/// </summary>
		public IDesignerHost IDesignerHost
		{
			get
			{
				if (_designerHost == null)
				{
					_designerHost = GetService(typeof(IDesignerHost)) as IDesignerHost;
				}
				return _designerHost;
			}
		}
		public IComponentChangeService IComponentChangeService
		{
			get
			{
				if (_componentChangeService == null)
				{
					_componentChangeService = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				}
				return _componentChangeService;
			}
		}
		public IDesignerEventService IDesignerEventService
		{
			get
			{
				if (_designerEventService == null)
				{
					_designerEventService = GetService(typeof(IDesignerEventService)) as IDesignerEventService;
				}
				return _designerEventService;
			}
		}
		public IDesignerFilter IDesignerFilter
		{
			get
			{
				if (_designerFilter == null)
				{
					_designerFilter = GetService(typeof(IDesignerFilter)) as IDesignerFilter;
				}
				return _designerFilter;
			}
		}
		public ISelectionService ISelectionService
		{
			get
			{
				if (_selectionService == null)
				{
					_selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
				}
				return _selectionService;
			}
		}
		public IToolboxService IToolboxService
		{
			get
			{
				if (_toolboxService == null)
				{
					_toolboxService = GetService(typeof(IToolboxService)) as IToolboxService;
				}
				return _toolboxService;
			}
		}
		/// <summary>
		/// Unlike the other properties, this getter does no lookup and returns the field as it
		/// stands.
		/// </summary>
		public IInheritanceService IInheritanceService
		{
			get
			{
				return _inheritanceService;
			}
		}
		public ITypeResolutionService ITypeResolutionService
		{
			get
			{
				if (_typeResolutionServive == null)
				{
					_typeResolutionServive = GetService(typeof(ITypeResolutionService)) as ITypeResolutionService;
				}
				return _typeResolutionServive;
			}
		}
		public IDesignerSerializationService IDesignerSerializationService
		{
			get
			{
				if (_designerSerializationService == null)
				{
					_designerSerializationService = GetService(typeof(IDesignerSerializationService)) as IDesignerSerializationService;
				}
				return _designerSerializationService;
			}
		}
		public IDesignerOptionService IDesignerOptionService
		{
			get
			{
				if (_optionService == null)
				{
					_optionService = GetService(typeof(IDesignerOptionService)) as IDesignerOptionService;
				}
				return _optionService;
			}
		}
		public IDictionaryService IDictionaryService
		{
			get
			{
				if (_dictionaryService == null)
				{
					_dictionaryService = GetService(typeof(IDictionaryService)) as IDictionaryService;
				}
				return _dictionaryService;
			}
		}
		public IMenuCommandService IMenuCommandService
		{
			get
			{
				if (_menuCommandService == null)
				{
					_menuCommandService = GetService(typeof(IMenuCommandService)) as IMenuCommandService;
				}
				return _menuCommandService;
			}
		}
		public IExtenderListService IExtenderListService
		{
			get
			{
				if (_extenderListService == null)
				{
					_extenderListService = GetService(typeof(IExtenderListService)) as IExtenderListService;
				}
				return _extenderListService;
			}
		}
		public IEventBindingService IEventBindingService
		{
			get
			{
				if (_eventBindingService == null)
				{
					_eventBindingService = GetService(typeof(IEventBindingService)) as IEventBindingService;
				}
				return _eventBindingService;
			}
		}
		public IReferenceService IReferenceService
		{
			get
			{
				if (_referenceService == null)
				{
					_referenceService = GetService(typeof(IReferenceService)) as IReferenceService;
				}
				return _referenceService;
			}
		}
		public IResourceService IResourceService
		{
			get
			{
				if (_resourceService == null)
				{
					_resourceService = GetService(typeof(IResourceService)) as IResourceService;
				}
				return _resourceService;
			}
		}
		/// <summary>
		/// Attaches every handler to the four services that are present and skips any that come
		/// back null. It returns true in all cases, so the result carries no success information.
		/// </summary>
		private bool VerlinkeServices()
		{
			bool bResult = true;
			if (IComponentChangeService != null)
			{
				// Component change events fire for every component in the designer host, not only
				// the one this designer is attached to, so overrides must check e.Component
				// themselves.
				IComponentChangeService.ComponentAdded += new System.ComponentModel.Design.ComponentEventHandler(IComponentChangeService_ComponentAdded);
				IComponentChangeService.ComponentAdding += new System.ComponentModel.Design.ComponentEventHandler(IComponentChangeService_ComponentAdding);
				IComponentChangeService.ComponentChanged += new System.ComponentModel.Design.ComponentChangedEventHandler(IComponentChangeService_ComponentChanged);
				IComponentChangeService.ComponentChanging += new System.ComponentModel.Design.ComponentChangingEventHandler(IComponentChangeService_ComponentChanging);
				IComponentChangeService.ComponentRemoving += new System.ComponentModel.Design.ComponentEventHandler(IComponentChangeService_ComponentRemoving);
				IComponentChangeService.ComponentRemoved += new System.ComponentModel.Design.ComponentEventHandler(IComponentChangeService_ComponentRemoved);
				IComponentChangeService.ComponentRename += new ComponentRenameEventHandler(IComponentChangeService_ComponentRename);
			}
			if (IDesignerEventService != null)
			{
				IDesignerEventService.ActiveDesignerChanged += new System.ComponentModel.Design.ActiveDesignerEventHandler(IDesignerEventService_ActiveDesignerChanged);
				IDesignerEventService.DesignerCreated += new System.ComponentModel.Design.DesignerEventHandler(IDesignerEventService_DesignerCreated);
				IDesignerEventService.DesignerDisposed += new System.ComponentModel.Design.DesignerEventHandler(IDesignerEventService_DesignerDisposed);
				IDesignerEventService.SelectionChanged += new System.EventHandler(IDesignerEventService_SelectionChanged);
			}
			if (IDesignerHost != null)
			{
				IDesignerHost.Activated += new System.EventHandler(IDesignerHost_Activated);
				IDesignerHost.Deactivated += new System.EventHandler(IDesignerHost_Deactivated);
				IDesignerHost.LoadComplete += new System.EventHandler(IDesignerHost_LoadComplete);
				IDesignerHost.TransactionClosed += new DesignerTransactionCloseEventHandler(IDesignerHost_TransactionClosed);
				IDesignerHost.TransactionClosing += new DesignerTransactionCloseEventHandler(IDesignerHost_TransactionClosing);
				IDesignerHost.TransactionOpened += new System.EventHandler(IDesignerHost_TransactionOpened);
				IDesignerHost.TransactionOpening += new System.EventHandler(IDesignerHost_TransactionOpening);
			}
			if (ISelectionService != null)
			{
				ISelectionService.SelectionChanged += new System.EventHandler(ISelectionService_SelectionChanged);
				ISelectionService.SelectionChanging += new System.EventHandler(ISelectionService_SelectionChanging);
			}
			return bResult;
		}
		/// <summary>
		/// The handlers from here to the end of the class are deliberately empty hooks; overrides
		/// should call the base version, as the partition designer does.
		/// </summary>
		protected virtual void IComponentChangeService_ComponentAdded(object sender, ComponentEventArgs e)
		{
		}
		protected virtual void IComponentChangeService_ComponentAdding(object sender, ComponentEventArgs e)
		{
		}
		protected virtual void IComponentChangeService_ComponentChanged(object sender, ComponentChangedEventArgs e)
		{
		}
		protected virtual void IComponentChangeService_ComponentChanging(object sender, ComponentChangingEventArgs e)
		{
		}
		protected virtual void IComponentChangeService_ComponentRemoving(object sender, ComponentEventArgs e)
		{
		}
		protected virtual void IComponentChangeService_ComponentRemoved(object sender, ComponentEventArgs e)
		{
		}
		protected virtual void IComponentChangeService_ComponentRename(object sender, ComponentRenameEventArgs e)
		{
		}
		protected virtual void IDesignerHost_Activated(object sender, EventArgs e)
		{
		}
		protected virtual void IDesignerHost_Deactivated(object sender, EventArgs e)
		{
		}
		protected virtual void IDesignerHost_LoadComplete(object sender, EventArgs e)
		{
		}
		protected virtual void IDesignerHost_TransactionClosed(object sender, DesignerTransactionCloseEventArgs e)
		{
		}
		protected virtual void IDesignerHost_TransactionClosing(object sender, DesignerTransactionCloseEventArgs e)
		{
		}
		protected virtual void IDesignerHost_TransactionOpened(object sender, EventArgs e)
		{
		}
		protected virtual void IDesignerHost_TransactionOpening(object sender, EventArgs e)
		{
		}
		protected virtual void IDesignerEventService_ActiveDesignerChanged(object sender, ActiveDesignerEventArgs e)
		{
		}
		protected virtual void IDesignerEventService_DesignerCreated(object sender, DesignerEventArgs e)
		{
		}
		protected virtual void IDesignerEventService_DesignerDisposed(object sender, DesignerEventArgs e)
		{
		}
		protected virtual void IDesignerEventService_SelectionChanged(object sender, EventArgs e)
		{
		}
		protected virtual void ISelectionService_SelectionChanged(object sender, EventArgs e)
		{
		}
		protected virtual void ISelectionService_SelectionChanging(object sender, EventArgs e)
		{
		}
	}
	/// <summary>
	/// CodeDom serializer that reuses the base type's serializer for reading and extends its output
	/// when writing.
	/// </summary>
	public class ImageListStorePartitionDesignerSerializer : CodeDomSerializer
	{
		/// <summary>
		/// Deserialization is handed entirely to the serializer registered for ImageListStore's
		/// base type; the extra Add statement emitted by Serialize is left to that serializer to
		/// interpret.
		/// </summary>
		public override object Deserialize(System.ComponentModel.Design.Serialization.IDesignerSerializationManager manager, object codeObject)
		{
			CodeDomSerializer baseSerializer;
			baseSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(ImageListStore).BaseType, typeof(CodeDomSerializer));
			return baseSerializer.Deserialize(manager, codeObject);
		}
		public override object Serialize(System.ComponentModel.Design.Serialization.IDesignerSerializationManager manager, object value)
		{
			CodeDomSerializer baseSerializer;
			baseSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(ImageListStore).BaseType, typeof(CodeDomSerializer));
			// Additional statements are only appended when the base serializer returns a statement
			// collection; any other result is passed through unchanged.
			object retval = baseSerializer.Serialize(manager, value);
			if (retval is CodeStatementCollection)
			{
				CodeStatementCollection statements = (CodeStatementCollection)retval;
				// The component's designer name becomes the member reference. For a component
				// named imageListStorePartition1, the added statement reads
				// this.Partitions.Add(this.imageListStorePartition1).
				string variable = manager.GetName(value);
				statements.Add(
					new CodeMethodInvokeExpression(
					new CodePropertyReferenceExpression(
					new CodeThisReferenceExpression(),
					"Partitions"),
					"Add",
					new CodePropertyReferenceExpression(
					new CodeThisReferenceExpression(), variable)
					));
			}
			return retval;
		}
	}

	/// <summary>
	/// Property editor for a partition's Images property that opens the partition edit dialog and
	/// records the edit as one undoable designer transaction.
	/// </summary>
	public class ImageListStoreImageCollectionEditor : System.Drawing.Design.UITypeEditor
	{
		public ImageListStoreImageCollectionEditor() : base()
		{
		}
		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// The modal "..." button appears only for a property named Images on an
			// ImageListStorePartition; every other context gets the base style.
			if ((context.Instance is ImageListStorePartition) && (context.PropertyDescriptor.Name == "Images"))
			{
				return System.Drawing.Design.UITypeEditorEditStyle.Modal;
			}
			return base.GetEditStyle(context);
		}
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if ((context.Instance is ImageListStorePartition) && (context.PropertyDescriptor.Name == "Images"))
			{
				ImageListStorePartition p = context.Instance as ImageListStorePartition;
				// Both services are cast directly from the provider, so this path expects a host
				// that supplies them.
				IComponentChangeService iccs = (IComponentChangeService)provider.GetService(typeof(IComponentChangeService));
				IDesignerHost idh = (IDesignerHost)provider.GetService(typeof(IDesignerHost));
				DesignerTransaction trans = idh.CreateTransaction("Edit Partition");
				// The change is reported against ImagesContent rather than Images, so undo and
				// serialization track that property's old and new values.
				PropertyDescriptor pd = TypeDescriptor.GetProperties(p).Find("ImagesContent", true);
				// OnComponentChanging must be raised before the dialog modifies the partition, so
				// the host can capture undo state and reject edits to read-only components.
				iccs.OnComponentChanging(p, pd);
				bool SavedOk = false;
				try
				{
					// The old content is captured before the dialog opens, because the dialog
					// works directly on the partition.
					string oldImagesContent = p.ImagesContent;
					using (DialogEditImageListStore dlg = new DialogEditImageListStore(p))
					{
						if (dlg.ShowDialog() == DialogResult.OK)
						{
							iccs.OnComponentChanged(p, pd, oldImagesContent, p.ImagesContent);
							SavedOk = true;
						}
					}
				}
				finally
				{
					// Any path other than a confirmed dialog, including Cancel or an exception
					// thrown inside the try, cancels the transaction. Both branches skip a
					// transaction that has already been finished.
					if (SavedOk && !trans.Canceled && !trans.Committed)
					{
						trans.Commit();
					}
					else if (!SavedOk && !trans.Canceled && !trans.Committed)
					{
						trans.Cancel();
					}
				}
				// The incoming value is returned as is; the edit itself is carried on the
				// partition and made visible through the ImagesContent change notification.
				return value;
			}
			return base.EditValue(context, provider, value);
		}
	}
	/// <summary>
	/// Property editor for the FullPath of an ImageListStoreKeyPath that picks an image in a
	/// selection dialog and reports the resulting changes to FullPath, Partition and Key.
	/// </summary>
	public class ImageListStoreKeyPathEditor : System.Drawing.Design.UITypeEditor
	{
		public ImageListStoreKeyPathEditor() : base()
		{
		}
		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			System.Drawing.Design.UITypeEditorEditStyle style = System.Drawing.Design.UITypeEditorEditStyle.None;
			// The PropertyDescriptor null check matters here, because the grid can ask for a style
			// without a property context. Without a FullPath context the style stays None, and no
			// "..." button is shown.
			if ((context.Instance is ImageListStoreKeyPath) && (context.PropertyDescriptor != null) && (context.PropertyDescriptor.Name == "FullPath"))
			{
				style = System.Drawing.Design.UITypeEditorEditStyle.Modal;
			}
			return style;
		}
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if ((context.Instance is ImageListStoreKeyPath) && (context.PropertyDescriptor != null) && (context.PropertyDescriptor.Name == "FullPath") && (value is String))
			{
				ImageListStoreKeyPath p = context.Instance as ImageListStoreKeyPath;
				String s = value as String;
				// Key and Partition are recorded before editing so that the later change
				// notifications can report their previous values, since setting FullPath may alter
				// them.
				string sKey = p.Key;
				string sPartition = p.Partition;
				IComponentChangeService iccs = (IComponentChangeService)provider.GetService(typeof(IComponentChangeService));
				IDesignerHost idh = (IDesignerHost)provider.GetService(typeof(IDesignerHost));
				DesignerTransaction trans = idh.CreateTransaction("Edit ImageListStoreKeyPath");
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(p);
				PropertyDescriptor pdFullPath = pdc.Find("FullPath", true);
				PropertyDescriptor pdKey = pdc.Find("Key", true);
				PropertyDescriptor pdPartition = pdc.Find("Partition", true);
				// All three properties are announced as changing before the dialog runs, and each
				// receives a matching changed notification once OK is confirmed.
				iccs.OnComponentChanging(p, pdFullPath);
				iccs.OnComponentChanging(p, pdKey);
				iccs.OnComponentChanging(p, pdPartition);
				bool SavedOk = false;
				try
				{
					using (DialogSelectImage dlg = new DialogSelectImage())
					{
						// The dialog is preselected with the current path parsed from the edited
						// string value.
						dlg.SelectedPath = ImageListStoreKeyPath.Parse(s);
						if (dlg.ShowDialog() == DialogResult.OK)
						{
							if (dlg.SelectedPath != null)
							{
								p.FullPath = dlg.SelectedPath.FullPath;
							}
							else
							{
								// When the dialog reports success but returns no selection,
								// FullPath is set to ".".
								p.FullPath = ".";
							}
							iccs.OnComponentChanged(p, pdFullPath, s, p.FullPath);
							iccs.OnComponentChanged(p, pdPartition, sPartition, p.Partition);
							iccs.OnComponentChanged(p, pdKey, sKey, p.Key);
							SavedOk = true;
						}
					}
				}
				finally
				{
					if (SavedOk && !trans.Canceled && !trans.Committed)
					{
						trans.Commit();
					}
					else if (!SavedOk && !trans.Canceled && !trans.Committed)
					{
						trans.Cancel();
					}
				}
				// Returns the path as now stored on the instance, not the string that was passed
				// in; if the dialog is cancelled, this is whatever FullPath held before.
				return p.FullPath;
			}
			return base.EditValue(context, provider, value);
		}
	}
	/// <summary>
	/// Designer for ImageListStorePartition components. It adds context-menu verbs and keeps the
	/// partition's own Name equal to the name the designer gives it.
	/// </summary>
	public class ImageListStorePartitionDesigner : ImageListStoreDesignerBase
	{
		public ImageListStorePartitionDesigner() : base()
		{
		}
		public override void Initialize(System.ComponentModel.IComponent component)
		{
			base.Initialize(component);
			// The verbs are added after base.Initialize, so the service events are already hooked
			// when they become available.
			Verbs.Add(new DesignerVerb("StorePartition editieren", new System.EventHandler(PerformEditStorePartition)));
			Verbs.Add(new DesignerVerb("Image suchen", new System.EventHandler(PerformSucheImage)));
		}
		/// <summary>
		/// The component being designed, or null if the designer is attached to a different type.
		/// </summary>
		private ImageListStorePartition Partition
		{
			get
			{
				return this.Component as ImageListStorePartition;
			}
		}
		private System.ComponentModel.PropertyDescriptor GetPropertyDescriptor(object yComponent, string yName)
		{
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(yComponent);
			return pdc.Find(yName, true);
		}
		/// <summary>
		/// Verb handler that does the same job as the Images editor, but raises notifications
		/// through the designer's own RaiseComponentChanging and RaiseComponentChanged. Any
		/// exception, including one from creating the transaction, is shown in a message box
		/// instead of reaching the designer host.
		/// </summary>
		private void PerformEditStorePartition(object sender, EventArgs e)
		{
			try
			{
				DesignerTransaction trans = IDesignerHost.CreateTransaction("Edit Partition");
				bool SavedOk = false;
				try
				{
					string oldImagesContent = Partition.ImagesContent;
					RaiseComponentChanging(GetPropertyDescriptor(Component, "ImagesContent"));
					using (DialogEditImageListStore dlg = new DialogEditImageListStore(Partition))
					{
						if (dlg.ShowDialog() == DialogResult.OK)
						{
							RaiseComponentChanged(GetPropertyDescriptor(Component, "ImagesContent"), oldImagesContent, Partition.ImagesContent);
							SavedOk = true;
						}
					}
				}
				finally
				{
					// Unlike the editors, these checks do not look at Committed; they only check
					// whether the transaction was already cancelled.
					if (SavedOk && !trans.Canceled)
					{
						trans.Commit();
					}
					else if (!SavedOk && !trans.Canceled)
					{
						trans.Cancel();
					}
				}
			}
			catch (Exception e1)
			{
				System.Windows.Forms.MessageBox.Show(e1.ToString());
			}
		}
		/// <summary>
		/// Runs for every rename in the host. When the renamed component is a partition whose Name
		/// differs from the new site name, Name is updated inside a changing/changed pair so the
		/// generated code and undo see the new value.
		/// </summary>
		protected override void IComponentChangeService_ComponentRename(object sender, ComponentRenameEventArgs e)
		{
			base.IComponentChangeService_ComponentRename(sender, e);
			try
			{
				ImageListStorePartition p = e.Component as ImageListStorePartition;
				// Comparing against p.Name skips the work when Name already matches, for example
				// when the rename was caused by setting Name.
				if ((p != null) && (e.NewName != p.Name))
				{
					IComponentChangeService.OnComponentChanging(p, GetPropertyDescriptor(e.Component, "Name"));
					p.Name = e.NewName;
					IComponentChangeService.OnComponentChanged(p, GetPropertyDescriptor(e.Component, "Name"), e.OldName, e.NewName);
				}
			}
			catch (Exception e1)
			{
				System.Windows.Forms.MessageBox.Show(e1.ToString());
			}
		}
		protected override void IComponentChangeService_ComponentAdded(object sender, ComponentEventArgs e)
		{
			base.IComponentChangeService_ComponentAdded(sender, e);
			//
			// der Name muss auch im Designcode gesetzt werden, sonst bleiben volle DOtNet.Designer.ImageListStorePartition1
			// als Namen für den getdesignten Code übrig
			//
			if (e.Component is ImageListStorePartition p)
			{
				// A component added without a site is left alone; otherwise Name is copied from
				// the site only when the two differ.
				if ((p.Site != null) && (p.Name != p.Site.Name))
				{
					p.Name = p.Site.Name;
				}
			}
		}
		/// <summary>
		/// Opens the image search dialog for the parent store. Nothing happens unless
		/// ParentComponent is an ImageListStore, and the dialog result is not used.
		/// </summary>
		internal void PerformSucheImage(object sender, EventArgs e)
		{
			//
			// interactive Image-Suche
			//
			if (this.ParentComponent is ImageListStore store)
			{
				using (DialogSucheImage dlg = new DialogSucheImage())
				{
					dlg.Store = store;
					dlg.ShowDialog();
				}
			}
		}
	}
	
	/// <summary>
	/// Type converter that lets the property grid show a key path as a string, expand it into
	/// sub-properties and rebuild it from edited sub-values.
	/// </summary>
	public class ImageListStoreKeyPathConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context,System.Type sourceType)
		{
			// Strings are accepted as a source, as are ImageListStoreKeyPath and any type derived
			// from it.
			if ((sourceType == typeof(ImageListStoreKeyPath)) || (typeof(ImageListStoreKeyPath).IsAssignableFrom(sourceType)))
			{
				return true;
			}
			if (sourceType == typeof(String))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}
		public override object ConvertFrom(ITypeDescriptorContext context,System.Globalization.CultureInfo culture,object value)
		{
			object retobj = null;
			if (value is String)
			{
				// A string is turned into a key path by ImageListStoreKeyPath.Parse, the same
				// parsing the key path editor uses.
				retobj = ImageListStoreKeyPath.Parse(value as String);
			}
			else if (value is ImageListStoreKeyPath)
			{
				// A key path given as input produces a new instance filled through Import, so the
				// result is a separate object from the one passed in.
				ImageListStoreKeyPath imp = new ImageListStoreKeyPath();
				imp.Import(value as ImageListStoreKeyPath);
				retobj = imp;
			}
			else
			{
				retobj = base.ConvertFrom(context, culture, value);
			}
			return retobj;
		}
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(ImageListStoreKeyPath))
			{
				return true;
			}
			if (destinationType == typeof(String))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			// The result stays null for unsupported target types or non-key-path values, and those
			// cases go to the base converter. A path whose FullPath is null also falls through to
			// it.
			object retobj = null;
			if (value is ImageListStoreKeyPath)
			{
				if (destinationType == typeof(ImageListStoreKeyPath))
				{
					ImageListStoreKeyPath imp = new ImageListStoreKeyPath();
					imp.Import(value as ImageListStoreKeyPath);
					retobj = imp;
				}
				else if (destinationType == typeof(String))
				{
					// FullPath is the string form that the editor edits and that ConvertFrom
					// parses back.
					retobj = ((ImageListStoreKeyPath)value).FullPath;
				}
			}
			if (retobj == null)
			{
				retobj = base.ConvertTo(context, culture, value, destinationType);
			}
			return retobj;
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
		/// <summary>
		/// Offers exactly four sub-properties, in the order Partition, Key, Preview and FullPath,
		/// each declared with its exact property type. If building them throws, the error is shown
		/// and the base properties are used.
		/// </summary>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,object value,Attribute[] attributes)
		{
			if (value is ImageListStoreKeyPath)
			{
				try
				{
					//
					// creating the property descriptors based on the original class types
					// if the types are diffrent from the original type (ex: bool instead of Boolean)
					// the TypeConverter uses further TypeConvertes e.g. BooleanConverter to 
					// convert the value which results in a wrong type cast.
					//
					PropertyDescriptor pdPartition = TypeDescriptor.CreateProperty(typeof(ImageListStoreKeyPath),"Partition",typeof(String),new Attribute[0]);
					PropertyDescriptor pdKey = TypeDescriptor.CreateProperty(typeof(ImageListStoreKeyPath),"Key",typeof(String),new Attribute[0]);
					PropertyDescriptor pdPreview = TypeDescriptor.CreateProperty(typeof(ImageListStoreKeyPath), "Preview", typeof(System.Drawing.Image), new Attribute[0]);
					PropertyDescriptor pdFullPath = TypeDescriptor.CreateProperty(typeof(ImageListStoreKeyPath),"FullPath",typeof(String),new Attribute[0]);
					return new PropertyDescriptorCollection(
						new PropertyDescriptor[]
							{ pdPartition,
								pdKey,
								pdPreview,
								pdFullPath});
				}
				catch (Exception propex)
				{
					System.Windows.Forms.MessageBox.Show(propex.ToString());
				}
			}
			return base.GetProperties(context, value, attributes);
		}

		/// <summary>
		/// Returning true tells the grid to rebuild the value through CreateInstance whenever a
		/// sub-property changes.
		/// </summary>
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}
		public override object CreateInstance(ITypeDescriptorContext context,System.Collections.IDictionary propertyValues)
		{
			//
			// in CreateInstance kann das gleiche Objekt wie im UITypeEditor.EditValue
			// verwendet werden
			//
			try
			{
				ImageListStoreKeyPath p = null;
				// When the grid supplies the current key path as context.Instance, that object is
				// modified and returned instead of creating a new one.
				if ((context != null) && (context.Instance is ImageListStoreKeyPath))
				{
					//Reuse existing object
					p = context.Instance as ImageListStoreKeyPath;
				}
				else
				{
					//Create a new instance
					p = new ImageListStoreKeyPath();
				}
				// Values are applied in the order FullPath, Partition, Key, so a Partition or Key
				// entry that passes the IsNullOrEmptyTrimmed check is the last value written for
				// that property. A value that fails the check, or a missing or non-string entry,
				// leaves the current value unchanged.
				string sFullPath = propertyValues["FullPath"] as String;
				if (!CALNETEC.Common.StringHelpers.IsNullOrEmptyTrimmed(sFullPath))
				{
					p.FullPath = sFullPath;
				}
				string sPartition = propertyValues["Partition"] as String;
				if (!CALNETEC.Common.StringHelpers.IsNullOrEmptyTrimmed(sPartition))
				{
					p.Partition = sPartition;
				}
				string sKey = propertyValues["Key"] as String;
				if (!CALNETEC.Common.StringHelpers.IsNullOrEmptyTrimmed(sKey))
				{
					p.Key = sKey;
				}
				return p;
			}
			catch (Exception propex)
			{
				// After an error has been shown, the base CreateInstance result is returned, and
				// the base TypeConverter returns null.
				System.Windows.Forms.MessageBox.Show(propex.ToString());
			}
			return base.CreateInstance(context, propertyValues);
		}
		
	}
	/// <summary>
	/// Turns the Partition property into a fixed drop-down of partition names, but only while at
	/// least one image list store is registered with ImageListStatifier.
	/// </summary>
	public class ImageListStoreKeyPartitionConverter : StringConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			if (ImageListStatifier.HasRegisteredImageListStores)
			{
				return true;
			}
			return base.GetStandardValuesSupported(context);
		}
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			StandardValuesCollection svc = base.GetStandardValues(context);
			if (ImageListStatifier.HasRegisteredImageListStores)
			{
				ArrayList values = new ArrayList();
				// Outside a property named Partition the list stays empty. Because it is still
				// exclusive, no values can be picked at all.
				if ((context != null) && (context.PropertyDescriptor != null) && (context.PropertyDescriptor.Name == "Partition"))
				{
					//
					// gather some sustained statusses in variables
					//
					foreach (ImageListStore store in ImageListStatifier.RegisteredImageListStores)
					{
						// Names from every registered store are concatenated without removing
						// duplicates. For example, two stores that both have a partition named
						// Icons show Icons twice.
						values.AddRange(store.PartitionNames);
					}
				}
				svc = new StandardValuesCollection(values);
			}
			return svc;
		}
		/// <summary>
		/// When stores are registered, only listed values are allowed; otherwise the base
		/// StringConverter setting applies and free text is accepted.
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			if (ImageListStatifier.HasRegisteredImageListStores)
			{
				return true;
			}
			return base.GetStandardValuesExclusive(context);
		}
	}
	/// <summary>
	/// Turns the Key property into a drop-down of the image keys in the partition that the edited
	/// key path currently names.
	/// </summary>
	public class ImageListStoreKeyKeyConverter : StringConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			if (ImageListStatifier.HasRegisteredImageListStores)
			{
				return true;
			}
			return base.GetStandardValuesSupported(context);
		}
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			StandardValuesCollection svc = base.GetStandardValues(context);
			if (ImageListStatifier.HasRegisteredImageListStores)
			{
				ArrayList values = new ArrayList();
				if ((context != null) && (context.PropertyDescriptor != null) && (context.PropertyDescriptor.Name == "Key"))
				{
					// The keys depend on the instance's Partition, so a context without an
					// ImageListStoreKeyPath instance produces an empty list.
					if (context.Instance is ImageListStoreKeyPath p)
					{
						//
						// gather some sustained statusses in variables
						//
						foreach (ImageListStore store in ImageListStatifier.RegisteredImageListStores)
						{
							// Stores are searched in registration order, and a null result means
							// the store has no partition by that name.
							ImageListStorePartition glp = store.Partitions[p.Partition];
							if (glp != null)
							{
								values.AddRange(glp.Images.GetKeys());
								// Only the first store that has the named partition contributes
								// keys, so a later store with the same partition name is never
								// consulted.
								break;
							}
						}
					}
				}
				svc = new StandardValuesCollection(values);
			}
			return svc;
		}
		/// <summary>
		/// Matches the partition converter: when stores are registered, only listed keys are
		/// accepted; otherwise the base setting applies.
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			if (ImageListStatifier.HasRegisteredImageListStores)
			{
				return true;
			}
			return base.GetStandardValuesExclusive(context);
		}
	}
}
