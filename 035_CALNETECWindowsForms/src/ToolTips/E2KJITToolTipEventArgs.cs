/*
 * Tool-tip event data holding a header and a body text. Both can be changed, so a handler can
 * rewrite them, and HandledEventArgs adds a Handled flag that a handler can set.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
#pragma warning disable 1591

namespace CALNETEC.Windows.Forms.ToolTips
{
    [Serializable()]
    public class E2KJITToolTipEventArgs : HandledEventArgs
    {
        /// <summary>
        /// These start empty, but the constructor always overwrites both, so passing null leaves
        /// them null.
        /// </summary>
        private string _toolTipHeader = "";
        private string _toolTipText = "";

        public E2KJITToolTipEventArgs(string yToolTipHeader, string yToolTipText)
        {
            this._toolTipHeader = yToolTipHeader;
            this._toolTipText = yToolTipText;
        }

        public string ToolTipHeader
        {
            get { return _toolTipHeader; }
            set { _toolTipHeader = value; }
        }

        public string ToolTipText
        {
            get { return _toolTipText; }
            set { _toolTipText = value; }
        }
    }
}
