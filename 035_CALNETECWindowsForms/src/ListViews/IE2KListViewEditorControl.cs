/*
 * Declares what an editor control inside a list view exposes: text, back colour, availability and
 * read-only state, plus an event for value changes.
 */
using CALNETEC.Windows.Forms;
using System;
using System.Drawing;
using W = System.Windows;
using WF = System.Windows.Forms;

namespace CALNETEC.Windows.Forms.ListViews {
    public interface IE2KListViewEditorControl {

        event EventHandler E2KLVEValueControlChanged;

        string LVEText { get; set; }

        Color LVEBackColor { get; set; }

        bool LVEAvailable { get; set; }

        bool LVEReadOnly { get; set; }

    }
}
