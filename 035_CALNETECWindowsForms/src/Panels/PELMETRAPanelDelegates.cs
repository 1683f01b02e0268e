/*
 * Declares enums for panel appearance and behaviour, such as checked panel style, arrow alignment
 * and style, header style, size mode and simple list tool strip alignment. It also declares
 * delegates for expander panel and message label events.
 */
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Panels {
    /// <summary>
    /// No values are given explicitly, so Hide is 0 and is what an unset field holds.
    /// </summary>
    public enum PELMETRACheckedPanelStyle {
        Hide,
        Disable,
    }// PELMETRACheckedPanelStyle

    public delegate void PELMETRAExpanderPanelEventHandler( object sender, PELMETRAExpanderPanelEventArgs e );

    public delegate void PELMETRAMessageLabelEventHandler( object sender, PELMETRAMessageLabelEventArgs e );

    [Serializable]
    public enum PELMETRAPanelArrowAlignment {
        Left,
        Right,
    }// PELMETRAPanelArrowAlignment

    [Serializable]
    public enum PELMETRAPanelArrowStyle {
        Web,
        Group,
    }// PELMETRAPanelArrowStyle

    [Serializable]
    public enum PELMETRAPanelHeaderStyle {
        Flat,
        Gradient,
    }// PELMETRAPanelHeaderStyle

    [Serializable]
    public enum PELMETRAPanelSizeMode {
        /// <summary>
        /// None is 0, so a field of this type that is never assigned means None.
        /// </summary>
        None,
        SizeWE,
        SizeNS,
        SizeNWSE
    }// PELMETRAPanelSizeMode

    [Serializable]
    public enum PELMETRASimpleListToolStripAlignment {
        Right,
        Top,
    }// PELMETRASimpleListToolStripAlignment
}
