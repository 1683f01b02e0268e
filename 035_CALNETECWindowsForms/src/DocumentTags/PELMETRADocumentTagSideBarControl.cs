/*
 * Extends the tag selection view so a chosen variable is inserted into a document edit control.
 * The constructor that takes the edit control refreshes that editor's tag context when it is dirty
 * and loads its sections and descriptors into the base view. Double-clicking a list item then
 * raises PELMETRADocumentTagSelected and, unless a handler cancels, inserts the variable at the
 * editor's current position. Drag starts take merge-as-text content from the editor's tag context
 * instead of the base class's global context lookup. Single-click activation and hover selection
 * are passed through to the list view.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Document;

namespace CALNETEC.Windows.Forms.DocumentTags
{
  public class PELMETRADocumentTagSideBarControl : PELMETRADocumentTagSelectionControl
  {
    #region Event Deklarationen

    /// <summary>
    /// Each event has its own key object in the inherited Events list, so the two events' handlers
    /// are stored separately.
    /// </summary>
    private object _eventKeyButtonCloseClick = new object();
    /// <summary>
    /// Klick auf Button "Close"
    /// </summary>
    [Category("PELMETRADocumentTagSelectionControl")]
    public event EventHandler ButtonCloseClick
    {
      add { this.Events.AddHandler(_eventKeyButtonCloseClick, value); }
      remove { this.Events.RemoveHandler(_eventKeyButtonCloseClick, value); }
    }

    protected bool IsHookedButtonCloseClick()
    {
      return (this.Events[_eventKeyButtonCloseClick] != null);
    }

    private void RaiseButtonCloseClick(object ySender, EventArgs yArgs)
    {
      EventHandler eventHandlerInvoker = this.Events[_eventKeyButtonCloseClick] as EventHandler;
      if (eventHandlerInvoker != null)
      {
        eventHandlerInvoker(ySender, yArgs);
      }
    }

    private object _eventKeyPELMETRADocumentTagSelected = new object();

    /// <summary>
    /// ein DocumentTag wurde ausgewählt
    /// </summary>
    [Category("PELMETRADocumentTagSelectionControl")]
    public event PELMETRADocumentTagSelectedEventHandler PELMETRADocumentTagSelected
    {
      add { this.Events.AddHandler(_eventKeyPELMETRADocumentTagSelected, value); }
      remove { this.Events.RemoveHandler(_eventKeyPELMETRADocumentTagSelected, value); }
    }

    protected bool IsHookedPELMETRADocumentTagSelected()
    {
      return (this.Events[_eventKeyPELMETRADocumentTagSelected] != null);
    }

    /// <summary>
    /// Handlers receive the args object itself, so one can set Cancel, and
    /// InsertPELMETRADocumentTagAtCurrentPosition reads it afterwards.
    /// </summary>
    private void RaisePELMETRADocumentTagSelected(object ySender, PELMETRADocumentTagSelectedEventArgs yArgs)
    {
      PELMETRADocumentTagSelectedEventHandler eventHandlerInvoker = this.Events[_eventKeyPELMETRADocumentTagSelected] as PELMETRADocumentTagSelectedEventHandler;
      if (eventHandlerInvoker != null)
      {
        eventHandlerInvoker(ySender, yArgs);
      }
    }

    #endregion Event Deklarationen

    #region Properties
    private Windows.Forms.Documents.PELMETRADocumentEditControl _editControl = null;

    private bool _selectWithSingleClick = false;
    private bool _hoverSelection = false;

    /// <summary>
    /// Kontrolliert, ob die anzuzeigenden Dokumentvariablen mit einem einfachen Klick eingefügt werden
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool SelectWithSingleClick
    {
      get { return _selectWithSingleClick; }
      set 
      { 
        _selectWithSingleClick = value;
        // OneClick activates a list item on a single click, while Standard needs a double click;
        // ctlTagListe is the base class's list control.
        ctlTagListe.ListView.Activation = value ? System.Windows.Forms.ItemActivation.OneClick : System.Windows.Forms.ItemActivation.Standard;
      }
    }
    /// <summary>
    /// Kontrolliert, ob Dokumentvariable selektiert wird, wenn man die Maus darüber bewegt
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool HoverSelection
    {
      get { return _hoverSelection; }
      set
      {
        _hoverSelection = value;
        // ListView.HoverSelection selects an item when the pointer rests over it.
        ctlTagListe.ListView.HoverSelection = value;
      }
    }

    #endregion

    #region Methods
    public PELMETRADocumentTagSideBarControl(Windows.Forms.Documents.PELMETRADocumentEditControl yParent) : this()
    {
      _editControl = yParent;

      // Without a tag context the view stays empty. A dirty context is set up first so the lists
      // read next are current. The two-argument overload then leaves the base TagContextID at
      // Guid.Empty, which is why drag starts here take their context from _editControl.
      if (_editControl.PELMETRADocumentTagContext != null)
      {
        // hier z.B. DB-Abfrage
        if (_editControl.PELMETRADocumentTagContext.IsDirty)
          this._editControl.PELMETRADocumentTagContext.PELMETRASetupTagSectionsAndDescriptors();
        
        // Jetzt der Zugriff
        this.SetDocumentTaglist(_editControl.PELMETRADocumentTagContext._tagSectionList, _editControl.PELMETRADocumentTagContext._tagDescriptorList);
      }
    }

    #endregion

    #region Events und Methoden

    /// <summary>
    /// Replaces the base behaviour, so the sidebar inserts the variable instead of raising
    /// DocumentTagDescriptorDoubleClicked; the base handler still checks _uiEvents.Enabled first.
    /// </summary>
    protected override void OnPELMETRAListViewMouseDoubleClick(Windows.Forms.ListViews.PELMETRAListViewClickEventArgs e)
    {
      InsertPELMETRADocumentTagAtCurrentPosition();
    }

    public PELMETRADocumentTagSideBarControl()
       : base()
     {
    }

    protected override void Dispose(bool disposing)
    {
      // Drops the editor reference, so insertion does nothing and merge drags fall back to the tag
      // name after disposal.
      _editControl = null;
      base.Dispose(disposing);
    }

    private void tsSections_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
    }

    /// <summary>
    /// Same payload rules as the base class, but the merger comes from the editor's tag context and
    /// the merged content descriptor step is not tried.
    /// </summary>
    protected override void OnPELMETRAStartDocumentTagDragDropOperation(Windows.Forms.ListViews.PELMETRAListViewDragDropOperationEventArgs e)
    {
      PELMETRADocumentTagListViewItem anItem = e.GetFirstItem<PELMETRADocumentTagListViewItem>();
      if (anItem.Descriptor != null)
      {
        // Without an edit control or tag context the plain tag name is dragged; the merger is
        // expected to exist whenever the editor's context does.
        if (MergeAsText && _editControl != null && _editControl.PELMETRADocumentTagContext != null)
        {
          string tagName = anItem.Descriptor.TagNameHulled;
          PELMETRADocMerger docMerger = _editControl.PELMETRADocumentTagContext.PELMETRAGetDocMerger(anItem.Descriptor);

          e.AllowedEffect = DragDropEffects.Copy | DragDropEffects.Move;
          object merge2RtfObject = docMerger.GetTagContent(tagName);
          if (merge2RtfObject != null)
            e.DataObject = new System.Windows.Forms.DataObject(merge2RtfObject);
          else
            e.DataObject = new System.Windows.Forms.DataObject("FEHLER:" + tagName);
        }
        else
        {
          string tagName = anItem.Descriptor.TagNameHulled;
          e.AllowedEffect = DragDropEffects.Copy | DragDropEffects.Move;
          e.DataObject = new System.Windows.Forms.DataObject(tagName);
        }
      }
    }

    /// <summary>
    /// Runs only with an edit control and exactly one selected item holding a descriptor; with zero
    /// or several items selected, nothing happens.
    /// </summary>
    private void InsertPELMETRADocumentTagAtCurrentPosition()
    {
      if (_editControl != null)
      {
        if (ctlTagListe.SelectedCount == 1)
        {
          PELMETRADocumentTagDescriptor tagDescriptor = ctlTagListe.PELMETRAGetFirstSelectedListViewItemTag<PELMETRADocumentTagDescriptor>();
          if (tagDescriptor != null)
          {
            // The current MergeAsText choice travels in the args to both the event handlers and
            // the edit control.
            PELMETRADocumentTagSelectedEventArgs A = new PELMETRADocumentTagSelectedEventArgs(tagDescriptor, this.MergeAsText, true);
            RaisePELMETRADocumentTagSelected(this, A);
            // A handler that sets Cancel stops the insertion.
            if (!A.Cancel)
              _editControl.InsertPELMETRADocumentTagAtCurrentPosition(A);
          }

        }
      }
    }

    #endregion Events und Methoden
  }
}
