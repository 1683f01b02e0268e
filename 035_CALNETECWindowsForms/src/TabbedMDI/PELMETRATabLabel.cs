using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using HWND = System.IntPtr;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Grid;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.GUIEvents;

namespace CALNETEC.Windows.Forms.TabbedMDI
{
	/// <summary>
	/// Represents a TabLabel
	/// </summary>
	public class PELMETRATabLabel : PELMETRALabel, CALNETEC.Windows.Forms.IE2KGUILayoutSetAwareControl
	{
		#region -------------------------------------------------------------- Events
		/// <summary>
		/// Occurs when close is clicked
		/// </summary>
		[Category("PELMETRATabLabel")]
		public event EventHandler CloseClicked
		{
			add { Events.AddHandler(_eventKeyCloseClicked, value); }
			remove { Events.RemoveHandler(_eventKeyCloseClicked, value); }
		}
		/// <summary>
		/// Key for CloseClicked event
		/// </summary>
		private object _eventKeyCloseClicked = new object();


		/// <summary>
		/// Indicates whether the CloseClicked event has been hooked
		/// </summary>
		/// <returns></returns>
		protected bool IsHookedCloseClicked()
		{
			return (Events[_eventKeyCloseClicked] != null);
		}
		/// <summary>
		/// Raises the CloseClicked event
		/// </summary>
		/// <param name="ySender"></param>
		/// <param name="yArgs"></param>
		private void RaiseCloseClicked(object ySender, EventArgs yArgs)
		{
			EventHandler tEvent = (EventHandler)Events[_eventKeyCloseClicked];
			if (tEvent != null)
				tEvent(ySender, yArgs);
		}
		#endregion





		#region -------------------------------------------------------------- Constructors
		/// <summary>
		/// Initializes an instance of <seealso cref="PELMETRATabLabel"/>
		/// </summary>
		public PELMETRATabLabel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Runs after InitializeComponent, so lblClose exists and gets its colour set too.
			PELMETRAApplyGUILayoutSet(CALNETEC.Windows.Forms.E2KGUILayoutSetAwareType.InitializeComponent);
		}

		/// <summary>
		/// Initializes an instance of <seealso cref="PELMETRATabLabel"/>
		/// </summary>
		/// <param name="yName"></param>
		public PELMETRATabLabel(string yName)
			: this()
		{
			Name = yName;
		}
		#endregion





		#region -------------------------------------------------------------- IE2KGUILayoutSetAwareControl
		/// <summary>
		/// Apply GUILayoutSet
		/// </summary>
		/// <param name="yRefreshType"></param>
		/// <param name="yCS"></param>
		protected override void OnPELMETRAApplyGUILayoutSet(CALNETEC.Windows.Forms.E2KGUILayoutSetAwareType yRefreshType, CALNETEC.Windows.Forms.PELMETRALabelColorSet yCS)
		{
			// A null colour set means the tab label set from the current layout is used.
			if (yCS == null)
				yCS = CALNETEC.Windows.Forms.E2KGUILayout.CurrentSet.TabbedMDI.TabLabel;

			base.OnPELMETRAApplyGUILayoutSet(yRefreshType, yCS);

			if (lblClose != null)
				lblClose.PELMETRAApplyColorSet(CALNETEC.Windows.Forms.E2KGUILayout.CurrentSet.TabbedMDI.TabLabelControls);

			// Mouse highlighting is switched on again on every layout apply, whatever the colour
			// set says.
			EnableMouseHighLighting = true;
		}
		#endregion





		/// <summary>
		/// ImageKeyPath of small circle that is shown when tab is dirty
		/// </summary>
		private string _dirtyImageKeyPath = "";
		/// <summary>
		/// Whether close is visible or not
		/// </summary>
		private bool _closeVisible;
		/// <summary>
		/// Whether the corresponding tab is dirty or not
		/// </summary>
		private bool _isDirty;
		/// <summary>
		/// Meta data assigned to this label
		/// </summary>
		private E2KMDIChildFormTabLabelMetaData _tabLabelMetaData;
		
		#region -------------------------------------------------------------- Properties
		/// <summary>
		/// Whether close is visible or not
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(false)]
		public bool CloseVisible { get { return _closeVisible; } set { _closeVisible = value; lblClose.Visible = value; } }
		/// <summary>
		/// Whether the corresponding tab is dirty or not
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsDirty { get { return _isDirty; } }









		/// <summary>
		/// Set the tab to dirty or not dirty
		/// </summary>
		/// <param name="yDirty"></param>
		/// <param name="yImageKeyPath"></param>
		public void PELMETRASetTabDirty(bool yDirty, string yImageKeyPath)
		{
			// An empty key path falls back to the default state image. A null path is stored as
			// given.
			if (yImageKeyPath == "")
				_dirtyImageKeyPath = PELMETRAImageNames.STATES.SmallCheck;
			else
				_dirtyImageKeyPath = yImageKeyPath;

			_isDirty = yDirty;
			Invalidate();
		}
		/// <summary>
		/// Get the parent register of the tab
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRATabRegister PELMETRAParentRegister
		{
			// Assumes the label sits inside a container whose own parent is the register; if it
			// isn't, this returns null and every caller that dereferences it throws.
			get { return Parent.Parent as PELMETRATabRegister; }
		}
		/// <summary>
		/// Get meta data assigned to this label
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public E2KMDIChildFormTabLabelMetaData PELMETRATabLabelMetaData { get { return _tabLabelMetaData; } internal set { _tabLabelMetaData = value; } }
		#endregion





		/// <summary>
		/// Small icon that is visible when the label is pressed
		/// </summary>
		private PELMETRALabel lblClose;








		/// <summary>
		/// Required designer variable
		/// </summary>
		private System.ComponentModel.IContainer components;
		private Timer timerDragDropEnter;






		#region -------------------------------------------------------------- Instance Methods
		/// <summary>
		/// Remove this label from it's parent and optionally fire an event
		/// </summary>
		public void PELMETRARemoveFromParentRegister(bool yFireEvent)
		{
			PELMETRAParentRegister.PELMETRARemoveLabel(this, yFireEvent);
		}
		#endregion





		#region -------------------------------------------------------------- Overrides
		/// <summary>
		/// Reposition layout elements after size change
		/// </summary>
		/// <param name="e"></param>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			// The close button is a fixed 16x16 box set in InitializeComponent; it is centred
			// vertically and kept 2 pixels from the right edge. Example: on a 120x24 tab it lands
			// at Left 102, Top 4.
			lblClose.Top = (Height - 16) / 2;
			lblClose.Left = Width - 16 - 2;
		}





		/// <summary>
		/// Store start point for dragging detection
		/// </summary>
		private Point _lastMouseDownPoint = Point.Empty;
		/// <summary>
		/// Whether a drag operation is running
		/// </summary>
		private bool _isDragging;
		/// <summary>
		/// Initiate dragging when differnet is great enough
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// A drag starts only after the left button moves more than 4 pixels on either axis
			// from the press point, so an ordinary click still selects the tab. _isDragging blocks
			// a second DoDragDrop while one is running.
			if ((e.Button == MouseButtons.Left) && (!_isDragging))
				if (_lastMouseDownPoint != Point.Empty)
					if ((Math.Abs(e.X - _lastMouseDownPoint.X) > 4)
						|| (Math.Abs(e.Y - _lastMouseDownPoint.Y) > 4))
					{
						E2KGUIManager.DebugLog.AddIfActive("E2KMDITabManager", "PELMETRATabLabel[{0}].OnMouseMove.StartDragging...", Name);
						_isDragging = true;
						// DoDragDrop blocks until the drop completes or is cancelled;
						// OnQueryContinueDrag clears _isDragging when that happens.
						DoDragDrop(this, DragDropEffects.Copy | DragDropEffects.Move);
					}

		}

		/// <summary>
		/// Stop dragging when operation is complete
		/// </summary>
		/// <param name="e"></param>
		protected override void OnQueryContinueDrag(QueryContinueDragEventArgs e)
		{
			base.OnQueryContinueDrag(e);

			// Any action other than Continue, whether Drop or Cancel, ends the drag, so the next
			// mouse move may start a new one.
			if (e.Action != DragAction.Continue)
			{
				_isDragging = false;
				E2KGUIManager.DebugLog.AddIfActive("E2KMDITabManager", "PELMETRATabLabel[{0}].OnQueryContinueDrag.CancelDragging...", Name);
			}
		}
		/// <summary>
		/// Prepare operation
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left)
				_lastMouseDownPoint = new Point(e.X, e.Y);
		}
		/// <summary>
		/// Enter overriding
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
		}
		/// <summary>
		/// Leave overriding
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
		}

		protected override void OnDragEnter(DragEventArgs e)
		{
			base.OnDragEnter(e);

			try
			{
				// Another tab being dragged is accepted as a Move only when it differs by Name and
				// belongs to this same register. Any other data gets Copy and starts the rest
				// timer, so hovering a file over a tab selects it.
				if (e.Data.PELMETRAGetDataPresent(typeof(PELMETRATabLabel)))
				{
					PELMETRATabLabel tTabLabel = e.Data.GetData(typeof(PELMETRATabLabel)) as PELMETRATabLabel;

					if ((tTabLabel != null)
						&& (Name != tTabLabel.Name)
						&& (PELMETRAParentRegister.PELMETRAContains(tTabLabel)))
						e.Effect = e.AllowedEffect & DragDropEffects.Move;
				}
				else
				{
					e.Effect = DragDropEffects.Copy;
					// The interval is reset on every enter, so the 500 ms rest is counted from the
					// moment the drag comes in.
					timerDragDropEnter.Interval = 500;
					timerDragDropEnter.Start();
				}
			}
			catch (Exception tE)
			{
				// Exceptions are logged and swallowed so a failing drag source cannot break the
				// drag loop.
				DebugLogE.WriteLine(new ExceptionInfo(tE));
			}
		}
		protected override void OnDragOver(DragEventArgs e)
		{
			base.OnDragOver(e);

			if (e.Data.PELMETRAGetDataPresent(typeof(PELMETRATabLabel)))
			{
				PELMETRATabLabel tTabLabel = e.Data.GetData(typeof(PELMETRATabLabel)) as PELMETRATabLabel;
				if ((tTabLabel != null)
					&& (Name != tTabLabel.Name)
					&& (PELMETRAParentRegister.PELMETRAContains(tTabLabel)))
				{
					e.Effect = e.AllowedEffect & DragDropEffects.Move;

					// The insertion marker is drawn straight onto the parent as a 2x4 red bar at
					// the top, either just left of this tab or just right of it. The other side is
					// painted over in the parent's back colour, so only one marker shows while the
					// pointer crosses the midpoint.
					using (Graphics g = Parent.CreateGraphics())
					{
						if (PointToClient(new Point(e.X, e.Y)).X < (Width / 2))
						{
							PELMETRAGraphics.FillRectangle(g, System.Drawing.Color.Red, new Rectangle(Math.Max(0, Left - 2), 0, 2, 4));
							PELMETRAGraphics.FillRectangle(g, Parent.BackColor, new Rectangle(Right, 0, 2, 4));
						}
						else
						{
							PELMETRAGraphics.FillRectangle(g, Parent.BackColor, new Rectangle(Math.Max(0, Left - 2), 0, 2, 4));
							PELMETRAGraphics.FillRectangle(g, System.Drawing.Color.Red, new Rectangle(Right, 0, 2, 4));
						}
					}
				}
			}
			else
				e.Effect = DragDropEffects.Copy;



		}
		protected override void OnDragDrop(DragEventArgs e)
		{
			base.OnDragDrop(e);

			if (e.Data.PELMETRAGetDataPresent(typeof(PELMETRATabLabel)))
			{
				PELMETRATabLabel tTabLabel = e.Data.GetData(typeof(PELMETRATabLabel)) as PELMETRATabLabel;
				if ((tTabLabel != null)
					&& (Name != tTabLabel.Name)
					&& (PELMETRAParentRegister.PELMETRAContains(tTabLabel)))
				{
					e.Effect = DragDropEffects.Move;

					// Dropping on the left half puts the dragged tab at this tab's index; dropping
					// on the right half puts it one after. RepositionLabels then lays the tabs out
					// again in the new child order.
					if (PointToClient(new Point(e.X, e.Y)).X < (Width / 2))
						Parent.Controls.SetChildIndex(tTabLabel, Parent.Controls.GetChildIndex(this));
					else
						Parent.Controls.SetChildIndex(tTabLabel, Parent.Controls.GetChildIndex(this) + 1);

					PELMETRAParentRegister.RepositionLabels();
				}
				// The parent is invalidated even when the drop was refused, which wipes the marker
				// drawn during OnDragOver.
				Parent.Invalidate();
			}
		}




		protected override void OnDragLeave(EventArgs e)
		{
			base.OnDragLeave(e);

			// Stopping the timer here means leaving before 500 ms never selects this tab.
			timerDragDropEnter.Stop();

			Parent.Invalidate();
		}

		protected override void OnSelectionChanged(PELMETRABoolSelectedEventArgs e)
		{
			if (e.Selected)
			{
				// The selected tab is 2 pixels taller than the others, 24 against 22. Changing
				// Height raises OnSizeChanged, which re-centres the close button.
				Height = 24;
				lblClose.ImageKeyName = PELMETRAImageNames.TABBEDMDI.CloseActive;
				lblClose.ImageKeyNameMouseOver = PELMETRAImageNames.TABBEDMDI.CloseOver;
				MouseOverColor = SelectedColor;
			}
			else
			{
				Height = 22;
				lblClose.ImageKeyName = PELMETRAImageNames.TABBEDMDI.CloseInActive;
				MouseOverColor = new CALNETEC.Windows.Forms.PELMETRAColorPair(Color.Black, Color.LightGray);
			}

			// The base call comes after the height and images are set, so it sees the final look.
			base.OnSelectionChanged(e);
		}

		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
			// lblClose may be null here, because the back colour can change during
			// InitializeComponent before the close label is created.
			if (lblClose != null)
				lblClose.BackColor = BackColor;
		}

		/// <summary>
		/// Select this label when clicked
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			if ((e.Button == MouseButtons.Left) && (!Selected))
				PELMETRAParentRegister.PELMETRASelectLabel(this, true);
		}
		/// <summary>
		/// Selects the tab if mouse rested
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void timerDragDropEnter_Tick(object sender, EventArgs e)
		{
			timerDragDropEnter.Stop();

			Point tPoint = PELMETRAParentRegister.PointToClient(MousePosition);

			// The timer fires even when the drag has already ended. The tab is selected only if
			// the pointer is still over it, in parent-register coordinates, and the left button is
			// still held.
			if ((Bounds.Contains(tPoint))
				&& (MouseButtons == MouseButtons.Left))
			{
				PELMETRAParentRegister.PELMETRASelectLabel(this, true);
				E2KGUIManager.Events.RaiseGUIEvent(new E2KGUIEventDragDropArgs(Name, "", PELMETRADragDropGUIEventType.SelectedByDragEnter, this));
			}
		}
		/// <summary>
		/// Sets close clicked event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void lblClose_Click(object sender, EventArgs e)
		{
			RaiseCloseClicked(this, EventArgs.Empty);
		}
		/// <summary>
		/// Check for dirty overlay
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			if (IsDirty)
			{
				Image tI = ImageListStatifier.GetEnsuredImage(_dirtyImageKeyPath);
				if (tI != null)
					e.Graphics.DrawImageUnscaled(tI, 16, 0);
			}
		}
		#endregion






		#region -------------------------------------------------------------- Designer Code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// The components container owns timerDragDropEnter, so disposing it stops the timer
			// and releases it.
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.timerDragDropEnter = new System.Windows.Forms.Timer(this.components);
			this.lblClose = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.SuspendLayout();
			// 
			// timerDragDropEnter
			// 
			this.timerDragDropEnter.Interval = 500;
			this.timerDragDropEnter.Tick += new System.EventHandler(this.timerDragDropEnter_Tick);
			// 
			// lblClose
			// 
			this.lblClose.EnableMouseHighLighting = true;
			this.lblClose.ImageKeyName = "TABBEDMDI.CloseActive";
			this.lblClose.Location = new System.Drawing.Point(0, 0);
			this.lblClose.MaximumSize = new System.Drawing.Size(16, 16);
			this.lblClose.Name = "lblClose";
			this.lblClose.Size = new System.Drawing.Size(16, 16);
			this.lblClose.TabIndex = 0;
			this.lblClose.Click += new System.EventHandler(this.lblClose_Click);
			// 
			// PELMETRATabLabel
			// 
			this.AllowDrop = true;
			this.Controls.Add(this.lblClose);
			this.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
			this.Size = new System.Drawing.Size(120, 24);
			this.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.ResumeLayout(false);

		}

		#endregion
	}
}
