/*
 * Builds a native ImageList on demand from named partitions of stored images, so only images that
 * are actually requested end up in it. GetEnsuredImageIndex is the single resolution path. It
 * first checks the native list for the upper-cased full path, then its own path-to-index table,
 * and otherwise fetches the image from the partition's collection, appends it and records the
 * index. The Image and Icon accessors reuse that index. Reads and writes of the native list and
 * the table happen under one lock object.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Common;

using CALNETEC.Windows.Forms.Design;

namespace CALNETEC.Windows.Forms
{
	[Designer(typeof(ImageListStoreDesigner),typeof(IDesigner))]
	public class ImageListStore: Component
	{
		#region Fields (4) 

		private ImageListStorePartitionCollection _partitions;
		private ImageList nativeImageList;
		private System.ComponentModel.IContainer components;
		private bool _reportErrorsToLog;

		#endregion Fields 

		#region Properties (3) 

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ReportErrorsToLog
		{
			get { return _reportErrorsToLog; }
			set { _reportErrorsToLog = value; }
		}


		/// <summary>
		/// Maps upper-cased full paths such as "ICONS.SAVE" to the index they were given in
		/// nativeImageList.
		/// </summary>
		Hashtable _htContainingPathsAsStrings = new Hashtable();
		/// <summary>
		/// Guards nativeImageList and the path table. The private helpers lock it again while
		/// GetEnsuredImageIndex already holds it, which works because Monitor locks are re-entrant
		/// for the same thread.
		/// </summary>
		object _syncRoot = new object();

		#endregion Properties 
		#region Constructors (2) 

		/// <summary>
		/// Adding the store to the designer's container makes that container dispose it.
		/// </summary>
		public ImageListStore(System.ComponentModel.IContainer container)
		{
			//Required for Windows.Forms Class Composition Designer support
			components = null;

			container.Add(this);
			_partitions = new ImageListStorePartitionCollection(this);
			InitializeComponent();
		}

		public ImageListStore()
		{
			_partitions = new ImageListStorePartitionCollection(this);

			InitializeComponent();
		}

		#endregion Constructors 
		#region Methods (12) 
		#region Protected Methods (1) 

		/// <summary>
		/// Disposing the inner container also disposes nativeImageList, because the list was
		/// created inside that container.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();

			base.Dispose( disposing );
		}

		#endregion Protected Methods 
		#region Private Methods (1) 

		/// <summary>
		/// Images added later are stored at 16x16 pixels and 24-bit color depth, because these
		/// settings are fixed here.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.nativeImageList = new System.Windows.Forms.ImageList(this.components);
			// 
			// nativeImageList
			// 
			this.nativeImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.nativeImageList.ImageSize = new System.Drawing.Size(16, 16);
			this.nativeImageList.TransparentColor = System.Drawing.Color.Transparent;
		}

		#endregion Private Methods 
		#region Public Methods (9) 

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string[] PartitionNames
		{
			get
			{
				return _partitions.PartitionNames;
			}
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ImageListStorePartitionCollection Partitions
		{
			get
			{
				return _partitions;
			}
		}

		[Browsable(true)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DescriptionAttribute("Bietet Zugriff auf die native ImageList, welche just-in-time aufgebaut wird. D.h. nur die Images, welche mit int GetEnsuredImageIndex(ImageListStoreKeyPath yKeyPath) abgefragt werden,werden in diese ImageList eingetragen.")]
		public ImageList NativeImageList
		{
			get
			{
				return nativeImageList;
			}
		}

		public int GetEnsuredImageIndex(string yStoreKeyPath)
		{
			return GetEnsuredImageIndex(ImageListStoreKeyPath.Parse(yStoreKeyPath));
		}

		public int GetEnsuredImageIndex(string yPartition, string yKey)
		{
			return GetEnsuredImageIndex(new ImageListStoreKeyPath(yPartition,yKey));
		}

		/// <summary>
		/// Returns the native index for the path, or -1 when the partition or key can't be resolved
		/// or the add fails. When a path is resolved fresh, the passed key path's Partition and Key
		/// are overwritten with the exact names found, so callers see the stored spelling
		/// afterwards.
		/// </summary>
		public int GetEnsuredImageIndex(ImageListStoreKeyPath yKeyPath)
		{
			int iIndex = -1;
			// For example, partition "Icons" and key "save" give "ICONS.SAVE". This one string is
			// both the native key name and the table key.
			string strFullPathUpper = yKeyPath.FullPath.ToUpper();

			lock(_syncRoot)
			{
				iIndex = this.GetIndexOfImageByKey(strFullPathUpper);
				if(iIndex < 0)
				{
					if(!_htContainingPathsAsStrings.ContainsKey(strFullPathUpper)) // wenn es nur im Cache ist, liegt es nicht vor
					{
						ImageListStorePartition storePartition = this.Partitions[yKeyPath.Partition];
		
						if(storePartition != null)
						{
							// Falls der Anwender Gross-Kleinschreibung vertauscht hat
							if(yKeyPath.Partition != storePartition.Name)
								yKeyPath.Partition = storePartition.Name;
						
							string strExactKey = "";
							// GetImage writes the holder's stored key into strExactKey. It may
							// also raise KeyNotFound, which lets handlers supply the image on
							// demand.
							var img = storePartition.Images.GetImage(yKeyPath.Key, ref strExactKey);
							if(img != null)
							{
								// Falls der Anwender Gross-Kleinschreibung vertauscht hat
								yKeyPath.Key = strExactKey;

								Color ctl = Color.Transparent;		
								// The image is appended under the upper-cased path, so later
								// IndexOfKey lookups find it.
								iIndex = this.AddImageToImageListByKey(img, ctl, strFullPathUpper);
								_htContainingPathsAsStrings[strFullPathUpper] = iIndex; // dann brauchen wir das nicht immer wieder zu suchen
							}
						}
					}
					else
					{
						iIndex = (int)_htContainingPathsAsStrings[strFullPathUpper]; // aus Cache holen
					}
				}
			}

			return iIndex;
		}

		#endregion Public Methods 
		#region Private Methods (2) 

		/// <summary>
		/// Any exception from the lookup is logged and turned into -1, the same result as a missing
		/// key.
		/// </summary>
		private int GetIndexOfImageByKey(string yKey)
		{
			lock(_syncRoot)
			{
				try
				{
					return this.nativeImageList.Images.IndexOfKey(yKey);
				}
				catch(Exception exp)
				{
					DebugLog.WriteLine("Fehler:\r\n{0}",new Common.Exceptions.ExceptionInfo(exp));
				}

				return -1;
			}
		}

		private int AddImageToImageListByKey(Image yImage, Color yTransparentColor, string yKey)
		{
			lock(_syncRoot)
			{
				// The global cross-thread check is switched off only while the image is added. The
				// previous value is restored in finally, even when the add throws.
				bool bBefore = Control.CheckForIllegalCrossThreadCalls;

				try
				{
					Control.CheckForIllegalCrossThreadCalls = false;
					Image imgKopie = yImage;
					int i = this.nativeImageList.Images.Add(imgKopie,yTransparentColor);
					this.nativeImageList.Images.SetKeyName(i,yKey);
					return i;
				}
				catch(Exception exp)
				{
					DebugLog.WriteLine("Fehler:\r\n{0}",new Common.Exceptions.ExceptionInfo(exp));
				}
				finally
				{
					Control.CheckForIllegalCrossThreadCalls = bBefore;
				}

				return -1;
			}
		}

		#endregion Private Methods 
		#region Public Methods (3) 

		public Image GetEnsuredImage(string yStoreKeyPath)
		{
			return GetEnsuredImage(ImageListStoreKeyPath.Parse(yStoreKeyPath));
		}

		public Image GetEnsuredImage(string yPartition, string yKey)
		{
			return GetEnsuredImage(new ImageListStoreKeyPath(yPartition,yKey));
		}

		/// <summary>
		/// Returns the native list's 16x16 entry rather than the partition's original image. On -1
		/// it returns null, and it logs only when ReportErrorsToLog is set.
		/// </summary>
		public Image GetEnsuredImage(ImageListStoreKeyPath yKeyPath)
		{
			int iIndex =  GetEnsuredImageIndex(yKeyPath);

			if(iIndex >= 0)
			{
				return this.NativeImageList.Images[iIndex];
			}
			else
			{
				if(this.ReportErrorsToLog)
					DebugLog.WriteLine("Das Image mit dem Path {0} konnte nicht gefunden werden.",yKeyPath.FullPath);
			}
			
			return null;
		}

		public Icon GetEnsuredIcon(string yStoreKeyPath)
		{
			return GetEnsuredIcon(ImageListStoreKeyPath.Parse(yStoreKeyPath));
		}

		public Icon GetEnsuredIcon(string yPartition, string yKey)
		{
			return GetEnsuredIcon(new ImageListStoreKeyPath(yPartition,yKey));
		}

		/// <summary>
		/// Uses the same resolution as GetEnsuredImage but converts the native entry into an Icon
		/// through ControlHelpers. Returns null on a negative index.
		/// </summary>
		public Icon GetEnsuredIcon(ImageListStoreKeyPath yKeyPath)
		{
			int iIndex =  GetEnsuredImageIndex(yKeyPath);

			if(iIndex >= 0)
			{
				return ControlHelpers.GetIconFromImageListAndDoNotForgetToDispose(this.NativeImageList, iIndex);
			}
			else
			{
				if(this.ReportErrorsToLog)
					DebugLog.WriteLine("Das Image mit dem Path {0} konnte nicht gefunden werden.",yKeyPath.FullPath);
			}
			
			return null;
		}

		#endregion Public Methods 
		#endregion Methods 
	}
}
