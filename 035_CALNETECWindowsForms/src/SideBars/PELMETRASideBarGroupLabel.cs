/*
 * A rotating label that stands for one side-bar group and acts as both drag source and drop
 * target. Holding the left button and moving more than 4 pixels starts a Move drag that carries
 * this label's side bar and group. Hovering other data over the label starts a timer that
 * activates the group after the set delay. Dropping a group reorders it within the same side bar
 * or moves it from another side bar with the same group set name. Dropping docking content onto a
 * system side bar turns it into new groups. Every drag step needs both _sideBar and _sideBarGroup
 * to be set.
 */
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Controls.Docking;
using CALNETEC.Windows.Forms.Labels;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.SideBars
{
	public class PELMETRASideBarGroupLabel : PELMETRARotatingLabel
	{
		/// <summary>
		/// Delay in milliseconds before a hovered group is activated; it is copied into the timer's
		/// Interval on each OnDragEnter, so a change takes effect from the next drag enter.
		/// </summary>
		private int _dragOverSelectIntervall = 250;
		/// <summary>
		/// Client position of the last mouse press, the origin for the drag threshold in
		/// OnMouseMove.
		/// </summary>
		private Point _lastMouse = Point.Empty;
		private Timer timerDragDropEnter;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Only the two-argument constructor sets these two fields; while either is null, the drag
		/// and drop handlers do nothing beyond stopping the timer and repainting.
		/// </summary>
		private PELMETRASideBar _sideBar;
		private PELMETRASideBarGroupPanel _sideBarGroup;


		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(250)]
		[Category("PELMETRASideBarGroupLabel")]
		public int DragOverSelectIntervall
		{
			get { return _dragOverSelectIntervall; }
			set { _dragOverSelectIntervall = value; }
		}


		/// <summary>
		/// Chains to the parameterless constructor first, so the timer exists and AllowDrop is set
		/// before the group's Name, Caption and ImageKeyName are copied; a null ySideBarGroup
		/// throws here.
		/// </summary>
		public PELMETRASideBarGroupLabel(PELMETRASideBar ySideBar, PELMETRASideBarGroupPanel ySideBarGroup) : this()
		{
			_sideBar = ySideBar;
			_sideBarGroup = ySideBarGroup;
			EnableMouseHighLighting = true;
			AutoLenght = true;
			TextAlign = ContentAlignment.MiddleLeft;
			Height = 100;
			Height = 100;
			Name = _sideBarGroup.Name;
			Text = _sideBarGroup.Caption;
			ImageKeyName = _sideBarGroup.ImageKeyName;
			ToolTipText = "";
		}

		public PELMETRASideBarGroupLabel()
		{
			this.InitializeComponent();
			this.AllowDrop = true;
		}

		#region "Designer generierter Code"

		//für Containerunterstützung erforderlich
		//Hinweis: Die folgende Prozedur ist für den Windows Form-Designer erforderlich
		//Der Windows Form-Designer setzt die Methode möglicherweise unter Verwendung des Windows Form-Designers voraus
		//Sie können sie nicht mithilfe des Code-Editors abändern.
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.timerDragDropEnter = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// timerDragDropEnter
			// 
			this.timerDragDropEnter.Interval = 250;
			this.timerDragDropEnter.Tick += new System.EventHandler(this.timerDragDropEnter_Tick);
			this.ResumeLayout(false);

		}

		#endregion

		/// <summary>
		/// The timer is released through components; the references are cleared afterwards so a
		/// late tick finds them null and does nothing.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);

			this._sideBar = null;
			this._sideBarGroup = null;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			_lastMouse = e.Location;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			if (this._sideBar != null &&
				this._sideBarGroup != null &&
				e.Button == MouseButtons.Left)
			{
				// Threshold example: a press at (10,10) then a move to (15,10) gives dx 5 > 4 and
				// starts the drag, while (14,10) does not.
				if (Math.Abs(e.X - _lastMouse.X) > 4 ||
					Math.Abs(e.Y - _lastMouse.Y) > 4)
				{
					// DoDragDrop runs a modal drag loop and returns only when the drag ends.
					DoDragDrop(new PELMETRASideBarDragDropDescriptor(_sideBar, _sideBarGroup), DragDropEffects.Move);
				}
			}
		}

		private void timerDragDropEnter_Tick(object sender, System.EventArgs e)
		{
			// Stopping first makes each drag enter activate the group at most once.
			timerDragDropEnter.Stop();
			if (this._sideBar != null &&
				this._sideBarGroup != null)
			{
				this._sideBar.PELMETRAActivateGroup(_sideBarGroup);
			}
		}

		protected override void OnDragEnter(DragEventArgs e)
		{
			base.OnDragEnter(e);
			try
			{
				// Only data that is neither a side-bar group nor a docking descriptor starts the
				// hover timer, so dragging groups or docking windows never switches the active
				// group.
				if (this._sideBar != null &&
					this._sideBarGroup != null &&
					!e.Data.PELMETRAGetDataPresent(typeof(PELMETRASideBarDragDropDescriptor)) &&
					!e.Data.PELMETRAGetDataPresent(typeof(PELMETRADockingDragDropDescriptor))
					)
				{
					e.Effect = DragDropEffects.Copy;
					timerDragDropEnter.Interval = DragOverSelectIntervall;
					timerDragDropEnter.Start();
				}
			}
			catch (Exception ex)
			{
				// Errors are logged and swallowed so the drag operation itself goes on.
				DebugLogE.WriteLine(new ExceptionInfo(ex));
			}
		}

		protected override void OnDragLeave(EventArgs e)
		{
			base.OnDragLeave(e);
			// Leaving before the interval elapses cancels the pending activation.
			this.timerDragDropEnter.Stop();
			Parent.Invalidate();
		}

		protected override void OnDragOver(DragEventArgs e)
		{
			base.OnDragOver(e);
			try
			{
				// The effect starts as None and only the cases below allow a drop.
				e.Effect = DragDropEffects.None;
				if (this._sideBar != null &&
					this._sideBarGroup != null)
				{
					if (e.Data.PELMETRAGetDataPresent(typeof(PELMETRASideBarDragDropDescriptor)))
					{
						var data = e.Data.GetData(typeof(PELMETRASideBarDragDropDescriptor)) as PELMETRASideBarDragDropDescriptor;
						if (data != null)
						{
							// Within the same side bar a move is offered only onto a different
							// group; dropping a group on its own label gives None.
							if (this._sideBar == data.SideBar)
							{
								if (this._sideBarGroup != data.SideBarGroup)
								{
									// Masking with AllowedEffect yields None when the source does
									// not permit Move.
									e.Effect = e.AllowedEffect & DragDropEffects.Move;
								}
							}
							else if (this._sideBar.GroupDefinitions.GroupSetName == data.SideBar.GroupDefinitions.GroupSetName)
							{
								e.Effect = e.AllowedEffect & DragDropEffects.Move;
							}


						}
					}
					else if (e.Data.PELMETRAGetDataPresent(typeof(PELMETRADockingDragDropDescriptor)))
					{
						var data = e.Data.GetData(typeof(PELMETRADockingDragDropDescriptor)) as PELMETRADockingDragDropDescriptor;
						if (data != null)
						{
							e.Effect = e.AllowedEffect & DragDropEffects.Move;
						}
					}
					else
					{
						// Other data gets Copy to match OnDragEnter; OnDragDrop ignores it, so it
						// only serves hover activation.
						e.Effect = DragDropEffects.Copy;
					}
				}
			}
			catch (Exception ex)
			{
				DebugLogE.WriteLine(new ExceptionInfo(ex));
			}
		}

		protected override void OnDragDrop(DragEventArgs e)
		{
			base.OnDragDrop(e);
			try
			{
				{
					if (this._sideBar != null &&
						this._sideBarGroup != null)
					{
						if (e.Data.PELMETRAGetDataPresent(typeof(PELMETRASideBarDragDropDescriptor)))
						{
							var data = e.Data.GetData(typeof(PELMETRASideBarDragDropDescriptor)) as PELMETRASideBarDragDropDescriptor;
							if (data != null)
							{
								if (this._sideBar == data.SideBar)
								{
									// A reorder within one side bar is followed by a refresh of
									// panel state and a write of the group settings.
									this._sideBar.PELMETRAMoveGroupBefore(this._sideBarGroup, data.SideBarGroup);
									this._sideBar.HandlePanelStateChanged();
									this._sideBar.WriteAllSideBarGroupSettings();
								}
								else if (this._sideBar.GroupDefinitions.GroupSetName == data.SideBar.GroupDefinitions.GroupSetName)
								{
									// The group is first inserted here and then removed from the
									// source side bar by name, and each side bar persists its own
									// settings.
									this._sideBar.PELMETRAInsertGroup(this._sideBarGroup, data.SideBarGroup);
									this._sideBar.HandlePanelStateChanged();
									this._sideBar.WriteAllSideBarGroupSettings();
									data.SideBar.PELMETRARemoveGroup(data.SideBarGroup.Name);
									data.SideBar.HandlePanelStateChanged();
									data.SideBar.WriteAllSideBarGroupSettings();
								}
							}
						}
						else if (e.Data.PELMETRAGetDataPresent(typeof(PELMETRADockingDragDropDescriptor)))
						{
							var data = e.Data.GetData(typeof(PELMETRADockingDragDropDescriptor)) as PELMETRADockingDragDropDescriptor;
							// Docking content is taken only when this side bar is a system side
							// bar.
							if (data != null && this._sideBar.IsSystemSideBar)
							{
								// A single tab becomes one new group; otherwise every content
								// control of the container becomes a group, and the emptied
								// container is then detached from its parent and disposed.
								if (data.TabLabel != null)
								{

									var a = new PELMETRASideBarGroupPanel(data.TabLabel.TabbedControl, false, false, ContentAlignment.MiddleLeft);
									this._sideBar.PELMETRAInsertGroup(this._sideBarGroup, a);

									this._sideBar.HandlePanelStateChanged();
									this._sideBar.WriteAllSideBarGroupSettings();
								}
								else
								{
									foreach (var tw in data.Container.ContentControls)
									{
										var a = new PELMETRASideBarGroupPanel(tw, false, false, ContentAlignment.MiddleLeft);
										this._sideBar.PELMETRAInsertGroup(this._sideBarGroup, a);
										this._sideBar.HandlePanelStateChanged();
										this._sideBar.WriteAllSideBarGroupSettings();
									}
									data.Container.Parent.Controls.Remove(data.Container);
									data.Container.Dispose();
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				DebugLogE.WriteLine(new ExceptionInfo(ex));
			}
		}
	}
}
