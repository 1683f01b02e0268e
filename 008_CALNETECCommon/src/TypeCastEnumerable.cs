using System.Collections;
using System.Collections.Generic;

namespace CALNETEC.Common
{
	/// <summary>
	/// Stellt eine untypisierte Aufzählung als IEnumerable&lt;T&gt; dar; jedes Element wird beim Aufzählen nach T gewandelt.
	/// </summary>
	public class TypeCastEnumerable<T> : IEnumerable<T>
	{
		private IEnumerable _source;

		public TypeCastEnumerable(IEnumerable ySource)
		{
			_source = ySource;
		}

		public IEnumerator<T> GetEnumerator()
		{
			foreach (object item in _source)
				yield return (T)item;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
