/*
 * Holds one partition's images as an ordered list of holders, plus a table from normalized keys to
 * the same holder instances, so an image can be found by position or by key. Keys are trimmed and
 * upper-cased for lookup, while each holder keeps its key as given. Every insert, move and removal
 * renumbers the holders' Index fields to match their list positions. When a key lookup fails,
 * KeyNotFound lets subscribers add the image and set Handled, after which the lookup is retried
 * once. Serialization writes the holders by position and rebuilds the order and the key table on
 * load.
 */
using System;
using System.Collections;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Drawing;

using CALNETEC.Common;

using CALNETEC.Windows.Forms.Design;
using System.Linq;

namespace CALNETEC.Windows.Forms
{
	[Serializable]
	[Editor(typeof(ImageListStoreImageCollectionEditor), typeof(UITypeEditor))]
	public class ImageListStoreImageCollection: ISerializable, IDisposable 
	{
		#region Fields (7) 

		bool _disposing = false;
		/// <summary>
		/// For example, " save " and "Save" both normalize to "SAVE", so they address the same
		/// holder. A null key throws a NullReferenceException here.
		/// </summary>
		private static string CalcKey(string yKey)
		{
			return yKey.Trim().ToUpper();
		}

		private ArrayList _alImageHolders = new ArrayList();
		/// <summary>
		/// Maps each normalized key to its holder. It holds the same instances as the list, with at
		/// most one holder per key.
		/// </summary>
		private Hashtable _htImageHoldersByKey = new Hashtable();
		EventHandlerList _events = new EventHandlerList();
		/// <summary>
		/// Handlers are kept in the EventHandlerList under this private key object rather than in a
		/// delegate field.
		/// </summary>
		private object _eventKeyKeyNotFound = new object();
		string _partitionName = ""; 

		#endregion Fields 

		#region Constructors (1) 

		public ImageListStoreImageCollection(string yPartitionName)
		{
			_partitionName = yPartitionName;
		}

		#endregion Constructors 

		#region Events and Delegates (4) 

		public event ImageListStoreImageKeyNotFoundEventHandler KeyNotFound
		{
			add
			{
				this._events.AddHandler(this._eventKeyKeyNotFound,value);
			}
			remove
			{
				this._events.RemoveHandler(this._eventKeyKeyNotFound,value);
			}
		}

		protected virtual void OnKeyNotFound(ImageListStoreImageKeyNotFoundEventArgs yArgs)
		{
			ImageListStoreImageKeyNotFoundEventHandler handler = (ImageListStoreImageKeyNotFoundEventHandler)this._events[this._eventKeyKeyNotFound];
			if (handler != null)
			{
				handler(this, yArgs);
			}
		}


		#endregion Events and Delegates 

		#region Properties (3) 

		public int Count
		{
			get
			{
				return this._alImageHolders.Count;
			}
		}

		public Image this[string yKey]
		{
			get
			{
				string strTmp="";
				return GetImage(yKey,ref strTmp);
			}
		}

		/// <summary>
		/// Looks up the holder by normalized key. If it is missing, raises KeyNotFound with this
		/// partition's name and the key, and looks again only when a handler sets Handled. yRealKey
		/// receives the stored key in its original case and stays unchanged when no image is found.
		/// </summary>
		public Image GetImage(string yKey, ref string yRealKey)
		{
			ImageHolder holder = GetHolder(yKey);
			if(holder  == null)
			{
				ImageListStoreImageKeyNotFoundEventArgs args = new ImageListStoreImageKeyNotFoundEventArgs(this,new ImageListStoreKeyPath(_partitionName,yKey));
				OnKeyNotFound(args);
				if(args.Handled)
					holder = GetHolder(yKey);
			}

			if(holder != null)
			{
				yRealKey = holder.Key;
				return holder.Image;
			}

			return null;
		}

		public Image this[int yIndex]
		{
			get
			{
				ImageHolder holder = GetHolderAt(yIndex);
				if( holder != null )
					return holder.Image;

				return null;
			}
		}


		public string PartitionName
		{
			get
			{
				return _partitionName;
			}
			set
			{
				_partitionName = value;
			}
		}

		#endregion Properties 

		#region Methods (26) 

		#region Public Methods (24) 

		/// <summary>
		/// Builds the paths in list order, pairing the current PartitionName with each stored key.
		/// </summary>
		public ImageListStoreKeyPath[] GetAllImagePaths() 
		{
			var list = new System.Collections.Generic.List<ImageListStoreKeyPath>();
			foreach (ImageHolder holder in this._alImageHolders)
			{
				var keyPath = new ImageListStoreKeyPath(this.PartitionName, holder.Key);
				list.Add(keyPath);
			}

			return list.ToArray();
		}

		public int IndexOf(string yKey)
		{

			ImageHolder holder = GetHolder(yKey);
			if(holder  == null)
			{
				ImageListStoreImageKeyNotFoundEventArgs args = new ImageListStoreImageKeyNotFoundEventArgs(this,new ImageListStoreKeyPath(_partitionName,yKey));
				OnKeyNotFound(args);
				if(args.Handled)
					holder = GetHolder(yKey);
			}

			if(holder != null )
				return holder.Index;

			return -1;
		}

		/// <summary>
		/// Compares by reference, so an equal-looking but different Image instance gives -1.
		/// </summary>
		public int IndexOf(Image yImage)
		{
			foreach( ImageHolder holder in this._alImageHolders )
			{
				if( holder.Image == yImage )
					return holder.Index;
			}
			return -1;
		}

		public string GetKeyAt(int yIndex)
		{
			ImageHolder holder = GetHolderAt(yIndex);
			if( holder != null )
				return holder.Key;

			return "";
		}

		/// <summary>
		/// Checks only the table. Unlike GetImage and IndexOf, it never raises KeyNotFound.
		/// </summary>
		public bool ContainsKey(string yKey)
		{
			return this._htImageHoldersByKey.ContainsKey(CalcKey(yKey));
		}

		public int MoveImage(string yKey, int yNewIndex)
		{
			ImageHolder holder = GetHolder( yKey );
			if( holder != null )
			{
				return MoveHolder(holder, yNewIndex);
			}
			return -1;
		}

		/// <summary>
		/// A negative old index is treated as 0, and an index at or past Count gives -1.
		/// </summary>
		public int MoveImage(int yOldIndex, int yNewIndex)
		{
			int iIndex = yOldIndex; 
			if(iIndex < 0)
				iIndex = 0;

			if( iIndex < this._alImageHolders.Count )
			{
				ImageHolder holder = GetHolderAt(iIndex);
				return MoveHolder(holder, yNewIndex);
			}
			return -1;
		}

		public void RemoveImage(string yKey)
		{
			ImageHolder holder = GetHolder( yKey );
			if( holder != null )
			{
				RemoveHolder(holder);
			}
		}

		public void RemoveImageAt(int yIndex)
		{
			ImageHolder holder = GetHolderAt( yIndex );
			if( holder != null )
			{
				RemoveHolder(holder);
			}
		}

		public int AddImage(Image yImage, string yKey)
		{
			this.InsertImage(this._alImageHolders.Count,yImage,yKey);
			return this._alImageHolders.Count-1;
		}

		/// <summary>
		/// Any holder with the same normalized key is removed first, so a key never maps to two
		/// holders. yIndex then applies to the list as it is after that removal. For example, with
		/// keys A, B, C, InsertImage(0, img, "c") removes C and places the new holder first, giving
		/// c, A, B.
		/// </summary>
		public void InsertImage(int yIndex, Image yImage, string yKey)
		{
			ImageHolder oldHolder = GetHolder(yKey);
			if(oldHolder != null)
				this.RemoveHolder(oldHolder);

			ImageHolder holder = new ImageHolder(this)
			{
				Key = yKey,
				Image = yImage
			};
			this.InsertHolder( yIndex, holder );
		}

		public string[] GetKeys()
		{
			ArrayList list = new ArrayList();
			foreach( ImageHolder holder in this._alImageHolders )
			{
				list.Add( holder.Key );
			}
			return list.ToArray(typeof(string)) as string[];
		}

		#endregion Public Methods 
		#region Internal Methods (4) 

		#region Methods added for supporting Design Surrogates (2) 

		/// <summary>
		/// Makes a deep copy: each holder is cloned with its image, reparented to the new
		/// collection and entered in its key table. The copy gets a fresh event list, so
		/// KeyNotFound subscribers are not carried over.
		/// </summary>
		internal object Clone()
		{
			ImageListStoreImageCollection imageListClone = new ImageListStoreImageCollection(this._partitionName);
			foreach(var item in this._alImageHolders)
			{
				var itemClone = (item as ImageHolder).Clone() as ImageHolder;
				imageListClone._alImageHolders.Add(itemClone);
				itemClone.SetParent(imageListClone);
				imageListClone._htImageHoldersByKey[CalcKey(itemClone.Key)] = itemClone;
			}

			return imageListClone;
		}

		#endregion Methods added for supporting Design Surrogates 

		/// <summary>
		/// Replaces the list and the key table with clones of the other collection's holders.
		/// </summary>
		internal void ImportForm(ImageListStoreImageCollection yOther)
		{
			this._alImageHolders.Clear();
			this._htImageHoldersByKey.Clear();
			foreach(var item in yOther._alImageHolders)
			{
				var itemClone = (item as ImageHolder).Clone() as ImageHolder;
				itemClone.SetParent(this);
				this._alImageHolders.Add(itemClone);
				this._htImageHoldersByKey[CalcKey(itemClone.Key)] = itemClone;
			}
		}

		internal ImageHolder GetHolderAt(int yIndex)
		{
			if( yIndex >= 0 && yIndex < this._alImageHolders.Count )
				return this._alImageHolders[yIndex] as ImageHolder;

			return null;
		}

		#endregion Internal Methods 

		#region Private Methods (17) 

		private void ReindexHolders()
		{
			this.ReindexHolders(0);
		}

		/// <summary>
		/// Sets each holder's Index from yStartIndex to the end to its list position. Positions
		/// before yStartIndex are expected to be correct already.
		/// </summary>
		private void ReindexHolders(int yStartIndex)
		{
			for( int i = yStartIndex ; i < this._alImageHolders.Count ; i++ )
			{
				this.GetHolderAt(i).Index = i;
			}
		}

		/// <summary>
		/// Moves a holder and returns where it landed; renumbering starts at the smaller of the old
		/// and new position. With A, B, C, D, E, moving B (index 1) to 3 gives A, C, D, B, E, and
		/// moving D (index 3) to 1 gives A, D, B, C, E. Both renumber from 1. The holder is removed
		/// before the destination is clamped, so a destination past the end lands last.
		/// </summary>
		private int MoveHolder(ImageHolder yHolder, int yDestIndex)
		{
			if(yHolder.Index == yDestIndex)
				return yDestIndex;

			int iReindexStartIndex = yHolder.Index;

			var destinationIndex = yDestIndex;
			if(yHolder.Index > destinationIndex)
				iReindexStartIndex = Math.Max(destinationIndex, 0);

			this._alImageHolders.RemoveAt(yHolder.Index);
			if(destinationIndex < 0)
				destinationIndex = 0;

			if(destinationIndex > this._alImageHolders.Count)
				destinationIndex = this._alImageHolders.Count;

			this._alImageHolders.Insert(destinationIndex, yHolder);

			this.ReindexHolders(iReindexStartIndex);
			
			return destinationIndex;
		}

		/// <summary>
		/// Removes the holder only when the list still holds this instance at its recorded Index.
		/// In that case its table entry is dropped and the holders after it are renumbered.
		/// </summary>
		private void RemoveHolder(ImageHolder yHolder)
		{
			ImageHolder holderAtIndex = this.GetHolderAt( yHolder.Index );
			if( yHolder == holderAtIndex )
			{
				this._alImageHolders.RemoveAt( yHolder.Index );
				string strKey = CalcKey(yHolder.Key);
				if(this._htImageHoldersByKey.ContainsKey(strKey))
					this._htImageHoldersByKey.Remove(strKey);


				this.ReindexHolders(yHolder.Index);
			}
		}

		/// <summary>
		/// A negative index inserts at 0, and an index at or past Count appends, with ArrayList.Add
		/// supplying the real position. The table entry for the key is set or replaced, and holders
		/// from the insert point on are renumbered.
		/// </summary>
		private void InsertHolder(int yIndex, ImageHolder yHolder)
		{
			int iCorrectedIndex = yIndex;
			if(iCorrectedIndex < 0)
				iCorrectedIndex = 0;

			if(iCorrectedIndex >= this._alImageHolders.Count)
				iCorrectedIndex = this._alImageHolders.Add( yHolder );
			else
				this._alImageHolders.Insert( iCorrectedIndex, yHolder );

			this._htImageHoldersByKey[CalcKey(yHolder.Key)] = yHolder;

			this.ReindexHolders(iCorrectedIndex); 
		}

		private ImageHolder GetHolder(string yKey)
		{
			return this._htImageHoldersByKey[CalcKey(yKey)] as ImageHolder;
		}

		/// <summary>
		/// A holder's Key setter calls this to re-register the holder under its new normalized key.
		/// Nothing happens when the old key is not in the table.
		/// </summary>
		private void ChangeHolderKey(string yOldKey, string yNewKey) 
		{
			string oldKeyUpper =CalcKey(yOldKey);
			object item = this._htImageHoldersByKey[oldKeyUpper];

			if(item != null)
			{
				this._htImageHoldersByKey.Remove(oldKeyUpper);
				this._htImageHoldersByKey[CalcKey(yNewKey)] = item;
			}
		}

		#endregion Private Methods 
		#endregion Methods 

		#region Serializing (8) 
		#region Nested Classes (1) 

		/// <summary>
		/// Pairs one image with its key and list position. The parent reference lets a key change
		/// update the parent's table.
		/// </summary>
		[Serializable]
		internal class ImageHolder : ICloneable, ISerializable, IComparable
		{
			ImageListStoreImageCollection _parent;
			private Image _image;
			int _index;
			string _key="";

			public ImageHolder(ImageListStoreImageCollection yParent)
			{
				this.SetParent(yParent);
			}

			public void SetParent(ImageListStoreImageCollection yParent)
			{
				this._parent = yParent;
			}

			public string Key
			{
				get { return _key; }
				// The parent's table is updated before the field changes, so _parent must be set;
				// changing the key of a holder without a parent throws a NullReferenceException.
				set 
				{ 
					if(_key != value)
					{
						_parent.ChangeHolderKey(_key,value);
						this._key = value; 
					}
				}
			}

			public Image Image
			{
				get { return _image; }
				set { _image = value; }
			}

			public int Index
			{
				get { return _index; }
				set { _index = value; }
			}

			#region Methods (6) 

			#region Private Methods (2) 

			/// <summary>
			/// Reads entries by name, so their order in the stream doesn't matter. The parent is
			/// not stored and must be set afterwards with SetParent.
			/// </summary>
			private ImageHolder(SerializationInfo info, StreamingContext context)
			{
				SerializationInfoEnumerator enumerator = info.GetEnumerator();
				while( enumerator.MoveNext() )
				{
					SerializationEntry entry = enumerator.Current;
					if( entry.Name == "Key" ) this._key = entry.Value as string;
					else if( entry.Name == "Index" ) this._index = (int)entry.Value;
					else if( entry.Name == "Image" ) this._image = entry.Value as Image;
				}
			}

			#endregion Private Methods 
			#region Public Methods (4) 

			void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
			{
				info.AddValue( "Image", this._image );
				info.AddValue( "Key", this._key );
				info.AddValue( "Index", this._index );
			}

			/// <summary>
			/// Orders holders by Index and sorts any non-holder before this one. The collection's
			/// deserializing constructor uses this to restore list order.
			/// </summary>
			public int CompareTo(object obj)
			{
				ImageHolder holder = obj as ImageHolder;
				if( holder == null )
					return 1;

				return this.Index.CompareTo( holder.Index );
			}

			#endregion Public Methods 
			#region Internal Methods (1) 

			#region Methods added for supporting Design Surrogates (1) 

			/// <summary>
			/// The clone is created without a parent and filled through the fields, which bypasses
			/// the Key setter that needs _parent. The image is cloned too, so the copy holds its
			/// own Image.
			/// </summary>
			public object Clone()
			{
				ImageHolder holderClone = new ImageHolder(null);
				holderClone._key = this._key;
				holderClone._image = (Image)this._image.Clone();
				holderClone._index = this._index;

				return holderClone;
			}

			#endregion Methods added for supporting Design Surrogates 
			#endregion Internal Methods 

			#endregion Methods 
		}

		#endregion Nested Classes 
		#region Constructors (1) 

		/// <summary>
		/// Field initializers still run here, giving a fresh table and event list. Entries named
		/// "ImageHolder…" are collected, sorted by their stored Index to restore list order, and
		/// then entered into the key table. PartitionName is not part of the data.
		/// </summary>
		private ImageListStoreImageCollection(SerializationInfo info, StreamingContext context)
		{
			this._alImageHolders.Clear();
			SerializationInfoEnumerator enumerator = info.GetEnumerator();
			while( enumerator.MoveNext() )
			{
				SerializationEntry entry = enumerator.Current;
				if( entry.Name.StartsWith( "ImageHolder" ) )
				{
					ImageHolder holder = entry.Value as ImageHolder;
					if( holder != null )
					{
						holder.SetParent(this);
						this._alImageHolders.Add( holder );
					}
				}
			}
			this._alImageHolders.Sort();

			foreach(ImageHolder holder in this._alImageHolders)
			{
				this._htImageHoldersByKey[CalcKey(holder.Key)] = holder;
			}
		}

		#endregion Constructors 
		#region Methods (3) 

		#region Public Methods (3) 

		/// <summary>
		/// Writes each holder under "ImageHolder" plus its position, for example "ImageHolder0".
		/// The deserializing constructor matches these names by prefix.
		/// </summary>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			for( int i = 0 ; i < this._alImageHolders.Count ; i++ )
			{
				ImageHolder holder = this.GetHolderAt(i);
				if( holder != null )
					info.AddValue( string.Format( "ImageHolder{0}", i ), holder );
			}
		}

		/// <summary>
		/// Disposes every holder's image and empties the list, the table and the event list. The
		/// _disposing flag turns any later call into a no-op.
		/// </summary>
		public void Dispose()
		{
			if(!this._disposing)
			{
				this._disposing = true;

				for(int index=0; index< this._alImageHolders.Count; index++)
				{
					ImageHolder holder = this._alImageHolders[index] as ImageHolder;

					if(holder.Image != null)
					{
						holder.Image.Dispose();
						holder.Image = null;
					}
				}
				this._alImageHolders.Clear();
				this._htImageHoldersByKey.Clear();

				if(this._events != null)
					this._events.Dispose();
				this._events = null;
			}
		}

		#endregion Public Methods 
		#endregion Methods 

		#endregion Serializing 
	}
}
