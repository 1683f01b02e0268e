/*
 * A flow panel that lays out the ribbon's tab head labels in a row and paints behind them. A
 * layout set refresh takes colours from the current ribbon set and passes the refresh on to each
 * label. Painting draws the panel's bottom line first. Each visible head then gets a filled
 * background. The selected head is framed on left, top and right, and its bottom line is
 * overpainted in its own fill colour so it opens into the bar area below.
 */
using System.Windows.Forms;
using System.Drawing;

namespace CALNETEC.Windows.Forms.Ribbons
{
    public class PELMETRARibbonTabHeadsPanel : FlowLayoutPanel, IE2KGUILayoutSetAwareControl
    {
        #region Properties

        private Color _normalBackColor = SystemColors.Control;
        private Color _bottomLineColor = Color.Red;
        private PELMETRAColorPair _selectedTabColor = PELMETRAColorPair.Empty;
        private PELMETRAColorPair _normalTabColor = PELMETRAColorPair.Empty;
        private PELMETRAColorPair _mouseOverTabColor = PELMETRAColorPair.Empty;
        public PELMETRARibbonTabHeadLabel _LastselectedSet = null;
        public PELMETRARibbonTabHeadLabel _LastselectedDrawn = null;
		private string _lastAppliedGUILayoutSet = "<none>";
		#endregion Properties

        public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            OnPELMETRAApplyGUILayoutSet(yRefreshType);
        }

        /// <summary>
        /// Uses the same check as the band: work happens only on a set name change or a
        /// LayoutChangedEvent. Calls from other threads are marshalled to the UI thread first.
        /// </summary>
        protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            if (InvokeRequired)
            {
                Invoke(new PELMETRAApplyGUILayoutSetDelegate(OnPELMETRAApplyGUILayoutSet), new object[] { yRefreshType });
            }
            else
            {
                E2KGUIManager.DebugLog.AddIfActive("E2KGUILayout", "TabHeadsPanel[{0}].OnPELMETRAApplyGUILayoutSet({1})", Name, yRefreshType.ToString());
                if (_lastAppliedGUILayoutSet != E2KGUILayout.CurrentSetName || yRefreshType == E2KGUILayoutSetAwareType.LayoutChangedEvent)
                {
					_lastAppliedGUILayoutSet = E2KGUILayout.CurrentSetName;
					E2KGUILayoutSet.PELMETRARibbonLayoutSet tmpRibbon = E2KGUILayout.CurrentSet.Ribbon;
                    tmpRibbon.TabHead.ApplyToControl(this);
                    _normalBackColor = tmpRibbon.TabHead.Normal.BackColor;
                    _bottomLineColor = tmpRibbon.TabHead.Borders;
                    _selectedTabColor = tmpRibbon.TabHead.Labels.Selected;
                    _normalTabColor = tmpRibbon.TabHead.Labels.Normal;
                    _mouseOverTabColor = tmpRibbon.TabHead.Labels.MouseOver;
                    // Each child is cast to PELMETRARibbonTabHeadLabel, so the panel is expected
                    // to hold nothing but head labels.
                    foreach (Control tmpControl in Controls)
                    {
                        ((PELMETRARibbonTabHeadLabel)tmpControl).PELMETRAApplyGUILayoutSet(yRefreshType);
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            try
            {
                // Writes the stack trace of the dispose call to the debug log after base disposal;
                // any exception from logging is swallowed.
                E2KGUIManager.DebugLog.AddIfActive("PELMETRARibbons", "TabHeadsPanel.Dispose\r\n{0}", CALNETEC.Common.Exceptions.ExceptionInfo.GetStackTrace());
            }
            catch
            {//just a spare log entry to gather/collect stacktraces (see which Dispose is caused or started the process;-)
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Draw the TabHeadPanel:
            RenderTabHeadsPanel(this, e.Graphics);
        }

        private void RenderTabHeadsPanel(PELMETRARibbonTabHeadsPanel yPanelTabHeads, System.Drawing.Graphics yGraphics)
        {
            Rectangle yPanelTabHeadsRect = yPanelTabHeads.ClientRectangle;

            PELMETRAGraphics.PELMETRADrawLineBottom(yGraphics, _bottomLineColor, yPanelTabHeadsRect);
            foreach (PELMETRARibbonTabHeadLabel yCurrentTabHead in yPanelTabHeads.Controls)
            {
                if (yCurrentTabHead.Visible)
                {
                    Rectangle yCurrentTabHeadRect = yCurrentTabHead.Bounds;
                    // Example: a head at X=84 with width 56 gets a rectangle from 83 with width
                    // 58, so its frame lies just outside the label.
                    yCurrentTabHeadRect.X -= 1;
                    yCurrentTabHeadRect.Width += 2;
                    yCurrentTabHeadRect.Y = yPanelTabHeads.Top;
                    // Spans the panel height minus one; with a 23-pixel panel the rectangle is 22
                    // high.
                    yCurrentTabHeadRect.Height = yPanelTabHeads.Height - 1;

                    if (yCurrentTabHead.Selected && yCurrentTabHead.Visible)
                    {
                        // The fill covers the tab, and the next line repaints the bottom edge in
                        // the same colour, hiding the panel's bottom line under the selected tab.
                        PELMETRAGraphics.FillRectangle(yGraphics, _selectedTabColor.BackColor, yCurrentTabHeadRect);
                        //Fill "break" Line below tab
                        PELMETRAGraphics.PELMETRADrawLineBottom(yGraphics, _selectedTabColor.BackColor, yCurrentTabHeadRect);
                        //Frame
                        PELMETRAGraphics.PELMETRADrawLineLeft(yGraphics, _bottomLineColor, yCurrentTabHeadRect);
                        PELMETRAGraphics.PELMETRADrawLineTop(yGraphics, _bottomLineColor, yCurrentTabHeadRect);
                        PELMETRAGraphics.PELMETRADrawLineRight(yGraphics, _bottomLineColor, yCurrentTabHeadRect);
                    }
                    else
                    {
                        // Unselected tabs end one pixel higher, so the bottom line drawn first
                        // stays visible below them.
                        yCurrentTabHeadRect.Height -= 1;
                        if (yCurrentTabHead.IsMouseOver)
                        {
                            PELMETRAGraphics.FillRectangle(yGraphics, _mouseOverTabColor.BackColor, yCurrentTabHeadRect);
                        }
                        else
                        {
                            PELMETRAGraphics.FillRectangle(yGraphics, _normalBackColor, yCurrentTabHeadRect);
                        }
                    }
                }
            }
        }
    }
}
