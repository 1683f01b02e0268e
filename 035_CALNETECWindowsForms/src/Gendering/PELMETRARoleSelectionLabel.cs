/*
 * Label with a drop-down menu for picking one role definition; the chosen role's name is shown
 * beside a 16-pixel colour swatch. SetDataSource fills the menu with a leading "<Undefiniert>"
 * entry followed by one RoleMenuItem per role. Clicking an entry stores its tag as the selection
 * (null for the first entry) and repaints. Before the menu opens, every item is sized to the
 * label's width, and each item draws its own swatch. The control also exposes a notifier event
 * kept in its Events list.
 */
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Gendering
{
  public class PELMETRARoleSelectionLabel : PELMETRALabelWithMenu, IE2KEventNotifier
  {
    #region Event Handling ********************************
    /// <summary>
    /// Private key that identifies the handler slot in Events. The add and remove accessors both
    /// use this one entry.
    /// </summary>
    private object _eventKeyPELMETRAEventOccurred = new object();

    [Category("PELMETRAEventNotifier")]
    public event PELMETRANotificationEventHandler PELMETRAEventOccurred
    {
      add { Events.AddHandler(_eventKeyPELMETRAEventOccurred, value); }
      remove { Events.RemoveHandler(_eventKeyPELMETRAEventOccurred, value); }
    }

    protected bool IsHookedPELMETRAEventOccurred()
    {
      return Events[_eventKeyPELMETRAEventOccurred] != null;
    }

    private void RaisePELMETRAEventOccurred(Object ySender, PELMETRANotificationEventArgs yArgs)
    {
      PELMETRANotificationEventHandler y = Events[_eventKeyPELMETRAEventOccurred] as PELMETRANotificationEventHandler;
      if (y != null) y(ySender, yArgs);
    }
    #endregion Event Handling

    #region Properties

    private Color _frameColor = Color.Gainsboro;

    /// <summary>
    /// DefaultValue matches the field's initial colour, so the designer writes FrameColor only when
    /// it differs from Gainsboro. It frames only the label's own swatch; menu items always frame
    /// with Gainsboro.
    /// </summary>
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(typeof(Color), "Gainsboro"), Category("PELMETRARoleSelectionLabel")]
    public Color FrameColor
    {
      get { return _frameColor; }
      set { _frameColor = value; }
    }

    #endregion Properties

    #region Public Interface *******************************

    private PELMETRARoleDefinition _selectedRole = null;

    public PELMETRARoleDefinition SelectedRole
    {
      get { return _selectedRole; }
      set
      {
        // Setting the role invalidates the control, so OnPaint redraws the text and swatch.
        _selectedRole = value;
        Invalidate();
      }
    }

    private List<PELMETRARoleDefinition> _roles = new List<PELMETRARoleDefinition>();

    public void SetDataSource(IEnumerable<PELMETRARoleDefinition> yRoleDefinitions)
    {
      // The sequence is copied into a new list, so later changes to the caller's collection do not
      // reach _roles.
      _roles = new List<PELMETRARoleDefinition>(yRoleDefinitions);

      PELMETRAAddItem(new RoleMenuItem());

      foreach (PELMETRARoleDefinition yRoleDefinition in _roles)
      {
        RoleMenuItem ki = new RoleMenuItem(yRoleDefinition);

        PELMETRAAddItem(ki);
      }
    }
    #endregion Public Interface

    #region Construction and Destruction

    public PELMETRARoleSelectionLabel()
    {
      DropDownOnButtonClick = true;
    }
    #endregion Construction and Destructor

    #region Drawing the Labels

    public class RoleMenuItem : PELMETRAMenuItem
    {
      #region Properties

      /// <summary>
      /// Null for the no-role entry because its Tag is null; OnPaint then draws no swatch.
      /// </summary>
      private PELMETRARoleDefinition Role { get { return Tag as PELMETRARoleDefinition; } }

      #endregion Properties

      #region Construction and Destruction

      public RoleMenuItem() : base("NONE", "<Undefiniert>")
      {
        // AutoSize is off so that the fixed size assigned before the menu pops up applies.
        AutoSize = false;
        Tag = null;
      }

      public RoleMenuItem(PELMETRARoleDefinition yRole) : base(yRole.Name, yRole.Name)
      {
        AutoSize = false;
        Tag = yRole;
      }

      #endregion Construction and Destructor

      #region Overrides

      protected override void OnPaint(PaintEventArgs e)
      {
        base.OnPaint(e);

        if (Role != null)
        {
          // Centres the 16x16 swatch vertically at x 4. For Height 20, (20 - 16) / 2 = 2; integer
          // division rounds down, so Height 21 also gives 2.
          int roleRectDy = ((Height - 16) / 2);
          PELMETRAGraphics.FillRectangle(e.Graphics, Role.Color, new Rectangle(4, roleRectDy, 16, 16));
          PELMETRAGraphics.DrawRectangle(e.Graphics, Color.Gainsboro, new Rectangle(4, roleRectDy, 16, 16));
        }
      }

      #endregion Overrides
    }

    #endregion Drawing the Labels

    #region Overrides

    public override void OnPELMETRAContextMenuItemClicked(PELMETRAContextMenuItemClickedEventArgs e)
    {
      base.OnPELMETRAContextMenuItemClicked(e);

      // Reads the tag directly instead of going through SelectedRole. The no-role entry's null tag
      // clears the selection.
      _selectedRole = e.ClickedItem.Tag as PELMETRARoleDefinition;
      Invalidate();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      if (_selectedRole != null)
      {
        // Left padding of 22 pixels leaves room for the swatch spanning x 4 to 20 plus a 2-pixel
        // gap. Without a role, padding and text are reset.
        Padding = new Padding(22, 0, 0, 0);
        Text = _selectedRole.Name;

        int roleRectDy = ((Height - 16) / 2);
        PELMETRAGraphics.FillRectangle(e.Graphics, _selectedRole.Color, new Rectangle(4, roleRectDy, 16, 16));
        PELMETRAGraphics.DrawRectangle(e.Graphics, _frameColor, new Rectangle(4, roleRectDy, 16, 16));
      }
      else
      {
        Padding = new Padding(0, 0, 0, 0);
        Text = "<Undefiniert>";
      }
    }

    public override void OnPELMETRAContextMenuBeforePopup(PELMETRAContextMenuBeforePopupEventArgs e)
    {
      base.OnPELMETRAContextMenuBeforePopup(e);

      foreach (PELMETRAMenuItem item in e.ContextMenu.Items)
      {
        // Each item is 6 pixels narrower than the label and 20 pixels high, so its swatch sits at
        // y 2.
        item.Size = new Size(Width - 6, 20);
      }
    }
    #endregion Overrides
  }
}
