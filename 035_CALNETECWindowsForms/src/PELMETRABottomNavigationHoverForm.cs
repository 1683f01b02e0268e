/*
 * A borderless, topmost popup with no taskbar entry that shows one content control under a caption
 * bar with undock and close labels. Callers create it with a name and fixed size, add content
 * through AddContentControl, then place and show it above a screen point with one of the two Show
 * methods. It hides itself when it loses activation unless SuspendHideOnDeactivate is set, and
 * also when the close label is clicked; both paths raise FormHide. Clicking the undock label
 * raises UndockClicked through the overridable OnUndockClicked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;


namespace CALNETEC.Windows.Forms
{

	public class PELMETRABottomNavigationHoverForm : CALNETEC.Windows.Forms.PELMETRABaseForm
	{
		#region Ereignisbehandlung UndockClicked
		/// <summary>
		/// Handlers are kept in the inherited Events list under a per-instance key object instead
		/// of a delegate field; IsHookedUndockClicked reports whether any handler is attached.
		/// </summary>
		public event EventHandler UndockClicked
		{
			add { Events.AddHandler(_eventKeyUndockClicked, value); }
			remove { Events.RemoveHandler(_eventKeyUndockClicked, value); }
		}
		protected bool IsHookedUndockClicked()
		{
			return (Events[_eventKeyUndockClicked] != null);
		}
		private void RaiseUndockClicked(object ySender, EventArgs yArgs)
		{
			EventHandler lHandler = Events[_eventKeyUndockClicked] as EventHandler;
			if (lHandler != null) lHandler(ySender, yArgs);
		}
		private object _eventKeyUndockClicked = new object();
		#endregion

		#region Ereignisbehandlung FormHide
		/// <summary>
		/// Raised right after the form hides itself, either on deactivation or from the close
		/// label.
		/// </summary>
		public event EventHandler FormHide
		{
			add { Events.AddHandler(_eventKeyFormHide, value); }
			remove { Events.RemoveHandler(_eventKeyFormHide, value); }
		}
		protected bool IsHookedFormHide()
		{
			return (Events[_eventKeyFormHide] != null);
		}
		private void RaiseFormHide(object ySender, EventArgs yArgs)
		{
			EventHandler lHandler = Events[_eventKeyFormHide] as EventHandler;
			if (lHandler != null) lHandler(ySender, yArgs);
		}
		private object _eventKeyFormHide = new object();
		#endregion

		#region Hide on deactivate
		/// <summary>
		/// When true, OnDeactivate leaves the form visible and raises no FormHide.
		/// </summary>
		bool _suspendHideOnDeactivate;

		public bool SuspendHideOnDeactivate
		{
			get { return _suspendHideOnDeactivate; }
			set { _suspendHideOnDeactivate = value; }
		}
		#endregion

		#region UndockVisible
		bool _undockVisible;
		/// <summary>
		/// The setter keeps the field and the undock label in step; both start hidden, because the
		/// constructor hides the label and the field defaults to false.
		/// </summary>
		public bool UndockVisible
		{
			get { return _undockVisible; }
			set 
			{
				_undockVisible = value;
				lblUndock.Visible = value;
			}
		}
		#endregion

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panelContents;
		private System.Windows.Forms.Panel panelCaption;
		private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblUndock;
		private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblCaption;

		#region Caption
		private string _caption = "";
		/// <summary>
		/// The setter copies the text into the caption label; the getter returns the stored field,
		/// not the label text.
		/// </summary>
		public string Caption
		{
			get { return _caption; }
			set 
			{
				_caption = value;
				lblCaption.Text = value;
			}
		}
		#endregion
		private System.Windows.Forms.ToolTip toolTip;
		private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblClose;

		/// <summary>
		/// Runs the private constructor first, so the designer layout exists before Name, Text and
		/// Size are applied. The Size given here replaces the designer's 250 x 320 client size, and
		/// Text becomes the designer text plus ": " and the name.
		/// </summary>
		public PELMETRABottomNavigationHoverForm(string yName, Size yFixSize):this()
		{
			this.Name = yName;
			this.Text += ": " + yName;
			this.Size = yFixSize;
		}

		/// <summary>
		/// Private, so every instance comes through the named constructor; the undock label's
		/// visibility, highlighting and image are set here, after the designer code has built it.
		/// </summary>
		private PELMETRABottomNavigationHoverForm()
		{
			//
			// Erforderlich für die Unterstützung des Windows Form-Designers.
			//
			InitializeComponent();
			lblUndock.Visible = false;
			lblUndock.EnableMouseHighLighting = true;
			lblUndock.ImageKeyName = CALNETEC.Windows.Forms.Images.PELMETRAImageNames.DOCKING.UnDockSmall;
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Detaches the first content control before the base disposal, which also disposes
			// child controls, so that control is not disposed along with the form; only index 0 is
			// removed.
			if (panelContents != null && panelContents.Controls.Count > 0)
			{
				panelContents.Controls.RemoveAt(0);
			}
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Centers the form horizontally on the point with its bottom edge 16 pixels above it, then
		/// moves it back inside the working area of the screen holding the point. Example: point
		/// (100, 800), form 250 x 320, working area 0 to 1920: Left = 100 - 125 = -25, so Left
		/// becomes 10; Top = 800 - 16 - 320 = 464. Only the horizontal position is adjusted.
		/// </summary>
		public void ShowCenteredOverScreenLocation(Point yLocation)
		{
			Screen lScreen = Screen.FromPoint(yLocation);

			this.Location = new Point(yLocation.X - this.Width / 2, yLocation.Y - 16 - this.Height);
			if (this.Left < lScreen.WorkingArea.Left)
			{
				this.Left = lScreen.WorkingArea.Left + 10;
			}
			// Checked after the left clamp, so a form wider than the working area ends up aligned
			// 10 pixels inside the right edge.
			if (this.Right > lScreen.WorkingArea.Right)
			{
				this.Left = lScreen.WorkingArea.Right - this.Width - 10; 
			}
			this.Show();
		}

		/// <summary>
		/// Same as the centered variant, but the point gives the left edge. Example: point (1800,
		/// 800), width 250, area right edge 1920: Right = 2050 &gt; 1920, so Left = 1920 - 250 - 10
		/// = 1660.
		/// </summary>
		public void ShowAtScreenLocation(Point yLocation)
		{
			Screen lScreen = Screen.FromPoint(yLocation);

			this.Location = new Point(yLocation.X, yLocation.Y - 16 - this.Height);
			if (this.Left < lScreen.WorkingArea.Left)
			{
				this.Left = lScreen.WorkingArea.Left + 10;
			}
			if (this.Right > lScreen.WorkingArea.Right)
			{
				this.Left = lScreen.WorkingArea.Right - this.Width - 10; 
			}
			this.Show();
		}

		/// <summary>
		/// Fill docking makes the control take the space below the caption panel, and the same
		/// control is returned. ContentControl and Dispose only deal with the first added control.
		/// </summary>
		public Control AddContentControl(Control yControl)
		{
			yControl.Dock = DockStyle.Fill;
			this.panelContents.Controls.Add(yControl);
			return yControl;
		}

		/// <summary>
		/// Returns the first control in the content panel, or null when nothing was added.
		/// </summary>
		public Control ContentControl
		{
			get
			{
				if (panelContents.Controls.Count > 0)
				{
					return panelContents.Controls[0];
				}
				return null;
			}
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed (e);
		}

		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate (e);
			if (_suspendHideOnDeactivate == false)
			{
				this.Hide();
				RaiseFormHide(this, EventArgs.Empty);
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground (e);
			PELMETRAGraphics.DrawRectangle(e.Graphics, Color.Navy, e.ClipRectangle);
		}

		#region Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.panelContents = new System.Windows.Forms.Panel();
			this.panelCaption = new System.Windows.Forms.Panel();
			this.lblCaption = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblUndock = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblClose = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.panelCaption.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelContents
			// 
			this.panelContents.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelContents.Location = new System.Drawing.Point(1, 19);
			this.panelContents.Name = "panelContents";
			this.panelContents.Size = new System.Drawing.Size(248, 300);
			this.panelContents.TabIndex = 0;
			// 
			// panelCaption
			// 
			this.panelCaption.Controls.Add(this.lblCaption);
			this.panelCaption.Controls.Add(this.lblUndock);
			this.panelCaption.Controls.Add(this.lblClose);
			this.panelCaption.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelCaption.Location = new System.Drawing.Point(1, 1);
			this.panelCaption.Name = "panelCaption";
			this.panelCaption.Size = new System.Drawing.Size(248, 18);
			this.panelCaption.TabIndex = 2;
			// 
			// lblCaption
			// 
			this.lblCaption.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblCaption.Location = new System.Drawing.Point(0, 0);
			this.lblCaption.Name = "lblCaption";
			this.lblCaption.Size = new System.Drawing.Size(212, 18);
			this.lblCaption.TabIndex = 3;
			// 
			// lblUndock
			// 
			this.lblUndock.Dock = System.Windows.Forms.DockStyle.Right;
			this.lblUndock.Location = new System.Drawing.Point(212, 0);
			this.lblUndock.Name = "lblUndock";
			this.lblUndock.Size = new System.Drawing.Size(18, 18);
			this.lblUndock.TabIndex = 2;
			this.toolTip.SetToolTip(this.lblUndock, "Popup anheften");
			this.lblUndock.Click += new System.EventHandler(this.lblUndock_Click);
			// 
			// lblClose
			// 
			this.lblClose.BackColor = System.Drawing.Color.Transparent;
			this.lblClose.Dock = System.Windows.Forms.DockStyle.Right;
			this.lblClose.EnableMouseHighLighting = true;
			this.lblClose.ImageKeyName = "FILE.Close";
			this.lblClose.ImageKeyNameMouseOver = "FILE.CloseBig";
			this.lblClose.Location = new System.Drawing.Point(230, 0);
			this.lblClose.Name = "lblClose";
			this.lblClose.Size = new System.Drawing.Size(18, 18);
			this.lblClose.TabIndex = 4;
			this.toolTip.SetToolTip(this.lblClose, "Fenster schließen");
			this.lblClose.Click += new System.EventHandler(this.lblClose_Click);
			// 
			// toolTip
			// 
			this.toolTip.AutomaticDelay = 100;
			// 
			// PELMETRABottomNavigationHoverForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ClientSize = new System.Drawing.Size(250, 320);
			this.Controls.Add(this.panelContents);
			this.Controls.Add(this.panelCaption);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "PELMETRABottomNavigationHoverForm";
			this.Padding = new System.Windows.Forms.Padding(1);
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "PELMETRABottomNavigationHoverForm";
			this.TopMost = true;
			this.panelCaption.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		protected override void OnClick(EventArgs e)
		{
			base.OnClick (e);
			E2KGUIManager.DebugLog.AddIfActive("PELMETRABottomNavigation", 
				"PELMETRANavigatorHoverForm.OnClick"); 
		}

		private void lblUndock_Click(object sender, System.EventArgs e)
		{
			this.OnUndockClicked(e);
		}

		/// <summary>
		/// Same hide-then-raise sequence as OnDeactivate, but it ignores SuspendHideOnDeactivate.
		/// </summary>
		private void lblClose_Click(object sender, System.EventArgs e)
		{
			this.Hide();		
			RaiseFormHide(this, EventArgs.Empty);
		}


		/// <summary>
		/// Derived forms can override this hook; the event's sender is this form, not the label.
		/// </summary>
		protected virtual void OnUndockClicked(EventArgs e)
		{
			RaiseUndockClicked(this, e);
		}
	}
}
