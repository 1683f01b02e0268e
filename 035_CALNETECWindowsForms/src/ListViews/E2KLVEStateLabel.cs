/*
 * Adapts the state label for use as a list-view cell editor whose value is stored as one of two
 * configurable strings, "1" and "0" by default. LVEText marks the control checked when the
 * incoming text begins with CharForTrue and records that state as the baseline. Later clicks raise
 * E2KLVEValueControlChanged only while Checked differs from that baseline. Back color,
 * availability and read-only state pass straight through to the base control.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.ListViews
{
  
  
  public class E2KLVEStateLabel :
    CALNETEC.Windows.Forms.Labels.PELMETRAStateLabel,
  IE2KListViewEditorControl
  {
    /// <summary>
    /// Per-instance key into the component's Events list, under which this event's handlers are
    /// stored.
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
        // With the default markers this returns "0" or "1", which the setter reads back as the
        // same state.
        if (!this.Checked) return this.CharForFalse.ToString();
        else return this.CharForTrue;
      }
      set
      {
        this.Text = "";
        // The incoming text is upper-cased before the prefix test, so the result depends on how
        // PELMETRAStartsWithCI compares against CharForTrue; any text without that prefix loads
        // unchecked.
        this.Checked = value.ToUpper().PELMETRAStartsWithCI(this.CharForTrue);
        // The baseline is recorded after Checked is set, so loading a value never counts as a user
        // change.
        this._original = this.Checked;
      }
    }
    #endregion

    protected override void OnClick(EventArgs e)
    {
      base.OnClick(e);
      // The baseline is not reset after raising the event. Every click that leaves Checked away
      // from the loaded value raises it again, and a click back to the loaded value raises
      // nothing.
      if (this._changed)
      {
        this.RaiseE2KLVEValueControlChanged(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// The setter tests only this marker, so any text that does not begin with it loads unchecked,
    /// whatever CharForFalse holds.
    /// </summary>
    private string _charForTrue = "1";
    public string CharForTrue
    {
      get { return this._charForTrue; }
      set { this._charForTrue = value; }
    }

    /// <summary>
    /// The setter never reads this value; it only shapes what the LVEText getter returns for the
    /// unchecked state.
    /// </summary>
    private string _charForFalse = "0";
    public string CharForFalse
    {
      get { return this._charForFalse; }
      set { this._charForFalse = value; }
    }

    private bool _changed
    {
      get { return !(this._original == this.Checked); }
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
    }
  }
}
