/*
 * Provides a base type for security items that are identified only by a Guid, with a name and a
 * description. Equality and hashing both use only the ID, so two items with the same ID but
 * different names count as equal and land in the same hash bucket.
 */
using System;

namespace CALNETEC.Security.Shared.Data
{
	[Serializable]
	public abstract class SecurityItem
	{
		#region overloaded operators
		public static bool operator == (SecurityItem a,SecurityItem b) 
		{
			// Handles null on either side without recursion: a non-null left operand decides
			// through Equals, null == null is true, and a null left with a non-null right is false
			// because Equals(null) fails the type test.
			if ((object)a != null) return a.Equals(b);
			else return (object)b == null || b.Equals(a);
		}

		public static bool operator != (SecurityItem a,SecurityItem b) 
		{
			if ((object)a != null) return !a.Equals(b);
			else return (object)b != null && !b.Equals(a);
		}
		#endregion

		private Guid _id=Guid.Empty;		
		private string _name="";		
		private string _description="";

		#region constructors

		public SecurityItem(Guid id, string name, string description) 
		{
			_id=id;
			_name=name;
			_description=description;
		}
		public SecurityItem(Guid id, string name) : this(id, name, "") {}
		public SecurityItem(Guid id) : this(id, "", "") {}
		#endregion

		#region properties
		public Guid ID 
		{
			get 
			{
				return _id;
			}
		}

		public string Name 
		{
			get 
			{
				return _name;
			}
		}

		public string Description 
		{
			get 
			{
				return _description;
			}
			
		}
		#endregion

		#region overrides

		/// <summary>
		/// Compares IDs only and matches any subclass, so items of two different SecurityItem
		/// subclasses that share an ID are equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is SecurityItem) 
			{
				if (((SecurityItem)obj)._id==this._id) 
				{
					return true;
				}
				else 
				{
					return false;
				}
			}
			else 
			{
				return false;
			}
		}

		public override int GetHashCode()
		{
			return _id.GetHashCode();
		}
		#endregion
	}
}
