using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.ToolStrips;
using CALNETEC.Windows.Forms.Labels;

// ! ALL XAble methods (Available/Enabled/Checked-Properties) are self-propagating to lower levels 
// ! ALWAYS check the borders of multi Items assignments (collection access)

namespace CALNETEC.Windows.Forms.Menus {

  /// <summary>
  /// Overrides the ToolStripMenuItem and extends this class with some properties and methods.
  /// Especially for the creation of flat and deep clones of menu items and it's sub items! (for example to 
  /// allow the operating system to create different dynamic menus).
  /// </summary>
  public class PELMETRAMenuItem : ToolStripMenuItem, IE2KMenuItem, IE2KMenuEventsHandler, IE2KMenuItemByNameProvider, IIDTaintedObject, IE2KTaggedObject {

    #region static methods for callparameter access

    internal const string CALLPAR_E2KMENUITEM_POPUP_PARENT = "E2KMENUITEM_POPUP_PARENT";

    internal static PELMETRAMenuItem GetMenuitemPopupParent() {
      return E2KGUIThreadState.GetCallParameterValue(CALLPAR_E2KMENUITEM_POPUP_PARENT) as PELMETRAMenuItem;
    }

    #endregion

    #region Events Management

    #region Event: PELMETRAMenuItemClicked

    /// <summary>
    /// Event is raised by the PELMETRAMenuItem when clicked
    /// </summary>
    public event PELMETRAMenuItemClickedEventHandler PELMETRAMenuItemClicked {
      add { Events.AddHandler(_eventKeyPELMETRAMenuItemClicked, value); }
      remove { Events.RemoveHandler(_eventKeyPELMETRAMenuItemClicked, value); }
    }

    /// <summary>
    /// Method to determine if any handler is dranged into this event.
    /// </summary>
    protected bool IsHookedPELMETRAMenuItemClicked() {
      return Events[_eventKeyPELMETRAMenuItemClicked] != null;
    }

    /// <summary>
    /// Raises the PELMETRAMenuItemClicked event, takes special care of cancel arguments.
    /// </summary>
    /// <param name="ySender">Sender object arguemnt of handler.</param>
    /// <param name="yArgs">Event arguments to be passed to any handler.</param>
    private void RaisePELMETRAMenuItemClicked(object ySender, PELMETRAMenuItemClickedEventArgs yArgs) {
      if (Events[_eventKeyPELMETRAMenuItemClicked] is PELMETRAMenuItemClickedEventHandler handler) handler(ySender, yArgs);
    }

    #endregion

    #region Event: PELMETRABeforePopup

    /// <summary>
    /// Event is raised before popup menu is shown.
    /// </summary>
    public event CancelEventHandler PELMETRABeforePopup {
      add { Events.AddHandler(_eventKeyPELMETRABeforePopup, value); }
      remove { Events.RemoveHandler(_eventKeyPELMETRABeforePopup, value); }
    }

    /// <summary>
    /// Method to determine if any handler is dranged into this event.
    /// </summary>
    protected bool IsHookedPELMETRABeforePopup() {
      return Events[_eventKeyPELMETRABeforePopup] != null;
    }

    /// <summary>
    /// Raises the PELMETRABeforePopup event, takes special care of cancel arguments.
    /// </summary>
    /// <param name="ySender">Sender object arguemnt of handler.</param>
    /// <param name="yArgs">Event arguments to be passed to any handler.</param>
    private void RaisePELMETRABeforePopup(object ySender, CancelEventArgs yArgs) {
      if (Events[_eventKeyPELMETRABeforePopup] is CancelEventHandler handler) handler(ySender, yArgs);
    }

    #endregion

    #endregion

    #region Shortkeys

    public static Keys GetShortcutKeysFromShortcut(Shortcut yShortCut) {
      Keys ret = Keys.None;
      // Shortcut.None maps to Keys.None without parsing the name.
      if (yShortCut == Shortcut.None) {
        return ret;
      }
      string txt = yShortCut.ToString();

      // "CtrlShift" has to be tested before "Ctrl" because it also starts with "Ctrl". The prefix
      // is stripped and the rest names the key, e.g. CtrlShiftF5 gives Control | Shift | F5.
      if (txt.StartsWith("CtrlShift")) {
        ret = ret | Keys.Shift | Keys.Control;
        txt = txt.Replace("CtrlShift", "");
      } else if (txt.StartsWith("Shift")) {
        ret = ret | Keys.Shift;
        txt = txt.Replace("Shift", "");
      } else if (txt.StartsWith("Alt")) {
        ret = ret | Keys.Alt;
        txt = txt.Replace("Alt", "");
      } else if (txt.StartsWith("Ctrl")) {
        ret = ret | Keys.Control;
        txt = txt.Replace("Ctrl", "");
      }
      // A remainder not listed in either switch adds no key, so the result holds only the modifier
      // flags.
      if (txt.Length == 1) {
        switch (txt) {
          case "A": ret = ret | Keys.A; break;
          case "B": ret = ret | Keys.B; break;
          case "C": ret = ret | Keys.C; break;
          case "D": ret = ret | Keys.D; break;
          case "E": ret = ret | Keys.E; break;
          case "F": ret = ret | Keys.F; break;
          case "G": ret = ret | Keys.G; break;
          case "H": ret = ret | Keys.H; break;
          case "I": ret = ret | Keys.I; break;
          case "J": ret = ret | Keys.J; break;
          case "K": ret = ret | Keys.K; break;
          case "L": ret = ret | Keys.L; break;
          case "M": ret = ret | Keys.M; break;
          case "N": ret = ret | Keys.N; break;
          case "O": ret = ret | Keys.O; break;
          case "P": ret = ret | Keys.P; break;
          case "Q": ret = ret | Keys.Q; break;
          case "R": ret = ret | Keys.R; break;
          case "S": ret = ret | Keys.S; break;
          case "T": ret = ret | Keys.T; break;
          case "U": ret = ret | Keys.U; break;
          case "V": ret = ret | Keys.V; break;
          case "W": ret = ret | Keys.W; break;
          case "X": ret = ret | Keys.X; break;
          case "Y": ret = ret | Keys.Y; break;
          case "Z": ret = ret | Keys.Z; break;
          case "0": ret = ret | Keys.D0; break;
          case "1": ret = ret | Keys.D1; break;
          case "2": ret = ret | Keys.D2; break;
          case "3": ret = ret | Keys.D3; break;
          case "4": ret = ret | Keys.D4; break;
          case "5": ret = ret | Keys.D5; break;
          case "6": ret = ret | Keys.D6; break;
          case "7": ret = ret | Keys.D7; break;
          case "9": ret = ret | Keys.D9; break;
          case "8": ret = ret | Keys.D8; break;
        }
      } else {
        switch (txt) {
          case "F1": ret = ret | Keys.F1; break;
          case "F2": ret = ret | Keys.F2; break;
          case "F3": ret = ret | Keys.F3; break;
          case "F4": ret = ret | Keys.F4; break;
          case "F5": ret = ret | Keys.F5; break;
          case "F6": ret = ret | Keys.F6; break;
          case "F7": ret = ret | Keys.F7; break;
          case "F8": ret = ret | Keys.F8; break;
          case "F9": ret = ret | Keys.F9; break;
          case "F10": ret = ret | Keys.F10; break;
          case "F11": ret = ret | Keys.F11; break;
          case "F12": ret = ret | Keys.F12; break;
          case "Ins": ret = ret | Keys.Insert; break;
          case "Del": ret = ret | Keys.Delete; break;
          case "Bksp": ret = ret | Keys.Back; break;
          case "LeftArrow": ret = ret | Keys.Left; break;
          case "UpArrow": ret = ret | Keys.Up; break;
          case "RightArrow": ret = ret | Keys.Right; break;
          case "DownArrow": ret = ret | Keys.Down; break;
        }
      }

      return ret;
    }

    public static string GetShortcutKeysDisplayString(Shortcut yShortCut) {
      return GetShortcutKeysDisplayString(GetShortcutKeysFromShortcut(yShortCut));
    }

    public static string GetShortcutKeysDisplayString(Keys yKeys) {
      // The Keys converter output depends on the culture. The localized Enter text is mapped back
      // to "Enter", and arrow and page names are replaced with arrow glyphs for the display
      // string.
      return TypeDescriptor.GetConverter(typeof(Keys)).ConvertToString(yKeys).
          Replace("Eingabetaste", "Enter").Replace("Up", "↑").Replace("PgUp", "Pg↑").
          Replace("PgDn", "Pg↓").Replace("Down", "↓").Replace("Left", "←").Replace("Right", "→");
    }

    #endregion

    #region Overlay Image

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),]
    public string OverlayImageKeyName {
      get {
        return _overlayImageKeyName;
      }
      set {
        // The button takes the new key at once; ShowOverlayImage also pushes the key before
        // toggling.
        _overlayImageKeyName = value;
        if (PELMETRAToolStripButton != null)
          PELMETRAToolStripButton.OverlayImageKeyName = OverlayImageKeyName;
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),]
    public bool ShowOverlayImage {
      get {
        return _showOverlayImage;
      }
      set {
        _showOverlayImage = value;
        ShowToolStripButtonOverlayImage(value);
      }
    }

    public void ShowToolStripButtonOverlayImage(bool yValue) {
      if (PELMETRAToolStripButton != null) {
        PELMETRAToolStripButton.OverlayImageKeyName = OverlayImageKeyName;
        PELMETRAToolStripButton.ShowOverlayImage = yValue;
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),]
    public Rectangle OverlayImageRectangle {
      get {
        // The stored rectangle is kept unshifted, and the global overlay offset is applied on
        // every read. Example: the default (13,11,16,16) with an offset of (2,0) is read as
        // (15,11,16,16).
        return _overlayImageRectangle.Shift(E2KGUIManager.GUISettings.OverlayImageOffset);
      }
      set {
        _overlayImageRectangle = value;
      }
    }

    #endregion

    #region possible / available

    private bool _possible = true;

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool Possible {
      get { return _possible; }
      set {
        if (_possible != value) {
          _possible = value;
          // Possible drives Available so that making an item impossible hides it at once. Setting
          // Possible back to true makes it available again.
          Available = value;
        }
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),]
    public bool Available {
      get { return base.Available; }
      set {
        bool visible = base.Available;
        // The effective availability is always Possible AND the requested value. While Possible is
        // false, setting Available to true keeps the item hidden.
        bool nvisible = (_possible && value);
        if (visible != nvisible) {
          base.Available = nvisible;
          // Raised here only when the effective value actually changes, so the tool strip button
          // and the clones are updated once per change.
          OnAvailableChanged(EventArgs.Empty);
        }
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),]
    public int ItemsCount {
      get { return DropDownItems.Count; }
    }

    #endregion

    #region unique identifier ID

    private Guid _id = Guid.NewGuid();

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),]
    public Guid ID { get { return _id; } }

    #endregion

    #region handling related ToolStripButton-instance support

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),]
    public PELMETRAMenuToolStripItemAvailability PELMETRAHandleToolStripItemAvailability {
      get { return _toolStripButtonHandleAvailability; }
      set { _toolStripButtonHandleAvailability = value; }
    }

    #endregion

    #region Tag-Interpretation

    /// <summary>
    /// Tries to return Tag property as a Guid value (encapsulate try/catch)
    /// </summary>
    public Guid TagAsID {
      get { return PELMETRATaggedObject.GetTagAsID(Tag); }
    }

    /// <summary>
    /// Tries to return Tag property as a string value (encapsulate try/catch)
    /// </summary>
    public string TagAsString {
      get { return PELMETRATaggedObject.GetTagAsString(Tag); }
    }

    /// <summary>
    /// Tries to return Tag property as a int value (encapsulate try/catch)
    /// </summary>
    public int TagAsInt {
      get { return PELMETRATaggedObject.GetTagAsInt(Tag); }
    }

    /// <summary>
    /// Get Tag as Type T
    /// </summary>
    /// <typeparam name="T">Type we expect Tag to be</typeparam>
    /// <returns>Tag as Type T (or null if Tag type mismatch)</returns>
    public T GetTagAs<T>() {
      return PELMETRATaggedObject.GetTagAs(Tag, default(T));
    }

    /// <summary>
    /// Get Tag as Type T
    /// </summary>
    /// <typeparam name="T">Type we expect Tag to be</typeparam>
    /// <param name="yDefault">Value if Tag type mismatch</param>
    /// <returns>Tag as Type T (or yDefault if Tag type mismatch)</returns>
    public T GetTagAs<T>(T yDefault) {
      return PELMETRATaggedObject.GetTagAs<T>(Tag, yDefault);
    }

    #endregion

    #region toolsstripbutton, handling

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),]
    public PELMETRAToolStripDropDownButton PELMETRAToolStripDropDownButton {
      get {
        return _toolStripButton as PELMETRAToolStripDropDownButton;
      }
      set {
        SetToolStripButtonInternal(value, false);
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),]
    public PELMETRAToolStripButton PELMETRAToolStripButton {
      get {
        return _toolStripButton as PELMETRAToolStripButton;
      }
      set {
        SetToolStripButtonInternal(value, false);
      }
    }

    /// <summary>
    /// The click handler is always detached from the previous button, but that button is disposed
    /// only if this item created it. Buttons assigned through the public setters are never disposed
    /// here.
    /// </summary>
    private void SetToolStripButtonInternal(ToolStripItem yButton, bool yDisposeNeeded) {
      if (_toolStripButton != null) {
        _toolStripButton.Click -= _toolStripButton_Click;
        if (_toolStripButtonDisposeNeeded) {
          _toolStripButton.Dispose();
          _toolStripButton.Tag = null;
        }
        _toolStripButton = null;
      }
      // The newly attached button routes its clicks through the same path as a menu click.
      _toolStripButton = yButton;
      _toolStripButtonDisposeNeeded = yDisposeNeeded;
      if (_toolStripButton != null) {
        _toolStripButton.Click += _toolStripButton_Click;
      }
    }

    private void _toolStripButton_Click(object sender, EventArgs e) {
      HandleClickForMeAndAllMyParents();
    }

    /// <summary>
    /// Creates a PELMETRAToolStripButton corresponding to this PELMETRAMenuItem.
    /// </summary>
    /// <param name="yDisplayStyle">The display style of this corresponding PELMETRAToolStripButton.</param>
    /// <returns>ToolStripItem that represents this PELMETRAMenuItem.</returns>
    /// <remarks>
    /// To set up events, or to add DropDown-Entities beyond, use the return value.
    /// Will be disposed with the this PELMETRAMenuItem instance. To disconnect this circumstance
    /// just set PELMETRAToolStripButton to null.
    /// </remarks>
    public ToolStripItem PELMETRACreateToolStripButton(ToolStripItemDisplayStyle yDisplayStyle, PELMETRASeparator yPELMETRASeparator = PELMETRASeparator.No) {
      return PELMETRACreateToolStripButton(yDisplayStyle, HasDropDownItems, ToolStripItemAlignment.Left, yPELMETRASeparator);
    }

    /// <summary>
    /// Creates a PELMETRAToolStripButton corresponding to this PELMETRAMenuItem.
    /// </summary>
    /// <param name="yDisplayStyle">The display style of this corresponding PELMETRAToolStripButton.</param>
    /// <param name="yDropDown">If true a PELMETRAToolStripButtonDropDown ist created.</param>
    /// <param name="yAlignment">Orientation.</param>
    /// <returns>ToolStripItem that represents this PELMETRAMenuItem.</returns>
    /// <remarks>
    /// To set up events, or to add DropDown-Entities beyond, use the return value.
    /// Will be disposed with the this PELMETRAMenuItem instance. To disconnect this circumstance
    /// just set PELMETRAToolStripButton to null.
    /// </remarks>
    public ToolStripItem PELMETRACreateToolStripButton(ToolStripItemDisplayStyle yDisplayStyle, bool yDropDown, ToolStripItemAlignment yAlignment = ToolStripItemAlignment.Left, PELMETRASeparator yPELMETRASeparator = PELMETRASeparator.No) {
      if (yDropDown) {
        PELMETRAToolStripDropDownButton bt = new PELMETRAToolStripDropDownButton();
        bt.Name = this.Name;
        bt.Text = this.Text;
        bt.Image = this.Image;
        bt.ToolTipText = this.ToolTipText;
        // The drop-down is shared, not copied, so the button opens this item's own sub items.
        bt.DropDown = this.DropDown;
        bt.DisplayStyle = yDisplayStyle;
        bt.ImageScaling = ToolStripItemImageScaling.SizeToFit;
        bt.Alignment = yAlignment;
        bt.Available = Available;
        // Tag points to this item, so the sub items in the shared drop-down find this item as
        // events owner through the drop-down button's Tag.
        bt.Tag = this;
        // Passing true marks the button as owned, so it is disposed with this item or when it is
        // replaced.
        SetToolStripButtonInternal(bt, true);
        if (yPELMETRASeparator == PELMETRASeparator.Yes)
          bt.PELMETRAAddSeparator();
        return bt;
      } else {
        PELMETRAToolStripButton bt = new PELMETRAToolStripButton();
        bt.Name = this.Name;
        bt.Text = this.Text;
        bt.Image = this.Image;
        bt.ToolTipText = this.ToolTipText;
        bt.DisplayStyle = yDisplayStyle;
        bt.ImageScaling = ToolStripItemImageScaling.SizeToFit;
        bt.Alignment = yAlignment;
        bt.Available = Available;
        // A plain button gets this item's Tag instead of the item itself, unlike the drop-down and
        // split variants.
        bt.Tag = this.Tag;
        bt.OverlayImageKeyName = OverlayImageKeyName;
        bt.ShowOverlayImage = ShowOverlayImage;
        SetToolStripButtonInternal(bt, true);
        if (yPELMETRASeparator == PELMETRASeparator.Yes)
          bt.PELMETRAAddSeparator();
        return bt;
      }
    }

    /// <summary>
    /// Creates a ToolStripItem corresponding to this PELMETRAMenuItem.
    /// </summary>
    /// <param name="yDisplayStyle">The display style of this corresponding ToolStripItem.</param>
    /// <returns>ToolStripItem that represents this PELMETRAMenuItem.</returns>
    /// <remarks>
    /// To set up events, or to add DropDown-Entities beyond, use the return value.
    /// </remarks>
    public ToolStripSplitButton PELMETRACreateToolStripSplitButton(ToolStripItemDisplayStyle yDisplayStyle) {
      ToolStripSplitButton bt = new ToolStripSplitButton(this.Text, this.Image, null, this.Name);
      bt.ToolTipText = this.ToolTipText;
      bt.DropDown = this.DropDown;
      bt.DisplayStyle = yDisplayStyle;
      bt.ImageScaling = ToolStripItemImageScaling.SizeToFit;
      bt.Alignment = this.Alignment;
      bt.Available = Available;
      bt.Tag = this;
      SetToolStripButtonInternal(bt, true);
      return bt;
    }

    #endregion

    #region ContextMenu - Suuport

    /// <summary>
    /// Each PELMETRAMenuItem child, with its separator when it has one, is added to the context menu's
    /// Items. Adding moves the items out of this drop-down. Later name lookups through the indexer
    /// then go to the context menu.
    /// </summary>
    internal void PELMETRASetContextMenu(PELMETRAContextMenuStrip yContextMenu, bool yAddItems) {
      _contextMenu = yContextMenu;
      foreach (PELMETRAMenuItem item in PELMETRAGetItemsArray()) {
        if (item.HasSeparator) {
          _contextMenu.Items.Add(item.PELMETRACreateSeparator());
        }
        _contextMenu.Items.Add(item);
      }
    }

    #endregion

    #region some deep inline access methods

    /// <summary>
    /// Access direclty to a sub menu item by using the index operator along with the menu items name.
    /// </summary>
    public PELMETRAMenuItem this[string yName] {
      get {
        // Once this item is bound to a context menu, name lookups use that menu instead of the
        // drop-down items.
        if (_contextMenu != null) {
          return _contextMenu.Items[yName] as PELMETRAMenuItem;
        } else {
          return DropDownItems[yName] as PELMETRAMenuItem;
        }
      }
    }

    /// <summary>
    /// Common entry point to get the owner of this menu item, if the owner is also an instance of PELMETRAMenuItem.
    /// This is the way, in any case like PELMETRAMenu etc. you can access the owner menu item!
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),]
    public PELMETRAMenuItem PELMETRAOwnerItem {
      get {
        return OwnerItem as PELMETRAMenuItem;
      }
    }

    #endregion

    #region cloning and copying between menuitems

    /// <summary>
    /// Clones this item flat. No dropdown entries are cloned.
    /// </summary>
    /// <param name="yTrapEvents">Whether to catch the clicked event(s) of this clone.</param>
    /// <returns>The flat clone of this instance.</returns>
    public virtual PELMETRAMenuItem PELMETRACloneFlat(bool yTrapEvents) {
      PELMETRAMenuItem clone = new PELMETRAMenuItem(this.Name, this.Text, this.ShortcutKeys, this.ImageKeyPath,
          this.HasSeparator ? PELMETRASeparator.Yes : PELMETRASeparator.No, this.ToolTipText);
      clone.Checked = this.Checked;
      clone.Tag = this.Tag;
      clone.Possible = Possible;
      clone.Available = Available;
      clone.Enabled = this.Enabled;
      if (yTrapEvents) {
        // The handlers attached to trapped clones only write a debug line.
        clone.PELMETRAMenuItemClicked += clone_PELMETRAMenuItemClicked;
        clone.PELMETRABeforePopup += clone_PELMETRABeforePopup;
      }
      // Every clone is tracked; the value records whether handlers were attached, so Dispose knows
      // what to detach. Availability changes and XAble refreshes are forwarded to all tracked
      // clones.
      _htxClones[clone] = yTrapEvents;
      return clone;
    }

    private void clone_PELMETRABeforePopup(object sender, CancelEventArgs e) {
      DebugLog.WriteLine("clone_PELMETRABeforePopup");
    }

    private void clone_PELMETRAMenuItemClicked(object sender, PELMETRAMenuItemClickedEventArgs e) {
      DebugLog.WriteLine("clone_PELMETRAMenuItemClicked");
    }

    /// <summary>
    /// Clones the whole item down to the lowest level of availability.
    /// </summary>
    /// <param name="yTrapEvents">Whether to catch the clicked event(s) of these clones.</param>
    /// <returns>The deep clone of this instance.</returns>
    public virtual PELMETRAMenuItem PELMETRACloneFull(bool yTrapEvents) {
      // The recursion clones only PELMETRAMenuItem children, so plain separators and other items are
      // rebuilt from HasSeparator and are not copied.
      PELMETRAMenuItem clone = this.PELMETRACloneFlat(yTrapEvents);
      foreach (PELMETRAMenuItem item in PELMETRAGetItemsArray()) {
        clone.PELMETRAAddItem(item.PELMETRACloneFull(yTrapEvents));
      }
      return clone;
    }

    /// <summary>
    /// This functionality matches all items by name up to the lowest level! Possible is NOT handled.
    /// </summary>
    /// <param name="yFromItem">The menu you want to copy the state from by name.</param>
    public void E2KXAbleFromTemplate(PELMETRAMenuItem yFromItem) {
      foreach (PELMETRAMenuItem item in PELMETRAGetItemsArray()) {
        // Matches by name within the template's direct items. Items with no match keep their
        // state, and Possible is not copied.
        PELMETRAMenuItem tmpl = yFromItem[item.Name];
        if (tmpl != null) {
          item.Available = tmpl.Available;
          item.Enabled = tmpl.Enabled;
          item.Checked = tmpl.Checked;
        }
      }
    }

    /// <summary>
    /// This functionality matches all items by name up to the lowest level! Possible is NOT handled.
    /// </summary>
    /// <param name="yFromContextMenu">The menu you want to copy the state from by name.</param>
    public void E2KXAbleFromTemplate(PELMETRAContextMenuStrip yFromContextMenu) {
      foreach (PELMETRAMenuItem item in PELMETRAGetItemsArray()) {
        PELMETRAMenuItem tmpl = yFromContextMenu[item.Name];
        if (tmpl != null) {
          item.Available = tmpl.Available;
          item.Enabled = tmpl.Enabled;
          item.Checked = tmpl.Checked;
        }
      }
    }

    /// <summary>
    /// Imports onlly this item, but it's properites. This items name is not overwritten.
    /// No dropdown entries are imported. Instance references within Tag etc. are not cloned!
    /// </summary>
    /// <param name="yFromItem">The item to flat-copy from.</param>
    public virtual void PELMETRAImportFlat(PELMETRAMenuItem yFromItem) {
      // Name, Tag, state and sub items are left untouched.
      Text = yFromItem.Text;
      ShortcutKeys = yFromItem.ShortcutKeys;
      ShortcutKeyDisplayString = yFromItem.ShortcutKeyDisplayString;
      ShowShortcutKeys = yFromItem.ShowShortcutKeys;
      ImageKeyPath = yFromItem.ImageKeyPath;
      ToolTipText = yFromItem.ToolTipText;
    }

    /// <summary>
    /// Imports all items of a source menu item. The items replace this menu item style.
    /// </summary>
    /// <param name="yFromItem">The menu item to take over items from.</param>
    public virtual void PELMETRAImportFromMenuItem(PELMETRAMenuItem yFromItem, bool yTrapEvents, bool yItemsOnly = false) {
      // With yItemsOnly set, this item's own text, shortcut and image stay as they are. The sub
      // items are always added as deep clones, after any existing items.
      if (!yItemsOnly)
        this.PELMETRAImportFlat(yFromItem);
      foreach (PELMETRAMenuItem item in yFromItem.PELMETRAGetItemsArray()) {
        this.PELMETRAAddItem(item.PELMETRACloneFull(yTrapEvents));
      }
    }

    /// <summary>
    /// Imports all items of a source context menu. The items replace this menu items style.
    /// </summary>
    /// <param name="yContextMenu">The context menu to take over items from.</param>
    public virtual void PELMETRAImportFromContextMenu(PELMETRAContextMenuStrip yContextMenu, bool yTrapEvents) {
      foreach (PELMETRAMenuItem item in yContextMenu.PELMETRAMenuItems) {
        this.PELMETRAAddItem(item.PELMETRACloneFull(yTrapEvents));
      }
    }

    #endregion

    #region ImageList for an menu item

    public ToolStripSeparator PELMETRACreateSeparator() {
      // Each call creates a new separator and replaces the tracked one. The earlier separator is
      // no longer reachable through _separator.
      _separator = new ToolStripSeparator();
      _separator.Name = this.Name + ".Separator";
      return _separator;
    }

    /// <summary>
    /// Returns the image-key path that was set during construction or in any consecutive call to functions like SetImageAndText etc.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),]
    public string ImageKey {
      get {
        return ImageKeyPath;
      }
    }

    /// <summary>
    /// Returns the image-key path that was set during construction or in any consecutive call to functions like SetImageAndText etc.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),]
    public string ImageKeyPath {
      get {
        return _imageKeyPath;
      }
      set {
        // The image is reloaded only when the key changes. An empty key, or no registered image
        // list store, clears the image on this item and on its button.
        bool ch = _imageKeyPath != value;
        _imageKeyPath = value;
        if (ch) {
          if (value != "" && ImageListStatifier.HasRegisteredImageListStores) {
            Image = ImageListStatifier.GetEnsuredImage(_imageKeyPath);
            if (_toolStripButton != null) {
              _toolStripButton.Image = ImageListStatifier.GetEnsuredImage(_imageKeyPath);
            }
          } else {
            Image = null;
            if (_toolStripButton != null) {
              _toolStripButton.Image = null;
            }
          }
        }
      }
    }

    private string _imageKeyPath = "";
    private HashtableEx<PELMETRAMenuItem, bool> _htxClones = new HashtableEx<PELMETRAMenuItem, bool>();

    internal void SetPreferredImage(string yImageKeyName, bool yPreferLargeImage) {
      if (yPreferLargeImage) {
        // Falls back to the normal-size image when no 32x32 image is registered under the key.
        Image = PELMETRAImageListStatifier.GetImage32x32(yImageKeyName);
        if (Image == null) {
          Image = ImageListStatifier.GetEnsuredImage(yImageKeyName);
        }
      } else {
        Image = ImageListStatifier.GetEnsuredImage(yImageKeyName);
      }
    }

    #endregion

    /// <summary>
    /// Copies only what PELMETRAImportFlat copies; name, separator flag and state keep their defaults.
    /// </summary>
    public PELMETRAMenuItem(PELMETRAMenuItem yFromItem) {
      PELMETRAImportFlat(yFromItem);
    }

    public PELMETRAMenuItem(string yName, string yText) :
      this(yName, yText,
      Shortcut.None, "", PELMETRASeparator.No, "") {
    }

    #region constructors, destructor

    /// <summary>
    /// Common constructor for PELMETRAMenu alike components (not for ContextMenu)!
    /// </summary>
    public PELMETRAMenuItem(string yName, string yText, Shortcut yShortcut, string yImageKeyPath, PELMETRASeparator ySeparator,
        string yToolTipText = "") :
      this(yName, yText, Keys.None, yImageKeyPath, ySeparator, "") {
      // shortkeys:
      if (yShortcut != Shortcut.None) {
        // The original Shortcut value is kept for the ShortCut property; ShortcutKeys holds the
        // converted Keys.
        _shortCut = yShortcut;
        this.ShortcutKeys = GetShortcutKeysFromShortcut(yShortcut);
        this.ShortcutKeyDisplayString = GetShortcutKeysDisplayString(this.ShortcutKeys);
        this.ShowShortcutKeys = true;
      }
      // tool tip:
      if (yToolTipText != "") {
        // Ampersands are stripped so mnemonic markers do not appear in the tooltip. The shortcut
        // is appended in parentheses, e.g. "Save" with Ctrl+S gives "Save (Ctrl+S)".
        this.ToolTipText = yToolTipText.Replace("&", "");
        if (!this.ShortcutKeyDisplayString.IsNullOrEmptyTrimmed() && !this.ToolTipText.IsNullOrEmptyTrimmed()) {
          this.ToolTipText += string.Format(" ({0})", this.ShortcutKeyDisplayString);
        }
      } else {
        ToolTipText = "";
      }
    }

    private Rectangle _overlayImageRectangle = new Rectangle(13, 11, 16, 16);
    private string _overlayImageKeyName = "";

    private object _eventKeyPELMETRABeforePopup = new object();
    private object _eventKeyPELMETRAMenuItemClicked = new object();

    /// <summary>
    /// Common constructor for PELMETRAMenu alike components (not for ContextMenu)!
    /// </summary>
    public PELMETRAMenuItem(string yName, string yText, Keys yShortcutKeys, string yImageKeyPath, PELMETRASeparator ySeparator,
        string yToolTipText) {
      this.Name = yName;
      Text = yText;
      this.ImageKeyPath = yImageKeyPath;
      this.HasSeparator = ySeparator == PELMETRASeparator.Yes;
      // shortkeys:
      if (yShortcutKeys != Keys.None) {
        this.ShortcutKeys = yShortcutKeys;
        this.ShortcutKeyDisplayString = GetShortcutKeysDisplayString(this.ShortcutKeys);
        this.ShowShortcutKeys = true;
      }
      // tool tip:
      if (yToolTipText != "") {
        this.ToolTipText = yToolTipText.Replace("&", "");
        if (!this.ShortcutKeyDisplayString.IsNullOrEmptyTrimmed() && !this.ToolTipText.IsNullOrEmptyTrimmed()) {
          this.ToolTipText += string.Format(" ({0})", this.ShortcutKeyDisplayString);
        }
      } else {
        ToolTipText = "";
      }
    }

    /// <summary>
    /// Common constructor for ContextMenu alike components!
    /// </summary>
    public PELMETRAMenuItem(PELMETRAMenuItemDefinition yMIDefinition) {
      this.Name = yMIDefinition.Name;
      Text = yMIDefinition.Text;
      ImageKeyPath = yMIDefinition.ImageKeyPath;
      // tool tip:
      if (yMIDefinition.ToolTipText != "") {
        this.ToolTipText = yMIDefinition.ToolTipText.Replace("&", "");
        if (!this.ShortcutKeyDisplayString.IsNullOrEmptyTrimmed() && !this.ToolTipText.IsNullOrEmptyTrimmed()) {
          this.ToolTipText += string.Format(" ({0})", this.ShortcutKeyDisplayString);
        }
      } else {
        ToolTipText = "";
      }
    }

    protected override void Dispose(bool disposing) {
      if (disposing) {
        // Only an owned button is disposed; an assigned one is just detached.
        if (_toolStripButton != null) {
          _toolStripButton.Click -= _toolStripButton_Click;
          if (_toolStripButtonDisposeNeeded) {
            _toolStripButton.Dispose();
          }
          _toolStripButton = null;
        }
        // dispose all clones!
        foreach (PELMETRAMenuItem item in _htxClones.Keys.ToArray()) {
          if (_htxClones[item]) {
            item.PELMETRAMenuItemClicked -= clone_PELMETRAMenuItemClicked;
            item.PELMETRABeforePopup -= clone_PELMETRABeforePopup;
          }
          item.Dispose();
        }
        _htxClones.Clear();
      }
      base.Dispose(disposing);
      // The context menu and separator references are cleared after base disposal; the separator
      // itself is not disposed here.
      _contextMenu = null;
      _separator = null;
    }

    #endregion

    #region IE2KMenuItemEventsHandler Members

    IE2KMenuEventsHandler IE2KMenuEventsHandler.PELMETRAEventsOwner {
      get {
        // Owners are tried in a fixed order: the owning item, the owning strip, the context menu
        // this item was placed in, and finally the Tag of an owning drop-down button. Null ends
        // the chain.
        if (OwnerItem != null && OwnerItem is IE2KMenuEventsHandler)
          return OwnerItem as IE2KMenuEventsHandler;
        if (Owner != null && Owner is IE2KMenuEventsHandler)
          return Owner as IE2KMenuEventsHandler;
        if (_contextMenu != null)
          return _contextMenu;
        if (OwnerItem is ToolStripDropDownButton) {
          return OwnerItem.Tag as IE2KMenuEventsHandler;
        }
        return null;
      }
    }

    public virtual void OnPELMETRAMenuItemClicked(PELMETRAMenuItemClickedEventArgs e) {
      E2KGUIManager.DebugLog.AddIfActive("PELMETRAMenuItems", "PELMETRAMenuItem.OnPELMETRAMenuItemClicked in {0}({1}): {2}({3}) - {4}", Name, ID, e.ClickedItem.Name, e.ClickedItem.ID, e.RethrowFromContextMenu);
      RaisePELMETRAMenuItemClicked(this, e);
    }

    public virtual void OnPELMETRABeforePopup(CancelEventArgs e) {
      E2KGUIManager.DebugLog.AddIfActive("PELMETRAMenuItems", "PELMETRAMenuItem.OnPELMETRABeforePopup in {0}({1})", Name, ID);
      RaisePELMETRABeforePopup(this, e);
    }

    /// <summary>
    /// This does the Able-set on child level to ensure all XAble states are taken over to lower leves!
    /// </summary>
    /// <param name="e"></param>
    public virtual void OnE2KXAbleMenuItems(PELMETRAMenuItemEventArgs e) {
      E2KGUIManager.DebugLog.AddIfActive("PELMETRAMenuItems", "PELMETRAMenuItem.OnE2KXAbleMenuItems in {0}({1})", Name, ID);
      // Self-assignment sends the current values through the setters again, so the Possible mask
      // is applied once more.
      Available = Available;
      Enabled = Enabled;
      // Raised explicitly because assigning an unchanged Enabled fires no change event, and the
      // tool strip button still has to be synchronised.
      OnEnabledChanged(EventArgs.Empty);
      foreach (PELMETRAMenuItem item in PELMETRAGetItemsArray()) {
        item.OnE2KXAbleMenuItems(e);
      }
      // Clones are refreshed as well, so menus built from clones follow this item's state.
      foreach (PELMETRAMenuItem item in _htxClones.Keys) {
        item.OnE2KXAbleMenuItems(e);
      }
    }

    #endregion

    #region Inline Access Methods in align to the strucure which is given by the virtual event handlers

    /// <summary>
    /// Const function to query for a direct sub item by given name.
    /// </summary>
    /// <param name="yName">The menu items name you want to search for.</param>
    /// <returns>Null, if not found, otherwise the item which matches the given name.</returns>
    public PELMETRAMenuItem PELMETRAGetItem(string yName) {
      return DropDownItems[yName] as PELMETRAMenuItem;
    }

    /// <summary>
    /// Retrieves all PELMETRA derived sub items.
    /// </summary>
    /// <returns>An array to access the single items. If empty, length is 0.</returns>
    public PELMETRAMenuItem[] PELMETRAGetItemsArray() {
      // Separators and other non-PELMETRA items are skipped; the result is a snapshot, so the
      // collection may be changed while the array is iterated.
      List<PELMETRAMenuItem> items = new List<PELMETRAMenuItem>();
      foreach (var ifscItem in DropDownItems) {
        if (ifscItem is PELMETRAMenuItem item) {
          items.Add(item);
        }
      }
      return items.ToArray();
    }

    /// <summary>
    /// Retrieves all sub items.
    /// </summary>
    /// <returns>An array to access the single items. If empty, length is 0.</returns>
    public ToolStripItem[] GetItemsArray() {
      List<ToolStripItem> items = new List<ToolStripItem>();
      foreach (ToolStripItem item in DropDownItems) {
        items.Add(item);
      }
      return items.ToArray();
    }

    /// <summary>
    /// Does a recusive search for a single item by name ([note] the complete tree).
    /// </summary>
    /// <param name="yName">The name of the item to find.</param>
    /// <returns>The reference or null if not found.</returns>
    public PELMETRAMenuItem PELMETRAGetItemRecursive(string yName) {
      return PELMETRAGetItemRecursive(yName, this);
    }

    /// <summary>
    /// Helper function to get an item recursively.
    /// </summary>
    /// <param name="yName">The name of the item to find.</param>
    /// <param name="yMenuItem">The item from which the recursion goes deeper.</param>
    /// <returns>The reference or null if not found.</returns>
    protected PELMETRAMenuItem PELMETRAGetItemRecursive(string yName, PELMETRAMenuItem yMenuItem) {
      // At each level the direct children are checked before descending, and the first match in
      // item order wins.
      PELMETRAMenuItem item = yMenuItem.PELMETRAGetItem(yName);
      if (item == null) {
        foreach (PELMETRAMenuItem sub in yMenuItem.PELMETRAGetItemsArray()) {
          item = this.PELMETRAGetItemRecursive(yName, sub);
          if (item != null) break;
        }
      }
      return item;
    }

    /// <summary>
    /// Hides or shows the separator if not null.
    /// </summary>
    /// <param name="yAvailable"></param>
    public void PELMETRASetSeparatoryVisible(bool yAvailable) {
      if (_separator != null)
        _separator.Visible = yAvailable;
    }

    /// <summary>
    /// Makes sure only visible separators are shown.
    /// Checks acutally only for a single level. Sublevels are not taken into concern.
    /// </summary>
    public void PELMETRACheckSeparatorVisiblity() {
      int available = 0;
      foreach (PELMETRAMenuItem item in PELMETRAGetItemsArray()) {
        // A separator is shown only if its item is available and at least one available item comes
        // before it. Example: items A (hidden), B, C with separators give B no separator and C a
        // separator.
        item.PELMETRASetSeparatoryVisible((item.Available) && (available > 0));
        if (item.Available) {
          available++;
        }
      }
    }

    /// <summary>
    /// Looks for the index where yName is placed in senario yParentName.
    /// </summary>
    public int PELMETRAGetIndex(string yParentName, string yName, bool yForInsert) {
      int ret = -1;
      PELMETRAMenuItem parent = this.PELMETRAGetItemRecursive(yParentName);
      if (parent != null) {
        ret = PELMETRAMenuItem.PELMETRAGetIndex(parent, yName, yForInsert);
      }
      return ret;
    }

    /// <summary>
    /// Looks for the index where yName is placed in yParent.
    /// </summary>
    public static int PELMETRAGetIndex(PELMETRAMenuItem yParent, string yName, bool yForInsert) {
      int ret = -1;
      if (yParent != null) {
        PELMETRAMenuItem item = yParent.PELMETRAGetItem(yName);
        if (item != null) {
          ret = yParent.DropDown.Items.IndexOf(item);
          // When inserting, the index is moved back one so the new item lands in front of the
          // separator that belongs to the found item, not between the separator and its item.
          if (yForInsert && item.HasSeparator)
            ret--;
        }
      }
      return ret;
    }

    /// <summary>
    /// Creates a new or clones an existing PELMETRA menu item into this items DropdownItems collection.
    /// </summary>
    /// <param name="yItem">The item you want to add ([Hint] Use the PELMETRAClone() methods for a certain cloning).</param>
    public PELMETRAMenuItem PELMETRAAddItem(PELMETRAMenuItem yItem) {
      if (yItem.HasSeparator) {
        DropDownItems.Add(yItem.PELMETRACreateSeparator());
      }
      DropDownItems.Add(yItem);
      return yItem;
    }

    /// <summary>
    /// Adds an item to this collection after another one.
    /// </summary>
    /// <param name="yAfter">The item the new the new item to be added should be placed after.</param>
    /// <param name="yItem">The concrete new to be added item.</param>
    public PELMETRAMenuItem PELMETRAAddItemAfter(string yAfter, PELMETRAMenuItem yItem) {
      // Returns null and adds nothing when the anchor name is not a direct sub item.
      int index = PELMETRAGetIndex(this, yAfter, false);
      if (index >= 0) {
        PELMETRAInsertItem(index + 1, yItem);
        return yItem;
      }
      return null;
    }

    /// <summary>
    /// Adds an item to this collection after another one.
    /// </summary>
    /// <param name="yAfter">The item the new the new item to be added should be placed after.</param>
    /// <param name="yName">The new item name.</param>
    /// <param name="yText">The new items label text.</param>
    /// <param name="yShortcut">Quick key combination.</param>
    /// <param name="yImageKeyPath">Imagelist directory shortcut and image.</param>
    /// <param name="ySeparator">Whether a separator is placed before the new item.</param>
    /// <param name="yToolTipText">Tooltip string with special characters for keys etc.</param>
    public PELMETRAMenuItem PELMETRAAddItemAfter(string yAfter, string yName, string yText,
        Shortcut yShortcut, string yImageKeyPath, PELMETRASeparator ySeparator,
        string yToolTipText) {
      PELMETRAMenuItem newItem = new PELMETRAMenuItem(yName, yText, yShortcut, yImageKeyPath,
          ySeparator, yToolTipText);
      return PELMETRAAddItemAfter(yAfter, newItem);
    }

    /// <summary>
    /// Adds an item to this collection after another one.
    /// </summary>
    /// <param name="yAfter">The item the new the new item to be added should be placed after.</param>
    /// <param name="yName">The new item name.</param>
    /// <param name="yText">The new items label text.</param>
    /// <param name="yShortcutKeys">Quick key combination.</param>
    /// <param name="yImageKeyPath">Imagelist directory shortcut and image.</param>
    /// <param name="ySeparator">Whether a separator is placed before the new item.</param>
    /// <param name="yToolTipText">Tooltip string with special characters for keys etc.</param>
    public PELMETRAMenuItem PELMETRAAddItemAfter(string yAfter, string yName, string yText,
        Keys yShortcutKeys, string yImageKeyPath, PELMETRASeparator ySeparator,
        string yToolTipText) {
      PELMETRAMenuItem newItem = new PELMETRAMenuItem(yName, yText, yShortcutKeys, yImageKeyPath,
          ySeparator, yToolTipText);
      return PELMETRAAddItemAfter(yAfter, newItem);
    }

    /// <summary>
    /// Puts a given new menu item instance to a certain index in this objects item collection.
    /// </summary>
    /// <param name="yIndex">The index to add the item to.</param>
    /// <param name="yItem">The new item to place.</param>
    public PELMETRAMenuItem PELMETRAInsertItem(int yIndex, PELMETRAMenuItem yItem) {
      // The item is inserted first and its separator is then inserted at the same index, which
      // pushes the item down one. The separator therefore always ends up directly in front of it.
      DropDownItems.Insert(yIndex, yItem);
      if (yItem.HasSeparator) {
        DropDownItems.Insert(yIndex, yItem.PELMETRACreateSeparator());
      }
      return yItem;
    }

    /// <summary>
    /// Adds an item to this collection before another one.
    /// </summary>
    /// <param name="yBefore">The item the new the new item to be added should be placed before.</param>
    /// <param name="yName">The new item name.</param>
    /// <param name="yText">The new items label text.</param>
    /// <param name="yShortcut">Quick key combination.</param>
    /// <param name="yImageKeyPath">Imagelist directory shortcut and image.</param>
    /// <param name="yToolTipText">Tooltip string with special characters for keys etc.</param>
    public PELMETRAMenuItem PELMETRAAddItemBefore(string yBefore, string yName, string yText,
        Shortcut yShortcut, string yImageKeyPath, PELMETRASeparator ySeparator,
        string yToolTipText) {
      PELMETRAMenuItem newItem = new PELMETRAMenuItem(yName, yText, yShortcut, yImageKeyPath,
          ySeparator, yToolTipText);
      // If the anchor is not found, the new item is still returned but never added.
      int index = DropDownItems.IndexOfKey(yBefore);
      if (index >= 0) {
        // If the target is preceded by a separator, the insert goes in front of that separator so
        // the separator stays attached to its item.
        if (index >= 1 && DropDownItems[index - 1] is ToolStripSeparator) {
          index--;
        }
        PELMETRAInsertItem(index, newItem);
      }
      return newItem;
    }

    /// <summary>
    /// Adds an item to this collection before another one.
    /// </summary>
    /// <param name="yBefore">The item the new the new item to be added should be placed before.</param>
    /// <param name="yName">The new item name.</param>
    /// <param name="yText">The new items label text.</param>
    /// <param name="yShortcutKeys">Quick key combination.</param>
    /// <param name="yImageKeyPath">Imagelist directory shortcut and image.</param>
    /// <param name="yToolTipText">Tooltip string with special characters for keys etc.</param>
    public PELMETRAMenuItem AddItemBefore(string yBefore, string yName, string yText,
        Keys yShortcutKeys, string yImageKeyPath, PELMETRASeparator ySeparator,
        string yToolTipText) {
      PELMETRAMenuItem newItem = new PELMETRAMenuItem(yName, yText, yShortcutKeys, yImageKeyPath,
          ySeparator, yToolTipText);
      int index = DropDownItems.IndexOfKey(yBefore);
      if (index >= 0) {
        if (index >= 1 && DropDownItems[index - 1] is ToolStripSeparator) {
          index--;
        }
        PELMETRAInsertItem(index, newItem);
      }
      return newItem;
    }

    /// <summary>
    /// Adds a new item to this collection without cloning it.
    /// </summary>
    /// <param name="yName">The new item name.</param>
    /// <param name="yText">The new items label text.</param>
    /// <param name="yShortcut">Quick key combination.</param>
    /// <param name="yImageKeyPath">Imagelist directory shortcut and image.</param>
    /// <param name="yToolTipText">Tooltip string with special characters for keys etc.</param>
    public PELMETRAMenuItem PELMETRAAddItem(string yName, string yText,
        Shortcut yShortcut, string yImageKeyPath, PELMETRASeparator ySeparator,
        string yToolTipText) {
      PELMETRAMenuItem newItem = new PELMETRAMenuItem(yName, yText, yShortcut, yImageKeyPath,
          ySeparator, yToolTipText);
      PELMETRAAddItem(newItem);
      return newItem;
    }

    /// <summary>
    /// Adds a new item to this collection without cloning it.
    /// </summary>
    /// <param name="yName">The new item name.</param>
    /// <param name="yText">The new items label text.</param>
    /// <param name="yShortcutKeys">Quick key combination.</param>
    /// <param name="yImageKeyPath">Imagelist directory shortcut and image.</param>
    /// <param name="yToolTipText">Tooltip string with special characters for keys etc.</param>
    /// <returns>The new item that was added.</returns>
    public PELMETRAMenuItem PELMETRAAddItem(string yName, string yText,
        Keys yShortcutKeys, string yImageKeyPath, PELMETRASeparator ySeparator,
        string yToolTipText) {
      PELMETRAMenuItem newItem = new PELMETRAMenuItem(yName, yText, yShortcutKeys, yImageKeyPath,
          ySeparator, yToolTipText);
      PELMETRAAddItem(newItem);
      return newItem;
    }

    /// <summary>
    /// Adds a new item to this collection without cloning it.
    /// </summary>
    /// <param name="yName">The new item name.</param>
    /// <param name="yText">The new items label text.</param>
    /// <param name="yShortcut">Quick key combination.</param>
    /// <param name="yImageKeyPath">Imagelist directory shortcut and image.</param>
    /// <param name="yToolTipText">Tooltip string with special characters for keys etc.</param>
    public PELMETRAMenuItem PELMETRAAddItemTo(string yParentName, string yName, string yText,
        Shortcut yShortcut, string yImageKeyPath, PELMETRASeparator ySeparator,
        string yToolTipText) {
      PELMETRAMenuItem newItem = new PELMETRAMenuItem(yName, yText, yShortcut, yImageKeyPath,
          ySeparator, yToolTipText);
      // If the parent is not found, the created item is returned without being added anywhere.
      PELMETRAMenuItem item = PELMETRAGetItemRecursive(yParentName);
      if (item != null) {
        newItem = item.PELMETRAAddItem(newItem);
      }
      return newItem;
    }

    /// <summary>
    /// Adds a new item to this collection without cloning it.
    /// </summary>
    /// <param name="yName">The new item name.</param>
    /// <param name="yText">The new items label text.</param>
    /// <param name="yShortcut">Quick key combination.</param>
    /// <param name="yImageKeyPath">Imagelist directory shortcut and image.</param>
    /// <param name="yToolTipText">Tooltip string with special characters for keys etc.</param>
    public PELMETRAMenuItem PELMETRAAddItemToAfter(string yParentName, string yAfter, string yName, string yText,
        Shortcut yShortcut, string yImageKeyPath, PELMETRASeparator ySeparator,
        string yToolTipText) {
      PELMETRAMenuItem newItem = new PELMETRAMenuItem(yName, yText, yShortcut, yImageKeyPath,
          ySeparator, yToolTipText);
      PELMETRAMenuItem item = PELMETRAGetItemRecursive(yParentName);
      if (item != null) {
        int idx = PELMETRAGetIndex(item, yAfter, false);
        if (idx >= 0) {
          newItem = item.PELMETRAInsertItem(idx + 1, newItem);
        }
      }
      return newItem;
    }


    /// <summary>
    /// Adds a new item to this collection without cloning it.
    /// </summary>
    /// <param name="yName">The new item name.</param>
    /// <param name="yText">The new items label text.</param>
    /// <param name="yShortcut">Quick key combination.</param>
    /// <param name="yImageKeyPath">Imagelist directory shortcut and image.</param>
    /// <param name="yToolTipText">Tooltip string with special characters for keys etc.</param>
    public PELMETRAMenuItem PELMETRAAddItemToBefore(string yParentName, string yBefore, string yName, string yText,
        Shortcut yShortcut, string yImageKeyPath, PELMETRASeparator ySeparator,
        string yToolTipText) {
      PELMETRAMenuItem newItem = new PELMETRAMenuItem(yName, yText, yShortcut, yImageKeyPath,
          ySeparator, yToolTipText);
      PELMETRAMenuItem item = PELMETRAGetItemRecursive(yParentName);
      if (item != null) {
        // The index is computed for insertion, so it lands in front of the anchor's separator.
        int idx = PELMETRAGetIndex(item, yBefore, true);
        if (idx >= 0) {
          newItem = item.PELMETRAInsertItem(idx, newItem);
        }
      }
      return newItem;
    }

    /// <summary>
    /// Adds an existing enumeration of items to the sub item collection of the given parent menu.
    /// </summary>
    /// <param name="yParentName">The name of the menu to add the items to.</param>
    /// <param name="yItems">The items to be added.</param>
    /// <param name="yClone">If true all items are deep cloned and the clones are added.</param>
    /// <returns>The new parent item (parent item is common to not be refreshed within recursive structures).</returns>
    public PELMETRAMenuItem PELMETRAAddItemsTo(string yParentName, IEnumerable<PELMETRAMenuItem> yItems, bool yClone) {
      PELMETRAMenuItem item = PELMETRAGetItemRecursive(yParentName);
      if (item != null) {
        foreach (PELMETRAMenuItem it in yItems) {
          if (yClone) {
            // Clones are made without trapped events. Without cloning, the given items are moved
            // into the target parent.
            item.PELMETRAAddItem(it.PELMETRACloneFull(false));
          } else {
            item.PELMETRAAddItem(it);
          }
        }
      }
      return item;
    }

    /// <summary>
    /// Replaces all items within one menu item by the other.
    /// </summary>
    /// <param name="yParentName">The name of the menu to clear all items and then to add the other items to.</param>
    /// <param name="yItem">The item including the items to the added.</param>
    /// <param name="yClone">If true all items are deep cloned and the clones are added.</param>
    /// <returns></returns>
    public PELMETRAMenuItem PELMETRAReplaceItemsIn(string yParentName, PELMETRAMenuItem yItem, bool yClone) {
      PELMETRAMenuItem item = PELMETRAGetItemRecursive(yParentName);
      if (item != null) {
        // The existing sub items are disposed before the new ones are added. Without cloning, the
        // items are moved out of yItem.
        item.PELMETRAClearAllItemsAndDispose();
        foreach (PELMETRAMenuItem it in yItem.PELMETRAGetItemsArray()) {
          if (yClone) {
            item.PELMETRAAddItem(it.PELMETRACloneFull(false));
          } else {
            item.PELMETRAAddItem(it);
          }
        }
      }
      return item;
    }

    /// <summary>
    /// Clears all items.
    /// </summary>
    public void PELMETRAClearAllItemsAndDispose() {
      PELMETRAClearItemsAndDispose();
    }

    /// <summary>
    /// Clears all items, or only those whose names start with one of the given prefixes.
    /// </summary>
    /// <param name="yNames"></param>
    public void PELMETRAClearItemsAndDispose(params string[] yNames) {
      try {
        // An empty name list clears and disposes all sub items, separators included. Exceptions
        // are logged, not rethrown, so a failure can leave the collection partly cleared.
        if (yNames.Length == 0) {
          foreach (ToolStripItem item in GetItemsArray()) {
            item.Dispose();
          }
          DropDownItems.Clear();
        } else {
          foreach (string name in yNames) {
            PELMETRAClearItemsAndDisposeWithNamePrefix(name);
          }
        }
      } catch (Exception ex) {
        DebugLogE.WriteLine(new ExceptionInfo(ex));
      }
    }

    public void PELMETRAClearItemsAndDisposeWithNamePrefix(string yNamePrefix) {
      try {
        for (int i = 0; i < DropDownItems.Count; i++) {
          ToolStripItem it = DropDownItems[i];
          if (it.Name.StartsWith(yNamePrefix)) {
            // Removing shifts the following items down one, so the index is stepped back to
            // re-check the same position. The item is disposed only after it has been removed from
            // the collection.
            DropDownItems.RemoveAt(i);
            i--;
            it.Dispose();
          }
        }
      } catch (Exception ex) {
        DebugLogE.WriteLine(new ExceptionInfo(ex));
      }

    }

    /// <summary>
    /// Replaces an existing sub item by name with a new item.
    /// </summary>
    /// <param name="yName">The unique name which is expected to access the sub item to be removed.</param>
    /// <param name="yNewMenuItem">The item to replace with.</param>
    /// <returns>The new inserted item.</returns>
    public PELMETRAMenuItem PELMETRAReplaceItemBy(string yName, PELMETRAMenuItem yNewMenuItem) {
      PELMETRAMenuItem oldItem = PELMETRAGetItemRecursive(yName);
      if (oldItem != null) {
        // Looks the old item up anywhere in the tree and replaces it in its own owner's
        // collection.
        ToolStripItemCollection parent = oldItem.PELMETRAOwnerItem.DropDownItems;
        if (parent != null) {
          // The old item's separator is removed first so that IndexOfKey below returns the
          // position after that removal.
          if (oldItem._separator != null) {
            parent.Remove(oldItem._separator);
          }
          int index = parent.IndexOfKey(yName);
          parent.RemoveAt(index);
          if (yNewMenuItem.HasSeparator) {
            // The separator goes in at the old position and the new item directly after it, the
            // same layout PELMETRAAddItem produces.
            parent.Insert(index, yNewMenuItem.PELMETRACreateSeparator());
            parent.Insert(index + 1, yNewMenuItem);
          } else {
            parent.Insert(index, yNewMenuItem);
          }
        }
      }
      return yNewMenuItem;
    }

    #endregion

    #region Helper Methods

    public void PELMETRAAddSeparator() {
      // Only works when the owner is an PELMETRAMenuItem and no separator is set yet.
      if (!HasSeparator && PELMETRAOwnerItem != null) {
        PELMETRAOwnerItem.PELMETRAAddSeparatorTo(this);
      }
    }

    public void PELMETRAAddSeparatorTo(PELMETRAMenuItem yMenuItem) {
      if (!yMenuItem.HasSeparator) {
        int index = DropDownItems.IndexOf(yMenuItem);
        // An item that is not a direct child gets no separator, and its flag stays unchanged.
        if (index >= 0) {
          DropDownItems.Insert(index, yMenuItem.PELMETRACreateSeparator());
          yMenuItem.HasSeparator = true;
        }
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),]
    public bool HasSeparator {
      get { return _hasSeparator; }
      set { _hasSeparator = value; }
    }

    public void RemoveSeparator() {
      if (_separator != null) {
        // Only the separator that was created last is removed; HasSeparator keeps its value.
        _separator.RemoveFromParent(true);
        _separator = null;
      }
    }

    #endregion

    #region ShortCut

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),]
    public Shortcut ShortCut {
      get { return _shortCut; }
    }

    #endregion

    #region state setting udpates

    public void ApplyStateAccordingToLabel(PELMETRALabel yLabel) {
      Available = yLabel.Available;
      Enabled = yLabel.Enabled;
    }

    #endregion

    #region Item Visibility

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),]
    public bool ToolsStripVisible {
      get { return _toolsStripVisible; }
      set { _toolsStripVisible = value; }
    }

    #endregion

    #region image/text setting and state queries of sub items

    public void SetImageAndText(string yText, string yImageKeyPath) {
      Text = yText;
      ImageKeyPath = yImageKeyPath;
    }

    public bool AnyAvailable(bool yIncludeMySelf) {
      // With yIncludeMySelf, a hidden item reports false even if children are available. Only
      // direct PELMETRAMenuItem children are checked, and with none the result is false.
      if (yIncludeMySelf && !Available) {
        return false;
      }
      foreach (PELMETRAMenuItem item in PELMETRAGetItemsArray()) {
        if (item.Available) {
          return true;
        }
      }
      return false;
    }

    public bool AnyEnabled(bool yIncludeMySelf) {
      if (yIncludeMySelf && !Enabled) {
        return false;
      }
      foreach (PELMETRAMenuItem item in PELMETRAGetItemsArray()) {
        if (item.Enabled) {
          return true;
        }
      }
      return false;
    }

    public bool AnyActive(bool yIncludeMySelf) {
      if (yIncludeMySelf && !(Available && Enabled)) {
        return false;
      }
      foreach (PELMETRAMenuItem item in PELMETRAGetItemsArray()) {
        if (item.Available && item.Enabled) {
          return true;
        }
      }
      return false;
    }

    public void CheckAllItems() {
      foreach (PELMETRAMenuItem item in PELMETRAGetItemsArray()) {
        item.Checked = true;
      }
    }

    public void UnCheckAllItems() {
      foreach (PELMETRAMenuItem item in PELMETRAGetItemsArray()) {
        item.Checked = false;
      }
    }

    #endregion

    protected override void OnPaint(PaintEventArgs e) {
      base.OnPaint(e);
      // The overlay is drawn after the base paint so it sits on top of the item. When disabled it
      // uses the grayed rendering at the same position.
      if (ShowOverlayImage && OverlayImageKeyName != "") {
        Image img = ImageListStatifier.GetEnsuredImage(OverlayImageKeyName);
        if (img != null) {
          if (this.Enabled) {
            e.Graphics.DrawImageUnscaledAndClipped(img, OverlayImageRectangle);
          } else {
            ControlPaint.DrawImageDisabled(e.Graphics, img, OverlayImageRectangle.X, OverlayImageRectangle.Y, BackColor);
          }
        }
      }
    }

    #region toolstripbutton availability support

    private bool _hasSeparator = false;
    private Shortcut _shortCut = Shortcut.None;
    private ToolStripSeparator _separator;
    private ToolStripItem _toolStripButton;
    private bool _toolStripButtonDisposeNeeded;
    private bool _toolsStripVisible = true;
    private PELMETRAMenuToolStripItemAvailability _toolStripButtonHandleAvailability;
    private MouseButtons _lastMouseButtons;
    private bool _showOverlayImage;
    private PELMETRAContextMenuStrip _contextMenu; //set when AddItems is invoked on a ContextMenuStrip!

    protected override void OnDropDownShow(EventArgs e) {
      // An item without sub items raises no before-popup and does not call base.OnDropDownShow.
      if (HasDropDownItems) {
        CancelEventArgs arg = new CancelEventArgs();
        OnPELMETRABeforePopup(arg);
        using (var ctx = E2KGUIThreadState.CallParameterSection(CALLPAR_E2KMENUITEM_POPUP_PARENT, this)) {
          // Walks the owner chain upward (owner item, owner strip, context menu, drop-down button
          // tag) so each level can veto the pop-up through the shared CancelEventArgs. While the
          // walk runs, this item is exposed as the call parameter that GetMenuitemPopupParent
          // returns.
          for (IE2KMenuEventsHandler events = ((IE2KMenuEventsHandler)this).PELMETRAEventsOwner; events != null; events = events.PELMETRAEventsOwner) {
            events.OnPELMETRABeforePopup(arg);
          }
        }
        // Any handler in the chain, or this item's own PELMETRABeforePopup subscribers, can set Cancel.
        // The drop-down is then hidden and base.OnDropDownShow is skipped.
        if (arg.Cancel) {
          HideDropDown();
        } else {
          base.OnDropDownShow(e);
        }
      }
    }


    protected override void OnAvailableChanged(EventArgs e) {
      base.OnAvailableChanged(e);
      if (_toolStripButton != null) {
        // CorrespondAvailableOnly and CorrespondAvailAbleAndEnabled mirror availability.
        // SetEnabledToAvailable turns this item's availability into the button's Enabled state, so
        // the button stays visible but grayed.
        switch (_toolStripButtonHandleAvailability) {
          case PELMETRAMenuToolStripItemAvailability.CorrespondAvailableOnly:
          case PELMETRAMenuToolStripItemAvailability.CorrespondAvailAbleAndEnabled:
            _toolStripButton.Available = this.Available; break;
          case PELMETRAMenuToolStripItemAvailability.SetEnabledToAvailable:
            _toolStripButton.Enabled = this.Available; break;
        }
      }
      foreach (PELMETRAMenuItem item in _htxClones.Keys) {
        item.Available = Available;
      }
    }

    protected override void OnEnabledChanged(EventArgs e) {
      base.OnEnabledChanged(e);
      if (_toolStripButton != null) {
        switch (_toolStripButtonHandleAvailability) {
          // In SetEnabledToAvailable mode the mapping is crossed: this item's Enabled state
          // controls whether the button is shown.
          case PELMETRAMenuToolStripItemAvailability.CorrespondAvailAbleAndEnabled:
          case PELMETRAMenuToolStripItemAvailability.CorrespondEnableOnly:
            _toolStripButton.Enabled = this.Enabled; break;
          case PELMETRAMenuToolStripItemAvailability.SetEnabledToAvailable:
            _toolStripButton.Available = this.Enabled; break;
        }
      }
    }

    protected override void OnDropDownOpened(EventArgs e) {
      base.OnDropDownOpened(e);
      // Separators are reevaluated each time the drop-down opens, because item availability may
      // have changed since the last open.
      PELMETRACheckSeparatorVisiblity();
    }

    protected override void OnClick(EventArgs e) {
      base.OnClick(e);
      HandleClickForMeAndAllMyParents();
    }

    protected override void OnMouseDown(MouseEventArgs e) {
      base.OnMouseDown(e);
      // Remembered for the clicked args, because Click itself does not say which button was used.
      _lastMouseButtons = e.Button;
    }

    private void HandleClickForMeAndAllMyParents() {
      // The event args carry the mouse button recorded in OnMouseDown, so a click from the
      // keyboard reports whatever button was pressed last.
      PELMETRAMenuItemClickedEventArgs e = new PELMETRAMenuItemClickedEventArgs(this, _lastMouseButtons, null);
      IE2KMenuEventsHandler handler = ((IE2KMenuEventsHandler)this).PELMETRAEventsOwner;
      // This item's own PELMETRAMenuItemClicked is raised only when it has no events owner. Otherwise
      // only the owners up the chain receive the click, and this item's own handlers are not
      // called.
      if (handler == null) {
        this.OnPELMETRAMenuItemClicked(e);
      }
      for (; handler != null; handler = handler.PELMETRAEventsOwner) {
        handler.OnPELMETRAMenuItemClicked(e);
      }
    }

    #endregion

    PELMETRAMenuItem IE2KMenuItemByNameProvider.GetPELMETRAMenuItem(string yName) {
      return this[yName];
    }

    object IE2KTaggedObject.Tag => this.Tag;
  }

}
