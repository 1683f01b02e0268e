using System;
using System.Runtime.Remoting.Messaging;

namespace CALNETEC.Common
{
	/// <summary>
	/// Hält im Call-Context des aktuellen Threads die Client-Session und den Benutzer, für die die Aufrufe laufen.
	/// Es wandert als ILogicalThreadAffinative mit den Remoting-Aufrufen mit.
	/// </summary>
	[Serializable]
	public class SessionCallContext : ILogicalThreadAffinative
	{
		/// <summary>
		/// Name des DataSlots im Call-Context.
		/// </summary>
		private const string DataSlotName = "SessionCallContext";

		/// <summary>
		/// Wird von Ensure ausgelöst, wenn der Context des Threads noch keine Session enthält; ein Handler füllt ihn
		/// über yArgs.Context.SetSessionID und setzt yArgs.Filled.
		/// </summary>
		public static event EventHandler<SessionCallContextFillEventArgs> FillContext;

		/// <summary>
		/// Client-Session
		/// </summary>
		private Guid _clientSessionID = Guid.Empty;
		/// <summary>
		/// Benutzer
		/// </summary>
		private Guid _userID = Guid.Empty;

		/// <summary>
		/// Setzt Session und Benutzer dieses Contexts.
		/// </summary>
		public void SetSessionID(Guid yClientSessionID, Guid yUserID)
		{
			_clientSessionID = yClientSessionID;
			_userID = yUserID;
		}

		/// <summary>
		/// Gibt den Context des aktuellen Threads zurück, oder null, wenn er keinen hat.
		/// </summary>
		public static SessionCallContext GetCurrent()
		{
			return CallContextHelper.GetData(DataSlotName) as SessionCallContext;
		}

		/// <summary>
		/// Setzt Session und Benutzer im Context des aktuellen Threads und legt ihn dazu an, wenn er fehlt.
		/// </summary>
		public static void SetClientSessionID(Guid yClientSessionID, Guid yUserID)
		{
			SessionCallContext context = GetCurrent();
			if (context == null)
			{
				context = new SessionCallContext();
			}
			context.SetSessionID(yClientSessionID, yUserID);
			CallContextHelper.SetData(DataSlotName, context);
		}

		/// <summary>
		/// Sorgt dafür, dass der aktuelle Thread einen Context hat, und lässt ihn über FillContext füllen,
		/// solange er noch keine Session enthält.
		/// </summary>
		public static void Ensure()
		{
			SessionCallContext context = GetCurrent();
			if (context == null)
			{
				context = new SessionCallContext();
				CallContextHelper.SetData(DataSlotName, context);
			}
			FillSessionCallContextIfNecessary(context);
		}

		private static void FillSessionCallContextIfNecessary(SessionCallContext yContext)
		{
			if (yContext._clientSessionID != Guid.Empty)
				return;

			EventHandler<SessionCallContextFillEventArgs> handler = FillContext;
			if (handler != null)
			{
				handler(null, new SessionCallContextFillEventArgs(yContext));
			}
		}
	}
}
