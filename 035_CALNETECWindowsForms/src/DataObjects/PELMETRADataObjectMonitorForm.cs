/*
 * Shows the open forms in a preview panel, under a top bar that holds a toolbar and a size slider.
 * Other threads add and remove forms through calls that are run on the UI thread. The panel's form
 * info is refreshed on every activation and on every 500 ms timer tick. Once the form has loaded,
 * a user close only hides it; CleanUpAndClose sets a flag so that its Close really closes it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Panels.Dashboard;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.DataObjects
{
    public partial class PELMETRADataObjectMonitorForm : System.Windows.Forms.Form
    {

        /// <summary>
        /// Set at the end of OnLoad; until then OnClosing lets a close go through.
        /// </summary>
        private bool _loaded = false;
        /// <summary>
        /// Set only by CleanUpAndClose, so that OnClosing does not cancel that close.
        /// </summary>
        private bool _cleanup = false;

        public PELMETRADataObjectMonitorForm()
        {
            InitializeComponent();

            // The panel event, slider value and toolbar are set up only when
            // CALNETECRunMode.Active is true.
            if (CALNETECRunMode.Active)
            {
                dbpOpenForms.CurrentNewPanelSizeChanged += new PELMETRAIntSelectedEventHandler(dbpOpenForms_CurrentNewPanelSizeChanged);
                trackBarFormSize.Value = dbpOpenForms.CurrentSizeInPercent;
                dbpOpenForms.PopulateToolStripFromContextMenu(toolStrip);
            }
        }

        /// <summary>
        /// Keeps the slider in step when the panel changes its own item size.
        /// </summary>
        void dbpOpenForms_CurrentNewPanelSizeChanged(object sender, PELMETRAIntSelectedEventArgs e)
        {
            trackBarFormSize.Value =e.Selected;
        }

        protected override void OnActivated(EventArgs e)
        {
            RefreshFormInfos();
        }

        public void RefreshFormInfos()
        {
            dbpOpenForms.RefreshFormInfos();
        }

        public void ShowOnTop()
        {
            // Called from another thread, the method runs itself again on the UI thread through
            // Invoke, which waits until it finishes.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(ShowOnTop));
                return;
            }
            this.Show();
            this.Activate();
        }

        public void CleanUpAndClose()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(CleanUpAndClose));
                return;
            }
            this._cleanup = true;
            this.Close();
        }

        /// <summary>
        /// Also used by UnRegisterForm, since both take a single form.
        /// </summary>
        private delegate void RegisterFormDelegate(System.Windows.Forms.Form yForm);
        public void RegisterForm(System.Windows.Forms.Form yForm)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new RegisterFormDelegate(RegisterForm), yForm);
                return;
            }
            dbpOpenForms.RegisterForm(yForm);
        }

        public void UnRegisterForm(System.Windows.Forms.Form yForm)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new RegisterFormDelegate(UnRegisterForm), yForm);
                return;
            }
            dbpOpenForms.RemoveRegisteredForm(yForm);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (e.KeyCode == Keys.Escape)
            {
                Hide();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The window moves to the first screen that is not the primary one, inset 40 pixels on
            // each side; a 1920x1080 working area gives a 1840x1000 window. With only the primary
            // screen, the designer size and place stay.
            if (System.Windows.Forms.Screen.AllScreens.Length > 0)
            {
                foreach (System.Windows.Forms.Screen yScreen in Screen.AllScreens)
                {
                    if (yScreen != System.Windows.Forms.Screen.PrimaryScreen)
                    {
                        System.Drawing.Rectangle yWorkingArea = yScreen.WorkingArea;
                        this.Left = yWorkingArea.Left + 40;
                        this.Top = yWorkingArea.Top + 40;
                        this.Width = yWorkingArea.Width - 80;
                        this.Height = yWorkingArea.Height - 80;

                        break;
                    }
                }
            }

            this._loaded = true;

        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (this._loaded && !this._cleanup)
            {
                Hide();
                e.Cancel = true;
            }
        }

        private void dbpOpenViewers_DashboardPanelAdded(object sender, PELMETRADashboardPanelEventArgs e)
        {

        }

        private void dbpOpenViewers_DashboardPanelRemoved(object sender, EventArgs e)
        {

        }


        private void trackBar1_Scroll(object sender, EventArgs e)
        {
            Size yMin = dbpOpenForms.DefaultMinimumPanelSize;
            Size yMax = dbpOpenForms.DefaultMaximumPanelSize;
            // Interpolates between minimum and maximum size by the slider value out of 100; with
            // min 100x80, max 300x240 and value 50 this gives 200x160. The multiplication runs
            // before the division, and the integer division truncates the result.
            System.Drawing.Size yPanelSize = new Size(dbpOpenForms.DefaultMinimumPanelSize.Width + (yMax.Width - yMin.Width) * this.trackBarFormSize.Value / 100, dbpOpenForms.DefaultMinimumPanelSize.Height + (yMax.Height - yMin.Height) * this.trackBarFormSize.Value / 100);
            dbpOpenForms.SizeItemsBySize(yPanelSize);
        }

        private void timerReshow_Tick(object sender, EventArgs e)
        {
            RefreshFormInfos();
        }
    }
}
