/*
 * Models a folder tree in memory: each node holds its child list, a link back to its parent,
 * display data for a tree view, and a path-like URL built by walking parent links. Static helpers
 * search the tree depth-first by URL or ID, collect IDs, and turn a node and its descendants into
 * a PELMETRATreeNode hierarchy whose Tag points back at each folder. Instance methods add, remove,
 * move and reorder children, keeping the parent link in step with the child list. ReadFromXmlNode
 * and WriteToXmlNode store a node and its whole subtree as nested Folder elements, writing
 * optional attributes only when they differ from the defaults the reader falls back to.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.TreeViews;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.Controls.Folders
{
	[Serializable]
	public class PELMETRAFolderNode: IIDTaintedObject, IXmlNodeSaveable
	{
		#region Declarations
		/// <summary>
		/// Set only by the add and remove methods and by ReadFromXmlNode in this class; null marks
		/// a root.
		/// </summary>
		private PELMETRAFolderNode _parent;
		/// <summary>
		/// Every new node gets a fresh random ID, which PELMETRACreateRootNode and ReadFromXmlNode
		/// can replace.
		/// </summary>
		private System.Guid _id = System.Guid.NewGuid();
		private List<PELMETRAFolderNode> _folders = new List<PELMETRAFolderNode>();
		private string _caption = "";
		private string _rootURL = "";
		private string _toolTipText = "";
		private string _imageKeyName = "";
		private bool _isSystem;
		private bool _isExpanded;
		#endregion

		#region Static Functions

		#region PELMETRACreateTreeNode
		/// <summary>
		/// Builds the tree node bottom-up: children are converted first with the same expand mode,
		/// then the folder is attached as Tag and the expand rule applied. ExpandAll expands every
		/// node, ExpandRootOnly only the parentless one, and ExpandAccording the root plus every
		/// folder whose saved IsExpanded is set; any other mode calls Expand on none.
		/// </summary>
		public static PELMETRATreeNode PELMETRACreateTreeNode(PELMETRAFolderNode yFolder, PELMETRAFolderNodeStateOperation yExpand = PELMETRAFolderNodeStateOperation.ExpandRootOnly)
		{
			PELMETRATreeNode n = new PELMETRATreeNode(yFolder.Caption, yFolder.ImageKeyName, yFolder.ToolTipText);
			foreach (PELMETRAFolderNode f in yFolder.Folders)
			{
				// Null entries in the child list are skipped here, as the move methods below also
				// allow for them.
				if (f != null)
					n.PELMETRAAddNode(PELMETRAFolderNode.PELMETRACreateTreeNode(f, yExpand));
			}

			n.Tag = yFolder;

			switch (yExpand)
			{
				case PELMETRAFolderNodeStateOperation.ExpandAll:
					n.Expand();
					break;
				case PELMETRAFolderNodeStateOperation.ExpandRootOnly:
					if (yFolder.Parent == null)
						n.Expand();
					break;
				case PELMETRAFolderNodeStateOperation.ExpandAccording:
					if (yFolder.IsExpanded || yFolder.Parent == null)
						n.Expand();
					break;
			}
			// Copies the tree node's resulting expanded state back to the folder, so
			// WriteToXmlNode and a later ExpandAccording build reflect what was shown.
			yFolder.IsExpanded = n.IsExpanded;

			return n;
		}
		#endregion

		#region CreateURL
		/// <summary>
		/// Joins captions from the root down with '/'. The root contributes its RootURL, or '.'
		/// when that is empty: a child 'Docs' of such a root gives './Docs', and its child 'A'
		/// gives './Docs/A'. Siblings with the same caption therefore share one URL.
		/// </summary>
		private static string CreateURL(PELMETRAFolderNode yFolder)
		{
			if (yFolder.Parent != null)
				return CreateURL(yFolder.Parent) + "/" + yFolder.Caption;
			else
				if (yFolder.RootURL != "")
					return yFolder.RootURL;

			return ".";
		}
		#endregion

		#region PELMETRACreateRootNode
		public static PELMETRAFolderNode PELMETRACreateRootNode(System.Guid yID, string yCaption, string yRootURL, string yImageKeyName, bool yIsSystem)
		{
			// Uses the caption-and-image constructor, so the image key is exactly the one passed
			// in rather than the default.
			return new PELMETRAFolderNode(yCaption, yImageKeyName) { RootURL = yRootURL, ID = yID, IsSystem = yIsSystem };
		}
		#endregion

		#region PELMETRAMoveNodesIntoFolder
		/// <summary>
		/// Detaches each folder from its current parent first, then appends all of them to the
		/// target in array order, which also repoints their parent links.
		/// </summary>
		public static void PELMETRAMoveNodesIntoFolder(PELMETRAFolderNode yTarget, PELMETRAFolderNode[] yFolders)
		{
			foreach (PELMETRAFolderNode n in yFolders)
			{
				if (n.Parent != null)
					n.Parent.PELMETRARemoveNodes(n);
			}
			yTarget.PELMETRAAddFolders(yFolders);
		}
		#endregion

		#region PELMETRAFindFolderByURL
		/// <summary>
		/// Depth-first, pre-order search that recomputes each visited node's URL; the first match
		/// wins, so with duplicate URLs the earlier sibling is returned. Returns null when nothing
		/// matches.
		/// </summary>
		public static PELMETRAFolderNode PELMETRAFindFolderByURL(PELMETRAFolderNode yStart, string yURL)
		{
			if (yStart.URL == yURL)
				return yStart;
			
			foreach (PELMETRAFolderNode n in yStart.Folders)
			{
				PELMETRAFolderNode yFolder = PELMETRAFindFolderByURL(n, yURL);
				if (yFolder != null)
					return yFolder;
			}

			return null;
		}
		#endregion
		#region PELMETRAFindFolderByID
		/// <summary>
		/// Same pre-order search as PELMETRAFindFolderByURL, but comparing IDs; returns null when
		/// the ID is not in the subtree.
		/// </summary>
		public static PELMETRAFolderNode PELMETRAFindFolderByID(PELMETRAFolderNode yStart, System.Guid yID)
		{
			if (yStart.ID == yID)
				return yStart;

			foreach (PELMETRAFolderNode n in yStart.Folders)
			{
				PELMETRAFolderNode yFolder = PELMETRAFindFolderByID(n, yID);
				if (yFolder != null)
					return yFolder;
			}

			return null;
		}
		#endregion
		#region PELMETRAGetFolderURLByID
		/// <summary>
		/// Pre-order search by ID that returns the match's URL; a non-empty result from a child
		/// stops the search, and the empty string means the ID was not found.
		/// </summary>
		public static string PELMETRAGetFolderURLByID(PELMETRAFolderNode yStart, System.Guid yFolderID)
		{
			if (yStart.ID == yFolderID)
				return yStart.URL;

			foreach (PELMETRAFolderNode n in yStart.Folders)
			{
				string yS = PELMETRAFolderNode.PELMETRAGetFolderURLByID(n, yFolderID);
				if (yS != "")
					return yS;
			}

			return "";
		}
		#endregion

		#region PELMETRAGetFolderIDsRecursive
		/// <summary>
		/// Returns the start ID followed by its descendants' IDs in pre-order: root R with children
		/// A (which has child C) and B gives R, A, C, B.
		/// </summary>
		public static System.Guid[] PELMETRAGetFolderIDsRecursive(PELMETRAFolderNode yStart)
		{
			List<System.Guid> l = new List<System.Guid>();
			l.Add(yStart.ID);

			foreach (PELMETRAFolderNode n in yStart.Folders)
			{
				l.AddRange(PELMETRAFolderNode.PELMETRAGetFolderIDsRecursive(n));
			}

			return l.ToArray();
		}
		#endregion
		#endregion

		#region Properties

		#region ID
		public System.Guid ID
		{
			set
			{
				_id = value;
			}
			get
			{
				return _id;
			}
		}
		#endregion

		#region OnDefaultImageKeyName
		/// <summary>
		/// Default image key for nodes built by the parameterless constructor, and the fallback
		/// ImageKeyName used by ReadFromXmlNode and WriteToXmlNode; subclasses override it to
		/// change the default.
		/// </summary>
		protected virtual string OnDefaultImageKeyName()
		{
			return PELMETRAImageNames.WINDOWS.FolderClosed7;
		}
		#endregion
		#endregion

		#region Constructors
		/// <summary>
		/// Wird fuer PELMETRAFolderNodeStore benoetigt (innerer Konstruktor)
		/// </summary>
		protected internal PELMETRAFolderNode()
		{
			//Defaults
			this.ImageKeyName = this.OnDefaultImageKeyName();
		}

		/// <summary>
		/// Chains to the parameterless constructor, so the node gets the default image key.
		/// </summary>
		public PELMETRAFolderNode(string yCaption)
			: this()
		{
			this.Caption = yCaption;
		}

		/// <summary>
		/// Does not chain to the parameterless constructor, so OnDefaultImageKeyName is not
		/// consulted here.
		/// </summary>
		public PELMETRAFolderNode(string yCaption, string yImageKeyName)
		{
			_caption = yCaption;
			this.ImageKeyName = yImageKeyName;
		}
		#endregion

		#region Overrideable Events
		/// <summary>
		/// Empty hook for subclasses; nothing in this class calls it.
		/// </summary>
		protected virtual void OnPELMETRAContextMenuBeforePopup(PELMETRAContextMenuBeforePopupEventArgs e)
		{
			//Ich bin ein virtueller Event!
		}

		protected virtual void OnPELMETRAContextMenuItemClicked(PELMETRAContextMenuItemClickedEventArgs e)
		{
			//Ich bin ein virtueller Event!
		}
		#endregion

		/// <summary>
		/// Sets the parent link and appends; it does not remove the folder from an earlier parent's
		/// list, which PELMETRAMoveNodesIntoFolder does before adding.
		/// </summary>
		public PELMETRAFolderNode PELMETRAAddFolder(PELMETRAFolderNode yFolder)
		{
			yFolder._parent = this;
			this.Folders.Add(yFolder);
			return yFolder;
		}
		public void PELMETRAAddFolders(params PELMETRAFolderNode[] yFolders)
		{
			foreach (PELMETRAFolderNode n in yFolders)
			{
				n._parent = this;
				this.Folders.Add(n);
			}
		}

		#region Nodes hinzufuegen und entfernen
		public PELMETRAFolderNode PELMETRAAddFolder(string yCaption)
		{
			return this.PELMETRAAddFolder(yCaption, null);
		}

		/// <summary>
		/// Creates the child through the parameterless constructor, so it has a new ID and the
		/// default image key, and stores yTag in the node's Tag.
		/// </summary>
		public PELMETRAFolderNode PELMETRAAddFolder(string yCaption, object yTag)
		{
			PELMETRAFolderNode n = new PELMETRAFolderNode();
			n.Caption = yCaption;
			n.Tag = yTag;

			//Eltern-Knoten setzen
			n._parent = this;

			this.Folders.Add(n);
			return n;
		}

		/// <summary>
		/// Folders that are not direct children are ignored; removed ones lose their parent link
		/// and become roots of their own subtrees.
		/// </summary>
		public void PELMETRARemoveNodes(params PELMETRAFolderNode[] yFolders)
		{
			foreach (PELMETRAFolderNode n in yFolders)
			{
				if (this.Folders.Contains(n))
				{
					//Eltern-Knoten setzen
					n._parent = null;
					this.Folders.Remove(n);
				}
			}
		}
		#endregion

		#region PELMETRAAddFolders, MoveUp und MoveDown
		public void PELMETRAMoveNodesIntoFolder(params PELMETRAFolderNode[] yFolders)
		{
			PELMETRAFolderNode.PELMETRAMoveNodesIntoFolder(this, yFolders);
		}

		public void PELMETRAMoveFolderNodeUp()
		{
			if (this.Parent != null)
				this.Parent.PELMETRAMoveFolderNodeUp(this);
		}

		public void PELMETRAMoveFolderNodeDown()
		{
			if (this.Parent != null)
				this.Parent.PELMETRAMoveFolderNodeDown(this);
		}

		/// <summary>
		/// Moves the child before the nearest non-null entry above it. With [A, B, C], moving C: x
		/// is 2, i is 1, RemoveAt(2) leaves [A, B] and Insert(1, C) gives [A, C, B]. The first
		/// child and folders not in the list stay put.
		/// </summary>
		public void PELMETRAMoveFolderNodeUp(PELMETRAFolderNode yFolder)
		{
			if (this.Folders.Contains(yFolder))
			{
				int x = this.Folders.IndexOf(yFolder);
				if (x > 0)
				{
					for (int i = x - 1; i >= 0; i--)
					{
						if (this.Folders[i] != null)
						{
							this.Folders.RemoveAt(x);
							this.Folders.Insert(i, yFolder);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Mirror of the move up: because RemoveAt shifts later items left, Insert(i) lands after
		/// the entry that was at i. With [A, B, C], moving A: x is 0, i is 1, RemoveAt(0) leaves
		/// [B, C] and Insert(1, A) gives [B, A, C].
		/// </summary>
		public void PELMETRAMoveFolderNodeDown(PELMETRAFolderNode yFolder)
		{
			if (this.Folders.Contains(yFolder))
			{
				int x = this.Folders.IndexOf(yFolder);
				if (x < this.Folders.Count - 1)
				{
					for (int i = x + 1; i < this.Folders.Count; i++)
					{
						if (this.Folders[i] != null)
						{
							this.Folders.RemoveAt(x);
							this.Folders.Insert(i, yFolder);
							break;
						}
					}
				}
			}
		}
		#endregion

		#region HRI
		/// <summary>
		/// Human-readable name of this node, which is simply its caption.
		/// </summary>
		public virtual string GetTypeNameHRI()
		{
			return _caption;
		}
		#endregion

		/// <summary>
		/// Enthält alle untergelagerten Nodes
		/// </summary>
		public List<PELMETRAFolderNode> Folders
		{
			get { return _folders; }
		}

		/// <summary>
		/// Übergeordneter Knoten (null wenn Root)
		/// </summary>
		public PELMETRAFolderNode Parent
		{
			get { return _parent; }
		}

		#region Caption
		public string Caption
		{
			get { return _caption; }
			set { _caption = value; }
		}
		#endregion

		#region RootURL
		public string RootURL
		{
			get { return _rootURL; }
			set { _rootURL = value; }
		}
		#endregion

		#region Image
		public string ImageKeyName
		{
			get { return this._imageKeyName; }
			set { this._imageKeyName = value; }
		}
		#endregion

		#region ToolTip
		public string ToolTipText
		{
			get { return _toolTipText; }
			set { _toolTipText = value; }
		}
		#endregion

		#region Tag
		/// <summary>
		/// Entspricht der Tag-Eigenschaft des PELMETRATreeViewNode objektes.
		/// </summary>
		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}
		/// <summary>
		/// Opaque caller object; WriteToXmlNode does not store it and ReadFromXmlNode does not set
		/// it.
		/// </summary>
		object _tag = null;
		#endregion

		#region IsSystem
		public bool IsSystem
		{
			get { return _isSystem; }
			set { this._isSystem = value; }
		}
		#endregion

		#region IsRoot
		public bool IsRoot
		{
			get
			{
				return this.Parent == null;
			}
		}
		#endregion

		#region IsExpanded
		public bool IsExpanded
		{
			get
			{
				return _isExpanded;
			}
			set
			{
				_isExpanded = value;
			}
		}
		#endregion

		#region URLTerminated
		/// <summary>
		/// URL with a trailing '/', used for prefix tests so that './Doc/' does not match inside
		/// './Docs/A/'.
		/// </summary>
		public string URLTerminated
		{
			get
			{
				return CreateURL(this) + "/";
			}
		}
		#endregion

		#region URL
		/// <summary>
		/// Computed on each access by walking parent links, so it follows renames and moves at
		/// once.
		/// </summary>
		public string URL
		{
			get
			{
				return CreateURL(this);
			}
		}
		#endregion

		#region XML
		/// <summary>
		/// Overwrites this node's own properties but appends to its child list rather than
		/// replacing it. Missing attributes fall back to the values of a freshly built default node
		/// x, so a missing ID yields a new random ID, and a missing ImageKeyName uses this type's
		/// OnDefaultImageKeyName. Only child elements named 'Folder' become subfolders, each read
		/// recursively.
		/// </summary>
		public virtual void ReadFromXmlNode(XmlNode yFolder)
		{
			PELMETRAFolderNode x = new PELMETRAFolderNode();

			//Properties
			this._id = XmlHelper.GetAttributeValue("ID", x._id, yFolder);
			_caption = XmlHelper.GetAttributeValue("Caption", x._caption, yFolder);
			_rootURL = XmlHelper.GetAttributeValue("RootURL", x._rootURL, yFolder);
			_imageKeyName = XmlHelper.GetAttributeValue("ImageKeyName", this.OnDefaultImageKeyName(), yFolder);
			_toolTipText = XmlHelper.GetAttributeValue("ToolTipText", x._toolTipText, yFolder);
			_isSystem = XmlHelper.GetAttributeValue("IsSystem", x._isSystem, yFolder);
			_isExpanded = XmlHelper.GetAttributeValue("IsExpanded", x._isExpanded, yFolder);


			//Folders
			foreach (XmlNode n in yFolder.ChildNodes)
			{
				if (n.LocalName == "Folder")
				{
					PELMETRAFolderNode xn = new PELMETRAFolderNode();

					xn.ReadFromXmlNode(n);
					xn._parent = this;
					this.PELMETRAAddFolder(xn);
				}
			}
		}

		/// <summary>
		/// ID and Caption are always written; the other attributes only when they differ from the
		/// defaults ReadFromXmlNode falls back to, so reading the output restores the same values.
		/// Each child goes into its own 'Folder' subnode, in list order; Tag and Parent are not
		/// written.
		/// </summary>
		public virtual void WriteToXmlNode(XmlNode yFolder, XmlDocument yDocument)
		{
			//Properties
			XmlHelper.SetAttributeValue("ID", _id, yFolder, yDocument);
			XmlHelper.SetAttributeValue("Caption", _caption, yFolder, yDocument);
			if (_rootURL != "")
				XmlHelper.SetAttributeValue("RootURL", _rootURL, yFolder, yDocument);
			if (_imageKeyName != this.OnDefaultImageKeyName())
				XmlHelper.SetAttributeValue("ImageKeyName", _imageKeyName, yFolder, yDocument);
			if (_toolTipText != "")
				XmlHelper.SetAttributeValue("ToolTipText", _toolTipText, yFolder, yDocument);
			if (_isSystem)
				XmlHelper.SetAttributeValue("IsSystem", _isSystem, yFolder, yDocument);
			if (_isExpanded)
				XmlHelper.SetAttributeValue("IsExpanded", _isExpanded, yFolder, yDocument);

			//Foldernodes rausschreiben
			foreach (PELMETRAFolderNode n in Folders)
			{
				XmlNode f = XmlHelper.CreateSubNode("Folder", yFolder, yDocument);
				n.WriteToXmlNode(f, yDocument);
			}
		}
		#endregion
	}
}
