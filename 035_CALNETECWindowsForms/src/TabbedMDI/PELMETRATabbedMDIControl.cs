/*
 * Two serializable types: an empty activation argument class, and a holder that pairs a Guid with
 * any object. Both are fixed at construction and read back as the object itself, as its runtime
 * type, or cast to a requested type.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.TabbedMDI
{
	#region class E2KMDIChildActivationArgs

	[Serializable]
	public class E2KMDIChildActivationArgs{
		#region construtor

		public E2KMDIChildActivationArgs()
		{
		}

		#endregion
	}

	#endregion

	#region class MetaData

	[Serializable]
	public class E2KMDIChildFormTabLabelMetaData : IIDTaintedObject
	{
		#region field members

		private object _metaData; 
		private Guid _ID = Guid.Empty;

		#endregion

		#region constructor

		public E2KMDIChildFormTabLabelMetaData(Guid yID, object yMetaData)
		{
			_ID = yID;
			_metaData = yMetaData;
		}

		public Guid ID
		{
			get { return _ID; }
		}

		public Type MetaDataType
		{
			get { return _metaData.GetType(); }
		}

		public object MetaData
		{
			get { return _metaData; }
		}

		/// <summary>
		/// Uses a direct cast, so metadata of another type throws InvalidCastException instead of
		/// giving default(T).
		/// </summary>
		public T MetaDataAs<T>()
		{
			T tmp = (T)_metaData;
			if (tmp != null)
				return tmp;

			return default(T);
		}

		#endregion
	}

	#endregion
}
