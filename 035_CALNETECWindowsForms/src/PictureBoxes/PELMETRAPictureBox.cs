/*
 * Shows an image inside an auto-scrolling panel and offers a context menu to cut, copy, paste,
 * delete, print and switch between natural size and zoomed view. The menu exists only when
 * CALNETECRunMode.Active is true. It sends popups and clicks to one handler, which enables items
 * from the image, ReadOnly and clipboard state and then changes Image and SizeMode. Each SizeMode
 * change fires pbxImage_SizeModeChanged, which sets how the inner PictureBox is docked in the
 * panel. ImageChanged is raised only by the menu's cut, paste and delete actions, and printing is
 * handed to a callback given to AllowPrinting.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ClipBoard;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.PictureBoxes
{
  public class PELMETRAPictureBox : PELMETRAUserControl, IReadOnlyControllable
  {
    #region Private Fields

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Panel panelImage;
    private System.Windows.Forms.PictureBox pbxImage;
    private PELMETRAContextMenuStrip csmEdit;

    /// <summary>
    /// Key for ImageChanged in the inherited Events list; a new object per instance keeps this
    /// control's handlers apart from every other key.
    /// </summary>
    private object _eventKeyImageChanged = new object();
    private bool _readOnly;

    /// <summary>
    /// Callback stored by AllowPrinting and called by PrintImage with the current image; Dispose
    /// clears it.
    /// </summary>
    private Action<Image> _doPrint;
    private bool _allowPrinting;

    #endregion

    #region EventRessourcen

    /// <summary>
    /// Handlers live in Events under _eventKeyImageChanged instead of a delegate field, so add and
    /// remove follow the EventHandlerList rules for combined delegates.
    /// </summary>
    public event EventHandler ImageChanged
    {
      add
      {
        this.Events.AddHandler(this._eventKeyImageChanged, value);
      }
      remove
      {
        this.Events.RemoveHandler(this._eventKeyImageChanged, value);
      }
    }

    /// <summary>
    /// True when at least one ImageChanged handler is attached.
    /// </summary>
    protected bool IsHookedImageChanged()
    {
      return this.Events[this._eventKeyImageChanged] != null;
    }

    private void RaiseImageChanged(object ySender, EventArgs yArgs)
    {
      // The combined delegate is read once; with no handler attached the lookup gives null and
      // nothing is called.
      EventHandler zHandler = this.Events[this._eventKeyImageChanged] as EventHandler;
      if (zHandler != null)
        zHandler(ySender, yArgs);
    }
    #endregion

    #region Properties
    [Category("PELMETRAPictureBox")]
    public Image Image
    {
      get { return PbxImage.Image; }
      // Setting an image switches to AutoSize, so an earlier zoom view is dropped and the box is
      // undocked to scroll in the panel. No ImageChanged is raised here, only by the menu actions.
      set
      {
        this.PbxImage.Image = value;
        this.SizeMode = PictureBoxSizeMode.AutoSize;
      }
    }

    private PictureBoxSizeMode SizeMode
    {
      get { return this.PbxImage.SizeMode; }
      set { this.PbxImage.SizeMode = value; }
    }

    /// <summary>
    /// Stores the callback that PrintImage calls with the image and marks the print entry as
    /// possible. The entry is looked up by the NAME_PRINT value, and the edit menu creates it with
    /// Possible set to false.
    /// </summary>
    public void AllowPrinting(Action<Image> doPrint)
    {
      _allowPrinting = true;
      _doPrint = doPrint;
      this.csmEdit["PRINT"].Possible = true;
    }

    protected PictureBox PbxImage
    {
      get { return this.pbxImage; }
    }

    protected Panel PanelImage
    {
      get { return this.panelImage; }
    }

    #endregion

    #region Constructor, Destruct

    public PELMETRAPictureBox()
    {
      //
      // The InitializeComponent() call is required for Windows Forms designer support.
      //
      InitializeComponent();

      //
      // KontextMenü für Editor
      //
      if (CALNETECRunMode.Active)
      {
        // The menu and its container are created only in this mode; otherwise csmEdit and
        // components stay null and the control has no context menu. The container is handed to the
        // menu and disposed in Dispose.
        this.components = new System.ComponentModel.Container();
        this.csmEdit = new PELMETRAContextMenuStrip(this.components, new PELMETRAPictureBoxEditMenu(), false);
        // Popup and click events both go through this one handler, which switches on the operation
        // type.
        this.csmEdit.PELMETRAHandleMenuOperation += this.csmEdit_PELMETRAHandleMenuOperation;
        this.ContextMenuStrip = this.csmEdit;
      }
    }

    #endregion

    #region Funktionen public

    #region Properties

    /// <summary>
    /// Schreibschutz
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool ReadOnly
    {
      get
      {
        return _readOnly;
      }
      set
      {
        _readOnly = value;
        // Pushes the new state to the inner PictureBox at once.
        this.XAbleControl();
      }
    }

    #endregion

    /// <summary>
    /// Control aktivieren/deaktivieren
    /// </summary>
    private void XAbleControl()
    {
      // When called from another thread, the method runs itself again on the control's thread
      // through Invoke, which blocks until done, and returns so the body only runs on that thread.
      if (this.InvokeRequired)
      {
        this.Invoke(new MethodInvoker(XAbleControl));
        return;
      }

      // Read-only disables the inner PictureBox; the context menu items are gated on ReadOnly
      // separately each time the menu opens.
      if (this.pbxImage != null)
        this.pbxImage.Enabled = !this.ReadOnly;
    }
    #endregion

    #region Funktionen protected

    #region Methoden überschrieben

    /// <summary>
    /// Routine zur Freigabe der reservierten Ressourcen
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
      // The print callback is dropped on every call, also when disposing is false.
      _doPrint = null;
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    #endregion

    #endregion

    #region Funktionen private

    #region Control-Initialisierung

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.panelImage = new System.Windows.Forms.Panel();
      this.pbxImage = new System.Windows.Forms.PictureBox();
      this.panelImage.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize) (this.pbxImage)).BeginInit();
      this.SuspendLayout();
      // 
      // panelImage
      // 
      this.panelImage.AutoScroll = true;
      this.panelImage.Controls.Add(this.pbxImage);
      this.panelImage.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelImage.Location = new System.Drawing.Point(0, 0);
      this.panelImage.Name = "panelImage";
      this.panelImage.Size = new System.Drawing.Size(365, 345);
      this.panelImage.TabIndex = 1;
      // 
      // pbxImage
      // 
      this.pbxImage.Location = new System.Drawing.Point(0, 0);
      this.pbxImage.Name = "pbxImage";
      this.pbxImage.Size = new System.Drawing.Size(124, 90);
      this.pbxImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
      this.pbxImage.TabIndex = 1;
      this.pbxImage.TabStop = false;
      this.pbxImage.SizeModeChanged += new System.EventHandler(this.pbxImage_SizeModeChanged);
      // 
      // PELMETRAPictureBox
      // 
      this.Controls.Add(this.panelImage);
      this.Name = "PELMETRAPictureBox";
      this.Size = new System.Drawing.Size(365, 345);
      this.panelImage.ResumeLayout(false);
      this.panelImage.PerformLayout();
      ((System.ComponentModel.ISupportInitialize) (this.pbxImage)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion

    #region ContextMenü
    /// <summary>
    /// Menu entries are looked up by these names; the names must match the cases in
    /// csmEdit_PELMETRAHandleMenuOperation.
    /// </summary>
    public class PELMETRAPictureBoxEditMenu : PELMETRAMenuItem
    {
      public const string NAME_SIZEMODE = "SIZEMODE";
      public const string NAME_SIZEMODE_NORMAL = "SIZEMODE_NORMAL";
      public const string NAME_SIZEMODE_ZOOM = "SIZEMODE_ZOOM";
      public const string NAME_CUT = "CUT";
      public const string NAME_COPY = "COPY";
      public const string NAME_PASTE = "PASTE";
      public const string NAME_DELETE = "DELETE";
      public const string NAME_PRINT = "PRINT";

      public PELMETRAPictureBoxEditMenu()
        : base("PICTUREBOX", "PictureBox")
      {
        PELMETRAAddItem(PELMETRAPictureBoxEditMenu.NAME_CUT, "Ausschneiden", Shortcut.None, PELMETRAImageNames.EDIT.Cut, PELMETRASeparator.Yes, "");
        PELMETRAAddItem(PELMETRAPictureBoxEditMenu.NAME_COPY, "Kopieren", Shortcut.None, PELMETRAImageNames.EDIT.Copy, PELMETRASeparator.No, "");
        PELMETRAAddItem(PELMETRAPictureBoxEditMenu.NAME_PASTE, "Einfügen", Shortcut.None, PELMETRAImageNames.EDIT.Paste, PELMETRASeparator.No, "");
        PELMETRAAddItem(PELMETRAPictureBoxEditMenu.NAME_PRINT, "Drucken", Shortcut.None, PELMETRAImageNames.PRINT.Print, PELMETRASeparator.Yes, "").Possible = false;
        PELMETRAAddItem(PELMETRAPictureBoxEditMenu.NAME_SIZEMODE_NORMAL, "Ansicht: Normal", Shortcut.None, "", PELMETRASeparator.Yes, "");
        PELMETRAAddItem(PELMETRAPictureBoxEditMenu.NAME_SIZEMODE_ZOOM, "Ansicht: Gesamt", Shortcut.None, "", PELMETRASeparator.No, "");
        PELMETRAAddItem(PELMETRAPictureBoxEditMenu.NAME_DELETE, "Löschen", Shortcut.None, PELMETRAImageNames.EDIT.Delete, PELMETRASeparator.Yes, "");
      }
    }


    /// <summary>
    /// Runs for each use of the menu. BeforePopup sets item states from the image, ReadOnly and
    /// clipboard, and MenuItemClick acts on the clicked entry's Name, which has to equal one of the
    /// NAME_ constants.
    /// </summary>
    private void csmEdit_PELMETRAHandleMenuOperation(object sender, PELMETRAContextMenuHandleOperationEventArgs e)
    {
      PELMETRAMenuItem itemSizeModeNormal = e.ContextMenu[PELMETRAPictureBoxEditMenu.NAME_SIZEMODE_NORMAL];
      PELMETRAMenuItem itemSizeModeZoom = e.ContextMenu[PELMETRAPictureBoxEditMenu.NAME_SIZEMODE_ZOOM];
      PELMETRAMenuItem itemCut = e.ContextMenu[PELMETRAPictureBoxEditMenu.NAME_CUT];
      PELMETRAMenuItem itemCopy = e.ContextMenu[PELMETRAPictureBoxEditMenu.NAME_COPY];
      PELMETRAMenuItem itemPaste = e.ContextMenu[PELMETRAPictureBoxEditMenu.NAME_PASTE];
      PELMETRAMenuItem itemDelete = e.ContextMenu[PELMETRAPictureBoxEditMenu.NAME_DELETE];
      PELMETRAMenuItem itemPrint = e.ContextMenu[PELMETRAPictureBoxEditMenu.NAME_PRINT];

      switch (e.OperationTyp)
      {
        case PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.BeforePopup:
          {
            // The view entries are hidden, not just disabled, when there is no image.
            itemSizeModeNormal.Available = (this.Image != null);
            itemSizeModeZoom.Available = (this.Image != null);

            // AutoSize counts as the normal view. After cut or delete the mode is Normal, so
            // neither view entry is checked.
            itemSizeModeNormal.Checked = this.SizeMode == PictureBoxSizeMode.AutoSize;
            itemSizeModeZoom.Checked = this.SizeMode == PictureBoxSizeMode.Zoom;

            // Cut, paste and delete need a writable control. Copy and print only need an image, so
            // they stay usable when ReadOnly is true.
            itemCut.Enabled = !this.ReadOnly && this.Image != null;
            itemCopy.Enabled = this.Image != null;
            itemPaste.Enabled = !this.ReadOnly && PELMETRAClipBoard.ContainsImage();
            itemDelete.Enabled = !this.ReadOnly && this.Image != null;
            itemPrint.Enabled = this.Image != null;
            break;
          }
        case PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.MenuItemClick:
          {
            string zMenuKey = e.ClickedMenuItem.Name;

            switch (zMenuKey)
            {
              case PELMETRAPictureBoxEditMenu.NAME_SIZEMODE_NORMAL:
                {
                  this.SizeMode = PictureBoxSizeMode.AutoSize;
                  break;
                }

              case PELMETRAPictureBoxEditMenu.NAME_SIZEMODE_ZOOM:
                {
                  this.SizeMode = PictureBoxSizeMode.Zoom;
                  break;
                }

              case PELMETRAPictureBoxEditMenu.NAME_CUT:
                {
                  // The image goes to the clipboard before it is cleared. Clearing through the
                  // Image setter picks AutoSize, so Normal is set afterwards, which docks the
                  // empty box to Fill.
                  PELMETRAClipBoard.SetImage(this.Image);
                  this.Image = null;
                  this.SizeMode = PictureBoxSizeMode.Normal;
                  this.RaiseImageChanged(this, EventArgs.Empty);
                  break;
                }

              case PELMETRAPictureBoxEditMenu.NAME_COPY:
                {
                  PELMETRAClipBoard.SetImage(this.Image);
                  break;
                }

              case PELMETRAPictureBoxEditMenu.NAME_PASTE:
                {
                  // The pasted image is shown at natural size and listeners are told through
                  // ImageChanged.
                  this.Image = PELMETRAClipBoard.GetImage();
                  this.SizeMode = PictureBoxSizeMode.AutoSize;
                  this.RaiseImageChanged(this, EventArgs.Empty);
                  break;
                }

              case PELMETRAPictureBoxEditMenu.NAME_DELETE:
                {
                  this.Image = null;
                  this.SizeMode = PictureBoxSizeMode.Normal;
                  this.RaiseImageChanged(this, EventArgs.Empty);
                  break;
                }
              case PELMETRAPictureBoxEditMenu.NAME_PRINT:
                {
                  this.PrintImage();
                  break;
                }
            }
            break;
          }
      }
    }

    /// <summary>
    /// Zuerst über AllowPrinting muss die Möglichkeit der Druckausgabe definiert werden incl. Printscript
    /// </summary>
    private void PrintImage()
    {
      // Does nothing until AllowPrinting has been called with a non-null callback.
      if (_allowPrinting && _doPrint != null)
        _doPrint(Image);
    }

    #endregion

    #region EventHandler-Routinen:


    #region Size
    /// <summary>
    /// In AutoSize the PictureBox grows to the image, so the AutoScroll panel shows scroll bars. In
    /// Normal or Zoom it is docked to Fill and takes the panel's size. Fires only when SizeMode
    /// actually changes.
    /// </summary>
    private void pbxImage_SizeModeChanged(object sender, EventArgs e)
    {
      if (this.SizeMode == PictureBoxSizeMode.AutoSize)
        this.pbxImage.Dock = DockStyle.None;
      else
        this.pbxImage.Dock = DockStyle.Fill;
    }
    #endregion

    #endregion

    #endregion
  }
}
