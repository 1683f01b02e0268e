using System.Collections;
using System.Collections.Generic;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Typed view of an untyped enumerator; each element is cast to T.
	/// </summary>
	public class TypeCastEnumerator<T> : IEnumerator<T>
	{
		private IEnumerator _inner;

		public TypeCastEnumerator(IEnumerator yInner)
		{
			_inner = yInner;
		}

		public T Current
		{
			get { return (T)_inner.Current; }
		}

		object IEnumerator.Current
		{
			get { return _inner.Current; }
		}

		public bool MoveNext()
		{
			return _inner.MoveNext();
		}

		public void Reset()
		{
			_inner.Reset();
		}

		public void Dispose()
		{
		}
	}
}
