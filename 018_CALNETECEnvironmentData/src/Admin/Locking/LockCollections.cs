/*
 * GUID lists built on CollectionBase: GuidCollection adds a Guid indexer and bulk adding, and the
 * exclusive and shared subclasses only mark the lock kind. Constructors are internal, so code
 * outside this assembly cannot call them directly.
 */
using System;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

namespace CALNETEC.Environment.Data.Admin.Locking
{
	/// <summary>
	/// Klasse repräsentiert eine Liste von GuidS
	/// </summary>
	[Serializable()]
	public class GuidCollection : CollectionBase
	{
		internal GuidCollection()
		{
		}

		public Guid this[int index]
		{
			get
			{
				return (Guid)this.List[index];
			}
		}

		/// <summary>
		/// A null or empty array adds nothing; duplicates are kept as given.
		/// </summary>
		public void AddGuids(Guid[] guids)
		{
			if (guids != null && guids.Length > 0)
			{
				foreach (Guid guid in guids)
				{
					this.List.Add(guid);
				}
			}
		}
	}

	[Serializable()]
	public class ExclusiveLockCollection : GuidCollection
	{
		internal ExclusiveLockCollection()
		{
		}
	}

	[Serializable()]
	public class SharedLockCollection : GuidCollection
	{
		internal SharedLockCollection()
		{
		}
	}
}
