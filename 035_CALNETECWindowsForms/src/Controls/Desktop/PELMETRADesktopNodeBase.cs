/*
 * Models one node of a desktop tree. Each node holds its own ordered list of child nodes, a parent
 * link, an ID, trimmed caption, text, description and image strings, and the location of its tile
 * on the desktop surface. Children are attached through the PELMETRAAdd and PELMETRAInsert
 * methods, which set the parent link that Root, URL and the move operations rely on. Tile items
 * and tree-view nodes are built from a node on demand; tile items keep a back-reference in Tag and
 * forward paint and menu events to overridable hooks. ReadFromXmlNode and WriteToXmlNode save and
 * load the subtree recursively as nested "Node" elements, and the desktop recreates each child's
 * concrete type from its stored type name.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Controls.Desktop;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.TreeViews;

namespace CALNETEC.Windows.Forms.Controls.Desktop
{
    /// <summary>
    /// The type is serializable so that cut nodes can be placed on the clipboard as a
    /// PELMETRADesktopNodeBase array.
    /// </summary>
    [Serializable()]
    public class PELMETRADesktopNodeBase : IIDTaintedObject, IXmlNodeSaveable
    {
        /// <summary>
        /// Holds the direct children in order. The move methods reorder this list, and tree nodes
        /// are built in this order.
        /// </summary>
        List<PELMETRADesktopNodeBase> _nodes = new List<PELMETRADesktopNodeBase>();

        /// <summary>
        /// Each new node gets a fresh GUID; ReadFromXmlNode overwrites it with the stored one.
        /// </summary>
        Guid _id = Guid.NewGuid();
        string _caption = "";
        string _text = "";
        string _imageKeyName = "";
        /// <summary>
        /// Set to the runtime class name in the constructor. After loading it holds the name read
        /// from XML, which picks the concrete type to create.
        /// </summary>
        string _typeName = "";
        PELMETRADesktopNodeBase _parent = null;
        /// <summary>
        /// Starts true, so a newly created node counts as modified until something clears the flag.
        /// </summary>
        bool _isDirty = true;
        string _description = "";
        /// <summary>
        /// Saved as the X and Y attributes and applied to every tile item created for this node.
        /// </summary>
        Point _tileItemLocation;
        object _tag = null;

        protected internal PELMETRADesktopNodeBase()
        {
            // GetType gives the derived class's name, so a folder node stores its own class name
            // rather than the base name.
            _typeName = GetType().Name;
        }

        #region Propteries

        public List<PELMETRADesktopNodeBase> Nodes { get { return _nodes; } }

        /// <summary>
        /// Checks only the direct children, not deeper descendants.
        /// </summary>
        public bool ContainsID(Guid yID)
        {
            foreach (PELMETRADesktopNodeBase n in Nodes)
            {
                if (n.ID == yID)
                {
                    return (true);
                }
            }
            return (false);
        }
        public bool ContainsIDs(IEnumerable<Guid> yIDs)
        {
            // Copied into a list so the sequence is enumerated once. An empty sequence makes the
            // result false.
            List<Guid> ids = new List<Guid>(yIDs);

            foreach (PELMETRADesktopNodeBase n in Nodes)
            {
                if (ids.Contains(n.ID))
                {
                    return (true);
                }
            }
            return (false);
        }

        /// <summary>
        /// Returns a snapshot array of the direct children that are of type T; later changes to
        /// Nodes do not affect it.
        /// </summary>
        public IEnumerable<T> GetNodes<T>()
        {
            List<T> list = new List<T>();
            foreach (object item in Nodes)
            {
                if (item is T)
                {
                    list.Add((T)item);
                }
            }
            return (list.ToArray());
        }
        public bool IsFolder { get { return (this is PELMETRADesktopFolderNode); } }
        public PELMETRADesktopFolderNode AsFolder { get { return (this as PELMETRADesktopFolderNode); } }
        public PELMETRADesktopNodeBase Parent { get { return (_parent); } }
        public PELMETRADesktopRootNode Root { get { return (GetRoot(this)); } }
        public Guid ID { get { return _id; } set { _id = value; } }

        public string TypeName
        {
            get { return _typeName; }
        }

        /// <summary>
        /// The setters trim, so the stored strings never carry leading or trailing whitespace. A
        /// null value throws when Trim is called.
        /// </summary>
        public string Caption { get { return _caption; } set { _caption = value.Trim(); } }
        public string Text { get { return _text; } set { _text = value.Trim(); } }
        public string Description { get { return _description; } set { _description = value.Trim(); } }
        public string ImageKeyName { get { return _imageKeyName; } set { _imageKeyName = value.Trim(); } }

        public object Tag { get { return _tag; } set { _tag = value; } }

        public Point TileItemLocation { get { return _tileItemLocation; } set { _tileItemLocation = value; } }

        /// <summary>
        /// Walks up the parent chain to the top. Returns null if the top node is not a
        /// PELMETRADesktopRootNode, for example a detached subtree.
        /// </summary>
        public static PELMETRADesktopRootNode GetRoot(PELMETRADesktopNodeBase yNode)
        {
            // yNode must not be null, because its Parent is read before any check.
            PELMETRADesktopNodeBase yBase = yNode;
            while (yBase.Parent != null)
            {
                yBase = yBase.Parent;
            }
            return (yBase as PELMETRADesktopRootNode);
        }

        #endregion Propteries

        #region User Interface

        public void PELMETRARefreshTileItem(PELMETRADesktopTileItem yItem)
        {
            OnPELMETRARefreshTileItem(yItem);
        }

        public PELMETRADesktopTileItem PELMETRACreateTileItem(Point yPosition)
        {
            // The explicit position replaces the stored tile location that the parameterless
            // overload applied.
            PELMETRADesktopTileItem item = PELMETRACreateTileItem();
            item.Location = yPosition;
            return (item);
        }

        public PELMETRADesktopTileItem PELMETRACreateTileItem()
        {
            // The order matters. The desktop creates the item, the after-create hook may adjust
            // it, and then the refresh hook copies caption, text and image, so overrides work on
            // an item that is already prepared.
            PELMETRADesktopTileItem item = E2KGUIManager.Desktop.CreateTileItem(this);
            OnPELMETRAAfterCreateTileItem(item);
            OnPELMETRARefreshTileItem(item);
            // Tag lets code that holds only the tile find this node again.
            item.Tag = this;
            item.Location = _tileItemLocation;


            // Handlers are attached on every call, so each created item forwards its events to
            // this node's hooks.
            item.AfterPaintBackground += new PaintEventHandler(PELMETRATileItem_AfterPaintBackground);

            // Menu events are forwarded only when the item has a context menu.
            if (item.PELMETRATileItemMenu != null)
            {
                item.PELMETRATileItemMenu.PELMETRABeforePopup += new PELMETRAContextMenuBeforePopupEventHandler(PELMETRATileItemMenu_PELMETRABeforePopup);
                item.PELMETRATileItemMenu.PELMETRAMenuItemClicked += new PELMETRAContextMenuItemClickedEventHandler(PELMETRATileItemMenu_PELMETRAMenuItemClicked);
            }

            return (item);
        }

        void PELMETRATileItem_AfterPaintBackground(object sender, PaintEventArgs e)
        {
            OnPELMETRAAfterTileItemPaintBackground(sender as PELMETRADesktopTileItem, e);
        }
        void PELMETRATileItemMenu_PELMETRABeforePopup(object sender, PELMETRAContextMenuBeforePopupEventArgs e)
        {
            OnPELMETRAContextMenuBeforePopup(e);
        }
        void PELMETRATileItemMenu_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
        {
            OnPELMETRAContextMenuItemClicked(e);
        }


        /// <summary>
        /// These hooks are empty here; derived node types override them to react to the tile item's
        /// menu.
        /// </summary>
        protected virtual void OnPELMETRAContextMenuBeforePopup(PELMETRAContextMenuBeforePopupEventArgs e)
        {

        }

        protected virtual void OnPELMETRAContextMenuItemClicked(PELMETRAContextMenuItemClickedEventArgs e)
        {

        }

        /// <summary>
        /// Base nodes return an empty human-readable type name; derived types override it.
        /// </summary>
        public virtual string GetTypeNameHRI()
        {
            return ("");
        }

        protected virtual void OnPELMETRAAfterCreateTileItem(PELMETRADesktopTileItem yItem)
        {
        }

        /// <summary>
        /// The default refresh mirrors the node's caption, text and image key onto the tile. An
        /// override that skips the base call leaves these values unset on the tile.
        /// </summary>
        protected virtual void OnPELMETRARefreshTileItem(PELMETRADesktopTileItem yItem)
        {
            yItem.Caption = this.Caption;
            yItem.Text = this.Text;
            yItem.ImageKeyName = this.ImageKeyName;
        }

        protected virtual void OnPELMETRAAfterTileItemPaintBackground(PELMETRADesktopTileItem yItem, PaintEventArgs e)
        {
        }
        #endregion User Interface

        #region PELMETRA@Nodes

        public static PELMETRADesktopRootNode PELMETRACreateRootNode(string yName)
        {
            return (new PELMETRADesktopRootNode(yName));
        }

        public static PELMETRADesktopRootNode PELMETRACreateRootNode()
        {
            return (new PELMETRADesktopRootNode());
        }
        /// <summary>
        /// Sets the child's parent link and inserts at yIndex, which must lie between 0 and
        /// Nodes.Count or List.Insert throws. The child is not removed from any list it was already
        /// in.
        /// </summary>
        public PELMETRADesktopNodeBase PELMETRAInsertNode(int yIndex, PELMETRADesktopNodeBase yNode)
        {
            yNode._parent = this;
            Nodes.Insert(yIndex, yNode);
            return (yNode);
        }

        /// <summary>
        /// Parent links are set for all nodes before the range insert. The same index limits apply
        /// as for a single insert.
        /// </summary>
        public void PELMETRAInsertNodes(int yIndex, params PELMETRADesktopNodeBase[] yNodes)
        {
            foreach (PELMETRADesktopNodeBase n in yNodes)
            {
                n._parent = this;
            }
            Nodes.InsertRange(yIndex, yNodes);
        }


        public PELMETRADesktopNodeBase PELMETRAAddNode(PELMETRADesktopNodeBase yNode)
        {
            yNode._parent = this;
            Nodes.Add(yNode);
            return (yNode);
        }

        public void PELMETRAAddNodes(params PELMETRADesktopNodeBase[] yNodes)
        {
            foreach (PELMETRADesktopNodeBase n in yNodes)
            {
                n._parent = this;
            }
            Nodes.AddRange(yNodes);
        }

        public PELMETRADesktopNodeBase PELMETRAAddNode(string yName)
        {
            return (PELMETRAAddNode(yName, null));
        }

        public PELMETRADesktopFolderNode PELMETRAAddFolder(string yName)
        {
            return (PELMETRAAddNode(new PELMETRADesktopFolderNode(yName)) as PELMETRADesktopFolderNode);
        }

        /// <summary>
        /// Creates a plain base node with caption yName and tag yTag. A null yName throws in the
        /// Caption setter.
        /// </summary>
        public PELMETRADesktopNodeBase PELMETRAAddNode(string yName, object yTag)
        {
            PELMETRADesktopNodeBase n = new PELMETRADesktopNodeBase();
            n.Caption = yName;
            n.Tag = yTag;
            n._parent = this;
            Nodes.Add(n);
            return (n);
        }


        /// <summary>
        /// Nodes that are not in this node's list are ignored. Removed nodes lose their parent
        /// link, so Root and URL afterwards start from the removed node itself.
        /// </summary>
        public void PELMETRARemoveNodes(params PELMETRADesktopNodeBase[] yNodes)
        {
            foreach (PELMETRADesktopNodeBase n in yNodes)
            {
                if (Nodes.Contains(n))
                {
                    n._parent = null;
                    Nodes.Remove(n);
                }
            }
        }


        /// <summary>
        /// The four move methods act only when this node has more than two children and yNode is
        /// one of them; otherwise the list is left unchanged.
        /// </summary>
        public void PELMETRAMoveFolderNodeTop(PELMETRADesktopFolderNode yNode)
        {
            if (Nodes.Count > 2)
            {
                if (Nodes.Contains(yNode))
                {
                    int i = Nodes.IndexOf(yNode);
                    // Index 0 is already the top, so nothing moves.
                    if (i > 0)
                    {
                        Nodes.RemoveAt(i);
                        Nodes.Insert(0, yNode);
                    }
                }
            }
        }

        public void PELMETRAMoveFolderNodeUp(PELMETRADesktopFolderNode yNode)
        {
            if (Nodes.Count > 2)
            {
                if (Nodes.Contains(yNode))
                {
                    int i = Nodes.IndexOf(yNode);
                    if (i > 0)
                    {
                        // Scans backwards for the nearest folder above. With children [F0, item,
                        // F2] and yNode F2 at index 2, j=1 is skipped and j=0 finds F0; F2 is
                        // removed and reinserted at 0, giving [F2, F0, item]. If there is no
                        // folder above, nothing moves.
                        for (int j = i - 1; j >= 0; j--)
                        {
                            if (Nodes[j] is PELMETRADesktopFolderNode)
                            {
                                Nodes.RemoveAt(i);
                                Nodes.Insert(j, yNode);
                                break;
                            }
                        }
                    }
                }
            }
        }

        public void PELMETRAMoveFolderNodeDown(PELMETRADesktopFolderNode yNode)
        {
            if (Nodes.Count > 2)
            {
                if (Nodes.Contains(yNode))
                {
                    int i = Nodes.IndexOf(yNode);
                    if (i < Nodes.Count - 1)
                    {
                        // Scans forward for the nearest folder below. Removing yNode first shifts
                        // that folder to j-1, so inserting at j places yNode just after it. With
                        // [F0, item, F2] and yNode F0, j=2; removing gives [item, F2] and
                        // inserting at 2 gives [item, F2, F0].
                        for (int j = i + 1; j < Nodes.Count; j++)
                        {
                            if (Nodes[j] is PELMETRADesktopFolderNode)
                            {
                                Nodes.RemoveAt(i);
                                Nodes.Insert(j, yNode);
                                break;
                            }
                        }
                    }
                }
            }
        }

        public void PELMETRAMoveFolderNodeEnd(PELMETRADesktopFolderNode yNode)
        {
            if (Nodes.Count > 2)
            {
                if (Nodes.Contains(yNode))
                {
                    int i = Nodes.IndexOf(yNode);
                    // A node that is already last stays put. Otherwise it moves to the end
                    // whatever the types of the siblings it passes; the move to the top also
                    // ignores sibling types.
                    if (i < Nodes.Count - 1)
                    {
                        Nodes.RemoveAt(i);
                        Nodes.Add(yNode);
                    }
                }
            }
        }


        public string URLTerminated
        {
            get { return (CreateURL(this) + "/"); }
        }
        public string URL
        {
            get { return (CreateURL(this)); }
        }

        /// <summary>
        /// Recursively joins captions from the top down with '/'. A top node with an empty caption
        /// becomes '.'. For example, an untitled root with child 'A' and grandchild 'B' gives
        /// './A/B', and URLTerminated gives './A/B/'.
        /// </summary>
        static string CreateURL(PELMETRADesktopNodeBase yNode)
        {
            if (yNode.Parent != null)
            {
                return (CreateURL(yNode.Parent) + "/" + yNode.Caption);
            }
            else
            {
                if (yNode.Caption == "")
                {
                    return (".");
                }
                else
                {
                    return (yNode.Caption);
                }
            }
        }

        /// <summary>
        /// Builds the tree-view node for yNode and, recursively, for its folder children only;
        /// non-folder children get no tree node. For a folder, UserCount is the length of its Items
        /// array.
        /// </summary>
        public static PELMETRATreeNode PELMETRACreateTreeNode(PELMETRADesktopNodeBase yNode)
        {
            PELMETRATreeNode node = new PELMETRATreeNode(yNode.Caption, yNode.ImageKeyName, yNode.Text);
            if (yNode.IsFolder)
            {
                node.UserCount = yNode.AsFolder.Items.Length;
            }
            foreach (PELMETRADesktopNodeBase n in yNode.Nodes)
            {
                if (n is PELMETRADesktopFolderNode)
                {
                    node.PELMETRAAddNode(PELMETRACreateTreeNode(n));
                }
            }
            // Tag links the tree node back to the desktop node. The tree view uses this link to
            // find and act on the selected folder.
            node.Tag = yNode;

            node.ExpandAll();

            return (node);
        }



        #endregion PELMETRA@Nodes

        #region IDirty, IXmlNode

        public virtual bool IsDirty { get { return (_isDirty); } set { _isDirty = value; } }

        /// <summary>
        /// Builds a new collection from the current Text on every access.
        /// </summary>
        public PELMETRATextLineCollection Lines { get { return (new PELMETRATextLineCollection(Text)); } }

        public void ClearText()
        {
            Text = "";
        }

        public void AddTextLine(string yFormat, params object[] yArgs)
        {
            // A CRLF separator is added only when Text is non-empty, and the Text setter then
            // trims the result. On empty Text, AddTextLine("a {0}", 1) gives "a 1"; a second call
            // with "b" gives "a 1\r\nb".
            Text += (Text == "" ? "" : "\r\n") + string.Format(yFormat, yArgs);
        }
        public void AddTextLineZ(string yFormat, params object[] yArgs)
        {
            string t = string.Format(yFormat, yArgs);
            // Works like AddTextLine, but drops a formatted line that
            // StringHelpers.IsNullOrEmptyTrimmed flags, so no blank line or separator is added.
            if (!StringHelpers.IsNullOrEmptyTrimmed(t))
            {
                Text += (Text == "" ? "" : "\r\n") + t;
            }
        }


        public virtual void ReadFromXmlNode(XmlNode yNode)
        {
            // A fresh node supplies the defaults for missing attributes: a new GUID for ID, empty
            // strings, the base class name for TypeName, and (0,0) for the location.
            PELMETRADesktopNodeBase dummy = new PELMETRADesktopNodeBase();

            _id = XmlHelper.GetAttributeValue("ID", dummy._id, yNode);
            _caption = XmlHelper.GetAttributeValue("Caption", dummy._caption, yNode);
            _text = XmlHelper.GetAttributeValue("Text", dummy._text, yNode);
            _description = XmlHelper.GetAttributeValue("Description", dummy._description, yNode);
            _typeName = XmlHelper.GetAttributeValue("TypeName", dummy._typeName, yNode);

            int x = XmlHelper.GetAttributeValue("X", dummy._tileItemLocation.X, yNode);
            int y = XmlHelper.GetAttributeValue("Y", dummy._tileItemLocation.Y, yNode);

            _tileItemLocation = new Point(x, y);


            // Children are read only from elements named "Node". Existing children are not cleared
            // first, so loading adds to Nodes.
            foreach (XmlNode subNode in yNode.ChildNodes)
            {
                if (subNode.LocalName == "Node")
                {
                    // Each child element is parsed twice. First it is read into a base node just
                    // to learn its TypeName, then into the concrete node the desktop creates for
                    // that name. When CreateNode returns null, that child and its whole subtree
                    // are skipped.
                    PELMETRADesktopNodeBase n = new PELMETRADesktopNodeBase();
                    n.ReadFromXmlNode(subNode);

                    PELMETRADesktopNodeBase x2 = E2KGUIManager.Desktop.CreateNode(n.TypeName);

                    if (x2 != null)
                    {
                        x2.ReadFromXmlNode(subNode);
                        x2._parent = this;
                        PELMETRAAddNode(x2);
                    }
                }
            }
        }

        public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.SetAttributeValue("ID", _id, yNode, yDocument);
            // Empty caption, text and description are not written. On reading they fall back to
            // the empty default, so the round trip keeps them.
            if (_caption != "")
            {
                XmlHelper.SetAttributeValue("Caption", _caption, yNode, yDocument);
            }
            if (_text != "")
            {
                XmlHelper.SetAttributeValue("Text", _text, yNode, yDocument);
            }
            if (_description != "")
            {
                XmlHelper.SetAttributeValue("Description", _description, yNode, yDocument);
            }
            // The actual runtime class name is written rather than the stored _typeName, so the
            // saved name matches the object's type.
            XmlHelper.SetAttributeValue("TypeName", GetType().Name, yNode, yDocument);
            XmlHelper.SetAttributeValue("X", _tileItemLocation.X, yNode, yDocument);
            XmlHelper.SetAttributeValue("Y", _tileItemLocation.Y, yNode, yDocument);

            // Each child is written into its own "Node" subelement, recursing through the whole
            // subtree in list order.
            foreach (PELMETRADesktopNodeBase item in Nodes)
            {
                XmlNode subNode = XmlHelper.CreateSubNode("Node", yNode, yDocument);
                item.WriteToXmlNode(subNode, yDocument);
            }
        }

        #endregion
    }
}
