/*
 * Reads, creates, updates and deletes message records kept in a given InfoNamespace at the path
 * "\Messages" joined with the message id. Each public method turns the caller's listener into a
 * named sub-listener, or creates a fresh listener when none is given, and passes it to the
 * namespace call. Outcomes are reported through that listener and a boolean or holder result
 * rather than through exceptions. GetRelativePath is the single place that builds node paths, and
 * MessageManager also calls it to build move paths.
 */
using System;

using CALNETEC.Globalization.Remoting.Messages;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Globalization.Remoting;
using CALNETEC.Infos;
using CALNETEC.Infos.Store.Remoting;


namespace CALNETEC.Globalization.Messages
{
	public class MessageBaseInfoHolderManager : MarshalByRefObject
	{
		/// <summary>
		/// Static, so every instance shares this base path. Message ids are appended to it with
		/// InfoNodePath's + operator.
		/// </summary>
		private static InfoNodePath _messagesRelativePath = new InfoNodePath(@"\Messages");

		internal MessageBaseInfoHolderManager()
		{
		}
		
		/// <summary>
		/// Works as get-or-create: it tries a read first and writes a new empty holder only when
		/// the node is reported as missing.
		/// </summary>
		public MessageBaseInfoHolder NewMessageBaseInfoHolder(Guid ySessionId, InfoNamespace yNamespace, string yNewMessageId, ExceptionListener yExceptionListener)
		{
			// The empty holder serves as the template for GetInfo and as the content written by
			// SetInfo.
			MessageBaseInfoHolder loInfoHolder = new MessageBaseInfoHolder(yNewMessageId);
			MessageBaseInfoHolder loReturnValue = new MessageBaseInfoHolder(yNewMessageId);

			if(yExceptionListener == null)
			{
				yExceptionListener = new ExceptionListener("ExistingInfoHolder");
			}
			else
			{
				yExceptionListener =yExceptionListener.NewSubListener("NewInfoHolder");
			}

			loReturnValue = (MessageBaseInfoHolder)yNamespace.GetInfo(this.GetRelativePath(yNewMessageId), loInfoHolder, yExceptionListener);
			
			// Only a not-found error leads to creation. Any other error returns whatever the first
			// GetInfo produced, with the error left in the listener.
			if(yExceptionListener.LastExceptionInfo != null 
				&& yExceptionListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName))
			{
				// The expected not-found error is cleared so that only errors from the
				// create-and-reread steps remain on the listener.
				yExceptionListener.Clear();

				// If SetInfo fails, the method returns the result of the first read.
				if(yNamespace.SetInfo(ySessionId, this.GetRelativePath(yNewMessageId),loInfoHolder, yExceptionListener))
				{
					loReturnValue = (MessageBaseInfoHolder)yNamespace.GetInfo(this.GetRelativePath(yNewMessageId), loInfoHolder, yExceptionListener);
				}
			}

			return loReturnValue;
		}

		public bool Delete(InfoNamespace yNamespace, string yMessageId, ExceptionListener yExceptionListener, SerializableTProvider ySerializeableTProvider)
		{
			if (yExceptionListener == null)
			{
				yExceptionListener = new ExceptionListener("Delete");
			}
			else
			{
				yExceptionListener = yExceptionListener.NewSubListener("Delete");
			}
			
			bool success = yNamespace.DeleteInfoContentAndPath(this.GetRelativePath(yMessageId), ySerializeableTProvider, yExceptionListener);
			
			// The supplied transaction is committed only when the delete reports success and the
			// listener holds no error. In every other case it is rolled back and the method
			// returns false, so this method finishes the caller's transaction.
			if(success && yExceptionListener.LastExceptionInfo == null)
			{
				ySerializeableTProvider.Commit();
				return success;
			}
			else
			{
				ySerializeableTProvider.Rollback();
				return false;
			}

		}

		public bool DeleteNodeContent(InfoNamespace yNamespace, string yMessageId, ExceptionListener yExceptionListener)
		{
			if (yExceptionListener == null)
			{
				yExceptionListener = new ExceptionListener("DeleteNodeContent");
			}
			else
			{
				yExceptionListener = yExceptionListener.NewSubListener("DeleteNodeContent");
			}
			
			// Unlike Delete, this removes only the node's content, keeps the path, and uses no
			// transaction.
			return yNamespace.DeleteInfoContent(this.GetRelativePath(yMessageId), yExceptionListener);
		}

		public MessageBaseInfoHolder GetMessageBaseInfoHolderById(InfoNamespace yNamespace, string yMessageId, ExceptionListener yExceptionListener)
		{
			if (yExceptionListener == null)
			{
				yExceptionListener = new ExceptionListener("GetMessageBaseInfoHolderById");
			}
			else
			{
				yExceptionListener = yExceptionListener.NewSubListener("GetMessageBaseInfoHolderById");
			}
			
			MessageBaseInfoHolder loMessageBaseInfoHolder = new MessageBaseInfoHolder(yMessageId);
			loMessageBaseInfoHolder = (MessageBaseInfoHolder)yNamespace.GetInfo(this.GetRelativePath(yMessageId), loMessageBaseInfoHolder, yExceptionListener);
			
			return loMessageBaseInfoHolder;
		}

		public bool UpdateMessageBaseInfoHolder(Guid ySessionId, InfoNamespace yNamespace, MessageBaseInfoHolder yHolderInfo, ExceptionListener yExceptionListener)
		{
			if (yExceptionListener == null)
			{
				yExceptionListener = new ExceptionListener("UpdateMessageBaseInfoHolder");
			}
			else
			{
				yExceptionListener = yExceptionListener.NewSubListener("UpdateMessageBaseInfoHolder");
			}

			// The target node comes from the holder's own MessageId, so changing that id writes to
			// a different node.
			return yNamespace.SetInfo(ySessionId, this.GetRelativePath(yHolderInfo.MessageId), yHolderInfo, yExceptionListener);
		}

		internal InfoNodePath GetRelativePath(string yMessageId)
		{
			return _messagesRelativePath + yMessageId;
		}
	}
}
