namespace CALNETEC.Globalization.Remoting.Messages
{
	/// <summary>
	/// Fills messages with the contents delivered by an IMessageManager.
	/// </summary>
	public class MessageManagerClient
	{
		private IMessageManager _manager;

		public MessageManagerClient()
		{
		}
		public MessageManagerClient(IMessageManager yManager):this()
		{
			_manager = yManager;
		}
		public void Connect(IMessageManager yManager)
		{
			_manager = yManager;
		}

		#region Methoden

		/// <summary>
		/// Returns false when the manager gives no holder or reports exceptions, leaving the
		/// message untouched. Connect or the constructor must have supplied a manager first.
		/// </summary>
		public bool FillMessageBase(string yCultureName, 
			IMessageFillableByInfoHolder yMessageBase)
		{
			bool ret = false;
			CALNETEC.Common.Exceptions.ExceptionListener exceptionListener =
				new CALNETEC.Common.Exceptions.ExceptionListener("FillMessageBase");
			MessageBaseInfoHolder mbIH = _manager.GetMessageBaseInfoHolder(
				yCultureName, yMessageBase.MessageId, exceptionListener);
			if (mbIH != null && !exceptionListener.HasCatchedExceptions)
			{
				// ok, kopiere den Inhalt des InfoHolders
				// in den MessageBase rein und fertig:
				yMessageBase.ImportFromInfoHolder(mbIH);

				ret = true;
			}

			return ret;
		}
		#endregion
	}
}
