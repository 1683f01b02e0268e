/*
 * Carries one desktop folder node as event data; the node is set once in the constructor and is
 * only readable afterwards through Node.
 */
using System;

namespace CALNETEC.Windows.Forms.Controls.Desktop
{
    [Serializable()]
    public class PELMETRADesktopNodeEventArgs : EventArgs
    {
        private PELMETRADesktopFolderNode _node;
        public PELMETRADesktopFolderNode Node
        {
            get { return _node; }
        }

        public PELMETRADesktopNodeEventArgs(PELMETRADesktopFolderNode yNode)
        {
            _node = yNode;
        }
    }
}
