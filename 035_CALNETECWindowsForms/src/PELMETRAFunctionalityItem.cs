/*
 * Defines a serializable item describing one function by name, caption, image key and tooltip,
 * plus a list-backed collection of such items. The collection hands each ICollection member to its
 * inner List, adds a factory Add that builds and appends an item, and finds items by position or
 * by tag value. The item's Tag is inherited from its PELMETRATaggedObject base and set by the full
 * constructor.
 */
using System;
using System.Collections.Generic;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Common;


namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Contract for functionality items: name, display text, image key and the two tooltip parts,
	/// all read-write.
	/// </summary>
	public interface IE2KFunctionalityItem
	{
		string Name { get; set; }
		string Text { get; set; }
		string ImageKeyName { get; set; }
		string ToolTipHeader { get; set; }
		string ToolTipText { get; set; }
	}

	[Serializable]
	public class PELMETRAFunctionalityItem : PELMETRATaggedObject, IE2KFunctionalityItem
	{
		#region Properties
			/// <summary>
			/// Fields start as empty strings, so an item from the parameterless constructor returns
			/// no null until a property is set to null.
			/// </summary>
			private string _name = "";
			private string _text = "";
			private string _imageKeyName = "";
			private string _toolTipHeader = "";
			private string _toolTipText = "";
			#region PELMETRAFunctionalityItem members	
			public string Name
			{
				get { return _name; }
				set { _name = value;}
			}
			public string Text
			{
				get { return _text; }
				set { _text = value;}
			}
			public string ImageKeyName
			{
				get { return _imageKeyName; }
				set { _imageKeyName = value;}
			}
			public string ToolTipHeader
			{
				get { return _toolTipHeader; }
				set { _toolTipHeader = value;}
			}
			public string ToolTipText
			{
				get { return _toolTipText; }
				set { _toolTipText = value;}
			}
			#endregion
			
		#endregion
	
		#region Methods
			#region Object

				public PELMETRAFunctionalityItem()
				{
				}

				/// <summary>
				/// Tooltip text comes before tooltip header here, the reverse of
				/// PELMETRAFunctionalityCollection.Add; positional callers must follow this order.
				/// </summary>
				public PELMETRAFunctionalityItem(string yName
					, string yText
					, string yImageKeyName
					, string yToolTipText
					, string yToolTipHeader
					, Object yTag = null)
				{
					_name = yName; 
					_text = yText;
					_imageKeyName = yImageKeyName;
					_toolTipHeader = yToolTipHeader;
					_toolTipText = yToolTipText;
					this.Tag = yTag;
				}
				
			#endregion
#endregion	

	}
	[Serializable]
	public class PELMETRAFunctionalityCollection : ICollection<PELMETRAFunctionalityItem>
	{
		private List<PELMETRAFunctionalityItem>  _innerList = new List<PELMETRAFunctionalityItem>();
		/// <summary>
		/// Returns the live list, so changes made through it are seen by every member of the
		/// collection.
		/// </summary>
		public List<PELMETRAFunctionalityItem> InnerList
		{
			get	{ return _innerList; }
		}
		public PELMETRAFunctionalityItem Add (string yName
				, string yText
				, string yImageKeyName
				, string yToolTipHeader
				, string yToolTipText
				, object yTag = null)
		{
			// Arguments are reordered here to match the item constructor, which takes the tooltip
			// text before the header.
			PELMETRAFunctionalityItem functionalityItem = new PELMETRAFunctionalityItem(yName, yText, yImageKeyName, yToolTipText, yToolTipHeader, yTag);
			Add(functionalityItem);
			return functionalityItem;
		}

		#region ICollection<PELMETRAFunctionalityItem> Members

		public int Count
		{
			get { return  this.InnerList.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// Read-only indexer; an out-of-range index throws from the list, which ContainsIndex can
		/// check beforehand.
		/// </summary>
		public PELMETRAFunctionalityItem this[int yIndex]
		{
			get { return this.InnerList[yIndex]; }
		}

		public int IndexOf(PELMETRAFunctionalityItem yItem)
		{
			return this.InnerList.IndexOf(yItem);
		}
		
		/// <summary>
		/// With 3 items, 0 to 2 return true while -1 and 3 return false.
		/// </summary>
		public bool ContainsIndex(int yIndex)
		{
			return (yIndex >= 0 && yIndex < this.Count);
		}
		/// <summary>
		/// Returns the first item whose tag is a T equal to the value, or -1. An item with a null or
		/// other-typed tag never matches.
		/// </summary>
		public int IndexOfTag<T>(T yValue)
		{
			for (int i = 0; i < this.Count; i++)
			{
				if (this[i].Tag is T && object.Equals(this[i].Tag, yValue))
					return i;
			}
			return -1;
		}
		/// <summary>
		/// Duplicates and null are accepted, as the underlying list allows them.
		/// </summary>
		public void Add(PELMETRAFunctionalityItem yItem)
		{
			this.InnerList.Add(yItem);
		}

		public void Clear()
		{
			this.InnerList.Clear();
		}

		public bool Contains(PELMETRAFunctionalityItem yItem)
		{
			return this.InnerList.Contains(yItem);
		}

		/// <summary>
		/// Implemented explicitly, so it is reachable only through an ICollection reference.
		/// </summary>
		void ICollection<PELMETRAFunctionalityItem>.CopyTo(PELMETRAFunctionalityItem[] array, int arrayIndex)
		{
			this.InnerList.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Removes only the first item equal to the argument and reports whether one was found.
		/// </summary>
		public bool Remove(PELMETRAFunctionalityItem yItem)
		{
			return this.InnerList.Remove(yItem);
		}
		#endregion

		#region IEnumerable<PELMETRAFunctionalityItem> Members

		public IEnumerator<PELMETRAFunctionalityItem> GetEnumerator()
		{
			return this.InnerList.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.InnerList.GetEnumerator();
		}

		#endregion
	}
}
