/*
 * Shows document variables in a tool window: a toolstrip of section buttons, a tree of variable
 * paths and a list of the variables under the selected tree node. SetDocumentTaglist stores the
 * sections and descriptors and rebuilds the toolstrip and the full tree. A section button click
 * rebuilds the tree filtered to that section and selects its first root node, whose AfterSelect
 * handler fills the list with that node's subtree. Tree nodes are cached in a map keyed by the
 * upper-cased path, and each node's Tag holds the descriptors stored at that node's path.
 * Double-click and delayed selection in the list are forwarded as events, and a drag start
 * produces either the plain tag name or, with MergeAsText, merged content.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Document;
using CALNETEC.Windows.Forms.GUIEvents;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.ToolStrips;

namespace CALNETEC.Windows.Forms.DocumentTags
{
  public class PELMETRADocumentTagSelectionControl : Windows.Forms.ToolWindows.PELMETRAToolWindowBaseControl
  {
    public const string NAME_ALL_SECTIONS = "ALL_SECTIONS";
    public const string NAME_MERGE_AS_TEXT = "MERGE_AS_TEXT";

    private Windows.Forms.ToolStrips.PELMETRAToolStripCheckBox tscbMergeText;
    protected PELMETRADocumentTagListControl ctlTagListe;
    protected PELMETRAToolStrip tsSections;
    private System.ComponentModel.IContainer components;
    protected System.Windows.Forms.TreeView tlvPathNames;
    private System.Windows.Forms.Splitter splitter1;

    #region Event Deklarationen

    /// <summary>
    /// Key object for this event in the inherited Events list; each event uses its own instance, so
    /// handlers added here are kept apart from those of the Selected event.
    /// </summary>
    private object _eventKeyDocumentTagDescriptorDoubleClicked = new object();

    /// <summary>
    /// Doppelklick auf markierte Dokumentvariable
    /// </summary>
    [Category("PELMETRADocumentTagSelectionControl")]
    public event PELMETRADocumentTagDescriptorEventHandler DocumentTagDescriptorDoubleClicked
    {
      add => Events.AddHandler(this._eventKeyDocumentTagDescriptorDoubleClicked, value);

      remove => Events.RemoveHandler(this._eventKeyDocumentTagDescriptorDoubleClicked, value);
    }

    protected bool IsHookedDocumentTagDescriptorDoubleClicked() => Events[this._eventKeyDocumentTagDescriptorDoubleClicked] != null;

    private void RaiseDocumentTagDescriptorDoubleClicked(object ySender, PELMETRADocumentTagDescriptorEventArgs yArgs)
    {
      // Invokes whatever combined delegate is stored under the key; with no subscribers the type
      // test fails and the call is skipped.
      if (!(Events[this._eventKeyDocumentTagDescriptorDoubleClicked] is PELMETRADocumentTagDescriptorEventHandler eventHandlerInvoker))
        return;
      eventHandlerInvoker(ySender, yArgs);
    }

    private object _eventKeyDocumentTagDescriptorSelected = new object();

    /// <summary>
    /// neues Item selektiert
    /// </summary>
    [Category("PELMETRADocumentTagSelectionControl")]
    public event PELMETRADocumentTagDescriptorEventHandler DocumentTagDescriptorSelected
    {
      add => Events.AddHandler(this._eventKeyDocumentTagDescriptorSelected, value);

      remove => Events.RemoveHandler(this._eventKeyDocumentTagDescriptorSelected, value);
    }

    protected bool IsHookedDocumentTagDescriptorSelected() => Events[this._eventKeyDocumentTagDescriptorSelected] != null;

    private void RaiseDocumentTagDescriptorSelected(object ySender, PELMETRADocumentTagDescriptorEventArgs yArgs)
    {
      if (!(Events[this._eventKeyDocumentTagDescriptorSelected] is PELMETRADocumentTagDescriptorEventHandler eventHandlerInvoker))
        return;
      eventHandlerInvoker(ySender, yArgs);
    }

    #endregion Event Deklarationen

    #region Properties

    /// <summary>
    /// Both lists are replaced with fresh copies by SetDocumentTaglist, so later changes to the
    /// caller's collections do not reach the control; FillSectionsToSectionToolStrip sorts
    /// _sectionList in place.
    /// </summary>
    private List<PELMETRADocumentTagDescriptor> _tagList = new List<PELMETRADocumentTagDescriptor>();
    private List<PELMETRADocumentTagSection> _sectionList = new List<PELMETRADocumentTagSection>();
    /// <summary>
    /// Section shown in the tree; null means all sections. Set by section button clicks and reset
    /// to null whenever the toolstrip is rebuilt.
    /// </summary>
    private PELMETRADocumentTagSection _currentSection;
    /// <summary>
    /// Tree nodes keyed by the upper-cased path, so paths differing only in letter case share one
    /// node. Cleared together with tlvPathNames.Nodes before every rebuild.
    /// </summary>
    private HashtableEx<string, TreeNode> _htxTreeNodesByPath = new HashtableEx<string, TreeNode>();
    /// <summary>
    /// Section lookup by name, used only to pick the image of a newly created tree node; with
    /// duplicate section names the later one in the sorted list wins.
    /// </summary>
    private HashtableEx<string, PELMETRADocumentTagSection> _htxSectionsByName = new HashtableEx<string, PELMETRADocumentTagSection>();

    private bool _showMergeAsText = false;
    private bool _mergeAsText = false;

    /// <summary>
    /// Kontrolliert, ob der Umschalter MergeAsText dargestellt wird
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool ShowMergeAsText
    {
      get { return _showMergeAsText; }
      set
      {
        _showMergeAsText = value;
        // tscbMergeText is created only in the run-mode branch of the constructor, so this setter
        // relies on that branch having run. Available rather than Visible also takes the hidden
        // item out of the toolstrip layout.
        tscbMergeText.Available = value;
      }
    }
    /// <summary>
    /// Kontrolliert, ob der Variablentext beim Einfügen als Text eingefügt wird
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool MergeAsText
    {
      get { return _mergeAsText; }
      set
      {
        _mergeAsText = value;
        // Setting Checked raises CheckedChanged, whose handler writes the same value back into
        // _mergeAsText.
        tscbMergeText.Checked = value;
      }
    }

    /// <summary>
    /// While this is Guid.Empty, merge-as-text drags in OnPELMETRAStartDocumentTagDragDropOperation
    /// fall back to the plain tag name.
    /// </summary>
    private System.Guid _tagContextID = System.Guid.Empty;

    /// <summary>
    /// Key des TagContexts, in dem gearbeitet werden darf.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public System.Guid TagContextID
    {
      get { return _tagContextID; }
      set { _tagContextID = value; }
    }

    /// <summary>
    /// Typed FormAccess
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    protected PELMETRABaseForm PELMETRAParentForm
    {
      // Null when the control sits in a form that is not a PELMETRABaseForm, or in no form at all.
      get { return ParentForm as PELMETRABaseForm; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Frischt die Anzeige der Dokumentvariablen auf
    /// </summary>
    public void PELMETRARefreshList()
    {
      FillSectionsToSectionToolStrip();

    }
    public void SetDocumentTaglist(IEnumerable<PELMETRADocumentTagSection> ySections, IEnumerable<PELMETRADocumentTagDescriptor> yTags)
    {
      // Passes Guid.Empty, so after this overload merge-as-text drags in this class carry only the
      // tag name.
      SetDocumentTaglist(Guid.Empty, ySections, yTags);
    }
    public void SetDocumentTaglist(System.Guid yTagContextID, IEnumerable<PELMETRADocumentTagSection> ySections, IEnumerable<PELMETRADocumentTagDescriptor> yTags)
    {
      _tagContextID = yTagContextID;
      _sectionList = new List<PELMETRADocumentTagSection>(ySections);
      _tagList = new List<PELMETRADocumentTagDescriptor>(yTags);
      // Rebuilds the section buttons and the full, unfiltered tree; the list view keeps its items
      // until a tree node is selected.
      FillSectionsToSectionToolStrip();
    }

    #endregion

    #region Events und Methoden

    public PELMETRADocumentTagSelectionControl()
    {
      InitializeComponent();

      // Runtime wiring only; outside run mode the merge checkbox is never created and none of the
      // list or toolstrip handlers are attached.
      if (CALNETECRunMode.Active)
      {
        // With the preview timer, the selection event arrives through
        // PELMETRAListViewSelectedIndexChangedTimerTick rather than on each index change.
        ctlTagListe.PELMETRAConfig.UsePreviewTimer = true;
        tlvPathNames.ImageList = CALNETEC.Windows.Forms.Images.PELMETRAImageListStatifier.PELMETRANativeImageList;
        tsSections.ItemClicked += tsSections_ItemClicked;

        ctlTagListe.PELMETRAListViewMouseDoubleClick += ctlTagListe_PELMETRAListViewMouseDoubleClick;
        ctlTagListe.PELMETRAListViewSelectedIndexChangedTimerTick += ctlTagListe_PELMETRAListViewSelectedIndexChangedTimerTick;

        ctlTagListe.PELMETRAListViewStartDragDropOperation += ctlTagListe_PELMETRAListViewStartDragDropOperation;
        ctlTagListe.PELMETRAListViewDragDropOperationEnded += ctlTagListe_PELMETRAListViewDragDropOperationEnded;

        tscbMergeText = new Windows.Forms.ToolStrips.PELMETRAToolStripCheckBox();
        tscbMergeText.Name = NAME_MERGE_AS_TEXT;
        tscbMergeText.Text = "als Text einfügen";
        tscbMergeText.ToolTipText = "Variable beim Einfügen gleich in Text umwandeln";
        tscbMergeText.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
        // ShowMergeAsText is still false at this point, so the checkbox starts hidden until a
        // caller turns it on.
        tscbMergeText.Available = ShowMergeAsText;
        tscbMergeText.Checked = false;
        tscbMergeText.CheckedChanged += tscbMergeText_CheckedChanged;

        // FillSectionsToSectionToolStrip clears all toolstrip items and re-adds this same
        // instance, so the checked state survives rebuilds.
        tsSections.PELMETRAAddItem(tscbMergeText);
        tsSections.ItemClicked += tsSections_ItemClicked;
      }
    }

    private void tscbMergeText_CheckedChanged(object sender, EventArgs e)
    {
      // Keeps the field in step with user clicks; MergeAsText reads the field, not the checkbox.
      _mergeAsText = tscbMergeText.Checked;
    }

    private void ctlTagListe_PELMETRAListViewStartDragDropOperation(object sender, PELMETRAListViewDragDropOperationEventArgs e)
    {
      OnPELMETRAStartDocumentTagDragDropOperation(e);
    }

    protected virtual void OnPELMETRAStartDocumentTagDragDropOperation(PELMETRAListViewDragDropOperationEventArgs e)
    {
      // Only the first dragged item is used, and nothing is set when its descriptor is null.
      PELMETRADocumentTagListViewItem anItem = e.GetFirstItem<PELMETRADocumentTagListViewItem>();
      if (anItem.Descriptor != null)
      {
        // The merge path needs both MergeAsText and a tag context; the fallback branches put the
        // hulled tag name into the data object as plain text.
        if ((MergeAsText) && _tagContextID!=System.Guid.Empty)
        {
          string tagName = anItem.Descriptor.TagNameHulled;
          PELMETRADocMerger docMerger = E2KGUIManager.DocumentTags[_tagContextID].PELMETRAGetDocMerger(anItem.Descriptor);

          e.AllowedEffect = DragDropEffects.Copy | DragDropEffects.Move;
          if (docMerger != null)
          {
            // Preferred payload: a merged content descriptor supplies its own data object. When it
            // is null, the merger's raw tag content is used; when that is null too, the text
            // "FEHLER:" followed by the tag name is used, so the drag still carries data.
            PELMETRADocumentTagContentDescriptor A = E2KGUIManager.DocumentTags[_tagContextID].PELMETRAGetTagDescriptorMerged(tagName, true, null);

            if (A != null)
              e.DataObject = A.GetDataObjectForDragDrop();
            else
            {
              object merge2RtfObject = docMerger.GetTagContent(tagName);
              if (merge2RtfObject != null)
                e.DataObject = new System.Windows.Forms.DataObject(merge2RtfObject);
              else
                e. DataObject = new System.Windows.Forms.DataObject("FEHLER:" + tagName);
            }
          }
          else
            e.DataObject = new System.Windows.Forms.DataObject(tagName);
        }
        else
        {
          string tagName = anItem.Descriptor.TagNameHulled;
          e.AllowedEffect = DragDropEffects.Copy | DragDropEffects.Move;
          e.DataObject = new System.Windows.Forms.DataObject(tagName);
        }
      }
    }

    private void ctlTagListe_PELMETRAListViewDragDropOperationEnded(object sender, PELMETRADragDropResultEventArgs e)
    {
      // Reports the drop result application-wide, tagged with this control's name and the parent
      // form ID. This requires a PELMETRABaseForm parent; any other parent makes PELMETRAParentForm
      // null.
      E2KGUIManager.Events.RaiseGUIEvent(new E2KGUIEventDragDropResultEventArgs(this.Name, "", this.PELMETRAParentForm.PELMETRAFormID, e));
    }

    private void ctlTagListe_PELMETRAListViewSelectedIndexChangedTimerTick(object sender, System.EventArgs e)
    {
      // Runs after the list's preview timer; the event is raised without a null check, so
      // subscribers get whatever the helper returns for the first selected item.
      PELMETRADocumentTagDescriptor tagDescriptor = ctlTagListe.PELMETRAGetFirstSelectedListViewItemTag<PELMETRADocumentTagDescriptor>();
      RaiseDocumentTagDescriptorSelected(this, new PELMETRADocumentTagDescriptorEventArgs(tagDescriptor));
    }

    protected override void OnSizeChanged(System.EventArgs e)
    {
      base.OnSizeChanged(e);
      // tlvPathNames is null until InitializeComponent has created it. Afterwards the tree takes a
      // third of the width: for example, 489 pixels gives 163 under integer division.
      if (tlvPathNames != null)
        tlvPathNames.Width = this.Width / 3;

    }

    protected virtual void OnPELMETRAListViewMouseDoubleClick(PELMETRAListViewClickEventArgs e)
    {
      PELMETRADocumentTagDescriptor tagDescriptor;

      // Items whose Tag is not a descriptor are ignored, so no event is raised for them.
      // Subclasses can override this method to react differently.
      if (e.Item.Tag is PELMETRADocumentTagDescriptor)
      {
        tagDescriptor = e.Item.Tag as PELMETRADocumentTagDescriptor;
        RaiseDocumentTagDescriptorDoubleClicked(this, new PELMETRADocumentTagDescriptorEventArgs(tagDescriptor));
      }
    }

    private void ctlTagListe_PELMETRAListViewMouseDoubleClick(object sender, PELMETRAListViewClickEventArgs e)
    {
      // Double-clicks are dropped while _uiEvents is not enabled.
      if (_uiEvents.Enabled)
      {
        OnPELMETRAListViewMouseDoubleClick(e);
      }
    }

    private void tlvPathNames_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
    {
      // The list is cleared first, so selecting a node without a holder leaves it empty.
      ctlTagListe.PELMETRAClearList();

      if (e.Node != null)
      {
        NodeTagDescriptorHolder nodeTag = e.Node.Tag as NodeTagDescriptorHolder;
        if (nodeTag != null)
        {
          List<PELMETRADocumentTagListViewItem> items = new List<PELMETRADocumentTagListViewItem>();
          // The variables of the node and of every node below it are collected, so selecting a
          // parent shows the whole subtree.
          AddSubtreeItems(e.Node, items);

          ctlTagListe.PELMETRABulkAddItems(items);
        }
      }
    }

    /// <summary>
    /// Depth-first: a node's own descriptors are added before those of its children, in child
    /// order, so parent variables come first in the list.
    /// </summary>
    private void AddSubtreeItems(TreeNode yNode, List<PELMETRADocumentTagListViewItem> yItems)
    {
      NodeTagDescriptorHolder nodeTag = yNode.Tag as NodeTagDescriptorHolder;
      if (nodeTag != null)
        foreach (PELMETRADocumentTagDescriptor tagDescriptor in nodeTag.Items)
          yItems.Add(new PELMETRADocumentTagListViewItem(tagDescriptor));
      foreach (TreeNode childNode in yNode.Nodes)
        AddSubtreeItems(childNode, yItems);
    }

    /// <summary>
    /// Wechselt die angezeigte Sektion
    /// </summary>
    private void tsSections_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
      // Clicks on the merge checkbox also land here; it is neither the all-sections button nor
      // tagged with a section, so they change nothing.
      if (e.ClickedItem.Name == NAME_ALL_SECTIONS)
      {
        _currentSection = null;
        FillPathTreeviewFromCurrentSection();
        // Selecting the first root node fires tlvPathNames_AfterSelect, which fills the list.
        if (tlvPathNames.Nodes.Count>0)
          tlvPathNames.SelectedNode = tlvPathNames.Nodes[0];
      }
      else if (e.ClickedItem.Tag is PELMETRADocumentTagSection)
      {
        _currentSection = e.ClickedItem.Tag as PELMETRADocumentTagSection;
        FillPathTreeviewFromCurrentSection();
        if (tlvPathNames.Nodes.Count > 0)
          tlvPathNames.SelectedNode = tlvPathNames.Nodes[0];
      }

    }

    /// <summary>
    /// Fills the ToolStrip for sorting by sections
    /// </summary>
    private void FillSectionsToSectionToolStrip()
    {
      // Marshals the call onto the thread that owns the control handle and returns, so the rebuild
      // itself runs on the UI thread.
      if (this.InvokeRequired)
      {
        Invoke(new MethodInvoker(FillSectionsToSectionToolStrip));
        return;
      }

      // The rebuild runs inside a _uiEvents section that ends with the using block;
      // _uiEvents.Enabled is what the double-click handler checks.
      using (this._uiEvents.PushPopSection())
      {
        // 1. Alles löschen
        tsSections.Items.Clear();

        // Sorting fixes the button order; PELMETRADocumentTagSection must be comparable, or
        // List.Sort throws InvalidOperationException.
        _sectionList.Sort();

        // 2. Alles-Item
        tsSections.PELMETRAAddButton(NAME_ALL_SECTIONS, "Alle",
            ToolStripItemDisplayStyle.Image, PELMETRAImageNames.HINTS.Asterisk, "Alle anzeigen");

        // The tree built below shows all sections, matching a null current section. No button is
        // checked here; FillPathTreeviewFromCurrentSection does that on the next section click.
        _currentSection = null;

        // 3. Einzelne Sektionen
        foreach (PELMETRADocumentTagSection section in _sectionList)
        {
          ToolStripButton tsButton = tsSections.PELMETRAAddButton
            ("tsb" + section.Name,
            section.Name,
            ToolStripItemDisplayStyle.Image,
            section.ImageKeyName,
            section.ToolTipText
            );

          // The Tag carries the section to tsSections_ItemClicked; the button name, "tsb" plus the
          // section name, is what FillPathTreeviewFromCurrentSection uses to check it.
          tsButton.Tag = section;
        }

        // Items.Clear above also removed the checkbox, so the same instance is added back after
        // the section buttons.
        tsSections.PELMETRAAddItem(tscbMergeText);

        // With no sections, the name map and the tree keep their previous content, even if the tag
        // list changed.
        if (_sectionList.Count > 0)
        {

          // The map must be filled before InsertNode runs, because new tree nodes take their image
          // from it.
          _htxSectionsByName.Clear();
          foreach (PELMETRADocumentTagSection section in _sectionList)
            _htxSectionsByName[section.Name] = section;

          _htxTreeNodesByPath.Clear();
          tlvPathNames.Nodes.Clear();
          foreach (PELMETRADocumentTagDescriptor tagDescriptor in _tagList)
            InsertNode(tagDescriptor);
          tlvPathNames.ExpandAll();
        }
      }
    }
    /// <summary>
    /// Fills the path tree view with the tags of the current section
    /// </summary>
    private void FillPathTreeviewFromCurrentSection()
    {
      if (this.InvokeRequired)
      {
        Invoke(new MethodInvoker(FillPathTreeviewFromCurrentSection));
        return;
      }

      using (this._uiEvents.PushPopSection())
      {
        //Viewsettings initialisieren
        tsSections.UnCheckAllItems();
        // One button ends up checked: the all-sections one for a null section, otherwise the one
        // named "tsb" plus the section name.
        if (_currentSection == null)
          tsSections.XCheckItem(NAME_ALL_SECTIONS, true);
        else
          tsSections.XCheckItem("tsb" + _currentSection.Name, true);
        _htxTreeNodesByPath.Clear();
        tlvPathNames.Nodes.Clear();

        // The section match is an exact, case-sensitive comparison of names; descriptors whose
        // SectionName matches no section still appear in the all-sections view.
        foreach (PELMETRADocumentTagDescriptor tagDescriptor in _tagList)
          if ((_currentSection == null) || (_currentSection.Name == tagDescriptor.SectionName))
            InsertNode(tagDescriptor);
        tlvPathNames.ExpandAll();
      }
    }

    /// <summary>
    /// GetEnsuredNodeByTagDescriptor creates any missing nodes along the path. The walk up to the
    /// root then adds the descriptor to each holder whose Path equals the descriptor's Path under
    /// ordinal, case-sensitive string equality.
    /// </summary>
    private void InsertNode(PELMETRADocumentTagDescriptor yTagDescriptor)
    {
      TreeNode treeNode = this.GetEnsuredNodeByTagDescriptor(yTagDescriptor);
      while (treeNode != null)
      {
        NodeTagDescriptorHolder nodeTag = treeNode.Tag as NodeTagDescriptorHolder;
        if (nodeTag != null)
          if (nodeTag.Path == yTagDescriptor.Path)
            nodeTag.Items.Add(yTagDescriptor);
        treeNode = treeNode.Parent;
      }
    }


    /// <summary>
    /// Tree node Tag: the path that created the node, its display text and the descriptors stored
    /// at exactly that path.
    /// </summary>
    class NodeTagDescriptorHolder
    {
      private string _path = "";
      private string _text = "";
      private List<PELMETRADocumentTagDescriptor> _items = new List<PELMETRADocumentTagDescriptor>();

      public NodeTagDescriptorHolder(string yPath, string yText)
      {
        _path = yPath;
        _text = yText;
      }
      public string Path { get { return _path; } }
      public string Text { get { return _text; } }
      public List<PELMETRADocumentTagDescriptor> Items { get { return _items; } }
    }

    private TreeNode GetNodeByPath(string yPath)
    {
      TreeNode A = null;
      // The upper-cased invariant key makes lookups case-insensitive. A missing key is expected to
      // yield null, which EnsureAllParentNodesByPath treats as a node not yet created.
      A = _htxTreeNodesByPath[yPath.ToUpperInvariant()];
      return A;
    }
    private TreeNode GetEnsuredNodeByTagDescriptor(PELMETRADocumentTagDescriptor yTagDescriptor)
    {
      TreeNode A = null;
      A = EnsureAllParentNodesByPath(yTagDescriptor.Path, yTagDescriptor);
      return A;
    }
    /// <summary>
    /// Recursively creates the node for yPath and every missing ancestor. Example: for a new path
    /// whose parent and grandparent are missing, and whose grandparent has parent path "", the
    /// recursion reaches the grandparent first and adds it as a root node. On the way back it adds
    /// the parent below it and then the new node below that. Existing nodes are returned unchanged.
    /// </summary>
    private TreeNode EnsureAllParentNodesByPath(string yPath, PELMETRADocumentTagDescriptor yTagDescriptor)
    {
      TreeNode retVal = null;
      TreeNode A;

      A = GetNodeByPath(yPath);
      if (A != null)
        return A;

      string textName = PELMETRADocumentTagDescriptor.PathGetLeafName(yPath);
      A = new TreeNode(textName);
      A.Tag = new NodeTagDescriptorHolder(yPath, textName);
      string keyName = PELMETRAImageNames.TEXT.Tags;

      // Every node created in this call chain, ancestors included, gets the image of
      // yTagDescriptor's section; a section name missing from the map leaves the default tags
      // image.
      if (_htxSectionsByName.ContainsKey(yTagDescriptor.SectionName))
        keyName = _htxSectionsByName[yTagDescriptor.SectionName].ImageKeyName;
      A.SelectedImageIndex = ImageListStatifier.GetEnsuredImageIndex(keyName);
      A.ImageIndex = ImageListStatifier.GetEnsuredImageIndex(keyName);

      A.Expand();

      string parentPath = PELMETRADocumentTagDescriptor.PathGetParentPath(yPath);
      // An empty parent path marks a top-level node, which goes straight into tlvPathNames.Nodes.
      if (parentPath == "")
      {
        tlvPathNames.Nodes.Add(A);
        _htxTreeNodesByPath[yPath.ToUpperInvariant()] = A;
        retVal = A;
      }
      else
      {
        TreeNode B = this.EnsureAllParentNodesByPath(parentPath, yTagDescriptor);
        if (B != null)
        {
          B.Nodes.Add(A);
          // The node is registered only after being attached, so the map holds only nodes that are
          // in the tree.
          _htxTreeNodesByPath[yPath.ToUpperInvariant()] = A;
          retVal = A;
        }
      }
      return retVal;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
          components.Dispose();
      }
      base.Dispose(disposing);
    }


    #endregion Events und Methoden

    #region Component Designer generated code

    /// <summary>
    /// Controls are added fill-first because WinForms docks the last-added control first: the
    /// toolstrip takes the top, the tree and splitter the left, and the list fills the rest.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.tlvPathNames = new System.Windows.Forms.TreeView();
      this.splitter1 = new System.Windows.Forms.Splitter();
      this.ctlTagListe = new PELMETRADocumentTagListControl();
      this.tsSections = new PELMETRAToolStrip();
      this.SuspendLayout();
      // 
      // tlvPathNames
      // 
      this.tlvPathNames.Dock = System.Windows.Forms.DockStyle.Left;
      this.tlvPathNames.FullRowSelect = true;
      this.tlvPathNames.HideSelection = false;
      this.tlvPathNames.Location = new System.Drawing.Point(0, 25);
      this.tlvPathNames.Name = "tlvPathNames";
      this.tlvPathNames.Size = new System.Drawing.Size(121, 358);
      this.tlvPathNames.TabIndex = 1;
      this.tlvPathNames.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tlvPathNames_AfterSelect);
      // 
      // splitter1
      // 
      this.splitter1.Location = new System.Drawing.Point(121, 25);
      this.splitter1.Name = "splitter1";
      this.splitter1.Size = new System.Drawing.Size(3, 358);
      this.splitter1.TabIndex = 2;
      this.splitter1.TabStop = false;
      // 
      // ctlTagListe
      // 
      this.ctlTagListe.Dock = System.Windows.Forms.DockStyle.Fill;
      this.ctlTagListe.Location = new System.Drawing.Point(124, 25);
      this.ctlTagListe.Name = "ctlTagListe";
      this.ctlTagListe.Size = new System.Drawing.Size(365, 358);
      this.ctlTagListe.TabIndex = 3;
      // 
      // tsSections
      // 
      this.tsSections.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.tsSections.Location = new System.Drawing.Point(0, 0);
      this.tsSections.Name = "tsSections";
      this.tsSections.Size = new System.Drawing.Size(489, 25);
      this.tsSections.TabIndex = 0;
      this.tsSections.Text = "Dokumentvariable";
      // 
      // PELMETRADocumentTagSelectionControl
      // 
      this.Controls.Add(this.ctlTagListe);
      this.Controls.Add(this.splitter1);
      this.Controls.Add(this.tlvPathNames);
      this.Controls.Add(this.tsSections);
      this.Name = "PELMETRADocumentTagSelectionControl";
      this.Size = new System.Drawing.Size(489, 383);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
