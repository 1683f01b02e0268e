/*
 * Shows the connection control in a fixed dialog with OK and Cancel buttons that close it with the
 * matching DialogResult. ConnectionData passes straight through to the control. The form always
 * subscribes to the control's check event, so a test runs through the form's handler, which raises
 * CheckSqlServerConnectionDataEvent or, with no subscriber, calls CheckConnectionEx itself.
 */
namespace CALNETEC.Common.SQL
{
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using CALNETEC.Common.Exceptions;

	/// <summary>
	/// Zusammenfassung für SqlServerConnectionDataForm.
	/// </summary>
	public class SqlServerConnectionDataForm : PELMETRAFormBase
	{
		private SqlServerConnectionDataControl myControl;
		private Button OK;
		private Button abbrechen;
		public event SqlServerConnectionDataCheckDelegate CheckSqlServerConnectionDataEvent;

		/// <summary>
		/// Erstellt ein neues SqlServerConnectionDataForm.
		/// </summary>
		public SqlServerConnectionDataForm()
		{
			InitializeComponent();
			// Because of this subscription the control never uses its own fallback; every test
			// goes through myControl_CheckConnectionDataEvent.
			myControl.CheckConnectionDataEvent += new CALNETEC.Common.SQL.SqlServerConnectionDataCheckDelegate(myControl_CheckConnectionDataEvent);
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.myControl = new SqlServerConnectionDataControl();
			this.OK = new System.Windows.Forms.Button();
			this.abbrechen = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// myControl
			// 
			this.myControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.myControl.Location = new System.Drawing.Point(0, 0);
			this.myControl.Name = "myControl";
			this.myControl.Size = new System.Drawing.Size(426, 128);
			this.myControl.TabIndex = 0;
			// 
			// OK
			// 
			this.OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.OK.Location = new System.Drawing.Point(234, 136);
			this.OK.Name = "OK";
			this.OK.Size = new System.Drawing.Size(88, 23);
			this.OK.TabIndex = 1;
			this.OK.Text = "OK";
			// 
			// abbrechen
			// 
			this.abbrechen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.abbrechen.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.abbrechen.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.abbrechen.Location = new System.Drawing.Point(330, 136);
			this.abbrechen.Name = "abbrechen";
			this.abbrechen.Size = new System.Drawing.Size(88, 23);
			this.abbrechen.TabIndex = 2;
			this.abbrechen.Text = "Abbrechen";
			// 
			// SqlServerConnectionDataForm
			// 
			this.AcceptButton = this.OK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.CancelButton = this.abbrechen;
			this.ClientSize = new System.Drawing.Size(426, 168);
			this.ControlBox = false;
			this.Controls.Add(this.abbrechen);
			this.Controls.Add(this.OK);
			this.Controls.Add(this.myControl);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(432, 200);
			this.Name = "SqlServerConnectionDataForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "SQL Server Verbindungsparameter";
			this.ResumeLayout(false);

		}
		#endregion

		public SqlServerConnectionData ConnectionData
		{
			get { return myControl.ConnectionData; }
			// Setting rebinds the control's fields to the new object.
			set { myControl.ConnectionData = value; }
		}

		private CheckConnectionResult myControl_CheckConnectionDataEvent(SqlServerConnectionData yConnectionData, ExceptionListener yListener)
		{
			// With no subscriber this matches the control's own fallback, so the outcome is the
			// same as an unwrapped control.
			if (CheckSqlServerConnectionDataEvent != null)
				return CheckSqlServerConnectionDataEvent(yConnectionData, yListener);
			else
				return yConnectionData.CheckConnectionEx(yListener);
		}
	}
}
