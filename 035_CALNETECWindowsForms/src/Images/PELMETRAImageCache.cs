using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Images
{
	/// <summary>
	///     Stellt als Component eine von ImageListStatifier
	///     erweiterte ImageList bereit 
	/// </summary>
	public class PELMETRAImageCache : System.ComponentModel.Component
	{
		#region Entwicklung: Komponenten-Designer-Variable
		private System.Windows.Forms.ImageList imageList;
		#endregion Entwicklung: Komponenten-Designer-Variable


		#region M E M B E R S

		/// <summary>
		/// Default overlay offset of 8,8 puts the overlay in the lower right quarter of a 16 by 16
		/// icon.
		/// </summary>
		private Point _overlayPosition = new Point(8, 8);

		#endregion M E M B E R S




		#region Entwicklung: Construktion



		/// <summary>
		///     Konstruktor: N/A
		/// </summary>
		public PELMETRAImageCache()
		{
			imageList = new System.Windows.Forms.ImageList();
			// All images in this cache, combined ones included, are stored at 16-bit colour depth.
			imageList.ColorDepth = ColorDepth.Depth16Bit;
		}

		/// <summary>
		///     Konstruktor: N/A
		/// </summary>
		public PELMETRAImageCache(System.ComponentModel.IContainer container)
			: this ()
		{
			// Registers with the container so the container disposes this cache.
			container.Add(this);
		}

		/// <summary>
		///     Component: Dispose (nur die ImageList)
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(imageList != null)
			{
				// Disposing the list disposes the cached images too; references from the indexer
				// are not to be used afterwards.
				imageList.Dispose();
				imageList = null;
			}
			base.Dispose(disposing);
		}
		#endregion component-Construktion


		/// <summary>
		///     Static: Kombiniert zwei Images in ein to size Image und liefert das Ergebnis
		/// </summary>
	 public static Image CreateCombinedImage16(string yImageKeyPath, string yOverlayKeyPath, int x = 8, int y = 8)
	{
		// The overlay is drawn straight onto the image returned by the lookup.
		Image img = ImageListStatifier.GetEnsuredImage(yImageKeyPath);
		Image ovr = ImageListStatifier.GetEnsuredImage(yOverlayKeyPath);
		if (img != null && ovr != null)
		{
			using (Graphics gfx = Graphics.FromImage(img))
			{
				gfx.DrawImage(ovr, x, y);
				gfx.Save();
			}
		}
		else
		{
			// If either image is missing the result is null, never a base image without its
			// overlay.
			img = null;
		}
		return (img);
	}





		#region P R O P E R T I E S

		/// <summary>
		///     Die Position für Overlay-Zentrum - im relativen Bezug zu oberen linken Ecke
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
	public Point OverlayPosition
	{
		set
		{
			_overlayPosition = value;
		}
		get
		{
			return _overlayPosition;
		}
	}

		/// <summary>
		///     Die interne ImageList
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public ImageList CachedImageList
		{
			get
			{
				return imageList;
			}
		}
		#endregion P R O P E R T I E S

		#region i n d e x e r s

		/// <summary>
		///     Den gefilterten Bezug auf das Icon zu einem Dateinamen liefern
		///     - interne Nutzung einer ImageList aus Performancegründen
		/// </summary>
		public Image this[string yImageKeyPath]
		{
			get
			{
				return (GetEnsuredImage(yImageKeyPath));
			}
		}

		/// <summary>
		///     Den gefilterten Bezug auf das Icon zu einem Dateinamen liefern
		///     - interne Nutzung einer ImageList aus Performancegründen
		/// </summary>
		public Image GetImage(string yImageKeyPath)
		{
			return (GetEnsuredImage(yImageKeyPath));
		}

		/// <summary>
		///     Index des einzelnen Icon für Verwendung z.B. ListView SmallIcons
		/// </summary>
		public int GetImageIndex(string yImageKeyPath)
		{
			if (EnsureImage(yImageKeyPath))
			{
				// Checked again after ensuring because the key may have been added just now.
				return (imageList.Images.IndexOfKey(yImageKeyPath));
			}
			else
			{
				return (-1);
			}
		}

		/// <summary>
		///     Das Image einschließlich evtl. nachladen besorgen
		/// </summary>
		private Image GetEnsuredImage (string yImageKeyPath)
		{
			if (EnsureImage (yImageKeyPath))
			{
				return (imageList.Images[yImageKeyPath]);
			}
			else
			{
				return (null);
			}
		}

		/// <summary>
		///     Das Image einschließlich Nachladen sicherstellen - liefert Ok/Nok
		/// </summary>
		public bool EnsureImage(string yImageKeyPath)
		{
			// An empty key always yields false without touching the list or the stores.
			if (yImageKeyPath != "")
			{
				// ImageList-Abfrage zuerst
				if (imageList.Images.ContainsKey(yImageKeyPath))
				{
					return (true);
				}
				else 
				{
					// Nachladen
					if (ImageListStatifier.HasRegisteredImageListStores)
					{
						Image img = ImageListStatifier.GetEnsuredImage(yImageKeyPath);
						if (img != null)
						{
							// Loaded images are kept under their key, so each key is fetched from
							// the stores at most once per cache.
							imageList.Images.Add(yImageKeyPath, img);
							return (true);
						}
					}
				}
			}
			return (false);
		}

		/// <summary>
		///     Liefert den Index des kombinierten Images
		/// </summary>
		public int GetCombinedImageIndex(string yImageKeyPath, string yOverlayKeyPath)
		{
			if (EnsureCombinedImage(yImageKeyPath, yOverlayKeyPath))
			{
				string nameCombined = GetCombinedImageKey(yImageKeyPath, yOverlayKeyPath);
				return (imageList.Images.IndexOfKey(nameCombined));
			}
			else
			{
				return (-1);
			}
		}

		/// <summary>
		///     Liefert den Schlüssel des kombinierten Images
		/// </summary>
		public string GetCombinedImageKey(string yImageKeyPath, string yOverlayKeyPath)
		{
			if (yImageKeyPath != "" && yOverlayKeyPath != "")
			{
				// Example: "A" and "B" give "A+B"; the same pair in reverse order is a separate
				// entry.
				return (yImageKeyPath + "+" + yOverlayKeyPath);
			}
			else
			{
				return ("");
			}
		}

		/// <summary>
		///     Das Image einschließlich Nachladen sicherstellen - liefert Ok/Nok
		/// </summary>
		public bool EnsureCombinedImage(string yImageKeyPath, string yOverlayKeyPath)
		{
			// Both keys must be non-empty; otherwise no combined image is built and false is
			// returned.
			if (yImageKeyPath != "" && yOverlayKeyPath != "")
			{
				// generierten Namen kalkulieren
				string nameCombined = GetCombinedImageKey(yImageKeyPath, yOverlayKeyPath);
				// ImageList-Abfrage zuerst
				if (imageList.Images.ContainsKey(nameCombined))
				{
					return (true);
				}
				else 
				{
					// Nachladen
					if (ImageListStatifier.HasRegisteredImageListStores)
					{
						// Uses the current overlay position; an entry already cached keeps the
						// position it was built with.
						Image img = CreateCombinedImage16( yImageKeyPath , yOverlayKeyPath , OverlayPosition.X , OverlayPosition.Y );
						if (img != null)
						{
							imageList.Images.Add(nameCombined, img);
							return (true);
						}
					}
				}
			}
			return (false);
		}
		#endregion i n d e x e r s
	}
}
