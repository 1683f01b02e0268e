/*
 * Hosts a web browser control above a status strip, in a form that can report its navigation
 * history. Every constructor lays out the controls first. Only when CALNETECRunMode is active does
 * it set the icon, add a URL label and subscribe to AfterNavigate, so each completed navigation
 * writes its URL into that label. The caption constructor stores a start URL through
 * SetCaptionImageURL, and OnShown navigates to it once the form is displayed. PELMETRACanGoBack
 * and PELMETRACanGoForward expose the browser's history, which the ribbon reads to enable its back
 * and forward buttons.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.StatusStrips;

namespace CALNETEC.Windows.Forms.WebBrowser
{
	public class PELMETRAFormBrowser : PELMETRAFormWithManagedState, IE2KFormEditBase, IE2KBrowserForm
	{
		internal PELMETRAWebBrowserControl ctlBrowser;

		private PELMETRAStatusStripLabel tslURL;

		private IContainer components;

		private PELMETRAStatusStrip ssBrowser;

		private string _startURL = "";

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string CurrentURL
		{
			get
			{
				if (ctlBrowser != null)
				{
					// Returns only the path part of the current address, without scheme, host or
					// query.
					return ctlBrowser.NativeUrl.AbsolutePath;
				}
				return "";
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SkipApplicationDoEvents
		{
			[DebuggerStepThrough]
			get
			{
				// Forwards straight to the browser control, which InitializeComponent creates on
				// every constructor path.
				return ctlBrowser.SkipApplicationDoEvents;
			}
			[DebuggerStepThrough]
			set
			{
				ctlBrowser.SkipApplicationDoEvents = value;
			}
		}

		public void PELMETRANavigate(string yURL)
		{
			// Every navigation starts from a cleared control, including the initial one triggered
			// from OnShown.
			ctlBrowser.Clear();
			ctlBrowser.Navigate(yURL);
		}

		public PELMETRAFormBrowser()
			: base()
		{
			InitializeComponent();
			if (CALNETECRunMode.Active)
			{
				Icon = ImageListStatifier.GetEnsuredIcon(PELMETRAImageNames.COMMON.WebSearch);
				// tslURL exists only in run mode. The AfterNavigate handler that writes to it is
				// subscribed in the same branch, so the handler never finds the label unset.
				tslURL = ssBrowser.AddLabel("URL", "", 0, "", "URL", "Derzeit angezeigte Dokument-URL(Dateipfad)", PELMETRAStatusStripAlignment.Spring, PELMETRABorderStyle.None);
				ctlBrowser.AfterNavigate += new WebBrowserAfterNavigateHandler(ctlBrowser_AfterNavigate);
			}
		}

		public PELMETRAFormBrowser(string yURL)
			: this("", "", yURL)
		{
		}

		public PELMETRAFormBrowser(string yCaption, string yImageKeyPath, string yURL)
			: this()
		{
			SetCaptionImageURL(yCaption, yImageKeyPath, yURL);
		}

		public void SetCaptionImageURL(string yCaption, string yImageKeyPath, string yURL)
		{
			string text = "";
			// The caption takes precedence over the URL. For example, an empty caption with URL
			// "start.html" gives the title "CALNETEC Web-Browser: start.html", and when both are
			// empty only the prefix remains.
			if (yCaption != "")
			{
				text = yCaption;
			}
			else if (yURL != "")
			{
				text = yURL;
			}
			text = "CALNETEC Web-Browser: " + text;
			Text = text;
			if (yImageKeyPath != "")
			{
				Icon = ImageListStatifier.GetEnsuredIcon(yImageKeyPath);
			}
			else
			{
				Icon = ImageListStatifier.GetEnsuredIcon(PELMETRAImageNames.COMMON.WebSearch);
			}
			// The URL is only stored here; navigation happens in OnShown. Calling this method
			// after the form is shown changes the title and icon but does not navigate.
			_startURL = yURL;
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			PELMETRANavigate(_startURL);
		}

		private void ctlBrowser_AfterNavigate(object sender, WebBrowserAfterNavigateEventArgs e)
		{
			tslURL.Text = e.URL;
		}

		public bool PELMETRACanGoBack => ctlBrowser?.CanGoBack ?? false;

		public bool PELMETRACanGoForward => ctlBrowser?.CanGoForward ?? false;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				// components owns the status strip, which was created with it. The browser control
				// is a child control, so the form disposes it through its Controls collection.
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Docks the browser to fill the window and the 22-pixel status strip to the bottom of a
		/// 784×561 client area, with a minimum form size of 800×600.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			ctlBrowser = new PELMETRAWebBrowserControl();
			ssBrowser = new PELMETRAStatusStrip(components);
			SuspendLayout();
			ctlBrowser.BorderStyle = BorderStyle.Fixed3D;
			ctlBrowser.Dock = DockStyle.Fill;
			ctlBrowser.Location = new Point(0, 0);
			ctlBrowser.MinimumSize = new Size(20, 20);
			ctlBrowser.Name = "ctlBrowser";
			ctlBrowser.Size = new Size(784, 539);
			ctlBrowser.TabIndex = 2;
			ssBrowser.Dock = DockStyle.Bottom;
			ssBrowser.Location = new Point(0, 539);
			ssBrowser.Name = "ssBrowser";
			ssBrowser.Padding = new Padding(1, 1, 8, 1);
			ssBrowser.Size = new Size(784, 22);
			ssBrowser.TabIndex = 3;
			AutoScaleDimensions = new SizeF(96f, 96f);
			ClientSize = new Size(784, 561);
			Controls.Add(ctlBrowser);
			Controls.Add(ssBrowser);
			MinimumSize = new Size(800, 600);
			Name = "PELMETRAFormBrowser";
			Text = "PELMETRAFormBrowser";
			ResumeLayout(false);
		}
	}
}
