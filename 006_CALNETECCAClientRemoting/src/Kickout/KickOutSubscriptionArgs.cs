using System;

using CALNETEC.Subscriptions;

namespace CALNETEC.CAClient.Remoting.Kickout
{
	/// <summary>
	/// Subscription arguments for <b>KickOut</b> subscriptions, with which particular sessions can be informed that
	/// they will be kicked out.
	/// </summary>
	/// <remarks>
	/// All in all a kick out is performed in two steps:
	/// 1. In a first step all users (belonging to a particular mandant or all users) are informed that they will be
	/// kicked out in a particular delay. During this time users can cancel their currently running operations gracefully,
	/// and save their results if they need to.
	/// 2. After the initial delay, the impacted client will be shutdown, with a wizard window that contains more hints
	/// for the user, like a reason and perhaps a hint when or how the session can be continued (without operational
	/// interruptions for the users).
	/// </remarks>
	public class KickOutSubscriptionArgs
	{
		/// <summary>
		/// The name of a subscription for kick out operations.
		/// </summary>
		public const string KickOutSubscriptionName = "KickOut";

		/// <summary>
		/// The name of a subscription for kick out prevention operations.
		/// </summary>
		/// <remarks>
		/// Users do not need to subscribe for this. The clients themselves subscribe for kickout operations, and since
		/// this subscription intersects with the kick out subscriptions, we decided to mention this here, so there are
		/// no surprises.
		/// </remarks>
		public const string KickOutPreventionSubscriptionName = "PreventKickOut";

		/// <summary>
		/// Creates a typed instance for a subscription activation argument, if the name is valid.
		/// </summary>
		public static KickOutSubscriptionArgs ExtractFromSubscriptionArgs(SubscriptionActivationArgs yArgs)
		{
			// Any other name, including the PreventKickOut subscription, yields null, so callers
			// must check the result.
			if (yArgs.Name != KickOutSubscriptionName)
				return null;
			KickOutSubscriptionArgs result = new KickOutSubscriptionArgs();
			result.LoadFromSubscriptionActivationArgs(yArgs);
			return result;
		}

		/// <summary>
		/// Creates a typed subscription activation argument for kick out operations.
		/// </summary>
		/// <remarks>
		/// Subscription activation arguments are transfered between the clients and the controlling application server,
		/// they are defined and interpreted by the client.
		/// </remarks>
		public static SubscriptionActivationArgs WriteToSubscriptionArgs(KickOutSubscriptionArgs yArgs)
		{
			// Using KickOutSubscriptionName here lets ExtractFromSubscriptionArgs accept the
			// result again.
			SubscriptionActivationArgs result = new SubscriptionActivationArgs(KickOutSubscriptionName);
			yArgs.WriteToSubscriptionActivationArgs(result);
			return result;
		}

		/// <remarks>
		/// The session to kick out. If it is set to Guid.Empty, then all sessions (matching the <see cref="MandantID">
		/// mandant</see> if it is set not to Guid.Empty as well) should be kicked out.
		/// </remarks>
		private Guid _sessionID = Guid.Empty;

		/// <remarks>
		/// The mandant whose users should be kicked out.
		/// </remarks>
		private Guid _mandantID = Guid.Empty;

		private string _message = "";

		/// <summary>
		/// Applies only to new instances; loaded instances take the transmitted value.
		/// </summary>
		private TimeSpan _delay = TimeSpan.FromMinutes(1);

		public KickOutSubscriptionArgs()
		{
		}

		/// <summary>
		/// The mandant whose users should be kicked out.
		/// </summary>
		/// <remarks>
		/// If it is Guid.Empty, then all mandants should be kicked out.
		/// </remarks>
		public Guid MandantID
		{
			get { return _mandantID; }
			set { _mandantID = value; }
		}

		/// <summary>
		/// The message that should be shown to the users that are about to being kicked out.
		/// </summary>
		/// <remarks>
		/// The message should contain a <i>{0}</i> where a formatted string of the remaining timespan will be inserted.
		/// </remarks>
		public string Message
		{
			get { return _message; }
			set { _message = value; }
		}

		/// <summary>
		/// The time that should remain for the user to wrap up their activities before kick out follows.
		/// </summary>
		public TimeSpan Delay
		{
			get { return _delay; }
			set { _delay = value; }
		}

		/// <summary>
		/// The session to kick out. If Guid.Empty, all sessions (matching the mandant) should be kicked out.
		/// </summary>
		public Guid SessionID
		{
			get { return _sessionID; }
			set { _sessionID = value; }
		}

		/// <summary>
		/// A missing SessionID or MandantID loads as Guid.Empty, which widens the kick out to all
		/// sessions or all mandants.
		/// </summary>
		public void LoadFromSubscriptionActivationArgs(SubscriptionActivationArgs yArgs)
		{
			Guid mandantID = Guid.Empty;
			string message = "";
			TimeSpan delay = TimeSpan.FromMinutes(1);

			// The session is stored at once, the other fields only after all reads, so if a later
			// read throws only the session has changed.
			_sessionID = yArgs.GetParameter<Guid>("SessionID", Guid.Empty);
			mandantID = yArgs.GetParameter<Guid>("MandantID", Guid.Empty);
			message = yArgs.GetParameter<string>("Message", "");
			// If DelaySeconds is absent the delay becomes zero, not the one-minute default a new
			// instance starts with.
			double delaySeconds = yArgs.GetParameter<double>("DelaySeconds", 0);
			delay = TimeSpan.FromSeconds(delaySeconds);

			_mandantID = mandantID;
			_message = message;
			_delay = delay;
		}

		public void WriteToSubscriptionActivationArgs(SubscriptionActivationArgs yArgs)
		{
			// These parameter names must match the ones read in
			// LoadFromSubscriptionActivationArgs, or values fall back to their defaults on the
			// other side.
			yArgs.SetParameter("SessionID", _sessionID);
			yArgs.SetParameter("MandantID", _mandantID);
			yArgs.SetParameter("Message", _message);
			// The delay travels as total seconds, so a delay of 1 minute 30 seconds is sent as
			// 90.0 and read back through TimeSpan.FromSeconds.
			yArgs.SetParameter("DelaySeconds", _delay.TotalSeconds);
		}
	}
}
