/*
 * Test form that runs as the application's main window, holding a date picker, a data grid and a
 * link label; clicking the link captures the form through ScreenCapture.Control and saves the
 * image as a TIFF file.
 */
namespace CALNETEC.Windows.Forms.Capture.Test
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Windows.Forms;
	using CALNETEC.Windows.Forms.Capture;

	/// <summary>
	/// Zusammenfassung für TestForScreenCapture.
	/// </summary>
	public class TestForScreenCapture : System.Windows.Forms.Form
	{
		private System.Windows.Forms.DateTimePicker dateTimePicker1;
		private System.Windows.Forms.DataGrid dataGrid1;
		private System.Windows.Forms.LinkLabel linkLabel1;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public TestForScreenCapture()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Designer components are released only on explicit disposal, not when called from the
			// finalizer path.
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
			this.dataGrid1 = new System.Windows.Forms.DataGrid();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
			this.SuspendLayout();
			// 
			// dateTimePicker1
			// 
			this.dateTimePicker1.Location = new System.Drawing.Point(136, 72);
			this.dateTimePicker1.Name = "dateTimePicker1";
			this.dateTimePicker1.TabIndex = 0;
			// 
			// dataGrid1
			// 
			this.dataGrid1.DataMember = "";
			this.dataGrid1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGrid1.Location = new System.Drawing.Point(8, 96);
			this.dataGrid1.Name = "dataGrid1";
			this.dataGrid1.TabIndex = 1;
			// 
			// linkLabel1
			// 
			this.linkLabel1.Location = new System.Drawing.Point(224, 240);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.TabIndex = 2;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "linkLabel1";
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// TestForScreenCapture
			// 
			this.ClientSize = new System.Drawing.Size(608, 486);
			this.Controls.Add(this.linkLabel1);
			this.Controls.Add(this.dataGrid1);
			this.Controls.Add(this.dateTimePicker1);
			this.Name = "TestForScreenCapture";
			this.Text = "TestForScreenCapture";
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Der Haupteinstiegspunkt für die Anwendung.
		/// </summary>
		[STAThread]
		public static void Main()
		{
			Application.Run(new TestForScreenCapture());
		}

		private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Captures this form; the returned Bitmap belongs to this handler and is disposed once
			// it has been saved.
			Bitmap b = ScreenCapture.Control(this, true, false);
			// Writes the image to a fixed path, replacing any file already there.
			b.Save("C:\\test.tif", ImageFormat.Tiff);
			b.Dispose();
		}


	}
}
