/*
 * Represents an image address as a partition name plus a key, written together as "Partition.Key".
 * FillFromKeyPath splits the text at the first dot and is used by Parse, the string constructor,
 * the FullPath setter and deserialization. Binary serialization stores only the joined string.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Windows.Forms;

using CALNETEC.Windows.Forms.Design;

using CALNETEC.Common;
using System.Drawing;

namespace CALNETEC.Windows.Forms
{
	[Serializable()]
	[TypeConverter(typeof(ImageListStoreKeyPathConverter))]
	[DesignerSerializer(typeof(ImageListStoreKeyPathCodeDomSerializer), typeof(CodeDomSerializer))]   
	public class ImageListStoreKeyPath: ISerializable
	{
		public static ImageListStoreKeyPath Parse(string yKeyPath) 
		{
			var path = new ImageListStoreKeyPath();
			path.FillFromKeyPath(yKeyPath);
			return path;
		}


		#region Fields (2) 

		private string _partition = "";
		private string _key = "";

		#endregion Fields 

		#region Constructors (3) 

		public ImageListStoreKeyPath() : base()
		{
		}


		public ImageListStoreKeyPath(string yFullPath): this()
		{
			FillFromKeyPath(yFullPath);
		}

		public ImageListStoreKeyPath(string yPartition, string yKey): this()
		{
			this._partition = yPartition;
			this._key = yKey;
		}

		#endregion Constructors 
		#region Properties (4) 

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("Behavior")]
		[TypeConverter(typeof(ImageListStoreKeyPartitionConverter))]
		public string Partition
		{
			get
			{
				return this._partition;
			}
			set
			{
				this._partition = value;
			}
		}


		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("Behavior")]
		[TypeConverter(typeof(ImageListStoreKeyKeyConverter))]
		public string Key
		{
			get
			{
				return this._key;
			}
			set
			{
				this._key = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Editor(typeof(ImageListStoreKeyPathEditor), typeof(UITypeEditor))]
		public string FullPath
		{
			// For example, partition "Icons" and key "Save" give "Icons.Save".
			get 
			{
				return string.Format("{0}.{1}", _partition, _key);
			}
			// Parses into a fresh instance, so a part missing from the text is reset to that
			// instance's default instead of keeping its old value.
			set 
			{
				var path = Parse(value);
				Partition = path.Partition;
				Key = path.Key;
			}
		}


		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ReadOnly(true)]
		public Image Preview 
		{
			// Returns null when no store or partition is found. Otherwise it reads through the
			// partition's key indexer, which can raise KeyNotFound.
			get
			{
				Image imgPreview = null;
				int iIndex;
				ImageList imlNative;

				var store = ImageListStatifier.GetImageListStoreAndEnsureImage(new ImageListStoreKeyPath(FullPath),out iIndex,out imlNative);

				if(store != null)
				{
					var partition = store.Partitions[Partition];
					if(partition != null)
					{
						return partition.Images[Key];
					}
				}

				return imgPreview;
			}
		}



		#endregion Properties 
		#region Methods (5) 

		public void Import(ImageListStoreKeyPath yOtherObject)
		{
			this._partition = yOtherObject._partition;
			this._key = yOtherObject._key;
		}

		/// <summary>
		/// Both parts must pass the check, so a single filled part makes the path non-empty.
		/// </summary>
		public bool IsEmpty()
		{
			return StringHelpers.IsNullOrEmptyTrimmed(this._partition) && StringHelpers.IsNullOrEmptyTrimmed(this._key);
		}

		/// <summary>
		/// Splits at the first dot and assigns only the parts that are present. For example,
		/// "Icons.Save" gives Icons and Save, and "A.B.C" gives A and B.C. "Icons." sets only
		/// Partition, ".Save" sets only Key, and "Icons" sets only Partition. A null argument
		/// throws.
		/// </summary>
		private void FillFromKeyPath(string yKeyPath)
		{
			int iIndex = yKeyPath.IndexOf(".");
			if(iIndex >= 0)
			{
				if(iIndex < yKeyPath.Length-1)
				{
					Key = yKeyPath.Substring(iIndex+1);
				}
				if(iIndex > 0)
				{
					Partition = yKeyPath.Substring(0, iIndex);
				}
			}
			else
			{
				Partition = yKeyPath;
			}
		}


		/// <summary>
		/// Reads the "KeyPath" entry written by GetObjectData. A non-string value leaves both parts
		/// at their defaults.
		/// </summary>
		public ImageListStoreKeyPath(SerializationInfo info, StreamingContext context)
		{
			SerializationInfoEnumerator enumerator = info.GetEnumerator();

			while( enumerator.MoveNext() )
			{
				SerializationEntry entry = enumerator.Current;
				if( entry.Name == "KeyPath" ) 
				{
					string strKeyPath = entry.Value as string;
					if(strKeyPath != null)
						FillFromKeyPath( strKeyPath );
				}
			}
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue( "KeyPath", FullPath );
		}


		#endregion Methods 
	}
}
