/*
 * Builds a WinForms TreeView from backslash-separated paths. Each TreeViewBuildInfo carries a path
 * plus the tag and image indices for the node at the end of that path, and TreeViewBuilder keeps
 * the entries in insertion order. For each entry, BuildTreeView walks the path segment by segment,
 * reusing a child with the same text at each level and adding any that are missing. It then copies
 * the entry's data onto the last node. Errors are logged and reported as false, and the tree is
 * ended and fully expanded in every case.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using CALNETEC.Common;



namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Describes one node by its path; an image index of -1 means the node's images are left as
    /// they are.
    /// </summary>
    [Serializable()]
    public class TreeViewBuildInfo
    {
        public TreeViewBuildInfo()
            : this(string.Empty, null, -1, -1)
        {
        }

        public TreeViewBuildInfo(string yPath)
            : this(yPath, null, -1, -1)
        {
        }

        public TreeViewBuildInfo(string yPath, object yTag)
            : this(yPath, yTag, -1, -1)
        {
        }
        

        /// <summary>
        /// Uses one index for both the normal and the selected image.
        /// </summary>
        public TreeViewBuildInfo(string yPath, object yTag, int yImageIndex)
            : this(yPath, yTag, yImageIndex, yImageIndex)
        {
        }

        private string _path = string.Empty;
        private int _imageIndex = -1;
        private int _selectedImageIndex = -1;

        public TreeViewBuildInfo(string yPath, object yTag, int yImageIndex, int ySelectedImageIndex)
        {
            _path = yPath;
            _tag = yTag;
            _imageIndex = yImageIndex;
            _selectedImageIndex = ySelectedImageIndex;
        }

        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        private object _tag = null;

        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public int ImageIndex
        {
            get { return _imageIndex; }
            set { _imageIndex = value; }
        }

        public int SelectedImageIndex
        {
            get { return _selectedImageIndex; }
            set { _selectedImageIndex = value; }
        }

        internal TreeNode TransferDataToNode(TreeNode yNode)
        {
            TreeNode result = yNode;
            // Node text is the last path segment: "\\Root\\Child\\" trims to "Root\\Child" and
            // gives "Child".
            string name = _path.Trim('\\');
            int pos = name.LastIndexOf("\\");
            if (pos >= 0)
            {
                name = name.Substring(pos + 1, name.Length - pos - 1);
            }
            result.Text = name;
            // A negative ImageIndex leaves both image indices untouched, and a negative
            // SelectedImageIndex falls back to ImageIndex.
            if (_imageIndex >= 0)
            {
                result.ImageIndex = _imageIndex;
                if (_selectedImageIndex >= 0)
                {
                    result.SelectedImageIndex = _selectedImageIndex;
                }
                else
                {
                    result.SelectedImageIndex = _imageIndex;
                }
            }
            // Tag is set even when null, which replaces a tag from an earlier entry with the same
            // path.
            result.Tag = _tag;
            return result;
        }
    }

    /// <summary>
    /// The entries of a TreeViewBuilder, built in the order they were added.
    /// </summary>
    [Serializable()]
    public class TreeViewBuildInfoCollection : System.Collections.CollectionBase
    {
        public int Add(TreeViewBuildInfo yBuildInfo)
        {
            return List.Add(yBuildInfo);
        }
    }

    public class TreeViewBuilder
    {
        public TreeViewBuilder()
        { }

        private TreeViewBuildInfoCollection _buildInfos = new TreeViewBuildInfoCollection();

        public TreeViewBuildInfoCollection BuildInfos
        {
            get { return _buildInfos; }
        }

        /// <summary>
        /// Returns the position in BuildInfos, which is also the order in which entries are
        /// processed.
        /// </summary>
        public int AddBuildInfo(TreeViewBuildInfo yBuildInfo)
        {
            return _buildInfos.Add(yBuildInfo);
        }

        public bool BuildTreeView(TreeView yTreeView)
        {
            bool result = true;
            try
            {
                yTreeView.BeginUpdate();
                // Nodes are rebuilt from scratch, so the same builder can be applied repeatedly.
                yTreeView.Nodes.Clear();
                foreach (TreeViewBuildInfo buildInfo in _buildInfos)
                {
                    BuildTreeNode(yTreeView, buildInfo);
                }
            }
            catch (Exception ex)
            {
                DebugLog.WriteLine(ex.ToString());
                result = false;
                // The finally block still runs EndUpdate and ExpandAll before false is returned,
                // and nodes added before the failure remain in the tree.
                return result;
            }
            finally
            {
                yTreeView.EndUpdate();
                yTreeView.ExpandAll();
            }
            return result;
        }

        /// <summary>
        /// Linear scan that returns the index of the first child whose Text equals yNodeText
        /// exactly (ordinal, case-sensitive), or -1 if there is none.
        /// </summary>
        private int IndexOfNodeInCollection(TreeNodeCollection yCollection, string yNodeText)
        {
            int result = -1;
            foreach (TreeNode node in yCollection)
            {
                if (node.Text == yNodeText)
                {
                    result = node.Index;
                    break;
                }
            }
            return result;
        }

        private void BuildTreeNode(TreeView yTreeView, TreeViewBuildInfo yBuildInfo)
        {
            // Split on an empty path gives one empty segment, so an empty path produces a root
            // node with empty text.
            string[] buildSectors = yBuildInfo.Path.Trim('\\').Split('\\');
            int index = 0;
            TreeNode treeNode = null;
            if (buildSectors != null && buildSectors.Length != 0)
            {
                foreach (string sector in buildSectors)
                {
                    if (index == 0)
                    {
                        // Intermediate nodes created here get only their text. An entry for that
                        // shorter path fills in its tag and images whether it comes before or
                        // after the longer one.
                        int nodeIndex = this.IndexOfNodeInCollection(yTreeView.Nodes, sector);
                        if (nodeIndex < 0)
                        {
                            treeNode = yTreeView.Nodes.Add(sector);
                        }
                        else
                        {
                            treeNode = yTreeView.Nodes[nodeIndex];
                        }
                    }
                    else
                    {
                        int nodeIndex2 = this.IndexOfNodeInCollection(treeNode.Nodes, sector);
                        if (nodeIndex2 < 0)
                        {
                            treeNode = treeNode.Nodes.Add(sector);
                        }
                        else
                        {
                            treeNode = treeNode.Nodes[nodeIndex2];
                        }
                    }
                    index++;
                }
                // For duplicate paths the last entry wins, except for image indices that it leaves
                // at -1.
                yBuildInfo.TransferDataToNode(treeNode);
            }
        }
    }
}
