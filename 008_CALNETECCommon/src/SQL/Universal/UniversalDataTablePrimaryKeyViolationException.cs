/*
 * Exception that carries the data holder that broke the primary key. Its German message is built
 * each time it is read, from the holder's ToString text.
 */
using System;

namespace CALNETEC.Common.SQL.Universal
{
	[Serializable]
	public class UniversalDataTablePrimaryKeyViolationException : Exception
	{
		private UniversalDataHolderBase _dataHolder;

		public UniversalDataTablePrimaryKeyViolationException(UniversalDataHolderBase yDataHolder)
			{
			_dataHolder = yDataHolder;
			}

		public UniversalDataHolderBase DataHolder => _dataHolder;

		public override string Message
			{
			get
				{
				return string.Format("Verletzung der Primärschlüssel-Direktive durch den DataHolder {0} !!!", _dataHolder.ToString());
				}
			}
		}
	}
