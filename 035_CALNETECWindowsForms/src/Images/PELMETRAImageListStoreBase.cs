using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Images
{
	/// <summary>
	///     Grundlagen der ImageLists für Basisbibliotheken
	/// </summary>
	public class PELMETRAImageListStoreBase : System.ComponentModel.Component
	{
		/// <summary>
		///     requried designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Set after the registration hook runs, so the hook runs once per instance, on the first
		/// lookup instead of in the constructor.
		/// </summary>
		private bool _inherentRegistered = false;
		protected virtual void RegisterInherentImageLists() 
		{
		}
		private void EnsureInherentImageLists ()
		{
			if (!_inherentRegistered)
			{
				RegisterInherentImageLists ();
				_inherentRegistered = true;
			}
		}

		/// <summary>
		///     LookUp: Textkey Return <c>Image</c>
		/// </summary>
		public Image GetImage(string yImageKeyName)
		{
			EnsureInherentImageLists();
			return (GetImage(new ImageListStoreKeyPath (yImageKeyName)));
		}

		/// <summary>
		///     LookUp: Struct-Key Return <c>Image</c>
		/// </summary>
		public Image GetImage(ImageListStoreKeyPath yPath)
		{
			EnsureInherentImageLists();
			// Partitions are stored upper-case, so lookups ignore case; the key inside the list is
			// passed as given.
			ImageList Lst = _htxRegisteredImageLists[yPath.Partition.ToUpper()];
			if (Lst != null)
			{
				try
				{
					// ImageList direkt ohne Sonder
					if (Lst.Images.ContainsKey(yPath.Key))
					{
						return (Lst.Images[yPath.Key]);
					}
					else
					{
						// FileExtension-Sicherung bei fehlender Images
						if (yPath.Partition.ToUpper() == "FILEEXTENSION")
						{
							// The prior setting is saved so the finally block restores it even
							// when the icon lookup throws.
							bool priorCheck = Control.CheckForIllegalCrossThreadCalls;
							try
							{
								// A key such as "EXTENSION_pdf" becomes "pdf" before asking the
								// system icon helper.
								string Ext = yPath.Key.Replace("EXTENSION_", "");
								Control.CheckForIllegalCrossThreadCalls = false;
								Image Img = PELMETRAControlHelpers.GetLargeImageByIcon(Ext);
								if (Img != null)
								{
									// The loaded icon is added to the list, so the next lookup
									// hits the list directly.
									Lst.Images.Add(yPath.Key, Img);
									return (Lst.Images[yPath.Key]);
								}
							}
							finally
							{
								Control.CheckForIllegalCrossThreadCalls = priorCheck;
							}
						}
					}
				}
				catch
				{
					// ignorieren . . .
				}
			}
			// nicht verfügbar
			return (null);
		}

		/// <summary>
		///     LookUp: Zugriff auf internen Store - Zugriffspfad <c>string</c>
		///     - liefert für <c>GenericIcon</c> z.B. die Liste der generischen Icons
		/// </summary>
		public ImageList GetImageList(string yPartition)
		{
			EnsureInherentImageLists();
			// Passes null as a fallback for an unknown partition.
			return (_htxRegisteredImageLists[yPartition.ToUpper(), null]);
		}

		/// <summary>
		///     Erweiterung: public für zusätzliche Images
		///     - im empfangenge Teil kann virtuell erweitert werden
		/// </summary>
		public void RegisterImageList32(string yPartition, ImageList yImageList32)
		{
			// Registering under an existing partition replaces the earlier list without disposing
			// it.
			_htxRegisteredImageLists[yPartition.ToUpper()] = yImageList32;
		}

		/// <summary>
		///     Erweiterung: public für zusätzliche Images
		///     - im empfangenge Teil kann virtuell erweitert werden
		/// </summary>
		public void RegisterImageList64(string yPartition, ImageList yImageList64)
		{
			_htxRegisteredImageLists[yPartition.ToUpper()] = yImageList64;
		}

		#region P R I V A T E    M E M B E R

		/// <summary>
		///     Registerkarte für die Register ImageLists
		/// </summary>
		private HashtableEx<string, ImageList> _htxRegisteredImageLists = new HashtableEx<string,ImageList>();

		#endregion P R I V A T E    M E M B E R

		#region Component Designer generated code
		/// <summary>
		///     Konstruktor
		/// </summary>
		public PELMETRAImageListStoreBase()
		{
			// This call is required by the Component Designer.
			InitializeComponent();
		}

		/// <summary> 
		///     Konstruktor mit Container
		/// </summary>
		public PELMETRAImageListStoreBase(System.ComponentModel.IContainer container)
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			// 
			container.Add(this);

			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		///     Required method for Designer support
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		/// <summary> 
		///     This component is required for the designer's support; useing it
		///     outside of the component designer is pointless.  
		///     Dispose all disposible resources . . .
		/// </summary>
		/// <param name="disposing">Bejahung des Designerbezugs</param>
		protected override void Dispose( bool disposing )
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			// Dispose aller Images
			if (_htxRegisteredImageLists != null)
			{
				// Every registered list is disposed here, including lists handed in from outside,
				// so callers must not use them afterwards.
				foreach( ImageList Lst in _htxRegisteredImageLists.ValuesToArray() )
				{
					Lst.Dispose ();
				}
				_htxRegisteredImageLists.Clear();
				// Set to null so a second Dispose skips this block.
				_htxRegisteredImageLists = null;
			}
			base.Dispose(disposing);
		}
		#endregion
	}
}
