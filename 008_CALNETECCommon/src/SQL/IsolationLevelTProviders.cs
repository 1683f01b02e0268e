/*
 * Declares three serializable TransactionProvider subclasses that add no state or behaviour of
 * their own. Each forwards its normal constructor and its serialization constructor unchanged to
 * the base. The yLevel argument reaches the base as given, so the isolation level in use is
 * whatever the caller passes; none of these classes sets one.
 */
using System;
using System.Data;
using System.Runtime.Serialization;

namespace CALNETEC.Common.SQL
{
	/// <summary>
	/// 	TransactionProvider mit IsolationLevel <see cref="System.Data.IsolationLevel.Serializable"/>
	/// </summary>
	[Serializable]
	public class SerializableTProvider : TransactionProvider
	{
		/// <summary>
		/// yLevel is forwarded unchanged, the same as in the other two classes.
		/// </summary>
		public SerializableTProvider(SqlServerConnectionData yConnectionData, IsolationLevel yLevel)
			: base(yConnectionData, yLevel)
		{
		}

		/// <summary>
		/// Deserialization calls this constructor; restoring the state from info is left entirely
		/// to the base.
		/// </summary>
		protected SerializableTProvider(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// 	TransactionProvider mit IsolationLevel <see cref="System.Data.IsolationLevel.RepeatableRead"/>
	/// </summary>
	[Serializable]
	public class RepeatableReadTProvider : TransactionProvider
	{
		public RepeatableReadTProvider(SqlServerConnectionData yConnectionData, IsolationLevel yLevel)
			: base(yConnectionData, yLevel)
		{
		}

		protected RepeatableReadTProvider(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// 	TransactionProvider mit IsolationLevel <see cref="System.Data.IsolationLevel.ReadCommitted"/>
	/// </summary>
	[Serializable]
	public class ReadCommittedTProvider : TransactionProvider
	{
		public ReadCommittedTProvider(SqlServerConnectionData yConnectionData, IsolationLevel yLevel)
			: base(yConnectionData, yLevel)
		{
		}

		protected ReadCommittedTProvider(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
