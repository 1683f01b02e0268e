using System;

using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Globalization.Remoting.Messages;
using CALNETEC.Globalization.Messages;
using CALNETEC.Infos;

namespace CALNETEC.Globalization.Messages
{
	/// <summary>
	/// Public entry point working on culture names. Each call resolves the namespace through the
	/// cached store and then delegates to the holder manager.
	/// </summary>
	public class MessageManager : ManagerBase, IMessageManager
	{
		private TransactionManager _tman = null;

		private MessageBaseInfoHolderManager _messageBaseInfoHolderManager = null;

		public MessageManager(TransactionManager yTMan, InfoManager yInfoManager):base(yInfoManager)
		{
            _tman = yTMan;
            _messageBaseInfoHolderManager = new MessageBaseInfoHolderManager();
		}

        private MessageBaseInfoHolderManager MessageBaseInfoHolderManager
		{
			get
			{
				return _messageBaseInfoHolderManager;
			}
		}

		#region IMessageManager Members --> look IMessageManager
		/// <summary>
		/// Updates a MessageBaseInfoHolder in a certain Culture
		/// </summary>
		/// <param name="ySessionId">Identifies a Session uniquely</param>
		/// <param name="yLangCulture">Identifies a certain culture (store namespace -> e.g. de-DE)</param>
		/// <param name="yInfoHolder">The new MessageBaseInfoHolder</param>
		/// <param name="yListener">Listener with all exceptions</param>
		public bool UpdateMessageBaseInfoHolder(Guid ySessionId, string yLangCulture, MessageBaseInfoHolder yInfoHolder, ExceptionListener yListener)
		{
			// Returns true only if the store write reports success and the sub-listener collected
			// no exception.
			bool result = false;
			ExceptionListener loSubListener = null;

			if(yListener != null)
			{
				loSubListener = yListener.NewSubListener("UpdateMessageBaseInfoHolder");
			}
			else
			{
				loSubListener = new ExceptionListener("UpdateMessageBaseInfoHolder");
			}

			// An unknown culture creates and caches its namespace here, even for an update.
			InfoNamespace ns = this.GetCurrentInfoNamespace(yLangCulture);

			
			if(this.MessageBaseInfoHolderManager.UpdateMessageBaseInfoHolder(ySessionId, ns, yInfoHolder, loSubListener))
			{
				if(loSubListener.LastExceptionInfo == null)
				{
					result = true;
				}
			}
			

			return result;
		}
		
		/// <summary>
		/// Gets a MessageBaseInfoHolder, creating it first if it does not exist
		/// </summary>
		/// <param name="ySessionId">Identifies a Session uniquely</param>
		/// <param name="yLangCulture">Identifies a certain culture (store namespace -> e.g. de-DE)</param>
		/// <param name="yNewMessageId">New MessageId</param>
		/// <param name="yExceptionListener">Listener with all exceptions</param>
		public MessageBaseInfoHolder NewMessageBaseInfoHolder(Guid ySessionId, string yLangCulture, string yNewMessageId, ExceptionListener yExceptionListener)
		{
			ExceptionListener loSubListener = null;

			if(yExceptionListener != null)
			{
				loSubListener = yExceptionListener.NewSubListener("NewMessageBaseInfoHolder");
			}
			else
			{
				loSubListener = new ExceptionListener("NewMessageBaseInfoHolder");
			}

					
			InfoNamespace ns = this.GetCurrentInfoNamespace(yLangCulture);
			return this.MessageBaseInfoHolderManager.NewMessageBaseInfoHolder(ySessionId, ns, yNewMessageId, loSubListener);
		}

		
		/// <summary>
		/// Deletes a MessageBaseInfoHolder    e.g. \de-DE\Messages\MyMessageIdName
		/// </summary>
		/// <param name="yLangCulture">subNameSpace e.g. de-DE</param>
		/// <param name="yMessageId">Message-Id !! SecondLevel</param>
		/// <param name="yExceptionListener">Listener with all exceptions</param>
		public bool DeleteMessageBaseInfoHolder(string yLangCulture, string yMessageId, ExceptionListener yExceptionListener)
		{
			bool result = false;
			ExceptionListener loSubListener = null;

			if(yExceptionListener != null)
			{
				loSubListener = yExceptionListener.NewSubListener("Delete");
			}
			else
			{
				loSubListener = new ExceptionListener("Delete");
			}
			
			// A new transaction provider per delete; the holder manager commits or rolls it back.
			SerializableTProvider loSerializableTransactionProvider = _tman.GetSerializableTransactionProvider();
			
			InfoNamespace loInfoNamespace = this.GetCurrentInfoNamespace(yLangCulture);
			
			// The holder manager already required an empty listener before committing. The second
			// check here keeps the result false if an exception was recorded anyway.
			if(this.MessageBaseInfoHolderManager.Delete(loInfoNamespace, yMessageId, loSubListener, loSerializableTransactionProvider))
			{
				if(loSubListener.LastExceptionInfo == null)
				{
					result = true;
				}
			}
			
			
			return result;
		}
		
		/// <summary>
		/// gets a MessageBaseInfoHolder    e.g. "de-DE\Messages\MyMessageIdName"
		/// </summary>
		/// <param name="yLangCulture">subNameSpace e.g. de-DE</param>
		/// <param name="yMessageId">Message-Id !! SecondLevel</param>
		/// <param name="yExceptionListener">Listener with all exceptions</param>
		public MessageBaseInfoHolder GetMessageBaseInfoHolderById(string yLangCulture, string yMessageId, ExceptionListener yExceptionListener)
		{
			ExceptionListener loSubListener = null;

			if(yExceptionListener != null)
			{
				loSubListener = yExceptionListener.NewSubListener("GetMessageBaseInfoHolderById");
			}
			else
			{
				loSubListener = new ExceptionListener("GetMessageBaseInfoHolderById");
			}
										
			InfoNamespace loInfoNamespace = GetCurrentInfoNamespace(yLangCulture);
			
			return this.MessageBaseInfoHolderManager.GetMessageBaseInfoHolderById(loInfoNamespace, yMessageId, loSubListener);
		}

		/// <summary>
		/// moves a MessageBaseInfoHolder, e.g. from \de-DE\Messages\MyMessageIdName to \en-Us\Messages\MyMessageIdName
		/// </summary>
		/// <param name="yOldLangCulture">old SubNamespace e.g. de-DE old</param>
		/// <param name="yOldMessageId">old Message-Id !! SecondLevel</param>
		/// <param name="yNewLangCulture">new SubNamespace e.g. en-US new</param>
		/// <param name="yNewMessageId">new Message-Id !! SecondLevel</param>
		/// <param name="ySessionId">identifies a session uniquely</param>
		/// <param name="yExListener">Exception-Listener</param>
		public bool MoveMessageBaseInfoHolder(string yOldLangCulture, string yOldMessageId, string yNewLangCulture, string yNewMessageId, System.Guid ySessionId, ExceptionListener yExListener)
		{
			bool result = false;
			
			// Unlike the other methods, this one requires a non-null listener, because
			// NewSubListener is called on it directly.
			ExceptionListener listener = yExListener.NewSubListener("MoveMessageBaseInfoHolder");
			
			InfoNamespace oldNsp = GetCurrentInfoNamespace(yOldLangCulture);
			InfoNamespace newNsp = GetCurrentInfoNamespace(yNewLangCulture);
			
			// Source and target may be different cultures and ids. The target namespace is given
			// through its path teller, and both paths are relative to the Messages node.
			if(oldNsp.MoveTo(this.MessageBaseInfoHolderManager.GetRelativePath(yOldMessageId),
				newNsp.GetPathTeller, 
				this.MessageBaseInfoHolderManager.GetRelativePath(yNewMessageId),
				ySessionId, listener))
			{
				if(listener.LastExceptionInfo == null)
				{
					result = true;
				}
			}
			
			return result;

		}

		/// <summary>
		/// Imports the holder into the message even when the lookup recorded exceptions. The result
		/// only reports whether any exceptions were caught. The listener must not be null.
		/// </summary>
		public bool NoRemotingFillMessageBase(string yCultureName, IMessageFillableByInfoHolder yMessageBase, ExceptionListener yExceptionListener)
		{
			bool returnValue = false;
			ExceptionListener subListener =yExceptionListener.NewSubListener("FillMessageBase");
			
			InfoNamespace _infoNamespace = GetCurrentInfoNamespace(yCultureName);
			
			// Uses the field directly instead of the property; both refer to the same instance.
			MessageBaseInfoHolder holder =_messageBaseInfoHolderManager.GetMessageBaseInfoHolderById(_infoNamespace, yMessageBase.MessageId, subListener);
			yMessageBase.ImportFromInfoHolder(holder);

			if(subListener.HasCatchedExceptions)
			{
				returnValue = false;
			}

			else
			{
				returnValue = true;
			}

			return returnValue;
		}

		/// <summary>
		/// Returns null whenever any exception was caught, even if a holder was read. The listener
		/// must not be null.
		/// </summary>
		public MessageBaseInfoHolder GetMessageBaseInfoHolder(string yCultureName , string yMessageId, ExceptionListener yExceptionListener)
		{
			// The sub-listener is named "FillMessageBase", the same as in
			// NoRemotingFillMessageBase, so log entries from both share this name.
			ExceptionListener subListener =yExceptionListener.NewSubListener("FillMessageBase");

			MessageBaseInfoHolder holder =GetMessageBaseInfoHolderById(yCultureName, yMessageId, subListener);

			if(subListener.HasCatchedExceptions)
			{
				holder = null;
			}

			return holder;
		}
		
		#endregion

		
    }
}
