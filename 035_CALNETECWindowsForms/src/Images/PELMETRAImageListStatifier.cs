/*
 * Looks up images in two static, lazily built lists of image stores: one behind the 32x32 methods
 * and one behind the 64x64 methods. On first read, each list is seeded with one built-in store,
 * and callers can append more. A lookup asks the stores in list order and returns the first
 * non-null image, or null when no store has it. String keys are wrapped in ImageListStoreKeyPath
 * before the search. The component instance itself only adds a Tag property and can join a
 * container.
 */
#region Using directives

using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using CALNETEC;

#endregion

namespace CALNETEC.Windows.Forms.Images
{
    public class PELMETRAImageListStatifier : ImageListStatifier
    {
        public static System.Windows.Forms.ImageList PELMETRANativeImageList
        {
            // Each read calls the base lookup again, since nothing is cached in this class.
            get { return GetNativeImageList("CALNETEC.CALNETEC"); }
        }

        public PELMETRAImageListStatifier()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs the parameterless constructor first, then adds this component to the given
        /// container.
        /// </summary>
        public PELMETRAImageListStatifier(IContainer yContainer)
            : this()
        {
            yContainer.Add(this);

            InitializeComponent();
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
        }

        #endregion Component Designer generated code

        #region Static Members

        object _tag;
        /// <summary>
        /// These attributes let the designer show Tag under Behavior and serialize it, writing
        /// nothing while it stays null.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        [System.ComponentModel.DefaultValue(null)]
        [Category("Behavior")]
        public object Tag
        {
            set
            {
                _tag = value;
            }
            get 
            { 
                return _tag; 
            }
        }

        /// <summary>
        /// The key is the prefix plus the extension exactly as passed, so "pdf" asks the base class
        /// for "FILEEXTENSION.EXTENSION_pdf".
        /// </summary>
        public static int GetEnsuredFileExtensionImageIndex(string yExtensionLND)
        {
            return GetEnsuredImageIndex("FILEEXTENSION.EXTENSION_" + yExtensionLND);
        }

        /// <summary>
        /// Builds the same key as the index method but does no lookup.
        /// </summary>
        public static string GetEnsuredFileExtensionImageKeyPath(string yExtensionLND)
        {
            return "FILEEXTENSION.EXTENSION_" + yExtensionLND; 
        }

        #region 32x32

        static List<PELMETRAImageListStoreBase> _stores32;
        public static List<PELMETRAImageListStoreBase> Stores32Ensured
        {
            get
            {
                // Created on first read and seeded with PELMETRAImageListStore32, so that store is
                // always searched before any registered one.
                if (_stores32 == null)
                {
                    _stores32 = new List<PELMETRAImageListStoreBase>();

                    _stores32.Add(new PELMETRAImageListStore32());
                }

                return _stores32;
            }
        }

        /// <summary>
        /// Appends without a duplicate check, so later registrations are searched only after
        /// earlier ones, and a store added twice is searched twice.
        /// </summary>
        public static void RegisterImageStore32(PELMETRAImageListStoreBase yPELMETRAImageListStoreBase)
        {
            Stores32Ensured.Add(yPELMETRAImageListStoreBase);
        }

        public static Image GetLargeFileExtensionImage(string yExtension)
        {
            // Builds the key through PELMETRAImageNames rather than the fixed prefix used above.
            return GetImage32x32(PELMETRAImageNames.GetFileExtensionKeyPath(yExtension));
        }

        public static Image GetImage32x32(string yPath)
        {
            return GetImage32x32(new ImageListStoreKeyPath(yPath));
        }

        public static Image GetImage32x32(ImageListStoreKeyPath yPath)
        {
            Image image = null;

            // The first hit wins. If the built-in store returns null and a registered store has
            // the image, that image is returned; if every store returns null, the result is null.
            foreach (PELMETRAImageListStoreBase image_List_Store_Base in Stores32Ensured)
            {
                image = image_List_Store_Base.GetImage(yPath);
                if (image != null)
                {
                    break;
                }
            }

            return image;
        }

        #endregion

        #region 64x64

        static List<PELMETRAImageListStoreBase> _stores64 = null;
        public static List<PELMETRAImageListStoreBase> Stores64Ensured
        {
            get
            {
                // Same lazy seeding as the 32x32 list, but this list is separate, so a store
                // registered only there is never searched here.
                if (_stores64 == null)
                {
                    _stores64 = new List<PELMETRAImageListStoreBase>();

                    _stores64.Add(new PELMETRAImageListStore64());
                }

                return _stores64;
            }
        }

        public static void RegisterImageStore64(PELMETRAImageListStoreBase yPELMETRAImageListStoreBase)
        {
            Stores64Ensured.Add(yPELMETRAImageListStoreBase);
        }

        public static Image GetHugeFileExtensionImage(string yExtension)
        {
            return GetImage64x64(PELMETRAImageNames.GetFileExtensionKeyPath(yExtension));
        }

        public static Image GetImage64x64(string yPath)
        {
            return GetImage64x64(new ImageListStoreKeyPath(yPath));
        }

        public static Image GetImage64x64(ImageListStoreKeyPath yPath)
        {
            Image image = null;

            foreach (PELMETRAImageListStoreBase image_List_Store_Base in Stores64Ensured)
            {
                image = image_List_Store_Base.GetImage(yPath);
                if (image != null)
                {
                    break;
                }
            }

            return image;
        }

        #endregion

        #endregion
    }
}
