/*
 * Carries a list item, and optionally a host control and a preview context, to handlers of a
 * preview request. Handlers report back through IsResponsible, Ok and the inherited Handled flag.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Previews;

namespace CALNETEC.Windows.Forms.ListControls
{
  [Serializable()]
  public class PELMETRAPreviewListViewItemEventArgs : HandledEventArgs
  {    
    private PELMETRAListViewItemBase _item;
    private Control _control;
    private bool _isResponsible;
    private bool _ok;
    /// <summary>
    /// Gets a new context by default; the three-argument constructor replaces it with whatever is
    /// passed, including null.
    /// </summary>
    private PELMETRAPreviewContext _context = new PELMETRAPreviewContext();    


    public PELMETRAPreviewListViewItemEventArgs(PELMETRAListViewItemBase yItem) :
      base()
    {      
      this._item = yItem;
    }
    
    public PELMETRAPreviewListViewItemEventArgs(PELMETRAListViewItemBase yItem, Control yControl, PELMETRAPreviewContext yContext) : 
        base()
    {      
      this._item = yItem;
      this._control = yControl;
      this._context = yContext;
    }

    public PELMETRAListViewItemBase Item
    {
      get { return this._item; }
    }

    public PELMETRAPreviewContext Context
    {
      get
      {
        return _context;
      }
    }

    public Control Control
    {
      get
      {
        return this._control;
      }
    }

    /// <summary>
    /// A handler sets this when it accepts the item; Ok and Handled are separate flags.
    /// </summary>
    public bool IsResponsible
    {
      get { return this._isResponsible; }
      set { this._isResponsible = value; }
    }

    public bool Ok
    {
      get { return this._ok; }
      set { this._ok = value; }
    }    
  }
}
