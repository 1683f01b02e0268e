/*
 * Makes a single ImageList of 8×8 images, read from this class's embedded resource
 * "imageList.ImageStream", available through a read-only property. The list is created inside the
 * private components container, so disposing the provider also disposes the list.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;


namespace CALNETEC.Windows.Forms
{
	public class PlusMinusImageListProvider : System.ComponentModel.Component
	{
		private System.Windows.Forms.ImageList imageList;
		private System.ComponentModel.IContainer components;

		public PlusMinusImageListProvider(System.ComponentModel.IContainer container)
		{
			// Adding the provider to the given container means it is disposed when that container
			// is disposed.
			container.Add(this);
			InitializeComponent();
		}

		public PlusMinusImageListProvider()
		{
			InitializeComponent();
		}
 
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			ResourceManager resources = new ResourceManager(typeof(PlusMinusImageListProvider));
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			// 
			// imageList
			// 
			this.imageList.ImageSize = new System.Drawing.Size(8, 8);
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer) (resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;

		}
		#endregion

		public System.Windows.Forms.ImageList ImageList
		{
			// Returns the same instance on every call; the provider owns it, so callers should not
			// dispose it.
			get{return imageList;}
		}
	}



}
