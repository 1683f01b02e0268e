/*
 * A horizontal expander made of a caption label docked left, a splitter docked right and a content
 * panel filling the space between. The expanded state lives in lblCaption; its StateChanged runs
 * OnPELMETRAShowState and then raises PELMETRAPanelStateChanged. OnPELMETRAShowState is the layout
 * pass the property setters re-run. It applies visibility and the caption text and image, shows
 * content and splitter only when expanded, and derives Width from the caption width plus, when
 * expanded, the content length and splitter width. Focus moving into or out of content children is
 * reported as PELMETRAPanelEnter/Leave. Dragging the splitter resizes the content and raises
 * PELMETRAPanelContentLengthChanged on release.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using CALNETEC.Windows.Forms.Collapsibles;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Panels
{
   public class PELMETRAExpanderPanel : PELMETRAUserControl
   {
      private Splitter splitter;
      /// <summary>
      /// Holds the content; PELMETRAAddContentControl and ContentControl both treat its child at
      /// index 0 as the current content.
      /// </summary>
      public Panel panelContent;
      protected PELMETRAExpanderLabel lblCaption;
      protected PELMETRAToolTip toolTip;
      private System.ComponentModel.IContainer components;

      #region events

      // a key for the list to differ the Events uniquely surpassing collisions with 
      // any other Events that may have been implemented in this control or in the
      // containing class. 

      #region EventLeave

      private object _eventKeyPELMETRAPanelLeave = new object();

      #endregion EventLeave

      #region EventEnter

      /// <summary>
      /// Each instance creates its own key objects, and they index the Events list, so these
      /// handlers never mix with other events stored there.
      /// </summary>
      private object _eventKeyPELMETRAPanelEnter = new object();

      #endregion EventEnter

      #region eventContentLengthChanged

      private object _eventKeyPELMETRAPanelContentLengthChanged = new object();

      /// <summary>
      /// The accessors store handlers in the component's Events list under the key instead of a
      /// delegate field; the same add, remove, IsHooked and Raise pattern repeats for every event
      /// below.
      /// </summary>
      [Category("PELMETRAExpanderPanel")]
      public event PELMETRAExpanderPanelEventHandler PELMETRAPanelContentLengthChanged
      {
         add
         {
            Events.AddHandler(this._eventKeyPELMETRAPanelContentLengthChanged, value);
         }
         remove
         {
            Events.RemoveHandler(this._eventKeyPELMETRAPanelContentLengthChanged, value);
         }
      }

      /// <summary>
      /// True while at least one handler is attached under the key.
      /// </summary>
      protected bool IsHookedPELMETRAPanelContentLengthChanged()
      {
         return (Events[this._eventKeyPELMETRAPanelContentLengthChanged] != null);
      }

      /// <summary>
      /// Reads the combined delegate stored under the key and calls it only if a handler is
      /// attached, forwarding ySender unchanged.
      /// </summary>
      private void RaisePELMETRAPanelContentLengthChanged(object ySender, PELMETRAExpanderPanelEventArgs yArgs)
      {
         PELMETRAExpanderPanelEventHandler e = Events[this._eventKeyPELMETRAPanelContentLengthChanged] as PELMETRAExpanderPanelEventHandler;
         if (e != null)
         {
            e(ySender, yArgs);
         }
      }

      #endregion eventContentLengthChanged

      #region eventStateChanged

      private object _eventKeyPELMETRAPanelStateChanged = new object();

      [Category("PELMETRAExpanderPanel")]
      public event PELMETRAExpanderPanelEventHandler PELMETRAPanelStateChanged
      {
         add
         {
            Events.AddHandler(this._eventKeyPELMETRAPanelStateChanged, value);
         }
         remove
         {
            Events.RemoveHandler(this._eventKeyPELMETRAPanelStateChanged, value);
         }
      }

      protected bool IsHookedPELMETRAPanelStateChanged()
      {
         return (Events[this._eventKeyPELMETRAPanelStateChanged] != null);
      }

      /// <summary>
      /// Called from OnPELMETRAPanelStateChanged, which lblCaption_StateChanged runs after the
      /// layout pass, so handlers see the new width.
      /// </summary>
      private void RaisePELMETRAPanelStateChanged(object ySender, PELMETRAExpanderPanelEventArgs yArgs)
      {
         PELMETRAExpanderPanelEventHandler e = Events[this._eventKeyPELMETRAPanelStateChanged] as PELMETRAExpanderPanelEventHandler;
         if (e != null)
         {
            e(ySender, yArgs);
         }
      }

      #endregion eventStateChanged

      #region eventAvailableChanged

      private object _eventKeyPELMETRAPanelAvailableChanged = new object();

      [Category("PELMETRAExpanderPanel")]
      public event PELMETRAExpanderPanelEventHandler PELMETRAPanelAvailableChanged
      {
         add
         {
            Events.AddHandler(this._eventKeyPELMETRAPanelAvailableChanged, value);
         }
         remove
         {
            Events.RemoveHandler(this._eventKeyPELMETRAPanelAvailableChanged, value);
         }
      }

      protected bool IsHookedPELMETRAPanelAvailableChanged()
      {
         return (Events[this._eventKeyPELMETRAPanelAvailableChanged] != null);
      }

      /// <summary>
      /// Reached only through the Available setter, and only when the value actually changed.
      /// </summary>
      private void RaisePELMETRAPanelAvailableChanged(object ySender, PELMETRAExpanderPanelEventArgs yArgs)
      {
         PELMETRAExpanderPanelEventHandler e = Events[this._eventKeyPELMETRAPanelAvailableChanged] as PELMETRAExpanderPanelEventHandler;
         if (e != null)
         {
            e(ySender, yArgs);
         }
      }

      #endregion eventAvailableChanged

      #region EventEnter

      [Category("PELMETRAExpanderPanel")]
      public event PELMETRAExpanderPanelEventHandler PELMETRAPanelEnter
      {
         add
         {
            Events.AddHandler(this._eventKeyPELMETRAPanelEnter, value);
         }
         remove
         {
            Events.RemoveHandler(this._eventKeyPELMETRAPanelEnter, value);
         }
      }

      protected bool IsHookedPELMETRAPanelEnter()
      {
         return (Events[this._eventKeyPELMETRAPanelEnter] != null);
      }

      /// <summary>
      /// Reached through OnPELMETRAPanelEnter when a content child gets focus; the leave event
      /// below follows the same path.
      /// </summary>
      private void RaisePELMETRAPanelEnter(object ySender, PELMETRAExpanderPanelEventArgs yArgs)
      {
         PELMETRAExpanderPanelEventHandler e = Events[this._eventKeyPELMETRAPanelEnter] as PELMETRAExpanderPanelEventHandler;
         if (e != null)
         {
            e(ySender, yArgs);
         }
      }

      #endregion EventEnter

      #region EventLeave

      [Category("PELMETRAExpanderPanel")]
      public event PELMETRAExpanderPanelEventHandler PELMETRAPanelLeave
      {
         add
         {
            Events.AddHandler(this._eventKeyPELMETRAPanelLeave, value);
         }
         remove
         {
            Events.RemoveHandler(this._eventKeyPELMETRAPanelLeave, value);
         }
      }

      protected bool IsHookedPELMETRAPanelLeave()
      {
         return (Events[this._eventKeyPELMETRAPanelLeave] != null);
      }

      private void RaisePELMETRAPanelLeave(object ySender, PELMETRAExpanderPanelEventArgs yArgs)
      {
         PELMETRAExpanderPanelEventHandler e = Events[this._eventKeyPELMETRAPanelLeave] as PELMETRAExpanderPanelEventHandler;
         if (e != null)
         {
            e(ySender, yArgs);
         }
      }

      #endregion EventLeave

      #endregion events

      #region Content

      /// <summary>
      /// Docks c to fill the content panel and moves it to index 0, the front of the z-order, so
      /// ContentControl returns it even if earlier controls remain. Adding it fires
      /// panelContent_ControlAdded, which hooks its Enter and Leave, and a layout pass follows. c
      /// must not be null.
      /// </summary>
      public void PELMETRAAddContentControl(Control c)
      {
         c.Dock = DockStyle.Fill;
         this.panelContent.Controls.Add(c);
         this.panelContent.Controls.SetChildIndex(c, 0);
         this.OnPELMETRAShowState();
      }

      #endregion Content

      #region eventhandler

      /// <summary>
      /// Hooks every control added to panelContent, not only those added through
      /// PELMETRAAddContentControl.
      /// </summary>
      private void panelContent_ControlAdded(object sender, System.Windows.Forms.ControlEventArgs e)
      {
         // attach to child-controls enter & leave
         e.Control.Enter += new EventHandler(c_Enter);
         e.Control.Leave += new EventHandler(c_Leave);
      }

      /// <summary>
      /// Whichever child fired, the raised event carries this panel, not the child.
      /// </summary>
      private void c_Enter(object sender, System.EventArgs e)
      {
         this.OnPELMETRAPanelEnter(new PELMETRAExpanderPanelEventArgs(this));
      }

      private void c_Leave(object sender, System.EventArgs e)
      {
         this.OnPELMETRAPanelLeave(new PELMETRAExpanderPanelEventArgs(this));
      }

      #endregion eventhandler

      #region resolveEvents

      /// <summary>
      /// Virtual, so derived classes can act on enter or leave before raising the event or instead
      /// of it.
      /// </summary>
      protected virtual void OnPELMETRAPanelEnter(PELMETRAExpanderPanelEventArgs e)
      {
         this.RaisePELMETRAPanelEnter(this, e);
      }

      protected virtual void OnPELMETRAPanelLeave(PELMETRAExpanderPanelEventArgs e)
      {
         this.RaisePELMETRAPanelLeave(this, e);
      }

      #endregion resolveEvents

      #region Property
      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public Control ContentControl
      {
         // The child at index 0 of panelContent, or null when the panel is empty.
         get
         {
            Control result = null;
            if (this.panelContent.Controls.Count > 0)
            {
               result = this.panelContent.Controls[0];
            }
            return result;
         }
      }

      /// <summary>
      /// Backing flag for Available; true by default.
      /// </summary>
      private bool _available = true;

      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public bool Available
      {
         get
         {
            return this._available;
         }
         // Layout runs on every assignment, but PELMETRAPanelAvailableChanged fires only when the
         // value differs from the previous one, and after the layout pass. Example: setting false
         // twice hides the panel on both calls but raises the event once.
         set
         {
            bool orgValue = this._available;
            this._available = value;
            this.OnPELMETRAShowState();

             if (orgValue != value)
            {
               this.OnPELMETRAPanelAvailableChanged();
            }
        }
      }


      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public PELMETRACollapsibleState State
      {
         get
         {
            // The state is not stored here; it is read from and written to the caption label,
            // whose StateChanged drives layout.
            return lblCaption.State;
         }
         set
         {
            lblCaption.State = value;
         }
      }

      /// <summary>
      /// Layout comes first, then the event, so PELMETRAPanelStateChanged handlers see the new
      /// width and visibility.
      /// </summary>
      private void lblCaption_StateChanged(object sender, PELMETRACollapsibleStateEventArgs e)
      {
         this.OnPELMETRAShowState();
         this.OnPELMETRAPanelStateChanged();
      }


      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public bool IsExpanded
      {
         // IsExpanded and IsCollapsed each compare against a single value, so for any other state
         // both are false.
         get
         {
            return this.State == PELMETRACollapsibleState.Expanded;
         }
      }

      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public bool IsCollapsed
      {
         get
         {
            return this.State == PELMETRACollapsibleState.Collapsed;
         }
      }

      private bool _useImage = true;

      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public bool UseImage
      {
         get
         {
            return this._useImage;
         }
         set
         {
            this._useImage = value;
            OnPELMETRAShowState();
         }
      }

      private bool _useCaption = true;

      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public bool UseCaption
      {
         get
         {
            return this._useCaption;
         }
         set
         {
            this._useCaption = value;
            OnPELMETRAShowState();
         }
      }

      /// <summary>
      /// Zero or below makes OnPELMETRAShowState measure the caption width from the label text.
      /// </summary>
      private int _captionLength = 0;

      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public int CaptionLength
      {
         get
         {
            return this._captionLength;
         }
         set
         {
            this._captionLength = value;
            OnPELMETRAShowState();
         }
      }


      /// <summary>
      /// Width in pixels given to the content area when expanded; splitter drags change it as well.
      /// </summary>
      private int _contentLength = 150;

      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public int ContentLength
      {
         get
         {
            return this._contentLength;
         }
         set
         {
            this._contentLength = value;
            OnPELMETRAShowState();
         }
      }

      private string _caption = "Caption:";

      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public string Caption
      {
         get
         {
            return this._caption;
         }
         set
         {
            this._caption = value;
            OnPELMETRAShowState();
         }
      }

      /// <summary>
      /// The width set by the last layout pass, so it reflects the measured width when
      /// CaptionLength is zero or less.
      /// </summary>
      public int GetCurrentCaptionWidth()
      {
         return this.lblCaption.Width;
      }

      private string _tooltipText = "";

      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public string TooltipText
      {
         get
         {
            return this._tooltipText;
         }
         set
         {
            this._tooltipText = value;
            OnPELMETRAShowState();
         }
      }

      private string _tooltipHeader = "";

      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public string TooltipHeader
     {
         get
       {
          return this._tooltipHeader;
       }
         set
       {
           this._tooltipHeader = value;
           OnPELMETRAShowState();
        }
     }

      private string _imageKeyPath = "";
      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public string ImageKeyPath
      {
         get
         {
            return this._imageKeyPath;
         }
         set
         {
            this._imageKeyPath = value;
            OnPELMETRAShowState();
         }
      }

      #endregion Property

      #region Setup
      /// <summary>
      /// Assigns the backing fields directly, so no layout runs per field. Setting State may lay
      /// out through lblCaption_StateChanged, and the final call guarantees one pass. The tooltip
      /// header is left unchanged, and the panel always ends up expanded.
      /// </summary>
      public void PELMETRASetupPanel(string yName, string yCaption, int yCaptionLength, int yContentLength, string yImageKeyPath, string yToolTipText)
      {
         this.Name = yName;
         this._caption = yCaption;
         this._captionLength = yCaptionLength;
         this._contentLength = yContentLength;
         this._tooltipText = yToolTipText;
         this._imageKeyPath = yImageKeyPath;
         this.State = PELMETRACollapsibleState.Expanded;
         OnPELMETRAShowState();
      }
      #endregion Setup

      #region ctor
      public PELMETRAExpanderPanel()
      {
         this.InitializeComponent();
      }

      /// <summary>
      /// This() runs InitializeComponent before setup; a null content control is skipped.
      /// </summary>
      public PELMETRAExpanderPanel(string yName, string yCaption, int yCaptionLength, int yContentLength, string yImageKeyPath, string yToolTipText, System.Windows.Forms.Control yContentControl)
         : this()
      {
         this.PELMETRASetupPanel(yName, yCaption, yCaptionLength, yContentLength, yImageKeyPath, yToolTipText);
         if (yContentControl != null)
         {
            this.PELMETRAAddContentControl(yContentControl);
         }
      }

      #endregion ctor

      #region Functions

      protected virtual void OnPELMETRAPanelStateChanged()
      {
         this.RaisePELMETRAPanelStateChanged(this, new PELMETRAExpanderPanelEventArgs(this));
      }

      protected virtual void OnPELMETRAPanelAvailableChanged()
      {
         this.RaisePELMETRAPanelAvailableChanged(this, new PELMETRAExpanderPanelEventArgs(this));
      }

      public void PELMETRAShowState()
      {
         this.OnPELMETRAShowState();
      }

      protected virtual void OnPELMETRAShowState()
      {
         // When called off the UI thread, it re-runs itself there through Invoke and returns.
         if (this.InvokeRequired == true)
         {
            this.Invoke(new MethodInvoker(this.OnPELMETRAShowState));
            return;
         }

         #region this.Available
         // An unavailable panel is hidden and the rest of the layout is skipped, so its width
         // keeps its last value.
         if (this.Available == false)
         {
            this.Visible = false;
            return;
         }

         if (this.Available != this.Visible)
         {
            this.Visible = this.Available;
         }
         #endregion
         
         string newCaption = this.Caption;
         string newRes = this.ImageKeyPath;

         // Turning off UseCaption or UseImage passes an empty string for that part while keeping
         // the stored Caption and ImageKeyPath.
         if (this.UseCaption == false)
         {
            newCaption = "";
         }
         if (this._useImage == false)
         {
            newRes = "";
         }

         this.lblCaption.PELMETRASetImageAndText(newRes, newCaption, ContentAlignment.MiddleLeft);

         this.panelContent.Visible = this.IsExpanded;
         this.splitter.Visible = this.IsExpanded;

         // For zero or below, the width is the measured size of lblCaption.Text as it stands after
         // the call above, plus 16 pixels.
         if (this._captionLength <= 0)
         {
             // calculate automatic - space for icon and text should match
             this.lblCaption.Width = System.Windows.Forms.TextRenderer.MeasureText(this.lblCaption.Text, lblCaption.Font).Width + 16;
         }
         else
         {
            this.lblCaption.Width = this._captionLength;
         }

         // calculate complete panel

         int newWidth = this.Padding.Left + this.Padding.Right;

         newWidth += this.lblCaption.Width;

         // Example with zero padding: caption 62, content 150 and splitter 3 give 215 when
         // expanded, and 62 when collapsed.
         if (this.IsExpanded == true)
         {
            newWidth += this._contentLength;
            newWidth += this.splitter.Width;
         }

         this.Width = newWidth;
      }

      /// <summary>
      /// Any state other than Expanded becomes Expanded.
      /// </summary>
      private void ToggleState()
      {
         if (this.State == PELMETRACollapsibleState.Expanded)
         {
            this.State = PELMETRACollapsibleState.Collapsed;
         }
         else
         {
            this.State = PELMETRACollapsibleState.Expanded;
         }
      }

      /// <summary>
      /// overidable - generate the Tooltip-Text out of dynamic information documented in the GUILayout
      /// </summary>
      protected virtual string OnPELMETRAGetTooltipText()
      {
         return this._tooltipText;
      }

      /// <summary>
      /// overidable - generate the Tooltip-Header out of dynamic information documented in the GUILayout
      /// </summary>
      protected virtual string OnPELMETRAGetTooltipHeader()
      {
         return this._tooltipHeader;
      }

      #endregion

      #region Caption

      private void lblCaption_MouseEnter(object sender, EventArgs e)
      {
         // Header and text are requested on each hover, so overrides of the two virtual getters
         // can return current values.
         toolTip.SetToolTipHeaderAndText(lblCaption, OnPELMETRAGetTooltipHeader(), OnPELMETRAGetTooltipText());
      }

      private void lblCaption_MouseLeave(object sender, EventArgs e)
      {
         toolTip.ClearToolTip(lblCaption);
      }

      #endregion region Caption

      #region splitter

      /// <summary>
      /// The highlight and resize cursor appear only while expanded; when collapsed, the cursor and
      /// colour are reset.
      /// </summary>
      private void splitter_MouseEnter(object sender, EventArgs e)
      {
         if (this.IsExpanded)
         {
            splitter.Cursor = Cursors.VSplit;
            splitter.BackColor = SystemColors.HotTrack;
         }
         else
         {
            splitter.Cursor = Cursors.Default;
            splitter.BackColor = SystemColors.Control;
         }
      }

      /// <summary>
      /// Stores the press position in splitter coordinates; drags start only while expanded.
      /// </summary>
      private void splitter_MouseDown(object sender, MouseEventArgs e)
      {
         if (this.IsExpanded)
         {
            this._mX = e.X;
         }
      }

      /// <summary>
      /// Ends the drag and raises PELMETRAPanelContentLengthChanged on every release while
      /// expanded, even if the mouse did not move.
      /// </summary>
      private void splitter_MouseUp(object sender, MouseEventArgs e)
      {
         if (this.IsExpanded)
         {
            splitter.Cursor = Cursors.Default;
            this._mX = -1;
            this.RaisePELMETRAPanelContentLengthChanged(this, new PELMETRAExpanderPanelEventArgs(this));
         }
      }

      private void splitter_MouseLeave(object sender, EventArgs e)
      {
         if (this.IsExpanded)
         {
            splitter.Cursor = Cursors.Default;
            splitter.BackColor = SystemColors.Control;
         }
      }

      /// <summary>
      /// X of the mouse press inside the splitter, or -1 when no drag is active.
      /// </summary>
      private int _mX = -1;

      private void splitter_MouseMove(object sender, MouseEventArgs e)
      {
         if (this.IsExpanded)
         {
            if (e.Button == MouseButtons.Left)
            {
               if (this._mX > -1)
               {
                  // The splitter is docked right and moves with the panel's width, so e.X - _mX is
                  // the movement since the last applied step. Example: pressed at 1 and moved to
                  // 11 gives +10 to both Width and content length.
                  int newSplit = e.X - this._mX;

                  // A step that would shrink the panel below caption width plus 50, or grow it
                  // past the parent's width minus 10, is dropped whole. Example: caption 62, Width
                  // 194 and a step of -90 give 104, which is under 112, so nothing changes.
                  if (this.Width + newSplit < lblCaption.Width + 50)
                  {
                     return;
                  }
                  if (this.Parent != null)
                  {
                     if (this.Width + newSplit > this.Parent.Width - 10)
                     {
                        return;
                     }
                  }

                  // Width and _contentLength move by the same amount, keeping Width equal to
                  // padding plus caption plus content plus splitter, as OnPELMETRAShowState
                  // computes it.
                  this.Width += newSplit;
                  this._contentLength += newSplit;
               }
            }
            else
            {
               // A move without the left button cancels any pending drag.
               this._mX = -1;
            }
         }

      }

      #endregion splitter

      #region Dispose
      /// <summary>
      /// components holds the tooltip, so the tooltip is disposed together with the panel.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }
      #endregion Dispose

      #region Designer generated code
      /// <summary>
      /// The children are added as content, splitter, caption. Docking works from the back of the
      /// z-order, so the caption takes the left edge and the splitter the right before the content
      /// panel fills what is left.
      /// </summary>
      private void InitializeComponent()
      {
          this.components = new System.ComponentModel.Container();
          this.panelContent = new System.Windows.Forms.Panel();
          this.splitter = new System.Windows.Forms.Splitter();
          this.toolTip = new PELMETRAToolTip(this.components);
          this.lblCaption = new CALNETEC.Windows.Forms.Labels.PELMETRAExpanderLabel();
          ((System.ComponentModel.ISupportInitialize)(this.lblCaption)).BeginInit();
          this.SuspendLayout();
          // 
          // panelContent
          // 
          this.panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
          this.panelContent.Location = new System.Drawing.Point(62, 0);
          this.panelContent.Name = "panelContent";
          this.panelContent.Size = new System.Drawing.Size(129, 21);
          this.panelContent.TabIndex = 1;
          this.panelContent.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.panelContent_ControlAdded);
          // 
          // splitter
          // 
          this.splitter.Dock = System.Windows.Forms.DockStyle.Right;
          this.splitter.Location = new System.Drawing.Point(191, 0);
          this.splitter.Name = "splitter";
          this.splitter.Size = new System.Drawing.Size(3, 21);
          this.splitter.TabIndex = 2;
          this.splitter.TabStop = false;
          this.splitter.MouseLeave += new System.EventHandler(this.splitter_MouseLeave);
          this.splitter.MouseMove += new System.Windows.Forms.MouseEventHandler(this.splitter_MouseMove);
          this.splitter.MouseDown += new System.Windows.Forms.MouseEventHandler(this.splitter_MouseDown);
          this.splitter.MouseUp += new System.Windows.Forms.MouseEventHandler(this.splitter_MouseUp);
          this.splitter.MouseEnter += new System.EventHandler(this.splitter_MouseEnter);
          // 
          // lblCaption
          // 
          this.lblCaption.Dock = System.Windows.Forms.DockStyle.Left;
          this.lblCaption.EnableMouseHighLighting = true;
          this.lblCaption.ForeColor = System.Drawing.SystemColors.ControlText;
          this.lblCaption.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
          this.lblCaption.Location = new System.Drawing.Point(0, 0);
          this.lblCaption.Name = "lblCaption";
          this.lblCaption.Size = new System.Drawing.Size(62, 21);
          this.lblCaption.TabIndex = 0;
          this.lblCaption.Text = "Caption:";
          this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
          this.lblCaption.MouseLeave += new System.EventHandler(this.lblCaption_MouseLeave);
          this.lblCaption.StateChanged += new CALNETEC.Windows.Forms.Collapsibles.PELMETRACollapsibleStateEventHandler(this.lblCaption_StateChanged);
          this.lblCaption.MouseEnter += new System.EventHandler(this.lblCaption_MouseEnter);
          // 
          // PELMETRAExpanderPanel
          // 
          this.Controls.Add(this.panelContent);
          this.Controls.Add(this.splitter);
          this.Controls.Add(this.lblCaption);
          this.Name = "PELMETRAExpanderPanel";
          this.Size = new System.Drawing.Size(194, 21);
          ((System.ComponentModel.ISupportInitialize)(this.lblCaption)).EndInit();
          this.ResumeLayout(false);

      }
      #endregion Designer generated code

   }

   #region PELMETRAExpanderPanelEventArgs
   /// <summary>
   /// Carries the expander panel the event concerns; every place in this file that creates it
   /// passes the raising panel.
   /// </summary>
   [Serializable()]
   public class PELMETRAExpanderPanelEventArgs : System.EventArgs
   {
      #region members
      private PELMETRAExpanderPanel _panel;
      #endregion members
      
      #region properties

      /// <summary>
      /// Settable, and one args instance is shared by all handlers of a raise, so a change is seen
      /// by the handlers that run after it.
      /// </summary>
      public PELMETRAExpanderPanel Panel
      {
         get
         {
            return this._panel;
         }
         set
         {
            this._panel = value;
         }
      }

      #endregion properties

      #region ctor
      public PELMETRAExpanderPanelEventArgs(PELMETRAExpanderPanel yPanel)
      {
         this._panel = yPanel;
      }
      #endregion ctor
   }
   #endregion PELMETRAExpanderPanelEventArgs
}
