/*
 * Wraps one image collection as a named designer component. ImagesContent persists the collection
 * as a base64 string of its binary serialization and replaces the collection when such a string is
 * assigned. Each collection the partition creates or deserializes is wired through VerlinkeImages,
 * so the collection's KeyNotFound is re-raised as the partition's own KeyNotFound.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Xml.Schema;
using System.Xml.Serialization;

using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using CALNETEC.Common.Serialization;

using CALNETEC.Windows.Forms.Design;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
	[Designer(typeof(ImageListStorePartitionDesigner),typeof(IDesigner))]
	[DesignerSerializer(typeof(ImageListStorePartitionDesignerSerializer), typeof(CodeDomSerializer))]
	public class ImageListStorePartition: Component
	{
		#region Fields (4) 

		ImageListStoreImageCollection _images;
		private System.ComponentModel.Container components;
		private string _imagesContent = "";
		private string _name = "";
		/// <summary>
		/// Private key for the KeyNotFound handlers stored in Component.Events.
		/// </summary>
		private object _eventKeyKeyNotFound = new object();

		#endregion Fields 

		#region Constructors (2) 

		public ImageListStorePartition(System.ComponentModel.IContainer container)
		{
			container.Add(this);

			InitializeComponent();
			// The collection is created before any name is assigned. The Name setter later pushes
			// the name into it.
			_images = new ImageListStoreImageCollection(Name);
			
			VerlinkeImages();
		}

		public ImageListStorePartition()
		{
			InitializeComponent();
			_images = new ImageListStoreImageCollection(Name);

			VerlinkeImages();
		}

		#endregion Constructors 
		#region Methods (8) 
		#region Protected Methods (2) 

		/// <summary>
		/// Disposing the collection also disposes each of its images.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}

				if (this._images != null)
					this._images.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion Protected Methods 
		#region Private Methods (2) 

		private void InitializeComponent()
		{
		}

		/// <summary>
		/// Each collection instance is wired once. Wiring the same collection twice would raise the
		/// partition event twice per miss.
		/// </summary>
		private void VerlinkeImages()
		{
			_images.KeyNotFound += new ImageListStoreImageKeyNotFoundEventHandler(_images_KeyNotFound);
		}

		#endregion Private Methods 
		#region Public Methods (6) 

		public event ImageListStoreImageKeyNotFoundEventHandler KeyNotFound 
		{
			add
			{
				Events.AddHandler(_eventKeyKeyNotFound,value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyKeyNotFound,value);
			}
		}

		protected virtual void OnKeyNotFound(ImageListStoreImageKeyNotFoundEventArgs yArgs)
		{
			ImageListStoreImageKeyNotFoundEventHandler handler = (ImageListStoreImageKeyNotFoundEventHandler) Events[_eventKeyKeyNotFound];
			if( handler != null )
			{
				handler(this, yArgs);
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(null)]
		[Localizable(true)]
		public string ImagesContent
		{
			// Serializes the current images on every read. With no images it returns an empty
			// string.
			get
			{
				this._imagesContent = "";
				if(Images.Count >0)
				{
					BinaryFormatter binaryFormatter = new BinaryFormatter();
					binaryFormatter.Binder= new VersionIndependentSerializationBinder();

					MemoryStream memoryStream = new MemoryStream();
					try
					{
						binaryFormatter.Serialize(memoryStream,Images);
						memoryStream.Flush();
						this._imagesContent = Convert.ToBase64String(memoryStream.ToArray());
					}
					finally
					{
						memoryStream.Close();
					}
				}
				return this._imagesContent;
			}
			set
			{
				// If deserialization throws, the exception is shown in a message box and _images
				// stays null, so the next Images read creates a new empty collection. The loaded
				// collection's PartitionName does not come from the data, and Name's setter
				// updates it only when a collection already exists.
				this._images  = null;
				this._imagesContent = value;

				if(_imagesContent != null && _imagesContent != "")
				{
					// Ist ein einfaches Base64String-Konstrukt
					byte[] abyXmlContent = Convert.FromBase64String(this._imagesContent);

					BinaryFormatter binaryFormatter = new BinaryFormatter();

					binaryFormatter.Binder= new VersionIndependentSerializationBinder();

					MemoryStream memoryStream = new MemoryStream();
					memoryStream.Write(abyXmlContent,0,abyXmlContent.Length);
					memoryStream.Position=0;
					try
					{
						this._images = binaryFormatter.Deserialize(memoryStream) as ImageListStoreImageCollection;
						// A freshly deserialized collection has no subscribers, so it must be
						// wired again for misses to reach this partition.
						VerlinkeImages();
					}
					catch(Exception exp)
					{
						MessageBox.Show(exp.ToString());
					}
					finally
					{
						memoryStream.Close();
					}
					return;
				}
			}
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ImageListStoreImageCollection Images
		{
			// Creates a collection on first use, or after ImagesContent has cleared it, using the
			// partition's name and wiring it for KeyNotFound.
			get
			{
				if(this._images == null)
				{
					this._images = new ImageListStoreImageCollection(this._name);
					VerlinkeImages();
				}

				return this._images;
			}
		}

		[Browsable(true)]
		public int Count
		{
			// Unlike Images, this never creates a collection and reports 0 when none exists.
			get
			{
				if(this._images != null)
					return this._images.Count;

				return 0;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string Name
		{
			get { return _name; }
			// Renames the existing collection too, so later KeyNotFound paths carry the new
			// partition name.
			set 
			{
				_name = value;
				if(_images != null)
					this._images.PartitionName = _name;
			}
		}

		#endregion Public Methods 

		/// <summary>
		/// Passes the same args object on, so a Handled value set by a partition subscriber is the
		/// one the collection checks.
		/// </summary>
		private void _images_KeyNotFound(object ySender, ImageListStoreImageKeyNotFoundEventArgs yArgs)
		{
			this.OnKeyNotFound(yArgs);
		}

		#endregion Methods 


	}
}
