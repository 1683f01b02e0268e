/*
 * Starts a WinForms window hosting the WebView2 browser control below a top panel with one button;
 * clicking the button sends the control to a fixed URL.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.WebView.Controls.Test
{
    internal class TestForBrowser : Form
    {
        private System.ComponentModel.IContainer components;
        private PELMETRAWebView2BrowserControl pelmeTraWebView2BrowserControl1;
        private Panel panel1;
        private Button Source;

        [STAThread]
        public static void Main()
        {
            // Set before the form and its controls are created.
            CALNETECRunMode.Active = true;
            Application.EnableVisualStyles();
            Application.DoEvents();
            Application.Run(new TestForBrowser());
        }

        public TestForBrowser()
        {
            this.InitializeComponent();
        }

        private void Source_Click(object sender, EventArgs e)
        {
            ExceptionListener listener = null;
            // Navigation is requested with a null listener.
            pelmeTraWebView2BrowserControl1.WV_Navigate("http://www.google.com", listener);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The panel is added after the browser, so it docks first and takes the top 38 pixels; the
        /// Fill-docked browser gets the remaining 800x412.
        /// </summary>
        private void InitializeComponent()
        {
            this.pelmeTraWebView2BrowserControl1 = new PELMETRAWebView2BrowserControl();
            this.panel1 = new Panel();
            this.Source = new Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pelmeTraWebView2BrowserControl1
            // 
            this.pelmeTraWebView2BrowserControl1.Dock = DockStyle.Fill;
            this.pelmeTraWebView2BrowserControl1.Location = new Point(0, 38);
            this.pelmeTraWebView2BrowserControl1.Name = "pelmeTraWebView2BrowserControl1";
            this.pelmeTraWebView2BrowserControl1.Size = new Size(800, 412);
            this.pelmeTraWebView2BrowserControl1.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.Source);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(800, 38);
            this.panel1.TabIndex = 1;
            // 
            // Source
            // 
            this.Source.Location = new Point(12, 12);
            this.Source.Name = "Source";
            this.Source.Size = new Size(75, 23);
            this.Source.TabIndex = 0;
            this.Source.Text = "button1";
            this.Source.UseVisualStyleBackColor = true;
            this.Source.Click += new EventHandler(this.Source_Click);
            // 
            // TestForBrowser
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(800, 450);
            this.Controls.Add(this.pelmeTraWebView2BrowserControl1);
            this.Controls.Add(this.panel1);
            this.Name = "TestForBrowser";
            this.Text = "TestForBrowser";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
