using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.AdminClient.Client
{
	/// <summary>
	/// Base window that gives every derived window the product icon.
	/// </summary>
	public class FormWithCALNETECIcon : CALNETEC.Windows.Forms.FormBase
	{
		private System.ComponentModel.IContainer components;

		public FormWithCALNETECIcon()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// A derived class can still replace this icon, because its constructor body runs after
			// this one.
			Icon = CALNETEC.AdminClient.Client.Properties.Resources.CALNETEC;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components=new System.ComponentModel.Container();
			this.Text="FormWithIcon";
		}
		#endregion
	}
}
