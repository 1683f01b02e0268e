/*
 * A named value shown for a console node. Once the property belongs to a collection, changing Name
 * or Value marks the owning node NodeInfo-dirty. The two-argument constructor fills the fields
 * directly and sets no dirt.
 */
using System;
namespace CALNETEC.ConfigConsole.ConfigConsole {
	public class ContentProperty {
		private object _value;
		private ContentPropertyCollection _parentCollection;
		private string _name=String.Empty;
		private ContentPropertySortingType _sortingType;
		public ContentProperty() {}
		public ContentProperty(string yName,object yValue):this() {
			this._name=yName;
			this._value=yValue;
		}
		#region Name and Value
		public string Name{
			get {return _name;}
			set {
				_name=value;
				SetCollectionDirty();
			}
		}
		public object Value{
			get {return _value;}
			set {
				_value=value;
				SetCollectionDirty();
			}
		}
		/// <summary>
		/// A null value shows as an empty string.
		/// </summary>
		public virtual string DisplayValue{
			get {
				if (_value!=null) {
					return _value.ToString();
				} else {
					return String.Empty;
				}
			}
		}
		#endregion
		#region internal
		internal void SetParentCollection(ContentPropertyCollection yCollection) {
			_parentCollection=yCollection;
		}
		#endregion
		private void SetCollectionDirty() {
			if (_parentCollection!=null) {
				_parentCollection.SetNodeDirty();
			}
		}
		/// <summary>
		/// Changing the sorting type marks nothing dirty.
		/// </summary>
		public ContentPropertySortingType SortingType {
			get {
				return _sortingType;
			}
			set {
				_sortingType=value;
			}
		}
	}
}
