/*
 * Carries a failed key lookup from an image collection to KeyNotFound subscribers: the collection
 * that asked, the path that was missing, and a Handled flag.
 */
using System;

namespace CALNETEC.Windows.Forms
{
	public delegate void ImageListStoreImageKeyNotFoundEventHandler(object sender, ImageListStoreImageKeyNotFoundEventArgs e);
	[Serializable]
	public class ImageListStoreImageKeyNotFoundEventArgs: EventArgs
	{
		#region Fields (3) 

		ImageListStoreImageCollection _images;
		bool _handled;
		ImageListStoreKeyPath _keyPath = new ImageListStoreKeyPath();

		#endregion Fields 

		#region Constructors (1) 

		public ImageListStoreImageKeyNotFoundEventArgs(ImageListStoreImageCollection yImages, ImageListStoreKeyPath yKeyPath)
		{
			_keyPath = yKeyPath;
			_images = yImages;
		}

		#endregion Constructors 

		#region Properties (3) 

		public ImageListStoreKeyPath KeyPath
		{
			get
			{
				return _keyPath;
			}
		}

		public ImageListStoreImageCollection Images
		{
			get
			{
				return _images;
			}
		}

		/// <summary>
		/// Set this after adding the image to Images; only then does the collection repeat its
		/// lookup.
		/// </summary>
		public bool Handled
		{
			get
			{
				return _handled;
			}
			set
			{
				_handled = value;
			}
		}

		#endregion Properties 
	}
}
