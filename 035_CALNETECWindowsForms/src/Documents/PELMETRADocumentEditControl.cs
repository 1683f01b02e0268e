using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Document;
using CALNETEC.Common.Exceptions;

using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Fonts;
using CALNETEC.Windows.Forms.Colors;
using CALNETEC.Windows.Forms.RTFTextBoxes;
using CALNETEC.Windows.Forms.ToolStrips;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.Collapsibles;
using CALNETEC.Windows.Forms.DocumentTags;
using CALNETEC.Windows.Forms.Diagnostics;
using CALNETEC.Windows.Forms.UserDefinedVariables;
using CALNETEC.Windows.Forms.Gendering;
using CALNETEC.Windows.Forms.GUIEvents;

namespace CALNETEC.Windows.Forms.Documents
{
   /// <summary>
   /// Implements ISupportInitialize so that a ReadOnly value set by the designer is pushed to the
   /// box at EndInit, and implements IE2KDocumentEditControl explicitly, so those members are
   /// reachable only through that interface and all of them delegate to the rich text box or to the
   /// selection coloring helpers further down.
   /// </summary>
   public class PELMETRADocumentEditControl : PELMETRAUserControl, IReadOnlyControllable, ISupportInitialize, IE2KDocumentEditControl, IE2KEventNotifier
   {

      /// <summary>
      /// Builds the designer layout, then, only when CALNETECRunMode.Active is true, creates a
      /// default document, both context menus and the event wiring. No outside handler can be
      /// attached while the constructor runs, so the PELMETRASetDocument(null) call here gets its
      /// page settings from the fallback in OnPELMETRARequestDefaultDocumentInformation unless a
      /// subclass overrides that virtual method. The elapsed construction time is written to
      /// DebugLog at the end.
      /// </summary>
      public PELMETRADocumentEditControl()
      {
         DateTime yStart = DateTime.Now;

         this.InitializeComponent();

         if (CALNETECRunMode.Active)
         {
            //Test für Altdatenkompatibilität
            this.PELMETRASetDocument(null);

            // The menu is created with the designer's components container, which Dispose disposes
            // when disposing is true.
            this._editContextMenu = new PELMETRAContextMenuEditText(this.components);
            this._editContextMenu.biTrimSingle.Possible = false;

            // The four tag items are inserted at positions 0 to 3, and the insertions below shift
            // them, so the final order starts with the gendering item, then the two variable items
            // added before NAME_MERGE_TAG, then merge, remove, hull and protect.
            this._editContextMenu.PELMETRAInsertItem(0, new PELMETRAMenuItem(NAME_MERGE_TAG, "Variable umwandeln", Shortcut.None, PELMETRAImageNames.TEXT.TagsMerge, PELMETRASeparator.No));
            this._editContextMenu.PELMETRAInsertItem(1, new PELMETRAMenuItem(NAME_REMOVE_TAG, "Variable löschen", Shortcut.CtrlDel, PELMETRAImageNames.TEXT.TagsRemove, PELMETRASeparator.No));
            this._editContextMenu.PELMETRAInsertItem(2, new PELMETRAMenuItem(NAME_HULL_WITH_TAGS, "In Variable umwandeln", Shortcut.None, PELMETRAImageNames.TEXT.TagsHullText, PELMETRASeparator.No));
            // The protect item is kept in a field because PELMETRASetGUICapabilities turns it into
            // a right aligned toolbar button when document tags are enabled.
            this.biProtectTags = this._editContextMenu.PELMETRAInsertItem(3, new PELMETRAMenuItem(NAME_PROTECT_TAGS, "Variablen schützen", Shortcut.None, PELMETRAImageNames.TEXT.TagsProtect, PELMETRASeparator.Yes));

            this._editContextMenu.PELMETRAAddSeparator(this._editContextMenu.biUndo);

            // Both variable items are placed immediately before the merge item, so they end up
            // above merge, remove and hull in the menu.
            PELMETRAEditContextMenu.PELMETRAAddBefore(NAME_MERGE_TAG, NAME_UDV_ADDVARIABLE, "Neue Dokument-Variable erstellen", Shortcut.None, "", PELMETRASeparator.No);
            PELMETRAEditContextMenu.PELMETRAAddBefore(NAME_MERGE_TAG, NAME_UDV_EDITVARIABLE, "Variable bearbeiten", Shortcut.None, "", PELMETRASeparator.Yes);
            
            this._editContextMenu.PELMETRAInsertItem(0, new PELMETRAMenuItem(NAME_GENDER_TEXT, "Gendern...", Shortcut.CtrlShiftG, PELMETRAImageNames.CONTACT.CopyBlueOrange, PELMETRASeparator.No));

            // Checking HasSeparator keeps the undo item at a single separator after the inserts
            // above.
            if (!this._editContextMenu.biUndo.HasSeparator)
            {
               this._editContextMenu.PELMETRAAddSeparator(this._editContextMenu.biUndo);
            }
            // One handler serves two operations of the edit menu: it sets the visibility of the
            // tag, variable and gendering items before the popup opens, and it dispatches item
            // clicks by item name.
            this._editContextMenu.PELMETRAHandleMenuOperation += new PELMETRAContextMenuHandleOperationEventHandler(this._editContextMenu_PELMETRAHandleMenuOperation);

            // The right margin is shown as a border line at the text width from the start, and the
            // edit menu is attached to the box, so right clicks in the box open it.
            this.NativeRTFBox.NoneEditRegionBackColor = Color.SteelBlue;
            this.NativeRTFBox.RightMarginStyle = PELMETRARichTextBoxRightMarginStyle.UseTextWidthNonEditBorder;
            this.NativeRTFBox.AttachToEditContextMenu = true;
            this._editContextMenu.PELMETRASetContextMenuStripAndTrapEvents(this.rtfBox, true);

            // The format menu items are never shown as a popup here; PELMETRASetGUICapabilities
            // turns them into toolbar buttons and rtfBox_KeyUp matches their shortcut keys, so
            // this menu must exist before OnLoad runs.
            this._formatContextMenu = new PELMETRAContextMenuFormat(this.components);
            _formatContextMenu.PELMETRAHandleMenuOperation += new PELMETRAContextMenuHandleOperationEventHandler(_formatContextMenu_PELMETRAHandleMenuOperation);

            // A zoom chosen in the status strip changes the box's ZoomFactor through
            // tssbZoom_ZoomSelectionChanged.
            this.ssDocument.tssbZoom.ZoomSelectionChanged += new PELMETRAIntSelectedEventHandler(tssbZoom_ZoomSelectionChanged);

            this.rtfBox.DragDrop += new DragEventHandler(rtfBox_DragDrop);

            // Subscribes to application wide GUI events; Dispose removes the same handler before
            // anything else, so no event reaches a disposed control.
            E2KGUIManager.Events.GUIEventOccurred += new E2KGUIEventHandler(Events_GUIEventOccurred);
         }
         DebugLog.WriteLine(DateTime.Now - yStart);
      }

      private void rtfBox_DragDrop(object sender, DragEventArgs e)
      {
      }

      /// <summary>
      /// Reacts only to drag and drop results on the channel of this control's parent form, and
      /// ignores everything while the GUI is closing. A drop that did move or copy data may have
      /// brought tag markers into the text, so protection is applied again.
      /// </summary>
      private void Events_GUIEventOccurred(E2KGUIEventArgs e)
      {
         if (E2KGUIManager.GUIIsClosing)
         {
            return;
         }

         if (e is E2KGUIEventDragDropResultEventArgs && e.ChannelID == e.GetChannelIDByForm(this.ParentForm))
         {
            E2KGUIEventDragDropResultEventArgs yDragDropArgs = e as E2KGUIEventDragDropResultEventArgs;
            if (yDragDropArgs != null && yDragDropArgs.DragDropResult.ResultEffect != DragDropEffects.None)
            {
               this.ShowDocumentTagsProtection();
            }
         }
      }

      /// <summary>
      /// Removes the global GUI event handler first, disposes the designer container only when
      /// called with disposing true, then drops the document reference and disposes the font cache
      /// in both cases before the base class runs.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         E2KGUIManager.Events.GUIEventOccurred -= new E2KGUIEventHandler(Events_GUIEventOccurred);

         if (disposing && this.components != null)
         {
            this.components.Dispose();
         }
         if (this._pelmetraDocument != null)
         {
            this._pelmetraDocument = null;
         }
         if (this._fontCache != null)
         {
            this._fontCache.Dispose();
            this._fontCache = null;
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// The GUI capabilities are requested at load time instead of in the constructor, so a host
      /// that subscribed to PELMETRARequestForGUICapabilities or set a tag context after
      /// construction is taken into account.
      /// </summary>
      protected override void OnLoad(EventArgs e)
      {
         base.OnLoad(e);
         if (CALNETECRunMode.Active)
         {
            this.OnPELMETRASetGUICapabilities();
         }
      }

      /// <summary>
      /// The side bar width depends on the control width, so it is recomputed on every resize while
      /// the side bar is visible; any exception is logged and swallowed so that a resize never
      /// fails.
      /// </summary>
      protected override void OnSizeChanged(EventArgs e)
      {
         base.OnSizeChanged(e);
         if (CALNETECRunMode.Active)
         {
            try
            {
               if (this.ctlSideBarRight.Visible)
               {
                  this.ShowSideBarWidthByUserSettings();
               }
            }
            catch (Exception ex)
            {
               DebugLogE.WriteLine(new ExceptionInfo(ex));
            }
         }
      }

      /// <summary>
      /// BeginInvoke needs a window handle, hence the IsHandleCreated check; the resize is queued
      /// to run after the current layout pass instead of inside it.
      /// </summary>
      private void panelRtf_SizeChanged(object sender, EventArgs e)
      {
         if (this.panelBase != null && this.rtfBox != null && this.IsHandleCreated)
         {
            this.BeginInvoke(new MethodInvoker(this.SizeRtfBoxBecauseLayerProblem));
         }
      }

      /// <summary>
      /// Copies the panel size onto the rich text box, which normally fills the panel by docking.
      /// </summary>
      private void SizeRtfBoxBecauseLayerProblem()
      {
         this.rtfBox.Size = this.panelRtf.Size;
      }

      /// <summary>
      /// Each event of this class stores its handlers in the control's Events list under a private
      /// key object instead of a delegate field, and has a protected IsHooked method and a private
      /// Raise method. This one is raised by OnPELMETRADocumentTagEditByName when a tag to be
      /// edited is neither a user defined variable nor handled by the tag context's dialog, or when
      /// no tag context exists.
      /// </summary>
      [Category("PELMETRADocumentEditControl"), Description("kommt dann, wenn ein Tag nicht als EDV-Variable identifizierte werden kann")]
      public event PELMETRAStringSelectedEventHandler PELMETRADocumentTagEditByName
      {
         add
         {
            base.Events.AddHandler(this._eventKeyPELMETRADocumentTagEditByName, value);
         }
         remove
         {
            base.Events.RemoveHandler(this._eventKeyPELMETRADocumentTagEditByName, value);
         }
      }

      /// <summary>
      /// True when at least one handler is attached under the key; subclasses can use it to skip
      /// building costly event arguments.
      /// </summary>
      protected bool IsHookedPELMETRADocumentTagEditByName()
      {
         return (base.Events[this._eventKeyPELMETRADocumentTagEditByName] != null);
      }

      /// <summary>
      /// Looks the delegate up by key and calls it synchronously on the caller's thread; with no
      /// handler attached the lookup gives null and nothing happens.
      /// </summary>
      private void RaisePELMETRADocumentTagEditByName(object ySender, PELMETRAStringSelectedEventArgs yArgs)
      {
         PELMETRAStringSelectedEventHandler handler = (PELMETRAStringSelectedEventHandler)base.Events[this._eventKeyPELMETRADocumentTagEditByName];
         if (handler != null)
         {
            handler(ySender, yArgs);
         }
      }

      /// <summary>
      /// Raised by EndCheckCharSet on the UI thread after an asynchronous charset check, carrying
      /// the same result object the check filled.
      /// </summary>
      [Category("PELMETRADocumentEditControl"), Description("liefert das Result für einen Asynchronen - Prüfvorgang")]
      public event PELMETRADocumentCheckCharsetEventHandler PELMETRACheckCharsetAsyncEnded
      {
         add
         {
            base.Events.AddHandler(this._eventKeyPELMETRACheckCharsetAsyncEnded, value);
         }
         remove
         {
            base.Events.RemoveHandler(this._eventKeyPELMETRACheckCharsetAsyncEnded, value);
         }
      }

      protected bool IsHookedPELMETRACheckCharsetAsyncEnded()
      {
         return (base.Events[this._eventKeyPELMETRACheckCharsetAsyncEnded] != null);
      }

      /// <summary>
      /// Called only from EndCheckCharSet, after the box has been made editable again and the wait
      /// cursor removed.
      /// </summary>
      private void RaisePELMETRACheckCharsetAsyncEnded(object ySender, PELMETRADocumentCheckCharsetEventArgs yArgs)
      {
         PELMETRADocumentCheckCharsetEventHandler handler = (PELMETRADocumentCheckCharsetEventHandler)base.Events[this._eventKeyPELMETRACheckCharsetAsyncEnded];
         if (handler != null)
         {
            handler(ySender, yArgs);
         }
      }

      /// <summary>
      /// Raised once from OnPELMETRASetGUICapabilities at load; handlers receive arguments preset
      /// with the default selection and may change any of them before they are applied.
      /// </summary>
      [Category("PELMETRADocumentEditControl"), Description("holt für die Einstellungen für die GUI, wenn nicht abgelitten wird")]
      public event PELMETRADocumentGUICapabilitiesEventHandler PELMETRARequestForGUICapabilities
      {
         add
         {
            base.Events.AddHandler(this._eventKeyPELMETRARequestForGUICapabilities, value);
         }
         remove
         {
            base.Events.RemoveHandler(this._eventKeyPELMETRARequestForGUICapabilities, value);
         }
      }

      protected bool IsHookedPELMETRARequestForGUICapabilities()
      {
         return (base.Events[this._eventKeyPELMETRARequestForGUICapabilities] != null);
      }

      private void RaisePELMETRARequestForGUICapabilities(object ySender, PELMETRADocumentGUICapabilitiesEventArgs yArgs)
      {
         PELMETRADocumentGUICapabilitiesEventHandler handler = (PELMETRADocumentGUICapabilitiesEventHandler)base.Events[this._eventKeyPELMETRARequestForGUICapabilities];
         if (handler != null)
         {
            handler(ySender, yArgs);
         }
      }

      /// <summary>
      /// Raised when PELMETRASetDocument gets null and must create a document; a handler supplies
      /// the settings by filling DocumentInformation and setting Handled.
      /// </summary>
      [Category("PELMETRADocumentEditControl"), Description("holt für das Inital zu generierend PELMETRADocument die Page und Font Einstellungen")]
      public event PELMETRADocumentInformationEventHandler PELMETRARequestDefaultDocumentInformation
      {
         add
         {
            base.Events.AddHandler(this._eventKeyPELMETRARequestDefaultDocumentInformation, value);
         }
         remove
         {
            base.Events.RemoveHandler(this._eventKeyPELMETRARequestDefaultDocumentInformation, value);
         }
      }

      protected bool IsHookedPELMETRARequestDefaultDocumentInformation()
      {
         return (base.Events[this._eventKeyPELMETRARequestDefaultDocumentInformation] != null);
      }

      private void RaisePELMETRARequestDefaultDocumentInformation(object ySender, PELMETRADocumentInformationEventArgs yArgs)
      {
         PELMETRADocumentInformationEventHandler handler = (PELMETRADocumentInformationEventHandler)base.Events[this._eventKeyPELMETRARequestDefaultDocumentInformation];
         if (handler != null)
         {
            handler(ySender, yArgs);
         }
      }

      /// <summary>
      /// Raised when no tag context is set and a tag has to be merged, in
      /// InsertPELMETRADocumentTagAtCurrentPosition and MergeAllTagsInCurrentText; the handler
      /// provides the merger and sets Handled.
      /// </summary>
      [Category("PELMETRADocumentEditControl")]
      public event PELMETRADocumentTagsGetMergerEventHandler PELMETRARequestDocumentMerger
      {
         add
         {
            base.Events.AddHandler(this._eventKeyPELMETRARequestDocumentMerger, value);
         }
         remove
         {
            base.Events.RemoveHandler(this._eventKeyPELMETRARequestDocumentMerger, value);
         }
      }

      protected bool IsHookedPELMETRARequestDocumentMerger()
      {
         return (base.Events[this._eventKeyPELMETRARequestDocumentMerger] != null);
      }

      private void RaisePELMETRARequestDocumentMerger(object ySender, PELMETRADocumentTagsGetMergerEventArgs yArgs)
      {
         PELMETRADocumentTagsGetMergerEventHandler handler = (PELMETRADocumentTagsGetMergerEventHandler)base.Events[this._eventKeyPELMETRARequestDocumentMerger];
         if (handler != null)
         {
            handler(ySender, yArgs);
         }
      }

      /// <summary>
      /// Raised from rtfBox_SelectionChanged after the toolbar and status strip have been updated
      /// for the new selection.
      /// </summary>
      [Category("PELMETRADocumentEditControl")]
      public event EventHandler PELMETRASelectionChanged
      {
         add
         {
            base.Events.AddHandler(this._eventKeyPELMETRASelectionChanged, value);
         }
         remove
         {
            base.Events.RemoveHandler(this._eventKeyPELMETRASelectionChanged, value);
         }
      }

      protected bool IsHookedPELMETRASelectionChanged()
      {
         return (base.Events[this._eventKeyPELMETRASelectionChanged] != null);
      }

      private void RaisePELMETRASelectionChanged(object ySender, EventArgs yArgs)
      {
         EventHandler handler = (EventHandler)base.Events[this._eventKeyPELMETRASelectionChanged];
         if (handler != null)
         {
            handler(ySender, yArgs);
         }
      }

      /// <summary>
      /// Raised from rtfBox_TextChanged before the toolbar refresh and before the ControlTextChange
      /// notification of PELMETRAEventOccurred.
      /// </summary>
      [Category("PELMETRADocumentEditControl")]
      public event EventHandler PELMETRATextChanged
      {
         add
         {
            base.Events.AddHandler(this._eventKeyPELMETRATextChanged, value);
         }
         remove
         {
            base.Events.RemoveHandler(this._eventKeyPELMETRATextChanged, value);
         }
      }

      protected bool IsHookedPELMETRATextChanged()
      {
         return (base.Events[this._eventKeyPELMETRATextChanged] != null);
      }

      private void RaisePELMETRATextChanged(object ySender, EventArgs yArgs)
      {
         EventHandler handler = (EventHandler)base.Events[this._eventKeyPELMETRATextChanged];
         if (handler != null)
         {
            handler(ySender, yArgs);
         }
      }

      /// <summary>
      /// Handlers are stored under _eventKeyPELMETRARequestAvailableDocumentTagList.
      /// </summary>
      [Category("PELMETRADocumentEditControl")]
      public event PELMETRADocumentTagListEventHandler PELMETRARequestAvailableDocumentTagList
      {
         add
         {
            base.Events.AddHandler(this._eventKeyPELMETRARequestAvailableDocumentTagList, value);
         }
         remove
         {
            base.Events.RemoveHandler(this._eventKeyPELMETRARequestAvailableDocumentTagList, value);
         }
      }

      protected bool IsHookedPELMETRARequestAvailableDocumentTagList()
      {
         return (base.Events[this._eventKeyPELMETRARequestAvailableDocumentTagList] != null);
      }

      private void RaisePELMETRARequestAvailableDocumentTagList(object ySender, PELMETRADocumentTagListEventArgs yArgs)
      {
         PELMETRADocumentTagListEventHandler handler = (PELMETRADocumentTagListEventHandler)base.Events[this._eventKeyPELMETRARequestAvailableDocumentTagList];
         if (handler != null)
         {
            handler(ySender, yArgs);
         }
      }

      /// <summary>
      /// Raised by InsertPELMETRADocumentTagAtCurrentPosition before any text is pasted; a handler
      /// that sets Cancel stops the insertion and no AfterInsert follows.
      /// </summary>
      [Category("PELMETRADocumentEditControl")]
      public event PELMETRADocumentTagSelectedEventHandler PELMETRADocumentTagBeforeInsert
      {
         add
         {
            base.Events.AddHandler(this._eventKeyPELMETRADocumentTagBeforeInsert, value);
         }
         remove
         {
            base.Events.RemoveHandler(this._eventKeyPELMETRADocumentTagBeforeInsert, value);
         }
      }

      protected bool IsHookedPELMETRADocumentTagBeforeInsert()
      {
         return (base.Events[this._eventKeyPELMETRADocumentTagBeforeInsert] != null);
      }

      private void RaisePELMETRADocumentTagBeforeInsert(object ySender, PELMETRADocumentTagSelectedEventArgs yArgs)
      {
         PELMETRADocumentTagSelectedEventHandler handler = (PELMETRADocumentTagSelectedEventHandler)base.Events[this._eventKeyPELMETRADocumentTagBeforeInsert];
         if (handler != null)
         {
            handler(ySender, yArgs);
         }
      }

      /// <summary>
      /// Raised after an insertion that was not cancelled, whether or not the paste itself
      /// succeeded.
      /// </summary>
      [Category("PELMETRADocumentEditControl")]
      public event PELMETRADocumentTagSelectedEventHandler PELMETRADocumentTagAfterInsert
      {
         add
         {
            base.Events.AddHandler(this._eventKeyPELMETRADocumentTagAfterInsert, value);
         }
         remove
         {
            base.Events.RemoveHandler(this._eventKeyPELMETRADocumentTagAfterInsert, value);
         }
      }

      protected bool IsHookedPELMETRADocumentTagAfterInsert()
      {
         return (base.Events[this._eventKeyPELMETRADocumentTagAfterInsert] != null);
      }

      private void RaisePELMETRADocumentTagAfterInsert(object ySender, PELMETRADocumentTagSelectedEventArgs yArgs)
      {
         PELMETRADocumentTagSelectedEventHandler handler = (PELMETRADocumentTagSelectedEventHandler)base.Events[this._eventKeyPELMETRADocumentTagAfterInsert];
         if (handler != null)
         {
            handler(ySender, yArgs);
         }
      }

      /// <summary>
      /// Raised only when no tag context is set, by RemoveSelectedPELMETRADocumentTag after the
      /// host has supplied a descriptor; Cancel keeps the tag in the text.
      /// </summary>
      [Category("PELMETRADocumentEditControl")]
      public event PELMETRADocumentTagSelectedEventHandler PELMETRADocumentTagBeforeDelete
      {
         add
         {
            base.Events.AddHandler(this._eventKeyPELMETRADocumentTagBeforeDelete, value);
         }
         remove
         {
            base.Events.RemoveHandler(this._eventKeyPELMETRADocumentTagBeforeDelete, value);
         }
      }

      protected bool IsHookedPELMETRADocumentTagBeforeDelete()
      {
         return (base.Events[this._eventKeyPELMETRADocumentTagBeforeDelete] != null);
      }

      private void RaisePELMETRADocumentTagBeforeDelete(object ySender, PELMETRADocumentTagSelectedEventArgs yArgs)
      {
         PELMETRADocumentTagSelectedEventHandler handler = (PELMETRADocumentTagSelectedEventHandler)base.Events[this._eventKeyPELMETRADocumentTagBeforeDelete];
         if (handler != null)
         {
            handler(ySender, yArgs);
         }
      }

      /// <summary>
      /// Raised after a tag has been cut from the box and the document has been updated from the
      /// box.
      /// </summary>
      [Category("PELMETRADocumentEditControl")]
      public event PELMETRADocumentTagSelectedEventHandler PELMETRADocumentTagAfterDelete
      {
         add
         {
            base.Events.AddHandler(this._eventKeyPELMETRADocumentTagAfterDelete, value);
         }
         remove
         {
            base.Events.RemoveHandler(this._eventKeyPELMETRADocumentTagAfterDelete, value);
         }
      }

      protected bool IsHookedPELMETRADocumentTagAfterDelete()
      {
         return (base.Events[this._eventKeyPELMETRADocumentTagAfterDelete] != null);
      }

      private void RaisePELMETRADocumentTagAfterDelete(object ySender, PELMETRADocumentTagSelectedEventArgs yArgs)
      {
         PELMETRADocumentTagSelectedEventHandler handler = (PELMETRADocumentTagSelectedEventHandler)base.Events[this._eventKeyPELMETRADocumentTagAfterDelete];
         if (handler != null)
         {
            handler(ySender, yArgs);
         }
      }

      /// <summary>
      /// Raised whenever no tag context is set and a tag name must be resolved; the host fills
      /// Descriptor and sets Handled, otherwise a status message reports the tag as unknown.
      /// </summary>
      [Category("PELMETRADocumentEditControl")]
      public event PELMETRADocumentTagGetDescriptorEventHandler PELMETRARequestDocumentTagDescriptor
      {
         add
         {
            base.Events.AddHandler(this._eventKeyPELMETRARequestDocumentTagDescriptor, value);
         }
         remove
         {
            base.Events.RemoveHandler(this._eventKeyPELMETRARequestDocumentTagDescriptor, value);
         }
      }

      protected bool IsHookedPELMETRARequestDocumentTagDescriptor()
      {
         return (base.Events[this._eventKeyPELMETRARequestDocumentTagDescriptor] != null);
      }

      private void RaisePELMETRARequestDocumentTagDescriptor(object ySender, PELMETRADocumentTagGetDescriptorEventArgs yArgs)
      {
         PELMETRADocumentTagGetDescriptorEventHandler handler = (PELMETRADocumentTagGetDescriptorEventHandler)base.Events[this._eventKeyPELMETRARequestDocumentTagDescriptor];
         if (handler != null)
         {
            handler(ySender, yArgs);
         }
      }

      /// <summary>
      /// Carries notifications from two sources: ControlTextChange raised by
      /// OnPELMETRAEventDataChanged, and events of the user defined variable side bar, forwarded
      /// with their original sender.
      /// </summary>
      [Category("PELMETRADocumentEditControl")]
      public event PELMETRANotificationEventHandler PELMETRAEventOccurred
      {
         add
         {
            base.Events.AddHandler(this._eventKeyPELMETRAEventOccurred, value);
         }
         remove
         {
            base.Events.RemoveHandler(this._eventKeyPELMETRAEventOccurred, value);
         }
      }

      protected bool IsHookedPELMETRAEventOccurred()
      {
         return (base.Events[this._eventKeyPELMETRAEventOccurred] != null);
      }

      private void RaisePELMETRAEventOccurred(object ySender, PELMETRANotificationEventArgs yArgs)
      {
         PELMETRANotificationEventHandler handler = (PELMETRANotificationEventHandler)base.Events[this._eventKeyPELMETRAEventOccurred];
         if (handler != null)
         {
            handler(ySender, yArgs);
         }
      }

      /// <summary>
      /// Reports a data change only while _uiEvents.Enabled is true; the document loads, imports
      /// and protection passes in this class run inside _uiEvents.PushPopSection scopes.
      /// </summary>
      private void OnPELMETRAEventDataChanged()
      {
         if (this._uiEvents.Enabled)
         {
            this.RaisePELMETRAEventOccurred(this, new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ControlTextChange));
         }
      }

      void ISupportInitialize.BeginInit()
      {
         //tut nix, da wir das Steuerelement beim EndInit erst laden wollen
      }

      /// <summary>
      /// Pushes the ReadOnly value the designer serialized to the box and toolbar once
      /// initialization is complete; outside run mode nothing happens.
      /// </summary>
      void ISupportInitialize.EndInit()
      {
         if (CALNETECRunMode.Active)
         {
            OnReadOnlyChanged(new PELMETRABoolSelectedEventArgs(this.ReadOnly));
         }
      }

      #region - IReadOnlyControllable -

      [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(false), Category("Behavior")]
      public bool ReadOnly
      {
         get { return this._readOnly; }
         // The setter always calls OnReadOnlyChanged, even when the value is unchanged.
         set
         {
            this._readOnly = value;
            this.OnReadOnlyChanged(new PELMETRABoolSelectedEventArgs(value));
         }
      }

      /// <summary>
      /// Before the handle exists nothing is applied; EndInit, PELMETRASetDocument and
      /// ShowControlsForCurrentSelectionAndFocus apply the value later. The box takes the value
      /// from the event arguments, the toolbar from the field, which the ReadOnly setter has
      /// already updated.
      /// </summary>
      protected virtual void OnReadOnlyChanged(PELMETRABoolSelectedEventArgs e)
      {
         if (this.IsHandleCreated)
         {
            this.rtfBox.ReadOnly = e.Selected;
            this.tsDocument.Enabled = !this._readOnly;
         }
      }

      #endregion

      #region - IE2KDocumentEditControl -

      /// <summary>
      /// Goes through PELMETRASelectText, so out of range values return false instead of throwing.
      /// </summary>
      bool IE2KDocumentEditControl.Select(int yIndex, int yLength)
      {
         return this.PELMETRASelectText(yIndex, yLength);
      }

      int IE2KDocumentEditControl.SelectionStart
      {
         get { return this.NativeRTFBox.SelectionStart; }
         set { this.NativeRTFBox.SelectionStart = value; }
      }

      int IE2KDocumentEditControl.SelectionLength
      {
         get { return this.NativeRTFBox.SelectionLength; }
         set { this.NativeRTFBox.SelectionLength = value; }
      }

      string IE2KDocumentEditControl.SelectedText
      {
         get { return this.NativeRTFBox.SelectedText; }
         set { this.NativeRTFBox.SelectedText = value; }
      }

      System.Drawing.Color IE2KDocumentEditControl.SelectionBackColor
      {
         get { return NativeRTFBox.SelectionBackColor; }
         set { NativeRTFBox.SelectionBackColor = value; }
      }

      /// <summary>
      /// Only colors the range of the instance with its role color; the text itself is not changed
      /// here.
      /// </summary>
      void IE2KDocumentEditControl.ReplaceSelectionByGenderingInstance(PELMETRATermInstance yInstance)
      {
         this.SetSelectionBackColor(yInstance.Index, yInstance.Length, yInstance.RoleColor);
      }

      void IE2KDocumentEditControl.SelectGenderingInstance(PELMETRATermInstance yInstance)
      {
         ((IE2KDocumentEditControl)this).Select(yInstance.Index, yInstance.Length);
      }

      /// <summary>
      /// The range is recolored white, not with the box's current back color.
      /// </summary>
      void IE2KDocumentEditControl.RemoveGenderingInstance(PELMETRATermInstance yInstance)
      {
         this.ResetSelectionBackColor(yInstance.Index, yInstance.Length);
      }

      /// <summary>
      /// Each SetSelectionBackColor call moves the box's selection onto an instance range; the loop
      /// runs inside a PELMETRARichTextSelectionStack scope on the same box, the pattern used
      /// around the other selection moving loops in this class.
      /// </summary>
      void IE2KDocumentEditControl.SyncGenderingInstances(PELMETRAGenderingInstancesDictionary yDictionary)
      {
         using (new PELMETRARichTextSelectionStack(this.NativeRTFBox))
         {
            foreach (PELMETRATermInstance instance in yDictionary.GetInstances())
            {
               this.SetSelectionBackColor(instance.Index, instance.Length, instance.RoleColor);
            }
         }
      }

      #endregion

      #region - PELMETRADocumentEditControl -

      #region properties

      /// <summary>
      /// Null only outside run mode, because the constructor creates a document through
      /// PELMETRASetDocument(null) in run mode.
      /// </summary>
      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] //Kann nicht gewünscht sein, dass das Steuerelement das persistent macht
      public PELMETRADocument PELMETRADocument
      {
         get { return this._pelmetraDocument; }
      }

      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] //Kann nicht gewünscht sein, dass das Steuerelement das persistent macht
      public PELMETRAContextMenuEditText PELMETRAEditContextMenu
      {
         get { return this._editContextMenu; }
      }

      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] //Kann nicht gewünscht sein, dass das Steuerelement das persistent macht
      public PELMETRADocumentConfig PELMETRAConfig
      {
         get { return this._config; }
      }

      /// <summary>
      /// ApplySideBarUserSettings and ShowSideBarWidthByUserSettings read the side bar state and
      /// width from this object, so a replacement set after load takes effect on the next resize.
      /// </summary>
      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] //Kann nicht gewünscht sein, dass das Steuerelement das persistent macht
      public PELMETRADocumentUserSettings PELMETRAUserSettings
      {
         get { return this._userSettings; }
         set { this._userSettings = value; }
      }

      /// <summary>
      /// Setting a new value applies or removes protection, then imports the box content into the
      /// document, because the protection pass recolors the text, and finally refreshes the toolbar
      /// without moving focus. Setting the current value does nothing. The document must not be
      /// null here.
      /// </summary>
      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] //Kann nicht gewünscht sein, dass das Steuerelement das persistent macht
      public bool TagsProtectionActive
      {
         get { return this._tagsProtectionActive; }
         set
         {
            if (this._tagsProtectionActive != value)
            {
               using (this._uiEvents.PushPopSection())
               {
                  this._tagsProtectionActive = value;
                  this.ShowDocumentTagsProtection();
                  this.PELMETRADocument.ImportFromRTFText(this.rtfBox.Rtf, '«', '»');
                  this.ShowControlsForCurrentSelectionAndFocus(false);
               }
            }
         }
      }

      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] //Kann nicht gewünscht sein, dass das Steuerelement das persistent macht
      public PELMETRACaretPosition CaretPosition
      {
         get { return this.rtfBox.CaretPosition; }
      }

      /// <summary>
      /// Built anew on every read through the virtual OnPELMETRARequestPELMETRADocumentCharset, so
      /// subclasses can supply another character set.
      /// </summary>
      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] //Kann nicht gewünscht sein, dass das Steuerelement das persistent macht
      public PELMETRADocumentCharset PELMETRADocumentCharSet
      {
         get { return this.OnPELMETRARequestPELMETRADocumentCharset(); }
      }

      #region Font

      /// <summary>
      /// When this is null, tag lookups, merges and edits are routed to the host through events
      /// instead.
      /// </summary>
      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] //Kann nicht gewünscht sein, dass das Steuerelement das persistent macht
      public PELMETRADocumentTagContext PELMETRADocumentTagContext
      {
         get { return this._documentTagContext; }
      }

      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] //Kann nicht gewünscht sein, dass das Steuerelement das persistent macht
      public PELMETRADocumentEditStyle PELMETRAEditStyle
      {
         get { return this._editStyle; }
         set { this._editStyle = value; }
      }
      #endregion //Font

      #region - Steuerelement Properties -

      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] //Kann nicht gewünscht sein, dass das Steuerelement das persistent macht
      public PELMETRAFontCache FontCache
      {
         get { return this._fontCache; }
      }

      /// <summary>
      /// While null, the H1 toolbar button does nothing.
      /// </summary>
      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] //Kann nicht gewünscht sein, dass das Steuerelement das persistent macht
      public PELMETRAFontInfo FontMarkDownHeader1
      {
         get { return this._fontMarkDownHeader1; }
         set { this._fontMarkDownHeader1 = value; }
      }

      /// <summary>
      /// While null, the H2 toolbar button does nothing.
      /// </summary>
      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] //Kann nicht gewünscht sein, dass das Steuerelement das persistent macht
      public PELMETRAFontInfo FontMarkDownHeader2
      {
         get { return this._fontMarkDownHeader2; }
         set { this._fontMarkDownHeader2 = value; }
      }

      /// <summary>
      /// Creates a new info object from the box's base Font on every read.
      /// </summary>
      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] //Kann nicht gewünscht sein, dass das Steuerelement das persistent macht
      public PELMETRAFontInfo DefaultFontInfo
      {
         get { return new PELMETRAFontInfo(this.rtfBox.Font); }
      }

      /// <summary>
      /// Updates the document's default font, with the size turned into an integer by GetIntSize,
      /// only when a document exists, and always sets the box's base font from the font cache.
      /// </summary>
      public void PELMETRASetDefaultFontByFontInfo(PELMETRAFontInfo yFontInfo)
      {
         if (this._pelmetraDocument != null)
         {
            this._pelmetraDocument.SetDefaultFont(new PELMETRADocFont(yFontInfo.Name, PELMETRAFontInfo.GetIntSize(yFontInfo.Size)));
         }

         this.rtfBox.Font = this._fontCache.GetFont(yFontInfo);
      }

      /// <summary>
      /// Setting the style recomputes the padding around the box at once.
      /// </summary>
      [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(PELMETRADocumentEditRegionStyle.Standard), Category("PELMETRADocumentEditControl"), Description("Soll die RTF-Box mittig oder linksbündig angezeigt werden, wenn die Textbreite gesetzt wird?")]
      public PELMETRADocumentEditRegionStyle PELMETRAEditRegionStyle
      {
         get { return this._editRegionStyle; }
         set
         {
            this._editRegionStyle = value;
            this.ShowRtfBoxInTextDimensions();
         }
      }
      #endregion //Steuerelement Properties

      #endregion

      #region - Request Methods -

      /// <summary>
      /// Presets every element of the GUI, three font style flags and the left, center and right
      /// alignments, lets the host adjust the arguments, then applies them. The font lists are
      /// filled after PELMETRASetGUICapabilities because that call creates the font combo boxes; if
      /// a combo is not configured, its field is null and the fill methods skip it.
      /// </summary>
      protected virtual void OnPELMETRASetGUICapabilities()
      {
         PELMETRADocumentGUICapabilitiesEventArgs yArgs = new PELMETRADocumentGUICapabilitiesEventArgs(
            PELMETRADocumentGUIAvailableElements.All,
            PELMETRADocumentMenuAvailableElements.FontNameCombo | PELMETRADocumentMenuAvailableElements.FontSizeCombo | PELMETRADocumentMenuAvailableElements.FormatButtons,
            PELMETRADocumentMenuExtendedElements.None,
            PELMETRADocumentStatusAvailableElements.All,
            PELMETRADocumentSideBarElements.None,
            PELMETRARichTextBoxAlignmentStyles.Left | PELMETRARichTextBoxAlignmentStyles.Center | PELMETRARichTextBoxAlignmentStyles.Right,
            PELMETRARichTextBoxFontStyles.Bold | PELMETRARichTextBoxFontStyles.Italic | PELMETRARichTextBoxFontStyles.Underline,
            PELMETRARichTextBoxExtendedStyles.None);

         this.RaisePELMETRARequestForGUICapabilities(this, yArgs);

         this.PELMETRASetGUICapabilities(yArgs.AvaliableGUIElements, yArgs.AvaliableMenuElements, yArgs.AvaliableExtendedMenuElements, yArgs.AvaliableStatusElements, yArgs.AvailableSideBarElements, yArgs.AvailAbleAlignmentStyles, yArgs.AvailAbleFontStyles, yArgs.AvailAbleExtendedStyles);
         this.PELMETRASetAvailableFontNamesAllSystem();
         this.PELMETRASetAvailableFontSizesAllSystem();
      }

      /// <summary>
      /// Only a handler that sets Handled decides the result; without one, the fallback describes a
      /// 210 by 297 mm page with 20 mm margins on all sides and Arial 10 as default font.
      /// </summary>
      protected virtual PELMETRADocumentInformation OnPELMETRARequestDefaultDocumentInformation()
      {
         PELMETRADocumentInformation yInfo;
         PELMETRADocumentInformationEventArgs yArgs = new PELMETRADocumentInformationEventArgs();
         this.RaisePELMETRARequestDefaultDocumentInformation(this, yArgs);
         if (yArgs.Handled)
         {
            yInfo = yArgs.DocumentInformation;
         }
         else
         {
            yInfo = new PELMETRADocumentInformation();
            yInfo.PaperHeight = 297f;
            yInfo.PaperWidth = 210f;
            yInfo.LeftMargin = 20f;
            yInfo.RightMargin = 20f;
            yInfo.TopMargin = 20f;
            yInfo.BottomMargin = 20f;
            yInfo.DefaultFont = new PELMETRADocFont("Arial", 10);
         }
         return yInfo;
      }

      /// <summary>
      /// The base character set gets only the extra symbol characters listed here; subclasses can
      /// override this to allow others.
      /// </summary>
      protected virtual PELMETRADocumentCharset OnPELMETRARequestPELMETRADocumentCharset()
      {
         PELMETRADocumentCharset yCharset = new PELMETRADocumentCharset();
         yCharset.AddSymbolChars("<>=+|~^°§$`´@€");
         return yCharset;
      }

      #endregion //Request Methods

      #region - Events -

      /// <summary>
      /// Each key is a distinct object, so the Events list keeps the handlers of every event apart
      /// by reference identity.
      /// </summary>
      private object _eventKeyPELMETRARequestDefaultDocumentInformation = new object();
      private object _eventKeyPELMETRARequestAvailableDocumentTagList = new object();

      private object _eventKeyPELMETRATextChanged = new object();
      private object _eventKeyPELMETRASelectionChanged = new object();

      private object _eventKeyPELMETRADocumentTagBeforeInsert = new object();
      private object _eventKeyPELMETRADocumentTagAfterInsert = new object();

      private object _eventKeyPELMETRARequestDocumentMerger = new object();

      private object _eventKeyPELMETRADocumentTagAfterDelete = new object();
      private object _eventKeyPELMETRADocumentTagBeforeDelete = new object();

      private object _eventKeyPELMETRARequestDocumentTagDescriptor = new object();

      private object _eventKeyPELMETRARequestForGUICapabilities = new object();

      private object _eventKeyPELMETRACheckCharsetAsyncEnded = new object();

      private object _eventKeyPELMETRADocumentTagEditByName = new object();

      private object _eventKeyPELMETRAEventOccurred = new object();
      #endregion //Events

      #region - Steuerelemente Methods -

      /// <summary>
      /// Stellt sicher dass ein neue ausgeklappter Panel mit dem Namen vorhanden ist
      /// </summary>
      public void EnsureClientPanel(string yName)
      {
         // Looks the panel up by name among the side bar's controls, so calling this again for an
         // existing name changes nothing, and an unknown name does nothing either. The tag and
         // variable panels are created only when a tag context exists; otherwise nothing is added
         // and the side bar visibility is left as it is.
         E2KHCollapsibleGroupPanel panel = this.ctlSideBarRight.Controls[yName] as E2KHCollapsibleGroupPanel;

         if (panel == null)
         {
            switch (yName)
            {
               case NAME_SB_CHECKCHARSET:
               {
                  // The panel is built between PELMETRABeginInit and PELMETRAEndInit of the side
                  // bar and moved to child index 0 before the side bar is made visible.
                  this.ctlSideBarRight.PELMETRABeginInit();                  //begin without events tell we know user size
                  panel = new E2KHCollapsibleGroupPanel(PELMETRACollapsibleState.Collapsed, new Size(100, 100));
                  panel.Caption = "Dokument prüfen...";
                  panel.CaptionAlignment = ContentAlignment.MiddleLeft;
                  panel.Style = PELMETRACollapsiblePanelStyle.GroupPanel;
                  panel.Name = NAME_SB_CHECKCHARSET;
                  this.ctlCheckCharset = new PELMETRADocumentCheckCharsetControl(this);
                  panel.PELMETRAAddContentControl(this.ctlCheckCharset);
                  panel.Dock = DockStyle.Top;
                  this.ctlSideBarRight.Controls.Add(panel);
                  this.ctlSideBarRight.Controls.SetChildIndex(panel, 0);
                  this.ctlSideBarRight.PELMETRAEndInit();                      //end without events tell we know user size

                  this.ctlSideBarRight.Visible = true;

                  break;
               }
               // Document tags can be dragged into the text, so automatic drag and drop is enabled
               // in the box together with this panel.
               case NAME_SB_DOCUMENTTAGS:
               {
                  if (this._documentTagContext != null)
                  {
                     this.NativeRTFBox.EnableAutoDragDrop = true;

                     this.ctlSideBarRight.PELMETRABeginInit();                  //begin without events tell we know user size
                     panel = new E2KHCollapsibleGroupPanel(PELMETRACollapsibleState.Collapsed, new Size(100, 100));

                     panel.Caption = "Dokument-Variable...";
                     panel.CaptionAlignment = ContentAlignment.MiddleLeft;
                     panel.Style = PELMETRACollapsiblePanelStyle.GroupPanel;
                     panel.Name = NAME_SB_DOCUMENTTAGS;
                     this.ctlDocumentTags = new PELMETRADocumentTagSideBarControl(this);
                     panel.PELMETRAAddContentControl(this.ctlDocumentTags);
                     panel.Dock = DockStyle.Top;
                     this.ctlSideBarRight.Controls.Add(panel);
                     this.ctlSideBarRight.Controls.SetChildIndex(panel, 0);
                     this.ctlSideBarRight.PELMETRAEndInit();                      //end without events tell we know user size

                     this.ctlSideBarRight.Visible = true;
                  }
                  break;
               }
               // The variable panel shows the user defined variable collection of the tag context
               // and forwards its notifications through PELMETRAEventOccurred.
               case NAME_SB_UDVVARIABLES:
               {
                  if (this._documentTagContext != null)
                  {
                     this.NativeRTFBox.EnableAutoDragDrop = true;

                     this.ctlSideBarRight.PELMETRABeginInit();                  //begin without events tell we know user size
                     panel = new E2KHCollapsibleGroupPanel(PELMETRACollapsibleState.Collapsed, new Size(100, 100));

                     panel.Caption = "Benutzerdefiniert-Variable...";
                     panel.CaptionAlignment = ContentAlignment.MiddleLeft;
                     panel.Style = PELMETRACollapsiblePanelStyle.GroupPanel;
                     panel.Name = NAME_SB_UDVVARIABLES;
                     this.ctlUDVDefinitions = new E2KUDVDefinitionSideBarControl();
                     this.ctlUDVDefinitions.E2KUDVSetCollection(this._documentTagContext.UDVVariable);

                     this.ctlUDVDefinitions.PELMETRAEventOccurred += new PELMETRANotificationEventHandler(this.ctlUDVDefinitions_PELMETRAEventOccurred); ;

                     panel.PELMETRAAddContentControl(this.ctlUDVDefinitions);
                     panel.Dock = DockStyle.Top;
                     this.ctlSideBarRight.Controls.Add(panel);
                     this.ctlSideBarRight.Controls.SetChildIndex(panel, 0);
                     this.ctlSideBarRight.PELMETRAEndInit();                      //end without events tell we know user size

                     this.ctlSideBarRight.Visible = true;
                  }
                  break;
               }
               // The gendering control receives this instance and its _dataStoreID, and loads its
               // data only after it has been placed in the side bar.
               case NAME_SB_GENDERING:
               {
                  this.ctlSideBarRight.PELMETRABeginInit();             //begin without events tell we know user size
                  panel = new E2KHCollapsibleGroupPanel(PELMETRACollapsibleState.Collapsed, new Size(100, 100));

                  panel.Caption = "Gendern...";
                  panel.CaptionAlignment = ContentAlignment.MiddleLeft;
                  panel.Style = PELMETRACollapsiblePanelStyle.GroupPanel;
                  panel.Name = NAME_SB_GENDERING;
                  this.ctlGendering = new PELMETRAGenderingSideBarControl(this, this._dataStoreID);
                  panel.PELMETRAAddContentControl(this.ctlGendering);
                  panel.Dock = DockStyle.Top;
                  this.ctlSideBarRight.Controls.Add(panel);
                  this.ctlSideBarRight.Controls.SetChildIndex(panel, 0);
                  this.ctlSideBarRight.PELMETRAEndInit();               //end without events tell we know user size

                  this.ctlGendering.PELMETRAReadData();

                  this.ctlSideBarRight.Visible = true;
                  
                  break;
               }
            }
         }
      }

      /// <summary>
      /// Forwards the notification with the side bar control as sender instead of this control.
      /// </summary>
      private void ctlUDVDefinitions_PELMETRAEventOccurred(object sender, PELMETRANotificationEventArgs e)
      {
         this.RaisePELMETRAEventOccurred(sender, e);
      }

      /// <summary>
      /// liefert das RTF der RTF-Box
      /// </summary>
      public string GetNativeRTFText()
      {
         return this.rtfBox.Rtf;
      }

      /// <summary>
      /// liefert den reinen Text der RTF-Box
      /// </summary>
      public string GetNativPlainText()
      {
         return this.rtfBox.Text;
      }

      /// <summary>
      /// returns the native rtfbox
      /// </summary>
      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] //Kann nicht gewünscht sein, dass das Steuerelement das persistent macht
      public PELMETRARichTextBox NativeRTFBox
      {
         get { return this.rtfBox; }
      }

      /// <summary>
      /// Only stores the context. Side bar panels and menu items that depend on it appear only if
      /// it is set before OnLoad builds the GUI, or before PELMETRASetGUICapabilities is called
      /// again.
      /// </summary>
      public void PELMETRASetDocumentTagContext(PELMETRADocumentTagContext yDocumentTagContext)
      {
         this._documentTagContext = yDocumentTagContext;
      }

      /// <summary>
      /// setzt den DCF
      /// </summary>
      public void PELMETRASetDocument(PELMETRADocument yPELMETRADocument)
      {
         this.PELMETRASetDocument(yPELMETRADocument, false);
      }
      /// <summary>
      /// setzt den DCF
      /// </summary>
      public void PELMETRASetDocument(PELMETRADocument yPELMETRADocument, bool yReadOnly)
      {
         // The whole load runs inside one _uiEvents section. The order matters: the font cache and
         // box are cleared, the document is taken or created, the box's base font is set before
         // the RTF is loaded so text without its own font inherits it, then the RTF, text width
         // and protection follow, and only then read only state, toolbar refresh and padding.
         using (this._uiEvents.PushPopSection())
         {
            DateTime yStart = DateTime.Now;

            this._fontCache.Dispose();
            this.rtfBox.Clear();
            if (yPELMETRADocument != null)
            {
               //das Dokument muss für intern schon stimmen, sonst gibts bei SetDefaultFont Probleme, da RTF nicht oder falsch konvertiert wird!
               this._pelmetraDocument = yPELMETRADocument;

               //die allerdings kann wegen AltdatenImport noch gerichtet werden
               this._pelmetraDocument.EnsureDefaultFontExists();
            }
            else
            {
               //das hier wollen wir eigentlich alles nicht so gerne, es dürfte immer Daten geben, aber tja..
               this._pelmetraDocument = new PELMETRADocument(this.OnPELMETRARequestDefaultDocumentInformation());
               // A document created from default information also has its default font ensured,
               // just like a supplied one.
               this._pelmetraDocument.EnsureDefaultFontExists();
            }

            //DefaultFont direkt setzen - wegen Vererbung im RTF-Text, es muß aber ein lokaler clone bleiben
            this.rtfBox.Font = this._fontCache.GetFont(this._pelmetraDocument.DocumentInfo.DefaultFont);

            //Darstellung erstellen
            this.rtfBox.Rtf = this._pelmetraDocument.ToRTFText();

            //DefaultTextDimensions anzeigen - Linie am rechten Rand!
            this.rtfBox.SetTextDimensions(this._pelmetraDocument.DocumentInfo.TextWidthMM, 0);

            // Protection can only be applied after the RTF is loaded, because it searches the box
            // text for the markers.
            this.ShowDocumentTagsProtection();

            E2KGUIManager.DebugLog.AddIfActive("PELMETRADokument", "FormatierbarerText[{0}] SetPELMETRADocument() in {1:s\\.ffff} sec.", this.Name, DateTime.Now.Subtract(yStart));

            if (this.ReadOnly != yReadOnly)
            {
               this.ReadOnly = yReadOnly;
            }

            // Passing true moves keyboard focus into the box whenever a document is loaded.
            this.ShowControlsForCurrentSelectionAndFocus(true);
            this.ShowRtfBoxInTextDimensions();
         }
      }

      /// <summary>
      /// schreibt das RTF in den DCF
      /// </summary>
      public void PELMETRAWriteRTFTextToPELMETRADokument()
      {
         using (this._uiEvents.PushPopSection())
         {
            this.PELMETRADocument.ImportFromRTFText(this.rtfBox.Rtf, '«', '»');
         }
      }

      /// <summary>
      /// holt das RTF aus dem DCF
      /// </summary>
      public void PELMETRAReadRTFTextFromPELMETRADokument()
      {
         using (this._uiEvents.PushPopSection())
         {
            this.rtfBox.Rtf = this.PELMETRADocument.ToRTFText();
         }
      }

      /// <summary>
      /// übernimmt das RTF der RTF-Box in den DCF und baut die Darstellung neu auf
      /// </summary>
      private void SetRFTText(string yRTFText)
      {
         using (this._uiEvents.PushPopSection())
         {
            this.PELMETRADocument.ImportFromRTFText(this.rtfBox.Rtf, '«', '»');
            this.rtfBox.Rtf = this.PELMETRADocument.ToRTFText();
         }
      }

      #region Font

      /// <summary>
      /// holt verfügbare Schriftarten - initialisiert ComboBox im FontToolbar
      /// </summary>
      public void PELMETRASetAvailableFontNamesAllSystem()
      {
         if (this.tscmbFontName != null)
         {
            this.tscmbFontName.InitializeSystemFontNames();
         }
      }

      /// <summary>
      /// setzt explizit vorhandene Schriftarten aus vorhandenen System - FontNamesn
      /// </summary>
      public void PELMETRASetAvailableFontNames(params string[] yFontNames)
      {
         List<string> names = new List<string>();
         foreach (string fontName in yFontNames)
         {
            names.Add(fontName.Trim().ToUpperInvariant());
         }

         List<string> tmpFontFamilyNames = new List<string>();
         foreach (FontFamily tmpFamily in FontFamily.Families)
         {
            if (names.Contains(tmpFamily.Name.Trim().ToUpperInvariant()) && tmpFamily.IsStyleAvailable(FontStyle.Regular))
            {
               tmpFontFamilyNames.Add(tmpFamily.Name);
            }
         }

         if (this.tscmbFontName != null)
         {
            this.tscmbFontName.SetFontNames(tmpFontFamilyNames);
         }
      }

      /// <summary>
      /// holt verfügbare Schriftgrößen  - initialisiert ComboBox im FontToolbar
      /// </summary>
      public void PELMETRASetAvailableFontSizes(params int[] yFontSizes)
      {
         // The combo exists only when the font size combo was enabled in the GUI capabilities.
         if (this.tscmbFontSize != null)
         {
            this.tscmbFontSize.SetFontSizes(yFontSizes);
         }
      }

      /// <summary>
      /// holt verfügbare Schriftgrößen  - initialisiert ComboBox im FontToolbar
      /// </summary>
      public void PELMETRASetAvailableFontSizesAllSystem()
      {
         if (this.tscmbFontSize != null)
         {
            this.tscmbFontSize.InitializeSystemSizes();
         }
      }

      #endregion  //Font

      /// <summary>
      /// schaltet die GUI - Elemente je nach Parametern ab
      /// </summary>
      public void PELMETRASetGUICapabilities(PELMETRADocumentGUIAvailableElements yAvailableGUIElements, PELMETRADocumentMenuAvailableElements yAvailableMenuElements, PELMETRADocumentMenuExtendedElements yExtendedMenuElements, PELMETRADocumentStatusAvailableElements yAvailableStatusElements, PELMETRADocumentSideBarElements yAvailableSideBarElements, PELMETRARichTextBoxAlignmentStyles yAligmentStyles, PELMETRARichTextBoxFontStyles yFontStyles, PELMETRARichTextBoxExtendedStyles yExtendedStyles)
      {
         this._config.PELMETRASetGUICapabilities(yAvailableGUIElements, yAvailableMenuElements, yExtendedMenuElements, yAvailableStatusElements, yAvailableSideBarElements, yAligmentStyles, yFontStyles, yExtendedStyles);

         //damit kein Aufbau, bei Settings erfolgt, dies ist gerade im Designer ein NoGo
         try
         {
            this.SuspendLayout();
            {
               //Menu
               this.tsDocument.Visible = this.PELMETRAConfig.PELMETRACanMenuStrip();
               // The context menu availability is also taken from the configuration, so disabling
               // it hides the edit menu in the box.
               this.ssDocument.Visible = this.PELMETRAConfig.PELMETRACanStatusStrip();
               this._editContextMenu.Available = this.PELMETRAConfig.PELMETRACanContextMenu();

               //ToolStreipitems in der richtigen Reihenfolge aufbauen..
               this.tsDocument.Items.Clear();
               {
                  //Font
                  if (this.PELMETRAConfig.PELMETRACanFontDialog())
                  {
                     // The toolbar items are cleared above, then added in a fixed order: font
                     // controls, markdown headers, alignment, font styles, bullets, colors,
                     // special characters, edit region and tag protection.
                     this.tsbFontDialog = new PELMETRAFontDialogToolStripButton("tsbFontDialog");
                     this.tsbFontDialog.FontSelected += new PELMETRAFontSelectionEventHandler(this.tsbFontDialog_FontSelected);
                     this.tsDocument.Items.Add(this.tsbFontDialog);
                  }
                  if (this.PELMETRAConfig.PELMETRACanFontNameCombo())
                  {
                     this.tscmbFontName = new PELMETRAFontNameToolStripComboBox();
                     this.tscmbFontName.FontSelected += new PELMETRAStringSelectedEventHandler(this.tscmbFontName_FontSelected);
                     this.tsDocument.Items.Add(this.tscmbFontName);
                  }
                  if (this.PELMETRAConfig.PELMETRACanFontSizeCombo())
                  {
                     this.tscmbFontSize = new PELMETRAFontSizeToolStripComboBox();
                     this.tscmbFontSize.FontSizeSelected += new PELMETRAIntSelectedEventHandler(this.tscmbFontSize_FontSizeSelected);
                     this.tsDocument.Items.Add(this.tscmbFontSize);
                  }
                  if (this.PELMETRAConfig.PELMETRACanFontSizeButtons())
                  {
                     // These buttons are built from items of the format menu, the same items whose
                     // names _formatContextMenu_PELMETRAHandleMenuOperation switches on.
                     this.tsDocument.Items.Add(this._formatContextMenu.biFontIncrease.PELMETRACreateToolStripButton(ToolStripItemDisplayStyle.Image, PELMETRASeparator.No));
                     this.tsDocument.Items.Add(this._formatContextMenu.biFontDecrease.PELMETRACreateToolStripButton(ToolStripItemDisplayStyle.Image, PELMETRASeparator.No));
                  }
                  if (this.PELMETRAConfig.PELMETRACanMarkDown())
                  {
                     // The names MARKDOWN_HEADER1 and MARKDOWN_HEADER2 are the keys
                     // ShowControlsForCurrentSelectionAndFocus uses to check these buttons.
                     this.tsb_ContextHeader1 = new PELMETRAToolStripButton("MARKDOWN_HEADER1", "H1", ToolStripItemDisplayStyle.Text, "", "Header One");
                     this.tsb_ContextHeader1.Click += new System.EventHandler(tsb_ContextHeader1_Click);
                     this.tsDocument.Items.Add(this.tsb_ContextHeader1);

                     this.tsb_ContextHeader2 = new PELMETRAToolStripButton("MARKDOWN_HEADER2", "H2", ToolStripItemDisplayStyle.Text, "", "Header Two");
                     this.tsb_ContextHeader2.Click += new System.EventHandler(tsb_ContextHeader2_Click);
                     this.tsDocument.Items.Add(this.tsb_ContextHeader2);
                  }
                  if (this.PELMETRAConfig.PELMETRACanFormatButtons())
                  {
                     // The separator is added only when something precedes it and the alignment
                     // set is more than left alone; with only left alignment available the left
                     // button follows the earlier items directly.
                     if (this.tsDocument.Items.Count > 0 && this.PELMETRAConfig.AvailAbleAlignmentStyles != PELMETRARichTextBoxAlignmentStyles.Left)
                     {
                        this.tsDocument.PELMETRAAddSeparator("s1");
                     }
                     if (this.PELMETRAConfig.PELMETRACanAlignLeft())
                     {
                        this.tsDocument.Items.Add(this._formatContextMenu.biAlignLeft.PELMETRACreateToolStripButton(ToolStripItemDisplayStyle.Image, PELMETRASeparator.No));
                     }
                     if (this.PELMETRAConfig.PELMETRACanAlignCenter())
                     {
                        this.tsDocument.Items.Add(this._formatContextMenu.biAlignCenter.PELMETRACreateToolStripButton(ToolStripItemDisplayStyle.Image, PELMETRASeparator.No));
                     }
                     if (this.PELMETRAConfig.PELMETRACanAlignRight())
                     {
                        this.tsDocument.Items.Add(this._formatContextMenu.biAlignRight.PELMETRACreateToolStripButton(ToolStripItemDisplayStyle.Image, PELMETRASeparator.No));
                     }
                     if (this.PELMETRAConfig.PELMETRACanAlignJustify())
                     {
                        this.tsDocument.Items.Add(this._formatContextMenu.biAlignJustify.PELMETRACreateToolStripButton(ToolStripItemDisplayStyle.Image, PELMETRASeparator.No));
                     }

                     // A second separator precedes the font style buttons when any font style is
                     // enabled and the toolbar is not empty.
                     if (this.tsDocument.Items.Count > 0 && this.PELMETRAConfig.AvailAbleFontStyles != PELMETRARichTextBoxFontStyles.None)
                     {
                        this.tsDocument.PELMETRAAddSeparator("s2");
                     }
                     if (this.PELMETRAConfig.PELMETRACanBold())
                     {
                        this.tsDocument.Items.Add(this._formatContextMenu.biFontBold.PELMETRACreateToolStripButton(ToolStripItemDisplayStyle.Image, PELMETRASeparator.No));
                     }
                     if (this.PELMETRAConfig.PELMETRACanItalics())
                     {
                        this.tsDocument.Items.Add(this._formatContextMenu.biFontItalic.PELMETRACreateToolStripButton(ToolStripItemDisplayStyle.Image, PELMETRASeparator.No));
                     }
                     if (this.PELMETRAConfig.PELMETRACanUnderline())
                     {
                        this.tsDocument.Items.Add(this._formatContextMenu.biFontUnderline.PELMETRACreateToolStripButton(ToolStripItemDisplayStyle.Image, PELMETRASeparator.No));
                     }
                     if (this.PELMETRAConfig.PELMETRACanStrikeout())
                     {
                        this.tsDocument.Items.Add(this._formatContextMenu.biFontStrikeout.PELMETRACreateToolStripButton(ToolStripItemDisplayStyle.Image, PELMETRASeparator.No));
                     }
                     if (this.PELMETRAConfig.PELMETRACanSubscript())
                     {
                        this.tsDocument.Items.Add(this._formatContextMenu.biFontSubscript.PELMETRACreateToolStripButton(ToolStripItemDisplayStyle.Image, PELMETRASeparator.No));
                     }
                     if (this.PELMETRAConfig.PELMETRACanSuperscript())
                     {
                        this.tsDocument.Items.Add(this._formatContextMenu.biFontSuperscript.PELMETRACreateToolStripButton(ToolStripItemDisplayStyle.Image, PELMETRASeparator.No));
                     }
                  }
                  if (this.PELMETRAConfig.PELMETRACanBullets())
                  {
                     this.tsDocument.PELMETRAAddSeparator("s3");
                     // The split button's main part toggles a plain bullet list; its drop down
                     // offers other bullet settings, read from the current selection when it
                     // opens.
                     this.tssbBullets = new PELMETRADocumentBulletInfoSplitButton();
                     this.tssbBullets.DropDownOpening += new EventHandler(this.tssbBullets_DropDownOpening);
                     this.tssbBullets.DropDownClosed += new EventHandler(this.tssb_DropDownClosed);
                     this.tssbBullets.BulletInfoChanged += new PELMETRARichTextBoxBulletInfoEventHandler(this.tssbBullets_BulletInfoChanged);
                     this.tssbBullets.ButtonClick += new EventHandler(this.tssbBullets_ButtonClick);
                     this.tsDocument.PELMETRAAddItem(this.tssbBullets);
                  }
                  if (this.PELMETRAConfig.PELMETRACanBackColor())
                  {
                     this.tssbBackColor = new PELMETRADocumentBackColorSplitButton();
                     this.tssbBackColor.DropDownOpening += new EventHandler(this.tssbBackColor_DropDownOpening);
                     this.tssbBackColor.DropDownClosed += new EventHandler(this.tssb_DropDownClosed);
                     this.tssbBackColor.SelectedColorChanged += new PELMETRAColorSelectedEventHandler(this.tssbBackColor_SelectedColorChanged);
                     this.tssbBackColor.ButtonClick += new System.EventHandler(this.tssbBackColor_ButtonClick);
                     this.tsDocument.PELMETRAAddItem(this.tssbBackColor);
                  }
                  if (this.PELMETRAConfig.PELMETRACanForeColor())
                  {
                     this.tssbForeColor = new PELMETRADocumentForeColorSplitButton();
                     this.tssbForeColor.DropDownOpening += new EventHandler(this.tssbForeColor_DropDownOpening);
                     this.tssbForeColor.DropDownClosed += new EventHandler(this.tssb_DropDownClosed);
                     this.tssbForeColor.SelectedColorChanged += new PELMETRAColorSelectedEventHandler(this.tssbForeColor_SelectedColorChanged);
                     this.tssbForeColor.ButtonClick += new EventHandler(this.tssbForeColor_ButtonClick);
                     this.tsDocument.PELMETRAAddItem(this.tssbForeColor);
                  }
                  // This separator and the special characters button are added whatever the
                  // configuration says.
                  this.tsDocument.PELMETRAAddSeparator("s3");

                  this.tsDocument.Items.Add(this._formatContextMenu.biShowSpecialChars.PELMETRACreateToolStripButton(ToolStripItemDisplayStyle.Image, PELMETRASeparator.No));

                  if (this.PELMETRAConfig.PELMETRACanEditRegion())
                  {
                     // Each of the four drop down items carries its margin style in Tag; the click
                     // handler casts Tag back, and the opening handler checks the item whose Tag
                     // matches the box's current style.
                     this.tsddEditRegion = new PELMETRAToolStripDropDownButton("tsddEditRegion", "Ansichtsbereich", ToolStripItemDisplayStyle.Image, PELMETRAImageNames.VIEW.NonEditRegion, "");

                     this.tsddEditRegion.DropDownOpening += new EventHandler(this.tsddEditRegion_DropDownOpening);
                     this.tsddEditRegion.DropDownAddItem("None", "Kein Rand", "", "Kein Rand/Textbreite verwenden").Tag = PELMETRARichTextBoxRightMarginStyle.None;
                     this.tsddEditRegion.DropDownAddItem("UseTextWidth", "An Textbreite umbrechen", "", "").Tag = PELMETRARichTextBoxRightMarginStyle.UseTextWidth;
                     this.tsddEditRegion.DropDownAddItem("UseNonEditBorder", "Textbreite durch Linie zeigen", "", "").Tag = PELMETRARichTextBoxRightMarginStyle.UseTextWidthNonEditBorder;
                     this.tsddEditRegion.DropDownAddItem("UseNonEditRegion", "Textbreite durch Schattierung zeigen", "", "").Tag = PELMETRARichTextBoxRightMarginStyle.UseTextWidthNonEditRegion;
                     this.tsddEditRegion.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.tsddEditRegion_DropDownItemClicked);

                     this.tsddEditRegion.Alignment = ToolStripItemAlignment.Right;
                     this.tsDocument.PELMETRAAddItem(tsddEditRegion);
                  }
                  if (this.PELMETRAConfig.PELMETRACanDocumentTags())
                  {
                     // Reuses the protect item of the edit menu, so the toolbar button and the
                     // menu item trigger the same operation.
                     ToolStripItem mnu = this.biProtectTags.PELMETRACreateToolStripButton(ToolStripItemDisplayStyle.Image, this.biProtectTags.HasDropDownItems, ToolStripItemAlignment.Right, PELMETRASeparator.No);
                     this.tsDocument.Items.Add(mnu);
                  }
               } //Menu Items

               //.SideBarRight
               {
                  // Set whenever one of the panels is requested, even when EnsureClientPanel adds
                  // nothing because no tag context exists; only when no panel is requested is the
                  // side bar hidden.
                  bool yAddSizeable = false;

                  //status
                  if (this.PELMETRAConfig.PELMETRACanCheckCharset())
                  {
                     this.EnsureClientPanel(NAME_SB_CHECKCHARSET);
                     yAddSizeable = true;
                  }
                  if (this.PELMETRAConfig.PELMETRACanUDVVariable())
                  {
                     this.EnsureClientPanel(NAME_SB_UDVVARIABLES);
                     yAddSizeable = true;
                  }
                  if (this.PELMETRAConfig.PELMETRACanDocumentTags())
                  {
                     this.EnsureClientPanel(NAME_SB_DOCUMENTTAGS);
                     yAddSizeable = true;
                  }
                  if (this.PELMETRAConfig.PELMETRACanGendering())
                  {
                     this.EnsureClientPanel(NAME_SB_GENDERING);
                     yAddSizeable = true;
                  }

                  if (yAddSizeable)
                  {
                     this.ApplySideBarUserSettings();
                  }
                  else
                  {
                     this.ctlSideBarRight.Visible = false;
                  }
               }

               //.ssDocument
               {
                  // Each status label is shown or hidden by its own capability; line and column
                  // share one flag, and so do the three lock indicators.
                  this.ssDocument.tsslText.Visible = this.PELMETRAConfig.PELMETRACanStatusText();

                  this.ssDocument.tsslLine.Visible = this.PELMETRAConfig.PELMETRACanStatusCaretPosition();
                  this.ssDocument.tsslColumn.Visible = this.PELMETRAConfig.PELMETRACanStatusCaretPosition();

                  this.ssDocument.tsslCapsLock.Visible = this.PELMETRAConfig.PELMETRACanStatusLockStatus();
                  this.ssDocument.tsslNumLock.Visible = this.PELMETRAConfig.PELMETRACanStatusLockStatus();
                  this.ssDocument.tsslInsert.Visible = this.PELMETRAConfig.PELMETRACanStatusLockStatus();

                  this.ssDocument.tsslTextWidth.Visible = this.PELMETRAConfig.PELMETRACanStatusTextWidth();

                  this.ssDocument.tssbZoom.Visible = this.PELMETRAConfig.PELMETRACanStatusZoomFactor();
               }

               //.rtfBox
               this.tsDocument.Enabled = !this.ReadOnly;
               // The toolbar follows ReadOnly directly, since OnReadOnlyChanged does nothing until
               // the handle exists.
               this.rtfBox.Visible = true;
            }
         }
         finally
         {
            this.ResumeLayout();
         }
      }

      #endregion //Steuerelement Methods

      #region - Event Handling -

      #region  -> ToolBar

      /// <summary>
      /// Switches between a plain bullet list and no bullets; any other bullet type is replaced by
      /// plain bullets.
      /// </summary>
      private void tsb_UnSortedList_Click(object sender, EventArgs e)
      {
         if (this.NativeRTFBox.SelectionBulletInfo.BulletType == PELMETRARichTextBoxBulletType.Bullet)
         {
            this.NativeRTFBox.SelectionBulletInfo = PELMETRARichTextBoxBulletInfo.NoBullet;
         }
         else
         {
            this.NativeRTFBox.SelectionBulletInfo = new PELMETRARichTextBoxBulletInfo(PELMETRARichTextBoxBulletType.Bullet);
         }
      }

      /// <summary>
      /// Switches between a numbered list and no bullets; any other bullet type is replaced by
      /// numbering.
      /// </summary>
      private void tsb_SortedList_Click(object sender, EventArgs e)
      {
         if (this.NativeRTFBox.SelectionBulletInfo.BulletType == PELMETRARichTextBoxBulletType.Number)
         {
            this.NativeRTFBox.SelectionBulletInfo = PELMETRARichTextBoxBulletInfo.NoBullet;
         }
         else
         {
            this.NativeRTFBox.SelectionBulletInfo = new PELMETRARichTextBoxBulletInfo(PELMETRARichTextBoxBulletType.Number, PELMETRARichTextBoxNumberStyle.Number);
         }
      }

      /// <summary>
      /// With text in the box the header font is toggled character by character on the caret's
      /// line; with an empty box only the font for new typing is switched. The toolbar is refreshed
      /// with focus and a data change is reported.
      /// </summary>
      private void tsb_ContextHeader1_Click(object sender, EventArgs e)
      {
         if (this.FontMarkDownHeader1 != null)
         {
            //Call Shorten for rtf first char
            if (this.rtfBox.Text.Length > 0)
            {
               this.MarkdownChangeHeaderStyle(this.FontMarkDownHeader1);
            }
            else
            {
               this.MarkdownChangeHeaderStyleByStart(this.FontMarkDownHeader1);
            }
            this.ShowControlsForCurrentSelectionAndFocus(true);
            this.OnPELMETRAEventDataChanged();
         }
      }

      /// <summary>
      /// Same steps as the H1 handler, with the second header font.
      /// </summary>
      private void tsb_ContextHeader2_Click(object sender, EventArgs e)
      {
         if (this.FontMarkDownHeader2 != null)
         {
            //Call Shorten for rtf first char
            if (this.rtfBox.Text.Length > 0)
            {
               this.MarkdownChangeHeaderStyle(this.FontMarkDownHeader2);
            }
            else
            {
               this.MarkdownChangeHeaderStyleByStart(this.FontMarkDownHeader2);
            }

            this.ShowControlsForCurrentSelectionAndFocus(true);
            this.OnPELMETRAEventDataChanged();
         }
      }

      /// <summary>
      /// The decision looks at font size only: if the selection font already has the header's size,
      /// the box's default name and size are restored; otherwise the whole header font is used.
      /// With a header size of 16, a selection at 16 points goes back to the default and one at 10
      /// points becomes the header font. In the first case the current style is kept.
      /// </summary>
      private void MarkdownChangeHeaderStyleByStart(PELMETRAFontInfo yHeaderFontInfo)
      {
         //aktueller SelectionFont
         PELMETRAFontInfo yTempFontInfo = new PELMETRAFontInfo(this.rtfBox.SelectionFont);

         //ist der eintrittsFont=FontHeader1, dann wieder richtig
         if (yTempFontInfo.Size == yHeaderFontInfo.Size)
         {
            this.rtfBox.SelectionFont = this._fontCache.GetFont(this.DefaultFontInfo.Name, PELMETRAFontInfo.GetIntSize(this.DefaultFontInfo.Size), yTempFontInfo.Style);
         }
         else
         {
            this.rtfBox.SelectionFont = this._fontCache.GetFont(yHeaderFontInfo);
         }
      }

      /// <summary>
      /// Every character of the caret's line is selected on its own and toggled by its own size, so
      /// on a mixed line characters at header size go back to the default while all others become
      /// header sized, each keeping its style. Redrawing is suspended for the loop and resumed in
      /// the finally block.
      /// </summary>
      private void MarkdownChangeHeaderStyle(PELMETRAFontInfo yHeaderFontInfo)
      {
         try
         {
            this.rtfBox.BeginUpdate();

            int yCurrentIndex = this.rtfBox.SelectionStart;
            string yText = this.rtfBox.Text;
            // The line number is the number of line breaks before the caret. For "ab\ncd" with the
            // caret at 4, "ab\nc" splits into two parts, so the line is 1, and the line starts
            // after the last break before the caret, at 3.
            int yCurrentLine = yText.Substring(0, yCurrentIndex).Split('\n').Length - 1;
            int yFirstCharIndex = (yCurrentIndex > 0) ? yText.LastIndexOf('\n', yCurrentIndex - 1) + 1 : 0;
            // Lines is indexed by logical line, so the line index and start are taken from the
            // line breaks in the text, not from wrapped display lines.
            int yLineLength = this.rtfBox.Lines[yCurrentLine].Length;
            // Single characters are selected, so an empty line runs the loop zero times and
            // nothing changes.
            int ySelectLength = 1;

            for (int i = 0; i < yLineLength; i++)
            {
               this.rtfBox.Select(i + yFirstCharIndex, ySelectLength);

               //aktueller SelectionFont
               PELMETRAFontInfo yTempFontInfo = new PELMETRAFontInfo(this.rtfBox.SelectionFont);

               //ist der eintrittsFont=FontHeader1, dann wieder richtig
               if (yTempFontInfo.Size == yHeaderFontInfo.Size)
               {
                  this.rtfBox.SelectionFont = this._fontCache.GetFont(this.DefaultFontInfo.Name, PELMETRAFontInfo.GetIntSize(this.DefaultFontInfo.Size), yTempFontInfo.Style);
               }
               else
               {
                  this.rtfBox.SelectionFont = this._fontCache.GetFont(yHeaderFontInfo.Name, PELMETRAFontInfo.GetIntSize(yHeaderFontInfo.Size), yTempFontInfo.Style);
               }

               // The caret is left at the start of the line's last character rather than where it
               // was before the loop.
               this.rtfBox.DeselectAll();
            }
         }
         finally
         {
            this.rtfBox.EndUpdate();
         }
      }

      #endregion

      #region - komplette UI -

      /// <summary>
      /// An expanded side bar also gets its width from the user settings; a collapsed one keeps its
      /// width.
      /// </summary>
      private void ApplySideBarUserSettings()
      {
         if (this._userSettings.SideBarExpanded)
         {
            this.ctlSideBarRight.PELMETRAShowPanel(PELMETRACollapsibleState.Expanded);
            this.ShowSideBarWidthByUserSettings();
         }
         else
         {
            this.ctlSideBarRight.PELMETRAShowPanel(PELMETRACollapsibleState.Collapsed);
         }
      }

      /// <summary>
      /// Takes the width from the user setting style, then caps it at half the control width and
      /// raises it to at least SIDEBAR_MINIMUM_WIDTH. With a control width of 1000 and 30 percent,
      /// 300 stays 300; with a width of 200 and a fixed 400, the cap gives 100 and the minimum
      /// raises it to 150, so the minimum wins over the cap. A style not listed leaves 0, which
      /// becomes 150.
      /// </summary>
      private void ShowSideBarWidthByUserSettings()
      {
         if (this.ctlSideBarRight.IsExpanded)
         {
            int ySidebarWith = 0;
            switch (this._userSettings.SideBarSizeStyle)
            {
               case PELMETRADocumentSidebarSizeStyle.DocumentDimension:
                  // Gives the side bar whatever the control width leaves after the width the box
                  // needs for the document dimensions.
                  ySidebarWith = this.Width - (this.NativeRTFBox).PELMETRAGetOverallWidthUsingDocumentDimensions();
                  break;
               case PELMETRADocumentSidebarSizeStyle.Percentage:
                  // Integer arithmetic, so the result is truncated: 999 pixels at 25 percent give
                  // 249.
                  ySidebarWith = this.Width * this._userSettings.SideBarUserWidthPercent / 100;
                  break;
               case PELMETRADocumentSidebarSizeStyle.FixedWidth:
                  ySidebarWith = this._userSettings.SideBarUserWidthPixels;
                  break;
            }
            ySidebarWith = Math.Min(ySidebarWith, (this.Width / 2));
            ySidebarWith = Math.Max(ySidebarWith, SIDEBAR_MINIMUM_WIDTH);

            this.ctlSideBarRight.Width = ySidebarWith;
         }
      }

      #endregion

      #region - edit -

      private void tsddEditRegion_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
      {
         // The style is read from the Tag the item was given when the drop down was built; the box
         // is repainted so the margin display changes at once.
         this.NativeRTFBox.RightMarginStyle = (PELMETRARichTextBoxRightMarginStyle)e.ClickedItem.Tag;
         this.NativeRTFBox.Invalidate();
      }

      /// <summary>
      /// Checks exactly the item whose Tag equals the box's current right margin style and unchecks
      /// the others.
      /// </summary>
      private void tsddEditRegion_DropDownOpening(object sender, EventArgs e)
      {
         foreach (ToolStripMenuItem item in this.tsddEditRegion.DropDownItems)
         {
            item.Checked = (this.NativeRTFBox.RightMarginStyle == (PELMETRARichTextBoxRightMarginStyle)item.Tag);
         }
      }
      #endregion     //-SelectionProperty

      #region - SplitButton Event Handlers -

      //darf dort beim öffnen nicht manipuliert werden, weil buggi von ms, deshalb auf click eingeklinkt
      private void tssb_DropDownClosed(object sender, EventArgs e)
      {
         // Returns focus to the box and refreshes the toolbar once a color or bullet drop down has
         // closed.
         this.ShowControlsForCurrentSelectionAndFocus(true);
      }

      /// <summary>
      /// The main part of the button resets the back color of the selection to the window color; a
      /// color picked from the drop down is handled by SelectedColorChanged.
      /// </summary>
      private void tssbBackColor_ButtonClick(object sender, EventArgs e)
      {
         this.NativeRTFBox.SelectionBackColor = SystemColors.Window;
      }

      private void tssbBackColor_SelectedColorChanged(object sender, PELMETRAColorSelectedEventArgs e)
      {
         this.NativeRTFBox.SelectionBackColor = e.Color;
      }

      /// <summary>
      /// Shows the selection's back color as the preselected color when the drop down opens.
      /// </summary>
      private void tssbBackColor_DropDownOpening(object sender, EventArgs e)
      {
         this.tssbBackColor.ReadSelectedColor(this.NativeRTFBox.SelectionBackColor);
      }

      /// <summary>
      /// The main part resets the text color of the selection to the window text color.
      /// </summary>
      private void tssbForeColor_ButtonClick(object sender, EventArgs e)
      {
         this.NativeRTFBox.SelectionColor = SystemColors.WindowText;
      }

      private void tssbForeColor_SelectedColorChanged(object sender, PELMETRAColorSelectedEventArgs e)
      {
         this.NativeRTFBox.SelectionColor = e.Color;
      }

      private void tssbForeColor_DropDownOpening(object sender, EventArgs e)
      {
         this.tssbForeColor.ReadSelectedColor(this.NativeRTFBox.SelectionColor);
      }

      private void tssbBullets_DropDownOpening(object sender, EventArgs e)
      {
         this.tssbBullets.ReadSelectedBulletInfo(this.NativeRTFBox.SelectionBulletInfo);
      }

      /// <summary>
      /// Toggles only between no bullets and plain bullets; a selection with any other bullet type
      /// is left unchanged.
      /// </summary>
      private void tssbBullets_ButtonClick(object sender, EventArgs e)
      {
         switch (this.NativeRTFBox.SelectionBulletInfo.BulletType)
         {
            case PELMETRARichTextBoxBulletType.None:

               this.NativeRTFBox.SelectionBulletInfo = new PELMETRARichTextBoxBulletInfo(PELMETRARichTextBoxBulletType.Bullet);
               break;

            case PELMETRARichTextBoxBulletType.Bullet:

               this.NativeRTFBox.SelectionBulletInfo = PELMETRARichTextBoxBulletInfo.NoBullet;
               break;
         }
      }

      private void tssbBullets_BulletInfoChanged(object sender, PELMETRARichTextBoxBulletInfoEventArgs e)
      {
         this.NativeRTFBox.SelectionBulletInfo = e.BulletInfo;
      }

      #endregion


      public PELMETRACaretPosition PELMETRAGetCaretPositionAtCharOffset(int yOffset)
      {
         return this.rtfBox.PELMETRAGetCaretPositionAtCharOffset(yOffset);
      }

      /// <summary>
      /// Does nothing for an empty name. With a tag context the descriptor is looked up there;
      /// without one the host is asked through PELMETRARequestDocumentTagDescriptor. In both cases
      /// protection is removed before the selection is deleted, since protected text rejects
      /// changes, and is applied again afterwards. An unknown name only produces a status message
      /// with the name between markers.
      /// </summary>
      public void PELMETRAReplaceSelectedTextWithTagName(string yTagNamePlain)
      {
         if (yTagNamePlain != String.Empty)
         {
            if (this._documentTagContext != null)
            {
               bool yProtect = this.TagsProtectionActive;
               if (yProtect)
               {
                  //an den Tags befindliche Protection-markers erstmal aufheben, sonst wird das evtl. nicht gefunden
                  this.SetProtectedSectionsUnProtected();
               }

               //Evtl. vorhandene Selection löschen..
               this.rtfBox.SelectedText = "";

               // MergeTag false makes InsertPELMETRADocumentTagAtCurrentPosition skip any merger
               // and pass null to SetContentAndType.
               PELMETRADocumentTagSelectedEventArgs c = new PELMETRADocumentTagSelectedEventArgs();
               c.MergeTag = false;

               // The second argument of the lookup is passed as null.
               c.TagDescriptor = this._documentTagContext.PELMETRAGetTagDescriptor(yTagNamePlain, null);
               if (c.TagDescriptor != null)
               {
                  this.InsertPELMETRADocumentTagAtCurrentPosition(c);
                  if (yProtect)
                  {
                     this.SetProtectedSectionsProtected();
                  }
                  // InsertPELMETRADocumentTagAtCurrentPosition already raises this event, so on
                  // this path it fires twice for one insert.
                  this.RaisePELMETRADocumentTagAfterInsert(this, c);
               }
               else
               {
                  if (yProtect)
                  {
                     this.SetProtectedSectionsProtected();
                  }
                  this.PELMETRAShowStatusMessage(String.Format("Die Variable: {0} ist nicht bekannt!", PELMETRADocumentTagDescriptor.HullTagName(yTagNamePlain)));
               }
            }
            else
            {
               // Without a context the host must both resolve the name and set Handled; otherwise
               // the name counts as unknown.
               PELMETRADocumentTagGetDescriptorEventArgs d = new PELMETRADocumentTagGetDescriptorEventArgs(yTagNamePlain);
               this.RaisePELMETRARequestDocumentTagDescriptor(this, d);
               if (d.Handled)
               {
                  PELMETRADocumentTagSelectedEventArgs yArgs2 = new PELMETRADocumentTagSelectedEventArgs();
                  yArgs2.MergeTag = false;
                  yArgs2.TagDescriptor = d.Descriptor;
                  // Handlers see BeforeInsert here and again inside
                  // InsertPELMETRADocumentTagAtCurrentPosition with the same argument object; a
                  // Cancel set now stops everything before the selection is deleted.
                  this.RaisePELMETRADocumentTagBeforeInsert(this, yArgs2);
                  if (!yArgs2.Cancel)
                  {
                     bool yProtect = this.TagsProtectionActive;
                     if (yProtect)
                     {
                        //an den Tags befindliche Protection-markers erstmal aufheben, sonst wird das evtl. nicht gefunden
                        this.SetProtectedSectionsUnProtected();
                     }

                     //Evtl. vorhandene Selection löschen..
                     this.rtfBox.SelectedText = "";

                     // On this path the deletion of the selection is imported into the document
                     // before the tag is inserted.
                     this.PELMETRAWriteRTFTextToPELMETRADokument();
                     this.InsertPELMETRADocumentTagAtCurrentPosition(yArgs2);
                     if (yProtect)
                     {
                        this.SetProtectedSectionsProtected();
                     }

                     // As on the context path, InsertPELMETRADocumentTagAtCurrentPosition has
                     // already raised AfterInsert once with these arguments.
                     this.RaisePELMETRADocumentTagAfterInsert(this, yArgs2);
                  }
               }
               else
               {
                  this.PELMETRAShowStatusMessage(String.Format("Die Variable: {0} ist nicht bekannt!", d.TagNameHulled));
               }
            }
         }
      }

      /// <summary>
      /// PELMETRAGetSelectedDocumentTag with true selects the tag including both markers, so
      /// clearing SelectedText removes the whole tag. With a context, a known descriptor leads to
      /// the removal being reported to the context, a user defined variable is removed without that
      /// call, and anything else only gets a status message. Without a context the host resolves
      /// the name and may cancel through BeforeDelete.
      /// </summary>
      private void RemoveSelectedPELMETRADocumentTag()
      {
         string yTagName = this.PELMETRAGetSelectedDocumentTag(true);
         if (yTagName != String.Empty)
         {
            if (this._documentTagContext != null)
            {
               PELMETRADocumentTagSelectedEventArgs c = new PELMETRADocumentTagSelectedEventArgs();
               c.MergeTag = false;

               c.TagDescriptor = this._documentTagContext.PELMETRAGetTagDescriptor(yTagName, null);
               if (c.TagDescriptor != null)
               {
                  bool yProtect = this.TagsProtectionActive;
                  if (yProtect)
                  {
                     //an den Tags befindliche Protection-markers erstmal aufheben, sonst wird das evtl. nicht gefunden
                     this.SetProtectedSectionsUnProtected();
                  }

                  this.rtfBox.SelectedText = "";
                  this.PELMETRAWriteRTFTextToPELMETRADokument();
                  if (yProtect)
                  {
                     this.SetProtectedSectionsProtected();
                  }
                  // The context is told about the removed tag only after the document has been
                  // updated from the box.
                  this._documentTagContext.PELMETRAHandleRemoveTag(new string[] { yTagName });
                  this.RaisePELMETRADocumentTagAfterDelete(this, c);
               }
               else if (this._documentTagContext.UDVVariable.GetDefinitionByTagName(yTagName) != null)
               {
                  bool yProtect = this.TagsProtectionActive;
                  if (yProtect)
                  {
                     //an den Tags befindliche Protection-markers erstmal aufheben, sonst wird das evtl. nicht gefunden
                     this.SetProtectedSectionsUnProtected();
                  }

                  this.rtfBox.SelectedText = "";
                  this.PELMETRAWriteRTFTextToPELMETRADokument();
                  if (yProtect)
                  {
                     this.SetProtectedSectionsProtected();
                  }
                  // For a user defined variable c.TagDescriptor is null here, because the
                  // descriptor lookup above failed.
                  this.RaisePELMETRADocumentTagAfterDelete(this, c);
               }
               else
               {
                  this.PELMETRAShowStatusMessage(String.Format("Die Variable: {0} ist nicht bekannt!", PELMETRADocumentTagDescriptor.HullTagName(yTagName)));
               }
            }
            else
            {
               PELMETRADocumentTagGetDescriptorEventArgs c = new PELMETRADocumentTagGetDescriptorEventArgs(yTagName);
               this.RaisePELMETRARequestDocumentTagDescriptor(this, c);
               if (c.Handled)
               {
                  PELMETRADocumentTagSelectedEventArgs e = new PELMETRADocumentTagSelectedEventArgs();
                  // The arguments for the delete events are sent with MergeTag set to true.
                  e.MergeTag = true;
                  e.TagDescriptor = c.Descriptor;
                  this.RaisePELMETRADocumentTagBeforeDelete(this, e);
                  if (!e.Cancel)
                  {
                     bool yProtect = this.TagsProtectionActive;
                     if (yProtect)
                     {
                        //an den Tags befindliche Protection-markers erstmal aufheben, sonst wird das evtl. nicht gefunden
                        this.SetProtectedSectionsUnProtected();
                     }

                     this.rtfBox.SelectedText = "";
                     this.PELMETRAWriteRTFTextToPELMETRADokument();
                     if (yProtect)
                     {
                        this.SetProtectedSectionsProtected();
                     }

                     this.RaisePELMETRADocumentTagAfterDelete(this, e);
                  }
               }
               else
               {
                  this.PELMETRAShowStatusMessage(String.Format("Die Variable: {0} ist nicht bekannt!", c.TagNameHulled));
               }
            }
         }
      }

      /// <summary>
      /// Replaces the tag at the caret by its merged content. The context's tag sections and
      /// descriptors are rebuilt first if the context is dirty, so tags defined since the last
      /// setup are found. An unknown tag returns before the text is touched. Protection is not
      /// applied again in this method; InsertPELMETRADocumentTagAtCurrentPosition does that through
      /// ShowDocumentTagsProtection when the paste succeeds.
      /// </summary>
      private void MergeSelectedPELMETRADocumentTag()
      {
         string yTagName = this.PELMETRAGetSelectedDocumentTag(true);
         if (yTagName != String.Empty)
         {
            if (this._documentTagContext != null)
            {
               if(this._documentTagContext.IsDirty)
                  this._documentTagContext.PELMETRASetupTagSectionsAndDescriptors();

               PELMETRADocumentTagSelectedEventArgs yeArgs = new PELMETRADocumentTagSelectedEventArgs();
               yeArgs.MergeTag = true;
               yeArgs.TagDescriptor = this._documentTagContext.PELMETRAGetTagDescriptor(yTagName, null);
               if (yeArgs.TagDescriptor == null)
               {
                  this.PELMETRAShowStatusMessage(String.Format("Die Variable: {0} ist nicht bekannt!", PELMETRADocumentTagDescriptor.HullTagName(yTagName)));
                  return;
               }

               if (this.TagsProtectionActive)
               {
                  //an den Tags befindliche Protection-markers erstmal aufheben, sonst wird das evtl. nicht gefunden
                  this.SetProtectedSectionsUnProtected();
               }

               this.rtfBox.SelectedText = "";

               this.InsertPELMETRADocumentTagAtCurrentPosition(yeArgs);
            }
            else
            {
               PELMETRADocumentTagGetDescriptorEventArgs c = new PELMETRADocumentTagGetDescriptorEventArgs(yTagName);
               this.RaisePELMETRARequestDocumentTagDescriptor(this, c);
               if (c.Handled)
               {
                  if (this.TagsProtectionActive)
                  {
                     //an den Tags befindliche Protection-markers erstmal aufheben, sonst wird das evtl. nicht gefunden
                     this.SetProtectedSectionsUnProtected();
                  }
                  this.rtfBox.SelectedText = "";

                  PELMETRADocumentTagSelectedEventArgs e = new PELMETRADocumentTagSelectedEventArgs();
                  e.MergeTag = true;
                  e.TagDescriptor = c.Descriptor;
                  this.InsertPELMETRADocumentTagAtCurrentPosition(e);
               }
               else
               {
                  this.PELMETRAShowStatusMessage(String.Format("Die Variable: {0} ist nicht bekannt!", c.TagNameHulled));
               }
            }
         }
      }

      /// <summary>
      /// Runs BeforeInsert, builds the content descriptor, resolves merged content when MergeTag is
      /// set, pastes it, and then raises AfterInsert, even when the paste pasted nothing. Only a
      /// successful paste re-applies protection and imports the box into the document. Focus and
      /// toolbar are refreshed only when the arguments ask for it.
      /// </summary>
      internal void InsertPELMETRADocumentTagAtCurrentPosition(PELMETRADocumentTagSelectedEventArgs e)
      {
         this.RaisePELMETRADocumentTagBeforeInsert(this, e);
         if (!e.Cancel)
         {
            PELMETRADocumentTagContentDescriptor yContent = new PELMETRADocumentTagContentDescriptor(e.TagDescriptor);

            if (e.MergeTag)
            {
               if (this._documentTagContext != null)
               {
                  // The context picks the merger for this descriptor; when it returns null,
                  // SetContentAndType is not called and the content descriptor is pasted as it was
                  // constructed.
                  PELMETRADocMerger yTmpMerger = this._documentTagContext.PELMETRAGetDocMerger(e.TagDescriptor);

                  if (yTmpMerger != null)
                  {
                     object yContentValue = yTmpMerger.GetTagContent(e.TagDescriptor.TagNameHulled);
                     yContent.SetContentAndType(yContentValue);
                     // Content that could not be merged is reported in the status strip, and the
                     // paste below still runs with that content.
                     if (yContent.ContentType == PELMETRADocumentTagContentType.NoContent)
                     {
                        this.PELMETRAShowStatusMessage(String.Format("Variable: {0} konnte nicht umgewandelt werden!", yContent.TagName));
                     }
                  }
               }
               else
               {
                  // Without a context the host supplies the merger; when Handled stays false the
                  // content is pasted as constructed.
                  PELMETRADocumentTagsGetMergerEventArgs yArgs = new PELMETRADocumentTagsGetMergerEventArgs();
                  this.RaisePELMETRARequestDocumentMerger(this, yArgs);
                  if (yArgs.Handled)
                  {
                     object yContentValue = yArgs.Merger.GetTagContent(e.TagDescriptor.TagNameHulled);
                     yContent.SetContentAndType(yContentValue);
                     if (yContent.ContentType == PELMETRADocumentTagContentType.NoContent)
                     {
                        this.PELMETRAShowStatusMessage(String.Format("Variable: {0} konnte nicht umgewandelt werden!", yContent.TagName));
                     }
                  }
               }
            }
            else
            {
               yContent.SetContentAndType(null);
            }

            if (this.PastePELMETRADocumentTag(yContent))
            {
               this.ShowDocumentTagsProtection();
               this.PELMETRAWriteRTFTextToPELMETRADokument();
            }

            if (e.RefreshAndFocus)
            {
               this.ShowControlsForCurrentSelectionAndFocus(true);
            }

            this.RaisePELMETRADocumentTagAfterInsert(this, e);
         }
      }

      /// <summary>
      /// Merges all tags in the document model, not in the box, then reloads the box from the
      /// document and re-applies protection. With a context a null merger does nothing; without one
      /// the host must set Handled and supply a non-null merger.
      /// </summary>
      private void MergeAllTagsInCurrentText()
      {
         if (this._documentTagContext != null)
         {
            PELMETRADocMerger yTmpMerger = this._documentTagContext.PELMETRAGetDocMerger(null);
            if (yTmpMerger != null)
            {
               this.PELMETRADocument.MergeTags(yTmpMerger);
               this.PELMETRAReadRTFTextFromPELMETRADokument();
               this.ShowDocumentTagsProtection();
            }
         }
         else
         {
            PELMETRADocumentTagsGetMergerEventArgs yArgs = new PELMETRADocumentTagsGetMergerEventArgs();
            this.RaisePELMETRARequestDocumentMerger(this, yArgs);
            if (yArgs.Handled && yArgs.Merger != null)
            {
               this.PELMETRADocument.MergeTags(yArgs.Merger);
               this.PELMETRAReadRTFTextFromPELMETRADokument();
               this.ShowDocumentTagsProtection();
            }
         }
      }

      /// <summary>
      /// Pastes the content according to its type and returns whether something was pasted. Empty
      /// plain text, empty RTF and null objects paste nothing and return false, while NoContent
      /// pastes the tag name with its markers. Any exception is logged and leads to false.
      /// </summary>
      private bool PastePELMETRADocumentTag(PELMETRADocumentTagContentDescriptor yTag)
      {
         bool yPasted = false;
         try
         {
            //wichtig: hier brauchen wir  rtfBox.PlainText bzw rtfBox.RtfBox Funktionen
            switch (yTag.ContentType)
            {
               // Content that could not be resolved is pasted as the tag name between markers, so
               // the tag stays in the text.
               case PELMETRADocumentTagContentType.NoContent:
                  {
                     string yxValue = yTag.TagNameHulled;
                     this.rtfBox.PastePlainTextViaClipboard(yxValue);
                     yPasted = true;
                     break;
                  }
               case PELMETRADocumentTagContentType.PlainText:
                  {
                     if (yTag.GetContentAsPlainText() != "")
                     {
                        this.rtfBox.PastePlainTextViaClipboard(yTag.GetContentAsPlainText());
                        yPasted = true;
                     }
                     break;
                  }
               case PELMETRADocumentTagContentType.RTFText:
                  {
                     if (yTag.GetContentAsRTFText() != "")
                     {
                        this.rtfBox.PasteRTFTextViaClipboard(yTag.GetContentAsRTFText());
                        yPasted = true;
                     }
                     break;
                  }
               // A whole document is turned into RTF with its own settings before pasting.
               case PELMETRADocumentTagContentType.PELMETRADocDocument:
                  {
                     string yRTF = "";
                     if (yTag.GetContentAsDocument() != null)
                     {
                        yRTF = yTag.GetContentAsDocument().ToRTFText();
                     }

                     if (yRTF != "")
                     {
                        this.rtfBox.PasteRTFTextViaClipboard(yRTF);
                        yPasted = true;
                     }
                     break;
                  }
               // A single paragraph is wrapped in a temporary document that uses the current
               // document's information, so its RTF is produced with the same page and font
               // settings; the paragraph passes through DeepCloner.CloneWithSerialize before it is
               // added.
               case PELMETRADocumentTagContentType.PELMETRADocParagraph:
                  {
                     string yRTF = "";
                     if (yTag.GetContentAsParagraph() != null)
                     {
                        PELMETRADocument yNewDocument = new PELMETRADocument(_pelmetraDocument.DocumentInfo);
                        yNewDocument.Paragraphs.Add(DeepCloner.CloneWithSerialize<PELMETRADocParagraph>(yTag.GetContentAsParagraph()));
                        yRTF = yNewDocument.ToRTFText();
                     }

                     if (yRTF != "")
                     {
                        this.rtfBox.PasteRTFTextViaClipboard(yRTF);
                        yPasted = true;
                     }
                     break;
                  }

               // A text run needs both a paragraph and a document around it before it can be
               // turned into RTF; both are created empty for this purpose.
               case PELMETRADocumentTagContentType.PELMETRADocTextRun:
                  {
                     string yRTF = "";
                     if (yTag.GetContentAsTextRun() != null)
                     {
                        PELMETRADocument yNewDocument = new PELMETRADocument(_pelmetraDocument.DocumentInfo);
                        PELMETRADocParagraph yParagraph = new PELMETRADocParagraph();
                        yNewDocument.Paragraphs.Add(yParagraph);
                        yParagraph.TextRuns.Add(DeepCloner.CloneWithSerialize<PELMETRADocTextRun>(yTag.GetContentAsTextRun()));
                        yRTF = yNewDocument.ToRTFText();
                     }

                     if (yRTF != "")
                     {
                        this.rtfBox.PasteRTFTextViaClipboard(yRTF);
                        yPasted = true;
                     }
                     break;
                  }
            }
         }
         catch (Exception ex)
         {
            DebugLogE.WriteLine("FEHLER bei PastePELMETRADocumentTag:\r\n{0}", new ExceptionInfo(ex));
         }
         return yPasted;
      }

      #region -> Menu

      #region PELMETRAContextMenuEditText:

      /// <summary>
      /// Before the popup opens, the availability of the tag, variable and gendering items is set
      /// from the configuration, the tag context and the caret position; on a click the item name
      /// selects the operation.
      /// </summary>
      private void _editContextMenu_PELMETRAHandleMenuOperation(object sender, PELMETRAContextMenuHandleOperationEventArgs e)
      {
         switch (e.OperationTyp)
         {
            case PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.BeforePopup:
               {
                  //---
                  if (this.PELMETRAConfig.PELMETRACanDocumentTags() && this._documentTagContext != null)
                  {
                     e.ContextMenu[NAME_PROTECT_TAGS].Available = true;

                     // The caret counts as being on a tag when it sits inside markers or when the
                     // selection itself is a valid tag.
                     bool yIsTag = ((this.PELMETRAIsCaretInProtectionMarks()) || (this.PELMETRAIsSelectionDocumentTag()));

                     e.ContextMenu[NAME_PROTECT_TAGS].Enabled = true;
                     e.ContextMenu[NAME_PROTECT_TAGS].Checked = this.TagsProtectionActive;

                     // Remove and merge are offered only on a tag; hulling is offered only off a
                     // tag.
                     e.ContextMenu[NAME_REMOVE_TAG].Available = yIsTag;
                     e.ContextMenu[NAME_REMOVE_TAG].Enabled = yIsTag;

                     e.ContextMenu[NAME_MERGE_TAG].Available = yIsTag;
                     e.ContextMenu[NAME_MERGE_TAG].Enabled = yIsTag;

                     e.ContextMenu[NAME_HULL_WITH_TAGS].Available = !yIsTag;
                  }
                  else
                  {
                     e.ContextMenu[NAME_PROTECT_TAGS].Available = false;
                     e.ContextMenu[NAME_REMOVE_TAG].Available = false;
                     e.ContextMenu[NAME_MERGE_TAG].Available = false;
                     e.ContextMenu[NAME_HULL_WITH_TAGS].Available = false;
                  }

                  //---

                  if (this.PELMETRAConfig.PELMETRACanUDVVariable() && this._documentTagContext != null)
                  {
                     if (this._documentTagContext != null)
                     {
                        e.ContextMenu[NAME_UDV_ADDVARIABLE].Available = true;
                        e.ContextMenu[NAME_UDV_EDITVARIABLE].Available = false;

                        //Bei Selektion einer Variable darf der Punkt zum Bearbeiten erscheinen
                        if ((this.PELMETRAIsCaretInProtectionMarks() || this.PELMETRAIsSelectionDocumentTag()) && this.PELMETRAGetSelectedDocumentTag(true) != "")
                        {
                           e.ContextMenu[NAME_UDV_EDITVARIABLE].Available = true;
                        }
                     }
                  }
                  else
                  {
                     e.ContextMenu[NAME_UDV_ADDVARIABLE].Available = false;
                     e.ContextMenu[NAME_UDV_EDITVARIABLE].Available = false;
                  }

                  //---
                  if (this.PELMETRAConfig.PELMETRACanGendering())
                  {
                     // Gendering is offered only when text is selected.
                     e.ContextMenu[NAME_GENDER_TEXT].Available = (this.rtfBox.SelectionLength > 0);
                  }
                  else
                  {
                     e.ContextMenu[NAME_GENDER_TEXT].Available = false;
                  }
                  break;
               }

            case PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.MenuItemClick:
               {
                  switch (e.ClickedMenuItem.Name)
                  {
                     case NAME_REMOVE_TAG:
                        {
                           this.RemoveSelectedPELMETRADocumentTag();

                           break;
                        }
                     case NAME_MERGE_TAG:
                        {
                           this.MergeSelectedPELMETRADocumentTag();

                           break;
                        }
                     case NAME_PROTECT_TAGS:
                        {
                           // The property setter does the work of applying or removing protection
                           // and importing the text.
                           this.TagsProtectionActive = !this.TagsProtectionActive;
                           break;
                        }
                     case NAME_HULL_WITH_TAGS:
                        {
                           this.HullSelectedTextWithTagProtectionMarks();

                           break;
                        }
                     case NAME_UDV_ADDVARIABLE:
                        {
                           this.AddNewUDVVariableFromSelectedText();
                           break;
                        }
                     case NAME_UDV_EDITVARIABLE:
                        {
                           this.EditUDVVariableByBySelectedText();
                           break;
                        }
                     case NAME_GENDER_TEXT:
                        {
                           // The gendering side bar control replaces the selection; it exists only
                           // once EnsureClientPanel has created the gendering panel.
                           this.ctlGendering.ReplaceSelectionByGenderingInstance();
                           break;
                        }
                  }
                  break;
               }
         }
      }

      /// <summary>
      /// Replaces the selection by the same text wrapped as a tag name and applies protection, so
      /// the new tag turns gray and protected when protection is active.
      /// </summary>
      private void HullSelectedTextWithTagProtectionMarks()
      {
         this.NativeRTFBox.SelectedText = PELMETRADocumentTagDescriptor.HullTagName(this.NativeRTFBox.SelectedText);
         this.ShowDocumentTagsProtection();
      }

      /// <summary>
      /// Proposes a new local text variable named after the selected text in upper case and opens
      /// the edit dialog with the names already in use. On OK the dialog's definition is added, the
      /// context is marked dirty, the selection is replaced by the tag name, and the variable side
      /// bar is reloaded and expanded. Cancelling changes nothing.
      /// </summary>
      private void AddNewUDVVariableFromSelectedText()
      {
         if (this._documentTagContext != null)
         {
            E2KUDVDefinitionBase def = E2KUDVDefinitionBase.NewDefinition(E2KUDVDataType.Text, E2KUDVScopeType.Local);
            def.Name = this.NativeRTFBox.SelectedText.ToUpper();
            def.Parent = this._documentTagContext.UDVVariable;
            using (var dlg = new PELMETRADialogEditUDVDefinition(def, this._documentTagContext.UDVVariable.GetNames()))
            {
               if (dlg.ShowDialog(this) == DialogResult.OK)
               {
                  this._documentTagContext.UDVVariable.Add(dlg.CurrentDefinition);
                  this._documentTagContext.SetDirty();

                  this.PELMETRAReplaceSelectedTextWithTagName(def.TagName);

                  this.ctlUDVDefinitions.PELMETRAReadData();
                  this.ctlSideBarRight.PELMETRAExpandPanel(NAME_SB_UDVVARIABLES);
               }
            }
         }
      }

      /// <summary>
      /// Selects the whole tag at the caret and edits it by its name.
      /// </summary>
      private void EditUDVVariableByBySelectedText()
      {
         string yTagNameHulled = PELMETRAGetSelectedDocumentTag(true);
         this.EditUDVVariableByTagName(yTagNameHulled);
      }

      /// <summary>
      /// Edits a user defined variable in its dialog; a name that is not a variable goes to the tag
      /// context's own dialog, and when that returns DialogResult.None, or when there is no
      /// context, the host is asked through PELMETRADocumentTagEditByName.
      /// </summary>
      private void EditUDVVariableByTagName(string yTagNameHulled)
      {
         if (_documentTagContext != null)
         {
            E2KUDVDefinitionBase def = _documentTagContext.UDVVariable.GetDefinitionByTagName(yTagNameHulled);

            if (def != null)
            {
               // With Shift held, the dialog opens modeless and reuses an already open instance.
               // Its result is applied in f_FormClosed when the dialog closes with OK.
               if (E2KGUIManager.IsShiftPressed)
               {
                  // Passes the names of all other variables, so the variable's own name does not
                  // count as taken.
                  var dlg = E2KGUIManager.FormsWatchDog.PELMETRAGetFirstFormByType<PELMETRADialogEditUDVDefinition>();

                  if (dlg == null)
                  {
                     dlg = new PELMETRADialogEditUDVDefinition(def, this._documentTagContext.UDVVariable.GetNamesExcept(def.Name));
                     dlg.FormClosed += this.f_FormClosed;
                  }
                  E2KGUIManager.FormsWatchDog.PELMETRAShowOrActivateForm(dlg);
               }
               else
               {
                  // The modal path applies the result right away: marks the context dirty, writes
                  // the tag name over the selection, and reloads and expands the variable side
                  // bar.
                  using (var dlg = new PELMETRADialogEditUDVDefinition(def, this._documentTagContext.UDVVariable.GetNamesExcept(def.Name)))
                  {
                     if (dlg.ShowDialog(this) == DialogResult.OK)
                     {
                        this._documentTagContext.SetDirty();

                        this.PELMETRAReplaceSelectedTextWithTagName(def.TagName);

                        this.ctlUDVDefinitions.PELMETRAReadData();
                        this.ctlSideBarRight.PELMETRAExpandPanel(NAME_SB_UDVVARIABLES);
                     }
                  }
               }
            }
            //nichtmal in den UDV_Variablen - letzte Chance bei anderen Tags
            else if (this._documentTagContext.PELMETRAShowDialogDocumentTagEditByName(this, yTagNameHulled) == DialogResult.None)
            {
               this.OnPELMETRADocumentTagEditByName(yTagNameHulled);
            }
         }
         else
         {
            this.OnPELMETRADocumentTagEditByName(yTagNameHulled);
         }
      }

      /// <summary>
      /// Detaches itself first, since only a newly created modeless dialog gets this handler. A
      /// result other than OK changes nothing. Because the dialog was modeless, the selection
      /// replaced now is the one current at closing, not the one at opening.
      /// </summary>
      void f_FormClosed(object sender, FormClosedEventArgs e)
      {
         var yDlg = (sender as PELMETRADialogEditUDVDefinition);
         yDlg.FormClosed -= this.f_FormClosed;

         if (yDlg.DialogResult != DialogResult.OK)
         {
            return;
         }

         E2KUDVDefinitionBase def = yDlg.CurrentDefinition;

         this._documentTagContext.SetDirty();
         this.PELMETRAReplaceSelectedTextWithTagName(def.TagName);
         this.ctlUDVDefinitions.PELMETRAReadData();
         this.ctlSideBarRight.PELMETRAExpandPanel(NAME_SB_UDVVARIABLES);
      }

      /// <summary>
      /// Virtual, so a subclass can handle tag edits by name without attaching to the event.
      /// </summary>
      protected virtual void OnPELMETRADocumentTagEditByName(string yTagNameHulled)
      {
         this.RaisePELMETRADocumentTagEditByName(this, new PELMETRAStringSelectedEventArgs(yTagNameHulled));
      }

      #endregion

      #region PELMETRAContextMenuFormat:

      /// <summary>
      /// Handles clicks only, from the format menu items and the toolbar buttons made from them.
      /// Alignment goes straight to the box; styles toggle, and sub and superscript change the
      /// character offset; the size steps move to the size combo's next or previous size.
      /// </summary>
      void _formatContextMenu_PELMETRAHandleMenuOperation(object sender, PELMETRAContextMenuHandleOperationEventArgs e)
      {
         if (e.OperationTyp == PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.MenuItemClick)
         {
            switch (e.ClickedMenuItem.Name)
            {
               case "ALIGN_LEFT":
                  this.rtfBox.SelectionAlignment = RichTextAlignment.Left;
                  break;
               case "ALIGN_CENTER":
                  this.rtfBox.SelectionAlignment = RichTextAlignment.Center;
                  break;
               case "ALIGN_RIGHT":
                  this.rtfBox.SelectionAlignment = RichTextAlignment.Right;
                  break;
               case "ALIGN_JUSTIFY":
                  this.rtfBox.SelectionAlignment = RichTextAlignment.Justify;
                  break;

               case "FONT_REGULAR":
                  this.SetSelectionFont(FontStyle.Regular);
                  break;
               case "FONT_BOLD":
                  this.SetSelectionFont(FontStyle.Bold);
                  break;
               case "FONT_ITALIC":
                  this.SetSelectionFont(FontStyle.Italic);
                  break;
               case "FONT_UNDERLINE":
                  this.SetSelectionFont(FontStyle.Underline);
                  break;
               case "FONT_STRIKEOUT":
                  this.SetSelectionFont(FontStyle.Strikeout);
                  break;
               case "FONT_SUBSCRIPT":
                  SetSelectionCharOffset(PELMETRARichTextBoxCharOffset.Subscript);
                  break;
               case "FONT_SUPERSCRIPT":
                  this.SetSelectionCharOffset(PELMETRARichTextBoxCharOffset.Superscript);
                  break;
               case "FONT_INCREASE":
                  if (this.rtfBox.SelectionFont != null)
                  {
                     SetSelectionFont(this.tscmbFontSize.GetNextSizeTo(this.rtfBox.SelectionFont.Size));
                  }
                  break;
               case "FONT_DECREASE":
                  if (this.rtfBox.SelectionFont != null)
                  {
                     SetSelectionFont(this.tscmbFontSize.GetPreviousSizeTo(this.rtfBox.SelectionFont.Size));
                  }
                  break;
               case "SHOWSPECIALCHARS":
                  //handeld in context code
                  break;
            }
         }
      }

      /// <summary>
      /// Changes only the size of the selection, keeping name and style of its font. Nothing
      /// happens when the selection spans several fonts, since SelectionFont is then null, or when
      /// the integer size is already the requested one.
      /// </summary>
      private void SetSelectionFont(int yFontSize)
      {
         if (this.rtfBox.SelectionFont != null)
         {
            int yCurrentFontSize = PELMETRAFontInfo.GetIntSize(this.rtfBox.SelectionFont.Size);
            if (yFontSize != yCurrentFontSize)
            {
               this.rtfBox.SelectionFont = this._fontCache.GetFont(this.rtfBox.SelectionFont, yFontSize);
               ShowControlsForCurrentSelectionAndFocus(true);
               this.OnPELMETRAEventDataChanged();
            }
         }
      }

      /// <summary>
      /// Regular clears every style; any other style is toggled. With Bold and Italic set, Bold
      /// gives Italic; with Italic set, Bold gives Bold and Italic. The result is built on the
      /// selection font as a whole, so a selection with several fonts leaves this method without
      /// change.
      /// </summary>
      private void SetSelectionFont(FontStyle yFontStyle)
      {
         if (this.rtfBox.SelectionFont != null)
         {
            FontStyle yFontStyleTemp = this.rtfBox.SelectionFont.Style;

            if (yFontStyle == FontStyle.Regular)
            {
               yFontStyleTemp = yFontStyle;
            }
            else
            {
               if ((yFontStyleTemp & yFontStyle) == yFontStyle)   //schon mal gesetzt..
               {
                  yFontStyleTemp &= ~yFontStyle;      //rausrechnen  - and not
               }
               else
               {
                  yFontStyleTemp = yFontStyleTemp | yFontStyle;       // or setzen
               }
            }
            this.rtfBox.SelectionFont = this._fontCache.GetFont(this.rtfBox.SelectionFont, yFontStyleTemp);
            ShowControlsForCurrentSelectionAndFocus(true);
            this.OnPELMETRAEventDataChanged();
         }
      }

      /// <summary>
      /// The offset is 30 percent of the font height, in integer arithmetic: a height of 16 gives
      /// 48 / 10 = 4 up for superscript and -4 for subscript, as division truncates toward zero.
      /// Applying the value that is already set resets it to 0, so the same button switches the
      /// offset off, while going from super to subscript switches directly.
      /// </summary>
      private void SetSelectionCharOffset(PELMETRARichTextBoxCharOffset yCharOffset)
      {
         if (this.rtfBox.SelectionFont != null)
         {
            int yCharOffsetValue = 0;

            switch (yCharOffset)
            {
               case PELMETRARichTextBoxCharOffset.Superscript:
                  yCharOffsetValue = this.rtfBox.SelectionFont.Height * 3 / 10;
                  break;
               case PELMETRARichTextBoxCharOffset.Subscript:
                  yCharOffsetValue = -this.rtfBox.SelectionFont.Height * 3 / 10;
                  break;
            }

            if (this.rtfBox.SelectionCharOffset == yCharOffsetValue)
            {
               yCharOffsetValue = 0;
            }

            this.rtfBox.SelectionCharOffset = yCharOffsetValue;

            ShowControlsForCurrentSelectionAndFocus(true);
            this.OnPELMETRAEventDataChanged();
         }
      }

      #endregion  //PELMETRAContextMenuFormat

      #region -> ToolStrip

      /// <summary>
      /// Applies the font chosen in the dialog with its own style to the selection.
      /// </summary>
      private void tsbFontDialog_FontSelected(object sender, PELMETRAFontSelectionEventArgs e)
      {
         this.rtfBox.SelectionFont = this._fontCache.GetFont(e.Font, e.Font.Style);

         this.ShowControlsForCurrentSelectionAndFocus(true);
         this.OnPELMETRAEventDataChanged();
      }

      /// <summary>
      /// The font name comes from the box's base font, is replaced by the selection font's name
      /// when there is one, and by the name combo's current font when that combo exists; the style
      /// comes from the selection or is regular.
      /// </summary>
      private void tscmbFontSize_FontSizeSelected(object sender, PELMETRAIntSelectedEventArgs e)
      {
         FontStyle yStyle = FontStyle.Regular;
         string yFontName = this.rtfBox.Font.Name;

         if (this.rtfBox.SelectionFont != null)
         {
            yStyle = this.rtfBox.SelectionFont.Style;
            yFontName = this.rtfBox.SelectionFont.Name;
         }

         if (this.tscmbFontName != null)
         {
            yFontName = tscmbFontName.SelectedFont;
         }

         this.rtfBox.SelectionFont = this._fontCache.GetFont(yFontName, this.tscmbFontSize.SelectedSize, yStyle);

         this.ShowControlsForCurrentSelectionAndFocus(true);
         this.OnPELMETRAEventDataChanged();
      }

      /// <summary>
      /// The size is the selection font's size in points rounded by Convert.ToInt32, which rounds
      /// halves to even, so 10.5 becomes 10 and 11.5 becomes 12; the size combo's value overrides
      /// it when the combo exists, and 0 is replaced by 8.
      /// </summary>
      private void tscmbFontName_FontSelected(object sender, PELMETRAStringSelectedEventArgs e)
      {
         FontStyle yStyle = FontStyle.Regular;
         int ySizeI = 0;

         if (this.rtfBox.SelectionFont != null)
         {
            yStyle = this.rtfBox.SelectionFont.Style;
            ySizeI = Convert.ToInt32(this.rtfBox.SelectionFont.SizeInPoints);
         }

         if (this.tscmbFontSize != null)
         {
            ySizeI = this.tscmbFontSize.SelectedSize;
         }

         //nur zur Sicherheit falsii
         if (ySizeI == 0)
         {
            ySizeI = 8;
         }

         this.rtfBox.SelectionFont = this._fontCache.GetFont(tscmbFontName.SelectedFont, ySizeI, yStyle);

         this.ShowControlsForCurrentSelectionAndFocus(true);
         this.OnPELMETRAEventDataChanged();
      }

      #endregion

      #endregion

      #region -> RTF Events

      /// <summary>
      /// Runs on key up: every format item whose shortcut equals the pressed keys is clicked,
      /// without stopping at the first match. Ctrl+Delete removes the tag at the caret or the
      /// selected tag, and Alt+F opens the font name list and moves focus into it.
      /// </summary>
      private void rtfBox_KeyUp(object sender, KeyEventArgs e)
      {
         //Shorcut checken
         foreach (PELMETRAMenuItem yItem in this._formatContextMenu.PELMETRAMenuItems)
         {
            if (yItem.ShortcutKeys == e.KeyData)
            {
               e.Handled = true;
               e.SuppressKeyPress = true;
               yItem.PerformClick();
            }
         }

         //Document-Tag aufheben
         if (e.KeyData == (Keys.Delete | Keys.Control))
         {
            if ((this.PELMETRAIsCaretInProtectionMarks()) || (this.PELMETRAIsSelectionDocumentTag()))
            {
               this.RemoveSelectedPELMETRADocumentTag();
            }
         }
         else if (e.KeyData == (Keys.F | Keys.Alt) && this.tscmbFontName != null)
         {
            e.Handled = true;
            e.SuppressKeyPress = true;

            this.tscmbFontName.DroppedDown = true;
            this.tscmbFontName.Focus();
         }
      }

      /// <summary>
      /// Space, Return and Ctrl+Tab must not land inside a protected tag. When the caret is right
      /// before a start marker, the text is inserted before it; when the caret is inside a tag, it
      /// is inserted before that tag's start marker. For "a«X»" with the caret after X, a space
      /// gives "a «X»". Other keys and positions are left to the box.
      /// </summary>
      private void rtfBox_KeyDown(object sender, KeyEventArgs e)
      {
         string yText = "";

         if (e.KeyData == Keys.Space)
         {
            yText = " ";
         }
         else if (e.KeyData == Keys.Return)
         {
            yText = "\n";
         }
         else if (e.KeyData == (Keys.Tab | Keys.Control))
         {
            yText = "\t";
         }

         if (yText != "")
         {
            //links außer geschütztem Bereich
            if (this.IsCaretJustBeforeProtectionStartMark())
            {
               int yIndex = this.rtfBox.SelectionStart;
               this.StuffTextBeforeProtectionMark(yIndex, yText);
               e.Handled = true;
               e.SuppressKeyPress = true;
            }
            //In einem geschützen Bereich => so weit wie möglich nach links verschieben
            else if (this.PELMETRAIsCaretInProtectionMarks())
            {
               int yIndex = this.GetStartIndexOfCurrentProtectedText();
               if (yIndex >= 0)
               {
                  this.StuffTextBeforeProtectionMark(yIndex, yText);
                  e.Handled = true;
                  e.SuppressKeyPress = true;
               }
            }
         }
      }

      /// <summary>
      /// A changed right margin changes both the padding around the box and the text width shown in
      /// the status strip.
      /// </summary>
      private void rtfBox_RightMarginChanged(object sender, EventArgs e)
      {
         this.ShowRtfBoxInTextDimensions();
         this.ShowKeyLockStatus();
      }

      private void rtfBox_Enter(object sender, EventArgs e)
      {
         this.ShowControlsForCurrentSelectionAndFocus(true);
      }
      /// <summary>
      /// Order of reactions: host TextChanged first, then the toolbar refresh without focus, then
      /// the data change notification.
      /// </summary>
      private void rtfBox_TextChanged(object sender, EventArgs e)
      {
         this.RaisePELMETRATextChanged(this, e);
         this.ShowControlsForCurrentSelectionAndFocus(false);
         this.OnPELMETRAEventDataChanged();
      }

      private void rtfBox_SelectionChanged(object sender, EventArgs e)
      {
         this.ShowControlsForCurrentSelectionAndFocus(false);

         this.RaisePELMETRASelectionChanged(this, e);
      }

      /// <summary>
      /// Pasted text may contain tag markers, so protection is applied again after every paste
      /// before the data change is reported.
      /// </summary>
      private void rtfBox_AfterPaste(object sender, EventArgs e)
      {
         string yMsg = string.Format("Daten wurde eingefügt, bitte prüfen sie die Formatierung!", string.Empty);
         this.PELMETRAShowStatusMessage(yMsg);

         this.ShowControlsForCurrentSelectionAndFocus(false);
         this.ShowDocumentTagsProtection();
         this.OnPELMETRAEventDataChanged();
      }

      /// <summary>
      /// The zoom is chosen in percent and set as a factor, 150 giving 1.5, then the padding is
      /// recomputed, since the margin width in pixels depends on the zoom.
      /// </summary>
      private void tssbZoom_ZoomSelectionChanged(object sender, PELMETRAIntSelectedEventArgs e)
      {
         if (this.PELMETRAConfig.PELMETRACanStatusZoomFactor())
         {
            this.rtfBox.ZoomFactor = e.Selected / 100F;
            ShowRtfBoxInTextDimensions();
         }
      }

      /// <summary>
      /// Reflects a zoom change from the box back to the status strip in percent: a factor of 1.25
      /// is shown as 125.
      /// </summary>
      private void rtfBox_ZoomFactorChanged(object sender, EventArgs e)
      {
         this.ssDocument.tssbZoom.SetZoomSelection(Convert.ToInt16(this.rtfBox.ZoomFactor * 100));
      }

      #endregion

      private void tsslText_Click(object sender, EventArgs e)
      {
         this.PELMETRAHideStatusMessage();
      }

      #endregion //Event Handling

      #region - private Methods -

      private void FillFontNameComboWithSystemFonts()
      {
         FontFamily yFontFamily = FontFamily.GenericSansSerif;
         if (yFontFamily.IsStyleAvailable(FontStyle.Regular))
         {
            this._defaultFont = new Font(yFontFamily.Name, yFontFamily.GetEmHeight(FontStyle.Regular));
         }
      }


      /// <summary>
      /// Marshals itself to the UI thread when needed. It mirrors the selection's font, style,
      /// alignment and tag protection state on the toolbar, and the caret position and text width
      /// on the status strip; line and column are shown as bare "Z" and "S" while the box has no
      /// focus. The combo fields are used only under the same flags under which
      /// PELMETRASetGUICapabilities created them.
      /// </summary>
      private void ShowControlsForCurrentSelectionAndFocus(bool ySetFocus)
      {
         if (this.InvokeRequired)
         {
            base.Invoke(new CALNETEC.Common.Delegates.BoolTellerDelegate(this.ShowControlsForCurrentSelectionAndFocus), ySetFocus);
         }
         else
         {
            if (ySetFocus && !this.rtfBox.Focused) //setze Focus
            {
               this.rtfBox.Focus();
            }

            //--
            this.tsDocument.Enabled = !this.ReadOnly;

            //---
            //status
            //PANEL_POSITION_TYPE
            if (this.PELMETRAConfig.PELMETRACanStatusStrip() && this.PELMETRAConfig.PELMETRACanStatusCaretPosition())
            {
               if (this.rtfBox.Focused)
               {
                  this.ssDocument.tsslLine.Text = string.Format("Z{0}", this.rtfBox.CaretPosition.Line);
                  this.ssDocument.tsslColumn.Text = string.Format("S{0}", this.rtfBox.CaretPosition.Column);
               }
               else
               {
                  this.ssDocument.tsslLine.Text = string.Format("Z");
                  this.ssDocument.tsslColumn.Text = string.Format("S");
               }
            }

            if (this.PELMETRAConfig.PELMETRACanMenuStrip())
            {
               if (this.rtfBox.SelectionFont != null)
               {
                  //Font
                  if (this.PELMETRAConfig.PELMETRACanFontDialog())
                  {
                     this.tsbFontDialog.Enabled = true;
                  }
                  if (this.PELMETRAConfig.PELMETRACanFontNameCombo())
                  {
                     this.tscmbFontName.Enabled = true;
                     this.tscmbFontName.SelectedFont = this.rtfBox.SelectionFont.Name;
                  }
                  if (this.PELMETRAConfig.PELMETRACanFontSizeCombo())
                  {
                     this.tscmbFontSize.Enabled = true;
                     // Convert.ToInt32 rounds halves to even, so a 10.5 point font is shown as 10.
                     this.tscmbFontSize.SelectedSize = Convert.ToInt32(this.rtfBox.SelectionFont.Size);
                  }
                  if (this.PELMETRAConfig.PELMETRACanFontSizeButtons())
                  {
                     this.tsDocument.XAbleItem("FONT_INCREASE", true);
                     this.tsDocument.XAbleItem("FONT_DECREASE", true);
                  }

                  if (this.PELMETRAConfig.PELMETRACanMarkDown())
                  {
                     //Fonttoggle nicht möglich, da dies, wie bei  Header2 die Formatierungsoption kippt
                     this.tsDocument.XCheckItem("MARKDOWN_HEADER1", (new PELMETRAFontInfo(this.rtfBox.SelectionFont).EqualsFontInfo(this._fontMarkDownHeader1)));
                     this.tsDocument.XCheckItem("MARKDOWN_HEADER2", (new PELMETRAFontInfo(this.rtfBox.SelectionFont).EqualsFontInfo(this._fontMarkDownHeader2)));

                     this.tsDocument.XCheckItem("MARKDOWN_SORTEDLIST", this.NativeRTFBox.SelectionBulletInfo.BulletType == PELMETRARichTextBoxBulletType.Number);
                     this.tsDocument.XCheckItem("MARKDOWN_UNSORTEDLIST", this.NativeRTFBox.SelectionBulletInfo.BulletType == PELMETRARichTextBoxBulletType.Bullet);
                  }

                  if (this.PELMETRAConfig.PELMETRACanBold())
                  {
                     this.tsDocument.XCheckItem("FONT_BOLD", rtfBox.SelectionFont.Bold);
                  }
                  if (this.PELMETRAConfig.PELMETRACanItalics())
                  {
                     this.tsDocument.XCheckItem("FONT_ITALIC", rtfBox.SelectionFont.Italic);
                  }
                  if (this.PELMETRAConfig.PELMETRACanUnderline())
                  {
                     this.tsDocument.XCheckItem("FONT_UNDERLINE", rtfBox.SelectionFont.Underline);
                  }
                  if (this.PELMETRAConfig.PELMETRACanStrikeout())
                  {
                     this.tsDocument.XCheckItem("FONT_STRIKEOUT", rtfBox.SelectionFont.Strikeout);
                  }
                  if (this.PELMETRAConfig.PELMETRACanSubscript())
                  {
                     this.tsDocument.XCheckItem("FONT_SUBSCRIPT", (rtfBox.SelectionCharOffset < 0));
                  }
                  if (this.PELMETRAConfig.PELMETRACanSuperscript())
                  {
                     this.tsDocument.XCheckItem("FONT_SUPERSCRIPT", (rtfBox.SelectionCharOffset > 0));
                  }
               }
               else
               {
                  // A selection with several fonts has no SelectionFont, so the size step buttons
                  // are disabled while the font combos keep their last values.
                  if (this.PELMETRAConfig.PELMETRACanFontSizeButtons())
                  {
                     this.tsDocument.XAbleItem("FONT_INCREASE", false);
                     this.tsDocument.XAbleItem("FONT_DECREASE", false);
                  }
               }

               //Format
               if (this.PELMETRAConfig.PELMETRACanFormatButtons())
               {
                  //Ausrichtung
                  if (this.PELMETRAConfig.PELMETRACanAlignLeft())
                  {
                     this.tsDocument.XCheckItem("ALIGN_LEFT", (this.rtfBox.SelectionAlignment == RichTextAlignment.Left));
                  }
                  if (this.PELMETRAConfig.PELMETRACanAlignCenter())
                  {
                     this.tsDocument.XCheckItem("ALIGN_CENTER", (this.rtfBox.SelectionAlignment == RichTextAlignment.Center));
                  }
                  if (this.PELMETRAConfig.PELMETRACanAlignRight())
                  {
                     this.tsDocument.XCheckItem("ALIGN_RIGHT", (this.rtfBox.SelectionAlignment == RichTextAlignment.Right));
                  }
                  if (this.PELMETRAConfig.PELMETRACanAlignJustify())
                  {
                     this.tsDocument.XCheckItem("ALIGN_JUSTIFY", (this.rtfBox.SelectionAlignment == RichTextAlignment.Justify));
                  }
               }
               // The protect tags toolbar item is checked to match TagsProtectionActive whenever
               // the menu strip is shown.
               this.tsDocument.XCheckItem(NAME_PROTECT_TAGS, this.TagsProtectionActive);
            }

            if (this.PELMETRAConfig.PELMETRACanStatusStrip())
            {
               this.ShowKeyLockStatus();
            }
         }

      }

      /// <summary>
      /// Sets the padding of the base panel so the box appears at the text width, either centered
      /// or left aligned; it works only in run mode. yBorderLeft is passed as the top padding and
      /// yBorderBottom as the bottom. With a right margin of 0 there is no horizontal padding, and
      /// the Standard and ShowInRTFBox styles keep the earlier padding when a margin is set.
      /// </summary>
      private void ShowRtfBoxInTextDimensions()
      {
         if (CALNETECRunMode.Active)
         {
            int yBorderLeft = 2;
            int yBorderBottom = 2;

            if (this._editRegionStyle == PELMETRADocumentEditRegionStyle.ShowInRTFBox)
            {
               this.rtfBox.NoneEditRegionBackColor = Color.LightSlateGray;
            }
            else
            {
               this.rtfBox.NoneEditRegionBackColor = Color.Empty;
            }

            //kein Randausdruck = kein erzwungenes Horiz. Padding
            if (this.rtfBox.RightMargin == 0)
            {
               // Without a right margin no text width is set, so the box uses the full panel
               // width.
               this.panelBase.Padding = new Padding(0, yBorderLeft, 0, yBorderBottom);
            }
            else
            {
               // With a panel of 800 pixels, a margin of 600 at zoom 1 and a 17 pixel scroll bar,
               // the needed width is 600 + 17 + 12 = 629 and 171 pixels remain. Centering gives 85
               // on each side, as integer halving drops one pixel; left alignment gives 2 on the
               // left and 169 on the right. When nothing remains, both sides get 2.
               if ((this._editRegionStyle == PELMETRADocumentEditRegionStyle.RTFBoxLeftAlign) ||
                    (this._editRegionStyle == PELMETRADocumentEditRegionStyle.RTFBoxCenter))
               {
                  //Rand in Pixel zum setzen des Padding des UC
                  int yRightMarginWidthPixel = Convert.ToInt32(this.rtfBox.RightMargin * this.rtfBox.ZoomFactor) + SystemInformation.VerticalScrollBarWidth + 12;

                  //gesamt verbleibener Platz
                  int yTotalPaddingWidth = this.panelBase.Width - yRightMarginWidthPixel;
                  if (yTotalPaddingWidth > 0)
                  {
                     if (this._editRegionStyle == PELMETRADocumentEditRegionStyle.RTFBoxCenter)
                     {
                        this.panelBase.Padding = new Padding(yTotalPaddingWidth / 2, yBorderLeft, yTotalPaddingWidth / 2, yBorderBottom);
                     }
                     else
                     {
                        this.panelBase.Padding = new Padding(2, yBorderLeft, yTotalPaddingWidth - 2, yBorderBottom);
                     }
                  }
                  else
                  {
                     this.panelBase.Padding = new Padding(2, yBorderLeft, 2, yBorderBottom);
                  }
               }
            }
         }
      }

      /// <summary>
      /// Shows only the text width label; it marshals to the UI thread when needed. A width of 0 mm
      /// shows "-", otherwise the width appears in centimeters with one decimal: 165 mm gives "16.5
      /// cm" and 5 mm gives ".5 cm", because "#" drops a leading zero; the decimal separator
      /// follows the current culture.
      /// </summary>
      private void ShowKeyLockStatus()
      {
         if (this.InvokeRequired)
         {
            base.Invoke(new System.Windows.Forms.MethodInvoker(this.ShowKeyLockStatus));
         }
         else
         {
            if (this.PELMETRAConfig.PELMETRACanStatusStrip() && this.PELMETRAConfig.PELMETRACanStatusTextWidth())
            {
               if (this.rtfBox.TextDimensions.WidthMM == 0.0f)
               {
                  this.ssDocument.tsslTextWidth.Text = "-";
               }
               else
               {
                  this.ssDocument.tsslTextWidth.Text = string.Format("{0:#.0} cm", this.rtfBox.TextDimensions.WidthMM / 10f);
               }
            }
         }
      }

      /// <summary>
      /// Applies or removes protection according to TagsProtectionActive, on the UI thread.
      /// </summary>
      private void ShowDocumentTagsProtection()
      {
         if (this.InvokeRequired)
         {
            base.Invoke(new System.Windows.Forms.MethodInvoker(this.ShowDocumentTagsProtection));
         }
         else
         {
            if (this.TagsProtectionActive)
            {
               this.SetProtectedSectionsProtected();
            }
            else
            {
               this.SetProtectedSectionsUnProtected();
            }
         }
      }

      /// <summary>
      /// Returns at once when _tagsProtectionEnabled is false, and changes nothing when the text
      /// has no start marker. Otherwise the whole text is first made unprotected and recolored with
      /// ForeColor, so earlier protected ranges cannot block the new pass. Redrawing is suspended,
      /// and the selection is kept inside a PELMETRARichTextSelectionStack scope.
      /// </summary>
      private void SetProtectedSectionsProtected()
      {
         if (!this._tagsProtectionEnabled)
            return;

         try
         {
            this.rtfBox.BeginUpdate();
            using (this._uiEvents.PushPopSection())
            {
               using (PELMETRARichTextSelectionStack.PushPopSection(this.rtfBox))
               {
                  string yRichtextLineStart = '«'.ToString();
                  string yRichtextLineEnd = '»'.ToString();

                  if (this.rtfBox.Text.IndexOf(yRichtextLineStart) >= 0)
                  {
                     this.rtfBox.SelectAll();
                     //zuerst alles aufheben, sonst retz ggf schon ges. ProtectionMarker
                     this.rtfBox.SelectionProtected = false;
                     this.rtfBox.SelectionColor = this.ForeColor;

                     // The loop walks every start marker: a start followed by its end, with no
                     // other start in between, is colored gray and protected from start to end
                     // inclusive, so "a«X»b" protects the three characters "«X»". A start without
                     // an end, or with another start before its end, colors everything from there
                     // to the end of the text red, leaves it unprotected and ends the pass, so
                     // tags before that point stay protected. For "«A «B»" the first start at 0
                     // sees the next start at 3 before the end at 5, and the text is marked red
                     // from 0.
                     int x1 = -1;
                     int y = 1;
                     bool yIsProtected = true;

                     //checken ob alle Start auch Endmarken haben..
                     while ((x1 = this.rtfBox.Text.IndexOf(yRichtextLineStart, (x1 + 1))) >= 0)
                     {
                        int yStartIndex1 = this.rtfBox.Text.IndexOf(yRichtextLineStart, (x1 + 1));
                        int yEndIndex = this.rtfBox.Text.IndexOf(yRichtextLineEnd, (x1 + 1));
                        if (yEndIndex < 0 || (yStartIndex1 >= 0 && yStartIndex1 < yEndIndex))
                        {
                           yIsProtected = false;
                           yEndIndex = this.rtfBox.Text.Length;
                        }
                        else
                        {
                           yIsProtected = true;
                        }

                        this.rtfBox.SelectionStart = x1;
                        this.rtfBox.SelectionLength = (yEndIndex - x1 + 1);

                        // Coloring is done before protecting, since a protected range refuses
                        // later formatting changes.
                        if (yIsProtected)
                        {
                           this.rtfBox.SelectionColor = System.Drawing.Color.Gray;
                           //zuletzt Schützen(nach Änderung zurückfällt)
                           this.rtfBox.SelectionProtected = true;
                        }
                        else
                        {
                           this.rtfBox.SelectionColor = System.Drawing.Color.Red;
                           this.rtfBox.SelectionProtected = false;

                           this.rtfBox.Refresh();
                           return;
                        }

                        y++;
                     }
                  }
               }
            }
         }
         finally
         {
            this.rtfBox.EndUpdate();
         }
      }

      /// <summary>
      /// Removes protection from the whole text and resets its color to ForeColor, which also
      /// clears the gray and red marker coloring.
      /// </summary>
      private void SetProtectedSectionsUnProtected()
      {
         try
         {
            this.rtfBox.BeginUpdate();
            using (this._uiEvents.PushPopSection())
            {
               using (PELMETRARichTextSelectionStack.PushPopSection(this.rtfBox))
               {
                  this.rtfBox.SelectAll();
                  //zuerst alles aufheben, sonst retz ggf schon ges. ProtectionMarker
                  this.rtfBox.SelectionProtected = false;
                  this.rtfBox.SelectionColor = this.ForeColor;
               }
            }
         }
         finally
         {
            this.rtfBox.EndUpdate();
         }
      }

      /// <summary>
      /// Wraps text in the tag markers: "X" becomes "«X»".
      /// </summary>
      private string WrapTextWithRtfProtectionMarks(string yText)
      {
         string yResult = '«'.ToString() + yText + '»'.ToString();
         return yResult;
      }

      /// <summary>
      /// Only a selection that is exactly a valid tag counts, as decided by IsValidTag.
      /// </summary>
      public bool PELMETRAIsSelectionDocumentTag()
      {
         return PELMETRADocumentTagDescriptor.IsValidTag(this.rtfBox.SelectedText);
      }

      /// <summary>
      /// Counts the caret as inside when either side shows an open tag: before the caret the last
      /// start marker comes after the last end marker, or after the caret an end marker comes
      /// before any start marker. For "a«XY»b" with the caret at 3, the text before is "a«X", whose
      /// start at 1 has no end, so the result is true. At index 0 and at the last two positions the
      /// result is always false.
      /// </summary>
      public bool PELMETRAIsCaretInProtectionMarks()
      {
         string yRichtextLineStart = '«'.ToString();
         string yRichtextLineEnd = '»'.ToString();
         bool yInMarks = false;

         if ((this.rtfBox.SelectionStart > 0) && (this.rtfBox.SelectionStart < this.rtfBox.Text.Length - 1))
         {
            string yWindBefore = this.rtfBox.Text.Substring(0, this.rtfBox.SelectionStart);
            string yWindAfter = this.rtfBox.Text.Substring(this.rtfBox.SelectionStart);
            int yStart = yWindBefore.LastIndexOf(yRichtextLineStart);
            int yEnd = yWindBefore.LastIndexOf(yRichtextLineEnd);
            if (yStart >= 0)
            {
               if (yStart > yEnd || yEnd < 0)
               {
                  yInMarks = true;
               }
            }
            yStart = yWindAfter.IndexOf(yRichtextLineStart);
            yEnd = yWindAfter.IndexOf(yRichtextLineEnd);
            if (yEnd >= 0)
            {
               if ((yEnd < yStart) || (yStart < 0))
               {
                  yInMarks = true;
               }

            }
         }
         return yInMarks;
      }

      /// <summary>
      /// True only without a selection and when the character at the caret index, as returned by
      /// GetCharFromCharIndex, is the start marker.
      /// </summary>
      private bool IsCaretJustBeforeProtectionStartMark()
      {
         bool yResult = false;

         if ((this.rtfBox.SelectionLength == 0) && (rtfBox.GetCharFromCharIndex(this.rtfBox.SelectionStart) == '«'))
         {
            yResult = true;
         }

         return yResult;
      }

      private int GetStartIndexOfCurrentProtectedText()
      {
         int yResult = -1;

         string yRichtextLineStart = '«'.ToString();
         string yRichtextLineEnd = '»'.ToString();

         // Unlike PELMETRAIsCaretInProtectionMarks, index 0 is allowed here. The result is the
         // index of the open start mark, or -1 when the caret is not after an unclosed start mark.
         if (this.rtfBox.SelectionStart >= 0 && this.rtfBox.SelectionStart < this.rtfBox.Text.Length - 1)
         {
            string yWindBefore = this.rtfBox.Text.Substring(0, this.rtfBox.SelectionStart);
            string yWindAfter = this.rtfBox.Text.Substring(this.rtfBox.SelectionStart);
            int yStart = yWindBefore.LastIndexOf(yRichtextLineStart);
            int yEnd = yWindBefore.LastIndexOf(yRichtextLineEnd);
            // For "a«XY»" with the caret at 3, the text before is "a«X", whose last start marker
            // at 1 has no end after it, so 1 is returned.
            if (yStart >= 0)
            {
               if (yStart > yEnd || yEnd < 0)
               {
                  yResult = yStart;
               }
            }
         }

         return yResult;
      }

      /// <summary>
      /// Does nothing in read only mode. Protection is removed so the text can be inserted at the
      /// given index with an empty selection, and the finally block applies it again even when the
      /// insert throws. A negative index inserts nothing.
      /// </summary>
      private void StuffTextBeforeProtectionMark(int yProtectionMarkCharIndex, string yText)
      {
         if (!this.ReadOnly)
         {
            try
            {
               //Protectionmarken entfernen
               if (this.TagsProtectionActive)
               {
                  this.SetProtectedSectionsUnProtected();
               }

               if (yProtectionMarkCharIndex >= 0)
               {
                  this.rtfBox.SelectionStart = yProtectionMarkCharIndex;
                  this.rtfBox.SelectionLength = 0;
                  this.rtfBox.SelectedText = yText;
               }
            }
            finally
            {
               if (this.TagsProtectionActive)
               {
                  this.SetProtectedSectionsProtected();
               }
            }
         }
      }

      /// <summary>
      /// Scans left from the caret, including the caret position, for a start marker and right from
      /// it for an end marker, and returns the text between them. For "a«XY»b" with the caret at 3,
      /// the start is found at 1 and the end at 4, so "XY" is returned; with true the box selects
      /// from 1 with length 4, which is "«XY»". A caret at the end of the text, or text without
      /// both markers, gives "".
      /// </summary>
      public string PELMETRAGetSelectedDocumentTag(bool ySelectTagInText)
      {
         string yD = '«'.ToString();
         string yU = '»'.ToString();
         string yResult = "";

         string yText = this.rtfBox.Text;
         int yTextLen = yText.Length;
         int yCaretPos = this.rtfBox.SelectionStart;

         if (yCaretPos >= 0 && yCaretPos < yTextLen)
         {
            if (yText.Contains(yD) && yText.Contains(yU))
            {
               int yTagFirst = -1;
               for (int i = yCaretPos; i >= 0; i--)
               {
                  if (yText.Substring(i, 1) == yD)
                  {
                     yTagFirst = i + 1;
                     break;
                  }
               }

               int yTagLast = -1;
               for (int i = yCaretPos; i < yTextLen; i++)
               {
                  if (yText.Substring(i, 1) == yU)
                  {
                     yTagLast = i;
                     break;
                  }
               }

               if (yTagFirst >= 0 && yTagLast >= 0)
               {
                  yResult = yText.Substring(yTagFirst, yTagLast - yTagFirst);
                  if (ySelectTagInText)
                  {
                     this.rtfBox.SelectionStart = yTagFirst - 1;
                     this.rtfBox.SelectionLength = (yTagLast - yTagFirst) + 2;
                  }
               }
            }
         }
         return yResult;
      }

      #region Statuszeile

      /// <summary>
      /// Blanks Statuszeile at status line info
      /// </summary>
      public void PELMETRAHideStatusMessage()
      {
         if (this.InvokeRequired)
         {
            this.Invoke(new System.Windows.Forms.MethodInvoker(this.PELMETRAHideStatusMessage));
         }
         else
         {
            this.ssDocument.tsslText.Text = "";
         }
      }

      /// <summary>
      /// Schreibt Text in Statuszeile
      /// </summary>
      /// <param name="yMessage">string: Text</param>
      public void PELMETRAShowStatusMessage(string yMessage)
      {
         if (this.InvokeRequired)
         {
            base.Invoke(new CALNETEC.Common.Delegates.StringTellerDelegate(this.PELMETRAShowStatusMessage), new object[] { yMessage });
         }
         else
         {
            this.ssDocument.tsslText.Text = yMessage;
         }
      }


      #endregion //-->Statuszeile

      /// <summary>
      /// Returns false without any change when the start lies beyond the text. When only the end
      /// lies beyond it, the caret is still moved to the start and false is returned: with 10
      /// characters, (8, 5) moves the caret to 8 and keeps the old selection length.
      /// </summary>
      public bool PELMETRASelectText(int ySelectionStart, int ySelectionLength)
      {
         bool b = false;

         if (ySelectionStart <= this.rtfBox.Text.Length)
         {
            this.rtfBox.SelectionStart = ySelectionStart;

            if ((ySelectionStart + ySelectionLength) <= this.rtfBox.Text.Length)
            {
               this.rtfBox.SelectionLength = ySelectionLength;

               b = true;
            }
         }
         return b;
      }

      #region -->Spellcheck

      public void PELMETRAHideAllTextErrorMarks()
      {
         Color yBackColor = this.rtfBox.BackColor;
         bool yWasReadOnly = this.rtfBox.ReadOnly;

         try
         {
            // The box is made read-only during recoloring. Its previous state is restored
            // afterwards.
            this.rtfBox.ReadOnly = true;
            // The whole text gets the document's default color and the box's own back color, which
            // removes error coloring and any other text and back colors alike.
            this.rtfBox.BeginUpdate();

            this.SetProtectedSectionsUnProtected();

            using (PELMETRARichTextSelectionStack.PushPopSection(this.rtfBox))
            {
               this.rtfBox.SelectAll();
               this.rtfBox.SelectionColor = this.PELMETRADocument.DocumentInfo.DefaultColor;
               this.rtfBox.SelectionBackColor = yBackColor;
            }
         }
         catch (Exception ex)
         {
            DebugLogE.WriteLine(new ExceptionInfo(ex));
         }
         finally
         {
            // Protection is applied again through SetProtectedSectionsProtected, and the box's
            // earlier read only state is restored even after an exception.
            this.SetProtectedSectionsProtected();
            this.rtfBox.EndUpdate();
            this.rtfBox.ReadOnly = yWasReadOnly;
         }
      }

      /// <summary>
      /// Ersetzt ein Zeichen abhängig von der Position im Text durch andere.
      /// Zeichen werden von hinten nach vorne im Text ersetzt.
      /// </summary>
      /// <param name="yPositions">Position bzw. Indizies im Text der Ersetzten Zeichen</param>
      /// <param name="yReplaceWith">Zeichen mit dem ersetzt werden soll</param>
      public void PELMETRAChangeAllCharsOnPositions(int[] yPositions, string yReplaceWith)
      {
         try
         {
            this.rtfBox.BeginUpdate();
            using (PELMETRARichTextSelectionStack.PushPopSection(this.rtfBox))
            {
               List<int> yPositions2 = new List<int>(yPositions);
               yPositions2.Sort();
               for (int i = yPositions2.Count - 1; i >= 0; i--)
               {
                  this.rtfBox.SelectionStart = yPositions2[i];
                  this.rtfBox.SelectionLength = 1;
                  this.rtfBox.SelectedText = yReplaceWith;
               }
               this.PELMETRAWriteRTFTextToPELMETRADokument();
            }
         }
         catch (Exception e)
         {
            DebugLogE.WriteLine(new ExceptionInfo(e));
         }
         finally
         {
            this.rtfBox.EndUpdate();
         }
      }

      /// <summary>
      /// Runs the check on the calling thread with the box read only and not redrawn, restores the
      /// read only state stored in the result and returns true when no error was counted. Unlike
      /// EndCheckCharSet, this path does not load yResult.RtfText into the box.
      /// </summary>
      public bool PELMETRACheckCharsetSync(PELMETRADocumentCheckCharsetResult yResult)
      {
         try
         {
            this.NativeRTFBox.ReadOnly = true;
            this.NativeRTFBox.BeginUpdate();
            this.InternCheckCharSet(yResult);
         }
         finally
         {
            this.NativeRTFBox.EndUpdate();
            this.NativeRTFBox.ReadOnly = yResult.RTFWasReadOnly;
         }
         return (yResult.Listener.CountErrors == 0);
      }

      public void PELMETRACheckCharsetStartASync()
      {
         // The result is built from the box and from a freshly created character set.
         this.PELMETRACheckCharsetStartASync(new PELMETRADocumentCheckCharsetResult(this.NativeRTFBox, this.PELMETRADocumentCharSet));
      }

      /// <summary>
      /// Makes the box read only, shows the wait cursor and suspends redrawing, then runs
      /// InternCheckCharSet through the delegate's BeginInvoke. EndInternCheckCharSet is called
      /// when the check has finished and finds the result in _resultAsync, so a second start before
      /// the first ends replaces the stored result.
      /// </summary>
      public void PELMETRACheckCharsetStartASync(PELMETRADocumentCheckCharsetResult yResult)
      {
         this.NativeRTFBox.UseWaitCursor = true;

         this.NativeRTFBox.ReadOnly = true;
         this.NativeRTFBox.BeginUpdate();
         this._resultAsync = yResult;
         new InternCheckCharSetDelegate(this.InternCheckCharSet).BeginInvoke(yResult, new AsyncCallback(this.EndInternCheckCharSet), null);
      }

      private void EndInternCheckCharSet(IAsyncResult yResult)
      {
         //Ergebnis steht in _resultAsync:
         this.EndCheckCharSet();
      }

      /// <summary>
      /// Arrives from the worker thread and re-invokes itself on the UI thread. Highlighted RTF is
      /// loaded only when there are errors and highlighting was requested; EndUpdate pairs with the
      /// BeginUpdate of the start method, read only state and cursor are restored, and only then
      /// are handlers told.
      /// </summary>
      private void EndCheckCharSet()
      {
         if (this.InvokeRequired)
         {
            this.Invoke(new MethodInvoker(this.EndCheckCharSet));
            return;
         }

         if (this._resultAsync.HasErrors && this._resultAsync.HighliteErrors)
         {
            this.NativeRTFBox.Rtf = this._resultAsync.RtfText;
         }

         this.NativeRTFBox.EndUpdate();
         this.NativeRTFBox.ReadOnly = this._resultAsync.RTFWasReadOnly;
         this.NativeRTFBox.UseWaitCursor = false;

         this.RaisePELMETRACheckCharsetAsyncEnded(this, new PELMETRADocumentCheckCharsetEventArgs(this._resultAsync));
      }

      private delegate void InternCheckCharSetDelegate(PELMETRADocumentCheckCharsetResult yResult);
      /// <summary>
      /// Loads the result's RTF into a temporary box, checks the plain text against the character
      /// set, and on failure with highlighting colors every reported section white on maroon and
      /// writes the temporary box's RTF back into the result. The box displayed on screen is not
      /// touched here.
      /// </summary>
      private void InternCheckCharSet(PELMETRADocumentCheckCharsetResult yResult)
      {
         using (PELMETRARichTextBox yTemp = new PELMETRARichTextBox())
         using (PELMETRADiagnoseTimer yTimer = PELMETRADiagnoseTimer.GetAutoLogTimer("InternCheckCharSet", PELMETRADiagnoseTimerOptions.None))
         {
            yTimer.StartTimer("GetRtfText()");
            yTemp.Rtf = yResult.RtfText;

            yTimer.StartTimer("CheckCharSet()");
            bool yOK = yResult.Charset.CheckCharset(yResult.PlainText, yResult.Listener);

            yTimer.StartTimer("SetColorSections()");
            if (!yOK && yResult.HighliteErrors)
            {
               foreach (PELMETRADocumentTextSection s in yResult.Listener.HighLiteSections)
               {
                  yTemp.SelectionStart = s.Start;
                  yTemp.SelectionLength = s.Length;
                  yTemp.SelectionColor = Color.White;
                  yTemp.SelectionBackColor = Color.Maroon;
               }
               yTimer.StartTimer("ReReadRTFText");
               yResult.RtfText = yTemp.Rtf;
               yTimer.StopTimer();
            }
         }
      }

      /// <summary>
      /// Loads the box's RTF into a temporary plain RichTextBox and scans it one character at a
      /// time, grouping consecutive characters whose back color differs from the box's back color
      /// into sections. For "abXYc" with X and Y on yellow, a section starts at 2 when X is met and
      /// closes at 4 when c, with the default color, is met, giving start 2, end 4, text "XY" and
      /// yellow.
      /// </summary>
      public List<PELMETRADocumentBackColorInfo> PELMETRAGetColoredTextSections()
      {
         List<PELMETRADocumentBackColorInfo> yInfos = new List<PELMETRADocumentBackColorInfo>();

         using (RichTextBox yTemp = new RichTextBox()) //kein PELMETRARichText, da hier externer Service
         {
            yTemp.Rtf = this.rtfBox.Rtf;

            Color yInfoColor = yTemp.BackColor;
            Color yTempColor = yTemp.BackColor;
            int yChunk = -1;
            string yText = yTemp.Text;
            for (int i = 0; i < yText.Length; i++)
            {
               yTemp.SelectionStart = i;
               yTemp.SelectionLength = 1;
               // A section is closed when the color changes or at the last character, and the
               // tracked color falls back to the default, so the next character can open a new
               // section.
               if ((yTemp.SelectionBackColor.ToArgb() != yInfoColor.ToArgb()) || (i == (yText.Length - 1)))
               {
                  //add new Section
                  if (yChunk >= 0)
                  {
                     yInfos.Add(new PELMETRADocumentBackColorInfo(yChunk, i, yText.Substring(yChunk, i - yChunk), yInfoColor));
                     yChunk = -1;
                     yInfoColor = yTempColor;
                  }
               }

               if (yTemp.SelectionBackColor.ToArgb() != this.rtfBox.BackColor.ToArgb())
               {
                  if (yTemp.SelectionBackColor.ToArgb() != yInfoColor.ToArgb())
                  {
                     yInfoColor = yTemp.SelectionBackColor;
                     yChunk = i;
                  }
               }
            }

            if (yChunk >= 0)
            {
               // A section still open at the end of the text reaches to its last character.
               yInfos.Add(new PELMETRADocumentBackColorInfo(yChunk, yText.Length, yTemp.Text.Substring(yChunk), yInfoColor));
            }
         }

         return yInfos;
      }

      #endregion

      #region -->GenderedText

      /// <summary>
      /// Resets to white, not to the box's back color.
      /// </summary>
      private void ResetSelectionBackColor(int yIndex, int yLength)
      {
         this.SetSelectionBackColor(yIndex, yLength, Color.White);
      }

      private delegate void ColorTellerDelegate(int yIndex, int yLength, Color yColor);
      /// <summary>
      /// Marshals to the UI thread when needed, then selects the range and colors it; the selection
      /// is left on that range.
      /// </summary>
      private void SetSelectionBackColor(int yIndex, int yLength, Color yColor)
      {
         if (this.InvokeRequired)
         {
            base.Invoke(new PELMETRADocumentEditControl.ColorTellerDelegate(this.SetSelectionBackColor), yIndex, yLength, yColor);
         }
         else
         {
            this.NativeRTFBox.SelectionStart = yIndex;
            this.NativeRTFBox.SelectionLength = yLength;
            this.NativeRTFBox.SelectionBackColor = yColor;

         }
      }

      #endregion

      #endregion //Steuerelemente Methods

      #endregion

      #region - Windows Form Designer generated code -

      /// <summary>
      /// The order of Controls.Add decides docking: the side bar, added last, is docked first along
      /// the whole right edge, then the toolbar and the message panel take the top, and panelBase
      /// fills the rest with the status strip at its bottom and the box docked inside panelRtf.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         this.toolTip = new System.Windows.Forms.ToolTip(this.components);
         this.panelBase = new System.Windows.Forms.Panel();
         this.panelRtf = new System.Windows.Forms.Panel();
         this.rtfBox = new CALNETEC.Windows.Forms.RTFTextBoxes.PELMETRARichTextBox();
         this.ssDocument = new PELMETRADocumentEditStatusStrip();
         this.msgPanel = new CALNETEC.Windows.Forms.Panels.PELMETRAMessagePanel();
         this.tsDocument = new CALNETEC.Windows.Forms.ToolStrips.PELMETRAToolStrip();
         this.ctlSideBarRight = new CALNETEC.Windows.Forms.Panels.E2KHCollapsibleHostPanel();
         this.panelBase.SuspendLayout();
         this.panelRtf.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.ctlSideBarRight)).BeginInit();
         this.SuspendLayout();
         // 
         // panelBase
         // 
         this.panelBase.Controls.Add(this.panelRtf);
         this.panelBase.Controls.Add(this.ssDocument);
         this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
         this.panelBase.Location = new System.Drawing.Point(0, 25);
         this.panelBase.Name = "panelBase";
         this.panelBase.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
         this.panelBase.Size = new System.Drawing.Size(547, 411);
         this.panelBase.TabIndex = 4;
         // 
         // panelRtf
         // 
         this.panelRtf.Controls.Add(this.rtfBox);
         this.panelRtf.Dock = System.Windows.Forms.DockStyle.Fill;
         this.panelRtf.Location = new System.Drawing.Point(0, 1);
         this.panelRtf.Name = "panelRtf";
         this.panelRtf.Size = new System.Drawing.Size(547, 388);
         this.panelRtf.TabIndex = 1;
         this.panelRtf.SizeChanged += new System.EventHandler(this.panelRtf_SizeChanged);
         // 
         // rtfBox
         // 
         this.rtfBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
         this.rtfBox.BulletIndent = 24;
         this.rtfBox.Dock = System.Windows.Forms.DockStyle.Fill;
         this.rtfBox.HideSelection = false;
         this.rtfBox.Location = new System.Drawing.Point(0, 0);
         this.rtfBox.Name = "rtfBox";
         this.rtfBox.NoneEditRegionBackColor = System.Drawing.Color.Empty;
         this.rtfBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.ForcedBoth;
         this.rtfBox.ShowSelectionMargin = true;
         this.rtfBox.Size = new System.Drawing.Size(547, 388);
         this.rtfBox.TabIndex = 0;
         this.rtfBox.Text = "";
         this.rtfBox.ZoomFactorChanged += new System.EventHandler(this.rtfBox_ZoomFactorChanged);
         this.rtfBox.RightMarginChanged += new System.EventHandler(this.rtfBox_RightMarginChanged);
         this.rtfBox.AfterPaste += new System.EventHandler(this.rtfBox_AfterPaste);
         this.rtfBox.SelectionChanged += new System.EventHandler(this.rtfBox_SelectionChanged);
         this.rtfBox.TextChanged += new System.EventHandler(this.rtfBox_TextChanged);
         this.rtfBox.Enter += new System.EventHandler(this.rtfBox_Enter);
         this.rtfBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.rtfBox_KeyDown);
         this.rtfBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.rtfBox_KeyUp);
         // 
         // ssDocument
         // 
         this.ssDocument.Dock = System.Windows.Forms.DockStyle.Bottom;
         this.ssDocument.Location = new System.Drawing.Point(0, 389);
         this.ssDocument.Name = "ssDocument";
         this.ssDocument.Padding = new System.Windows.Forms.Padding(1, 1, 1, 1);
         this.ssDocument.Size = new System.Drawing.Size(547, 22);
         this.ssDocument.TabIndex = 1;
         // 
         // msgPanel
         // 
         this.msgPanel.AutoSize = true;
         this.msgPanel.Dock = System.Windows.Forms.DockStyle.Top;
         this.msgPanel.Location = new System.Drawing.Point(0, 25);
         this.msgPanel.Name = "msgPanel";
         this.msgPanel.Size = new System.Drawing.Size(547, 0);
         this.msgPanel.TabIndex = 3;
         // 
         // tsDocument
         // 
         this.tsDocument.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
         this.tsDocument.Location = new System.Drawing.Point(0, 0);
         this.tsDocument.Name = "tsDocument";
         this.tsDocument.Padding = new System.Windows.Forms.Padding(0, 0, 1, 1);
         this.tsDocument.Size = new System.Drawing.Size(547, 25);
         this.tsDocument.TabIndex = 2;
         this.tsDocument.Text = "Dokument";
         // 
         // ctlSideBarRight
         // 
         this.ctlSideBarRight.Caption = "Werkzeuge";
         this.ctlSideBarRight.CaptionAlignment = System.Drawing.ContentAlignment.MiddleLeft;
         this.ctlSideBarRight.CloseVisible = false;
         this.ctlSideBarRight.Dock = System.Windows.Forms.DockStyle.Right;
         this.ctlSideBarRight.Location = new System.Drawing.Point(547, 0);
         this.ctlSideBarRight.Name = "ctlSideBarRight";
         this.ctlSideBarRight.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
         this.ctlSideBarRight.Size = new System.Drawing.Size(200, 436);
         this.ctlSideBarRight.SplitterActive = true;
         this.ctlSideBarRight.TabIndex = 5;
         this.ctlSideBarRight.UseAutoGrouping = true;
         this.ctlSideBarRight.Visible = false;
         // 
         // PELMETRADocumentEditControl
         // 
         this.Controls.Add(this.panelBase);
         this.Controls.Add(this.msgPanel);
         this.Controls.Add(this.tsDocument);
         this.Controls.Add(this.ctlSideBarRight);
         this.Name = "PELMETRADocumentEditControl";
         this.Size = new System.Drawing.Size(747, 436);
         this.panelBase.ResumeLayout(false);
         this.panelRtf.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.ctlSideBarRight)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();

      }
      #endregion //Windows Form Designer generated code

      #region - PELMETRADocumentEditControl - Fields -

      /// <summary>
      /// Lower bound of the side bar width; it wins over the cap at half the control width.
      /// </summary>
      public const int SIDEBAR_MINIMUM_WIDTH = 150;

      /// <summary>
      /// Side bar panel names, used both as Control.Name and as lookup keys in EnsureClientPanel
      /// and PELMETRAExpandPanel.
      /// </summary>
      public const string NAME_SB_DOCUMENTTAGS = "DOCUMENTTAGS";
      public const string NAME_SB_CHECKCHARSET = "CHECKCHARSET";
      public const string NAME_SB_UDVVARIABLES = "UDVVARIABLES";
      public const string NAME_SB_GENDERING = "GENDERING";

      /// <summary>
      /// Item names of the edit menu, used as indexer keys when setting availability before a popup
      /// and as case labels when dispatching clicks.
      /// </summary>
      public const string NAME_REMOVE_TAG = "REMOVE_TAG";
      public const string NAME_MERGE_TAG = "MERGE_TAG";
      public const string NAME_PROTECT_TAGS = "PROTECT_TAGS";
      public const string NAME_HULL_WITH_TAGS = "HULL_WITH_TAGS";
      public const string NAME_UDV_ADDVARIABLE = "UDV_ADDVARIABLE";
      public const string NAME_UDV_EDITVARIABLE = "UDV_EDITVARIABLE";
      public const string NAME_GENDER_TEXT = "GENDER_TEXT";

      private PELMETRADocument _pelmetraDocument;
      private bool _readOnly;	            //Schreibgeschützte Informationtextzeile

      private Font _defaultFont;

      private PELMETRADocumentEditRegionStyle _editRegionStyle;
      private PELMETRADocumentEditStyle _editStyle;

      /// <summary>
      /// Marks the sections of programmatic updates; OnPELMETRAEventDataChanged reads its Enabled
      /// state.
      /// </summary>
      private StatusStack _uiEvents = new StatusStack();

      /// <summary>
      /// Filled by PELMETRASetGUICapabilities and read by every PELMETRACan query.
      /// </summary>
      private PELMETRADocumentConfig _config = new PELMETRADocumentConfig();
      private PELMETRADocumentUserSettings _userSettings = new PELMETRADocumentUserSettings();

      /// <summary>
      /// Supplies every font this control puts into the box and is disposed in Dispose and at the
      /// start of each PELMETRASetDocument.
      /// </summary>
      private PELMETRAFontCache _fontCache = new PELMETRAFontCache();

      private PELMETRADocumentTagContext _documentTagContext;
      /// <summary>
      /// Both flags start true, so a new control protects tags unless told otherwise.
      /// </summary>
      private bool _tagsProtectionEnabled = true;
      private bool _tagsProtectionActive = true;

      protected PELMETRAContextMenuEditText _editContextMenu;

      private PELMETRARichTextBox rtfBox;
      private PELMETRAToolStrip tsDocument;
      private PELMETRAMessagePanel msgPanel;
      private ToolTip toolTip;
      private Panel panelBase;
      private Panel panelRtf;
      private PELMETRADocumentEditStatusStrip ssDocument;
      private E2KHCollapsibleHostPanel ctlSideBarRight;

      /// <summary>
      /// The side bar controls stay null until EnsureClientPanel creates their panels.
      /// </summary>
      private PELMETRADocumentCheckCharsetControl ctlCheckCharset;
      private E2KUDVDefinitionSideBarControl ctlUDVDefinitions;
      private PELMETRADocumentTagSideBarControl ctlDocumentTags;
      private PELMETRAGenderingSideBarControl ctlGendering;

      private PELMETRAContextMenuFormat _formatContextMenu;

      /// <summary>
      /// The toolbar items are created by PELMETRASetGUICapabilities and stay null when their
      /// capability is off.
      /// </summary>
      private PELMETRAFontDialogToolStripButton tsbFontDialog;
      private PELMETRAFontNameToolStripComboBox tscmbFontName;
      private PELMETRAFontSizeToolStripComboBox tscmbFontSize;
      private PELMETRADocumentBulletInfoSplitButton tssbBullets;
      private PELMETRADocumentForeColorSplitButton tssbForeColor;
      private PELMETRADocumentBackColorSplitButton tssbBackColor;
      private PELMETRAToolStripDropDownButton tsddEditRegion;
      private PELMETRAToolStripButton tsb_ContextHeader1;
      private PELMETRAToolStripButton tsb_ContextHeader2;

      private PELMETRAFontInfo _fontMarkDownHeader1;
      private PELMETRAFontInfo _fontMarkDownHeader2;

      private PELMETRAMenuItem biProtectTags;

      /// <summary>
      /// Shared between PELMETRACheckCharsetStartASync and EndCheckCharSet for the running
      /// asynchronous check.
      /// </summary>
      private PELMETRADocumentCheckCharsetResult _resultAsync;

      private IContainer components;

      #endregion //Steuerelement Fields


      /// <summary>
      /// Each instance gets a new identifier, which is passed to the gendering side bar control.
      /// </summary>
      public Guid _dataStoreID = Guid.NewGuid();

   }
}
