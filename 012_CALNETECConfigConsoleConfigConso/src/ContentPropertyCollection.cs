/*
 * Keeps a node's named properties and reports every addition or change to that node as NodeInfo
 * dirt. Lookup by name ignores case, because it compares upper-cased names.
 */
using System;
using System.Collections.Specialized;
using System.Collections;
namespace CALNETEC.ConfigConsole.ConfigConsole {
	public class ContentPropertyCollection:CollectionBase {
		private ConsoleNodeBase _node;
		public ContentPropertyCollection(ConsoleNodeBase yNode) {
			_node=yNode;
		}
		#region Adding&Removing
		public int Add(ContentProperty yProperty) {
			lock (List.SyncRoot) {
				yProperty.SetParentCollection(this);
				int result = List.Add(yProperty);
				SetNodeDirty();
				return result;
			}
		}
		/// <summary>
		/// Reading a missing name creates and adds an empty property, so even a read can mark the
		/// node dirty; a null name throws.
		/// </summary>
		public ContentProperty this[string yName] {
			get {
				lock (List.SyncRoot) {
					string nameToFind=yName.ToUpper();
					ContentProperty result=null;
					foreach (ContentProperty property in this.List) {
						if (property.Name.ToUpper()==nameToFind) {
							result=property;
							break;
						}
					}
					if (result==null) {
						result=new ContentProperty();
						result.Name=yName;
						// Add locks SyncRoot again; Monitor locks are reentrant, so the same
						// thread can take it twice.
						this.Add(result);
					}
					return result;
				}
			}
			// Copies only the Value into an existing match, keeping that object and its name
			// casing; with no match, the given object itself is added. This path takes no lock.
			set {
				string nameToFind=yName.ToUpper();
				bool hasBeenAdded=true;
				for (int i=0;i<this.List.Count;i++) {
					if (((ContentProperty)List[i]).Name.ToUpper()==nameToFind) {
						((ContentProperty)List[i]).Value=value.Value;
						hasBeenAdded=false;
						SetNodeDirty();
						break;
					}
				}
				if (hasBeenAdded) this.Add(value);
			}
		}
		public ContentProperty this[int yIndex] {
			get {
				return (ContentProperty)List[yIndex];
			}
		}
		public System.Collections.Specialized.StringCollection PropertyNames {
			get {
				StringCollection result=new StringCollection();
				foreach (ContentProperty property in this.List) {
					result.Add(property.Name);
				}
				return result;
			}
		}
		/// <summary>
		/// Returns the given names in their order, then this collection's names not among them,
		/// compared without case. Example: given Name and Size, with own names name and Owner, the
		/// result is Name, Size, Owner. Repeats inside the given collection are kept.
		/// </summary>
		public StringCollection GetLeastCommonMultipleFromNamesAndCollection (StringCollection yCollection) {
			StringCollection result=new StringCollection();
			Hashtable valuesAdded=new Hashtable();
			foreach (string propertyInCollection in yCollection) {
				valuesAdded[propertyInCollection.ToUpper()]=propertyInCollection;
				result.Add(propertyInCollection);
			}
			foreach (ContentProperty property in List) {
				if (valuesAdded[property.Name.ToUpper()]==null) {
					result.Add(property.Name);
				}
			}
			return result;
		}
		#endregion
		#region Internal
		internal ConsoleNodeBase Node {get {return _node;}}
		/// <summary>
		/// Does nothing when the collection has no node.
		/// </summary>
		internal void SetNodeDirty() {
			if (_node!=null) {
				_node.SetDirtyInfos();
			}
		}
		#endregion
	}
}
