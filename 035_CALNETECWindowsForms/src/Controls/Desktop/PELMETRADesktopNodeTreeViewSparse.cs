/*
 * A tree view that shows a private copy of a desktop node hierarchy and tracks which folder node
 * is current. A caller hands in a root with PELMETRASetDesktopRootNode and then calls
 * PELMETRARefreshFromRootNode to rebuild the visible nodes. Folder selection from code
 * (PELMETRASelectURL, PELMETRASelectNode) and by the user (OnAfterSelect) ends in
 * PELMETRASelectNode. That method updates the current folder and raises PELMETRASelectNodeChanged.
 * The _uiEvents stack keeps selection changes made from code from re-entering OnAfterSelect's
 * handling.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.TreeViews;
using System;
using System.ComponentModel;
using System.Windows.Forms;


namespace CALNETEC.Windows.Forms.Controls.Desktop
{
    public class PELMETRADesktopNodeTreeViewSparse : PELMETRATreeView
    {
        /// <summary>
        /// Handlers are kept in the inherited Events list under _eventKeyPELMETRASelectNodeChanged
        /// rather than in a delegate field of this class.
        /// </summary>
        [Category("PELMETRADesktopNodes")]
        public event PELMETRADesktopNodeEventHandler PELMETRASelectNodeChanged
        {
            add
            {
                Events.AddHandler(_eventKeyPELMETRASelectNodeChanged, value);
            }

            remove
            {
                Events.RemoveHandler(_eventKeyPELMETRASelectNodeChanged, value);
            }
        }

        protected bool IsHookedPELMETRASelectNodeChanged()
        {
            return (Events[_eventKeyPELMETRASelectNodeChanged] != null);
        }

        private void RaisePELMETRASelectNodeChanged(object ySender, PELMETRADesktopNodeEventArgs yArgs)
        {
            // The stored delegate holds all subscribers combined; null means none are attached.
            PELMETRADesktopNodeEventHandler handler = (PELMETRADesktopNodeEventHandler)Events[_eventKeyPELMETRASelectNodeChanged];
            if ((handler != null))
            {
                handler(ySender, yArgs);
            }
        }


        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRADesktopRootNode RootNode
        {
            get { return _rootNode; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRADesktopFolderNode CurrentFolder
        {
            get { return _currentFolder; }
        }

        public void PELMETRASetDesktopRootNode(PELMETRADesktopRootNode yRootNode)
        {
            // The tree keeps a serialized deep copy, so later changes to the caller's root don't
            // show here. The visible nodes change only after PELMETRARefreshFromRootNode is
            // called.
            _rootNode = DeepCloner.CloneWithSerialize(yRootNode);
        }


        private object _eventKeyPELMETRASelectNodeChanged = new object();
        private PELMETRADesktopRootNode _rootNode = new PELMETRADesktopRootNode();
        private PELMETRADesktopFolderNode _currentFolder;
        /// <summary>
        /// Sections pushed on this stack suppress OnAfterSelect while selection is set from code,
        /// preventing a loop back into PELMETRASelectNode.
        /// </summary>
        private StatusStack _uiEvents = new StatusStack();

        public PELMETRADesktopNodeTreeViewSparse()
            : base()
        {
            // Indent, dropping and the user-count behaviour are only set when
            // CALNETECRunMode.Active is true.
            if (CALNETECRunMode.Active)
            {
                Indent = 12;
                AllowDrop = true;
                NodeCountBehaviour = PELMETRATreeViewNodeCountBehaviour.UserCount;
            }
        }

        public void PELMETRASelectURL(string yURL)
        {
            PELMETRADesktopFolderNode folder = PELMETRADesktopFolderNode.FindFolderNodeByURL(RootNode, yURL);
            // A URL with no matching folder leaves the selection and current folder unchanged and
            // raises no event.
            if (folder != null)
            {
                PELMETRASelectNode(folder);
            }
        }

        public void PELMETRASelectNode(PELMETRADesktopFolderNode yFolder)
        {
            if (yFolder != null)
            {
                // The current folder is set even when no tree node carries it as Tag, and the
                // event below is raised in either case.
                _currentFolder = yFolder;
                // Assigning SelectedNode fires OnAfterSelect; the pushed section makes it skip its
                // handling, so this method isn't entered a second time.
                using (_uiEvents.PushPopSection())
                {
                    TreeNode treeNode = PELMETRAFindNodeByTagRecursive(this, yFolder);
                    if (treeNode != null)
                    {
                        SelectedNode = treeNode;
                    }
                }

                RaisePELMETRASelectNodeChanged(this, new PELMETRADesktopNodeEventArgs(yFolder));
            }
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            if (_uiEvents.Enabled)
            {
                // A tree node whose Tag is not a folder gives null, and PELMETRASelectNode then
                // does nothing.
                _currentFolder = e.Node.Tag as PELMETRADesktopFolderNode;
                PELMETRASelectNode(_currentFolder);
            }
        }

        public void PELMETRARefreshFromRootNode()
        {
            // Called from another thread, the rebuild runs synchronously on the control's thread
            // through Invoke.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(PELMETRARefreshFromRootNode));
            }
            else
            {
                try
                {
                    // Updates and layout are suspended for the whole rebuild, and the finally
                    // block resumes them even when building the nodes throws.
                    BeginUpdate();
                    this.SuspendLayout();
                    Nodes.Clear();

                    // The whole visible tree is rebuilt from the current RootNode copy, with one
                    // root tree node at the top.
                    PELMETRATreeNode root = PELMETRADesktopNodeBase.PELMETRACreateTreeNode(RootNode);
                    PELMETRAAddNode(root);

                    PELMETRAShowNodeStateRecursive();

                    // Restoring the selection of CurrentFolder inside a suppressed section raises
                    // no PELMETRASelectNodeChanged. If no tree node carries it, nothing is
                    // selected from code.
                    using (_uiEvents.PushPopSection())
                    {
                        TreeNode node = PELMETRAFindNodeByTagRecursive(this, CurrentFolder);
                        if (node != null)
                        {
                            SelectedNode = node;
                        }
                    }
                }
                finally
                {
                    this.ResumeLayout();
                    EndUpdate();
                }
            }
        }

    }
}
