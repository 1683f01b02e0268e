/*
 * Holds three image lists built in InitializeComponent, two of them filled from the class's
 * embedded resource streams, and hands only BULLETS to the base store through
 * RegisterInherentImageLists.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms.Images
{
	public class PELMETRAImageListStore64 : CALNETEC.Windows.Forms.Images.PELMETRAImageListStoreBase
	{
		private System.Windows.Forms.ImageList Neu;
		private System.Windows.Forms.ImageList PRINT;
        private System.Windows.Forms.ImageList BULLETS;

        protected override void RegisterInherentImageLists()
        {
            RegisterImageList64("BULLETS", this.BULLETS);
        }


        #region  Benötigte Designer-Variable. 
       	private System.ComponentModel.IContainer components;
		#endregion

        #region  Erzeugen und Freigeben 

        public PELMETRAImageListStore64()
        {
        	InitializeComponent();
        }

        public PELMETRAImageListStore64(System.ComponentModel.IContainer container)
        {
            // Adding itself to the container lets the container dispose this store together with
            // its other components.
            container.Add(this);

            InitializeComponent();
        }
        #endregion

        #region  Vom Komponenten-Designer generierter Code 

		
		/// <summary> 
        /// Die Ausführungsroutine für den Designer unterstützt wird. 
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PELMETRAImageListStore64));
            this.Neu = new System.Windows.Forms.ImageList(this.components);
            this.BULLETS = new System.Windows.Forms.ImageList(this.components);
            this.PRINT = new System.Windows.Forms.ImageList(this.components);
            // 
            // Neu
            // 
            this.Neu.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.Neu.ImageSize = new System.Drawing.Size(64, 64);
            this.Neu.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // BULLETS
            // 
            this.BULLETS.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("BULLETS.ImageStream")));
            this.BULLETS.TransparentColor = System.Drawing.Color.Transparent;
            this.BULLETS.Images.SetKeyName(0, "Bullets");
            this.BULLETS.Images.SetKeyName(1, "Empty");
            this.BULLETS.Images.SetKeyName(2, "LowersDots");
            this.BULLETS.Images.SetKeyName(3, "LowersPars");
            this.BULLETS.Images.SetKeyName(4, "LowersPars2");
            this.BULLETS.Images.SetKeyName(5, "NumbersDots");
            this.BULLETS.Images.SetKeyName(6, "NumbersPars");
            this.BULLETS.Images.SetKeyName(7, "NumbersPars2");
            this.BULLETS.Images.SetKeyName(8, "RomansLower");
            this.BULLETS.Images.SetKeyName(9, "RomansUpper");
            this.BULLETS.Images.SetKeyName(10, "UppersDots");
            this.BULLETS.Images.SetKeyName(11, "UppersPars");
            this.BULLETS.Images.SetKeyName(12, "UppersPars2");
            // 
            // PRINT
            // 
            this.PRINT.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("PRINT.ImageStream")));
            this.PRINT.TransparentColor = System.Drawing.Color.Transparent;
            this.PRINT.Images.SetKeyName(0, "PagePreview");
            this.PRINT.Images.SetKeyName(1, "Print");
            this.PRINT.Images.SetKeyName(2, "PrintQuick");

		}
		#endregion              
        
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    // All three image lists were created with this container, so disposing it also
                    // disposes them.
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
	}
}
