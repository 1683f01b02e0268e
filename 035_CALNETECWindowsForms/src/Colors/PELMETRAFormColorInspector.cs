/*
 * A tool window that samples the screen pixel under the mouse on each timer tick and lists its
 * colour in several formats. For the control under the cursor, it also lists the control and each
 * of its parents with their fore, back and state colours. Holding Ctrl copies the colour's code to
 * the clipboard and appends it to a history list shown below the details. While Scroll Lock is on,
 * or while the cursor is over the window itself, the list is left as it is so it can be read.
 * Polling starts when the window is shown.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Previews;
using CALNETEC.Windows.Forms.ToolWindows;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.ClipBoard;

namespace CALNETEC.Windows.Forms.Colors
{

    public class PELMETRAFormColorInspector : PELMETRAFormToolWindow
    {
        private System.ComponentModel.IContainer components;
        private PELMETRALabel lblScrollLock;
        private Timer timerInfo;
        private PELMETRAPreviewTreeListViewControl tvwInfos;
        private PELMETRALabel lblClipboard;
        private PELMETRAPreviewTreeListViewControl tvwClipboard;
        private Splitter splitter1;
        private PELMETRALabel lblCloseClipboard;

        /// <summary>
        /// FormsWatchDog either shows a new window of this type or activates the one already open.
        /// </summary>
        internal static void ShowSingleInstanceUsingFormsWatchDog()
        {
            E2KGUIManager.FormsWatchDog.PELMETRAShowOrActivate<PELMETRAFormColorInspector>();
        }

        Color _lastcolor = Color.Empty;
        /// <summary>
        /// The colour most recently copied with Ctrl. Holding Ctrl over one pixel therefore copies
        /// it once, not on every tick. Moving A to B and back to A copies A again.
        /// </summary>
        Color _lastclipcolor = Color.Empty;
        public PELMETRAFormColorInspector():base()
        {
            InitializeComponent();

            // The header label and the clipboard-list setup happen only when
            // CALNETECRunMode.Active is true.
            if (CALNETECRunMode.Active)
            {
                this.UseInactiveColor = true;

                this.TopMost = true;
                // The SCRL label sits at the right of the header; the timer shows it only while
                // Scroll Lock is on.
                lblScrollLock = this.PanelHeader.PELMETRAAddLabel("SCRL", "SCRL", "", "",  PELMETRALabelStripAlignment.Right, PELMETRALabelStripDisplayStyle.ImageAndText);
                lblScrollLock.AutoWidthRespectImage = false;
                lblScrollLock.TextAlign = ContentAlignment.MiddleCenter;
                lblScrollLock.Width = 40;
                lblScrollLock.BorderMargin = new Padding(2);
                lblScrollLock.Borders = PELMETRABorderStyle.All;


            
            
                lblCloseClipboard.NormalColor = new PELMETRAColorPair(Color.Empty, Color.White);
                lblCloseClipboard.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                // Puts the close button 2 pixels from the top right corner of the clipboard list:
                // with width 467 its x is 449, and the anchor keeps it there on resize.
                lblCloseClipboard.Location = new Point(tvwClipboard.Width - 16-2, 2);
                // Adding it to the list's Controls moves it off the form, so it scrolls and hides
                // together with the list.
                tvwClipboard.Controls.Add(lblCloseClipboard);
                lblCloseClipboard.BringToFront();


                tvwClipboard.PELMETRAContextMenu.biDelete.Possible = true;
                tvwClipboard.PELMETRAContextMenu.biRename.Possible = true;

            }
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            // The clipboard hint label is enabled only while this window is active.
            lblClipboard.Enabled = true;
        }
        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            lblClipboard.Enabled = false;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The timer is started here rather than in the constructor, so sampling only begins
            // once the window is on screen.
            timerInfo.Start();
        }

        private void timerInfo_Tick(object sender, EventArgs e)
        {
            // Scroll Lock freezes the display: when it is on, the tick only updates the SCRL
            // label.
            var yScrlLock = Control.IsKeyLocked(Keys.Scroll);
            lblScrollLock.Visible = yScrlLock;
            if (!yScrlLock)
            {

                try
                {
                    // Bounds of a top-level form are in screen coordinates, so this is true
                    // whenever the cursor is outside the inspector.
                    if (!Bounds.Contains(Cursor.Position))
                    {
                        // The details list is rebuilt from scratch on every tick.
                        tvwInfos.PELMETRAClearList();


                        Cursor.Current = Cursors.Cross;
                        Point p = Cursor.Position;
                        Color c = p.GetColorAt();
                        _lastcolor = c;

                        Control yCtrlAt = null;
                        var yPoint = Point.Empty;

                        // Control.FromHandle returns null for windows that are not .NET controls
                        // of this process, so the parent chain below is only listed for this
                        // application's controls.
                        var xPtr = PELMETRAControlHelpers.WindowFromPoint(p);
                        if (xPtr != IntPtr.Zero)
                        {
                            yCtrlAt = Control.FromHandle(xPtr);
                            if (yCtrlAt != null && yCtrlAt.IsHandleCreated)
                            {
                                // Client coordinates for the root row's caption; the point stays
                                // (0,0) when no control was found.
                                yPoint = yCtrlAt.PointToClientThreadSafe(p);
                            }
                        }

                        PELMETRACaption = $@"Colorinspektor Absolut: {p.ToString()}";

                        // Requires both the Ctrl key and a colour different from the last copy.
                        if (Control.ModifierKeys.HasFlag(Keys.Control) && _lastclipcolor != c)
                        {
                            PELMETRAClipBoard.SetText(c.FmtRGB4Coding());

                            lblClipboard.Text = c.FmtRGB4Coding();
                            var yItem = tvwClipboard.PELMETRAAddItem("", c.FmtRGB4Coding());
                            yItem.SetBackColor(c);

                            // The history list and splitter start hidden and appear with the first
                            // copy.
                            splitter1.Visible = true;
                            tvwClipboard.Visible = true;
                            _lastclipcolor = c;
                        }

                        var yInfo = c.FmtNARGBx();
                        PELMETRAPreviewTreeListViewItem yRootItem;
                        yRootItem = tvwInfos.PELMETRAAddItem("ARGBx: " + yPoint.ToString(), yInfo);
                        yRootItem.SetBackColor(c);
                        // The root row is painted in the sampled colour, with a contrasting text
                        // colour so it stays readable.
                        yRootItem.SetForeColor(c.GetMaximumLuminanceContrastColor());
                        tvwInfos.PELMETRAAddItem("Name:", c.TryGetKnownColor().FmtNameFull(""));

                        tvwInfos.PELMETRAAddItem("ARGB:", c.FmtARGB());
                        tvwInfos.PELMETRAAddItem("HSB:", c.FmtHSB());


                        // Walks from the control under the cursor up through Parent to its
                        // top-level form, adding one root row per control.
                        while (yCtrlAt != null)
                        {
                            var xColor = new PELMETRAColorPair(yCtrlAt.ForeColor, yCtrlAt.BackColor);
                            yRootItem = tvwInfos.PELMETRAAddItem(yCtrlAt.Name, yCtrlAt.GetType().Name);
                            yRootItem.SetBackColor(Color.WhiteSmoke);

                            yRootItem.PELMETRAAddItem("Color", xColor.FmtNARGBx());

                            // More specific types are tested first; the order matters if
                            // PELMETRAPanelSelectable derives from PELMETRAPanel.
                            if (yCtrlAt is PELMETRALabel yLbl)
                            {
                                yRootItem.PELMETRAAddItem("Normal", yLbl.NormalColor.FmtNARGBx()).SetPELMETRAColor(yLbl.NormalColor);
                                yRootItem.PELMETRAAddItem("Over", yLbl.MouseOverColor.FmtNARGBx()).SetPELMETRAColor(yLbl.MouseOverColor);
                                yRootItem.PELMETRAAddItem("Down", yLbl.MouseDownColor.FmtNARGBx()).SetPELMETRAColor(yLbl.MouseDownColor);
                                yRootItem.PELMETRAAddItem("Selected", yLbl.SelectedColor.FmtNARGBx()).SetPELMETRAColor(yLbl.SelectedColor);
                                yRootItem.PELMETRAAddItem("Borders", yLbl.BorderColor.FmtNARGBx()).SetBackColor(yLbl.BorderColor);
                            }
                            else if (yCtrlAt is PELMETRAPanelSelectable ySelPnl)
                            {
                                yRootItem.PELMETRAAddItem("Normal", ySelPnl.NormalColor.FmtNARGBx()).SetPELMETRAColor(ySelPnl.NormalColor);
                                yRootItem.PELMETRAAddItem("Over", ySelPnl.MouseOverColor.FmtNARGBx()).SetPELMETRAColor(ySelPnl.MouseOverColor);
                                yRootItem.PELMETRAAddItem("Down", ySelPnl.MouseDownColor.FmtNARGBx()).SetPELMETRAColor(ySelPnl.MouseDownColor);
                                yRootItem.PELMETRAAddItem("Selected", ySelPnl.SelectedColor.FmtNARGBx()).SetPELMETRAColor(ySelPnl.SelectedColor);
                                yRootItem.PELMETRAAddItem("Selected", ySelPnl.SelectedOverColor.FmtNARGBx()).SetPELMETRAColor(ySelPnl.SelectedOverColor);
                                yRootItem.PELMETRAAddItem("Borders", ySelPnl.BorderColor.FmtNARGBx()).SetBackColor(ySelPnl.BorderColor);
                            }
                            else if (yCtrlAt is PELMETRAPanel yPnl)
                            {
                                yRootItem.PELMETRAAddItem("Borders", yPnl.BorderColor.FmtNARGBx()).SetBackColor(yPnl.BorderColor);
                            }

                            yCtrlAt = yCtrlAt.Parent;
                        }

                        tvwInfos.PELMETRAExpandAllItems(true, 1000);
                    }
                }
                catch (Exception xEx)
                {
                    // Errors are logged and swallowed so the next tick still runs.
                    CALNETEC.Common.DebugLogE.WriteLine(new ExceptionInfo(xEx));
                }
            }
        }

        private void lblCloseClipboard_Click(object sender, EventArgs e)
        {
            // Hides the history and clears it; the next Ctrl copy shows it again.
            splitter1.Visible = false;
            tvwClipboard.Visible = false;
            tvwClipboard.PELMETRAClearList();
        }

        protected override void Dispose(bool disposing)
        {
            // The container owns the timer, so disposing it also disposes the timer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Creates the child controls. The timer has no Interval set, so it keeps the WinForms
        /// default of 100 ms, and the history list and splitter start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            timerInfo = new Timer(components);
            tvwInfos = new PELMETRAPreviewTreeListViewControl();
            lblClipboard = new PELMETRALabel();
            tvwClipboard = new PELMETRAPreviewTreeListViewControl();
            splitter1 = new Splitter();
            lblCloseClipboard = new PELMETRALabel();
            SuspendLayout();
            
            timerInfo.Tick += timerInfo_Tick;
            
            tvwInfos.Dock = DockStyle.Fill;
            tvwInfos.Location = new Point(4, 23);
            tvwInfos.Name = "tvwInfos";
            tvwInfos.Size = new Size(467, 205);
            tvwInfos.TabIndex = 2;
            
            lblClipboard.Dock = DockStyle.Bottom;
            lblClipboard.Location = new Point(4, 285);
            lblClipboard.Name = "lblClipboard";
            lblClipboard.Padding = new Padding(4, 0, 4, 0);
            lblClipboard.Size = new Size(467, 21);
            lblClipboard.TabIndex = 3;
            lblClipboard.Text = "<Copy to Clipboard:Control-Key>";
            lblClipboard.TextAlign = ContentAlignment.MiddleLeft;
            lblClipboard.UseContextMenuCopyText = true;
            
            tvwClipboard.Dock = DockStyle.Bottom;
            tvwClipboard.Location = new Point(4, 231);
            tvwClipboard.Name = "tvwClipboard";
            tvwClipboard.Size = new Size(467, 54);
            tvwClipboard.TabIndex = 4;
            tvwClipboard.Visible = false;
            
            splitter1.Dock = DockStyle.Bottom;
            splitter1.Location = new Point(4, 228);
            splitter1.Name = "splitter1";
            splitter1.Size = new Size(467, 3);
            splitter1.TabIndex = 5;
            splitter1.TabStop = false;
            splitter1.Visible = false;
            
            lblCloseClipboard.Borders = PELMETRABorderStyle.All;
            lblCloseClipboard.EnableMouseHighLighting = true;
            lblCloseClipboard.ImageKeyName = "DOCKING.DockClose";
            lblCloseClipboard.Location = new Point(441, 238);
            lblCloseClipboard.Name = "lblCloseClipboard";
            lblCloseClipboard.Size = new Size(16, 16);
            lblCloseClipboard.TabIndex = 6;
            lblCloseClipboard.Click += lblCloseClipboard_Click;
            
            AutoScaleDimensions = new SizeF(96f, 96f);
            ClientSize = new Size(475, 310);
            Controls.Add(lblCloseClipboard);
            Controls.Add(tvwInfos);
            Controls.Add(splitter1);
            Controls.Add(tvwClipboard);
            Controls.Add(lblClipboard);
            PELMETRACaption = "ColorInspector";
            PELMETRAIconImageKeyName = "COMMON.Colors";
            FrameColorActive = Color.SteelBlue;
            HeaderBaseColorStyleActive = E2KGUILayoutImageColorStyle.White;
            Name = "PELMETRAFormColorInspector";
            Controls.SetChildIndex(lblClipboard, 0);
            Controls.SetChildIndex(tvwClipboard, 0);
            Controls.SetChildIndex(splitter1, 0);
            Controls.SetChildIndex(tvwInfos, 0);
            Controls.SetChildIndex(lblCloseClipboard, 0);
            ResumeLayout(false);
        }
    }
}
