/*
 * Shows a tree of directory containers and organizational units that loads its children only when
 * a node is expanded. RefreshTree clears the tree and releases earlier entries. It then opens a
 * root entry: the naming context root when StartingLocation is empty, otherwise the given path.
 * Only the root's children become top-level nodes. Every node gets a placeholder child so it can
 * be expanded, and BeforeExpand replaces that placeholder with the real children. The FullPath of
 * each expanded node is kept across refreshes, so rebuilding the tree expands the same nodes
 * again. Every DirectoryEntry the control creates is tracked and disposed on the next refresh or
 * when the control is disposed.
 */
using System;
using System.Collections;
using System.DirectoryServices;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Net.DirectoryServices;
namespace CALNETEC.Windows.Forms.DirectoryServices
{
	/// <summary>
	/// Summary description for CtlActiveDirectoryTree.
	/// </summary>
	public class CtlActiveDirectoryTree : PELMETRAUserControl
	{
		private TreeView tvNodes;
		private ImageList imageList1;
		private System.ComponentModel.IContainer components;

    /// <summary>
    /// Key for this control's SelectedEntryChanged handlers in the inherited Events list.
    /// </summary>
    private object _eventKeySelectedEntryChanged = new object();
    /// <summary>
    /// Depth of nested PushBeginUpdate calls, so that nested refreshes and expands repaint only
    /// once.
    /// </summary>
    private int _updateBegun = 0;
    /// <summary>
    /// Used as a set: the keys are every DirectoryEntry the control has opened and the values are
    /// null, so DisposeAllEntries can release them together.
    /// </summary>
    private Hashtable _htDirectoryEntriesToDispose = new Hashtable();
    /// <summary>
    /// Set of TreeNode.FullPath strings for expanded nodes; RefreshTree does not clear it, which is
    /// what lets a rebuilt tree reopen the same branches.
    /// </summary>
    private Hashtable _htOpenNodesByPath = new Hashtable();
    /// <summary>
    /// Maps a directory Path to its node; InsertNodes fills it and RefreshTree clears it.
    /// </summary>
    private Hashtable _htNodesByADPath = new Hashtable();
    private string _startingLocation = "";
    private bool _advancedView = false;

    public CtlActiveDirectoryTree()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if( components != null )
          components.Dispose();
        // Releases every tracked DirectoryEntry, including the one held by a still-selected node.
        this.DisposeAllEntries();
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CtlActiveDirectoryTree));
			this.tvNodes = new System.Windows.Forms.TreeView();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// tvNodes
			// 
			this.tvNodes.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tvNodes.ImageList = this.imageList1;
			this.tvNodes.Location = new System.Drawing.Point(0, 0);
			this.tvNodes.Name = "tvNodes";
			this.tvNodes.Size = new System.Drawing.Size(496, 424);
			this.tvNodes.TabIndex = 0;
			this.tvNodes.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.tvNodes_AfterExpand);
			this.tvNodes.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.tvNodes_AfterCollapse);
			this.tvNodes.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvNodes_AfterSelect);
			this.tvNodes.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvNodes_BeforeExpand);
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// CtlActiveDirectoryTree
			// 
			this.Controls.Add(this.tvNodes);
			this.Name = "CtlActiveDirectoryTree";
			this.Size = new System.Drawing.Size(496, 424);
			this.ResumeLayout(false);

		}
        #endregion

    /// <summary>
    /// Handlers live in the inherited Events list under a private key instead of in a delegate
    /// field.
    /// </summary>
    public event EventHandler SelectedEntryChanged
    {
      add { this.Events.AddHandler(this._eventKeySelectedEntryChanged, value); }
      remove { this.Events.RemoveHandler(this._eventKeySelectedEntryChanged, value); }
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad (e);
      // Builds the tree once the control is loaded; before that only the property setters trigger
      // a build.
      this.RefreshTree();
    }

    [
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), 
    Browsable(true), 
    DefaultValue(""),
    Category("Behavior"),
    ]
    public string StartingLocation
    {
      get { return this._startingLocation; }
      set
      {
        // Rebuilds only on a real change, so assigning the same path again keeps the tree and its
        // selection.
        if (this._startingLocation != value)
        {
          this._startingLocation = value;
          this.RefreshTree();
        }
      }
    }

    [
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), 
    Browsable(true), 
    DefaultValue(false),
    Category("Behavior"),
    ]
    public bool AdvancedView
    {
      get { return this._advancedView; }
      set
      {
        // Switching the view rebuilds the tree, because entries flagged showInAdvancedViewOnly are
        // filtered out while nodes are inserted.
        if (this._advancedView != value)
        {
          this._advancedView = value;
          this.RefreshTree();
        }
      }
    }

    [
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
    Browsable(false), 
    ]
    public DirectoryEntry SelectedEntry
    {
      get
      {
        if (this.tvNodes.SelectedNode != null)
        {
          // The entry belongs to the control and is disposed on the next RefreshTree or on
          // Dispose, so callers should not keep it past either.
          return this.tvNodes.SelectedNode.Tag as DirectoryEntry;
        }
        return null;
      }
    }

    private void DisposeAllEntries()
    {
      // Keys are copied to an array before disposing, and the set is cleared afterwards so no
      // entry gets disposed twice.
      CALNETEC.Common.Net.DirectoryServices.ActiveDirectoryHelper.DisposeEntries(new ArrayList(this._htDirectoryEntriesToDispose.Keys).ToArray(typeof(DirectoryEntry)) as DirectoryEntry[]);
      this._htDirectoryEntriesToDispose.Clear();
    }

    private void PushBeginUpdate()
    {
      // Only the outermost call suspends painting; for example two pushes give one BeginUpdate and
      // a counter of 2.
      if (this._updateBegun <= 0)
      {
        this.tvNodes.BeginUpdate();
      }
      _updateBegun++;
    }

    private void PopEndUpdate()
    {
      // EndUpdate runs only when the last level is popped (counter 1 → 0); an extra pop at 0 calls
      // EndUpdate again but leaves the counter at 0.
      if (this._updateBegun <= 1)
      {
        this.tvNodes.EndUpdate();
      }
      if (this._updateBegun > 0) _updateBegun--;
    }

    private void RefreshTree()
    {
      this.PushBeginUpdate();
      try
      {
        // Nodes are removed before their entries are disposed, so no node is left holding a
        // released entry.
        this.tvNodes.Nodes.Clear();
        this._htNodesByADPath.Clear();
        this.DisposeAllEntries();
        DirectoryEntry rootDirEntry = null;
        try
        {
          // An empty StartingLocation uses the naming context root; a set location is opened only
          // when ActiveDirectoryPossible holds, otherwise the root stays null and the tree stays
          // empty.
          if (this.StartingLocation == "")
          {
            rootDirEntry = ActiveDirectoryHelper.GetNamingContextROOT();
          }
          else if (ActiveDirectoryHelper.ActiveDirectoryPossible)
          {
            rootDirEntry = new DirectoryEntry(this.StartingLocation);
          }
        }
        catch(Exception ex)
        {
          // A root that cannot be opened is only logged, which leaves an empty tree.
          DebugLog.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
        }
        if (rootDirEntry != null)
        {
          // The root itself is not shown, but it is tracked so it gets disposed with its children.
          this._htDirectoryEntriesToDispose[rootDirEntry] = null;
          this.InsertNodes(this.tvNodes.Nodes, rootDirEntry.Children);
        }
      }
      catch (Exception ex)
      {
        DebugLog.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
      }
      // Both catch blocks swallow exceptions, so this pop always balances the push above.
      this.PopEndUpdate();
    }

    private void InsertNodes(TreeNodeCollection yNodes, DirectoryEntries yEntries)
    {
      try
      {
        // Clears the loading placeholder, or children from an earlier expand, before inserting
        // fresh nodes.
        yNodes.Clear();
        foreach (DirectoryEntry de in yEntries)
        {
          // Every enumerated entry is tracked for disposal, even one that is filtered out below.
          this._htDirectoryEntriesToDispose[de] = null;
          bool display = true;
          
          if (de.Properties.Contains("showInAdvancedViewOnly"))
          {
            PropertyValueCollection valueCollection = de.Properties["showInAdvancedViewOnly"];
            if (valueCollection.Value is bool)
            {
              // A true flag hides the entry unless AdvancedView is on; a missing flag or a
              // non-bool value leaves it visible.
              display = _advancedView || !(bool)valueCollection.Value;
            }
          }

          if (display)
          {
            // Only containers and organizational units are shown; users, groups and every other
            // class are skipped.
            switch(de.SchemaClassName)
            {
              case "container":
              case "organizationalUnit":
                // OK 
                break;
              default:
                display = false;
                break;
            }
          }

          if (display)
          {
            TreeNode node = new TreeNode(de.Name);
            node.Tag = de;
            switch (de.SchemaClassName)
            {
              case "container":
                // Closed images are 0 for containers and 2 for organizational units; AfterExpand
                // moves to the next index and AfterCollapse moves back.
                node.ImageIndex = 0;
                break;
              case "organizationalUnit":
                node.ImageIndex = 2;
                break;
            }
            node.SelectedImageIndex = node.ImageIndex;
            this._htNodesByADPath[de.Path] = node;
            // The dummy child makes the node show an expand button without querying its children;
            // BeforeExpand replaces it.
            TreeNode subNode = new TreeNode("lädt...");
            node.Nodes.Add(subNode);
            yNodes.Add(node);
            // Restores a branch that was open before the refresh; Expand fires BeforeExpand and
            // AfterExpand, so open descendants are reloaded recursively.
            if (this._htOpenNodesByPath.ContainsKey(node.FullPath))
            {
              node.Expand();
            }
          }
        }
      }
      catch(Exception ex)
      {
        // A failure partway through enumeration is logged, and nodes added up to that point stay
        // in the tree.
        DebugLog.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
      }
    }

    protected virtual void OnSelectedEntryChanged()
    {
      // Looks up the handlers stored by the event accessor and invokes them with empty arguments.
      EventHandler eh = this.Events[this._eventKeySelectedEntryChanged] as EventHandler;
      if (eh != null)
      {
        eh(this, EventArgs.Empty);
      }
    }

    #region event handlers

    private void tvNodes_AfterCollapse(object sender, TreeViewEventArgs e)
    {
      // Undoes the increment from AfterExpand, for example 1 back to 0 for a container.
      e.Node.ImageIndex--;
      e.Node.SelectedImageIndex--;
      if (this._htOpenNodesByPath.ContainsKey(e.Node.FullPath))
      {
        // The children stay loaded until the node is expanded again.
        this._htOpenNodesByPath.Remove(e.Node.FullPath);
      }
    }

    private void tvNodes_BeforeExpand(object sender, TreeViewCancelEventArgs e)
    {
      DirectoryEntry de = e.Node.Tag as DirectoryEntry;
      if (de != null)
      {
        // Children are queried again on every expand, so each expand reflects the directory as it
        // is at that moment.
        this.InsertNodes(e.Node.Nodes, de.Children);
      }
    }

    private void tvNodes_AfterExpand(object sender, TreeViewEventArgs e)
    {
      if (e.Node == null) return;
      e.Node.ImageIndex++;
      e.Node.SelectedImageIndex++;
      // Records the branch as open so the next RefreshTree expands it again.
      this._htOpenNodesByPath[e.Node.FullPath] = null;
    }

    private void tvNodes_AfterSelect(object sender, TreeViewEventArgs e)
    {
      // Fires on every selection, including the one the tree makes itself after a rebuild.
      this.OnSelectedEntryChanged();
    }

    #endregion

	}
}
