using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Common
{
	/// <summary>
	/// <para>Bietet direkt benutzbare Methoden zur Anzeige einer Fortschrittsanzeige für einen vollständig ausführenden Prozeß.</para>
	/// <para>Der Dialog wird nun für einen Worker eingesetzt. Wird ein Objekt dieser Klasse dann übergeben, stellt der Prozeß seinen Fortschritt dar.</para>
	/// <para>Benutzung: </para>
	/// <para>Zunächst muß ein Objekt dieser Klasse instantiiert werden. Dann wird entweder</para>
	/// <para>die Methode InitializeProgress aufgerufen oder der Event ProgressInitialize. Im ersten Fall verhält sich der</para>
	/// <para>Fortschrittsdialog nicht modal, im zweiten aber. Danach kann das Instanziieren eines Threads oder das "Sinken" in</para>
	/// <para>eine Prozedur hinein erfolgen. Da kann dann die Methode StepProgress oder der Event ProgressStep aufgerufen werden.</para>
	/// <para>Der Wert 0 erzeugt keine Anzeige. Danach wird die Methode InitializeProgress (NICHT modal) oder der Event ProgressInitialize (modal) aufgerufen und der Prozeß selbst. In der Prozedur des Prozesses</para>
	///	<para>kann dann der Event ProgressStep oder die Methode StepProgress aufgerufen werden. Dies kann z.B. in Schleifen geschehen.</para>
	/// <para>Wichtig: Der Dialog wird nur geschlossen, wenn CurValue gleich MaxValue ist.</para>
	/// </summary>
	public class ProgressDialog : PELMETRAFormBase
	{
		private System.Windows.Forms.ProgressBar ProgressBar;

		/// <summary>
		/// These are public delegate fields, not events. The constructor wires them to the
		/// OnProgress handlers, so invoking them updates this form.
		/// </summary>
		public ProgressInitializeHandler ProgressInitialize;
		public ProgressStepHandler ProgressStep;

		/// <summary>   
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ProgressDialog()
		{
			//
			// Erforderlich für die Unterstützung des Windows Form-Designers
			//
			this.InitializeComponent();
			this.ProgressInitialize += new ProgressInitializeHandler(OnProgressInitialize);
			this.ProgressStep += new ProgressStepHandler(OnProgressStep);
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				// After Dispose both delegate fields are null.
				this.ProgressInitialize = null;
				this.ProgressStep = null;
			}
			base.Dispose(disposing);
		}

		#region Vom Windows Form-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.ProgressBar = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// ProgressBar
			// 
			this.ProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.ProgressBar.Location = new System.Drawing.Point(8, 8);
			this.ProgressBar.Name = "ProgressBar";
			this.ProgressBar.Size = new System.Drawing.Size(408, 23);
			this.ProgressBar.TabIndex = 0;
			// 
			// ProgressDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(424, 40);
			this.ControlBox = false;
			this.Controls.Add(this.ProgressBar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgressDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);

		}
		#endregion


		/// <summary>   
		/// Fortschrittsanzeige im ProgressBar updaten. Falls der Maximalwert erreicht wird, wird dieser Dialog automatisch geschlossen.
		/// <param name="yCurValue">Aktueller Fortschrittsstand</param>
		/// </summary>
		protected virtual void OnProgressStep(int yCurValue)
		{
			// Values below Maximum are shown. Exactly Maximum closes the form without moving the
			// bar. Values above Maximum are ignored. Values below Minimum reach the ProgressBar
			// setter, which throws ArgumentOutOfRangeException.
			if (yCurValue < this.ProgressBar.Maximum)
				this.ProgressBar.Value = yCurValue;
			else if (yCurValue == this.ProgressBar.Maximum)
				this.Close();
		}

		/// <summary>
		/// Initialiserung der Fortschrittsanzeige
		/// <param name="yFormCaption">Überschrift des Forms</param>
		/// <param name="yMinValue">Minimalwert für die ProgressBar</param>
		/// <param name="yMaxValue">Maximalwert für die ProgressBar</param>
		/// </summary>
		protected virtual void OnProgressInitialize(string yFormCaption, int yMinValue, int yMaxValue)
		{
			// If yMinValue equals yMaxValue, the first step with that value closes the dialog at
			// once.
			this.Text = yFormCaption;
			this.ProgressBar.Minimum = yMinValue;
			this.ProgressBar.Maximum = yMaxValue;
			// Set after both bounds, so the bar starts at the new minimum.
			this.ProgressBar.Value = yMinValue;
		}
	}
}
