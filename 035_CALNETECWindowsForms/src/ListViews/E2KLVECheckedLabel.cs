/*
 * Adapts the checked label for use as a list-view cell editor whose value travels as the text
 * "True" or "False". LVEText loads a value and records it as the baseline. After that, each click
 * raises E2KLVEValueControlChanged only while Checked differs from that baseline. Back color,
 * availability and read-only state pass straight through to the control's own properties.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace CALNETEC.Windows.Forms.ListViews
{
  public class E2KLVECheckedLabel :
    CALNETEC.Windows.Forms.Labels.PELMETRACheckedLabel,
  IE2KListViewEditorControl
  {
    /// <summary>
    /// Per-instance key into the component's Events list, so this event's handlers are stored apart
    /// from any others.
    /// </summary>
    private object _eventKeyE2KLVEValueControlChanged = new object();

    /// <summary>
    /// Checked as it was last loaded through LVEText; _changed compares against it.
    /// </summary>
    private bool _original;

    #region "Events"


    public event EventHandler E2KLVEValueControlChanged
    {
      add
      {
        this.Events.AddHandler(this._eventKeyE2KLVEValueControlChanged, value);
      }
      remove
      {
        this.Events.RemoveHandler(this._eventKeyE2KLVEValueControlChanged, value);
      }
    }

    protected bool IsHookedE2KLVEValueControlChanged()
    {
      return this.Events[this._eventKeyE2KLVEValueControlChanged] != null;
    }
    private void RaiseE2KLVEValueControlChanged(object ySender, EventArgs yArgs)
    {
      EventHandler yEvent = this.Events[this._eventKeyE2KLVEValueControlChanged] as EventHandler;
      if (yEvent != null) yEvent(ySender, yArgs);
    }
    #endregion

    #region IE2KListViewEditorControl Members

    Color IE2KListViewEditorControl.LVEBackColor
    {
      get
      {
        return this.BackColor;
      }
      set
      {
        this.BackColor = value;
      }
    }

    bool IE2KListViewEditorControl.LVEAvailable
    {
      get
      {
        return this.Available;
      }

      set
      {
        this.Available = value;
      }
    }

    bool IE2KListViewEditorControl.LVEReadOnly
    {
      get
      {
        return this.ReadOnly;
      }
      set
      {
        this.ReadOnly = value;
      }
    }

    string IE2KListViewEditorControl.LVEText
    {
      get
      {
        // These strings round-trip through the setter: "True" reloads as checked and "False" as
        // unchecked.
        if (!this.Checked) return "False";
        else return "True";
      }
      set
      {
        this.Text = "";
        // Any text starting with t or T loads as checked, so "true" and "T" both do, while "yes"
        // loads unchecked. A null value throws before Checked changes.
        this.Checked = value.ToUpper().StartsWith("T");
        this._original = this.Checked;
      }
    }

    #endregion

    private bool _changed
    {
      get { return !(this._original == this.Checked); }
    }
    protected override void OnClick(EventArgs e)
    {
      base.OnClick(e);
      // The baseline is never reset here. Every click that leaves Checked different from the
      // loaded value raises the event, and a click back to the loaded value raises nothing.
      if (this._changed)
      {
        this.RaiseE2KLVEValueControlChanged(this, EventArgs.Empty);
      }
    }
    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
    }
  }
}
