/*
 * Holds one folder in a tree of desktop nodes: it filters its child nodes into subfolders and
 * items, searches its subtree, moves nodes into itself, and persists an assigned folder ID as an
 * XML attribute. The three static finders do a depth-first, pre-order search that descends only
 * through Folders. The instance finders and ContainsFolderIDRecursive delegate to them with this
 * node as the start. AssignedFolderIDRecursive walks the other way, up through ParentFolder, to
 * inherit an ID. ReadFromXmlNode and WriteToXmlNode each call the base first and then handle only
 * the AssignedFolderID attribute.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.Controls.Desktop
{
    #region PELMETRADesktopFolderNode

    [Serializable]
    public class PELMETRADesktopFolderNode : PELMETRADesktopNodeBase
    {
        #region Statics

        /// <summary>
        /// The start node is tested before its children, so the start itself can match. Only folder
        /// children are searched, so items are never returned. The first match in pre-order wins,
        /// and null means no folder in the subtree matched.
        /// </summary>
        public static PELMETRADesktopFolderNode FindFolderNodeByText(PELMETRADesktopFolderNode yStart, string yText)
        {
            if (yStart.Text == yText)
            {
                return yStart;
            }
            foreach (PELMETRADesktopFolderNode fc in yStart.Folders)
            {
                PELMETRADesktopFolderNode f = PELMETRADesktopFolderNode.FindFolderNodeByText(fc, yText);
                if (f != null)
                {
                    return f;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same pre-order walk as FindFolderNodeByText but compares URL; the navigator
        /// calls it on the root node to resolve URLs from its history.
        /// </summary>
        public static PELMETRADesktopFolderNode FindFolderNodeByURL(PELMETRADesktopFolderNode yStart, string yURL)
        {
            if (yStart.URL == yURL)
            {
                return yStart;
            }
            foreach (PELMETRADesktopFolderNode fc in yStart.Folders)
            {
                PELMETRADesktopFolderNode f = PELMETRADesktopFolderNode.FindFolderNodeByURL(fc, yURL);
                if (f != null)
                {
                    return f;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same pre-order walk, comparing ID; ContainsFolderIDRecursive depends on it.
        /// </summary>
        public static PELMETRADesktopFolderNode FindFolderNodeByID(PELMETRADesktopFolderNode yStart, Guid yFolderID)
        {
            if (yStart.ID == yFolderID)
            {
                return yStart;
            }
            foreach (PELMETRADesktopFolderNode fc in yStart.Folders)
            {
                PELMETRADesktopFolderNode f = PELMETRADesktopFolderNode.FindFolderNodeByID(fc, yFolderID);
                if (f != null)
                {
                    return f;
                }
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Guid.Empty means no ID is assigned here; WriteToXmlNode then omits the attribute, and
        /// AssignedFolderIDRecursive keeps climbing.
        /// </summary>
        private Guid _assignedFolderID = Guid.Empty;
        
        public Guid AssignedFolderID
        {
            get { return _assignedFolderID; }
            set { _assignedFolderID = value; }
        }

        /// <summary>
        /// ermittle erste Instanz, die nicht Guid.Empty ist
        /// </summary>
        public Guid AssignedFolderIDRecursive
        {
            get
            {
                PELMETRADesktopFolderNode fc = this; 
                // Climbs until an ID is found or the top is reached. For example, if this node and
                // its parent are empty and the grandparent is the top with ID G, the result is G;
                // if every node is empty, the result is Guid.Empty.
                while (fc.AssignedFolderID == Guid.Empty && fc.Parent != null)
                {
                    fc = fc.ParentFolder;
                }
                return fc.AssignedFolderID;
            }
        }

        /// <summary>
        /// Builds a new array on every call, in Nodes order, keeping only entries whose IsFolder is
        /// true; changing the array does not change the node.
        /// </summary>
        public PELMETRADesktopFolderNode[] Folders
        {
            get
            {
                List<PELMETRADesktopFolderNode> list = new List<PELMETRADesktopFolderNode>();
                foreach (PELMETRADesktopNodeBase n in this.Nodes)
                {
                    if (n.IsFolder)
                    {
                        list.Add(n as PELMETRADesktopFolderNode);
                    }
                }
                return list.ToArray();
            }
        }

        /// <summary>
        /// The complement of Folders, also built fresh on each call: Folders and Items together
        /// hold every child node.
        /// </summary>
        public PELMETRADesktopNodeBase[] Items
        {
            get
            {
                List<PELMETRADesktopNodeBase> list = new List<PELMETRADesktopNodeBase>();
                foreach (PELMETRADesktopNodeBase n in this.Nodes)
                {
                    if (!n.IsFolder)
                    {
                        list.Add(n);
                    }
                }
                return list.ToArray();
            }
        }

		public PELMETRADesktopFolderNode ParentFolder
		{
			get
			{
				// Null at the top of the tree, and also when the parent is not a folder node.
				return (this.Parent as PELMETRADesktopFolderNode);
			}
		}

        public bool ContainsFolderIDRecursive(Guid yFolderID)
        {
            // Also true when yFolderID is this node's own ID, because the search tests the start
            // node first.
            return PELMETRAFindFolderNodeByID(yFolderID) != null;
        }

        public PELMETRADesktopFolderNode(string yName)
        {
            this.IsDirty = false;    
            this.Caption = yName;
            this.ImageKeyName = PELMETRAImageNames.WINDOWS.FolderClosed7;
        }

        #region eigene Methoden
        public override string GetTypeNameHRI()
        {
            return "Ordner";
        }

        protected override void OnPELMETRARefreshTileItem(PELMETRADesktopTileItem yItem)
        {
            // Overwrites Text with a count summary before the base refresh runs; for example, 3
            // items and 2 subfolders give "3 Elemente, 2 Ordner". FindFolderNodeByText then
            // compares against this summary.
            this.Text = string.Format("{0} Elemente, {1} Ordner", this.Items.Length, this.Folders.Length);
            base.OnPELMETRARefreshTileItem(yItem);
            yItem.AllowDrop = true;

            // Cleared after the base refresh has finished with the tile.
            yItem.RefreshNeeded = false;

        }

        public void PELMETRAMoveNodesIntoFolder(params PELMETRADesktopNodeBase[] yNodes)
        {
            // The parameterless-flag overload inserts at the front of this folder.
            PELMETRADesktopFolderNode.PELMETRAMoveNodesIntoFolder(this, true, yNodes);
        }

        public void PELMETRAMoveNodesIntoFolder(bool yInsert, params PELMETRADesktopNodeBase[] yNodes)
        {
            PELMETRADesktopFolderNode.PELMETRAMoveNodesIntoFolder(this, yInsert, yNodes);
        }

        public static void PELMETRAMoveNodesIntoFolder(PELMETRADesktopFolderNode yTarget, bool yInsert, PELMETRADesktopNodeBase[] yNodes)
        {
            // Every node is detached from its current parent first. A node that already sits in
            // the target is removed and re-added, so it is reordered.
            foreach (PELMETRADesktopNodeBase nd in yNodes)
            {
                if (nd.Parent != null)
                {
                    nd.Parent.PELMETRARemoveNodes(nd);
                }
            }
            if (yInsert)
            {
                // Inserting the whole array at 0 keeps its order at the top: [A, B] gives A, B,
                // then the existing children.
                yTarget.PELMETRAInsertNodes(0, yNodes);
            }
            else
            { 
                yTarget.PELMETRAAddNodes(yNodes);
            }
        }


        public PELMETRADesktopFolderNode PELMETRAFindFolderNodeByText(string yText)
        {
            return PELMETRADesktopFolderNode.FindFolderNodeByText(this, yText);
        }

        public PELMETRADesktopFolderNode PELMETRAFindFolderNodeByID(Guid yFolderID)
        {
            return PELMETRADesktopFolderNode.FindFolderNodeByID(this, yFolderID);
        }

        public PELMETRADesktopFolderNode PELMETRAFindFolderNodeByURL(string yURL)
        {
            return PELMETRADesktopFolderNode.FindFolderNodeByURL(this, yURL);
        }

        public void PELMETRAMoveFolderNodeUp()
        {
            // Does nothing on a node without a parent; otherwise the parent reorders this node
            // among its children.
            if (this.Parent != null)
            {
                this.Parent.PELMETRAMoveFolderNodeUp(this);
            }
        }

        public void PELMETRAMoveFolderNodeDown()
        {
            if (this.Parent != null)
            {
                this.Parent.PELMETRAMoveFolderNodeDown(this);
            }
        }

        #endregion

        public override void ReadFromXmlNode(XmlNode yNode)
        {
            base.ReadFromXmlNode(yNode);
            // The throwaway node only supplies the default value, Guid.Empty, which is used when
            // the attribute is absent.
            PELMETRADesktopFolderNode node = new PELMETRADesktopFolderNode("");
            this._assignedFolderID = CALNETEC.Common.XmlHelper.GetAttributeValue("AssignedFolderID", node._assignedFolderID, yNode);
        }

        public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            base.WriteToXmlNode(yNode, yDocument);
            // An empty ID is not written, and reading it back yields the same default, so the
            // value survives a save and load.
            if (this._assignedFolderID != Guid.Empty)
            {
                CALNETEC.Common.XmlHelper.SetAttributeValue("AssignedFolderID", this._assignedFolderID, yNode, yDocument);
            }
        }

        
    }
    #endregion
}
