/*
 * Lists the members of an enum type through reflection and exposes them as an enumerable,
 * indexable sequence and as an array of names. Values and names are computed on first use and
 * cached. Setting EnumType drops both caches, so they are rebuilt for the new type. Lookups by
 * name scan the fields again on every call and compare without regard to case, either by the bare
 * member name or by the type name, a dot and the member name.
 */
using System;
using System.Collections;
using System.Reflection;

namespace CALNETEC.Common
{
	[Serializable]
	public class EnumWalker : IEnumerable 
	{

		/// <summary>
		/// Only static fields whose type is the given type itself are taken, in the order GetFields
		/// returns them. A type with no such field yields an empty array of that type, not null.
		/// </summary>
		public static Array GetEnumValues(Type yEnumType)
		{
			Array allEnumValues = Array.CreateInstance(yEnumType, 0);

			ArrayList values = new ArrayList();
			foreach( FieldInfo fi in yEnumType.GetFields())
			{
				// exclude the internal value_field
				if (fi.IsStatic && fi.FieldType == yEnumType)
				{
					try
					{
						object val = fi.GetValue(null);
						values.Add(val);
					}
					catch{}
				}

			}

			if (values.Count > 0)
			{
				allEnumValues = Array.CreateInstance(yEnumType, values.Count);
				values.CopyTo(allEnumValues);
			}


			return allEnumValues;
		}
		public EnumWalker(Type yEnumType)
		{
			_enumType = yEnumType;
		}
		private Array GetEnumValues()
		{
			return GetEnumValues(_enumType);
		}
		public Type EnumType
		{
			get
			{
				return _enumType;
			}
			set
			{
				_enumType = value;
				_allEnumValues = null;
				_allValueNames = null;
			}
		}
		public IEnumerator GetEnumerator()
		{
			return new EnumWalkerEnumerator(this);
		}
		#region class EnumWalkerEnumerator : IEnumerator


		[Serializable]
		private class EnumWalkerEnumerator : IEnumerator
		{
			private EnumWalker _walker;
			public EnumWalkerEnumerator(EnumWalker yWalker)
			{
				_walker = yWalker;
			}
			/// <summary>
			/// Going back to -1 makes the next MoveNext land on index 0. Current returns null
			/// before the first MoveNext and after the end.
			/// </summary>
			public void Reset()
			{
				curIndex = -1;
			}

			public object Current
			{
				get
				{
					if (curIndex >= 0 && curIndex < _walker.AllValues.Length)
					{
						return _walker.AllValues.GetValue(curIndex);
					}
					return null;
				}
			}

			/// <summary>
			/// Each step reads the walker's AllValues afresh, so changing EnumType during an
			/// enumeration switches it to the values of the new type.
			/// </summary>
			public bool MoveNext()
			{
				curIndex++;
				if (curIndex < _walker.AllValues.Length)
				{
					return true;
				}
				return false;
			}

			int curIndex = -1;
		}

		#endregion
		public string[] AllValueNames
		{
			get
			{
				if (_allValueNames == null)
				{
					_allValueNames = GetEnumNames();
				}
				return _allValueNames;
			}
		}
		/// <summary>
		/// Both names are lowered with ToLowerInvariant and the loop does not stop at a match, so
		/// with two case-variant names the later field wins. No match returns null, and a null name
		/// throws when it is lowered.
		/// </summary>
		public object GetValueFromName(string yShortName)
		{
			object val = null;
			string shortLower = yShortName.ToLowerInvariant();

			FieldInfo[] infos = _enumType.GetFields();
			foreach(FieldInfo fi in infos)
			{
				// exclude the internal value_field
				if (fi.IsStatic && fi.FieldType == _enumType)
				{
					if (fi.Name.ToLowerInvariant() == shortLower)
					{
						try
						{
							val = fi.GetValue(null);
						}
						catch{}
					}
				}
			}  
			return val;
		}
		/// <summary>
		/// The expected form is the enum's simple type name, a dot and the member name: for an enum
		/// Color with member Red, "color.RED" matches, because both sides are upper-cased before
		/// comparing.
		/// </summary>
		public object GetValueFromLongName(string yLongName)
		{
			object val = null;

			FieldInfo[] infos = _enumType.GetFields();
			foreach(FieldInfo fi in infos)
			{
				// exclude the internal value_field
				if (fi.IsStatic && fi.FieldType == _enumType)
				{
					if ( (_enumType.Name + "." + fi.Name).ToUpperInvariant() == yLongName.ToUpperInvariant())
					{
						try
						{
							val = fi.GetValue(null);
						}
						catch{}
					}
				}
			}  
			return val;
		}
 
		private string[] GetEnumNames()
		{
			string[] allEnumValues = new string[0];

			ArrayList values = new ArrayList();
			foreach( FieldInfo fi in _enumType.GetFields())
			{
				// exclude the internal value_field
				if (fi.IsStatic && fi.FieldType == _enumType)
				{
					try
					{
						values.Add(fi.Name);
					}
					catch{}
				}
			}  

			if (values.Count > 0)
			{
				allEnumValues = new string[values.Count];
				values.CopyTo(allEnumValues);
			}


			return allEnumValues;
		}

		public object this[int yIndex]
		{
			get{
				return AllValues.GetValue(yIndex);
			}
		}
		public int Count
		{
			get
			{
				return this.AllValues.Length;
			}
		}
		private Array AllValues
		{
			get
			{
				if (_allEnumValues == null)
				{
					_allEnumValues = this.GetEnumValues();
				}
				return _allEnumValues;
			}
		}
		private Type _enumType;
		private Array _allEnumValues;
		private string[] _allValueNames;

	}

}
