/*
 * Saved placement of one form: its name, location, size, start position, window state and
 * list-view settings. CollectSettings captures these values from a live form, and ApplySettings
 * writes them back. If the form's title bar would otherwise sit off every screen's working area,
 * ApplySettings shifts the form onto one. Custom serialization stores only the name and the five
 * position and state values, each under its own key. A deserialized entry therefore keeps the
 * empty list-view collection from its field initializer.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
  /// <summary>
  /// Description of MDIFormState.
  /// </summary>
  [Serializable]
  public sealed class MDIFormState : System.Runtime.Serialization.ISerializable
  {
    private string _name = "";
    private FormStartPosition _startposition;
    private FormWindowState _windowstate;
    private Point _location = new Point(0, 0);
    private Size _size = new Size(0, 0);
    private ListViewSettingsCollection _listViewSettings = new ListViewSettingsCollection();
    public MDIFormState()
    {
    }
    /// <summary>
    /// Unlike CollectSettings, this constructor keys the entry by Name rather than GUIStateName and
    /// records WindowState without changing it.
    /// </summary>
    public MDIFormState(Form yForm)
    {
      _listViewSettings.CollectFromForm(yForm);
      _name = yForm.Name;
      _location = yForm.Location;
      _size = yForm.Size;
      _startposition = yForm.StartPosition;
      _windowstate = yForm.WindowState;
    }
    public static MDIFormState CollectSettings(Form yForm)
    {
      MDIFormState entry = new MDIFormState();
      entry._listViewSettings.CollectFromForm(yForm);
      entry._windowstate = yForm.WindowState;
      // The window state is stored first and the form is then set to Normal. Location and Size
      // read afterwards are therefore the normal bounds rather than the maximized or minimized
      // ones. Note that calling this changes the live form.
      yForm.WindowState = FormWindowState.Normal;
      if (yForm is FormWithManagedState)
      {
        entry._name = ((FormWithManagedState)yForm).GUIStateName;
      }
      else
      {
        entry._name = yForm.Name;
      }
      entry._location = yForm.Location;
      entry._size = yForm.Size;
      entry._startposition = yForm.StartPosition;
      return entry;
    }
    public void ApplySettings(Form yForm)
    {
      yForm.Size = _size;
      yForm.Location = _location;
      Rectangle r;
      // r approximates the draggable part of the title bar. It starts one caption height in from
      // the left edge, is one caption height tall, and is shortened to leave room for the caption
      // buttons.
      int tbh = System.Windows.Forms.SystemInformation.CaptionHeight;

      int moveWidth = yForm.Width - tbh;
      // Three caption heights are reserved for the buttons when a minimize or maximize box exists,
      // otherwise one. Example: width 400, caption height 20 and a maximize box give 400-20-60 =
      // 320.
      if (yForm.MaximizeBox || yForm.MinimizeBox)
        moveWidth = moveWidth - 3 * tbh;
      else
        moveWidth = moveWidth - tbh;

      r = new Rectangle(yForm.Location.X + tbh, yForm.Location.Y,
        moveWidth, tbh);

      System.Collections.ArrayList points = new System.Collections.ArrayList();
      foreach (Screen scrn in Screen.AllScreens)
      {
        Rectangle s = scrn.WorkingArea;
        // For each screen, the four values measure the room between r and each working-area edge,
        // minus one caption height. A negative value means the move needed on that axis is
        // recorded. Example: working-area bottom 1000, r.Top 990 and tbh 20 give toAdd1 = -10, so
        // the form moves up 10 pixels. A later test on the same axis overrides an earlier one.
        int toAdd1 = s.Bottom - r.Top - tbh;
        int toAdd2 = r.Bottom - s.Top - tbh;
        int toAdd3 = s.Right - r.Left - tbh;
        int toAdd4 = r.Right - s.Left - tbh;

        int horizontalMove = 0;
        int verticalMove = 0;
        if (toAdd1 < 0)
          verticalMove = toAdd1;
        if (toAdd2 < 0)
          verticalMove = -toAdd2;
        if (toAdd3 < 0)
          horizontalMove = toAdd3;
        if (toAdd4 < 0)
          horizontalMove = -toAdd4;

        Point p = new Point(horizontalMove, verticalMove);
        points.Add(p);
      }

      double nearestDist = Double.MaxValue;
      Point nearestDistCoordinates = Point.Empty;

      // The screen whose move has the smallest squared length wins. A zero move means the bar is
      // already reachable there, and the form stays where it is.
      foreach (Point p in points)
      {
        long dist = p.X * p.X + p.Y * p.Y;
        if (dist < nearestDist)
        {
          nearestDistCoordinates = p;
          nearestDist = dist;
        }
      }
      if (nearestDistCoordinates.X != 0 || nearestDistCoordinates.Y != 0)
      {
        yForm.Location = new Point(yForm.Location.X + nearestDistCoordinates.X, yForm.Location.Y + nearestDistCoordinates.Y);
      }
      if (_size.Height < yForm.MinimumSize.Height)
      {
        _size.Height = yForm.MinimumSize.Height;
      }
      if (_size.Width < yForm.MinimumSize.Width)
      {
        _size.Width = yForm.MinimumSize.Width;
      }
      // Window state is applied last, after location and size.
      yForm.StartPosition = _startposition;
      yForm.WindowState = _windowstate;
      _listViewSettings.ApplyToForm(yForm);
    }
    public string Name
    {
      get { return this._name; }
      set { this._name = value; }
    }
    public FormStartPosition StartPosition
    {
      get { return this._startposition; }
      set { this._startposition = value; }
    }
    public FormWindowState WindowState
    {
      get { return this._windowstate; }
      set { this._windowstate = value; }
    }
    public Point Location
    {
      get { return this._location; }
      set { this._location = value; }
    }
    public Size Size
    {
      get { return this._size; }
      set { this._size = value; }
    }
    void System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
      info.AddValue("Name", _name);
      info.AddValue("Location.X", _location.X);
      info.AddValue("Location.Y", _location.Y);
      info.AddValue("Size.Height", _size.Height);
      info.AddValue("Size.Width", _size.Width);
      info.AddValue("StartPosition", (int)_startposition);
      info.AddValue("WindowState", (int)_windowstate);
    }
    /// <summary>
    /// Entries are matched by key in any order. Unknown keys are ignored, and a missing key leaves
    /// its field at the default, so data lacking a key still loads.
    /// </summary>
    private MDIFormState(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
      foreach (System.Runtime.Serialization.SerializationEntry i in info)
      {
        if (i.Name == "Name")
        {
          _name = (string)i.Value;
          continue;
        }
        if (i.Name == "Location.X")
        {
          _location.X = (int)i.Value;
          continue;
        }
        if (i.Name == "Location.Y")
        {
          _location.Y = (int)i.Value;
          continue;
        }
        if (i.Name == "Size.Height")
        {
          _size.Height = (int)i.Value;
          continue;
        }
        if (i.Name == "Size.Width")
        {
          _size.Width = (int)i.Value;
          continue;
        }
        if (i.Name == "StartPosition")
        {
          _startposition = (FormStartPosition)Convert.ToInt32(i.Value);
          continue;
        }
        if (i.Name == "WindowState")
        {
          _windowstate = (FormWindowState)Convert.ToInt32(i.Value);
          continue;
        }
      }
      if (this._listViewSettings == null)
      {
        this._listViewSettings = new ListViewSettingsCollection();
      }
    }
  }
}
