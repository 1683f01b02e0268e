using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace CALNETEC.Windows.Forms {
	internal class ListViewExImageListHolder : System.ComponentModel.Component {
		private ImageList ilSortArrows;

		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public ListViewExImageListHolder() {
			// Erforderlich für die Unterstützung des Windows Forms-Designers
			InitializeComponent();
		}

		/// <summary>
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// Only disposes managed components when called from Dispose(), not from the finalizer.
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		#region Vom Komponenten-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (ListViewExImageListHolder));
			this.ilSortArrows = new System.Windows.Forms.ImageList(this.components);
			// 
			// ilSortArrows
			// 
			this.ilSortArrows.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilSortArrows.ImageStream")));
			this.ilSortArrows.TransparentColor = System.Drawing.Color.Transparent;
			this.ilSortArrows.Images.SetKeyName(0, "96.ico");
		}
		#endregion

		internal ImageList IlSortArrows {
			get {return(this.ilSortArrows);}
		}
	}
}
